/*
 * Drives a calibration editing panel. A module selection picks a table and an instance, the
 * indices panel narrows that table's entries, and the payloads of the matching entries are split
 * between two tree views: one for ordinary parameters and one, with track bars, for user
 * parameters. OnSelectedModuleChanged has to run before OnSelectedIndicesChanged, because it sets
 * the current table id, that table's XML definition and the candidate entry list that the index
 * filter reads. The Get and Set commands copy payloads between the payload maps and the tree
 * views. Set also writes them into the calibration model, taking the general path or the user path
 * depending on isGenView. A static helper forwards commands to a shared QC plugin host, loading a
 * library first when none is registered for the given command and cookie.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Xml;
using System.Linq;
using System.Collections.Generic;

using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;

using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.Views;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using Utils = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils;

using obviro.mm.avt.GenericControls.GenericTreeView;
using obviro.mm.avt.QCLibPlugin;
using obviro.mm.avt.Diagnostics.Logging;  

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public  class DataCalibrationViewModel:INotifyPropertyChanged
    {
        #region Privatefields
        /// <summary>
        /// Tag passed with every log message this class writes.
        /// </summary>
        private const string LOGTAG ="CP_Dirana3";

        /// <summary>
        /// Relative folder for QC libraries; QCPluginIOCTL resolves it against the entry assembly's
        /// folder when it is not rooted.
        /// </summary>
        public const string DEFAULT_QC_PLUGIN_PATH = "Plugin\\QCPlugin";

       
        private CalibrationDataModel m_calibrationDataModel;
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
       
        /// <summary>
        /// Ids from the module selection after the table id; element 0 is the module id, which
        /// UpdateUserCalibrationData uses to find the device.
        /// </summary>
        private List<uint> m_navigationViewIds;
        /// <summary>
        /// Values chosen in the indices panel, one per IndexType marked indexView='true', in the
        /// same order as those nodes.
        /// </summary>
        private List<uint> m_indiceViewIds;
        /// <summary>
        /// Entries of the current table whose INSTANCE index equals the selected instance; the
        /// index filter searches only this pool.
        /// </summary>
        private List<CodecPPData> m_currentDataList;

        /// <summary>
        /// Parameter definition node mapped to payload for matched entries that are not user
        /// parameters; this is what the generic tree view shows.
        /// </summary>
        private Dictionary<XmlNode, byte[]> m_codecPPDataMap;
        /// <summary>
        /// Same mapping for user parameters, shown in the track-bar view.
        /// </summary>
        private Dictionary<XmlNode, byte[]> m_codecUserPPDataMap;
        /// <summary>
        /// Every entry of either kind that matched the current index selection;
        /// UpdateDataFromViewToModel writes payloads back through this list.
        /// </summary>
        private List<CodecPPData> m_dataListVisible;

        private uint m_currentTableId;
        private XmlNode m_tableDefintionsListNode;
        /// <summary>
        /// Definition node of the current table, found by hex ID in the table list; stays null when
        /// no TABLE element matches.
        /// </summary>
        private XmlNode m_selectedTableDefinitionXml;
        /// <summary>
        /// Static, so one host reference is shared by all instances; it is fetched on the first
        /// IOCTL call and kept afterwards.
        /// </summary>
        private static QCPlugInHost m_QCPHRef = null;
        public string m_strcookie = null;
        uint m_CMDID;

        private Visibility m_controlsVisibility = Visibility.Hidden;

        public Visibility ControlsVisibility
        {
            get { return m_controlsVisibility; }
            set
            {
                m_controlsVisibility = value;
                RaisePropertyChanged("ControlsVisibility");
            }
        }
        
        private IndicesViewModel m_indicesViewModel;
        public IndicesViewModel IndicesViewModelInstance
        {
            get { return m_indicesViewModel; }
        }

        /// <summary>
        /// Picks the write path in UpdateDataFromViewToModel: true sends ordinary parameters to the
        /// model, false sends user parameters through UpdateUserCalibrationData. Payloads are
        /// copied onto the entries in both cases.
        /// </summary>
        public bool isGenView = true;

       
        /// <summary>
        /// Cookie per topology value, stored after the first user-parameter write that yields one
        /// and passed to later writes for the same topology.
        /// </summary>
        private Dictionary<uint, string> m_strcookieMap = new Dictionary<uint, string>();
        public GenericTreeView m_genericViewInstance;
        public GenericTreeView m_UserParamViewInstance;

        public GenericTreeView GenericViewInstance
        {
            get { return m_genericViewInstance; }
            set
            {
                m_genericViewInstance = value;
                RaisePropertyChanged("GenericViewInstance");
            }
        }

        public GenericTreeView UserParamViewInstance
        {
            get { return m_UserParamViewInstance; }
            set
            {
                m_UserParamViewInstance = value;
                RaisePropertyChanged("UserParamViewInstance");
            }
        }

        /// <summary>
        /// Set at the end of OnSelectedIndicesChanged: Visible only when the current selection
        /// matched at least one user parameter.
        /// </summary>
        public Visibility m_IsUserViewSupported;
        public Visibility IsUserViewSupported
        {
            get { return m_IsUserViewSupported; }
            set
            {
                m_IsUserViewSupported = value;
                RaisePropertyChanged("IsUserViewSupported");
            }
        }



        #endregion

        #region Commands
        private ICommand m_getDataCommand;
        public ICommand GetDataCommand
        {
            get { return m_getDataCommand; }
        }
        private ICommand m_setDataCommand;
        public ICommand SetDataCommand
        {
            get { return m_setDataCommand; }
        }

        private ICommand m_batchCopyCommand;
        public ICommand BatchCopyCommand
        {
            get { return m_batchCopyCommand; }
        }
        #endregion
        #region Batch Windows

        private BatchCopyWindow m_batchCopyWindow;
        private BatchCopyWindowViewModel m_batchCopyWindowViewModel;




        #endregion
        /// <summary>
        /// Creates the indices panel and subscribes to its selection event, builds two tree views
        /// over the same definitions database, and prepares a batch copy window bound to its own
        /// view model. The window is created once here and reused by every batch copy.
        /// </summary>
        public DataCalibrationViewModel(CalibrationDataModel calibrationDataModel, ICDSPDefinitionsDataBase definitionsDataBase, XmlNode tableDefinitionsListNode, XmlNode indiceDefinitionsListNode, IXmlDefinitionsDatabase xmlDefinitionsDataBase)
        {
            m_calibrationDataModel = calibrationDataModel;
            m_indicesViewModel = new IndicesViewModel(tableDefinitionsListNode, indiceDefinitionsListNode);
            m_indicesViewModel.SelectedIndicesChanged += OnSelectedIndicesChanged;

            m_getDataCommand = new RelayCommand(UpdateDataFromModelToView);
            m_setDataCommand = new RelayCommand(UpdateDataFromViewToModel);
            m_batchCopyCommand = new RelayCommand(BatchCopyData);

            m_genericViewInstance = new GenericTreeView(new Utils(xmlDefinitionsDataBase));
            m_UserParamViewInstance = new GenericTreeView(new Utils(xmlDefinitionsDataBase));

            m_definitionsDataBase = definitionsDataBase;

            m_navigationViewIds = new List<uint>();

            m_indiceViewIds = new List<uint>();

            m_tableDefintionsListNode = tableDefinitionsListNode;

            m_codecPPDataMap = new Dictionary<XmlNode, byte[]>();
            m_codecUserPPDataMap = new Dictionary<XmlNode, byte[]>();
            m_dataListVisible = new List<CodecPPData>();

            m_currentDataList = new List<CodecPPData>();

            m_batchCopyWindowViewModel = new BatchCopyWindowViewModel(m_calibrationDataModel, m_definitionsDataBase, m_tableDefintionsListNode, indiceDefinitionsListNode);
            m_batchCopyWindow = new BatchCopyWindow();
            m_batchCopyWindow.DataContext = m_batchCopyWindowViewModel;
        }

        /// <summary>
        /// Rebuilds both trees from the current payload maps without writing anything to the model.
        /// </summary>
        public void RefreshView()
        {
            UpdateDataFromModelToView(null);
        }

        /// <summary>
        /// The generic view is cleared and parsed from the ordinary map; the user view is parsed
        /// from the user map with track-bar support.
        /// </summary>
        private void UpdateDataFromModelToView(object obj)
        {
            m_genericViewInstance.ClearTreeView();
            m_genericViewInstance.ParseAndUpdateGenericView(m_codecPPDataMap, "Data", TREE_VIEW_TYPE.DATA);

            m_UserParamViewInstance.ParseAndUpdateGenericView_WithTrackBarSupport(m_codecUserPPDataMap, "Data");
            
       }

        /// <summary>
        /// Reads the edited payloads from both views, keyed by parameter id, assigns them to each
        /// visible entry and, depending on isGenView, writes ordinary or user entries to the model.
        /// It then refreshes both payload maps from the same results so that a later Get shows the
        /// saved values.
        /// </summary>
        private void UpdateDataFromViewToModel(object obj)
        {
            var dataRefinementMap = m_genericViewInstance.ParseAndGetPayload();
            var UserRefParamMap = m_UserParamViewInstance.ParseAndGetPayload();
            foreach (var codecPPData in m_dataListVisible)
            {
                uint paramValue = codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM];
                // IsUserParam decides which view's result supplies the payload, matching the split
                // made when the maps were filled.
                if (!m_calibrationDataModel.IsUserParam(paramValue))
                {
                    codecPPData.PayLoad = dataRefinementMap[paramValue];
                 
                    if (isGenView)
                    {
                        m_calibrationDataModel.UpdateCalibrationData(m_currentTableId, codecPPData);
                    }
                }
                else
                {
                    codecPPData.PayLoad = UserRefParamMap[paramValue];
                    // The first write for a topology passes a null cookie. If the call leaves a
                    // cookie, it is stored, and later entries with the same topology reuse it.
                    UInt32 topology = codecPPData.Indices.IdxIDValMap[TABLE_INDEX.TOPOLOGY];
		            string strcookie = null;
                    if (m_strcookieMap.ContainsKey(topology))
                        strcookie = m_strcookieMap[topology];
                    
                    if (!isGenView)
                    {
                        UpdateUserCalibrationData(m_CMDID, ref strcookie, m_currentTableId, codecPPData);

                        if (strcookie != null && !m_strcookieMap.ContainsKey(topology))
                            m_strcookieMap.Add(topology, strcookie);
                    }
                }
            }


            // The keys are copied first because the loop assigns into the dictionaries, and
            // changing a Dictionary while enumerating its key collection throws.
            var keysList = new List<XmlNode>(m_codecPPDataMap.Keys);
            foreach (var codecPPDataNode in keysList)
            {
                // The parameter id is the node's I_id attribute read as hexadecimal, so "1A" or
                // "0x1A" gives 26.
                uint paramValue = Convert.ToUInt32(codecPPDataNode.Attributes["I_id"].Value, 16);

                if (!m_calibrationDataModel.IsUserParam(paramValue))
                {
                    (m_codecPPDataMap)[codecPPDataNode] = dataRefinementMap[paramValue];
                }
                else
                {
                    (m_codecUserPPDataMap)[codecPPDataNode] = UserRefParamMap[paramValue];
                }
            }
            m_genericViewInstance.SetDataComplete();

            // Second pass over the user map's keys, with the same routing by IsUserParam.
            keysList = new List<XmlNode>(m_codecUserPPDataMap.Keys);
            foreach (var codecPPDataNode in keysList)
            {
                uint paramValue = Convert.ToUInt32(codecPPDataNode.Attributes["I_id"].Value, 16);

                if (!m_calibrationDataModel.IsUserParam(paramValue))
                {
                    (m_codecPPDataMap)[codecPPDataNode] = dataRefinementMap[paramValue];
                }
                else
                {
                    (m_codecUserPPDataMap)[codecPPDataNode] = UserRefParamMap[paramValue];
                }
            }
            m_UserParamViewInstance.SetDataComplete();


        }

        /// <summary>
        /// Takes only the generic view's payloads and passes them, with the current table and
        /// navigation ids, to the batch window, which is then shown modally.
        /// </summary>
        private void BatchCopyData(Object obj)
        {
            var dataRefinementMap = m_genericViewInstance.ParseAndGetPayload();
            m_batchCopyWindowViewModel.UpdateContent(m_currentTableId,m_navigationViewIds,dataRefinementMap);
            m_batchCopyWindow.ShowDialog();
        }

        /// <summary>
        /// The id list is read as [0] table id, [1] module id, last element instance id, so it
        /// needs at least two elements. For example, {0x10, 3, 2} gives table 0x10, navigation ids
        /// {3, 2}, module 3 and instance 2.
        /// </summary>
        public void OnSelectedModuleChanged(List<uint> idsList)
        {
            var tableId = idsList[0];
            m_currentTableId = tableId;

            // Table 0x10 becomes TABLE[@ID='0x00000010'], so ID attributes must be written as 0x
            // followed by eight uppercase hex digits to match.
            m_selectedTableDefinitionXml = m_tableDefintionsListNode.SelectSingleNode("TABLE[@ID='0x" + tableId.ToString("X8") + "']");
     
            m_navigationViewIds.Clear();

            for (int i = 1; i < idsList.Count; i++)
            {
                m_navigationViewIds.Add(idsList[i]);
            }

            UInt32 module_id = idsList[1];
            // Formatting as X8 and parsing back in base 16 keeps the number but yields an int;
            // values from 0x80000000 upward come out negative.
            int instance_id = Convert.ToInt32(idsList[idsList.Count-1].ToString("X8"), 16);

            XmlNode indexTypeNode_instance_id;
            if (m_selectedTableDefinitionXml != null)
            {
                indexTypeNode_instance_id = m_selectedTableDefinitionXml.SelectSingleNode("IndexType[@name='module_id']");
                if (indexTypeNode_instance_id != null)
                {
                    uint def_value = Convert.ToUInt32(indexTypeNode_instance_id.Attributes["seq"].Value);
                }
            }

            // The list is cleared in place and refilled for the new table.
            m_currentDataList.Clear();
            // The device is chosen by module id. Only table entries whose INSTANCE index
            // equals the instance id are kept.
            CalibrationDevice calibrationDevice = m_calibrationDataModel.GetDeviceDefinition(module_id);
            // The table definition is taken from the device chosen by module id, not from the XML
            // node found above.
            CalibrationTable calibrationTable = calibrationDevice.GetTableDefinition(tableId);
            foreach (var codecppData in calibrationTable.PPData.CodecPPDataList)
            {
                if (codecppData.Indices.IdxIDValMap[TABLE_INDEX.INSTANCE] == instance_id)
                {
                    m_currentDataList.Add(codecppData);
                }
            }

            // Hands a read-only view of the filtered entries to the indices panel so it can
            // rebuild its levels.
            m_indicesViewModel.UpdateViewModel(tableId, m_currentDataList.AsReadOnly());
          

        }

        /// <summary>
        /// An entry is shown when each selected value equals the entry's value for the IndexType at
        /// the same position. The filter runs only when the number of selected values equals the
        /// number of indexView='true' index types; otherwise both maps stay empty and the user view
        /// is hidden. The trees are rebuilt at the end either way.
        /// </summary>
        private void OnSelectedIndicesChanged(object sender, SelectedInidcesEventArgs e)
        {
            bool bIsUserParam = false;
            var selectedInidices = e.SelectedIndices;
            this.m_indiceViewIds.Clear();
            foreach (var indice in selectedInidices)
            {
                m_indiceViewIds.Add(indice);
                
               
            }

            m_codecPPDataMap.Clear();
            m_codecUserPPDataMap.Clear();
            m_dataListVisible.Clear();

            XmlNodeList indexTypeNodes = m_selectedTableDefinitionXml.SelectNodes("IndexType[@indexView='true']");

            if (m_indiceViewIds.Count == indexTypeNodes.Count)
            {
                foreach (var codecPPData in m_currentDataList)
                {
                    var matchedCodecPPData = true;
                    for (int i = 0; i < m_indiceViewIds.Count; i++)
                    {
                        // The IndexType's def attribute names the TABLE_INDEX whose value is
                        // compared; the first mismatch rejects the entry.
                        TABLE_INDEX tableIndex = TableDefinition.IndiceNamesToTableIndicesMap[indexTypeNodes[i].Attributes["def"].Value];
                        if (m_indiceViewIds[i] != codecPPData.Indices.IdxIDValMap[tableIndex])
                        {
                            matchedCodecPPData = false;
                            break;
                        }
                    }

                    if (matchedCodecPPData)
                    {
                        uint paramValue = codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM];
                        // The key for both maps is the definition node generated from the PID
                        // database for the entry's PARAM id.
                        XmlNode codecPPDataNode = m_definitionsDataBase.GetPIDDataBase().GetPIDByID(paramValue).Generate();

                        m_dataListVisible.Add(codecPPData);

                        if (!m_calibrationDataModel.IsUserParam(paramValue))
                        {
                            m_codecPPDataMap.Add(codecPPDataNode, codecPPData.PayLoad);
                        }
                        else
                        {
                            m_codecUserPPDataMap.Add(codecPPDataNode, codecPPData.PayLoad);
                            bIsUserParam = true;

                        }
                    }
                }

            }

            // Driven by the flag set in the loop, so one matching user parameter is enough to show
            // the user view.
            if (bIsUserParam == true)
            {
                IsUserViewSupported = Visibility.Visible;
            }
            else
            {
                IsUserViewSupported = Visibility.Hidden;
            }
            UpdateDataFromModelToView(null); 
          
        }
        /*
         *Function      : UpdateUserCalibrationData()
         * Arguments    : uint CMDID, ref string strcookie, uint tableID, CodecPPData codecPPData
         * Return       : void
         **/

        private void UpdateUserCalibrationData(uint CMDID, ref string strcookie, uint tableID, CodecPPData codecPPData)
        {
            CalibrationDevice calibrationDevice = m_calibrationDataModel.GetDeviceDefinition(m_navigationViewIds[0]);
            CalibrationTable calibrationTable = calibrationDevice.GetTableDefinition(this.m_currentTableId);
           
            m_calibrationDataModel.UpdateUserCalibrationData(calibrationTable.TableDef, ref strcookie, codecPPData);
            m_calibrationDataModel.UpdateCalibrationData(this.m_currentTableId, codecPPData);
            return;
        }



        /// <summary>
        /// Sends a command through the shared QC host. With a non-null cookie that the host already
        /// knows for this command, it executes directly. Otherwise it resolves the plugin folder,
        /// loads a library (passing the cookie by reference) and executes with the resulting
        /// cookie. It returns the host's result, 0 when no host is available, and -1 when anything
        /// throws.
        /// </summary>
        public static int QCPluginIOCTL(uint cmdID, ref string cookie, uint[] IDs, byte[] CommandStruct, uint nCommandStructLength, ref byte[] pResponseStruct, ref uint nResponseStructLength)
        {
            int ret = 0;
            try
            {
                if (m_QCPHRef == null)
                {
                    m_QCPHRef = QCPlugInHost.GetInstance();
                }
                if (m_QCPHRef != null)
                {
                    if (cookie != null && m_QCPHRef.LookupQCLib(cmdID, cookie) )
                    {
                        ret = m_QCPHRef.ExecuteCommand(cookie, cmdID, IDs, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength);
                        if (ret != 0)
                        {
                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Failed CMDID: " + cmdID.ToString());
                        }
                    }
                    else
                    {
                        string mEffectPluginPath = DEFAULT_QC_PLUGIN_PATH;
                        try
                        {
                            // A relative path is joined to the folder of the entry assembly,
                            // giving Plugin\QCPlugin under the application folder.
                            if (!Path.IsPathRooted(mEffectPluginPath))
                            {
                                var shellLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                                mEffectPluginPath = Path.Combine(shellLocation, mEffectPluginPath);
                            }

                            // A missing folder is only logged; loading is still attempted with
                            // that path.
                            if (!Directory.Exists(mEffectPluginPath))
                            {
                                Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "Warning: Does not exists QC Plugin Path: " + mEffectPluginPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Default Plugin Path.
                            var shellLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
                            mEffectPluginPath = Path.Combine(shellLocation, mEffectPluginPath);
                            Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, ex.Message, ex.StackTrace);
                        }

                        // ExecuteCommand uses whatever cookie value LoadQCLib leaves, and the
                        // caller receives it through the ref parameter.
                        m_QCPHRef.LoadQCLib(cmdID, ref cookie, mEffectPluginPath);
                        ret = m_QCPHRef.ExecuteCommand(cookie, cmdID, IDs, CommandStruct, nCommandStructLength, ref pResponseStruct, ref nResponseStructLength);
                        
                        if (ret != 0)
                        {

                            Logger.Instance.Log(LogMsgTypes.Error, LOGTAG, "QCPLuin IOCTL Failed cmd id" + cmdID.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ret = -1;
                string str = "Could not initialize QC Plugin.";
                Logger.Instance.LogEx(LogMsgTypes.Error, LOGTAG, str, ex.Message + "\r\n" + ex.StackTrace);
            }

            return ret;
        }
        

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local so that a subscriber removing itself between the null
        /// check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                var eventArgs = new PropertyChangedEventArgs(propertyName);
                propertyChanged(this, eventArgs);
            }
        }
        #endregion
    }

}
