/*
 * Tree node for a config element split into bit fields. It builds one child view model per
 * non-reserved field element under the config element and keeps the element's value and ValueStr
 * in step with them. When a child reports a change, the handler merges that field into the
 * element's current value with Utils.GetValueString, writes the result back and updates the
 * modified and invalid state. Refresh, read-only, data-complete and SetValue calls are passed down
 * to every child, while GetPayload asks the element itself. Dispose unhooks, removes and disposes
 * the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{    
    internal class BitFieldsHolderTreeViewModel : ConfigElementTreeViewModel
    {
        #region Field Attributes
        private string _valueStr;
        /// <summary>
        /// Every child is created with this node's config element, so all of them read and change
        /// the same value. Each is subscribed in InitializeViewModel and unsubscribed in Dispose.
        /// </summary>
        protected ObservableCollection<BitFieldTreeViewModel> _bitFiledChildNodes;
        #endregion Field Attributes

        #region Public Properties
        public string ValueStr
        {
            get
            {
                return _valueStr;
            }

            private set
            {
                if (_valueStr != value)
                {
                    _valueStr = value;
                    RaisePropertyChanged("ValueStr");
                }
            }
        }
        public ObservableCollection<BitFieldTreeViewModel> BitFieldChildNodes
        {
            get
            {
                return _bitFiledChildNodes;
            }            
        }
        #endregion Public Properties

        #region Constructors        
        public BitFieldsHolderTreeViewModel(IConfigElement configElement, BaseTreeViewModel parentNode)
            : base(configElement, parentNode)
        {
            _bitFiledChildNodes = new ObservableCollection<BitFieldTreeViewModel>();
            InitializeViewModel();
        }
        #endregion Constructors

        #region Protected Methods
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            _valueStr = string.Empty;

            // An element with no children gives a holder with no bit fields.
            if (null != _configElement.Children)
            {
                foreach (XNode element in _configElement.Children)
                {
                    // Comments, text and other non-element nodes are skipped.
                    XElement xmlNode = element as XElement;

                    if (null == xmlNode)
                        continue;

                    // A field element without a bitName attribute throws NullReferenceException
                    // here. Fields named "reserved", in any letter case, get no child.
                    if (xmlNode.Attribute("bitName").Value.ToString().ToLower().Equals("reserved"))
                        continue;

                    BitFieldTreeViewModel bitFieldTreeViewModel = null;
                    // A field with nested elements becomes a checkbox when its style is "checkbox"
                    // in any letter case, and a combo box otherwise. A field with no nested
                    // elements becomes a text box.
                    if (xmlNode.Elements().Count() > 0)
                    {
                        if ((xmlNode.Attribute("style") != null) && (xmlNode.Attribute("style").Value.ToLower() == "checkbox"))
                        {
                            bitFieldTreeViewModel = new CheckBoxBitFieldTreeViewModel(this, xmlNode, _configElement);
                        }
                        else
                        {
                            bitFieldTreeViewModel = new ComboBoxBitFieldTreeViewModel(this, xmlNode, _configElement);
                        }
                    }
                    else
                    {
                        bitFieldTreeViewModel = new TextBoxBitFieldTreeViewModel(this, xmlNode, _configElement);
                    }

                    if (null != bitFieldTreeViewModel)
                    {
                        // This link is the only way a child's edit reaches the element value,
                        // through bitFieldTreeViewModel_OnBitFieldValueChanged.
                        bitFieldTreeViewModel.OnBitFieldValueChanged += new OnBitFieldValueChangedDelegate(bitFieldTreeViewModel_OnBitFieldValueChanged);
                        _bitFiledChildNodes.Add(bitFieldTreeViewModel);
                    }
                }
            }
        }
        #endregion Protected Methods

        #region Public Methods
        public override void RefreshViewFromPayload()
        {
            // Runs the base refresh first, then sets this node's text from the element, then
            // refreshes each child in collection order.
            base.RefreshViewFromPayload();
            // This method will update the view from what is presented in xml.
            ValueStr = _configElement.GetValue();

            foreach (BitFieldTreeViewModel bitFieldTreeViewModel in _bitFiledChildNodes)
            {
                bitFieldTreeViewModel.RefreshViewFromPayload();
            }
        }

        public override byte[] GetPayload()
        {
            byte[] payLoad;
            _configElement.GeneratePayload(out payLoad);

            return payLoad;
        }

        /// <summary>
        /// Sets IsReadOnly on each child directly. Passing false does not clear the flag but gives
        /// each child the element's own read-only setting.
        /// </summary>
        public override void SetReadOnly(bool isReadOnly)
        {
            if (isReadOnly)
            {
                foreach (BitFieldTreeViewModel bitFieldTreeViewModel in _bitFiledChildNodes)
                {                    
                    bitFieldTreeViewModel.IsReadOnly = true;
                }
            }
            else
            {
                foreach (BitFieldTreeViewModel bitFieldTreeViewModel in _bitFiledChildNodes)
                {
                    bitFieldTreeViewModel.IsReadOnly = _configElement.IsReadOnly;
                }
            }            
        }

        public override void SetDataComplete()
        {
            base.SetDataComplete();

            foreach (BitFieldTreeViewModel bitFieldTreeViewModel in _bitFiledChildNodes)
            {
                bitFieldTreeViewModel.SetDataComplete();
            }
        }

        public override void SetValue(string valueStr)
        {
            // The full value string goes unchanged to every child. Neither ValueStr nor the
            // element is written here.
            foreach (BitFieldTreeViewModel bitFieldTreeViewModel in _bitFiledChildNodes)
            {
                bitFieldTreeViewModel.SetValue(valueStr);
            }
        }
        #endregion Public Methods

        #region Event Handlers
        private void bitFieldTreeViewModel_OnBitFieldValueChanged(BitFieldTreeViewModel bitFieldTreeViewModel)
        {
            // The new whole value combines the element's current value with this child's mask and
            // displayed field value, so other fields' bits are kept.
            string valueStr = BitFieldsHolderTreeViewModel.Utils.GetValueString(_configElement.ElementType,
                                            _configElement.GetValue(),
                                            bitFieldTreeViewModel.BitMaskStr,
                                            bitFieldTreeViewModel.CurrentValueStr);

            // Status and ValueStr are set before the element is written, so ValueStr shows the
            // merged value even if the element rejects it. The branch below then settles the final
            // status.
            ModifiedStatus = MODIFIED_STATUS.MODIFIED;
            ValueStr = valueStr;

            bool setVal = _configElement.SetValue(valueStr);
            if (!setVal || !_configElement.IsValidValue())
            {
                ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                HasInvalidData = true;
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                HasInvalidData = false;
                RaiseInvalidDataAddedRemovedEvent(false);
                RaiseDataModifiedEvent();
            }
        }
        #endregion Event Handlers

        public override void Dispose()
        {
            // Loops over a copy, because removing items from the ObservableCollection while
            // enumerating it would throw InvalidOperationException. Each child is unsubscribed
            // before it is disposed.
            List<BitFieldTreeViewModel> bitFieldTreeViewModels = new List<BitFieldTreeViewModel>(_bitFiledChildNodes);
            bitFieldTreeViewModels.ForEach(item =>
            {
                item.OnBitFieldValueChanged -= bitFieldTreeViewModel_OnBitFieldValueChanged;
                _bitFiledChildNodes.Remove(item);
                item.Dispose();
            }
            );
        }

        #region Private Class "Utils"
        /// <summary>
        /// Class to hold utility methods for this view-model.
        /// </summary>
        private class Utils
        {
            /// <summary>
            /// This method calculates  value of a data element based on a bit-mask and a corresponding bit-field value.
            /// The result is returned as a "0x"-prefixed hex string sized to the element type.
            /// </summary>
            /// <param name="currentValueStr">current value as in config output</param>
            /// <param name="bitMaskStr">bit mask for the bit filed</param>
            /// <param name="bitFieldValueStr">new bit field value as selected by user</param>
            /// <returns>new value of config data element</returns>
            public static string GetValueString(ELEMENT_TYPE elementType, string currentValueStr, string bitMaskStr, string bitFieldValueStr)
            {
                // The shift is the position of the mask's lowest 1 counted from the right. The
                // shifted field value is ANDed with the mask, the mask bits are cleared in the
                // current value, and the two are ORed. Example: UINT8 mask 0x30, field "0x01",
                // current 0xB5 gives a shift of 4 and a field of 0x10. Then 0xB5 & 0xCF = 0x85,
                // and 0x85 | 0x10 gives "0x95". A field of 0x07 becomes 0x70, which the mask cuts
                // to 0x30. A zero mask clears the shifted field, so the current value comes back
                // unchanged.
                switch (elementType)
                {
                    case ELEMENT_TYPE.UINT8:
                    case ELEMENT_TYPE.INT8:
                        {
                            byte bitMask = ConverterUtils.ConvertStrValToByte(bitMaskStr);
                            string bitMaskLeading = Convert.ToString(bitMask, 2).PadLeft(8, '0');

                            // this is to fix the case when we attempt to pass in something like 1100-0001 as mask.

                            int newBitShiftVal = bitMaskLeading.Length - bitMaskLeading.LastIndexOf('1') - 1;

                            byte newBitVal = ConverterUtils.ConvertStrValToByte(bitFieldValueStr);
                            // Byte operands are promoted to int for the shift, so no bits are lost
                            // before the mask is applied and the result is cast back.
                            newBitVal = (byte)((newBitVal << newBitShiftVal) & bitMask);

                            byte currentVal = ConverterUtils.ConvertStrValToByte(currentValueStr);
                            byte newValue = (byte)((currentVal & ~bitMask) | newBitVal);
                            // Each width has a fixed number of digits: X2, X4, X8 or X16.
                            return "0x" + newValue.ToString("X2");
                        }
                    case ELEMENT_TYPE.UINT16:
                    case ELEMENT_TYPE.INT16:
                        {
                            ushort bitMask = ConverterUtils.ConvertStrValToUInt16(bitMaskStr);
                            string bitMaskLeading16 = Convert.ToString(bitMask, 2).PadLeft(16, '0');

                            // this is to fix the case when we attempt to pass in something like '0000 0000 1001 0000'
                            int newBitShiftVal16 = bitMaskLeading16.Length - bitMaskLeading16.LastIndexOf('1') - 1;

                            ushort newBitVal16 = ConverterUtils.ConvertStrValToUInt16(bitFieldValueStr);
                            newBitVal16 = (ushort)((newBitVal16 << newBitShiftVal16) & bitMask);

                            ushort currentVal16 = ConverterUtils.ConvertStrValToUInt16(currentValueStr);
                            ushort newValue16 = (ushort)((currentVal16 & ~bitMask) | newBitVal16);
                            return "0x" + newValue16.ToString("X4");
                        }
                    case ELEMENT_TYPE.UINT32:
                    case ELEMENT_TYPE.INT32:
                        {
                            uint bitMask = ConverterUtils.ConvertIDStrToUInt32(bitMaskStr);
                            string bitMaskLeading = Convert.ToString(bitMask, 2).PadLeft(32, '0');

                            // this is to fix the case when we attempt to pass in something like '0000 0000 1001 0000'
                            int newBitShiftVal = bitMaskLeading.Length - bitMaskLeading.LastIndexOf('1') - 1;

                            uint newBitVal = ConverterUtils.ConvertIDStrToUInt32(bitFieldValueStr);
                            newBitVal = (newBitVal << newBitShiftVal) & bitMask;

                            uint currentVal = ConverterUtils.ConvertIDStrToUInt32(currentValueStr);
                            uint newValue = (currentVal & ~bitMask) | newBitVal;
                            return "0x" + newValue.ToString("X8");
                        }                    
                    case ELEMENT_TYPE.UINT64:
                    case ELEMENT_TYPE.INT64:
                        {
                            ulong bitMask = ConverterUtils.ConvertIDStrToUInt64(bitMaskStr);
                            string leadingBitMaskIfInt64 = Convert.ToString((uint)((bitMask & 0xffffffff00000000) >> 32), 2).PadLeft(32, '0')
                                                           + Convert.ToString((uint)(bitMask & 0x00000000ffffffff), 2).PadLeft(32, '0');
                            // this is to fix the case when we attempt to pass in something like '0000 0000 1001 0000'
                            int newBitShiftVal = leadingBitMaskIfInt64.Length - leadingBitMaskIfInt64.LastIndexOf('1') - 1;

                            ulong newBitVal = ConverterUtils.ConvertIDStrToUInt64(bitFieldValueStr);
                            newBitVal = (newBitVal << newBitShiftVal) & bitMask;

                            ulong currentVal = ConverterUtils.ConvertIDStrToUInt64(currentValueStr);
                            ulong newValue = (currentVal & ~bitMask) | newBitVal;
                            return "0x" + newValue.ToString("X16");
                        }
                    default:
                        // Element types other than the listed integer sizes throw, as in
                        // GetBitFieldValueString.
                        throw new NotImplementedException("Conversion has not implemented for Element Type = " + elementType);
                }
            }
        }
        #endregion Private Class "Utils"
    }
}
