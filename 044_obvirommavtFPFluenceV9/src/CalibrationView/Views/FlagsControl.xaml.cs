/*
 * Hosts one editable flag value taken from an XML configuration node and checks each edit against
 * the node's declared type and range. FlagsControl picks the flag names allowed for its module id.
 * UpdateFlagsViewModel replaces the FlagViewModels collection with a single FlagViewModel when the
 * given node's name attribute is one of those names. Assigning FlagViewModel.Value runs
 * IsValidValue, which checks the text's form, parses it as decimal or 0x hex, applies min and max,
 * and reports whether the number differs from the previous one. Real changes travel from
 * OnDataModified to OnAnyFlagValueModified, and GetFlagValueFromModel reads the current text back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using QC.WPF.Controls;
using System.Globalization;
using System.Xml;
using System.ComponentModel;
using obviro.mm.avt.HelpWindowUtilsNS;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for FlagsControl.xaml
    /// </summary>
    public partial class FlagsControl : UserControl, INotifyPropertyChanged, IToolTipProvider
    {
        /// <summary>
        /// Tooltip source passed in by the creator; GetToolTip forwards every request to it.
        /// </summary>
        IToolTipProvider _toolTipProvider;
        /// <summary>
        /// Module id fixed at construction; GetFlagsList uses it to decide which XML node names
        /// UpdateFlagsViewModel accepts.
        /// </summary>
        private uint _moduleId = 0;
        
        /// <summary>
        /// Passed unchanged to each FlagViewModel this control creates.
        /// </summary>
        private Utils _utilsInstance = null;
        /// <summary>
        /// Backing store for FlagViewModels; after a node with an accepted name is loaded it holds
        /// exactly that one view model.
        /// </summary>
        private ObservableCollection<FlagViewModel> _flagViewModel;

        /// <summary>
        /// Raised once for each FlagViewModel edit that passes validation and changes the numeric
        /// value; rejected edits and a first value given to an empty flag do not raise it.
        /// </summary>
        public event Action OnAnyFlagValueModified;
        

        /// <summary>
        /// Returns the live collection itself, so callers see items cleared and added by
        /// UpdateFlagsViewModel without reading the property again.
        /// </summary>
        public ObservableCollection<FlagViewModel> FlagViewModels
        {
            get { return _flagViewModel; }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        // INotifyPropertyChanged Members
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts with an empty collection; nothing is shown until UpdateFlagsViewModel receives a
        /// node whose name is in this module's flag list.
        /// </summary>
        public FlagsControl(Utils utilsInstance, uint moduleId, IToolTipProvider toolTipProvider) 
        {
            _moduleId = moduleId;
            _utilsInstance = utilsInstance;
            _flagViewModel = new ObservableCollection<FlagViewModel>();
            _toolTipProvider = toolTipProvider;
            InitializeComponent();
            //Set the data context to self so that the PropertyChanged event of the control can be fired
            this.DataContext = this;
        }

        /// <summary>
        /// Returns the Value text of the first view model, or an empty string when the collection
        /// is empty. The text comes back as it was entered, so it may be hex such as "0x1F" rather
        /// than decimal.
        /// </summary>
        public string GetFlagValueFromModel()
        {
            string flagVal = "";
            foreach (FlagViewModel flagViewModel in _flagViewModel)
            {
                flagVal = flagViewModel.Value;
                break;
            }

            return flagVal;
        }

        /// <summary>
        /// Loads the flag described by dataViewNode, with flagValue as its starting text, but only
        /// if the node's name attribute appears in this module's flag list. A node that is null,
        /// has no name attribute or is not listed leaves the collection and its event subscriptions
        /// exactly as they were.
        /// </summary>
        public void UpdateFlagsViewModel(XmlNode dataViewNode, string flagValue)
        {
            // With an unknown module id this list is empty, so no node is ever accepted.
            List<string> flagList = GetFlagsList(_moduleId);
            //Remove previous event handler
            bool nodeListed = dataViewNode != null
                && dataViewNode.Attributes["name"] != null
                && flagList.Contains(dataViewNode.Attributes["name"].Value);
            // Handlers are removed only when a new view model is about to replace the old ones, so
            // items leaving the collection stop forwarding edits to this control.
            foreach (FlagViewModel flagViewModel in _flagViewModel)
            {
                if (nodeListed)
                    flagViewModel.OnDataModified -= OnFlagValueModified;
            }
            
            FlagViewModel flagViewModel2;

            // Each list holds distinct names, so at most one pass matches and the collection ends
            // with a single item. Example: for a node named "tuning_flag" the loop clears the old
            // item and adds one new FlagViewModel seeded with flagValue.
            foreach (string flag in flagList)
            {
                if (dataViewNode != null
                    && dataViewNode.Attributes["name"] != null
                    && dataViewNode.Attributes["name"].Value == flag)
                {
                    // Clearing before adding keeps the control showing only the flag of the most
                    // recently loaded node.
                    FlagViewModels.Clear();
                    flagViewModel2 = new FlagViewModel(dataViewNode, _utilsInstance, flagValue);
                    // This subscription is what links edits in the view model to
                    // OnAnyFlagValueModified on the control.
                    flagViewModel2.OnDataModified += new Action(OnFlagValueModified);
                    _flagViewModel.Add(flagViewModel2);
                }
            }
        }
        
        /// <summary>
        /// Relays a view model's change notice to the control's own subscribers and does nothing
        /// when there are none.
        /// </summary>
        private void OnFlagValueModified()
        {
            if (OnAnyFlagValueModified != null)
            {
                OnAnyFlagValueModified();
            }
        }

        /// <summary>
        /// Maps a module id to the XML node names that count as flags for it. BS and PRO_VC accept
        /// the same seven names. PRO_VR adds "lsp_flags" to that set. EF drops the three names
        /// starting with spk and adds "qsf_flags" and "sr_flags". SM_V2 accepts only "tuning_flag".
        /// A new list is built on each call, so a caller may change the result freely.
        /// </summary>
        private static List<string> GetFlagsList(uint moduleId)
        {
            if (moduleId == Constants.MODULE_ID_FLUENCE_BS) 
            {
                List<string> flagList1 = new List<string>() {
                    "fp_nr_flags",
                    "fp_vad_flags",
                    "fp_nr_flags2",
                    "spkphonecfg_flags",
                    "spk_linspaproc_qm_flags",
                    "spk_nonlinspaproc_flags",
                    "tuning_flag",
                };
                return flagList1;
            }
            else if (moduleId == Constants.MODULE_ID_FLUENCE_EF) 
            {
                List<string> flagList2 = new List<string>() {
                    "fp_nr_flags",
                    "fp_vad_flags",
                    "fp_nr_flags2",
                    "qsf_flags",
                    "sr_flags",
                    "tuning_flag",
                };
                return flagList2;
            }
            else if (moduleId == Constants.MODULE_ID_FLUENCE_PRO_VC)
            {
                List<string> flagList2 = new List<string>() {
                    "fp_nr_flags",
                    "fp_vad_flags",
                    "fp_nr_flags2",
                    "spkphonecfg_flags",
                    "spk_linspaproc_qm_flags",
                    "spk_nonlinspaproc_flags",
                    "tuning_flag",
                };
                return flagList2;
            }
            else if (moduleId == Constants.MODULE_ID_FLUENCE_PRO_VR)
            {
                List<string> flagList2 = new List<string>() {
                    "fp_nr_flags",
                    "fp_vad_flags",
                    "fp_nr_flags2",
                    "lsp_flags",
                    "spkphonecfg_flags",
                    "spk_linspaproc_qm_flags",
                    "spk_nonlinspaproc_flags",
                    "tuning_flag",
                };
                return flagList2;
            }
            else if (moduleId == Constants.MODULE_ID_FLUENCE_SM_V2)
            {
                List<string> flagList2 = new List<string>() {
                    "tuning_flag"
                };
                return flagList2;
            }
            else
            {
                // Any other module id gets an empty list, which makes UpdateFlagsViewModel ignore
                // every node.
                return new List<string>();
            }
        }

        /// <summary>
        /// gets the tooltip content correcsponding to the keyword given
        /// </summary>
        /// <param name="keyword">keyword for which tooltip is required</param>
        /// <returns>tooltip content</returns>
        public string GetToolTip(string keyword)
        {
            // The lookup is done entirely by the provider passed to the constructor; the keyword
            // is passed through unchanged.
            return _toolTipProvider.GetToolTip(keyword);
        }
    }

    /// <summary>
    /// View model for one flag. It keeps the text shown to the user, the XML element that supplies
    /// the flag's type and range, and a tooltip keyword. Every write to Value is validated, and
    /// only accepted text is stored.
    /// </summary>
    public class FlagViewModel : INotifyPropertyChanged
    {
        private Utils _utilsInstance = null;
        /// <summary>
        /// Raised only when accepted text differs numerically from the stored text, as judged by
        /// IsValidValue.
        /// </summary>
        public event Action OnDataModified;

        /// <summary>
        /// XML element whose type, min and max attributes are read on every Value assignment; all
        /// three must exist or SetValue throws. Its name attribute is read once in the constructor.
        /// </summary>
        private XmlNode _configElementNode; 
        private string _controlKeyword;

        private string _name;
        private string _value;

        /// <summary>
        /// Tooltip key built from the flag name in the constructor; it does not change afterwards.
        /// </summary>
        public string ControlKeyword
        {
            get
            {
                return _controlKeyword;
            }
        }

        /// <summary>
        /// The setter changes only the display name; ControlKeyword keeps the value built from the
        /// name the constructor read.
        /// </summary>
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

        /// <summary>
        /// Holds the text exactly as accepted, for example "0x1F" or "31"; writes go through
        /// SetValue and may be rejected.
        /// </summary>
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

        /// <summary>
        /// Validates the text against the element's declared type and range, and stores it only if
        /// it passes. Example: type uint8, min 0, max 100, stored "10". The text "0x1F" parses to
        /// 31, lies in range and differs from 10, so _value becomes "0x1F" and OnDataModified
        /// fires. The text "300" fails byte parsing and is not stored.
        /// </summary>
        private void SetValue(string value) 
        {
            string strType = _configElementNode.Attributes["type"].Value;
            string oldValue = _value;
            string newValue = value;
            // An empty min or max string switches off range checking inside IsValidValue.
            string rangeMin = _configElementNode.Attributes["min"].Value;
            string rangeMax = _configElementNode.Attributes["max"].Value;

            string newDecValue = String.Empty;
            bool valueChanged;
            string error;
            // IsValidValue fills in newDecValue and error, but SetValue does not pass them on; a
            // rejected entry just leaves _value as it was.
            if (IsValidValue(strType, newValue, ref newDecValue, oldValue, rangeMin, rangeMax, out valueChanged, out error))
            {
                // Stores the text as typed, not the decimal form in newDecValue.
                _value = value;
                if (OnDataModified != null)
                {
                    // valueChanged stays false when the previous text was empty, so the first
                    // value given to an empty flag does not raise OnDataModified.
                    if (valueChanged)
                    {
                        OnDataModified();
                    }
                }
            }

            // Raised on every assignment, accepted or not, so anything bound to Value reads the
            // stored text again and a rejected entry can be replaced by the previous value.
            RaisePropertyChanged("Value");
        }

        /// <summary>
        /// Checks newValue in two stages: a regular-expression check of its form, then a parse as
        /// strType with a range check against rangeMin and rangeMax. On success it returns true,
        /// sets newDecValue to the decimal text of the parsed number, and sets valueChanged when
        /// the number differs from oldValue. On failure it returns false with a message in error.
        /// Both value strings must be non-null, because their prefix checks run outside the try
        /// block. A strType that matches no parse branch passes with valueChanged false.
        /// </summary>
        public bool IsValidValue(string strType, string newValue, ref string newDecValue, string oldValue, string rangeMin, string rangeMax, out bool valueChanged, out string error)
        {
            bool isHex = false;
            bool isPrevValueHex = false;
            // An optional leading minus followed by digits, such as "-12" or "7"; a lone "-" also
            // matches and is rejected later when parsing throws.
            Regex signNumberRegex = new Regex("^([-]|[0-9])[0-9]*$");
            // Decimals such as "1.5", "-.5" or ".25". The pattern needs at least two characters,
            // so a single digit like "5" passes only through signNumberRegex. Exponent forms such
            // as "1e3" match neither pattern.
            Regex floatRegex = new Regex(@"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$");
            // A 0x or 0X prefix, at least one hex digit and optional trailing whitespace, for
            // example "0x1F".
            Regex hexRegex = new Regex(@"^0[xX][0-9a-fA-F]+\s*$");
            // Bare hex digits with no prefix, used for byteArray values.
            Regex byteArrayRegex = new Regex(@"^[0-9a-fA-F]+$");

            valueChanged = false;

            int intValue;

            // Any text containing 0x is judged as hex whatever strType says, so "10x5" fails here
            // instead of being read as decimal.
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                if (!hexRegex.IsMatch(newValue))
                {
                    error = "Invalid Hex number";
                    return false;
                }
            }
            else if (strType.Equals("float"))
            {
                if (!floatRegex.IsMatch(newValue) && !signNumberRegex.IsMatch(newValue))
                {
                    error = "Invalid float number";
                    return false;
                }
            }
            else if (strType.Equals("byteArray"))
            {
                if (!byteArrayRegex.IsMatch(newValue))
                {
                    error = "Invalid Model Data";
                    return false;
                }
            }
            else 
            {
                // Text that is not plain signed digits gets a second chance only for int32 and
                // int, through Int32.TryParse, which accepts forms like "+12" or " 12"; for every
                // other type it is rejected.
                if (!signNumberRegex.IsMatch(newValue))
                {
                    if (strType.Equals("int32") || strType.Equals("int"))
                    {
                        if (!Int32.TryParse(newValue, out intValue))
                        {
                            error = "Invalid Decimal number";
                            return false;
                        }
                    }
                    else
                    {
                        error = "Invalid Decimal number";
                        return false;
                    }
                }
            }

            // Keeps the text as typed, prefix included, for the out-of-range message.
            string newValueforTyps = newValue;

            // Removes the two-character prefix, because the HexNumber parsers below do not accept
            // 0x; "0x1F" becomes "1F".
            if (newValue.Contains("0x") || newValue.Contains("0X"))
            {
                isHex = true;
                newValue = newValue.Substring(2);
            }
            // The previous text may be hex or decimal independently of the new text, so its form
            // is detected separately.
            if (oldValue.Contains("0x") || oldValue.Contains("0X"))
            {
                oldValue = oldValue.Substring(2);
                isPrevValueHex = true;
            }

            // In every branch, parse failures, overflow and bad min or max attributes throw, and
            // the catch below turns them into an error instead of letting them escape.
            try
            {
                // boolean is handled as a byte, so it accepts 0 through 255 unless min and max
                // narrow it.
                if (strType.Equals("uint8") || strType.Equals("byte") || strType.Equals("boolean"))
                {
                    byte newByteValue = 0;
                    byte oldByteValue = 0;

                    if (isHex)
                    {
                        // "1F" parses to 31; text above FF, such as "0x1FF", overflows and is
                        // caught below.
                        newByteValue = byte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newByteValue = byte.Parse(newValue);
                    }

                    // Range bounds are optional: both must be non-empty for the check to run, and
                    // each may itself be hex or decimal.
                    if (rangeMin != "" && rangeMax != "")
                    {
                        byte rangeMinValue;
                        byte rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = byte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = byte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = byte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = byte.Parse(rangeMax);
                        }

                        // Bounds are inclusive. With min "0" and max "0x0A", typing "11" is
                        // rejected with "The value: 11 is out of range (0~0x0A)".
                        if (newByteValue < rangeMinValue || newByteValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    // Decimal text of the parsed value whatever form was typed; "0x1F" gives "31".
                    newDecValue = newByteValue.ToString();

                    // Changes are judged by number, not by text: stored "0x1F" and new "31"
                    // compare equal, so valueChanged stays false. With an empty previous text no
                    // comparison is made and valueChanged stays false.
                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldByteValue = byte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldByteValue = byte.Parse(oldValue);
                        }

                        if (newByteValue == oldByteValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("uint16"))
                {
                    // Same steps as the byte branch, with 0 through 65535 as the natural bounds.
                    ushort newUshortValue = 0;
                    ushort oldUshortValue =0;
                    if (isHex)
                    {
                        newUshortValue = ushort.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newUshortValue = ushort.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        ushort rangeMinValue;
                        ushort rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = ushort.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = ushort.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = ushort.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = ushort.Parse(rangeMax);
                        }

                        if (newUshortValue < rangeMinValue || newUshortValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newUshortValue.ToString();
 
                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldUshortValue = ushort.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldUshortValue = ushort.Parse(oldValue);
                        }

                        if (newUshortValue == oldUshortValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("uint32"))
                {
                    // Same steps for 32-bit unsigned values; a negative value such as "-5" passes
                    // the form check but fails here and ends in the catch.
                    uint newUintValue = 0;
                    uint oldUintValue =0;
                    if (isHex)
                    {
                        newUintValue = uint.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newUintValue = uint.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        uint rangeMinValue;
                        uint rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = uint.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = uint.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = uint.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = uint.Parse(rangeMax);
                        }

                        if (newUintValue < rangeMinValue || newUintValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newUintValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldUintValue = uint.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldUintValue = uint.Parse(oldValue);
                        }

                        if (newUintValue == oldUintValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("int8"))
                {
                    sbyte newSByteValue = 0;
                    sbyte oldSByteValue = 0;
                    if (isHex)
                    {
                        // With HexNumber the digits are read as a raw bit pattern, so "0xFF"
                        // parses to -1 instead of overflowing; the same holds for the other signed
                        // types.
                        newSByteValue = sbyte.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newSByteValue = sbyte.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        sbyte rangeMinValue;
                        sbyte rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = sbyte.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = sbyte.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = sbyte.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = sbyte.Parse(rangeMax);
                        }

                        if (newSByteValue < rangeMinValue || newSByteValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newSByteValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldSByteValue = sbyte.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldSByteValue = sbyte.Parse(oldValue);
                        }

                        if (newSByteValue == oldSByteValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("int16"))
                {
                    short newShortValue = 0;
                    short oldShortValue = 0;
                    if (isHex)
                    {
                        // As with int8, hex digits fill the bits directly, so "0xFFFF" parses to
                        // -1.
                        newShortValue = short.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newShortValue = short.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        short rangeMinValue;
                        short rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = short.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = short.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = short.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = short.Parse(rangeMax);
                        }

                        if (newShortValue < rangeMinValue || newShortValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newShortValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldShortValue = short.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldShortValue = short.Parse(oldValue);
                        }

                        if (newShortValue == oldShortValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("int32") || strType.Equals("int"))
                {
                    // Shared by int32 and int; a form like "+12" let through by TryParse earlier
                    // is parsed here to 12.
                    int newIntValue = 0;
                    int oldIntValue = 0;
                    if (isHex)
                    {
                        // "0x80000000" gives int.MinValue here, because the hex digits set the
                        // sign bit.
                        newIntValue = int.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newIntValue = int.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        int rangeMinValue;
                        int rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = int.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = int.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = int.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = int.Parse(rangeMax);
                        }

                        if (newIntValue < rangeMinValue || newIntValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newIntValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldIntValue = int.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldIntValue = int.Parse(oldValue);
                        }

                        if (newIntValue == oldIntValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }

                }
                else if (strType.Equals("int64"))
                {
                    // 64-bit signed values, with the same parse, range and change steps as the
                    // smaller types.
                    long newLongValue = 0;
                    long oldLongValue = 0;
                    if (isHex)
                    {
                        newLongValue = long.Parse(newValue, NumberStyles.HexNumber);
                    }
                    else
                    {
                        newLongValue = long.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        long rangeMinValue;
                        long rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = long.Parse(rangeMin.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMinValue = long.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = long.Parse(rangeMax.Substring(2), NumberStyles.HexNumber);
                        }
                        else
                        {
                            rangeMaxValue = long.Parse(rangeMax);
                        }

                        if (newLongValue < rangeMinValue || newLongValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    newDecValue = newLongValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            oldLongValue = long.Parse(oldValue, NumberStyles.HexNumber);
                        }
                        else
                        {
                            oldLongValue = long.Parse(oldValue);
                        }

                        if (newLongValue == oldLongValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("float"))
                {
                    float newFloatValue = 0;
                    float oldFloatValue = 0;
                    // Hex text for a float is read as raw bytes, not as a number: the digits are
                    // turned into bytes and the first four are read back as a float in the
                    // machine's byte order.
                    if (isHex)
                    {
                        // The prefix was already removed above, so this second check acts only if
                        // the remaining text starts with 0x again.
                        if (newValue.StartsWith("0x") || newValue.StartsWith("0X"))
                        {
                            newValue = newValue.Substring(2);
                        }
                        var byteArray = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertHexStringToBytes(newValue);
                        // Integer division sizes the array, but BlockCopy copies every byte. A
                        // byte count that is not a multiple of four, such as 6 bytes giving one
                        // 4-byte float, makes BlockCopy throw, and fewer than four bytes also end
                        // in the catch.
                        float[] floatArray = new float[byteArray.Length/4];
                        System.Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
                        newFloatValue = floatArray[0];
                    }
                    else
                    {
                        // float.Parse uses the current culture, so which decimal separator it
                        // accepts depends on system settings, while the form check above admits
                        // only '.'.
                        newFloatValue = float.Parse(newValue);
                    }

                    if (rangeMin != "" && rangeMax != "")
                    {
                        float rangeMinValue;
                        float rangeMaxValue;

                        if (rangeMin.Contains("0x") || rangeMin.Contains("0X"))
                        {
                            rangeMinValue = Utils.ParseHexFloat(rangeMin.Substring(2));
                        }
                        else
                        {
                            rangeMinValue = float.Parse(rangeMin);
                        }

                        if (rangeMax.Contains("0x") || rangeMax.Contains("0X"))
                        {
                            rangeMaxValue = Utils.ParseHexFloat(rangeMax.Substring(2));
                        }
                        else
                        {
                            rangeMaxValue = float.Parse(rangeMax);
                        }

                        if (newFloatValue < rangeMinValue || newFloatValue > rangeMaxValue)
                        {
                            error = "The value: " + newValueforTyps + " is out of range (" + rangeMin + "~" + rangeMax + ")";
                            return false;
                        }
                    }

                    // Decimal text from float.ToString, which also follows the current culture.
                    newDecValue = newFloatValue.ToString();

                    if (oldValue != "")
                    {
                        if (isPrevValueHex)
                        {
                            // Previous hex text is decoded the same way as the new text, so both
                            // sides are compared as floats built from raw bytes.
                            var byteArray2 = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertHexStringToBytes(oldValue);
                            float[] floatArray2 = new float[byteArray2.Length/4];
                            System.Buffer.BlockCopy(byteArray2, 0, floatArray2, 0, byteArray2.Length);
                            oldFloatValue = floatArray2[0];
                        }
                        else
                        {
                            oldFloatValue = float.Parse(oldValue);
                        }

                        // Exact comparison: any difference in the bits of the value counts as a
                        // change.
                        if (newFloatValue == oldFloatValue)
                        {
                            valueChanged = false;
                        }
                        else
                        {
                            valueChanged = true;
                        }
                    }
                }
                else if (strType.Equals("byteArray"))
                {
                    // byteArray values are compared as text after any 0x prefix is removed, so
                    // "0x0A" equals stored "0A" but "0a" does not. No parse or range check is
                    // done, and unlike the numeric branches an empty previous text counts as a
                    // change.
                    if (oldValue != newValue)
                    {
                        valueChanged = true;
                    }
                }
            }
            catch (Exception e) 
            {
                // The message shows the text after prefix removal. For uint8, "0x1FF" produces
                // "Invalid value for: '1FF' Type: 'uint8'" followed by the exception's message.
                error = "Invalid value for: '" + newValue + "' Type: '" + strType + "'\r\n Error: " + e.Message;
                return false;
            }

            // Reached for every accepted value, including types that matched no parse branch.
            error = String.Empty;
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // INotifyPropertyChanged Members
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Reads the name attribute at once, so the element must have one. flagValue becomes the
        /// stored text without validation, and the first later assignment is compared against it.
        /// </summary>
        public FlagViewModel(XmlNode configElementNode, Utils utilsInstance, string flagValue)
        {
            _utilsInstance = utilsInstance;
            _configElementNode = configElementNode; 

            _name = _configElementNode.Attributes["name"].Value;
            _value = flagValue;
            // Each underscore is doubled: "fp_nr_flags" gives "SpecView.fp__nr__flags".
            _controlKeyword = "SpecView." + _name.Replace("_", "__");            
        }
    }
}
