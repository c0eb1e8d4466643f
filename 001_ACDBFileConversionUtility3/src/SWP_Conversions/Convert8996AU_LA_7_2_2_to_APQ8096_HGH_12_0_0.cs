/*
 * Converts a calibration session, its workspace and its ACDB files, between two software versions
 * through ConvertVers, which runs a fixed series of steps on one session manager. Those steps are
 * delegated module removals and updates, workspace block and topology edits, AVS deprecation,
 * instance IDs for area definitions, and migration of selected calibration tables into instance-ID
 * tables with a zero instance ID inserted into their indices. It then rewrites the AVCS topology
 * property with instance and processor IDs and registers modules from embedded AVS XML and the
 * workspace file. InitializeSessionData must fill m_sessionMidPidMap before
 * ValidateWithSessionModule runs.
 */
using System;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Xml;
using obviro.mm.avt.UtilityLib;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using obviro.mm.avt.UtilityLib.Parsers;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    /// <summary>
    /// Converter whose FromVersion and ToVersion identify the source and target software versions.
    /// ConvertVers is the entry point, and the private and table methods are steps it calls. An
    /// instance keeps per-run state in tableListMap and m_sessionMidPidMap.
    /// </summary>
    public class Convert8996AU_LA_7_2_2_to_APQ8096_HGH_12_0_0 : SWPConverter
    {
        /// <summary>
        /// Source-table IDs. Each value is cast to uint and passed as the table ID to the file
        /// manager when old indices and data are read and when the table is removed.
        /// </summary>
        public enum TABLE_OLD
        {
            AUDPROC_TBL_ID = 1,
            AUDPROCGAINDEPENDENT_TBL_ID = 2,
            AFECMN_TBL_ID = 9,
            AUDSTRM_TBL_ID = 4,
            LSM_TBL_ID = 14,
            VOCPROC_DYN_TBL_ID = 23,
            VOCPROC_STAT_TBL_ID = 24,
            VOCSTRM_TBL_ID = 25
        }; 

        /// <summary>
        /// Instance-ID table IDs that receive the copied data. InitializeTableDefMap pairs each one
        /// with a TABLE_OLD value, and the cast value is what AddTable and SetCalData receive.
        /// </summary>
        public enum TABLE_NEW
        {
            AUDPROC_INST_TBL_ID = 40,
            AUDPROCGAINDEPENDENT_INST_TBL_ID = 41,
            AFECMN_INST_TBL_ID = 42,
            AUDSTRM_INST_TBL_ID = 43,
            LSM_INST_TBL_ID = 44,
            VOCSTRM_INST_TBL_ID = 45,
            VOCPROC_DYN_INST_TBL_ID = 46,
            VOCPROC_STAT_INST_TBL_ID = 47
        }; 

        /// <summary>
        /// Module IDs passed to ReplaceModule in ConvertVers. Both are replaced with the same block
        /// definition parsed there.
        /// </summary>
        public static uint TX_VOICE_FPECNS_QM = 0x00010F08;
        public static uint TX_VOICE_FLUENCE_PROV2 = 0x00010F17;
        public static uint TX_VOICE_PARAM_FSTV = 0x00010EA9;
        public static uint VOICE_TX_QuadMicFluence = 0x00010F75;
        public static uint VOICE_TX_QM_FLUENCE_PROV2 = 0x00010F87;
        /// <summary>
        /// Keys of the inner dictionary in m_sessionMidPidMap. CALIBRATION lists a module's
        /// DATA_VIEW parameters, and RTC lists the RT_VIEW parameters that have no DATA_VIEW entry
        /// with the same I_id.
        /// </summary>
        private enum PID_TYPE
        {
            CALIBRATION = 0,
            RTC = 1,
            RTC_ONLY = 2,
        }

        /// <summary>
        /// One module entry of the V3 topology layout. It is serialized as a 4-byte modId followed
        /// by a 2-byte instanceId and a 2-byte processorID, 8 bytes in all.
        /// </summary>
        public class TopoModuleInstanceInfo
        {
            public uint modId;
            public UInt16 instanceId;
            public UInt16 processorID;

            public TopoModuleInstanceInfo()
            {
                this.modId = 0;
                this.instanceId = 0;
                // Every converted entry carries these defaults of instance 0 and processor 1,
                // because UpdateAVCSstructureWithProcIDs assigns only modId.
                this.processorID = 1;
            }
        }

        /// <summary>
        /// One topology of the V3 layout: four uint header fields (16 bytes) followed by the module
        /// entries. noOfModules is serialized as stored and is not recomputed from pModDefs, so
        /// callers must keep the two in step.
        /// </summary>
        public class TopoDef_V3
        {
            public uint version;
            public uint topId;
            public uint topo_config;
            public uint noOfModules;
            public List<TopoModuleInstanceInfo> pModDefs;

            public TopoDef_V3()
            {
                this.version = 0;
                this.topo_config = 0;
                this.topId = 0;
                this.noOfModules = 0;
                this.pModDefs = new List<TopoModuleInstanceInfo>();
            }

            //! All module IDs in byte format
            public byte[] GetAllModuleBytes()
            {
                // Entries are concatenated in list order, 8 bytes each, in BitConverter's machine
                // byte order. For example, three modules give a 24-byte array and an empty list
                // gives an empty array.
                List<byte> byteList = new List<byte>();

                foreach (TopoModuleInstanceInfo m in this.pModDefs)
                {
                    byteList.AddRange(BitConverter.GetBytes(m.modId));
                    byteList.AddRange(BitConverter.GetBytes(m.instanceId));
                    byteList.AddRange(BitConverter.GetBytes(m.processorID));
                }

                return byteList.ToArray();
            }
        }

        /// <summary>
        /// The whole V3 topology blob: a uint topology count followed by each TopoDef_V3 header and
        /// its module entries.
        /// </summary>
        public class TopoInfo_V3
        {
            public uint noOfTopologies;
            public List<TopoDef_V3> pTopDefs;

            public TopoInfo_V3()
            {
                this.noOfTopologies = 0;
                this.pTopDefs = new List<TopoDef_V3>();
            }

            public byte[] GetAllBytes()
            {
                // Layout example: one topology with two modules gives 4 count bytes, 16 header
                // bytes and 2 × 8 module bytes, 36 bytes in all.
                List<byte> byteList = new List<byte>();

                // With a zero count nothing is written, not even the count itself, so the result
                // is empty even if pTopDefs holds entries. Otherwise pTopDefs is walked in full
                // whatever noOfTopologies says.
                if (this.noOfTopologies > 0)
                {
                    byteList.AddRange(BitConverter.GetBytes(this.noOfTopologies));

                    foreach (TopoDef_V3 td3 in this.pTopDefs)
                    {
                        byteList.AddRange(BitConverter.GetBytes(td3.version));
                        byteList.AddRange(BitConverter.GetBytes(td3.topId));
                        byteList.AddRange(BitConverter.GetBytes(td3.topo_config));
                        byteList.AddRange(BitConverter.GetBytes(td3.noOfModules));

                        foreach (TopoModuleInstanceInfo m in td3.pModDefs)
                        {
                            byteList.AddRange(BitConverter.GetBytes(m.modId));
                            byteList.AddRange(BitConverter.GetBytes(m.instanceId));
                            byteList.AddRange(BitConverter.GetBytes(m.processorID));
                        }
                    }
                }

                return byteList.ToArray();
            }
        }

        /// <summary>
        /// Per module ID, the session's calibration and RTC-only parameter nodes that are still
        /// waiting for a match. ValidateWithSessionModule removes each node it matches and then the
        /// whole module entry. Leftover nodes are therefore reported as absent from the AVS XML,
        /// and a second validation of the same ID reports the module as not found in the session.
        /// </summary>
        private Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>> m_sessionMidPidMap = new Dictionary<uint, Dictionary<PID_TYPE, List<XmlNode>>>();
        /// <summary>
        /// Module ID whose version is read near the end of the workspace steps. When the session
        /// returns a version, the block with this ID is set to version 0.
        /// </summary>
        private uint audio_air_moduel_id = 0x00010716;

        /// <summary>
        /// Used in the deprecated-module list, for the version queries, and for the topology lookup
        /// that feeds the DS1AP data update.
        /// </summary>
        private const uint DS1AP_MODULE = 0x00010775;

        /// <summary>
        /// Old-to-new table pairs read by AddNewTables, ParseAndUpdateTables and RemoveTables.
        /// Dictionary.Add throws on a key that is already present, so the map has to be empty
        /// before InitializeTableDefMap fills it.
        /// </summary>
        public Dictionary<TABLE_OLD, TABLE_NEW> tableListMap = new Dictionary<TABLE_OLD, TABLE_NEW>();
        /// <summary>
        ///  Constructor
        /// </summary>
        public Convert8996AU_LA_7_2_2_to_APQ8096_HGH_12_0_0()
        {
            // AddModulesFromAVSXmls later tests this name for an "LA." or "WP." substring to
            // choose which embedded resources to skip.
            FromVersion.SWPName = "MSM8996AU.LA.0.9";
            FromVersion.Major = 7;
            FromVersion.Minor = 2;
            FromVersion.Revision = 2;
            FromVersion.CplInfo = null;

            // ConvertVers builds the AcdbVersionInfo written to every ACDB file from these fields
            // plus the first file's codec name.
            ToVersion.SWPName = "APQ8096AU.HGH.1.0";
            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public static string UpdateAVCSstructureWithProcIDs(IACDBFileManager acdbFilePro)
        {
            // Returns RTF summary text. It holds a success line only when both the read and the
            // write succeed, and it is empty when either returns a non-success code. When an
            // exception is thrown it holds red error text with the stack trace.
            string retStr = "";

            try
            {
                byte[] AVCSSequenceData = null;
                byte[] AVCSGlobalData = null;

                QSMResult qsmRes = acdbFilePro.GetAVCSTopInfo(out AVCSSequenceData);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    // TopoInfo parses the existing AVCS blob, and its topologies are copied one by
                    // one into V3 objects, keeping topology and module order.
                    TopoInfo ti = new TopoInfo(AVCSSequenceData);
                    TopoInfo_V3 ti3 = new TopoInfo_V3();

                    ti3.noOfTopologies = ti.TopologyCount;

                    foreach (TopoDef td in ti.TopList)
                    {
                        TopoDef_V3 td3 = new TopoDef_V3();

                        td3.topId = td.topId;
                        // Every rewritten topology gets version 2 whatever its source version.
                        // topo_config and the module count are copied unchanged.
                        td3.version = 2;
                        td3.topo_config = td.topo_config;
                        // The count is copied, not recounted. GetAllBytes writes it ahead of the
                        // entries built below, so a reader sizes the entry list by this value.
                        td3.noOfModules = td.noOfModules;

                        foreach (TopoModuleInfo m in td.ModInfoList)
                        {
                            TopoModuleInstanceInfo ti4 = new TopoModuleInstanceInfo();
                            // Only the module ID is carried over. Instance ID 0 and processor ID 1
                            // come from the TopoModuleInstanceInfo constructor.
                            ti4.modId = m.modId;

                            td3.pModDefs.Add(ti4);
                        }

                        ti3.pTopDefs.Add(td3);
                    }

                    AVCSGlobalData = ti3.GetAllBytes();

                    // The serialized V3 bytes replace the data under the V3 AVCS topology
                    // property. A failed write leaves retStr empty, with no error text.
                    PropertyData pdata = new AVCSTopoSeqWithProcIDInfo(AVCSGlobalData);

                    qsmRes = acdbFilePro.SetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3, pdata);
                    if (qsmRes.Code == QSM_RESULT.SUCCESS)
                    {
                        retStr += "--> Updated AVCS structure with instance ID support. \\par ";
                    }
                }
            }
            catch (Exception e)
            {
                // RTF colour table with entry 1 black and entry 2 red. \cf2 switches the error
                // text to red and \cf1 restores black.
                retStr += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                retStr += "\\cf2 ";
                retStr += "Failed updating custom topologies! \\par Error: " + e.StackTrace;
                retStr += "\\cf1 \\par \\par ";
            }

            return retStr;
        } 

        /// <summary>
        /// Maps the various table with respective instance-ID based tables
        /// </summary>
        /// <returns></returns>
        private void InitializeTableDefMap()
        {
            // Eight pairs, one for each TABLE_OLD value. ConvertVers calls this first on an empty
            // map and later again after clearing it.
            tableListMap.Add(TABLE_OLD.AUDPROC_TBL_ID, TABLE_NEW.AUDPROC_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.AUDPROCGAINDEPENDENT_TBL_ID, TABLE_NEW.AUDPROCGAINDEPENDENT_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.AFECMN_TBL_ID, TABLE_NEW.AFECMN_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.AUDSTRM_TBL_ID, TABLE_NEW.AUDSTRM_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.LSM_TBL_ID, TABLE_NEW.LSM_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.VOCPROC_STAT_TBL_ID, TABLE_NEW.VOCPROC_STAT_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.VOCPROC_DYN_TBL_ID, TABLE_NEW.VOCPROC_DYN_INST_TBL_ID);
            tableListMap.Add(TABLE_OLD.VOCSTRM_TBL_ID, TABLE_NEW.VOCSTRM_INST_TBL_ID);
        }
        /// <summary>
        /// Adds the new instance-ID based tables and parses them
        /// </summary>
        /// <returns></returns>
        public QSMResult AddNewTables(IQACTSessionManager sessionMgr, IACDBFileManager acdbFilePro, AcdbVersionInfo acdbVerInfo, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            // Adds every new table, then parses the calibration tables with the target version's
            // definitions so that ParseAndUpdateTables can address the new IDs. The new tables
            // must exist before any data is copied into them.
            QSMResult qsmRes = new QSMResult();

            foreach (TABLE_OLD oldTbl in tblListMap.Keys)
            {
                // The loop does not stop when an add fails. The failing table name is logged, the
                // next pair is tried, and qsmRes.Code is reassigned on every pass.
                qsmRes.Code = acdbFilePro.AddTable((uint)tblListMap[oldTbl]);
                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                {
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot add " + Enum.GetName(typeof(TABLE_NEW), tblListMap[oldTbl]));
                }
            }

            TableDefinitions tblDef;
            // Definitions are requested for the target version info, not the source one. The
            // call's result is not checked before ParseCalTables uses the tblDef it assigned.
            sessionMgr.GetAnyTableDefinition(acdbVerInfo, out tblDef);

            acdbFilePro.ParseCalTables(ref qsmRes, tblDef, PARSE_MODE.JIT);
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot parse new tables.");
            }
            return qsmRes;
        }
        /// <summary>
        /// Removes old tables
        /// </summary>
        /// <param name="acdbFilePro"></param>
        /// <param name="tblListMap"></param>
        /// <returns></returns>
        public QSMResult RemoveTables(IACDBFileManager acdbFilePro, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            // Removes the tables named by the map's keys, which are the old IDs. It must run after
            // ParseAndUpdateTables, which still reads calibration data from them. Each call
            // overwrites qsmRes.Code, and each outcome is logged as success or error.
            QSMResult qsmRes = new QSMResult();

            foreach (TABLE_OLD oldTbl in tblListMap.Keys)
            {
                qsmRes.Code = acdbFilePro.RemoveTable((uint)oldTbl);
                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    qsmRes.LogSuccess();
                }
                else
                {
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot remove " + Enum.GetName(typeof(TABLE_OLD), oldTbl));
                }
            }
            return qsmRes;
        }
        /// <summary>
        /// Gets data of the old tables, adds instance IDs to it and updates the new tables
        /// </summary>
        /// <returns></returns>
        private QSMResult ParseAndUpdateTables(IACDBFileManager acdbFilePro, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            // Copies calibration data from each old table to its paired new table, adding an
            // instance ID of 0 to the indices on the way. Code starts as SUCCESS but is reassigned
            // by each GetCalData and SetCalData call, so the returned Code reflects the last call.
            // Per-entry write failures also go to ConversionSummary.
            QSMResult qsmRes = new QSMResult();
            qsmRes.Code = QSM_RESULT.SUCCESS;

            foreach (TABLE_OLD oldTbl in tblListMap.Keys)
            {
                try
                {
                    List<PrimaryIndices> primeIdxListOld = null;
                    // The old and new primary index lists are fetched separately. Further down,
                    // the new table's list is walked in step with the old one.
                    acdbFilePro.GetPrimeIndicesList((uint)oldTbl, out primeIdxListOld);

                    List<PrimaryIndices> primeIdxListNew = null;
                    acdbFilePro.GetPrimeIndicesList((uint)tblListMap[oldTbl], out primeIdxListNew);

                    // A new table that has no primary indices yet takes the old table's list. The
                    // i-th old primary index is then written under that same primary index in the
                    // new table.
                    if (primeIdxListNew.Count == 0)
                    {
                        primeIdxListNew.AddRange(primeIdxListOld);
                    }

                    if ((primeIdxListOld != null) && (primeIdxListOld.Count > 0))
                    {
                        List<SecondaryIndices> secIdxListOld = null;

                        // The enumerator is advanced once here and once after each old primary
                        // index. Current therefore pairs the i-th old primary index with the i-th
                        // new one.
                        List<PrimaryIndices>.Enumerator newPrimeIdxListEnum = primeIdxListNew.GetEnumerator();
                        newPrimeIdxListEnum.MoveNext();

                        foreach (PrimaryIndices primIdxOld in primeIdxListOld)
                        {
                            secIdxListOld = new List<SecondaryIndices>();
                            acdbFilePro.GetSecondaryIndicesList((uint)oldTbl, primIdxOld, out secIdxListOld);

                            if (secIdxListOld != null)
                            {
                                foreach (SecondaryIndices secIdxOld in secIdxListOld)
                                {
                                    byte[] calData = null;

                                    // Entries that return no data are skipped. Otherwise the
                                    // GetCalData result code is replaced by the SetCalData result
                                    // that follows.
                                    qsmRes.Code = acdbFilePro.GetCalData((uint)oldTbl, primIdxOld, secIdxOld, out calData);
                                    if (calData != null)
                                    {
                                        // Voice-stream data keeps its secondary indices and gets
                                        // the instance ID appended to its primary indices; for
                                        // example, primary values [a, b] become [a, b, 0].
                                        if (tblListMap[oldTbl] == TABLE_NEW.VOCSTRM_INST_TBL_ID)
                                        {
                                            List<uint> newIds = new List<uint>(primIdxOld.IdxValueList);
                                            newIds.Add(0);

                                            PrimaryIndices primitiveIdx = new PrimaryIndices(newIds.ToArray()); ;

                                            qsmRes.Code = acdbFilePro.SetCalData((uint)tblListMap[oldTbl], primitiveIdx, secIdxOld, calData, true);
                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                this.ConversionSummary += "Unable to set data for " + tblListMap[oldTbl] + "\\par";
                                            }
                                        }
                                        else
                                        {
                                            // All other tables use the paired new primary index
                                            // and get the instance ID inserted before the last
                                            // secondary value: [m, p] becomes [m, 0, p], and [d,
                                            // m, p] becomes [d, m, 0, p].
                                            List<uint> newIds = new List<uint>(secIdxOld.IdxValueList);
                                                 
                                                 // Entries with fewer than two secondary values are
                                                 // not copied to the new table.
                                                 if(secIdxOld.IdxValueList.Count >=2){
                                            newIds.Insert(newIds.Count - 1, 0);    // add 0 instance ID for in path
                                        
                                            SecondaryIndices primitiveIdx = new SecondaryIndices(newIds.ToArray()); ;

                                            // Written under the paired new primary index rather
                                            // than primIdxOld. For a new table that started empty,
                                            // the two are the same entries.
                                            qsmRes.Code = acdbFilePro.SetCalData((uint)tblListMap[oldTbl], newPrimeIdxListEnum.Current, primitiveIdx, calData, true);
                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                this.ConversionSummary += "Unable to set data for " + tblListMap[oldTbl] + "\\par";
                                            }
                                    }
                                }
                            }
                                }
                            }
                            newPrimeIdxListEnum.MoveNext();
                        }
                    }
                }
                catch (Exception)
                {
                    // An exception for one table logs that table's new name and moves on to the
                    // next pair, so later tables are still copied.
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to add data for " + Enum.GetName(typeof(TABLE_NEW), tblListMap[oldTbl]));
                }
            }

            return qsmRes;
        }

        /// <summary>
        /// Converts \b config objects \b from \e MSM8996AU.LA.0.9 \b to \e APQ8096AU.HGH.1.0
        /// </summary>
        /// <param name="sessionManager"></param>
        /// <returns></returns>
        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            // Result flag. Failing steps set it to false or AND a helper's result into it, and a
            // failure does not stop the later steps from running.
            bool retVal = true;

            // Modules removed from each audio/voice ACDB file through a shared helper, and later
            // from the workspace's ADSP block list.
            List<uint> deprecatedModules = new List<uint>(new uint[] { 
                                                                    0x00010C39,
                                                                    0x00010C27,
                                                                    0x000108D6,
                                                                    0x00010721,
                                                                    0x00010F08,
                                                                    DS1AP_MODULE                                    // AUDIO_DS1AP
                                                                    });
            
            QSMResult qsmRes = new QSMResult();

            List<IACDBFileManager> acdbFilePros = null;
            sessionManager.GetACDBFileManagers(out acdbFilePros);

            // to get the codec info for output
            IACDBVersionInfo AcdbInfo = null;
            // With no ACDB file the method returns false before any workspace change. Otherwise
            // the first file supplies the codec name for the target version info used for every
            // file.
            if (acdbFilePros.Count > 0)
            {
                AcdbInfo = acdbFilePros[0].FileInfo.VersionInfo;
            }
            else
            {
                this.ConversionSummary += "No input acdb file is found. \\par ";

                return false;
            }

            AcdbVersionInfo toVerInfo = null;
            toVerInfo = new AcdbVersionInfo(this.ToVersion.SWPName, this.ToVersion.Major, this.ToVersion.Minor, this.ToVersion.Revision, AcdbInfo.CodecName, this.ToVersion.CplInfo);
            // Second module list, removed from audio/voice ACDB files by a helper and from the
            // workspace's ADSP block list.
            List<uint> removedModules = new List<uint>(new uint[] { 
                                                                    0x00010EED,
                                                                    0x00010EFD,
                                                                    0x00010EFE,
                                                                    0x00010EF8
                                                                    });

            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                // Per-file updates run only for audio/voice ACDB files. Each delegated helper
                // returns summary text, which is appended in the order the helpers are called.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_0_to_9_0_1.RemoveUnsupportedModules(acdbFilePro,
                                                                                                deprecatedModules);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.removeUnsupportedModules(acdbFilePro, removedModules);

                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1module_with_V2(acdbFilePro);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateFluenceProV1topo_with_V2(acdbFilePro);
                    this.ConversionSummary += Convert_8996_7_1_0_to_8998_9_0_0.DeprecateFPROV2EnchancedSpacialFilterSupport(acdbFilePro);

                    // Voice tables with these IDs are deleted. A failure is ANDed into retVal and
                    // reported, and the remaining per-file steps still run.
                    List<uint> voiceTablesToBeDeleted = new List<uint>(new uint[] {
                    5u,
                    6u,
                    18u
                    });

                    bool removed = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, voiceTablesToBeDeleted);
                    retVal &= removed;
                    if (removed)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }

                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateBASSBoost(sessionManager, acdbFilePro);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.AudioSphereInterfaceUpdates(acdbFilePro);
                    // Table IDs passed one at a time to the fluence update. Any false result
                    // clears retVal.
                    List<uint> TablesToBeUpdated = new List<uint>(new uint[] {1u,
                    5u,
                    23u,
                    24u});
                    foreach (uint tableId in TablesToBeUpdated)
                    {
                        if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                        {
                            retVal &= ACDB_Conversions.Convert_9_0_5_to_9_0_6.updateFluence_v6_to_v7(sessionManager, acdbFilePro, tableId);
                        }
                    }
                    uint? moduleVer;
                    // The DS1AP version and the list of topologies containing DS1AP are read from
                    // the session, not from this file, so the same values apply to every ACDB
                    // file.
                    sessionManager.GetModuleVersion(DS1AP_MODULE, out moduleVer);
                    List<uint> topologyIDList = ACDB_Conversions.Convert_9_0_6_to_9_0_7.GetTopologyListContainingModule(sessionManager, DS1AP_MODULE);
                    // DS1AP data updates run only when the session reports module version 0.
                    // Nothing is updated if no version was returned.
                    if (moduleVer.HasValue && moduleVer.Value == 0)
                    {
                        this.ConversionSummary += ACDB_Conversions.Convert_9_0_6_to_9_0_7.DS1AP_Updates(acdbFilePro, topologyIDList);
                    }
                    // Runs for every audio/voice file, independent of the DS1AP version gate
                    // above.
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_10_to_9_0_11.CorrectMadVersion(acdbFilePro);
                }
                else if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {                    
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_1_to_9_0_2.removeTimewrapModule(acdbFilePro);
                    List<uint> voiceTablesToBeDeleted = new List<uint>(new uint[] {
                    7u});
                    retVal = ACDB_Conversions.Convert_9_0_1_to_9_0_2.RemoveOldVoiceTables(acdbFilePro, sessionManager, voiceTablesToBeDeleted);
                    if (retVal)
                    {
                        this.ConversionSummary += "--> Deleted data for old voice tables \\par";
                    }
                    else
                    {
                        this.ConversionSummary += "-->Failed to delete data for old voice tables \\par";
                    }
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_2_to_9_0_3.UpdateWorkspaceforTimeWarpModule(sessionManager, acdbFilePro);
                    XmlNode areaNode;
                    sessionManager.GetAllAreaDefinitions(out areaNode);
                    XmlDocument xmlDocument = new XmlDocument();
                    XmlNode importedNode = xmlDocument.ImportNode(areaNode, true);
                    xmlDocument.AppendChild(importedNode);
                    this.ConversionSummary += ACDB_Conversions.Convert_9_0_4_to_9_0_5.UpdateAVCSCustomInfo(xmlDocument, acdbFilePro);
                    this.ConversionSummary += Convert_8996_7_0_7_to_8998_9_0_0.updateAVCSstructure(acdbFilePro,
                                                                                                   removedModules);
                    
                }
            }

            // Workspace conversions.
            try
            {
                #region Remove unsupported modules from Workspace file.
                // modulesSummary stays empty for both removals, so on success only the workspace
                // header and a paragraph break are appended.
                string modulesSummary = "";
                qsmRes = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, removedModules);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                    retVal = false;
                }

                modulesSummary = "";
                // This second pass removes the deprecated list from the ADSP blocks. Each pass
                // clears retVal on its own failure.
                qsmRes = sessionManager.RemoveUnsupportedModules(DSP_TYPE.ADSP, deprecatedModules);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to remove deprecated modules in Workspace file. \\par";
                    retVal = false;
                }
                #endregion

                #region Add new module and topology
                // TX_VOICE_FPECNS_QM, TX_VOICE_FLUENCE_PROV2
                XmlDocument doc = new XmlDocument();
                // One block definition, named TX_VOICE_FLUENCE_PROV2 with version 4, replaces both
                // module IDs below.
                doc.LoadXml("<Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" type=\"TX\" version=\"4\"/>");

                // update 2 existing modules 
                qsmRes = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FPECNS_QM, doc.FirstChild);
                // The first ReplaceModule result is overwritten here, so only this second call
                // decides the message and retVal.
                qsmRes = sessionManager.ReplaceModule(DSP_TYPE.ADSP, TX_VOICE_FLUENCE_PROV2, doc.FirstChild);

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to replace modules in Workspace file. \\par";
                    retVal = false;
                }

                // Add RX_VOICE_FNS_V2 and AUDIO_EANS_V2 ( before topos )
                doc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_EANS_V2\" ID=\"0x0001091F\" type=\"BOTH\"/><Block name=\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" type=\"RX\" dynamicModule=\"true\"/></BLOCK_LIST>");
                foreach (XmlNode moduleNode in doc.FirstChild)
                {
                    doc.RemoveAll();
                    qsmRes = sessionManager.AddModuleDefinition(DSP_TYPE.ADSP, moduleNode);
                    if (qsmRes.Code != QSM_RESULT.SUCCESS)
                    {
                        break;
                    }
                }

                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    modulesSummary = "Added support for AUDIO_EANS_V2 and RX_VOICE_FNS_V2.";
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to add modules in Workspace file. \\par";
                    retVal = false;
                }

                #endregion

                #region Add new topology
                // VOICE_RX_Default_V3
                doc.RemoveAll();
                // The new topology's ID also appears in the topology version map below, where it
                // is set to version 2.
                doc.LoadXml("<TOPOLOGY name=\"VOICE_RX_Default_V3\" ID=\"0x00010F8B\" type=\"RX\"><Block name =\"RX_GAIN\" ID=\"0x00010F20\"/><Block name =\"RX_VOICE_FNS_V2\" ID=\"0x00010F24\" dynamicModule=\"true\"/><Block name =\"RX_VOICE_WV_V2\" ID=\"0x00010F1A\"/><Block name =\"RX_VOICE_WV\" ID=\"0x00010EE2\"/><Block name =\"RX_VOICE_AIG\" ID=\"0x00010EFF\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_DRC\" ID=\"0x00010EF2\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_FIR\" ID=\"0x00010EEA\" gain_dependant=\"Yes\"/><Block name =\"RX_VOICE_IIR\" ID=\"0x00010EE8\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_VOL\" ID=\"0x00010EF5\" gain_dependant=\"Yes\" inBasicView=\"true\"/><Block name =\"RX_VOICE_AVC_RVE\" ID=\"0x00010EE4\"/><Block name =\"RX_VOICE_DEC_GAIN\" ID=\"0x00010EFA\" inBasicView=\"true\"/><Block name =\"RX_VOICE_PBE\" ID=\"0x00010EE5\"/><Block name =\"RX_VOICE_HPF\" ID=\"0x00010F12\" /><Block name =\"RX_VOICE_MBDRC_V2\" ID=\"0x00010F23\" dynamicModule = \"true\"/><Block name =\"RX_VOICE_SPKR_GAIN\" ID=\"0x00010EF9\" inBasicView=\"true\"/></TOPOLOGY>");

                // The topology is added to the VOICE_COPP_RX area. A failure clears retVal, but
                // the version updates below still run.
                qsmRes = sessionManager.AddNewTopology(doc.FirstChild, AREA.VOICE_COPP_RX);
                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    modulesSummary = "Added support for VOICE_RX_Default_V3.";

                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to add  support for VOICE_RX_Default_V3 topology. \\par";
                    retVal = false;
                }
                
                #endregion

                #region Update topology version
                // Maps topology ID to new version number; all entries are applied in one call, and
                // the call's result is not checked.
                Dictionary<uint, uint> newTopologyIdList = new Dictionary<uint, uint>();
                newTopologyIdList.Add(0x00010F77, 6);
                newTopologyIdList.Add(0x00010F8A, 2);
                newTopologyIdList.Add(0x00010F8B, 2);
                newTopologyIdList.Add(0x00010F71, 2);
                newTopologyIdList.Add(0x00010F72, 2);
                newTopologyIdList.Add(0x00010F73, 5);
                newTopologyIdList.Add(0x00010F74, 3);
                newTopologyIdList.Add(0x00010F75, 3);
                newTopologyIdList.Add(0x00010F89, 2);
                newTopologyIdList.Add(0x00010F87, 2);
                newTopologyIdList.Add(0x00010F88, 2);
                newTopologyIdList.Add(0x00010F86, 2);
                sessionManager.UpdateTopologyVersion(newTopologyIdList);

                #endregion

                #region Add new modules through XmlNodes
                // The MEC and LEC helpers write into modulesSummary by reference, and their bool
                // results are ANDed into retVal. Whatever text modulesSummary holds after each
                // call is appended.
                retVal &= ACDB_Conversions.Convert_9_0_2_to_9_0_3.AddsupportforMEC_Module(sessionManager, ref modulesSummary);
                this.ConversionSummary += modulesSummary;
                retVal &= ACDB_Conversions.Convert_9_0_3_to_9_0_4.AddsupportforLEC_Module(sessionManager, ref modulesSummary);
                this.ConversionSummary += modulesSummary;

                QSMResult qsmRes1 = new QSMResult();
                XmlDocument xmlDoc = new XmlDocument();
                // Iterating an XmlNode yields its child nodes, so each Block under BLOCK_LIST is
                // applied. Only the last result is checked, and a failure here leaves retVal
                // unchanged.
                xmlDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIOSPHERE\" ID=\"0x00010916\" version=\"1\" type=\"RX\" /></BLOCK_LIST>");

                foreach (XmlNode module in xmlDoc.FirstChild)
                {
                    qsmRes1 = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                }

                if (qsmRes1.Code == QSM_RESULT.SUCCESS)
                {
                    modulesSummary = "--> Updated AudioSphere module version. \\par ";
                    this.ConversionSummary += "Input: Workspace file \\par ";
                    this.ConversionSummary += modulesSummary;
                    this.ConversionSummary += "\\par ";
                }

                QSMResult qsmRes2 = new QSMResult();
                xmlDoc = new XmlDocument();
                // Each of the five blocks appends its own success line. A failure only sets
                // modulesSummary, which is reset below without being appended, so it neither
                // reaches ConversionSummary nor clears retVal.
                xmlDoc.LoadXml("<BLOCK_LIST><Block name=\"TX_VOICE_FV5ECNS_SM\" ID=\"0x00010F09\" version=\"8\" type=\"TX\" /><Block name=\"TX_VOICE_FV5ECNS_DM\" ID=\"0x00010F0A\" version=\"9\" type=\"TX\" /><Block name=\"TX_VOICE_FLUENCE_PROV2\" ID=\"0x00010F17\" version=\"6\" type=\"TX\" /><Block name=\"TX_VOICE_DM_FV5_BROADSIDE\" ID=\"0x00010F18\" version=\"5\" type=\"TX\" /><Block name=\"TX_VOICE_SMECNS_V2\" ID=\"0x00010F1F\" version=\"3\" type=\"TX\" /></BLOCK_LIST>");
                foreach (XmlNode module in xmlDoc.FirstChild.ChildNodes)
                {
                    qsmRes2 = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                    if (qsmRes2.Code == QSM_RESULT.SUCCESS)
                    {
                        modulesSummary = "-->" + "\\b Updated Fluence/Fluence Pro and SMECNS Modules \\b0" + " \\par ";
                        this.ConversionSummary += modulesSummary;
                        this.ConversionSummary += "\\par ";
                    }
                    else 
                    { 
                        modulesSummary = "Unable to update module version. \\par";
                    }
                }
                uint? version;
                // Only a failed version query skips this update. The returned version value is not
                // examined before the block is set to version 2.
                QSMResult qsmRes3 = sessionManager.GetModuleVersion(DS1AP_MODULE, out version);
                if (qsmRes3.Code != QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "--> Unable to get version for DS1AP module!";
                }
                else
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_DS1AP\" ID=\"0x00010775\" version=\"2\" type=\"RX\" /></BLOCK_LIST>");
                    foreach (XmlNode module in xmlDoc.FirstChild)
                    {
                        qsmRes3 = sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                    }
                    if (qsmRes3.Code == QSM_RESULT.SUCCESS)
                    {
                        modulesSummary = "--> Updated DS1AP module version. \\par ";
                        this.ConversionSummary += "Input: Workspace file \\par ";
                        this.ConversionSummary += modulesSummary;
                        this.ConversionSummary += "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "--> Unable to update version for DS1AP module!";
                        retVal = false;
                    }

                }
                modulesSummary = "";
                // Each of these helpers starts from an empty modulesSummary, so its text is
                // appended on its own. Their bool results are ANDed into retVal.
                retVal &= ACDB_Conversions.Convert_9_0_7_to_9_0_8.AddsupportforVRShoebox_Module(sessionManager, ref modulesSummary);
                this.ConversionSummary += modulesSummary;
                modulesSummary = "";
                retVal &= ACDB_Conversions.Convert_9_0_8_to_9_0_9.AddSupportForAudioVolumeMultiChannel_Module(sessionManager, ref modulesSummary);
                this.ConversionSummary += modulesSummary;
                modulesSummary = "";
                retVal &= ACDB_Conversions.Convert_10_0_10_to_10_0_11.Add_RAS_FIR_DefinitionsToQWSPFile(sessionManager, ref modulesSummary);
                this.ConversionSummary += modulesSummary;
                this.ConversionSummary += "\\par ";
                uint? LEC_version;
                QSMResult qsmRes11 = sessionManager.GetModuleVersion(audio_air_moduel_id, out LEC_version);
                // The AIG block is set to version 0 only when the session returns a version for
                // this module. The update's result is ignored.
                if (qsmRes11.Code == QSM_RESULT.SUCCESS && LEC_version.HasValue)
                {
                    xmlDoc = new XmlDocument();

                    xmlDoc.LoadXml("<BLOCK_LIST><Block name=\"AUDIO_TX_AIG\" ID=\"0x00010716\" version=\"0\" type=\"BOTH\" /></BLOCK_LIST>");
                    foreach (XmlNode module in xmlDoc.FirstChild)
                    {
                        sessionManager.UpdateModuleVersion(DSP_TYPE.ADSP, ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value), module, false);
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any exception in the workspace steps skips the rest of them, appends the stack
                // trace in red and clears retVal. The AVS, table and AVCS steps below still run.
                this.ConversionSummary += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                this.ConversionSummary += "\\cf2 ";
                this.ConversionSummary += "Failed updating workspace file! \\par Error: " + e.StackTrace;
                this.ConversionSummary += "\\cf1 \\par \\par ";
                retVal = false;
            }

            #region AVS deprecation, replacement and removal
            string avsSummary = "";
            // AVS handling is delegated to another converter. Deprecation runs once on the
            // session, replacement and removal run per ACDB file, and then the workspace
            // components are changed. None of these results alter retVal.
            Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0 avsConverter = new Convert_MSM8998_LA_10_0_15_to_SDM845_LA_11_0_0(false);
            avsConverter.PerformAVSDeprecation(sessionManager, ref avsSummary);
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                avsConverter.PerformAVSReplacement(sessionManager, acdbFilePro, ref avsSummary);
                avsConverter.PerformAVSRemoval(sessionManager, acdbFilePro, ref avsSummary);
            }
            avsConverter.ModifyComponentsInQWSP(sessionManager);
            #endregion

            #region Add instance ID to Area defs
            // Add instance IDs to all area definitions and module lists
            qsmRes = sessionManager.AddInstanceIDtoAreaDefinitions();

            if (qsmRes.Code == QSM_RESULT.SUCCESS)
            {
                this.ConversionSummary += "Input: Workspace file. \\par ";
                this.ConversionSummary += "Successfuly updated workspace block definitions. \\par";
                this.ConversionSummary += "\\par ";
            }
            else
            {
                this.ConversionSummary += "Failed to add instance IDs in Workspace file. \\par";
                retVal = false;
            }

            #endregion

            #region Initialize table Ids in Audio Phx
            // First fill of tableListMap; it has to happen before the table migration below reads
            // the map.
            InitializeTableDefMap();
            #endregion

            #region ACDB Conversions - 1. add new tables, 2. update data to new tables, 3. remove old tables
            // For each file, the steps run in a required order. New tables are added and parsed,
            // then data is copied, and only then are the old tables removed, since removing them
            // first would leave nothing to read.
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        this.ConversionSummary += "Input: Global ACDB file.\\par ";
                        // The property value is the uint 1 as four BitConverter bytes. A failed
                        // add produces no message and leaves retVal unchanged.
                        uint globalInfo = 1;
                        GenericPropertyData pdata = new GenericPropertyData(BitConverter.GetBytes(globalInfo));

                        qsmRes.Code = acdbFilePro.AddGlobalProperty(ACDBV3GlobalPropertyPIDS.INSTANCE_ID_GLOBAL_PROPERTY_INFO, pdata);

                        if (qsmRes.Code == QSM_RESULT.SUCCESS)
                        {
                            this.ConversionSummary += "Input: Global ACDB file.\\par ";
                            this.ConversionSummary += "Successfuly added INSTANCE_ID_GLOBAL_PROPERTY_INFO. \\par";
                            this.ConversionSummary += "\\par ";
                        }
                        // For audio/voice files the migration is narrowed to the audio-stream and
                        // voice-stream pairs, so only those two tables move to instance-ID tables.
                        tableListMap.Clear();
                        tableListMap.Add(TABLE_OLD.AUDSTRM_TBL_ID, TABLE_NEW.AUDSTRM_INST_TBL_ID);
                        tableListMap.Add(TABLE_OLD.VOCSTRM_TBL_ID, TABLE_NEW.VOCSTRM_INST_TBL_ID);
                    }

                    // add new tables and set data
                    qsmRes = AddNewTables(sessionManager, acdbFilePro, toVerInfo, tableListMap);
                    if (qsmRes.Code == QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "Successfuly added new tables with instance IDs. \\par";
                        this.ConversionSummary += "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to add new tables to ACDBs. \\par";
                        retVal = false;
                    }

                    //copy data to new tables
                    qsmRes = ParseAndUpdateTables(acdbFilePro, tableListMap);
                    if (qsmRes.Code == QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "Successfuly updated calibration data to new tables. \\par";
                        this.ConversionSummary += "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to update calData in new tables. \\par";
                        retVal = false;
                    }

                    // remove all old tables
                    qsmRes = RemoveTables(acdbFilePro, tableListMap);
                    if (qsmRes.Code == QSM_RESULT.SUCCESS)
                    {
                        this.ConversionSummary += "Successfuly removed old Audio/Voice tables. \\par";
                        this.ConversionSummary += "\\par ";
                    }
                    else
                    {
                        this.ConversionSummary += "Failed to remove old tables from ACDBs. \\par";
                        retVal = false;
                    }

                    // Re-Initialize table Ids
                    tableListMap.Clear();
                    // Restores all eight pairs. The Clear call above is needed because
                    // InitializeTableDefMap uses Add, which throws on keys already present.
                    InitializeTableDefMap();
                }

                //remove Adaptive ANC tables
                qsmRes.Code = acdbFilePro.RemoveTable(0x00000011);  // Adaptive ANC Table

                // The Adaptive ANC table removal above runs for every file type, outside the
                // audio/voice check, and its failure clears retVal.
                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    this.ConversionSummary += "Successfuly removed Adaptive ANC table. \\par";
                    this.ConversionSummary += "\\par ";
                }
                else
                {
                    this.ConversionSummary += "Failed to remove Adaptive ANC table from ACDBs. \\par";
                    retVal = false;
                }
            }
            #endregion

            sessionManager.UpdateWSPVersionID("6");

            #region Remove AB View Id for all topologies
            sessionManager.RemoveABViewIDInTopologies();
            #endregion

            // update AVCS structure and software version of the ACDB files
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                // Only audio/voice files get the V3 AVCS property, while every file in the loop
                // receives the target software version.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                {
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE)
                    {
                        this.ConversionSummary += "Input: Global ACDB file.\\par ";
                        this.ConversionSummary += UpdateAVCSstructureWithProcIDs(acdbFilePro);
                    }
                }
                
                acdbFilePro.SetSoftwareVersionInfo(toVerInfo);
            }

            // Add converted modules to the session using the AVS Xmls
            AddModulesFromAVSXmls(sessionManager);

            // Add any OD modules
            string summary = "";
            string wsPath = null;
            // The workspace path from the session is read again from disk to import OpenDSP
            // blocks. A failure is reported in the summary but does not change retVal.
            sessionManager.GetWorkspaceFilePath(out wsPath);
            if (!AddOpenDSPModulesFromQwsp(sessionManager, wsPath, ref summary))
            {
                this.ConversionSummary += "ERROR: " + summary + " \\par ";
            }

            return retVal;
        }


        /// <summary>
        /// Loads the module XML of converted modules and generates module definitions for the module and add those to the session.
        /// </summary>
        /// <param name="sessionManager">Data processor</param>
        /// <returns></returns>
        private void AddModulesFromAVSXmls(IQACTSessionManager sessionManager)
        {
            // This assembly's manifest resources are the AVS XML sources. Each parsed module is
            // compared against the session before it is added.
            Assembly assem = Assembly.GetExecutingAssembly();
            // Builds m_sessionMidPidMap before any validation, both for the resources below and
            // for the OpenDSP import that ConvertVers runs afterwards.
            InitializeSessionData(sessionManager);

            foreach (string str in assem.GetManifestResourceNames())
            {
                // FromVersion.SWPName is set in the constructor to a name containing "LA.", so
                // this branch is taken. It skips the _WP variants of the bass boost, reverb and
                // virtualizer files plus the other listed resources, and every other manifest
                // resource is parsed.
                if (this.FromVersion.SWPName.Contains("LA."))
                {
                    if (str.EndsWith("bass_boost_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("reverb_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("virtualizer_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                }
                else if (this.FromVersion.SWPName.Contains("WP."))
                {
                    // This branch skips the non-_WP variants instead. EndsWith does not match a
                    // _WP name against the plain one; for example, "reverb_calib_WP.xml" does not
                    // end with "reverb_calib.xml".
                    if (str.EndsWith("bass_boost_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("reverb_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("virtualizer_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                }
                else
                {
                    if (str.EndsWith("bass_boost_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("reverb_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("virtualizer_calib_WP.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.iir_mbdrc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.smecns_v2_fv8_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_sm_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_ef_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vc_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_bs_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.fluence_pro_vr_calib.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.mbdrc_calib_old.xml", StringComparison.CurrentCultureIgnoreCase) ||
                    str.EndsWith("Resources.avcrve_calib_new.xml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                }

                System.Console.WriteLine(str);
                // Each remaining resource is read as XML. A resource that fails to load or parse
                // throws inside the try below and is only written to the console.
                Stream resFileStream = assem.GetManifestResourceStream(str);
                XmlReader reader = XmlReader.Create(resFileStream);

                XDocument xd = null;
                try
                {

                    xd = System.Xml.Linq.XDocument.Load(reader);

                    DSP_TYPE dspType = DSP_TYPE.ADSP;
                    List<IModuleDefinition> modDefList = null;
                    // ParseFile reports the DSP type and the module definitions it found. A parse
                    // error code is noted in the summary with the resource name.
                    ParseResult result = AvsFileParser.ParseFile(xd, out dspType, out modDefList);
                    if (result.Code != ParseResult.ERROR_CODE.SUCCESS)
                    {
                        this.ConversionSummary += "ERROR: Parsing AVS file: " + str + " \\par ";
                    }

                    foreach (IModuleDefinition modDef in modDefList)
                    {
                        // Validation runs before AddModule and only writes to the summary; it
                        // never blocks the add.
                        ValidateWithSessionModule(modDef);

                        QSMResult qsmRes = sessionManager.AddModule(dspType, modDef);

                        // A module already in the session is reported as a duplicate and is not
                        // renamed.
                        if (qsmRes.Code == QSM_RESULT.ERROR_MODULE_ALREADY_PRESENT)
                        {
                            this.ConversionSummary += "ERROR: Duplicate module found in AVS files: " + modDef.ModuleName + " \\par ";                            
                        }
                        else if (qsmRes.Code != QSM_RESULT.SUCCESS)
                        {
                            this.ConversionSummary += "ERROR: Parsing module: " + modDef.ModuleName + " \\par ";
                        }
                        else if (qsmRes.Code == QSM_RESULT.SUCCESS)
                        {
                            // After a successful add, the display name is pushed to the session
                            // under the same module ID.
                            qsmRes = sessionManager.UpdateModuleName(DSP_TYPE.ADSP, modDef.ModuleId, modDef.ModuleDisplayName);

                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                            {
                                this.ConversionSummary += " WARNING: Failed in updating the module name in topology list and area list for " + modDef.ModuleName + " \\par";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                    System.Console.WriteLine(ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Maps the various mid to their respective PIDs as defined by the old config
        /// </summary>
        /// <param name="sessionManager"></param>
        private void InitializeSessionData(IQACTSessionManager sessionManager)
        {
            // Reads every Block of the session's complete block definitions. Add throws if a
            // module ID repeats or is already in the map, so this can fill a given map only once.
            // Example: a DATA_VIEW with PIDs A and B and an RT_VIEW with B and C give CALIBRATION
            // [A, B] and RTC [C]. A module with neither view gets an empty inner dictionary.
            XmlNode moduleListNode;
            sessionManager.GetAllBlockDefinitionsComplete(out moduleListNode);
            XmlNodeList moduleList = moduleListNode.SelectNodes("Block");
            foreach (XmlNode module in moduleList)
            {
                uint moduleID = ConverterUtils.ConvertIDStrToUInt32(module.Attributes["ID"].Value);
                m_sessionMidPidMap.Add(moduleID, new Dictionary<PID_TYPE, List<XmlNode>>());

                XmlNode calPidListNode = module.SelectSingleNode("DATA_VIEW");
                if (calPidListNode != null)
                {
                    m_sessionMidPidMap[moduleID].Add(PID_TYPE.CALIBRATION, new List<XmlNode>());
                    foreach (XmlNode calPidNode in calPidListNode)
                    {
                        m_sessionMidPidMap[moduleID][PID_TYPE.CALIBRATION].Add(calPidNode);
                    }
                }

                XmlNode rtcPidListNode = module.SelectSingleNode("RT_VIEW");
                if (rtcPidListNode != null)
                {
                    m_sessionMidPidMap[moduleID].Add(PID_TYPE.RTC, new List<XmlNode>());
                    foreach (XmlNode rtcPidNode in rtcPidListNode)
                    {
                        // An RT_VIEW entry whose I_id also appears in DATA_VIEW is already covered
                        // by the calibration list, so only RTC-only parameters are kept here. The
                        // I_id strings are compared exactly.
                        XmlNode expectedCalPid = m_sessionMidPidMap[moduleID].ContainsKey(PID_TYPE.CALIBRATION) ? m_sessionMidPidMap[moduleID][PID_TYPE.CALIBRATION].Find(x => x.Attributes["I_id"].Value == rtcPidNode.Attributes["I_id"].Value) : null;
                        if (expectedCalPid == null)
                        {
                            m_sessionMidPidMap[moduleID][PID_TYPE.RTC].Add(rtcPidNode);
                        }
                    }
                }
            }
        }

        private bool AddOpenDSPModulesFromQwsp(IQACTSessionManager sessionManager, string workspaceFilepath, ref string summary)
        {
            // Returns false with a message when the file does not exist, has no root element, or
            // throws during XML processing. It returns true otherwise, including when there is no
            // OpenDSP or ADSP node.
            if (File.Exists(workspaceFilepath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, external entities and DTDs are not fetched while the file
                // loads.
                xmlDoc.XmlResolver = null;
                try
                {
                    xmlDoc.Load(workspaceFilepath);
                }
                catch (Exception)
                {
                    // When the file does not load as XML, its text is passed through
                    // Utilities.Unzip and the result is parsed. An exception in this fallback is
                    // outside both try blocks and leaves the method.
                    string readFromFile = File.ReadAllText(workspaceFilepath, Encoding.Default);
                    string decompXml = Utilities.Unzip(readFromFile);
                    xmlDoc.LoadXml(decompXml);
                }

                try
                {
                    XmlNode rootNode = xmlDoc.DocumentElement;
                    if (rootNode != null)
                    {
                        // Get the Adsp node.
                        XmlNode ADSPNode = rootNode.SelectSingleNode("OpenDSP");
                        if (ADSPNode == null)
                        {
                            // The fallback XPath searches the whole document for an ADSP element,
                            // not only the root's children, and uses the first match in document
                            // order.
                            ADSPNode = rootNode.SelectSingleNode("//ADSP");
                        }
                        if (ADSPNode != null)
                        {
                            // Update Interface list 
                            XmlNode InterfaceList = ADSPNode.SelectSingleNode("INTERFACE_LIST");
                            // A missing INTERFACE_LIST or BLOCK_LIST becomes a new empty element
                            // that is not attached to the document. The import then sees no
                            // interfaces or no blocks instead of a null node.
                            if (InterfaceList == null)
                            {
                                InterfaceList = ADSPNode.OwnerDocument.CreateElement("INTERFACE_LIST");
                            }

                            // Load all Modules
                            XmlNode BlockList = ADSPNode.SelectSingleNode("BLOCK_LIST");
                            if (BlockList == null)
                            {
                                BlockList = ADSPNode.OwnerDocument.CreateElement("BLOCK_LIST");
                            }

                            // The OpenDSP QWSP file might not always have the dataView tags associted with each block.
                            XmlNode AbViewNode = ADSPNode.SelectSingleNode("AB_VIEW_LIST");

                            ImportOpenDspBlockDefinitionsToObjects(sessionManager, BlockList, AbViewNode, InterfaceList);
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

        private void ImportOpenDspBlockDefinitionsToObjects(IQACTSessionManager sessionManager, XmlNode blockListNode, XmlNode abViewListNode, XmlNode interfaceListNode)
        {
            // The global interface list is converted once to an XElement, and every block's
            // lookups use it.
            XElement interfaceList = XElement.Parse(interfaceListNode.OuterXml);

            foreach (XmlNode module in blockListNode.ChildNodes)
            {
                // Only blocks carrying a NewAdded attribute, with any value, are imported.
                if (module.Attributes["NewAdded"] != null)
                {
                    Dictionary<uint, IParamDefinition> paramDefinitions = new Dictionary<uint, IParamDefinition>();

                    XElement moduleXEle = XElement.Parse(module.OuterXml);

                    // Struct List
                    List<XElement> structList = new List<XElement>();
                    // The STRUCT_LIST children are passed to every interface lookup for this
                    // block.
                    XElement structListNode = moduleXEle.Element("STRUCT_LIST");
                    if (structListNode != null)
                    {
                        foreach (XElement structNode in structListNode.Elements())
                        {
                            structList.Add(structNode);
                        }
                    }

                    // Tuning Parameters
                    XElement dataViewNode = moduleXEle.Element("DATA_VIEW");

                    // A block without an inline DATA_VIEW borrows the one from the AB_VIEW whose
                    // dataView_ID matches its own. A copy is added to moduleXEle so the
                    // DSPModuleDefinition built below sees it.
                    if ((dataViewNode == null) && (abViewListNode != null) && (moduleXEle.Attribute("dataView_ID") != null))
                    {
                        XElement abViewListXEle = XElement.Parse(abViewListNode.OuterXml);
                        string dataviewID = moduleXEle.Attribute("dataView_ID").Value;
                        var dvxml = abViewListXEle.Descendants("AB_VIEW");
                        XElement ab_viewNode = dvxml.Where(X => X.Attribute("dataView_ID").Value.Equals(dataviewID)).FirstOrDefault();
                        dataViewNode = ab_viewNode.Element("DATA_VIEW");

                        if (dataViewNode != null)
                        {
                            moduleXEle.Add(XElement.Parse(dataViewNode.ToString()));
                        }
                    }

                    if (dataViewNode != null)
                    {
                        // Parameter definitions come first from interface elements. PIDs still
                        // unresolved fall back to the session's existing definitions, and a PID
                        // found in neither place is left out.
                        GenerateParamDefinitions(dataViewNode, moduleXEle, interfaceList, structList, ref paramDefinitions);

                        foreach (XElement pidXEle in dataViewNode.Elements())
                        {
                            string pidStr = pidXEle.Attribute("I_id").Value;
                            uint pid = ConverterUtils.ConvertIDStrToUInt32(pidStr);
                            if (!paramDefinitions.ContainsKey(pid))
                            {
                                IParamDefinition pidDef = null;
                                sessionManager.GetParamDefinitionObject(DSP_TYPE.ADSP, pid, out pidDef);
                                if (pidDef != null)
                                {
                                    paramDefinitions.Add(pid, pidDef);
                                }
                            }
                        }
                    }

                    // Unlike the AVS resource path, the module is added before validation, and the
                    // add result is not checked.
                    DSPModuleDefinition moduleXmlDef = new DSPModuleDefinition(moduleXEle, paramDefinitions, false);
                    sessionManager.AddModule(DSP_TYPE.ADSP, moduleXmlDef);
                    ValidateWithSessionModule(moduleXmlDef);
                }
            }
        }

        /// <summary>
        /// Always returns SUCCESS and adds at most one definition per PID. A PID already in the
        /// dictionary is left as it is.
        /// </summary>
        private QSM_RESULT GenerateParamDefinitions(XElement viewNode, XElement moduleNode, XElement interfaceList, List<XElement> structList, ref Dictionary<uint, IParamDefinition> paramDefinitions)
        {
            if (viewNode != null)
            {
                foreach (XElement tuningParam in viewNode.Elements())
                {
                    string pidIDStr = tuningParam.Attribute("I_id").Value;
                    uint pidID = ConverterUtils.ConvertIDStrToUInt32(pidIDStr);
                    if (!paramDefinitions.ContainsKey(pidID))
                    {
                        IParamDefinition paramDef = null;

                        // First check the module's interface list
                        XElement paramInterface = null;
                        XElement moduleIntfList = moduleNode.Element("INTERFACE_LIST");
                        if (moduleIntfList != null)
                        {
                            foreach (XElement intfXEle in moduleIntfList.Elements())
                            {
                                // I_id values are compared here as exact strings, so two spellings
                                // of the same number do not match. The dictionary keys, by
                                // contrast, are numeric.
                                if (intfXEle.Attribute("I_id").Value.Equals(pidIDStr))
                                {
                                    paramInterface = intfXEle;
                                    break;
                                }
                            }
                        }
                        // If not found, check the global interface list
                        if (paramInterface == null)
                        {
                            foreach (XElement parInterface in interfaceList.Elements())
                            {
                                if (parInterface.Attribute("I_id").Value.Equals(pidIDStr))
                                {
                                    paramInterface = parInterface;
                                    break;
                                }
                            }
                        }
                        if (paramInterface != null)
                        {
                            // An interface found in the module's own list wins over one in the
                            // global list, because the global search runs only when the first
                            // search finds nothing.
                            DSPParamDefinition.GetInterfaceObject(paramInterface, structList, out paramDef);
                            paramDefinitions.Add(pidID, paramDef);
                        }
                    }
                }
            }
            return QSM_RESULT.SUCCESS;
        }

        /// <summary>
        ///Print any missing/mismatched PIDs in the summary.
        /// </summary>
        /// <param name="module"></param>
        private void ValidateWithSessionModule(IModuleDefinition module)
        {
            // Collects mismatch lines for this module and writes them to the summary only if any
            // were found. Modules whose IDs are in the list below return before any check, so they
            // add no messages and their entries stay in m_sessionMidPidMap.
            string missingPidStr = "";
            
            //Dyn Mid Ignorance 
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
               return;

            if (this.m_sessionMidPidMap.ContainsKey(module.ModuleId))
            {
                Dictionary<PID_TYPE, List<XmlNode>> pidMaps = this.m_sessionMidPidMap[module.ModuleId];
                // If the session has no calibration list for the module, this empty list makes
                // every calibration parameter report as not found.
                List<XmlNode> calPidMaps = new List<XmlNode>();
                if (pidMaps.ContainsKey(PID_TYPE.CALIBRATION))
                {
                    calPidMaps = pidMaps[PID_TYPE.CALIBRATION];
                }

                // Null when the session has no RTC-only parameters for the module; every RTC
                // parameter is then reported as not found.
                List<XmlNode> rtcPidMaps = null;
                if (pidMaps.ContainsKey(PID_TYPE.RTC) || pidMaps.ContainsKey(PID_TYPE.RTC))
                {
                    rtcPidMaps = pidMaps[PID_TYPE.RTC];
                }

                if (module.ParamDefinitions != null)
                {
                    foreach (IParamDefinition pid in module.ParamDefinitions)
                    {
                        //Searching calibration PIDs
                        if ((pid.ToolPolicy == TOOL_POLICY.CALIBRATION) ||
                            (pid.ToolPolicy == TOOL_POLICY.CALIBRATION_AND_RTC))
                        {
                            // Matched by numeric PID, so I_id spellings do not matter. Parameters
                            // with CALIBRATION or CALIBRATION_AND_RTC policy are checked only
                            // against the calibration list.
                            XmlNode pidInCsv = calPidMaps.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                            if (pidInCsv != null)
                            {
                                // A match needs the session and XML versions to be both absent or
                                // both present and equal; any other combination adds a mismatch
                                // line. The matched node is removed either way, so it is not
                                // reported again as absent from the AVS XML. Example: session
                                // version 3 and XML version 4 give a mismatch naming both.
                                if (pidInCsv.Attributes["version"] != null)
                                {
                                    uint csvPidVersion = ConverterUtils.ConvertIDStrToUInt32(pidInCsv.Attributes["version"].Value);
                                    if (pid.Version != null)
                                    {
                                        if (csvPidVersion == pid.Version.Value)
                                        {
                                            this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(pidInCsv);
                                        }
                                        else
                                        {
                                            missingPidStr += "\t " + pid.ParamName + " mismatch. Expecting version: " + csvPidVersion + " in session, xml has version: " + pid.Version.Value + "! \\par ";
                                            this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(pidInCsv);
                                        }
                                    }
                                    else
                                    {
                                        missingPidStr += "\t " + pid.ParamName + " mismatch. Expecting version: " + csvPidVersion + " in session, xml has no version! \\par ";
                                        this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(pidInCsv);
                                    }
                                }
                                else
                                {
                                    if (pid.Version == null)
                                    {
                                        this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(pidInCsv);
                                    }
                                    else
                                    {
                                        missingPidStr += "\t " + pid.ParamName + " mismatch. Expecting version as null in session, xml has version: " + pid.Version.Value + " ! \\par ";
                                        this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.CALIBRATION].Remove(pidInCsv);
                                    }
                                }
                            }
                            else
                            {
                                missingPidStr += "\t " + pid.ParamName + " not found in session! \\par ";
                            }
                        }
                        else if ((pid.ToolPolicy == TOOL_POLICY.RTC) ||
                            (pid.ToolPolicy == TOOL_POLICY.RTC_READONLY))
                        {
                            // RTC and RTC_READONLY parameters are checked only against the
                            // RTC-only list. Parameters with other policies are not checked here.
                            if (rtcPidMaps == null)
                            {
                                missingPidStr += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                            }
                            else
                            {
                                //Searching for RTC only PIDs
                                XmlNode pidInCsv = rtcPidMaps.Find(x => ConverterUtils.ConvertIDStrToUInt32(x.Attributes["I_id"].Value) == pid.ParamId);
                                if (pidInCsv != null)
                                {
                                    // Counts as a match when the XML has no version and the
                                    // session node has no versionOffset, or when the XML has a
                                    // version and the session node has versionOffset or version.
                                    // The matched node is removed in both outcomes.
                                    if ((pid.Version == null && pidInCsv.Attributes["versionOffset"] == null) ||
                                        (pid.Version != null && (pidInCsv.Attributes["versionOffset"] != null || pidInCsv.Attributes["version"] != null)))
                                    {
                                        this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(pidInCsv);
                                    }
                                    else
                                    {
                                        missingPidStr += "\t " + pid.ParamName + " mismatch in RTC. \\par ";
                                        this.m_sessionMidPidMap[module.ModuleId][PID_TYPE.RTC].Remove(pidInCsv);
                                    }

                                    // Flags a session node marked readonly whose XML definition is
                                    // not read-only. This check runs whatever the version outcome
                                    // was.
                                    if (pidInCsv.Attributes["readonly"] != null && !pid.IsReadOnly)
                                    {
                                        missingPidStr += "\t " + pid.ParamName + " is not readonly in AVS Xml. \\par ";
                                    }
                                }
                                else
                                {
                                    missingPidStr += "\t " + pid.ParamName + " not found as RTC only param in session! \\par ";
                                }
                            }
                        }
                    }
                }

                //Check if PIDs are missing
                if (m_sessionMidPidMap[module.ModuleId].Keys.Count > 0)
                {
                    // Nodes still listed are session parameters that no XML parameter matched.
                    // They are reported by I_id under each PID type.
                    foreach (PID_TYPE pidType in m_sessionMidPidMap[module.ModuleId].Keys)
                    {
                        foreach (XmlNode extraPid in m_sessionMidPidMap[module.ModuleId][pidType])
                        {
                            missingPidStr += "\t " + extraPid.Attributes["I_id"].Value + " not found in AVS xml!! \\par ";
                        }
                    }
                }

                // Dropping the module entry means a second definition with the same ID is reported
                // as not found in the session.
                this.m_sessionMidPidMap.Remove(module.ModuleId);
            }
            else
            {
                this.ConversionSummary += "ERROR: " + module.ModuleName + " not found in session!! \\par ";
                // Prepends an RTF colour table to the whole summary, with entry 2 green and entry
                // 3 red. This happens on every error, so the table can appear several times.
                this.ConversionSummary = this.ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }

            if (missingPidStr != "")
            {
                this.ConversionSummary += "ERROR: " + module.ModuleName + " \\par ";
                this.ConversionSummary += missingPidStr;
                this.ConversionSummary = this.ConversionSummary.Insert(0, "{\\colortbl;\\red0\\green0\\blue0;\\red0\\green155\\blue0;\\red255\\green0\\blue0;}");
            }
        }
    }
}
