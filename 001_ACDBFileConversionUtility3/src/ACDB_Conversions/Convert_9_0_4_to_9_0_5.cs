/*
 * Converts ACDB files from 9.0.4 to 9.0.5 and supplies helpers that other converters reuse.
 * ConvertVers reads the SWP name, codec name and CplInfo of the first file and chooses steps by
 * substrings of the SWP name. "MSM8998" updates the AudioSphere module version and rewrites
 * AudioSphere calibration in AUDIOVOICE files. "APQ8076" updates the resampler module version and
 * strips a resampler parameter. "APQ8009" or "APQ8076" rebuilds the AVCS custom topology sequence
 * in GLOBAL files and removes modules from AMDB files. Each file then receives its new version,
 * and AMDB files get a separate identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces;
using obviro.mm.avt.UtilityLib.Enums;
using AVCSTopologySeqInfo = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor.AVCSTopologySeqInfo;

using ACDBFileConversionUtility3.SWP_Conversions;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace ACDBFileConversionUtility3.ACDB_Conversions
{
    class Convert_9_0_4_to_9_0_5 : ACDBConverter
    {
        /// <summary>
        /// Module and parameter IDs for the AudioSphere module.
        /// </summary>
        private const int AUDIOSPHERE_MODULE_ID = 0x00010916;
        private const int AUDIOSPHERE_PARAM_ID_STRENGTH = 0x00010917;
        private const int AUDIOSPHERE_PARAM_ID_ENABLE = 0x00010918;
        /// <summary>
        /// Calibration entries under this parameter are deleted by AudioSphereInterfaceUpdates
        /// rather than turned into Enable/Strength data.
        /// </summary>
        private const int AUDIOSPHERE_PARAM_ID_MEADIAINFO = 0x0001091E;

        public Convert_9_0_4_to_9_0_5()
        {
            FromVersion.Major = 9;
            FromVersion.Minor = 0;
            FromVersion.Revision = 4;
            ToVersion.Major = 9;
            ToVersion.Minor = 0;
            ToVersion.Revision = 5;
            // Called after the version fields are filled in; CplInfo is not assigned here, unlike
            // in Convert_10_0_4_to_10_0_5.
            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool okay = true;
            List<IACDBFileManager> acdbFiles = null;
            sessionManager.GetACDBFileManagers(out acdbFiles);

            string workingSWP = "";

            // The first file's version info is the reference for every file: its SWP name drives
            // every branch below, and its codec name and CplInfo go into each new version.
            IACDBVersionInfo workingFileInfo = null;
            if (acdbFiles.Count > 0)
            {
                workingFileInfo = acdbFiles[0].FileInfo.VersionInfo;
                workingSWP = workingFileInfo.SWPName;
            }

            if (workingSWP.Contains("MSM8998"))
            {
                QSMResult result = new QSMResult();

                XmlDocument doc = new XmlDocument();
                // A one-block list. doc.FirstChild is the BLOCK_LIST element, so the loop below
                // makes one UpdateModuleVersion call and result holds its outcome.
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");
                
                foreach (XmlNode blockNode in doc.FirstChild)
                {
                    result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value), blockNode, false);
                }

                // Building Conversion Summary
                if (result.Code == 0)
                {
                    string modUpdateStr = @"--> Updated AudioSphere module version. \par ";
                    ConversionSummary += @"Input: Workspace file \par ";
                    ConversionSummary += modUpdateStr;
                    ConversionSummary += @"\par ";
                }
            }
            
            //APQ8076 based updates here
            if (workingSWP.Contains("APQ8076"))
            {
                string conversionSummary = "";
                // The helper appends to this local string through ref. Its text reaches
                // ConversionSummary only on the next line, and it stays empty when the module
                // update returns a non-zero code.
                UpdateResampler_Module(sessionManager, ref conversionSummary);
                ConversionSummary += conversionSummary;
            }

            AcdbVersionInfo toVer = new AcdbVersionInfo(workingSWP, ToVersion.Major, ToVersion.Minor, ToVersion.Revision,
                                        workingFileInfo.CodecName, workingFileInfo.CplInfo);

            foreach (IACDBFileManager acdbFilePro in acdbFiles)
            {
                // fileVer starts as the shared toVer and is replaced only for AMDB files, so the
                // choice never carries over to the next file.
                AcdbVersionInfo fileVer = toVer;
                //audio device acdb specific
                if ((acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE) && workingSWP.Contains("MSM8998"))
                {
                    ConversionSummary += AudioSphereInterfaceUpdates(acdbFilePro);
                }

                //B Family Audio and AMDB ACDB specific 
                if (workingSWP.Contains("APQ8009") || workingSWP.Contains("APQ8076"))
                {
                    // Update the deltas in AVCS topologies, if any
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        // Get all Area definitions from the system database
                        XmlNode areaList;
                        // Area definitions come from the session manager, not from the file, so
                        // each GLOBAL file is given the same area set.
                        sessionManager.GetAllAreaDefinitions(out areaList);

                        // Now create an wspprocessor doc to pass this areaList to 'UpdateAVCSTopologies'
                        XmlDocument wspFileProcessorDoc = new XmlDocument();
                        // A node owned by another document has to be imported before AppendChild
                        // accepts it. The deep import copies the whole subtree, and the root it
                        // becomes is what UpdateAVCSCustomInfo looks up as AREA_LIST.
                        XmlNode impNode = wspFileProcessorDoc.ImportNode(areaList, true);
                        wspFileProcessorDoc.AppendChild(impNode);
                        // Now Update the AVCS Customer Topology Info, if any
                        ConversionSummary += UpdateAVCSCustomInfo(wspFileProcessorDoc, acdbFilePro);
                    }

                    //AMDB specific
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AMDB)
                    {
                        // AMDB files get their own version identity, "AMDB" 0.1.<revision>,
                        // instead of the shared toVer. It applies to this file only.
                        fileVer = new AcdbVersionInfo("AMDB", 0, 1, ToVersion.Revision,
                                                    workingFileInfo.CodecName, workingFileInfo.CplInfo);
                        // The removal works through the session manager rather than on
                        // acdbFilePro, and it runs once for each AMDB file in the list.
                        ConversionSummary += Convert_9_0_1_to_9_0_2.RemoveAMDBmodules(sessionManager);
                    }

                    //APQ8076 specific
                    if (workingSWP.Contains("APQ8076"))
                    {
                        // AUDIOVOICE and GLOBAL files call the same helper with different second
                        // arguments, 1u and 4u; other file types are left alone here.
                        if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                        {
                            ConversionSummary += SWP_Conversions.Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(acdbFilePro, 1u);
                        }
                        else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                        {
                            ConversionSummary += SWP_Conversions.Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.removeResamplerEnableParam(acdbFilePro, 4u);
                        }
                    }
                }

                //Update ACDB version
                acdbFilePro.SetSoftwareVersionInfo(fileVer);
            }
            // As in the 10.0.5 converter, okay is never cleared, so the method reports success
            // whenever it finishes.
            return okay;
        }

        /// <summary>
        /// Works only on the FILE_TYPE_DEVICE_ABSENT calibration table. It walks every primary
        /// index and its secondary indices, acting on entries whose last two index values are the
        /// AudioSphere module ID and a parameter ID. MEDIAINFO entries are removed. For any other
        /// parameter of the module, default payloads for ENABLE and STRENGTH are written under
        /// copies of that entry's index. Returns summary text, which is empty when the table is
        /// missing, empty or unchanged.
        /// </summary>
        public static string AudioSphereInterfaceUpdates(IACDBFileManager acdbFilePro)
        {
            string conversionSummary = "";
            bool updated = false;
            bool calTableExists = acdbFilePro.CaltableExists(FILE_TYPE.FILE_TYPE_DEVICE_ABSENT);

            //if CalData is not present nothing to convert
            if (!calTableExists)
                return (conversionSummary);

            List<PrimaryIndices> PriIdxList;
            acdbFilePro.GetPrimeIndicesList(FILE_TYPE.FILE_TYPE_DEVICE_ABSENT, out PriIdxList);
            // An empty primary list is treated like a missing table, so the loop is skipped and an
            // empty summary is returned.
            if (PriIdxList != null && PriIdxList.Count == 0)
                calTableExists = false;

            List<SecondaryIndices> secIdxList = null;

            if (calTableExists)
            {
                QSM_RESULT result = QSM_RESULT.SUCCESS;

                //Iterate over all SecIdx lists
                foreach (PrimaryIndices pri in PriIdxList)
                {
                    // This fresh list is replaced by the out argument on the next call; a null
                    // result skips that primary index.
                    secIdxList = new List<SecondaryIndices>();

                    acdbFilePro.GetSecondaryIndicesList(FILE_TYPE.FILE_TYPE_DEVICE_ABSENT, pri, out secIdxList);
                    if (secIdxList != null)
                    {
                        // Each secondary index must hold at least two values, since the module ID
                        // is read from the second-to-last slot and the parameter ID from the last.
                        foreach (SecondaryIndices sec in secIdxList)
                        {
                            //Applicable only for AudioSphere module id and Param ID
                            if (sec.IdxValueList[sec.IdxValueList.Count - 2] == AUDIOSPHERE_MODULE_ID)
                            {
                                if (sec.IdxValueList[sec.IdxValueList.Count - 1] == AUDIOSPHERE_PARAM_ID_MEADIAINFO)
                                {
                                    // Only a successful removal marks the file as updated; a
                                    // failed one is passed over without a message.
                                    result = acdbFilePro.RemoveCalData(FILE_TYPE.FILE_TYPE_DEVICE_ABSENT, pri, sec);
                                    if (result == QSM_RESULT.SUCCESS)
                                    {
                                        updated = true;
                                    }
                                }
                                else
                                {
                                    // These two IDs are tried in this order for every AudioSphere
                                    // entry that is not MEDIAINFO. That includes entries already
                                    // under ENABLE or STRENGTH, which are then written again.
                                    List<uint> paramIDs = new List<uint>() { AUDIOSPHERE_PARAM_ID_ENABLE, AUDIOSPHERE_PARAM_ID_STRENGTH };

                                    // A new default-data repository is made for each matching
                                    // entry.
                                    SystemDefaultDataUtilityInterOp.ISystemDefaultDataRepository defDataProvider = null;

                                    //Create a instance of SystemDefaultDataRepository
                                    defDataProvider = new SystemDefaultDataUtilityInterOp.SystemDefaultDataRepositoryClass();

                                    uint[] moduleIDs = new uint[] { AUDIOSPHERE_MODULE_ID, 0x00000000 };
                                    string errStr = "";
                                    foreach (uint id in paramIDs)
                                    {
                                        moduleIDs[1] = id;

                                        uint defaultDataSize = 0;
                                        object parambytesObj = new object();

                                        //Get the size of default data if default data for the received param exists
                                        parambytesObj = defDataProvider.get_legacy_system_default_data_payload(out defaultDataSize, id, 0);

                                        // Only a non-zero size means a default payload exists.
                                        // Otherwise the parameter is skipped with no message and
                                        // the returned object is not cast.
                                        if (defaultDataSize > 0)
                                        {
                                            byte[] defDataBytes = (byte[])parambytesObj;

                                            //Update the param id for secondary index object
                                            List<uint> indexValueList = new List<uint>(sec.IdxValueList);
                                            // The copy leaves sec itself unchanged; only its last
                                            // value, the parameter ID, is swapped. For an entry
                                            // ending in module 0x00010916 and some other
                                            // parameter, this gives two new entries, ending first
                                            // in 0x00010918 and then in 0x00010917.
                                            indexValueList[indexValueList.Count - 1] = id;
                                            SecondaryIndices TmpSec = new SecondaryIndices(indexValueList.ToArray());

                                            //Add default data to GDB/UPT and MCS
                                            result = acdbFilePro.SetCalData(FILE_TYPE.FILE_TYPE_DEVICE_ABSENT, pri, TmpSec, defDataBytes, false);
                                            if (result != QSM_RESULT.SUCCESS)
                                            {
                                                conversionSummary += @"Error: " + errStr + @"\par ";
                                                // A failed write ends the loop over the two
                                                // parameters for this entry only; the remaining
                                                // secondary indices are still processed.
                                                break;
                                            }
                                            else
                                            {
                                                updated = true;

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // One summary line is added however many entries changed, and also when only MEDIAINFO
            // entries were removed.
            if (updated)
            {
                conversionSummary += @"--> Added support for Enable/Strength parameters in AudioSphere module. \par ";
            }
            return conversionSummary;
        }

        // A method to Compare two byte arrays
        public static bool comp_byte(byte[] a1, byte[] a2)
        {
            // The same reference, including two nulls, counts as equal; one null against a
            // non-null array does not.
            if (a1 == a2)
                return true;
            if (a1 == null || a2 == null)
                return false;
            if (a1.Length != a2.Length)
                return false;
            // Arrays of equal length are compared byte by byte, stopping at the first difference.
            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != a2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one topology list from two sources and stores it in the
        /// AVCS_CUSTOM_TOPOLOGIES_SEQUENCE global property. Topologies marked NewAdded='true' in
        /// the eight named areas of the given document come first, with one TopoInfo per area that
        /// has any. The file's existing AVCS_CUSTOM_TOPOLOGIES property is parsed and added after
        /// them. The lists are merged by topology ID, and the returned text reports conflicting
        /// module orders and whether anything was written.
        /// </summary>
        public static string UpdateAVCSCustomInfo(XmlDocument wspFileProcessorDoc, IACDBFileManager acdbFilePro)
        {
            string conversionSummaryStr = "";
            int idx = 0;
            // Maps each topology ID to the module bytes of its first occurrence among the XML
            // topologies.
            Dictionary<uint, byte[]> DupTopList = new Dictionary<uint, byte[]>();
            // IDs already reported as conflicting, so that each is reported only once.
            List<uint> uId = new List<uint>();

            List<TopoInfo> tInfoList = new List<TopoInfo>();

            // Looked up as a direct child of the document, so the area list must be the document's
            // root element; if it is not, no XML topologies are collected.
            XmlNode Areas = wspFileProcessorDoc.SelectSingleNode("AREA_LIST");

            //AudioReach Custom Topologies
            if (Areas != null)
            {
                //VOICE_COPP_TX
                XmlNodeList tList = Areas.SelectNodes("AREA[@name='VOICE_COPP_TX']/TOPOLOGY[@NewAdded='true']");
                TopoInfo tInfo = new TopoInfo();
                uint tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        // Topology and module IDs are parsed as base-16 strings; a missing or
                        // non-hex ID attribute throws.
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        // The four VOICE areas all tag their topologies with VOC_COPP_TX and the
                        // four AUDIO areas with AUDIO_COPP_TX, so the area name itself is not kept
                        // in the TopoDef.
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    // TopologyCount equals the number of NewAdded topologies in this area; an area
                    // with none adds no TopoInfo at all.
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //VOICE_POPP_TX
                tList = Areas.SelectNodes("AREA[@name='VOICE_POPP_TX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //VOICE_COPP_RX
                tList = Areas.SelectNodes("AREA[@name='VOICE_COPP_RX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //VOICE_POPP_RX
                tList = Areas.SelectNodes("AREA[@name='VOICE_POPP_RX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //AUDIO_POPP_TX
                tList = Areas.SelectNodes("AREA[@name='AUDIO_POPP_TX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AUDIO_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //AUDIO_POPP_RX
                tList = Areas.SelectNodes("AREA[@name='AUDIO_POPP_RX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AUDIO_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //AUDIO_COPP_RX
                tList = Areas.SelectNodes("AREA[@name='AUDIO_COPP_RX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AUDIO_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }

                //AUDIO_COPP_TX
                tList = Areas.SelectNodes("AREA[@name='AUDIO_COPP_TX']/TOPOLOGY[@NewAdded='true']");
                tInfo = new TopoInfo();
                tCount = 0;
                if (tList != null && tList.Count > 0)
                {
                    foreach (XmlNode tNode in tList)
                    {
                        tCount += 1;
                        TopoDef tDef = new TopoDef();
                        tDef.topId = System.Convert.ToUInt32(tNode.Attributes["ID"].Value, 16);
                        XmlNodeList tModList = tNode.SelectNodes("Block");
                        tDef.noOfModules = (uint)tModList.Count;
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AUDIO_COPP_TX;
                        foreach (XmlNode tModNode in tModList)
                        {
                            TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(tModNode.Attributes["ID"].Value, 16));
                            tDef.pModDefs.Add(tModInfo);
                        }
                        tInfo.TopList.Add(tDef);
                    }
                    tInfo.TopologyCount = tCount;
                    tInfoList.Add(tInfo);
                }
            }

            //Check for dups: report if different ordering detected
            if (tInfoList.Count > 0)
            {
                // Only the XML topologies are compared here, since the data already stored in the
                // file is added to tInfoList later.
                foreach (TopoInfo tInfo in tInfoList)
                {
                    foreach (TopoDef tDef in tInfo.TopList)
                    {
                        byte[] pModBytes;
                        if (DupTopList.ContainsKey(tDef.topId))
                        {
                            if (DupTopList.TryGetValue(tDef.topId, out pModBytes))
                            {
                                // A repeated ID with the same module bytes is passed over
                                // silently, while a different order is reported. The first
                                // definition wins later, in the merge, which keeps the first
                                // TopoDef seen for each ID.
                                if (comp_byte(pModBytes, tDef.GetAllModuleBytes()) == false)
                                {
                                    //Error - Dup Custom topo with different sequence - drop it
                                    if (!uId.Contains(tDef.topId))
                                    {
                                        uId.Add(tDef.topId);
                                        conversionSummaryStr += "--> Duplicate ordering detected with different sequence for topologyID - 0x" + tDef.topId.ToString("x") + "." +
                                                                "  Keeping the first sequence detected ";
                                        conversionSummaryStr += @" \par";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The first occurrence of an ID fixes the bytes that later occurrences
                            // are compared against.
                            DupTopList.Add(tDef.topId, tDef.GetAllModuleBytes());
                        }
                    }
                }
            }

            //Now look for already existing info in ACDB
            byte[] Data;
            // The existing custom topologies are read from AVCS_CUSTOM_TOPOLOGIES, but the merged
            // result is written to AVCS_CUSTOM_TOPOLOGIES_SEQUENCE.
            acdbFilePro.GetGlobalPropertyData((uint)AcdbPropertyInfo.AVCS_CUSTOM_TOPOLOGIES, out Data);

            // Anything no longer than the 8-byte header, a skipped value and the topology count,
            // is treated as having no stored topologies.
            if (Data != null && Data.Length > 8)
            {
                idx = 0;

                TopoInfo tInfo = new TopoInfo();

                //ignore MID
                System.Convert.ToUInt32(BitConverter.ToUInt32(Data, idx));
                idx += 4;

                tInfo.TopologyCount = System.Convert.ToUInt32(BitConverter.ToUInt32(Data, idx));
                idx += 4;

                // Each record is read as 4 skipped bytes, the topology ID, a length-prefixed
                // string that is skipped, a length-prefixed area name, 4 skipped bytes, the module
                // count, then 8 bytes per module. With both strings 4 bytes long, a record
                // starting at offset 8 has its ID at 12, its area name at 28 to 31, its module
                // count at 36 and its modules from 40.
                for (int i = 0; i < tInfo.TopologyCount; i++)
                {
                    TopoDef tDef = new TopoDef();
                    idx += 4;

                    tDef.topId = System.Convert.ToUInt32(BitConverter.ToUInt32(Data, idx));
                    idx += 4;

                    int StringLength = System.BitConverter.ToInt32(Data, idx);
                    idx += 4;

                    idx += StringLength;

                    StringLength = System.BitConverter.ToInt32(Data, idx);
                    idx += 4;

                    byte[] StringBytes = new byte[StringLength];
                    Buffer.BlockCopy(Data, idx, StringBytes, 0, StringLength);
                    // Area names map to config values: both VOICE_COPP names to VOC_COPP_TX, the
                    // four AUDIO names to AUDIO_COPP_TX, both AFE names to AFE_TX and LSM to LSM.
                    // Any other name leaves topo_config untouched here.
                    string AreaStr = ConverterUtils.ConvertBytesToString(StringBytes);

                    //Convert this to ID enum
                    if (AreaStr == "VOICE_COPP_TX" || AreaStr == "VOICE_COPP_RX")
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX;
                    else if (AreaStr == "AUDIO_COPP_TX" || AreaStr == "AUDIO_COPP_RX" ||
                             AreaStr == "AUDIO_POPP_TX" || AreaStr == "AUDIO_POPP_RX")
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AUDIO_COPP_TX;
                    else if (AreaStr == "AFE_TX" || AreaStr == "AFE_RX")
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.AFE_TX;
                    else if (AreaStr == "LSM")
                        tDef.topo_config = (uint)AVCS_TOPO_CONFIG.LSM;

                    idx += StringLength;

                    idx += 4;

                    tDef.noOfModules = System.Convert.ToUInt32(BitConverter.ToUInt32(Data, idx));
                    idx += 4;

                    for (int j = 0; j < tDef.noOfModules; j++)
                    {
                        // Only the module ID is kept; the instance ID that follows each one is
                        // skipped.
                        TopoModuleInfo tModInfo = new TopoModuleInfo(System.Convert.ToUInt32(BitConverter.ToUInt32(Data, idx)));
                        idx += 4;

                        /* Instance ID */
                        idx += 4;

                        tDef.pModDefs.Add(tModInfo);
                    }
                    tInfo.TopList.Add(tDef);
                }
                // Stored topologies go after all XML ones, so for an ID present in both, the merge
                // keeps the XML module list.
                tInfoList.Add(tInfo);
            }

            //Merge all the configs into one
            if (tInfoList.Count > 0)
            {
                TopoInfo tInfo = new TopoInfo();
                List<TopoDef> tDefList = new List<TopoDef>();
                uint tCount = 0;
                foreach (TopoInfo tInfoX in tInfoList)
                {
                    // tCount starts as the sum of all per-area counts and drops by one for each
                    // repeated ID. With 3 XML topologies and 2 stored ones sharing one ID, it ends
                    // at 5 − 1 = 4.
                    tCount += tInfoX.TopologyCount;
                    foreach (TopoDef tDef in tInfoX.TopList)
                    {
                        bool found = false;
                        if (tDefList.Count > 0)
                        {
                            for (int j = 0; j < tDefList.Count; j++)
                            {
                                if (tDef.topId == tDefList[j].topId)
                                {
                                    found = true;
                                    // The bit to test is picked from the incoming config. AFE_TX,
                                    // LSM and VOC_COPP_TX map to their TopoConfigIndex entry, and
                                    // any other config, AUDIO_COPP_TX included, tests bit 0.
                                    int tempBitNum = 0;
                                    if (tDef.topo_config == (uint)AVCS_TOPO_CONFIG.AFE_TX)
                                        tempBitNum = (int)TopoConfigIndex.AFE_TX;
                                    else if (tDef.topo_config == (uint)AVCS_TOPO_CONFIG.LSM)
                                        tempBitNum = (int)TopoConfigIndex.LSM;
                                    else if (tDef.topo_config == (uint)AVCS_TOPO_CONFIG.VOC_COPP_TX)
                                        tempBitNum = (int)TopoConfigIndex.COPP_TX;

                                    // (int)Math.Pow(2, n) is the mask 1 << n. If the kept entry
                                    // lacks that bit, the incoming config value is added to it, so
                                    // the entry collects one config per area type it appears in.
                                    // If the bit is already set, nothing changes.
                                    if ((tDefList[j].topo_config & (int)Math.Pow(2, tempBitNum)) == 0)
                                        tDefList[j].topo_config += (tDef.topo_config);

                                    // A repeated ID is never added to tDefList, so each ID appears
                                    // once in the stored list.
                                    tCount -= 1;
                                    break;
                                }
                            }
                            if (found == false)
                                tDefList.Add(tDef);
                        }
                        else
                            tDefList.Add(tDef);
                    }
                }
                tInfo.TopologyCount = tCount;
                tInfo.TopList.AddRange(tDefList);
                // The merged list is serialized by TopoInfo.GetAllBytes and wrapped before being
                // written as the file's global property.
                AVCSTopologySeqInfo topoSeqInfo = new AVCSTopologySeqInfo(tInfo.GetAllBytes());
                acdbFilePro.SetGlobalPropertyData((uint)AcdbPropertyInfo.AVCS_CUSTOM_TOPOLOGIES_SEQUENCE, topoSeqInfo);
                // Reported whenever any topology was found, from the XML or from the file, even if
                // no ID was new.
                conversionSummaryStr += "--> Added AVCS Custom topology info for existing Audio/Voice/AFE/LSM Custom topologies  \\par \\par ";
            }
            return conversionSummaryStr;
        }

        /// <summary>
        /// Same pattern as the AudioSphere update in ConvertVers, but for the high-THD resampler
        /// block. The summary is appended to the caller's string, and the return value tells
        /// whether the module update returned code 0.
        /// </summary>
        public static bool UpdateResampler_Module(IQACTSessionManager sessionManager, ref string ConversionSummary)
        {
            QSMResult result = new QSMResult();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_HIGH_THD_RESAMPLER\" ID=\"0x00010719\" version=\"2\" type=\"BOTH\" /></BLOCK_LIST>");

            foreach (XmlNode blockNode in doc.FirstChild)
            {
                result = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(blockNode.Attributes["ID"].Value), blockNode, false);
            }

            // Building Conversion Summary
            if (result.Code == 0)
            {
                string modUpdateStr = @"--> Updated AUDIO_HIGH_THD_RESAMPLER module version. \par ";
                ConversionSummary += @"Input: Workspace file \par ";
                ConversionSummary += modUpdateStr;
                ConversionSummary += @"\par ";
                // True only when the update returned code 0; on failure the caller's string is
                // left as it was.
                return true;
            }
            return false;
        }

    }
}
