/*
 * Edits the checked and unchecked values of a checkbox-style configurable element, together with
 * the min and max bounds they must lie within, and turns them back into XML. On construction it
 * reads the bounds from the element and the two values from its first child RANGE_LIST. Each
 * property setter validates the proposed value through the element's IsValidValue against the
 * other stored values. On failure it shows a warning box and keeps the old value.
 * GetChildElementsList re-checks both values and builds the RANGE_LIST in the shape
 * InitializeViewModel reads.
 */
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class CheckBoxConfigPropertiesViewModel : INotifyPropertyChanged, IConfigElementPropertiesViewModel
    {
        /// <summary>
        /// Supplies the bounds, the stored range list, and the IsValidValue check used by every
        /// setter and by GetChildElementsList.
        /// </summary>
        private IConfigurableElement _configElement;

        private string _minValueStr = string.Empty;
        public string MinValueStr {
            get { return _minValueStr; }

            set
            {
                // The change notification is raised even when the value is rejected. A bound
                // control then re-reads the getter and shows the kept value again.
                bool result = OnMinValueChanged(value);
                if (result)
                {
                    _minValueStr = value;
                }
                RaisePropertyChanged("MinValueStr");
            }
        }

        private string _maxValueStr = string.Empty;
        public string MaxValueStr {
            get { return _maxValueStr; }

            set {
                bool result = OnMaxValueChanged(value);
                if (result)
                {
                    _maxValueStr = value;
                }
                RaisePropertyChanged("MaxValueStr");
            }
        }

        /// <summary>
        /// Stays null if the range list has no element named disabled.
        /// </summary>
        private string _uncheckedValueStr;
        public string UncheckedValueStr {
            get { return _uncheckedValueStr; }
            set
            {
                bool result = OnUncheckedValueChanged(value);
                if (result)
                {
                    _uncheckedValueStr = value;
                }
                RaisePropertyChanged("UncheckedValueStr");
            }
        }

        /// <summary>
        /// Stays null if the range list has no element named enabled.
        /// </summary>
        private string _checkedValueStr;
        public string CheckedValueStr {
            get { return _checkedValueStr; }

            set
            {
                bool result = OnCheckedValueChanged(value);
                if (result)
                {
                    _checkedValueStr = value;
                }
                RaisePropertyChanged("CheckedValueStr");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }




        /// <summary>
        /// Returns false with an error message and a null list at the first value that fails, and
        /// it checks the checked value before the unchecked one. On success the list holds a single
        /// RANGE_LIST. Its RANGE children come enabled first, then disabled, and each carries its
        /// value in a value attribute.
        /// </summary>
        public bool GetChildElementsList(out IList<XElement> childrenElementsList, out string errorMsg)
        {
            XElement rangeListElement = new XElement("RANGE_LIST");
            if (_configElement.IsValidValue(_minValueStr, _maxValueStr, _checkedValueStr))
            {
                XElement uncheckedElement = new XElement("RANGE");
                uncheckedElement.Add(new XAttribute("name", "enabled"));
                uncheckedElement.Add(new XAttribute("value", CheckedValueStr));
                rangeListElement.Add(uncheckedElement);
            }
            else
            {
                errorMsg = "Invalid Checked Value. Please correct it to a valid Value In between " + _minValueStr + " and " + _maxValueStr;
                childrenElementsList = null;
                return false;
            }

            if (_configElement.IsValidValue(_minValueStr, _maxValueStr, _uncheckedValueStr))
            {
                XElement UncheckedElement = new XElement("RANGE");
                UncheckedElement.Add(new XAttribute("name", "disabled"));
                UncheckedElement.Add(new XAttribute("value", UncheckedValueStr));
                rangeListElement.Add(UncheckedElement);
            }
            else
            {
                errorMsg = "Invalid Unchecked Value. Please correct it to a valid Value In between " + _minValueStr + " and " + _maxValueStr;
                childrenElementsList = null;
                return false;
            }            

            childrenElementsList = new List<XElement>() { rangeListElement};
            errorMsg = string.Empty;
            return true;
            
        }

        public CheckBoxConfigPropertiesViewModel(IConfigurableElement displayElement)
        {
            this._configElement = displayElement;
            InitializeViewModel();
        }


        private void InitializeViewModel()
        {
            // Fields are written directly rather than through the setters. Loading therefore runs
            // no validation, shows no dialog and raises no notifications.
            _minValueStr = _configElement.GetMinValue();
            _maxValueStr = _configElement.GetMaxValue();

            // getting the range's start and end values
            if (_configElement.Children != null)
            {
                // Only the first child is read, as the list holding the RANGE elements. Names are
                // compared in lower case, so Disabled or ENABLED also match. Other names are
                // skipped, and a later duplicate overwrites an earlier one.
                XElement rangeListElement = _configElement.Children.FirstOrDefault();
                if (rangeListElement != null)
                {
                    foreach (XElement rangeElement in rangeListElement.Elements())
                    {
                        if (rangeElement.Attribute("name").Value.ToLower().Equals("disabled"))
                        {
                            _uncheckedValueStr = rangeElement.Attribute("value").Value;
                        }
                        else if (rangeElement.Attribute("name").Value.ToLower().Equals("enabled"))
                        {                         
                            _checkedValueStr = rangeElement.Attribute("value").Value;
                        }
                    }

                } 
            }
        }

        /// <summary>
        /// A new minimum is accepted only if both stored values stay valid with it and the current
        /// maximum. For example, with max 10 and checked value 5, a new min of 6 is refused
        /// whenever IsValidValue reports 5 outside 6 to 10. The dialog is shown from inside the
        /// setter, so any assignment, from the view or from code, can block on it.
        /// </summary>
        private bool OnMinValueChanged(string newMinValue)
        {
            if(!_configElement.IsValidValue(newMinValue, _maxValueStr, _uncheckedValueStr))
            {
                MessageBox.Show("Unchecked Value is not in the Range of Min and Max. Please correct it before changing the Min Value", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (!_configElement.IsValidValue(newMinValue, _maxValueStr, _checkedValueStr))
            {
                MessageBox.Show("Unchecked Value is not in the Range of Min and Max. Please correct it before changing the Min Value", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors OnMinValueChanged for a new maximum, paired with the current minimum.
        /// </summary>
        private bool OnMaxValueChanged(string newMaxValue)
        {
            if (!_configElement.IsValidValue(_minValueStr, newMaxValue, _uncheckedValueStr))
            {
                MessageBox.Show("Checked Value is not in the Range of Min and Max. Please correct it before changing the Max Value", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            if (!_configElement.IsValidValue(_minValueStr, newMaxValue, _checkedValueStr))
            {
                MessageBox.Show("Checked Value is not in the Range of Min and Max. Please correct it before changing the Max Value", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A single check is enough here because only the changed value must fit the current
        /// bounds; the other value is not affected.
        /// </summary>
        private bool OnUncheckedValueChanged(string newUncheckedValue)
        {
            if (!_configElement.IsValidValue(_minValueStr, _maxValueStr, newUncheckedValue))
            {
                MessageBox.Show("Unchecked Value is not in the Range of Min and Max. Please correct it", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }

        private bool OnCheckedValueChanged(string newCheckedValue)
        {
            if (!_configElement.IsValidValue(_minValueStr, _maxValueStr, newCheckedValue))
            {
                MessageBox.Show("Checked Value is not in the Range of Min and Max. Please correct it", "Check Box Config Properties", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            return true;
        }
    }
}
