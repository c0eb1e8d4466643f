using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WDSP_Configurator.ViewModels
{
    /// <summary>
    /// Lists all use cases by name. The include tick of each item tells whether the selected
    /// device holds that use case; ticking or unticking adds it to or removes it from the device.
    /// The use case selected in the list is passed on to the dependent editor (the subgraph list).
    /// </summary>
    public class UseCaseListViewModel : INotifyPropertyChanged, IUsecaseListViewItemIncludeModifier
    {
        private IWdspUsecaseModifier m_selectionDependentObject;

        private WDSPDeviceInfo m_selectedDevice;

        /// <summary> Set while the include ticks are loaded from a device, so that loading them changes no device </summary>
        private bool m_isLoadingIncludeState;

        private ObservableCollection<UsecaseListViewItemInfo> m_usecaseItemList;
        public ObservableCollection<UsecaseListViewItemInfo> UsecaseItemList
        {
            get { return m_usecaseItemList; }
        }

        private UsecaseListViewItemInfo m_selectedUsecaseItem;
        public UsecaseListViewItemInfo SelectedUsecaseItem
        {
            get { return m_selectedUsecaseItem; }
            set
            {
                m_selectedUsecaseItem = value;
                this.NotifyPropertyChanged("SelectedUsecaseItem");
                m_selectionDependentObject.SelectedUsecaseChanged(FindUsecaseOfSelectedDevice(value));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        internal UseCaseListViewModel(IWdspUsecaseModifier dependentObject, Dictionary<uint, string> usecaseIdName)
        {
            this.m_selectionDependentObject = dependentObject;
            this.m_usecaseItemList = new ObservableCollection<UsecaseListViewItemInfo>();

            if (usecaseIdName != null)
            {
                foreach (var kv in usecaseIdName)
                {
                    UsecaseListViewItemInfo item = new UsecaseListViewItemInfo(this, kv.Value, kv.Key);
                    // No device is selected yet, so there is nothing to include the use case in.
                    item.CheckBoxEnabled = false;
                    m_usecaseItemList.Add(item);
                }
            }
        }

        /// <summary>
        /// Loads the include ticks from the newly selected device and clears the use case selection.
        /// </summary>
        internal void SelectedDeviceChanged(WDSPDeviceInfo devInfo)
        {
            m_selectedDevice = devInfo;

            m_isLoadingIncludeState = true;
            try
            {
                foreach (UsecaseListViewItemInfo item in m_usecaseItemList)
                {
                    item.UsecaseIncluded = (devInfo != null) && (devInfo.UsecaseList.Find(uc => uc.ID_uint == item.ID_uint) != null);
                    item.CheckBoxEnabled = (devInfo != null);
                }
            }
            finally
            {
                m_isLoadingIncludeState = false;
            }

            SelectedUsecaseItem = null;
        }

        /// <summary>
        /// Adds the use case to the selected device or removes it from the device.
        /// </summary>
        public void IncludeChanged(UsecaseListViewItemInfo ucItemInfo)
        {
            if (m_isLoadingIncludeState || m_selectedDevice == null)
                return;

            UseCase usecase = m_selectedDevice.UsecaseList.Find(uc => uc.ID_uint == ucItemInfo.ID_uint);
            if (ucItemInfo.UsecaseIncluded && usecase == null)
            {
                m_selectedDevice.AddUsecase(new UseCase(ucItemInfo.NAME, ucItemInfo.ID_uint));
            }
            else if (!ucItemInfo.UsecaseIncluded && usecase != null)
            {
                m_selectedDevice.UsecaseList.Remove(usecase);
            }

            // The subgraph list shows the selected use case of the device, which has just been
            // added or removed.
            if (ucItemInfo == m_selectedUsecaseItem)
            {
                m_selectionDependentObject.SelectedUsecaseChanged(FindUsecaseOfSelectedDevice(ucItemInfo));
            }
        }

        private UseCase FindUsecaseOfSelectedDevice(UsecaseListViewItemInfo ucItemInfo)
        {
            if (ucItemInfo == null || m_selectedDevice == null)
                return null;
            return m_selectedDevice.UsecaseList.Find(uc => uc.ID_uint == ucItemInfo.ID_uint);
        }
    }
}
