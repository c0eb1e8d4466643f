using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    /// <summary>
    /// Event arguments through which a handler says how a file open should go when a CDSP table
    /// definition is needed, with the codec name filled in from within the assembly. EventResponse
    /// and CDSPTableDefinition keep each other in step: supplying a non-null definition forces the
    /// open-with-definition response, and choosing cancel or open-without drops any definition.
    /// Both start out as unknown and no definition.
    /// </summary>
    public class OFCDSPDefinitionRequiredEventArgs : QSMEventArgs
    {
        public enum OpenFileEventResponse
        {
            OFER_UNKNOWN,
            OFER_CANCEL_FILE_OPEN,
            OFER_FILE_OPEN_WITH_OUT_CDSP_TABLE_DEF,
            OFER_FILE_OPEN_WITH_CDSP_TABLE_DEF
        }

        // data members
        private OpenFileEventResponse m_EventResponse;
        private TableDefinitions m_CDSPTableDefinition;
        private string m_CodecName; 

        public string CodecName
        {
            get { return m_CodecName; }
            internal set { m_CodecName = value; }
        }

        public OFCDSPDefinitionRequiredEventArgs(QSM_RESULT eventResult) : base(eventResult)
        {
            m_EventResponse = OpenFileEventResponse.OFER_UNKNOWN;
            m_CDSPTableDefinition = null;
        }

        public OpenFileEventResponse EventResponse
        {
            get { return m_EventResponse; }
            set 
            { 
                m_EventResponse = value;
                // Order matters for handlers: picking cancel or open-without after a definition
                // was set discards it, and picking open-with does not by itself supply a
                // definition.
                if ((m_EventResponse == OpenFileEventResponse.OFER_FILE_OPEN_WITH_OUT_CDSP_TABLE_DEF) || (m_EventResponse == OpenFileEventResponse.OFER_CANCEL_FILE_OPEN))
                {
                    m_CDSPTableDefinition = null;
                }
            }
        }

        public TableDefinitions CDSPTableDefinition
        {
            get { return m_CDSPTableDefinition; }
            set 
            { 
                m_CDSPTableDefinition = value;
                // Assigning null leaves the current response as it was.
                if (m_CDSPTableDefinition != null)
                {
                    m_EventResponse = OpenFileEventResponse.OFER_FILE_OPEN_WITH_CDSP_TABLE_DEF;
                }
            }
        }

        public override string EventString()
        {
            return "Require CDSP Table Definition";
        }
    }
}
