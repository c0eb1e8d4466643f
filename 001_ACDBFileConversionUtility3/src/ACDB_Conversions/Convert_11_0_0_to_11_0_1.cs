/*
 * Brings an ACDB session from version 11.0.0 to 11.0.1. ConvertVers first registers module
 * definitions from the embedded XML resources and from workspace OpenDSP blocks flagged NewAdded.
 * Each one is checked against the session's existing block definitions. It then hands AVS
 * deprecation, replacement, removal and calibration-data updates to an SWP converter, and stamps
 * each file with the new version. The shared map m_sessionMidPidMap is filled once by
 * InitializeSessionData and emptied by ValidateWithSessionModule as params and modules are
 * matched; PrintModulesNotFound reports whatever is left. That order is required. Findings are
 * appended to ConversionSummary as RTF text, using \par breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Parsers;
using obviro.mm.avt.UtilityLib.Enums;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

using System.Xml.Linq;

using System.IO;
using System.Xml.XPath;
using obviro.mm.avt.UtilityLib.ConverterUtility;

// supply appropriate data in Convert versions for a sequential flow 
//11_0_0 --> 11_0_1

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    /// <summary>
    /// Converter for the 11.0.0 → 11.0.1 step; everything is driven from ConvertVers, and the other
    /// members are helpers that share m_sessionMidPidMap.
    /// </summary>
    class Convert_11_0_0_to_11_0_1 : ACDBConverter
    {
        /// <summary>
        /// Keys of the inner dictionaries in m_sessionMidPidMap, telling which session view a param
        /// list came from.
        /// </summary>
        enum PID_TYPE
        {
            /// <summary>
            /// Params listed under a block's DATA_VIEW in the session.
            /// </summary>
            CALIBRATION,
            /// <summary>
            /// Params under a block's RT_VIEW whose I_id is not also in the calibration list.
            /// </summary>
            RTC,
            RTC_ONLY
        };

        private bool RunWorkspaceModuleRemovalOnce { get; set; }
        /// <summary>
        /// Session snapshot keyed by numeric module ID, mapping each view type to the param XML
        /// nodes still unmatched; entries are removed as modules are validated, so whatever remains
        /// afterwards is what no loaded definition accounted for.
        /// </summary>
        Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>> m_sessionMidPidMap = new Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>>();

        /// <summary>
        /// Fixes the source and target version numbers; GenerateSummary is called only after both
        /// version records are filled in.
        /// </summary>
        public Convert_11_0_0_to_11_0_1()
        {
            
            FromVersion.Major = 11;
            FromVersion.Minor = 0;
            FromVersion.Revision = 0;
            FromVersion.CplInfo = 0;

            //11.0.1 release info
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false only when the session has no ACDB files; otherwise every step runs and the
        /// result is true, with problems reported through ConversionSummary rather than the return
        /// value.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bSuccess = true;
            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);
            AcdbVersionInfo newVersionInfo = null;

            IACDBVersionInfo prevVersion = null;
            // The first file's version info is taken as representative of all files; its SWP name
            // must be copied into FromVersion before AddModuleDiscoverySupport, because
            // AddModulesFromAVSXmls picks which resources to skip from FromVersion.SWPName.
            if (acdbFiles.Count > 0)
            {
                prevVersion = acdbFiles[0].FileInfo.VersionInfo;
                FromVersion.SWPName = prevVersion.SWPName;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Module discovery runs before any SWP step, so the replacement and removal steps work
            // on a session that already holds the new module definitions.
            ConversionSummary += AddModuleDiscoverySupport(sessionManager);            
            // The new version keeps the first file's SWP name, codec name and CplInfo and takes
            // only Major/Minor/Revision from ToVersion, giving 11.0.1 with the old CplInfo.
            newVersionInfo = new AcdbVersionInfo(prevVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, prevVersion.CodecName, prevVersion.CplInfo);

            string strGroupingSummary = "";
            // One SWP converter instance is reused for the session-wide and per-file steps below,
            // and all of them share strGroupingSummary.
            SWP_Conversions.Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 obConvertSWP = new SWP_Conversions.Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(false);
            // Deprecation is applied once for the whole session, before the per-file loop.
            obConvertSWP.PerformAVSDeprecation(sessionManager, ref strGroupingSummary);

            // For each file: replacement, then removal, then the version stamp, then the WV1
            // calibration data.
            foreach (IACDBFileManager acdbFile in acdbFiles)
            {
                obConvertSWP.PerformAVSReplacement(sessionManager, acdbFile, ref strGroupingSummary);
                obConvertSWP.PerformAVSRemoval(sessionManager, acdbFile, ref strGroupingSummary);
                
                acdbFile.SetSoftwareVersionInfo(newVersionInfo);
                obConvertSWP.AddCalData_WV1(acdbFile);
            }
            // These two workspace-level updates run once, after every file has been converted.
            obConvertSWP.ModifyComponentsInQWSP(sessionManager);
            obConvertSWP.UpdateVoiceRxDefaultV3_WithWV_V1(sessionManager);

            return bSuccess;
        }

        /// <summary>
        /// The order matters: AddModulesFromAVSXmls snapshots the session and validates resource
        /// modules, the workspace import validates more modules against the same map, and only then
        /// does PrintModulesNotFound report the leftovers. A failed workspace import is returned as
        /// an ERROR line, but the remaining steps still run.
        /// </summary>
        public string AddModuleDiscoverySupport(IQACTSessionManager sessionManager)
        {
            AddModulesFromAVSXmls(sessionManager);

            // Sets the workspace version ID to "6" before the workspace file is read below.
            sessionManager.UpdateWSPVersionID("6");
            string summary = "";
            string workspacePath = null;
            sessionManager.GetWorkspaceFilePath(out workspacePath);
            string openDSPSummary = "";
            if (!AddOpenDSPModulesFromQwsp(sessionManager, workspacePath, ref openDSPSummary))
            {
                summary += "ERROR: " + openDSPSummary + " \\par ";
            }
            PrintModulesNotFound(sessionManager);

            //fix for any new modules added in AVS
            XmlDocument modNameList = new XmlDocument();
            // An AREA_LIST holding one GLOBAL area and topology that lists four blocks by name and
            // ID; it is registered with the session as an area definition.
            string xmlString = @"<AREA_LIST><AREA type=""BOTH"" name=""GLOBAL""><TOPOLOGY name=""GLOBAL"" ID=""0x0000ACDB"" type=""BOTH"" version=""0""><Block name=""AUDIO_PAUSE_RESUME_VOLUME_CONTROL"" ID=""0x0001127B"" /><Block name=""LINEAR_VOLUME_CONTROL"" ID=""0x000111F9"" /><Block name=""MBHC"" ID=""0x000112E5"" /><Block name=""VBAT_MONITOR"" ID=""0x000131D1"" /></TOPOLOGY></AREA></AREA_LIST>";
            modNameList.LoadXml(xmlString);
            sessionManager.AddAreaDefinition(modNameList.DocumentElement);
            summary += "--> Added support for Module discovery for ADSP modules.";

            return summary;
        }

        /// <summary>
        /// Returns false with a message in summary when the file does not exist, has no root
        /// element, or throws while its OpenDSP data is read. A workspace with neither an OpenDSP
        /// nor an ADSP node imports nothing and still returns true.
        /// </summary>
        private bool AddOpenDSPModulesFromQwsp(IQACTSessionManager sessionManager, string workspaceFilepath, ref string summary)
        {
            if (File.Exists(workspaceFilepath))
            {
                XmlDocument workspaceXml = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the workspace file
                // are not fetched while it loads.
                workspaceXml.XmlResolver = null;
                try
                {
                    // The workspace may be stored as plain XML or compressed; plain XML is tried
                    // first.
                    workspaceXml.Load(workspaceFilepath);
                }
                catch (Exception)
                {
                    // On any load failure, the file is read as text in the system default
                    // encoding, passed to Utilities.Unzip, and the result is parsed as XML.
                    string fileData = File.ReadAllText(workspaceFilepath, System.Text.Encoding.Default);
                    string unzippedData = obviro.mm.avt.UtilityLib.Utilities.Unzip(fileData);
                    workspaceXml.LoadXml(unzippedData);
                }
                try
                {
                    XmlNode workspaceNode = workspaceXml.DocumentElement;
                    if (workspaceNode != null)
                    {
                        // Looks for a direct OpenDSP child of the root first; only if that is
                        // absent does it search the whole document for an ADSP element.
                        XmlNode openDspListNode = workspaceNode.SelectSingleNode("OpenDSP");

                        if (openDspListNode == null)
                        {
                            openDspListNode = workspaceNode.SelectSingleNode(@"//ADSP");
                        }

                        if (openDspListNode != null)
                        {
                            // A missing INTERFACE_LIST or BLOCK_LIST is replaced by an empty,
                            // detached element so the import can run unchanged; an empty
                            // BLOCK_LIST simply imports nothing. AB_VIEW_LIST gets no such default
                            // and may be null.
                            XmlNode interfaceListNode = openDspListNode.SelectSingleNode("INTERFACE_LIST");
                            if (interfaceListNode == null)
                            {
                                interfaceListNode = openDspListNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                            }
                            XmlNode blockListNode = openDspListNode.SelectSingleNode("BLOCK_LIST");
                            XmlNode abViewListNode = openDspListNode.SelectSingleNode("AB_VIEW_LIST");
                            if (blockListNode == null)
                            {
                                blockListNode = openDspListNode.OwnerDocument.CreateElement("BLOCK_LIST");
                            }
                            ImportOpenDspBlockDefinitionsToObjects(sessionManager, blockListNode, interfaceListNode, abViewListNode);
                        }
                    }
                    else
                    {
                        summary = @"Unable to parse workspace file: " + workspaceFilepath;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    summary = @"Unable to parse workspace file: " + workspaceFilepath;
                    return false;
                }
            }
            else
            {
                summary = @"Cannot open workspace file: " + workspaceFilepath;
                return false;
            }

            return true;
        }

        /// <summary>
        /// For every block flagged NewAdded, builds a module definition and adds it to the
        /// session's ADSP modules, then checks it against the session snapshot. The block's param
        /// set comes from its data view: interfaces are resolved in the block's own INTERFACE_LIST,
        /// then the workspace-wide list, then the session's existing ADSP param definitions.
        /// </summary>
        private void ImportOpenDspBlockDefinitionsToObjects(IQACTSessionManager sessionManager, XmlNode blockListNode, XmlNode interfaceListNode, XmlNode abViewListNode)
        {
            // The workspace-wide interface list is converted to LINQ XML once and shared by every
            // block.
            XElement interfaceListNodeElement = XElement.Parse(interfaceListNode.OuterXml);

            Dictionary<uint, IParamDefinition> paramDefinitions;
            XElement moduleNodeElement;
            List<XElement> structListElements;
            XElement viewListElement;
            string strId;
            UInt32 uiId;
            IParamDefinition pObj;
            DSPModuleDefinition pDefObj;

            foreach (XmlNode blockNode in blockListNode.ChildNodes)
            {
                // Only the presence of the NewAdded attribute is tested; its value is ignored.
                if (blockNode.Attributes["NewAdded"] != null)
                {
                    // Each block gets fresh collections, so definitions from one block never leak
                    // into the next.
                    paramDefinitions = new Dictionary<uint, IParamDefinition>();
                    // Parsing OuterXml gives a detached copy, so the DATA_VIEW added below changes
                    // only the copy, not the workspace document.
                    moduleNodeElement = XElement.Parse(blockNode.OuterXml);
                    structListElements = new List<XElement>();
                    XElement structNodeElement = moduleNodeElement.Element("STRUCT_LIST");
                    if (structNodeElement != null)
                    {
                        foreach (XElement interfaceElement in structNodeElement.Elements())
                        {
                            structListElements.Add(interfaceElement);
                        }
                    }

                    // When the block has no DATA_VIEW of its own, the one from the AB_VIEW_LIST
                    // entry with the same dataView_ID is copied in, making the module definition
                    // carry a data view either way.
                    viewListElement = moduleNodeElement.Element("DATA_VIEW");
                    if (viewListElement == null)
                    {
                        viewListElement = XElement.Parse(GenerateDataViewFromABViewList(blockNode, abViewListNode).OuterXml);
                        moduleNodeElement.Add(viewListElement);
                    }
                    
                    if (viewListElement != null)
                    {
                        GenerateParamDefinitions(viewListElement, moduleNodeElement, interfaceListNodeElement, structListElements, ref paramDefinitions);

                        // Second pass over the same view: any I_id still without a definition
                        // after the interface lookup is fetched from the session's ADSP param
                        // definitions; if the session has none, that param is left out of the
                        // module.
                        foreach (XElement viewNodeData in viewListElement.Elements())
                        {
                            strId = viewNodeData.Attribute("I_id").Value;
                            uiId = ConverterUtils.ConvertIDStrToUInt32(strId);

                            if (!paramDefinitions.ContainsKey(uiId))
                            {
                                pObj = null;
                                sessionManager.GetParamDefinitionObject(DSP_TYPE.ADSP, uiId, out pObj);
                                if (pObj != null)
                                {
                                    paramDefinitions.Add(uiId, pObj);
                                }
                            }
                        }
                    }

                    pDefObj = new DSPModuleDefinition(moduleNodeElement, paramDefinitions, false);
                    // A module reported as newly added is given the CALIBRATION tool policy before
                    // it is added to the session.
                    if (pDefObj.NewlyAdded)
                    {
                        pDefObj.ToolPolicy = TOOL_POLICY.CALIBRATION;
                    }
                    sessionManager.AddModule(DSP_TYPE.ADSP, pDefObj);

                    // Validation runs after AddModule and removes this module's entry from
                    // m_sessionMidPidMap, so it is not later listed by PrintModulesNotFound.
                    ValidateWithSessionModule(pDefObj);
                }
            }
        }

        /// <summary>
        /// Returns the DATA_VIEW child of the AB_VIEW_LIST entry whose dataView_ID text equals the
        /// block's; the loop does not stop early, so with duplicates the last match wins, and with
        /// no match the result is null. For example, a block with dataView_ID="3" takes the
        /// DATA_VIEW under the entry whose dataView_ID is "3".
        /// </summary>
        private XmlNode GenerateDataViewFromABViewList(XmlNode blockNode, XmlNode abViewListNode)
        {
            XmlNode returnNode = null;
            foreach (XmlNode abViewNode in abViewListNode.ChildNodes)
            {
                if (abViewNode.Attributes["dataView_ID"].Value == blockNode.Attributes["dataView_ID"].Value)
                {
                    returnNode = abViewNode.SelectSingleNode("DATA_VIEW");
                }
            }
            return returnNode;
        }


        /// <summary>
        /// For each param element in the view, resolves its interface definition and adds it to
        /// paramDefinitions under the numeric I_id. Always returns SUCCESS; IDs with no interface
        /// anywhere are left for the caller's session lookup.
        /// </summary>
        private QSM_RESULT GenerateParamDefinitions(XElement viewNode, XElement moduleNode, XElement interfaceList, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (viewNode != null)
            {
                string strPID;
                UInt32 uiPID;
                IParamDefinition obj;

                foreach (XElement paramNodeData in viewNode.Elements())
                {
                    strPID = paramNodeData.Attribute("I_id").Value;
                    uiPID = ConverterUtils.ConvertIDStrToUInt32(strPID);

                    // The check is on the numeric ID, so two I_id strings that convert to the same
                    // number are only defined once.
                    if (!paramDefinitions.ContainsKey(uiPID))
                    {
                        obj = null;
                        XElement interfaceElement = null;
                        // The block's own INTERFACE_LIST takes precedence over the workspace-wide
                        // list; in each list the first element with the same I_id text wins.
                        XElement parseInterfaceList = moduleNode.Element("INTERFACE_LIST");
                        if (parseInterfaceList != null)
                        {
                            foreach (XElement interfaceElement1 in parseInterfaceList.Elements())
                            {
                                // This is an exact string comparison, so I_id values written in
                                // different forms for the same number do not match here, even
                                // though they share one dictionary key.
                                if (interfaceElement1.Attribute("I_id").Value.Equals(strPID))
                                {
                                    interfaceElement = interfaceElement1;
                                    break;
                                }
                            }
                        }

                        if (interfaceElement == null)
                        {
                            foreach (XElement interfaceElement1 in interfaceList.Elements())
                            {
                                if (interfaceElement1.Attribute("I_id").Value.Equals(strPID))
                                {
                                    interfaceElement = interfaceElement1;
                                    break;
                                }
                            }
                        }
                        if (interfaceElement != null)
                        {
                            // Whatever object GetInterfaceObject yields is stored, so that ID
                            // counts as handled and the caller's session lookup skips it.
                            DSPParamDefinition.GetInterfaceObject(interfaceElement, structList, out obj);
                            paramDefinitions.Add(uiPID, obj);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }        


        #region OpenDSPModule Validation methods

        /// <summary>
        /// Snapshots the session's block definitions first, before anything is added, and then
        /// loads each module definition embedded as a manifest resource. Every module is validated
        /// against the snapshot and added to the session, and duplicates and failures are recorded
        /// in ConversionSummary.
        /// </summary>
        private void AddModulesFromAVSXmls(IQACTSessionManager sessionManager)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Must come before the first AddModule so the snapshot reflects only what the input
            // files already had.
            InitializeSessionData(sessionManager);
            foreach (string spfAssemblyResourceName in asm.GetManifestResourceNames())
            {
                // SWP names containing "LA." skip the _WP resource variants and a shared set of
                // calibration XMLs. Names containing "WP." skip the plain variants and the same
                // shared set. Because EndsWith compares the whole suffix, "bass_boost_calib.xml"
                // does not match "bass_boost_calib_WP.xml".
                if (FromVersion.SWPName.Contains("LA.") && (spfAssemblyResourceName.EndsWith(@"bass_boost_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"reverb_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"virtualizer_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase)    
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase)  
                    || spfAssemblyResourceName.EndsWith(@"Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase)  
                    || spfAssemblyResourceName.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase)) )
                {
                    //These xmls are only needed for the 8998->SDM845 conversion
                    continue;
                }
                else if (FromVersion.SWPName.Contains("WP.") && (spfAssemblyResourceName.EndsWith(@"bass_boost_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"reverb_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"virtualizer_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase)
                    || spfAssemblyResourceName.EndsWith(@"Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase) 
                    || spfAssemblyResourceName.EndsWith(@"Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase)) )
                {
                    //These xmls are only needed for the 8998->SDM845 conversion
                    continue;
                }

                // Each resource that was not skipped is echoed to the console before loading; a
                // resource that is not valid XML fails inside the try block below and is only
                // logged there.
                Console.WriteLine(spfAssemblyResourceName);
                Stream assemblyStream = asm.GetManifestResourceStream(spfAssemblyResourceName);
                XmlReader reader = XmlReader.Create(assemblyStream);
                XDocument moduleFile = null;
                try
                {
                    moduleFile = System.Xml.Linq.XDocument.Load(reader);
                    DSP_TYPE dspType = DSP_TYPE.ADSP;
                    List<IModuleDefinition> newModules = null;
                    // A parse failure is logged, yet the modules it returned are still processed
                    // below.
                    ParseResult parseResult = AvsFileParser.ParseFile(moduleFile, out dspType, out newModules);
                    if (parseResult.Code != ParseResult.ERROR_CODE.SUCCESS)
                    {
                        ConversionSummary += @"ERROR: Parsing AVS file: " + spfAssemblyResourceName + " \\par ";
                    }

                    foreach (IModuleDefinition module in newModules)
                    {
                        // Validation runs before AddModule, and it needs the snapshot entry for
                        // this module to still be present in m_sessionMidPidMap.
                        ValidateWithSessionModule(module);

                        QSMResult qsmResult = null;
                        qsmResult = sessionManager.AddModule(dspType, module);
                        // ERROR_MODULE_ALREADY_PRESENT is reported as a duplicate; any other
                        // non-success code is reported as a parse error, and only a success goes
                        // on to the rename step.
                        if (qsmResult.Code == QSM_RESULT.ERROR_MODULE_ALREADY_PRESENT)
                        {
                            ConversionSummary += @"ERROR: Duplicate module found in AVS files: " + module.ModuleName + " \\par ";
                        }
                        else if (qsmResult.Code != QSM_RESULT.SUCCESS)
                        {
                            ConversionSummary += @"ERROR: Parsing module: " + module.ModuleName + " \\par ";
                        }
                        else if (qsmResult.Code == QSM_RESULT.SUCCESS)
                        {
                            //update module name changes in the topology list and area list.
                            qsmResult = sessionManager.UpdateModuleName(dspType, module.ModuleId, module.ModuleDisplayName);
                            // A failed rename is only a warning; the module stays added.
                            if (qsmResult.Code != QSM_RESULT.SUCCESS)
                            {
                                ConversionSummary += " WARNING: Failed in updating the module name in topology list and area list for " + module.ModuleName + " \\par";
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions for one resource are written to the console and do not reach
                    // ConversionSummary; the loop moves on to the next resource.
                    Console.WriteLine(ex.Message);
                    Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Lists every module left in m_sessionMidPidMap, meaning modules that no loaded definition
        /// validated. Each one appears with its index name and its ID as eight hex digits, e.g.
        /// 0x1234 → "(0x00001234)". Under each view heading come its remaining params.
        /// </summary>
        private void PrintModulesNotFound(IQACTSessionManager sessionManager)
        {
            bool bModuleNotFound = false;
            string summaryParamNotFound = "";
            string moduleName;
            string paramName;

            foreach (uint mid in m_sessionMidPidMap.Keys)
            {
                // These six module IDs are skipped, so leftovers for them are never reported.
                if (mid == 0x00010775 ||
                    mid == 0x00010EE0 ||
                    mid == 0x00010F0A ||
                    mid == 0x00010EEB ||
                    mid == 0x00010EE6 ||
                    mid == 0x00010EE2
                   )
                {
                    //ignore these, even if they are not found in session, user won't even be able to tell a diff due to any missing params, so skip flagging them as error modules.
                    continue;
                }
                bModuleNotFound = true;
                sessionManager.GetIndexName(TABLE_INDEX.MODULE, mid, out moduleName);
                summaryParamNotFound += moduleName + " (0x" + mid.ToString("X8") + ") \\par ";

                // The headings depend on which view lists InitializeSessionData created for the
                // module; a module with neither DATA_VIEW nor RT_VIEW prints its name and no
                // headings.
                foreach (PID_TYPE pidType in m_sessionMidPidMap[mid].Keys)
                {
                    if (pidType == PID_TYPE.CALIBRATION)
                    {
                        summaryParamNotFound += " Cal view params: \\par ";
                    }
                    else if (pidType == PID_TYPE.RTC)
                    {
                        summaryParamNotFound += " RTC view params: \\par ";
                    }
                    else
                    {
                        summaryParamNotFound += " Unknown view params: \\par ";
                    }

                    foreach (XmlNode param in m_sessionMidPidMap[mid][pidType])
                    {
                        // Param names are looked up by the numeric form of I_id, while the raw
                        // I_id text is what gets printed.
                        sessionManager.GetIndexName(TABLE_INDEX.PARAM, ConverterUtils.ConvertIDStrToUInt32(param.Attributes["I_id"].Value), out paramName);
                        summaryParamNotFound += "\t" + paramName + " (" + param.Attributes["I_id"].Value + ")";
                        if (param.Attributes["version"] != null)
                        {
                            summaryParamNotFound += " ver " + param.Attributes["version"].Value;
                        }
                        summaryParamNotFound += " \\par ";
                    }
                    summaryParamNotFound += " \\par \\par ";
                }
            }

            // The error block is appended only when at least one module outside the skip list
            // remained.
            if (bModuleNotFound)
            {
                ConversionSummary += "\\par ERROR: Following modules/params were not found in the input files! \\par ";
                ConversionSummary += summaryParamNotFound;
            }
        }

        /// <summary>
        /// Fills m_sessionMidPidMap from the session's Block definitions: the calibration list gets
        /// every child of DATA_VIEW, and the RTC list gets only those RT_VIEW children whose I_id
        /// text is absent from the calibration list. Example: DATA_VIEW holds A and B, RT_VIEW
        /// holds B and C, so the RTC list holds only C.
        /// </summary>
        private void InitializeSessionData(IQACTSessionManager sessionManager)
        {
            XmlNode blocksNode;
            sessionManager.GetAllBlockDefinitionsComplete(out blocksNode);
            XmlNodeList modules = blocksNode.SelectNodes("Block");

            foreach(XmlNode md in modules)
            {
                uint mid = ConverterUtils.ConvertIDStrToUInt32(md.Attributes["ID"].Value);
                // Dictionary.Add throws if two session blocks share the same numeric ID, so it
                // assumes unique block IDs.
                m_sessionMidPidMap.Add(mid, new Dictionary<PID_TYPE, List<XmlNode>>());
                XmlNode caldata = md.SelectSingleNode("DATA_VIEW");
                if (caldata != null)
                {
                    m_sessionMidPidMap[mid].Add(PID_TYPE.CALIBRATION, new List<XmlNode>());
                    // Iterates all child nodes of DATA_VIEW, not only elements, and stores them as
                    // they are.
                    foreach (XmlNode childNode in caldata)
                    {
                        m_sessionMidPidMap[mid][PID_TYPE.CALIBRATION].Add(childNode);
                    }
                }

                XmlNode rtcNode = md.SelectSingleNode("RT_VIEW");
                if (rtcNode != null)
                {
                    m_sessionMidPidMap[mid].Add(PID_TYPE.RTC, new List<XmlNode>());
                    foreach (XmlNode pid in rtcNode)
                    {
                        // When a block has no DATA_VIEW, every RT_VIEW child is kept as an
                        // RTC-only param.
                        XmlNode found = m_sessionMidPidMap[mid].ContainsKey(PID_TYPE.CALIBRATION) ? m_sessionMidPidMap[mid][PID_TYPE.CALIBRATION].Find(x => x.Attributes["I_id"].Value == pid.Attributes["I_id"].Value) : null;
                        if (found == null)
                        {
                            //rtc params not present in cal
                            m_sessionMidPidMap[mid][PID_TYPE.RTC].Add(pid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares a loaded module's params with the session snapshot and writes every mismatch to
        /// ConversionSummary. Matched snapshot entries are removed, unmatched ones are listed as
        /// missing from the XML, and the module's entry is then dropped. Because of that, a second
        /// module with the same ID ends up in the "not found in session" branch.
        /// </summary>
        private void ValidateWithSessionModule(IModuleDefinition module)
        {
            string summary = "";

            // These module IDs are not checked against the snapshot; their snapshot entries, if
            // any, are left in place.
            if (module.ModuleId == 0x00012C22 || module.ModuleId == 0x00012C1C
                    || module.ModuleId == 0x00012E13 || module.ModuleId == 0x00012A5C
                    || module.ModuleId == 0x000131A4 || module.ModuleId == 0x000131ED
                    || module.ModuleId == 0x000112A0 || module.ModuleId == 0x00010EEB
                    || module.ModuleId == 0x00010EE6 || module.ModuleId == 0x00010EE2
                    || module.ModuleId == 0x10005010 || module.ModuleId == 0x000108C9
                    || module.ModuleId == 0x00010F2F || module.ModuleId == 0x00010F30
                    || module.ModuleId == 0x00010F1E || module.ModuleId == 0x00010F2E)
            {
                // to ignore the sensors as they won't be found in session and will log false error messages
                return;
            }

            if (m_sessionMidPidMap.ContainsKey(module.ModuleId))
            {
                Dictionary<PID_TYPE, List<XmlNode>> pidLists = m_sessionMidPidMap[module.ModuleId];
                // Starts with an empty list so a module with no calibration view reports its
                // calibration-policy params as not found instead of failing.
                List<XmlNode> calDataPidList = new List<XmlNode>();
                if (pidLists.ContainsKey(PID_TYPE.CALIBRATION))
                {
                    calDataPidList = pidLists[PID_TYPE.CALIBRATION];
                }

                List<XmlNode> rtcPidList = null;
                if (pidLists.ContainsKey(PID_TYPE.RTC) || pidLists.ContainsKey(PID_TYPE.RTC))
                {
                    rtcPidList = pidLists[PID_TYPE.RTC];
                }

                if (module.ParamDefinitions != null)
                {
                    foreach (IParamDefinition pid in module.ParamDefinitions)
                    {
                        // Params under the three calibration policies are matched against the
                        // session's DATA_VIEW list, and params under the three RTC policies
                        // against its RTC-only list. Any other policy is not checked.
                        if (pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY ||
                                    pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC ||
                                    pid.ToolPolicy == TOOL_POLICY.CALIBRATION)
                        {
                            // Matching here is numeric, so differently written I_id strings for
                            // the same value are treated as equal.
                            XmlNode calDataPid = calDataPidList.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                            if (calDataPid != null)
                            {
                                // With a session version: equal versions remove the entry quietly,
                                // while a different or missing XML version is reported, and the
                                // entry is removed anyway.
                                if (calDataPid.Attributes["version"] != null)
                                {
                                    uint version = ConverterUtils.ConvertIDStrToUInt32(calDataPid.Attributes["version"].Value);
                                    if (pid.Version != null)
                                    {
                                        if (version == pid.Version.Value)
                                        {
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calDataPid);
                                        }
                                        else
                                        {
                                            summary += "\t " + pid.ParamName + " mismatch. Expecting version: " + version + " in session, xml has version: " + pid.Version.Value + "! \\par ";
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calDataPid);
                                        }
                                    }
                                    else
                                    {
                                        summary += "\t " + pid.ParamName + " mismatch. Expecting version: " + version + " in session, xml has no version! \\par ";
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calDataPid);
                                    }
                                }
                                else
                                {
                                    // With no session version, the entry is removed only for a
                                    // module that is not newly added; for a newly added module it
                                    // stays and is later reported as "not found in AVS xml".
                                    if (module.NewlyAdded == false)
                                    {
                                        if (pid.Version == null)
                                        {
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calDataPid);
                                        }
                                        else
                                        {
                                            summary += "\t " + pid.ParamName + " mismatch. Expecting version as null in session, xml has version: " + pid.Version.Value + " ! \\par ";
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(calDataPid);
                                        }
                                    }

                                }

                            }
                            else
                            {
                                // The XML defines a calibration param that the session's DATA_VIEW
                                // lacks.
                                summary += "\t " + pid.ParamName + " not found in session! \\par ";
                            }
                        }
                        else if (pid.ToolPolicy == TOOL_POLICY.RTC_READONLY ||
                                    pid.ToolPolicy == TOOL_POLICY.RTM ||
                                    pid.ToolPolicy == TOOL_POLICY.RTC)
                        {
                            //check for this param in rtc list
                            if (rtcPidList == null)
                            {
                                summary += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                            }
                            else
                            {
                                XmlNode rtcPid = rtcPidList.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                                if (rtcPid != null)
                                {
                                    // A match means either both sides lack version data, or the
                                    // XML has a version and the session node has a version or
                                    // versionOffset attribute. So an XML param without a version
                                    // matches a session node that has only "version", but not one
                                    // with "versionOffset".
                                    bool bValueMatch =
                                        ((pid.Version == null) && (rtcPid.Attributes["versionOffset"] == null)) ||
                                        ((pid.Version != null) && (rtcPid.Attributes["versionOffset"] != null || rtcPid.Attributes["version"] != null));
                                    if (bValueMatch)
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(rtcPid);
                                    }
                                    else
                                    {
                                        summary += "\t " + pid.ParamName + " mismatch in RTC. \\par ";
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(rtcPid);
                                    }
                                    // Only the presence of the session's readonly attribute is
                                    // checked, not its value; this extra warning does not change
                                    // whether the entry was removed.
                                    if ((rtcPid.Attributes["readonly"] != null) && (pid.IsReadOnly == false))
                                    {
                                        summary += "\t " + pid.ParamName + " is not readonly in AVS Xml. \\par ";
                                    }
                                }
                                else
                                {
                                    summary += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                                }
                            }

                        }
                    }
                }
                // Whatever is still listed for this module existed in the session but was not
                // defined in the loaded XML.
                if (m_sessionMidPidMap[module.ModuleId].Keys.Count > 0 )
                {
                    foreach (PID_TYPE pidType in m_sessionMidPidMap[module.ModuleId].Keys)
                    {
                        foreach (XmlNode param in m_sessionMidPidMap[module.ModuleId][pidType])
                        {
                            summary += "\t " + param.Attributes["I_id"].Value + " not found in AVS xml!! \\par ";
                        }
                    }
                }
                // Removing the module here keeps it out of PrintModulesNotFound.
                m_sessionMidPidMap.Remove(module.ModuleId);
            }
            else
            {
                ConversionSummary += "ERROR: " + module.ModuleName + " not found in session!! \\par ";
                // Prepends an RTF colour table (black, green 0/155/0, red) to the summary; this
                // happens again on every such error.
                ConversionSummary = ConversionSummary.Insert(0, @"{\colortbl;\red0\green0\blue0;\red0\green155\blue0;\red255\green0\blue0;}");
            }

            // Per-param messages are gathered locally and added under one ERROR heading for the
            // module, with the colour table prepended again.
            if (summary != "")
            {
                ConversionSummary += "ERROR: " + module.ModuleName + " \\par ";
                ConversionSummary += summary;
                ConversionSummary = ConversionSummary.Insert(0, @"{\colortbl;\red0\green0\blue0;\red0\green155\blue0;\red255\green0\blue0;}");
            }
        }
        #endregion
    }
}
