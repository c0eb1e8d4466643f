/*
 * Backs a form for defining one new configuration element. The bound properties hold the name, one
 * of four integer type names, the default, minimum and maximum as text, the array or sequence
 * choice and an array length. AddConfigElementCommand turns that state into a ConfigElement,
 * ArrayElement or SequenceElement. It parses each value text with ParseValue for the chosen type
 * and hands the result to the AddNewConfigElement delegate given to the constructor. The view
 * model keeps no reference to what it creates.
 */
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels
{
    public class ConfigElementAdderViewModel : DependencyObject, INotifyPropertyChanged
    {
        private AddNewConfigElement m_addNewConfigElement;

        private String m_configElementName;
        /// <summary>
        /// Every setter raises PropertyChanged with its own property name written as a literal, so
        /// renaming a property means changing that string too, or bindings stop updating.
        /// </summary>
        public String ConfigElementName { get { return m_configElementName; } set { m_configElementName = value; RaisePropertyChanged("ConfigElementName"); } }

        private String m_configElementType;
        public String ConfigElementType { get { return m_configElementType; } set { m_configElementType = value; RaisePropertyChanged("ConfigElementType"); } }
        private List<String> m_elementTypesList;
        /// <summary>
        /// Filled in the constructor and exposed without change notification. Its four entries are
        /// the type names that ParseValue receives.
        /// </summary>
        public List<String> ElementTypesList { get { return m_elementTypesList;  } }

        private String m_defaultValueString;
        public String DefaultValue { get { return m_defaultValueString; } set { m_defaultValueString = value; RaisePropertyChanged("DefaultValue"); } }

        private String m_minimumValueString;
        public String MinimumValue { get { return m_minimumValueString; } set { m_minimumValueString = value; RaisePropertyChanged("MinimumValue"); } }

        private String m_maximumValueString;
        public String MaximumValue { get { return m_maximumValueString; } set { m_maximumValueString = value; RaisePropertyChanged("MaximumValue"); } }

        private Boolean m_isArray;
        public Boolean IsArray { get { return m_isArray; } set { m_isArray = value; RaisePropertyChanged("IsArray"); } }

        private Boolean m_isSequence;
        public Boolean IsSequence { get { return m_isSequence; } set { m_isSequence = value; RaisePropertyChanged("IsSequence"); } }

        private uint m_arrayLength;
        /// <summary>
        /// Read only for arrays, and it stays 0 unless the form sets it.
        /// </summary>
        public uint ArrayLength { get { return m_arrayLength; } set { m_arrayLength = value; RaisePropertyChanged("ArrayLength"); } }

        private ObservableCollection<String> m_configElementsList;
        public ObservableCollection<String> ConfigElementsList { get { return m_configElementsList; } set { m_configElementsList = value; RaisePropertyChanged("ConfigElementsList"); } }

        private ICommand m_AddConfigElementCommand;
        public ICommand AddConfigElementCommand { get { return m_AddConfigElementCommand; } set { m_AddConfigElementCommand = value; } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is null while nothing is subscribed, hence the check.
        /// </summary>
        protected virtual void RaisePropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The delegate is only stored here. It runs once each time the command executes.
        /// </summary>
        public ConfigElementAdderViewModel(AddNewConfigElement addNewConfigElement)
        {
            m_elementTypesList = new List<String>() { "int16", "uint16", "int32", "uint32" };
            m_AddConfigElementCommand = new RelayCommand(AddConfigElement);
            m_addNewConfigElement = addNewConfigElement;
            m_configElementsList = new ObservableCollection<String>();
        }

        /// <summary>
        /// The command parameter is ignored. A plain element is made when neither flag is set.
        /// IsArray is tested before IsSequence, so with both set an ArrayElement is added and the
        /// sequence choice is ignored. All three values are parsed with the current
        /// ConfigElementType, so changing the type after typing values reinterprets them.
        /// </summary>
        private void AddConfigElement (object obj)
        {
            if ((this.IsArray == false) && (this.IsSequence == false))
            {
                ConfigElement newParameter = new ConfigElement(this.ConfigElementName, this.ConfigElementType,
                                                                Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.DefaultValue),
                                                                Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MinimumValue),
                                                                Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MaximumValue));

                m_addNewConfigElement(newParameter);
            }
            else if (this.IsArray == true)
            {
                // ArrayLength is passed as it stands, including 0 if the form never set it.
                ConfigElement newParameter = new ArrayElement(this.ConfigElementName, this.ConfigElementType,
                                                           Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.DefaultValue),
                                                           Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MinimumValue),
                                                           Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MaximumValue),
                                                           this.ArrayLength, true);

                m_addNewConfigElement(newParameter);
            }
            else if (this.IsSequence == true)
            {
                // The form names no length element, so the sequence is added without one, as a
                // parsed sequence without a LINK_TO is.
                ConfigElement newParameter = new SequenceElement(this.ConfigElementName, this.ConfigElementType,
                                                              Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.DefaultValue),
                                                              Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MinimumValue),
                                                              Definitions.ConfigElement.ParseValue(this.ConfigElementType, this.MaximumValue),
                                                              string.Empty, true);

                m_addNewConfigElement(newParameter);
            }
        }
    }
}
