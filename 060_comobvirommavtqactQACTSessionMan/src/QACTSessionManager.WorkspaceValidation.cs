/*
 * Keeps the global calibration table in step with a module list, maps a property ID to the
 * calibration table IDs to refresh, and checks a workspace or ACDB file in three stages before it
 * is opened. SetGlobalTblData compares the old and new module lists by ModuleId. It writes default
 * payloads for added modules and removes entries for dropped ones through the file manager marked
 * GLOBAL in m_qwspFileManager, then records the new list. Stage 0 works on a file path; stages 1
 * and 2 work on the per-file info map and report through the same ref QSMResult and an
 * OpenFileResult. The volume metadata calls pass straight through to m_definitionsManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using System.Linq;

using obviro.mm.avt.Diagnostics.Logging;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.FeaturePluginHost;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;

using System.Resources;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IQACTSessionManager, IACDBDataValidator,
                                                IModuleDiscoveryDataProcessor, IACDBDataProcessor,
                                                IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor,
                                                IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor,
                                                System.IDisposable, IWHSDeviceDesignerDataProcessor,
                                                IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor,
                                                ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region ISystemDefaultDataProcessor
        /// <summary>
        /// Do not directly edit SystemDefaultData
        /// only use this function to edit SystemDefaultData
        /// </summary>
        /// <param name="oldModuleList">a list of module to be removed from SystemDefaultData</param>
        /// <param name="newModuleList">a list of module to be added to SystemDefaultData</param>
        public QSMResult SetGlobalTblData(List<IModuleDefinition> oldModuleList, List<IModuleDefinition> newModuleList)
        {
            // Returned unchanged when both lists hold the same module IDs: nothing is written and
            // SetGlobalTblModules is not called.
            QSMResult result = new QSMResult();

            // Worked example: old {A,B} and new {B,C} give removeList {A} and addList {C}, while B
            // is left alone.
            List<IModuleDefinition> removeList = new List<IModuleDefinition>();
            List<IModuleDefinition> addList = new List<IModuleDefinition>();
            //check old module list and remove duplicate
            foreach (IModuleDefinition removeModule in oldModuleList)
            {
                // Modules are matched only by ModuleId, so a module in both lists with changed
                // parameters counts as neither added nor removed.
                IModuleDefinition imd = newModuleList.FirstOrDefault(X => X.ModuleId == removeModule.ModuleId);
                if (null == imd)
                {
                    removeList.Add(removeModule);
                }
            }
            //check each module in new module list
            foreach (IModuleDefinition addModule in newModuleList)
            {
                IModuleDefinition imd = oldModuleList.FirstOrDefault(X => X.ModuleId == addModule.ModuleId);
                if (null == imd)
                {
                    addList.Add(addModule);
                }
            }

            //Find the global ACDBFileManager
            IACDBFileManager globalDataACDB = null;
            // The first entry whose FileInfo.FileType is GLOBAL is used, and the loop stops there.
            foreach (KeyValuePair<uint, IACDBFileManager> item in m_qwspFileManager.ACDBFileManagerMap)
            {
                ACDBFileManagerNS.FILE_CATEGORY fileType = item.Value.FileInfo.FileType;
                if (fileType == ACDBFileManagerNS.FILE_CATEGORY.GLOBAL)
                {
                    globalDataACDB = item.Value;
                    break;
                }
            }
            {
                //Generate default payload for each parameter using GetDefaultPayload
                DefaultDataDependencies defaultDataDependencies = new DefaultDataDependencies(new DependenciesList());
                //For added modules
                foreach (IModuleDefinition curModule in addList)
                {
                    // Each parameter of an added module gets its own write. The key is a
                    // one-element primary index (module ID) and a one-element secondary index
                    // (param ID).
                    foreach (IParamDefinition curParam in curModule.ParamDefinitions)
                    {

                        uint[] paramIds = { curParam.ParamId };
                        uint[] moduleIds = { curModule.ModuleId };
                        PrimaryIndices pi = new PrimaryIndices(moduleIds);
                        SecondaryIndices si = new SecondaryIndices(paramIds);
                        byte[] value = null;
                        // Every parameter shares one dependency object built from an empty
                        // DependenciesList, so defaults are produced without any dependency
                        // values.
                        bool getResult = curParam.GetDefaultPayload(defaultDataDependencies, out value);

                        // Stops at the first parameter with no default. Writes already made for
                        // earlier parameters in this call are not undone here.
                        if (getResult == false)
                        {
                            result.LogError(QSM_RESULT.ERROR_DATA_NOT_FOUND, "Not able to get default data for param ID:" + curParam.ParamId);
                            return result;
                        }
                        //call SetCalData
                        result.Code = globalDataACDB.SetCalData(ResourcesLibrary.ACDBCalTableIds.GLOBAL_TBL_ID, pi, si, value, true);
                        // Any non-success code from SetCalData is returned at once in result.Code,
                        // which skips the remaining parameters and all removals.
                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                    }
                }
                //For removed modules
                foreach (IModuleDefinition curModule in removeList)
                {
                    // Removal uses the same module/param keying as the add path, but needs no
                    // payload.
                    foreach (IParamDefinition curParam in curModule.ParamDefinitions)
                    {
                        uint[] paramIds = { curParam.ParamId };
                        uint[] moduleIds = { curModule.ModuleId };
                        PrimaryIndices pi = new PrimaryIndices(moduleIds);
                        SecondaryIndices si = new SecondaryIndices(paramIds);
                        //call RemoveCalData
                        result.Code = globalDataACDB.RemoveCalData(ResourcesLibrary.ACDBCalTableIds.GLOBAL_TBL_ID, pi, si);

                        if (result.Code != QSM_RESULT.SUCCESS)
                        {
                            return result;
                        }
                    }
                }
                // Only the call to SetGlobalTblModules decides the final result when anything
                // changed, so its code replaces the success state built up above.
                if (addList.Count > 0 || removeList.Count > 0)
                {
                    result = SetGlobalTblModules(newModuleList);
                }
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Builds the list of table IDs tied to a property ID, keeping only IDs that exist in the
        /// current table definitions. Example: for VOCPROC_CMN_TOPID, if only tables 5 and 18 are
        /// defined, tableList is [5, 18].
        /// </summary>
        private QSM_RESULT GetListOfTablesToBeUpdated(uint PID, out List<uint> tableList)
        {
            QSM_RESULT result = QSM_RESULT.SUCCESS;
            tableList = new List<uint>();
            List<TableDefinition> tableDefList = null;
            QSMResult retValue;
            // If the table definitions cannot be read, the error code is returned and tableList
            // stays empty.
            retValue = GetTableDefinitions(out tableDefList);
            if (retValue.Code != QSM_RESULT.SUCCESS)
            {
                return retValue.Code;
            }
            // A PID matching no case leaves tableList empty and still returns SUCCESS. Within a
            // case, IDs are added in the order checked, not sorted (24 before 23, 47 before 46).
            switch (PID)
            {
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.VOCPROC_CMN_TOPID:
                    if (tableDefList.Exists(X => X.TableID == 5u))
                    {
                        tableList.Add(5u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 6u))
                    {
                        tableList.Add(6u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 18u))
                    {
                        tableList.Add(18u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 24u))
                    {
                        tableList.Add(24u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 23u))
                    {
                        tableList.Add(23u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 47u))
                    {
                        tableList.Add(47u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 46u))
                    {
                        tableList.Add(46u);
                    }
                    break;
                // Stacked case labels: both PIDs share the same set of candidate tables.
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.AUDPROC_CMN_TOPID:
                case ResourcesLibrary.ACDBV3GlobalPropertyPIDS.APPTYPE_INFO:
                    if (tableDefList.Exists(X => X.TableID == 1u))
                    {
                        tableList.Add(1u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 2u))
                    {
                        tableList.Add(2u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 40u))
                    {
                        tableList.Add(40u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 41u))
                    {
                        tableList.Add(41u);
                    }
                    break;
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.LSM_TOPID:
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.LSM_TOPID_V2:
                    if (tableDefList.Exists(X => X.TableID == 14u))
                    {
                        tableList.Add(14u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 44u))
                    {
                        tableList.Add(44u);
                    }
                    break;
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID:
                case ResourcesLibrary.ACDBV3DevicePropertyPIDS.AFE_CMN_TOPID_V2:
                    if (tableDefList.Exists(X => X.TableID == 9u))
                    {
                        tableList.Add(9u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 42u))
                    {
                        tableList.Add(42u);
                    }
                    break;
                case ResourcesLibrary.ACDBV3GlobalPropertyPIDS.AUDPROC_STRM_TOPID:
                    if (tableDefList.Exists(X => X.TableID == 4u))
                    {
                        tableList.Add(4u);
                    }
                    if (tableDefList.Exists(X => X.TableID == 43u))
                    {
                        tableList.Add(43u);
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Copies each entry, casting the key by its numeric value from TABLE_INDEX to
        /// CALTABLE_INDEX. This relies on the two enums having matching underlying values. Because
        /// the source keys are unique and the cast maps each value to one value, Add cannot meet a
        /// duplicate.
        /// </summary>
        private static void TranlateSelectedIndices(Dictionary<TABLE_INDEX, uint> qsmIndices, out Dictionary<CALTABLE_INDEX, uint> fpIndices)
        {
            fpIndices = new Dictionary<CALTABLE_INDEX, uint>();
            foreach (KeyValuePair<TABLE_INDEX, uint> pair in qsmIndices)
            {
                global::obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX i = (global::obviro.mm.avt.FeaturePluginHost.CALTABLE_INDEX)pair.Key;
                fpIndices.Add(i, pair.Value);
            }
        }
        /// <summary>
        /// Set Volume meta data:
        /// based on units(dB/%)
        /// </summary>
        public QSMResult SetVolumeMetaData(bool isAudioAscending, double audioInterval, bool isVoiceAscending, double voiceInterval)
        {
            QSMResult result = new QSMResult();
            // Only the code from the definitions manager is carried back, with no message added.
            result.Code = m_definitionsManager.SetVolumeMetaData(isAudioAscending, audioInterval, isVoiceAscending, voiceInterval);
            return result;
        }



        public QSMResult GetVolumeMetaData(out bool isAudioAscending, out double audioInterval, out bool isVoiceAscending, out double voiceInterval)
        {
            QSMResult res = new QSMResult();
            // All four out values come from m_definitionsManager. Only the result code is wrapped.
            res.Code = m_definitionsManager.GetVolumeMetaData(out isAudioAscending, out audioInterval, out isVoiceAscending, out voiceInterval);
            return res;
        }
        /// <summary>
        /// Get the LicMgr Handle for subsequent license calls.
        /// </summary>
        public LicenseManager LicMgrHandle
        {
            get
            {
                // Returns the LicenseManager singleton captured in the constructor.
                return m_licenseManager;
            }
        }

        /// <summary>
        /// Constructor for the session manager.
        /// </summary>
        public QACTSessionManager()
        {
            // Starts null, so SetGlobalTblData, ValidateWorkspaceFileStage1, UpdateWSPVersionID
            // and RemoveACDBFileInfo need it assigned before they run.
            m_qwspFileManager = null;
            m_definitionsManager = new DefinitionsManager();
            m_licenseManager = LicenseManager.Instance;
        }

        /// <summary>
        /// Checks the file by extension. For .acdb it reads a 4-byte header tag. For .qwsp it
        /// parses the text as XML in one of three forms and checks the root element and version
        /// attribute. Every path inside the try sets ret, but result is only updated on some of
        /// them.
        /// </summary>
        private OpenFileResult ValidateWorkspaceFileStage0(string filePath, ref QSMResult result)
        {
            OpenFileResult ret = null;

            // A missing file fails early, with the path as the detail, before any stream is
            // opened.
            if (!File.Exists(filePath))
            {
                ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_ACDB_FILE_PATH, new List<string>() { filePath });
                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_PATH, "Invalid File path: " + filePath);
            }
            else
            {
                // Opened read-only with read sharing. An exception from File.Open comes before the
                // try below and goes to the caller.
                FileStream qfsObj = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader qbr = new BinaryReader(qfsObj);
                try
                {
                    //This will check for the workspace file and xml file
                    if (filePath.EndsWith(".acdb", true, null))
                    {
                        // A file shorter than the 4-byte tag fails with its length as the detail.
                        // For example, a 3-byte file gives INVALID_ACDB_FILE_HEADER_FORMAT with 3.
                        if (qfsObj.Length < 4)
                        {
                            ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_FORMAT, qfsObj.Length);
                            result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "ACDB File contains less than minimum number of Bytes");
                        }
                        else
                        {
                            byte[] strHeader = qbr.ReadBytes(4);
                            // The first four bytes are decoded as ASCII and compared with the
                            // known tags.
                            string strHeaderName = Encoding.ASCII.GetString(strHeader);
                            //For ICData and CalData
                            if ((strHeaderName == "RIFF") || (strHeaderName == "ACDB"))
                            {
                                // Files tagged RIFF or ACDB are recognised but rejected as an
                                // older data format.
                                ret = new OpenFileResult(OPEN_FILE_RESULT.NEED_LOWER_QACT_VERSION);
                                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "ACDB contains old format of Data. Please use older Versions of QACT");
                            }
                            else if (strHeaderName == "QCMS")
                            {
                                // QCMS is the only tag accepted here.
                                ret = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                                result.LogSuccess();
                            }
                            else
                            {
                                // Any other tag is rejected and passed back as the detail.
                                ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_ACDB_FILE_HEADER_FORMAT, strHeaderName);
                                result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "Unknown Header Format Found");
                            }
                        }
                    }
                    else if (filePath.EndsWith(".qwsp", true, null))
                    {
                        #region validation of WSP file
                        // The whole file is read as text for the first, plain-XML attempt.
                        StreamReader reader = new StreamReader(filePath);
                        string wholeText = reader.ReadToEnd();
                        reader.Close();
                        // The FileStream is closed here before the file is reread. Closing it
                        // again at the end of the method has no effect.
                        qfsObj.Close();

                        //1. Try to load as plain text XML file
                        bool isNotPlainXml = false;
                        XmlDocument xmlNode = new XmlDocument();
                        // With no resolver, external resources referenced by the document are not
                        // fetched while parsing.
                        xmlNode.XmlResolver = null;
                        try
                        {
                            xmlNode.LoadXml(wholeText);
                            QSMResult.LogInfo("Loaded workspace from plain XML file " + filePath);
                        }
                        catch (Exception)
                        {
                            // A parse failure is not an error yet; it only moves on to the next
                            // format.
                            isNotPlainXml = true;
                        }
                        //2. Try to load as compressed text XML file
                        if (isNotPlainXml)
                        {
                            bool isNotCompressedWsp = false;
                            string strWspCtt = null;
                            try
                            {
                                // The second attempt rereads the file with Encoding.Default and
                                // parses the output of Utilities.Unzip.
                                strWspCtt = System.IO.File.ReadAllText(filePath, Encoding.Default);
                                string unzipStr = Utilities.Unzip(strWspCtt);
                                xmlNode.LoadXml(unzipStr);
                                QSMResult.LogInfo("Loaded XML from compressed file " + filePath);
                            }
                            catch (Exception)
                            {
                                // A failure in unzipping or parsing moves on to the decrypt
                                // attempt.
                                isNotCompressedWsp = true;
                            }
                            //3. Try to load as encrypted compressed text XML file
                            if (isNotCompressedWsp)
                            {
                                try
                                {
                                    bool isSuccessfull = false;
                                    // Path.GetTempFileName creates an empty temp file, which
                                    // DecryptFile is given as its output path.
                                    string tmpFile = Path.GetTempFileName();
                                    isSuccessfull = Utilities.DecryptFile(filePath, tmpFile, WSP_PASSWORD);
                                    // If DecryptFile returns false, no exception is thrown and ret
                                    // stays null. The XmlDocument then has no root, so step 4
                                    // reports a wrong format.
                                    if (isSuccessfull)
                                    {                                        
                                        string allTxt = System.IO.File.ReadAllText(tmpFile, Encoding.Default);
                                        string unzipStr = Utilities.Unzip(allTxt);
                                        xmlNode.LoadXml(unzipStr);
                                        // The temp file is deleted after its content has been
                                        // parsed.
                                        File.Delete(tmpFile);
                                        QSMResult.LogInfo("Loaded XML from encrypted compressed file " + filePath);
                                    }

                                }
                                catch (Exception descFile)
                                {
                                    QSMResult.LogInfo("Failed loading XML from " + filePath + ". Exception - " + descFile.Message);
                                    // Only an info line is logged here and result is left
                                    // unchanged. Because ret is now set, the root check below is
                                    // skipped.
                                    ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, filePath);
                                }
                            }

                        }
                        //4. Check the content for being valid XML
                        if (ret == null)
                        {
                            // The document element must be named WorkSpace_Data. An empty or
                            // otherwise rooted document fails below.
                            XmlNode rootNode = xmlNode.SelectSingleNode("WorkSpace_Data");
                            if (rootNode != null)
                            {
                                string strVerAttrName = "WSVersID";
                                // A missing version attribute fails without touching result; the
                                // message travels only in the OpenFileResult.
                                if (rootNode.Attributes[strVerAttrName] == null)
                                {
                                    ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "The loaded workspace file: '" + filePath + "' does not contain correct version info. Cannot open this file.");
                                }
                                else
                                {
                                    uint wsID = 0;
                                    // The version is accepted if it starts with "Badger" or parses
                                    // as an unsigned integer of at least 4. Examples: "4" and "12"
                                    // pass; "3", "abc" and "-1" (TryParse fails) give
                                    // NEED_LOWER_QACT_VERSION.
                                    if ((rootNode.Attributes[strVerAttrName].Value.StartsWith("Badger")) || ((UInt32.TryParse(rootNode.Attributes[strVerAttrName].Value, out wsID)) && (wsID >= 4)))
                                    {
                                        ret = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
                                        result.LogSuccess();
                                    }
                                    else
                                    {
                                        ret = new OpenFileResult(OPEN_FILE_RESULT.NEED_LOWER_QACT_VERSION);
                                        result.LogError(QSM_RESULT.ERROR_INVALID_FILE_FORMAT, "ACDB contains old format of Data. Please use older Versions of QACT");
                                    }
                                }
                            }
                            else
                            {
                                // The wrong-format case is logged through the static logger, and
                                // the ref result is left as it was.
                                ret = new OpenFileResult(OPEN_FILE_RESULT.INVALID_XML_FORMAT_WSP, "The loaded workspace file: " + filePath + " has a wrong format.");
                                QSMResult.LogError("The loaded workspace file: " + filePath + " has a wrong format.", QSM_RESULT.ERROR_UNKNOWN);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // Any extension other than .acdb or .qwsp is rejected with the same text
                        // in both the OpenFileResult and result.
                        ret = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN_FILE_EXTENSION, "The loaded file: " + filePath + " has unknown extnsion. Currently we only support .qwsp/.acdb");
                        result.LogError(QSM_RESULT.ERROR_INVALID_FILE_TYPE, "The loaded file: " + filePath + " has unknown extnsion. Currently we only support .qwsp/.acdb");
                    }
                }
                catch (Exception exception)
                {
                    // Any exception inside the try, such as a read failure, is logged with its
                    // stack trace and mapped to UNKNOWN. The ref result is not changed.
                    Logger.Instance.LogEx(LogMsgTypes.Error, this.GetType().Name, "Encountered Exception while Opening the file :" + filePath, exception.Message + "\r\n" + exception.StackTrace);
                    ret = new OpenFileResult(OPEN_FILE_RESULT.UNKNOWN, "Unknown Exception encountered while opening the files. Please refer to QACT Log file for more information");
                }
                // Reached after both normal and caught-exception paths, so the reader and stream
                // are closed in either case.
                qbr.Close();
                qfsObj.Close();
            }
            return ret;
        }

        /// <summary>
        /// Every entry whose SWPName is not AMDB must have major version 9 or above, unless the
        /// check is turned off or WHS nodes are present. All such entries must also share SWPName,
        /// Major and CodecName with the first one compared.
        /// </summary>
        private OpenFileResult ValidateWorkspaceFileStage1(Dictionary<uint, IACDBFileInfo> qwspFileInfo, bool ignoreAcdbVersion, ref QSMResult result)
        {
            OpenFileResult ret = null;
            IACDBFileInfo info = null;
            foreach (KeyValuePair<uint, IACDBFileInfo> qwspFile in qwspFileInfo)
            {
                // AMDB entries are skipped entirely: no version check and no comparison against
                // the reference entry.
                if (qwspFile.Value.VersionInfo.SWPName == "AMDB")
                {
                    continue;
                }
                //check if this is an WSP that contains WHS nodes
                if (!ignoreAcdbVersion)
                {
                    // The call takes no argument about the current entry. When it returns true,
                    // that entry skips both the version check and the compatibility comparison
                    // below.
                    if (m_qwspFileManager.IsWhsNodePresent())
                    {
                        continue;
                    }
                    else if (qwspFile.Value.VersionInfo.Major < 9)
                    {
                        // For example, an entry with major version 8 fails here, and the loop
                        // stops at the first such entry.
                        string strMessageBoxText = string.Format("Unsupported ACDB version(s) in workspace: {0} \n\n Please open files using older version of QACT.", qwspFile.Value.VersionInfo.ToString());
                        result.LogError(QSM_RESULT.ERROR_QACTVERSION_NOT_SUPPORTED, strMessageBoxText);
                        // The error map lists every file in the workspace with its version, keyed
                        // by path, not only the failing one.
                        Dictionary<string, IACDBVersionInfo> errors = new Dictionary<string, IACDBVersionInfo>();
                        foreach (IACDBFileInfo item in qwspFileInfo.Values)
                        {
                            errors[item.FilePath] = item.VersionInfo;
                        }
                        OpenFileResult res = new OpenFileResult(OPEN_FILE_RESULT.UNSUPPORTED_ACDB_VERSION, errors);
                        ret = res;
                        break;
                    }
                }
                // The first entry that reaches this point becomes the reference. Which one that is
                // follows the dictionary's enumeration order.
                if (info == null)
                {
                    info = qwspFile.Value;
                }
                else if ((info.VersionInfo.SWPName != qwspFile.Value.VersionInfo.SWPName) ||
                                (info.VersionInfo.Major != qwspFile.Value.VersionInfo.Major) ||
                                (info.VersionInfo.CodecName != qwspFile.Value.VersionInfo.CodecName))
                {
                    // A difference in SWPName, Major or CodecName fails. Minor differences pass:
                    // 9.1 and 9.3 with the same SWP and codec are accepted, while 9.x against 10.x
                    // is not.
                    string strMessageBoxText = string.Format("Incompatible ACDB File(s) in workspace:{0} ", qwspFile.Value.FilePath);
                    result.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, strMessageBoxText);
                    Dictionary<string, IACDBVersionInfo> errors = new Dictionary<string, IACDBVersionInfo>();
                    foreach (IACDBFileInfo item in qwspFileInfo.Values)
                    {
                        errors[item.FilePath] = item.VersionInfo;
                    }
                    OpenFileResult res = new OpenFileResult(OPEN_FILE_RESULT.INCOMPATIBLE_ACDB_VERSION_WSP, errors);
                    ret = res;
                    break;
                }
            }

            // Success is also returned for an empty map, or when every entry was skipped.
            if (ret == null)
            {
                result.LogSuccess("Workspace validated - 1");
                ret = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
            }
            return ret;
        }
        /// <summary>
        /// Updates the WSVersionID for WSP File
        /// </summary>
        public void UpdateWSPVersionID(string versionID)
        {
            // Forwards to the workspace file manager, so m_qwspFileManager must be set.
            m_qwspFileManager.UpdateWSPVersionID(versionID);
        }
        /// <summary>
        /// Remove Various Info contained in the workspace file
        /// </summary>
        public void RemoveACDBFileInfo(IACDBFileManager acdbFM)
        {
            // Forwards the ACDB file manager to the workspace file manager so its entries are
            // removed there.
            m_qwspFileManager.RemoveACDBFilesInfo(acdbFM);
        }

        /// <summary>
        /// Reads the DevDesignerVers attribute once per map entry and fails if any later reading
        /// differs from the first one taken.
        /// </summary>
        private OpenFileResult ValidateWorkspaceFileStage2(Dictionary<uint, IACDBFileInfo> qwspFileInfo, ref QSMResult result)
        {
            OpenFileResult ret = null;
            string versionInfo = null;
            QSM_RESULT regRes = QSM_RESULT.ERROR_UNKNOWN;

            foreach (KeyValuePair<uint, IACDBFileInfo> qwspFile in qwspFileInfo)
            {
                // An empty string stands in when the GROUP node or attribute is absent, so two
                // readings without the attribute compare as equal.
                string definitionVersion = "";
                XmlNode definitionNode;
                // The version node comes from m_definitionsManager, not from the current entry.
                // The entry is used only in the error message. A failed lookup or null node skips
                // that entry.
                regRes = m_definitionsManager.GetDefinitionsVersions(out definitionNode);
                if (regRes != QSM_RESULT.SUCCESS || definitionNode == null)
                {
                    continue;
                }
                // The XPath is absolute, so it is matched from the document root whatever node is
                // returned.
                XmlNode tmpDefinition = definitionNode.SelectSingleNode("/VERSION_INFO/SWP/SOFTWARE_PRODUCT_LINE/GROUP");
                if (tmpDefinition != null && tmpDefinition.Attributes["DevDesignerVers"] != null)
                {
                    definitionVersion = tmpDefinition.Attributes["DevDesignerVers"].Value;
                }
                // The first successful reading becomes the reference and is not compared with
                // anything.
                if (versionInfo == null)
                {
                    versionInfo = definitionVersion;
                    continue;
                }
                else if (definitionVersion != versionInfo)
                {
                    // The message names the entry at which the mismatch was first seen.
                    string strMessageBoxText = string.Format("Incompatible ACDB File in workspace:{0} ", qwspFile.Value.FilePath);
                    result.LogError(QSM_RESULT.ERROR_INVALID_FILE_CONTENT, strMessageBoxText);
                    Dictionary<string, IACDBVersionInfo> errors = new Dictionary<string, IACDBVersionInfo>();
                    foreach (IACDBFileInfo item in qwspFileInfo.Values)
                    {
                        errors[item.FilePath] = item.VersionInfo;
                    }
                    OpenFileResult res = new OpenFileResult(OPEN_FILE_RESULT.INCOMPATIBLE_ACDB_VERSION_WSP, errors);
                    ret = res;
                    break;
                }
            }

            // No mismatch, including the case where every lookup was skipped, counts as success.
            if (ret == null)
            {
                result.LogSuccess("Workspace validated - 2");
                ret = new OpenFileResult(OPEN_FILE_RESULT.SUCCESS);
            }
            return ret;
        }
        /// <summary>
        /// A nested map, keyed by two uint levels, whose values are GetDefaultDataDelegate
        /// instances; it starts empty with each session manager.
        /// </summary>
        private Dictionary<uint, Dictionary<uint, GetDefaultDataDelegate>> _moduleIdToPIdToDefaultDataDelegateMap = new Dictionary<uint, Dictionary<uint, GetDefaultDataDelegate>>();
    }



}
