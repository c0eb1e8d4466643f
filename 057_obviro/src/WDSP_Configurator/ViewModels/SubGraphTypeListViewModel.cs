using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WDSP_Configurator.ViewModels
{
    /// <summary>
    /// Lists all subgraph types by name. The include tick of each item tells whether the selected
    /// use case (of the selected device) holds that subgraph type; ticking or unticking adds it to
    /// or removes it from the use case.
    /// </summary>
    public class SubGraphTypeListViewModel : INotifyPropertyChanged, ISgtListViewItemIncludeModifier
    {
        private IWdspSgtModifier m_dependentObject;

        private UseCase m_selectedUsecase;

        /// <summary> Set while the include ticks are loaded from a use case, so that loading them changes no use case </summary>
        private bool m_isLoadingIncludeState;

        private ObservableCollection<SGTListViewItemInfo> m_sgtItemList;
        public ObservableCollection<SGTListViewItemInfo> SGTItemList
        {
            get { return m_sgtItemList; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        internal SubGraphTypeListViewModel(IWdspSgtModifier dependentObject, Dictionary<uint, string> sgtIdName)
        {
            this.m_dependentObject = dependentObject;
            this.m_sgtItemList = new ObservableCollection<SGTListViewItemInfo>();

            if (sgtIdName != null)
            {
                foreach (var kv in sgtIdName)
                {
                    SGTListViewItemInfo item = new SGTListViewItemInfo(this, kv.Value, kv.Key);
                    // No use case is selected yet, so there is nothing to include the subgraph in.
                    item.CheckBoxEnabled = false;
                    m_sgtItemList.Add(item);
                }
            }
        }

        /// <summary>
        /// Loads the include ticks from the newly selected use case (null: none selected).
        /// </summary>
        internal void SelectedUsecaseChanged(UseCase uc)
        {
            m_selectedUsecase = uc;

            m_isLoadingIncludeState = true;
            try
            {
                foreach (SGTListViewItemInfo item in m_sgtItemList)
                {
                    item.SGTIncluded = (uc != null) && (uc.SgtList.Find(sgt => sgt.ID_uint == item.ID_uint) != null);
                    item.CheckBoxEnabled = (uc != null);
                }
            }
            finally
            {
                m_isLoadingIncludeState = false;
            }
        }

        /// <summary>
        /// Adds the subgraph type to the selected use case or removes it from the use case.
        /// </summary>
        public void IncludeChanged(SGTListViewItemInfo sgtItemInfo)
        {
            if (m_isLoadingIncludeState || m_selectedUsecase == null)
                return;

            SubGraphType sgt = m_selectedUsecase.SgtList.Find(item => item.ID_uint == sgtItemInfo.ID_uint);
            if (sgtItemInfo.SGTIncluded && sgt == null)
            {
                m_selectedUsecase.AddSgt(new SubGraphType(sgtItemInfo.NAME, sgtItemInfo.ID_uint));
            }
            else if (!sgtItemInfo.SGTIncluded && sgt != null)
            {
                m_selectedUsecase.SgtList.Remove(sgt);
            }
        }
    }
}
