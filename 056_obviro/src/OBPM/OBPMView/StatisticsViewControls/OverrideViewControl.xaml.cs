/*
 * Builds a row of combo boxes and an optional read-only override text box on a canvas, from
 * control strings fetched for one module through the online controller. It sends a command when
 * the user picks a different combo value, and keeps both in step with incoming statistics buffers.
 * Creation fills shared maps: symbol name to statistics index, symbol to its option-text-to-value
 * map, combo box by name, and a per-symbol override flag. CreateOverideCtrl must run before
 * UpdateStatisticsOverideInformation, which reads those maps. A static lock serializes drop-down
 * closes and statistics updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.OBPM.Controller;
using com.obviro.mm.avt.qact.OBPMSessionManager;

namespace OBPM.OBPMView.StatisticsViewControls
{
    /// <summary>
    /// Interaction logic for OverrideViewControl.xaml
    /// </summary>
    public partial class OverrideViewControl : UserControl
    {
        #region Constants

        /// <summary>
        /// Layout sizes for the created controls; with the override box present, the combo at
        /// position 2 starts 175 + 2 × 120 = 415 from the left.
        /// </summary>
        int OVERRIDELABEL_WIDTH = 175;
        int CTRLS_HEIGHT = 25;
        int COMBOBOX_WIDTH = 120;

        protected const String OverrideCtrlLogTag = "OverrideViewControl";
        /// <summary>
        /// Static, so every instance of this control shares one lock.
        /// </summary>
        static readonly object moniterOverrideCtrl = new object();

        #endregion

        #region Private Variables

        /// <summary>
        /// Online controller of OBPM Lib
        /// </summary>
        private IOnlineController m_OnlineController = null;

        /// <summary>
        /// Flag to indicate whether Override control exist in coupling pattern
        /// </summary>
        private bool m_bOverrideControlExists = false;

        /// <summary>
        /// Holds Ctrl name as key and Control as Value
        /// </summary>
        Dictionary<string, Control> m_CtrlCmdBoxNameCtrlIDMap = null;

        /// <summary>
        /// Holds Stat Symbol name as key and its index as value
        /// </summary>
        Dictionary<string, ushort> m_statSymbolIndexMap = null;

        /// <summary>
        /// Current module id
        /// </summary>
        private uint m_uiModuleID = 0;

        /// <summary>
        /// Reference for text Bock
        /// </summary>
        private TextBox m_txtOverrideCtrl;

        /// <summary>
        /// Holds Symbol Name as Key and Value as flag to indicate override set is done or not
        /// </summary>
        Dictionary<string, Boolean> m_dicSymbolOverrideSetFlag = null;

        /// <summary>
        /// Holds Symbol name as Key and Combo box values as Value
        /// </summary>
        Dictionary<string, Dictionary<string, ushort>> m_ctrlIDStringsValueMap = null;

        /// <summary>
        /// Variable holds previous statistics value of Override Ctrl
        /// </summary>
        int m_uiOverrideStatValue = -1;

        /// <summary>
        /// Variable stores the Current Selected Index of ComboBox Drop down Event
        /// </summary>
        int m_bComboBoxSelectionIndex = -1;

        /// <summary>
        /// variable holds EventArgs.Text of TextBock UpdateSource
        /// while OverrideCtrl event
        /// </summary>
        bool m_bOverrideText = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Conustructor
        /// </summary>
        /// <param name="onlineController">Reference to OBPM Online Controller</param>
        public OverrideViewControl(IOnlineController onlineController)
        {
            InitializeComponent();
            m_OnlineController = onlineController;
            m_CtrlCmdBoxNameCtrlIDMap = new Dictionary<string, Control>();
            m_dicSymbolOverrideSetFlag = new Dictionary<string, bool>();
            m_statSymbolIndexMap = new Dictionary<string, ushort>();
            m_ctrlIDStringsValueMap = new Dictionary<string, Dictionary<string, ushort>>();
            // Starts at -1, which compares unequal to any uint reported later, so the first
            // statistics update always draws the override text.
            m_uiOverrideStatValue = -1;
        }

        #endregion

        #region Public Members

        /// <summary>
        /// To Show or Hide the Override Ctrl Combo Boxes
        /// </summary>
        public void DisplayOverrideCtrl(bool bShow)
        {
            // Only combo boxes are in this map, so the override text box keeps its visibility;
            // Hidden still reserves the layout space.
            foreach (KeyValuePair<String, Control> keyValuePair in m_CtrlCmdBoxNameCtrlIDMap)
            {
                if (bShow)
                    keyValuePair.Value.Visibility = System.Windows.Visibility.Visible;
                else
                    keyValuePair.Value.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Create Override Ctrls
        /// </summary>
        public void CreateOverideCtrl(uint moduleID)
        {
            // The module ID is kept for later commands; once a combo box exists, CreateControls
            // builds nothing, so a later call only changes the module that commands go to.
            m_uiModuleID = moduleID;
            CreateControls();
        }

        private void CreateControls()
        {
            //Request OBPM lib to get Ovrride ctrl info
            if (m_OnlineController != null && m_CtrlCmdBoxNameCtrlIDMap.Count() == 0)
            {
                m_CtrlCmdBoxNameCtrlIDMap = new Dictionary<String, Control>();

                Dictionary<String, Dictionary<String, ushort>> dicOverrideCtrlStrings = new Dictionary<String, Dictionary<String, ushort>>();
                Dictionary<string, ushort> statSymbolIndexMap = new Dictionary<string, ushort>();
                // On success the first out map gives each symbol its option texts and their
                // numeric values, and the second gives each statistics symbol its index in the
                // statistics data.
                OBPMRESULT result = m_OnlineController.GetOverrideCtrlStringInfo(m_uiModuleID, out dicOverrideCtrlStrings, out statSymbolIndexMap);
                if (result.Result == RESULT.SUCCESS)
                {
                    m_ctrlIDStringsValueMap = dicOverrideCtrlStrings;
                    //To Check WhetherOverride Control Exists or Not
                    int ctrlIndex = 0;

                    // This pass runs before any combo box is made, so every combo gets the same
                    // left offset whatever the dictionary order.
                    foreach (var ctrls in dicOverrideCtrlStrings)
                    {
                        if (ctrls.Key.Contains("OVR_CTRL"))
                        {
                            m_bOverrideControlExists = true;
                        }
                    }

                    foreach (var ctrls in dicOverrideCtrlStrings)
                    {
                        int index = -1;
                        if (statSymbolIndexMap.ContainsKey(ctrls.Key))
                            index = statSymbolIndexMap[ctrls.Key];

                        // Symbols containing OVR_CTRL become the override text box, and only if
                        // they have a statistics index; all other symbols become combo boxes.
                        if (ctrls.Key.Contains("OVR_CTRL"))
                        {
                            if (index > -1)
                                CreateOverrideLabel(ctrls.Key);
                        }
                        else
                        {
                            // ToList copies the option texts, so removing an option in
                            // CreateComboBox leaves the stored map untouched.
                            CreateComboBox(ctrls.Key, ctrls.Value.Keys.ToList());
                        }
                        ctrlIndex++;
                        // Every symbol gets a flag, including the override symbol, which has no
                        // combo box and is skipped when flags are applied.
                        m_dicSymbolOverrideSetFlag.Add(ctrls.Key, false);
                    }
                    // Replaced only after a successful request, so a failed one keeps the previous
                    // index map.
                    m_statSymbolIndexMap = statSymbolIndexMap;
                }
            }
        }

        /// <summary>
        /// Creates Override Labbe
        /// </summary>
        /// <param name="statSymbolName"></param>
        private void CreateOverrideLabel(string statSymbolName)
        {
            m_txtOverrideCtrl = new TextBox();
            m_txtOverrideCtrl.Text = "Override:";
            m_txtOverrideCtrl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            m_txtOverrideCtrl.Margin = new System.Windows.Thickness(0, 2, 0, 0);
            m_txtOverrideCtrl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            m_txtOverrideCtrl.Visibility = System.Windows.Visibility.Visible;
            m_txtOverrideCtrl.Width = OVERRIDELABEL_WIDTH;
            m_txtOverrideCtrl.Height = (CTRLS_HEIGHT + 1);
            m_txtOverrideCtrl.FontSize = 11;
            m_txtOverrideCtrl.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
            m_txtOverrideCtrl.IsReadOnly = true;
            // The Uid carries the symbol name, which UpdateStatisticsOverideInformation uses to
            // find this box's statistics index; if several symbols create a box, the field keeps
            // the last one.
            m_txtOverrideCtrl.Uid = statSymbolName;
            m_txtOverrideCtrl.FontWeight = FontWeights.Bold;
            m_OverrideCtlsCanvas.Children.Add(m_txtOverrideCtrl);
        }

        /// <summary>
        /// Creates ComboBox For Ctrls
        /// </summary>
        /// <param name="name"></param>
        /// <param name="cmbBoxValues"></param>
        private void CreateComboBox(string name, List<String> cmbBoxValues)
        {
            // Position comes from how many combos are already registered, so creation order is
            // left-to-right order; without the override box the second combo starts at 5 + 1 × 120
            // = 125, and a width of 116 leaves a 4-unit gap.
            int ctrlIndex = m_CtrlCmdBoxNameCtrlIDMap.Count();

            ComboBox cmbBox = new ComboBox();
            cmbBox.Name = name;
            cmbBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            int marginLeft = 0;
            if (m_bOverrideControlExists)
                marginLeft = OVERRIDELABEL_WIDTH + (ctrlIndex * COMBOBOX_WIDTH);
            else
                marginLeft = 5 + (ctrlIndex * COMBOBOX_WIDTH);
            cmbBox.Margin = new System.Windows.Thickness(marginLeft, 4, 0, 0);
            cmbBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            cmbBox.Visibility = System.Windows.Visibility.Visible;
            cmbBox.Width = (COMBOBOX_WIDTH - 4);
            cmbBox.Height = CTRLS_HEIGHT;
            cmbBox.FontSize = 12;
            cmbBox.DropDownOpened += new EventHandler(ModeCtrlsCmbBox_DropDownOpened);
            cmbBox.DropDownClosed += new EventHandler(ModeCtrlsCmbBox_DropDownClosed);

            // Mode controls drop the first option that reads static in any letter case, so it
            // cannot be chosen from the list.
            if (name.Contains("_MODE"))
            {
                int index = 0;
                bool bStaticOptionPresent = false;
                int i = -1;
                foreach (var combovalue in cmbBoxValues)
                {
                    i++;
                    if (combovalue.ToLower() == "static")
                    {
                        index = i;
                        bStaticOptionPresent = true;
                        break;
                    }
                }

                if (bStaticOptionPresent && index <= cmbBoxValues.Count)
                {
                    cmbBoxValues.RemoveAt(index);
                }
            }

            for (int i = 0; i < cmbBoxValues.Count; i++)
            {
                cmbBox.Items.Insert(i, cmbBoxValues[i]);
            }

            // Disable it when only one value is available.
            if (cmbBoxValues.Count == 1)
            {
                // A single option leaves nothing to choose, so the box is shown but disabled.
                cmbBox.IsEnabled = false;
            }

            cmbBox.SelectedIndex = 0;
            // The Uid is both the key for statistics lookup and the interface name sent with
            // commands.
            cmbBox.Uid = name;

            // Add throws if a combo with the same name is already registered.
            m_CtrlCmdBoxNameCtrlIDMap.Add(name, cmbBox);
            m_OverrideCtlsCanvas.Children.Add(cmbBox);
        }


        #endregion

        #region Private Methods
        /// <summary>
        /// CallBack Method that Occurs when DditBox DropdownBox OPens
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ModeCtrlsCmbBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cmbObj = (ComboBox)sender;
            // Remembers the selection at opening so the close handler can tell whether the user
            // changed it.
            m_bComboBoxSelectionIndex = cmbObj.SelectedIndex;
        }

        /// <summary>
        /// CallBack method that Occurs when value in ComboBox of ctrls is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ModeCtrlsCmbBox_DropDownClosed(object sender, EventArgs e)
        {
            lock (moniterOverrideCtrl)
            {
                try
                {
                    ComboBox cmbObj = (ComboBox)sender;
                    // Closing without a new choice sends nothing; selections set from statistics
                    // never open the drop-down, so they send nothing either.
                    if (cmbObj.SelectedIndex != m_bComboBoxSelectionIndex)
                    {
                        // The option text is sent as is, including the added Disable Override
                        // entry.
                        String sCtrlValue = cmbObj.SelectedItem.ToString();
                        String sCtrlInterfaceName = cmbObj.Uid;
                        if (m_OnlineController != null && (sCtrlInterfaceName != String.Empty))
                        {
                            OBPMRESULT result = m_OnlineController.SendOverrideCtrlCommand(m_uiModuleID, sCtrlInterfaceName, sCtrlValue);
                            if (result.Result != RESULT.SUCCESS)
                            {
                                // A failed command is only logged; the next statistics update
                                // reselects the option that matches the reported value.
                                Logger.Instance.Log(LogMsgTypes.Error, OverrideCtrlLogTag, "SendCtrl UnSuccessful");
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Log(LogMsgTypes.Error, OverrideCtrlLogTag, "ModeCtrlsCmbBox_SelChangedEvent" + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Display method to update combo box
        /// </summary>
        /// <param name="ovrcontrolValue"></param>
        void DisplayOverrideText(uint ovrcontrolValue)
        {
            List<String> statnames = new List<string>();

            // Reads the options under the exact key OVR_CTRL; a missing key throws and is logged
            // by the calling update.
            Dictionary<string,ushort> ctrlkeys = m_ctrlIDStringsValueMap["OVR_CTRL"];
            bool isOverrideObsolte = false;

            // Two encodings are handled: if any option name contains _OVERRIDE, the value is
            // treated as a bit mask over those options; otherwise it must equal one option's
            // value.
            foreach ( KeyValuePair<string,ushort> data in ctrlkeys)
            {
                string ctrlName = data.Key;
                if (ctrlName.Contains("_OVERRIDE"))
                {
                    isOverrideObsolte= true;
                    break;
                }
            }


            if (isOverrideObsolte)
            {
                foreach (KeyValuePair<string, ushort> data in ctrlkeys)
                {
                    string ctrlName = data.Key;

                    if (ctrlName.Contains("_OVERRIDE"))
                    {
                        // For options GAIN_OVERRIDE = 1 and MODE_OVERRIDE = 4, a value of 5 sets
                        // both bits, giving GAIN and MODE and the text Override : GAIN,MODE.
                        bool retvalue = Convert.ToBoolean(ovrcontrolValue & data.Value);

                        if (retvalue)
                        {
                            String statName = ctrlName.Replace("_OVERRIDE", "");
                            statnames.Add(statName);
                        }
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<string, ushort> data in ctrlkeys)
                {
                    // Every option whose value equals the reported one is listed, so options
                    // sharing a value all appear.
                    if (data.Value == ovrcontrolValue)
                    {
                        statnames.Add(data.Key);
                    }
                }
            }

            if (statnames.Count > 0)
            {
                // Names are joined with commas and no spaces; with no names the text ends after
                // the colon.
                string overrideString = "";
                foreach (string name in statnames)
                {
                    if (overrideString != string.Empty)
                    {
                        overrideString += ",";
                    }
                    overrideString += name;
                }

                m_txtOverrideCtrl.Text = "Override : " + overrideString;
            }
            else
                m_txtOverrideCtrl.Text = "Override : ";


                //To enable disable dropdown set override menu item items
                List<String> lstStatNames = m_dicSymbolOverrideSetFlag.Keys.ToList();
                // Flags are reset, then set for every symbol whose name contains a reported name;
                // this is a substring test, so GAIN also flags a symbol such as GAIN_MODE.
                if (statnames.Count() > 0)
                {
                    foreach (string name in lstStatNames)
                    {
                        m_dicSymbolOverrideSetFlag[name] = false;
                    }
                    foreach (string statName in statnames)
                    {
                        foreach (string name in lstStatNames)
                        {
                            if (name.Contains(statName))
                                m_dicSymbolOverrideSetFlag[name] = true;
                        }
                    }
                }

                else
                {
                    foreach (string name in lstStatNames)
                    {
                        m_dicSymbolOverrideSetFlag[name] = false;
                    }
                }
         }

        /// <summary>
        /// To Enable/Disable Override Menu Item for Each comboBox according to OverrideFlag
        /// </summary>
        void AddDisableOverrideinComboBox()
        {
            // Matches flags to combo boxes by name. A true flag appends one Disable Override entry
            // at the end of the list, a false flag removes it, and symbols without a combo box are
            // skipped.
            foreach (var comboNameFlagMap in m_dicSymbolOverrideSetFlag)
            {
                foreach (var comboNameMap in m_CtrlCmdBoxNameCtrlIDMap)
                {
                    if (comboNameMap.Key == comboNameFlagMap.Key)
                    {
                        ComboBox cmbBox = (ComboBox)comboNameMap.Value;
                        bool cmbItemsContains = cmbBox.Items.Contains("Disable Override");

                        if (comboNameFlagMap.Value == true)
                        {
                            if (!cmbItemsContains)
                            {
                                cmbBox.Items.Add("Disable Override");
                            }
                        }
                        else
                        {
                            if (cmbItemsContains)
                            {
                                cmbBox.Items.Remove("Disable Override");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates statistics data to statistics view
        /// </summary>
        /// <param name="statData">Reference to data obtained from OBPM</param>      
        public void UpdateStatisticsOverideInformation(uint statID, byte[] statData)
        {
            // Shares the lock with the drop-down close handler, so a command send and a statistics
            // update never interleave.
            lock (moniterOverrideCtrl)
            {
                try
                {

                    // The indexes held in m_statSymbolIndexMap address entries of this list; an
                    // index past its end throws and is logged.
                    List<uint> retUintData = KymeraUtilityFun.ConvertByteArrtoUInt32Arr(statData);

                    //To Update Override Ctrl
                    if (m_txtOverrideCtrl != null)
                    {
                        string overrideControlName = m_txtOverrideCtrl.Uid;
                        if (m_statSymbolIndexMap.ContainsKey(overrideControlName))
                        {
                            int overideCtrlIndex = m_statSymbolIndexMap[overrideControlName];
                            {
                                uint overrideCtrl = retUintData[overideCtrlIndex];
                                // Text and menus are rebuilt only when the override value has
                                // changed since the last update.
                                if (m_uiOverrideStatValue != overrideCtrl)
                                {
                                    m_uiOverrideStatValue = (int)overrideCtrl;
                                    DisplayOverrideText(overrideCtrl);
                                    // Runs after DisplayOverrideText because it reads the flags
                                    // that method has just set.
                                    AddDisableOverrideinComboBox();
                                }
                            }
                        }
                    }

                    // Update Combo Box
                    foreach (KeyValuePair<string, Control> keyValuePair in m_CtrlCmdBoxNameCtrlIDMap)
                    {
                        string key = keyValuePair.Key;
                        ComboBox cmbBox = (ComboBox)keyValuePair.Value;
                        if (m_statSymbolIndexMap.ContainsKey(cmbBox.Uid))
                        {
                            int index = m_statSymbolIndexMap[cmbBox.Uid];
                            {
                                uint value = retUintData[index];
                                Dictionary<string, ushort> map;
                                if (m_ctrlIDStringsValueMap.TryGetValue(key, out map))
                                {
                                    ushort selectedValue;
                                    // Reselects only when the shown option does not already stand
                                    // for the reported value: nothing is selected, the text is not
                                    // in the map (such as Disable Override), or the value differs.
                                    // For a map {Auto = 0, Manual = 1} showing Auto with a
                                    // reported 1, Manual gets selected.
                                    if (cmbBox.SelectedItem == null || !map.TryGetValue(cmbBox.SelectedItem.ToString(), out selectedValue) || selectedValue != value)
                                    {
                                        foreach (var data in map)
                                        {
                                            if (data.Value == value)
                                            {
                                                // The first option with that value wins; if that
                                                // text was removed from the box, such as static,
                                                // IndexOf gives -1 and the selection is cleared.
                                                cmbBox.SelectedIndex = cmbBox.Items.IndexOf(data.Key);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the update where it happened and is only logged, so
                    // changes already made in this call stay.
                    Logger.Instance.Log(LogMsgTypes.Error, OverrideCtrlLogTag, "ModeCtrlsCmbBox_SelChangedEvent" + ex.ToString());
                }
            }
        }

        public void CloseView()
        {

        }
        #endregion
    }
}
