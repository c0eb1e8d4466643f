using System.Xml;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.OpenDSPDataProcessor
{
    /// <summary>
    /// Every value is set once in the constructor and exposed only through getters, so the set of
    /// definitions does not change after it is built.
    /// </summary>
    class OpenDSPXmlDefinitions : IOpenDSPXmlDefinitions
    {
        XmlNode m_interfaceDefXml;

        XmlNode m_xmlABViewList;

        XmlNode m_xmlBlockList;

        XmlNode m_xmlTopologyList;

        XmlNode m_xmlAreaList;

        bool m_isEditable;

        bool m_isPerVocoderCalibrationSupported;

        bool m_isOpenDSPLsmSupported;

        bool m_isVoiceCustomTopologySupported;

        int m_paramDesignerVers;

        int m_workspaceFileVers;

        /// <summary>
        /// Gets the XML node with interface definitions
        /// </summary>
        public XmlNode InterfaceDefXml
        {
            get { return m_interfaceDefXml; }
        }

        /// <summary>
        /// Gets the XML node for the list of A/B views
        /// </summary>
        public XmlNode XmlABViewList
        {
            get { return m_xmlABViewList; }
        }

        /// <summary>
        /// Gets the XML node for the list of data blocks
        /// </summary>
        public XmlNode XmlBlockList
        {
            get { return m_xmlBlockList; }
        }

        /// <summary>
        /// Gets the XML node with topology definitions
        /// </summary>
        public XmlNode XmlTopologyList
        {
            get { return m_xmlTopologyList; }
        }

        /// <summary>
        /// Gets the XML containing the area configurations
        /// </summary>
        public XmlNode XMLAreaList
        {
            get { return m_xmlAreaList; }
        }

        /// <summary>
        /// Gets flag indicating if per vocoder calibration is supported
        /// </summary>
        public bool IsPerVocoderCalibrationSupported
        {
            get { return m_isPerVocoderCalibrationSupported; }
        }

        /// <summary>
        /// Gets flag indicating if Open DSP LSM is supported
        /// </summary>
        public bool IsOpenDSPLsmSupported
        {
            get { return m_isOpenDSPLsmSupported; }
        }

        /// <summary>
        /// Gets flag indicating if workspace is editable
        /// </summary>
        public bool IsEditable
        {
            get { return m_isEditable; }
        }

        /// <summary>
        /// Gets flag indicating if Voice Custom topology is supported
        /// </summary>
        public bool IsVoiceCustomTopologySupported
        {
            get { return m_isVoiceCustomTopologySupported; }
        }

        /// <summary>
        /// Gets param designer version
        /// </summary>
        public int ParamDesignerVers
        {
            get { return m_paramDesignerVers; }
        }

        /// <summary>
        /// Gets workspace version
        /// </summary>
        public int WorkspaceFileVers
        {
            get { return m_workspaceFileVers; }
        }


        /// <summary>
        /// OpenDSPXmlDefinitions.
        /// </summary>
        public OpenDSPXmlDefinitions(XmlNode areaList, XmlNode topologyList, XmlNode blockList,
            XmlNode abViewList, XmlNode interfaceDefList, bool isPerVocoderCalibrationSupported,
            bool isOpenDSPLsmSupported, bool isVoiceCustomTopologySupported, bool isEditable, 
            int paramDesignerVers, int workspaceFileVers)
        {
            // Every list is copied into this one new document, so the stored nodes are detached
            // from the caller's document. Later changes on either side do not reach the other.
            XmlDocument doc = new XmlDocument(); 

            // ImportNode with deep set to true copies the whole subtree, attributes and children
            // included. A null area, topology, block or interface list is not guarded here, unlike
            // the A/B view list.
            m_xmlAreaList = doc.ImportNode(areaList, true);
            m_xmlTopologyList = doc.ImportNode(topologyList, true);
            m_xmlBlockList = doc.ImportNode(blockList, true);
            // The A/B view list is optional. When it is null, XmlABViewList stays null, so callers
            // must check it before use.
            if (abViewList != null)
            {
                m_xmlABViewList = doc.ImportNode(abViewList, true);
            }
            // The imported nodes belong to the new document but are never appended to it. The
            // document has no root, and each list stands alone as an orphan node.
            m_interfaceDefXml = doc.ImportNode(interfaceDefList, true);
            
            // Flags and versions are plain copies of the arguments. Nothing here checks the
            // versions against each other or against the lists.
            m_isPerVocoderCalibrationSupported = isPerVocoderCalibrationSupported;
            m_isOpenDSPLsmSupported = isOpenDSPLsmSupported;
            m_paramDesignerVers = paramDesignerVers;
            m_isVoiceCustomTopologySupported = isVoiceCustomTopologySupported;
            m_isEditable = isEditable;
            m_workspaceFileVers = workspaceFileVers;
        }
    }
}
