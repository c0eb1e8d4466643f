/*
 * Backs a batch-copy window that copies per-parameter payload bytes from one source module to
 * other places in the same calibration table. UpdateContent takes a table id, a device and module
 * id pair, and a map from parameter id to payload bytes. From these it builds a one-branch source
 * tree, a target tree of every device whose table data uses any of those parameters, and per-index
 * lists of the values in use. The user ticks source parameters and target nodes. CopyCommand
 * gathers the ticked parameter ids and, in fine mode, walks the target tree, writing the source
 * bytes into each ticked matching leaf and passing the changed data to the calibration model.
 * UpdateContent must run before CopyCommand, since the copy reads the payload map and trees it
 * fills.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml;
    using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
    using obviro.mm.avt.CodecPlugin.Dirana3.Models;
    using Calibration.Models;

    public class BatchCopyWindowViewModel : INotifyPropertyChanged
    {
        private CalibrationDataModel m_calibrationDataModel;

        private XmlNode m_tableDefintionsListNode;
        private XmlNode m_indexDefinitionsXml;
        private ICDSPDefinitionsDataBase m_definitionsDataBase;

        /// <summary>
        /// Payload bytes keyed by parameter id, kept from the last UpdateContent call so that
        /// CopyCalibrationData can look up the bytes for each selected parameter.
        /// </summary>
        private Dictionary<uint, byte[]> m_interfacePayloadDictionary;
        private uint m_tableID;

        private bool m_coarseModeSelected;

        public bool CoarseModeSelected
        {
            get { return m_coarseModeSelected; }
            set
            {
                m_coarseModeSelected = value;
                RaisePropertyChanged("CoarseModeSelected");
            }
        }

        /// <summary>
        /// The two mode flags are independent of each other; fine mode starts selected, and
        /// CopyData checks it first, so when both are true the fine-mode copy is the one taken.
        /// </summary>
        private bool m_fineModeSelected = true;

        public bool FineModeSelected
        {
            get { return m_fineModeSelected; }
            set
            {
                m_fineModeSelected = value;
                RaisePropertyChanged("FineModeSelected");
            }
        }

        ICommand m_copyCommand;

        public ICommand CopyCommand
        {
            get { return m_copyCommand; }
        }

        ICommand m_cancelCommand;

        public ICommand CancelCommand
        {
            get { return m_cancelCommand; }
        }

        /// <summary>
        /// The backing collection is observable, so entries added or cleared later show up through
        /// the read-only wrapper without replacing it.
        /// </summary>
        ObservableCollection<IndiceViewModel> m_indiceViewModelsList;
        ReadOnlyObservableCollection<IndiceViewModel> m_readOnlyIndiceViewModelsList;
        public ReadOnlyObservableCollection<IndiceViewModel> IndiceViewModelsList
        {
            get { return m_readOnlyIndiceViewModelsList; }
            set
            {
                m_readOnlyIndiceViewModelsList = value;
                this.RaisePropertyChanged("IndiceViewModelsList");
            }
        }

        /// <summary>
        /// Plain lists give no change notifications, so after refilling the list UpdateContent
        /// builds a new read-only wrapper and assigns it to the property to raise PropertyChanged.
        /// </summary>
        List<IndiceNodeViewModel> m_tableNodesList;
        ReadOnlyCollection<IndiceNodeViewModel> m_readOnlyTableNodesList;
        public ReadOnlyCollection<IndiceNodeViewModel> TableNodesList
        {
            get { return m_readOnlyTableNodesList; }
            set
            {
                m_readOnlyTableNodesList = value;
                this.RaisePropertyChanged("TableNodesList");
            }
        }

        List<IndiceNodeViewModel> m_sourceTablesList;
        ReadOnlyCollection<IndiceNodeViewModel> m_readOnlySourceTablesList;
        public ReadOnlyCollection<IndiceNodeViewModel> SourceTablesList
        {
            get { return m_readOnlySourceTablesList; }
            set
            {
                m_readOnlySourceTablesList = value;
                this.RaisePropertyChanged("SourceTablesList");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached.
        /// </summary>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the lookup sources, wraps each backing list in a read-only view, and binds
        /// CopyCommand and CancelCommand to CopyData and ExitWindow; both handlers receive the
        /// command parameter.
        /// </summary>
        public BatchCopyWindowViewModel(CalibrationDataModel calibrationDataModel, ICDSPDefinitionsDataBase definitionsDataBase, XmlNode tableDefinitionsListNode, XmlNode indiceDefinitionsListNode)
        {
            m_calibrationDataModel = calibrationDataModel;
            m_definitionsDataBase = definitionsDataBase;
            m_tableDefintionsListNode = tableDefinitionsListNode;
            m_indexDefinitionsXml = indiceDefinitionsListNode;

            m_tableNodesList = new List<IndiceNodeViewModel>();
            m_readOnlyTableNodesList = new ReadOnlyCollection<IndiceNodeViewModel>(m_tableNodesList);

            m_sourceTablesList = new List<IndiceNodeViewModel>();
            m_readOnlySourceTablesList = new ReadOnlyCollection<IndiceNodeViewModel>(m_sourceTablesList);

            m_copyCommand = new RelayCommand(CopyData);
            m_cancelCommand = new RelayCommand(ExitWindow);

            this.m_indiceViewModelsList = new ObservableCollection<IndiceViewModel>();
            this.m_readOnlyIndiceViewModelsList = new ReadOnlyObservableCollection<IndiceViewModel>(m_indiceViewModelsList);
        }

        /// <summary>
        /// Expects idsList to hold at least two ids, the source device at [0] and its module at
        /// [1], and a table definition whose ID matches tableId; a missing element or node throws.
        /// Both node lists are cleared first, so each call rebuilds everything from scratch.
        /// </summary>
        public void UpdateContent(uint tableId, List<uint> idsList, Dictionary<uint, byte[]> interfacePayloadDictionary)
        {
            this.m_interfacePayloadDictionary = interfacePayloadDictionary;
            m_tableNodesList.Clear();
            m_sourceTablesList.Clear();

            this.m_tableID = tableId;
            // The id is written as eight uppercase hex digits, so table id 42 yields the query
            // TABLE[@ID='0x0000002A'].
            XmlNode tableDefinitionNode = m_tableDefintionsListNode.SelectSingleNode("TABLE" + "[@ID='0x" + tableId.ToString("X8") + "']");
            // IndexType children are split by whether they carry an indexView attribute; only the
            // indexView ones become nested levels of the target tree in GetDeviceNode.
            XmlNodeList navigationNodes = tableDefinitionNode.SelectNodes("IndexType[not(@indexView)]");
            XmlNodeList indiceViewNodes = tableDefinitionNode.SelectNodes("IndexType[@indexView]");

            // The source tree is a single chain Table → Device → Module with one Interface leaf
            // per payload key; CopyData reads the leaves through exactly this shape.
            IndiceNodeViewModel tableNode = new IndiceNodeViewModel("Table", tableDefinitionNode.Attributes["name"].Value, tableId, null);

            // Formatting to hex and parsing back gives the same number, e.g. 26 → "0000001A" → 26.
            CalibrationDevice devicePlatform = m_calibrationDataModel.GetDeviceDefinition(Convert.ToUInt32(idsList[0].ToString("X8"), 16));
            IndiceNodeViewModel devicePlatformNode = new IndiceNodeViewModel("Device", devicePlatform.DeviceDef.DeviceName, idsList[0], tableNode);
            tableNode.AddIndiceNodeViewModel(devicePlatformNode);

            ModuleDefinition moduleDefinition = m_definitionsDataBase.GetModuleDataBase().GetModuleByID(Convert.ToUInt32(idsList[1].ToString("X8"), 16));
            IndiceNodeViewModel moduleNode = new IndiceNodeViewModel("Module", moduleDefinition.ModuleName, idsList[1], devicePlatformNode);
            devicePlatformNode.AddIndiceNodeViewModel(moduleNode);

            PIDDataBase pidDataBase = m_definitionsDataBase.GetPIDDataBase();
            // Leaves follow the dictionary's key order.
            foreach (uint pid in interfacePayloadDictionary.Keys)
            {
                PIDDefinition pidInterface = pidDataBase.GetPIDByID(pid);

                IndiceNodeViewModel interfaceNodeVM = new IndiceNodeViewModel("Interface", pidInterface.PIDName, pid, moduleNode);
                moduleNode.AddIndiceNodeViewModel(interfaceNodeVM);
            }

            m_sourceTablesList.Add(tableNode);
            this.SourceTablesList = new ReadOnlyCollection<IndiceNodeViewModel>(m_sourceTablesList);
            tableNode.IsSelected = true;

            // The target tree has its own root node, separate from the source root, so selections
            // in one tree are held apart from the other.
            IndiceNodeViewModel tableNodeVM = new IndiceNodeViewModel("Table", tableDefinitionNode.Attributes["name"].Value, tableId, null);
            List<CalibrationDevice> calibrationDeviceList = m_calibrationDataModel.GetAllCalibrationDevices();
            foreach (CalibrationDevice calibrationDevice in calibrationDeviceList)
            {
                IndiceNodeViewModel deviceNodeVM = GetDeviceNode(calibrationDevice, tableId, navigationNodes, indiceViewNodes, interfacePayloadDictionary, tableNodeVM);
                // Devices lacking this table, or with no data for any source parameter, come back
                // null and are left out.
                if (deviceNodeVM != null)
                {
                    tableNodeVM.AddIndiceNodeViewModel(deviceNodeVM);
                }
            }
            m_tableNodesList.Add(tableNodeVM);
            this.TableNodesList = new ReadOnlyCollection<IndiceNodeViewModel>(m_tableNodesList);

            // All child nodes of the table definition, not only those read above, define the index
            // columns; each child needs a def attribute.
            this.BuildIndiceViewModelsList(tableId, tableDefinitionNode.ChildNodes, interfacePayloadDictionary);
        }

        /// <summary>
        /// Fills one IndiceViewModel per index column with the distinct values used by matching
        /// table data. Column 0 gets device names; later columns are resolved by their def name:
        /// Block through the module database, Param skipped, any other through the index
        /// definitions XML.
        /// </summary>
        private void BuildIndiceViewModelsList(uint tableId, XmlNodeList indiceNodes, Dictionary<uint, byte[]> interfacePayloadDictionary)
        {
            this.m_indiceViewModelsList.Clear();
            foreach (XmlNode indexNode in indiceNodes)
            {
                this.m_indiceViewModelsList.Add(new IndiceViewModel(indexNode.Attributes["def"].Value));
            }

            List<CalibrationDevice> calibrationDeviceList = m_calibrationDataModel.GetAllCalibrationDevices();
            foreach (CalibrationDevice calibrationDevice in calibrationDeviceList)
            {
                CalibrationTable calibrationTable = calibrationDevice.GetTableDefinition(tableId);
                if (calibrationTable == null)
                {
                    continue;
                }
                ReadOnlyCollection<obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData> codecPPDataList = calibrationTable.PPData.CodecPPDataList;

                // A device contributes only if at least one data item carries a parameter id
                // present in the payload map.
                bool isPayloadPresent = false;
                foreach (obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData codecPPData in codecPPDataList)
                {
                    if (interfacePayloadDictionary.ContainsKey(codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM]))
                    {
                        isPayloadPresent = true;
                        break;
                    }
                }

                if (isPayloadPresent)
                {
                    // Relies on AddIndiceEntryIfNotExists to avoid duplicates when several devices
                    // or data items share a value.
                    this.m_indiceViewModelsList[0].AddIndiceEntryIfNotExists(new IndiceEntryViewModel(calibrationDevice.DeviceDef.DeviceName, (int)calibrationDevice.DeviceDef.DeviceID));

                    foreach (obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData codecPPData in codecPPDataList)
                    {
                        if (interfacePayloadDictionary.ContainsKey(codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM]))
                        {
                            // Starts at 1 because column 0 holds devices; the column position
                            // doubles as the position in indiceNodes.
                            for (int indiceViewIndex = 1; indiceViewIndex < indiceNodes.Count; indiceViewIndex++)
                            {
                                XmlNode indexNode = indiceNodes[indiceViewIndex];

                                // The def text maps to a table index key, and that key selects the
                                // id this data item stores for that index.
                                uint id = codecPPData.Indices.IdxIDValMap[obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.TableDefinition.IndiceNamesToTableIndicesMap[indexNode.Attributes["def"].Value]];

                                if (indexNode.Attributes["def"].Value.Equals("Block"))
                                {
                                    ModuleDefinition moduleDefinition = m_definitionsDataBase.GetModuleDataBase().GetModuleByID(id);

                                    this.m_indiceViewModelsList[indiceViewIndex].AddIndiceEntryIfNotExists(new IndiceEntryViewModel(moduleDefinition.ModuleName, (int)moduleDefinition.ModuleID));
                                }
                                else if (!indexNode.Attributes["def"].Value.Equals("Param"))
                                {
                                    // For def value N and id 3 the query is
                                    // INDEX[@name='N']/Index_Node[@ID='0x00000003']; if no node
                                    // matches, reading its name throws.
                                    XmlNode indexDefinition = m_indexDefinitionsXml.SelectSingleNode("INDEX" + "[@name='" + indexNode.Attributes["def"].Value + "']" +
                                                                                                                     "/Index_Node" + "[@ID='0x" + id.ToString("X8") + "']");

                                    this.m_indiceViewModelsList[indiceViewIndex].AddIndiceEntryIfNotExists(new IndiceEntryViewModel(indexDefinition.Attributes["name"].Value, (int)id));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the target subtree for one device, or returns null when the device has no such
        /// table or none of its data items use a parameter from the payload map. For each matching
        /// data item it finds or creates the module node, then descends one level per indexView
        /// type in document order, reusing existing nodes by id, so data items sharing a path merge
        /// into one branch.
        /// </summary>
        private IndiceNodeViewModel GetDeviceNode(CalibrationDevice calibrationDevice, uint tableId, XmlNodeList navigationNodes, XmlNodeList indiceViewNodes, Dictionary<uint, byte[]> interfacePayloadDictionary, IndiceNodeViewModel tableNode)
        {
            ModuleDataBase moduleDataBase = m_definitionsDataBase.GetModuleDataBase();

            CalibrationTable calibrationTable = calibrationDevice.GetTableDefinition(tableId);
            if (calibrationTable == null)
            {
                return null;
            }
            ReadOnlyCollection<obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData> codecPPDataList = calibrationTable.PPData.CodecPPDataList;

            //base device node
            IndiceNodeViewModel deviceIndiceViewModel = new IndiceNodeViewModel("Device", calibrationDevice.DeviceDef.DeviceName, calibrationDevice.DeviceDef.DeviceID, tableNode);

            bool isPayloadPresent = false;
            foreach (obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.CodecPPData codecPPData in codecPPDataList)
            {
                if (interfacePayloadDictionary.ContainsKey(codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM]))
                {
                    isPayloadPresent = true;
                    uint moduleId = codecPPData.Indices.IdxIDValMap[TABLE_INDEX.MODULE];

                    ModuleDefinition moduleDefinition = moduleDataBase.GetModuleByID(moduleId);

                    // Looking up by id lets a second data item of the same module reuse the node
                    // instead of adding a duplicate.
                    IndiceNodeViewModel currentIndiceViewModel = deviceIndiceViewModel.GetIndiceNodeViewModel(moduleId);

                    IndiceNodeViewModel moduleNodeIndiceViewModel = currentIndiceViewModel;
                    if (currentIndiceViewModel == null)
                    {
                        moduleNodeIndiceViewModel = new IndiceNodeViewModel("Module", moduleDefinition.ModuleName, moduleId, deviceIndiceViewModel);
                        deviceIndiceViewModel.AddIndiceNodeViewModel(moduleNodeIndiceViewModel);
                    }

                    foreach (XmlNode indiceNode in indiceViewNodes)
                    {
                        uint id = codecPPData.Indices.IdxIDValMap[obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions.TableDefinition.IndiceNamesToTableIndicesMap[indiceNode.Attributes["def"].Value]];

                        string indexName = indiceNode.Attributes["def"].Value;
                        XmlNode currentIndexDefintionNode = m_indexDefinitionsXml.SelectSingleNode("INDEX" + "[@name='" + indexName + "']" + "/Index_Node" + "[@ID='0x" + id.ToString("X8") + "']");

                        IndiceNodeViewModel currentIndiceNodeVM = moduleNodeIndiceViewModel.GetIndiceNodeViewModel(id);
                        if (currentIndiceNodeVM == null)
                        {
                            // A new index node gets one Param child per payload key, in key order,
                            // giving a checkbox for each parameter the source offers.
                            currentIndiceNodeVM = new IndiceNodeViewModel(indexName, currentIndexDefintionNode.Attributes["name"].Value, id, moduleNodeIndiceViewModel);
                            moduleNodeIndiceViewModel.AddIndiceNodeViewModel(currentIndiceNodeVM);

                            PIDDataBase pidDataBase = m_definitionsDataBase.GetPIDDataBase();
                            foreach (uint pid in interfacePayloadDictionary.Keys)
                            {
                                PIDDefinition pidInterface = pidDataBase.GetPIDByID(pid);

                                IndiceNodeViewModel interfaceNodeVM = new IndiceNodeViewModel("Param", pidInterface.PIDName, pid, currentIndiceNodeVM);
                                currentIndiceNodeVM.AddIndiceNodeViewModel(interfaceNodeVM);
                            }
                        }

                        // Binds the data item to the first Param child whose id equals the item's
                        // parameter and that has no data yet; e.g. with keys 0x10 and 0x11 and an
                        // item for 0x11, only the 0x11 leaf is bound. Leaves never bound keep a
                        // null CodecPPDataInstance.
                        foreach (IndiceNodeViewModel interfaceIndiceNodeViewModel in currentIndiceNodeVM.ChildNodesList)
                        {
                            if (interfaceIndiceNodeViewModel.IndiceValue == codecPPData.Indices.IdxIDValMap[TABLE_INDEX.PARAM]
                                && interfaceIndiceNodeViewModel.CodecPPDataInstance == null)
                            {
                                interfaceIndiceNodeViewModel.SetCodecPPData(codecPPData);
                                break;
                            }
                        }

                        // The next indexView level is nested under the node just handled.
                        moduleNodeIndiceViewModel = currentIndiceNodeVM;
                    }
                }
            }

            if (isPayloadPresent)
            {
                return deviceIndiceViewModel;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the Interface leaves of the source tree; a leaf counts only when IsSelected is
        /// true, not false or null. With none selected it returns early and the window stays open;
        /// otherwise it copies and then closes the window passed as the parameter.
        /// </summary>
        private void CopyData(object obj)
        {
            List<uint> pIdsList = new List<uint>();
            // Depends on the Table → Device → Module chain built by UpdateContent; before that
            // call the list is empty and indexing throws.
            IndiceNodeViewModel sourcePidsNodeViewModel = this.SourceTablesList[0].ChildNodesList[0].ChildNodesList[0];
            foreach (IndiceNodeViewModel pidNodeViewModel in sourcePidsNodeViewModel.ChildNodesList)
            {
                if (pidNodeViewModel.IsSelected.GetValueOrDefault() == true && pidNodeViewModel.IsSelected.HasValue == true)
                {
                    pIdsList.Add(pidNodeViewModel.IndiceValue);
                }
            }

            if (pIdsList.Count == 0)
            {
                return;
            }

            if (m_fineModeSelected)
            {
                foreach (IndiceNodeViewModel tableNodeViewModel in m_tableNodesList)
                {
                    CopyCalibrationData(tableNodeViewModel, pIdsList);
                }
            }
            else if (m_coarseModeSelected)
            {
                CopyCalibrationDataCoarseMode(pIdsList);
            }

            //close window
            ExitWindow(obj);
        }

        private void CopyCalibrationDataCoarseMode(List<uint> pIdsList)
        { 
        }

        /// <summary>
        /// Recursive walk of the target tree. An explicitly deselected node cuts off its whole
        /// subtree, while true or null (partly selected) descends; copying happens only at leaves.
        /// For pIdsList {0x10}, a leaf with value 0x10 on a path with no deselected node gets
        /// m_interfacePayloadDictionary[0x10].
        /// </summary>
        private void CopyCalibrationData(IndiceNodeViewModel indiceNodeViewModel, List<uint> pIdsList)
        {
            if (indiceNodeViewModel.IsSelected.GetValueOrDefault() == false && indiceNodeViewModel.IsSelected.HasValue == true)
            {
                return;
            }

            if (indiceNodeViewModel.ChildNodesList.Count > 0)
            {
                foreach (IndiceNodeViewModel chidNodeViewModel in indiceNodeViewModel.ChildNodesList)
                {
                    CopyCalibrationData(chidNodeViewModel, pIdsList);
                }
            }
            else
            {
                if (pIdsList.Contains(indiceNodeViewModel.IndiceValue))
                {
                    // UpdatePayload reports success; only then is the change passed on, keyed by
                    // the root target node's value, which is the table id.
                    if (indiceNodeViewModel.UpdatePayload(m_interfacePayloadDictionary[indiceNodeViewModel.IndiceValue]))
                    {
                        m_calibrationDataModel.UpdateDataChangeToQACT(m_readOnlyTableNodesList[0].IndiceValue, indiceNodeViewModel.CodecPPDataInstance);
                    }
                    else
                    {
                        // A failure is only written to the console; the walk goes on with the
                        // remaining leaves.
                        System.Console.WriteLine("Copy Failed");
                    }
                }
            }
        }

        /// <summary>
        /// Closes the window only when the command parameter is a Window; any other value is
        /// ignored.
        /// </summary>
        private void ExitWindow(object obj)
        {
            Window window = obj as Window;
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
