/*
 * Keeps a catalogue of DSP module definitions parsed from a workspace XML node and answers lookups
 * against it. DefinitionsManager owns one XMLPredefinitionContext, hands it the BLOCK_LIST node on
 * import, and wraps each of its OBPM_QSM_RESULT codes in an OBPMSMResult that logs success or
 * ERROR_DATA_NOT_FOUND with a message. The context stores definitions in a dictionary keyed by
 * module ID, and repeated imports add to that same dictionary, where the first definition seen for
 * an ID is kept. The session mode in effect when an import runs decides whether a Statistics
 * parameter is stripped, so SetSessionMode must come before ImportKymeraDSPInfo to affect those
 * modules. Any query made before an import sees an empty catalogue and reports not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.UtilityLib;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager
{
    public class DefinitionsManager : IDisposable
    {
        
        /// <summary>
        /// Created once in the constructor and never replaced, so every import and every query
        /// works against the same stored maps.
        /// </summary>
        private XMLPredefinitionContext m_objKymeraDSPXMLPredef;
        private bool m_bSupportKymera = false;


        internal bool SupportKymera
        {
            get { return m_bSupportKymera; }
            set { m_bSupportKymera = value; }
        }
        /// <summary>
        /// Holds the MajorMinor attribute text exactly as written in the XML, with no parsing or
        /// validation.
        /// </summary>
        private string m_KymeraDSPMajorMinorRev = string.Empty;

        /// <summary>
        /// Constructor to create Capability Definition Manager object.
        /// </summary>
        public DefinitionsManager()
        {

            m_objKymeraDSPXMLPredef = new XMLPredefinitionContext();
        }

        /// <summary>
        /// Parses the given Node (xml data) and extracts module level, parameter level and 
        /// interface level capability definitions.
        /// </summary>
        /// <param name="KymeraDSPNode">Node holding the capability definitions</param>
        /// <returns>OBPM_QSM_RESULT</returns>
        public OBPM_QSM_RESULT ImportKymeraDSPInfo(XmlNode KymeraDSPNode)
        {

            // This value is returned only for a null node. Any non-null node yields SUCCESS, even
            // when parsing fails, because the context catches and logs its own exceptions.
            OBPM_QSM_RESULT result = OBPM_QSM_RESULT.ERROR_UNKNOWN;
            if (KymeraDSPNode != null)
            {
                // Reset before the attribute is read, so a node without MajorMinor leaves "0_0"
                // and not the previous import's revision.
                m_KymeraDSPMajorMinorRev = "0_0";

                if (KymeraDSPNode.Attributes["MajorMinor"] == null)
                {

                    // A missing revision is only logged, and the import goes on.
                    OBPMSMResult.LogInfo("'MajorMinor' info not found for Kymera info in workspace file");
                }

                else
                {
                    m_KymeraDSPMajorMinorRev = KymeraDSPNode.Attributes["MajorMinor"].Value;
                }

                // Looks for a direct child element named BLOCK_LIST.
                XmlNode BlockListNode = KymeraDSPNode.SelectSingleNode("BLOCK_LIST");
                if (BlockListNode == null)
                {
                    // An empty, unattached element lets parsing run over zero children, so the
                    // import still reports success and adds no modules.
                    BlockListNode = KymeraDSPNode.OwnerDocument.CreateElement("BLOCK_LIST");
                }

                m_objKymeraDSPXMLPredef.ParseImportModelDefinitions(BlockListNode);
                result = OBPM_QSM_RESULT.SUCCESS;
            }
            return result;
        }


        public OBPMSMResult GetKymeraDSPModuleName(uint moduleId, out string moduleName)
        {
            OBPMSMResult result = new OBPMSMResult();
            OBPM_QSM_RESULT ret = OBPM_QSM_RESULT.ERROR_UNKNOWN;
            moduleName = "0x" + moduleId.ToString("X8");
            // The context always assigns the out value, so the hex form set just above is
            // overwritten. On success it becomes the display name. On a miss the context writes
            // the same hex form, e.g. 26 gives "0x0000001A".
            ret = m_objKymeraDSPXMLPredef.GetKymeraDSPModuleName(moduleId, out moduleName);
            if (ret == OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find WDSP module name: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            }
            return result;
        }

        /// <summary>
        /// Returns every stored module as name and ID pairs, sorted by ID. An empty catalogue is
        /// reported as an error.
        /// </summary>
        public OBPMSMResult GetKymeraDSPModuleList(out List<ModulelInfoStruct> ModuleIdnames)
        {
            OBPMSMResult result = new OBPMSMResult();
            OBPM_QSM_RESULT ret = OBPM_QSM_RESULT.ERROR_UNKNOWN;
            ret = m_objKymeraDSPXMLPredef.GetModulesList(out ModuleIdnames);
            if (ret == OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find kymera DSP Modules List ");
            }
            return result;
        }
     

        public OBPMSMResult GetModuleDefinition(uint moduleId, out IModuleDefinition kymDspModuleDefinition)
        {
            OBPMSMResult result = new OBPMSMResult();
            OBPM_QSM_RESULT ret = OBPM_QSM_RESULT.ERROR_UNKNOWN;
            kymDspModuleDefinition  = null;

            // On success the caller gets the result of Clone() on the stored definition, not the
            // stored object itself. On failure the value stays null.
            ret = m_objKymeraDSPXMLPredef.GetModuleDefinition(moduleId, out kymDspModuleDefinition);
            if (ret == OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to find definition for AlgorithmBlock ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleId));
            }
            return result;
        }
        
        public OBPMSMResult GetCalibrationData(uint moduleID, out Dictionary<uint, byte[]> PID_DataMap)
        {
            OBPMSMResult result = new OBPMSMResult();
            OBPM_QSM_RESULT ret = OBPM_QSM_RESULT.ERROR_UNKNOWN;
            // Yields a map from parameter ID to default bytes for the module, leaving out
            // parameters whose names contain "CapabilityInfo".
            ret = m_objKymeraDSPXMLPredef.GetDefaultParamInBytes(moduleID, out PID_DataMap);
            if (ret == OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogSuccess();
            }
            else
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to Default data for each PID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleID));
            }
            return result;
        }
        

        public OBPMSMResult GetModelListRTC(List<uint> moduleIds, out Dictionary<uint, string> moduleIdNames)
        {
            // This dictionary is replaced by the one the context creates. The result holds only
            // IDs that were both requested and imported, and requested IDs that are unknown are
            // simply absent.
            moduleIdNames = new Dictionary<uint, string>();
            OBPMSMResult result = new OBPMSMResult();
            OBPM_QSM_RESULT ret = m_objKymeraDSPXMLPredef.GetModelListRTC(moduleIds, out moduleIdNames);
            if (ret != OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to get the module list information: ");
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }

        public OBPMSMResult ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMSMResult result = new OBPMSMResult();

            // Fails for an unknown module ID or when reading the pin structure throws. A module
            // with no ModuleInfo still succeeds, with one sink and one source.
            OBPM_QSM_RESULT ret = m_objKymeraDSPXMLPredef.ReadPinInfo(moduleID, out listInputTerminals, out listOutputTerminals);

            if (ret != OBPM_QSM_RESULT.SUCCESS)
            {
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to get the module list information: ");
            }
            else
            {
                result.LogSuccess();
            }
            return result;
        }

        /// <summary>
        /// moduleID is not consulted. It always succeeds with eight inputs "Sink 0" to "Sink 7" and
        /// eight outputs "Source 0" to "Source 7". These names contain a space, unlike the
        /// "Sink0"/"Source0" fallback in ReadPinInfo.
        /// </summary>
        public  OBPMSMResult CreateDefaultPins(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMSMResult result = new OBPMSMResult();
            result.Code = OBPM_QSM_RESULT.SUCCESS;
           
            listInputTerminals = new List<string>();
            listOutputTerminals = new List<string>();
            string val = "";
            for (int i = 0; i < 8; i++)
            {
                val = i.ToString();
                listInputTerminals.Add("Sink " + val);
            }
            for (int i = 0; i < 8; i++)
            {
                val = i.ToString();
                listOutputTerminals.Add("Source " + val);
            }
            return result;
        }



        
        public void SetSessionMode(SESSIONMODE mode)
        {
            // The mode is read only while parsing, so modules imported before this call keep
            // whatever filtering was applied then.
            m_objKymeraDSPXMLPredef.SetSessionMode(mode);
        }

        /// <summary>
        /// Nothing to release, since the context holds only managed dictionaries.
        /// </summary>
        public void Dispose()
        {
          
        }
    }

    /// <summary>
    /// Class which holds the complete XML file capability info of all the SSIDs 
    /// </summary>
    internal class XMLPredefinitionContext
    {

        #region Constants
        /// <summary>
        /// Any parameter whose name contains this text is left out of GetDefaultParamInBytes
        /// results.
        /// </summary>
        private const string strXMLCapabilityInfo = "CapabilityInfo";
        private const string strXMLVersion = "Version";
        private const string strXMLSampleRate = "SampleRate";
        private const int PARAMETER_INDEX = 1;
        private const int STATISTICS_INDEX = 2;
        #endregion

        /// <summary>
        /// This dictionary is passed into every DSPModuleDefinition built during import. It is
        /// never filled by this class itself.
        /// </summary>
        Dictionary<uint, IParamDefinition> m_KymeraDSPCommonInterfacesDefs;
        /// <summary>
        /// The main catalogue, keyed by each definition's ModuleId.
        /// </summary>
        Dictionary<uint, IModuleDefinition> m_KymeraDSPModuleIDDefMap;
        /// <summary>
        /// Holds default(SESSIONMODE) until SetSessionMode is called, and that default is the mode
        /// that triggers Statistics removal.
        /// </summary>
        SESSIONMODE m_eSessionMode;
        #region Constructor
        public XMLPredefinitionContext()
        {
            m_KymeraDSPCommonInterfacesDefs = new Dictionary<uint, IParamDefinition>();
            m_KymeraDSPModuleIDDefMap = new Dictionary<uint, IModuleDefinition>();
        }
        #endregion
        public void SetSessionMode(SESSIONMODE mode)
        {
            m_eSessionMode = mode;
        }

        internal void ParseImportModelDefinitions(XmlNode BlockListNode)
        {
            // Exceptions are logged into this local result and then dropped. The caller gets no
            // signal, and modules added before the failure stay in the map.
            OBPMSMResult objResult = new OBPMSMResult();
            try
            {
                if (BlockListNode == null)
                {
                    return;
                }
                if (m_KymeraDSPModuleIDDefMap == null)
                {
                    m_KymeraDSPModuleIDDefMap = new Dictionary<uint, IModuleDefinition>();
                }
                foreach (XmlNode AlgorithmBlockNode in BlockListNode)
                {
                    // Each child node is re-parsed from its outer XML into an XElement. A child
                    // that does not parse as an element throws, which ends the loop through the
                    // catch and leaves the later blocks unimported.
                    XElement objElement = XElement.Parse(AlgorithmBlockNode.OuterXml);

                    DSPModuleDefinition objAlgoBlockDef = new DSPModuleDefinition(objElement, m_KymeraDSPCommonInterfacesDefs, false);

                    if (objAlgoBlockDef != null)
                    {
                        //if Module ID is not already contained in the module definition
                        if (!m_KymeraDSPModuleIDDefMap.ContainsKey(objAlgoBlockDef.ModuleId))
                        {

                            // Get only SPF module statistics information to DoE session
                            // This statistics paramter pid is coupled with Statisitcs parameter. 
                            // So, removing only the Statistics parameter definitions if it includes both the pid for COPP and adjust module. -- by harcode.
                           
                            if (m_eSessionMode == default(SESSIONMODE))
                            {
                                // Only the first parameter whose name contains "Statistics" is
                                // removed. For parameters "Gain", "Statistics" and
                                // "StatisticsExt", only "Statistics" goes, and "StatisticsExt"
                                // stays.
                                IParamDefinition DefKymCopAdjust = null;
                              
                                if (objAlgoBlockDef.ParamDefinitions != null)
                                {
                                    foreach (IParamDefinition Def in objAlgoBlockDef.ParamDefinitions)
                                    {
                                        if (Def != null && Def.ParamName.Contains("Statistics"))
                                        {
                                            DefKymCopAdjust = Def;
                                            break;
                                        }
                                    }
                                    if (DefKymCopAdjust != null)
                                    {
                                        // The parameter is removed from the new definition before
                                        // it is stored, so later lookups and clones never see it.
                                        objAlgoBlockDef.ParamDefinitions.Remove(DefKymCopAdjust);
                                    }
                                }
                            }
                            // The first definition for an ID wins. A later block with the same ID,
                            // in this import or a later one, is discarded after parsing.
                            if (!m_KymeraDSPModuleIDDefMap.ContainsKey(objAlgoBlockDef.ModuleId))
                            {
                                m_KymeraDSPModuleIDDefMap.Add(objAlgoBlockDef.ModuleId, objAlgoBlockDef);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objResult.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to ParseImportModelDefinitions " + e.ToString());
            }
        }

     
        /// <summary>
        /// Uses ModuleDisplayName, while GetModelListRTC and GetModulesList use ModuleName. A miss
        /// gives the eight-digit hex form, e.g. 4096 gives "0x00001000".
        /// </summary>
        internal OBPM_QSM_RESULT GetKymeraDSPModuleName(uint moduleId, out string moduleName)
        {
            if (m_KymeraDSPModuleIDDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition module = m_KymeraDSPModuleIDDefMap[moduleId];
                moduleName = module.ModuleDisplayName;
                return OBPM_QSM_RESULT.SUCCESS;
            }
            else
            {
                moduleName = "0x" + moduleId.ToString("X8");
                return OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
        }

        internal OBPM_QSM_RESULT GetDefaultParamInBytes(uint moduleId, out Dictionary<uint,byte[]> PID_DataMap)
        {
            
            
            OBPM_QSM_RESULT result =  OBPM_QSM_RESULT.ERROR_UNKNOWN;
            // A fresh map is created even for an unknown module, so the caller never gets null.
            PID_DataMap = new Dictionary<uint, byte[]>();

            if (!m_KymeraDSPModuleIDDefMap.ContainsKey(moduleId))
            {
                return OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            IModuleDefinition DefAlgoBlockModule = m_KymeraDSPModuleIDDefMap[moduleId];
            IList<IParamDefinition> paramDefinitions = DefAlgoBlockModule.ParamDefinitions;

            foreach (IParamDefinition PIDDataDef in paramDefinitions)
            {
                bool containsCapabilityInfo = PIDDataDef.ParamName.Contains(strXMLCapabilityInfo);
                
               
                if (!containsCapabilityInfo)
                {
                    byte[] data = PIDDataDef.BasicDefaultData;
                    // Two parameters with the same ParamId would make Add throw, and nothing in
                    // this method catches it.
                    PID_DataMap.Add(PIDDataDef.ParamId, data);
                }
            
            }

            // A known module can still report not found when every one of its parameters was
            // excluded by name.
            if (PID_DataMap.Count > 0)
            {
                result = OBPM_QSM_RESULT.SUCCESS;
            }
            else
            {
                result = OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

            return result;
        }

        internal OBPM_QSM_RESULT GetModelListRTC(List<uint> moduleIds, out Dictionary<uint, string> moduleIdNames)
        {

            OBPM_QSM_RESULT result = OBPM_QSM_RESULT.ERROR_UNKNOWN;

            moduleIdNames = new Dictionary<uint, string>();

            // Success depends only on the catalogue being non-empty. It holds even when none of
            // the requested IDs match, and the result is then an empty dictionary.
            if (m_KymeraDSPModuleIDDefMap.Count > 0)
            {
                result = OBPM_QSM_RESULT.SUCCESS;
                foreach (uint key in m_KymeraDSPModuleIDDefMap.Keys)
                {
                    // List.Contains scans the whole requested list, so the work grows as catalogue
                    // size times list size.
                    bool exists = moduleIds.Contains(key);
                    if (exists)
                    {
                        IModuleDefinition DefAlgoBlockModule = m_KymeraDSPModuleIDDefMap[key];
                        if (!moduleIdNames.ContainsKey(key))
                        {
                            // Stores ModuleName, not the display name.
                            moduleIdNames.Add(key, DefAlgoBlockModule.ModuleName);
                        }
                    }
                }
            }
            else
            {
                result = OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            return result;
        }

        internal OBPM_QSM_RESULT GetModulesList(out List<ModulelInfoStruct> ModuleIdnames)
        {
            OBPM_QSM_RESULT result = OBPM_QSM_RESULT.ERROR_UNKNOWN;

            // This is the same dictionary, not a copy.
            Dictionary<uint, IModuleDefinition> tmp = m_KymeraDSPModuleIDDefMap;
            List<uint> keys = tmp.Keys.ToList();
            // Keys are sorted in ascending numeric order, e.g. 0x30, 0x10, 0x20 becomes 0x10,
            // 0x20, 0x30, so the list does not follow the dictionary's own order.
            keys.Sort();
            ModuleIdnames = new List<ModulelInfoStruct>();
            foreach (uint key in keys)
            {
                // A placeholder is created and then filled from the stored definition.
                ModulelInfoStruct val = new ModulelInfoStruct("", 0);
                val.Name = tmp[key].ModuleName;
                val.ID = tmp[key].ModuleId;
                ModuleIdnames.Add(val);
            }

            if (ModuleIdnames.Count > 0)
            {
                result = OBPM_QSM_RESULT.SUCCESS;
            }
            else
            {
                result = OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }
            return result;
        }

        internal OBPM_QSM_RESULT GetModuleDefinition(uint moduleId, out IModuleDefinition wDspModuleDefinition)
        {
            if (m_KymeraDSPModuleIDDefMap.ContainsKey(moduleId))
            {
                IModuleDefinition wDspModule = m_KymeraDSPModuleIDDefMap[moduleId];
                // Returns a clone so callers do not receive the stored instance.
                wDspModuleDefinition = wDspModule.Clone();
                
                return OBPM_QSM_RESULT.SUCCESS;
            }
            else
            {
                // A null definition goes with ERROR_DATA_NOT_FOUND.
                wDspModuleDefinition  = null;
                return OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }

        }

        /// <summary>
        /// To get Read pin input and output names for the give module.
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="listInputTerminals"></param>
        /// <param name="listOutputTerminals"></param>
        /// <returns>OBPM_QSM_RESULT</returns>
        internal OBPM_QSM_RESULT ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            bool pinInfoRead = false;
            OBPMSMResult result = new OBPMSMResult();
            // Both lists start empty, so on any failure the caller still gets non-null, empty
            // lists.
            listInputTerminals = new List<string>();
            listOutputTerminals = new List<string>();

            try
            {
                // An unknown ID skips the block and ends in ERROR_DATA_NOT_FOUND.
                if (m_KymeraDSPModuleIDDefMap.ContainsKey(moduleID))
                {
                    IModuleDefinition DefAlgoBlockModule = m_KymeraDSPModuleIDDefMap[moduleID];

                    IModuleInfo DefModuleInfo = DefAlgoBlockModule.ModuleInfo;

                    if (DefModuleInfo != null)
                    {
                       
                        // Only Pins is checked for null. A null PinInfo or InputPins throws and is
                        // turned into a failure by the catch.
                        if (DefModuleInfo.PinInfo.InputPins.Pins != null)
                        {
                            // The names are taken from the Values of the Pins collection, in the
                            // order it enumerates them.
                            listInputTerminals = new List<string>(DefModuleInfo.PinInfo.InputPins.Pins.Values);
                        }

                        if (DefModuleInfo.PinInfo.OutputPins.Pins != null)
                        {
                            listOutputTerminals = new List<string>(DefModuleInfo.PinInfo.OutputPins.Pins.Values);
                        }
                    }
                    else
                    {
                        // List moduleInfo is coming as null from xml so pinselector is showing null for input and output terminals.
                        // Added check -- if there is no xml then show Sink0 and Source0.

                        listInputTerminals.Add("Sink0");
                        // A module without ModuleInfo still reports success, with a single "Sink0"
                        // and a single "Source0".
                        listOutputTerminals.Add("Source0");
                    }
                    // Reached on both the pin-list and the fallback paths for a known module.
                    pinInfoRead = true;
                }
                else
                    pinInfoRead = false;

            }
            catch (Exception ex)
            {
                pinInfoRead = false;
                // The error is logged on a local result that is not returned. The caller sees only
                // ERROR_DATA_NOT_FOUND.
                result.LogError(OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND, "Unable to ReadPinInfo for the module ID: " + ConverterUtils.ConvertIDUInt32ToStr(moduleID) + ex.ToString());
            }

            if (pinInfoRead)
            {
                return OBPM_QSM_RESULT.SUCCESS;
            }
            else
            {
                return OBPM_QSM_RESULT.ERROR_DATA_NOT_FOUND;
            }


        }
    }
}
