using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Definitions;
using obviro.mm.avt.CodecPlugin.Dirana3.Calibration.Models;
using System.ComponentModel;
namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    /// <summary>
    /// Builds the table, device and module tree from the calibration data. Table IDs are unique in
    /// the list, and device IDs are unique within each table.
    /// </summary>
    public class TableViewModelDataBase : INotifyPropertyChanged
    {
        private ObservableCollection<INavigationNodeViewModel> m_tableViewModelsInternalList;
        private ReadOnlyObservableCollection<INavigationNodeViewModel> m_tableViewModelsList;
        public ReadOnlyObservableCollection<INavigationNodeViewModel> TableViewModelsList
        {
            get
            {
                return m_tableViewModelsList;
            }
        }

        #region INotifyPropertyChanged Members
        //The following 2 methods for INotifyPropertyChanged are used for notifying the view when it doesnt know the object that has changed
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


        /// <summary>
        /// Private, so instances come only from Parse.
        /// </summary>
        private TableViewModelDataBase()
        {
            m_tableViewModelsInternalList = new ObservableCollection<INavigationNodeViewModel>();
            m_tableViewModelsList = new ReadOnlyObservableCollection<INavigationNodeViewModel>(m_tableViewModelsInternalList);
        }

        public TableViewModel GetTableViewModelByID(uint tableId)
        {
            // The cast relies on Parse adding only TableViewModel entries.
            foreach (TableViewModel tableViewModel in m_tableViewModelsList)
            {
                if (tableViewModel.ID == tableId)
                {
                    return tableViewModel;
                }
            }
            return null;
        }

        public static TableViewModelDataBase Parse(CalibrationDataModel calibrationDataModel, obviro.mm.avt.CodecPlugin.Dirana3.Models.ModuleDataBase moduleDataBase)
        {
            TableViewModelDataBase tableViewModelDB = new TableViewModelDataBase();

            TableViewModel tableViewModel;
            List<uint> moduleIdsList;
            // Devices form the outer loop and tables the inner one. A table used by several
            // devices gets one node, created when first seen, with one child per device.
            foreach (obviro.mm.avt.CodecPlugin.Dirana3.Definitions.CalibrationDevice calibrationDevice in calibrationDataModel.GetAllCalibrationDevices())
            {
                foreach (obviro.mm.avt.CodecPlugin.Dirana3.Definitions.CalibrationTable calibrationTable in calibrationDevice.TableList)
                {
                    //get the tableViewmodel from the tableViewModelDatabase using the tableId.
                    tableViewModel = tableViewModelDB.GetTableViewModelByID(calibrationTable.TableDef.TableID);
                    //if the tableViewModel doesnt exist, we need to add it into the table, with empty list.
                    if (tableViewModel == null)
                    {
                        // A null parent makes each table a root of the tree.
                        tableViewModel = new TableViewModel(calibrationTable.TableDef.TableName, calibrationTable.TableDef.TableID, null);
                        tableViewModelDB.m_tableViewModelsInternalList.Add(tableViewModel);
                    }

                    //Iterate through all the parameter pack found, saved in the CodecPPDataList.
                    // -- > get all the PIDs(modulephys), which are non-repeatitive, --> use it for searching into the MDF, get all the modules.

                    //List of modules that form the device that we need to create.
                    moduleIdsList = new List<uint>();
                    //the device definition corresponding to this calibration device.
                    DeviceViewModel deviceViewModel = new DeviceViewModel(calibrationDevice.DeviceDef.DeviceName, 
                                                                calibrationDevice.DeviceDef.DeviceID, tableViewModel);

                    //add all the modules for this device that are used.
                    foreach (CodecPPData ppData in calibrationTable.PPData.CodecPPDataList)
                    {
                        // Takes the module ID from each parameter pack and drops repeats, keeping
                        // first-seen order. For example, packs with modules 5, 5, 9 give [5, 9].
                        uint currentModuleId = ppData.Indices.IdxIDValMap[TABLE_INDEX.MODULE];
                        if (!moduleIdsList.Contains(currentModuleId))
                        {
                            moduleIdsList.Add(currentModuleId);
                        }
                    }
                    //initialize the module definition list based on the list of modulesIds.
                    deviceViewModel.InitializeModuleDefinitionList(moduleDataBase.GetModuleByID(new ReadOnlyCollection<uint>(moduleIdsList)));


                    //get all the modules for this calibration device  and add it into the deviceViewModel.
                    if (tableViewModel.GetDeviceViewModel(deviceViewModel.ID) != null)
                    {
                        //update the device view with the new modules
                        tableViewModel.UpdateDeviceViewModel(deviceViewModel);
                    }
                    else
                    {
                        tableViewModel.AddDeviceViewModel(deviceViewModel);
                    }
                }
            }
            return tableViewModelDB;
        }
    }
}
