/*
 * Holds the list of WDSP devices and the user's current device selection for binding. When a
 * binding or code sets SelectedDevice, the dependency property callback forwards the new device to
 * the IWdspDeviceModifier given at construction. It also deletes use cases, or sub-graph types
 * inside them, by numeric ID across every device in the list.
 */
using System;
using System.Windows;

using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;

namespace WDSP_Configurator.ViewModels
{
    public class WdspDeviceListViewModel : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Told about each new selection from SelectedDeviceChanged.
        /// </summary>
        private IWdspDeviceModifier m_selectionDependentObject;

        private ObservableCollection<WDSPDeviceInfo> m_wdspDevList;
        public ObservableCollection<WDSPDeviceInfo> WdspDeviceList
        {
            get { return m_wdspDevList; }
            set
            {
                m_wdspDevList = value;
                this.NotifyPropertyChanged("WdspDeviceList");
            }
        }
        private WDSPDeviceInfo m_selectedDevice;
        public WDSPDeviceInfo SelectedDevice
        {
            get
            {
                // Reads the registered dependency property, not m_selectedDevice, so the value the
                // constructor stores in the field is not returned here.
                return (WDSPDeviceInfo)GetValue(SelectedDeviceProperty);
            }
            set
            {
                SetValue(SelectedDeviceProperty, value);
            }
        }
       
        /// <summary>
        /// The metadata callback makes every change of this property pass through
        /// OnSelectedDeviceChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedDeviceProperty = DependencyProperty.Register(
            "SelectedDevice",
            typeof(WDSPDeviceInfo),
            typeof(WdspDeviceListViewModel),
            new PropertyMetadata(OnSelectedDeviceChanged));

        private static void OnSelectedDeviceChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it casts the owner back to reach the instance; any other
            // owner type is ignored.
            WdspDeviceListViewModel myviewmodel = d as WdspDeviceListViewModel;

            if (myviewmodel != null)
            {
                WDSPDeviceInfo oldDeviceInfo = e.OldValue as WDSPDeviceInfo;
                WDSPDeviceInfo newDeviceInfo = e.NewValue as WDSPDeviceInfo;

                myviewmodel.SelectedDeviceChanged(oldDeviceInfo, newDeviceInfo);
            }
        }

        private void SelectedDeviceChanged(WDSPDeviceInfo oldDeviceInfo, WDSPDeviceInfo newDeviceInfo)
        {
            // Keeps the field in step with the property before notifying the dependent object.
            m_selectedDevice = newDeviceInfo;
            m_selectionDependentObject.SelectedDeviceChanged(newDeviceInfo);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// The list is copied into a new ObservableCollection, so later changes to devList do not
        /// show in the view.
        /// </summary>
        internal WdspDeviceListViewModel(IWdspDeviceModifier dependentObject, List<WDSPDeviceInfo> devList)
        {
            this.m_selectionDependentObject = dependentObject;

            this.m_wdspDevList = new ObservableCollection<WDSPDeviceInfo>(devList);
            // With an empty list no device is preselected and the field stays null.
            if (this.m_wdspDevList.Count > 0)
            {
                this.m_selectedDevice = this.m_wdspDevList[0];
            }
        }
        /// <summary>
        /// Removes at most one use case with this ID from each device's list.
        /// </summary>
        internal void DeleteUsecase(uint ID)
        {
            foreach (WDSPDeviceInfo device in m_wdspDevList)
            {
                foreach (UseCase usecase in device.UsecaseList)
                {
                    if (usecase.ID_uint == ID)
                    {
                        device.UsecaseList.Remove(usecase);
                        // Leaving the inner loop right after Remove stops it from enumerating a
                        // list that has just been changed.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Searches the sub-graph type list of every use case on every device and removes at most
        /// one match per use case.
        /// </summary>
        internal void DeleteSGT(uint ID)
        {
            foreach (WDSPDeviceInfo device in m_wdspDevList)
            {
                foreach (UseCase usecase in device.UsecaseList)
                {
                    foreach(SubGraphType sgt in usecase.SgtList)
                    {
                        if (sgt.ID_uint == ID)
                        {
                            usecase.SgtList.Remove(sgt);
                            // Exits the sub-graph loop after the removal, for the same reason as
                            // the break in DeleteUsecase.
                            break;
                        }
                    }
                }
            }
        }
    }
}
