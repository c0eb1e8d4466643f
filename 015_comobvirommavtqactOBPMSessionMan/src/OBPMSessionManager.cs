/*
 * Serves one session over a workspace file and the module definitions it relies on. The
 * constructor creates the definitions manager. OpenFile runs a stage 0 check on the file, builds
 * the workspace file manager, keeps its workspace and Kymera version strings, and has it parse
 * against the definitions manager. The read methods fetch a module definition through
 * GetModuleDefinition and turn its parameter definitions into CapabilityData, Parameter and
 * StatisticsData objects, while most other calls pass straight through to one of the two managers.
 * CloseFile saves a modified workspace, disposes both managers and clears both fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.OBPMSessionManager.DefinitionManager;
using com.obviro.mm.avt.qact.OBPMSessionManager.WorkSpaceFileManager;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;


namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    /// <summary>
    /// The two managers have separate lifetimes: m_definitionsManager is created in the
    /// constructor, m_objwspFileManager only by OpenFile, and CloseFile disposes each and sets it
    /// to null.
    /// </summary>
    class OBPMSessionManager : IOBPMSessionManager, IKymeraDataProcessor
    {
        /// <summary>
        /// only one object for any instance of this class
        /// </summary>
        private IWorkSpaceFileManager m_objwspFileManager;

        // Manages definition.xml or ACDB file
        private DefinitionsManager m_definitionsManager;

        /************************************************************  IMPLEMENTATION  **************************************************************/

        #region IOBPMSessionManager Members

        /// <summary>Get Capability Info from Module Definition or Symbol Table </summary>
        /// <param name="moduleID">Module ID</param>
        /// <param name="capabilityInfo"> out Capability Info </param>
        /// <returns> Operation Status</returns>
        public OBPMSMResult ReadCapabilityInfo(uint moduleID, out CapabilityData capabilityInfo)
        {
            OBPMSMResult result = new OBPMSMResult();
            IModuleDefinition objModuleDefinition = null;
            // capabilityInfo is created before the lookup, so callers always get an object,
            // holding constructor defaults when the module definition is not found.
            capabilityInfo = new CapabilityData();
            result = GetModuleDefinition(moduleID, out objModuleDefinition);
            if (result.Code == OBPM_QSM_RESULT.SUCCESS)
            {
                IList<IParamDefinition> listParamDef = objModuleDefinition.ParamDefinitions;
                // A missing module info block clears HasModuleInfo here, but a parameter whose
                // name contains MODULE INFORMATION sets it back to true in the loop below, so the
                // parameter name match decides the final value.
                if (objModuleDefinition.ModuleInfo == null)
                {
                    capabilityInfo.HasModuleInfo = false;
                }
                if (listParamDef.Count > 0)
                {
                    foreach (IParamDefinition item in listParamDef)
                    {
                        // This is a substring match, and every matching parameter is scanned, so a
                        // later matching element overwrites a Version or SampleRate set by an
                        // earlier one.
                        bool bModuleInfo = item.ParamName.Contains("MODULE INFORMATION");
                        if (bModuleInfo)
                        {
                            capabilityInfo.HasModuleInfo = true;
                            foreach (IBaseElement baseChildElem in item.ElementsList)
                            {
                                IConfigElement configPT = baseChildElem as IConfigElement;
                                // The two name checks are independent, so an element whose name
                                // contains both strings sets both values from the same default.
                                if (configPT.Name.Contains("Version"))
                                {
                                    capabilityInfo.Version = configPT.GetDefaultValueStr(null);
                                }
                                if (configPT.Name.Contains("SampleRate"))
                                {
                                    capabilityInfo.SampleRate = configPT.GetDefaultValueStr(null);
                                }
                            }
                        }

                    }
                }
                else
                {
                    capabilityInfo.HasModuleInfo = false;
                }
                // Pin counts come only from the module info block; without it NumSink and
                // NumSource stay 0 from the constructor, and the ushort casts narrow MaxPins to 16
                // bits.
                if (objModuleDefinition.ModuleInfo != null)
                {
                    capabilityInfo.NumSink = (ushort)objModuleDefinition.ModuleInfo.PinInfo.InputPins.MaxPins;
                    capabilityInfo.NumSource = (ushort)objModuleDefinition.ModuleInfo.PinInfo.OutputPins.MaxPins;
                }
            }
            // The status returned is the one from GetModuleDefinition; the steps that fill
            // capabilityInfo never change it.
            return result;
        }

        /// <summary>
        /// Get default Data from Module Definition or Symbol Table based on nPersistenceId
        /// </summary>
        /// <param name="moduleID">Module ID</param>
        /// <param name="objParamData"> out Parameter Instance that needs to be populated</param>
        /// <returns></returns>
        public OBPMSMResult ReadDefaultData(uint moduleID, out Parameter objParamData)
        {
            // objParamData is always returned non-null; when no definition matches, it keeps ID
            // and Count 0 and has no byte buffers.
            objParamData = new Parameter();

            IModuleDefinition objModuleDefinition = null;
            OBPMSMResult result = GetModuleDefinition(moduleID, out objModuleDefinition);
            if (result.Code == OBPM_QSM_RESULT.SUCCESS)
            {
                IList<IParamDefinition> listParamDef = objModuleDefinition.ParamDefinitions;
                foreach (IParamDefinition item in listParamDef)
                {
                    string strParamName = item.ParamName;

                    // Every definition whose name contains Parameters overwrites the output, so
                    // the last match in ParamDefinitions wins.
                    if (strParamName.Contains("Parameters"))
                    {
                        objParamData.ID = item.ParamId;
                        objParamData.Name = item.ParamName;
                        objParamData.Count = (UInt32)item.ElementsList.Count;
                        byte[] bytesDefaultData = item.BasicDefaultData;
                        // Passing true copies the defaults into the current values as well, so
                        // ParameterHasChanges reports false right after this call.
                        objParamData.SetDefaultValues(bytesDefaultData, true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a name-to-value map from the children of a range list element, reading each
        /// child's name and value attributes and converting the value with ConvertStrValToUInt16.
        /// </summary>
        public OBPMSMResult GetRangeElements(XElement rangeListElement, out Dictionary<string, ushort> dictRangeElements)
        {
            dictRangeElements = new Dictionary<string, ushort>();

            OBPMSMResult result = new OBPMSMResult();
            try
            {
                string strName = "";
                ushort strValue = 0;
                string strtempValue = "";

                if (rangeListElement != null)
                {
                    foreach (var ele in rangeListElement.Elements())
                    {
                        if (ele.Attribute("name").Value != null)
                        {
                            strName = ele.Attribute("name").Value;
                        }

                        if (ele.Attribute("value").Value != null)
                        {
                            strtempValue = ele.Attribute("value").Value;
                            strValue = ConverterUtils.ConvertStrValToUInt16(strtempValue);
                        }

                        // Children with an empty name are skipped.
                        if (strName != string.Empty)
                        {
                            // Add throws on a repeated name; the catch below logs it, and the map
                            // keeps the entries added before the repeat.
                            dictRangeElements.Add(strName, strValue);
                        }
                    }
                }

                // Success is logged only when at least one entry was read; a null or empty list
                // leaves result as constructed, and both callers also check the map's count before
                // using it.
                if (dictRangeElements.Count() > 0)
                {
                    result.LogSuccess();
                }

            }
            catch (Exception e)
            {
                // Whatever entries were added before the exception stay in dictRangeElements.
                result.LogError(result.Code, "GetRangeElements fails " + e.Message);
            }

            return result;

        }

        /// <summary>
        /// Reads the default data.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="ObjParamData">The object parameter data.</param>
        /// <param name="ObjStatData">The object statistics data.</param>
        /// <returns></returns>
        public OBPMSMResult ReadDefaultData(uint moduleID, out Parameter ObjParamData, out StatisticsData ObjStatData)
        {
            // Both outputs are created up front, so they are non-null whatever happens below.
            ObjParamData = new Parameter();
            ObjStatData = new StatisticsData();

            IModuleDefinition objModuleDefinition = null;
            Dictionary<string, ushort> dictOVR_CTRLEelements = null;

            OBPMSMResult result = GetModuleDefinition(moduleID, out objModuleDefinition);
            if (result.Code == OBPM_QSM_RESULT.SUCCESS)
            {
                try
                {
                    IList<IParamDefinition> listParamDef = objModuleDefinition.ParamDefinitions;
                    foreach (IParamDefinition item in listParamDef)
                    {
                        string strParamName = item.ParamName;

                        // Parameters definitions are handled as in the single-output overload, and
                        // the last match wins.
                        if (strParamName.Contains("Parameters"))
                        {
                            ObjParamData.ID = item.ParamId;
                            ObjParamData.Name = item.ParamName;
                            ObjParamData.Count = (UInt32)item.ElementsList.Count;
                            byte[] bytesDefaultData = item.BasicDefaultData;
                            ObjParamData.SetDefaultValues(bytesDefaultData, true);
                        }
                        else if (strParamName.Contains("Statistics"))
                        {
                            // Statistics definitions fill ObjStatData's ID, count and buffers,
                            // then register every control element found among their elements.
                            ObjStatData.ID = item.ParamId;
                            ObjStatData.Count = (UInt32)item.ElementsList.Count;
                            // get the default values
                            byte[] bytesDefaultData = item.BasicDefaultData;
                            // These are populated during init only
                            ObjStatData.SetDefaultValues(bytesDefaultData, true);
                            // index counts every element of the statistics definition, controls or
                            // not, so the index passed with a control is its position in
                            // ElementsList; for example, a control third in the list gets index 2.
                            uint index = 0;
                            string strControlValue = "";

                            foreach (IBaseElement baseChildElem in item.ElementsList)
                            {

                                IConfigElement childElem = baseChildElem as IConfigElement;
                                string strEleName = childElem.Name;
                                // Only names containing _CTRL or _CONTROL are treated as controls;
                                // OVR_CTRL is tested first because those names also contain _CTRL.
                                if (strEleName.Contains("_CTRL") || strEleName.Contains("_CONTROL"))
                                {
                                    {
                                        if (strEleName.Contains("OVR_CTRL"))
                                        {
                                            UInt16 BitMask = 0;
                                            // The bit-mask map is rebuilt for each OVR_CTRL
                                            // element.
                                            dictOVR_CTRLEelements = new Dictionary<string, ushort>();
                                            foreach (var element in childElem.Children)
                                            {
                                                XElement ele = element;
                                                if (ele != null)
                                                {
                                                    // A child with a bitName attribute adds an entry
                                                    // from bitName to the value of its bitMask
                                                    // attribute.
                                                    if (ele.Attribute("bitName") != null)
                                                    {
                                                        string strBitName = ele.Attribute("bitName").Value;
                                                        string strBitMask = ele.Attribute("bitMask").Value;

                                                        BitMask = ConverterUtils.ConvertStrValToUInt16(strBitMask);
                                                        // Add throws on a repeated bitName, and the outer
                                                        // catch turns that into a logged error.
                                                        dictOVR_CTRLEelements.Add(strBitName, BitMask);
                                                    }
                                                    else
                                                    {
                                                        // A child without bitName is treated as a range
                                                        // list: the element's first child, not the current
                                                        // one, is parsed by GetRangeElements, and the
                                                        // control is registered with the ID read from the
                                                        // element's value.
                                                        dictOVR_CTRLEelements = new Dictionary<string, ushort>();
                                                        var rangeList = childElem.Children.FirstOrDefault();
                                                        OBPMSMResult objResult = GetRangeElements(rangeList, out dictOVR_CTRLEelements);

                                                        if(objResult.Code == OBPM_QSM_RESULT.SUCCESS && dictOVR_CTRLEelements.Count() > 0)
                                                        {
                                                            UInt16 ctrlval = 0;
                                                            strControlValue = childElem.GetValue();
                                                            ctrlval = ConverterUtils.ConvertIDStrToUInt16(strControlValue);
                                                            ObjStatData.AddOverrideCtrlsInfo(strEleName, index, ctrlval, dictOVR_CTRLEelements);
                                                        }
                                                           

                                                        // After this loop the element is registered once
                                                        // more under OVR_CTRL with control value 0, using
                                                        // whatever map is left: the bit-mask map, or null
                                                        // once this branch has run.
                                                        dictOVR_CTRLEelements = null;
                                                    }

                                                }

                                            }
                                            //Add the OVR_CTRL for control value = 0
                                            ObjStatData.AddOverrideCtrlsInfo("OVR_CTRL", index, 0, dictOVR_CTRLEelements);
                                        }
                                        else
                                        {
                                            // Other controls read their named values from the
                                            // first child and are registered only when that list
                                            // has at least one entry; otherwise the control is
                                            // skipped.
                                            dictOVR_CTRLEelements = new Dictionary<string, ushort>();
                                            var rangeList = childElem.Children.FirstOrDefault();
                                            OBPMSMResult objResult = GetRangeElements(rangeList, out dictOVR_CTRLEelements);

                                            if (objResult.Code == OBPM_QSM_RESULT.SUCCESS && dictOVR_CTRLEelements.Count() > 0)
                                            {
                                                UInt16 ctrlval = 0;
                                                strControlValue = childElem.GetValue();
                                                // The element's current value string gives the
                                                // control ID through ConvertIDStrToUInt16.
                                                ctrlval = ConverterUtils.ConvertIDStrToUInt16(strControlValue);
                                                ObjStatData.AddOverrideCtrlsInfo(strEleName, index, ctrlval, dictOVR_CTRLEelements);
                                            }

                                            dictOVR_CTRLEelements = null;
                                        }
                                    }
                                }
                                index++;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception ends the whole scan, but fields and controls filled before it
                    // stay in both outputs, and the message is logged on result.
                    result.LogError(result.Code, "ReadDefault data fails " + e.Message);
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Returns the strings captured when OpenFile parsed a workspace; both stay empty until
        /// then.
        /// </summary>
        public void GetWorkSpaceFileVersionInfo(out string workSpaceFileVer , out string kymeraMajorMinorVer)
        {
            workSpaceFileVer = m_strWorkSpaceVersion;
            kymeraMajorMinorVer = m_strKymeraVersion;
        }

        private string m_strWorkSpaceVersion = "";
        private string m_strKymeraVersion = "";

        /// <summary>
        /// Stage 0 check run before the workspace manager is built. The file must exist, have a
        /// .qwsp or .xml extension, load as XML, and have a WorkSpace_Data root carrying a WSVersID
        /// attribute. Failures are reported through the returned OpenFileResult, and this method
        /// logs success on result only when every check passes.
        /// </summary>
        private OpenFileResult ValidateWorkspaceFileStage0(string filePath, ref OBPMSMResult result)
        {
            OpenFileResult objOpenFileResult = null;
            // A missing file returns at once, with its path as the only entry in the missing-files
            // list.
            if (!File.Exists(filePath))
            {
                OPEN_FILE_RESULT status = OPEN_FILE_RESULT.INVALID_FILE_PATH_WSP;
                List<string> missingFiles = new List<string> { filePath };
                objOpenFileResult = new OpenFileResult(status, missingFiles);
                result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_PATH, "Invalid File path: " + filePath);
                return objOpenFileResult;
            }
            try
            {
                // The ignoreCase argument is true, so .QWSP and .XML also pass.
                if (filePath.EndsWith(".qwsp", true, null) || filePath.EndsWith(".xml", true, null)) // this is a workspace file, we need to do stage 0 sanity to check the workspace version number.
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // A null resolver stops XmlDocument from fetching external resources, such
                        // as DTDs, that the file references.
                        xmlDoc.XmlResolver = null;
                        if (filePath.EndsWith(".qwsp", true, null)) // compressed Workspace file, so decompress before loading
                        {
                            // The raw text is read first so it can still be loaded as plain XML if
                            // decompression fails.
                            StreamReader sr = new StreamReader(filePath);
                            String input = sr.ReadToEnd();
                            sr.Close();

                            bool IsDecompressFailed = false;
                            try
                            {
                                // The file is read again with the system default encoding and
                                // passed to Utilities.Unzip; an exception from unzipping or
                                // parsing sends control to the plain XML attempt below.
                                String text = File.ReadAllText(filePath, System.Text.Encoding.Default);
                                string unzippedText = Utilities.Unzip(text);
                                xmlDoc.LoadXml(unzippedText);
                                OBPMSMResult.LogInfo("Loaded XML from compressed file " + filePath);
                            }
                            catch (Exception)
                            {
                                IsDecompressFailed = true;
                                OBPMSMResult.LogInfo("Failed to load XML. Checking if the file is compressed");
                            }

                            if (IsDecompressFailed)
                            {
                                try
                                {
                                    xmlDoc.LoadXml(input);
                                    OBPMSMResult.LogInfo("Loaded workspace from plain XML file " + filePath);
                                }
                                catch (Exception ex)
                                {
                                    // If both attempts fail, only an info message is logged and
                                    // the document stays empty, so the root lookup below finds
                                    // nothing and reports a wrong format.
                                    OBPMSMResult.LogInfo("Failed to load workspace file.Error= " + ex.ToString());
                                }
                            }
                        }
                        else // Plain XML Workspace file
                        {
                            // Plain .xml files are loaded straight from disk; a parse error here
                            // reaches the catch below, which only logs, so the method returns a
                            // null OpenFileResult.
                            xmlDoc.Load(filePath);
                        }
                        if (objOpenFileResult == null)
                        {
                            // A bare name in SelectSingleNode matches only the document element,
                            // so WorkSpace_Data must be the root.
                            XmlNode wsdNode = xmlDoc.SelectSingleNode("WorkSpace_Data");
                            XElement workspaceData = wsdNode != null ? XElement.Parse(wsdNode.OuterXml) : null;
                            if (wsdNode != null)
                            {
                                const string WSVersionTag = "WSVersID";
                                if (wsdNode.Attributes[WSVersionTag] == null) // if the attribute is not found, its not a valid workspace file of old version
                                {
                                    objOpenFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "The loaded workspace file: '" + filePath + "' does not contain correct version info. Cannot open this file.");
                                }
                                else
                                {
                                    // Only this branch sets a SUCCESS open result and logs success
                                    // on result, which is what OpenFile checks before going on.
                                    objOpenFileResult = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                                    result.LogSuccess();
                                }
                            }
                            else
                            {
                                objOpenFileResult = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "The loaded workspace file: " + filePath + " has a wrong format.");
                                OBPMSMResult.LogError("The loaded workspace file: " + filePath + " has a wrong format.", OBPM_QSM_RESULT.ERROR_UNKNOWN);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogEx(LogMsgTypes.Critical, this.GetType().Name, "Encountered Exception while Opening the file :" + filePath, ex.Message + "\r\n" + ex.StackTrace);
                    }
                }
                else
                {
                    // Any other extension gives an unknown extension result and an invalid file
                    // type error on result.
                    objOpenFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, "The loaded file: " + filePath + " has unknown extension. Currently we only support .qwsp/.acdb");
                    result.LogError(OBPM_QSM_RESULT.ERROR_INVALID_FILE_TYPE, "The loaded file: " + filePath + " has unknown extension. Currently we only support .qwsp/.acdb");
                }
            }
            catch (Exception ex)
            {
                string strError = "Invalid input file - " + filePath;
                Logger.Instance.LogEx(LogMsgTypes.Critical, this.GetType().Name, "Encountered Exception while Opening the file :" + filePath, ex.Message + "\r\n" + ex.StackTrace);
                // An exception that escapes the inner handler is logged and reported as an UNKNOWN
                // open result.
                objOpenFileResult = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Exception encountered while opening the files. Please refer to QACT Log file for more information");
            }
            return objOpenFileResult;
        }

        /// <summary>
        /// opens the workspace
        /// </summary>
        public OBPMSMResult OpenFile(string strFilePath)
        {
            // Convenience overload that discards the detailed open result.
            OpenFileResult objOpenFileResult;
            return OpenFile(strFilePath, out objOpenFileResult);
        }

        /// <summary>
        /// opens the workspace
        /// </summary>
        public OBPMSMResult OpenFile(string strFilePath, out OpenFileResult openFileResult)
        {
            openFileResult = null;
            OBPMSMResult result = new OBPMSMResult();
            // Work is done only when no workspace is loaded; while one is open, the call returns
            // the new result and touches no files, so CloseFile must come first to switch
            // workspaces.
            if (m_objwspFileManager == null)
            {
                // When validation passes, the open result from stage 0 is replaced by the one
                // CreateInstance gives.
                openFileResult = ValidateWorkspaceFileStage0(strFilePath, ref result);
                if (result.Code != OBPM_QSM_RESULT.SUCCESS)
                {
                    result.LogError(result.Code, "Workspace Stage 0 validation failed. Cannot Open file: " + strFilePath);
                    m_objwspFileManager = null;
                    return result;
                }

                m_objwspFileManager = WorkSpaceFileManager.WorkSpaceFileManager.CreateInstance(strFilePath, ref result, out openFileResult);
                // Parsing needs the definitions manager, which CloseFile releases. The version
                // strings are read before ParseFile runs, so they are kept even if parsing then
                // reports an error.
                if (result.Code == OBPM_QSM_RESULT.SUCCESS && m_objwspFileManager != null && m_definitionsManager != null)
                {
                    m_objwspFileManager.GetWorkSpaceFileInfo(out m_strWorkSpaceVersion, out m_strKymeraVersion);
                    m_objwspFileManager.ParseFile(m_definitionsManager, ref result);
                }
            }
            return result;
        }

        public OBPMSMResult GetModuleList(out List<ModulelInfoStruct> ModuleIdnames)
        {
            ModuleIdnames = new List<ModulelInfoStruct>();
            OBPMSMResult result = new OBPMSMResult();
            // Pass-through; the list and the status both come from the definitions manager.
            result = m_definitionsManager.GetKymeraDSPModuleList(out ModuleIdnames);
            return result;
        }

        /// <summary>
        /// Returns a Dictinary of PID and PID Data for the Specified ModuleID
        /// </summary>
        /// <param name="moduleID"> ModuleID for which the calibration data is required</param>
        /// <param name="PID_DataMap"> Dictionary of <PersistID, byte Array that needs to be populated</param>
        /// <returns></returns>
        public OBPMSMResult GetCalibrationData(uint moduleID, out Dictionary<uint, byte[]> PID_DataMap)
        {
            OBPMSMResult result = new OBPMSMResult();
            // Pass-through; the map from persistence ID to bytes is built by the definitions
            // manager.
            result = m_definitionsManager.GetCalibrationData(moduleID, out PID_DataMap);
            return result;
        }

        /// <summary>
        /// Reads the module definition (either from a defnition.xml file or from present ACDB file) and populates moduleDefinition
        /// </summary>
        /// <param name="moduleId">Module Id in hex e.g. 0x00000001 </param>
        /// <param name="moduleDefinition">module definition populated by this method</param>
        /// <returns></returns>
        public OBPMSMResult GetModuleDefinition(UInt32 moduleId, out IModuleDefinition moduleDefinition)
        {
            // moduleDefinition stays null unless the definitions manager supplies one, so callers
            // test the result code before using it, as ReadCapabilityInfo and both ReadDefaultData
            // overloads do.
            moduleDefinition = null;

            OBPMSMResult result = new OBPMSMResult();
            result = m_definitionsManager.GetModuleDefinition(moduleId, out moduleDefinition);
            return result;
        }

        /// <summary>
        /// Fetches the list of models (moduleid and names) from defnitions file for the given list of moduleids for rtc
        /// </summary>
        /// <param name="moduleIds">List of input module ids</param>
        /// <param name="moduleIdNames"></param>
        /// <returns></returns>
        public OBPMSMResult GetModelListRTC(List<UInt32> moduleIds, out Dictionary<UInt32, string> moduleIdNames)
        {

            OBPMSMResult result = new OBPMSMResult();
            // Pass-through to the definitions manager for the given module IDs.
            result = m_definitionsManager.GetModelListRTC(moduleIds, out moduleIdNames);
            return result;
        }

        public OBPMSMResult ReadPinInfo(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMSMResult result = new OBPMSMResult();
            // Pass-through; the terminal name lists are filled by the definitions manager.
            result = m_definitionsManager.ReadPinInfo(moduleID, out listInputTerminals, out listOutputTerminals);
            return result;
        }

        public OBPMSMResult CreateDefaultPins(uint moduleID, out List<string> listInputTerminals, out List<string> listOutputTerminals)
        {
            OBPMSMResult result = new OBPMSMResult();
            // Pass-through; building the default pins is left to the definitions manager.
            result = m_definitionsManager.CreateDefaultPins(moduleID, out listInputTerminals, out listOutputTerminals);
            return result;
        }

        /// <summary>
        /// Ends the session. A modified workspace is saved before it is disposed, then the
        /// definitions manager is disposed, and success is logged whatever SaveFile did.
        /// </summary>
        public OBPMSMResult CloseFile(bool ignoreIfUnsaved = false)
        {
            OBPMSMResult result = new OBPMSMResult();
            if(m_objwspFileManager != null)
            {
                bool isWorkspaceModified = false;
                m_objwspFileManager.IsFileModified(out isWorkspaceModified);

                // Save the file if it's modified
                if (isWorkspaceModified)
                {
                    m_objwspFileManager.SaveFile();
                }
                m_objwspFileManager.Dispose();
                m_objwspFileManager = null;
            }

            if(m_definitionsManager != null)
            {
                // No other method creates a definitions manager, so after this GetModuleDefinition
                // and the other pass-through methods have none to call until a new
                // OBPMSessionManager is made.
                m_definitionsManager.Dispose();
                m_definitionsManager = null;
            }
            result.LogSuccess("Closed the session successfully");
            return result;
        }

        /// <summary>
        /// Module reads work straight after construction, because the definitions manager already
        /// exists; the workspace manager waits for OpenFile.
        /// </summary>
        public OBPMSessionManager()
        {
            m_objwspFileManager = null;
            m_definitionsManager = new DefinitionsManager();


        }

        public void SetWorkspaceFilePath(string outputFile)
        {
            // Needs an open workspace, because it writes to the manager created by OpenFile.
            m_objwspFileManager.FilePath = outputFile;
        }

        public void GetWorkspaceFilePath(out string outputFile)
        {
            outputFile = "";
            // Needs an open workspace; the path is read from the workspace manager.
            outputFile = m_objwspFileManager.FilePath;
        }

        public void SetSessionMode(SESSIONMODE mode)
        {
            // Has no effect after CloseFile, because the definitions manager is then null.
            if (m_definitionsManager != null)
            {
                m_definitionsManager.SetSessionMode(mode);
            }
        }

        public OBPMSMResult GetCalViewUIPersistData(uint moduleID, out byte[] binCalData)
        {
            OBPMSMResult result = new OBPMSMResult();
            binCalData = null;
            // Needs an open workspace; binCalData is whatever GetUIPersistData sets, and success
            // is logged without checking it.
            m_objwspFileManager.GetUIPersistData(moduleID,out binCalData);
            result.LogSuccess();
            return result;
        }

        public OBPMSMResult SetCalViewUIPersistData(uint moduleID, byte[] binCalData)
        {
            OBPMSMResult result = new OBPMSMResult();
            // Needs an open workspace; the bytes for the module go to the workspace manager, and
            // success is logged without any check.
            m_objwspFileManager.SetUIPersistData(moduleID, binCalData);
            result.LogSuccess();
            return result;
        }

        
    }
}
