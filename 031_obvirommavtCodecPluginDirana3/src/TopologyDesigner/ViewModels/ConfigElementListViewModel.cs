/*
 * Exposes a read-only observable list of ConfigElement for binding. The list starts null and is
 * supplied through the setter, which raises PropertyChanged so bindings follow a replaced list.
 * Changes inside the list notify through the collection itself.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class ConfigElementListViewModel : INotifyPropertyChanged
    {
        private ReadOnlyObservableCollection<ConfigElement> m_ConfigElementsList;
        public ReadOnlyObservableCollection<ConfigElement> ConfigElementsList { get { return m_ConfigElementsList; } set { m_ConfigElementsList = value; RaisePropertyChanged("ConfigElementsList"); } }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        internal ConfigElementListViewModel()
        {
        }
    }
}
