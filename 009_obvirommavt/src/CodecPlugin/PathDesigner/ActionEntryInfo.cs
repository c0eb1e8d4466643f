/*
 * Holds the result of decoding one codec action: the raw action plus the command, element, event
 * and parameter entries matched to it. Each part is a plain settable property, and any part may
 * stay null when it was not resolved.
 */
using System;
using static obviro.mm.avt.UtilityLib.Common;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    public class ActionEntryInfo
    {
        CodecCommandType m_cmdType;
        CodecElement m_elmType;
        CodecEvent m_evtType;
        CodecParameter m_paramType;
        ActionCdc m_action;

        public ActionCdc Action
        {
            get
            {
                return m_action;
            }
            set
            {
                m_action = value;
            }
        }
        public CodecCommandType Command
        {
            get
            {
                return m_cmdType;
            }
            set
            {
                m_cmdType = value;
            }
        }
        public CodecElement Element
        {
            get
            {
                return m_elmType;
            }
            set
            {
                m_elmType = value;
            }
        }
        public CodecEvent Event
        {
            get
            {
                return m_evtType;
            }
            set
            {
                m_evtType = value;
            }
        }
        public CodecParameter Parameter
        {
            get
            {
                return m_paramType;
            }
            set
            {
                m_paramType = value;
            }
        }
        /// <summary>
        /// Every part starts null. CodecMetaInfo.GetInfoFromActionEntry fills the parts in order,
        /// so a null Command also leaves Element and Event null.
        /// </summary>
        public ActionEntryInfo()
        {
            m_action = null;
            m_cmdType = null;
            m_elmType = null;
            m_evtType = null;
            m_paramType = null;
        }
    }
}
