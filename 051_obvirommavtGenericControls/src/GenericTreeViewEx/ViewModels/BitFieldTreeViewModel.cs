/*
 * Abstract base for nodes that each show one bit field of a config element, built from a bit-field
 * XML element that supplies the name, the hex mask and a description used as tooltip. The element
 * also supplies the policy-based font weight and the read-only flag. Derived classes supply the
 * displayed value and SetValue, and they call RaiseBitValueChanged after a change so a subscriber
 * such as BitFieldsHolderTreeViewModel can merge the field back into the whole value.
 * GetBitFieldValueString works the other way, pulling the masked bits out of a whole element value
 * as a right-aligned number. The config element is shared with the node that created this one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Xml.Linq;
using obviro.mm.avt.Diagnostics.Logging.LogViewControl;
using System.Text.RegularExpressions;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{    
    internal abstract class BitFieldTreeViewModel : BaseTreeViewModel
    {
        #region Field attributes
        /// <summary>
        /// Removes "#[" followed by optional whitespace and "#]"; for example, "Mode #[ #]select"
        /// becomes "Mode select".
        /// </summary>
        private static string hashPattern = @"#\[\s*#\]";
        private static string hashReplacement = "";
        /// <summary>
        /// Matches CRLF, a lone CR, or the two literal characters backslash and n, all replaced by
        /// Environment.NewLine. A lone LF is not matched and stays as it is.
        /// </summary>
        private static string newLinePattern = @"\r\n?|\\n";
        private static string newLineReplacement = Environment.NewLine;
        /// <summary>
        /// Both regexes are static, built once and shared by every instance.
        /// </summary>
        private static Regex hashRegEx = new Regex(hashPattern);
        private static Regex newLineRegEx = new Regex(newLinePattern);

        /// <summary>
        /// Config element holding this bit field.
        /// </summary>
        protected IConfigElement _configElement;

        /// <summary>
        /// bit-mask hex string
        /// </summary>
        protected string _bitMask;

        /// <summary>
        /// Name of the bit
        /// </summary>
        private string _configElementName;

        /// <summary>
        /// The read-only state shown in the view. SetReadOnly(true) can force it over the element's
        /// own flag.
        /// </summary>
        private bool _isReadOnly;
        
        private FontWeight _fontWeight;

        /// <summary>
        /// Copied from the element once in InitializeViewModel and used there to choose FontWeight.
        /// </summary>
        private ELEMENT_POLICY _elementPolicy;
       #endregion

        #region Events
        /// <summary>
        /// Raised with this node as its argument. BitFieldsHolderTreeViewModel subscribes to it
        /// when it creates the child and unsubscribes in its Dispose.
        /// </summary>
        public event OnBitFieldValueChangedDelegate OnBitFieldValueChanged;        
        #endregion Events

        #region Public Properties
        /// <summary>
        /// Current dispaly value text
        /// </summary>
        public abstract string CurrentValueStr
        {
            get;
        }

        /// <summary>
        /// The holder passes the same whole element value string to every child, so implementations
        /// receive the full value and not just this field's bits.
        /// </summary>
        public abstract void SetValue(string valueStr);
        /// <summary>
        /// Hex string corresponding to the bit-mask for this config view model.
        /// </summary>
        public string BitMaskStr
        {
            get
            {
                return _bitMask;
            }
        }

        /// <summary>
        /// This is the bit name in the xml.
        /// </summary>
        public string ConfigElementName
        {
            get { return _configElementName; }
        }

        /// <summary>
        /// This is the value shown on the bit-field view.
        /// Not the bit-values shown in combo.
        /// </summary>
        public override string DisplayText
        {
            get { return _configElementName; }
        }

        public override string AutomationIdStr
        {
            get { return _configElementName; }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                _isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        public FontWeight FontWeight
        {
            get
            {
                return _fontWeight;
            }

            set
            {
                _fontWeight = value;
                RaisePropertyChanged("FontWeight");
            }
        }

        public ELEMENT_POLICY ElementPolicy
        {
            get
            {
                return _elementPolicy;
            }
        }
        #endregion Public Properties

        #region Constructors        
        /// <summary>
        /// This is the protected constructor for the Bit-field view model.
        /// </summary>
        protected BitFieldTreeViewModel(BaseTreeViewModel parentNode, IConfigElement configElement)
            : base(parentNode)
        {
            // Only stores the element. Name, mask, policy, font and read-only state are filled by
            // InitializeViewModel(XElement), which this constructor does not call.
            _configElement = configElement;
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Returns null for null input. Otherwise it removes the marker pairs first and then
        /// normalizes line breaks.
        /// </summary>
        private static string ClearCommentsInDescription(string str)
        {
            string val = null;
            if (str != null)
            {
                val = hashRegEx.Replace(str, hashReplacement);
                string newStr = newLineRegEx.Replace(val, newLineReplacement);
                val = newStr;
            }

            return val;
        }
        #endregion Private Methods

        #region Protected Methods
        virtual protected void InitializeViewModel(XElement bitFieldXElement)
        {
            base.InitializeViewModel();

            // Without a description attribute, the tooltip fields keep whatever
            // base.InitializeViewModel set. A description that is empty after cleaning disables
            // the tooltip.
            XAttribute attr = bitFieldXElement.Attribute("description");
            if (null != attr)
            {
                _toolTipString = ClearCommentsInDescription(attr.Value);
                _isToolTipEnabled = !String.IsNullOrEmpty(_toolTipString);
            }

            // Default used when bitName is missing. DisplayText and AutomationIdStr both return
            // this name.
            _configElementName = "Unknown_BitName";

            _elementPolicy = _configElement.Policy;
            _isReadOnly = _configElement.IsReadOnly;            

            if (bitFieldXElement.Attribute("bitName") != null)
            {
                _configElementName = bitFieldXElement.Attribute("bitName").Value;
            }

            // If bitMask is absent, _bitMask is not assigned here, so BitMaskStr keeps its earlier
            // value, which is null on a new instance.
            if (bitFieldXElement.Attribute("bitMask") != null)
            {
                _bitMask = bitFieldXElement.Attribute("bitMask").Value;
            }

            // A policy with no entry in the map falls back to regular weight instead of throwing
            // KeyNotFoundException.
            if (Constants.ElementPolicyToFontWeightMap.ContainsKey(_elementPolicy))
            {
                _fontWeight = Constants.ElementPolicyToFontWeightMap[_elementPolicy];
            }
            else
            {
                _fontWeight = FontWeights.Regular;
            }
        }
        #endregion Protected Methods

        #region Public Methods
        public override void SetReadOnly(bool isReadOnly)
        {
            if (isReadOnly)
            {
                IsReadOnly = true;
            }
            else
            {
                // Restores the element's own read-only setting.
                IsReadOnly = _configElement.IsReadOnly;
            }
        }

        public override byte[] GetPayload()
        {
            throw new NotImplementedException();
        }

        public override void Dispose()
        {
        }
        #endregion Public Methods

        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            // Bit-field nodes report no copy/paste data: an empty type, not a container, and
            // false.
            nodeType = string.Empty;
            isContainerViewModel = false;
            return false;
        }

        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            throw new NotImplementedException();
        }

        #region Protected Methods
        protected void RaiseBitValueChanged()
        {
            // Checks for subscribers first, because invoking an event with none attached would
            // throw NullReferenceException.
            if (null != OnBitFieldValueChanged)
            {
                OnBitFieldValueChanged(this);
            }
        }

        protected static string GetBitFieldValueString(ELEMENT_TYPE elementType, string currentValueStr, string bitMaskStr)
        {
            // For each width, mask and value are written as zero-padded binary strings with the
            // most significant bit first, and the value's digits from the mask's first 1 to its
            // last 1 are parsed as the result. Example: UINT8 mask 0x30 gives "00110000", so the
            // span is indices 2 to 3. Value 0xB5 gives "10110101", whose span is "11", so the
            // result is "0x03". Every bit inside the span is taken, even where the mask has a 0. A
            // zero mask has no 1, so IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException.
            switch (elementType)
            {
                case ELEMENT_TYPE.UINT8:
                case ELEMENT_TYPE.INT8:
                    {
                        byte bitMask = ConverterUtils.ConvertStrValToByte(bitMaskStr);
                        string bitMaskLeading = Convert.ToString(bitMask, 2).PadLeft(8, '0');
                        int bitStartIndex = bitMaskLeading.IndexOf('1');
                        int bitLastIndex = bitMaskLeading.LastIndexOf('1');

                        byte currentVal = ConverterUtils.ConvertStrValToByte(currentValueStr);

                        string retVal = Convert.ToString(currentVal, 2).PadLeft(8, '0');
                        // The 8-bit case always returns "0x" plus two uppercase hex digits.
                        return ("0x" + Convert.ToByte(retVal.Substring(bitStartIndex, bitLastIndex - bitStartIndex + 1), 2).ToString("X2"));
                    }
                case ELEMENT_TYPE.UINT16:
                case ELEMENT_TYPE.INT16:
                    {
                        ushort bitMask = ConverterUtils.ConvertStringToUI16(bitMaskStr);
                        string bitMaskLeading = Convert.ToString(bitMask, 2).PadLeft(16, '0');
                        int bitStartIndex = bitMaskLeading.IndexOf('1');
                        int bitLastIndex = bitMaskLeading.LastIndexOf('1');

                        ushort currentVal = ConverterUtils.ConvertStringToUI16(currentValueStr);
                        string retVal = Convert.ToString(currentVal, 2).PadLeft(16, '0');
                        // The 16-bit and 32-bit results are formatted by ConverterUtils rather
                        // than here.
                        return ConverterUtils.ConvertIDUInt16ToStr(Convert.ToUInt16(retVal.Substring(bitStartIndex, bitLastIndex - bitStartIndex + 1), 2));
                    }
                case ELEMENT_TYPE.UINT32:
                case ELEMENT_TYPE.INT32:
                    {
                        uint bitMask = ConverterUtils.ConvertStringToUI32(bitMaskStr);
                        string bitMaskLeading = (Convert.ToString(bitMask, 2)).PadLeft(32, '0');
                        int bitStartIndex = bitMaskLeading.IndexOf('1');
                        int bitLastIndex = bitMaskLeading.LastIndexOf('1');

                        uint currentVal = ConverterUtils.ConvertStringToUI32(currentValueStr);
                        string currentValStrBin = (Convert.ToString(currentVal, 2)).PadLeft(32, '0');
                        return ConverterUtils.ConvertIDUInt32ToStr(Convert.ToUInt32(currentValStrBin.Substring(bitStartIndex, bitLastIndex - bitStartIndex + 1), 2));
                    }
                case ELEMENT_TYPE.UINT64:
                case ELEMENT_TYPE.INT64:
                    {
                        ulong bitMask = ConverterUtils.ConvertIDStrToUInt64(bitMaskStr);
                        // Convert.ToString has no base-2 overload for ulong, so the high and low
                        // halves are rendered as uint, each padded to 32 digits, and joined into
                        // 64.
                        string bitMaskLeading = Convert.ToString(((uint)((bitMask & 0xffffffff00000000) >> 32)), 2).PadLeft(32, '0')
                                                  + Convert.ToString(((uint)(bitMask & 0x00000000ffffffff)), 2).PadLeft(32, '0');
                        int bitStartIndex = bitMaskLeading.IndexOf('1');
                        int bitLastIndex = bitMaskLeading.LastIndexOf('1');

                        ulong currentVal = ConverterUtils.ConvertIDStrToUInt64(currentValueStr);
                        string currentValStrBin = Convert.ToString(((uint)((currentVal & 0xffffffff00000000) >> 32)), 2).PadLeft(32, '0')
                                                + Convert.ToString(((uint)(currentVal & 0x00000000ffffffff)), 2).PadLeft(32, '0');
                        // The 64-bit result is "0x" plus 16 hex digits, however narrow the field.
                        return "0x" + Convert.ToUInt64(currentValStrBin.Substring(bitStartIndex, bitLastIndex - bitStartIndex + 1), 2).ToString("X16");
                    }
                default:
                    // Any element type not listed above throws, so only integer elements can hold
                    // bit fields.
                    throw new NotImplementedException("Conversion has not implemented for Element Type = " + elementType);
            }
        }
        #endregion Protected Methods
    }
}
