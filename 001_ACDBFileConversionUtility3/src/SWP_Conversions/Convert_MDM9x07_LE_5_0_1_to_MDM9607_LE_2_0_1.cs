/*
 * Converts an ACDB session from one software platform version to another and turns on module
 * discovery for ADSP modules along the way. ConvertVers reads the version info of the first loaded
 * file, runs AddModuleDiscoverySupport, then writes one new version record built from ToVersion
 * into every file manager. Module discovery first rebuilds session module definitions from the
 * session's block and interface XML, recording each block's view entries in m_sessionMidPidMap. It
 * then diffs them against definitions parsed from XML resources embedded in the assembly, and
 * blocks, updates, deletes, deprecates or seeds default data for modules by diff result. Last, it
 * updates topology and workspace versions, imports newly added workspace modules, checks each
 * against the recorded session entries, and adds a global area definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;
using System.IO;
using System.Security.AccessControl;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using System.Xml.Linq;
using ACDBFileConversionUtility3.ACDB_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converter for one platform pair; FromVersion, ToVersion, ConversionSummary and
    /// GenerateSummary come from the SWPConverter base, and ConversionSummary collects RTF-style
    /// text that uses \par as its line break.
    /// </summary>
    class Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_0_1 : SWPConverter
    {
        /// <summary>
        /// Second converter object built in the constructor and given the same source and target
        /// platform names as this one.
        /// </summary>
        private Convert_11_0_0_to_11_0_1 moduleDiscoveryConversion;

        /// <summary>
        /// Fills in the source and target version records, then the nested converter, and calls
        /// GenerateSummary only after all of them are set.
        /// </summary>
        public Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_0_1()
            : base()
        {
            //Set relevant details
            FromVersion.SWPName = "MDM9x07.LE.1.0";
            FromVersion.Major = 5;
            FromVersion.Minor = 1;
            FromVersion.Revision = 0;

            // These five target values, with the first file's codec name, make up the version
            // record that ConvertVers writes to every file.
            ToVersion.SWPName = "MDM9607.LE.2.0.1";
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;
            
            // Only the platform names are copied across; the nested converter's numeric version
            // fields stay as its own constructor leaves them.
            moduleDiscoveryConversion = new Convert_11_0_0_to_11_0_1();
            moduleDiscoveryConversion.FromVersion.SWPName = FromVersion.SWPName;
            moduleDiscoveryConversion.ToVersion.SWPName = ToVersion.SWPName;

            GenerateSummary();
        }
        //Convert this SWP to another SWP
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Returns false only when the session has no ACDB file manager; every other path
            // returns true, because convRes is never changed.
            bool convRes = true;
            String summary = "";
            //Get the reference to input ACDB database file from the session manager
            List<IACDBFileManager> acdbFileManagers = null;
            // The list is read below without a null check, so the session manager must hand back a
            // list, even if it is empty.
            sessionManager.GetACDBFileManagers(out acdbFileManagers);
            AcdbVersionInfo newVerInfo = null;
            IACDBVersionInfo oldVerInfo=null;

            // Only the first file's version info is read; its codec name is carried into the new
            // record for all files.
            if (acdbFileManagers.Count > 0)
            {
                oldVerInfo = acdbFileManagers[0].FileInfo.VersionInfo;
            }
            else
            {
                // The early return leaves the module definitions and the software version
                // untouched.
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Module discovery runs before the version is rewritten, so all of its session changes
            // happen under the old version record.
            summary = AddModuleDiscoverySupport(sessionManager);

            ConversionSummary += summary;
           
            // For example, with the constructor's values the record is MDM9607.LE.2.0.1, 11, 0, 1,
            // the first file's codec name and 0; Convert.ToUInt32 throws OverflowException if any
            // version field is negative.
            newVerInfo = new AcdbVersionInfo(ToVersion.SWPName,
                                                System.Convert.ToUInt32(ToVersion.Major),
                                                System.Convert.ToUInt32(ToVersion.Minor),
                                                System.Convert.ToUInt32(ToVersion.Revision),
                                                oldVerInfo.CodecName,
                                                System.Convert.ToUInt32(ToVersion.CplInfo));

            // The same record object is handed to each file manager, so every file ends up with
            // the same target version.
            foreach (IACDBFileManager acdbFileManager in acdbFileManagers)
            {
                //Call the PIC API to convert the software version.
                acdbFileManager.SetSoftwareVersionInfo(newVerInfo);
            }

            return convRes;
        }

        /// <summary>
        /// Returns the text describing module additions, updates and deletions, any workspace
        /// import error, and a closing line; the event text is also appended to ConversionSummary
        /// directly.
        /// </summary>
        public string AddModuleDiscoverySupport(IQACTSessionManager sessionManager)
        {
            // Built up through the method and returned; ConvertVers appends it to
            // ConversionSummary.
            string summary = "";

            //Set all session/old module definitions
            SetSessionModuleDataToObjects(sessionManager);

            //Get All Module Definitions from Session New
            IList<IModuleDefinition> sessionNewModuleDefinitions;
            // Read after SetSessionModuleDataToObjects, so the list includes the modules that
            // method just rebuilt and added from the session XML.
            sessionManager.GetDefinitionsFromSession(DSP_TYPE.ADSP, out sessionNewModuleDefinitions);
            //Parse module definitions from AVS xml files present in AvsResources folder.
            IList<IModuleDefinition> resourcesModuleDefinitions;
            // Definitions from the embedded resources are the other side of the comparison.
            GetAllModuleDefinitionsFromAVSXmls(sessionManager, out resourcesModuleDefinitions);

            //Perform Version Comparison
            DiffMergeEngine dme = new DiffMergeEngine();
            // Of these outputs only moduleDefDiffList and obsoleteMIDs are read later in this
            // method.
            Dictionary<DIFF_TYPE, IList<IModuleDefinition>> moduleDefDiffList;
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> paramDiffList;
            Dictionary<IModuleDefinition, IModuleDefinition> modifiedModuleList;
            IList<uint> modulesWithModifiedParams;
            IList<uint> obsoleteMIDs;
            // The diff fills the keyed lists read below. DIFFERENT holds modules in both whose
            // definitions differ, and NOT_FOUND holds modules only in the session.
            dme.DiffModuleDefinitions(DSP_TYPE.ADSP, sessionNewModuleDefinitions, resourcesModuleDefinitions, out moduleDefDiffList, out paramDiffList, out modifiedModuleList, out obsoleteMIDs, out modulesWithModifiedParams);

            //From addedToSession module list find FIR module
            IModuleDefinition firModule = moduleDefDiffList[DIFF_TYPE.DIFFERENT].FirstOrDefault(x => x.ModuleId == 69349);
            // Module 69349 is moved from the DIFFERENT list to the NOT_FOUND list, so it is
            // later passed for deletion and removed from the supported list instead of being
            // blocked or deprecated.
            if (firModule != null)
            {
                // The dictionary from the diff must hold both the DIFFERENT and NOT_FOUND keys,
                // since indexing a missing key throws KeyNotFoundException. The module is added
                // before it is removed, so it is never missing from both lists.
                moduleDefDiffList[DIFF_TYPE.NOT_FOUND].Add(firModule);
                moduleDefDiffList[DIFF_TYPE.DIFFERENT].Remove(firModule);
            }
            
            //Check if core structure changed between session and XML
            List<uint> ignoreMIDs = new List<uint>();

            // A module goes into ignoreMIDs when any parameter present on both sides has different
            // element types; parameters found on only one side do not count. For example, a module
            // whose parameter A has a changed element type while parameter B exists only in the
            // resource XML is still listed once, because of A.
            foreach (IModuleDefinition modDef in moduleDefDiffList[DIFF_TYPE.DIFFERENT])
            {
                // Compares against the session's own definition of the same module id, taking the
                // first match.
                IModuleDefinition sessModDef = sessionNewModuleDefinitions.FirstOrDefault(x => x.ModuleId == modDef.ModuleId);
                if (sessModDef != null)
                {
                    foreach (IParamDefinition paramDef in modDef.ParamDefinitions)
                    {
                        IParamDefinition sessParamDef = sessModDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDef.ParamId);
                        if (sessParamDef != null)
                        {
                            DIFF_CODE diffRes = DIFF_CODE.SAME;
                            diffRes = sessParamDef.CompareElementTypes(paramDef);
                            if (diffRes != DIFF_CODE.SAME)
                            {
                                // The Contains check keeps each module id in the list once,
                                // however many of its parameters differ.
                                if (!ignoreMIDs.Contains(modDef.ModuleId))
                                { 
                                    ignoreMIDs.Add(modDef.ModuleId);
                                }
                            }
                        }
                    }
                }
            }

            //Modules whose default data is taken from the DSP instead.
            List<uint> skipList = new List<uint>() {0x00010F18, 0x00010F09, 0x00010F0A};
            //Start Enablement of Module Discovery Feature
            List<IModuleDefinition> deprecatedModDefList = new List<IModuleDefinition>();

            // Each DIFFERENT module takes one route: skip-list ids get default data set, modules
            // with changed element types go to the block list, and all others are collected for an
            // UPDATE through SetModuleList.
            foreach (IModuleDefinition modDef in moduleDefDiffList[DIFF_TYPE.DIFFERENT])
            {
                //Check if it is present in skip list, take exception
                if (!skipList.Contains(modDef.ModuleId))
                {
                    if (ignoreMIDs.Contains(modDef.ModuleId))
                    {
                        //Adding to Blocklist
                        sessionManager.AppendModuleToBlockList(DSP_TYPE.ADSP, ACTION_TYPE.ADD, modDef);
                    }
                    else
                    {
                        deprecatedModDefList.Add(modDef);
                    }
                }
                else
                {
                    // A fresh default-data repository and a fixed set of device, direction and
                    // rate arguments are used for every skip-list module; only the parameter id
                    // and version change per call.
                    SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass sysDef = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();
                    SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY deviceCategory = SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_REMOTE_MIX_HANDSET;
                    SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE volume_steps = SystemDefaultDataUtilityInterOp.SYSDEF_VOCPROC_SAMPLERATE.SYSDEF_MEAS_NB_VOLPROC_SAMPLING_RATE;
                    SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION direction = SystemDefaultDataUtilityInterOp.SYSDEF_DIRECTION.SYSDEF_TX;
                    uint result = 0;
                    //This was ADSP module earlier so in PL/AVS this module will have TPs. Taking default data from DSP. 
                    IModuleDefinition ModuleDef;
                    // The definition is read back from the session, not taken from the diff list,
                    // so its parameters and tool policies are the session's.
                    sessionManager.GetModuleDefinition(DSP_TYPE.ADSP, modDef.ModuleId, out ModuleDef);
                    if (ModuleDef != null)
                    {
                        Dictionary<uint, byte[]> paramSysDef = new Dictionary<uint, byte[]>();
                        foreach (IParamDefinition paramDef in ModuleDef.ParamDefinitions)
                        {
                            // Parameters with NO_SUPPORT or plain RTC policy get no default data;
                            // every other policy, including RTC_READONLY and the combined
                            // calibration and RTC ones, is requested.
                            if ((paramDef.ToolPolicy != TOOL_POLICY.NO_SUPPORT) && (paramDef.ToolPolicy != TOOL_POLICY.RTC))
                            {
                                object result1 = new object();
                                // A parameter with no version is queried as version 0.
                                uint version = paramDef.Version.HasValue ? paramDef.Version.Value : 0;
                                result1 = sysDef.get_voc_system_default_data_payload(out result, paramDef.ParamId, version, volume_steps,
                                        direction, 1, 1, deviceCategory,
                                         SystemDefaultDataUtilityInterOp.SYSDEF_DEVICE_CATEGORY.SYSDEF_REMOTE_MIX_HANDSET,
                                         SystemDefaultDataUtilityInterOp.SYSDEF_DUAL_MIC_DEVICE_MODE.SYSDEF_REMOTE_MIX_HANDSET_HJ,
                                         SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_8000,
                                         SystemDefaultDataUtilityInterOp.SYSDEF_SAMPLERATE.SYSDEF_SAMPLERATE_8000,
                                         0, 56, 65, 0, 0, 0x00010F73);

                                // A null return means no payload for that parameter. Any other
                                // return is cast to byte[], so a different type throws
                                // InvalidCastException, and a repeated parameter id would make Add
                                // throw ArgumentException.
                                if (result1 != null)
                                {
                                    paramSysDef.Add(paramDef.ParamId, (byte[])result1);
                                }
                            }
                        }
                        // Default data is written only when at least one payload was returned, so
                        // a module with no usable parameters leaves the session unchanged.
                        if (paramSysDef.Count > 0)
                        {
                            sessionManager.SetModuleDefaultData(DSP_TYPE.ADSP, modDef.ModuleId, paramSysDef);
                        }
                    }
                }
            }
            //Temp SessControl Variables
            uint SMECNS_MID = 0x00010EE0;
            // Removing these two modules from NOT_FOUND keeps them out of both the DELETE set and
            // the list passed to RemoveUnsupportedModules, since both are built from this same
            // list below.
            IModuleDefinition smeCns = moduleDefDiffList[DIFF_TYPE.NOT_FOUND].FirstOrDefault(X => X.ModuleId == SMECNS_MID);
            if (smeCns != null)
            {
                moduleDefDiffList[DIFF_TYPE.NOT_FOUND].Remove(smeCns);
            }
            //Temp FNS variables
            uint FNS_MID = 0x00010EEB;
            IModuleDefinition fns = moduleDefDiffList[DIFF_TYPE.NOT_FOUND].FirstOrDefault(X => X.ModuleId == FNS_MID);
            if (fns != null)
            {
                moduleDefDiffList[DIFF_TYPE.NOT_FOUND].Remove(fns);
            }
            //end of temp variables
            {
                // UPDATE receives a copy of the collected list, DELETE receives the NOT_FOUND list
                // itself, and ADD is empty. The other three collections passed to SetModuleList
                // are also empty.
                Dictionary<ACTION_TYPE, IList<IModuleDefinition>> moduleDefsToSet = new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();
                moduleDefsToSet.Add(ACTION_TYPE.UPDATE, new List<IModuleDefinition>(deprecatedModDefList));
                moduleDefsToSet.Add(ACTION_TYPE.DELETE, moduleDefDiffList[DIFF_TYPE.NOT_FOUND]);
                moduleDefsToSet.Add(ACTION_TYPE.ADD, new List<IModuleDefinition>());

                List<uint> containingCoreStructureChangedModulesInSessionModuleIdsList = new List<uint>();
                Dictionary<uint, uint> paramsToRemoveFromModuleDefinition = new Dictionary<uint, uint>();
                Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> modifiedParamsList = new Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>>();
                Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> eventsOccurredDuringSetModuleList;

                // The returned dictionary reports, by action, which modules were actually added,
                // updated or deleted, and it may be null.
                sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(moduleDefsToSet, paramsToRemoveFromModuleDefinition, containingCoreStructureChangedModulesInSessionModuleIdsList, modifiedParamsList, out eventsOccurredDuringSetModuleList, DSP_TYPE.ADSP);

                // Each action gets a heading followed by the names and ids of its modules, in the
                // order the dictionary yields its keys; any other action type adds nothing.
                if (eventsOccurredDuringSetModuleList != null)
                {
                    foreach (ACTION_TYPE act_type in eventsOccurredDuringSetModuleList.Keys)
                    {
                        if (act_type == ACTION_TYPE.ADD)
                        {
                            summary += "Following module definitions have been added: \n";
                            foreach (IModuleDefinition modDef in eventsOccurredDuringSetModuleList[act_type].Keys)
                            {
                                summary += modDef.ModuleName + " (" + modDef.ModuleId + "), \n";
                            }

                        }
                        else if (act_type == ACTION_TYPE.UPDATE)
                        {
                            summary += "Following module definitions have been updated: \n";
                            foreach (IModuleDefinition modDef in eventsOccurredDuringSetModuleList[act_type].Keys)
                            {
                                summary += modDef.ModuleName + " (" + modDef.ModuleId + "), \n";
                            }
                        }
                        else if (act_type == ACTION_TYPE.DELETE)
                        {
                            summary += "Following modules have been deleted: \n";
                            foreach (IModuleDefinition modDef in eventsOccurredDuringSetModuleList[act_type].Keys)
                            {
                                summary += modDef.ModuleName + " (" + modDef.ModuleId + "), \n";
                            }
                        }
                    }
                }
                
                // At this point summary holds only the event text, so that text reaches
                // ConversionSummary here, before the workspace error and closing line are added.
                ConversionSummary += summary;

                List<uint> removeFromSupportedModulesList=new List<uint>();
              
                // The ids come from NOT_FOUND after the earlier edits, so module 69349, when it
                // was found as DIFFERENT, is included, while 0x00010EE0 and 0x00010EEB are not.
                foreach (IModuleDefinition modDef in moduleDefDiffList[DIFF_TYPE.NOT_FOUND])
                {
                    removeFromSupportedModulesList.Add(modDef.ModuleId);
                }

                //Calling RemoveUnsupportedModules
                sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, removeFromSupportedModulesList);

                //Only Below call is needed from IConversionWizardDataProcessor ......
                if (obsoleteMIDs != null)
                {
                    // Only modules still in DIFFERENT whose id the diff reported in obsoleteMIDs
                    // are deprecated; modules moved to NOT_FOUND are not, and a module can be both
                    // block-listed and deprecated.
                    foreach (IModuleDefinition modDef in moduleDefDiffList[DIFF_TYPE.DIFFERENT])
                    {
                        if (obsoleteMIDs.Contains(modDef.ModuleId))
                        {
                            sessionManager.DeprecateModule(DSP_TYPE.ADSP, modDef.ModuleId);
                        }
                    }
                }

                //End of Module Discovery Feature Enablement

                //Call to Update Topology Version
                Dictionary<uint, uint> topologyList = new Dictionary<uint, uint>();
                // Each entry pairs an id with the version number passed to UpdateTopologyVersion;
                // all twelve keys differ, since Dictionary.Add throws on a duplicate key.
                topologyList.Add(0x00010F77, 8);
                topologyList.Add(0x00010F8A, 2);
                topologyList.Add(0x00010F8B, 2);
                topologyList.Add(0x00010F71, 2);
                topologyList.Add(0x00010F72, 2);
                topologyList.Add(0x00010F73, 5);
                topologyList.Add(0x00010F74, 3);
                topologyList.Add(0x00010F75, 3);
                topologyList.Add(0x00010F89, 2);
                topologyList.Add(0x00010F87, 2);
                topologyList.Add(0x00010F88, 2);
                topologyList.Add(0x00010F86, 2);
                sessionManager.UpdateTopologyVersion(topologyList);
                //End of Section

                //section 2
                sessionManager.UpdateWSPVersionID("6");
                
                // If the session returns no path, File.Exists(null) returns false and the import
                // reports that the workspace file cannot be opened.
                string filepath1 = null;
                sessionManager.GetWorkspaceFilePath(out filepath1);
                string errorMsg = "";
                                
                // The error text from a failed workspace import is added to the summary; the
                // failure does not stop the area definition from being added.
                if (!AddOpenDSPModulesFromQwsp(sessionManager, filepath1, ref errorMsg))
                {
                    // This text is added after the event text was appended to ConversionSummary,
                    // so it reaches the caller only through the returned summary.
                    summary += "ERROR: " + errorMsg + " \\par ";
                }
            
                XmlDocument doc = new XmlDocument();

                // One GLOBAL area holding one GLOBAL topology with three blocks, each given by
                // name and hex ID.
                string moduleDiscoveryAreaDataXml = "<AREA_LIST><AREA type=\"BOTH\" name=\"GLOBAL\"><TOPOLOGY name=\"GLOBAL\" ID=\"0x0000ACDB\" type=\"BOTH\" version=\"0\"><Block name=\"AUDIO_PAUSE_RESUME_VOLUME_CONTROL\" ID=\"0x0001127B\" /><Block name=\"LINEAR_VOLUME_CONTROL\" ID=\"0x000111F9\" /><Block name=\"MBHC\" ID=\"0x000112E5\" /></TOPOLOGY></AREA></AREA_LIST>";
                doc.LoadXml(moduleDiscoveryAreaDataXml);

                // The root AREA_LIST element is passed, not the document, so the session receives
                // the whole area list.
                sessionManager.AddAreaDefinition(doc.DocumentElement);             
                summary += "--> Added support for Module discovery for ADSP modules.";
                return summary;
            }
        }
        /// <summary>
        /// Parses every manifest resource whose name contains ".xml", except the one ending in
        /// Resources.avcrve_calib_new.xml (compared case-insensitively), and returns all the module
        /// definitions found. A failing resource is reported in ConversionSummary and skipped, so
        /// the others are still read.
        /// </summary>
        private void GetAllModuleDefinitionsFromAVSXmls(IQACTSessionManager sessionManager, out IList<IModuleDefinition> resourcesModuleDefinitions)
        {
            List<IModuleDefinition> resModDefs = new List<IModuleDefinition>();
            var embeddedResourceNames = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames();
            foreach (string resName in embeddedResourceNames)
            {
                // Contains is an ordinal, case-sensitive match anywhere in the resource name, so a
                // name with ".XML" is not picked up.
                if (resName.Contains(".xml"))
                {
                    if (!resName.EndsWith("Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
                        XmlReader xmlReader = XmlReader.Create(stream);
                        XDocument avsXmlDoc = null;
                        try
                        {
                            avsXmlDoc = XDocument.Load(xmlReader);
                            DSP_TYPE dspType = DSP_TYPE.ADSP; List<IModuleDefinition> parsedResDefs = null;
                            // The DSP type reported by the parser is not checked, so definitions
                            // from every parsed file are kept.
                            ParseResult parseRes = AvsFileParser.ParseFile(avsXmlDoc, out dspType, out parsedResDefs);
                            if (parseRes.Code != ParseResult.ERROR_CODE.SUCCESS)
                            {
                                ConversionSummary += "ERROR: Parsing AVS file: " + resName + " \\par ";
                            }
                            // Definitions are still kept when the parse code is not SUCCESS, as
                            // long as the parser returned a list.
                            if (parsedResDefs != null)
                            {
                                foreach (IModuleDefinition module in parsedResDefs)
                                {
                                    resModDefs.Add(module);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception while loading or parsing one resource ends only that
                            // resource's processing.
                            ConversionSummary += "Getting module definitions failed." + ex.Message;
                        }
                    }
                }
            }
            // The out value is always set, and it is an empty list when no resource yields
            // definitions.
            resourcesModuleDefinitions = resModDefs;
        }

        /// <summary>
        /// For each Block in the session, marks each matching session INTERFACE with a toolpolicy
        /// from the block's views, records the view entries in m_sessionMidPidMap, and rebuilds the
        /// block as a module definition. For example, an I_id in DATA_VIEW only becomes
        /// CALIBRATION, one in RT_VIEW only becomes RTC, or RTC_READONLY when it has a readonly
        /// attribute, and one in both becomes CALIBRATION_AND_RTC or CALIBRATION_AND_RTC_READONLY.
        /// </summary>
        private void SetSessionModuleDataToObjects(IQACTSessionManager sessionManager)
        {
            XmlNode blockList;
            sessionManager.GetAllBlockDefinitionsComplete(out blockList);

            XmlNode interfaceList;
            sessionManager.GetAllInterfaceDefinitions(out interfaceList);

            // Only direct Block children of the returned node are read.
            XmlNodeList moduleList = blockList.SelectNodes("Block");
            foreach (XmlNode module in moduleList)
            {
                List<XmlNode> interfaceListNode = new List<XmlNode>();
                // The block's session view entries are kept for ValidateWithSessionModule: every
                // DATA_VIEW entry as calibration, and the RT_VIEW entries not in it as RTC.
                Dictionary<PID_TYPE, List<XmlNode>> sessionPids = new Dictionary<PID_TYPE, List<XmlNode>>();
                // The map is keyed by the block's ID attribute; a block without one throws, and a
                // repeated ID replaces the earlier entry.
                m_sessionMidPidMap[ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value)] = sessionPids;
                XmlNode calibView = module.SelectSingleNode("DATA_VIEW");
                if (calibView != null)
                {
                    sessionPids[PID_TYPE.CALIBRATION] = new List<XmlNode>();
                    foreach (XmlNode param in calibView)
                    {
                        sessionPids[PID_TYPE.CALIBRATION].Add(param);
                        // The XPath takes the first INTERFACE whose I_id text equals the view
                        // entry's exactly, so the ID must be written the same way in both places.
                        XmlNode iface = interfaceList.SelectSingleNode("INTERFACE[@I_id='" + param.Attributes["I_id"].Value + "']");
                        if (iface != null)
                        {
                            ((XmlElement)iface).SetAttribute("toolpolicy", TOOL_POLICY.CALIBRATION.ToString());
                            // interfaceListNode collects the interfaces in view order; it decides
                            // which parameters ImportSessionBlockDefinitionsToObjects builds.
                            interfaceListNode.Add(iface);
                        }
                    }
                }

                XmlNode rtcView = module.SelectSingleNode("RT_VIEW");
                if (rtcView != null)
                {
                    sessionPids[PID_TYPE.RTC] = new List<XmlNode>();
                    foreach (XmlNode rtcPid in rtcView)
                    {
                        bool readonlyFlag = false;
                        // The readonly attribute's presence alone makes it read-only, whatever its
                        // value, even an empty string.
                        if (((XmlElement)rtcPid).HasAttribute("readonly"))
                        {
                            string readonlyVal = rtcPid.Attributes["readonly"].Value;
                            if (readonlyVal != null)
                            {
                                readonlyFlag = true;
                            }
                        }

                        // The search covers the interfaces collected so far, so an RT_VIEW entry
                        // that is also in DATA_VIEW finds its calibration interface here.
                        XmlNode interfaceNode = interfaceListNode.Find(x => x.Attributes["I_id"].Value == rtcPid.Attributes["I_id"].Value);
                        if (interfaceNode == null)
                        {
                            sessionPids[PID_TYPE.RTC].Add(rtcPid);
                            XmlNode iface = interfaceList.SelectSingleNode("INTERFACE[@I_id='" + rtcPid.Attributes["I_id"].Value + "']");
                            if (iface != null)
                            {
                                if (readonlyFlag)
                                {
                                    ((XmlElement)iface).SetAttribute("toolpolicy", TOOL_POLICY.RTC_READONLY.ToString());
                                }
                                else
                                {
                                    ((XmlElement)iface).SetAttribute("toolpolicy", TOOL_POLICY.RTC.ToString());
                                }
                                interfaceListNode.Add(iface);
                            }
                        }
                        else
                        {
                            // The node is taken out and put back at the same index, so the order
                            // of interfaces is kept while its toolpolicy is changed to the
                            // combined value.
                            int index = interfaceListNode.IndexOf(interfaceNode);
                            interfaceListNode.RemoveAt(index);
                            if (readonlyFlag)
                            {
                                ((XmlElement)interfaceNode).SetAttribute("toolpolicy", TOOL_POLICY.CALIBRATION_AND_RTC_READONLY.ToString());
                            }
                            else
                            {
                                ((XmlElement)interfaceNode).SetAttribute("toolpolicy", TOOL_POLICY.CALIBRATION_AND_RTC.ToString());
                            }
                            interfaceListNode.Insert(index, interfaceNode);
                        }
                    }
                }
                // Called once per block, after both views are processed, so each interface carries
                // its final toolpolicy.
                ImportSessionBlockDefinitionsToObjects(sessionManager, module, interfaceListNode);
            }
        }

        /// <summary>
        /// Rebuilds one session block as a DSPModuleDefinition and adds it to the session. The
        /// XmlNodes are re-parsed from OuterXml into XElements, and the block's STRUCT_LIST
        /// children are passed on for parameter building. A block with no collected interfaces is
        /// still added, with no parameter definitions.
        /// </summary>
        private void ImportSessionBlockDefinitionsToObjects(IQACTSessionManager sessionManager, XmlNode blockListNode, List<XmlNode> interfaceListNode)
        {
            List<XElement> interfaceElements = new List<XElement>();
            foreach (XmlNode inface in interfaceListNode)
            {
                interfaceElements.Add(XElement.Parse(inface.OuterXml));
            }

            XElement moduleNode = XElement.Parse(blockListNode.OuterXml);
            List<XElement> structList = new List<XElement>();
            XElement sNode = moduleNode.Element("STRUCT_LIST");
            if (sNode != null)
            {
                foreach (XElement childNode in sNode.Elements())
                {
                    structList.Add(childNode);
                }
            }

            Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
            if (interfaceElements.Count > 0)
            {
                GenerateSessionParamDefinitions(moduleNode, interfaceElements, structList, ref paramDefinitions);
            }

            DSPModuleDefinition dspModule = new DSPModuleDefinition(moduleNode, paramDefinitions, false);
            sessionManager.AddModule(DSP_TYPE.ADSP, dspModule);
        }
        /// <summary>
        /// Builds one parameter definition per distinct I_id in the interface list, using the
        /// block's own INTERFACE_LIST entry with the same I_id when one exists and the session
        /// interface otherwise. It always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GenerateSessionParamDefinitions(XElement moduleNode,List<XElement> interfaceElementList, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (interfaceElementList.Count > 0)
            {
                foreach (XElement viewInterface in interfaceElementList)
                {
                    string iid = viewInterface.Attribute("I_id").Value;
                    uint pid = ConverterUtils.ConvertIDStrToUInt32(iid);
                    // A repeated I_id is skipped, so the first interface for each parameter id
                    // wins.
                    if (!paramDefinitions.ContainsKey(pid))
                    {
                        // find the identical interface in the session that was used to create this module
                        // that is the one we want to use for extracting the parameter information.
                        IParamDefinition paramDefinition = null;
                        XElement interfaceNode = null;
                        XElement treeIfaceList = moduleNode.Element("INTERFACE_LIST");
                        if (treeIfaceList != null)
                        {
                            foreach (XElement iface in treeIfaceList.Elements())
                            {
                                // The I_id strings are compared exactly, so the same id written in
                                // a different form does not match and the session interface is
                                // used instead.
                                if (iface.Attribute("I_id").Value.Equals(iid))
                                {
                                    interfaceNode = iface;
                                    break;
                                }
                            }
                        }
                        if (interfaceNode == null)
                        {
                            // use the actively generated interface
                            interfaceNode = viewInterface;
                        }
                        if (interfaceNode != null)
                        {
                            DSPParamDefinition.GetInterfaceObject(interfaceNode, structList, out paramDefinition);
                            // The ContainsKey check above means Add cannot throw for a duplicate
                            // id here.
                            paramDefinitions.Add(pid, paramDefinition);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
        /// <summary>
        /// Loads the workspace file and imports its newly added ADSP modules into the session. It
        /// returns false, with the reason written to summary, when the file is missing, has no root
        /// element, or the import throws; a workspace with no OpenDSP or ADSP node returns true
        /// without importing anything.
        /// </summary>
        private bool AddOpenDSPModulesFromQwsp(IQACTSessionManager sessionManager, string workspaceFilepath, ref string summary)
        {
            if (File.Exists(workspaceFilepath))
            {
                XmlDocument wspDoc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                wspDoc.XmlResolver = null;
                try
                {
                    wspDoc.Load(workspaceFilepath);
                }
                catch (Exception)
                {
                    // When the file does not load as XML, its text is read with the system default
                    // encoding, passed through Utilities.Unzip, and the result is loaded as XML.
                    // An exception from this fallback is not caught in this method.
                    string str = File.ReadAllText(workspaceFilepath, Encoding.Default);
                    string xml = Utilities.Unzip(str);
                    wspDoc.LoadXml(xml);
                }

                try
                {
                    XmlNode doc = wspDoc.DocumentElement;

                    if (doc != null)
                    {
                        // A direct OpenDSP child is tried first; otherwise the first ADSP element
                        // anywhere in the document is used.
                        XmlNode openDspNode = doc.SelectSingleNode("OpenDSP");
                        if (openDspNode == null)
                        {
                            openDspNode = doc.SelectSingleNode("//ADSP");
                        }
                        if (openDspNode != null)
                        {
                            XmlNode interfaceList = openDspNode.SelectSingleNode("INTERFACE_LIST");
                            if (interfaceList == null)
                            {
                                // A missing INTERFACE_LIST becomes an empty, unattached element,
                                // so interface lookups fall back to each block's own list.
                                interfaceList = openDspNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                            }
                            XmlNode blockList = openDspNode.SelectSingleNode("BLOCK_LIST");
                            XmlNode abViewList = openDspNode.SelectSingleNode("AB_VIEW_LIST");
                            if (blockList == null)
                            {
                                // A missing BLOCK_LIST becomes an empty element, so nothing is
                                // imported and the method still returns true.
                                blockList = openDspNode.OwnerDocument.CreateElement("BLOCK_LIST");
                            }

                            ImportOpenDspBlockDefinitionsToObjects(sessionManager, blockList, interfaceList);
                        }
                    }
                    else
                    {
                        summary = "Unable to parse workspace file: " + workspaceFilepath;
                        return false;
                    }
                }
                catch (Exception)
                {
                    summary = "Unable to parse workspace file: " + workspaceFilepath;
                    return false;
                }
            }
            else
            {
                summary = "Cannot open workspace file: " + workspaceFilepath;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Imports each workspace block that has a NewAdded attribute, whatever its value. It
        /// builds parameter definitions from the block's DATA_VIEW, adds the module to the session,
        /// then validates it against the entries recorded from the session. A block without
        /// DATA_VIEW is added with no parameters.
        /// </summary>
        private void ImportOpenDspBlockDefinitionsToObjects(IQACTSessionManager sessionManager, XmlNode blockListNode, XmlNode interfaceListNode)
        {
            XElement interfaceList = XElement.Parse(interfaceListNode.OuterXml);

            foreach (XmlNode moduleNode in blockListNode.ChildNodes)
            {
                if (moduleNode.Attributes["NewAdded"] != null)
                {
                    Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();
                    XElement moduleNode1 = XElement.Parse(moduleNode.OuterXml);

                    List<XElement> structList = new List<XElement>();
                    XElement sNode = moduleNode1.Element("STRUCT_LIST");
                    if (sNode != null)
                    {
                        foreach (XElement childNode in sNode.Elements())
                        {
                            structList.Add(childNode);
                        }
                    }

                    XElement viewNode = moduleNode1.Element("DATA_VIEW");
                    if (viewNode != null)
                    {
                        // Definitions come first from the workspace XML; ids it cannot resolve are
                        // filled from the session in the loop below.
                        GenerateParamDefinitions(viewNode, moduleNode1, interfaceList, structList, ref paramDefinitions);

                        foreach (XElement viewIface in viewNode.Elements())
                        {
                            string iid = viewIface.Attribute("I_id").Value;
                            uint pid = ConverterUtils.ConvertIDStrToUInt32(iid);
                            // A parameter the session also lacks is left out without any message.
                            if (!paramDefinitions.ContainsKey(pid))
                            {
                                IParamDefinition paramDefinition = null;
                                sessionManager.GetParamDefinitionObject(DSP_TYPE.ADSP, pid, out paramDefinition);
                                if (paramDefinition != null)
                                {
                                    paramDefinitions.Add(pid, paramDefinition);
                                }
                            }
                        }
                    }

                    DSPModuleDefinition module = new DSPModuleDefinition(moduleNode1, paramDefinitions, false);
                    // add the module to the session
                    sessionManager.AddModule(DSP_TYPE.ADSP, module);

                    // Validation runs after the module is added and removes this module's entry
                    // from m_sessionMidPidMap, so SetSessionModuleDataToObjects must have run
                    // earlier in the same conversion.
                    ValidateWithSessionModule(module);

                }
            }
        }
        /// <summary>
        /// Works like GenerateSessionParamDefinitions, but when the block's own INTERFACE_LIST has
        /// no matching I_id it searches the workspace INTERFACE_LIST. If neither matches, the id is
        /// left out for the caller to resolve, and the method always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GenerateParamDefinitions(XElement viewNode, XElement moduleNode, XElement interfaceList, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (viewNode != null)
            {
                foreach (XElement viewIface in viewNode.Elements())
                {
                    string iid = viewIface.Attribute("I_id").Value;
                    uint pid = ConverterUtils.ConvertIDStrToUInt32(iid);
                    if (!paramDefinitions.ContainsKey(pid))
                    {
                        // find the identical interface in the session that was used to create this module
                        // that is the one we want to use for extracting the parameter information.
                        IParamDefinition paramDefinition = null;
                        XElement interfaceNode = null;
                        XElement treeIfaceList = moduleNode.Element("INTERFACE_LIST");
                        if (treeIfaceList != null)
                        {
                            foreach (XElement iface in treeIfaceList.Elements())
                            {
                                if (iface.Attribute("I_id").Value.Equals(iid))
                                {
                                    interfaceNode = iface;
                                    break;
                                }
                            }
                        }
                        if (interfaceNode == null)
                        {
                            foreach (XElement ll in interfaceList.Elements())
                            {
                                if (ll.Attribute("I_id").Value.Equals(iid))
                                {
                                    interfaceNode = ll;
                                    break;
                                }
                            }
                        }
                        if (interfaceNode != null)
                        {
                            DSPParamDefinition.GetInterfaceObject(interfaceNode, structList, out paramDefinition);
                            paramDefinitions.Add(pid, paramDefinition);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }
        enum PID_TYPE { CALIBRATION, RTC, RTC_ONLY };
        /// <summary>
        /// Maps a module id to its session DATA_VIEW and RT-only view entries. Validation removes
        /// the entries it matches and then the whole module entry, so a second validation of the
        /// same id reports the module as not found in the session.
        /// </summary>
        private Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>> m_sessionMidPidMap = new Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>>();
        /// <summary>
        /// Compares a workspace module's parameters with the session entries recorded for the same
        /// module id and appends any mismatches to ConversionSummary under the module's name.
        /// </summary>
        private void ValidateWithSessionModule(IModuleDefinition module)
        {
            string errMsg = "";

            // Modules with these ids return before any check, and their entries stay in
            // m_sessionMidPidMap.
            if (module.ModuleId == 0x00012C22 ||
                module.ModuleId == 0x00012C1C ||
                module.ModuleId == 0x00012E13 ||
                module.ModuleId == 0x00012A5C ||
                module.ModuleId == 0x000131A4 ||
                module.ModuleId == 0x000131ED ||
                module.ModuleId == 0x000112A0 ||
                module.ModuleId == 0x00010EEB ||
                module.ModuleId == 0x00010EE6 ||
                module.ModuleId == 0x00010EE2 ||
                module.ModuleId == 0x10005010 ||
                module.ModuleId == 0x000108C9 ||
                module.ModuleId == 0x00010F2F ||
                module.ModuleId == 0x00010F30 ||
                module.ModuleId == 0x00010F1E ||
                module.ModuleId == 0x00010F2E)
            {
                // Skip validation of these modules
                return;
            }

            if (m_sessionMidPidMap.ContainsKey(module.ModuleId))
            {
                Dictionary<PID_TYPE, List<XmlNode>> sessionPidLists = m_sessionMidPidMap[module.ModuleId];

                // Defaults to an empty list, so a block without DATA_VIEW reports every
                // calibration parameter as not found.
                List<XmlNode> sessionCalibPids = new List<XmlNode>();
                if (sessionPidLists.ContainsKey(PID_TYPE.CALIBRATION))
                {
                    sessionCalibPids = sessionPidLists[PID_TYPE.CALIBRATION];
                }

                // Stays null when the block had no RT_VIEW, so every RTC parameter is then
                // reported as not found.
                List<XmlNode> sessionRtcPids = null;
                if (sessionPidLists.ContainsKey(PID_TYPE.RTC) ||
                    sessionPidLists.ContainsKey(PID_TYPE.RTC))
                {
                    sessionRtcPids = sessionPidLists[PID_TYPE.RTC];
                }

                if (module.ParamDefinitions != null)
                {
                    foreach (IParamDefinition pid in module.ParamDefinitions)
                    {
                        if ((pid.ToolPolicy == TOOL_POLICY.CALIBRATION) ||
                            (pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC) ||
                            (pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY))
                        {
                            // Session entries are matched by numeric parameter id, so "0x10" and
                            // "16" would both match id 16.
                            XmlNode sessionPid = sessionCalibPids.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                            if (sessionPid != null)
                            {
                                if (sessionPid.Attributes["version"] != null)
                                {
                                    // The version attribute is parsed the same way as ids. For
                                    // example, a session version "0x2" becomes 2, which matches a
                                    // definition version of 2 and is removed without an error.
                                    uint ver_num = ConverterUtils.ConvertIDStrToUInt32(sessionPid.Attributes["version"].Value);
                                    if (pid.Version != null)
                                    {
                                        if (ver_num == pid.Version.Value)
                                        {
                                            // This indexer is reached only when a session entry
                                            // was found, which means the CALIBRATION key exists.
                                            // In every matched case the entry is removed, so it is
                                            // not reported again as missing from the AVS XML.
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(sessionPid);
                                        }
                                        else
                                        {
                                            errMsg += "\t " + pid.ParamName + " mismatch. Expecting version: " + ver_num + " in session, xml has version: " + pid.Version.Value + "! \\par ";
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(sessionPid);
                                        }
                                    }
                                    else
                                    {
                                        errMsg += "\t " + pid.ParamName + " mismatch. Expecting version: " + ver_num + " in session, xml has no version! \\par ";
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(sessionPid);
                                    }
                                }
                                else
                                {
                                    if (pid.Version == null)
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(sessionPid);
                                    }
                                    else
                                    {
                                        errMsg += "\t " + pid.ParamName + " mismatch. Expecting version as null in session, xml has version: " + pid.Version.Value + " ! \\par ";
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(sessionPid);
                                    }
                                }
                            }
                            else
                            {
                                // An unmatched parameter leaves the session lists unchanged.
                                errMsg += "\t " + pid.ParamName + " not found in session! \\par ";
                            }
                        }
                        else if ((pid.ToolPolicy == TOOL_POLICY.RTC) ||
                            (pid.ToolPolicy == TOOL_POLICY.RTC_READONLY))
                        {
                            if (sessionRtcPids == null)
                            {
                                errMsg += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                            }
                            else
                            {
                                XmlNode sessionPid = sessionRtcPids.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                                if (sessionPid != null)
                                {
                                    // An RTC match needs either no version on either side (no
                                    // versionOffset in the session), or a definition version with
                                    // a session versionOffset or version attribute. For example,
                                    // version 1 against a session entry with a version attribute
                                    // matches, while no version against an entry with a
                                    // versionOffset is a mismatch.
                                    if ((pid.Version == null && sessionPid.Attributes["versionOffset"] == null) ||
                                            ((pid.Version != null) && ((sessionPid.Attributes["versionOffset"] != null) || (sessionPid.Attributes["version"] != null))))
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(sessionPid);
                                    }
                                    else
                                    {
                                        errMsg += "\t " + pid.ParamName + " mismatch in RTC. \\par ";
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(sessionPid);
                                    }
                                    // Checked separately from the version result, so one parameter
                                    // can produce both messages.
                                    if (sessionPid.Attributes["readonly"] != null && !pid.IsReadOnly)
                                    {
                                        errMsg += "\t " + pid.ParamName + " is not readonly in AVS Xml. \\par ";
                                    }
                                }
                                else
                                {
                                    errMsg += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                                }
                            }
                        }
                    }
                }

                // Whatever is left in either list is a session entry no definition parameter
                // matched, and each one is reported by its I_id.
                if (m_sessionMidPidMap[module.ModuleId].Keys.Count > 0)
                {
                    foreach (PID_TYPE ptype in m_sessionMidPidMap[module.ModuleId].Keys)
                    {
                        foreach (XmlNode pidNode in m_sessionMidPidMap[module.ModuleId][ptype])
                        {
                            errMsg += "\t " + pidNode.Attributes["I_id"].Value + " not found in AVS xml!! \\par ";
                        }
                    }

                }

                // The module entry is dropped after validation, so later calls for other modules
                // see only their own entries.
                m_sessionMidPidMap.Remove(module.ModuleId);
            }
            else
            {
                // A module id with no recorded session block is reported here; since errMsg stays
                // empty, the block below adds nothing more.
                ConversionSummary += "ERROR: " + module.ModuleName + " not found in session!! \\par ";
                // An RTF colour table (black, green, red) is inserted at the start of the summary
                // for each error report.
                ConversionSummary = ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }
            // Messages for this module are written together after its name, so they stay grouped
            // in the summary.
            if (errMsg != "")
            {
                ConversionSummary += "ERROR: " + module.ModuleName + " \\par ";
                ConversionSummary += errMsg;
                ConversionSummary = ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }
        }
    }
}
