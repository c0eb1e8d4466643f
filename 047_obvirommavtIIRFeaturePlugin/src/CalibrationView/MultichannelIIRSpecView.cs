/*
 * Gives the multichannel IIR calibration view. It keeps one IIRVariables snapshot per channel and
 * swaps the single set of inherited editing fields (graphs, coefficient lists, equalizer points
 * and parametric band data) in and out as the channel combo box changes. UpdatePayloadToView reads
 * the channel sequence from the configuration interface in the instance XML on its first
 * successful call, then calls initialize, which builds the per-channel lists and inserts a toolbar
 * with a copy button. A channel switch saves the shown channel into its slot, moves
 * m_iirEnableNode and m_iirParamNode to the new channel's STRUCT, and loads the new slot into the
 * display. UpdateXmlInstanceFromUIValues writes coefficients and shift factors back, records
 * per-channel persist data, and copies the current channel to all others when the copy button has
 * set a flag; InitializeUIData restores stored data keyed by 1-based channel number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.GenericControls.ChannelConfigDlgView;
using GraphControl;
using obviro.mm.avt.IIRCustomControls.ParametricEQ;
using obviro.mm.avt.GenericControls.Utility;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.IIRFeaturePlugin.Model;
using Utils = obviro.mm.avt.GenericControls.Utility.XmlParser.Utils;
using IIRViewMode = ResourcesLibrary.Utils.IIRViewMode;

namespace obviro.mm.avt.IIRFeaturePlugin.CalibrationView
{
    /// <summary>
    /// Per-channel state is held in parallel lists indexed by the 0-based position in
    /// m_ChannelSelection, while persisted UI data and InstanceViewList use that position plus one,
    /// so index 0 in the lists is key 1 in the dictionaries.
    /// </summary>
    internal class MultichannelIIRSpecView : IIRSpecView
    {
        /// <summary>
        /// Position in m_ChannelSelection of the channel whose data is loaded into the inherited
        /// fields; the selection handler compares the new index with it to detect a real change and
        /// saves the outgoing data into this slot.
        /// </summary>
        private int curr_channel;
        /// <summary>
        /// Snapshot built by UpdatePersistdata during an IIR8960 write to the XML and handed out by
        /// GetUpdatedPersistdata; it stays null until the first such write.
        /// </summary>
        private Tuple<uint, IIRPersistData> m_persistData;
        /// <summary>
        /// One entry per channel, in the same order as the combo box items; created in initialize
        /// and replaced element by element when a calibration is copied to all channels.
        /// </summary>
        List<IIRVariables> iirVariablesList;
        /// <summary>
        /// Set by initialize so that UpdatePayloadToView parses the channel sequence only once, on
        /// its first successful payload.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Copied into each channel's IIRVariables when that channel is loaded for display.
        /// </summary>
        private bool m_blnIsMaskLoadedFromEditor;
        List<bool> m_isMaskLoadedFromEditorList;
        /// <summary>
        /// Read after a channel switch: when true the initial response is reloaded, otherwise the
        /// graph's Y axis is reset to the fixed -21 to 12 range.
        /// </summary>
        private bool m_blnIsInitialRespLoaded;
        List<bool> m_isInitialRespLoadedList;
        /// <summary>
        /// The new modifier hides a base member with the same name, so OCTAVEORDER and the saves
        /// into m_intNthOctaveOrder read this field and not the base class's one.
        /// </summary>
        private new NTHORDER m_currNthOctaveOrder;
        /// <summary>
        /// Filled with one LINEAR entry per channel in initialize.
        /// </summary>
        List<NTHORDER> nthOrderList;
        /// <summary>
        /// Maps channel type ids to display names; each combo item is built as name + "(" + id +
        /// ")", which GetSelectedChannelID parses back, and an id missing from the map throws
        /// KeyNotFoundException when the item is built.
        /// </summary>
        Dictionary<uint, string> _deviceChannelMappings;
        /// <summary>
        /// Created in AddControls; its click sets m_ReplicateCalibFlag.
        /// </summary>
        Button m_ReplicateCalibBtn;
        /// <summary>
        /// Toolbar row built in AddControls that replaces enablePanel.
        /// </summary>
        TableLayoutPanel m_EnableTableControl;
        /// <summary>
        /// Set by the copy button, and read and cleared by the next UpdateXmlInstanceFromUIValues;
        /// the finally block clears it even when the copy throws.
        /// </summary>
        private bool m_ReplicateCalibFlag;
        private NTHORDER OCTAVEORDER
        {
            get { return m_currNthOctaveOrder; }
        }

        /// <summary>
        /// Per-channel stored value of the inherited m_dataHasBeenSet flag; the selection handler
        /// swaps it on each channel change, and InitializeUIData sets it to true for every channel
        /// that has stored UI data.
        /// </summary>
        List<bool> m_dataHasBeenSetList;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Compared as a string with each interface's I_id attribute, so the text must match
        /// exactly, including case and leading zeros.
        /// </summary>
        private String PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM = "0x0001031E";
        /// <summary>
        /// Keyed by 1-based channel number; true means the channel was last persisted or restored
        /// in parametric view, false in Yule Walker view. UpdatePersistdata and InitializeUIData
        /// add entries, and the channel switch and EQPointsInit read them to choose the view and
        /// the equalizer source.
        /// </summary>
        Dictionary<int, bool> InstanceViewList = new Dictionary<int, bool>();

        /// <summary>
        /// All arguments except the channel name map are passed on to IIRSpecView. The combo box
        /// exists after InitializeComponent but has no items until initialize runs from
        /// UpdatePayloadToView.
        /// </summary>
        public MultichannelIIRSpecView(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap,
            IWinformSpecViewHolder winformSpecViewHolder, List<uint> samplingRatesList
            , string moduleName, MODULE_TYPE moduleType, IIRViewMode modetype, bool isRTC, Dictionary<uint, string> deviceChannelMappings)
            : base(utilsInstance, interfaceIdToDefMap, winformSpecViewHolder, samplingRatesList, moduleName, moduleType, modetype, isRTC)
        {
            // Must run before any use of m_ChannelSelection or m_label, because both are created
            // there.
            InitializeComponent();
            // Fixes the version to IIR8960, so the _8k coefficient path and the XML write-back in
            // UpdateXmlInstanceFromUIValues are the ones that run.
            m_vers = IIRSpecView.Version.IIR8960;
            _deviceChannelMappings = deviceChannelMappings;
        }

        /// <summary>
        /// Collects the ids of the listed channels, lets the user choose new channel types in
        /// ChannelConfigDlg, rebuilds the combo box from them, moves the display to channel 0,
        /// writes the new ids into the XML through UpdateData and raises the data-changed event.
        /// </summary>
        public override void ModifyChannelListOnClickChangeChannelInfoButton()
        {
            List<uint> selectedChannels = new List<uint>();
            List<uint> selectedTypes = new List<uint>();
            // Each item has the form "name(id)", so GetSelectedChannelID returns the id in the
            // parentheses; for example "Left(3)" gives 3.
            foreach (string item in m_ChannelSelection.Items)
            {
                selectedChannels.Add((uint)GetSelectedChannelID(item));
            }
           
            // The dialog is given the full name map, the ids now listed and their count.
            ChannelConfigDlg chanconfigdlg = new ChannelConfigDlg(_deviceChannelMappings, selectedChannels, (uint)selectedChannels.Count);

            // ShowDialog is compared with true, so only an accepted dialog rebuilds the list; any
            // other result leaves selectedTypes empty.
            if (chanconfigdlg.ShowDialog() == true)
            {
                int i;
                for (i = 0; i < chanconfigdlg.ChannelTypesList.Count; i++)
                {
                    selectedTypes.Add(chanconfigdlg.ChannelTypesList[i].Id);
                }

                m_ChannelSelection.Items.Clear();
                
                foreach ( uint id in selectedTypes)
                {
                    // Items are rebuilt in the same "name(id)" form, so GetSelectedChannelID keeps
                    // working on them; an id missing from the map throws here.
                    string name = _deviceChannelMappings[id] + "(" + id + ")";
                    m_ChannelSelection.Items.Add(name);
                }

                // When the dialog returns no types the combo box stays empty and curr_channel and
                // numberofChannels keep their old values.
                if (m_ChannelSelection.Items.Count > 0)
                {
                    // The handler is detached while the selection is forced to 0 and then run
                    // once, so the channel shown so far is saved and the XML nodes and display
                    // move to channel 0.
                    m_ChannelSelection.SelectedIndexChanged -= m_ChannelSelection_SelectedIndexChanged;
                    m_ChannelSelection.SelectedIndex = 0;
                    m_ChannelSelection.SelectedIndexChanged += m_ChannelSelection_SelectedIndexChanged;
                    // If curr_channel was already 0, the handler sees no change and returns
                    // without saving or reloading anything.
                    m_ChannelSelection_SelectedIndexChanged(m_ChannelSelection, EventArgs.Empty);

                    // Only the count and the combo items change here; iirVariablesList and the
                    // other per-channel lists keep the size that initialize gave them.
                    numberofChannels = selectedTypes.Count;
                    curr_channel = m_ChannelSelection.SelectedIndex;
                }

            }
            // This runs even when the dialog was not accepted; selectedTypes is then empty, so
            // UpdateData writes no values, but the data-changed event is still raised.
            UpdateData(selectedTypes);
            RaiseDataChangedEvent();
        }

        /// <summary>
        /// Writes the new channel ids, in order, into the second child of each matching interface
        /// under curInstance. Under the interfaces whose I_id is 0x0001031C or 0x0001031D the
        /// entries start at position 0; under the 0x0001031E interface position 0 is skipped and
        /// the entries start at 1. In each entry, the value attribute of the first child gets the
        /// id. Example: sequence [3, 5] gives "3" and "5" at positions 0 and 1 in the first case,
        /// and at positions 1 and 2 in the second.
        /// </summary>
        private void UpdateData(List<uint> channelSequence)
        {
            int j = 0;
            // Each child of curInstance is cast to XmlElement and read for an I_id attribute, so
            // every child must be an element that carries that attribute.
            foreach (XmlElement element in curInstance.ChildNodes)
            {
                if ((element.Attributes["I_id"].Value == "0x0001031C") || (element.Attributes["I_id"].Value == "0x0001031D"))
                {
                    XmlNode data = element.ChildNodes.Item(1);
                    int i = 0;
                    foreach (uint channel in channelSequence)
                    {
                        // Ids are written as decimal strings with ToString, whatever format the
                        // old value had.
                        data.ChildNodes[i].FirstChild.Attributes["value"].Value = channel.ToString();
                        i++;
                    }
                    continue;
                }
                else if (element.Attributes["I_id"].Value == "0x0001031E")
                {
                    XmlNode temp = element.ChildNodes.Item(1);
                    int i = 1;
                    foreach (uint channel in channelSequence)
                    {
                        temp.ChildNodes[i].FirstChild.Attributes["value"].Value = channel.ToString();
                        i++;
                    }
                }
                
            }
        }
  
        /// <summary>
        /// Loads one channel's snapshot into the base fields that the rest of the view works on,
        /// rebuilds the graph list, recomputes coefficients from the XML for the current version,
        /// and then rebuilds the equalizer and the parametric control. Callers must have moved
        /// m_iirParamNode and m_iirStage to this channel first, because the coefficients and the
        /// band count come from them.
        /// </summary>
        private void InitializeActiveIIRParameterstoDisplay(IIRVariables iirVariables, int channel_num)
        {
            iirVariables.m_blnIsMaskLoadedFromEditor = m_blnIsMaskLoadedFromEditor;
            iirVariables.m_blnIsInitialRespLoaded = m_blnIsInitialRespLoaded;

            //remove the existing graphs from the list in the graph control
            m_graphCtl.ClearGraphs();

            //include relavent graphs for the current mode
            m_graphCtl.AddGraph(iirVariables.m_IIRGraph);

            // Each channel has its own set of five Graph objects, so the graph control shows only
            // the selected channel's curves.
            m_graphCtl.AddGraph(iirVariables.m_IIRUpperMask);
            m_graphCtl.AddGraph(iirVariables.m_IIRLowerMask);
            m_graphCtl.AddGraph(iirVariables.m_IIRSimRespGraph);
            m_graphCtl.AddGraph(iirVariables.m_IIRInitialRespGraph);

            //assigning data to the global variables that refer to the current mode
            m_IIRGraph = iirVariables.m_IIRGraph;
            m_IIRUpperMask = iirVariables.m_IIRUpperMask;
            m_IIRLowerMask = iirVariables.m_IIRLowerMask;
            m_IIRSimRespGraph = iirVariables.m_IIRSimRespGraph;
            m_IIRInitialRespGraph = iirVariables.m_IIRInitialRespGraph;

            // These are reference assignments: the base fields and the snapshot share the same
            // list objects, so edits made while this channel is shown land in iirVariablesList
            // directly. That is why the selection handler copies back only the equalizer points
            // and the parametric data.
            m_intDesignIIRCoeff = iirVariables.m_intDesignIIRCoeff;
            m_lstRelFreqArr = iirVariables.m_lstRelFreqArr;
            m_lstRelGainArr = iirVariables.m_lstRelGainArr;
            // The equalizer lists are copied element by element into the base's own list objects
            // instead, so they must be saved back explicitly on the next channel switch.
            m_lstEQFreqArr.Clear();
            m_lstEQFreqArr.AddRange(iirVariables.m_lstEQFreqArr.ToArray());
            m_lstEQGrainArr.Clear();
            m_lstEQGrainArr.AddRange(iirVariables.m_lstEQGrainArr.ToArray());

            m_shiftFactor = iirVariables.m_shiftFactor;
            m_lstInitialRespFreqArr = iirVariables.m_lstInitialRespFreqArr;
            m_lstInitialRespGainArr = iirVariables.m_lstInitialRespGainArr;
            m_lstOrgInitialRespFreqArr = iirVariables.m_lstOrgInitialRespFreqArr;
            m_lstOrgInitialRespGainArr = iirVariables.m_lstOrgInitialRespGainArr;
            m_lstFreqOfFilterResp = iirVariables.m_lstFreqOfFilterResp;
            m_lstGainOfFilterResp = iirVariables.m_lstGainOfFilterResp;

            m_iirMask = iirVariables.m_iirMask;
            // Only these three fields are copied into the existing m_PEQdata; the object itself is
            // kept.
            m_PEQdata.m_MBNumBands = iirVariables.PEQdata.m_MBNumBands;
            m_PEQdata.m_SampleRate = iirVariables.PEQdata.m_SampleRate;
            m_PEQdata.m_minX = iirVariables.PEQdata.m_minX;
            // m_PEdata is rebuilt with m_iirStage bands, and the loop reads that many entries from
            // the snapshot's PEdata, which must be non-null and at least that long; the selection
            // handler creates one when it is missing.
            m_PEdata = new PEData(m_iirStage);
            for (int i = 0; i < m_iirStage; i++)
            {
                m_PEdata.m_bEnable[i] = iirVariables.PEdata.m_bEnable[i];
                m_PEdata.m_MBFrePoints[i] = iirVariables.PEdata.m_MBFrePoints[i];
                m_PEdata.m_PreGain[i] = iirVariables.PEdata.m_PreGain[i];
                m_PEdata.m_MBGainPoints[i] = iirVariables.PEdata.m_MBGainPoints[i];
                m_PEdata.m_MBQFactor[i] = iirVariables.PEdata.m_MBQFactor[i];
                m_PEdata.m_FilterType[i] = iirVariables.PEdata.m_FilterType[i];
            }

            // The graphs are redrawn before the coefficients are recomputed, and
            // UpdateRespGraphicForCoeffs then updates the response from the new values.
            m_graphCtl.Refresh();

            // Recomputes the coefficient list and the shift factors from m_iirParamNode, which at
            // this point points at the selected channel's STRUCT.
            if (m_vers == Version.IIR7x30)
            {
                UpdateCoeffsFromCalData_7x30();
                UpdateRespGraphicForCoeffs();
            }
            else if(m_vers == Version.IIR8960)
            {
                UpdateCoeffsFromCalData_8k();
                UpdateRespGraphicForCoeffs();
            }

            //initializing datasource for overlay graph equalizer control
            if (m_dataHasBeenSet == false)
            {
                // A channel whose data flag is false gets its equalizer points reinitialized
                // before the branch below.
                InitializeEQPoints();
            }

            //update the environment when UscasePopulateButton is not clicked
            if (iirVariables.m_lstEQFreqArr.Count == 0 || iirVariables.m_lstEQGrainArr.Count == 0)
            {
                // The handler is detached so that Reset and Refresh run without calling
                // m_equalizerCtl_FreqAmplitudeValuesChanged, and it is reattached before
                // InitializeEQPoints.
                m_equalizerCtl.FreqGainValuesChanged -= m_equalizerCtl_FreqAmplitudeValuesChanged;

                m_equalizerCtl.Reset();
                m_equalizerCtl.Refresh();

                m_equalizerCtl.FreqGainValuesChanged += m_equalizerCtl_FreqAmplitudeValuesChanged;
                InitializeEQPoints();

                if (m_isParametric)
                {
                    UpdatePEQBands();
                }
            }
            else
            {
                // The point count is set before the data so the control is sized for the arrays
                // passed next.
                m_equalizerCtl.FreqencyPoints = iirVariables.m_lstEQFreqArr.Count;
                m_equalizerCtl.SetEqualizerData(iirVariables.m_lstEQFreqArr.ToArray(), iirVariables.m_lstEQGrainArr.ToArray(), false);
                m_equalizerCtl.Refresh();
            }

            
            if (m_isParametric)
            {
                // The parametric control is refreshed from the snapshot's PEdata and not from the
                // m_PEdata copy built above.
                PEQCtl.UpdateControlData(iirVariables.PEdata);
                Refresh_Peq(false);
            }
        }
        /// <summary>
        /// Does nothing when the index is unchanged. Otherwise it moves the enable node, saves the
        /// outgoing channel's equalizer and parametric data, moves the parameter node and reads the
        /// new stage count, restores the data flag, makes sure PEdata exists, loads the display,
        /// restores the pre-mask choice and the Y axis, and finally sets curr_channel and the view
        /// kind. The order matters: the save uses the outgoing channel's m_iirStage, and the load
        /// needs the new nodes.
        /// </summary>
        private void m_ChannelSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox channeldropdown = (ComboBox)sender;
            int sel_channel = channeldropdown.SelectedIndex;
            int prev_channel = this.curr_channel;
            if (sel_channel != prev_channel)
            {
                m_curChannel = sel_channel;
                // m_iirEnableNode is an element inside one channel's STRUCT, so its grandparent is
                // the container holding all channel STRUCTs; when no STRUCT has the new index the
                // old enable node is kept.
                XmlNode rootstruct = m_iirEnableNode.ParentNode.ParentNode;
                XmlNode childstruct = rootstruct.SelectSingleNode("STRUCT[@index='" + sel_channel + "']");
                if (childstruct != null)
                {
                    m_iirEnableNode = childstruct.SelectSingleNode("STRUCT_ELEMENT[@name='enable']");
                }
                String EnableValue = m_iirEnableNode.Attributes["value"].Value;
                // The raw attribute text decides the state: a value such as "0" or "0x0" unchecks
                // the box, while "0x1" checks it.
                if (EnableValue.EndsWith("0"))
                {
                    m_iirEnabled = false;
                    enableCheckBox.Checked = false;
                }
                else
                {
                    m_iirEnabled = true;
                    enableCheckBox.Checked = true;
                }

                //saving the values into variables

                //2.Data being saved to the temporary IIR variable :iirVariable class wise.
                iirVariablesList[prev_channel].m_lstEQFreqArr.Clear();
                foreach (uint item in m_lstEQFreqArr)
                {
                    iirVariablesList[prev_channel].m_lstEQFreqArr.Add(item);
                }

                iirVariablesList[prev_channel].m_lstEQGrainArr.Clear();
                foreach (float value in m_lstEQGrainArr)
                {
                    float item = (float)value;
                    iirVariablesList[prev_channel].m_lstEQGrainArr.Add(item);
                }

                iirVariablesList[prev_channel].m_intNthOctaveOrder = OCTAVEORDER;
                iirVariablesList[prev_channel].m_blnIsMaskLoadedFromEditor = m_blnIsInitialRespLoaded;
                iirVariablesList[prev_channel].m_blnIsInitialRespLoaded = m_blnIsInitialRespLoaded;
                iirVariablesList[prev_channel].m_intPreMaskSelectedIndex = m_preMaskComboBox.SelectedIndex;
                // Keeps the outgoing channel's data flag so that it can be restored when the user
                // comes back to that channel.
                m_dataHasBeenSetList[prev_channel] = m_dataHasBeenSet;
                iirVariablesList[prev_channel].PEQdata.m_MBNumBands = m_PEQdata.m_MBNumBands;
                iirVariablesList[prev_channel].PEQdata.m_SampleRate = m_PEQdata.m_SampleRate;
                iirVariablesList[prev_channel].PEQdata.m_minX = m_PEQdata.m_minX;
                // A fresh PEData is built so that the slot does not share arrays with m_PEdata,
                // which is replaced during the load.
                iirVariablesList[prev_channel].PEdata = new PEData(m_iirStage);
                for (int i = 0; i < m_iirStage; i++)
                {
                    iirVariablesList[prev_channel].PEdata.m_bEnable[i] = m_PEdata.m_bEnable[i];
                    iirVariablesList[prev_channel].PEdata.m_MBFrePoints[i] = m_PEdata.m_MBFrePoints[i];
                    iirVariablesList[prev_channel].PEdata.m_PreGain[i] = m_PEdata.m_PreGain[i];
                    iirVariablesList[prev_channel].PEdata.m_MBGainPoints[i] = m_PEdata.m_MBGainPoints[i];
                    iirVariablesList[prev_channel].PEdata.m_MBQFactor[i] = m_PEdata.m_MBQFactor[i];
                    iirVariablesList[prev_channel].PEdata.m_FilterType[i] = m_PEdata.m_FilterType[i];
                }
                // The parameter node's parent holds one STRUCT per channel; when no STRUCT has the
                // selected index, SelectSingleNode returns null and the next line throws, so every
                // combo position needs a matching STRUCT.
                rootstruct = m_iirParamNode.ParentNode;
                m_iirParamNode = rootstruct.SelectSingleNode("STRUCT[@index='" + sel_channel + "']");
                XmlNode bqparamstagecnt = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']");
               if (bqparamstagecnt != null)
               {
                    String strval = bqparamstagecnt.Attributes["value"].Value;
                    // Values with a "0x" prefix are parsed as hex and others as decimal; for
                    // example "0x5" and "5" both give 5, and any other text makes Int16.Parse
                    // throw FormatException.
                    if (strval.StartsWith("0x"))
                        m_iirStage = Int16.Parse(strval.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        m_iirStage = Int16.Parse(strval);
                    // Keeps the stage combo box in step with the new channel's stage count.
                    m_stageComboBox.Text = m_iirStage.ToString();
                }
                m_dataHasBeenSet = m_dataHasBeenSetList[sel_channel];

                // A channel that has never been shown still has the null PEdata left by the
                // IIRVariables constructor, so it gets one with all m_iirStage bands enabled.
                if(iirVariablesList[sel_channel].PEdata == null)
                {
                    iirVariablesList[sel_channel].PEdata = new PEData(m_iirStage);
                    for (int i = 0; i < m_iirStage; i++)
                    {
                        iirVariablesList[sel_channel].PEdata.m_bEnable[i] = true;
                    }
                }
                //initialising all parameters required in the form for the selected channel
                InitializeActiveIIRParameterstoDisplay(iirVariablesList[sel_channel], sel_channel);
                // The pre-mask handler is detached while the stored index is restored, so
                // restoring it does not run that handler; a stored index below 0, such as -1, is
                // shown as 0.
                m_preMaskComboBox.SelectedIndexChanged -= m_preMaskComboBox_SelectedIndexChanged;
                m_preMaskComboBox.SelectedIndex = (iirVariablesList[sel_channel].m_intPreMaskSelectedIndex < 0) ? 0 : iirVariablesList[sel_channel].m_intPreMaskSelectedIndex;
                m_preMaskComboBox.SelectedIndexChanged += m_preMaskComboBox_SelectedIndexChanged;
                if (m_blnIsInitialRespLoaded)
                {
                    ReloadInitialResp();
                }
                else
                {
                    m_graphCtl.SetYAxisRange(-21d, 12d);
                }
                // curr_channel changes only after the load, so the code above uses prev_channel
                // for the outgoing slot and sel_channel for the incoming one.
                curr_channel = sel_channel;
                // The key is the 1-based channel number; a channel with no entry keeps whatever
                // view mode is active.
                if (InstanceViewList.ContainsKey(sel_channel + 1) == true)
                {
                    if (InstanceViewList[sel_channel + 1] == true)
                    {
                        m_isParametric = true;
                        m_ViewSelection.SelectedItem = "Parametric view";
                    }
                    else
                    {
                        m_isParametric = false;
                        m_ViewSelection.SelectedItem = "Yule Walker view";
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, from the first successful UpdatePayloadToView. It lists each channel as
        /// "name(id)", then builds one IIRVariables per channel with m_iirStage shift factors of 2,
        /// a LINEAR octave order and false flags, adds the toolbar, and selects position 0 with the
        /// handler detached so that no save or load runs. An empty sequence still sets
        /// isInitialized but builds no lists and adds no toolbar.
        /// </summary>
        private void initialize(uint[] channelSequence)
        {
            // Set first, so that even an empty channel sequence stops later payloads from parsing
            // the sequence again.
            isInitialized = true;
            iirVariablesList = new List<IIRVariables>();
            nthOrderList = new List<NTHORDER>();
            m_isMaskLoadedFromEditorList = new List<bool>();
            m_isInitialRespLoadedList = new List<bool>();
            m_dataHasBeenSetList = new List<bool>();
            
            foreach (uint id in channelSequence)
            {
                string chanstr = _deviceChannelMappings[id]+"("+id+")";
                m_ChannelSelection.Items.Add(chanstr);
            }

            if (m_ChannelSelection.Items.Count > 0)
            {
                for (int seq = 1; seq <= channelSequence.Length; seq++)
                {
                    iirVariablesList.Add(new IIRVariables());
                    for (int stage = 0; stage < m_iirStage; stage++)
                    {
                        // Uses the base m_iirStage current at this point; for example 5 stages
                        // give shift factors [2, 2, 2, 2, 2].
                        iirVariablesList[seq - 1].m_shiftFactor.Add(2);
                    }
                    nthOrderList.Add(NTHORDER.LINEAR);
                    m_isMaskLoadedFromEditorList.Add(false);
                    m_isInitialRespLoadedList.Add(false);
                    m_dataHasBeenSetList.Add(false);
                }

                // Called only here, and initialize runs only once, so the toolbar is built only
                // once.
                AddControls();
                // With the handler detached, selecting position 0 runs no save or load;
                // curr_channel is then set to match the selection.
                m_ChannelSelection.SelectedIndexChanged -= m_ChannelSelection_SelectedIndexChanged;
                m_ChannelSelection.SelectedIndex = 0;
                m_ChannelSelection.SelectedIndexChanged += m_ChannelSelection_SelectedIndexChanged;

                numberofChannels = channelSequence.Length;
                curr_channel = m_ChannelSelection.SelectedIndex;
            }
        }

        /// <summary>
        /// Replaces enablePanel with a one-row, five-column TableLayoutPanel docked at the top and
        /// moves the copy button, the enable check box, the label, the channel combo box and the
        /// change-channel button into it. The third column has a fixed width of 80 and the others
        /// size to their content.
        /// </summary>
        private void AddControls()
        {
            // enablePanel is removed before its controls are placed in the new table.
            this.Controls.Remove(this.enablePanel);

            this.m_EnableTableControl = new System.Windows.Forms.TableLayoutPanel()
            {
                RowCount = 1,
                ColumnCount = 5,
                Dock = DockStyle.Top,
                Location = new System.Drawing.Point(0, 0),
                Size = new System.Drawing.Size(1332, 33),
                TabIndex = 5,
            };

            this.m_EnableTableControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_EnableTableControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_EnableTableControl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,80f));
            this.m_EnableTableControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.m_EnableTableControl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            this.m_ReplicateCalibBtn = new Button()
            {
                Text = "Copy To All Channel",
                Enabled = true,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0),
                Anchor = (AnchorStyles.Top | AnchorStyles.Left),
                AutoSize = true,
                Margin = new Padding(2, 3, 0, 6),
                TabIndex = 1
            };
            this.m_toolTipProvider.SetToolTip(this.m_ReplicateCalibBtn, "Apply Calibration data to all channel");
            this.m_ReplicateCalibBtn.Click += new EventHandler(this.m_ReplicateCalibBtn_Clicked);
            
            m_label.Anchor = (AnchorStyles.Top |AnchorStyles.Right);
            m_ChannelSelection.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            enableCheckBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
            ChangeChannel_Information.Anchor = (AnchorStyles.Top | AnchorStyles.Left);    

            m_label.Margin = new Padding(5, 5, 0,0);
            enableCheckBox.Margin = new Padding(6, 6, 0, 0);
            // Overrides the width of 170 set in InitializeComponent.
            m_ChannelSelection.Width = 150;

            // AddRange fills the columns left to right: button, check box, label in the fixed
            // 80-wide column, combo box, then the change-channel button.
            this.m_EnableTableControl.Controls.AddRange(new Control[] { m_ReplicateCalibBtn,enableCheckBox,m_label,m_ChannelSelection,ChangeChannel_Information });
            this.Controls.Add(this.m_EnableTableControl);
        }

        /// <summary>
        /// Only sets the flag and raises the data-changed event; the copy to all channels is done
        /// in UpdateXmlInstanceFromUIValues, which reads and clears the flag.
        /// </summary>
        void m_ReplicateCalibBtn_Clicked(object sender, EventArgs e)
        {
            m_ReplicateCalibFlag = true;
            RaiseDataChangedEvent();
        }

        /// <summary>
        /// Takes the text after the first '(' up to the next ')' and parses it as a decimal int;
        /// "Left(3)" becomes "3)" and then "3". Without a ')' Substring throws
        /// ArgumentOutOfRangeException, so display names must not contain parentheses of their own.
        /// </summary>
        private int GetSelectedChannelID(string selectedChannelIDStr)
        {
            selectedChannelIDStr = selectedChannelIDStr.Substring(selectedChannelIDStr.IndexOf('(') + 1);
            selectedChannelIDStr = selectedChannelIDStr.Substring(0, selectedChannelIDStr.IndexOf(')'));
            return (int.Parse(selectedChannelIDStr));
        }

        /// <summary>
        /// Lets the base parse the payload first and only acts on success, and only before
        /// initialize has run. It reads the channel count from MutiChannelIIRConfigLen, collects
        /// each STRUCT's channelType id in index order, and calls initialize with them. If no
        /// interface matches, initialize is not called and the next call tries again; a null
        /// curInstance gives an INVALID_INPUT_DATA error.
        /// </summary>
        public override FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            FPResult result = base.UpdatePayloadToView(interfaceIdToPayloadMap);
            if (isInitialized == false && result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                if (curInstance != null)
                {
                    XmlElement xmlElement = (XmlElement)curInstance;
                    foreach (XmlNode node in xmlElement.ChildNodes)
                    {
                        if (node.Attributes["I_id"].Value == PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM)
                        {
                            // Convert.ToUInt32 on a string accepts decimal text only, so this
                            // length attribute must be decimal.
                            uint channelCount = Convert.ToUInt32(node.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE/SEQUENCE_LENGTH[@name='MutiChannelIIRConfigLen']").Attributes["value"].Value);
                            uint[] channelSequence = new uint[channelCount];
                            // Each index from 0 to count - 1 must have a STRUCT with a channelType
                            // element; a missing one gives a null node and an exception.
                            for (int channel = 0; channel < channelCount; channel++)
                            {
                                XmlNode channelStruct = node.SelectSingleNode("CONFIG_ELEMENT_SEQUENCE/STRUCT[@index='" + channel + "']");
                                uint channelID = ConverterUtils.ConvertIDStrToUInt32(channelStruct.SelectSingleNode("STRUCT_ELEMENT[@name='channelType']").Attributes["value"].Value);
                                channelSequence[channel] = channelID;
                            }
                            initialize(channelSequence);
                            return result;
                        }
                   }
                }
                else
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                        "Current Instance Xml of IIR is null");
                }
            }
            return result;
        }

        /// <summary>
        /// In IIR8960 mode it reads the count in the first child of FilterCoeffs, reloads the
        /// coefficients from the XML when that count differs from the number held in memory, and
        /// then writes the coefficients and shift factors back as lowercase hex with a "0x" prefix.
        /// For example 255 becomes "0xff" and -1 becomes "0xffffffff". It then marks the data as
        /// set and, when the copy button was pressed, copies the current channel to every other
        /// channel.
        /// </summary>
        protected override void UpdateXmlInstanceFromUIValues()
        {
            if (m_vers == Version.IIR8960)
            {
                XmlNode m_iirCoeff = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                // Convert.ToInt16 accepts decimal text only; the value is used as the number of
                // coefficient entries that follow the first child.
                short biquadstagecount = Convert.ToInt16(m_iirCoeff.FirstChild.Attributes["value"].Value);
                // After the reload, m_intDesignIIRCoeff holds five entries per stage; the loop
                // below indexes it up to the XML count, so that count must not be larger.
                if (biquadstagecount != m_intDesignIIRCoeff.Count)
                {
                    if (m_vers == Version.IIR7x30)
                    {
                        UpdateCoeffsFromCalData_7x30();
                        UpdateRespGraphicForCoeffs();
                    }
                    else
                    {
                        UpdateCoeffsFromCalData_8k();
                        UpdateRespGraphicForCoeffs();
                    }
                }
                for (int i = 0; i < biquadstagecount; i++)
                {
                    ((XmlElement)m_iirCoeff.ChildNodes[i + 1]).SetAttribute("value", "0x" + m_intDesignIIRCoeff[i].ToString("x"));
                }

                XmlNode shiftfactors = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='NumShiftFactor']");
                // The first child of NumShiftFactor is not a factor, so n factors need n + 1
                // children; for example 5 factors need 6, and any other child count leaves the XML
                // shift factors unchanged.
                if (shiftfactors.ChildNodes.Count == m_shiftFactor.Count + 1)
                {
                    for (int index = 0; index < m_shiftFactor.Count; index++)
                    {
                        ((XmlElement)shiftfactors.ChildNodes[index + 1]).SetAttribute("value",
                            "0x" + m_shiftFactor[index].ToString("x"));
                    }
                }

                // Records the shown channel's view kind and band data, keyed by curr_channel + 1.
                m_persistData = UpdatePersistdata();
            }
            // UpdateCoeffsFromCalData_8k clears this flag again if it later finds XML coefficients
            // that differ from the ones in memory.
            m_dataHasBeenSet = true;
            
            if (m_ReplicateCalibFlag)
            {
                // A deep clone of the instance is kept so that the catch block can put it back
                // when any step of the copy throws.
                XmlNode backupPrevInstance = curInstance.CloneNode(true);
                try
                {
                    // The list holds every other channel index; for example 4 channels with
                    // curr_channel 1 give [0, 2, 3]. If curr_channel is not in the range, Remove
                    // returns false and nothing is copied.
                    List<int> remainingChannelIndexList = Enumerable.ToList<int>(Enumerable.Range(0, NoofChannels));
                    if (remainingChannelIndexList.Remove(curr_channel))
                    {
                        // The shown state is first stored in the current slot, with lists and
                        // arrays copied, so that DeepCopy below starts from the values on screen.
                        iirVariablesList[curr_channel].m_IIRGraph = m_IIRGraph;
                        iirVariablesList[curr_channel].m_IIRUpperMask = m_IIRUpperMask;
                        iirVariablesList[curr_channel].m_IIRLowerMask = m_IIRLowerMask;
                        iirVariablesList[curr_channel].m_IIRSimRespGraph = m_IIRSimRespGraph;
                        iirVariablesList[curr_channel].m_IIRInitialRespGraph = m_IIRInitialRespGraph;
                        iirVariablesList[curr_channel].m_lstEQFreqArr = Enumerable.ToList<uint>(m_lstEQFreqArr);
                        iirVariablesList[curr_channel].m_lstEQGrainArr = Enumerable.ToList<float>(m_lstEQGrainArr);
                        iirVariablesList[curr_channel].m_lstRelFreqArr = Enumerable.ToList<double>(m_lstRelFreqArr);
                        iirVariablesList[curr_channel].m_lstRelGainArr = Enumerable.ToList<double>(m_lstRelGainArr);
                        iirVariablesList[curr_channel].m_intDesignIIRCoeff = Enumerable.ToList<int>(m_intDesignIIRCoeff);
                        iirVariablesList[curr_channel].m_lstInitialRespFreqArr = Enumerable.ToList<double>(m_lstInitialRespFreqArr);
                        iirVariablesList[curr_channel].m_lstInitialRespGainArr = Enumerable.ToList<double>(m_lstInitialRespGainArr);
                        iirVariablesList[curr_channel].m_lstOrgInitialRespGainArr = Enumerable.ToList<double>(m_lstOrgInitialRespGainArr);
                        iirVariablesList[curr_channel].m_lstOrgInitialRespFreqArr = Enumerable.ToList<double>(m_lstOrgInitialRespFreqArr);
                        iirVariablesList[curr_channel].m_lstFreqOfFilterResp = Enumerable.ToList<double>(m_lstFreqOfFilterResp);
                        iirVariablesList[curr_channel].m_lstGainOfFilterResp = Enumerable.ToList<double>(m_lstGainOfFilterResp);
                        iirVariablesList[curr_channel].m_shiftFactor = Enumerable.ToList<ushort>(m_shiftFactor);

                        iirVariablesList[curr_channel].m_intNthOctaveOrder = OCTAVEORDER;
                        iirVariablesList[curr_channel].m_blnIsMaskLoadedFromEditor = m_blnIsInitialRespLoaded;
                        iirVariablesList[curr_channel].m_blnIsInitialRespLoaded = m_blnIsInitialRespLoaded;
                        iirVariablesList[curr_channel].m_intPreMaskSelectedIndex = m_preMaskComboBox.SelectedIndex;

                        //copying the parametric view variables to the temporary IIR Variables
                        iirVariablesList[curr_channel].PEQdata.m_MBNumBands = m_PEQdata.m_MBNumBands;
                        iirVariablesList[curr_channel].PEQdata.m_SampleRate = m_PEQdata.m_SampleRate;
                        iirVariablesList[curr_channel].PEQdata.m_minX = m_PEQdata.m_minX;
                        if (iirVariablesList[curr_channel].PEdata == null)
                        {
                            iirVariablesList[curr_channel].PEdata = new PEData(m_iirStage);
                        }
                        // ToArray gives the slot its own arrays, so later edits to m_PEdata do not
                        // reach the copies.
                        iirVariablesList[curr_channel].PEdata.m_bEnable = Enumerable.ToArray<bool>(m_PEdata.m_bEnable);
                        iirVariablesList[curr_channel].PEdata.m_MBFrePoints = Enumerable.ToArray<int>(m_PEdata.m_MBFrePoints);
                        iirVariablesList[curr_channel].PEdata.m_PreGain = Enumerable.ToArray<int>(m_PEdata.m_PreGain);
                        iirVariablesList[curr_channel].PEdata.m_MBGainPoints = Enumerable.ToArray<double>(m_PEdata.m_MBGainPoints);
                        iirVariablesList[curr_channel].PEdata.m_MBQFactor = Enumerable.ToArray<float>(m_PEdata.m_MBQFactor);
                        iirVariablesList[curr_channel].PEdata.m_FilterType = Enumerable.ToArray<short>(m_PEdata.m_FilterType);

                        foreach (int index in remainingChannelIndexList)
                        {
                            // Each other slot is replaced by an independent copy; m_iirStage is
                            // used as the band count only when the source PEdata is null.
                            iirVariablesList[index] = iirVariablesList[curr_channel].DeepCopy(m_iirStage);
                            
                            // A path that starts with // is evaluated from the document root, so
                            // the first INTERFACE with this I_id in the whole owner document is
                            // used.
                            XmlNode iirEnableInterface = curInstance.SelectSingleNode("//INTERFACE[@I_id='0x0001031C']");
                            XmlNode iirEnableStructNode = iirEnableInterface.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ELEMENT_ARRAY/STRUCT", "index", index.ToString()));
                            if (iirEnableStructNode != null)
                            {
                                XmlNode enable = iirEnableStructNode.SelectSingleNode(ConverterUtils.GetXmlPath("STRUCT_ELEMENT", "name", "enable"));
                                // The enable value is copied as raw text from the shown channel's
                                // enable node.
                                enable.Attributes["value"].Value = m_iirEnableNode.Attributes["value"].Value;
                            }

                            XmlNode iirModuleInterface = curInstance.SelectSingleNode("//INTERFACE[@I_id='" + PID_AUDIO_MULTICHAN_IIR_CONFIG_PARAM + "']");
                            XmlNode iirModuleParamNode = iirModuleInterface.SelectSingleNode(ConverterUtils.GetXmlPath("CONFIG_ELEMENT_SEQUENCE/STRUCT", "index", index.ToString()));
                            if (iirModuleParamNode != null)
                            {
                                XmlNode iirFilterCoeff = iirModuleParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                                XmlNode iirShiftFactor = iirModuleParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='NumShiftFactor']");
                                XmlNode iirNumBiQuadStages = iirModuleParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']");

                                XmlNode currChannelIIRFilterCoeff = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
                                XmlNode currChannelIIRShiftFactor = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='NumShiftFactor']");

                                // The stage count and the coefficient and shift factor sequences
                                // are copied as raw XML, so each target channel gets the same
                                // entries, formatting and leading count child as the source.
                                iirNumBiQuadStages.Attributes["value"].Value = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT[@name='NumBiquadStages']").Attributes["value"].Value;
                                iirFilterCoeff.InnerXml = currChannelIIRFilterCoeff.InnerXml;
                                iirShiftFactor.InnerXml = currChannelIIRShiftFactor.InnerXml;
                            }
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Any exception during the copy is logged with the type name and stack trace,
                    // and the instance is set back to the clone taken before the copy.
                    _logger.LogEx(Diagnostics.Logging.LogMsgTypes.Error, this.GetType().Name, "Exception in UpdateXmlInstanceFromUIValues() = " + ee.Message, ee.StackTrace, new string[0]);
                    curInstance = backupPrevInstance;
                }
                finally
                {
                    // Clearing the flag in finally means a failed copy is not tried again on the
                    // next write.
                    m_ReplicateCalibFlag = false;
                }
            }
        }
   
        /// <summary>
        /// Builds the persist record for the shown channel and stores its view kind in
        /// InstanceViewList under curr_channel + 1, adding or overwriting the entry. The record
        /// holds the PEQ header, the equalizer points as doubles and m_iirStage bands of PE data;
        /// for example curr_channel 0 gives key 1.
        /// </summary>
        private Tuple<uint, IIRPersistData> UpdatePersistdata()
        {
            IIRPersistData persist_data = new IIRPersistData();
            persist_data.m_isPEQ = m_isParametric;
            if (InstanceViewList.ContainsKey(curr_channel + 1) == false)
            {
                InstanceViewList.Add(curr_channel + 1, m_isParametric);
            }
            else
            {
                InstanceViewList[curr_channel + 1] = m_isParametric;
            }
            persist_data.PEQdata.m_MBNumBands = m_PEQdata.m_MBNumBands;
            persist_data.PEQdata.m_SampleRate = m_PEQdata.m_SampleRate;
            persist_data.PEQdata.m_minX = m_PEQdata.m_minX;
            persist_data.PEdata = new PEData(m_iirStage);
            
            persist_data.m_lstFreqOfFilterResp.Clear();
            persist_data.m_lstGainOfFilterResp.Clear();
            // The uint frequencies are widened to double here; InitializeUIData casts them back to
            // uint.
            foreach (uint item in m_lstEQFreqArr)
            {
                persist_data.m_lstFreqOfFilterResp.Add(item);
            }

            foreach (float value in m_lstEQGrainArr)
            {
                float item = (float)value;
                persist_data.m_lstGainOfFilterResp.Add(item);
            }

            // m_PEdata must have at least m_iirStage entries, because each band index up to
            // m_iirStage - 1 is read.
            for (int i = 0; i < m_iirStage; i++)
            {
                persist_data.PEdata.m_bEnable[i] = m_PEdata.m_bEnable[i];
                persist_data.PEdata.m_MBFrePoints[i] = m_PEdata.m_MBFrePoints[i];
                persist_data.PEdata.m_PreGain[i] = m_PEdata.m_PreGain[i];
                persist_data.PEdata.m_MBGainPoints[i] = m_PEdata.m_MBGainPoints[i];
                persist_data.PEdata.m_MBQFactor[i] = m_PEdata.m_MBQFactor[i];
                persist_data.PEdata.m_FilterType[i] = m_PEdata.m_FilterType[i];
            }
            Tuple<uint, IIRPersistData> curr_data = new Tuple<uint, IIRPersistData>
            (Convert.ToUInt32(curr_channel + 1), persist_data);
            return curr_data;
        }

        /// <summary>
        /// Returns the snapshot from the last IIR8960 write, which covers only the channel shown at
        /// that time, or null before any write.
        /// </summary>
        public override Tuple<uint, IIRPersistData> GetUpdatedPersistdata()
        {
            return m_persistData;
        }

        /// <summary>
        /// Reads five coefficients per stage from the FilterCoeffs children, skipping the first
        /// child, and adds one list row per stage with the raw strings. The shift factor of stage k
        /// is read from child k + 1. For example stage 2, element 3 is at position 8 and child 9.
        /// Any value that differs from the previous list at the same position clears
        /// m_dataHasBeenSet; positions beyond the old length are not compared.
        /// </summary>
        public override void UpdateCoeffsFromCalData_8k()
        {
            XmlNode iirParamCoeffNode = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='FilterCoeffs']");
            XmlNode iirParamShiftNode = m_iirParamNode.SelectSingleNode("STRUCT_ELEMENT_SEQUENCE[@name='NumShiftFactor']");
            m_lstIIRCoeff.Items.Clear();

            // The old values are copied before the list is cleared, so that the comparison below
            // can still see them.
            List<int> prevUIParamValues = new List<int>();
            prevUIParamValues.AddRange(m_intDesignIIRCoeff);

            m_intDesignIIRCoeff.Clear();
            m_shiftFactor.Clear();
            for (int biquadCount = 0; biquadCount < m_iirStage; biquadCount++)
            {
                m_lstIIRCoeff.Items.Add("Stage" + (biquadCount + 1).ToString());
                for (int elementCount = 0; elementCount < 5; elementCount++)
                {
                    int position = elementCount + biquadCount * 5;
                    string strval = iirParamCoeffNode.ChildNodes[position + 1].Attributes["value"].Value;
                    m_lstIIRCoeff.Items[biquadCount].SubItems.Add(strval);
                    int intval = 0;
                    if (strval.StartsWith("0x"))
                        intval = Int32.Parse(strval.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        intval = Int32.Parse(strval);
                    m_intDesignIIRCoeff.Add(intval);

                    if (m_dataHasBeenSet && position < prevUIParamValues.Count && intval != prevUIParamValues[position])
                    {
                        m_dataHasBeenSet = false;
                    }
                }
                // Shift factors use the same hex-or-decimal rule, parsed as unsigned 16-bit
                // values.
                string val = iirParamShiftNode.ChildNodes[biquadCount+1].Attributes["value"].Value;
                if (val.StartsWith("0x"))
                    m_shiftFactor.Add(UInt16.Parse(val.Substring(2),System.Globalization.NumberStyles.HexNumber));
                else
                    m_shiftFactor.Add(UInt16.Parse(val));
            }
        }
        /// <summary>
        /// Walks the 1-based channels 1 to numberofChannels and, for each channel with stored data,
        /// sets its data flag, records its view kind if none is recorded yet, and restores either
        /// parametric bands or equalizer points into its slot. The current channel (i ==
        /// curr_channel + 1) is also loaded into the live controls, and the data-changed event is
        /// raised. Returns false when a stored band count was smaller than the stage count, or at
        /// once when the user declines to adjust frequencies; the remaining channels are then not
        /// restored.
        /// </summary>
        public override bool InitializeUIData(ref MCIIR_UIPersistData uiPersistData)
        {
            bool sameStageCntInPEQ = true;
            uint chan_id = uiPersistData.m_currentChannel;
            m_ChannelSelection.Text = Convert.ToString(chan_id);
            for (uint i = 1; i <= numberofChannels; i++)
            {
                if (uiPersistData.Channel_MCIIRUIData_Map.ContainsKey(Convert.ToUInt32(i)))
                {
                    IIRPersistData persist_data = uiPersistData.Channel_MCIIRUIData_Map[Convert.ToUInt32(i)];
                    m_dataHasBeenSetList[(int)i - 1] = true;
                    bool isParametric = persist_data.m_isPEQ;
                    // Existing entries are kept; only channels with no recorded view kind get the
                    // stored one.
                    if(InstanceViewList.ContainsKey((int)i) == false)
                    {
                        InstanceViewList.Add((int)i, isParametric);
                    }
                    if (isParametric)
                    {
                        iirVariablesList[(int)i - 1].PEQdata.m_MBNumBands = persist_data.PEQdata.m_MBNumBands;
                        iirVariablesList[(int)i - 1].PEQdata.m_SampleRate = persist_data.PEQdata.m_SampleRate;
                        iirVariablesList[(int)i - 1].PEQdata.m_minX = persist_data.PEQdata.m_minX;
                        iirVariablesList[(int)i - 1].PEdata = new PEData(m_iirStage);

                       //if the no.of stages of UI parameters is less than the number of stages of current UI
                        if (persist_data.PEQdata.m_MBNumBands < m_iirStage)
                        {
                            sameStageCntInPEQ = false;

                            //for example if the previous PEQ UI params has 2 bands and the existing UI is 5 bands then the first 2 bands are filled with the previous PEQ UI data

                            for (int band = 0; band < persist_data.PEQdata.m_MBNumBands; band++)
                            {
                                iirVariablesList[(int)i - 1].PEdata.m_bEnable[band] = persist_data.PEdata.m_bEnable[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBFrePoints[band] = persist_data.PEdata.m_MBFrePoints[band];
                                iirVariablesList[(int)i - 1].PEdata.m_PreGain[band] = persist_data.PEdata.m_PreGain[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBGainPoints[band] = persist_data.PEdata.m_MBGainPoints[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBQFactor[band] = persist_data.PEdata.m_MBQFactor[band];
                                iirVariablesList[(int)i - 1].PEdata.m_FilterType[band] = persist_data.PEdata.m_FilterType[band];
                            }
                            // The bands beyond the stored count are disabled and zeroed, so the
                            // slot always holds m_iirStage complete bands.
                            for (int band = persist_data.PEQdata.m_MBNumBands; band < m_iirStage; band++)
                            {
                                iirVariablesList[(int)i - 1].PEdata.m_bEnable[band] = false;
                                iirVariablesList[(int)i - 1].PEdata.m_MBFrePoints[band] = 0;
                                iirVariablesList[(int)i - 1].PEdata.m_PreGain[band] = 0;
                                iirVariablesList[(int)i - 1].PEdata.m_MBGainPoints[band] = 0;
                                iirVariablesList[(int)i - 1].PEdata.m_MBQFactor[band] = 0;
                                iirVariablesList[(int)i - 1].PEdata.m_FilterType[band] = 0;
                            }
                        }
                        else
                        {
                            // When the stored data has at least as many bands as the current stage
                            // count, only the first m_iirStage bands are copied; for example 6
                            // stored bands with 5 stages copy bands 0 to 4.
                            for (int band = 0; band < m_iirStage; band++)
                            {
                                iirVariablesList[(int)i - 1].PEdata.m_bEnable[band] = persist_data.PEdata.m_bEnable[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBFrePoints[band] = persist_data.PEdata.m_MBFrePoints[band];
                                iirVariablesList[(int)i - 1].PEdata.m_PreGain[band] = persist_data.PEdata.m_PreGain[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBGainPoints[band] = persist_data.PEdata.m_MBGainPoints[band];
                                iirVariablesList[(int)i - 1].PEdata.m_MBQFactor[band] = persist_data.PEdata.m_MBQFactor[band];
                                iirVariablesList[(int)i - 1].PEdata.m_FilterType[band] = persist_data.PEdata.m_FilterType[band];
                            }
                        }

                        if (i == curr_channel + 1)
                        {
                            m_PEQdata.m_MBNumBands = persist_data.PEQdata.m_MBNumBands;
                            m_PEQdata.m_SampleRate = persist_data.PEQdata.m_SampleRate;
                            m_PEQdata.m_minX = persist_data.PEQdata.m_minX;
                            // The live view takes the stored band count as its stage count, and
                            // m_PEdata is rebuilt at that size.
                            m_iirStage = (short)persist_data.PEQdata.m_MBNumBands;
                            m_PEdata = new PEData(m_iirStage);

                            if (persist_data.PEQdata.m_MBNumBands < m_iirStage)
                            {
                                sameStageCntInPEQ = false;

                                //for example if the previous PEQ UI params has 2 bands and the existing UI is 5 bands then the first 2 bands are filled with the previous PEQ UI data

                                for (int band = 0; band < persist_data.PEQdata.m_MBNumBands; band++)
                                {
                                    m_PEdata.m_bEnable[band] = persist_data.PEdata.m_bEnable[band];
                                    m_PEdata.m_MBFrePoints[band] = persist_data.PEdata.m_MBFrePoints[band];
                                    m_PEdata.m_PreGain[band] = persist_data.PEdata.m_PreGain[band];
                                    m_PEdata.m_MBGainPoints[band] = persist_data.PEdata.m_MBGainPoints[band];
                                    m_PEdata.m_MBQFactor[band] = persist_data.PEdata.m_MBQFactor[band];
                                    m_PEdata.m_FilterType[band] = persist_data.PEdata.m_FilterType[band];
                                }
                                for (int band = persist_data.PEQdata.m_MBNumBands; band < m_iirStage; band++)
                                {
                                    m_PEdata.m_bEnable[band] = false;
                                    m_PEdata.m_MBFrePoints[band] = 0;
                                    m_PEdata.m_PreGain[band] = 0;
                                    m_PEdata.m_MBGainPoints[band] = 0;
                                    m_PEdata.m_MBQFactor[band] = 0;
                                    m_PEdata.m_FilterType[band] = 0;
                                }
                            }
                            else
                            {
                                // Copies all m_iirStage bands from the stored data.
                                for (int band = 0; band < m_iirStage; band++)
                                {
                                    m_PEdata.m_bEnable[band] = persist_data.PEdata.m_bEnable[band];
                                    m_PEdata.m_MBFrePoints[band] = persist_data.PEdata.m_MBFrePoints[band];
                                    m_PEdata.m_PreGain[band] = persist_data.PEdata.m_PreGain[band];
                                    m_PEdata.m_MBGainPoints[band] = persist_data.PEdata.m_MBGainPoints[band];
                                    m_PEdata.m_MBQFactor[band] = persist_data.PEdata.m_MBQFactor[band];
                                    m_PEdata.m_FilterType[band] = persist_data.PEdata.m_FilterType[band];
                                }
                            }
                            m_isParametric = true;
                            m_ViewSelection.SelectedItem = "Parametric view";
                            m_stageComboBox.Text = m_iirStage.ToString();
                            m_dataHasBeenSet = false;
                            
                            //If the no.of stages of the current UI is greater than the no.of stages of the previous UI then PEData of the current UI is used
                            if (sameStageCntInPEQ)
                            {
                                PEQCtl.UpdateControlData(persist_data.PEdata);
                            }
                            else
                            {
                                PEQCtl.UpdateControlData(m_PEdata);
                            }
                            Refresh_Peq(false);
                            // Raised only for the channel shown at the time; other channels are
                            // restored into their slots without an event.
                            RaiseDataChangedEvent();
                        }
                    }
                    else
                    {
                        // The point count is set on the control for every Yule Walker channel, and
                        // the last one handled decides the value until the current channel sets it
                        // again.
                        m_equalizerCtl.FreqencyPoints = persist_data.m_lstFreqOfFilterResp.Count;
                        List<uint> fpoints = new List<uint>();
                        foreach (double value in persist_data.m_lstFreqOfFilterResp)
                        {
                            double item = (double)value;
                            // The cast to uint drops any fraction, so 1000.7 becomes 1000.
                            fpoints.Add((uint)item);
                        }

                        List<float> gpoints = new List<float>();
                        foreach (double value in persist_data.m_lstGainOfFilterResp)
                        {
                            double item = (double)value;
                            gpoints.Add((float)item);
                        }

                        if (fpoints.Count > 0 && gpoints.Count > 0)
                        {
                            // The first and last stored frequencies must equal the control's X
                            // range. On a mismatch the user either declines, which returns false
                            // and leaves later channels unrestored, or accepts, and the endpoints
                            // are replaced by XMin and XMax.
                            if (m_equalizerCtl.XMin != fpoints[0] || m_equalizerCtl.XMax != fpoints[fpoints.Count-1])
                            {
                                if (DialogResult.No == MessageBox.Show("The minimum or the maximum frequency point values from stored UI params, seems to be incompatible with the x-axis range of the equalizer control.\r\nDo you want to get it changed automatically?","Warning", MessageBoxButtons.YesNo))
                                {
                                    return false;
                                }

                                fpoints[0] = (ushort)m_equalizerCtl.XMin;
                                fpoints[fpoints.Count - 1] = (ushort)m_equalizerCtl.XMax;
                            }

                            // The slot's equalizer lists are replaced even when this is not the
                            // shown channel, so the points appear the next time it is selected.
                            iirVariablesList[(int)i - 1].m_lstEQFreqArr.Clear();
                            foreach (uint item in fpoints)
                            {
                                iirVariablesList[(int)i - 1].m_lstEQFreqArr.Add(item);
                            }

                            iirVariablesList[(int)i - 1].m_lstEQGrainArr.Clear();
                            foreach (float value in gpoints)
                            {
                                float item = (float)value;
                                iirVariablesList[(int)i - 1].m_lstEQGrainArr.Add(item);
                            }

                            if (i == curr_channel + 1)
                            {
                                m_isParametric = false;
                                m_ViewSelection.SelectedItem = "Yule Walker view";
                                m_equalizerCtl.FreqencyPoints = fpoints.Count;
                                m_equalizerCtl.SetEqualizerData(fpoints.ToArray(), gpoints.ToArray(), true);
                                m_equalizerCtl.Refresh();
                                RaiseDataChangedEvent();
                                // The data flag is cleared after the event is raised, so the next
                                // coefficient write treats the data as not yet set.
                                m_dataHasBeenSet = false;
                            }
                        }
                    }
                }
            }
            return sameStageCntInPEQ;
        }

        /// <summary>
        /// Switches the editing control between the parametric and Yule Walker views. The
        /// parametric view is given the current stage count, sampling rate and m_minX before its
        /// data is pushed. The Yule Walker view restores the channel's saved equalizer points when
        /// InstanceViewList has an entry for it, and default points otherwise.
        /// </summary>
        public override void EQPointsInit(string OldView, string NewView)
        {
            if (initializingEQ == true)
                initializingEQ = false;
            // The names are compared exactly, so any other string, including null, takes the Yule
            // Walker branch.
            if (NewView == "Parametric view")//yulewalkergraph to parametricgraph
            {
                m_isParametric = true;
                m_equalizerCtl.Visible = false;
                PEQCtl.Visible = true;
                m_PEQdata.m_MBNumBands = (ushort)m_iirStage;
                m_PEQdata.m_SampleRate = (UInt32)m_SamplingRate;
                m_PEQdata.m_minX = (ushort)m_minX;

                PEQCtl.UpdatePEQControl(m_PEQdata);
                PEQCtl.UpdateControlData(m_PEdata);
                // The same fixed Y range is used in both branches and after a channel switch.
                m_graphCtl.SetYAxisRange(-21d, 12d);
                m_graphCtl.NoOfYTicks = 10;
                Refresh_Peq(true);

            }
            else//parametericgraph to yulewalker
            {
                m_isParametric = false;
                m_equalizerCtl.Visible = true;
                PEQCtl.Visible = false;
                m_graphCtl.SetYAxisRange(-21d, 12d);

                // A channel without an entry has never been persisted or restored, so it gets
                // default points instead of its slot's lists.
                if (InstanceViewList.ContainsKey(curr_channel + 1) == false)
                {
                    InitializeEQPoints();
                }
                else
                {
                    UpdateEQPoints();
                }
            }
         }
        /// <summary>
        /// Copies the current slot's equalizer points into the base lists; the count comes from the
        /// frequency list, so the gain list must be at least that long.
        /// </summary>
        private void UpdateEQPoints()
        {
            if (iirVariablesList[curr_channel] != null)
            {
                int quantity = iirVariablesList[curr_channel].m_lstEQFreqArr.Count;
                m_lstEQFreqArr.Clear();
                m_lstEQGrainArr.Clear();
                for (int count = 0; count < quantity; count++)
                {
                    m_lstEQFreqArr.Add(iirVariablesList[curr_channel].m_lstEQFreqArr[count]);
                    m_lstEQGrainArr.Add(iirVariablesList[curr_channel].m_lstEQGrainArr[count]);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base release
        /// its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
     
        /// <summary>
        /// Created in InitializeComponent and moved into the toolbar table by AddControls.
        /// </summary>
        private ComboBox m_ChannelSelection;
        private Label m_label;
      
        /// <summary>
        /// Creates the channel combo box and its label; DropDownList style means the user can only
        /// pick listed items. Nothing is added to the form here, because AddControls places both
        /// controls later.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.m_ChannelSelection = new System.Windows.Forms.ComboBox();
            this.m_ChannelSelection.Size = new System.Drawing.Size(170, 24);
            this.m_ChannelSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_label = new System.Windows.Forms.Label();
            this.m_label.Text = "Channels";
        }
        
        /// <summary>
        /// Per-channel snapshot of everything the view edits. The constructor creates five named
        /// graphs with fixed colors and empty lists, and leaves PEdata null until a channel switch,
        /// a copy or a restore sets it.
        /// </summary>
        public class IIRVariables
        {
            //ui
            public GraphControl.Graph m_IIRGraph;
            public GraphControl.Graph m_IIRUpperMask;
            public GraphControl.Graph m_IIRLowerMask;
            public GraphControl.Graph m_IIRSimRespGraph;
            public GraphControl.Graph m_IIRInitialRespGraph;
            public List<int> m_intDesignIIRCoeff;
            public List<double> m_lstRelFreqArr;
            public List<double> m_lstRelGainArr;
            public List<uint> m_lstEQFreqArr;
            public List<float> m_lstEQGrainArr;
            public List<ushort> m_shiftFactor;
            public obviro.mm.avt.IIRCustomControls.MaskControls.Mask m_iirMask;
            /// <summary>
            /// Stored pre-mask selection; it may be -1, which the channel switch shows as 0.
            /// </summary>
            public int m_intPreMaskSelectedIndex;
            public bool m_blnIsMaskLoadedFromEditor;
            public bool m_blnIsInitialRespLoaded;
            public List<double> m_lstInitialRespFreqArr;
            public List<double> m_lstInitialRespGainArr;
            public List<double> m_lstOrgInitialRespFreqArr;
            public List<double> m_lstOrgInitialRespGainArr;
            public List<double> m_lstFreqOfFilterResp;
            public List<double> m_lstGainOfFilterResp;

            //non UI
            public NTHORDER m_intNthOctaveOrder;
            public PEQStruct PEQdata;
            /// <summary>
            /// Null until the channel is first shown, copied to, or restored from persisted
            /// parametric data.
            /// </summary>
            public PEData PEdata;
            
            public IIRVariables()
            {
                m_IIRGraph = new GraphControl.Graph("Filter Response");
                m_IIRGraph.GraphColor = System.Drawing.Color.LightSteelBlue;
                m_IIRUpperMask = new GraphControl.Graph("Upper Limit");
                m_IIRUpperMask.GraphColor = System.Drawing.Color.Red;
                m_IIRLowerMask = new GraphControl.Graph("Lower Limit");
                m_IIRLowerMask.GraphColor = System.Drawing.Color.Red;
                m_IIRSimRespGraph = new GraphControl.Graph("Simulated Response");
                m_IIRSimRespGraph.GraphColor = System.Drawing.Color.Green;
                m_IIRInitialRespGraph = new GraphControl.Graph("Initial Response");
                m_IIRInitialRespGraph.GraphColor = System.Drawing.Color.Gray;
                m_intDesignIIRCoeff = new List<int>();
                m_lstRelFreqArr = new List<double>();
                m_lstRelGainArr = new List<double>();
                m_lstEQFreqArr = new List<uint>();
                m_lstEQGrainArr = new List<float>();
                m_shiftFactor = new List<ushort>();
                m_lstInitialRespFreqArr = new List<double>();
                m_lstInitialRespGainArr = new List<double>();
                m_lstOrgInitialRespFreqArr = new List<double>();
                m_lstOrgInitialRespGainArr = new List<double>();
                m_lstFreqOfFilterResp = new List<double>();
                m_lstGainOfFilterResp = new List<double>();
                PEQdata = new PEQStruct();
                PEdata = null;
            }
            /// <summary>
            /// MemberwiseClone copies the value fields such as flags, indices and the octave order,
            /// and then each graph, list and PEQ record is replaced by a new object so that the
            /// copy shares no editable state with the source. m_iirMask is not replaced, so the
            /// copy refers to the same mask object. The parameter is used only as the band count
            /// when the source has no PEdata.
            /// </summary>
            public IIRVariables DeepCopy(short channel)
            {
                IIRVariables variables_copy = (IIRVariables)this.MemberwiseClone();
                // Each graph is rebuilt from its ToString text and color, with a new point list,
                // so that plotting into the copy leaves the source graph unchanged.
                variables_copy.m_IIRGraph = new Graph(m_IIRGraph.ToString()){
                GraphColor = m_IIRGraph.GraphColor,
                m_pointsList = Enumerable.ToList<PlotPoint>(m_IIRGraph.m_pointsList) };

                variables_copy.m_IIRUpperMask = new Graph(m_IIRUpperMask.ToString()){
                GraphColor = m_IIRUpperMask.GraphColor,
                m_pointsList = Enumerable.ToList<PlotPoint>(m_IIRUpperMask.m_pointsList) };

                variables_copy.m_IIRLowerMask = new Graph(m_IIRLowerMask.ToString()){
                GraphColor = m_IIRLowerMask.GraphColor,
                m_pointsList = Enumerable.ToList<PlotPoint>(m_IIRLowerMask.m_pointsList)};

                variables_copy.m_IIRSimRespGraph = new Graph(m_IIRSimRespGraph.ToString()){
                GraphColor = m_IIRSimRespGraph.GraphColor,
                m_pointsList = Enumerable.ToList<PlotPoint>(m_IIRSimRespGraph.m_pointsList) };

                variables_copy.m_IIRInitialRespGraph = new Graph(m_IIRInitialRespGraph.ToString()){
                GraphColor = m_IIRInitialRespGraph.GraphColor,
                m_pointsList = Enumerable.ToList<PlotPoint>(m_IIRInitialRespGraph.m_pointsList)};

                variables_copy.m_intDesignIIRCoeff = Enumerable.ToList<int>(m_intDesignIIRCoeff);
                variables_copy.m_lstRelFreqArr = Enumerable.ToList<double>(m_lstRelFreqArr);
                variables_copy.m_lstRelGainArr = Enumerable.ToList<double>(m_lstRelGainArr);
                variables_copy.m_lstEQFreqArr = Enumerable.ToList<uint>(m_lstEQFreqArr);
                variables_copy.m_lstEQGrainArr = Enumerable.ToList<float>(m_lstEQGrainArr);
                variables_copy.m_shiftFactor = Enumerable.ToList<ushort>(m_shiftFactor);
                variables_copy.m_lstInitialRespFreqArr = Enumerable.ToList<double>(m_lstInitialRespFreqArr);
                variables_copy.m_lstInitialRespGainArr = Enumerable.ToList<double>(m_lstInitialRespGainArr);
                variables_copy.m_lstOrgInitialRespFreqArr = Enumerable.ToList<double>(m_lstOrgInitialRespFreqArr);
                variables_copy.m_lstOrgInitialRespGainArr = Enumerable.ToList<double>(m_lstOrgInitialRespGainArr);
                variables_copy.m_lstFreqOfFilterResp = Enumerable.ToList<double>(m_lstFreqOfFilterResp);
                variables_copy.m_lstGainOfFilterResp = Enumerable.ToList<double>(m_lstGainOfFilterResp);
                variables_copy.m_intNthOctaveOrder = m_intNthOctaveOrder;

                // A new PEQStruct gets the three header fields used elsewhere in this view.
                variables_copy.PEQdata = new PEQStruct(){
                m_SampleRate = this.PEQdata.m_SampleRate,
                m_MBNumBands = this.PEQdata.m_MBNumBands,
                m_minX = this.PEQdata.m_minX
                };
                if (PEdata != null)
                {
                    // A source with no PEdata gets a fresh one sized by the parameter, so copied
                    // channels never hold null PEdata.
                    variables_copy.PEdata = this.PEdata.DeepCopy();
                }
                else
                {
                    variables_copy.PEdata = new PEData(channel);
                }
                return variables_copy;
            }
        }
    }
}
