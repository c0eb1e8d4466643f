/*
 * Edits the FIR filter settings of several channels inside one shared MC_FIR_Data object, with
 * selectedChannelID choosing which channel every control shows and changes. A host sets the UI
 * persist data and calls Initialize to pick sample rates, then hands in payloads through
 * UpdateInterfaceDefAndPayloadToSpecView. That call parses them, builds the design view on first
 * use and reloads every control. Equalizer edits run a native FIR design whose Q-format
 * coefficients go both to the channel data and to m_intDesignFIRCoeff, which drives the response
 * graphs and exports. Mask and measured-response overlays are aligned against each other.
 * ParseAndGetPayload commits any pending text and serializes the data back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GraphControl;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.MC_FIR_FeaturePlugin.CalibrationView;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt
{
    namespace MC_FIR_FeaturePlugin.Views
    {
        /// <summary>
        /// One instance serves every channel key in Filter_config_param_data. The tap, Q factor,
        /// width and coefficient controls always reflect only the channel named by
        /// selectedChannelID, so each handler indexes the channel data with that ID.
        /// </summary>
        public class MCFirSpecView : UserControl
        {
            #region Logger
            /// <summary>
            /// Shared logger, used when a payload update fails and when tooltip setup throws.
            /// </summary>
            ILogger logger = Logger.Instance;
            #endregion

            #region Private Variables
            /// <summary>
            /// Used for tooltip text lookup and when CreateSpecViewInstance formats XML.
            /// </summary>
            private Utils _utilsInstance;
            /// <summary>
            /// Only receives help notifications: its flag is cleared and its event raised from the
            /// HelpRequested handler.
            /// </summary>
            private IWinformSpecViewHolder _specViewHolder;

            /// <summary>
            /// Channel ID to display name. Read whenever the channel combo is rebuilt and passed to
            /// the max-taps dialog, so it must hold every channel ID found in the data.
            /// </summary>
            Dictionary<uint,string> _deviceChannelMappings;
            /// <summary>
            /// The object every handler reads and writes for the selected channel. Payload reloads
            /// go through its CopyTo rather than replacing the reference.
            /// </summary>
            MC_FIR_Data _mc_fir_data;

            /// <summary>
            /// Payload bytes keyed by parameter ID. It is replaced wholesale on each payload update
            /// and edited in place by the enable checkbox.
            /// </summary>
            Dictionary<uint, byte[]> pid_datamap;
            /// <summary>
            /// Stays 0 when there are no channels; it is updated only by the constructor, the
            /// channel combo handler and the channel rebuild in UpdateSpecViewFromInterfaceData.
            /// </summary>
            uint selectedChannelID;

            /// <summary>
            /// Prefixed to each help keyword when tooltip text is looked up. It is set in the
            /// constructor before the tooltip walk runs.
            /// </summary>
            string m_modName;
            /// <summary>
            /// Receives tooltips only for leaf controls found by SetChildrenToolTip.
            /// </summary>
            protected ToolTip m_toolTipProvider;

            /// <summary>
            /// TX or RX fixes the design direction in InitialiseView and LoadMask. UNKNOWN leaves
            /// the direction to the preset mask choice.
            /// </summary>
            public enum ModuleType { TX, RX , UNKNOWN};
            /// <summary>
            /// Starts UNKNOWN and is replaced on each InitialiseView call. Initialize only ever
            /// sets RX or leaves UNKNOWN.
            /// </summary>
            ModuleType m_devType = ModuleType.UNKNOWN;
            /// <summary>
            /// True only when the module name contains "VOICE". It turns on the preset mask
            /// controls, octave detection for loaded responses and mask-derived band limits.
            /// </summary>
            bool m_isVoiceFIR = false;

            /// <summary>
            /// Values equal the octave fraction passed to GetNthOctaveResp. LINEAR (0) makes
            /// FillNthOctaveResponse plot points unchanged.
            /// </summary>
            public enum NTHORDER { LINEAR = 0, THIRD = 3, SIXTH = 6, TWELVETH = 12, TWENTYFOURTH = 24 };
            /// <summary>
            /// Backing field for OCTAVEORDER. It is chosen again on every initial response load or
            /// reload.
            /// </summary>
            NTHORDER m_intNthOctaveOrder = NTHORDER.LINEAR;

            /// <summary>
            /// The band limits start at 0 and 24000 until InitialiseView, a rate change or a mask
            /// sets them. They bound which frequencies count when aligning the initial response.
            /// </summary>
            int lowbandVoc, highbandVoc = 24000;

            /// <summary>
            /// ExpParser only assigns UPL16_ABSOLUTE; NONE is the value the load handler starts
            /// from.
            /// </summary>
            private enum Audio_Analyzer_Format { NONE = -1, UPL16_ABSOLUTE, UPL16_RELATIVE, UPL16_TRACE };

            /// <summary>
            /// The combo holds these values once InitializeFIRDesignView has run, and the selection
            /// handler casts SelectedItem back to this type.
            /// </summary>
            private enum PreMaskType
            {
                /// <summary>
                /// Items are added to the combo as enum values, so the selection handler can cast
                /// SelectedItem back. The numeric values themselves are not read anywhere in this
                /// class.
                /// </summary>
                None = 0,
                Send_UMTS_Handset_Headset_Narrowband = 1,
                Receive_UMTS_Handset_Headset_Narrowband = 2,
                Send_UMTS_Speaker_Narrowband = 3,
                Receive_UMTS_Speaker_Narrowband = 4,
                Send_UMTS_Handset_Headset_Wideband = 5,
                Receive_UMTS_Handset_Headset_Wideband = 6,
                Send_UMTS_Speaker_Wideband = 7,
                Receive_UMTS_Speaker_Wideband = 8,
                Send_CDMA = 9,
                Receive_CDMA = 10,
                /// <summary>
                /// Custom is offered to TX and RX modules. Send_Custom and Receive_Custom are
                /// offered only when the module type is UNKNOWN, because the direction then comes
                /// from the choice.
                /// </summary>
                Custom = 11,
                Send_Custom = 12,
                Receive_Custom = 13
            };

            /// <summary>
            /// Parameter IDs used as keys into pid_datamap.
            /// </summary>
            private const uint QF_CHANNEL_OPERATION_MODE_OPTIONS_PARAM = 0x00010922;
            /// <summary>
            /// UpdateSpecViewFromInterfaceData reads this ID and VOICE_FIR_PARAM_TABLE from
            /// pid_datamap, and the enable handler writes the operation mode ID.
            /// </summary>
            private const uint VOICE_FIR_PARAM = 0x00010923;
            private const uint VOICE_FIR_PARAM_TABLE = 0x00010924;

            /// <summary>
            /// Selects the narrowband or wideband preset list in InitializeFIRDesignView. It is set
            /// by InitialiseView and by the 8000 and 16000 cases of the rate handler.
            /// </summary>
            bool m_isNarrowBand;
            /// <summary>
            /// The native design object. It is created once in InitializeFIRDesignView, so no
            /// design or response call can run before the first UpdateSpecViewFromInterfaceData.
            /// </summary>
            FIRInterOp.FIRFilterClass m_firFilter;
            /// <summary>
            /// Null until a preset, a mask file or the editor provides one, or until a response
            /// load creates an empty mask to query.
            /// </summary>
            IIRCustomControls.MaskControls.Mask m_firMask;
            /// <summary>
            /// Chooses the send or receive limits everywhere masks are drawn or used to align the
            /// initial response.
            /// </summary>
            bool m_blnDesignTxPath;
            /// <summary>
            /// Set after a successful .exp load. From then on, every LoadMask re-aligns the
            /// response through ReloadInitialResp.
            /// </summary>
            bool m_blnIsInitialRespLoaded;
            /// <summary>
            /// True once any mask has come from a preset, a file or the editor. It gates drawing of
            /// mask lines and lets Send_Custom and Receive_Custom reuse the mask.
            /// </summary>
            bool m_blnIsMaskLoadedFromEditor;

            /// <summary>
            /// All five graphs are created once in InitializeFIRDesignView and added to m_graphCtl
            /// in the order upper, lower, initial, filter and simulated.
            /// </summary>
            Graph m_firGraph;
            Graph m_firUpperMask;
            Graph m_firLowerMask;
            Graph m_firSimRespGraph;
            Graph m_firInitialRespGraph;

            /// <summary>
            /// Mirror of the selected channel's filter_coeffs in Q format. It drives the response
            /// graph and coefficient export.
            /// </summary>
            List<int> m_intDesignFIRCoeff;
            /// <summary>
            /// The initial response after the mask offset. Simulated response is this gain plus the
            /// filter gain at the same frequency.
            /// </summary>
            List<double> m_lstRelFreqArr;
            /// <summary>
            /// Parallel to m_lstRelFreqArr; index i of one pairs with index i of the other.
            /// </summary>
            List<double> m_lstRelGainArr;
            /// <summary>
            /// The last EQ points used for design or shown in the equalizer. GetEQPtsCSVString
            /// writes them out pairwise with m_lstEQGrainArr.
            /// </summary>
            List<uint> m_lstEQFreqArr;
            List<float> m_lstEQGrainArr;

            /// <summary>
            /// _uiPersistData is the live set being edited, and _savedUIPersistData the snapshot
            /// that UpdateInterfaceDefAndPayloadToSpecView restores from.
            /// </summary>
            MCFIR_UIPersistData _savedUIPersistData;
            MCFIR_UIPersistData _uiPersistData;

            /// <summary>
            /// The plain lists hold the octave-smoothed initial response. The Org lists keep the
            /// parsed file data for ReloadInitialResp.
            /// </summary>
            List<double> m_lstInitialRespFreqArr;
            List<double> m_lstInitialRespGainArr;
            List<double> m_lstOrgInitialRespFreqArr;
            List<double> m_lstOrgInitialRespGainArr;
            /// <summary>
            /// The full-resolution response of the current coefficients, one entry per hertz.
            /// </summary>
            List<double> m_lstFreqOfFilterResp;
            List<double> m_lstGainOfFilterResp;

            /// <summary>
            /// Backing field for IsDataModified. SetDataComplete and a payload reload clear it
            /// directly without raising the change event.
            /// </summary>
            bool dataIsModified;
            /// <summary>
            /// Current tap count. The default 12 is clamped to the channel maximum when the design
            /// view is built and is replaced by num_taps on each reload.
            /// </summary>
            int m_noOfTaps = 12;
            /// <summary>
            /// 20 Hz in general and 100 Hz for voice modules. InitializeEQPoints ignores response
            /// below it.
            /// </summary>
            double m_minX = 20;
            /// <summary>
            /// Cleared after the first UpdateSpecViewFromInterfaceData, so the design view and its
            /// event wiring are built exactly once.
            /// </summary>
            bool isFirstTime = true;

            /// <summary>
            /// Reads analyzer export text. Only the absolute format is recognised, by its unit
            /// marker. Anything else returns false with format unchanged.
            /// </summary>
            class ExpParser
            {
                /// <summary>
                /// The private constructor leaves Parse as the only entry point.
                /// </summary>
                private ExpParser() { }
                public static bool Parse(string strData, ref double[] freqArr, ref double[] gainArr, ref Audio_Analyzer_Format format)
                {
                    // Either unit text anywhere in the content selects the absolute parser; no
                    // other check is made on the header.
                    if (strData.Contains("dBPa/V") || strData.Contains("dBV/Pa"))                   // UPL16_ABSOLUTE
                    {
                        format = Audio_Analyzer_Format.UPL16_ABSOLUTE;
                        return parse_upl16_absolute(strData, ref freqArr, ref gainArr);
                    }
                    return false;
                }

                /// <summary>
                /// Input holding only the two header lines still returns true, with empty arrays.
                /// </summary>
                private static bool parse_upl16_absolute(string strData, ref double[] freqArr, ref double[] gainArr)
                {
                    StringReader sr = new StringReader(strData);
                    List<double> freqList = new List<double>();
                    List<double> gainList = new List<double>();

                    // The first two lines are headers. The first read is overwritten by the
                    // second, so the loop starts on the third line.
                    string line = sr.ReadLine();
                    line = sr.ReadLine();
                    while ((line = sr.ReadLine()) != null)
                    {
                        char[] tabs = { '\t' };
                        // RemoveEmptyEntries makes runs of tabs count as one separator, so
                        // "1000\t\t-3.5" still yields two fields.
                        string[] info = line.Split(tabs, StringSplitOptions.RemoveEmptyEntries);
                        // Lines that do not split into exactly two tab-separated fields are
                        // skipped. A two-field line with a bad number fails the whole file.
                        if (info.GetLength(0) == 2)
                        {
                            double freq = 0;
                            double gain = 0;
                            try
                            {
                                // InvariantCulture keeps '.' as the decimal separator whatever the
                                // user's locale.
                                freq = Double.Parse(info[0].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                            try
                            {
                                gain = Double.Parse(info[1].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception)
                            {
                                return false;
                            }
                            freqList.Add(freq);
                            gainList.Add(gain);
                        }
                    }
                    if (freqList.Count != gainList.Count)
                        return false;
                    // The caller's arrays are replaced only on success. On any false return they
                    // are left as the caller passed them.
                    freqArr = freqList.ToArray();
                    gainArr = gainList.ToArray();
                    return true;
                }
            }

            #endregion

            #region Constructor
            /// <summary>
            /// Initialises a new instance of the <see cref="MCFirSpecView"/> class.
            /// </summary>
            public MCFirSpecView(Utils utilsInstance, IWinformSpecViewHolder specViewHolder, string moduleName, Dictionary<uint,string> deviceChannelMappings, Dictionary<uint, byte[]> PID_DataMap, MC_FIR_Data mc_fir_data, IDeviceProperties devicePrpty)
            {
                //
                // The InitializeComponent() call is required for Windows Forms designer support.
                //
                InitializeComponent();
                // The collaborators are stored before any helper that reads them runs. The tooltip
                // walk below reads _utilsInstance and m_modName.
                _utilsInstance = utilsInstance;
                _specViewHolder = specViewHolder;
                m_modName = moduleName;
                

                // The provider must exist before InitializeToolTipInformation, which sets tips on
                // it. The walk covers only controls that InitializeComponent has already created.
                m_toolTipProvider = new ToolTip();
                InitializeToolTipInformation();

                _deviceChannelMappings = deviceChannelMappings;

                // Every channel key must exist in deviceChannelMappings, or the indexer throws.
                // Items take the form name(id), for example "Left(3)", which GetSelectedChannelID
                // parses back.
                string channelIDStr;
                // Combo order follows the key enumeration of Filter_config_param_data, so index 0
                // is whichever channel that enumeration yields first.
                foreach (uint channelID in mc_fir_data.Filter_config_param_data.Keys)
                {
                    channelIDStr = deviceChannelMappings[channelID] + "(" + channelID + ")";
                    channelComboBox.Items.Add(channelIDStr);
                }

                // The map is kept by reference; the enable checkbox later writes into this same
                // dictionary.
                pid_datamap = PID_DataMap;
                _mc_fir_data = mc_fir_data;

                
                // The handler is detached while index 0 is selected, because
                // UpdateSpecViewFromInterfaceData would otherwise run before the payload and
                // design lists exist. selectedChannelID is set directly because the handler does
                // not run. With no channels it stays 0.
                if (channelComboBox.Items.Count > 0)
                {
                    channelComboBox.SelectedIndexChanged -= new EventHandler(channelComboBox_SelectedIndexChanged);
                    channelComboBox.SelectedIndex = 0;
                    channelComboBox.SelectedIndexChanged+=new EventHandler(channelComboBox_SelectedIndexChanged);
                    selectedChannelID = GetSelectedChannelID(channelComboBox.SelectedItem.ToString());              
                }
                // These handlers are also called directly from ParseAndGetPayload, with null
                // arguments, to commit pending text.
                m_txtNoOfPaths.LostFocus += new EventHandler(m_txtNoOfPaths_LostFocus);
                maxTapsTextbox.LostFocus += new EventHandler(maxTapsTextbox_LostFocus);
                qFactorTextBox.LostFocus += new EventHandler(qFactorTextBox_LostFocus);

                // The coefficient list's right-click menu is built here in code. Its captions are
                // exactly the strings the shared click handler compares against.
                m_lstFirCoeffs.ContextMenu = new ContextMenu(new MenuItem[] { new MenuItem("Copy"), new MenuItem("Paste") });
                m_lstFirCoeffs.ContextMenu.MenuItems[0].Click+=new EventHandler(MCFirSpecView_contextMenu_Click);
                m_lstFirCoeffs.ContextMenu.MenuItems[1].Click+=new EventHandler(MCFirSpecView_contextMenu_Click);
            }


        #endregion

            #region Form Events

            /// <summary>
            /// Accepts a Q factor in decimal or with an "0x" prefix. The valid range is 1 to
            /// coef_width - 1: 1..15 for 16-bit and 1..31 for 32-bit. A change rescales the stored
            /// coefficients so their real values stay the same.
            /// </summary>
            void qFactorTextBox_LostFocus(object sender, EventArgs e)
            {
                string qFactorStr = qFactorTextBox.Text;
                // noOfTaps holds the parsed Q factor in this handler. UInt16 parsing rejects
                // negatives and values above 65535, and both end in the catch below.
                ushort noOfTaps = 0;
                try
                {
                    // CurrentCultureIgnoreCase lets "0X" count as the hex prefix too, so "0xF" and
                    // "0XF" both give 15.
                    if (qFactorStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    {
                        qFactorStr = qFactorStr.Substring(2);
                        noOfTaps = UInt16.Parse(qFactorStr, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        noOfTaps = UInt16.Parse(qFactorStr);
                    }
                }
                catch (Exception)
                {
                    // On a parse failure the text is restored but the parsed value stays 0, so the
                    // range check below shows the error and returns.
                    qFactorTextBox.Text = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor.ToString();
                }


                if (noOfTaps < 1 || noOfTaps > _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width - 1)
                {
                    MessageBox.Show("Invalid QFactor Value", "Error");
                    qFactorTextBox.Text = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor.ToString();
                    return;
                }
                // An unchanged Q does nothing. Replaying this handler from ParseAndGetPayload
                // therefore neither rescales coefficients nor raises a change when the text was
                // not edited.
                if (_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor != noOfTaps)
                {
                    // Only the Q factor changes here, so the same width is passed as both the old
                    // and the new width.
                    uint currentWidth = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width;

                    // The coefficients are converted before coef_Q_Factor is overwritten, because
                    // ConvertFilterCoeffs is given the old Q. With a 32-bit width, 0x4000 at Q15
                    // (0.5) becomes 0x8000 at Q16.
                    ConvertFilterCoeffs(_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor, currentWidth, noOfTaps, currentWidth);
                    _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor = noOfTaps;

                    // The order matters. RefreshFilterCoeffsView rebuilds m_intDesignFIRCoeff from
                    // the converted data, UpdateFilterRespGraph reads that list, and
                    // InitializeEQPoints reads the response lists UpdateFilterRespGraph writes.
                    RefreshFilterCoeffsView();
                    UpdateFilterRespGraph();
                    InitializeEQPoints();

                    IsDataModified = true;
                }
            }

            #region Context Menu Handler

            /// <summary>
            /// The Copy and Paste menu items share one handler that branches on MenuItem.Text, so
            /// the captions must stay "Copy" and "Paste".
            /// </summary>
            void MCFirSpecView_contextMenu_Click(object sender, EventArgs e)
            {
                // Anything other than a MenuItem sender is ignored.
                if (sender is MenuItem)
                {
                    MenuItem menuItem = sender as MenuItem;

                    if (menuItem.Text.Equals("Copy"))
                    {
                        // An empty list copies an empty string.
                        StringBuilder strBuilder = new StringBuilder();
                        foreach (ListViewItem lvi in m_lstFirCoeffs.Items)
                        {
                            // Copies column 1, the hex text, one coefficient per line, so the
                            // output pastes back directly.
                            strBuilder.Append(lvi.SubItems[1].Text);
                            strBuilder.Append(Environment.NewLine);
                        }
                        Clipboard.SetText(strBuilder.ToString());
                    }

                    else if (menuItem.Text.Equals("Paste"))
                    {
                        // The separators are ':' and each character of Environment.NewLine, so
                        // both "a:b" and line-per-value text split into values.
                        List<char> splitChars = new List<char>();
                        splitChars.Add(':');
                        splitChars.AddRange(Environment.NewLine.ToCharArray());
                        char[] tempCharArr = splitChars.ToArray();
                        // Trim removes leading and trailing separators. Splitting on ':' and each
                        // newline character leaves empty pieces between "\r" and "\n", and the
                        // loop below drops them.
                        string[] clipboardStrings = Clipboard.GetText().Trim(tempCharArr).Split(tempCharArr);

                        List<string> clipboardList= new List<string>();
                        foreach (string data in clipboardStrings)
                        {
                            if (data != "")
                                clipboardList.Add(data);
                        }
                        string[] clipboardVal = clipboardList.ToArray();
                        

                        // More values than the current tap count are rejected. Fewer are accepted
                        // and become the new count, so pasting two lines into a 12-tap filter
                        // leaves 2 taps.
                        if (clipboardVal.Length > m_noOfTaps)
                        {
                            string errorMsgFormat = "Invalid data to paste! \n Num taps is {0} but input contains {1} coeffs.";
                            string errorMsg = String.Format(errorMsgFormat, m_noOfTaps, clipboardVal.Length);
                            MessageBox.Show(errorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
                            return;
                        }

                        // Subitems are cleared before the items themselves, the same teardown used
                        // everywhere this list is rebuilt.
                        foreach (ListViewItem firCoeff in m_lstFirCoeffs.Items)
                        {
                            firCoeff.SubItems.Clear();
                        }
                        m_lstFirCoeffs.Items.Clear();

                        m_intDesignFIRCoeff.Clear();
                        _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs.Clear();

                        m_noOfTaps = clipboardVal.Length;
                        for (int i = 0; i < m_noOfTaps; ++i)
                        {
                            m_lstFirCoeffs.Items.Add(i.ToString());
                            m_lstFirCoeffs.Items[i].SubItems.Add(clipboardVal[i]);
                            // The list shows each pasted string as given, while the stored integer
                            // comes from ConvertIDStrToInt32.
                            int firVal = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToInt32(clipboardVal[i]);
                            // Each pasted value goes into both the channel data and
                            // m_intDesignFIRCoeff so the two stay in step.
                            _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs.Add(firVal);
                            m_intDesignFIRCoeff.Add(firVal);
                        }
                        IsDataModified = true;
                    }
                }
            }

            #endregion

            /// <summary>
            /// Rebuilds the coefficient list and m_intDesignFIRCoeff from the channel data, shown
            /// as 8-digit uppercase hex (16384 shows as 0x00004000). filter_coeffs must hold at
            /// least m_noOfTaps values.
            /// </summary>
            private void RefreshFilterCoeffsView()
            {
                    foreach (ListViewItem firCoeff in m_lstFirCoeffs.Items)
                    {
                        firCoeff.SubItems.Clear();
                    }
                    m_lstFirCoeffs.Items.Clear();
                    m_intDesignFIRCoeff.Clear();
                    

                    // The loop runs to m_noOfTaps rather than to the list length, so coefficients
                    // past the tap count stay in the channel data but are neither shown nor
                    // mirrored.
                    for (int i = 0; i < m_noOfTaps; ++i)
                    {
                        m_lstFirCoeffs.Items.Add(i.ToString());
                        int val = _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs[i];
                        // X8 pads to eight uppercase digits and shows negatives in two's
                        // complement, so -1 shows as 0xFFFFFFFF. The design handler instead writes
                        // unpadded lowercase.
                        string value = "0x" + val.ToString("X8");

                        m_lstFirCoeffs.Items[i].SubItems.Add(value);
                        m_intDesignFIRCoeff.Add(val);
                    }
                
            }

            /// <summary>
            /// Accepts decimal or "0x" hex, with a minimum of 3. A new maximum below the current
            /// tap count also lowers the tap count and num_taps. A parse failure restores the
            /// stored maximum.
            /// </summary>
            void maxTapsTextbox_LostFocus(object sender, EventArgs e)
            {
                string maxTapsStr = maxTapsTextbox.Text;
                uint maxTaps = 0;
                try
                {
                    if (maxTapsStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    {
                        maxTapsStr = maxTapsStr.Substring(2);
                        maxTaps = UInt32.Parse(maxTapsStr, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        maxTaps = UInt32.Parse(maxTapsStr);
                    }
                    // Values 0 to 2 restore the text from GetFirMaxTapLength and change nothing.
                    if (maxTaps < 3)
                    {
                        maxTapsTextbox.Text = _mc_fir_data.GetFirMaxTapLength(selectedChannelID).ToString();
                        return;
                    }
                    // The change test reads fir_max_tap_length directly, while the restore paths
                    // display GetFirMaxTapLength.
                    if (_mc_fir_data.Max_tap_length_param_data[selectedChannelID].fir_max_tap_length != maxTaps)
                    {
                        // The current tap count is read from the tap text box rather than
                        // m_noOfTaps, so a count typed there but not yet committed is the one
                        // compared.
                        uint noOfTaps = ConverterUtils.ConvertIDStrToUInt32(m_txtNoOfPaths.Text);
                        if (maxTaps < noOfTaps)
                        {
                            noOfTaps = maxTaps;
                            _mc_fir_data.Filter_config_param_data[selectedChannelID].num_taps = (ushort)maxTaps;
                            // The max-taps text is copied as typed, so entering "0x20" leaves
                            // "0x20" in both boxes.
                            m_txtNoOfPaths.Text = maxTapsTextbox.Text;
                            // m_noOfTaps is updated before FireEqualizerData so that anything it
                            // triggers uses the clamped count.
                            m_noOfTaps = (int)noOfTaps;
                            m_equalizerCtl.FireEqualizerData();
                        }
                        // The new maximum is stored after any clamp, so num_taps never exceeds it
                        // when this handler finishes.
                        _mc_fir_data.Max_tap_length_param_data[selectedChannelID].fir_max_tap_length = maxTaps;
                        IsDataModified = true;
                    }
                }
                catch (Exception)
                {
                    // Any parse or conversion failure lands here. SelectAll lets the user retype
                    // over the restored value.
                    maxTapsTextbox.Text = _mc_fir_data.GetFirMaxTapLength(selectedChannelID).ToString();
                    maxTapsTextbox.SelectAll();
                }

            }

            /// <summary>
            /// Returns the digits between the first '(' and the next ')', so "Left(3)" gives 3.
            /// Channel names must not contain '('.
            /// </summary>
            private uint GetSelectedChannelID(string selectedChannelIDStr)
            {
                selectedChannelIDStr = selectedChannelIDStr.Substring(selectedChannelIDStr.IndexOf('(') + 1);
                // If there is no ')', IndexOf returns -1 and Substring throws. uint.Parse throws
                // for anything other than digits.
                selectedChannelIDStr = selectedChannelIDStr.Substring(0, selectedChannelIDStr.IndexOf(')'));
                return uint.Parse(selectedChannelIDStr);
            }

            /// <summary>
            /// sampleRate is one "0x"-prefixed hex rate or several joined by '|'. Voice modules
            /// with RTC or several rates start narrowband at 8000 with a fixed list. Other modules
            /// get a band of 100 Hz to 95 % of Nyquist. An empty string changes only the module
            /// type and design direction.
            /// </summary>
            private void InitialiseView(string sampleRate, string modName, ModuleType moduleType, bool isRTC)
            {
                // The type is stored before the sample-rate string is checked, so even an empty
                // string updates the direction. UNKNOWN leaves m_blnDesignTxPath unchanged.
                m_devType = moduleType;
                if (m_devType == ModuleType.TX)
                    m_blnDesignTxPath = true;
                else if (m_devType == ModuleType.RX)
                    m_blnDesignTxPath = false;

                if (sampleRate != "")
                {
                    m_sampleRateComboBox.Items.Clear();
                    // This is a substring test on the module name. Initialize passes
                    // "RX_VOICE_FIR" for the receive voice path and "" otherwise, so only that
                    // path takes this branch.
                    if (modName.Contains("VOICE"))
                    {
                        m_isVoiceFIR = true;

                        // RTC voice offers four rates and starts at the 8000 Hz narrowband
                        // settings.
                        if (isRTC)
                        {
                            sampleRate = "0x00001F40";
                            lowbandVoc = 300;
                            highbandVoc = 3400;
                            m_isNarrowBand = true;

                            m_SamplingRate = 8000;
                            m_sampleRateComboBox.Items.Add("8000");
                            m_sampleRateComboBox.Items.Add("16000");
                            m_sampleRateComboBox.Items.Add("32000");
                            m_sampleRateComboBox.Items.Add("48000");
                            // Setting Text picks the matching item before the handler is attached,
                            // so this initial choice does not run
                            // m_sampleRateComboBox_SelectedIndexChanged.
                            m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                            m_sampleRateComboBox.SelectedIndexChanged += new System.EventHandler(this.m_sampleRateComboBox_SelectedIndexChanged);
                        }
                        else if (sampleRate.Contains("|"))
                        {
                            sampleRate = "0x00001F40";
                            lowbandVoc = 300;
                            highbandVoc = 3400;
                            m_isNarrowBand = true;

                            m_SamplingRate = 8000;
                            m_sampleRateComboBox.Items.Add("8000");
                            m_sampleRateComboBox.Items.Add("16000");
                            m_sampleRateComboBox.Items.Add("48000");
                            m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                            m_sampleRateComboBox.SelectedIndexChanged += new System.EventHandler(this.m_sampleRateComboBox_SelectedIndexChanged);
                        }
                        else
                        {
                            // A single voice rate equal to the RTC default string is narrowband,
                            // 300 to 3400 Hz. Any other single voice rate is wideband, 100 to 7000
                            // Hz.
                            if (sampleRate == "0x00001F40")
                            {
                                lowbandVoc = 300;
                                highbandVoc = 3400;
                                m_isNarrowBand = true;
                            }
                            else
                            {
                                lowbandVoc = 100;
                                highbandVoc = 7000;
                                m_isNarrowBand = false;
                            }
                            // The string must carry the "0x" prefix, because the first two
                            // characters are dropped before hex parsing.
                            m_SamplingRate = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                            m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                            m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                        }

                        // Voice modules start both plots at 100 Hz, and m_minX keeps
                        // InitializeEQPoints from deriving points below it.
                        m_graphCtl.XMin = 100;
                        m_equalizerCtl.XMin = 100;
                        m_minX = 100;
                    }
                    else
                    {
                        m_isVoiceFIR = false;

                        lowbandVoc = 100;
                        // 48000 stays as the fallback when the single-rate parse below fails.
                        int sampleRateValue = 48000;
                        try
                        {
                            sampleRateValue = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        }
                        catch (Exception)
                        {
                        }
                        // 95 % of Nyquist. 48000 gives 22800, which is also the value when parsing
                        // fails and the default is kept.
                        highbandVoc = (int)((sampleRateValue / 2.0) * 0.95);


                        m_graphCtl.XMin = 20;
                        m_equalizerCtl.XMin = 20;
                        m_minX = 20;

                        // This parse, unlike the band calculation above, is not wrapped in a try,
                        // so a single rate without a valid hex body throws back to Initialize's
                        // caller.
                        if (!sampleRate.Contains("|"))
                        {
                            //Single value - No RTC support available
                            m_SamplingRate = int.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                            m_sampleRateComboBox.Items.Add(m_SamplingRate.ToString());
                            m_sampleRateComboBox.Text = m_SamplingRate.ToString();
                        }
                        else
                        {
                            //Change the sample rates
                            string[] sampleRateArr = sampleRate.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                            int count = 0;
                            foreach (string sampleRateIDStr in sampleRateArr)
                            {
                                // Each entry loses its two-character prefix, is parsed as hex and
                                // is stored in the combo as decimal text.
                                string sampleRateStr = int.Parse(sampleRateIDStr.Substring(2), System.Globalization.NumberStyles.HexNumber).ToString();
                                m_sampleRateComboBox.Items.Add(sampleRateStr);
                                count++;
                            }

                            // FindString matches by prefix. The preference order is 48000, 16000,
                            // 8000, 96000, and the last item is used when none are present.
                            if (m_sampleRateComboBox.FindString("48000") >= 0)
                                m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("48000");
                            else if (m_sampleRateComboBox.FindString("16000") >= 0)
                                m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("16000");
                            else if (m_sampleRateComboBox.FindString("8000") >= 0)
                                m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("8000");
                            else if (m_sampleRateComboBox.FindString("96000") >= 0)
                                m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.FindString("96000");
                            else
                                m_sampleRateComboBox.SelectedIndex = m_sampleRateComboBox.Items.Count - 1;

                            // The chosen rate is read back from the combo text, so it matches what
                            // the user sees. The handler is attached only after this, so the
                            // selection made above did not fire it.
                            m_SamplingRate = int.Parse(m_sampleRateComboBox.SelectedItem.ToString());

                            // Only combos with several rates get the change handler. A single-rate
                            // combo has nothing to switch to.
                            m_sampleRateComboBox.SelectedIndexChanged += new System.EventHandler(this.m_sampleRateComboBox_SelectedIndexChanged);
                        }
                    }
                    // The x axis ends at Nyquist: 8000 gives 4000.
                    m_graphCtl.XMax = m_SamplingRate / 2.0;
                }
            }

            /// <summary>
            /// Works out the sample-rate string and module type from the calibration mode and table
            /// indices, then builds the view. RTC always offers the full rate list. Outside RTC,
            /// indices must contain PATH_ID.
            /// </summary>
            public void Initialize(CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices) 
            {
                // Empty defaults mean that, unless a branch below sets them, InitialiseView only
                // applies the UNKNOWN type.
                string sampleRate = "";
                string modName = "";
                ModuleType moduleType = ModuleType.UNKNOWN;
                
                // RTC mode skips every index lookup and offers the full rate list.
                bool isRTC = (calMode == CALIBRATION_MODE.CM_RTCRTM);
                
                if (!isRTC)
                {
                    // Only this path ID marks a receive voice module. Any other path leaves the
                    // type UNKNOWN and takes the rate from SAMPLE_RATE_ID, or the full list when
                    // that index is absent.
                    if (ConverterUtils.ConvertIDInt32ToStr((int)indices[CALTABLE_INDEX.MODULE]) == "0x00010EEA")
                    {
                        moduleType = ModuleType.RX;
                        modName = "RX_VOICE_FIR";
                    }

                    if (moduleType != ModuleType.UNKNOWN)
                    {
                        // TryGetValue leaves 0 when the key is absent, which sends the code to the
                        // bandwidth fallback below.
                        UInt32 instanceID = 0;
                        if (moduleType == ModuleType.RX)
                            indices.TryGetValue(CALTABLE_INDEX.VOICE_SAMPLERATE_RX, out instanceID);
                        else
                            indices.TryGetValue(CALTABLE_INDEX.VOICE_SAMPLERATE_TX, out instanceID);

                        // A zero instance ID falls back to the voice rate derived from
                        // ACDB_ALG_PARAM_ID.
                        if (instanceID != 0)
                        {
                            // InitialiseView drops two leading characters before hex parsing, so
                            // this string is expected in that prefixed form.
                            sampleRate = ConverterUtils.ConvertIDUInt32ToStr(instanceID);
                        }
                        else
                        {
                            UInt32 voiceSampleRateID = 0;
                            indices.TryGetValue(CALTABLE_INDEX.VOICE_BANDWIDTH, out voiceSampleRateID);
                            sampleRate = UtilityFunctions.getVoiceSampleRate(ConverterUtils.ConvertIDUInt32ToStr(voiceSampleRateID));
                        }
                    }
                    else
                    {
                        UInt32 sampleRateID = 0;
                        if (!indices.TryGetValue(CALTABLE_INDEX.SAMPLERATE, out sampleRateID))
                            sampleRate = CollectAllSamplingRatesInRTC();
                        else
                            sampleRate = ConverterUtils.ConvertIDUInt32ToStr(sampleRateID);
                    }
                }
                else
                {
                    sampleRate = CollectAllSamplingRatesInRTC();
                }
                InitialiseView(sampleRate, modName, moduleType, isRTC);
            }

            /// <summary>
            /// Candidate rates as 8-digit "0x" hex strings joined by '|'. InitialiseView parses
            /// each entry and shows it as a decimal rate.
            /// </summary>
            private String CollectAllSamplingRatesInRTC()
            {
                // Every entry except the last is followed by '|', so splitting gives eleven
                // non-empty pieces.
                StringBuilder strSampleRate = new StringBuilder();
                strSampleRate.Append("0x00001F40" + "|");
                strSampleRate.Append("0x00002B11" + "|");
                strSampleRate.Append("0x00002EE0" + "|");
                strSampleRate.Append("0x00003E80" + "|");
                strSampleRate.Append("0x00005622" + "|");
                strSampleRate.Append("0x00005DC0" + "|");
                strSampleRate.Append("0x00007D00" + "|");
                strSampleRate.Append("0x0000AC44" + "|");
                strSampleRate.Append("0x0000BB80" + "|");
                strSampleRate.Append("0x00017700" + "|");
                strSampleRate.Append("0x0002EE00");
                return strSampleRate.ToString();
            }

            /// <summary>
            /// Update the Spec View based on the PayLoad
            /// </summary>
            public bool UpdateInterfaceDefAndPayloadToSpecView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
            {
                bool result = true;
                try
                {
                    // The saved snapshot is restored first, so EQ points edited since the last
                    // ParseAndGetPayload(true) are discarded. InitializeUIData must have run, or
                    // this line throws into the catch.
                    _uiPersistData.CopyMCFirUIDataFrom(_savedUIPersistData);

                    MC_FIR_Data observedData = null;
                    // ParsePayload builds a separate MC_FIR_Data from the map, and the next line
                    // merges it with the object the view edits.
                    Utility.ParsePayload(interfaceIdToPayloadMap, out observedData);

                    _mc_fir_data.CopyTo(observedData);


                    // The new map reference replaces the old one, and later enable toggles write
                    // into it.
                    pid_datamap = interfaceIdToPayloadMap;
                    UpdateSpecViewFromInterfaceData();

                    // Cleared directly rather than through IsDataModified, so loading a payload
                    // raises no change notification.
                    dataIsModified = false;
                }
                catch (Exception e)
                {
                    // Any exception is logged and reported as false, and controls already
                    // refreshed before the throw keep their new state.
                    logger.LogEx(LogMsgTypes.Error, this.GetType().Name, "Encountered Exception = " + e.Message,
                        e.StackTrace);
                    result = false;
                }
                return result;
            }


        


            /// <summary>
            /// With getData true, the live UI data becomes the saved snapshot. The LostFocus
            /// handlers are then replayed so text typed but not yet committed reaches _mc_fir_data.
            /// Tap count is committed before max taps, and max taps before Q factor.
            /// </summary>
            public Dictionary<uint,byte[]> ParseAndGetPayload(bool getData = false)
            {
                // Only getData true updates the saved snapshot that a later payload reload
                // restores from.
                if(getData)
                {
                    _savedUIPersistData.CopyMCFirUIDataFrom(_uiPersistData);
                }

                // None of the three handlers reads its sender or arguments, so null is accepted.
                // Each one restores its text box when the text is invalid.
                m_txtNoOfPaths_LostFocus(null, null);
                maxTapsTextbox_LostFocus(null, null);
                qFactorTextBox_LostFocus(null,null);

                Dictionary<uint, byte[]> interfaceIdToDataMap = new Dictionary<uint,byte[]>();
                // The map created above is replaced by the one GetOptimizedPayload returns through
                // its out parameter.
                Utility.GetOptimizedPayload(_mc_fir_data, out interfaceIdToDataMap);

                return interfaceIdToDataMap;
            }

            //Merge an interface def and payload to PID mapping
            public void MergeDefPayload(Dictionary<uint, XmlNode> interfaceIdToDefMap,  Dictionary<uint, byte[]> interfaceIdToPayloadMap, out Dictionary<XmlNode, byte[]> interfaceDefToPayloadMap)
            {
                // Every payload key must exist in interfaceIdToDefMap, or the indexer throws. Two
                // IDs mapping to the same XmlNode make Add throw.
                interfaceDefToPayloadMap = new Dictionary<XmlNode, byte[]>();
                foreach (uint key in interfaceIdToPayloadMap.Keys)
                {
                    interfaceDefToPayloadMap.Add(interfaceIdToDefMap[key], interfaceIdToPayloadMap[key]);
                }
            }

            //Create spec View instance.
            public void CreateSpecViewInstance(Dictionary<XmlNode, byte[]> interfaceDefinitionsAndData)
            {
                // Each definition node is cloned before formatting, so the caller's XML is not
                // modified.
                XmlDocument doc = new XmlDocument();
                XmlNode view = doc.CreateElement("DATA_VIEW");

                XmlNode viewElement;
                foreach (KeyValuePair<XmlNode, byte[]> interfaceDefAndData in interfaceDefinitionsAndData)
                {
                    viewElement = interfaceDefAndData.Key.Clone();
                    byte[] data = interfaceDefAndData.Value;
                    // GetXmlInOrgFormat receives the cloned element and its payload bytes.
                    GenericControls.Utility.XmlParser.XmlParser.GetXmlInOrgFormat(this._utilsInstance, (XmlElement)viewElement, interfaceDefAndData.Value); ;
                    // ImportNode with deep true copies the element and all its children into doc.
                    view.AppendChild(doc.ImportNode(viewElement, true));
                }

                ((XmlElement)view).SetAttribute("name", "Data");
            }

            #endregion Form Events

            #region Feature Public Variables
            /// <summary>
            /// Written when an initial response is loaded or reloaded, and read by
            /// FillNthOctaveResponse and SetGraphValues.
            /// </summary>
            NTHORDER OCTAVEORDER
            {
                get
                {
                    return m_intNthOctaveOrder;
                }
                set
                {
                    m_intNthOctaveOrder = value;
                }
            }

            /// <summary>
            /// Occures when data in the UI is changed.
            /// </summary>
            public event ValuesChanged NotifyValuesChanged;

            /// <summary>
            /// The setter always raises NotifyValuesChanged, even when the value is unchanged. A
            /// subscriber must be attached before the first edit, because the event is raised
            /// without a null check.
            /// </summary>
            public bool IsDataModified
            {
                get
                {
                    return dataIsModified;
                }
                set
                {
                    dataIsModified = value;
                    // The event is raised for both true and false.
                    NotifyValuesChanged();
                }
            }
            #endregion Feature Public Variables

            #region Feature Private Variables

            /// <summary>
            /// The default 48000 is replaced by InitialiseView and the rate combo. Response arrays
            /// are sized by this value, one slot per hertz.
            /// </summary>
            int m_SamplingRate = 48000;
            /// <summary>
            /// Converts the double to 16 bit or 32 bit Q format integer number.
            /// </summary>
            /// <param name="dblVal">Double value.</param>
            /// <returns>Returns the 16 bit or 32 bit Q format integer.</returns>
            public int ConvertDoubleToQUFormat(double dblVal)
            {
                int QUVal = 0;
                Int16 endBit = 15;
                // 15 % 16 is 15, so this overload is fixed at Q15: 0.5 gives 16384. No clamping is
                // applied, so 1.0 gives 32768.
                endBit = (Int16)(endBit % 16);
                QUVal = (int)(dblVal * (1 << endBit));
                return QUVal;
            }

            /// <summary>
            /// Fixed Q15 inverse: 16384 gives 0.5.
            /// </summary>
            public double ConvertQFormatToDouble(int QFormat)
            {
                double realVal = 0;
                int endBit = 15;
                endBit = (Int16)(endBit % 16);
                realVal = (double)((double)QFormat / (1 << endBit));
                return realVal;
            }

            /// <summary>
            /// Scales by 2^qFactor and truncates toward zero. qFactor is first reduced modulo the
            /// width, so Q16 at 16 bits acts as Q0. Both width branches scale the same way.
            /// Example: 0.25 at Q14 gives 4096.
            /// </summary>
            public int ConvertDoubleToQUFormat(double dblVal, UInt16 qFactor,uint coeffWidth)
            {
                int QUVal = 0;
                // At 16 bits, Q15 stays 15, while Q16 becomes 0 and scales by 1.
                qFactor = (UInt16)(qFactor % coeffWidth);
                if (coeffWidth == 16)
                {
                    // Shifting a long keeps Q31 positive: 1L << 31 is 2147483648, whereas an int
                    // shift would wrap negative. At 32 bits, 0.5 at Q31 gives 1073741824.
                    QUVal = (int)(dblVal * (1L << qFactor));
                }
                else
                {
                    QUVal = (int)(dblVal * (1L << qFactor));
                }
                return QUVal;
            }

            /// <summary>
            /// This is the inverse of the conversion above, with the same modulo on qFactor.
            /// Example: 4096 at Q14 gives 0.25.
            /// </summary>
            public double ConvertQFormatToDouble(int QFormat, UInt16 qFactor, uint coeffWidth)
            {
                double realVal = 0;
                // Applying the same modulo as the forward conversion makes the pair exact inverses
                // for any in-range integer.
                qFactor = (UInt16)(qFactor % coeffWidth);

                if (coeffWidth == 16)
                {
                    realVal = (double)((double)QFormat / (1L << qFactor));
                }
                else
                {
                    realVal = (double)((double)QFormat / (1L << qFactor));
                }
                return realVal;
            }

            #endregion Feature Private Variables

            #region Feature Private Functions


            /// <summary>
            /// Builds the graphs, the design lists, the native filter object and the preset mask
            /// list, and wires the graph and equalizer events. It runs once per view, from the
            /// first UpdateSpecViewFromInterfaceData, so handlers are not attached twice.
            /// </summary>
            private void InitializeFIRDesignView()
            {
                // Removes any graphs already on the control before the five below are added.
                m_graphCtl.ClearGraphs();

                m_firGraph = new Graph("Filter Response");
                m_firGraph.GraphColor = Color.LightSteelBlue;
                m_firUpperMask = new Graph("Upper Limit");
                m_firUpperMask.GraphColor = Color.Red;
                m_firLowerMask = new Graph("Lower Limit");
                m_firLowerMask.GraphColor = Color.Red;
                m_firSimRespGraph = new Graph("Simulated Response");
                m_firSimRespGraph.GraphColor = Color.Green;
                m_firInitialRespGraph = new Graph("Initial Response");
                m_firInitialRespGraph.GraphColor = Color.Gray;

                // The graphs are added in the order upper, lower, initial, filter and simulated.
                m_graphCtl.AddGraph(m_firUpperMask);
                m_graphCtl.AddGraph(m_firLowerMask);
                m_graphCtl.AddGraph(m_firInitialRespGraph);
                m_graphCtl.AddGraph(m_firGraph);
                m_graphCtl.AddGraph(m_firSimRespGraph);



                // These controls are only for Vocoder Module profiling.
                if (m_isVoiceFIR)
                {
                    // The preset label, preset combo and Load Mask button appear only for voice
                    // modules.
                    m_toolStripLoadMask.Visible = true;
                    toolStripLabel3.Visible = true;
                    m_preMaskComboBox.Visible = true;

                    // Clearing replaces the designer's plain string items with PreMaskType values,
                    // which the selection handler casts.
                    m_preMaskComboBox.Items.Clear();
                    if (m_isNarrowBand)
                    {
                        m_preMaskComboBox.Items.Add(PreMaskType.None);
                        // TX and RX modules get their own direction plus Custom. An UNKNOWN module
                        // gets both directions plus the Send_Custom and Receive_Custom pair.
                        if (m_devType == ModuleType.TX)
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_CDMA);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                        }
                        else if (m_devType == ModuleType.RX)
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_CDMA);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                        }
                        else
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_CDMA);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_CDMA);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Narrowband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_Custom);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_Custom);
                        }
                    }
                    else
                    {
                        // The wideband lists never include the CDMA presets.
                        m_preMaskComboBox.Items.Add(PreMaskType.None);
                        if (m_devType == ModuleType.TX)
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                        }
                        else if (m_devType == ModuleType.RX)
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Custom);
                        }
                        else
                        {
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Handset_Headset_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Handset_Headset_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_UMTS_Speaker_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_UMTS_Speaker_Wideband);
                            m_preMaskComboBox.Items.Add(PreMaskType.Send_Custom);
                            m_preMaskComboBox.Items.Add(PreMaskType.Receive_Custom);
                        }
                    }
                    // The selection is set before the handler is attached, so choosing None here
                    // does not clear a mask.
                    m_preMaskComboBox.SelectedIndex = 0;
                    m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                }
                else
                {
                    // For other modules the combo stays hidden and gets no selection handler, so
                    // it does nothing.
                    m_toolStripLoadMask.Visible = false;
                    toolStripLabel3.Visible = false;
                    m_preMaskComboBox.Visible = false;
                }



                // All design lists are created here, so the paste, refresh and design paths need
                // this method to have run first. That is why the constructor suppresses the
                // channel handler.
                m_intDesignFIRCoeff = new List<int>();
                m_lstRelFreqArr = new List<double>();
                m_lstRelGainArr = new List<double>();
                m_lstEQFreqArr = new List<uint>();
                m_lstEQGrainArr = new List<float>();
                m_lstInitialRespFreqArr = new List<double>();
                m_lstInitialRespGainArr = new List<double>();
                m_lstOrgInitialRespFreqArr = new List<double>();
                m_lstOrgInitialRespGainArr = new List<double>();
                m_lstFreqOfFilterResp = new List<double>();
                m_lstGainOfFilterResp = new List<double>();

                // The native design object is created once per view and reused by every design and
                // response call.
                m_firFilter = new FIRInterOp.FIRFilterClass();

                

                // The boxes are filled from the channel the constructor selected.
                // UpdateSpecViewFromInterfaceData then refills them for whichever channel is
                // current.
                maxTapsTextbox.Text = _mc_fir_data.GetFirMaxTapLength(selectedChannelID).ToString();
                qFactorTextBox.Text = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor.ToString();
                // A width of 16 checks the 16-bit button, and any other stored width shows as 32
                // bits.
                if (_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width == 16)
                {
                    // The handler is detached while the stored width is shown, so no coefficient
                    // conversion runs.
                    bw16bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);
                    bw16bitrb.Checked = true;
                    bw16bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                }
                else
                {
                    bw32bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);
                    bw32bitrb.Checked = true;
                    bw32bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                }



                // The equalizer takes the rate that InitialiseView chose. Later changes come only
                // through the rate combo handler.
                m_equalizerCtl.SamplingRate = m_SamplingRate;
                // The default tap count is clamped to the channel maximum.
                if (m_noOfTaps > _mc_fir_data.GetFirMaxTapLength(selectedChannelID))
                    m_noOfTaps = (int)_mc_fir_data.GetFirMaxTapLength(selectedChannelID);

                m_txtNoOfPaths.Text = m_noOfTaps.ToString();

                // These subscriptions are made here, so they happen once per view like the rest of
                // this method.
                m_equalizerCtl.FreqGainValuesChanged += new FreqGainValuesChangedEvent(m_equalizerCtl_FreqGainValuesChanged);
                m_graphCtl.LogViewChanged += new NotifyEvent(m_graphCtl_LogViewChanged);
                m_graphCtl.GridViewChanged += new NotifyEvent(m_graphCtl_GridViewChanged);
                m_graphCtl.GraphBackColorChanged += new NotifyEvent(m_graphCtl_GraphBackColorChanged);
                m_graphCtl.YAxisRangeChanged += new NotifyEvent(m_graphCtl_YAxisRangeChanged);
                m_graphCtl.YAxisTicksChanged += new NotifyEvent(m_graphCtl_YAxisTicksChanged);

                // At this point the filter response lists are still empty, so this call returns at
                // once. The equalizer is filled by the UpdateSpecViewFromInterfaceData call that
                // follows.
                InitializeEQPoints();
            }

            /// <summary>
            /// Each of these five handlers copies one view setting from the response graph to the
            /// equalizer, so both plots keep matching ticks, range, colour, grid and log scale.
            /// </summary>
            void m_graphCtl_YAxisTicksChanged()
            {
                m_equalizerCtl.NoOfYTicks = m_graphCtl.NoOfYTicks;
            }

            void m_graphCtl_YAxisRangeChanged()
            {
                m_equalizerCtl.SetYAxisRange(m_graphCtl.YMin, m_graphCtl.YMax);
            }

            void m_graphCtl_GraphBackColorChanged()
            {
                m_equalizerCtl.GraphBackColor = m_graphCtl.GraphBackColor;
            }

            void m_graphCtl_GridViewChanged()
            {
                m_equalizerCtl.GridView = m_graphCtl.GridView;
            }

            void m_graphCtl_LogViewChanged()
            {
                m_equalizerCtl.LogView = m_graphCtl.LogView;
            }

            /// <summary>
            /// Send and Receive presets share one resource mask and differ only in
            /// m_blnDesignTxPath. LoadMask then forces the direction from m_devType for TX or RX
            /// modules, so the preset direction only matters when the type is unknown.
            /// </summary>
            void m_preMaskComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The cast relies on the combo holding PreMaskType values, which
                // InitializeFIRDesignView ensures.
                PreMaskType preMaskType = (PreMaskType)m_preMaskComboBox.SelectedItem;
                string maskdata = "";

                switch (preMaskType)
                {
                    case PreMaskType.None:
                        maskdata = "";
                        break;

                    case PreMaskType.Send_UMTS_Handset_Headset_Narrowband:
                        // Each preset is an embedded byte resource turned into ASCII text, which
                        // m_firMask.Parse reads further down.
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Handset_Headset_Narrowband);
                        m_blnDesignTxPath = true;
                        break;

                    case PreMaskType.Receive_UMTS_Handset_Headset_Narrowband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Handset_Headset_Narrowband);
                        m_blnDesignTxPath = false;
                        break;

                    case PreMaskType.Send_UMTS_Speaker_Narrowband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Speaker_Narrowband);
                        m_blnDesignTxPath = true;
                        break;

                    case PreMaskType.Receive_UMTS_Speaker_Narrowband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Speaker_Narrowband);
                        m_blnDesignTxPath = false;
                        break;

                    case PreMaskType.Send_UMTS_Handset_Headset_Wideband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Handset_Headset_Wideband);
                        m_blnDesignTxPath = true;
                        break;

                    case PreMaskType.Receive_UMTS_Handset_Headset_Wideband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Handset_Headset_Wideband);
                        m_blnDesignTxPath = false;
                        break;

                    case PreMaskType.Send_UMTS_Speaker_Wideband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Speaker_Wideband);
                        m_blnDesignTxPath = true;
                        break;

                    case PreMaskType.Receive_UMTS_Speaker_Wideband:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.UMTS_Speaker_Wideband);
                        m_blnDesignTxPath = false;
                        break;


                    case PreMaskType.Send_CDMA:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.CDMA);
                        m_blnDesignTxPath = true;
                        break;

                    case PreMaskType.Receive_CDMA:
                        maskdata = ConverterUtils.ConvertBytesToASCIIString(MC_FIR_FeaturePlugin.Properties.Resources.CDMA);
                        m_blnDesignTxPath = false;
                        break;
                    case PreMaskType.Custom:
                        // Custom always opens the file dialog. That method re-selects Custom with
                        // this handler detached.
                        m_toolStripLoadMask_Click(this, new EventArgs());
                        return;
                    case PreMaskType.Send_Custom:
                        // After any mask has been loaded, including presets, Send_Custom and
                        // Receive_Custom reuse it instead of asking for a file.
                        if (!m_blnIsMaskLoadedFromEditor)
                        {
                            m_blnDesignTxPath = true;
                            m_toolStripLoadMask_Click(this, new EventArgs());
                        }
                        else
                        {
                            m_blnDesignTxPath = true;
                            LoadMask();
                        }
                        m_blnIsMaskLoadedFromEditor = true;
                        return;

                    case PreMaskType.Receive_Custom:
                        if (!m_blnIsMaskLoadedFromEditor)
                        {
                            m_blnDesignTxPath = false;
                            m_toolStripLoadMask_Click(this, new EventArgs());
                        }
                        else
                        {
                            m_blnDesignTxPath = false;
                            LoadMask();
                        }
                        m_blnIsMaskLoadedFromEditor = true;
                        return;
                }

                // None clears the mask and both limit lines, and resets the loaded flag so later
                // initial-response loads draw no mask.
                if (maskdata == "")
                {
                    m_firMask = null;
                    m_firLowerMask.ClearPoints();
                    m_firUpperMask.ClearPoints();
                    m_graphCtl.Refresh();
                    m_blnIsMaskLoadedFromEditor = false;
                    return;
                }

                // The mask is created on first use with half the sampling rate as its argument,
                // then reused.
                if (m_firMask == null)
                    m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                m_blnIsMaskLoadedFromEditor = true;

                // Parse fills the reused mask from the resource text, and LoadMask then rejects it
                // unless all four limit lists have entries.
                m_firMask.Parse(maskdata);
                LoadMask();
            }


            /// <summary>
            /// Designs the FIR for the selected channel from the equalizer's points. It then stores
            /// the Q-format coefficients into the channel data and the list view, records the EQ
            /// points and redraws the responses. m_noOfTaps must fit in a short.
            /// </summary>
            void m_equalizerCtl_FreqGainValuesChanged(uint[] freqArray, float[] ampArray)
            {
                // designGain and fGain are output slots filled by FirDesign.
                double designGain = 0;
                short fGain = 0;
                int samplingFrequency = m_SamplingRate;
                short NoOfTaps = (short)m_noOfTaps;

                // The buffer holds exactly one double per tap, and the native design fills it.
                double[] FIRBuffer = new double[NoOfTaps];

                List<uint> fArr = new List<uint>();
                List<float> aArr = new List<float>();

                // Points are copied up to and including the first one equal to Nyquist, and
                // anything after it is dropped. At 8000 Hz, 100, 4000, 4500 becomes 100, 4000.
                // Nyquist here is the integer half of the rate, so 11025 gives 5512.
                for (int i = 0; i < freqArray.Length; i++)
                {
                    if (freqArray[i] == m_SamplingRate / 2)
                    {
                        fArr.Add(freqArray[i]);
                        aArr.Add(ampArray[i]);
                        break;
                    }
                    fArr.Add(freqArray[i]);
                    aArr.Add(ampArray[i]);
                }
                // From here on, freqArray and ampArray are the trimmed points. Both the design and
                // the persisted EQ points use them.
                freqArray = fArr.ToArray();
                ampArray = aArr.ToArray();



                // The design input gets an extra leading point at 0 Hz with 0 dB, so initFreq and
                // initGains each hold one more entry than the EQ points after trimming.
                double[] initFreq = new double[freqArray.GetLength(0) + 1];
                initFreq[0] = 0;
                // Copying starts at index 1 so that the 0 Hz point set above stays first.
                Array.Copy(freqArray, 0, initFreq, 1, freqArray.GetLength(0));

                double[] initGains = new double[ampArray.GetLength(0) + 1];
                initGains[0] = 0;
                Array.Copy(ampArray, 0, initGains, 1, ampArray.GetLength(0));

                // This overwrites the last copied EQ frequency with Nyquist but keeps its gain.
                // For example, at 8000 Hz with EQ points 100, 1000 and 3000 Hz, initFreq becomes
                // 0, 100, 1000, 4000 and initGains becomes 0 dB followed by the three EQ gains.
                initFreq[freqArray.GetLength(0)] = m_SamplingRate / 2.0;


                // FirDesign fills FIRBuffer with NoOfTaps coefficients, a scale in designGain and
                // a status in fGain. This method treats any nonzero fGain as a failed design.
                m_firFilter.FirDesign(NoOfTaps, (short)initFreq.Length, m_SamplingRate, ref initFreq, ref initGains, ref FIRBuffer, ref designGain, ref fGain);

                for (int i = 0; i < NoOfTaps; i++)
                {
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, "No Of Taps = " + NoOfTaps.ToString(), "");
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, "FIR Coefficeint = " + FIRBuffer[i].ToString(), "");
                    // NaN never compares equal to itself, so the test compares text forms instead.
                    // The first NaN aborts before the list or the channel data is touched.
                    if (FIRBuffer[i].ToString() == Double.NaN.ToString())
                    {
                        MessageBox.Show("Invalid values provided to calculate the FIR coefficients.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // The designed coefficients are scaled by designGain here, before they are
                    // converted to Q format below.
                    FIRBuffer[i] = FIRBuffer[i] * designGain;
                }
                // The status is checked after the loop, so a design that returns finite values
                // with a nonzero status is still rejected, with the coefficient list untouched.
                if (fGain != 0)
                {
                    MessageBox.Show("Invalid values provided to calculate the fir coefficients");
                    return;
                }


                int[] shiftFactors = new int[NoOfTaps];
                short numberOfShift = 0;
                short NoOfShifts = 0;
                m_firFilter.GetFIRShiftFactor(ref FIRBuffer, NoOfTaps, ref shiftFactors, ref numberOfShift, ref NoOfShifts);

                // There is one response slot per hertz of sampling rate, so a 48000 Hz rate gives
                // 48000 slots.
                double[] opSimFreq = new double[samplingFrequency];
                double[] opSimResp = new double[samplingFrequency];

                // The response is computed from the scaled real coefficients, before they are
                // quantised to Q format below.
                m_firFilter.FirFreqencyResponse2(ref FIRBuffer, NoOfTaps, samplingFrequency, m_SamplingRate, ref opSimResp, ref opSimFreq);

                foreach (ListViewItem firCoeff in m_lstFirCoeffs.Items)
                {
                    firCoeff.SubItems.Clear();
                }
                m_lstFirCoeffs.Items.Clear();
                m_intDesignFIRCoeff.Clear();

                // The channel coefficients and m_intDesignFIRCoeff are cleared together and
                // refilled in the same loop, so they keep the same length and order.
                _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs.Clear();

                

                // Format "x" gives lowercase hex without padding and shows negatives as two's
                // complement: 16384 becomes 0x4000 and -1 becomes 0xffffffff.
                String strFIRValue = "x";

                for (int i = 0; i < NoOfTaps; ++i)
                {

                    string Value = "0x";
                    // Item text is the tap index. Indexing Items by short is safe because NoOfTaps
                    // itself fits a short.
                    m_lstFirCoeffs.Items.Add(((short)i).ToString());
                    // Coefficients are stored with the channel's current Q factor and width. A
                    // later change to either must go through ConvertFilterCoeffs to keep their
                    // real values.
                    int firVal = ConvertDoubleToQUFormat(FIRBuffer[i], _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor,_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width);
                    m_lstFirCoeffs.Items[((short)i)].SubItems.Add(Value + firVal.ToString(strFIRValue));

                    _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs.Add(firVal);
                    m_intDesignFIRCoeff.Add(firVal);
                }

                // These EQ lists feed the EQ points export and are replaced on every successful
                // design.
                m_lstEQFreqArr.Clear();
                m_lstEQGrainArr.Clear();
                m_lstEQFreqArr.AddRange(freqArray);

                m_lstEQGrainArr.AddRange(ampArray);

                // The channel's persisted EQ point list is replaced on each design with the new
                // points.
                _uiPersistData.Channel_EQPoints_Map[selectedChannelID] = new List<EQPoint>();

                for (int i = 0; i < freqArray.Length; i++)
                {
                    _uiPersistData.Channel_EQPoints_Map[selectedChannelID].Add(new EQPoint(freqArray[i], ampArray[i]));
                }
                
                // SetGraphValues smooths opSimFreq and opSimResp in place when an octave order is
                // active.
                SetGraphValues(opSimResp, opSimFreq);

                // The equalizer is redrawn after the graph, so both plots show the new design.
                m_equalizerCtl.Refresh();

                IsDataModified = true;
            }

            /// <summary>
            /// Smooths and plots the designed response, then plots the simulated response as
            /// initial relative gain plus filter gain at the same frequency.
            /// </summary>
            private void SetGraphValues(double[] opSimResp, double[] opSimFreq)
            {
                // These local names alias the shared graphs and the relative-response lists; no
                // copies are made.
                Graph fir = m_firGraph;
                Graph sr = m_firSimRespGraph;
                List<double> freqArr = m_lstRelFreqArr;
                List<double> gainArr = m_lstRelGainArr;
                fir.ClearPoints();

                // With a nonzero order, this replaces both arrays with the smoothed set. In LINEAR
                // mode they stay the full one-per-hertz arrays.
                FillNthOctaveResponse(fir, ref opSimFreq, ref opSimResp);
                m_graphCtl.Invalidate();

                sr.ClearPoints();
                // The search lists are built after smoothing, so matches below are against the
                // plotted points.
                List<double> FreqArray = new List<double>(opSimFreq);
                List<double> GainArray = new List<double>(opSimResp);
                int index;
                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    for (int i = 0; i < freqArr.Count; i++)
                    {
                        // IndexOf converts the frequency to double, so only whole-hertz
                        // frequencies present in the response are matched. Points without a match
                        // are skipped.
                        index = FreqArray.IndexOf((uint)freqArr[i]);
                        if (index == -1)
                            continue;
                        sr.AddPoint(new PlotPoint(freqArr[i], gainArr[i] + GainArray[index]));
                    }
                }
                else if (m_lstInitialRespFreqArr.Count != opSimFreq.Length)
                {
                    MessageBox.Show("There is some problem with the Nth Octave calculation");

                    for (int i = 0; i < freqArr.Count; i++)
                    {
                        index = FreqArray.IndexOf((uint)freqArr[i]);
                        if (index == -1)
                            continue;
                        sr.AddPoint(new PlotPoint(freqArr[i], gainArr[i] + GainArray[index]));
                    }
                }
                else
                {
                    // The octave-smoothed initial response and filter response are paired by
                    // index, which is valid only when their lengths match, as checked above.
                    for (int i = 0; i < m_lstInitialRespFreqArr.Count; i++)
                    {
                        sr.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[i], m_lstInitialRespGainArr[i] + opSimResp[i]));
                    }
                }
                m_graphCtl.Refresh();
            }


            /// <summary>
            /// Redraws the response from m_intDesignFIRCoeff with the channel's Q and width, and
            /// refreshes the coefficient list. The list must hold at least m_noOfTaps values,
            /// because the display loop indexes FIRBuffer up to that count.
            /// </summary>
            void UpdateFilterRespGraph()
            {
                int samplingFrequency = m_SamplingRate;
                short NoOfTaps = (short)m_noOfTaps;
                // The buffer is sized to the mirrored list, while the native call and the display
                // loop use NoOfTaps.
                double[] FIRBuffer = new double[m_intDesignFIRCoeff.Count];
                int allCoeffBits = 0; 
                for (int i = 0; i < m_intDesignFIRCoeff.Count; i++)
                {
                    FIRBuffer[i] = ConvertQFormatToDouble(m_intDesignFIRCoeff[i], _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor, _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width);
                    // OR-ing every coefficient gives zero only when all are zero. In that case the
                    // response is forced to a flat 0 dB below.
                    allCoeffBits |= Convert.ToInt32(m_intDesignFIRCoeff[i]);
                }

                double[] opSimFreq = new double[samplingFrequency];
                double[] opSimResp = new double[samplingFrequency];

                // samplingFrequency and m_SamplingRate carry the same value, as in the design
                // handler.
                m_firFilter.FirFreqencyResponse2(ref FIRBuffer, NoOfTaps, samplingFrequency, m_SamplingRate, ref opSimResp, ref opSimFreq);
                if (allCoeffBits == 0)
                {
                    for (int i = 0; i < opSimResp.Length; i++)
                        opSimResp[i] = 0;
                }
                foreach (ListViewItem firCoeff in m_lstFirCoeffs.Items)
                {
                    firCoeff.SubItems.Clear();
                }
                m_lstFirCoeffs.Items.Clear();

                String strFIRValue = "x";

                for (int i = 0; i < NoOfTaps; ++i)
                {

                    string Value = "0x";
                    m_lstFirCoeffs.Items.Add(((short)i).ToString());
                    // Converting back with the same Q and width reproduces the stored integer
                    // exactly, because both directions use the same power of two and a 32-bit
                    // integer fits a double.
                    int firVal = ConvertDoubleToQUFormat(FIRBuffer[i], _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor, _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width);
                    m_lstFirCoeffs.Items[((short)i)].SubItems.Add(Value + firVal.ToString(strFIRValue));
                }

                // These full-resolution lists are what InitializeEQPoints derives default EQ
                // points from.
                m_lstFreqOfFilterResp.Clear();
                m_lstGainOfFilterResp.Clear();
                m_lstFreqOfFilterResp.AddRange(opSimFreq);
                m_lstGainOfFilterResp.AddRange(opSimResp);

                Graph fir = m_firGraph;
                Graph sr = m_firSimRespGraph;
                List<double> freqArr = m_lstRelFreqArr;
                List<double> gainArr = m_lstRelGainArr;
                fir.ClearPoints();

                // Index 0 (0 Hz) is skipped, plotting stops past Nyquist, and log view also skips
                // anything at or below 1 Hz.
                for (int i = 1; i < samplingFrequency; i++)
                {
                    // Nyquist here is integer half the rate, so 11025 Hz stops after 5512 Hz.
                    if (opSimFreq[i] > m_SamplingRate / 2)
                        break;
                    if (m_graphCtl.LogView && opSimFreq[i] <= 1)
                        continue;
                    fir.AddPoint(new PlotPoint(opSimFreq[i], opSimResp[i]));
                }


                sr.ClearPoints();
                // The simulated points are rebuilt from the unsmoothed full response, matched by
                // whole hertz.
                List<double> FreqArray = new List<double>(opSimFreq);
                List<double> GainArray = new List<double>(opSimResp);
                int index;
                for (int i = 0; i < freqArr.Count; i++)
                {
                    index = (FreqArray).IndexOf((uint)freqArr[i]);
                    if (index == -1)
                        continue;
                    sr.AddPoint(new PlotPoint(freqArr[i], gainArr[i] + GainArray[index]));

                }
                m_graphCtl.Refresh();
                m_equalizerCtl.Refresh();
            }



            /// <summary>
            /// Reloads every control from _mc_fir_data for the selected channel. The first call
            /// builds the design view. pid_datamap must contain both voice FIR parameter IDs, and
            /// the indexer throws if either is missing. A null VOICE_FIR_PARAM payload stops after
            /// the enable state is applied.
            /// </summary>
            public void UpdateSpecViewFromInterfaceData()
            {
                if (isFirstTime)
                {
                    InitializeFIRDesignView();
                    isFirstTime = false;
                }

                //Set the control status
                //Set the Check box string
                enableCheckBox.CheckedChanged -= new EventHandler(enableCheckBox_CheckedChanged);
                enableCheckBox.Checked = _mc_fir_data.IsEnabled;
                enableCheckBox.CheckedChanged += new EventHandler(enableCheckBox_CheckedChanged);

                // Every editing control follows the stored enable state, so a disabled filter
                // cannot be edited.
                toolStrip1.Enabled = _mc_fir_data.IsEnabled;
                m_FirDesignEqSplitContainer.Enabled = _mc_fir_data.IsEnabled;
                channelComboBox.Enabled = _mc_fir_data.IsEnabled;
                maxTapsTextbox.Enabled = _mc_fir_data.IsEnabled;
                qFactorTextBox.Enabled = _mc_fir_data.IsEnabled;
                bw16bitrb.Enabled = _mc_fir_data.IsEnabled;
                bw32bitrb.Enabled = _mc_fir_data.IsEnabled;

                // Both lookups run before the null test, so both IDs must be keys even when the
                // payload is null.
                byte[] payload_VOICE_FIR_PARAM = pid_datamap[VOICE_FIR_PARAM];
                byte[] payload_VOICE_FIR_PARAM_TABLE = pid_datamap[VOICE_FIR_PARAM_TABLE];

                if (payload_VOICE_FIR_PARAM == null)
                    return;

                // The mirror is emptied before the channel check and refilled below from the final
                // selected channel.
                m_intDesignFIRCoeff.Clear();

                // After a payload reload the selected channel may no longer exist. The combo is
                // rebuilt and the first channel is selected without running the handler.
                if(!_mc_fir_data.Filter_config_param_data.ContainsKey(selectedChannelID))
                {
                    // The channel combo is rebuilt from the current keys with the same "name(id)"
                    // text the constructor uses.
                    channelComboBox.Items.Clear();
                    string channelIDStr;
                    foreach(uint channelID in _mc_fir_data.Filter_config_param_data.Keys)
                    {
                        channelIDStr = _deviceChannelMappings[channelID] + "(" + channelID + ")";
                        channelComboBox.Items.Add(channelIDStr);
                    }

                    if (channelComboBox.Items.Count > 0)
                    {
                        channelComboBox.SelectedIndexChanged -= new EventHandler(channelComboBox_SelectedIndexChanged);
                        channelComboBox.SelectedIndex = 0;
                        channelComboBox.SelectedIndexChanged += new EventHandler(channelComboBox_SelectedIndexChanged);
                        selectedChannelID = GetSelectedChannelID(channelComboBox.SelectedItem.ToString());
                    }
                }                

                // The tap count always comes from the stored num_taps of the selected channel.
                m_noOfTaps = _mc_fir_data.Filter_config_param_data[selectedChannelID].num_taps;

                // A tap count above the channel maximum is clamped and written back to num_taps,
                // so the payload never carries more taps than allowed.
                if (m_noOfTaps > _mc_fir_data.GetFirMaxTapLength(selectedChannelID))
                {
                    m_noOfTaps = (int)_mc_fir_data.GetFirMaxTapLength(selectedChannelID);
                    _mc_fir_data.Filter_config_param_data[selectedChannelID].num_taps = (ushort)m_noOfTaps;
                }
                m_txtNoOfPaths.Text = m_noOfTaps.ToString();

                // Every stored coefficient is copied, which may be more than m_noOfTaps.
                // UpdateFilterRespGraph then reads only the first m_noOfTaps.
                List<int> intVocCoffList = _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs;
                for (int i = 0; i < intVocCoffList.Count; i++)
                {
                    m_intDesignFIRCoeff.Add(intVocCoffList[i]);
                }

                // This shows the raw fir_max_tap_length, whereas InitializeFIRDesignView and the
                // restore paths show GetFirMaxTapLength.
                maxTapsTextbox.Text = _mc_fir_data.Max_tap_length_param_data[selectedChannelID].fir_max_tap_length.ToString();
                qFactorTextBox.Text = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor.ToString();
                if (_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width == 16)
                {
                    bw16bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);
                    bw16bitrb.Checked = true;
                    bw16bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                }
                else
                {
                    bw32bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);
                    bw32bitrb.Checked = true;
                    bw32bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                }

                // The order matters: the graph update fills the response lists that
                // InitializeEQPoints derives default points from.
                UpdateFilterRespGraph();
                InitializeEQPoints();
            }

            //Update interface data from the speacView UI
            public void UpdateInterfaceDataFromSpecView()
            {
            }

            

            /// <summary>
            /// Loads an analyzer .exp response, shifts it onto the selected mask's average limits,
            /// and plots the shifted initial response, the mask limits and the simulated response.
            /// ReloadInitialResp repeats the same steps from the kept original data, so the two
            /// must change together.
            /// </summary>
            private void m_LoadRespToolItem_Click(object sender, EventArgs e)
            {


                // Cancelling the dialog changes nothing.
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "exp files|*.exp";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    StreamReader reader = new StreamReader(dialog.FileName);
                    double[] freqArr = null;
                    double[] gainArr = null;

                    Audio_Analyzer_Format format = Audio_Analyzer_Format.NONE;


                    // The whole file is read as one string, and any parse failure leaves every
                    // list and graph as it was.
                    if (!ExpParser.Parse(reader.ReadToEnd(), ref freqArr, ref gainArr, ref format))
                    {
                        MessageBox.Show("Parsing Failed");
                        return;
                    }

                    // The unaligned data is kept so that ReloadInitialResp can redo the alignment
                    // when the mask changes later.
                    m_lstOrgInitialRespFreqArr.Clear();
                    m_lstOrgInitialRespFreqArr.AddRange(freqArr);
                    m_lstOrgInitialRespGainArr.Clear();
                    m_lstOrgInitialRespGainArr.AddRange(gainArr);

                    // Octave detection runs only for voice modules. Any other module always
                    // interpolates to 1 Hz steps.
                    if (m_isVoiceFIR)
                        OCTAVEORDER = DetermineNthOrder(freqArr, gainArr);
                    else
                        OCTAVEORDER = NTHORDER.LINEAR;


                    if (OCTAVEORDER == NTHORDER.LINEAR)
                    {
                        int stepValue = 1;
                        ApplyLinearInterpolation(stepValue, ref freqArr, ref gainArr);
                    }


                    Graph upmGraph = null;
                    Graph lowmGraph = null;
                    Graph initGraph = null;
                    List<double> freqArray = null;
                    List<double> gainArray = null;
                    upmGraph = m_firUpperMask;
                    lowmGraph = m_firLowerMask;
                    initGraph = m_firInitialRespGraph;
                    // The relative lists are emptied here and refilled below with the offset
                    // response, through the freqArray and gainArray aliases.
                    m_lstRelFreqArr.Clear();
                    m_lstRelGainArr.Clear();
                    freqArray = m_lstRelFreqArr;
                    gainArray = m_lstRelGainArr;

                    // Without a loaded mask, an empty mask is created so that the average-limit
                    // query below has an object to call.
                    if (m_firMask == null)
                        m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                    List<uint> pointsList = new List<uint>();
                    List<float> gainValList = new List<float>();

                    try
                    {
                        // The design direction picks which average-limit set the response is
                        // aligned to.
                        if (m_blnDesignTxPath == true)
                            m_firMask.GetSendPathAvgLimitValues(ref pointsList, ref gainValList);
                        else
                            m_firMask.GetReceivePathAvgLimitValues(ref pointsList, ref gainValList);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error");
                        return;
                    }

                    List<float> valsList = new List<float>();
                    float max = 0.0f;
                    // min ends up holding the signed deviation with the largest magnitude, and
                    // only its sign is used below.
                    float min = 0.0f;

                    //for calculating the highBand and lowBand values in case of vocoder
                    if (m_isVoiceFIR)
                        if (m_firMask != null)
                        {
                            if (m_blnDesignTxPath == true)
                            {
                                lowbandVoc = m_firMask.send_lower_limit.Frequency[0];    // 300;
                                highbandVoc = m_firMask.send_lower_limit.Frequency[m_firMask.send_lower_limit.Frequency.Count - 1];  // 3400
                            }
                            else
                            {
                                lowbandVoc = m_firMask.recieve_lower_limit.Frequency[0];    // 300;
                                highbandVoc = m_firMask.recieve_lower_limit.Frequency[m_firMask.recieve_lower_limit.Frequency.Count - 1];  // 3400
                            }
                        }

                    for (int i = 0; i < freqArr.GetLength(0); ++i)
                    {
                        // The bounds are strict, so frequencies exactly at lowbandVoc or
                        // highbandVoc are not used for the offset.
                        if (freqArr[i] > lowbandVoc && freqArr[i] < highbandVoc)
                        {
                            // Only frequencies that equal a mask average-limit point after
                            // truncation to whole hertz count. The 1 Hz interpolation in linear
                            // mode is what makes such matches likely.
                            int index = pointsList.IndexOf((uint)freqArr[i]);
                            if (index != -1)
                            {
                                if (Math.Abs((float)gainArr[i] - gainValList[index]) < Math.Abs(max))
                                {
                                    max = (float)gainArr[i] - gainValList[index];
                                }
                                if (Math.Abs((float)gainArr[i] - gainValList[index]) > Math.Abs(min))
                                {
                                    min = (float)gainArr[i] - gainValList[index];
                                }
                                // The absolute deviations are collected so that their smallest and
                                // largest can be averaged below.
                                valsList.Add(Math.Abs((float)gainArr[i] - gainValList[index]));
                            }
                        }
                    }
                    // At least one in-band frequency must match a mask point. With none, valsList
                    // is empty and the index below throws out of the click handler.
                    valsList.Sort();
                    // The offset is the mean of the smallest and largest absolute deviation from
                    // the mask average. For deviations of -2, +1 and +6 dB, the sorted magnitudes
                    // are 1, 2, 6, so Average is 3.5.
                    float Average = (valsList[0] + valsList[valsList.Count - 1]) / 2;


                    // Every point, in band or not, is shifted by the same amount, so the response
                    // keeps its shape.
                    for (int i = 0; i < freqArr.GetLength(0); ++i)
                    {
                        freqArray.Add(freqArr[i]);
                        // min holds the deviation with the largest magnitude. If that deviation is
                        // positive, the whole response is lowered by Average; otherwise it is
                        // raised. In the example above, +6 dB means every gain drops by 3.5 dB.
                        if (Math.Sign(min) > 0)
                            gainArray.Add(gainArr[i] - Average);
                        else
                            gainArray.Add(gainArr[i] + Average);
                    }

                    double[] initfreq = freqArray.ToArray();
                    double[] initgain = gainArray.ToArray();
                    // After smoothing, initfreq and initgain hold the plotted set, and that set is
                    // what the initial-response lists keep.
                    FillNthOctaveResponse(initGraph, ref initfreq, ref initgain);

                    m_lstInitialRespFreqArr.Clear();
                    m_lstInitialRespGainArr.Clear();
                    m_lstInitialRespFreqArr.AddRange(initfreq);
                    m_lstInitialRespGainArr.AddRange(initgain);


                    // Both mask lines are cleared first, and they are redrawn only when the flag
                    // below is set.
                    upmGraph.ClearPoints();
                    lowmGraph.ClearPoints();

                    IIRCustomControls.MaskControls.MaskParameter upMask = null;
                    IIRCustomControls.MaskControls.MaskParameter lowMask = null;
                    int GraphicYmin = 0;

                    if (m_blnDesignTxPath == true)
                    {
                        upMask = m_firMask.send_upper_limit;
                        lowMask = m_firMask.send_lower_limit;
                        // GraphicYmin comes from the graphic parameter of the chosen direction.
                        GraphicYmin = m_firMask.SendGraphicParam.Minimum;
                    }
                    else
                    {
                        upMask = m_firMask.recieve_upper_limit;
                        lowMask = m_firMask.recieve_lower_limit;
                        GraphicYmin = m_firMask.RecieveGraphicParam.Minimum;
                    }

                    // Mask lines are redrawn only when a mask came from a preset, a file or the
                    // editor.
                    if (m_blnIsMaskLoadedFromEditor)
                    {
                        for (int i = 0; i < upMask.Frequency.Count; i++)
                        {
                            upmGraph.AddPoint(new PlotPoint(upMask.Frequency[i], upMask.Limit[i]));
                        }
                        // Here only the lower limit gets closing points at GraphicYmin, while
                        // LoadMask adds them to both limits.
                        lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[0], GraphicYmin));
                        for (int i = 0; i < lowMask.Frequency.Count; i++)
                        {
                            lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[i], lowMask.Limit[i]));
                        }
                        lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[(lowMask.Frequency.Count - 1)], GraphicYmin));
                    }

                    Graph sr = m_firSimRespGraph;
                    List<double> freq = m_lstRelFreqArr;
                    List<double> gainVal = m_lstRelGainArr;

                    List<double> optimalfreq = new List<double>();
                    List<double> optimalgain = new List<double>();

                    // The currently plotted filter response is the source, and it is smoothed
                    // again below with the order just chosen.
                    foreach (PlotPoint p in m_firGraph.m_pointsList)
                    {
                        optimalfreq.Add(p.X);
                        optimalgain.Add(p.Y);
                    }

                    double[] optfreq = optimalfreq.ToArray();
                    double[] optgain = optimalgain.ToArray();

                    // Smoothing the plotted filter points again puts them at the same order as the
                    // initial response. In LINEAR mode they are re-plotted unchanged.
                    FillNthOctaveResponse(m_firGraph, ref optfreq, ref optgain);
                    optimalfreq.Clear();
                    optimalfreq.AddRange(optfreq);
                    optimalgain.Clear();
                    optimalgain.AddRange(optgain);

                    // In linear mode, simulated points come from exact whole-hertz matches. In
                    // octave mode, points are paired by index, which only holds when both sets
                    // have the same length.
                    if (OCTAVEORDER == NTHORDER.LINEAR)
                    {
                        for (int i = 0; i < freq.Count; i++)
                        {
                            // Matching goes through a whole-hertz cast, as in SetGraphValues.
                            int index = optimalfreq.IndexOf((uint)freq[i]);
                            if (index == -1)
                                continue;
                            sr.AddPoint(new PlotPoint(freq[i], gainVal[i] + optimalgain[index]));

                        }                       
                    }
                    else
                    {
                        if (m_lstInitialRespFreqArr.Count != optimalfreq.Count)
                        {
                            MessageBox.Show("There is some problem with the Nth Octave calculation");

                            for (int i = 0; i < freq.Count; i++)
                            {
                                int index = optimalfreq.IndexOf((uint)freq[i]);
                                if (index == -1)
                                    continue;
                                sr.AddPoint(new PlotPoint(freq[i], gainVal[i] + optimalgain[index]));

                            }
                        }
                        else
                        {
                            for (int i = 0; i < m_lstInitialRespFreqArr.Count; i++)
                            {
                                sr.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[i], m_lstInitialRespGainArr[i] + optimalgain[i]));
                            }
                        }
                    }
                    // This flag makes later mask loads call ReloadInitialResp, so the initial
                    // response follows the new mask.
                    m_blnIsInitialRespLoaded = true;
                    m_graphCtl.Refresh();
                }
            }





            /// <summary>
            /// Determines the n'th Order of the the input Response
            /// </summary>
            /// <param name="freqResp">Frequency Points</param>
            /// <param name="ampResp">Amplitude Values</param>
            /// <returns></returns>
            private NTHORDER DetermineNthOrder(double[] freqResp, double[] ampResp)
            {
                // Orders are tried in turn as 3, 6, 12 and 24. The first whose output count equals
                // the input count wins, and if none does the result is LINEAR. A 31-point file
                // gives THIRD when order 3 returns 31 points.
                int order = 3;
                int noOfPoints = freqResp.Length;

                int opSize = 0;
                List<int> inFreqList = new List<int>();
                List<float> inAmpList = new List<float>();

                // Points above Nyquist are left out of the native input.
                for (int i = 0; i < freqResp.Length; i++)
                {
                    if (freqResp[i] <= m_SamplingRate / 2)
                    {
                        inFreqList.Add((int)freqResp[i]);
                        inAmpList.Add((float)ampResp[i]);
                    }
                }
                int[] inFreq = inFreqList.ToArray();
                float[] inAmp = inAmpList.ToArray();
                noOfPoints = inFreqList.Count;

                // The native call writes into these 200-entry buffers, so smoothed output is
                // limited to 200 points.
                int[] tempfreq = new int[200];
                float[] tempAmp = new float[200];
                while (true)
                {
                    // A fresh native object is made for each attempt.
                    IIRInterOp.IIRFilterClass filt = new IIRInterOp.IIRFilterClass();

                    filt.GetNthOctaveResp((uint)m_SamplingRate, order, noOfPoints, ref inFreq, ref inAmp, ref opSize, ref tempfreq, ref tempAmp);


                    // The comparison uses the full input length, including any points above
                    // Nyquist that were filtered out before the call.
                    if (opSize == freqResp.Length)
                        return (NTHORDER)order;

                    if (order == 3)
                        order = 6;
                    else if (order == 6)
                        order = 12;
                    else if (order == 12)
                        order = 24;
                    else
                        break;
                }

                order = 0;
                return (NTHORDER)order;
            }





            /// <summary>
            /// Load the Mask
            /// </summary>
            private void LoadMask()
            {
                // With no mask there is nothing to validate or draw, and the graphs are left as
                // they are.
                if (m_firMask == null)
                    return;

                // The first and last entries of each list are indexed below, so every frequency
                // list must be non-empty.
                if (m_firMask.send_lower_limit.Frequency.Count == 0
                    || m_firMask.send_upper_limit.Frequency.Count == 0
                    || m_firMask.recieve_lower_limit.Frequency.Count == 0
                    || m_firMask.recieve_upper_limit.Frequency.Count == 0)
                {
                    MessageBox.Show("Invalid Mask", "Error");
                    return;
                }

                // Limits are indexed in step with frequencies, so each limit list must also be
                // non-empty.
                if (m_firMask.send_lower_limit.Limit.Count == 0
                    || m_firMask.send_upper_limit.Limit.Count == 0
                    || m_firMask.recieve_lower_limit.Limit.Count == 0
                    || m_firMask.recieve_upper_limit.Limit.Count == 0)
                {
                    MessageBox.Show("Invalid Mask", "Error");
                    return;
                }

                // The send and receive graphic minimums close the limit curves vertically at their
                // first and last frequencies.
                int GraphicYmax = m_firMask.SendGraphicParam.Minimum;
                int GraphicYmin = m_firMask.RecieveGraphicParam.Minimum;

                m_firUpperMask.ClearPoints();
                m_firLowerMask.ClearPoints();

                // For known module types, the direction comes from the module and overrides
                // whatever the preset set.
                if (m_devType == ModuleType.TX)
                    m_blnDesignTxPath = true;
                else if (m_devType == ModuleType.RX)
                    m_blnDesignTxPath = false;

                if (m_blnDesignTxPath)
                {
                    // Each curve begins and ends with a point at the graphic minimum, which closes
                    // it to the bottom of the plot.
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[0], GraphicYmax));
                    for (int i = 0; i < m_firMask.send_upper_limit.Frequency.Count; i++)
                    {
                        m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[i], m_firMask.send_upper_limit.Limit[i]));
                    }
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.send_upper_limit.Frequency[(m_firMask.send_upper_limit.Frequency.Count - 1)], GraphicYmax));


                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[0], GraphicYmax));
                    for (int i = 0; i < m_firMask.send_lower_limit.Frequency.Count; i++)
                    {
                        m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[i], m_firMask.send_lower_limit.Limit[i]));
                    }
                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.send_lower_limit.Frequency[(m_firMask.send_lower_limit.Frequency.Count - 1)], GraphicYmax));
                }
                else
                {
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[0], GraphicYmin));
                    for (int i = 0; i < m_firMask.recieve_upper_limit.Frequency.Count; i++)
                    {
                        m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[i], m_firMask.recieve_upper_limit.Limit[i]));
                    }
                    m_firUpperMask.AddPoint(new PlotPoint(m_firMask.recieve_upper_limit.Frequency[(m_firMask.recieve_upper_limit.Frequency.Count - 1)], GraphicYmin));


                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[0], GraphicYmin));
                    for (int i = 0; i < m_firMask.recieve_lower_limit.Frequency.Count; i++)
                    {
                        m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[i], m_firMask.recieve_lower_limit.Limit[i]));
                    }
                    m_firLowerMask.AddPoint(new PlotPoint(m_firMask.recieve_lower_limit.Frequency[(m_firMask.recieve_lower_limit.Frequency.Count - 1)], GraphicYmin));
                }

                // These are cleared because their offset depended on the previous mask.
                // ReloadInitialResp rebuilds them.
                m_firSimRespGraph.ClearPoints();
                m_firInitialRespGraph.ClearPoints();
                m_lstRelFreqArr.Clear();
                m_lstRelGainArr.Clear();

                // Without a loaded response, the mask is drawn alone and the simulated graph stays
                // empty.
                if (m_blnIsInitialRespLoaded)
                    ReloadInitialResp();

                m_graphCtl.Refresh();
            }

            /// <summary>
            /// Repeats the alignment from m_LoadRespToolItem_Click, starting from the unaligned
            /// data kept at load time. Keep the two in step.
            /// </summary>
            private void ReloadInitialResp()
            {
                // Working on copies of the unaligned data means each reload starts fresh rather
                // than stacking offsets.
                double[] freqArr = m_lstOrgInitialRespFreqArr.ToArray();
                double[] gainArr = m_lstOrgInitialRespGainArr.ToArray();



                // The octave order is detected again, and the result can differ from the load-time
                // one only if m_isVoiceFIR or the rate changed.
                if (m_isVoiceFIR)
                    OCTAVEORDER = DetermineNthOrder(freqArr, gainArr);
                else
                    OCTAVEORDER = NTHORDER.LINEAR;



                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    int stepValue = 1;
                    ApplyLinearInterpolation(stepValue, ref freqArr, ref gainArr);
                }


                Graph upmGraph = null;
                Graph lowmGraph = null;
                Graph initGraph = null;
                List<double> freqArray = null;
                List<double> gainArray = null;
                upmGraph = m_firUpperMask;
                lowmGraph = m_firLowerMask;
                initGraph = m_firInitialRespGraph;
                m_lstRelFreqArr.Clear();
                m_lstRelGainArr.Clear();
                freqArray = m_lstRelFreqArr;
                gainArray = m_lstRelGainArr;

                if (m_firMask == null)
                    m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                List<uint> pointsList = new List<uint>();
                List<float> gainValList = new List<float>();

                try
                {
                    if (m_blnDesignTxPath == true)
                        m_firMask.GetSendPathAvgLimitValues(ref pointsList, ref gainValList);
                    else
                        m_firMask.GetReceivePathAvgLimitValues(ref pointsList, ref gainValList);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error");
                    return;
                }

                List<float> valsList = new List<float>();
                float max = 0.0f;
                float min = 0.0f;

                //for calculating the highBand and lowBand values in case of vocoder
                if (m_isVoiceFIR)
                    if (m_firMask != null)
                    {
                        if (m_blnDesignTxPath == true)
                        {
                            lowbandVoc = m_firMask.send_lower_limit.Frequency[0];    // 300;
                            highbandVoc = m_firMask.send_lower_limit.Frequency[m_firMask.send_lower_limit.Frequency.Count - 1];  // 3400
                        }
                        else
                        {
                            lowbandVoc = m_firMask.recieve_lower_limit.Frequency[0];    // 300;
                            highbandVoc = m_firMask.recieve_lower_limit.Frequency[m_firMask.recieve_lower_limit.Frequency.Count - 1];  // 3400
                        }
                    }

                for (int i = 0; i < freqArr.GetLength(0); ++i)
                {
                    if (freqArr[i] > lowbandVoc && freqArr[i] < highbandVoc)
                    {
                        int index = pointsList.IndexOf((uint)freqArr[i]);
                        if (index != -1)
                        {
                            if (Math.Abs((float)gainArr[i] - gainValList[index]) < Math.Abs(max))
                            {
                                max = (float)gainArr[i] - gainValList[index];
                            }
                            if (Math.Abs((float)gainArr[i] - gainValList[index]) > Math.Abs(min))
                            {
                                min = (float)gainArr[i] - gainValList[index];
                            }
                            valsList.Add(Math.Abs((float)gainArr[i] - gainValList[index]));
                        }
                    }
                }
                valsList.Sort();
                // As in the load path, at least one in-band frequency must match a point of the
                // new mask.
                float Average = (valsList[0] + valsList[valsList.Count - 1]) / 2;


                for (int i = 0; i < freqArr.GetLength(0); ++i)
                {
                    freqArray.Add(freqArr[i]);
                    if (Math.Sign(min) > 0)
                        gainArray.Add(gainArr[i] - Average);
                    else
                        gainArray.Add(gainArr[i] + Average);
                }

                double[] initfreq = freqArray.ToArray();
                double[] initgain = gainArray.ToArray();
                FillNthOctaveResponse(initGraph, ref initfreq, ref initgain);

                m_lstInitialRespFreqArr.Clear();
                m_lstInitialRespGainArr.Clear();
                m_lstInitialRespFreqArr.AddRange(initfreq);
                m_lstInitialRespGainArr.AddRange(initgain);


                upmGraph.ClearPoints();
                lowmGraph.ClearPoints();

                IIRCustomControls.MaskControls.MaskParameter upMask = null;
                IIRCustomControls.MaskControls.MaskParameter lowMask = null;
                int GraphicYmin = 0;

                if (m_blnDesignTxPath == true)
                {
                    upMask = m_firMask.send_upper_limit;
                    lowMask = m_firMask.send_lower_limit;
                    GraphicYmin = m_firMask.SendGraphicParam.Minimum;
                }
                else
                {
                    upMask = m_firMask.recieve_upper_limit;
                    lowMask = m_firMask.recieve_lower_limit;
                    GraphicYmin = m_firMask.RecieveGraphicParam.Minimum;
                }

                if (m_blnIsMaskLoadedFromEditor)
                {
                    for (int i = 0; i < upMask.Frequency.Count; i++)
                    {
                        upmGraph.AddPoint(new PlotPoint(upMask.Frequency[i], upMask.Limit[i]));
                    }
                    lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[0], GraphicYmin));
                    for (int i = 0; i < lowMask.Frequency.Count; i++)
                    {
                        lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[i], lowMask.Limit[i]));
                    }
                    lowmGraph.AddPoint(new PlotPoint(lowMask.Frequency[(lowMask.Frequency.Count - 1)], GraphicYmin));
                }

                Graph sr = m_firSimRespGraph;
                List<double> freq = m_lstRelFreqArr;
                List<double> gainVal = m_lstRelGainArr;

                List<double> optimalfreq = new List<double>();
                List<double> optimalgain = new List<double>();

                // The source is again the currently plotted filter response.
                foreach (PlotPoint p in m_firGraph.m_pointsList)
                {
                    optimalfreq.Add(p.X);
                    optimalgain.Add(p.Y);
                }

                double[] optfreq = optimalfreq.ToArray();
                double[] optgain = optimalgain.ToArray();

                FillNthOctaveResponse(m_firGraph, ref optfreq, ref optgain);
                optimalfreq.Clear();
                optimalfreq.AddRange(optfreq);
                optimalgain.Clear();
                optimalgain.AddRange(optgain);

                if (OCTAVEORDER == NTHORDER.LINEAR)
                {
                    for (int i = 0; i < freq.Count; i++)
                    {
                        int index = optimalfreq.IndexOf((uint)freq[i]);
                        if (index == -1)
                            continue;
                        sr.AddPoint(new PlotPoint(freq[i], gainVal[i] + optimalgain[index]));

                    }
                }
                else
                {
                    if (m_lstInitialRespFreqArr.Count != optimalfreq.Count)
                    {
                        MessageBox.Show("There is some problem with the Nth Octave calculation");

                        for (int i = 0; i < freq.Count; i++)
                        {
                            int index = optimalfreq.IndexOf((uint)freq[i]);
                            if (index == -1)
                                continue;
                            sr.AddPoint(new PlotPoint(freq[i], gainVal[i] + optimalgain[index]));

                        }
                    }
                    else
                    {
                        for (int i = 0; i < m_lstInitialRespFreqArr.Count; i++)
                        {
                            sr.AddPoint(new PlotPoint(m_lstInitialRespFreqArr[i], m_lstInitialRespGainArr[i] + optimalgain[i]));
                        }
                    }
                }
                // The flag stays set, so the next mask change reloads again.
                m_blnIsInitialRespLoaded = true;
                m_graphCtl.Refresh();
            }

            /// <summary>
            /// Loads a .msk file into the mask, creating the mask first if needed, then syncs the
            /// preset combo and redraws through LoadMask. A load error is shown, and the combo and
            /// flags are left unchanged.
            /// </summary>
            private void m_toolStripLoadMask_Click(object sender, EventArgs e)
            {


                // Cancelling leaves the mask, combo and flags unchanged.
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "Mask File(*.msk)|*.msk";
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (m_firMask == null)
                        m_firMask = new IIRCustomControls.MaskControls.Mask(m_SamplingRate / 2);

                    try
                    {
                        // LoadFromFile refills the existing mask object from the chosen file.
                        m_firMask.LoadFromFile(dialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Error");
                        return;
                    }


                    // The handler is detached while the combo is synced. Otherwise selecting
                    // Custom would call back into m_preMaskComboBox_SelectedIndexChanged, which
                    // opens this dialog again.
                    m_preMaskComboBox.SelectedIndexChanged -= new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                    // TX and RX modules both show Custom; the module type then sets the direction
                    // in LoadMask.
                    if (m_devType == ModuleType.TX)
                        m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                    else if (m_devType == ModuleType.RX)
                        m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                    else
                    {
                        // A module of unknown direction gets Send_Custom and is designed as the
                        // send path.
                        m_blnDesignTxPath = true;
                        m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
                    }

                    // The flag is set before LoadMask, so ReloadInitialResp draws the mask lines.
                    m_blnIsMaskLoadedFromEditor = true;
                    m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                    LoadMask();
                }
            }

            /// <summary>
            /// Opens the mask editor on the current mask. On OK, the editor's mask replaces it. The
            /// preset combo is synced only for voice modules, where it is visible.
            /// </summary>
            private void m_toolStripMaskEditor_Click(object sender, EventArgs e)
            {


                IIRCustomControls.MaskControls.MaskEditor dialog =
                    new IIRCustomControls.MaskControls.MaskEditor(false, m_SamplingRate);

                // The editor starts from the current mask when one exists.
                if (m_firMask != null)
                    dialog.MaskValue = m_firMask;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    if (m_isVoiceFIR)
                    {
                        m_preMaskComboBox.SelectedIndexChanged -= new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                        if (m_devType == ModuleType.TX)
                            m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                        else if (m_devType == ModuleType.RX)
                            m_preMaskComboBox.SelectedItem = PreMaskType.Custom;
                        else
                        {
                            m_blnDesignTxPath = true;
                            m_preMaskComboBox.SelectedItem = PreMaskType.Send_Custom;
                        }

                        m_preMaskComboBox.SelectedIndexChanged += new EventHandler(m_preMaskComboBox_SelectedIndexChanged);
                    }

                    // The direction and combo are settled before the new mask is drawn.
                    m_blnIsMaskLoadedFromEditor = true;
                    m_firMask = dialog.MaskValue;
                    LoadMask();
                }
            }




            /// <summary>
            /// The format is a title line, "No of Taps,N", then one "0x" lowercase hex value per
            /// line. Two taps of 16384 and -1 give 0x4000 and 0xffffffff. SetImportedCoeffCSVString
            /// reads this layout.
            /// </summary>
            private string GetExportedCoeffCSVString()
            {
                // The header line is the text SetImportedCoeffCSVString compares against once
                // spaces are removed.
                string retStr = "";
                retStr += "Fir Coefficients\r\n";
                // The tap count written is the mirror list's length, which matches the number of
                // lines that follow.
                retStr = retStr + "No of Taps,"  + m_intDesignFIRCoeff.Count + "\r\n";
                int i;




                for (i = 0; i < m_intDesignFIRCoeff.Count; i++)
                {

                    retStr = retStr + "0x" + m_intDesignFIRCoeff[i].ToString("x");
                    retStr += "\r\n";
                }
                return retStr;
            }

            private void tsbExportCoefficients_Click(object sender, EventArgs e)
            {


                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "CSV File(*.csv)|*.csv";


                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The file is overwritten if it exists.
                        StreamWriter sw = new StreamWriter(dialog.FileName);
                        sw.Write(GetExportedCoeffCSVString());
                        sw.Close();
                    }
                    catch (Exception)
                    {
                        // Any failure to create or write the file shows the file name without the
                        // exception text.
                        MessageBox.Show("Error in saving the file " + dialog.FileName, "Error");
                    }
                }
            }


            /// <summary>
            /// Writes the points currently plotted in the simulated response graph.
            /// </summary>
            private string GetExportedSimulatedResponseCSVString()
            {
                string retStr = "";
                Graph g = null;
                uint i;
                g = m_firSimRespGraph;




                retStr += "Frequency (in Hz),Gain (in dB)\r\n";
                // Points are written in the order they were added to the simulated graph.
                for (i = 0; i < g.m_pointsList.Count; i++)
                {
                    retStr = retStr + g.m_pointsList[(int)i].X.ToString() + "," + g.m_pointsList[(int)i].Y.ToString();
                    retStr += "\r\n";
                }
                return retStr;
            }

            private void m_toolStripExpSimResp_Click(object sender, EventArgs e)
            {


                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "CSV File(*.csv)|*.csv";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        StreamWriter sw = new StreamWriter(dialog.FileName);
                        sw.Write(GetExportedSimulatedResponseCSVString());
                        sw.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error in saving the file " + dialog.FileName + "\r\n"  + ex.Message, "Error");
                    }
                }
            }


            /// <summary>
            /// A header line followed by "frequency,gain" lines. On import the header does not
            /// parse and is skipped.
            /// </summary>
            private string GetEQPtsCSVString()
            {


                List<uint> freqList = null;
                List<float> valList = null;
                freqList = m_lstEQFreqArr;
                valList = m_lstEQGrainArr;

                string retStr = "";

                retStr += "Frequency (in Hz),Gain (in dB)\r\n";
                // Frequencies and gains are written pairwise from the last designed or loaded EQ
                // points.
                for (int i = 0; i < freqList.Count; i++)
                {
                    retStr = retStr + freqList[i].ToString() + ",";
                    retStr += valList[i].ToString();
                    retStr += "\r\n";
                }

                return retStr;
            }

            private void m_toolStripExpEQPts_Click(object sender, EventArgs e)
            {


                SaveFileDialog dialog = new SaveFileDialog();
                dialog.Filter = "CSV File(*.csv)|*.csv";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The content is the same string GetEQPtsCSVString builds, which
                        // SetImportedEQPtsCSVString can read back.
                        StreamWriter sw = new StreamWriter(dialog.FileName);
                        sw.Write(GetEQPtsCSVString());
                        sw.Close();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Error in saving the file " + dialog.FileName, "Error");
                    }
                }
            }


            /// <summary>
            /// Applies the chosen rate to the axis and equalizer and resets the band limits. 8000
            /// is narrowband 300 to 3400 Hz, 16000 is wideband 100 to 7000 Hz, and any other rate
            /// runs from 100 Hz to 95 % of Nyquist (48000 gives 22800). No redesign is started
            /// here.
            /// </summary>
            private void m_sampleRateComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The rate is parsed from the combo's decimal text, the same text InitialiseView
                // added.
                m_SamplingRate = int.Parse(m_sampleRateComboBox.SelectedItem.ToString());
                m_graphCtl.XMax = m_SamplingRate / 2.0;
                // The equalizer learns the new rate here, but the existing coefficients are not
                // redesigned.
                m_equalizerCtl.SamplingRate = m_SamplingRate;

                if (m_SamplingRate == 8000)
                {
                    lowbandVoc = 300;
                    highbandVoc = 3400;
                    m_isNarrowBand = true;
                }
                else if (m_SamplingRate == 16000)
                {
                    lowbandVoc = 100;
                    highbandVoc = 7000;
                    m_isNarrowBand = false;
                }
                else
                {
                    // Other rates leave m_isNarrowBand at its last value.
                    lowbandVoc = 100;
                    highbandVoc = (int)((m_SamplingRate / 2.0) * 0.95);
                }
            }

            /// <summary>
            /// Fills gaps between consecutive points at stepValue Hz by straight-line interpolation
            /// and keeps the original points. For example, (100 Hz, 0 dB) and (103 Hz, 3 dB) at
            /// step 1 give 100, 101, 102, 103 Hz with 0, 1, 2, 3 dB. Frequencies must ascend; equal
            /// or falling neighbours add nothing between them. An empty input gives empty arrays.
            /// </summary>
            private void ApplyLinearInterpolation(int stepValue, ref double[] freqArr, ref double[] gainArr)
            {
                List<double> freqList = new List<double>();
                List<double> gainList = new List<double>();
                for (int i = 0; i < freqArr.Length; i++)
                {
                    double freq = 0;
                    double gain = 0;
                    freqList.Add(freqArr[i]);
                    gainList.Add(gainArr[i]);
                    // The last point has no neighbour, so nothing is added after it.
                    if (i == (freqArr.Length - 1))
                        break;

                    // Filling starts one step past the current point and stops before the next, so
                    // original points are never duplicated.
                    freq = freqArr[i] + stepValue;
                    for (; freq < freqArr[i + 1]; freq = freq + stepValue)
                    {
                        // This is linear interpolation between point i and point i+1. The
                        // denominator cannot be zero here, because the loop only runs while freq
                        // is below the next point.
                        gain = gainArr[i] + ((gainArr[i + 1] - gainArr[i]) * ((freq - freqArr[i]) / (freqArr[i + 1] - freqArr[i])));
                        freqList.Add(freq);
                        gainList.Add(gain);
                    }
                }
                freqArr = null;
                gainArr = null;
                freqArr = freqList.ToArray();
                gainArr = gainList.ToArray();
            }

            /// <summary>
            /// Replaces the response with its Nth-octave smoothing at OCTAVEORDER and plots it.
            /// Points above Nyquist are dropped first, and the ref arrays come back as the smoothed
            /// set of opSize points.
            /// </summary>
            private void FillNthOctaveResponse(Graph nthRespGraph, ref double[] freqResp, ref double[] ampResp)
            {

                nthRespGraph.ClearPoints();

                // The enum value is the octave fraction passed to the native call, so THIRD passes
                // 3.
                int order = (int)OCTAVEORDER;
                int noOfPoints = freqResp.Length;
                int opSize = 0;

                List<int> inFreqList = new List<int>();
                List<float> inAmpList = new List<float>();

                for (int i = 0; i < freqResp.Length; i++)
                {
                    if (freqResp[i] <= m_SamplingRate / 2)
                    {
                        inFreqList.Add((int)freqResp[i]);
                        inAmpList.Add((float)ampResp[i]);
                    }
                }

                int[] inFreq = inFreqList.ToArray();
                float[] inAmp = inAmpList.ToArray();

                noOfPoints =  inFreq.Length;
                // With order 0, the first noOfPoints input entries are plotted unchanged and the
                // arrays are left untouched. This relies on the input being in ascending
                // frequency, so that the dropped above-Nyquist points are at the end.
                if (order == 0)
                {
                    for (int i = 0; i < noOfPoints; i++)
                    {
                        nthRespGraph.AddPoint(new PlotPoint(freqResp[i], ampResp[i]));
                    }
                    return;
                }

                // These are the same 200-point output buffers as in DetermineNthOrder.
                int[] tempfreq = new int[200];
                float[] tempAmp = new float[200];

                IIRInterOp.IIRFilterClass filt = new IIRInterOp.IIRFilterClass();

                filt.GetNthOctaveResp((uint)m_SamplingRate, order, noOfPoints, ref inFreq, ref inAmp, ref opSize, ref tempfreq, ref tempAmp);
                nthRespGraph.ClearPoints();
                freqResp = null;
                ampResp = null;
                // The ref arrays are resized to opSize, so callers receive the smoothed set.
                freqResp = new double[opSize];
                ampResp = new double[opSize];
                for (int i = 0; i < opSize; i++)
                {
                    nthRespGraph.AddPoint(new PlotPoint(tempfreq[i], tempAmp[i]));
                    freqResp[i] = tempfreq[i];
                    ampResp[i] = tempAmp[i];
                }
            }

            /// <summary>
            /// Enter (key code 13) applies a tap count from 3 to the channel maximum. Unlike
            /// LostFocus, it does not write num_taps.
            /// </summary>
            private void m_txtNoOfPaths_KeyDown(object sender, KeyEventArgs e)
            {

                // Only Enter acts, and other keys pass through unchanged.
                if (e.KeyCode == Keys.Enter)
                {
                    string noOfTapsStr = m_txtNoOfPaths.Text;
                    int noOfTaps = 0;
                    try
                    {
                        if (noOfTapsStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                        {
                            noOfTapsStr = noOfTapsStr.Substring(2);
                            // UInt16 parsing rejects negatives and anything above 65535, and both
                            // fall into the catch.
                            noOfTaps = UInt16.Parse(noOfTapsStr, System.Globalization.NumberStyles.HexNumber);
                        }
                        else
                        {
                            noOfTaps = UInt16.Parse(noOfTapsStr);
                        }
                        uint maxTaps = _mc_fir_data.GetFirMaxTapLength(selectedChannelID);
                        if (noOfTaps > maxTaps || noOfTaps < 3)
                            throw new Exception("Invalid Value");


                        // m_noOfTaps is set before FireEqualizerData, so whatever that call
                        // triggers uses the new count.
                        m_noOfTaps = noOfTaps;
                        m_equalizerCtl.FireEqualizerData();
                    }
                    catch (Exception)
                    {
                        // The restored text is the last accepted count.
                        m_txtNoOfPaths.Text = m_noOfTaps.ToString();
                        m_txtNoOfPaths.SelectAll();
                    }
                }
            }

            /// <summary>
            /// Same range as the Enter handler. A valid new count is written to num_taps and the
            /// equalizer data is fired. Invalid text restores the last count.
            /// </summary>
            private void m_txtNoOfPaths_LostFocus(object sender, EventArgs e)
            {
                string noOfTapsStr = m_txtNoOfPaths.Text;
                int noOfTaps = 0;
                try
                {
                    if (noOfTapsStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    {
                        noOfTapsStr = noOfTapsStr.Substring(2);
                        noOfTaps = UInt16.Parse(noOfTapsStr, System.Globalization.NumberStyles.HexNumber);
                    }
                    else
                    {
                        noOfTaps = UInt16.Parse(noOfTapsStr);
                    }
                    uint maxTaps = _mc_fir_data.GetFirMaxTapLength(selectedChannelID);
                    if (noOfTaps > maxTaps || noOfTaps < 3)
                        throw new Exception("Invalid Value");

                    // An unchanged count does nothing, so replaying this handler from
                    // ParseAndGetPayload does not fire the equalizer.
                    if (m_noOfTaps != noOfTaps)
                    {
                        m_noOfTaps = noOfTaps;
                        _mc_fir_data.Filter_config_param_data[selectedChannelID].num_taps = (ushort)noOfTaps;
                        m_equalizerCtl.FireEqualizerData();
                    }
                }
                catch (Exception)
                {
                    m_txtNoOfPaths.Text = m_noOfTaps.ToString();
                    m_txtNoOfPaths.SelectAll();
                }
            }


            /// <summary>
            /// Imports EQ points as "frequency,gain" lines after removing all spaces and tabs.
            /// Lines that do not parse, such as the exported header, are skipped. The content needs
            /// at least one line break and one valid point, or the indexing below throws into the
            /// caller's error box.
            /// </summary>
            private bool SetImportedEQPtsCSVString(string content)
            {
                string[] lines = null;

                // The pattern removes runs of spaces and each tab, so "1000, -3.5" becomes
                // "1000,-3.5".
                content = System.Text.RegularExpressions.Regex.Replace(content, " +|\\t", "");

                // CRLF is tried first, then a bare LF.
                if (content.Contains("\r\n"))
                {
                    lines = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                }
                else if (content.Contains("\n"))
                {
                    lines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                }

                List<uint> freqArr = new List<uint>();
                List<float> gainArr = new List<float>();

                foreach (string line in lines)
                {
                    string[] low_info = null;
                    // RemoveEmptyEntries means ",5" yields a single field, so the gain index
                    // throws and the line is skipped.
                    low_info = line.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    ushort Frequency = 0;
                    float Gain = 0;
                    try
                    {
                        // Frequencies must fit UInt16, 0 to 65535.
                        Frequency = UInt16.Parse(low_info[0]);
                        // float.Parse uses the current culture, so the decimal separator must
                        // match the user's locale.
                        Gain = float.Parse(low_info[1]);
                        freqArr.Add(Frequency);
                        gainArr.Add(Gain);
                    }
                    catch (Exception)
                    {
                        ;
                    }
                }

                if (gainArr.Count != freqArr.Count)
                {
                    MessageBox.Show("The given csv file is in invalid format");
                    return false;
                }



                // Mismatched first or last points can be snapped to the equalizer range. With a
                // range of 20 to 4000 Hz, a file spanning 50 to 3900 Hz becomes 20 to 4000 Hz.
                if (m_equalizerCtl.XMin != freqArr[0] || m_equalizerCtl.XMax != freqArr[freqArr.Count - 1])
                {
                    if (DialogResult.No == MessageBox.Show("The minimum or the maximum frequency point values in the given csv file, seems to be incompatible with the x-axis range of the equalizer control.\r\nDo you want to get it changed automatically?", "Warning", MessageBoxButtons.YesNo))
                        return false;


                    // The snap overwrites the first and last frequencies rather than adding new
                    // points.
                    freqArr[0] = (ushort)m_equalizerCtl.XMin;
                    freqArr[freqArr.Count - 1] = (ushort)m_equalizerCtl.XMax;
                }

                m_equalizerCtl.FreqencyPoints = freqArr.Count;
                // This passes true, where InitializeEQPoints passes false.
                m_equalizerCtl.SetEqualizerData(freqArr.ToArray(), gainArr.ToArray(), true);

                IsDataModified = true;

                return true;
            }

            private void m_toolStripImpEQPts_Click(object sender, EventArgs e)
            {


                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "CSV File(*.csv)|*.csv";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        StreamReader sr = new StreamReader(dialog.FileName);
                        string content = sr.ReadToEnd();
                        sr.Close();

                        // The bool result is not examined here; the import method shows its own
                        // messages.
                        SetImportedEQPtsCSVString(content);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown during import, including the indexing ones, end in
                        // this message box.
                        MessageBox.Show("Cannot import this file. The reason could be: \r\n" + ex.Message);
                    }
                }
            }

            /// <summary>
            /// Imports a file written by GetExportedCoeffCSVString. Spaces are removed first, so
            /// the headers compare as "FirCoefficients" and "NoofTaps". The declared tap count must
            /// equal the number of hex lines that parse, and lines that fail are dropped and so
            /// cause a mismatch.
            /// </summary>
            private bool SetImportedCoeffCSVString(string content)
            {
                string[] lines = null;

                content =  System.Text.RegularExpressions.Regex.Replace(content, " +|\\t", "");

                if (content.Contains("\r\n"))
                {
                    lines = content.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                }
                else if (content.Contains("\n"))
                {
                    lines = content.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                }

                List<int> tempFirCoeff = new List<int>();


                // The first line must be exactly the space-free header, or the import returns
                // false without a message.
                string desText = lines[0];

                if (!desText.Equals("FirCoefficients"))
                {
                    return false;
                }

                string[] noOfTapsArr = null;

                // The second line is split on ',' and must start with the space-free label.
                noOfTapsArr = lines[1].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                if (!noOfTapsArr[0].Equals("NoofTaps"))
                {
                    return false;
                }

                int noOfTaps = 0;
                try
                {
                    noOfTaps = Int32.Parse(noOfTapsArr[1]);
                }
                catch (Exception)
                {
                    MessageBox.Show("The given csv file is not the expected format by QACT", "Error");
                    return false;
                }

                // Coefficient lines start at index 2, right after the two headers.
                for (int i = 2; i < lines.Length; i++)
                {
                    try
                    {
                        // HexNumber with Int32 accepts 8-digit two's complement, so "0xffffffff"
                        // reads back as -1, the same value that was exported.
                        int coeffVal = Int32.Parse(lines[i].Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                        tempFirCoeff.Add(coeffVal);
                    }
                    catch (Exception) { }
                }

                if (noOfTaps != tempFirCoeff.Count)
                {
                    MessageBox.Show("The given csv file contains invalid values, please check the provided csv file.", "Error");
                    return false;
                }

                // The count is clamped after the match check, so a 64-tap file against a maximum
                // of 32 imports its first 32 values.
                m_noOfTaps = noOfTaps;
                if (m_noOfTaps > _mc_fir_data.GetFirMaxTapLength(selectedChannelID))
                    m_noOfTaps = (int)_mc_fir_data.GetFirMaxTapLength(selectedChannelID);
                m_intDesignFIRCoeff.Clear();
                List<int> importedCoeffs = tempFirCoeff.GetRange(0, m_noOfTaps);
                m_intDesignFIRCoeff.AddRange(importedCoeffs);
                // The channel takes the range list itself, while m_intDesignFIRCoeff received a
                // copy of its values.
                _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs = importedCoeffs;
                _mc_fir_data.Filter_config_param_data[selectedChannelID].num_taps = (ushort)m_noOfTaps;
                m_txtNoOfPaths.Text = m_noOfTaps.ToString();

                // The graph is redrawn before the EQ points are derived, because they come from
                // the new response.
                UpdateFilterRespGraph();

                IsDataModified = true;
                InitializeEQPoints();
                return true;
            }

            private void tsbImportCoefficients_Click(object sender, EventArgs e)
            {


                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "CSV File(*.csv)|*.csv";

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        StreamReader sr = new StreamReader(dialog.FileName);
                        string content = sr.ReadToEnd();
                        sr.Close();

                        SetImportedCoeffCSVString(content);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Cannot import this file. The reason could be: \r\n" + ex.Message);
                    }
                }
            }

            /// <summary>
            /// Fills the equalizer for the selected channel. Persisted EQ points win. Otherwise up
            /// to 16 points are derived, at order 6, from the current filter response between
            /// m_minX and Nyquist. Nothing happens until the response lists are filled and equal in
            /// length, and errors are only logged.
            /// </summary>
            private void InitializeEQPoints()
            {

                try
                {
                    // The method does nothing until UpdateFilterRespGraph has filled both lists.
                    if (m_lstFreqOfFilterResp == null || m_lstFreqOfFilterResp.Count == 0)
                        return;
                    if (m_lstGainOfFilterResp == null || m_lstGainOfFilterResp.Count == 0)
                        return;

                    if (m_lstGainOfFilterResp.Count != m_lstFreqOfFilterResp.Count)
                        return;


                    // Order 6 and up to 16 points are fixed inputs to the native point picker.
                    int order = 6;
                    int noOfPoints = 16;
                    double lowFreq = m_minX;



                    // The output buffers hold noOfPoints entries, so at most 16 points come back.
                    int[] tempfreq = new int[noOfPoints];
                    float[] tempAmp = new float[noOfPoints];

                    // Persisted points for the channel are used as is, and no derivation runs.
                    if (_uiPersistData.Channel_EQPoints_Map.ContainsKey(selectedChannelID))
                    {
                        List<EQPoint> eqPoints = _uiPersistData.Channel_EQPoints_Map[selectedChannelID];
                        m_lstEQFreqArr.Clear();
                        m_lstEQGrainArr.Clear();
                        for (int i = 0; i < eqPoints.Count; i++)
                        {
                            // Frequencies are narrowed to 16 bits on the way into the equalizer.
                            m_lstEQFreqArr.Add((UInt16)eqPoints[i].Frequency);
                            m_lstEQGrainArr.Add(eqPoints[i].Amplifier);
                        }

                        m_equalizerCtl.FreqencyPoints = eqPoints.Count;
                        m_equalizerCtl.SetEqualizerData(m_lstEQFreqArr.ToArray(), m_lstEQGrainArr.ToArray(), false);

                    }
                    else
                    {
                        List<int> tempInFreq = new List<int>();
                        List<float> tempInAmp = new List<float>();
                        for (int i = 0; i < m_lstFreqOfFilterResp.Count; i++)
                        {
                            // The band is m_minX to integer Nyquist, so voice modules start at 100
                            // Hz.
                            if (m_lstFreqOfFilterResp[i] >= lowFreq && m_lstFreqOfFilterResp[i] <= m_SamplingRate / 2)
                            {
                                tempInFreq.Add((int)m_lstFreqOfFilterResp[i]);
                                tempInAmp.Add((float)m_lstGainOfFilterResp[i]);
                            }
                        }

                        int[] inFreqBuffer = tempInFreq.ToArray();
                        float[] inAmpBuffer = tempInAmp.ToArray();

                        for (int i = 0; i < inAmpBuffer.Length; i++)
                        {
                            double roundedGain;
                            // Gains are rounded to 6 decimal places before the native call.
                            roundedGain = Math.Round(inAmpBuffer[i], 6);
                            inAmpBuffer[i] = (float)roundedGain;
                        }

                        int opSize = 0;
                        IIRInterOp.IIRFilterClass filt = new IIRInterOp.IIRFilterClass();

                        // Its first argument is the input length after band filtering.
                        filt.GetEQPoints(inFreqBuffer.Length, order, noOfPoints, ref inFreqBuffer, ref inAmpBuffer, ref opSize, ref tempfreq, ref tempAmp);

                        m_lstEQFreqArr.Clear();
                        m_lstEQGrainArr.Clear();
                        // Only opSize entries are taken from the buffers.
                        for (int i = 0; i < opSize; i++)
                        {
                            m_lstEQFreqArr.Add((UInt16)tempfreq[i]);
                            m_lstEQGrainArr.Add(tempAmp[i]);
                        }

                        m_equalizerCtl.FreqencyPoints = opSize;
                        m_equalizerCtl.SetEqualizerData(m_lstEQFreqArr.ToArray(), m_lstEQGrainArr.ToArray(), false);
                    }


                    

                }
                catch (Exception ex)
                {
                    // Errors are only logged; the equalizer keeps whatever it showed before.
                    Logger.Instance.Log(LogLevels.Default, LogMsgTypes.Error, "Error in getting EQ points.\r\n", ex.Message, ex.StackTrace);
                }
            }

            private void InitializeToolTipInformation()
            {
                {
                    // The walk starts from this control's Name, so paths begin "MCFirSpecView."
                    // after InitializeComponent has run.
                    string parnetControlName = this.Name;
                    SetChildrenToolTip(this, ref parnetControlName);
                }
            }

            /// <summary>
            /// Builds a dotted path from control names, using the text for labels. Tooltips are set
            /// only on controls without children, text boxes are skipped, and the help keyword is
            /// prefixed with the module name.
            /// </summary>
            private void SetChildrenToolTip(Control parent,ref string parent_path)
            {
                try
                {
                    // A text box ends the walk, so neither it nor any control inside it gets a
                    // tooltip.
                    if (parent == null || parent is TextBox)
                        return;

                    if (parent.Controls != null && parent.Controls.Count != 0)
                    {
                        foreach (Control childControl in parent.Controls)
                        {
                            string child_path = "";
                            // Labels add their text to the path and other controls their Name, so
                            // m_lstFirCoeffs yields a path ending in ".m_lstFirCoeffs".
                            if (childControl is Label)
                                child_path = parent_path + "." + childControl.Text;
                            else
                                child_path = parent_path + "." + childControl.Name;
                            SetChildrenToolTip(childControl,ref child_path);
                        }
                    }
                    else
                    {

                        if (parent is System.Windows.Forms.Integration.ElementHost)
                        {
                            var elementHost = parent as System.Windows.Forms.Integration.ElementHost;
                            var hostedChild = elementHost.Child;
                        }
                        else
                        {
                            // A leaf whose path matches no keyword gets no tooltip.
                            string help_keyword = GetHelpKeyword(parent_path);
                            if (help_keyword != null && help_keyword != "")
                            {
                                help_keyword = this.m_modName + "." + help_keyword;
                                string tooltip_str = _utilsInstance.GetToolTipText(help_keyword);
                                if (tooltip_str != null && tooltip_str != "")
                                {
                                    m_toolTipProvider.SetToolTip(parent, tooltip_str);
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    logger.LogEx(LogMsgTypes.Error, this.GetType().Name, "Exception in SetChildrenToolTip() = " + ex.Message,
                        ex.StackTrace);
                }
            }

            /// <summary>
            /// Walks down the child-at-point chain, moving the point into each child's coordinates.
            /// Names are joined with '\', and a label's text follows its name directly.
            /// </summary>
            string GetControlPathForPoint(System.Drawing.Point point)
            {
                StringBuilder pathBuilder = new StringBuilder();

                // The help point arrives in screen coordinates and is converted to this control's
                // client space.
                Point searchPoint = this.PointToClient(point);

                Control childControl = this;

                while (true)
                {
                    pathBuilder.Append(childControl.Name);
                    if (childControl is Label)
                        pathBuilder.Append((childControl as Label).Text);
                    pathBuilder.Append("\\");

                    // The walk ends at the deepest control under the point.
                    Control temp = childControl.GetChildAtPoint(searchPoint);
                    if (temp == null)
                    {
                        break;
                    }
                    else
                    {
                        // Each step subtracts the child's location, so the point stays relative to
                        // the control being searched.
                        searchPoint = new System.Drawing.Point(searchPoint.X - temp.Location.X, searchPoint.Y - temp.Location.Y);
                        childControl = temp;
                    }
                }

                return pathBuilder.ToString();
            }

            /// <summary>
            /// Substring matching on the control path; the first match wins. A null result means no
            /// help topic.
            /// </summary>
            string GetHelpKeyword(string controlPath)
            {
                // Tests run in order, so a path containing "lstFirCoeffs" wins even if it also
                // names a graph.
                if (controlPath.Contains("lstFirCoeffs"))
                {
                    return "VOICE_FIR_PARAM.FilterCoeffs[]";
                }
                else if (controlPath.Contains("graphCtl") && controlPath.Contains("graphPanel"))
                {
                    return "SpecView.FirRespondingGraph";
                }
                else if (controlPath.Contains("equalizerCtl") && controlPath.Contains("graphPanel"))
                {
                    return "SpecView.FirEqPointsGraph";
                }
                else if (controlPath.Contains("equalizerCtl") && controlPath.Contains("lstView"))
                {
                    return "SpecView.FirEqPointsList";
                }

                //empty or null indicates that help cannot be supported...
                return null;
            }


        #endregion Feature Private Functions

        #region Form Functions
            /// <summary>
            /// Mirrors the checkbox into _mc_fir_data and the controls, then writes the channel
            /// operation mode parameter into pid_datamap.
            /// </summary>
            void enableCheckBox_CheckedChanged(object sender, EventArgs e)
            {
                if (sender is CheckBox)
                {
                    // The controls follow the checkbox before the stored flag is written.
                    toolStrip1.Enabled = enableCheckBox.Checked;
                    m_FirDesignEqSplitContainer.Enabled = enableCheckBox.Checked;
                    channelComboBox.Enabled = enableCheckBox.Checked;
                    maxTapsTextbox.Enabled = enableCheckBox.Checked;

                    _mc_fir_data.IsEnabled = enableCheckBox.Checked;

                    qFactorTextBox.Enabled = _mc_fir_data.IsEnabled;
                    bw16bitrb.Enabled = _mc_fir_data.IsEnabled;
                    bw32bitrb.Enabled = _mc_fir_data.IsEnabled;

                    // A fresh 8-byte array replaces the map entry each time the box is toggled.
                    byte[] enableData = new byte[8];
                    if (_mc_fir_data.IsEnabled)
                    {
                        // BitConverter.GetBytes(1) gives four bytes in machine order, which is
                        // little-endian on Windows. Enabled writes 00 00 00 00 01 00 00 00 and
                        // disabled writes eight zero bytes. The entry is replaced rather than
                        // edited.
                        Array.Copy(BitConverter.GetBytes(1), 0, enableData, 4, 4);
                    }
                    pid_datamap[QF_CHANNEL_OPERATION_MODE_OPTIONS_PARAM] = enableData;
                    // Toggling always counts as a modification.
                    IsDataModified = true;
                }
            }

            /// <summary>
            /// The holder's flag is cleared before the event is raised. The keyword may be null
            /// when the pointer is not over a known control.
            /// </summary>
            private void FirSpecView_HelpRequested(object sender, HelpEventArgs hlpevent)
            {
                // The flag is cleared before the keyword is looked up.
                _specViewHolder.ClearHelpRequestedFlag();

                Point point = hlpevent.MousePos;
                // p is a copy of the mouse position, built from its X and Y.
                Point p = new Point(point.X, hlpevent.MousePos.Y);

                // The path is built from the control under the pointer and matched by
                // GetHelpKeyword.
                string controlPath = GetControlPathForPoint(p);
                string helpKeyword = GetHelpKeyword(controlPath);

                _specViewHolder.RaiseHelpRequestedEvent(helpKeyword);
            }

            /// <summary>
            /// Sets the field directly so that no change notification is raised.
            /// </summary>
            internal void SetDataComplete()
            {
                dataIsModified = false;
            }

        #endregion Form Functions

            /// <summary>
            /// The view reloads only when the parsed ID actually changes.
            /// </summary>
            void channelComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                // The ID is parsed from the item text, so the text must keep the "name(id)" form.
                uint currentID = GetSelectedChannelID(channelComboBox.SelectedItem.ToString());
                if (selectedChannelID != currentID)
                {
                    selectedChannelID = currentID;
                    // A channel switch reloads every control and redraws the graphs for the new
                    // channel.
                    UpdateSpecViewFromInterfaceData();
                }
            }
            void configMaxTapsButton_Click(object sender, EventArgs e)
            {
                // The dialog gets a snapshot of every channel's maximum, taken from
                // GetFirMaxTapLength.
                Dictionary<uint, uint> channelMaxTaps = new Dictionary<uint, uint>();
                foreach (uint channelID in _mc_fir_data.Max_tap_length_param_data.Keys)
                {
                    channelMaxTaps.Add(channelID, _mc_fir_data.GetFirMaxTapLength(channelID));
                }
                // The map passed to the dialog is not applied to _mc_fir_data afterwards.
                AllMaxTapLengthView allMaxTapLengthView = new AllMaxTapLengthView(_deviceChannelMappings, ref channelMaxTaps);
                allMaxTapLengthView.StartPosition = FormStartPosition.CenterParent;
                allMaxTapLengthView.ShowDialog();
            }

            #region ISpecView Inteface Functions
            /// <summary>
            /// Initializes the data in the Specview.
            /// </summary>
            internal void InitializeUIData(ref MCFIR_UIPersistData uiPersistData)
            {
                // The live set is kept by reference, so edits made here change the caller's
                // object.
                _uiPersistData = uiPersistData;
                // The snapshot is built from the serialized data of the live set, and
                // UpdateInterfaceDefAndPayloadToSpecView restores from it.
                _savedUIPersistData = new MCFIR_UIPersistData(_uiPersistData._channels,
                                            _uiPersistData.CollectAllUIPeristData());
            }

            /// <summary>
            /// Returns a failure result when no UI data exists, with uiPersistData left null.
            /// </summary>
            internal FPResult GetUIPersistData(out byte[] uiPersistData)
            {
                // Stays null unless live data exists and serializes to a non-null value.
                uiPersistData = null;

                FPResult result = new FPResult();

                if (_uiPersistData != null)
                    uiPersistData = _uiPersistData.CollectAllUIPeristData();

                if (uiPersistData == null)
                    result.SetResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
                        "No UI Persist data.");

                return result;
            }

            #endregion ISpecView Inteface Functions

            /// <summary>
            /// Change the selected BitWidth
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void bwRadioButton_CheckedChanged(object sender, EventArgs e)
            {
                RadioButton rb = sender as RadioButton;
                if (rb != null)
                {
                    // Switching width raises CheckedChanged on both buttons, and only the newly
                    // checked one acts.
                    if (rb.Checked)
                    {
                        UInt16 qFactor = _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_Q_Factor;
                        if (rb.Name.Equals("bw16bitrb"))
                        {
                            if (_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width != 16)
                            {
                                // A Q above 15 cannot be kept at 16 bits, so the switch is refused
                                // and 32 bits is re-checked.
                                if (qFactor > 15)
                                {
                                    MessageBox.Show("Invalid QFactor for 16 bit width", "Error");
                                    // Both handlers are detached while reverting, so the revert
                                    // itself does not run this method again.
                                    bw32bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);
                                    bw16bitrb.CheckedChanged -= new System.EventHandler(bwRadioButton_CheckedChanged);

                                    bw32bitrb.Checked = true;

                                    bw16bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                                    bw32bitrb.CheckedChanged += new System.EventHandler(bwRadioButton_CheckedChanged);
                                    return;
                                }
                                // With Q below 16, the modulo leaves Q unchanged at both widths,
                                // so the integers come back equal and only the stored width
                                // changes. Q15 0x4000 stays 0x4000.
                                ConvertFilterCoeffs(qFactor, _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width, qFactor, 16);
                                _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width = 16;
                            }
                        }
                        else if (rb.Name.Equals("bw32bitrb"))
                        {
                            if (_mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width != 32)
                            {
                                // Moving to 32 bits keeps the Q factor, and any Q from 1 to 15 is
                                // valid there.
                                ConvertFilterCoeffs(qFactor, _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width, qFactor, 32);
                                _mc_fir_data.Filter_config_param_data[selectedChannelID].coef_width = 32;
                            }
                        }
                        // These run on every checked event that gets this far, even when the width
                        // was already the selected one.
                        RefreshFilterCoeffsView();
                        UpdateFilterRespGraph();
                        InitializeEQPoints();

                        IsDataModified = true;
                    }
                }
            }
            /// <summary>
            /// Converts the FIR Coefficients from the oldQFactor to the new QFactor and coefficient width
            /// </summary>
            /// <param name="oldQFactor"></param>
            /// <param name="oldCoeffWidth"></param>
            /// <param name="newQFactor"></param>
            /// <param name="newCoeffWidth"></param>
            private void ConvertFilterCoeffs(UInt16 oldQFactor, uint oldCoeffWidth, UInt16 newQFactor, uint newCoeffWidth)
            {
                // The old list is read in full, including any values beyond m_noOfTaps.
                List<int> oldValues = _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs;

                List<double> doubleValues = new List<double>();
                foreach (int tempval in oldValues)
                {
                    // Each integer is converted to its real value under the old Q and width.
                    doubleValues.Add(ConvertQFormatToDouble(tempval, oldQFactor, oldCoeffWidth));
                }
                List<int> newValues = new List<int>();
                foreach (double val in doubleValues)
                {
                    double dblVal = (double)val;
                    newValues.Add(ConvertDoubleToQUFormat(dblVal, newQFactor, newCoeffWidth));
                }
                // A new list replaces the channel's. m_intDesignFIRCoeff is not touched here, so
                // callers follow with RefreshFilterCoeffsView.
                _mc_fir_data.Filter_config_param_data[selectedChannelID].filter_coeffs = new List<int>(newValues);
            }

            #region Component Designer generated code

            /// <summary>
            /// The designer container. Dispose releases it when it was created.
            /// </summary>
            private System.ComponentModel.IContainer components = null;
            private System.Windows.Forms.ToolStrip toolStrip1;
            private System.Windows.Forms.ToolStripButton m_LoadRespToolItem;
            private System.Windows.Forms.ToolStripButton m_toolStripLoadMask;
            private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
            private System.Windows.Forms.ToolStripLabel toolStripLabel1;
            private System.Windows.Forms.ToolStripButton m_toolStripMaskEditor;
            private System.Windows.Forms.ToolStripButton tsbExportCoefficients;
            private System.Windows.Forms.ToolStripButton m_toolStripExpSimResp;
            private System.Windows.Forms.ToolStripButton m_toolStripExpEQPts;
            private System.Windows.Forms.ToolStripLabel toolStripLabel2;
            private System.Windows.Forms.ToolStripComboBox m_sampleRateComboBox;
            private System.Windows.Forms.ToolStripTextBox m_txtNoOfPaths;
            private System.Windows.Forms.ToolStripLabel toolStripLabel3;
            private System.Windows.Forms.ToolStripComboBox m_preMaskComboBox;
            private System.Windows.Forms.ToolStripButton m_toolStripImpEQPts;
            private System.Windows.Forms.ToolStripButton tsbImportCoefficients;
            private System.Windows.Forms.SplitContainer m_FirDesignEqSplitContainer;
            private System.Windows.Forms.GroupBox groupBox1;
            private System.Windows.Forms.Panel panel1;
            private System.Windows.Forms.ListView m_lstFirCoeffs;
            private System.Windows.Forms.ColumnHeader columnHeader1;
            private System.Windows.Forms.ColumnHeader columnHeader2;
            private GraphControl.GraphControl m_graphCtl;
            private GraphControl.EQGraphControl m_equalizerCtl;
            private System.Windows.Forms.SplitContainer splitContainer1;
            private System.Windows.Forms.Panel panel2;
            private System.Windows.Forms.CheckBox enableCheckBox;
            private System.Windows.Forms.Button configMaxTapsButton;
            private System.Windows.Forms.ComboBox channelComboBox;
            private System.Windows.Forms.Label ChannelLabel;
            private System.Windows.Forms.TextBox maxTapsTextbox;
            private System.Windows.Forms.Label label1;
            private System.Windows.Forms.RadioButton bw32bitrb;
            private System.Windows.Forms.RadioButton bw16bitrb;
            private System.Windows.Forms.TextBox qFactorTextBox;
            private System.Windows.Forms.Label label3;
            private System.Windows.Forms.Label label2;

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                // Only the designer container is released here.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// The designer layout wires the click, key, channel, radio, enable and help handlers,
            /// while the LostFocus handlers are wired in the constructor. The preset combo starts
            /// with plain string items, which InitializeFIRDesignView replaces for voice modules.
            /// </summary>
            private void InitializeComponent()
            {
                this.toolStrip1 = new System.Windows.Forms.ToolStrip();
                this.m_LoadRespToolItem = new System.Windows.Forms.ToolStripButton();
                this.m_toolStripLoadMask = new System.Windows.Forms.ToolStripButton();
                this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
                this.m_txtNoOfPaths = new System.Windows.Forms.ToolStripTextBox();
                this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
                this.m_sampleRateComboBox = new System.Windows.Forms.ToolStripComboBox();
                this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
                this.m_preMaskComboBox = new System.Windows.Forms.ToolStripComboBox();
                this.m_toolStripMaskEditor = new System.Windows.Forms.ToolStripButton();
                this.tsbExportCoefficients = new System.Windows.Forms.ToolStripButton();
                this.tsbImportCoefficients = new System.Windows.Forms.ToolStripButton();
                this.m_toolStripExpSimResp = new System.Windows.Forms.ToolStripButton();
                this.m_toolStripExpEQPts = new System.Windows.Forms.ToolStripButton();
                this.m_toolStripImpEQPts = new System.Windows.Forms.ToolStripButton();
                this.m_FirDesignEqSplitContainer = new System.Windows.Forms.SplitContainer();
                this.splitContainer1 = new System.Windows.Forms.SplitContainer();
                this.m_graphCtl = new GraphControl.GraphControl();
                this.groupBox1 = new System.Windows.Forms.GroupBox();
                this.panel1 = new System.Windows.Forms.Panel();
                this.m_lstFirCoeffs = new System.Windows.Forms.ListView();
                this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
                this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
                this.m_equalizerCtl = new GraphControl.EQGraphControl();
                this.panel2 = new System.Windows.Forms.Panel();
                this.qFactorTextBox = new System.Windows.Forms.TextBox();
                this.label3 = new System.Windows.Forms.Label();
                this.label2 = new System.Windows.Forms.Label();
                this.bw32bitrb = new System.Windows.Forms.RadioButton();
                this.bw16bitrb = new System.Windows.Forms.RadioButton();
                this.maxTapsTextbox = new System.Windows.Forms.TextBox();
                this.label1 = new System.Windows.Forms.Label();
                this.configMaxTapsButton = new System.Windows.Forms.Button();
                this.channelComboBox = new System.Windows.Forms.ComboBox();
                this.ChannelLabel = new System.Windows.Forms.Label();
                this.enableCheckBox = new System.Windows.Forms.CheckBox();
                this.toolStrip1.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.m_FirDesignEqSplitContainer)).BeginInit();
                this.m_FirDesignEqSplitContainer.Panel1.SuspendLayout();
                this.m_FirDesignEqSplitContainer.Panel2.SuspendLayout();
                this.m_FirDesignEqSplitContainer.SuspendLayout();
                ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
                this.splitContainer1.Panel1.SuspendLayout();
                this.splitContainer1.Panel2.SuspendLayout();
                this.splitContainer1.SuspendLayout();
                this.groupBox1.SuspendLayout();
                this.panel1.SuspendLayout();
                this.panel2.SuspendLayout();
                this.SuspendLayout();
                // 
                // toolStrip1
                // 
                this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
                this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
                this.toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
                this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.m_LoadRespToolItem,
                this.m_toolStripLoadMask,
                this.toolStripSeparator1,
                this.toolStripLabel1,
                this.m_txtNoOfPaths,
                this.toolStripLabel2,
                this.m_sampleRateComboBox,
                this.toolStripLabel3,
                this.m_preMaskComboBox,
                this.m_toolStripMaskEditor,
                this.tsbExportCoefficients,
                this.tsbImportCoefficients,
                this.m_toolStripExpSimResp,
                this.m_toolStripExpEQPts,
                this.m_toolStripImpEQPts});
                this.toolStrip1.Location = new System.Drawing.Point(0, 30);
                this.toolStrip1.Name = "toolStrip1";
                this.toolStrip1.Size = new System.Drawing.Size(1359, 25);
                this.toolStrip1.TabIndex = 1;
                // 
                // m_LoadRespToolItem
                // 
                this.m_LoadRespToolItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_LoadRespToolItem.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_LoadRespToolItem.Name = "m_LoadRespToolItem";
                this.m_LoadRespToolItem.Size = new System.Drawing.Size(122, 22);
                this.m_LoadRespToolItem.Text = "Load Initial Response";
                this.m_LoadRespToolItem.Click += new System.EventHandler(this.m_LoadRespToolItem_Click);
                // 
                // m_toolStripLoadMask
                // 
                this.m_toolStripLoadMask.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_toolStripLoadMask.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_toolStripLoadMask.Name = "m_toolStripLoadMask";
                this.m_toolStripLoadMask.Size = new System.Drawing.Size(68, 22);
                this.m_toolStripLoadMask.Text = "Load Mask";
                this.m_toolStripLoadMask.Click += new System.EventHandler(this.m_toolStripLoadMask_Click);
                // 
                // toolStripSeparator1
                // 
                this.toolStripSeparator1.Name = "toolStripSeparator1";
                this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
                this.toolStripSeparator1.Visible = false;
                // 
                // toolStripLabel1
                // 
                this.toolStripLabel1.Name = "toolStripLabel1";
                this.toolStripLabel1.Size = new System.Drawing.Size(70, 22);
                this.toolStripLabel1.Text = "No of Taps :";
                // 
                // m_txtNoOfPaths
                // 
                this.m_txtNoOfPaths.Name = "m_txtNoOfPaths";
                this.m_txtNoOfPaths.Size = new System.Drawing.Size(50, 25);
                this.m_txtNoOfPaths.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                this.m_txtNoOfPaths.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_txtNoOfPaths_KeyDown);
                // 
                // toolStripLabel2
                // 
                this.toolStripLabel2.Name = "toolStripLabel2";
                this.toolStripLabel2.Size = new System.Drawing.Size(72, 22);
                this.toolStripLabel2.Text = "Sample Rate";
                // 
                // m_sampleRateComboBox
                // 
                this.m_sampleRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.m_sampleRateComboBox.Name = "m_sampleRateComboBox";
                this.m_sampleRateComboBox.Size = new System.Drawing.Size(121, 25);
                // 
                // toolStripLabel3
                // 
                this.toolStripLabel3.Name = "toolStripLabel3";
                this.toolStripLabel3.Size = new System.Drawing.Size(78, 22);
                this.toolStripLabel3.Text = "Preset Masks:";
                // 
                // m_preMaskComboBox
                // 
                this.m_preMaskComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.m_preMaskComboBox.DropDownWidth = 300;
                this.m_preMaskComboBox.Items.AddRange(new object[] {
                "None",
                "Send_UMTS_Handset_Headset_Narrowband",
                "Reiceve_UMTS_Handset_Headset_Narrowband",
                "Send_UMTS_Speaker_Narrowband",
                "Reiceve_UMTS_Speaker_Narrowband",
                "Send_UMTS_Handset_Headset_Wideband",
                "Reiceve_UMTS_Handset_Headset_Wideband",
                "Send_UMTS_Speaker_Wideband",
                "Reiceve_UMTS_Speaker_Wideband",
                "Send_CDMA",
                "Reiceve_CDMA"});
                this.m_preMaskComboBox.Name = "m_preMaskComboBox";
                this.m_preMaskComboBox.Size = new System.Drawing.Size(121, 25);
                // 
                // m_toolStripMaskEditor
                // 
                this.m_toolStripMaskEditor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_toolStripMaskEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_toolStripMaskEditor.Name = "m_toolStripMaskEditor";
                this.m_toolStripMaskEditor.Size = new System.Drawing.Size(73, 22);
                this.m_toolStripMaskEditor.Text = "Mask Editor";
                this.m_toolStripMaskEditor.Click += new System.EventHandler(this.m_toolStripMaskEditor_Click);
                // 
                // tsbExportCoefficients
                // 
                this.tsbExportCoefficients.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.tsbExportCoefficients.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.tsbExportCoefficients.Name = "tsbExportCoefficients";
                this.tsbExportCoefficients.Size = new System.Drawing.Size(110, 22);
                this.tsbExportCoefficients.Text = "Export Coefficients";
                this.tsbExportCoefficients.Click += new System.EventHandler(this.tsbExportCoefficients_Click);
                // 
                // tsbImportCoefficients
                // 
                this.tsbImportCoefficients.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.tsbImportCoefficients.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.tsbImportCoefficients.Name = "tsbImportCoefficients";
                this.tsbImportCoefficients.Size = new System.Drawing.Size(113, 22);
                this.tsbImportCoefficients.Text = "Import Coefficients";
                this.tsbImportCoefficients.Click += new System.EventHandler(this.tsbImportCoefficients_Click);
                // 
                // m_toolStripExpSimResp
                // 
                this.m_toolStripExpSimResp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_toolStripExpSimResp.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_toolStripExpSimResp.Name = "m_toolStripExpSimResp";
                this.m_toolStripExpSimResp.Size = new System.Drawing.Size(153, 22);
                this.m_toolStripExpSimResp.Text = "Export Simulated Response";
                this.m_toolStripExpSimResp.Click += new System.EventHandler(this.m_toolStripExpSimResp_Click);
                // 
                // m_toolStripExpEQPts
                // 
                this.m_toolStripExpEQPts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_toolStripExpEQPts.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_toolStripExpEQPts.Name = "m_toolStripExpEQPts";
                this.m_toolStripExpEQPts.Size = new System.Drawing.Size(98, 22);
                this.m_toolStripExpEQPts.Text = "Export EQ Points";
                this.m_toolStripExpEQPts.Click += new System.EventHandler(this.m_toolStripExpEQPts_Click);
                // 
                // m_toolStripImpEQPts
                // 
                this.m_toolStripImpEQPts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                this.m_toolStripImpEQPts.ImageTransparentColor = System.Drawing.Color.Magenta;
                this.m_toolStripImpEQPts.Name = "m_toolStripImpEQPts";
                this.m_toolStripImpEQPts.Size = new System.Drawing.Size(101, 22);
                this.m_toolStripImpEQPts.Text = "Import EQ Points";
                this.m_toolStripImpEQPts.Click += new System.EventHandler(this.m_toolStripImpEQPts_Click);
                // 
                // m_FirDesignEqSplitContainer
                // 
                this.m_FirDesignEqSplitContainer.Location = new System.Drawing.Point(0, 55);
                this.m_FirDesignEqSplitContainer.Name = "m_FirDesignEqSplitContainer";
                this.m_FirDesignEqSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                // 
                // m_FirDesignEqSplitContainer.Panel1
                // 
                this.m_FirDesignEqSplitContainer.Panel1.AutoScroll = true;
                this.m_FirDesignEqSplitContainer.Panel1.Controls.Add(this.splitContainer1);
                // 
                // m_FirDesignEqSplitContainer.Panel2
                // 
                this.m_FirDesignEqSplitContainer.Panel2.AutoScroll = true;
                this.m_FirDesignEqSplitContainer.Panel2.Controls.Add(this.m_equalizerCtl);
                this.m_FirDesignEqSplitContainer.Size = new System.Drawing.Size(1078, 534);
                this.m_FirDesignEqSplitContainer.SplitterDistance = 258;
                this.m_FirDesignEqSplitContainer.TabIndex = 2;
                // 
                // splitContainer1
                // 
                this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
                this.splitContainer1.Location = new System.Drawing.Point(0, 0);
                this.splitContainer1.Name = "splitContainer1";
                // 
                // splitContainer1.Panel1
                // 
                this.splitContainer1.Panel1.Controls.Add(this.m_graphCtl);
                // 
                // splitContainer1.Panel2
                // 
                this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
                this.splitContainer1.Size = new System.Drawing.Size(1078, 258);
                this.splitContainer1.SplitterDistance = 738;
                this.splitContainer1.TabIndex = 1;
                // 
                // m_graphCtl
                // 
                this.m_graphCtl.Dock = System.Windows.Forms.DockStyle.Fill;
                this.m_graphCtl.GraphBackColor = System.Drawing.Color.White;
                this.m_graphCtl.GraphicParamButtonVisibillity = false;
                this.m_graphCtl.GridView = true;
                this.m_graphCtl.Location = new System.Drawing.Point(0, 0);
                this.m_graphCtl.LogView = true;
                this.m_graphCtl.LogViewButtonVisibility = true;
                this.m_graphCtl.Margin = new System.Windows.Forms.Padding(4);
                this.m_graphCtl.Name = "m_graphCtl";
                this.m_graphCtl.NoOfXTicks = 10;
                this.m_graphCtl.NoOfYTicks = 11;
                this.m_graphCtl.SetYRange = false;
                this.m_graphCtl.SetYTickPrecision = 1;
                this.m_graphCtl.ShowAxisLables = true;
                this.m_graphCtl.ShowLegends = true;
                this.m_graphCtl.ShowPlotPoints = false;
                this.m_graphCtl.Size = new System.Drawing.Size(738, 258);
                this.m_graphCtl.TabIndex = 0;
                this.m_graphCtl.XAxisLable = "Hz";
                this.m_graphCtl.XMarginSize = 40;
                this.m_graphCtl.XMax = 10000D;
                this.m_graphCtl.XMin = 20D;
                this.m_graphCtl.YAxisLable = "dB";
                this.m_graphCtl.YMarginSize = 20;
                this.m_graphCtl.YMax = 12D;
                this.m_graphCtl.YMin = -21D;
                // 
                // groupBox1
                // 
                this.groupBox1.Controls.Add(this.panel1);
                this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
                this.groupBox1.Location = new System.Drawing.Point(0, 0);
                this.groupBox1.Name = "groupBox1";
                this.groupBox1.Size = new System.Drawing.Size(336, 258);
                this.groupBox1.TabIndex = 0;
                this.groupBox1.TabStop = false;
                this.groupBox1.Text = "Fir Coefficients";
                // 
                // panel1
                // 
                this.panel1.Controls.Add(this.m_lstFirCoeffs);
                this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
                this.panel1.Location = new System.Drawing.Point(3, 16);
                this.panel1.Name = "panel1";
                this.panel1.Size = new System.Drawing.Size(330, 239);
                this.panel1.TabIndex = 0;
                // 
                // m_lstFirCoeffs
                // 
                this.m_lstFirCoeffs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2});
                this.m_lstFirCoeffs.Dock = System.Windows.Forms.DockStyle.Fill;
                this.m_lstFirCoeffs.FullRowSelect = true;
                this.m_lstFirCoeffs.GridLines = true;
                this.m_lstFirCoeffs.Location = new System.Drawing.Point(0, 0);
                this.m_lstFirCoeffs.Name = "m_lstFirCoeffs";
                this.m_lstFirCoeffs.Size = new System.Drawing.Size(330, 239);
                this.m_lstFirCoeffs.TabIndex = 1;
                this.m_lstFirCoeffs.UseCompatibleStateImageBehavior = false;
                this.m_lstFirCoeffs.View = System.Windows.Forms.View.Details;
                // 
                // columnHeader1
                // 
                this.columnHeader1.Text = "Index";
                this.columnHeader1.Width = 65;
                // 
                // columnHeader2
                // 
                this.columnHeader2.Text = "Value";
                this.columnHeader2.Width = 127;
                // 
                // m_equalizerCtl
                // 
                this.m_equalizerCtl.BackColor = System.Drawing.Color.WhiteSmoke;
                this.m_equalizerCtl.Dock = System.Windows.Forms.DockStyle.Fill;
                this.m_equalizerCtl.FreqencyPoints = 8;
                this.m_equalizerCtl.GraphBackColor = System.Drawing.Color.White;
                this.m_equalizerCtl.GraphText = "";
                this.m_equalizerCtl.GridView = true;
                this.m_equalizerCtl.Location = new System.Drawing.Point(0, 0);
                this.m_equalizerCtl.LogView = true;
                this.m_equalizerCtl.Margin = new System.Windows.Forms.Padding(4);
                this.m_equalizerCtl.Name = "m_equalizerCtl";
                this.m_equalizerCtl.NoOfXTicks = 10;
                this.m_equalizerCtl.NoOfYTicks = 11;
                this.m_equalizerCtl.SamplingRate = 8000;
                this.m_equalizerCtl.Size = new System.Drawing.Size(1078, 272);
                this.m_equalizerCtl.TabIndex = 0;
                this.m_equalizerCtl.XMax = 4000D;
                this.m_equalizerCtl.XMin = 20D;
                this.m_equalizerCtl.YMax = 12D;
                this.m_equalizerCtl.YMin = -21D;
                // 
                // panel2
                // 
                this.panel2.Controls.Add(this.qFactorTextBox);
                this.panel2.Controls.Add(this.label3);
                this.panel2.Controls.Add(this.label2);
                this.panel2.Controls.Add(this.bw32bitrb);
                this.panel2.Controls.Add(this.bw16bitrb);
                this.panel2.Controls.Add(this.maxTapsTextbox);
                this.panel2.Controls.Add(this.label1);
                this.panel2.Controls.Add(this.configMaxTapsButton);
                this.panel2.Controls.Add(this.channelComboBox);
                this.panel2.Controls.Add(this.ChannelLabel);
                this.panel2.Controls.Add(this.enableCheckBox);
                this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
                this.panel2.Location = new System.Drawing.Point(0, 0);
                this.panel2.Name = "panel2";
                this.panel2.Size = new System.Drawing.Size(1359, 30);
                this.panel2.TabIndex = 3;
                // 
                // qFactorTextBox
                // 
                this.qFactorTextBox.Location = new System.Drawing.Point(1004, 3);
                this.qFactorTextBox.Name = "qFactorTextBox";
                this.qFactorTextBox.Size = new System.Drawing.Size(70, 20);
                this.qFactorTextBox.TabIndex = 10;
                // 
                // label3
                // 
                this.label3.AutoSize = true;
                this.label3.Location = new System.Drawing.Point(938, 3);
                this.label3.Name = "label3";
                this.label3.Size = new System.Drawing.Size(45, 13);
                this.label3.TabIndex = 9;
                this.label3.Text = "QFactor";
                // 
                // label2
                // 
                this.label2.AutoSize = true;
                this.label2.Location = new System.Drawing.Point(720, 3);
                this.label2.Name = "label2";
                this.label2.Size = new System.Drawing.Size(50, 13);
                this.label2.TabIndex = 8;
                this.label2.Text = "Bit Width";
                // 
                // bw32bitrb
                // 
                this.bw32bitrb.AutoSize = true;
                this.bw32bitrb.Location = new System.Drawing.Point(860, 3);
                this.bw32bitrb.Name = "bw32bitrb";
                this.bw32bitrb.Size = new System.Drawing.Size(56, 17);
                this.bw32bitrb.TabIndex = 7;
                this.bw32bitrb.TabStop = true;
                this.bw32bitrb.Text = "32 bits";
                this.bw32bitrb.UseVisualStyleBackColor = true;
                this.bw32bitrb.CheckedChanged += new System.EventHandler(this.bwRadioButton_CheckedChanged);
                // 
                // bw16bitrb
                // 
                this.bw16bitrb.AutoSize = true;
                this.bw16bitrb.Location = new System.Drawing.Point(790, 3);
                this.bw16bitrb.Name = "bw16bitrb";
                this.bw16bitrb.Size = new System.Drawing.Size(56, 17);
                this.bw16bitrb.TabIndex = 6;
                this.bw16bitrb.TabStop = true;
                this.bw16bitrb.Text = "16 bits";
                this.bw16bitrb.UseVisualStyleBackColor = true;
                this.bw16bitrb.CheckedChanged += new System.EventHandler(this.bwRadioButton_CheckedChanged);
                // 
                // maxTapsTextbox
                // 
                this.maxTapsTextbox.Location = new System.Drawing.Point(405, 3);
                this.maxTapsTextbox.Name = "maxTapsTextbox";
                this.maxTapsTextbox.Size = new System.Drawing.Size(71, 20);
                this.maxTapsTextbox.TabIndex = 5;
                // 
                // label1
                // 
                this.label1.Location = new System.Drawing.Point(332, 5);
                this.label1.Margin = new System.Windows.Forms.Padding(3);
                this.label1.Name = "label1";
                this.label1.Size = new System.Drawing.Size(75, 22);
                this.label1.TabIndex = 4;
                this.label1.Text = "Max Taps";
                // 
                // configMaxTapsButton
                // 
                this.configMaxTapsButton.Location = new System.Drawing.Point(493, 2);
                this.configMaxTapsButton.Name = "configMaxTapsButton";
                this.configMaxTapsButton.Size = new System.Drawing.Size(203, 23);
                this.configMaxTapsButton.TabIndex = 3;
                this.configMaxTapsButton.Text = "View All Channel Max Taps";
                this.configMaxTapsButton.UseVisualStyleBackColor = true;
                this.configMaxTapsButton.Click += new System.EventHandler(this.configMaxTapsButton_Click);
                // 
                // channelComboBox
                // 
                this.channelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.channelComboBox.FormattingEnabled = true;
                this.channelComboBox.Location = new System.Drawing.Point(159, 3);
                this.channelComboBox.Name = "channelComboBox";
                this.channelComboBox.Size = new System.Drawing.Size(167, 21);
                this.channelComboBox.TabIndex = 2;
                this.channelComboBox.SelectedIndexChanged += new System.EventHandler(this.channelComboBox_SelectedIndexChanged);
                // 
                // ChannelLabel
                // 
                this.ChannelLabel.Location = new System.Drawing.Point(99, 5);
                this.ChannelLabel.Margin = new System.Windows.Forms.Padding(6);
                this.ChannelLabel.Name = "ChannelLabel";
                this.ChannelLabel.Size = new System.Drawing.Size(62, 20);
                this.ChannelLabel.TabIndex = 1;
                this.ChannelLabel.Text = "Channel";
                this.ChannelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                // 
                // enableCheckBox
                // 
                this.enableCheckBox.Location = new System.Drawing.Point(10, 2);
                this.enableCheckBox.Name = "enableCheckBox";
                this.enableCheckBox.Size = new System.Drawing.Size(80, 25);
                this.enableCheckBox.TabIndex = 0;
                this.enableCheckBox.Text = "Enable";
                this.enableCheckBox.UseVisualStyleBackColor = true;
                this.enableCheckBox.CheckedChanged += new System.EventHandler(this.enableCheckBox_CheckedChanged);
                // 
                // MCFirSpecView
                // 
                this.AutoScroll = true;
                this.Controls.Add(this.panel2);
                this.Controls.Add(this.m_FirDesignEqSplitContainer);
                this.Controls.Add(this.toolStrip1);
                this.Name = "MCFirSpecView";
                this.Size = new System.Drawing.Size(1053, 227);
                this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FirSpecView_HelpRequested);
                this.toolStrip1.ResumeLayout(false);
                this.toolStrip1.PerformLayout();
                this.m_FirDesignEqSplitContainer.Panel1.ResumeLayout(false);
                this.m_FirDesignEqSplitContainer.Panel2.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.m_FirDesignEqSplitContainer)).EndInit();
                this.m_FirDesignEqSplitContainer.ResumeLayout(false);
                this.splitContainer1.Panel1.ResumeLayout(false);
                this.splitContainer1.Panel2.ResumeLayout(false);
                ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
                this.splitContainer1.ResumeLayout(false);
                this.groupBox1.ResumeLayout(false);
                this.panel1.ResumeLayout(false);
                this.panel2.ResumeLayout(false);
                this.panel2.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            #endregion
        }
    }
}
