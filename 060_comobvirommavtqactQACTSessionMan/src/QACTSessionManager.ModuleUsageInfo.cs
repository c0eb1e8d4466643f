/*
 * Reports where a DSP module is used and which modules an AMDB marks as not needed.
 * GetModuleUsageInfo collects the topology IDs whose definition XML lists the module. It then
 * matches those IDs against each device's voice, LSM, AFE and audio topologies and against the
 * global audio POPP topologies, appending readable "usecase" lines to the caller's list; the
 * second overload also filters by processor ID using a global property blob.
 * GetDisabledModuleContent reads two AMDB payloads, parses each with ParseModuleInfoContent (a
 * sequential binary reader guarded by IsStringSizeInRange) and returns the IDs whose needed flag
 * is zero. The file also forwards DSP designer info, holds the batch-copy progress events, and
 * subscribes to the file manager's progress event only while target indices are computed.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using System.Xml;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;


namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    internal partial class QACTSessionManager : IACDBDataValidator, IModuleDiscoveryDataProcessor, IQACTSessionManager, IACDBDataProcessor, IAMDBDataProcessor, IBatchcopyDataProcessor, ICodecDataProcessor, IConversionWizardDataProcessor, IDefinitionsProvider, IDeviceDesignerDataProcessor, IDisposable, IWHSDeviceDesignerDataProcessor, IDiffMergeDataProcessor, IMetaInfoDataProcessor, IOpenDSPDataProcessor, ISystemDefaultDataProcessor, IWHSDataProcessor
    {
        #region Public methods

        /// <summary>
        /// Appends to moduleUsageinfo without clearing it, so existing entries stay and also count
        /// in the duplicate checks below. The result is built in four passes: POPP topology IDs
        /// from the generic vocproc area, COPP topology IDs from all topology definitions, a
        /// per-device match, and a match of global audio POPP topologies. Example: if the module's
        /// ID appears under COPP topology 0x1000 and device Handset has voice topology 0x1000, the
        /// list gains "Voice COPP usecase: Handset".
        /// </summary>
        public QSMResult GetModuleUsageInfo(uint moduleID, ref List<string> moduleUsageinfo)
        {
            QSMResult qresult = new QSMResult();
            XmlNode copptopnode,afetopnode;
            List<uint> copptopidlist = new List<uint>();
            List<AudioTopology> lisaudtops = new List<AudioTopology>();
            List<uint> popptopidlist = new List<uint>();


            #region Audio popp
            GlobalPropertyInfo gbprop;
            // The global info supplies both the audio POPP topology list scanned in the last pass
            // and the app type table used to name its matches.
            m_qwspFileManager.GetGlobalInfo(out gbprop);
            AudioTopologyList tlist = gbprop.GetAudioPoppTopologyList();
            AppTypeInfoList lstappPopp = gbprop.GetAppTypeList();

            // Copied into a plain list; each entry keeps its app type ID for the name lookup at
            // the end.
            foreach (AudioTopology item in tlist)
            {
                lisaudtops.Add(item);
            }

            // id and name are shared by both XML scans and are overwritten for every topology
            // node.
            string id, name;
            #endregion

            #region voice POPP

            VoiceTopology vt;
            AudioTopologyList topologyList;
            VoiceTopology afevt;
            VoiceTopology lsmvt;
            AudioTopologyList lsmAudtops;
            string devicename;
            #endregion

            AreaDefinitions areaDefinitions = null;
            m_definitionsManager.GetAreaDefinitions(out areaDefinitions);
            foreach (AreaDefinition cNode in areaDefinitions)
            {

                // Only the generic vocproc topology area feeds the POPP list; all other area types
                // are passed over.
                if (cNode.AreaType == AREA.VOCPROC_TOP_GENERIC_SETTINGS)
                {
                    afetopnode = cNode.GetAllTopologiesDefinitions();
                    foreach (XmlNode topologyNode in afetopnode.ChildNodes)
                    {

                        // Each child node is one topology carrying ID and name attributes, and its
                        // own children are the module nodes it contains.
                        XmlAttribute cAttr1 = topologyNode.Attributes["ID"];
                        id = cAttr1.Value;
                        XmlAttribute cAttr2 = topologyNode.Attributes["name"];
                        name = cAttr2.Value;

                        foreach (XmlNode moduleNode in topologyNode)
                        {
                            // A topology ID is added once per matching module node, so a module
                            // listed twice in one topology adds the ID twice; later code only
                            // tests membership, so duplicates do not change the output.
                            if (ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["ID"].Value) == moduleID)
                            {

                                popptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));

                            }

                        }
                    }

                }

            }

            // The COPP scan uses the definitions manager's full topology set rather than an area,
            // with the same topology and module node layout as the POPP scan.
            m_definitionsManager.GetAllTopologiesDefinitions(out copptopnode);
            try
            {
                foreach (XmlNode node2 in copptopnode.ChildNodes)//copp
                {

                    XmlAttribute cAttr1 = node2.Attributes["ID"];
                    id = cAttr1.Value;
                    XmlAttribute cAttr2 = node2.Attributes["name"];
                    name = cAttr2.Value;


                    foreach (XmlNode moduleNode in node2)
                    {

                        if (ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["ID"].Value) == moduleID)
                        {

                            copptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));

                        }

                    }


                }
            }
            catch (Exception ex)
            {
                // Any failure while reading or converting COPP attributes is logged with its stack
                // trace and rethrown as a plain Exception that carries the caption and original
                // message as text only.
                string exception_caption = "module usage info for module ("+moduleID+") contains wrong data.";
                QSMResult.LogException(exception_caption, ex.Message + "\r\n" + ex.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                throw new Exception(exception_caption + ex.Message);
                
            }

            #region voice COPP

            List<DeviceProperties> list = new List<DeviceProperties>();
            // Every known device is matched; the list from GetAllDeviceInfo replaces the empty one
            // created above.
            GetAllDeviceInfo(out list);
            foreach (var item in list)
            {
                vt = item.GetVoiceTopology();
                topologyList = item.GetAudioTopology();
                afevt = item.GetAfeTopologyV2();
                lsmvt = item.GetLSMTopology();

                // Reset for each device so an LSM list from one device never carries over to the
                // next.
                lsmAudtops = null;
                // A device with a single LSM topology has it wrapped in a one-element list so the
                // same loop below handles both sources; otherwise the LSM_TOPID_V2 property is
                // tried, and the as-cast leaves null when that property is not an
                // AudioTopologyList.
                if (lsmvt != null)
                {
                    lsmAudtops = new AudioTopologyList();
                    lsmAudtops.Add(new AudioTopology(1u,lsmvt.TopologyId));
                }
                else
                {
                    lsmAudtops = item.GetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.LSM_TOPID_V2) as AudioTopologyList;
                }

                // When the POPP scan matched anything, every device is reported as a Voice POPP
                // use case and none of the COPP, LSM, AFE or audio checks run for any device;
                // those run only when the module is in no generic vocproc topology. Example: one
                // matching POPP topology and three devices give three Voice POPP lines.
                if (popptopidlist.Count > 0)//voice POPP
                {
                    #region voice POPP
                    devicename = item.GetDeviceName();
                    moduleUsageinfo.Add("Voice POPP usecase: " + devicename);
                    #endregion

                }
                else
                {

                    #region voice COPP

                    // Voice COPP and AFE lines are added without a duplicate check, whereas LSM
                    // and audio COPP lines are added at most once per device name.
                    if (copptopidlist.Contains(vt.TopologyId))
                    {

                        moduleUsageinfo.Add("Voice COPP usecase: " + item.GetDeviceName());
                    }
                    if (lsmAudtops != null)
                    {
                        foreach (AudioTopology topology in lsmAudtops)
                        {
                            if (copptopidlist.Contains(topology.TopologyId))
                            {

                                // Several LSM topologies of one device may match; the Contains
                                // check keeps a single line per device name.
                                if (!moduleUsageinfo.Contains("LSM usecase: " + item.GetDeviceName()))
                                    moduleUsageinfo.Add("LSM usecase: " + item.GetDeviceName());
                            }
                        }
                    }
                    #endregion

                    #region AFE
                    if (copptopidlist.Contains(afevt.TopologyId))
                    {
                        moduleUsageinfo.Add("AFE usecase: " + item.GetDeviceName());
                    }
                    #endregion

                    #region audio COPP

                    // Any number of matching audio topologies on one device yield one Audio COPP
                    // line for it.
                    foreach (AudioTopology topology in topologyList)
                    {
                        if (copptopidlist.Contains(topology.TopologyId) &&
                            !moduleUsageinfo.Contains("Audio COPP usecase: " + item.GetDeviceName()))
                        {
                            moduleUsageinfo.Add("Audio COPP usecase: " + item.GetDeviceName());
                        }
                    }
                    #endregion

                }


            }
            #endregion


            #region audio popp
            // Global audio POPP topologies are tested against the COPP ID list, and a match is
            // reported by its app type name; a topology whose app type ID is absent from the table
            // adds nothing.
            foreach (AudioTopology audtop in lisaudtops)
            {
                if (copptopidlist.Contains(audtop.TopologyId))
                {
                    List<AppTypeInfo> appTypesList = lstappPopp.AppTypeList;
                    // Find returns the first app type with an equal ID, or null when none matches.
                    AppTypeInfo cAppTypeInfo = appTypesList.Find(X => X.ID == audtop.AppTypeId);
                    if (cAppTypeInfo != null)
                    {
                        moduleUsageinfo.Add("Audio POPP usecase: " + cAppTypeInfo.Name);
                    }
                }
            }
            #endregion

            // Success is logged even when no line was added, which happens when the module is in
            // no matched topology.
            qresult.LogSuccess();
            return qresult;
        }

        /// <summary>
        /// Same four passes as the single-argument overload, but a topology counts only when the
        /// module runs on procID in it. Example: with procID 2, a topology whose sequence entry
        /// maps the module to processor 2 is kept and one mapping it to 1 is dropped; a topology
        /// with no sequence entry is kept only when procID is 1.
        /// </summary>
        public QSMResult GetModuleUsageInfo(uint moduleID, uint procID, ref List<string> moduleUsageinfo)
        {
            QSMResult qresult = new QSMResult();
            XmlNode copptopnode, afetopnode;
            byte[] content;
            // The processor mapping comes from a raw global property blob, parsed once here and
            // queried per topology during both scans.
            GetGlobalPropertyData(_AVCS_TOPO_SEQ_WITH_PROC_ID_PROPERTY, out content);
            AVCSTopoSeqWithProcIDInfo cInfo = new AVCSTopoSeqWithProcIDInfo(content);
            List<uint> copptopidlist = new List<uint>();
            List<AudioTopology> lisaudtops = new List<AudioTopology>();
            List<uint> popptopidlist = new List<uint>();
            #region Audio popp
            GlobalPropertyInfo gbprop;
            m_qwspFileManager.GetGlobalInfo(out gbprop);
            AudioTopologyList tlist = gbprop.GetAudioPoppTopologyList();
            AppTypeInfoList lstappPopp = gbprop.GetAppTypeList();

            foreach (AudioTopology item in tlist)
            {
                lisaudtops.Add(item);
            }

            string id,name;
            #endregion

            #region voice POPP

            VoiceTopology vt;
            AudioTopologyList topologyList;
            VoiceTopology afevt;
            VoiceTopology lsmvt;
            AudioTopologyList lsmAudtops;
            string devicename;
            #endregion



            AREA GenericArea = AREA.VOCPROC_TOP_GENERIC_SETTINGS;

            AVCSTopoDefStructureWithProcID cATFObj;
            AreaDefinitions areaDefinitions = null;
            m_definitionsManager.GetAreaDefinitions(out areaDefinitions);
            foreach (AreaDefinition cNode in areaDefinitions)
            {

                if (cNode.AreaType == GenericArea)
                {
                    
                    afetopnode = cNode.GetAllTopologiesDefinitions();
                    foreach (XmlNode topologyNode in afetopnode.ChildNodes)
                    {

                        XmlAttribute cAttr1 = topologyNode.Attributes["ID"];
                        id = cAttr1.Value;
                        XmlAttribute cAttr2 = topologyNode.Attributes["name"];
                        name = cAttr2.Value;

                        // Looked up once per topology, before its modules are walked; null means
                        // the blob has no entry for this topology ID.
                        cATFObj = cInfo.GetTopologyById(ConverterUtils.ConvertStringToUI32(id));

                        foreach (XmlNode moduleNode in topologyNode)
                        {
                            if (ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["ID"].Value) == moduleID)
                            {
                                if (cATFObj != null)
                                {
                                    // GetProcID gives the module's processor within this topology,
                                    // and the topology is listed only on an exact match with
                                    // procID.
                                    if (cATFObj.GetProcID(moduleID) == procID)
                                    {
                                        popptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                                    }
                                }
                                else if (procID == 1)
                                {
                                    // With no mapping for the topology, only procID 1 accepts it,
                                    // so any other processor sees no use of the module there.
                                    popptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                                }
                            }

                        }
                    }

                }

            }

            // The COPP scan applies the identical processor filter to the full topology
            // definitions.
            m_definitionsManager.GetAllTopologiesDefinitions(out copptopnode);

            try
            {
                foreach (XmlNode node2 in copptopnode.ChildNodes)//copp
                {

                    XmlAttribute cAttr1 = node2.Attributes["ID"];
                    id = cAttr1.Value;
                    XmlAttribute cAttr2 = node2.Attributes["name"];
                    name = cAttr2.Value;

                    // Same per-topology lookup as in the POPP scan above.
                    cATFObj = cInfo.GetTopologyById(ConverterUtils.ConvertStringToUI32(id));

                    foreach (XmlNode moduleNode in node2)
                    {

                        if (ConverterUtils.ConvertIDStrToUInt32(moduleNode.Attributes["ID"].Value) == moduleID)
                        {
                            if (cATFObj != null)
                            {
                                if (cATFObj.GetProcID(moduleID) == procID)
                                {
                                    copptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                                }
                            }
                            else if (procID == 1)
                            {
                                copptopidlist.Add(ConverterUtils.ConvertIDStrToUInt32(id));
                            }
                        }

                    }


                }
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown exactly as in the other overload.
                string exception_caption = "module usage info for module (" + moduleID + ") contains wrong data.";
                QSMResult.LogException(exception_caption, ex.Message + "\r\n" + ex.StackTrace, QSM_RESULT.ERROR_UNKNOWN);
                throw new Exception(exception_caption + ex.Message);

            }

            #region voice COPP

            List<DeviceProperties> list = new List<DeviceProperties>();
            GetAllDeviceInfo(out list);
            foreach (var item in list)
            {
                vt = item.GetVoiceTopology();
                topologyList = item.GetAudioTopology();
                afevt = item.GetAfeTopologyV2();
                lsmvt = item.GetLSMTopology();

                lsmAudtops = null;
                if (lsmvt != null)
                {
                    lsmAudtops = new AudioTopologyList();
                    lsmAudtops.Add(new AudioTopology(1u,lsmvt.TopologyId));
                }
                else
                {
                    lsmAudtops = item.GetPropertyData(ResourcesLibrary.ACDBV3DevicePropertyPIDS.LSM_TOPID_V2) as AudioTopologyList;
                }

                // As in the other overload, any POPP match turns every device into a Voice POPP
                // line and skips the per-device COPP checks.
                if (popptopidlist.Count > 0)//voice POPP
                {
                    #region voice POPP
                    devicename = item.GetDeviceName();
                    moduleUsageinfo.Add("Voice POPP usecase: " + devicename);
                    #endregion

                }
                else
                {

                    #region voice COPP

                    if (copptopidlist.Contains(vt.TopologyId))
                    {

                        moduleUsageinfo.Add("Voice COPP usecase: " + item.GetDeviceName());
                    }
                    if (lsmAudtops != null)
                    {
                        foreach (AudioTopology topology in lsmAudtops)
                        {
                            if (copptopidlist.Contains(topology.TopologyId))
                            {

                                if (!moduleUsageinfo.Contains("LSM usecase: " + item.GetDeviceName()))
                                    moduleUsageinfo.Add("LSM usecase: " + item.GetDeviceName());
                            }
                        }
                    }
                    #endregion

                    #region AFE
                    if (copptopidlist.Contains(afevt.TopologyId))
                    {
                        moduleUsageinfo.Add("AFE usecase: " + item.GetDeviceName());
                    }
                    #endregion

                    #region audio COPP

                    foreach (AudioTopology topology in topologyList)
                    {
                        if (copptopidlist.Contains(topology.TopologyId) &&
                            !moduleUsageinfo.Contains("Audio COPP usecase: " + item.GetDeviceName()))
                        {
                            moduleUsageinfo.Add("Audio COPP usecase: " + item.GetDeviceName());
                        }
                    }
                    #endregion

                }


            }
            #endregion

            #region audio popp
            // Audio POPP topologies are matched against the processor-filtered COPP list.
            foreach (AudioTopology audtop in lisaudtops)
            {
                if (copptopidlist.Contains(audtop.TopologyId))
                {
                    List<AppTypeInfo> appTypesList = lstappPopp.AppTypeList;
                    AppTypeInfo cAppTypeInfo = appTypesList.Find(X => X.ID == audtop.AppTypeId);
                    if (cAppTypeInfo != null)
                    {
                        moduleUsageinfo.Add("Audio POPP usecase: " + cAppTypeInfo.Name);
                    }
                }
            }
            #endregion

            qresult.LogSuccess();
            return qresult;
        }


        /// <summary>
        /// Collects the IDs of modules whose needed flag is zero from the QC AMDB and the custom
        /// AMDB, QC entries first. An ID present in both sources appears twice.
        /// </summary>
        public QSMResult GetDisabledModuleContent(out List<uint> ModuleList)
        {
            QSMResult result = new QSMResult();
            List<uint> ModuleIDList = new List<uint>();
            byte[] QCamdbContent = null, customamBdContent = null;
            QSMResult qcamdbResult = GetQCAMDBData(ref QCamdbContent);
            QSMResult customamdbResult = GetCustomAMDBData(ref customamBdContent);

            // Fails only when both reads fail. If just one fails, its content stays null,
            // ParseModuleInfoContent returns an empty list for it, and the other source alone
            // fills ModuleList.
            if (qcamdbResult.Code != QSM_RESULT.SUCCESS && customamdbResult.Code != QSM_RESULT.SUCCESS)
            {
                result.LogError(QSM_RESULT.ERROR_AMDB_FILE_NOT_FOUND);
                // ModuleList is null only on this failure path; on success it is a list, possibly
                // empty.
                ModuleList = null;
                return result;
            }
            List<AMDBModule> qCamdbModuleList = ParseModuleInfoContent(QCamdbContent);
            List<AMDBModule> customamdbModuleList = ParseModuleInfoContent(customamBdContent);
            foreach (AMDBModule item in qCamdbModuleList)
            {
                if (item.m_Needed == 0)
                    ModuleIDList.Add(item.m_ID1);
            }
            foreach (AMDBModule item in customamdbModuleList)
            {
                if (item.m_Needed == 0)
                    ModuleIDList.Add(item.m_ID1);
            }
            ModuleList = ModuleIDList;
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// Walks the buffer as a sequence of module records, each a fixed 56-byte header followed
        /// by optional load-info, UI-info and error-code chunks identified by peeked chunk IDs.
        /// Values are copied with Buffer.BlockCopy, so they are read in the platform's byte order.
        /// A null buffer gives an empty list. A record with an impossible size or string length
        /// ends parsing, and only the fully read records before it are returned.
        /// </summary>
        public List<AMDBModule> ParseModuleInfoContent(byte[] filecontent)
        {
            List<AMDBModule> moduleList = new List<AMDBModule>();

            if (filecontent == null)
            {
                return moduleList;
            }
            try
            {
                // These one-element arrays are BlockCopy targets reused across records; every
                // header field among them is rewritten for each record, and iStringSize is
                // refilled before every string.
                uint[] uiModuleID = new uint[1];
                uint[] uiRunTimeFlag = new uint[1];
                uint[] uiMemoryLoaded = new uint[1];
                ushort[] usNeeded = new ushort[1];
                ushort[] usDummy = new ushort[1];
                Int32[] iStringSize = new Int32[1];
                uint[] uiTopologyId = new uint[1];
                uint[] uiParamsId = new uint[1];
                uint[] uiReserved = new uint[1];
                Int32 iReadOffset = 0;
                while (iReadOffset < filecontent.Length)
                {
                    // Created fresh per record, so a record without a load-info or UI chunk
                    // reports a zero tag size and empty strings.
                    uint[] uiRoundUpSize = new uint[1];
                    uint[] uiLoadAreaTagSize = new uint[1];
                    string strFunctionArea = "";
                    string strFunctionName = "";
                    string strMemLoadName = "";
                    string strUIType = "";
                    #region Read AMDB_MODULE_INFO
                    // The header opens with the runtime flag, memory-loaded flag, module ID and
                    // round-up size, 4 bytes each. If fewer bytes remain than a field needs,
                    // Buffer.BlockCopy throws and the exception leaves this method.
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiRunTimeFlag, 0, 4);
                    iReadOffset += 4;
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiMemoryLoaded, 0, 4);
                    iReadOffset += 4;
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiModuleID, 0, 4);
                    iReadOffset += 4;
                    // In the check below, iReadOffset - 16 is the record's start, so a round-up
                    // size larger than the bytes from there to the end stops parsing; e.g. a
                    // record at 40 in a 100-byte buffer with size 80 breaks because 80 > 60.
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiRoundUpSize, 0, 4);
                    iReadOffset += 4;

                    //skip the remaining submodules' if not enough data is available.
                    //it means that the corrupted file from parsing up to this module (included).
                    if (uiRoundUpSize[0] > filecontent.Length - (iReadOffset - 16))
                        break;
                    iReadOffset += 12; // wsZZZZ 4 bytes, uiOffset 4 bytes, uiSize 4 bytes
                    // Topology ID, params ID and reserved follow, then another 12 skipped bytes,
                    // then the 2-byte needed flag and a 2-byte dummy field, ending the header 56
                    // bytes from the record start (16 + 12 + 12 + 12 + 4).
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiTopologyId, 0, 4);
                    iReadOffset += 4;
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiParamsId, 0, 4);
                    iReadOffset += 4;
                    System.Buffer.BlockCopy(filecontent, iReadOffset, uiReserved, 0, 4);
                    iReadOffset += 4;
                    iReadOffset += 12;
                    // usNeeded is the value GetDisabledModuleContent tests; zero puts the module
                    // ID in that method's list.
                    System.Buffer.BlockCopy(filecontent, iReadOffset, usNeeded, 0, 2);
                    iReadOffset += 2;
                    System.Buffer.BlockCopy(filecontent, iReadOffset, usDummy, 0, 2);
                    iReadOffset += 2;
                    #endregion

                    #region Read AMDB_CFG_CHUNK_ID_LOAD_INFO

                    // The chunk ID is peeked, not consumed: iReadOffset moves only when a known
                    // chunk is recognised, so an unknown ID leaves the offset at that position and
                    // the next record header is read from there.
                    uint[] chunkID = new uint[1];
                    System.Buffer.BlockCopy(filecontent, iReadOffset, chunkID, 0, 4);
                    if (chunkID[0] == AMDBDataHelper.AMDB_CFG_CHUNK_ID_LOAD_INFO)
                    {
                        //chunk id 4 bytes + chunk size 4 bytes + chunk length 4 bytes
                        iReadOffset += 12;

                        // The load-info chunk holds a 4-byte load area tag size and three strings,
                        // each a 4-byte signed length followed by that many ASCII bytes.
                        System.Buffer.BlockCopy(filecontent, iReadOffset, uiLoadAreaTagSize, 0, 4);
                        iReadOffset += 4;

                        System.Buffer.BlockCopy(filecontent, iReadOffset, iStringSize, 0, 4);
                        iReadOffset += 4;

                        // A negative or overlong length stops parsing before any allocation, so
                        // the current record is dropped and earlier ones are kept.
                        if (!IsStringSizeInRange(filecontent, iReadOffset, iStringSize[0]))
                            break;
                        byte[] strFunctionAreaArray = new byte[iStringSize[0]];
                        System.Buffer.BlockCopy(filecontent, iReadOffset, strFunctionAreaArray, 0, iStringSize[0]);
                        strFunctionArea = ConverterUtils.ConvertBytesToASCIIString(strFunctionAreaArray);
                        iReadOffset += iStringSize[0];

                        System.Buffer.BlockCopy(filecontent, iReadOffset, iStringSize, 0, 4);
                        iReadOffset += 4;

                        if (!IsStringSizeInRange(filecontent, iReadOffset, iStringSize[0]))
                            break;
                        byte[] strFunctionNameArray = new byte[iStringSize[0]];
                        System.Buffer.BlockCopy(filecontent, iReadOffset, strFunctionNameArray, 0, iStringSize[0]);
                        strFunctionName = ConverterUtils.ConvertBytesToASCIIString(strFunctionNameArray);
                        iReadOffset += iStringSize[0];

                        System.Buffer.BlockCopy(filecontent, iReadOffset, iStringSize, 0, 4);
                        iReadOffset += 4;

                        if (!IsStringSizeInRange(filecontent, iReadOffset, iStringSize[0]))
                            break;
                        byte[] strMemLoadNameArray = new byte[iStringSize[0]];
                        System.Buffer.BlockCopy(filecontent, iReadOffset, strMemLoadNameArray, 0, iStringSize[0]);
                        strMemLoadName = ConverterUtils.ConvertBytesToASCIIString(strMemLoadNameArray);
                        iReadOffset += iStringSize[0];

                        // Peeks the ID after the three strings so the UI-info test below can see
                        // it.
                        System.Buffer.BlockCopy(filecontent, iReadOffset, chunkID, 0, 4);

                    }
                    #endregion
                    #region Read AMDB_CFG_CHUNK_ID_UI_RELATED_INFO
                    // The UI-related chunk, whether it follows load info or comes first, carries
                    // one length-prefixed ASCII string, the UI type.
                    if (chunkID[0] == AMDBDataHelper.AMDB_CFG_CHUNK_ID_UI_RELATED_INFO)
                    {
                        //chunk id 4 bytes + chunk size 4 bytes + chunk length 4 bytes
                        iReadOffset += 12;
                        System.Buffer.BlockCopy(filecontent, iReadOffset, iStringSize, 0, 4);
                        iReadOffset += 4;

                        if (!IsStringSizeInRange(filecontent, iReadOffset, iStringSize[0]))
                            break;
                        byte[] strUITypeArray = new byte[iStringSize[0]];
                        System.Buffer.BlockCopy(filecontent, iReadOffset, strUITypeArray, 0, iStringSize[0]);
                        strUIType = ConverterUtils.ConvertBytesToASCIIString(strUITypeArray);
                        iReadOffset += iStringSize[0];
                    }
                    #endregion

                    // The error-code test peeks again only when at least 4 bytes remain; otherwise
                    // chunkID keeps its last value, which then decides the test.
                    if (iReadOffset + 4 <= filecontent.Length)
                    {
                        System.Buffer.BlockCopy(filecontent, iReadOffset, chunkID, 0, 4);
                    }
                    #region Read AMDB_CFG_CHUNK_ID_ERROR_CODE
                    // An error-code chunk is skipped in two 8-byte steps, 16 bytes in all, and
                    // none of its content reaches the AMDBModule.
                    if (chunkID[0] == AMDBDataHelper.AMDB_CFG_CHUNK_ID_ERROR_CODE)
                    {
                        //chunk id 4 bytes + chunk size 4 bytes
                        iReadOffset += 8;
                        iReadOffset += 8;
                    }
                    #endregion
                    // Each record that reached this point is added, with zero and empty-string
                    // defaults for the chunks it lacked.
                    AMDBModule amdbmodule = new AMDBModule(uiModuleID[0], uiRunTimeFlag[0],
                        uiMemoryLoaded[0], uiRoundUpSize[0],
                        uiLoadAreaTagSize[0], uiTopologyId[0],
                        uiParamsId[0], uiReserved[0],
                        usNeeded[0], usDummy[0],
                        strFunctionArea, strFunctionName,
                        strMemLoadName, strUIType);
                    moduleList.Add(amdbmodule);
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as BlockCopy range errors from a truncated header, propagate to
                // the caller.
                throw ex;
            }
            return moduleList;
        }

        /// <summary>
        /// True when size is non-negative and the size bytes starting at offset lie within content.
        /// Comparing size with content.Length - offset instead of offset + size avoids int overflow
        /// for large sizes. Example: length 100, offset 90: size 10 passes, size 11 fails, size -1
        /// fails.
        /// </summary>
        private static bool IsStringSizeInRange(byte[] content, int offset, int size)
        {
            return size >= 0 && offset <= content.Length && size <= content.Length - offset;
        }

        /// <summary>
        /// status is true when the global properties definition has a node matching the AMDB
        /// support token; the method reports success either way and writes the value into the
        /// success log.
        /// </summary>
        public QSMResult IsAMDBSupported(out bool status)
        {
            QSMResult result = new QSMResult();
            status = false;
            XmlNode base_node;
            m_definitionsManager.GetGlobalPropertiesDefinition(out base_node);
            status = (base_node.SelectSingleNode(global::obviro.mm.avt.UtilityLib.Tokens.XML_ACDB_AMDB_SUPPORT) != null);
            result.LogSuccess("IsAMDBSupported: " + status);
            return result;
        }
        #endregion

        public QSMResult GetDSPModuleDesignerInfo(IACDBFileInfo acdbFileInfo, out XmlNode dspDesignerVersionInfoNode, out XmlNode dspDesignerInfoNode)
        {
            // Pure pass-through to the definitions manager; the out nodes and result are whatever
            // it returns.
            return m_definitionsManager.GetDSPModuleDesignerInfo(acdbFileInfo, out dspDesignerVersionInfoNode, out dspDesignerInfoNode);
        }

        #region events

        /// <summary>
        /// Backing delegates for the two events below; the explicit accessors store subscribers
        /// here so this class can invoke the fields directly.
        /// </summary>
        private QSMDelegateBatchCopyIndicesGenerationProgress m_batchCopyIndicesGenerationProgress;
        private QSMDelegateBatchCopyProgress m_batchCopyProgress;

        public event QSMDelegateBatchCopyIndicesGenerationProgress BatchCopyIndicesGenerationProgressEvent
        {
            add { m_batchCopyIndicesGenerationProgress += value; }
            remove { m_batchCopyIndicesGenerationProgress -= value; }
        }

        public event QSMDelegateBatchCopyProgress BatchCopyProgressEvent
        {
            add { m_batchCopyProgress += value; }
            remove { m_batchCopyProgress -= value; }
        }

        #endregion

        #region  batch copy implementation

        /// <summary>
        /// Forwards the file manager's index-generation progress to this class's handler only for
        /// the duration of the table lookup: the handler is attached first and detached after.
        /// Detaching with a new delegate instance works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        public QSMResult GetPossibleTargetIndices(uint sourceID, uint sourceTableID, bool includeSimilarModules, out List<BatchCopyIndices> possibleTargetIndices)
        {
            m_qwspFileManager.BatchCopyIndicesGenerationProgressEvent += new QSMDelegateBatchCopyIndicesGenerationProgress(m_qwspFileManager_BatchCopyIndicesGenerationProgressEvent);
            QSMResult ret = new QSMResult();
            // Starts as an empty list and is passed by ref, so
            // GetPossibleTargetIndicesFromTableData may add to it or replace it.
            possibleTargetIndices = new List<BatchCopyIndices>();

            ret = GetPossibleTargetIndicesFromTableData(sourceID, sourceTableID, includeSimilarModules, ref possibleTargetIndices);
            m_qwspFileManager.BatchCopyIndicesGenerationProgressEvent -= new QSMDelegateBatchCopyIndicesGenerationProgress(m_qwspFileManager_BatchCopyIndicesGenerationProgressEvent);
            return ret;
        }
        #endregion

    }
}
