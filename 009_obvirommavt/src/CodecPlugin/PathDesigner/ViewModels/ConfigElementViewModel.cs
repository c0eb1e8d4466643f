/*
 * Represents one indexed entry of a source, sink or connection array as a selectable value with a
 * name-to-value option table. The static factory builds one entry per array element, and after
 * that only SelectedValue can change, raising PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    public class ConfigElementViewModel : INotifyPropertyChanged
    {
        private string m_displayText;
        private UInt32 m_selectedValue;
        /// <summary>
        /// The factory passes the same dictionary instance to every element of one list.
        /// </summary>
        private Dictionary<string, UInt32> m_elementsSource;

        public string DisplayText
        {
            get { return m_displayText; }
        }

        public UInt32 SelectedValue
        {
            get { return m_selectedValue; }
            set { this.m_selectedValue = value; this.RaisePropertyChanged("SelectedValue"); }
        }

        public Dictionary<string, UInt32> ElementsSource
        {
            get { return m_elementsSource; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Private, so the factory is the only way to create elements.
        /// </summary>
        private ConfigElementViewModel(string displayText, Dictionary<string, uint> elementsSource, UInt32 selectedValue)
        {
            this.m_displayText = displayText;
            this.m_elementsSource = elementsSource;
            m_selectedValue = selectedValue;
        }

        /// <summary>
        /// An empty array gives an empty list. For example, the prefix "Sink" with values {4, 7}
        /// gives "Sink[0]" with 4 selected and "Sink[1]" with 7 selected.
        /// </summary>
        public static List<ConfigElementViewModel> GetConfigElementViewModelsList(string prefix, Dictionary<string, UInt32> elementsSource, UInt32[] valuesArray)
        {
            List<ConfigElementViewModel> configElementViewModelsList = new List<ConfigElementViewModel>();
            for (int i = 0; i < valuesArray.Length; i++)
                configElementViewModelsList.Add(new ConfigElementViewModel(prefix + "[" + i + "]", elementsSource, valuesArray[i]));
            return configElementViewModelsList;
        }
    }
}
