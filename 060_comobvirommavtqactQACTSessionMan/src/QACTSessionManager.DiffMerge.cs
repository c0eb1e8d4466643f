/*
 * Collects module ids from workspace tables, compares and merges parameter data between this
 * session manager and another one, and applies topology changes from a diff. The module lookups
 * walk every table definition of a given type, read primary index rows from m_qwspFileManager,
 * expand each into secondary rows, and merge both into a full index map before reading module, TX
 * and RX values. The two compare methods first load this session's rows keyed by MD5 index hash,
 * then match the other session's rows against them, using data GUIDs to tell equal content from
 * changed content. m_licenseManager's whitelist can then override a match as BLACKLIST.
 * MergeIndicesData reads source and target blobs and writes the result back through the target
 * session manager, and SetTopologyList routes each topology by action and records a per-topology
 * outcome.
 */
#region Using Directives

using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using obviro.mm.avt;
using obviro.mm.avt.DiffMergeEngineNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.WorkspaceFileManagerNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;

#endregion

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS
{
    #region Interface Implementation

    /// <summary>
    /// QACTSessionManager
    /// </summary>
    internal partial class QACTSessionManager
        : IQACTSessionManager, IACDBDataProcessor, IWHSDataProcessor, IDeviceDesignerDataProcessor, IWHSDeviceDesignerDataProcessor, IDefinitionsProvider, IConversionWizardDataProcessor, IBatchcopyDataProcessor,
          IMetaInfoDataProcessor, IModuleDiscoveryDataProcessor, IACDBDataValidator, IOpenDSPDataProcessor, IDiffMergeDataProcessor, ISystemDefaultDataProcessor, IAMDBDataProcessor,ICodecDataProcessor, IDisposable
    {
        #region IACDBDataProcessor Implementation

        /// <summary>
        /// Get Module And Device Associated Maps
        /// </summary>
        /// <param name="txDeviceId"></param>
        /// <param name="rxDeviceId"></param>
        /// <param name="associatedModuleIdsList"></param>
        /// <returns></returns>
        QSMResult GetDevicePairModuleAssociatedMap(uint txDeviceId, uint rxDeviceId, out IList<uint> associatedModuleIdsList)
        {
            // Stays null unless the definitions manager fills it; the check below returns before
            // it is used on failure.
            TableDefinitions tableDefinitions = null;           

            // On failure the out list is null rather than empty, so callers must check the result
            // code before touching it.
            if (m_definitionsManager.GetTableDefinitions(out tableDefinitions) != QSM_RESULT.SUCCESS)
            {
                associatedModuleIdsList = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND,
                                        "Unable to get the List of Table Definitions");
            }

            // From here the list is always created, so a success result with no matching tables
            // yields an empty list, not null.
            associatedModuleIdsList = new List<uint>();

            bool txIndexPresent;
            bool rxIndexPresent;

            int txIndexPosition;
            int rxIndexPosition;

            // Only DEVICE_PAIR_BASED tables are scanned; all other table types are skipped.
            foreach (TableDefinition tableDefinition in tableDefinitions)
            {
                if (tableDefinition.Type == TABLE_TYPE.DEVICE_PAIR_BASED)
                {
                    // The presence flag and position are read for both TX and RX so that the row
                    // filter below can index the primary value list directly.
                    tableDefinition.GetIndexSequence(TABLE_INDEX.DEVICE_TX, out txIndexPresent, out txIndexPosition);
                    tableDefinition.GetIndexSequence(TABLE_INDEX.DEVICE_RX, out rxIndexPresent, out rxIndexPosition);

                    QSMResult result = new QSMResult();
                    // A table whose primary rows cannot be read is skipped without affecting the
                    // overall result.
                    List<PrimaryIndices> primaryIndicesList = m_qwspFileManager.GetPrimaryIndicesList(tableDefinition.TableID, ref result);

                    if (result.Code == QSM_RESULT.SUCCESS)
                    {
                        foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                        {
                            // This shortcut applies only when both TX and RX are primary indices.
                            // For example, with positions 0 and 1, a row [5, 7] and a request for
                            // (5, 9), the row is skipped before any secondary lookup. If either
                            // index is not primary, every row goes on and the check after the
                            // merge does the filtering.
                            if ((txIndexPresent && rxIndexPresent) &&
                                !(primaryIndices.IdxValueList[txIndexPosition] == txDeviceId &&
                                  primaryIndices.IdxValueList[rxIndexPosition] == rxDeviceId))
                            {
                                continue;
                            }

                            QSMResult secondaryResult = new QSMResult();

                            List<SecondaryIndices> SecondaryIndicesList =
                                m_qwspFileManager.GetSecondaryIndicesList(tableDefinition.TableID, primaryIndices,
                                                                          ref secondaryResult);

                            // If reading secondary rows fails for this primary row, the row adds
                            // nothing and the scan moves on.
                            if (secondaryResult.Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (SecondaryIndices secondaryIndices in SecondaryIndicesList)
                                {
                                    Indices indices;

                                    // The merged map holds every index of the entry, whether it
                                    // came from the primary or the secondary part, so TX, RX and
                                    // MODULE can be looked up by name.
                                    if (tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices,
                                                                                           secondaryIndices,
                                                                                           out indices) !=
                                        QSM_RESULT.SUCCESS)
                                    {
                                        // A row that cannot be merged is dropped alone; the
                                        // remaining secondary rows are still processed.
                                        continue;
                                    }

                                    uint txDeviceID;
                                    uint rxDeviceID;
                                    uint currentModuleID;

                                    // All three indices must exist in the merged map; an entry
                                    // missing any of them is ignored.
                                    if (indices.IndicesList.TryGetValue(TABLE_INDEX.DEVICE_TX, out txDeviceID) &&
                                        indices.IndicesList.TryGetValue(TABLE_INDEX.DEVICE_RX, out rxDeviceID) &&
                                        indices.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out currentModuleID))
                                    {
                                        // Both device ids must equal the requested pair, and
                                        // Contains keeps each module id once in first-seen order.
                                        // For example, entries with modules 3, 8 and 3 give [3,
                                        // 8].
                                        if (txDeviceID == txDeviceId && rxDeviceID == rxDeviceId &&
                                            !associatedModuleIdsList.Contains(currentModuleID))
                                        {
                                            associatedModuleIdsList.Add(currentModuleID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Success is returned even when no module matched; an empty list means no association.
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                    "Module Association Maps are successfully Constructed");
        }


        /// <summary>
        /// Get Module List from ACDB_FileManager 
        /// </summary>
        /// <returns></returns>
        QSMResult GetModulesListPresentinGlobalTable(out IList<uint> moduleIdsList)
        {
            TableDefinitions tableDefinitions;

            // Same failure rule as the device-pair lookup: the list is null and an error is
            // returned.
            if (m_definitionsManager.GetTableDefinitions(out tableDefinitions) != QSM_RESULT.SUCCESS)
            {
                moduleIdsList = null;
                return new QSMResult(QSMResult.QSM_RESULT_TYPE.ERROR, QSM_RESULT.ERROR_TABLE_DEFINITION_NOT_FOUND,
                                        "Unable to get the List of Table Definitions");
            }

            moduleIdsList = new List<uint>();

            foreach (TableDefinition tableDefinition in tableDefinitions)
            {
                // Only GLOBAL_BASED tables contribute; no device filter applies to them.
                if (tableDefinition.Type == TABLE_TYPE.GLOBAL_BASED)
                {
                    QSMResult primaryResult = new QSMResult();

                    // Tables whose primary rows cannot be read are silently skipped.
                    List<PrimaryIndices> primaryIndicesList = m_qwspFileManager.GetPrimaryIndicesList(tableDefinition.TableID, ref primaryResult);

                    if (primaryResult.Code == QSM_RESULT.SUCCESS)
                    {
                        foreach (PrimaryIndices primaryIndices in primaryIndicesList)
                        {
                            QSMResult secondaryResult = new QSMResult();

                            List<SecondaryIndices> SecondaryIndicesList =
                                m_qwspFileManager.GetSecondaryIndicesList(tableDefinition.TableID, primaryIndices,
                                                                          ref secondaryResult);

                            if (secondaryResult.Code == QSM_RESULT.SUCCESS)
                            {
                                foreach (SecondaryIndices secondaryIndices in SecondaryIndicesList)
                                {
                                    Indices indices;

                                    if (tableDefinition.MergePrimaryAndSecondaryToIndices(primaryIndices,
                                                                                           secondaryIndices,
                                                                                           out indices) !=
                                        QSM_RESULT.SUCCESS)
                                    {
                                        continue;
                                    }

                                    uint currModuleId;
                                    // Entries with no MODULE index are ignored, and Contains
                                    // prevents duplicates, so each module id appears once.
                                    if (indices.IndicesList.TryGetValue(TABLE_INDEX.MODULE, out currModuleId) &&
                                        !moduleIdsList.Contains(currModuleId))
                                    {
                                        moduleIdsList.Add(currModuleId);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Always succeeds once the definitions were found, even if the list stays empty.
            return new QSMResult(QSMResult.QSM_RESULT_TYPE.INFO, QSM_RESULT.SUCCESS,
                                    "Module Association Maps are successfully Constructed");
        }


        /// <summary>
        /// Compare PrimaryIndices Data
        /// </summary>
        /// <param name="fileInfo">File info for this session manager</param>
        /// <param name="tblID">Table Id</param>
        /// <param name="leftDataSet">Primary Indices to compare for this session manager</param>
        /// <param name="otherFileInfo">File info for other session manager</param>
        /// <param name="otherSessionManager">Other Session Manager Interface</param>
        /// <param name="otherTblID">Table Id for other session manager</param>
        /// <param name="rightDataSet">Primary Indices to compare for other session manager</param>
        /// <param name="masterComparisonInfo"></param>
        /// <returns>QSM Result</returns>
        public QSMResult ComparePrimaryIndicesData(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,
            QSMFileTypeInfo otherFileInfo, IQACTSessionManager otherSessionManager, uint otherTblID,
            PrimaryIndices rightDataSet, out ComparisionInfo masterComparisonInfo)
        {
            QSMResult result = new QSMResult();
            // The out object is created before any checks, so callers always get a non-null result
            // even when both data sets are null.
            masterComparisonInfo = new ComparisionInfo();
            List<SecondaryIndices> secondaryIndicesList;

            // 1. Create Left hashtable out of 1st or left file
            
            if (leftDataSet != null)
            {
                // Left entries are stored first with a null right side and LEFT_UNIQUE. Entries
                // that never match on the right keep that code.
                masterComparisonInfo.SetLeftPrimeIds(leftDataSet);
                GetSecondaryIndicesList(tblID, leftDataSet, out secondaryIndicesList);
                // A null secondary list leaves the left side empty, which sends the right side
                // down the all-RIGHT_UNIQUE branch below.
                if (secondaryIndicesList != null)
                {
                    foreach (SecondaryIndices sii in secondaryIndicesList)
                    {
                        masterComparisonInfo.Add(sii.MD5IndexHash, sii, null,
                                                  DiffCodes.LEFT_UNIQUE);
                    }
                }
            }
            // 2. Check each param in right or 2nd file to add to the hash table if not there
            // or find the diffrences in the data chunks of same params key in left table


            if (rightDataSet != null)
            {
                // The other session's rows are read with its own table id, since the same table
                // can carry a different id in each file.
                otherSessionManager.GetSecondaryIndicesList(otherTblID, rightDataSet, out secondaryIndicesList);
                // With nothing on the left there is nothing to match, so every right row is
                // RIGHT_UNIQUE and no data GUIDs are read.
                if (masterComparisonInfo.Data.Count == 0)
                {
                    masterComparisonInfo.SetRightPrimeIds(rightDataSet);
                    foreach (SecondaryIndices sii in secondaryIndicesList)
                    {
                        masterComparisonInfo.Add(sii.MD5IndexHash, null, sii,
                                                  DiffCodes.RIGHT_UNIQUE);
                    }
                }
                else
                {
                    masterComparisonInfo.SetRightPrimeIds(rightDataSet);
                    foreach (SecondaryIndices sii in secondaryIndicesList)
                    {
                        // A shared MD5 index hash means both sides hold the same index key, so
                        // only the payload is compared next.
                        if (masterComparisonInfo.Data.ContainsKey(sii.MD5IndexHash))
                        {
                            ParamCompareInfo pc = masterComparisonInfo.Data[sii.MD5IndexHash];
                            Guid firstDataGuid = Guid.Empty;
                            // Each GUID is read from its own session's file at its own data
                            // offset; the left offset comes from the stored left entry.
                            GetDataGuid(fileInfo, pc.LeftACDBData.DataOffset, out firstDataGuid);
                            Guid secondDataGuid = Guid.Empty;
                            otherSessionManager.GetDataGuid(otherFileInfo, sii.DataOffset, out secondDataGuid);
                            // Equal data GUIDs count as identical content (SAME); otherwise the
                            // entry is DIFF. In both cases the right row is attached to the entry.
                            if (firstDataGuid == secondDataGuid)
                            {
                                pc.RightACDBData = sii;
                                pc.DiffCode = DiffCodes.SAME;
                            }
                            else
                            {
                                pc.RightACDBData = sii;
                                pc.DiffCode = DiffCodes.DIFF;
                            }

                            uint rightModuleIdValue;
                            // The module id is resolved with this session's table id and the right
                            // primary row. If the lookup fails, the SAME or DIFF code stays as it
                            // is.
                            QSMResult getIndexValueResult = GetIndexValue(tblID, rightDataSet, sii, TABLE_INDEX.MODULE, out rightModuleIdValue);
                            if (getIndexValueResult.Code == QSM_RESULT.SUCCESS
                                && !m_licenseManager.IsModuleWhiteListed(rightModuleIdValue))
                            {
                                // A module that is not whitelisted overrides SAME or DIFF, so the
                                // license check always takes priority over the content comparison.
                                pc.DiffCode = DiffCodes.BLACKLIST;
                            }
                        }
                        else
                        {
                            // A hash seen only on the right is added as a new RIGHT_UNIQUE entry.
                            masterComparisonInfo.Add(sii.MD5IndexHash, null, sii,
                                                      DiffCodes.RIGHT_UNIQUE);
                        }
                    }
                }
            }

            // Success is logged unconditionally; missing rows show up only as LEFT_UNIQUE or
            // RIGHT_UNIQUE entries.
            result.LogSuccess();

            return result;
        }


        /// <summary>
        /// Compare PrimaryIndices Delta
        /// </summary>
        /// <param name="fileInfo">File info for this session manager</param>
        /// <param name="tblID">Table Id</param>
        /// <param name="leftDataSet">Primary Indices to compare for this session manager</param>
        /// <param name="otherFileInfo">File info for other session manager</param>
        /// <param name="otherSessionManager">Other Session Manager Interface</param>
        /// <param name="otherTblID">Table Id for other session manager</param>
        /// <param name="rightDataSet">Primary Indices to compare for other session manager</param>
        /// <param name="_deltaComparisonInfo"></param>
        /// <returns>QSM Result</returns>
        public QSMResult ComparePrimaryIndicesDelta(QSMFileTypeInfo fileInfo, uint tblID, PrimaryIndices leftDataSet,
            QSMFileTypeInfo otherFileInfo, IQACTSessionManager otherSessionManager, uint otherTblID,
            PrimaryIndices rightDataSet, out DeltaComparisionInfo _deltaComparisonInfo)
        {
            QSMResult result = new QSMResult();
            // Always returns a new object. Unlike the full comparison, it tracks only one side's
            // data per entry.
            _deltaComparisonInfo = new DeltaComparisionInfo();
            List<SecondaryIndices> secondaryIndicesList;

            // 1. Create Left hashtable out of 1st or left file

            if (leftDataSet != null)
            {
                // Prime ids come only from the left set; right prime ids are not recorded in the
                // delta.
                _deltaComparisonInfo.SetPrimeIds(leftDataSet);
                GetSecondaryIndicesList(tblID, leftDataSet, out secondaryIndicesList);
                if (secondaryIndicesList != null)
                {
                    foreach (SecondaryIndices sii in secondaryIndicesList)
                    {
                        // Every left row starts as LEFT_UNIQUE; matching on the right later
                        // removes it or changes its code.
                        _deltaComparisonInfo.Add(sii.MD5IndexHash, sii,
                                                  DiffCodes.LEFT_UNIQUE);
                    }
                }
            }
            // 2. Check each param in right or 2nd file to add to the hash table if not there
            // or find the diffrences in the data chunks of same params key in left table


            if (rightDataSet != null)
            {
                otherSessionManager.GetSecondaryIndicesList(otherTblID, rightDataSet, out secondaryIndicesList);

                foreach (SecondaryIndices sii in secondaryIndicesList)
                {
                    // Right rows with no left counterpart are ignored, so the delta never contains
                    // right-only entries.
                    if (_deltaComparisonInfo.Data.ContainsKey(sii.MD5IndexHash))
                    {
                        DeltaParamCompareInfo pc = _deltaComparisonInfo.Data[sii.MD5IndexHash];
                        Guid firstDataGuid = Guid.Empty;
                        // Content is compared by data GUID, each read from its own file at its own
                        // offset, as in the full comparison.
                        GetDataGuid(fileInfo, pc.ACDBData.DataOffset, out firstDataGuid);
                        Guid secondDataGuid = Guid.Empty;
                        otherSessionManager.GetDataGuid(otherFileInfo, sii.DataOffset,
                                                         out secondDataGuid);
                        if (firstDataGuid == secondDataGuid)
                        {
                            pc.DiffCode = DiffCodes.SAME;
                            // Identical entries are removed, leaving only DIFF, LEFT_UNIQUE and
                            // BLACKLIST entries in the delta.
                            _deltaComparisonInfo.Data.Remove(sii.MD5IndexHash);
                        }
                        else
                        {
                            pc.DiffCode = DiffCodes.DIFF;
                        }
                        // The whitelist check runs for every matched key, using this session's
                        // table id with the right primary row.
                        uint rightModuleIdValue;
                        QSMResult getIndexValueResult = GetIndexValue(tblID, rightDataSet, sii, TABLE_INDEX.MODULE, out rightModuleIdValue);
                        if (getIndexValueResult.Code == QSM_RESULT.SUCCESS
                            && !m_licenseManager.IsModuleWhiteListed(rightModuleIdValue))
                        {
                            // BLACKLIST replaces the DIFF code for modules outside the whitelist.
                            pc.DiffCode = DiffCodes.BLACKLIST;
                            _deltaComparisonInfo.Data[sii.MD5IndexHash].DiffCode = DiffCodes.BLACKLIST;
                        }
                    }
                }
            }
            // Always reports success; the outcome is carried entirely by the entries left in Data.
            result.LogSuccess();

            return result;
        }        

        /// <summary>
        /// Merge indices data with other session manager
        /// </summary>
        /// <param name="fromTblID"></param>
        /// <param name="fromPrimaryIds"></param>
        /// <param name="fromSecIds"></param>
        /// <param name="toSessionManager"></param>
        /// <param name="toTblID"></param>
        /// <param name="toPrimaryIds"></param>
        /// <param name="toSecIds"></param>
        /// <returns></returns>
        public QSMResult MergeIndicesData(uint fromTblID, PrimaryIndices fromPrimaryIds,
                                           SecondaryIndices fromSecIds, IQACTSessionManager toSessionManager,
                                           uint toTblID, PrimaryIndices toPrimaryIds,
                                           SecondaryIndices toSecIds)
        {
            QSMResult result = new QSMResult();
            // Both blobs are read before any decision: fromData from this session and toData from
            // the target. The target blob is only needed if a plugin merges into it.
            Byte[] fromData = null;
            Byte[] toData = null;
            GetData(fromTblID, fromPrimaryIds, fromSecIds, out fromData);
            toSessionManager.GetData(toTblID, toPrimaryIds, toSecIds, out toData);
            
            // If the source has no data, nothing is written and the default result object is
            // returned.
            if (fromData != null)
            {
                uint moduleId = 0;
                uint parameterId = 0;
                // The module and parameter ids of the source entry select which plugin merger, if
                // any, applies.
                QSMResult moduleIdResult = GetIndexValue(fromTblID, fromPrimaryIds, fromSecIds, TABLE_INDEX.MODULE,
                                                          out moduleId);
                QSMResult parameterIdResult = GetIndexValue(fromTblID, fromPrimaryIds, fromSecIds, TABLE_INDEX.PARAM,
                                                             out parameterId);
                
                // If either id is missing, no specific merger can be chosen, so the source data
                // overwrites the target entry.
                if (moduleIdResult.Code != QSM_RESULT.SUCCESS || parameterIdResult.Code != QSM_RESULT.SUCCESS)
                {
                    // We can not get specific (module & parameter) data merger
                    // Directly inject new data
                    result = toSessionManager.SetData(toTblID, toPrimaryIds, toSecIds, fromData);
                    return result;
                }

                // Get specific (module & parameter) data merger

                result = m_definitionsManager.PluginManager.MergeIndicesData(moduleId, parameterId, fromData, ref toData);
                // SUCCESS writes the merged target blob, and INFO_NO_SPECIAL_CASE falls back to
                // writing the source blob. Any other code writes nothing and returns the plugin's
                // result.
                if (result.Code == QSM_RESULT.SUCCESS)
                {
                    // Inject the updated data
                    result = toSessionManager.SetData(toTblID, toPrimaryIds, toSecIds, toData);
                }
                else if (result.Code == QSM_RESULT.INFO_NO_SPECIAL_CASE)
                {
                    // Inject new data
                    result = toSessionManager.SetData(toTblID, toPrimaryIds, toSecIds, fromData);
                }
            }

            return result;
        }

        #endregion        
        #region IDiffMergeDataProcessor Implementation

        /// <summary>
        /// GetDiffMerge Capabilities List
        /// </summary>
        /// <param name="diffCapabilities"></param>
        /// <returns></returns>
        public QSMResult GetDiffMergeCapabilities(out IList<DIFF_CAPABILITIES> diffCapabilities)
        {
            QSMResult result = new QSMResult();
            // Capabilities are collected into a local list and handed out only at the end.
            List<DIFF_CAPABILITIES> tempCapList = new List<DIFF_CAPABILITIES>();

            // The instance-id flags are reported only when ADSP MDW is supported; otherwise
            // neither the supported nor the not-supported flag appears.
            if (m_qwspFileManager.IsADSP_MDW_Supported().Code == QSM_RESULT.SUCCESS)
            {
                bool isInstanceIdsSupported;
                // Only the out flag is used; the result returned by IsInstanceIdsSupported is not
                // inspected.
                IsInstanceIdsSupported(out isInstanceIdsSupported);

                if (isInstanceIdsSupported)
                {
                    tempCapList.Add(DIFF_CAPABILITIES.DSP_INSTANCE_IDS_SUPPORTED);
                }
                else
                {
                    tempCapList.Add(DIFF_CAPABILITIES.DSP_INSTANCE_IDS_NOT_SUPPORTED);
                }
            }

            // The WHS flag is added only when WHS is not supported, so its absence means support.
            if (!m_definitionsManager.SupportWHS)
            {
                tempCapList.Add(DIFF_CAPABILITIES.WHS_NOT_SUPPORTED);
            }

            diffCapabilities = tempCapList;
            // Always succeeds; a list with no flags means no restrictions were detected.
            result.LogSuccess();

            return result;
        }
        /// <summary>
        /// Set Topology List
        /// </summary>
        /// <param name="otherSessionManager"></param>
        /// <param name="actionTypeToTopologyListMap"></param>
        /// <param name="diffTopoModuleMap"></param>
        /// <param name="resultSummary"></param>
        /// <returns></returns>
        public QSMResult SetTopologyList(IQACTSessionManager otherSessionManager,
            Dictionary<ACTION_TYPE, IList<ITopologyDefinition>> actionTypeToTopologyListMap,
            Dictionary<uint, Dictionary<IModuleDescription, DIFF_TYPE>> diffTopoModuleMap,
            out Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> resultSummary)
        {
            QSMResult result = new QSMResult();

            // The summary has one map per action key that was passed in, listing each topology as
            // true on success or false on failure.
            resultSummary = new Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>>();

            foreach (ACTION_TYPE action in actionTypeToTopologyListMap.Keys)
            {
                // Keys of the input dictionary are unique, so this guard only ensures the inner
                // map exists before the Adds below.
                if (!resultSummary.ContainsKey(action))
                {
                    resultSummary.Add(action, new Dictionary<ITopologyDefinition, bool>());
                }

                IList<ITopologyDefinition> topologyDefnsList = actionTypeToTopologyListMap[action];

                QSMResult topologyResult;
                foreach (ITopologyDefinition topologyDefn in topologyDefnsList)
                {
                    // Both values are reset for each topology so that a result from the previous
                    // iteration cannot leak into this one.
                    topologyResult = null;
                    ITopologyDefinition modifiedTopologyDefn = null;
                    switch (action)
                    {
                        case ACTION_TYPE.ADD:
                            // ADD takes the other session manager as its source, while DELETE
                            // below works only on this session.
                            topologyResult = AddTopology(otherSessionManager, topologyDefn);
                            modifiedTopologyDefn = topologyDefn;
                            break;

                        case ACTION_TYPE.DELETE:
                            topologyResult = DeleteTopology(topologyDefn);
                            modifiedTopologyDefn = topologyDefn;
                            break;

                        case ACTION_TYPE.UPDATE:
                            Dictionary<IModuleDescription, DIFF_TYPE> op = null;
                            // A topology with no module diff passes a null map to UpdateTopology.
                            if (diffTopoModuleMap.ContainsKey(topologyDefn.TopologyID))
                            {
                                op = diffTopoModuleMap[topologyDefn.TopologyID];
                            }

                            // UpdateTopology returns the definition to store through its out
                            // parameter; a null one skips the definition update below.
                            topologyResult = UpdateTopology(otherSessionManager, topologyDefn, op,
                                                             out modifiedTopologyDefn);
                            break;
                    }

                    // The definitions manager is updated only after the action itself succeeded
                    // and produced a definition. Its result then becomes the topology's outcome.
                    if ((topologyResult == null || topologyResult.Code == QSM_RESULT.SUCCESS) &&
                        modifiedTopologyDefn != null)
                    {
                        // if able to handle the device diff - then go ahead and update to the QDefn of topology
                        topologyResult = UpdateTopologyDefinition(action, modifiedTopologyDefn);
                    }

                    // Keep track of the results for view in Result Summary Window
                    if (topologyResult.Code != QSM_RESULT.SUCCESS)
                    {
                        // Adding the same topology twice under one action makes Dictionary.Add
                        // throw ArgumentException, so each list must hold distinct definitions.
                        resultSummary[action].Add(topologyDefn, false);
                        result.LogError(topologyResult.Code, "Unable to update module ID:" + topologyDefn.TopologyName);
                    }
                    else
                    {
                        resultSummary[action].Add(topologyDefn, true);
                    }
                }
            }

            // Failures are logged into the result one by one, but the method still finishes with
            // LogSuccess; callers read per-topology outcomes from resultSummary.
            result.LogSuccess();
            return result;
        }

        /// <summary>
        /// The topology is updated with new/updated/deleted devices
        /// It should be updated to management DLL
        /// </summary>
        /// <param name="action"></param>
        /// <param name="topologyDef"></param>
        private QSMResult UpdateTopologyDefinition(ACTION_TYPE action, ITopologyDefinition topologyDef)
        {
            // The definitions manager applies the add, delete or update to its stored topology
            // definitions.
            QSMResult qsmResult = m_definitionsManager.UpdateTopologyDefinition(action, topologyDef);
            // The workspace is marked modified only on success, so a failed update does not flag
            // unsaved changes.
            if (qsmResult.Code == QSM_RESULT.SUCCESS)
            {
                // set the modified flag
                m_qwspFileManager.SetModifiedFlag(true);
            }
            return qsmResult;
        }
        #endregion
    }


    #endregion
}
