/*
 * Backs the codec profile sequence editor. It keeps an ordered, observable list of action entries
 * that the view binds to read-only, edits that list through four commands that share one add-entry
 * dialog, and converts between the list and per-ID payload bytes. UpdatePayloadToView loads
 * payloads, fetches the module definition and parses the payloads into entries. GetPayloadFromView
 * turns the entries back into payloads using that definition and the last loaded map, so it needs
 * a prior load. Every edit, a clipboard paste included, marks the view as holding unsaved data
 * and, when anyone listens, pushes freshly generated payloads through OnCalibrationDataModified.
 */
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.Views;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib;
using static obviro.mm.avt.UtilityLib.Common;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using obviro.mm.avt.CodecPlugin.PathDesigner;
using obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView.ViewModels
{
    class CodecProfileADIEDesignerViewModel : INotifyPropertyChanged, ICalViewController
    {
        #region local_variables
        private Utils m_utilsInstance = null;
        private CALIBRATION_MODE m_calMode;
        private IFeaturePluginHost m_featurePluginHost = null;
        /// <summary>
        /// Starts uninitialized, becomes CVS_INITIALIZED in the constructor and CVS_UNSAVED_DATA
        /// after any edit, and goes back to CVS_INITIALIZED only through SetDataComplete.
        /// </summary>
        private CALVIEW_STATUS m_calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
        private UInt32 m_moduleID = new UInt32();
        private string m_moduleName = string.Empty;
        private string m_moduleDefXml = string.Empty;
        private bool m_isRTMSupported = false;
        /// <summary>
        /// Set only by UpdatePayloadToView, and only when the definition map has more than four
        /// entries; otherwise it keeps its previous value.
        /// </summary>
        private XmlNode m_dataViewNode = null;
        private Dictionary<UInt32, XmlNode> m_interfaceIdToDefMap;
        /// <summary>
        /// Payload map handed in at construction and replaced by each UpdatePayloadToView;
        /// GetPayloadFromView passes it as the base when regenerating payloads.
        /// </summary>
        private Dictionary<UInt32, byte[]> m_PID_DataMap;
        /// <summary>
        /// Null until UpdatePayloadToView fetches it; GetPayloadFromView dereferences it, so
        /// payloads cannot be generated before a load.
        /// </summary>
        private IModuleDefinition m_moduleDefObj = null;

        private CodecMetaInfo m_codecMetaInfo = null;        
        /// <summary>
        /// One dialog instance is shown for every add, insert and modify; its closing handler hides
        /// it instead of closing it, so it can be shown again.
        /// </summary>
        private AddProfileEntryDialog m_addProfileEntryDialog = null;
        private AddProfileEntryDialogViewModel m_addProfileEntryDialogViewModel = null;

        private ObservableCollection<ActionEntryInfo> m_actionEntryInfosList = null;
        /// <summary>
        /// Read-only wrapper over m_actionEntryInfosList: bindings see every change to the inner
        /// list but cannot change it, so all edits go through this class.
        /// </summary>
        private ReadOnlyObservableCollection<ActionEntryInfo> m_readOnlyActionEntryInfosList = null;
        private ActionEntryInfo m_selectedActionEntryInfo = null;        
        private ICommand m_addEntryCommand;
        private ICommand m_insertEntryCommand;
        private ICommand m_deleteEntryCommand;
        private ICommand m_modifyEntryCommand;


        #endregion

        #region properties

        public ReadOnlyObservableCollection<ActionEntryInfo> ActionEntryInfosList
        {
            get
            {
                return m_readOnlyActionEntryInfosList;
            }
        }

        public ActionEntryInfo SelectedActionEntryInfo
        {
            get
            {
                return m_selectedActionEntryInfo;
            }

            set
            {
                // The setter notifies every time, even when the same entry is assigned again.
                m_selectedActionEntryInfo = value;
                RaisePropertyChanged("SelectedActionEntryInfo");
            }
        }
        #region commands
        public ICommand AddEntryCommand
        {
            get
            {
                return m_addEntryCommand;
            }
        }

        public ICommand InsertEntryCommand
        {
            get
            {
                return m_insertEntryCommand;
            }
        }

        public ICommand DeleteEntryCommand
        {
            get
            {
                return m_deleteEntryCommand;
            }
        }

        public ICommand ModifyEntryCommand
        {
            get
            {
                return m_modifyEntryCommand;
            }
        }
        #endregion

        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public CodecProfileADIEDesignerViewModel(CodecMetaInfo codecMetaInfo,
                                            Utils utilsInstance,
                                            CALIBRATION_MODE calMode,
                                            IFeaturePluginHost featurePluginHost,
                                            Dictionary<uint, XmlNode> interfaceIdToDefMap,
                                            Dictionary<UInt32, byte[]> PID_DataMap,
                                            string moduleName,
                                            Dictionary<CALTABLE_INDEX, UInt32> indices,
                                            UInt32 moduleId,
                                            string moduleDefXml,
                                            bool isRTMSupported)
        {
            m_codecMetaInfo = codecMetaInfo;
            m_actionEntryInfosList = new ObservableCollection<ActionEntryInfo>();
            m_readOnlyActionEntryInfosList = new ReadOnlyObservableCollection<ActionEntryInfo>(m_actionEntryInfosList);
            
            //add profile entry view and its view model
            m_addProfileEntryDialog = new AddProfileEntryDialog();
            m_addProfileEntryDialogViewModel = new AddProfileEntryDialogViewModel(codecMetaInfo);
            m_addProfileEntryDialog.DataContext = m_addProfileEntryDialogViewModel;

            // Insert, delete and modify get IsEntrySelected as their condition because each works
            // relative to the selected entry; add only appends and has none.
            m_addEntryCommand = new RelayCommand(AddEntry);
            m_insertEntryCommand = new RelayCommand(InsertEntry, IsEntrySelected);
            m_deleteEntryCommand = new RelayCommand(DeleteEntry, IsEntrySelected);            
            m_modifyEntryCommand = new RelayCommand(ModifyEntry, IsEntrySelected);

            m_calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            m_utilsInstance = utilsInstance;
            m_calMode = calMode;
            m_featurePluginHost = featurePluginHost;
            m_moduleID = moduleId;
            m_moduleName = moduleName;
            m_moduleDefXml = moduleDefXml;
            m_isRTMSupported = isRTMSupported;
            m_interfaceIdToDefMap = interfaceIdToDefMap;
            m_PID_DataMap = PID_DataMap;
        }

        #region local methods

        bool IsEntrySelected(object obj)
        {
            if (SelectedActionEntryInfo != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the dialog's result and selects it; for example, with three entries the new one
        /// lands at index 3. A null result leaves the list, selection and status unchanged.
        /// </summary>
        void AddEntry(object obj)
        {
            // The shared dialog is reset before each add or insert; ModifyEntry instead fills it
            // from the selected entry through UpdateView.
            m_addProfileEntryDialogViewModel.ResetView();
            // ShowDialog blocks until the dialog goes away, so CurrentActionEntryInfo is read only
            // after the user has finished with it.
            m_addProfileEntryDialog.ShowDialog();
            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                m_actionEntryInfosList.Add(m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                SelectedActionEntryInfo = m_actionEntryInfosList[m_actionEntryInfosList.Count - 1];
                RaiseCalibrationDataModifiedEvent();
            }
        }        

        void InsertEntry(object obj)
        {
            m_addProfileEntryDialogViewModel.ResetView();
            m_addProfileEntryDialog.ShowDialog();
            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                // Inserting at the selected entry's index puts the new entry before it: with the
                // selection at index 1, the new entry takes index 1, the old one moves to 2, and
                // the new one becomes selected.
                int indexOfSelectedEntry = m_actionEntryInfosList.IndexOf(SelectedActionEntryInfo);
                m_actionEntryInfosList.Insert(indexOfSelectedEntry, m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                SelectedActionEntryInfo = m_actionEntryInfosList[indexOfSelectedEntry];

                RaiseCalibrationDataModifiedEvent();
            }
        }

        void DeleteEntry(object obj)
        {
            m_actionEntryInfosList.Remove(SelectedActionEntryInfo);
            // After a delete the selection moves to the first entry. If the list is now empty, the
            // selection is cleared.
            if (m_actionEntryInfosList.Count > 0)
            {
                SelectedActionEntryInfo = m_actionEntryInfosList[0];
            }
            else
            {
                SelectedActionEntryInfo = null;
            }
            RaiseCalibrationDataModifiedEvent();
        }

        void ModifyEntry(object obj)
        {
            m_addProfileEntryDialogViewModel.UpdateView(SelectedActionEntryInfo);
            m_addProfileEntryDialog.ShowDialog();
            
            if (m_addProfileEntryDialogViewModel.CurrentActionEntryInfo != null)
            {
                // The index is taken before the removal, so the replacement goes back into the
                // same slot; editing index 2 of five entries leaves the result at index 2 with
                // five entries still.
                int indexOfSelectedEntry = m_actionEntryInfosList.IndexOf(SelectedActionEntryInfo);                
                m_actionEntryInfosList.Remove(SelectedActionEntryInfo);
                m_actionEntryInfosList.Insert(indexOfSelectedEntry, m_addProfileEntryDialogViewModel.CurrentActionEntryInfo);
                SelectedActionEntryInfo = m_actionEntryInfosList[indexOfSelectedEntry];
                RaiseCalibrationDataModifiedEvent();
            }
        }

        public void CopyActionsDataToClipboard()
        {
            // Only each entry's Action is exported, in list order; ADIESequenceActionUnitParser
            // builds the text.
            IEnumerable<ActionCdc> uiActions = m_actionEntryInfosList.Select(item=> item.Action);
            Clipboard.SetText(ADIESequenceActionUnitParser.GenerateClipboardText(uiActions));
        }

        public void AddActionsDataFromClipboard()
        {
            string textFromClipboard = Clipboard.GetText();
            List<ActionCdc> actions = ADIESequenceActionUnitParser.ParseFromClipboardText(textFromClipboard);
            // A paste replaces the whole list instead of appending to it. Parsing runs before the
            // list is cleared, so a parse that throws leaves the list as it was. The selection is
            // not changed here.
            m_actionEntryInfosList.Clear();
            foreach (ActionCdc entry in actions)
            {
                ActionEntryInfo info = m_codecMetaInfo.GetInfoFromActionEntry(entry);
                m_actionEntryInfosList.Add(info);
            }
            RaiseCalibrationDataModifiedEvent();
        }

        private void RaiseCalibrationDataModifiedEvent()
        {
            // Unsaved data is marked even with no subscribers; the payload is regenerated only
            // when someone listens, because GetPayloadFromView rebuilds the full map on each call.
            m_calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
            if (OnCalibrationDataModified != null)
            {
                Dictionary<UInt32, byte[]> PID_DataMap;
                GetPayloadFromView(out PID_DataMap);
                OnCalibrationDataModified(this, PID_DataMap);
            }
        }
        #endregion

        #region ICalViewController Members

        public event System.Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        public System.Windows.Controls.Control GetCalibrationView()
        {
            throw new NotSupportedException();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            throw new NotSupportedException();
        }

        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult avtStatus = new FPResult();
            
            /*Create a DataView node if interface definition has more than default ones*/
            if (m_interfaceIdToDefMap.Count > 4)
            {
                Dictionary<XmlNode, byte[]> PID_DataMap;
                IList<uint> defNotAvailableOrNotUsed;
                // The merge pairs definition nodes with their payload bytes; the IDs returned in
                // defNotAvailableOrNotUsed are not used further here.
                GenericCalViewController.MergeDefinitionsAndPayload(m_interfaceIdToDefMap, interfaceIdToPayloadMap, out PID_DataMap, out defNotAvailableOrNotUsed);
                XmlDocument xmlDoc = new XmlDocument();                
                XmlNode dataViewNode = xmlDoc.CreateElement("DATA_VIEW");

                foreach (KeyValuePair<XmlNode, byte[]> keyValuePair in PID_DataMap)
                {
                    // Cloning keeps the node in m_interfaceIdToDefMap untouched while it is filled
                    // with payload values. The clone still belongs to the definition's document,
                    // so it is deep-imported into xmlDoc before it is appended.
                    XmlNode clonedNode = keyValuePair.Key.Clone();
                    XmlParser.GetXmlInOrgFormat(m_utilsInstance, clonedNode as XmlElement, keyValuePair.Value);
                    dataViewNode.AppendChild(xmlDoc.ImportNode(clonedNode, true));
                }

                (dataViewNode as XmlElement).SetAttribute("name", m_moduleName);
                m_dataViewNode = dataViewNode;
            }

            // This lookup's status is what the caller gets back, and the FPResult created earlier
            // is discarded; it also fills m_moduleDefObj for later GetPayloadFromView calls.
            avtStatus = m_featurePluginHost.hDefinitionsManager.GetModuleDefinition(m_moduleID, out m_moduleDefObj);
            
            List<ActionCdc> actionList = new List<ActionCdc>();
            // The incoming map becomes the base that later GetPayloadFromView calls regenerate
            // from.
            this.m_PID_DataMap = interfaceIdToPayloadMap;
            m_codecMetaInfo.ParseCodecProfilePayload(m_moduleDefObj.ParamDefinitions, interfaceIdToPayloadMap, out actionList);
            // Loading rebuilds the list from scratch and, unlike the edits, raises no modified
            // event and leaves the status and selection as they were.
            m_actionEntryInfosList.Clear();
            
            foreach (ActionCdc entry in actionList)
            {
                ActionEntryInfo info = m_codecMetaInfo.GetInfoFromActionEntry(entry);
                m_actionEntryInfosList.Add(info);
            }
            
            return avtStatus;
        }

        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            FPResult avtStatus = new FPResult();

            // Actions are collected in displayed order and handed, with the last loaded payload
            // map, to GeneratePIDPayloadMap; the returned status is always a fresh FPResult.
            List<ActionCdc> actionList = new List<ActionCdc>();
            foreach (ActionEntryInfo info in m_actionEntryInfosList)
            {
                actionList.Add(info.Action);
            }
            PID_DataMap = m_codecMetaInfo.GeneratePIDPayloadMap(m_moduleDefObj.ParamDefinitions, m_PID_DataMap, actionList);

            return avtStatus;
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            viewStatus = m_calViewStatus;
            return new FPResult();
        }

        public void SetDataComplete()/*user action not changing the data*/
        {
            // when uncommited data is there and the user does not want to commit the data
            // he closes the view that way the view status is shown as incomplete, so if no
            // data modification or no red transitions are present we need to mark the status as available
            if (m_calViewStatus == CALVIEW_STATUS.CVS_UNSAVED_DATA)
            {
                m_calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
            }
        }

        public void Dispose()
        {
            
        }

        public FPResult GetUIPersistData(out byte[] uiPersistDataBytes)
        {
            // No UI state is persisted, so an empty array is returned with a success result.
            uiPersistDataBytes = new byte[0];
            return new FPResult();
        }

        #endregion
    }
}
