/*
 * Binds one CONFIG_ELEMENT XML node to a name and value pair for the UI. The name and value are
 * read from the node's attributes at construction. Setting Value checks the text against the
 * node's type, min and max attributes, and only a valid value is written back into the node's
 * value attribute. PropertyChanged for Value is raised in either case, so after a rejected edit
 * the bound view reads back the last accepted value.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GUtils = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils;

namespace obviro.mm.avt.SMECNSFeaturePlugin.CalibrationView.Views.FlagControls
{
    public class FlagViewModel : INotifyPropertyChanged
    {
        private GUtils _utilsInstance;
        public event Action OnDataModified;

        private XmlNode _configElementNode;
        private string _name;
        private string _value;        
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                SetValue(value);                
            }
        }

        private void SetValue(string value)
        {

            // Each of these attributes must exist on the node: a missing one makes the attribute
            // indexer return null, and the .Value access then throws.
            string type = _configElementNode.Attributes["type"].Value;

            string oldValue = _configElementNode.Attributes["value"].Value;
            string newValue = value;

            string minValue = _configElementNode.Attributes["min"].Value;
            string maxValue = _configElementNode.Attributes["max"].Value;

            string error = string.Empty;

            bool checkValueAlreadySet;
            string suggestedValue;
            // The error text and the suggested value from the validator are not used here.
            if (_utilsInstance.IsValidValue(type, newValue, ref error, oldValue, minValue, maxValue, out checkValueAlreadySet, out suggestedValue) == true)
            {
                // The node itself is updated, so the change lives in the XML document as well as
                // in this view model.
                _configElementNode.Attributes["value"].Value = value;
                _value = value;
                if (OnDataModified != null)
                {
                    // OnDataModified fires only when the validator sets checkValueAlreadySet to
                    // true; a valid value with that flag false is stored without notice.
                    if (checkValueAlreadySet)
                    {
                        OnDataModified();
                    }
                }
            }
            // This is raised even when the value was rejected, so the binding reads back the
            // unchanged _value.
            RaisePropertyChanged("Value");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public FlagViewModel(GUtils utilsInstance, XmlNode configElementNode)
        {
            _utilsInstance = utilsInstance;
            _configElementNode = configElementNode;

            _name = _configElementNode.Attributes["name"].Value;
            _value = _configElementNode.Attributes["value"].Value;
            
        }
    }
}
