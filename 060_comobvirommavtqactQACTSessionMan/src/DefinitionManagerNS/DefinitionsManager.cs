/*
 * Holds the XML predefinitions loaded for one ACDB version and answers queries against them. One
 * of the InitPredefinitions overloads must run first, because it builds the
 * XMLPredefinitionContext field that the query members read, and several of them dereference it
 * without a null check. Module lookups for the ADSP and for each DSP type are forwarded to that
 * context and wrapped in QSMResult codes. Table, area, property and named definitions are returned
 * directly or as deep-cloned XmlNodes. Revisions recorded per DSP type by ImportxDSPInfo are later
 * written back out as XElements, and designer versions are cached in fields that use sentinel
 * values and are filled lazily from the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS
{
    /// <summary>
    /// This class is responsible for managing the predefinitions.
    /// </summary>
    internal partial class DefinitionsManager : IADSPDefinitionManager, ISWPDefinitions, IVocoderLibDef, INameDB, IDisposable,
                                        IWDSPDefinitionManager, IWHSDefinitionsManager
    {
        #region Atrributes

        /// <summary>
        /// XML Predefinition context
        /// </summary>
        private XMLPredefinitionContext m_XMLPredefContextMap = null;
        /// <summary>
        /// Mapping of an ACDB file to the corresponding Vocoder library
        /// </summary>
        private Dictionary<IACDBVersionInfo, VocoderLib> m_VocoderLibMap = null;
        private NameDB m_NameDB = null;

        /// <summary>
        /// Major revision per DSP type, taken from the MajorRevision attribute in ImportxDSPInfo.
        /// Its keys decide which types GetxDSPDefinitionInfoForQWSP exports, so a type appears here
        /// only after both of its revision attributes parsed.
        /// </summary>
        private Dictionary<DSP_TYPE, UInt32> m_wspxDSPMajorRevision = new Dictionary<DSP_TYPE, UInt32>();
        /// <summary>
        /// Minor revision per DSP type, filled in step with the major map: ImportxDSPInfo adds to
        /// both maps or to neither.
        /// </summary>
        private Dictionary<DSP_TYPE, UInt32> m_wspxDSPMinorRevision = new Dictionary<DSP_TYPE, UInt32>();
        private String m_wspADSPMajorMinorRevision = String.Empty;
        private bool m_supportADSP = false;
        private bool m_supportWDSP = false;
        private bool m_supportWHS = false;
        /// <summary>
        /// 0 marks the topology designer version as not yet read, so the TopologyDesignerVers
        /// getter then fetches it from the context.
        /// </summary>
        private int m_topologyDesignerVers = 0;

        private XmlNode m_wdspDevPropertiesDef = null;
        private XmlNode m_wdspGlobalPropertiesDef = null;

        private String LogTag = "DefMgr";
        /// <summary>
        /// -1 marks the device designer version as unknown. InitPredefinitions sets it from a
        /// definition's GROUP node, and DeviceDesignerVersion asks the context while it is still
        /// -1.
        /// </summary>
        private int m_devDesignerVers = -1;
        private int m_paramDesignerVers = -1;

        private String m_wspWDSPMajorMinorRevision = String.Empty;

        private UInt32 m_wspWHSMajorRevision = 0;
        private UInt32 m_wspWHSMinorRevision = 0;
        private bool _areWHSDefinitionsImported = false;
        #endregion

        #region Get

        #region ADSP
        #region IADSPDefinitionManager

        public QSMResult GetADSPBlockList(out IList<IModuleDefinition> modulesList)
        {
            modulesList = new List<IModuleDefinition>();
            QSMResult result = new QSMResult();

            QSM_RESULT qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            // The out list is passed straight to the context, so the empty list made above is
            // replaced by whatever the context assigns. Any non-SUCCESS code is reported as
            // ERROR_DATA_NOT_FOUND.
            qsmResult = m_XMLPredefContextMap.GetADSPBlockInfo(out modulesList);
            if (qsmResult == QSM_RESULT.SUCCESS)
                result.LogSuccess();
            else
                result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find WDSP modules list!");

            return result;
        }

        internal QSMResult UpdateADSPModuleDefinition(ACTION_TYPE actionType,
                                                   IModuleDefinition moduleInfo)
        {
            // The result is built as a success, with the module ID in its message, before the
            // update runs. If the context fails, only Code is swapped for the context's code, so
            // callers must test Code rather than the message. moduleInfo must not be null, since
            // its ModuleId is read while building the message.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                  "Successfully updated module info for module ID: " + moduleInfo.ModuleId);
            QSM_RESULT qsmResult = m_XMLPredefContextMap.UpdateADSPModuleDefinition(actionType, moduleInfo);
            if (qsmResult != QSM_RESULT.SUCCESS)
            {
                result.Code = qsmResult;
                return result;
            }

            return result;
        }

        internal QSMResult GetADSPModuleDefinition(UInt32 moduleId,
                                                     out IModuleDefinition moduleDefinition,
                                                     bool shouldClone = false)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            moduleDefinition = null;
            // shouldClone is passed through unchanged, so whether a copy comes back is decided by
            // the context.
            qsmResult = m_XMLPredefContextMap.GetADSPModuleDefinition(moduleId, shouldClone, out moduleDefinition);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            // Any failure code from the context is collapsed to ERROR_DATA_NOT_FOUND, and the
            // module ID in the message is formatted by ConvertIDUInt32ToStr.
            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            return result;
        }

        internal QSMResult SetModuleDefaultData(UInt32 moduleId, Dictionary<UInt32, Byte[]> paramDefaultData)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            // The map is handed to the context as is, together with the module ID. A failure is
            // reported as ERROR_DATA_NOT_FOUND with the same message as a missing module.
            qsmResult = m_XMLPredefContextMap.SetModuleDefaultData(moduleId, paramDefaultData);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            return result;
        }

        internal QSMResult GetGlobalTblModules(bool shouldClone, out List<IModuleDefinition> glblTblModulesList)
        {
            QSMResult result = new QSMResult();

            // The context's outcome is not inspected, so the returned QSMResult is a freshly
            // constructed one whatever happens. The list reaches the caller only through the out
            // argument.
            m_XMLPredefContextMap.GetGlobalTblModuleDefinitions(shouldClone, out glblTblModulesList);
            return result;
        }

        internal QSMResult SetGlobalTblModules(List<IModuleDefinition> glblTblModulesList)
        {
            QSMResult result = new QSMResult();
            // As with the getter, the context's outcome is not checked, and the caller always
            // receives a newly constructed QSMResult.
            m_XMLPredefContextMap.SetGlobalTblModuleDefinitions(glblTblModulesList);
            return result;
        }

        internal QSMResult IsGlobalTableConfigSupported(out Boolean isGlobalTableConfigSupported)
        {
            // Unlike the other ADSP queries, the context's code is copied straight into Code, with
            // no logging and no message.
            return new QSMResult { Code = m_XMLPredefContextMap.IsGlobalTableConfigSupported(out isGlobalTableConfigSupported)};
        }

        /// <summary>
        /// Returns the ADSP module name given the module ID.
        /// </summary>
        /// <param name="moduleId">The ADSP module ID</param>
        /// <param name="moduleName">The ADSP module Name</param>
        /// <returns>QSMResult</returns>
        internal QSMResult GetADSPModuleName(UInt32 moduleId, out string moduleName)
        {
            QSMResult result = new QSMResult();

            QSM_RESULT qsmResult = QSM_RESULT.ERROR_UNKNOWN;
            moduleName = "0x" + moduleId.ToString("X8");
            // On failure the name is whatever the context left in the out argument, and the result
            // carries ERROR_DATA_NOT_FOUND.
            qsmResult = m_XMLPredefContextMap.GetADSPModuleName(moduleId, out moduleName);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            return result;
        }

        internal QSMResult GetInterfaceDefObject(DSP_TYPE dspType, UInt32 pid, out IParamDefinition paramDef)
        {
            QSMResult result = new QSMResult();
            paramDef = null;
            // The DSP type and parameter ID are forwarded together, and the context's code is
            // returned untouched. A missing interface therefore yields whichever code the context
            // picks, and nothing is logged.
            result.Code = m_XMLPredefContextMap.GetInterfaceDefObject(dspType, pid, out paramDef);

            return result;

        }

        #endregion
        #endregion
        #region xDSP
        internal bool SupportADSP
        {
            get { return m_supportADSP; }
            // Stores the flag only; setting it loads or clears no definitions.
            set { m_supportADSP = value; }
        }
        internal bool SupportWDSP
        {
            get { return m_supportWDSP; }
            set { m_supportWDSP = value; }
        }

        internal bool SupportWHS
        {
            get { return m_supportWHS; }
            set { m_supportWHS = value; }
        }

        #region IWDSPDefinitionManager
        /// <summary>
        /// Returns SUCCESS only if the node is non-null and both revision attributes are present
        /// and parse as UInt32. Otherwise it returns ERROR_UNKNOWN, stores nothing and imports
        /// nothing.
        /// </summary>
        internal QSM_RESULT ImportxDSPInfo(DSP_TYPE type, XmlNode xDSPNode)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_UNKNOWN;
            if (xDSPNode != null)
            {
                // Example: MajorRevision="2" and MinorRevision="5" store 2 and 5 for this type,
                // while MinorRevision="-1" fails UInt32.TryParse and the whole node is skipped.
                UInt32 majorRevision = 0, minorRevision = 0;
                //Parse MajorRevision and MinorRevision
                if (xDSPNode.Attributes["MajorRevision"] != null &&
                                UInt32.TryParse(xDSPNode.Attributes["MajorRevision"].Value, out majorRevision)
                    && xDSPNode.Attributes["MinorRevision"] != null &&
                                UInt32.TryParse(xDSPNode.Attributes["MinorRevision"].Value, out minorRevision))
                {
                    // Dictionary.Add throws ArgumentException if the type is already present, so
                    // each DSP type can be imported once per manager. The revisions are stored
                    // before the import so that GetxDSPDefinitionInfoForQWSP will list this type.
                    m_wspxDSPMajorRevision.Add(type, majorRevision);
                    m_wspxDSPMinorRevision.Add(type, minorRevision);

                    XmlNode interfaceListNode = xDSPNode.SelectSingleNode("INTERFACE_LIST");
                    if (interfaceListNode == null)
                    {
                        // A missing list is replaced by an empty element created by the owning
                        // document. CreateElement does not attach it to xDSPNode, so the source
                        // XML stays as it was and the context receives an empty list.
                        interfaceListNode = xDSPNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                    }
                    XmlNode xDSPBlockNode = xDSPNode.SelectSingleNode("BLOCK_LIST");
                    if (xDSPBlockNode == null)
                    {
                        xDSPBlockNode = xDSPNode.OwnerDocument.CreateElement("BLOCK_LIST");
                    }
                    m_XMLPredefContextMap.ImportxDSPBlockDefinitions(type, xDSPBlockNode, interfaceListNode);
                    result = QSM_RESULT.SUCCESS;
                }

            }
            return result;
        }

        /// <summary>
        /// Rebuilds one XElement per imported DSP type, in the major map's key order. It returns
        /// false at the first type the context cannot supply, leaving the elements already built in
        /// the list. With no imported types it returns true and an empty list.
        /// </summary>
        internal Boolean GetxDSPDefinitionInfoForQWSP(out IList<XElement> xDSPDefXmlsList)
        {
            xDSPDefXmlsList = new List<XElement>();
            foreach (DSP_TYPE type in m_wspxDSPMajorRevision.Keys)
            {
                XElement xDSPDefXml = null;
                XmlNode xDSPBlockNode = null, interfaceListNode = null;
                QSM_RESULT qsmResult = m_XMLPredefContextMap.GetxDSPModuleInfoForQWSP(type, out xDSPBlockNode, out interfaceListNode);
                if (qsmResult == QSM_RESULT.SUCCESS)
                {
                    // The element is named by the enum value's ToString() and carries the
                    // revisions stored by ImportxDSPInfo. For example, stored values 2 and 5 give
                    // MajorRevision="2" and MinorRevision="5".
                    xDSPDefXml = new XElement(type.ToString());
                    if (m_wspxDSPMajorRevision.ContainsKey(type))
                    {
                        xDSPDefXml.Add(new XAttribute("MajorRevision", m_wspxDSPMajorRevision[type].ToString()));
                    }
                    else
                    {
                        xDSPDefXml.Add(new XAttribute("MajorRevision", "1"));
                        m_wspxDSPMajorRevision.Add(type, 1);
                    }
                    if (m_wspxDSPMinorRevision.ContainsKey(type))
                    {
                        xDSPDefXml.Add(new XAttribute("MinorRevision", m_wspxDSPMinorRevision[type].ToString()));
                    }
                    else
                    {
                        xDSPDefXml.Add(new XAttribute("MinorRevision", "0"));
                        m_wspxDSPMinorRevision.Add(type, 0);
                    }
                    // Parsing OuterXml converts the XmlNode text into LINQ to XML, so the element
                    // holds new XElements for the block and interface lists rather than the
                    // context's XmlNodes.
                    xDSPDefXml.Add(XElement.Parse(xDSPBlockNode.OuterXml));
                    xDSPDefXml.Add(XElement.Parse(interfaceListNode.OuterXml));

                    xDSPDefXmlsList.Add(xDSPDefXml);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region IDSPDefinitionManager

        public QSMResult GetxDSPModuleDefinition(DSP_TYPE type, UInt32 moduleId, out IModuleDefinition moduleDefinition, Boolean shouldClone = false)
        {
            // Unlike the ADSP lookups, any failure is reported as ERROR_UNKNOWN whatever code the
            // context gave, and the out definition is forced to null.
            QSM_RESULT qsmResult = m_XMLPredefContextMap.GetxDSPModuleDefinition(type, moduleId, shouldClone, out moduleDefinition);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                                    "Got the Module Info for Module Id = " + moduleId);
            }
            else
            {
                moduleDefinition = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN,
                                                    "Unable to Get the module info for module ID: " + moduleId);
            }
        }

        public QSMResult GetxDSPModuleName(DSP_TYPE type, UInt32 moduleId, out String moduleName)
        {
            moduleName = "0x" + moduleId.ToString("X8");
            // A failure gives ERROR_UNKNOWN and leaves moduleName as the context set it.
            QSM_RESULT qsmResult = m_XMLPredefContextMap.GetxDSPModuleName(type, moduleId, out moduleName);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                                    "Got the Module Info for Module Id = " + moduleId);
            }
            else
            {
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_UNKNOWN,
                                                    "Unable to Get the module info for module ID: " + moduleId);
            }
        }

        public QSMResult GetAllxDSPModuleDefinitions(DSP_TYPE type, out IList<IModuleDefinition> moduleDefinitionsList)
        {
            moduleDefinitionsList = new List<IModuleDefinition>();
            QSMResult result = new QSMResult();

            IList<IModuleDefinition> moduleDefinitions;
            QSM_RESULT qsmResult = m_XMLPredefContextMap.GetAllxDSPModuleDefinitions(type, out moduleDefinitions);
            if (qsmResult == QSM_RESULT.SUCCESS)
            {
                // Each definition goes through Clone() before it is added, whereas
                // GetxDSPModuleDefinition clones only when shouldClone is true. On failure the
                // caller gets an empty list, not null.
                foreach (IModuleDefinition moduleDefinition in moduleDefinitions)
                {
                    moduleDefinitionsList.Add(moduleDefinition.Clone());
                }

                result.LogSuccess();
                return result;
            }

            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find " + type.ToString() + " modules list!");
            return result;
        }
        public QSMResult UpdatexDSPModuleDefinition(DSP_TYPE type, ACTION_TYPE actionType,
                                                   IModuleDefinition moduleDefinition)
        {
            // Built as a success before the update runs. A failure replaces only Code, and a null
            // moduleDefinition throws while the message is being built.
            QSMResult result = new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                  "Successfully updated module info for module ID: " + moduleDefinition.ModuleId);
            QSM_RESULT qsmResult = m_XMLPredefContextMap.UpdatexDSPModuleDefinition(type, actionType, moduleDefinition);
            if (qsmResult != QSM_RESULT.SUCCESS)
            {
                result.Code = qsmResult;
                return result;
            }

            return result;
        }
        #endregion

        #endregion

        #endregion

        #region Utility

        public int DeviceDesignerVersion
        {
            get
            {
                // Lazy read: while the cache is -1 the context is asked and its value kept, so an
                // initialized context is needed at that point. A value already set by
                // InitPredefinitions is returned without consulting the context.
                if (m_devDesignerVers == -1)
                {
                    m_devDesignerVers = m_XMLPredefContextMap.DeviceDesignerVersion;
                }

                return m_devDesignerVers;
            }
        }

        public int ParamaDesignerVersion
        {
            get
            {
                // Same lazy pattern as DeviceDesignerVersion, using its own -1 sentinel and the
                // context's ParamaDesignerVersion.
                if (m_paramDesignerVers == -1)
                {
                    m_paramDesignerVers = m_XMLPredefContextMap.ParamaDesignerVersion;
                }

                return m_paramDesignerVers;
            }
        }

        public int TopologyDesignerVers
        {
            get
            {
                // The getter treats 0 as not yet read and asks the context. The setter writes both
                // the cache and the context, so the context must exist before setting. Setting 0
                // makes the next get fetch from the context again.
                if (m_topologyDesignerVers == 0)
                {
                    m_topologyDesignerVers = m_XMLPredefContextMap.TopologyDesignerVersion;
                }
                return m_topologyDesignerVers;
            }

            set
            {
                m_topologyDesignerVers = value;
                m_XMLPredefContextMap.TopologyDesignerVersion = m_topologyDesignerVers;
            }
        }

        public int ParamDesignerVers
        {
            get;
            private set;   
        }

        public int WorkspaceFileVers
        {
            get;
            private set;
        }

        public PluginManager.PluginManager PluginManager
        {
            get;
            private set;
        }

        public DefinitionsManager()
        {
            // The plugin manager is created and initialized first because each InitPredefinitions
            // overload passes it into the new XMLPredefinitionContext. The designer-version caches
            // are then reset to their not-yet-read values.
            this.PluginManager = new PluginManager.PluginManager();
            this.PluginManager.InitializePluginManager();
            m_devDesignerVers = -1;
            m_paramDesignerVers = -1;
            WorkspaceFileVers = 0;
            m_topologyDesignerVers = 0;
        }

        internal void SetWorkspaceFileVersion(int workspaceFileVersion)
        {
            WorkspaceFileVers = workspaceFileVersion;
        }

        /// <summary>
        /// Initializes the predefinitions
        /// </summary>
        /// <returns>
        /// Returns SUCCESS or an error code
        /// </returns>        
        internal QSM_RESULT InitPredefinitions(Dictionary<uint, IACDBFileInfo> qwspFileInfo)
        {
            // Only the first entry that is not AMDB is used: its version selects a definition XML,
            // the designer versions are checked, a context is built and the loop stops. Example:
            // entries {1: AMDB, 2: another SWP} skip key 1 and load key 2.
            QSM_RESULT retval = QSM_RESULT.ERROR_UNKNOWN;
            foreach (var kvPair in qwspFileInfo)
            {
                IACDBVersionInfo info = kvPair.Value.VersionInfo;
                if (info.SWPName == "AMDB")
                {
                    continue;
                }

                // If a context already exists, no entry is processed, retval stays ERROR_UNKNOWN
                // and the block after the loop clears the context. An empty dictionary, or one
                // holding only AMDB entries, ends the same way.
                if (m_XMLPredefContextMap == null)
                {
                    XmlNode definitionNode = XmlResourcesUtility.GetDefinitionVersionInfo(info.SWPName, info.Major, info.Minor, info.Revision, info.CplInfo, info.CodecName);
                    if (definitionNode == null)
                    {
                        retval = QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
                        break;
                    }
                    XmlNode MainNode = definitionNode.SelectSingleNode("//GROUP");
                    // The first definition seen fixes the device designer version, and later
                    // definitions must carry the same value or initialization stops with
                    // ERROR_DEVDESIGNER_VERSION_NOT_MATCHING. Example: with 3 cached, an attribute
                    // of "4" fails. A missing attribute skips the check, and a non-integer value
                    // makes int.Parse throw FormatException.
                    if (m_devDesignerVers == -1) //check device designer version 
                    {
                        if (MainNode.Attributes["DevDesignerVers"] != null)
                        {
                            m_devDesignerVers = int.Parse(MainNode.Attributes["DevDesignerVers"].Value);
                        }
                    }
                    else
                    {
                        if (MainNode.Attributes["DevDesignerVers"] != null)
                        {
                            int versionNum = int.Parse(MainNode.Attributes["DevDesignerVers"].Value);
                            if (versionNum != m_devDesignerVers)
                            {
                                retval = QSM_RESULT.ERROR_DEVDESIGNER_VERSION_NOT_MATCHING;
                                break;
                            }
                        }
                    }
                    if (ParamDesignerVers == -1) //check param designer version
                    {
                        if (MainNode.Attributes["ParamDesignerVers"] != null)
                        {
                            ParamDesignerVers = int.Parse(MainNode.Attributes["ParamDesignerVers"].Value);
                        }
                    }
                    m_XMLPredefContextMap = new XMLPredefinitionContext(this.PluginManager, info, definitionNode);
                    retval = QSM_RESULT.SUCCESS;
                    break;
                }
            }

            // Any failure leaves no context, so the getters that check for null return
            // ERROR_XML_DEFINITIONS_NOT_FOUND afterwards.
            if (retval != QSM_RESULT.SUCCESS)
            {
                m_XMLPredefContextMap = null;
            }

            return retval;
        }

        internal QSM_RESULT InitPredefinitions(AcdbVersionInfo verInfo)
        {
            QSM_RESULT retval = QSM_RESULT.ERROR_UNKNOWN;
            // Clears any current context first, so each call starts over. An AMDB version succeeds
            // without loading anything and leaves the context null.
            m_XMLPredefContextMap = null;
            if (verInfo.SWPName == "AMDB")
            {
                retval = QSM_RESULT.SUCCESS;
                return retval;
            }

            if (m_XMLPredefContextMap == null)
            {
                // Looks up the definition XML through GetDefinitionVersionInfoV2 with the same
                // version fields. A null result ends with ERROR_XML_DEFINITIONS_NOT_FOUND and no
                // context.
                XmlNode definitionNode = XmlResourcesUtility.GetDefinitionVersionInfoV2(verInfo.SWPName, verInfo.Major, verInfo.Minor, verInfo.Revision, verInfo.CplInfo, verInfo.CodecName);
                if (definitionNode == null)
                {
                    retval = QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
                }
                else
                {
                    XmlNode MainNode = definitionNode.SelectSingleNode("//GROUP");
                    if (m_devDesignerVers == -1) //check device designer version 
                    {
                        if (MainNode.Attributes["DevDesignerVers"] != null)
                        {
                            m_devDesignerVers = int.Parse(MainNode.Attributes["DevDesignerVers"].Value);
                        }
                    }
                    else
                    {
                        if (MainNode.Attributes["DevDesignerVers"] != null)
                        {
                            int versionNum = int.Parse(MainNode.Attributes["DevDesignerVers"].Value);
                            if (versionNum != m_devDesignerVers)
                            {
                                retval = QSM_RESULT.ERROR_DEVDESIGNER_VERSION_NOT_MATCHING;
                            }
                        }
                    }
                    if (ParamDesignerVers == -1) //check param designer version
                    {
                        if (MainNode.Attributes["ParamDesignerVers"] != null)
                        {
                            ParamDesignerVers = int.Parse(MainNode.Attributes["ParamDesignerVers"].Value);
                        }
                    }
                    XMLPredefinitionContext xmlPredefContextMap = new XMLPredefinitionContext(this.PluginManager, verInfo, definitionNode);
                    m_XMLPredefContextMap = xmlPredefContextMap;
                    retval = QSM_RESULT.SUCCESS;
                }
            }

            if (retval != QSM_RESULT.SUCCESS)
            {
                m_XMLPredefContextMap = null;
            }

            return retval;
        }

        internal QSM_RESULT InitPredefinitions(AcdbVersionInfo verInfo, UInt32 workspaceVersion)
        {
            QSM_RESULT retval = QSM_RESULT.ERROR_UNKNOWN;
            // Clears the context as the other overload does. AMDB returns SUCCESS with no context,
            // and the designer-version caches are left untouched.
            m_XMLPredefContextMap = null;
            if (verInfo.SWPName == "AMDB")
            {
                retval = QSM_RESULT.SUCCESS;
                return retval;
            }

            if (m_XMLPredefContextMap == null)
            {
                // No definition XML is read here: for workspace version 7 or later the context is
                // built from the version info alone. Example: version 6 returns
                // ERROR_XML_DEFINITIONS_NOT_FOUND with the context already cleared, while version
                // 7 succeeds.
                if (workspaceVersion >= 7)
                {
                    XMLPredefinitionContext xmlPredefContextMap = new XMLPredefinitionContext(this.PluginManager, verInfo);
                    m_XMLPredefContextMap = xmlPredefContextMap;
                    retval = QSM_RESULT.SUCCESS;
                }
                else
                {
                    return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
                }
            }

            if (retval != QSM_RESULT.SUCCESS)
            {
                m_XMLPredefContextMap = null;
            }

            return retval;
        }

        internal QSM_RESULT GetAllTableDefinitions(out List<TableDefinition> tblDefList)
        {
            tblDefList = new List<TableDefinition>();
            if (m_XMLPredefContextMap != null)
            {
                // A union with an empty list yields the distinct table definitions in their
                // original order, using the default equality comparer. The caller receives a new
                // List rather than the context's collection.
                tblDefList = tblDefList.Union(m_XMLPredefContextMap.TableDefinitions).ToList();
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
            }
        }

        /// <summary>
        /// Returns the ACDB Table Definitions
        /// </summary>
        /// <param name="tableDefList">List of ACDB Table Definitions</param>
        /// <returns></returns>
        public QSM_RESULT GetTableDefinitions(out TableDefinitions tableDefList)
        {
            tableDefList = null;
            if (m_XMLPredefContextMap != null)
            {
                // Hands back the context's TableDefinitions value as is. Without a context the out
                // value is null.
                tableDefList = m_XMLPredefContextMap.TableDefinitions;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }

        public QSM_RESULT GetAnyTableDefinitions(AcdbVersionInfo versionInfo, out TableDefinitions tableDefList)
        {
            tableDefList = null;
            if (m_XMLPredefContextMap != null)
            {
                // A non-null context is the only condition checked, so SUCCESS comes back whatever
                // the context returns for that version.
                tableDefList = m_XMLPredefContextMap.GetTableDefinitionsForAnyACDBVersion(versionInfo);
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }



        internal QSM_RESULT GetOneTableDefinition(UInt32 TableID, out TableDefinition lstTableDefs)
        {
            lstTableDefs = null;
            TableDefinitions tableDef = null;
            // No null check here, so a context must already exist. The scan is linear and returns
            // the first table whose TableID matches.
            tableDef = m_XMLPredefContextMap.TableDefinitions;
            foreach (TableDefinition tblDef in tableDef)
            {
                if (tblDef.TableID == TableID)
                {
                    lstTableDefs = tblDef;
                    return QSM_RESULT.SUCCESS; //Table Definition found
                }
            }
            return QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND;
        }

        /// <summary>
        /// Returns the ACDB Area Definitions
        /// </summary>
        /// <param name="areaDefList">List of ACDB Area Definitions</param>
        /// <returns></returns>
        public QSM_RESULT GetAreaDefinitions(out AreaDefinitions areaDefList)
        {
            areaDefList = null;
            if (m_XMLPredefContextMap != null)
            {
                areaDefList = m_XMLPredefContextMap.AreaDefinitions;
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }

        /// <summary>
        /// Returns the ACDB Device properties Definition
        /// </summary>
        /// <param name="devicePropertiesNode">XML Node containing the Device Properties Definition</param>
        /// <returns></returns>
        public QSM_RESULT GetDevicePropertiesDefinition(out XmlNode devicePropertiesNode)
        {
            if (m_XMLPredefContextMap != null)
            {
                // XmlNode.Clone makes a deep copy, so the caller may edit the returned node
                // without altering the definition held by the context.
                devicePropertiesNode = m_XMLPredefContextMap.XmlDevicePropertiesNode.Clone();
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                devicePropertiesNode = null;
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }

        /// <summary>
        /// Returns the ACDB Global Properties Definition
        /// </summary>
        /// <param name="globalPropertiesNode">XML Node containing the Global Properties Definition</param>
        /// <returns></returns>
        public QSM_RESULT GetGlobalPropertiesDefinition(out XmlNode globalPropertiesNode)
        {
            if (m_XMLPredefContextMap != null)
            {
                // A deep copy again, so edits to the returned node stay out of the context's
                // global properties XML.
                globalPropertiesNode = m_XMLPredefContextMap.XmlGlobalProperties.Clone();
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                globalPropertiesNode = null;
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }

        /// <summary>
        /// Returns the XML Node for the asked for Xml Definition
        /// </summary>
        /// <param name="strDefinitionName">Name of the Xml Definition</param>
        /// <param name="someDefinitionNode">XML Node containing the asked for Definition</param>
        /// <returns></returns>
        public QSM_RESULT GetAnyDefinition(String strDefinitionName, out XmlNode someDefinitionNode)
        {
            if (m_XMLPredefContextMap != null)
            {
                // If the named definition is absent and GetAnyXMLDefinition returns null, an
                // error code is returned with a null node.
                XmlNode foundNode = m_XMLPredefContextMap.GetAnyXMLDefinition(strDefinitionName);
                if (foundNode == null)
                {
                    someDefinitionNode = null;
                    return QSM_RESULT.ERROR_DATA_NOT_FOUND;
                }
                // The deep clone keeps the caller's edits out of the context's XML.
                someDefinitionNode = foundNode.Clone();
                return QSM_RESULT.SUCCESS;
            }
            else
            {
                someDefinitionNode = null;
                return QSM_RESULT.ERROR_XML_DEFINITIONS_NOT_FOUND;
            }
        }

        /// <summary>
        /// Gets a particular Table Definition from XML Definition
        /// </summary>
        /// <param name="tblID"></param>
        /// <param name="tblDefinition"></param>
        /// <returns></returns>
        internal QSM_RESULT GetTableDefinition(UInt32 tblID, out TableDefinition tblDefinition)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;

            tblDefinition = null;

            // Relies on an initialized context and returns the table collection's own lookup code
            // unchanged.
            result = m_XMLPredefContextMap.TableDefinitions.GetTableDefinition(tblID, out tblDefinition);
            return result;
        }

        /// <summary>
        /// Looks up the TIER definition; the tier definition is returned empty
        /// </summary>
        /// <param name="tierDefinition"></param>
        /// <returns></returns>
        internal QSM_RESULT GetTierDefinition(out TierDefinition tierDefinition)
        {
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;

            tierDefinition = new TierDefinition();

            XmlNode tblID = m_XMLPredefContextMap.GetAnyXMLDefinition("TIER");

            return result;
        }

        internal QSM_RESULT GetAudioVolStepIsAscending(out Boolean isAscend , out double interval)
        {
            // Defaults are false and -3.00. If INDEX_LIST or the AudioVolumeStep INDEX is absent,
            // these defaults come back with ERROR_DATA_NOT_FOUND.
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            isAscend = false;
            interval = -3.00;

            XmlNode indexListNode = m_XMLPredefContextMap.GetAnyXMLDefinition("INDEX_LIST");
            if (indexListNode != null)
            {
                // Finds the INDEX child whose name attribute is AudioVolumeStep; only the first
                // match is read.
                XmlNode queryNode = indexListNode.SelectSingleNode("INDEX[@name = 'AudioVolumeStep']");
                if (queryNode != null)
                {
                    String ascValue;
                    XmlNode ascendAttrNode = queryNode.Attributes.GetNamedItem("ascending");
                    if (ascendAttrNode != null)
                    {
                        ascValue = ascendAttrNode.Value;
                        // Boolean.Parse accepts true or false in any letter case and throws
                        // FormatException on anything else.
                        isAscend = Boolean.Parse(ascValue);
                    }

                    String interValue;
                    XmlNode intervalAttrNode = queryNode.Attributes.GetNamedItem("interval");
                    if (intervalAttrNode != null)
                    {
                        interValue = intervalAttrNode.Value;
                        // Double.Parse follows the current culture's number format. A missing
                        // attribute keeps its default; for example, interval="-1.5" alone gives
                        // false and -1.5.
                        interval = Double.Parse(interValue);
                    }
                    // SUCCESS depends only on finding the INDEX, so an INDEX with neither
                    // attribute returns SUCCESS with false and -3.00.
                    result = QSM_RESULT.SUCCESS;
                }

            }
            return result;
        }

        internal QSM_RESULT GetVoiceVolStepIsAscending(out Boolean isAscend, out double interval)
        {
            // Same lookup as GetAudioVolStepIsAscending, but for the VoiceVolumeStep INDEX, with
            // the same defaults and parse rules.
            QSM_RESULT result = QSM_RESULT.ERROR_DATA_NOT_FOUND;
            isAscend = false;
            interval = -3.00;
            
            XmlNode indexListNode = m_XMLPredefContextMap.GetAnyXMLDefinition("INDEX_LIST");
            if (indexListNode != null)
            {

                XmlNode queryNode = indexListNode.SelectSingleNode("INDEX[@name = 'VoiceVolumeStep']");
                if (queryNode != null)
                {
                    String ascValue;
                    XmlNode ascendAttrNode = queryNode.Attributes.GetNamedItem("ascending");
                    if (ascendAttrNode != null)
                    {
                        ascValue = ascendAttrNode.Value;
                        isAscend = Boolean.Parse(ascValue);
                    }

                    String interValue;
                    XmlNode intervalAttrNode = queryNode.Attributes.GetNamedItem("interval");
                    if (intervalAttrNode != null)
                    {
                        interValue = intervalAttrNode.Value;
                        interval = Double.Parse(interValue);
                    }
                    // Example: ascending="TRUE" and interval="-2" give true and -2.0 with SUCCESS.
                    result = QSM_RESULT.SUCCESS;
                }

            }
            return result;
        }
        #endregion
    }
}
