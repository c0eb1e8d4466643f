/*
 * Shows an enum-typed node as a combo box by translating between the stored raw value and the
 * element names in the enum XML held by the shared Utils instance. Reading DisplayValue finds the
 * ENUM by type name, then the ENUM_ELEMENT whose value matches Value. Writing DisplayValue finds
 * the element by name and stores its value attribute into Value, which goes through base
 * validation. The SetValue override raises DisplayValue after an accepted change, so the shown
 * name follows Value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public class ComboBoxTreeViewModel : DataNodeTreeViewModel
    {
        #region Property
        string m_selectedValue;
        public string DisplayValue
        {

            get
            {
                // Example: with enum type "Mode" and Value "0x2", the queries ENUM[@name='Mode']
                // and then ENUM_ELEMENT[@value='0x2'] yield that element's name. The match is on
                // exact text, and a value with no match shows as an empty string.
                String mEnumType = "ENUM[@name='"+ m_enumType+ "']";
                XmlElement enumDefNode = (XmlElement)_utilsInstance.EnumXmlDef.SelectSingleNode(mEnumType);
                XmlNode node = enumDefNode.SelectSingleNode("ENUM_ELEMENT[@value='" + Value + "']");
                if(node!= null)
                {
                    return node.Attributes["name"].Value;
                }
                return "";
            }
            set
            {
                // The comparison is against the last name written through this setter, not the
                // name derived from the current Value.
                if (m_selectedValue == value)
                {
                    return;
                }
                m_selectedValue = value;
                String mEnumType = "ENUM[@name='" + m_enumType + "']";
                XmlElement enumDefNode = (XmlElement)_utilsInstance.EnumXmlDef.SelectSingleNode(mEnumType);
                XmlNode node = enumDefNode.SelectSingleNode("ENUM_ELEMENT[@name='" + m_selectedValue + "']");
                // An unknown name leaves Value unchanged, although the remembered name has already
                // been updated.
                if (node != null)
                {
                    Value = node.Attributes["value"].Value;
                }
            }
        }
        /// <summary>
        /// The list of choices comes from the caller and is kept as given.
        /// </summary>
        private List<string> m_valueList;
        public List<string> ValueList
        {
            get { return m_valueList; }
        }

        string m_enumType;
        #endregion
        #region Initialization
        public ComboBoxTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string varName, XmlNode tag, string value, List<string> valueList, string enumType, DataValueType type, MODIFIED_STATUS isModified)
            : base(utilsInstance, parent, varName, tag, value, type, isModified)
        {
            this.m_valueList = valueList;
            this.m_enumType = enumType;
        }
        #endregion
        #region Overrides

        protected override bool SetValue(string value)
        {
            bool valid = base.SetValue(value);
            if (valid)
            {
                NotifyPropertyChanged("DisplayValue");
            }
            return valid;
        }

        #endregion
    }
}
