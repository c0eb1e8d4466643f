/*
 * Lets the user edit one multiband dynamic range compression settings object, m_MBDRCStruct,
 * through a frequency tuner, a per-band data panel, a graph, header controls for enable, band
 * count and sampling rate, and a limiter group. Each child event writes the value it carries into
 * the matching field of m_MBDRCStruct. It then refreshes only the child views that display that
 * field and raises NotifyMBDRCValuesChanged, plus NotifyXOverFrequenciesChanged when crossover
 * frequencies may have moved. The host pushes settings in with SetMBDRCUIStruct, which
 * resynchronises every control, and reads the edited result back with GetMBDRCUIStruct.
 * SetSamplingRates fills the rate list with its change handler detached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using CyneNex;

namespace CyneNex
{
    public class MBDRCUICtl : UserControl
    {
        /// <summary>
        /// Upper bound for sampling rates. A single rate above it is clamped to 192000, and list
        /// entries above it are dropped.
        /// </summary>
        private const int MAXSAMPLERATESUPPORTED = 192000;
        // MBDRC Structure!
        private MBDRCUIStruct m_MBDRCStruct;
        #region events
        /// <summary>
        /// Raised when the band count changes, when the sampling rate is picked, and when a tuner
        /// edit changes a crossover frequency or carries no frequency array.
        /// </summary>
        public event NotifyValueChange2 NotifyXOverFrequenciesChanged;
        /// <summary>
        /// Raised after every value edit handled here. Band selection changes in the tuner or data
        /// panel do not raise it.
        /// </summary>
        public event NotifyValueChange2 NotifyMBDRCValuesChanged;
        #endregion
        #region Attribute
        #region IsSamplingRateConfigurable
        bool m_blnShowSamplingRate = true;
        /// <summary>
        /// Shows or hides the rate combo and its caption together. It changes neither their Enabled
        /// state nor the stored sampling rate.
        /// </summary>
        public bool ConfigureSamplingRate
        {
            get
            {
               return m_blnShowSamplingRate; 
            }
            set
            {
                m_blnShowSamplingRate = value;
                m_cbSampleRate.Visible = m_blnShowSamplingRate;
                label3.Visible = m_blnShowSamplingRate;
            }
        }
        /// <summary>
        /// Read only by the band-count handler. When true, leaving a one-band setup first shows a
        /// reminder to match the DSP sampling rate.
        /// </summary>
        private bool mbdrc_srate_dependant;
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// MBDRC Control.
        /// </summary>
        /// <param name="bandNum"></param>
        public MBDRCUICtl(int bandNum)
        {
            int I;

            InitializeComponent();

            // Fills the band combo with entries "1" through bandNum, so selected index i means i +
            // 1 bands. For example, bandNum 5 gives five entries, and index 2 selects three bands.
            for (I = 1; I <= bandNum; I++)
            {
                m_cmbNoOfBands.Items.Add(I.ToString());
            }            

            // Turns on standard WinForms double-buffered user painting, so the custom-drawn
            // children redraw without flicker and repaint on resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);

            // Initialize MBDRCStruct.
            m_MBDRCStruct = new MBDRCUIStruct();
            // Initialize controls with MBDRCStruct values.
            InitializeControlsWithStructData();
            
            // FreqCtl
            m_FreqCtl.FreqGainValuesChanged += new FreqGainValuesChangedEvent(m_FreqCtl_FreqGainValuesChanged);
            // Band selection in either the tuner or the data panel is mirrored to the other two
            // children by the paired BandSelectionChanged handlers. The child subscriptions come
            // after the initial sync, so events raised during that first sync are not handled
            // here.
            m_FreqCtl.BandSelectionChanged += new BandSelectionChangedEvent(m_FreqCtl_BandSelectionChanged);
            
            // DataCtl
            m_DataCtl.GainValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_GainValuesChanged);           
            m_DataCtl.DnCompThreshValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DnCompThreshValuesChanged);
            m_DataCtl.DnCompRatioValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DnCompRatioValuesChanged);
            m_DataCtl.DnCompAttackValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DnCompAttackValuesChanged);
            m_DataCtl.DnCompReleaseValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DnCompReleaseValuesChanged);
            m_DataCtl.DnCompHystsValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DnCompHystsValuesChanged);

            m_DataCtl.UpCompThreshValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_UpCompThreshValuesChanged);
            m_DataCtl.UpCompRatioValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_UpCompRatioValuesChanged);
            m_DataCtl.UpCompAttackValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_UpCompAttackValuesChanged);
            m_DataCtl.UpCompReleaseValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_UpCompReleaseValuesChanged);
            m_DataCtl.UpCompHystsValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_UpCompHystsValuesChanged);
            
            m_DataCtl.SoloValuesChanged += new NotifySoloValueChangedEvent(m_DataCtl_SoloValuesChanged);
            m_DataCtl.StereoLinkedValuesChanged += new NotifyBypValueChangedEvent(m_DataCtl_StereoLinkedValuesChanged);
            m_DataCtl.DnSampLevelValuesChanged += new NotifyValuesChangedEvent2(m_DataCtl_DnSampLevelValuesChanged);
            m_DataCtl.BypassValuesChanged += new NotifyBypValueChangedEvent(m_DataCtl_BypassValuesChanged);
            m_DataCtl.RmsTavValuesChagned += new NotifyValuesChangedEvent(m_DataCtl_RmsTavValuesChagned);
            m_DataCtl.DrcDelayValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_DrcDelayValuesChanged);
            m_DataCtl.BandSelectionChanged += new BandSelectionChangedEvent(m_DataCtl_BandSelectionChanged);
            m_DataCtl.ExpThreshValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpThreshValuesChanged);
            m_DataCtl.ExpRatioValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpRatioValuesChanged);
            m_DataCtl.ExpAttackValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpAttackValuesChanged);
            m_DataCtl.ExpReleaseValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpReleaseValuesChanged);
            m_DataCtl.ExpHystsValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpHystsValuesChanged);
            m_DataCtl.ExpMinGainValuesChanged += new NotifyValuesChangedEvent(m_DataCtl_ExpMinGainValuesChanged);
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// To initialize the control with structure value (passed)
        /// </summary>
        private void InitializeControlsWithStructData()
        {
            // The designer wires CheckedChanged before this runs. Setting Checked therefore runs
            // the checkbox handler, and raises a notification, only when the value actually
            // changes. The branch below applies the same enabled state either way.
            m_chkEnableDRC.Checked = m_MBDRCStruct.MBEnable;

            if (m_chkEnableDRC.Checked)
            {
                m_MBDRCStruct.MBEnable = true;
                m_GraphCtl.Enabled = true;
                m_FreqCtl.Enabled = true;
                m_DataCtl.Enabled = true;
                m_cmbNoOfBands.Enabled = true;
                m_cbSampleRate.Enabled = true;

                m_txtLimThreshold.Enabled = true;
                m_txtLimMakeUpGain.Enabled = true;
                m_txtGc.Enabled = true;
                m_txtLimDelay.Enabled = true;
                m_txtLimMaxWait.Enabled = true;

            }
            else
            {
                m_MBDRCStruct.MBEnable = false;
                m_GraphCtl.Enabled = false;
                m_FreqCtl.Enabled = false;
                m_DataCtl.Enabled = false;
                m_cmbNoOfBands.Enabled = false;
                m_cbSampleRate.Enabled = false;

                m_txtLimThreshold.Enabled = false;
                m_txtLimMakeUpGain.Enabled = false;
                m_txtGc.Enabled = false;
                m_txtLimDelay.Enabled = false;
                m_txtLimMaxWait.Enabled = false;
            }

            // Setting SelectedIndex runs the band-count handler when the index changes, and that
            // handler rewrites Bands from the index. Example: with five entries and Bands 7, index
            // 0 is chosen, so Bands becomes 1 if the index moved.
            if (m_MBDRCStruct.Bands > m_cmbNoOfBands.Items.Count)
            {
                m_cmbNoOfBands.SelectedIndex = 0;
            }
            else
            {
                m_cmbNoOfBands.SelectedIndex = m_MBDRCStruct.Bands - 1;
            }

            // Copies the limiter scalars into their boxes. The designer bounds them as follows:
            // threshold -72..18, makeup gain -48..42, gain coefficient 0..1 with five decimals,
            // delay and max wait 0..10.
            m_txtGc.Data = m_MBDRCStruct.LimGainRecoveryCoeff;
            m_txtLimDelay.Data = m_MBDRCStruct.LimDealy;
            m_txtLimMaxWait.Data = m_MBDRCStruct.LimMaxWait;
            m_txtLimMakeUpGain.Data = m_MBDRCStruct.LimrMakeupGain;
            m_txtLimThreshold.Data = m_MBDRCStruct.LimThreshold;
            // Pushes the settings to all three children after the header and limiter controls are
            // set.
            RedrawAllControls();
        }

        /// <summary>
        /// To redraw every part of DRCs
        /// </summary>
        private void RedrawAllControls()
        {
            // Hands the same settings object to graph, tuner and data panel. The edit handlers
            // call the single-child variants below instead, so they refresh only the views that
            // show the edited field.
            m_GraphCtl.SetMBDRCData(m_MBDRCStruct);
            m_FreqCtl.SetMBDRCData(m_MBDRCStruct);
            m_DataCtl.SetMBDRCData(m_MBDRCStruct);
        }
        /// <summary>
        /// Used to redraw the Graph control.
        /// </summary>
        private void RedrawGraphControl()
        {
            // Used after threshold, ratio, expander minimum gain and makeup gain edits, which are
            // the fields the graph exposes as designer properties.
            m_GraphCtl.SetMBDRCData(m_MBDRCStruct);
        }

        /// <summary>
        /// Used to redraw the Frequency tuner control.
        /// </summary>
        private void RedrawFreqTunerControl()
        {
            // Used after makeup gain edits from the data panel, and after a rate change has
            // clamped the crossover frequencies.
            m_FreqCtl.SetMBDRCData(m_MBDRCStruct);
        }

        /// <summary>
        /// Used to redraw the data control.
        /// </summary>
        private void RedrawDataControl()
        {
            // Used after tuner edits, so the data panel shows the new crossover and gain values.
            m_DataCtl.SetMBDRCData(m_MBDRCStruct);
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// To set the structure to control.
        /// </summary>
        /// <param name="uiStruct"></param>
        public void SetMBDRCUIStruct(MBDRCUIStruct uiStruct)
        {
            // Stores the given object and resynchronises every control. The enable and band-count
            // handlers may run as a side effect and raise notifications to the host.
            m_MBDRCStruct = uiStruct;
            InitializeControlsWithStructData();
        }

        /// <summary>
        /// To get MBDRCUIStructure
        /// </summary>
        /// <returns></returns>
        public MBDRCUIStruct GetMBDRCUIStruct()
        {
            // Returns the object held in m_MBDRCStruct, which every edit handler updates in place.
            return m_MBDRCStruct;
        }

        /// <summary>
        /// Accepts either one rate, in decimal or hex with a 0x prefix, or a '|'-separated list of
        /// hex entries. It fills the rate combo and returns the chosen rate. It does not write
        /// m_MBDRCStruct.SampleRate. Example: "0x1F40|0xBB80" lists 8000 and 48000, and a non-voice
        /// call returns 48000.
        /// </summary>
        public UInt32 SetSamplingRates(string sampleRate, bool isVoice)
        {
            // An empty string leaves the combo untouched and returns this default.
            UInt32 newSampleRate = 8000;

            if (sampleRate != "")
            {
                // Detached so that clearing and refilling the list does not run the rate handler
                // and notify the host. Only the list branch attaches it again.
                m_cbSampleRate.SelectedIndexChanged -= new EventHandler(m_cbSampleRate_SelectedIndexChanged);
                m_cbSampleRate.Items.Clear();

                if (!sampleRate.Contains("|"))
                {
                    // A "0x" or "0X" prefix means hex, otherwise decimal. UInt32.Parse throws on
                    // text that does not parse or overflows.
                    if (sampleRate.StartsWith("0x") || sampleRate.StartsWith("0X"))
                        newSampleRate = UInt32.Parse(sampleRate.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        newSampleRate = UInt32.Parse(sampleRate);
                    // Example: "384000" parses to a value above the limit and is stored as 192000.
                    if (newSampleRate < 0 || newSampleRate > MAXSAMPLERATESUPPORTED)
                        newSampleRate = MAXSAMPLERATESUPPORTED;
                    m_cbSampleRate.Items.Add(newSampleRate.ToString());
                    // Setting Text to the only item selects it in the drop-down list.
                    m_cbSampleRate.Text = newSampleRate.ToString();
                }
                else
                {
                    string[] srateArr;
                    int count;
                    Int32 srate;

                    // RemoveEmptyEntries means doubled or trailing separators produce no blank
                    // entries.
                    srateArr = sampleRate.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    count = 0;
                    foreach (string s in srateArr)
                    {
                        // Every entry is parsed as hex after skipping its first two characters, so
                        // each one needs a two-character prefix such as 0x. Entries that are zero,
                        // negative or above 192000 are left out of the list.
                        srate = Int32.Parse(s.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        if (srate > 0 && srate <= MAXSAMPLERATESUPPORTED)
                        {
                            m_cbSampleRate.Items.Add(srate.ToString());
                        }
                        count++;
                    }

                    // Voice setups take the first listed rate. Otherwise the code prefers 48000,
                    // then 16000, 8000 and 96000, and falls back to the last item. FindString
                    // matches by prefix from index 0.
                    if (isVoice)
                        m_cbSampleRate.SelectedIndex = 0;
                    else if (m_cbSampleRate.FindString("48000", 0) >= 0)
                        m_cbSampleRate.SelectedIndex = m_cbSampleRate.FindString("48000", 0);
                    else if (m_cbSampleRate.FindString("16000", 0) >= 0)
                        m_cbSampleRate.SelectedIndex = m_cbSampleRate.FindString("16000", 0);
                    else if (m_cbSampleRate.FindString("8000", 0) >= 0)
                        m_cbSampleRate.SelectedIndex = m_cbSampleRate.FindString("8000", 0);
                    else if (m_cbSampleRate.FindString("96000", 0) >= 0)
                        m_cbSampleRate.SelectedIndex = m_cbSampleRate.FindString("96000", 0);
                    else
                        m_cbSampleRate.SelectedIndex = m_cbSampleRate.Items.Count - 1;
                    // At least one entry must survive filtering. With none, the index above is -1
                    // and SelectedItem is null.
                    newSampleRate = UInt32.Parse(m_cbSampleRate.SelectedItem.ToString());
                    // Attached again after the initial selection, so only later user picks run the
                    // rate handler.
                    m_cbSampleRate.SelectedIndexChanged += new EventHandler(m_cbSampleRate_SelectedIndexChanged);
                }
            }

            return newSampleRate;
        }

        /// <summary>
        /// Passing true shows the limiter group only. Passing false also hides the band-count
        /// caption, its combo and the bottom panel, and a later call with true does not bring those
        /// back.
        /// </summary>
        public void ShowLimiter(bool flag)
        {
            if (flag == true)
            {
                limiterGroupBox.Visible = true;
            }
            else
            {
                limiterGroupBox.Visible = false;
                label1.Visible = false;
                m_cmbNoOfBands.Visible = false;
                panel2.Visible = false;
            }
        }

        /// <summary>
        /// Sets the flag the band-count handler checks before it shows its sampling-rate reminder.
        /// </summary>
        public void set_mbdrc_srate_dependency(bool srate_dependant)
        {
            mbdrc_srate_dependant = srate_dependant;
        }
        #endregion Public Methods

        #region Event Handlers

        /// <summary>
        /// Mirrors the data panel's band choice to the graph and tuner without raising any
        /// notification.
        /// </summary>
        private void m_DataCtl_BandSelectionChanged(int intBand)
        {
            m_GraphCtl.CurrentBand = intBand;
            m_FreqCtl.CurrentBand = intBand;
        }

        /// <summary>
        /// Mirrors the tuner's band choice to the graph and data panel without raising any
        /// notification.
        /// </summary>
        private void m_FreqCtl_BandSelectionChanged(int intBand)
        {
            m_GraphCtl.CurrentBand = intBand;
            m_DataCtl.CurrentBand = intBand;
        }
       
        //Process events[Checked]        
        private void m_chkEnableDRC_CheckedChanged(object sender, EventArgs e)
        {
            // Toggles the same set of controls as InitializeControlsWithStructData, so a control
            // added to one list must be added to the other.
            if (m_chkEnableDRC.Checked == false)
            {
                m_MBDRCStruct.MBEnable = false;
                m_GraphCtl.Enabled = false;
                m_FreqCtl.Enabled = false;
                m_DataCtl.Enabled = false;
                m_cmbNoOfBands.Enabled = false; 
                m_cbSampleRate.Enabled = false;

                m_txtLimThreshold.Enabled = false;
                m_txtLimMakeUpGain.Enabled = false;
                m_txtGc.Enabled = false;
                m_txtLimDelay.Enabled = false;
                m_txtLimMaxWait.Enabled = false;
            }
            else
            {
                m_MBDRCStruct.MBEnable = true;
                m_GraphCtl.Enabled = true;
                m_FreqCtl.Enabled = true;
                m_DataCtl.Enabled = true;
                m_cmbNoOfBands.Enabled = true;
                m_cbSampleRate.Enabled = true;

                m_txtLimThreshold.Enabled = true;
                m_txtLimMakeUpGain.Enabled = true;
                m_txtGc.Enabled = true;
                m_txtLimDelay.Enabled = true;
                m_txtLimMaxWait.Enabled = true;
            }

            // Raised on every toggle, including one caused by SetMBDRCUIStruct.
            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();            
        }

        //Process events[Band]
        private void m_cmbNoOfBands_SelectedIndexChanged(object sender, EventArgs e)
        {          
            int I;
            int J;
            
            // Bands still holds the old count here, so the reminder appears when leaving a
            // single-band setup.
            if (mbdrc_srate_dependant && m_MBDRCStruct.Bands == 1)
            {
                MessageBox.Show("Make sure to select the correct MBDRC Sampling Rate as that of DSP Sampling Rate, else MBDRC cannot be tuned correctly.", "Info");
            }

            // When the band count grows, each crossover from the old last band onward is raised to
            // at least its predecessor. Example: going from 2 to 4 bands with {500, 2000, 1000,
            // 8000} gives {500, 2000, 2000, 8000}. The J-1 guard skips index 0.
            if (m_MBDRCStruct.Bands < (m_cmbNoOfBands.SelectedIndex + 1))
            {
                I = m_MBDRCStruct.Bands - 1;
                for (J = I; J < m_MBDRCStruct.XOverFreqs.GetLength(0); J++)
                {
                    if ((J - 1 >= 0) && (m_MBDRCStruct.XOverFreqs[J] < m_MBDRCStruct.XOverFreqs[J - 1]))
                    {
                        m_MBDRCStruct.XOverFreqs[J] = m_MBDRCStruct.XOverFreqs[J - 1];
                    }
                }
            }
            
            // Index 0 maps to one band.
            m_MBDRCStruct.Bands = (ushort)(m_cmbNoOfBands.SelectedIndex + 1);

            // Change of Frequencies should be reflected.
            List<UInt16> freqList = new List<ushort>();
            // Replaces XOverFreqs with a new array of the same length and values, so the struct no
            // longer shares the earlier array instance.
            freqList.AddRange(m_MBDRCStruct.XOverFreqs);
            m_MBDRCStruct.XOverFreqs = freqList.ToArray();

            // Users extending band at the current band.
            if (m_DataCtl.CurrentBand >= m_MBDRCStruct.Bands)
            {
                m_DataCtl.CurrentBand = m_MBDRCStruct.Bands - 1;
                m_FreqCtl.CurrentBand = m_MBDRCStruct.Bands - 1;
                m_GraphCtl.CurrentBand = m_MBDRCStruct.Bands - 1;
            }           
            
            RedrawAllControls();

            // Per-band DRC delay values are reset for the current sampling rate after every
            // band-count change.
            m_DataCtl.ResetDRCDelayInitialvalues(m_MBDRCStruct.SampleRate);

            if (NotifyXOverFrequenciesChanged != null)
                NotifyXOverFrequenciesChanged();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }      

        /// <summary>
        /// To simulate generality of distributing events.
        /// Client is being notified here with MbDRCStruct
        /// </summary>
        /// <param name="freqArray"></param>
        /// <param name="gainArray"></param>
        private void m_FreqCtl_FreqGainValuesChanged(UInt16[] freqArray, float[] gainArray)
        {
            // Set only when a crossover value actually differs, or when no frequency array
            // arrives. Gain-only edits with unchanged frequencies are stored and redrawn, but not
            // announced. XOverFreqs must be at least as long as freqArray.
            bool eventToNotify = false;
            if (freqArray != null)
            {
                for (int i = 0; i < freqArray.GetLength(0); i++)
                {
                    if (m_MBDRCStruct.XOverFreqs[i] != freqArray[i])
                    {
                        // Event is to be fired only when there is change in x over frequencies
                        // Other party just grabs the updated value.
                        eventToNotify = true;
                    }
                    m_MBDRCStruct.XOverFreqs[i] = freqArray[i];
                }
            }
            else
            {
                eventToNotify = true;
            }
            // Stored whether or not any notification follows.
            m_MBDRCStruct.MakeupGain = gainArray;

            // The tuner raised this event, so only the data panel and graph are refreshed.
            RedrawDataControl();
            RedrawGraphControl();

            if (eventToNotify && (NotifyXOverFrequenciesChanged != null))
                NotifyXOverFrequenciesChanged();

            if (eventToNotify && (NotifyMBDRCValuesChanged != null))
                NotifyMBDRCValuesChanged();            
        }

        void m_DataCtl_BypassValuesChanged(bool[] blnBypArray)
        {
            // Stores the array from the data panel as received, without copying or checking its
            // length.
            m_MBDRCStruct.SubBandEnable = blnBypArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_SoloValuesChanged(bool[] blnSoloArray)
        {
            m_MBDRCStruct.Solo = blnSoloArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();    
        }

        void m_DataCtl_StereoLinkedValuesChanged(bool[] blnStereoLinkedArray)
        {
            m_MBDRCStruct.StereoLinked = blnStereoLinkedArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_DnSampLevelValuesChanged(UInt16[] blnDnSPLevelArray)
        {
            m_MBDRCStruct.DownSampleLevel = blnDnSPLevelArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        /// <summary>
        /// Attack, release, hysteresis, RMS averaging and delay edits only store and notify,
        /// because the graph does not display them.
        /// </summary>
        void m_DataCtl_DnCompReleaseValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.DWCompRelease = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_DnCompAttackValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.DWCompAttack = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        /// <summary>
        /// Ratio, threshold and minimum gain edits redraw the graph before notifying, because the
        /// graph shows these values.
        /// </summary>
        void m_DataCtl_DnCompRatioValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.DWCompRatio = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_DnCompThreshValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.DWCompThreshhold = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_DnCompHystsValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.DWCompHysterisis = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_UpCompReleaseValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.UpCompRelease = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_UpCompAttackValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.UpCompAttack = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_UpCompRatioValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.UpCompRatio = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_UpCompThreshValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.UpCompThreshhold = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_UpCompHystsValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.UpCompHysterisis = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        void m_DataCtl_ExpRatioValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpRatio = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_ExpThreshValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpThreshhold = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_ExpReleaseValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpRelease = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_ExpAttackValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpAttack = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_ExpHystsValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpHysterisis = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_ExpMinGainValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.ExpMinGain = fltArray;

            RedrawGraphControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }        

        /// <summary>
        /// To process events.
        /// There is no reason to draw this curve/controls
        /// But to synchronize gain with threshold.
        /// </summary>
        /// <param name="fltArray"></param>
        void m_DataCtl_GainValuesChanged(float[] fltArray)
        {
            // Makeup gain appears in both the graph and the tuner, which reports gain with
            // FreqGainValuesChanged, so both are refreshed here.
            m_MBDRCStruct.MakeupGain = fltArray;

            //If gain values to be set for particular band, its threshold values also to be changed
            RedrawGraphControl();
            RedrawFreqTunerControl();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();            
        }

        void m_DataCtl_RmsTavValuesChagned(float[] fltArray)
        {
            m_MBDRCStruct.RmsTav = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_DataCtl_DrcDelayValuesChanged(float[] fltArray)
        {
            m_MBDRCStruct.MBDRCDelay = fltArray;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();
        }

        void m_cbSampleRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With a DropDownList combo, Text is the selected item. This handler runs only after
            // SetSamplingRates has attached it in its list branch.
            m_MBDRCStruct.SampleRate = UInt32.Parse(m_cbSampleRate.Text);

            // Crossovers are clamped before the tuner redraws, so it never receives a frequency
            // above half the new rate.
            this.ReArrangeFrequencies();

            this.RedrawFreqTunerControl();

            this.ReArrangeDRCdelay(m_MBDRCStruct.SampleRate);
           
            // To notify host for writting the device specific register values.
            if (NotifyXOverFrequenciesChanged != null)
                NotifyXOverFrequenciesChanged();

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();            
        }

        void ReArrangeFrequencies()
        {
            // Each crossover above half the sampling rate is lowered to that value. Example: at
            // 16000 Hz the limit is 8000, so 12000 becomes 8000.
            for (int I = 0; I < m_MBDRCStruct.XOverFreqs.GetLength(0); I++)
            {
                if(m_MBDRCStruct.XOverFreqs[I] > (m_MBDRCStruct.SampleRate/2))
                m_MBDRCStruct.XOverFreqs[I] = (UInt16)(m_MBDRCStruct.SampleRate/2);
            }
        }

        /// <summary>
        /// Resets the data panel's per-band delay values for the given rate.
        /// </summary>
        void ReArrangeDRCdelay(UInt32 Samplerate)
        {
            m_DataCtl.ResetDRCDelayInitialvalues(Samplerate);
        }

        private void m_txtLimThreshold_TextDataChanged(object sender, DataTextEventArgs e)
        {
            // The text control's value is converted to float for the settings object, and the host
            // is notified on every change. The four limiter handlers below work the same way.
            m_MBDRCStruct.LimThreshold = (float)e.Value;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        private void m_txtLimMakeUpGain_TextDataChanged(object sender, DataTextEventArgs e)
        {
            m_MBDRCStruct.LimrMakeupGain = (float)e.Value;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        private void m_txtGc_TextDataChanged(object sender, DataTextEventArgs e)
        {
            m_MBDRCStruct.LimGainRecoveryCoeff = (float)e.Value;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        private void m_txtLimDelay_TextDataChanged(object sender, DataTextEventArgs e)
        {
            m_MBDRCStruct.LimDealy = (float)e.Value;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        private void m_txtLimMaxWait_TextDataChanged(object sender, DataTextEventArgs e)
        {
            m_MBDRCStruct.LimMaxWait = (float)e.Value;

            if (NotifyMBDRCValuesChanged != null)
                NotifyMBDRCValuesChanged();     
        }

        #endregion  Event Handlers

        #region Component Designer generated code

        /// <summary>
        /// Holds designer components and is released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox m_cmbNoOfBands;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox m_chkEnableDRC;
        private System.Windows.Forms.ComboBox m_cbSampleRate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox limiterGroupBox;
        private DataTextControl m_txtLimMaxWait;
        private DataTextControl m_txtLimDelay;
        private DataTextControl m_txtGc;
        private DataTextControl m_txtLimMakeUpGain;
        private DataTextControl m_txtLimThreshold;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// In the designer layout, the tuner sits above the data panel in the left split, and the
        /// graph sits in the right split.
        /// </summary>
        private FrequencyTunerCtl m_FreqCtl;
        private MBDRCDataPanel m_DataCtl;
        private MBDRCGraphControl m_GraphCtl;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only when disposing explicitly, then lets the base
            // class dispose the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_cbSampleRate = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_cmbNoOfBands = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_chkEnableDRC = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.limiterGroupBox = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtLimMaxWait = new DataTextControl();
            this.m_txtLimDelay = new DataTextControl();
            this.m_txtGc = new DataTextControl();
            this.m_txtLimMakeUpGain = new DataTextControl();
            this.m_txtLimThreshold = new DataTextControl();
            this.label10 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_FreqCtl = new FrequencyTunerCtl();
            this.m_DataCtl = new MBDRCDataPanel();
            this.m_GraphCtl = new MBDRCGraphControl();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.limiterGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.m_cbSampleRate);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.m_cmbNoOfBands);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.m_chkEnableDRC);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1266, 40);
            this.panel1.TabIndex = 0;
            // 
            // m_cbSampleRate
            // 
            this.m_cbSampleRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbSampleRate.FormattingEnabled = true;
            this.m_cbSampleRate.Location = new System.Drawing.Point(459, 10);
            this.m_cbSampleRate.Name = "m_cbSampleRate";
            this.m_cbSampleRate.Size = new System.Drawing.Size(121, 21);
            this.m_cbSampleRate.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(355, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Sampling Rate (Hz):";
            // 
            // m_cmbNoOfBands
            // 
            this.m_cmbNoOfBands.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbNoOfBands.FormattingEnabled = true;
            this.m_cmbNoOfBands.Location = new System.Drawing.Point(177, 9);
            this.m_cmbNoOfBands.Name = "m_cmbNoOfBands";
            this.m_cmbNoOfBands.Size = new System.Drawing.Size(121, 21);
            this.m_cmbNoOfBands.TabIndex = 1;
            this.m_cmbNoOfBands.SelectedIndexChanged += new System.EventHandler(this.m_cmbNoOfBands_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(100, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "No Of Bands:";
            // 
            // m_chkEnableDRC
            // 
            this.m_chkEnableDRC.AutoSize = true;
            this.m_chkEnableDRC.Location = new System.Drawing.Point(17, 12);
            this.m_chkEnableDRC.Name = "m_chkEnableDRC";
            this.m_chkEnableDRC.Size = new System.Drawing.Size(59, 17);
            this.m_chkEnableDRC.TabIndex = 0;
            this.m_chkEnableDRC.Text = "Enable";
            this.m_chkEnableDRC.UseVisualStyleBackColor = true;
            this.m_chkEnableDRC.CheckedChanged += new System.EventHandler(this.m_chkEnableDRC_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.limiterGroupBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 534);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1266, 85);
            this.panel2.TabIndex = 2;
            // 
            // limiterGroupBox
            // 
            this.limiterGroupBox.Controls.Add(this.label11);
            this.limiterGroupBox.Controls.Add(this.label6);
            this.limiterGroupBox.Controls.Add(this.label5);
            this.limiterGroupBox.Controls.Add(this.label4);
            this.limiterGroupBox.Controls.Add(this.label2);
            this.limiterGroupBox.Controls.Add(this.m_txtLimMaxWait);
            this.limiterGroupBox.Controls.Add(this.m_txtLimDelay);
            this.limiterGroupBox.Controls.Add(this.m_txtGc);
            this.limiterGroupBox.Controls.Add(this.m_txtLimMakeUpGain);
            this.limiterGroupBox.Controls.Add(this.m_txtLimThreshold);
            this.limiterGroupBox.Controls.Add(this.label10);
            this.limiterGroupBox.Controls.Add(this.label13);
            this.limiterGroupBox.Controls.Add(this.label7);
            this.limiterGroupBox.Controls.Add(this.label8);
            this.limiterGroupBox.Controls.Add(this.label9);
            this.limiterGroupBox.ForeColor = System.Drawing.Color.Black;
            this.limiterGroupBox.Location = new System.Drawing.Point(17, 12);
            this.limiterGroupBox.Name = "limiterGroupBox";
            this.limiterGroupBox.Size = new System.Drawing.Size(844, 62);
            this.limiterGroupBox.TabIndex = 30;
            this.limiterGroupBox.TabStop = false;
            this.limiterGroupBox.Text = "Limiter";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(758, 42);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(44, 13);
            this.label11.TabIndex = 38;
            this.label11.Text = "(0 ~ 10)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(611, 42);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(44, 13);
            this.label6.TabIndex = 37;
            this.label6.Text = "(0 ~ 10)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(478, 42);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 36;
            this.label5.Text = "(0 ~ 1.0)";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(321, 42);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 35;
            this.label4.Text = "(-48 ~ 42)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(128, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "(-72 ~ 18)";
            // 
            // m_txtLimMaxWait
            // 
            this.m_txtLimMaxWait.BackColor = System.Drawing.SystemColors.MenuBar;
            this.m_txtLimMaxWait.Data = 0D;
            this.m_txtLimMaxWait.DataLable = "";
            this.m_txtLimMaxWait.DataMax = 10D;
            this.m_txtLimMaxWait.DataMin = 0D;
            this.m_txtLimMaxWait.DataPosition = DataTextControl.DataPos.TOP;
            this.m_txtLimMaxWait.DataUnit = "";
            this.m_txtLimMaxWait.Location = new System.Drawing.Point(761, 19);
            this.m_txtLimMaxWait.Name = "m_txtLimMaxWait";
            this.m_txtLimMaxWait.Precision = 1u;
            this.m_txtLimMaxWait.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLimMaxWait.Size = new System.Drawing.Size(47, 20);
            this.m_txtLimMaxWait.TabIndex = 33;
            this.m_txtLimMaxWait.Tag = "";
            this.m_txtLimMaxWait.Type = DataTextControl.DataType.DECIMAL;
            this.m_txtLimMaxWait.TextDataChanged += new DataChanged(this.m_txtLimMaxWait_TextDataChanged);
            // 
            // m_txtLimDelay
            // 
            this.m_txtLimDelay.BackColor = System.Drawing.SystemColors.MenuBar;
            this.m_txtLimDelay.Data = 0D;
            this.m_txtLimDelay.DataLable = "";
            this.m_txtLimDelay.DataMax = 10D;
            this.m_txtLimDelay.DataMin = 0D;
            this.m_txtLimDelay.DataPosition = DataTextControl.DataPos.TOP;
            this.m_txtLimDelay.DataUnit = "";
            this.m_txtLimDelay.Location = new System.Drawing.Point(614, 19);
            this.m_txtLimDelay.Name = "m_txtLimDelay";
            this.m_txtLimDelay.Precision = 1u;
            this.m_txtLimDelay.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLimDelay.Size = new System.Drawing.Size(47, 20);
            this.m_txtLimDelay.TabIndex = 32;
            this.m_txtLimDelay.Tag = "";
            this.m_txtLimDelay.Type = DataTextControl.DataType.DECIMAL;
            this.m_txtLimDelay.TextDataChanged += new DataChanged(this.m_txtLimDelay_TextDataChanged);
            // 
            // m_txtGc
            // 
            this.m_txtGc.BackColor = System.Drawing.SystemColors.MenuBar;
            this.m_txtGc.Data = 0D;
            this.m_txtGc.DataLable = "";
            this.m_txtGc.DataMax = 1D;
            this.m_txtGc.DataMin = 0D;
            this.m_txtGc.DataPosition = DataTextControl.DataPos.TOP;
            this.m_txtGc.DataUnit = "";
            this.m_txtGc.Location = new System.Drawing.Point(481, 19);
            this.m_txtGc.Name = "m_txtGc";
            this.m_txtGc.Precision = 5u;
            this.m_txtGc.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtGc.Size = new System.Drawing.Size(47, 20);
            this.m_txtGc.TabIndex = 31;
            this.m_txtGc.Tag = "";
            this.m_txtGc.Type = DataTextControl.DataType.DECIMAL;
            this.m_txtGc.TextDataChanged += new DataChanged(this.m_txtGc_TextDataChanged);
            // 
            // m_txtLimMakeUpGain
            // 
            this.m_txtLimMakeUpGain.BackColor = System.Drawing.SystemColors.MenuBar;
            this.m_txtLimMakeUpGain.Data = 0D;
            this.m_txtLimMakeUpGain.DataLable = "";
            this.m_txtLimMakeUpGain.DataMax = 42D;
            this.m_txtLimMakeUpGain.DataMin = -48D;
            this.m_txtLimMakeUpGain.DataPosition = DataTextControl.DataPos.TOP;
            this.m_txtLimMakeUpGain.DataUnit = "";
            this.m_txtLimMakeUpGain.Location = new System.Drawing.Point(324, 19);
            this.m_txtLimMakeUpGain.Name = "m_txtLimMakeUpGain";
            this.m_txtLimMakeUpGain.Precision = 1u;
            this.m_txtLimMakeUpGain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLimMakeUpGain.Size = new System.Drawing.Size(47, 20);
            this.m_txtLimMakeUpGain.TabIndex = 30;
            this.m_txtLimMakeUpGain.Tag = "";
            this.m_txtLimMakeUpGain.Type = DataTextControl.DataType.DECIMAL;
            this.m_txtLimMakeUpGain.TextDataChanged += new DataChanged(this.m_txtLimMakeUpGain_TextDataChanged);
            // 
            // m_txtLimThreshold
            // 
            this.m_txtLimThreshold.BackColor = System.Drawing.SystemColors.MenuBar;
            this.m_txtLimThreshold.Data = 0D;
            this.m_txtLimThreshold.DataLable = "";
            this.m_txtLimThreshold.DataMax = 18D;
            this.m_txtLimThreshold.DataMin = -72D;
            this.m_txtLimThreshold.DataPosition = DataTextControl.DataPos.TOP;
            this.m_txtLimThreshold.DataUnit = "";
            this.m_txtLimThreshold.Location = new System.Drawing.Point(131, 19);
            this.m_txtLimThreshold.Name = "m_txtLimThreshold";
            this.m_txtLimThreshold.Precision = 1u;
            this.m_txtLimThreshold.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLimThreshold.Size = new System.Drawing.Size(47, 20);
            this.m_txtLimThreshold.TabIndex = 29;
            this.m_txtLimThreshold.Tag = "";
            this.m_txtLimThreshold.Type = DataTextControl.DataType.DECIMAL;
            this.m_txtLimThreshold.TextDataChanged += new DataChanged(this.m_txtLimThreshold_TextDataChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label10.Location = new System.Drawing.Point(385, 22);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(90, 13);
            this.label10.TabIndex = 27;
            this.label10.Text = "Limiter Gain Coeff";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label13.Location = new System.Drawing.Point(673, 22);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(85, 13);
            this.label13.TabIndex = 28;
            this.label13.Text = "Limiter Max Wait";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label7.Location = new System.Drawing.Point(38, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "Limiter Threshold";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label8.Location = new System.Drawing.Point(196, 22);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 13);
            this.label8.TabIndex = 25;
            this.label8.Text = "Limiter Makeup Gain (dB)";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label9.Location = new System.Drawing.Point(544, 22);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(67, 13);
            this.label9.TabIndex = 26;
            this.label9.Text = "Limiter Delay";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 40);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_GraphCtl);
            this.splitContainer1.Size = new System.Drawing.Size(1266, 494);
            this.splitContainer1.SplitterDistance = 860;
            this.splitContainer1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_FreqCtl);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.m_DataCtl);
            this.splitContainer2.Size = new System.Drawing.Size(860, 494);
            this.splitContainer2.SplitterDistance = 141;
            this.splitContainer2.SplitterWidth = 5;
            this.splitContainer2.TabIndex = 0;
            // 
            // m_FreqCtl
            // 
            this.m_FreqCtl.BackColor = System.Drawing.SystemColors.Control;
            this.m_FreqCtl.Bands = 5;
            this.m_FreqCtl.CurrentBand = 0;
            this.m_FreqCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FreqCtl.Location = new System.Drawing.Point(0, 0);
            this.m_FreqCtl.Name = "m_FreqCtl";
            this.m_FreqCtl.Size = new System.Drawing.Size(860, 141);
            this.m_FreqCtl.TabIndex = 0;
            // 
            // m_DataCtl
            // 
            this.m_DataCtl.AutoScroll = true;
            this.m_DataCtl.AutoSize = true;
            this.m_DataCtl.Band = 5;
            this.m_DataCtl.Bypass = new bool[] { true, true, true, true, true };
            this.m_DataCtl.CurrentBand = 0;
            this.m_DataCtl.DnCompAttack = new float[] { 10F, 10F, 10F, 10F, 10F };
            this.m_DataCtl.DnCompHysts = new float[5];
            this.m_DataCtl.DnCompRatio = new float[] { 4F, 4F, 4F, 4F, 4F };
            this.m_DataCtl.DnCompRelease = new float[] { 100F, 100F, 100F, 100F, 100F };
            this.m_DataCtl.DnCompThreshhold = new float[] { -45F, -10F, -20F, -30F, -30F };
            this.m_DataCtl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataCtl.DownSampleLevel = new ushort[] { 1, 1, 1, 1, 1 };
            this.m_DataCtl.DrcDelay = new float[] { 3F, 3F, 3F, 3F, 3F };
            this.m_DataCtl.ExpAttack = new float[5];
            this.m_DataCtl.ExpHysts = new float[5];
            this.m_DataCtl.ExpMinGain = new float[5];
            this.m_DataCtl.ExpRatio = new float[] { 0.5F, 0.5F, 0.5F, 0.5F, 0.5F };
            this.m_DataCtl.ExpRelease = new float[5];
            this.m_DataCtl.ExpThreshhold = new float[] { -45F, -10F, -20F, -30F, -40F };
            this.m_DataCtl.Gain = new float[5];
            this.m_DataCtl.Location = new System.Drawing.Point(0, 0);
            this.m_DataCtl.Name = "m_DataCtl";
            this.m_DataCtl.RmsTav = new float[] { 0.1F, 0.1F, 0.1F, 0.1F, 0.1F };
            this.m_DataCtl.Size = new System.Drawing.Size(860, 348);
            this.m_DataCtl.Solo = new bool[5];
            this.m_DataCtl.StereoLinked = new bool[] { true, true, true, true, true };
            this.m_DataCtl.TabIndex = 0;
            this.m_DataCtl.UpCompAttack = new float[] { 10F, 10F, 10F, 10F, 10F };
            this.m_DataCtl.UpCompHysts = new float[5];
            this.m_DataCtl.UpCompRatio = new float[] { 4F, 4F, 4F, 4F, 4F };
            this.m_DataCtl.UpCompRelease = new float[] { 100F, 100F, 100F, 100F, 100F };
            this.m_DataCtl.UpCompThreshhold = new float[] { -45F, -10F, -20F, -30F, -30F };
            // 
            // m_GraphCtl
            // 
            this.m_GraphCtl.BackColor = System.Drawing.SystemColors.Control;
            this.m_GraphCtl.Bands = 5;
            this.m_GraphCtl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_GraphCtl.CurrentBand = 0;
            this.m_GraphCtl.DnCompRatio = new float[] { 4F, 4F, 4F, 4F, 4F };
            this.m_GraphCtl.DnCompThreshhold = new float[] { -45F, -10F, -20F, -30F, -30F };
            this.m_GraphCtl.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_GraphCtl.ExpMinGain = new float[5];
            this.m_GraphCtl.ExpRatio = new float[] { 0.5F, 0.5F, 0.5F, 0.5F, 0.5F };
            this.m_GraphCtl.ExpThreshhold = new float[] { -45F, -10F, -20F, -30F, -30F };
            this.m_GraphCtl.Gain = new float[5];
            this.m_GraphCtl.Location = new System.Drawing.Point(0, 0);
            this.m_GraphCtl.Name = "m_GraphCtl";
            this.m_GraphCtl.Size = new System.Drawing.Size(402, 428);
            this.m_GraphCtl.TabIndex = 0;
            this.m_GraphCtl.UpCompRatio = new float[] { 4F, 4F, 4F, 4F, 4F };
            this.m_GraphCtl.UpCompThreshhold = new float[] { -45F, -10F, -20F, -30F, -30F };
            // 
            // MBDRCUICtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(113, 111, 100);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "MBDRCUICtl";
            this.Size = new System.Drawing.Size(1266, 619);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.limiterGroupBox.ResumeLayout(false);
            this.limiterGroupBox.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
