/*
 * Converts a loaded calibration session from the MDM9x07.LE source version to the MDM9607.LE.2.2
 * target. It brings the session's ADSP module definitions in line with module definitions parsed
 * from XML resources embedded in the running assembly, then writes the target version info to
 * every loaded ACDB file manager. ConvertVers is the entry point and calls
 * AddModuleDiscoverySupport, which does the work in a fixed order. First it rebuilds module
 * objects from the session's block and interface XML and records each block's view entries in
 * m_sessionMidPidMap. Then it diffs the session against the embedded definitions and applies the
 * updates, deletions and version changes. Last it imports newly added OpenDSP modules from the
 * workspace file and checks each one against those recorded entries. Problems are reported by
 * appending RTF text to ConversionSummary rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using ACDBFileConversionUtility3.ACDB_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// A single-step SWP converter: the constructor fixes the source and target versions, and
    /// ConvertVers applies the whole conversion to a session in one call.
    /// </summary>
    class Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_2 : SWPConverter
    {
        /// <summary>
        /// Keys of the inner map in m_sessionMidPidMap; they say which session view a recorded
        /// param entry came from.
        /// </summary>
        private enum PID_TYPE
        {
            CALIBRATION,
            RTC,
            RTC_ONLY
        }

        /// <summary>
        /// Created in the constructor with its SWP names copied from this converter's own
        /// FromVersion and ToVersion.
        /// </summary>
        private Convert_11_0_0_to_11_0_1 moduleDiscoveryConversion;

        /// <summary>
        /// Maps a module ID to its session DATA_VIEW entries (CALIBRATION) and its RT_VIEW-only
        /// entries (RTC). SetSessionModuleDataToObjects fills it, so that must run before any
        /// workspace module is validated. ValidateWithSessionModule removes each entry it matches,
        /// then drops the whole module key, so a module validated twice is reported as missing the
        /// second time.
        /// </summary>
        private Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>> m_sessionMidPidMap = new Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>>();

        /// <summary>
        /// The version fields are set before GenerateSummary runs. The nested converter is given
        /// only the two SWP names, not the version numbers.
        /// </summary>
        public Convert_MDM9x07_LE_5_0_1_to_MDM9607_LE_2_2()
        {
            FromVersion.SWPName = "MDM9x07.LE.1.0";
            FromVersion.Major = 5;
            FromVersion.Minor = 1;
            FromVersion.Revision = 0;

            ToVersion.SWPName = "MDM9607.LE.2.2";
            ToVersion.Major = 11;
            ToVersion.Minor = 0;
            ToVersion.Revision = 1;
            ToVersion.CplInfo = 0;

            moduleDiscoveryConversion = new Convert_11_0_0_to_11_0_1();
            moduleDiscoveryConversion.FromVersion.SWPName = FromVersion.SWPName;
            moduleDiscoveryConversion.ToVersion.SWPName = ToVersion.SWPName;

            GenerateSummary();
        }

        /// <summary>
        /// Returns false only when no ACDB file is loaded, and in that case nothing in the session
        /// is changed. Otherwise it returns true even when errors were written to
        /// ConversionSummary, so callers must read the summary to find out about partial failures.
        /// </summary>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bRetVal = true;

            string summary = "";

            List<IACDBFileManager> acdbFileMgrList = null;

            // The out list is used without a null check, so the session manager is relied on to
            // return a list, even an empty one.
            sessionManager.GetACDBFileManagers(out acdbFileMgrList);

            AcdbVersionInfo acdbVersionInfo = null;

            IACDBVersionInfo inputAcdbVersionInfo = null;

            // If there is no input acdb file then nothing has been loaded into the session.  Just return 
            if (acdbFileMgrList.Count > 0)
            {
                // Only the first file's version info is read, and only its codec name is carried
                // into the new version info given to every file.
                inputAcdbVersionInfo = acdbFileMgrList[0].FileInfo.VersionInfo;
            }
            else
            {
                // The two-character sequence written here is an RTF paragraph break; the whole
                // summary is built as RTF text.
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            // Add module discovery support for Adsp modules in MD.LE2.3
            summary = AddModuleDiscoverySupport(sessionManager);

            ConversionSummary += summary;

            // The SWP name, numbers and CplInfo come from ToVersion set in the constructor; the
            // codec name is kept from the input file.
            acdbVersionInfo = new AcdbVersionInfo(ToVersion.SWPName,
                    ToVersion.Major,
                    ToVersion.Minor,
                    ToVersion.Revision,
                    inputAcdbVersionInfo.CodecName,
                    ToVersion.CplInfo);

            // Every file manager gets the same AcdbVersionInfo instance.
            foreach (IACDBFileManager fileMgr in acdbFileMgrList)
            {
                fileMgr.SetSoftwareVersionInfo(acdbVersionInfo);
            }
            return bRetVal;
        }

        /// <summary>
        /// Steps run in a fixed order. Session objects are rebuilt first so the diff sees them.
        /// Diff results are applied next, then topology and workspace versions are updated. After
        /// that, workspace OpenDSP modules are imported and validated, and the built-in GLOBAL area
        /// is added last. The returned text holds the module lists plus any workspace import error
        /// and a closing note.
        /// </summary>
        public String AddModuleDiscoverySupport(IQACTSessionManager sessionManager)
        {
            string summary = "";

            //Get session data into objects to be able to validate
            SetSessionModuleDataToObjects(sessionManager);

            // Get current module definitions in the session
            IList<IModuleDefinition> curSessionModDefList;
            // Read after SetSessionModuleDataToObjects, so this list holds the module objects that
            // call just added from the session XML.
            sessionManager.GetDefinitionsFromSession(DSP_TYPE.ADSP, out curSessionModDefList);

            //Get AVS xml Definitions
            IList<IModuleDefinition> avsXmlModuleDefinitions;
            // Always returns a list, which is empty if no embedded XML parsed; parse problems are
            // only logged.
            GetAllModuleDefinitionsFromAVSXmls(sessionManager, out avsXmlModuleDefinitions);

            //do diff on module def's
            Dictionary<DIFF_TYPE, IList<IModuleDefinition>> outList;
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> outModpIdList;
            Dictionary<IModuleDefinition, IModuleDefinition> outMergedlist;
            IList<uint> outNewTIDChange = null;
            IList<uint> outDeprecateModuleList = null;

            DiffMergeEngine differ = new DiffMergeEngine();

            // The code below reads outList[DIFFERENT] and outList[NOT_FOUND] directly, so
            // DiffModuleDefinitions must always fill both keys, even with empty lists.
            differ.DiffModuleDefinitions(DSP_TYPE.ADSP, curSessionModDefList, avsXmlModuleDefinitions,
                    out outList, out outModpIdList, out outMergedlist, out outNewTIDChange, out outDeprecateModuleList);


            // Collects IDs of DIFFERENT modules in which at least one param present on both sides
            // has element types that compare as not SAME. A param found on only one side is not
            // considered here. The Contains check keeps each ID once even when several params
            // differ.
            List<uint> moduleListToUpdate = new List<uint>();
            foreach (IModuleDefinition modDef in outList[DIFF_TYPE.DIFFERENT])
            {
                IModuleDefinition curSessionModDef = curSessionModDefList.FirstOrDefault(x => x.ModuleId == modDef.ModuleId);

                if (curSessionModDef != null)
                {
                    foreach (IParamDefinition paramDef in modDef.ParamDefinitions)
                    {
                        IParamDefinition curSessionParamDef = curSessionModDef.ParamDefinitions.FirstOrDefault(x => x.ParamId == paramDef.ParamId);
                        if (curSessionParamDef != null)
                        {
                            DIFF_CODE code = curSessionParamDef.CompareElementTypes(paramDef);

                            if (code != DIFF_CODE.SAME &&
                                !moduleListToUpdate.Contains(modDef.ModuleId))
                            {
                                moduleListToUpdate.Add(modDef.ModuleId);
                            }

                        }
                    }
                }
            }

            List<IModuleDefinition> moduleDefsList = new List<IModuleDefinition>();
            // Splits DIFFERENT modules into two paths. Modules with a type change go to the block
            // list as UPDATE. The rest go through SetModuleList below. For example, a DIFFERENT
            // module whose shared params all compare SAME ends up in moduleDefsList.
            foreach (IModuleDefinition modDef in outList[DIFF_TYPE.DIFFERENT])
            {
                if (moduleListToUpdate.Contains(modDef.ModuleId))
                {
                    sessionManager.AppendModuleToBlockList(DSP_TYPE.ADSP, ACTION_TYPE.UPDATE, modDef);
                }
                else
                    moduleDefsList.Add(modDef);
            }
            // Removing these two IDs from NOT_FOUND keeps them out of the DELETE list and out of
            // RemoveUnsupportedModules, because both of those read this same list.
            uint SMECNS_MID = 0x10EE0; 
            IModuleDefinition myModDef = outList[DIFF_TYPE.NOT_FOUND].FirstOrDefault(X => X.ModuleId == SMECNS_MID);
            if (myModDef != null)
            {
                outList[DIFF_TYPE.NOT_FOUND].Remove(myModDef);
            }

            uint FNS_MID = 0x10EEB; 
            myModDef = outList[DIFF_TYPE.NOT_FOUND].FirstOrDefault(X => X.ModuleId == FNS_MID);
            if (myModDef != null)
            {
                outList[DIFF_TYPE.NOT_FOUND].Remove(myModDef);
            }

            // Handed to SetModuleList, which applies these updates and deletions.
            Dictionary<ACTION_TYPE, IList<IModuleDefinition>> actionListMap =
                new Dictionary<ACTION_TYPE, IList<IModuleDefinition>>();

            actionListMap.Add(ACTION_TYPE.UPDATE, new List<IModuleDefinition>(moduleDefsList));
            // This entry is the outList[NOT_FOUND] list object itself, not a copy, so it already
            // lacks the two IDs removed above. ADD is always empty here.
            actionListMap.Add(ACTION_TYPE.DELETE, outList[DIFF_TYPE.NOT_FOUND]);
            actionListMap.Add(ACTION_TYPE.ADD, new List<IModuleDefinition>());

            // These three collections are passed empty; SetModuleList gets nothing to report back
            // in them from this caller.
            List<uint> vendorIdsList = new List<uint>();
            Dictionary<uint, uint> deletedModIDtoTIDMap = new Dictionary<uint, uint>();

            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> ErrPIDs =
                new Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>>();

            // Update the metainfo
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> metaList;

            // metaList reports what was actually applied for each action, and the summary below is
            // built from it rather than from actionListMap.
            sessionManager.ModuleDiscoveryDataProcessorHandle.SetModuleList(
                actionListMap, deletedModIDtoTIDMap, vendorIdsList,
                ErrPIDs, out metaList, DSP_TYPE.ADSP);
            if (metaList != null)
            {
                foreach (ACTION_TYPE action in metaList.Keys)
                {
                    if (action == ACTION_TYPE.ADD)
                    {
                        summary += "Following module definitions have been added: \n";
                        foreach (IModuleDefinition modDef in metaList[action].Keys)
                        {
                            // Module IDs are printed with default uint formatting, so they appear
                            // in decimal; an ID of 0x10, for example, is written as 16.
                            summary += modDef.ModuleName + " (" + modDef.ModuleId + "), " + "\n";
                        }
                    }
                    else if (action == ACTION_TYPE.UPDATE)
                    {
                        summary += "Following module definitions have been updated: \n";
                        foreach (IModuleDefinition modDef in metaList[action].Keys)
                        {
                            summary += modDef.ModuleName + " (" + modDef.ModuleId + "), " + "\n";
                        }
                    }
                    else if (action == ACTION_TYPE.DELETE)
                    {
                        summary += "Following modules have been deleted: \n";
                        foreach (IModuleDefinition modDef in metaList[action].Keys)
                        {
                            summary += modDef.ModuleName + " (" + modDef.ModuleId + ")" + ", \n";
                        }
                    }
                }
            }

            ConversionSummary += summary;

            List<uint> myUpdatedModules = new List<uint>();
            // Despite the variable name, these are the NOT_FOUND modules, which are absent from
            // the embedded XML, minus the two excluded IDs.
            IEnumerable<IModuleDefinition> ModifiedModuleDefs = outList[DIFF_TYPE.NOT_FOUND];
            foreach (IModuleDefinition modDesc in ModifiedModuleDefs)
            {
                myUpdatedModules.Add(modDesc.ModuleId);
            }

            sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, myUpdatedModules);

            // Only DIFFERENT modules whose IDs the diff reported in outNewTIDChange are
            // deprecated; an ID listed there but not in DIFFERENT is ignored.
            if (outNewTIDChange != null)
            {
                // Deprecate modules to indicate that the next
                // conversion to the next MD version will remove
                // the module ID to TID association
                foreach (IModuleDefinition modDef in outList[DIFF_TYPE.DIFFERENT])
                {
                    if (outNewTIDChange.Contains(modDef.ModuleId))
                    {
                        sessionManager.DeprecateModule(DSP_TYPE.ADSP, modDef.ModuleId);
                    }
                }
            }

            // Fixed pairs handed unchanged to UpdateTopologyVersion. Dictionary.Add throws on a
            // repeated key, so each key may appear only once in this table.
            Dictionary<uint, uint> TIDMap = new Dictionary<uint, uint>();
            TIDMap.Add(0x10F77, 0x7);
            TIDMap.Add(0x10F8A, 0x2);
            TIDMap.Add(0x10F8B, 0x2);
            TIDMap.Add(0x10F71, 0x2);
            TIDMap.Add(0x10F72, 0x2);
            TIDMap.Add(0x10F73, 0x5);
            TIDMap.Add(0x10F74, 0x3);
            TIDMap.Add(0x10F75, 0x3);
            TIDMap.Add(0x10F89, 0x2);
            TIDMap.Add(0x10F87, 0x2);
            TIDMap.Add(0x10F88, 0x2);
            TIDMap.Add(0x10F86, 0x2);

            // Applied after the module deletions and updates above.
            sessionManager.UpdateTopologyVersion(TIDMap);

            // The workspace version ID is passed as a string, not a number.
            sessionManager.UpdateWSPVersionID("6");

            // compare and merge PIDs in place from qmsg/qsdk and open dsp modules with AVS xml
            {
                // Get the Wrokspace file path
                string wspFilePath = null;
                // If the workspace file cannot be read or parsed, only an ERROR line is added to
                // the returned summary; the built-in area below is still added and the method
                // still returns normally.
                sessionManager.GetWorkspaceFilePath(out wspFilePath);
                string tempSummary = "";
                if (!AddOpenDSPModulesFromQwsp(sessionManager, wspFilePath, ref tempSummary))
                {
                    summary += "ERROR: " + tempSummary + " \\par ";
                }

                XmlDocument doc = new XmlDocument();
                // A GLOBAL area holding one GLOBAL topology that lists three blocks. Loading it
                // into an XmlDocument lets AddAreaDefinition receive the AREA_LIST root element.
                string builtInNodeXmlString = "<AREA_LIST><AREA type=\"BOTH\" name=\"GLOBAL\">" +
                    "<TOPOLOGY name=\"GLOBAL\" ID=\"0x0000ACDB\" type=\"BOTH\" version=\"0\"><Block name=\"AUDIO_PAUSE_RESUME_VOLUME_CONTROL\" ID=\"0x0001127B\" /><Block name=\"LINEAR_VOLUME_CONTROL\" ID=\"0x000111F9\" /><Block name=\"MBHC\" ID=\"0x000112E5\" /></TOPOLOGY>" +
                    "</AREA></AREA_LIST>";

                doc.LoadXml(builtInNodeXmlString);
                sessionManager.AddAreaDefinition(doc.DocumentElement);

                summary += "--> Added support for Module discovery for ADSP modules.";

                return summary;
            }
        }

        /// <summary>
        /// Scans every manifest resource whose name contains ".xml" anywhere, not only at the end.
        /// Definitions from all matching resources are concatenated in resource order. The DSP type
        /// reported by the parser is not used, and the caller treats every definition as ADSP.
        /// </summary>
        private void GetAllModuleDefinitionsFromAVSXmls(IQACTSessionManager sessionManager,
           out IList<IModuleDefinition> resourcesModuleDefinitions)
        {
            List<IModuleDefinition> allModuleDefs = new List<IModuleDefinition>();

            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (String resource in assembly.GetManifestResourceNames())
            {
                if (resource.Contains(".xml"))
                {
                    Stream stream = assembly.GetManifestResourceStream(resource);
                    XmlReader xmlReader = XmlReader.Create(stream);
                    XDocument topologyDoc = null;
                    try
                    {
                        topologyDoc = XDocument.Load(xmlReader);

                        DSP_TYPE dspType = DSP_TYPE.ADSP;
                        List<IModuleDefinition> curModuleDefs = null;

                        ParseResult result =
                            AvsFileParser.ParseFile(topologyDoc, out dspType, out curModuleDefs);

                        if (result.Code != ParseResult.ERROR_CODE.SUCCESS)
                        {
                            this.ConversionSummary += "ERROR: Parsing AVS file: " + resource + " \\par ";
                        }

                        if (curModuleDefs != null)
                        {
                            foreach (IModuleDefinition modDef in curModuleDefs)
                            {
                                allModuleDefs.Add(modDef);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.ConversionSummary += "Getting module definitions failed." + ex.Message;
                    }
                }
            }
            resourcesModuleDefinitions = allModuleDefs;
        }

        /// <summary>
        /// Rebuilds each session Block as a module object from the session's global INTERFACE
        /// definitions. Each interface gets a toolpolicy attribute from the views that list it:
        /// DATA_VIEW only gives CALIBRATION, RT_VIEW only gives RTC or RTC_READONLY, and both give
        /// CALIBRATION_AND_RTC or its readonly form. The attribute is written onto the XmlElement
        /// returned by GetAllInterfaceDefinitions.
        /// </summary>
        private void SetSessionModuleDataToObjects(IQACTSessionManager sessionManager)
        {
            XmlNode fullBlockListNode = null;
            sessionManager.GetAllBlockDefinitionsComplete(out fullBlockListNode);

            XmlNode fullParamListNode = null;
            sessionManager.GetAllInterfaceDefinitions(out fullParamListNode);

            foreach (XmlNode blockNode in fullBlockListNode.SelectNodes("Block"))
            {
                // Get all param definitions in module definition
                List<XmlNode> interfaceListNode = new List<XmlNode>();

                // The block's session view entries are kept for ValidateWithSessionModule: every
                // DATA_VIEW entry as calibration, and the RT_VIEW entries not in it as RTC.
                Dictionary<PID_TYPE, List<XmlNode>> sessionPids = new Dictionary<PID_TYPE, List<XmlNode>>();
                // The inner map is registered before it is filled, and indexer assignment means a
                // repeated block ID replaces the earlier entry. A block with neither view keeps an
                // empty inner map.
                m_sessionMidPidMap[ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value)] = sessionPids;

                XmlNode rtcViewNode = blockNode.SelectSingleNode("DATA_VIEW");
                if (rtcViewNode != null)
                {
                    sessionPids[PID_TYPE.CALIBRATION] = new List<XmlNode>();
                    // Every child of the view is expected to carry an I_id attribute; a child
                    // without one throws here.
                    foreach (XmlNode rtcPid in rtcViewNode)
                    {
                        sessionPids[PID_TYPE.CALIBRATION].Add(rtcPid);
                        XmlNode interfaceNode =
                            fullParamListNode.SelectSingleNode(
                            "INTERFACE[@I_id='" + rtcPid.Attributes["I_id"].Value + "']");
                        if (interfaceNode != null)
                        {
                            // Default param definition to calibration only
                            ((XmlElement)interfaceNode).SetAttribute("toolpolicy",
                                TOOL_POLICY.CALIBRATION.ToString());

                            interfaceListNode.Add(interfaceNode);
                        }
                    }
                }

                // Update RTC only and CAL+RTC interfaces
                XmlNode rtcPidNode = blockNode.SelectSingleNode("RT_VIEW");
                if (rtcPidNode != null)
                {
                    sessionPids[PID_TYPE.RTC] = new List<XmlNode>();
                    foreach (XmlNode rtcPid in rtcPidNode)
                    {
                        bool isReadOnly = false;
                        // Only the presence of the readonly attribute counts; its value is not
                        // inspected.
                        if (((XmlElement)rtcPid).HasAttribute("readonly"))
                        {
                            string value = rtcPid.Attributes["readonly"].Value;
                            if (value != null)
                            {
                                isReadOnly = true;
                            }
                        }
                        // Search to see if the RTC pid is already in
                        // the list of interfaces
                        XmlNode foundNode = interfaceListNode.Find(x =>
                            x.Attributes["I_id"].Value == rtcPid.Attributes["I_id"].Value);
                        if (foundNode == null)
                        {
                            // Only RT_VIEW entries not already matched from DATA_VIEW are recorded
                            // as RTC; shared params stay under CALIBRATION alone.
                            sessionPids[PID_TYPE.RTC].Add(rtcPid);
                            // Add RTC PID
                            XmlNode interfaceNode = fullParamListNode.SelectSingleNode(
                                        "INTERFACE[@I_id='" + rtcPid.Attributes["I_id"].Value + "']");
                            if (interfaceNode != null)
                            {
                                if (isReadOnly)
                                {
                                    ((XmlElement)interfaceNode).SetAttribute("toolpolicy",
                                        TOOL_POLICY.RTC_READONLY.ToString());
                                }
                                else
                                {
                                    ((XmlElement)interfaceNode).SetAttribute("toolpolicy",
                                        TOOL_POLICY.RTC.ToString());
                                }

                                interfaceListNode.Add(interfaceNode);
                            }
                        }
                        else
                        {
                            // Update CAL, RTC PID
                            int index = interfaceListNode.IndexOf(foundNode);
                            interfaceListNode.RemoveAt(index);

                            if (isReadOnly)
                            {
                                ((XmlElement)foundNode).SetAttribute("toolpolicy",
                                    TOOL_POLICY.CALIBRATION_AND_RTC_READONLY.ToString());
                            }
                            else
                            {
                                ((XmlElement)foundNode).SetAttribute("toolpolicy",
                                    TOOL_POLICY.CALIBRATION_AND_RTC.ToString());
                            }

                            interfaceListNode.Insert(index, foundNode);
                        }
                    }
                }

                // Called once per block, so each session block becomes one module added to the
                // session.
                ImportSessionBlockDefinitionsToObjects(sessionManager, blockNode, interfaceListNode);
            }
        }

        /// <summary>
        /// XElement.Parse on OuterXml makes separate copies, so nothing done to the XElements
        /// reaches the session XmlNodes. The block's STRUCT_LIST children are passed along for
        /// param parsing. A block without interfaces still becomes a module, with an empty param
        /// map.
        /// </summary>
        private void ImportSessionBlockDefinitionsToObjects(IQACTSessionManager sessionManager,
           XmlNode blockListNode, List<XmlNode> interfaceListNode)
        {
            List<XElement> interfaceList = new List<XElement>();
            {
                foreach (XmlNode interfaceNode in interfaceListNode)
                {
                    interfaceList.Add(XElement.Parse(interfaceNode.OuterXml));
                }
            }
            XElement moduleNode = XElement.Parse(blockListNode.OuterXml);
            {
                List<XElement> structList = new List<XElement>();
                {
                    XElement structListElem = moduleNode.Element("STRUCT_LIST");
                    if (structListElem != null)
                    {
                        foreach (XElement structElem in structListElem.Elements())
                        {
                            structList.Add(structElem);
                        }
                    }

                    Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();

                    if (interfaceList.Count > 0)
                    {
                        GenerateSessionParamDefinitions(moduleNode, interfaceList, structList, ref paramDefinitions);
                    }

                    DSPModuleDefinition moduleDef = new DSPModuleDefinition(moduleNode, paramDefinitions, false);
                    sessionManager.AddModule(DSP_TYPE.ADSP, moduleDef);
                }
            }
        }

        /// <summary>
        /// Builds at most one definition per interface ID, and the first occurrence wins. A
        /// matching entry in the module's own INTERFACE_LIST, compared by exact I_id text, takes
        /// priority over the global interface node. Because the global node is the fallback, every
        /// interface yields a definition. The method always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GenerateSessionParamDefinitions(XElement moduleNode,
            List<XElement> interfaceElementList, List<XElement> structList,
            ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (interfaceElementList.Count > 0)
            {
                foreach (XElement interfaceNode in interfaceElementList)
                {
                    string interfaceIdStr = interfaceNode.Attribute("I_id").Value;
                    uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceIdStr);

                    if (!paramDefinitions.ContainsKey(interfaceId))
                    {
                        IParamDefinition paramDef = null;

                        // Find updated interface definition if exists
                        XElement updatedInterfaceNode = null;

                        // First, look in the interface list of the module
                        XElement interfaceList = moduleNode.Element("INTERFACE_LIST");
                        if (interfaceList != null)
                        {
                            foreach (XElement interfaceNodeElem in interfaceList.Elements())
                            {
                                if (interfaceNodeElem.Attribute("I_id").Value.Equals(interfaceIdStr))
                                {
                                    updatedInterfaceNode = interfaceNodeElem;
                                    break;
                                }
                            }
                        }

                        // Second, look in the global interface definitions
                        if (updatedInterfaceNode == null)
                        {
                            updatedInterfaceNode = interfaceNode;
                        }

                        if (updatedInterfaceNode != null)
                        {
                            DSPParamDefinition.GetInterfaceObject(updatedInterfaceNode, structList, out paramDef);

                            paramDefinitions.Add(interfaceId, paramDef);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Returns true after a successful import or when the workspace has no OpenDSP or ADSP
        /// node. It returns false with a message when the file is missing, the root is null, or the
        /// import throws. If the zip fallback also fails to load, that exception is not caught here
        /// and reaches the caller.
        /// </summary>
        private bool AddOpenDSPModulesFromQwsp(IQACTSessionManager sessionManager,
            string workspaceFilepath, ref string summary)
        {
            if (File.Exists(workspaceFilepath))
            {
                XmlDocument workDoc = new XmlDocument();
                // With no resolver, the load does not fetch external DTDs or entities.
                workDoc.XmlResolver = null;
                try
                {
                    workDoc.Load(workspaceFilepath);
                }
                catch (Exception)
                {
                    // This could inside a zip format. Lets unzip and then parse.
                    //load file into fileStream
                    string input = File.ReadAllText(workspaceFilepath, System.Text.Encoding.Default);
                    string output = Utilities.Unzip(input);

                    workDoc.LoadXml(output);
                }

                try
                {
                    XmlNode rootNode = workDoc.DocumentElement;
                    if (rootNode != null)
                    {
                        // A direct OpenDSP child is preferred. Otherwise the first ADSP element
                        // anywhere in the document is used.
                        XmlNode adspNode = rootNode.SelectSingleNode("OpenDSP");
                        if (adspNode == null)
                        {
                            // Try and get ADSP node, will happen with qmsg and qsdk conversion.
                            adspNode = rootNode.SelectSingleNode("//ADSP");
                        }

                        if (adspNode != null)
                        {
                            XmlNode interfaceListNode = adspNode.SelectSingleNode("INTERFACE_LIST");
                            if (interfaceListNode == null)
                            {
                                // A missing list is replaced by a new empty element that is never
                                // attached to the document. A missing BLOCK_LIST therefore means
                                // no modules are imported, and a missing INTERFACE_LIST leaves
                                // only module-local definitions.
                                interfaceListNode = adspNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                            }

                            XmlNode blockListNode = adspNode.SelectSingleNode("BLOCK_LIST");
                            XmlNode abViewListNode = adspNode.SelectSingleNode("AB_VIEW_LIST");

                            if (blockListNode == null)
                            {
                                blockListNode = adspNode.OwnerDocument.CreateElement("BLOCK_LIST");
                            }

                            ImportOpenDspBlockDefinitionsToObjects(sessionManager,
                                blockListNode, interfaceListNode);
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
        /// Only blocks carrying a NewAdded attribute, whatever its value, are imported. Each one is
        /// added to the session first and then validated, so validation always works on the
        /// definition just added.
        /// </summary>
        private void ImportOpenDspBlockDefinitionsToObjects(IQACTSessionManager sessionManager,
            XmlNode blockListNode, XmlNode interfaceListNode)
        {
            XElement newInterfaceListNode = XElement.Parse(interfaceListNode.OuterXml);
            foreach (XmlNode moduleNode in blockListNode.ChildNodes)
            {
                if (moduleNode.Attributes["NewAdded"] != null) // only import newly added modules
                {
                    Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();

                    // The workspace module is reparsed as an XElement copy; only its DATA_VIEW
                    // entries produce param definitions, so RT_VIEW-only params are not built
                    // here.
                    XElement newModuleNode = XElement.Parse(moduleNode.OuterXml);
                    List<XElement> structList = new List<XElement>();
                    XElement structListNode = newModuleNode.Element("STRUCT_LIST");
                    if (structListNode != null)
                    {
                        foreach (XElement structElem in structListNode.Elements())
                        {
                            structList.Add(structElem);
                        }
                    }

                    XElement dataViewNode = newModuleNode.Element("DATA_VIEW");
                    if (dataViewNode != null)
                    {
                        GenerateParamDefinitions(dataViewNode, newModuleNode,
                            newInterfaceListNode, structList, ref paramDefinitions);

                        // Process any missing parameters in the session
                        foreach (XElement interfaceNode in dataViewNode.Elements())
                        {
                            string interfaceIdStr = interfaceNode.Attribute("I_id").Value;
                            uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceIdStr);

                            // Any DATA_VIEW ID left without a definition by
                            // GenerateParamDefinitions is looked up among the session's existing
                            // ADSP params. If the session has none, the param is dropped without a
                            // message.
                            if (!paramDefinitions.ContainsKey(interfaceId))
                            {
                                // Param is not in the xml file because no TOPO use
                                // it in the old version (e.g. SyncConn).
                                // Busi requested support to import these params too
                                IParamDefinition paramDef = null;

                                sessionManager.GetParamDefinitionObject(DSP_TYPE.ADSP,
                                    interfaceId, out paramDef);

                                if (paramDef != null)
                                {
                                    paramDefinitions.Add(interfaceId, paramDef);
                                }
                            }
                        }
                    }

                    DSPModuleDefinition moduleDef = new DSPModuleDefinition(newModuleNode, paramDefinitions, false);
                    sessionManager.AddModule(DSP_TYPE.ADSP, moduleDef);

                    ValidateWithSessionModule(moduleDef);
                }
            }
        }

        /// <summary>
        /// Looks up each view entry by exact I_id text, first in the module's own INTERFACE_LIST
        /// and then in the workspace-wide list. An ID found in neither is left out of
        /// paramDefinitions so the caller can fill it from the session. IDs already present are
        /// skipped, so the first entry wins. The method always returns SUCCESS.
        /// </summary>
        private QSM_RESULT GenerateParamDefinitions(XElement viewNode, XElement moduleNode,
            XElement interfaceList, List<XElement> structList,
            ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (viewNode != null)
            {
                foreach (XElement interfaceNode in viewNode.Elements())
                {
                    string interfaceIdStr = interfaceNode.Attribute("I_id").Value;
                    uint interfaceId = ConverterUtils.ConvertIDStrToUInt32(interfaceIdStr);

                    if (!paramDefinitions.ContainsKey(interfaceId))
                    {
                        IParamDefinition paramDef = null;

                        // Find updated interface definition if exists
                        XElement updatedInterfaceNode = null;

                        // First, look in the interface list of the module
                        XElement interfaceListNode = moduleNode.Element("INTERFACE_LIST");
                        if (interfaceListNode != null)
                        {
                            foreach (XElement interfaceNodeElem in interfaceListNode.Elements())
                            {
                                if (interfaceNodeElem.Attribute("I_id").Value.Equals(interfaceIdStr))
                                {
                                    updatedInterfaceNode = interfaceNodeElem;
                                    break;
                                }
                            }
                        }

                        // Second, look in the global interface definitions
                        if (updatedInterfaceNode == null)
                        {
                            foreach (XElement interfaceNodeElem in interfaceList.Elements())
                            {
                                if (interfaceNodeElem.Attribute("I_id").Value.Equals(interfaceIdStr))
                                {
                                    updatedInterfaceNode = interfaceNodeElem;
                                    break;
                                }
                            }
                        }

                        if (updatedInterfaceNode != null)
                        {
                            DSPParamDefinition.GetInterfaceObject(updatedInterfaceNode, structList, out paramDef);

                            paramDefinitions.Add(interfaceId, paramDef);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        /// Compares a workspace module's params with the session entries recorded for the same
        /// module ID and appends findings to ConversionSummary. Matched entries are removed from
        /// m_sessionMidPidMap whether or not their versions agree. Whatever is left in the module's
        /// lists afterwards is reported as missing from the XML, and then the module key is
        /// removed.
        /// </summary>
        private void ValidateWithSessionModule(IModuleDefinition module)
        {
            string tempSummary = "";
            if (module.ModuleId == 0x12C22 ||
                module.ModuleId == 0x12C1C ||
                module.ModuleId == 0x12E13 ||
                module.ModuleId == 0x12A5C ||
                module.ModuleId == 0x131A4 ||
                module.ModuleId == 0x131ED ||
                module.ModuleId == 0x112A0 ||
                module.ModuleId == 0x10EEB ||
                module.ModuleId == 0x10EE6 ||
                module.ModuleId == 0x10EE2 ||
                module.ModuleId == 0x10005010 ||
                module.ModuleId == 0x108C9 ||
                module.ModuleId == 0x10F2F ||
                module.ModuleId == 0x10F30 ||
                module.ModuleId == 0x10F1E ||
                module.ModuleId == 0x10F2E)
            {
                // Modules in this fixed ID list return before any check, so their
                // m_sessionMidPidMap entries are neither consumed nor reported.
                return;
            }

            // Check if moduleDef is present in the session. If not, validation cannot be done.
            if (m_sessionMidPidMap.ContainsKey(module.ModuleId))
            {
                Dictionary<PID_TYPE, List<XmlNode>> pidTypeMap = m_sessionMidPidMap[module.ModuleId];

                // A module with no recorded DATA_VIEW uses an empty list, so every calibration
                // param then reports "not found in session".
                List<XmlNode> calPidNodeList = new List<XmlNode>();
                if (pidTypeMap.ContainsKey(PID_TYPE.CALIBRATION))
                {
                    calPidNodeList = pidTypeMap[PID_TYPE.CALIBRATION];
                }

                // Stays null when the session had no RT_VIEW-only entries for the module; the RTC
                // branch checks for that and reports each RTC param as missing.
                List<XmlNode> rtcPidNodeList = null;
                if (pidTypeMap.ContainsKey(PID_TYPE.RTC) ||
                    pidTypeMap.ContainsKey(PID_TYPE.RTC))
                {
                    rtcPidNodeList = pidTypeMap[PID_TYPE.RTC];
                }

                if (module.ParamDefinitions != null)
                {
                    foreach (IParamDefinition pid in module.ParamDefinitions)
                    {
                        if (pid.ToolPolicy == TOOL_POLICY.CALIBRATION ||
                            pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY ||
                            pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC)
                        {
                            // Entries are matched by converting the session I_id text to a number
                            // and comparing it with ParamId.
                            XmlNode node = calPidNodeList.Find(x =>
                                ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) ==
                                pid.ParamId);
                            if (node != null)
                            {
                                if (node.Attributes["version"] != null)
                                {
                                    // The session version attribute is parsed with the same ID
                                    // converter as I_id.
                                    UInt32 sessionVersion = ConverterUtils.ConvertIDStrToUInt32(
                                        node.Attributes["version"].Value);
                                    if (pid.Version != null)
                                    {
                                        // Equal versions pass. For example, a session version of 2
                                        // against an XML version of 2 removes the entry with no
                                        // message, while an XML version of 3 adds a mismatch line
                                        // and still removes the entry.
                                        if (sessionVersion == pid.Version)
                                        {
                                            // Validated, lets remove pID from the list.
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(node);
                                        }
                                        else
                                        {
                                            tempSummary += "\t " + pid.ParamName + " mismatch. Expecting version: " + sessionVersion + " in session, xml has version: " + pid.Version + "! \\par ";

                                            // Let's remove this PID since it mismatched, to keep the list clean to identify pids not found
                                            m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(node);
                                        }
                                    }
                                    else
                                    {
                                        tempSummary += "\t " + pid.ParamName + " mismatch. Expecting version: " + sessionVersion + " in session, xml has no version! \\par ";

                                        // Let's remove this PID since it mismatched, to keep the list clean to identify pids not found
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(node);
                                    }
                                }
                                else
                                {
                                    // Session has no version and Xml pid also has no version.
                                    if (pid.Version == null)
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(node);
                                    }
                                    // Session has no version and Xml pid has a version.
                                    else
                                    {
                                        tempSummary += "\t " + pid.ParamName + " mismatch. Expecting version as null in session, xml has version: " + pid.Version + " ! \\par ";

                                        // Let's remove this PID since it mismatched, to keep the list clean to identify pids not found
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(node);
                                    }
                                }
                            }
                            else
                            {
                                // Then validation failed. Sesison does not have this PID.
                                tempSummary += "\t " + pid.ParamName + " not found in session! \\par ";
                            }
                        }
                        else if (
                                pid.ToolPolicy == TOOL_POLICY.RTC ||
                                pid.ToolPolicy == TOOL_POLICY.RTC_READONLY ||
                                pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC_READONLY)
                        {
                            if (rtcPidNodeList == null)
                            {
                                tempSummary += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                            }
                            else
                            {
                                XmlNode node = rtcPidNodeList.Find(x =>
                                    ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) ==
                                    pid.ParamId);

                                if (node != null)
                                {
                                    // This check needs to check for version being null on both XML and Session.
                                    // version is a nullable type i.e., it can be null or a value based on xml having a version or not.
                                    // Check if both versions are null when xml and session do not have the pid and add it for next level checking.
                                    // This implies session params do not have version info and no module version change.
                                    // This is a very rare case. Example: SPV3
                                    if ((pid.Version == null && node.Attributes["versionOffset"] == null) ||
                                        (pid.Version != null && (node.Attributes["versionOffset"] != null || node.Attributes["version"] != null)))
                                    {
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(node);
                                    }
                                    else
                                    {
                                        tempSummary += "\t " + pid.ParamName + " mismatch in RTC. \\par ";

                                        // Let's remove this PID since it mismatched, to keep the list clean to identify pids not found
                                        m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(node);
                                    }

                                    // Reported when the session marks the param readonly but the
                                    // XML does not; this check does not affect whether the entry
                                    // was removed above.
                                    if (node.Attributes["readonly"] != null &&
                                        !pid.IsReadOnly)
                                    {
                                        tempSummary += "\t " + pid.ParamName + " is not readonly in AVS Xml. \\par ";
                                    }
                                }
                                else
                                {
                                    tempSummary += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                                }
                            }
                        }
                    }
                }

                // Anything still listed is a session param that no XML param matched. For example,
                // session calibration entries A and B with only A in the XML leave B, which is
                // reported by its raw I_id text.
                if (m_sessionMidPidMap[module.ModuleId].Keys.Count > 0)
                {
                    foreach (PID_TYPE pidType in m_sessionMidPidMap[module.ModuleId].Keys)  // cal, rtc or both
                    {
                        foreach (XmlNode node in m_sessionMidPidMap[module.ModuleId][pidType])
                        {
                            tempSummary += "\t " + node.Attributes["I_id"].Value + " not found in AVS xml!! \\par ";
                        }
                    }
                }

                // Dropping the key means a later call for the same module ID takes the "not found
                // in session" path.
                m_sessionMidPidMap.Remove(module.ModuleId);
            }
            else
            {
                // lets see if session has moduleDef. Report error if not found in session.
                this.ConversionSummary += "ERROR: " + module.ModuleName + " not found in session!! \\par ";
                // Each such error prepends another RTF colour table to the start of the whole
                // summary, so repeated errors add repeated tables.
                this.ConversionSummary = this.ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }

            // The module header is written only when at least one detail line was produced, and
            // the detail lines follow it.
            if (tempSummary != "")
            {
                this.ConversionSummary += "ERROR: " + module.ModuleName + " \\par ";
                this.ConversionSummary += tempSummary;
                // As in the not-found case, a colour table is prepended to the summary for every
                // module that has findings.
                this.ConversionSummary = this.ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }
        }
    }
}
