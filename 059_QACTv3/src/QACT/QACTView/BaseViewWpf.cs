using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.QACT.Controller;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using QACT_v3.BatchCopy;
using QACT_v3.Batchcopy;

namespace QACT.QACTView
{
    /// <summary>
    /// A view of the view holder's tabs (database view, topology view and their RTC forms). It
    /// holds what the views share: the owner window, the view context, the controller, the
    /// tables and devices of the session and the module the user selected, and reads, logs and
    /// batch copies the data of that module.
    /// </summary>
    internal abstract class BaseViewWpf : UserControl
    {
        #region Data Members

        protected const string ViewLogTag = "QACTView";

        protected Window _ownerWindow;
        protected DBViewContext m_viewContext;
        protected IBaseController m_controller;

        /// <summary>
        /// The calibration tables of the session, as the controller returned them last.
        /// </summary>
        protected List<CalDataTable> m_curCalDataTblList = new List<CalDataTable>();

        /// <summary>
        /// The devices of the session, as the controller returned them last.
        /// </summary>
        protected List<DeviceProperties> m_curDevInfoList = new List<DeviceProperties>();

        protected DatabaseViewLayoutInfo m_layoutInfo;

        /// <summary>
        /// Selected module: its table, its indices without the parameter ID, its parameter IDs
        /// and the topology it belongs to.
        /// </summary>
        protected uint m_curTblID;
        protected Dictionary<TABLE_INDEX, uint> m_allSelectedIndicesWithoutPID = new Dictionary<TABLE_INDEX, uint>();
        protected List<uint> m_pIDListForSelectedModule = new List<uint>();
        protected uint m_curTopologyId;

        /// <summary>
        /// Modules disabled in the session; null when none is disabled.
        /// </summary>
        protected List<uint> m_DisabledModuleList;

        /// <summary>
        /// Whether the session's global properties support module instance IDs.
        /// </summary>
        protected bool m_isInstanceIdsSupported;

        #endregion

        #region Constructor

        protected BaseViewWpf(Window ownerWindow, DBViewContext viewContext, IBaseController controller)
        {
            _ownerWindow = ownerWindow;
            m_viewContext = viewContext;
            m_controller = controller;

            GlobalPropertyInfo globalProperty = null;
            if (m_controller != null
                && m_controller.GetAllGlobalProperties(out globalProperty).Result == RESULT.SUCCESS
                && globalProperty != null)
            {
                m_isInstanceIdsSupported = globalProperty.IsInstanceIDsupported();
            }
        }

        #endregion

        #region View interface

        /// <summary>
        /// Shows the session data again; false on failure.
        /// </summary>
        public abstract bool Refresh();

        /// <summary>
        /// Shows the given RTC session data. A view without an RTC form refreshes from the
        /// session.
        /// </summary>
        public virtual bool Refresh(XmlNode sessionData)
        {
            return Refresh();
        }

        /// <summary>
        /// Called before the view is closed; false keeps it open.
        /// </summary>
        public abstract bool Close();

        /// <summary>
        /// Called before another tab is selected; false keeps this view selected.
        /// </summary>
        public abstract bool GetViewSwitchStatus();

        /// <summary>
        /// Takes the modules that are disabled in the session; the view shows them as disabled
        /// when it is refreshed next.
        /// </summary>
        public virtual void UpdateDSPModuleInfo(List<uint> disabledModuleIds)
        {
            m_DisabledModuleList = disabledModuleIds;
        }

        /// <summary>
        /// Enables the RTC Get button of a view that has one.
        /// </summary>
        public virtual void UpdateGetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }

        /// <summary>
        /// Enables the RTC Set button of a view that has one.
        /// </summary>
        public virtual void UpdateSetRtcButton(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }

        /// <summary>
        /// Turns the automatic RTC refresh of a view that has one on or off.
        /// </summary>
        public virtual void IsAutoRefreshRtc(bool isEnable, Dictionary<TABLE_INDEX, uint> selectedIndices)
        {
        }

        #endregion

        #region Logging

        protected void UpdateLogWindow(string message, LogMsgTypes messageType)
        {
            Logger.Instance.Log(messageType, ViewLogTag, message, ViewHolder.ViewHolderLogControlIDs);
        }

        protected void UpdateLogWindow(string shortMessage, string detailedMessage, LogMsgTypes messageType)
        {
            Logger.Instance.LogEx(messageType, ViewLogTag, shortMessage, detailedMessage, ViewHolder.ViewHolderLogControlIDs);
        }

        #endregion

        #region Selected module

        /// <summary>
        /// Position of an index type among the primary (isPrimary) or secondary indices of a
        /// table. False, with index -1, when the table is not known or the type is not an index of
        /// that kind in it.
        /// </summary>
        protected bool GetIDIndexSequenceBasedOnIndexType(uint tableID, TABLE_INDEX indexType, bool isPrimary, out int index)
        {
            index = -1;
            ITableDefinition tableDef = GetTableDefinition(tableID);
            if (tableDef == null)
            {
                return false;
            }

            bool isPrimaryIndex;
            int sequence;
            if (tableDef.GetIndexSequence(indexType, out isPrimaryIndex, out sequence) != QSM_RESULT.SUCCESS
                || isPrimaryIndex != isPrimary)
            {
                return false;
            }

            index = sequence;
            return true;
        }

        /// <summary>
        /// Whether the table of the selected module is a volume table, one whose secondary indices
        /// hold a volume step, and whether that step is an audio one (a voice one otherwise). The
        /// flags are left as they are for any other table.
        /// </summary>
        protected void IsCurrentSelectedModuleUnderVolumeTable(ref bool isUnderVolumeTable, ref bool isAudioBasedVolume)
        {
            int sequence;
            if (GetIDIndexSequenceBasedOnIndexType(m_curTblID, TABLE_INDEX.AUD_VOL_STEP, false, out sequence))
            {
                isUnderVolumeTable = true;
                isAudioBasedVolume = true;
            }
            else if (GetIDIndexSequenceBasedOnIndexType(m_curTblID, TABLE_INDEX.VOC_VOL_STEP, false, out sequence))
            {
                isUnderVolumeTable = true;
                isAudioBasedVolume = false;
            }
        }

        /// <summary>
        /// Reads each parameter of the selected module from the session, keyed by parameter ID.
        /// A parameter that cannot be read is left out. With updateLog the result is written to
        /// the log window.
        /// </summary>
        protected Dictionary<uint, byte[]> GetPayloadForASelectedModule(bool updateLog = true)
        {
            Dictionary<uint, byte[]> pidPayloadMap = new Dictionary<uint, byte[]>();
            StringBuilder messageString = new StringBuilder();
            bool allRead = true;
            AppendSelectionToLog(messageString, m_curTblID, m_allSelectedIndicesWithoutPID);

            foreach (uint pid in m_pIDListForSelectedModule)
            {
                messageString.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(pid) + "]: ");
                Dictionary<TABLE_INDEX, uint> indicesWithPid = new Dictionary<TABLE_INDEX, uint>(m_allSelectedIndicesWithoutPID);
                indicesWithPid[TABLE_INDEX.PARAM] = pid;

                byte[] data;
                QACTRESULT rslt = m_controller.GetData(m_curTblID, new Indices(indicesWithPid), out data);
                if (rslt.Result == RESULT.SUCCESS && data != null)
                {
                    pidPayloadMap[pid] = data;
                    AppendPayloadToLog(messageString, data);
                }
                else
                {
                    allRead = false;
                    messageString.Append("No data received.\r\n");
                }
            }

            if (updateLog)
            {
                LogGetDataResult(allRead, messageString);
            }
            return pidPayloadMap;
        }

        /// <summary>
        /// Reads each parameter of a module from the connected target, keyed by parameter ID. A
        /// parameter that cannot be read is left out; the result is written to the log window.
        /// </summary>
        protected Dictionary<uint, byte[]> GetPayloadRtcForASelectedModule(RTC_MODULE_TYPE moduleType, Dictionary<TABLE_INDEX, uint> selectedIndicesWithoutPid, List<uint> pidList)
        {
            Dictionary<uint, byte[]> pidPayloadMap = new Dictionary<uint, byte[]>();
            IOnlineController onlineController = m_controller.OnlineControllerHandle;
            if (onlineController == null || selectedIndicesWithoutPid == null || pidList == null)
            {
                return pidPayloadMap;
            }

            StringBuilder messageString = new StringBuilder();
            bool allRead = true;
            AppendSelectionToLog(messageString, null, selectedIndicesWithoutPid);

            foreach (uint pid in pidList)
            {
                messageString.Append("PID: [" + ConverterUtils.ConvertIDUInt32ToStr(pid) + "]: ");
                Dictionary<TABLE_INDEX, uint> indicesWithPid = new Dictionary<TABLE_INDEX, uint>(selectedIndicesWithoutPid);
                indicesWithPid[TABLE_INDEX.PARAM] = pid;

                byte[] data = null;
                QACTRESULT rslt = onlineController.GetDataRTC(moduleType, indicesWithPid, ref data);
                if (rslt.Result == RESULT.SUCCESS && data != null)
                {
                    pidPayloadMap[pid] = data;
                    AppendPayloadToLog(messageString, data);
                }
                else
                {
                    allRead = false;
                    messageString.Append("No data received.\r\n");
                }
            }

            LogGetDataResult(allRead, messageString);
            return pidPayloadMap;
        }

        #endregion

        #region Batch copy

        /// <summary>
        /// Copies the data of the selected module to other indices of the session that the user
        /// picks.
        /// </summary>
        protected void StartBatchcopy()
        {
            uint moduleId;
            if (!m_allSelectedIndicesWithoutPID.TryGetValue(TABLE_INDEX.MODULE, out moduleId))
            {
                UpdateLogWindow("Batch copy needs a selected module.", LogMsgTypes.Error);
                return;
            }

            BatchCopySourcePayload srcPayload = new BatchCopySourcePayload();
            srcPayload.SourcePID_PayLoadMap = GetPayloadForASelectedModule(false);

            List<string> srcTreeNodeNames = new List<string>();
            foreach (KeyValuePair<TABLE_INDEX, uint> index in m_allSelectedIndicesWithoutPID)
            {
                string name;
                m_controller.GetIndexName(index.Key, index.Value, out name);
                srcTreeNodeNames.Add(string.IsNullOrEmpty(name) ? ConverterUtils.ConvertIDUInt32ToStr(index.Value) : name);
            }

            RunBatchCopy(m_curTblID, moduleId, false, m_allSelectedIndicesWithoutPID, srcTreeNodeNames, srcPayload);
        }

        /// <summary>
        /// Copies the given payload of a module read from the connected target to other indices
        /// of the session that the user picks.
        /// </summary>
        protected void StartBatchcopyRTC(Dictionary<TABLE_INDEX, uint> selectedIndices, uint moduleId, List<string> srcTreeNodeNames, Dictionary<uint, byte[]> pidPayloadMap)
        {
            BatchCopySourcePayload srcPayload = new BatchCopySourcePayload();
            srcPayload.SourcePID_PayLoadMap = pidPayloadMap;

            RunBatchCopy(null, moduleId, true, selectedIndices, srcTreeNodeNames, srcPayload);
        }

        private void RunBatchCopy(uint? sourceTableId, uint moduleId, bool isRtc, Dictionary<TABLE_INDEX, uint> selectedIndices,
                                  List<string> srcTreeNodeNames, BatchCopySourcePayload srcPayload)
        {
            if (srcPayload.SourcePID_PayLoadMap == null || srcPayload.SourcePID_PayLoadMap.Count == 0)
            {
                UpdateLogWindow("Batch copy: no data of the selected module could be read.", LogMsgTypes.Error);
                return;
            }

            List<BatchCopyIndices> possibleTargets = new List<BatchCopyIndices>();
            QACTRESULT rslt = m_controller.GetBatchcopyIndices(moduleId, sourceTableId, false, ref possibleTargets);
            if (rslt.Result != RESULT.SUCCESS || possibleTargets == null || possibleTargets.Count == 0)
            {
                UpdateLogWindow("Batch copy: no target indices found for the selected module.", LogMsgTypes.Information);
                return;
            }

            List<ITableDefinition> tableDefs = new List<ITableDefinition>();
            foreach (uint tableId in possibleTargets.Select(x => x.TableID).Distinct())
            {
                ITableDefinition tableDef = GetTableDefinition(tableId);
                if (tableDef != null)
                {
                    tableDefs.Add(tableDef);
                }
            }

            Dictionary<uint, string> pidNameMap = new Dictionary<uint, string>();
            foreach (uint pid in srcPayload.SourcePID_PayLoadMap.Keys)
            {
                string name;
                m_controller.GetIndexName(TABLE_INDEX.PARAM, pid, out name);
                pidNameMap[pid] = string.IsNullOrEmpty(name) ? ConverterUtils.ConvertIDUInt32ToStr(pid) : name;
            }

            Dictionary<TABLE_INDEX, Dictionary<uint, string>> indexNames = new Dictionary<TABLE_INDEX, Dictionary<uint, string>>();
            foreach (ITableDefinition tableDef in tableDefs)
            {
                foreach (TABLE_INDEX_INFO indexInfo in tableDef.PrimaryIndicesType.Concat(tableDef.SecondaryIndicesType))
                {
                    if (!indexNames.ContainsKey(indexInfo.TableIndex))
                    {
                        Dictionary<uint, string> valueNames = new Dictionary<uint, string>();
                        m_controller.GetIndexNameList(indexInfo.TableIndex, ref valueNames);
                        indexNames[indexInfo.TableIndex] = valueNames ?? new Dictionary<uint, string>();
                    }
                }
            }
            Dictionary<uint, string> moduleNames;
            if (!indexNames.TryGetValue(TABLE_INDEX.MODULE, out moduleNames))
            {
                moduleNames = new Dictionary<uint, string>();
            }

            BatchCopyWindow window = new BatchCopyWindow();
            window.Owner = _ownerWindow;
            window.SetInputIndices(srcTreeNodeNames, pidNameMap, tableDefs, possibleTargets, srcPayload.IsVolumeModule);
            window.SetInputIndicesDef(indexNames, pidNameMap, moduleNames);
            if (window.ShowDialog() != true)
            {
                return;
            }

            IList<BatchCopyIndices> selectedTargets = window.GetSelectedTargetIndices();
            if (selectedTargets == null || selectedTargets.Count == 0)
            {
                return;
            }

            CopyModuleDataDelegate fpCopyModuleData = null;
            m_controller.CalibrationViewManager.IsBatchCopySpecialCase(m_viewContext, selectedIndices, out fpCopyModuleData);

            BatchCopyHeader bcHeader = new BatchCopyHeader();
            bcHeader.IndexTypeValueMapList.Add(new Dictionary<TABLE_INDEX, uint>(selectedIndices));
            bcHeader.dstIndices = new Dictionary<TABLE_INDEX, uint>(selectedIndices);
            bcHeader.SourceTopologyId = m_curTopologyId;
            bcHeader.IsRTC = isRtc;

            rslt = m_controller.BatchSet(fpCopyModuleData, bcHeader, srcPayload, selectedTargets.ToList());
            if (rslt.Result == RESULT.SUCCESS)
            {
                UpdateLogWindow("Batch copy was successful.", LogMsgTypes.Information);
            }
            else
            {
                UpdateLogWindow("Batch copy failed.", rslt.Message, LogMsgTypes.Error);
            }
        }

        #endregion

        #region Helpers

        private ITableDefinition GetTableDefinition(uint tableID)
        {
            if (m_curCalDataTblList == null)
            {
                return null;
            }
            CalDataTable table = m_curCalDataTblList.Find(x => x.TableDefinition != null && x.TableDefinition.TableID == tableID);
            return table == null ? null : table.TableDefinition;
        }

        private static void AppendSelectionToLog(StringBuilder messageString, uint? tableId, Dictionary<TABLE_INDEX, uint> indices)
        {
            messageString.Append("Data received for: ");
            if (tableId.HasValue)
            {
                messageString.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(tableId.Value) + "]");
            }
            if (indices != null)
            {
                foreach (uint idValue in indices.Values)
                {
                    messageString.Append("[" + ConverterUtils.ConvertIDUInt32ToStr(idValue) + "] ");
                }
            }
            messageString.AppendLine();
        }

        /// <summary>
        /// Payloads under 10000 bytes are logged as hex, larger ones as an empty line.
        /// </summary>
        private static void AppendPayloadToLog(StringBuilder messageString, byte[] data)
        {
            if (data.Length < 10000)
            {
                messageString.Append(ConverterUtils.ConvertBytesToHexString(data) + "\r\n");
            }
            else
            {
                messageString.Append("\r\n");
            }
        }

        private void LogGetDataResult(bool allRead, StringBuilder messageString)
        {
            if (allRead)
            {
                UpdateLogWindow("'Get Data' was successful", messageString.ToString(), LogMsgTypes.Information);
            }
            else
            {
                UpdateLogWindow("'Get Data' was failed", messageString.ToString(), LogMsgTypes.Information);
            }
        }

        #endregion
    }
}
