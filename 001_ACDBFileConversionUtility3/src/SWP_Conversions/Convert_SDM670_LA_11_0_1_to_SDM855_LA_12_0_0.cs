/*
 * Converts the loaded ACDB files from SDM670 11.0.1 to SDM855 12.0.0 by moving calibration data
 * from eight old tables into instance-aware tables, adding a zero instance ID to each index list.
 * ConvertVers first adds instance IDs to the workspace area definitions. Then, for each
 * audio/voice or global file, it runs AddNewTables, ParseAndUpdateTables and RemoveTables in that
 * order over the shared tableListMap, and it removes table 0x0011 from every file. A second pass
 * rewrites the AVCS topology property of global files into the PROC ID form and stamps the target
 * version on every file. A failed step clears the returned flag but does not stop later steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.IO;
using ResourcesLibrary;

namespace ACDBFileConversionUtility3.SWP_Conversions
{
    class Convert_SDM670_LA_11_0_1_to_SDM855_LA_12_0_0 : SWPConverter
    {
        /// <summary>
        /// These values are cast to uint and passed directly as table IDs to GetPrimeIndicesList,
        /// GetSecondaryIndicesList, GetCalData and RemoveTable.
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
        }

        /// <summary>
        /// Target table IDs; AddTable and SetCalData receive these values cast to uint.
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
        }

        /// <summary>
        /// Old-to-new table pairs shared by ConvertVers and the three table steps. ConvertVers
        /// narrows the map for global files and refills it afterwards, so its contents depend on
        /// where in the file loop it is read.
        /// </summary>
        public Dictionary<TABLE_OLD, TABLE_NEW> tableListMap = new Dictionary<TABLE_OLD, TABLE_NEW>();

        public Convert_SDM670_LA_11_0_1_to_SDM855_LA_12_0_0()
        {
            FromVersion.SWPName = "SDM670.LA.1.0";
            FromVersion.Major = 11;
            FromVersion.Minor = 0;
            FromVersion.Revision = 1;
            FromVersion.CplInfo = 0;

            ToVersion.SWPName = "SDM855.LA.1.0";
            ToVersion.Major = 12;
            ToVersion.Minor = 0;
            ToVersion.Revision = 0;
            ToVersion.CplInfo = 0;

            GenerateSummary();
        }

        public override bool ConvertVers(IQACTSessionManager sessionManager)
        {
            bool bStat = true;

            List<IACDBFileManager> acdbFilePros = null;
            sessionManager.GetACDBFileManagers(out acdbFilePros);
            AcdbVersionInfo acdbVerInfo = null;
            IACDBVersionInfo swVerInfo = null;

            // With no files, the method records the message and returns false before touching the
            // workspace.
            if (acdbFilePros.Count > 0)
            {
                swVerInfo = acdbFilePros[0].FileInfo.VersionInfo;
            }
            else
            {
                ConversionSummary += "No input acdb file is found. \\par ";
                return false;
            }

            #region Update Workspace file
            // The workspace step runs once for the session; a failure only clears bStat, and the
            // file conversions still proceed.
            QSMResult qsmRes = sessionManager.AddInstanceIDtoAreaDefinitions();
            if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
            {
                ConversionSummary += "Input: Workspace file. \\par ";
                ConversionSummary += "Successfuly updated workspace block definitions. \\par";
                ConversionSummary += "\\par ";
            }
            else
            {
                ConversionSummary += "Failed to add instance IDs in Workspace file. \\par";
                bStat = false;
            }
            #endregion

            // Fills the map with all eight old-to-new pairs; the map is empty on a fresh instance,
            // so the adds do not collide.
            InitializeTableDefMap();
            
            acdbVerInfo = new AcdbVersionInfo(ToVersion.SWPName, ToVersion.Major, ToVersion.Minor, ToVersion.Revision, swVerInfo.CodecName, ToVersion.CplInfo);

            // BitConverter serializes the value 1 into four bytes in the machine's byte order, and
            // those bytes become the data of the instance ID global property.
            UInt32 globalVal = 1;
            GenericPropertyData globalPropData = new GenericPropertyData(BitConverter.GetBytes(globalVal));
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE ||
                        acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        ConversionSummary += "Input: Global ACDB file.\\par ";

                        // Only a successful add is reported; a failure here neither logs a message
                        // nor changes bStat.
                        UInt32 INSTANCE_ID_GLOBAL_PROPERTY_INFO = 0x1327F;
                        qsmRes.Code = acdbFilePro.AddGlobalProperty(INSTANCE_ID_GLOBAL_PROPERTY_INFO, globalPropData);
                        if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                        {
                            ConversionSummary += "Successfuly added INSTANCE_ID_GLOBAL_PROPERTY_INFO. \\par";
                            ConversionSummary += "\\par ";
                        }

                        // For a global file, the map is cut to the two stream-table pairs, so only
                        // AUDSTRM and VOCSTRM are added, copied and removed below.
                        tableListMap.Clear();
                        tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.AUDSTRM_TBL_ID, TABLE_NEW.AUDSTRM_INST_TBL_ID);
                        tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.VOCSTRM_TBL_ID, TABLE_NEW.VOCSTRM_INST_TBL_ID);
                    }

                    // The three steps run in this order because the new tables must exist and be
                    // parsed before data is copied into them, and the old tables are removed only
                    // after their data has been read.
                    qsmRes = AddNewTables(sessionManager, acdbFilePro, acdbVerInfo, tableListMap);
                    if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Successfuly added new tables with instance IDs. \\par";
                        ConversionSummary += "\\par ";
                    }
                    else
                    {
                        ConversionSummary += "Failed to add new tables to ACDBs. \\par";
                        bStat = false;
                    }

                    qsmRes = ParseAndUpdateTables(acdbFilePro, tableListMap);
                    if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Successfuly updated calibration data to new tables. \\par";
                        ConversionSummary += "\\par ";
                    }
                    else
                    {
                        ConversionSummary += "Failed to update calData in new tables. \\par";
                        bStat = false;
                    }

                    qsmRes = RemoveTables(acdbFilePro, tableListMap);
                    if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                    {
                        ConversionSummary += "Successfuly removed old Audio/Voice tables. \\par";
                        ConversionSummary += "\\par ";
                    }
                    else
                    {
                        ConversionSummary += "Failed to remove old tables from ACDBs. \\par";
                        bStat = false;
                    }

                    // Clearing comes first because InitializeTableDefMap uses Dictionary.Add,
                    // which throws on existing keys. The refill restores all eight pairs that a
                    // global file narrowed to two.
                    tableListMap.Clear();
                    //Reinitialize the tableListMap again
                    InitializeTableDefMap();
                }

                // Runs for every file, whatever its type, and removes the table the summary calls
                // Adaptive ANC; a failure on any file clears bStat.
                qsmRes.Code = acdbFilePro.RemoveTable(0x0011);
                if (qsmRes.Code == com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_RESULT.SUCCESS)
                {
                    ConversionSummary += "Successfuly removed Adaptive ANC table. \\par";
                    ConversionSummary += "\\par ";
                }
                else
                {
                    ConversionSummary += "Failed to remove Adaptive ANC table from ACDBs. \\par";
                    bStat = false;
                }
            }

            //Update AVCS for 8 Byte PROC_ID support
            foreach (IACDBFileManager acdbFilePro in acdbFilePros)
            {
                // Only global files reach the AVCS update, because the inner check narrows the
                // outer one.
                if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE ||
                        acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                {
                    if (acdbFilePro.FileInfo.FileType == FILE_CATEGORY.GLOBAL)
                    {
                        ConversionSummary += "Input: Global ACDB file.\\par ";
                        ConversionSummary += UpdateAVCSstructureWithProcIDs(acdbFilePro);
                    }
                }

                // The version is stamped in this second pass, after the table changes of every
                // file are done, and on files of every type.
                acdbFilePro.SetSoftwareVersionInfo(acdbVerInfo);
            }

            return bStat;
        }

        /// <summary>
        /// Reads the AVCS topology blob, rebuilds every topology with each module ID wrapped in a
        /// PROC ID entry, serializes it, parses the bytes back and stores the result as the V3 AVCS
        /// topology global property. Returns an RTF log fragment, which is empty when reading or
        /// storing the property fails without an exception.
        /// </summary>
        public static string UpdateAVCSstructureWithProcIDs(IACDBFileManager acdbFilePro)
        {
            String logMessage = "";
            try
            {
                byte[] oldTopoDef = null;
                byte[] tmpTopoDef = null;
                QSMResult qsmRes = new QSMResult();

                qsmRes = acdbFilePro.GetAVCSTopInfo(out oldTopoDef);
                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    TopoInfo toplist = new TopoInfo(oldTopoDef);
                    AVCSTopoSeqWithProcIDInfo topoStruct = new AVCSTopoSeqWithProcIDInfo();
                    // The count is copied from the parsed header rather than counted from
                    // pTopDefs.
                    topoStruct.noOfTopologies = toplist.TopologyCount;

                    foreach (TopoDef topo in toplist.TopList)
                    {
                        // The topology ID and config carry over unchanged; only the module entries
                        // change form.
                        AVCSTopoDefStructureWithProcID topoDeftmp = new AVCSTopoDefStructureWithProcID(topo.topId, topo.topo_config);
                        
                        foreach (TopoModuleInfo mod in topo.ModInfoList)
                        {
                            AVCSModuleProcIDInfo modID = new AVCSModuleProcIDInfo(mod.ModID);
                            topoDeftmp.ADD(modID);
                        }

                        topoStruct.pTopDefs.Add(topoDeftmp);
                    }
                    tmpTopoDef = topoStruct.GeneratePayload();

                    {
                        // The generated payload is parsed back into a new object, and that parsed
                        // copy, not topoStruct, is what gets stored.
                        AVCSTopoSeqWithProcIDInfo validateTop = new AVCSTopoSeqWithProcIDInfo(tmpTopoDef);
                        qsmRes = acdbFilePro.SetGlobalPropertyData(ACDBV3GlobalPropertyPIDS.AVCS_TOPOLOGY_INFO_GLOBAL_PROPERTY_V3, validateTop);

                        if (qsmRes.Code == QSM_RESULT.SUCCESS)
                        {
                            logMessage += "--> Updated AVCS structure with instance ID and PROC ID support. \\par ";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // In this RTF color table, entry 1 is black and entry 2 is red, so \cf2 colors the
                // failure text red and \cf1 switches back to black. Only the exception's stack
                // trace is included.
                logMessage += "{\\colortbl;\\red0\\green0\\blue0;\\red255\\green0\\blue0;}";
                logMessage += "\\cf2 ";
                logMessage += "Failed updating custom topologies! \\par Error: " + e.StackTrace;
                logMessage += "\\cf1 \\par \\par ";
            }
            return logMessage;
        }

        /// <summary>
        /// Adds a new table for every map value and logs each failure without stopping. It then
        /// parses the file's cal tables in JIT mode with the target version's table definitions,
        /// before ParseAndUpdateTables reads them.
        /// </summary>
        public QSMResult AddNewTables(IQACTSessionManager sessionMgr, IACDBFileManager acdbFilePro, AcdbVersionInfo acdbVerInfo, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            QSMResult qsmRes = new QSMResult();
            foreach (TABLE_OLD tblId in tblListMap.Keys)
            {
                qsmRes.Code = acdbFilePro.AddTable((uint)tblListMap[tblId]);
                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                {
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot add " + Enum.GetName(typeof(TABLE_NEW), tblListMap[tblId]));
                }
            }

            //Parse cal tables with new Audio/Voice table-tags
            TableDefinitions tmpTableDefs;
            sessionMgr.GetAnyTableDefinition(acdbVerInfo, out tmpTableDefs);
            acdbFilePro.ParseCalTables(ref qsmRes, tmpTableDefs, PARSE_MODE.JIT);
            if (qsmRes.Code != QSM_RESULT.SUCCESS)
            {
                qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot parse new tables.");
            }
            return qsmRes;
        }

        /// <summary>
        /// Removes the old table for every map key, logging success or failure per table and
        /// continuing either way. It must run after ParseAndUpdateTables, which reads from these
        /// IDs.
        /// </summary>
        public QSMResult RemoveTables(IACDBFileManager acdbFilePro, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            QSMResult qsmRes = new QSMResult();
            foreach (TABLE_OLD tblId in tblListMap.Keys)
            {
                qsmRes.Code = acdbFilePro.RemoveTable((uint)tblId);
                if (qsmRes.Code == QSM_RESULT.SUCCESS)
                {
                    qsmRes.LogSuccess();
                }
                else
                {
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Cannot remove " + Enum.GetName(typeof(TABLE_OLD), tblId));
                }
            }
            return qsmRes;
        }

        /// <summary>
        /// Copies each cal data entry of every old table into its mapped new table and inserts a
        /// zero instance ID into the index lists. An exception for one table is logged, and the
        /// loop moves on to the next table.
        /// </summary>
        private QSMResult ParseAndUpdateTables(IACDBFileManager acdbFilePro, Dictionary<TABLE_OLD, TABLE_NEW> tblListMap)
        {
            QSMResult qsmRes = new QSMResult();
            qsmRes.Code = QSM_RESULT.SUCCESS;
            List<PrimaryIndices> oldPriIdxs, newPriIdxs;
            List<SecondaryIndices> secIdxs;

            foreach (TABLE_OLD tblId in tblListMap.Keys)
            {
                try
                {
                    oldPriIdxs = null;
                    acdbFilePro.GetPrimeIndicesList((uint)tblId, out oldPriIdxs);

                    newPriIdxs = null;
                    acdbFilePro.GetPrimeIndicesList((uint)tblListMap[tblId], out newPriIdxs);

                    // When the new table has no primary indices yet, it takes the old table's
                    // list, so the new primary keys are the old ones in the same order.
                    if (newPriIdxs.Count == 0)
                    {
                        newPriIdxs.AddRange(oldPriIdxs);
                    }

                    if (oldPriIdxs != null && oldPriIdxs.Count > 0)
                    {
                        secIdxs = null;

                        // The new-table enumerator advances once per old primary index, so the Nth
                        // old primary index is paired by position with the Nth new one.
                        List<PrimaryIndices>.Enumerator newPriIdxsEnum = newPriIdxs.GetEnumerator();
                        newPriIdxsEnum.MoveNext();

                        foreach (PrimaryIndices primIdx in oldPriIdxs)
                        {
                            secIdxs = new List<SecondaryIndices>();
                            acdbFilePro.GetSecondaryIndicesList((uint)tblId, primIdx, out secIdxs);
                            
                            if (secIdxs != null)
                            {
                                foreach (SecondaryIndices secIdx in secIdxs)
                                {
                                    Byte[] calData = null;
                                    qsmRes.Code = acdbFilePro.GetCalData((uint)tblId, primIdx, secIdx, out calData);

                                    //Insert 0 value indicating default instance ID for global property indices
                                    if (calData != null)
                                    {
                                        // For the voice stream table, the primary index gains a
                                        // trailing 0 and the secondary index is kept; for example,
                                        // primary [5, 8] becomes [5, 8, 0]. This path builds the
                                        // primary index from the old one and does not use the
                                        // enumerator.
                                        if (tblListMap[tblId] == TABLE_NEW.VOCSTRM_INST_TBL_ID)
                                        {
                                            //Append 0 to the primary indices list in case of VOCSTREAM TABLE only
                                            List<UInt32> idxValueList_prim = new List<UInt32>(primIdx.IdxValueList);
                                            idxValueList_prim.Add(0);
                                            PrimaryIndices newPriIdx = new PrimaryIndices(idxValueList_prim.ToArray());

                                            qsmRes.Code = acdbFilePro.SetCalData((uint)tblListMap[tblId], newPriIdx, secIdx, calData, true);
                                            
                                            if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                            {
                                                ConversionSummary += "Unable to set data for " + tblListMap[tblId] + "\\par";
                                            }
                                        }
                                        else
                                        {
                                            // For other tables, the primary index comes from the
                                            // paired new entry, and a 0 is inserted before the
                                            // last secondary value: [7, 9] becomes [7, 0, 9], and
                                            // [1, 2, 3] becomes [1, 2, 0, 3]. Secondary lists with
                                            // fewer than two values are not copied.
                                            List<UInt32> idxValueList_sec = new List<UInt32>(secIdx.IdxValueList);
                                            if (secIdx.IdxValueList.Count >= 2)
                                            {
                                                //Append 0 to the secondary indices list in case of any other module
                                                idxValueList_sec.Insert((idxValueList_sec.Count - 1), 0);
                                                SecondaryIndices newSecIdx = new SecondaryIndices(idxValueList_sec.ToArray());
                                                qsmRes.Code = acdbFilePro.SetCalData((uint)tblListMap[tblId], newPriIdxsEnum.Current, newSecIdx, calData, true);
                                                
                                                if (qsmRes.Code != QSM_RESULT.SUCCESS)
                                                {
                                                    ConversionSummary += "Unable to set data for " + tblListMap[tblId] + "\\par";
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Advances even when the secondary indices are null, so the pairing
                            // stays aligned with the outer loop.
                            newPriIdxsEnum.MoveNext();
                        }
                    }
                }
                catch (Exception)
                {
                    // The remaining tables are still processed after this one is logged as failed.
                    qsmRes.LogError(QSM_RESULT.ERROR_UNKNOWN, "Unable to add data for " + Enum.GetName(typeof(TABLE_NEW), tblListMap[tblId]));
                    continue;
                }
            }
            return qsmRes;
        }

        /// <summary>
        /// Uses Dictionary.Add, which throws on a duplicate key, so the map must be empty when this
        /// is called; the casts leave the key values unchanged.
        /// </summary>
        private void InitializeTableDefMap()
        {
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.AUDPROC_TBL_ID, TABLE_NEW.AUDPROC_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.AUDPROCGAINDEPENDENT_TBL_ID, TABLE_NEW.AUDPROCGAINDEPENDENT_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.AFECMN_TBL_ID, TABLE_NEW.AFECMN_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.AUDSTRM_TBL_ID, TABLE_NEW.AUDSTRM_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.LSM_TBL_ID, TABLE_NEW.LSM_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.VOCPROC_STAT_TBL_ID, TABLE_NEW.VOCPROC_STAT_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.VOCPROC_DYN_TBL_ID, TABLE_NEW.VOCPROC_DYN_INST_TBL_ID);
            tableListMap.Add((TABLE_OLD)(Int32)TABLE_OLD.VOCSTRM_TBL_ID, TABLE_NEW.VOCSTRM_INST_TBL_ID);
        }
    }
}
