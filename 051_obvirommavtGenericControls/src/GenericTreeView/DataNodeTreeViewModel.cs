/*
 * Base view model for tree nodes that carry one editable value backed by an XML element held as
 * Tag. The constructor reads the element's type, min and max and validates the initial value. If
 * that fails, the node shows an error and is registered as invalid in the tree. Every later change
 * goes through the virtual SetValue. It validates against the element's limits and may apply extra
 * rules. It then updates the error display and invalid-node registration, and only for an accepted
 * value writes the XML "value" attribute through SetDataToModel. Derived classes override
 * SetValue, call the base first, and refresh their own display state only when it returns true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility;
using System.Windows;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.GenericControls.GenericTreeView
{
    public abstract class DataNodeTreeViewModel : GenericTreeViewModel
    {
        /// <summary>
        /// When true, ValidateData accepts every value. The constructor sets it from the element's
        /// attributes, and nothing here clears it.
        /// </summary>
        bool m_ignoreValidation;
        string m_value;
        bool m_showError;
        string m_tooltipText;
        string m_errorTooltipText;
        bool m_tooltipEnableStatus;
        /// <summary>
        /// The setter goes through the virtual SetValue, so any assignment to Value is validated
        /// and reaches the derived class's override.
        /// </summary>
        public string Value 
        {
            get { return this.m_value; }
            set { SetValue(value); }
        }        
        public DataValueType DataType { get; set; }
        public bool ShowError
        {
            get { return this.m_showError; }
            set { SetShowError(value); }
        }

        public string ToolTipText
        {
            get { return this.m_tooltipText; }
            set { SetToolTipText(value);  }
        }
        public bool ToolTipEnabled
        {
            get { return this.m_tooltipEnableStatus; }
            set { SetToolTipEnabled(value);  }
        }
        public string ErrorToolTipText
        {
            get { return this.m_errorTooltipText; }
            set { SetErrorToolTipText(value); }
        }

        /// <summary>
        /// A node with no XML element, or of type UNKNOWN, skips the initial validation and starts
        /// without an error.
        /// </summary>
        public DataNodeTreeViewModel(Utils utilsInstance, GenericTreeViewModel parent, string paramName, XmlNode node, string value, DataValueType type, MODIFIED_STATUS isModified)
            :base(utilsInstance, parent, node, paramName, isModified)
        {
            this.m_value = value;
            this.IsBasic = false;
            DataType = type;
            IsVisible = Visibility.Collapsed;

            if (node != null)
            {
                if (type != DataValueType.UNKNOWN)
                {
                    string nType = "", nMin = "", nMax = "";
                    string error = "";
                    // The element must have a "type" attribute. A missing min or max is passed to
                    // validation as an empty string.
                    nType = node.Attributes["type"].Value;
                    if (node.Attributes["min"] != null)
                    {
                        nMin = node.Attributes["min"].Value;
                    }
                    if (node.Attributes["max"] != null)
                    {
                        nMax = node.Attributes["max"].Value;
                    }
                    if (node.Attributes["ignoreValidation"] != null)
                    {
                        m_ignoreValidation = true;
                    }
                    //Ignore validation if its rawData
                    if (nType.Equals("rawData"))
                    {
                        m_ignoreValidation = true;
                    }
                    if (m_ignoreValidation == false)
                    {
                        // The initial value is passed as both the new and the current value.
                        ValidateData(value, value, nType, nMin, nMax, ref error);
                    }

                    // Only the error text decides the initial error state; the boolean result of
                    // ValidateData is not used here.
                    if (error != "")
                    {
                        m_showError = true;
                        m_errorTooltipText = error;
                        // SetValue removes the node from this registration again once a later
                        // value passes validation.
                        this.AddInvalidDataNode(this);
                    }
                }
            }
        }

        protected virtual bool SetValue(string value)
        {
            // An unchanged value returns false without validating or notifying, so derived
            // overrides treat it like a rejected change and skip their refresh.
            if (value == m_value)
            {
                return false;
            }
            
            string error = "";

            // The current value is read from XML and can differ from m_value after a rejected
            // edit, which updates only m_value.
            var curValue = Tag.Attributes["value"].Value;
            var nType = "";
            var nMin = "";
            var nMax = "";
            nType = Tag.Attributes["type"].Value;
            if (Tag.Attributes["min"] != null)
            {
                nMin = Tag.Attributes["min"].Value;
            }
            if (Tag.Attributes["max"] != null)
            {
                nMax = Tag.Attributes["max"].Value;
            }
            // The boolean result and the error text can disagree: the error display below goes by
            // the text, while the XML write goes by valid.
            bool valid = ValidateData(value, curValue, nType, nMin, nMax, ref error);
            //Special Validation check Only if currently validated data is valid.
            if (error == "" && Tag.Attributes["needSpecialhandling"] != null)
            {
                valid = ValidateSpecialData(value, curValue, Tag, ref error);
            }
            if (error == "")
            {
                // The error is cleared only if one is showing, so RemoveInvalidDataNode runs once
                // per recovery rather than on every accepted edit.
                if (ShowError)
                {
                    ShowError = false;
                    ErrorToolTipText = null;
                    this.RemoveInvalidDataNode(this);
                }
            }
            else
            {
                ShowError = true;
                ErrorToolTipText = error;
                this.AddInvalidDataNode(this);
            }

            if (valid)
            {
                //Special case for handling Enable and mode fields in VOICE_DRC module
                HandleSpecialCaseForEnableAndMode(value);
                // Only accepted values reach the XML, and the paired-field update runs before this
                // node's own write.
                SetDataToModel(value);
            }
            else
            {
                // A rejected value is still kept in m_value so the view shows what was typed,
                // while the XML keeps the last accepted value.
                this.m_value = value;
            }
            // Raised on both paths so the view reads Value again whether or not the value was
            // accepted.
            NotifyPropertyChanged("Value");
            return valid;
        }

        //This function is used to directly set a value in the UI without Validations
        //to VOICE_DRC fields.
        private void SetValueWithoutValidation(string value)
        {
            // Skips validation, error handling and the paired-field logic, so the Enable and mode
            // nodes can update each other without calling back into one another.
            this.m_value = value;

            SetDataToModel(value);
            NotifyPropertyChanged("Value");
        }

        //This function is to handle special case for 
        //VOICE_DRC -> Enable and mode  fields in VOCPROC_DYNAMIC_PARAMETER.
        //This function Sets the values of mode field based on Enable field and vise
        //versa - mode = 0 if Enable is 0, otherwise mode = 1; Enable = mode if mode is 0 or 1.
        private void HandleSpecialCaseForEnableAndMode(string value)
        {
            try
            {
                if (Tag == null)
                {
                    return;
                }
                if (Tag.ParentNode == null)
                {
                    return;
                }
                if (Tag.ParentNode.ParentNode == null)
                {
                    return;
                }
                if (Tag.ParentNode.ParentNode.ParentNode == null)
                {
                    return;
                }
                // The node named in the test below is the element's great-grandparent in the XML:
                // Tag, its parent, grandparent, then great-grandparent.
                var configDataNode = Tag.ParentNode.ParentNode.ParentNode;
                // A missing name attribute throws here, and the empty catch below swallows it,
                // leaving the value change in place.
                if (configDataNode.Attributes["name"].Value == "VOICE_DRC")
                {
                    string enableNodeName = "Enable";
                    string modeNodeName = "mode";
                    string name = Tag.Attributes["name"].Value;
                    if (name == enableNodeName)
                    {
                        //For Enable node, find mode field from the VOICE_DRC module.
                        //mode is under config data - that is two levels up tree.
                        GenericTreeViewModel driftPostTreeNode = Parent.Parent;
                        // The paired node is found by position: mode is the first child of the
                        // grandparent tree node's second child, and Enable is the first child of
                        // its first child. A different layout throws an index or cast exception,
                        // which the catch swallows.
                        DataNodeTreeViewModel modeDataNode = (DataNodeTreeViewModel)driftPostTreeNode.Children[1].Children[0];                        

                        if (modeDataNode != null)
                        {
                            
                            // Example: Enable "0x0" sets mode to "0x0", while any other Enable
                            // value, such as "0x3", sets mode to "0x1".
                            if (ConverterUtils.ConvertStringToI32(value) == 0)
                            {
                                modeDataNode.SetValueWithoutValidation("0x0");
                            }
                            else
                            {
                                modeDataNode.SetValueWithoutValidation("0x1");
                            }                            
                        }
                    }
                    else if (name == modeNodeName)
                    {
                        //For mode node, find Enable field from the VOICE_DRC module.
                        //Enable is under config data - that is two levels up tree.
                        GenericTreeViewModel driftPostTreeNode = Parent.Parent;
                        DataNodeTreeViewModel enableDataNode = (DataNodeTreeViewModel)driftPostTreeNode.Children[0].Children[0];
                        if (enableDataNode != null)
                        {
                            if (ConverterUtils.ConvertStringToI32(value) == 0)
                            {
                                enableDataNode.SetValueWithoutValidation("0x0");
                            }
                            else if (ConverterUtils.ConvertStringToI32(value) == 1)
                            {
                                enableDataNode.SetValueWithoutValidation("0x1");
                            }                            
                        }
                    }
                    
                }
            }
            catch (Exception) {}

        }

        /// <summary>
        /// Returns true without checks when validation is ignored. It returns false when
        /// IsValidValue reports failure or throws; after a throw, error stays as the caller passed
        /// it. Otherwise it returns the valid flag IsValidValue produced.
        /// </summary>
        protected bool ValidateData(string newValue, string curValue, string type, string min, string max, ref string error)
        {
            bool valid;
            string wrnMsg = string.Empty;
            try
            {
                //Validation ignored
                if (m_ignoreValidation == true)
                {
                    return true;
                }
                if (!_utilsInstance.IsValidValue(type, newValue, ref wrnMsg, curValue, min, max, out valid, out error))
                {
                    return false;
                }                
            }
            catch
            {
                return false;
            }
            return valid;
        }

        /// <summary>
        /// Extra rules for one container I_id from version 4 on. For any other I_id, for that I_id
        /// with a version below 4 or no version attribute, or for a field without an extra rule,
        /// the value is accepted.
        /// </summary>
        private bool ValidateSpecialData(string value, string curValue, XmlNode curNode, ref string error)
        {
            // Starts as accepted, so any element not matched by the rules below passes.
            bool valid = true;
            XmlNode nodeGetValidateData = curNode.ParentNode;
            var nType = curNode.Attributes["type"].Value;

            if (nodeGetValidateData.Attributes["I_id"] != null && nodeGetValidateData.Attributes["I_id"].Value.Equals("0x00010E1C"))
            {
                if (nodeGetValidateData.Attributes["version"] != null)
                {
                    string version = nodeGetValidateData.Attributes["version"].Value;
                    uint versionNo = ConverterUtils.ConvertIDStrToUInt32(version);
                    if (versionNo >= 4)
                    {
                        if (curNode.Attributes["name"] != null)
                        {
                            if (curNode.Attributes["name"].Value.Equals("aec_cfg0_sflen_L16") ||
                                curNode.Attributes["name"].Value.Equals("aec_cfg1_sflen_L16") ||
                                curNode.Attributes["name"].Value.Equals("aec_cfg2_sflen_L16") ||
                                curNode.Attributes["name"].Value.Equals("aec_cfg3_sflen_L16") ||
                                curNode.Attributes["name"].Value.Equals("aec_cfg4_sflen_L16"))
                            {
                                // Example: "12" passes, and "10" fails with the message "The
                                // value: 10 must be multiples of 4".
                                if (ConverterUtils.ConvertStringToI16(value) % 4 != 0)
                                {
                                    valid = false;
                                    error = "The value: " + value + " must be multiples of 4";
                                }
                                
                            }
                        }
                        if (curNode.Attributes["name"] != null)
                        {
                            if (curNode.Attributes["name"].Value.Equals("aec_pf_lin_log_freq_L16") ||
                                curNode.Attributes["name"].Value.Equals("aec_pf_lin_log_L16Q13"))
                            {
                                // The band count comes from a sibling CONFIG_ELEMENT in the same
                                // parent element, read from its stored XML value.
                                XmlNode nodeConfigElement1 = nodeGetValidateData.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ELEMENT", "name", "aec_pf_num_spectral_bands_L16"));
                                var numPrfSpecBands = nodeConfigElement1.Attributes["value"].Value;
                                var numPrfSpecBands1 = ConverterUtils.ConvertStringToI16(numPrfSpecBands);
                                // Example: 48 bands gives the range 700 to 3000, and 100 bands
                                // gives 700 to 24000. 32 or fewer bands, or more than 128, gives
                                // 700 to 0x7FFF.
                                if ((numPrfSpecBands1 > 32) && (numPrfSpecBands1 <= 64))
                                {
                                    // These limits replace the element's own min and max, and this
                                    // result becomes the final verdict for the edit.
                                    valid = ValidateData(value, curValue, nType, "700", "3000", ref error);
                                }
                                else if((numPrfSpecBands1 > 64) && (numPrfSpecBands1 <= 128))
                                {
                                    valid = ValidateData(value, curValue, nType, "700", "24000", ref error);
                                }
                                else
                                {
                                    valid = ValidateData(value, curValue, nType, "700", "0x7FFF", ref error);
                                }
                                
                            }
                        }
                    }
                }
            }

            return valid;
        }

        protected void SetDataToModel(string value)
        {
            // When Tag is null, only m_value changes; otherwise the field and the XML attribute
            // are set to the same text.
            m_value = value;
            if (Tag != null)
            {
                ((XmlElement)Tag).SetAttribute("value", value);
                // Only an element with child nodes passes this node to the parent's
                // UpdateSequenceLengthDependentData; a leaf element skips it.
                if (Tag.HasChildNodes)
                {
                    Parent.UpdateSequenceLengthDependentData(this);
                }
            }
            // Runs on every write, including the unvalidated paired-field writes.
            UpdateDataModifiedFlag();
        }

        /// <summary>
        /// This setter and the three after it follow one pattern: an equal value does nothing;
        /// otherwise the field is stored and a change is raised under the property's name.
        /// </summary>
        private void SetShowError(bool value)
        {
            if (value == m_showError)
            {
                return;
            }
            m_showError = value;
            NotifyPropertyChanged("ShowError");
        }

        private void SetToolTipText(string value)
        {
            if (value == this.m_tooltipText)
            {
                return;
            }
            this.m_tooltipText = value;
            NotifyPropertyChanged("ToolTipText");
        }
        private void SetToolTipEnabled(bool value)
        {
            if (value == this.m_tooltipEnableStatus)
            {
                return;
            }
            this.m_tooltipEnableStatus = value;
            NotifyPropertyChanged("ToolTipEnabled");
        }
        private void SetErrorToolTipText(string value)
        {
            if (value == this.m_errorTooltipText)
            {
                return;
            }
            this.m_errorTooltipText = value;
            NotifyPropertyChanged("ErrorToolTipText");
        }

        public override void DoCopy(StringBuilder sb, bool isBasic, string prefix)
        {
            // The node is included when copying everything (isBasic false), or when copying basic
            // entries only and this node is basic.
            if (isBasic && this.IsBasic || !isBasic)
            {
                string entPrefix = String.Empty;
                if (Tag.Attributes["name"] != null)
                {
                    // Example: prefix "Root.Block" with name "gain" gives "Root.Block.gain"; an
                    // unnamed element with index "3" gives "Root.Block[3]".
                    entPrefix = prefix + "." + Tag.Attributes["name"].Value;
                }
                else if (Tag.Attributes["index"].Value != null)
                {
                    entPrefix = prefix + "[" + Tag.Attributes["index"].Value + "]";
                }
                // The value comes from the XML attribute, so a rejected edit held only in m_value
                // is not copied.
                sb.Append(entPrefix + "\t" + Tag.Attributes["value"].Value + "\r\n");
            }
        }

        public override void GetNameValuePairsList(List<NameValuePair> nameValuePairsList, bool isBasic, string prefix)
        {
            if (isBasic && this.IsBasic || !isBasic)
            {
                string entPrefix = String.Empty;
                if (Tag.Attributes["name"] != null)
                {
                    entPrefix = prefix + "." + Tag.Attributes["name"].Value;
                }
                else if (Tag.Attributes["index"].Value != null)
                {
                    entPrefix = prefix + "[" + Tag.Attributes["index"].Value + "]";
                }
                // The pair's value text is empty, and the node itself is attached as the pair's
                // Tag.
                NameValuePair pair = new NameValuePair(entPrefix, String.Empty);
                pair.Tag = this;
                nameValuePairsList.Add(pair);
            }
        }
    }
}
