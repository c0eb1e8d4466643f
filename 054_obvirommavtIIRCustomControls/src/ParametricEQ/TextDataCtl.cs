/*
 * Keeps a scrollable row of per-band equalizer editors, one TextUserCtl per band, in step with
 * PEQStruct and PEData values and reports user edits through PEQDatachanged. The band list and the
 * layout panel's children are kept as parallel lists in the same order, and each change handler
 * finds its band by reading the sender's Tag as that list position. Programmatic writes set
 * m_blnSetOperationInProgress first, so the handlers that fire as a result update the controls but
 * raise no event. The Reset button spreads the bands evenly between the lower frequency bound and
 * half the sample rate and puts every other setting back to its default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace obviro.mm.avt.IIRCustomControls.ParametricEQ
{
    /// <summary>
    /// Receives the index of the band that changed, or -1 after Reset has changed every band at
    /// once.
    /// </summary>
    public delegate void PEQDataChangedEvent(int param);
    public partial class TextDataCtl : UserControl
    {
        private List<string> m_lstFilterTypes = new List<string> { "BASS", "TREBLE", "BAND" };
        private int m_intNoOfBands;
        /// <summary>
        /// While true, the change handlers still update their control but skip raising
        /// PEQDatachanged.
        /// </summary>
        private bool m_blnSetOperationInProgress;
        private UInt16 m_intXMin;
        /// <summary>
        /// Upper frequency bound; SampleRate sets it to half the sample rate.
        /// </summary>
        private UInt32 m_intXMax;
        public event PEQDataChangedEvent PEQDatachanged;
        private bool m_isEnableHidden;

        /// <summary>
        /// Same order as m_freqTableLayout.Controls, because removal by index acts on both lists
        /// together.
        /// </summary>
        private List<TextUserCtl> m_Controldatacontainer;
        private List<int> m_lstFreqBands;

        #region Initializers

        /// <summary>
        /// Bands is still 0 here, so no band controls are built, but intializeFrequencyValue still
        /// doubles the lower bound from 40 to 80.
        /// </summary>
        public TextDataCtl()
        {
            m_intNoOfBands = 0;
            m_intXMin = 40;
            m_intXMax = 8000;
            m_blnSetOperationInProgress = true;
            m_Controldatacontainer = new List<TextUserCtl>();
            m_lstFreqBands = new List<int>();

            InitializeComponent();
            InitializeTextControls();

            intializeFrequencyValue();

            m_blnSetOperationInProgress = false;
            m_isEnableHidden = false;
        }

        /// <summary>
        /// Gives the bands evenly spaced frequencies, with the first band at the lower bound and
        /// the last at the upper bound. With bounds 80 and 8000 and 4 bands, the step is 7920/4 =
        /// 1980, which gives 80, 2060, 4040 and 8000.
        /// </summary>
        private void intializeFrequencyValue()
        {
            // A lower bound under 100 is doubled on every call, and this happens before the empty
            // check below.
            if (m_intXMin < 100)
                m_intXMin = (UInt16)(m_intXMin * 2);

            int numOfControls = m_Controldatacontainer.Count;
            UInt32 currvalue = m_intXMin;
            if (numOfControls == 0)
                return;

            // The step divides by the band count, not by count minus 1, so the last gap is wider;
            // the last band is pinned to the upper bound anyway.
            UInt16 freqStep = (UInt16)((m_intXMax - m_intXMin) / numOfControls);

            for (int i = 0; i < numOfControls; i++)
            {
                if (i == 0 || i == (numOfControls - 1))
                    currvalue = ((i == 0) ? m_intXMin : m_intXMax);
                else
                    currvalue = currvalue + freqStep;
                m_Controldatacontainer[i].Frequency = currvalue;
            }
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Rebuilds every band control from Bands, which drops all earlier settings, and then
        /// respaces the frequencies.
        /// </summary>
        private void InitContols()
        {
            InitializeTextControls();
            intializeFrequencyValue();
        }
        #endregion

        #region Public Properties

        public int Bands
        {
            get { return m_intNoOfBands; }
            set
            {
                // Values outside 0..20 are ignored without any error, and the old count stays.
                if (value >= 0 && value <= 20)
                {
                    m_intNoOfBands = value;
                    if (m_intNoOfBands > 0)
                    {
                        // Reset is shown only when there is at least one band to reset.
                        HideCoeffButton.Visible = true;
                    }
                    else
                    {
                        HideCoeffButton.Visible = false;
                    }
                }
            }
        }

        public UInt16 MinX
        {
            get { return m_intXMin; }
            set
            {
                // A value is kept only if it is below the current upper bound, so the sample rate
                // must be set first.
                if (value < m_intXMax)
                {
                    m_intXMin = value;
                }
            }
        }

        /// <summary>
        /// Write-only. A rate is accepted only if it is at least 8000 and above the lower bound;
        /// 48000 gives an upper bound of 24000, and any band above that is lowered to it.
        /// </summary>
        public UInt32 SampleRate
        {
            set
            {
                if (value > m_intXMin && value >= 8000)
                {
                    m_intXMax = value / 2;
                    UpdateFrequencyValues();
                }
            }
        }

        /// <summary>
        /// Changes the band count without rebuilding, so existing bands keep their values. New
        /// bands are appended after the current ones and start at the upper bound. Bands is
        /// assigned only afterwards, because both loops read the old count.
        /// </summary>
        public void UpdatePEQData(PEQStruct peqdata)
        {
            m_blnSetOperationInProgress = true;
            if (peqdata.m_MBNumBands > this.Bands)
            {
                for (int i = this.Bands; i < peqdata.m_MBNumBands; i++)
                {
                    TextUserCtl userCtrl = new TextUserCtl(i, m_lstFilterTypes, this.bQCCConfigure);
                    // In QCC mode new bands start as type index 0; otherwise they start as index
                    // 1.
                    if (bQCCConfigure)
                        userCtrl.Type = 0;
                    else
                        userCtrl.Type = 1;
                    userCtrl.Frequency = m_intXMax;
                    userCtrl.FrequncyChanged += new DataChanged(FreqTextDataChanged);
                    userCtrl.GainChanged += new DataChanged(GainValueModified);
                    userCtrl.PreGainChanged += new DataChanged(PreGainValueModified);
                    userCtrl.TypeChanged += new DataChanged(TypeModified);
                    userCtrl.QFactorChanged += new DataChanged(QFactorModified);
                    userCtrl.EnableChanged += new DataChanged(Enablecheckboxchanged);
                    m_freqTableLayout.Controls.Add(userCtrl);
                    m_Controldatacontainer.Add(userCtrl);
                }
            }
            else
            {
                // Removes bands from the end. It removes at i - 1 in both the panel and the list,
                // so the two stay in the same order.
                for (int i = this.Bands; i > peqdata.m_MBNumBands; i--)
                {
                    this.m_freqTableLayout.Controls.RemoveAt(i - 1);
                    m_Controldatacontainer.RemoveAt(i - 1);
                }
            }

            Bands = peqdata.m_MBNumBands;
            SampleRate = peqdata.m_SampleRate;
            this.Invalidate();
            this.Refresh();
            m_blnSetOperationInProgress = false;
        }

        /// <summary>
        /// Unlike UpdatePEQData, this rebuilds every band with default types and even spacing. The
        /// sample rate is applied before MinX because MinX is accepted only below the current upper
        /// bound.
        /// </summary>
        public void SetPEQData(PEQStruct peqdata)
        {
            Bands = peqdata.m_MBNumBands;
            SampleRate = peqdata.m_SampleRate;
            MinX = peqdata.m_minX;
            InitContols();
            UpdateFrequencyValues();

            this.Invalidate();
            this.Refresh();
            m_blnSetOperationInProgress = false;
        }

        /// <summary>
        /// Also makes FreqTextDataChanged stop unchecking bands whose frequency is over the limit.
        /// </summary>
        public void HideEnableCheckBoxes()
        {
            for (int intLoop = 0; intLoop < Bands; ++intLoop)
            {
                m_Controldatacontainer[intLoop].HideCheckBox();
            }
            m_isEnableHidden = true;
        }

        #endregion

        #region Public Methods

        public void GetData(PEData pe)
        {
            GetControlsData(pe);
        }

        /// <summary>
        /// Encodes the type as follows: a disabled band is 0, QCC mode uses the combo index as it
        /// is, and otherwise index*2+1 is used, so indices 0, 1 and 2 become 1, 3 and 5.
        /// </summary>
        public void GetBandData(PEBandData pe, int band)
        {
            pe.m_bEnable = m_Controldatacontainer[band].isEnableChecked();
            pe.m_MBFrePoints = m_Controldatacontainer[band].GetFreq();
            pe.m_MBGainPoints = m_Controldatacontainer[band].GetGain();
            pe.m_PreGain = m_Controldatacontainer[band].GetPreGain();
            short typeUI = 0;
            pe.m_MBQFactor = m_Controldatacontainer[band].GetQFactor();

            if (!m_Controldatacontainer[band].isEnableChecked())
                typeUI = 0;
            else if (bQCCConfigure == true)
                typeUI = (short)(m_Controldatacontainer[band].GetTypeIndex());
            else
                typeUI = (short)(m_Controldatacontainer[band].GetTypeIndex() * 2 + 1);

            pe.m_FilterType = typeUI;
        }

        public void UpdateControlData(PEData pe)
        {
            SetControlsData(pe);
        }

        /// <summary>
        /// pe's arrays must hold at least Bands entries. The flag stops the handlers that these
        /// writes trigger from raising PEQDatachanged.
        /// </summary>
        public void SetControlsData(PEData pe)
        {
            m_blnSetOperationInProgress = true;
            for (int loopCount = 0; loopCount < Bands; ++loopCount)
            {

                m_Controldatacontainer[loopCount].CheckStatus(pe.m_bEnable[loopCount]);
                m_Controldatacontainer[loopCount].Pre_Gain = pe.m_PreGain[loopCount];
                m_Controldatacontainer[loopCount].Frequency = pe.m_MBFrePoints[loopCount];
                m_Controldatacontainer[loopCount].Gain = pe.m_MBGainPoints[loopCount];
                float QFactor = pe.m_MBQFactor[loopCount];
                m_Controldatacontainer[loopCount].QFactor = QFactor;
                if (bQCCConfigure)
                    m_Controldatacontainer[loopCount].Type = pe.m_FilterType[loopCount];
                else
                    m_Controldatacontainer[loopCount].Type = (short)((pe.m_FilterType[loopCount] - 1) / 2);
            }
            m_blnSetOperationInProgress = false;
        }

        /// <summary>
        /// Fills pe for every band, using the same type encoding as GetBandData.
        /// </summary>
        public void GetControlsData(PEData pe)
        {
            for (int loopCount = 0; loopCount < Bands; ++loopCount)
            {
                pe.m_bEnable[loopCount] = m_Controldatacontainer[loopCount].isEnableChecked();
                pe.m_MBFrePoints[loopCount] = m_Controldatacontainer[loopCount].GetFreq();
                pe.m_PreGain[loopCount] = m_Controldatacontainer[loopCount].GetPreGain();
                pe.m_MBGainPoints[loopCount] = m_Controldatacontainer[loopCount].GetGain();
                short typeUI = 0;
                pe.m_MBQFactor[loopCount] = m_Controldatacontainer[loopCount].GetQFactor();

                if (!m_Controldatacontainer[loopCount].isEnableChecked())
                    typeUI = 0;
                else if (bQCCConfigure == true)
                    typeUI = (short)(m_Controldatacontainer[loopCount].GetTypeIndex());
                else
                    typeUI = (short)(m_Controldatacontainer[loopCount].GetTypeIndex() * 2 + 1);

                pe.m_FilterType[loopCount] = typeUI;
            }
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Clears the panel and the list, then creates m_intNoOfBands controls in index order, so
        /// that each control's position matches the index it was built with. Layout is suspended
        /// while they are added.
        /// </summary>
        private void InitializeTextControls()
        {
            this.m_freqTableLayout.Dock = DockStyle.Fill;
            this.m_freqTableLayout.SuspendLayout();
            this.m_freqTableLayout.Controls.Clear();
            this.m_freqTableLayout.BackColor = Color.FromArgb(0, 157, 185, 235);
            m_blnSetOperationInProgress = true;
            m_Controldatacontainer.Clear();
            this.m_freqTableLayout.AutoScroll = true;
            ToolTip tooltip = new ToolTip();
            for (int i = 0; i < m_intNoOfBands; i++)
            {
                // Controls built here always get false for the QCC argument, whatever
                // bQCCConfigure holds.
                TextUserCtl userctrl = new TextUserCtl(i, m_lstFilterTypes, false);
                userctrl.FrequncyChanged += new DataChanged(FreqTextDataChanged);
                userctrl.GainChanged += new DataChanged(GainValueModified);
                userctrl.PreGainChanged += new DataChanged(PreGainValueModified);
                userctrl.TypeChanged += new DataChanged(TypeModified);
                userctrl.QFactorChanged += new DataChanged(QFactorModified);
                userctrl.EnableChanged += new DataChanged(Enablecheckboxchanged);
                m_freqTableLayout.Controls.Add(userctrl);
                m_Controldatacontainer.Add(userctrl);
                // Default types: the first band gets 0, the last gets 1 and the ones between get
                // 2. A single band gets 0.
                if (i == 0)
                {
                    userctrl.Type = 0;
                }
                else if (i == (m_intNoOfBands - 1))
                {
                    userctrl.Type = 1;
                }
                else
                {
                    userctrl.Type = 2;
                }
            }
            this.m_freqTableLayout.ResumeLayout();
            this.m_freqTableLayout.PerformLayout();
            m_blnSetOperationInProgress = false;
        }

        bool bQCCConfigure = false;
        /// <summary>
        /// Switches type encoding in GetBandData, GetControlsData and SetControlsData to the raw
        /// combo index. Only band controls created afterwards receive the new filter list.
        /// </summary>
        public void QCCConfigure(List<string> filters)
        {
            m_lstFilterTypes.Clear();
            m_lstFilterTypes = filters;
            bQCCConfigure = true;
        }

        public void SetFilterList(List<string> filters)
        {
        }

        /// <summary>
        /// Only lowers frequencies that are above the upper bound; it never raises any.
        /// </summary>
        public void UpdateFrequencyValues()
        {
            foreach (TextUserCtl CurrentCtrl in m_Controldatacontainer)
            {
                if (CurrentCtrl.Frequency > m_intXMax)
                    CurrentCtrl.Frequency = m_intXMax;
            }
        }

        #endregion

        #region Item Value Modified
        /// <summary>
        /// The sender's Tag holds the band's list index. Changing the check turns that band's other
        /// inputs on or off before the change is reported.
        /// </summary>
        private void Enablecheckboxchanged(object sender, EventArgs e)
        {
            CheckBox enable = (CheckBox)sender;
            int index = (int)enable.Tag;

            if (!enable.Checked)
            {
                m_Controldatacontainer[index].EnabledItems(false);
            }
            else
            {
                m_Controldatacontainer[index].EnabledItems(true);
            }
            EnableModified(index);
        }

        private void GainValueModified(object sender, EventArgs e)
        {
            NumericUpDown gainCombo = (NumericUpDown)sender;
            int index = (int)gainCombo.Tag;
            // The value is written back to the band even during a programmatic set. Only the
            // notification is suppressed.
            m_Controldatacontainer[index].Gain = (double)gainCombo.Value;
            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }
        }

        private void PreGainValueModified(object sender, EventArgs e)
        {
            NumericUpDown gainCombo = (NumericUpDown)sender;
            int index = (int)gainCombo.Tag;
            m_Controldatacontainer[index].Pre_Gain = (int)gainCombo.Value;
            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }
        }

        /// <summary>
        /// Unlike the gain handlers, this one writes nothing back and only reports the change.
        /// </summary>
        private void QFactorModified(object sender, EventArgs e)
        {
            NumericUpDown gainCombo = (NumericUpDown)sender;
            int index = (int)gainCombo.Tag;

            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }
        }

        private void TypeModified(object sender, EventArgs e)
        {
            ComboBox gainCombo = (ComboBox)sender;
            int index = (int)gainCombo.Tag;
            m_Controldatacontainer[index].Type = gainCombo.SelectedIndex;
            // Index 2 is the type that InitializeTextControls gives to middle bands, and it is
            // labelled with a center frequency rather than a cutoff.
            if (gainCombo.SelectedIndex == 2)
                m_Controldatacontainer[index].FrequencyLabel = "Center Frequency";
            else
                m_Controldatacontainer[index].FrequencyLabel = "Cutoff Frequency";

            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }
        }

        private void EnableModified(int index)
        {
            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }
        }

        /// <summary>
        /// Turns empty or unparsable text into 0 before checking it against the upper bound. With a
        /// bound of 24000, an entry of 30000 is stored as 24000 and the band is unchecked, unless
        /// the checkboxes are hidden. An entry within range is stored and the band is checked.
        /// </summary>
        private void FreqTextDataChanged(object sender, EventArgs e)
        {
            TextBox inFreqText = (TextBox)sender;
            int index = (int)inFreqText.Tag;

            if (inFreqText.Text == "")
            {
                inFreqText.Text = "0";
            }
            try
            {
                UInt32.Parse(inFreqText.Text);
            }
            catch (Exception)
            {
                inFreqText.Text = "0";
            }
            if (Convert.ToInt32(inFreqText.Text) > m_intXMax)
            {
                if (!m_isEnableHidden)
                {
                    m_Controldatacontainer[index].CheckStatus(false);
                }
                m_Controldatacontainer[index].SetFrequncyValue(m_intXMax);
            }
            else
            {
                m_Controldatacontainer[index].SetFrequncyValue(Convert.ToUInt32(inFreqText.Text));
                m_Controldatacontainer[index].CheckStatus(true);

            }
            if (m_blnSetOperationInProgress)
            {
                return;
            }

            if (PEQDatachanged != null)
            {
                PEQDatachanged(index);
            }

        }
        #endregion
        /// <summary>
        /// Resets every band without rebuilding it. Frequencies are spread as in
        /// intializeFrequencyValue but without doubling the lower bound; with 80 to 24000 and 3
        /// bands the step is 7973, giving 80, 8053 and 24000. All bands are re-enabled, and a
        /// single -1 event is raised after the flag is cleared.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (m_intNoOfBands > 0)
            {
                m_blnSetOperationInProgress = true;
                UInt16 typeDefault = 0;
                UInt32 currvalue = m_intXMin;
                UInt16 freqStep = (UInt16)((m_intXMax - m_intXMin) / (m_intNoOfBands));
                for (int i = 0; i < (m_intNoOfBands); i++)
                {
                    if (i == 0 || i == (m_intNoOfBands - 1))
                        currvalue = ((i == 0) ? m_intXMin : m_intXMax);
                    else
                        currvalue = currvalue + freqStep;
                    m_Controldatacontainer[i].Frequency = currvalue;
                    m_Controldatacontainer[i].Pre_Gain = 0;
                    m_Controldatacontainer[i].Gain = 0;
                    if (bQCCConfigure)
                        m_Controldatacontainer[i].QFactor = (float)(0.25);
                    else
                        m_Controldatacontainer[i].QFactor = (float)(0.0);
                    if (i == 0)
                    {
                        typeDefault = 0;
                    }
                    else if (i == (m_intNoOfBands - 1))
                    {
                        typeDefault = 1;
                    }
                    else
                    {
                        typeDefault = 2;
                    }
                    m_Controldatacontainer[i].Type = typeDefault;
                    m_Controldatacontainer[i].CheckStatus(true);
                }
                m_blnSetOperationInProgress = false;
                if (PEQDatachanged != null)
                {
                    PEQDatachanged(-1);
                }
            }
        }
    }
}
