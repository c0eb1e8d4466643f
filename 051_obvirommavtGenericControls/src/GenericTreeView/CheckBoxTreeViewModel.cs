/*
 * Maps a node's value onto a three-state check box using one of two schemes. Boolean nodes use "1"
 * for checked and "0" for unchecked. Other types use a value list whose entry 0 is the unchecked
 * value and entry 1 the checked value. Setting IsChecked writes the matching value into Value,
 * which runs the validating SetValue override. That override rebuilds the check state from the
 * accepted value and raises IsChecked, so the box follows what the model accepted, not the click
 * itself.
 */
using System;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class CheckBoxTreeViewModel : DataNodeTreeViewModel
    {
        #region Property
        /// <summary>
        /// Only the constructors and the SetValue override assign this field; the IsChecked setter
        /// never does.
        /// </summary>
        System.Nullable<bool> m_isChecked;
        public System.Nullable<bool> IsChecked
        {
            get { return this.m_isChecked; }
            set { SetChecked(value); }
        }
        
        string[] ValueList { get; set; }
        #endregion

        #region Initialization
        public CheckBoxTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string[] values, string value, DataValueType type, MODIFIED_STATUS isModified)
            :base(utilsInstance, parent, varName, tag, value, type, isModified)
        {
            // Example: with values {"0x0","0x5"} and value "0x0" the box starts unchecked. Any
            // other value, even one matching neither entry, starts checked.
            if (Utils.CompareValues(value, values[0], type))
            {
                m_isChecked = false;
            }
            else
            {
                m_isChecked = true;
            }
            ValueList = values;
        }
        /// <summary>
        /// ValueList stays null here. Any value containing the character '1' counts as checked, for
        /// example "0x1" and also "0x10".
        /// </summary>
        public CheckBoxTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, varName, tag, value, DataValueType.BOOLEAN, isModified)
        {
            m_isChecked = false;
            if (value.Contains("1"))
            {
                m_isChecked = true;
            }
        }
        #endregion

        #region Overrides

        protected override bool SetValue(string value)
        {
            // Base validation runs first, and the check state is recomputed only for an accepted
            // value.
            bool valid = base.SetValue(value);
            if (valid)
            {
                if (DataType == DataValueType.BOOLEAN)
                {
                    if (value.Contains("1"))
                    {
                        m_isChecked = true;
                    }
                    else
                    {
                        m_isChecked = false;
                    }
                }
                else if (ValueList != null)
                {
                    // The values are compared as unsigned 32-bit numbers, and only equality with
                    // entry 1 checks the box. Any other value clears it, including one that
                    // matches neither entry.
                    var currValSignedInt = ConverterUtils.ConvertStringToUI32(Value);
                    var uMaxVal = ConverterUtils.ConvertStringToUI32(ValueList[1]);
                    if (currValSignedInt == uMaxVal)
                    {
                        m_isChecked = true;
                    }
                    else
                    {
                        m_isChecked = false;
                    }
                }
                NotifyPropertyChanged("IsChecked");
            }
            
            return valid;
        }
        
        #endregion

        #region models
        private void SetChecked(System.Nullable<bool> value)
        {
            // Returns early when the state already matches, so the same value is not pushed back
            // into the model.
            if (value == m_isChecked)
            {
                return;
            }
            // A node that is neither boolean nor list-backed gets no value written, and its box
            // state stays as it was.
            if (DataType == DataValueType.BOOLEAN)
            {
                if (value == true)
                {
                    Value = "1";
                }
                else
                {
                    Value = "0";
                }
            }
            else if (ValueList != null)
            {
                if (value == true)
                {
                    Value = ValueList[1];
                }
                else
                {
                    Value = ValueList[0];
                }
            }
        }
        #endregion

    }
}
