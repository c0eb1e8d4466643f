/*
 * Shows one band at a time through a single set of controls: every float box is registered in
 * m_dicBoxes with the five-entry array it edits and the event it raises, so one handler serves
 * them all. The arrays are allocated once and never replaced; the property setters copy into them
 * and the events pass them out, so the dictionary's references stay valid. Any code path that
 * writes into the controls goes through ShowCurrentBand, which sets m_blnSetOperationInProgress so
 * the controls' change events do not echo back as user edits. The sampling rate caps the DRC delay
 * box through SetDrcDelayLimit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CyneNex
{
    /// <summary>
    /// Per-band data of the multi-band DRC. The band buttons pick the current band, and the boxes
    /// below show and edit that band's entry of each per-band array (five entries, one per band).
    /// An edit writes the entry and raises the matching event with the whole array;
    /// SetMBDRCData loads all arrays from the struct without raising any.
    /// </summary>
    public class MBDRCDataPanel : UserControl
    {
        /// <summary>
        /// Fixed size of every per-band array and of the band button row; the Band count only hides
        /// buttons and never shrinks the arrays.
        /// </summary>
        private const int MAX_BANDS = 5;
        /// <summary>
        /// The delay is sent to the target as a signed 16-bit sample count, so at a sampling rate
        /// fs it can be at most 32767 / fs seconds; the struct takes at most 500 ms.
        /// </summary>
        private const double MAX_DELAY_SAMPLES = 32767;
        /// <summary>
        /// Upper bound of the DRC delay box when no sampling rate is known (rate 0) and at rates
        /// where the sample limit is above it.
        /// </summary>
        private const double MAX_DELAY_MS = 500;

        /// <summary>
        /// Starts at all five bands, with band 0 current, so the panel is usable before
        /// SetMBDRCData is called.
        /// </summary>
        private int m_intBands = MAX_BANDS;
        private int m_intCurrentBand;
        /// <summary>
        /// Set while values are written into the boxes by code, so those writes raise no events.
        /// </summary>
        private bool m_blnSetOperationInProgress;

        /// <summary>
        /// Every array below holds one entry per band, indexed by m_intCurrentBand; the float
        /// arrays are also the Values half of the m_dicBoxes entries.
        /// </summary>
        private bool[] m_blnBypass = new bool[MAX_BANDS];
        private bool[] m_blnSolo = new bool[MAX_BANDS];
        private bool[] m_blnStereoLinked = new bool[MAX_BANDS];
        private ushort[] m_usDownSampleLevel = new ushort[MAX_BANDS];
        private float[] m_fltDrcDelay = new float[MAX_BANDS];
        private float[] m_fltRmsTav = new float[MAX_BANDS];
        private float[] m_fltGain = new float[MAX_BANDS];
        private float[] m_fltUpCompThreshhold = new float[MAX_BANDS];
        private float[] m_fltUpCompRatio = new float[MAX_BANDS];
        private float[] m_fltUpCompAttack = new float[MAX_BANDS];
        private float[] m_fltUpCompRelease = new float[MAX_BANDS];
        private float[] m_fltUpCompHysts = new float[MAX_BANDS];
        private float[] m_fltDnCompThreshhold = new float[MAX_BANDS];
        private float[] m_fltDnCompRatio = new float[MAX_BANDS];
        private float[] m_fltDnCompAttack = new float[MAX_BANDS];
        private float[] m_fltDnCompRelease = new float[MAX_BANDS];
        private float[] m_fltDnCompHysts = new float[MAX_BANDS];
        private float[] m_fltExpThreshhold = new float[MAX_BANDS];
        private float[] m_fltExpRatio = new float[MAX_BANDS];
        private float[] m_fltExpAttack = new float[MAX_BANDS];
        private float[] m_fltExpRelease = new float[MAX_BANDS];
        private float[] m_fltExpHysts = new float[MAX_BANDS];
        private float[] m_fltExpMinGain = new float[MAX_BANDS];

        /// <summary>
        /// Each box with the array it edits and the event raised after an edit.
        /// </summary>
        private Dictionary<DataTextControl, (float[] Values, Action<float[]> Raise)> m_dicBoxes = new Dictionary<DataTextControl, (float[] Values, Action<float[]> Raise)>();

        #region events
        /// <summary>
        /// Each per-band event passes the panel's own array with all five entries, not only the
        /// band that changed.
        /// </summary>
        public event BandSelectionChangedEvent BandSelectionChanged;
        public event NotifyBypValueChangedEvent BypassValuesChanged;
        public event NotifySoloValueChangedEvent SoloValuesChanged;
        /// <summary>
        /// Uses the same delegate type as the bypass event because both carry a bool array.
        /// </summary>
        public event NotifyBypValueChangedEvent StereoLinkedValuesChanged;
        /// <summary>
        /// Carries the ushort down-sample levels, which is why this box is wired separately rather
        /// than through Bind.
        /// </summary>
        public event NotifyValuesChangedEvent2 DnSampLevelValuesChanged;
        public event NotifyValuesChangedEvent DrcDelayValuesChanged;
        public event NotifyValuesChangedEvent RmsTavValuesChagned;
        public event NotifyValuesChangedEvent GainValuesChanged;
        public event NotifyValuesChangedEvent UpCompThreshValuesChanged;
        public event NotifyValuesChangedEvent UpCompRatioValuesChanged;
        public event NotifyValuesChangedEvent UpCompAttackValuesChanged;
        public event NotifyValuesChangedEvent UpCompReleaseValuesChanged;
        public event NotifyValuesChangedEvent UpCompHystsValuesChanged;
        public event NotifyValuesChangedEvent DnCompThreshValuesChanged;
        public event NotifyValuesChangedEvent DnCompRatioValuesChanged;
        public event NotifyValuesChangedEvent DnCompAttackValuesChanged;
        public event NotifyValuesChangedEvent DnCompReleaseValuesChanged;
        public event NotifyValuesChangedEvent DnCompHystsValuesChanged;
        public event NotifyValuesChangedEvent ExpThreshValuesChanged;
        public event NotifyValuesChangedEvent ExpRatioValuesChanged;
        public event NotifyValuesChangedEvent ExpAttackValuesChanged;
        public event NotifyValuesChangedEvent ExpReleaseValuesChanged;
        public event NotifyValuesChangedEvent ExpHystsValuesChanged;
        public event NotifyValuesChangedEvent ExpMinGainValuesChanged;
        #endregion

        #region Constructor

        public MBDRCDataPanel()
        {
            // Must run before Bind, because Bind uses the box fields as dictionary keys and a null
            // key would make Dictionary.Add throw.
            InitializeComponent();

            // Each lambda reads its event when it fires, so handlers attached after construction
            // are still called.
            Bind(m_txtDrcDelay, m_fltDrcDelay, a => { if (DrcDelayValuesChanged != null) DrcDelayValuesChanged(a); });
            Bind(m_txtRmsTav, m_fltRmsTav, a => { if (RmsTavValuesChagned != null) RmsTavValuesChagned(a); });
            Bind(m_txtMakeupGain, m_fltGain, a => { if (GainValuesChanged != null) GainValuesChanged(a); });
            Bind(m_txtUpCompThresh, m_fltUpCompThreshhold, a => { if (UpCompThreshValuesChanged != null) UpCompThreshValuesChanged(a); });
            Bind(m_txtUpCompRatio, m_fltUpCompRatio, a => { if (UpCompRatioValuesChanged != null) UpCompRatioValuesChanged(a); });
            Bind(m_txtUpComAtk, m_fltUpCompAttack, a => { if (UpCompAttackValuesChanged != null) UpCompAttackValuesChanged(a); });
            Bind(m_txtUpComRls, m_fltUpCompRelease, a => { if (UpCompReleaseValuesChanged != null) UpCompReleaseValuesChanged(a); });
            Bind(m_txtUpCompHyts, m_fltUpCompHysts, a => { if (UpCompHystsValuesChanged != null) UpCompHystsValuesChanged(a); });
            Bind(m_txtDnCompThres, m_fltDnCompThreshhold, a => { if (DnCompThreshValuesChanged != null) DnCompThreshValuesChanged(a); });
            Bind(m_txtDnCompRatio, m_fltDnCompRatio, a => { if (DnCompRatioValuesChanged != null) DnCompRatioValuesChanged(a); });
            Bind(m_txtDnCompAttack, m_fltDnCompAttack, a => { if (DnCompAttackValuesChanged != null) DnCompAttackValuesChanged(a); });
            Bind(m_txtDnCompRelease, m_fltDnCompRelease, a => { if (DnCompReleaseValuesChanged != null) DnCompReleaseValuesChanged(a); });
            Bind(m_txtDnCompHyts, m_fltDnCompHysts, a => { if (DnCompHystsValuesChanged != null) DnCompHystsValuesChanged(a); });
            Bind(m_txtExpThresh, m_fltExpThreshhold, a => { if (ExpThreshValuesChanged != null) ExpThreshValuesChanged(a); });
            Bind(m_txtExpRatio, m_fltExpRatio, a => { if (ExpRatioValuesChanged != null) ExpRatioValuesChanged(a); });
            Bind(m_txtExpAtk, m_fltExpAttack, a => { if (ExpAttackValuesChanged != null) ExpAttackValuesChanged(a); });
            Bind(m_txtExpRls, m_fltExpRelease, a => { if (ExpReleaseValuesChanged != null) ExpReleaseValuesChanged(a); });
            Bind(m_txtExpHysts, m_fltExpHysts, a => { if (ExpHystsValuesChanged != null) ExpHystsValuesChanged(a); });
            Bind(m_txtExpMinGain, m_fltExpMinGain, a => { if (ExpMinGainValuesChanged != null) ExpMinGainValuesChanged(a); });

            // The down-sample box and the three check boxes have their own handlers because their
            // arrays are not float.
            m_txtDwSampLevel.TextDataChanged += new DataChanged(m_txtDwSampLevel_TextDataChanged);
            m_chkByp.CheckedChanged += new EventHandler(m_chkByp_CheckedChanged);
            m_chkSolo.CheckedChanged += new EventHandler(m_chkSolo_CheckedChanged);
            m_chkSteoLinked.CheckedChanged += new EventHandler(m_chkSteoLinked_CheckedChanged);

            // Fills the controls from band 0, which holds zeros and false until data is loaded.
            ShowCurrentBand();
        }

        private void Bind(DataTextControl box, float[] values, Action<float[]> raise)
        {
            // Dictionary.Add throws if the same box is bound twice, so each box can edit only one
            // array.
            m_dicBoxes.Add(box, (values, raise));
            box.TextDataChanged += new DataChanged(FloatBox_TextDataChanged);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Number of bands in use, 1 to 5; only their buttons are shown.
        /// </summary>
        public int Band
        {
            get { return m_intBands; }
            set
            {
                // Values outside 1 to 5 are ignored and the previous count stays.
                if (value < 1 || value > MAX_BANDS)
                    return;
                m_intBands = value;
                // Buttons beyond the count are hidden; their array entries are kept and still sent
                // in the events.
                for (int i = 0; i < m_rbBands.Length; i++)
                    m_rbBands[i].Visible = i < m_intBands;
                // Moves the selection into the visible range, e.g. current band 4 with Band set to
                // 3 becomes band 2.
                if (m_intCurrentBand >= m_intBands)
                    CurrentBand = m_intBands - 1;
            }
        }

        /// <summary>
        /// Band whose values the boxes show, 0 to 4. Setting it raises no event.
        /// </summary>
        public int CurrentBand
        {
            get { return m_intCurrentBand; }
            set
            {
                // The check is against MAX_BANDS, not the Band count, so a hidden band can still
                // be selected by code.
                if (value < 0 || value >= MAX_BANDS)
                    return;
                m_intCurrentBand = value;
                // Showing the band also checks its button, which is why ShowCurrentBand raises the
                // guard flag.
                ShowCurrentBand();
            }
        }

        /// <summary>
        /// Each setter copies into the existing array instead of replacing it, so m_dicBoxes and
        /// handlers holding the old reference keep seeing the data.
        /// </summary>
        public bool[] Bypass { get { return m_blnBypass; } set { CopyInto(value, m_blnBypass); } }
        public bool[] Solo { get { return m_blnSolo; } set { CopyInto(value, m_blnSolo); } }
        public bool[] StereoLinked { get { return m_blnStereoLinked; } set { CopyInto(value, m_blnStereoLinked); } }
        public ushort[] DownSampleLevel { get { return m_usDownSampleLevel; } set { CopyInto(value, m_usDownSampleLevel); } }
        public float[] DrcDelay { get { return m_fltDrcDelay; } set { CopyInto(value, m_fltDrcDelay); } }
        public float[] RmsTav { get { return m_fltRmsTav; } set { CopyInto(value, m_fltRmsTav); } }
        public float[] Gain { get { return m_fltGain; } set { CopyInto(value, m_fltGain); } }
        public float[] UpCompThreshhold { get { return m_fltUpCompThreshhold; } set { CopyInto(value, m_fltUpCompThreshhold); } }
        public float[] UpCompRatio { get { return m_fltUpCompRatio; } set { CopyInto(value, m_fltUpCompRatio); } }
        public float[] UpCompAttack { get { return m_fltUpCompAttack; } set { CopyInto(value, m_fltUpCompAttack); } }
        public float[] UpCompRelease { get { return m_fltUpCompRelease; } set { CopyInto(value, m_fltUpCompRelease); } }
        public float[] UpCompHysts { get { return m_fltUpCompHysts; } set { CopyInto(value, m_fltUpCompHysts); } }
        public float[] DnCompThreshhold { get { return m_fltDnCompThreshhold; } set { CopyInto(value, m_fltDnCompThreshhold); } }
        public float[] DnCompRatio { get { return m_fltDnCompRatio; } set { CopyInto(value, m_fltDnCompRatio); } }
        public float[] DnCompAttack { get { return m_fltDnCompAttack; } set { CopyInto(value, m_fltDnCompAttack); } }
        public float[] DnCompRelease { get { return m_fltDnCompRelease; } set { CopyInto(value, m_fltDnCompRelease); } }
        public float[] DnCompHysts { get { return m_fltDnCompHysts; } set { CopyInto(value, m_fltDnCompHysts); } }
        public float[] ExpThreshhold { get { return m_fltExpThreshhold; } set { CopyInto(value, m_fltExpThreshhold); } }
        public float[] ExpRatio { get { return m_fltExpRatio; } set { CopyInto(value, m_fltExpRatio); } }
        public float[] ExpAttack { get { return m_fltExpAttack; } set { CopyInto(value, m_fltExpAttack); } }
        public float[] ExpRelease { get { return m_fltExpRelease; } set { CopyInto(value, m_fltExpRelease); } }
        public float[] ExpHysts { get { return m_fltExpHysts; } set { CopyInto(value, m_fltExpHysts); } }
        public float[] ExpMinGain { get { return m_fltExpMinGain; } set { CopyInto(value, m_fltExpMinGain); } }

        /// <summary>
        /// Copies the leading entries (at most five) and shows the current band again; a null
        /// input changes nothing.
        /// </summary>
        private void CopyInto<T>(T[] source, T[] target)
        {
            if (source == null)
                return;
            // A shorter source leaves the remaining bands unchanged; a longer one is cut to five
            // entries.
            Array.Copy(source, target, Math.Min(source.Length, target.Length));
            // Refreshes the controls so a band being shown reflects the new entries at once.
            ShowCurrentBand();
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Loads the band count and every per-band array from the struct; no event is raised.
        /// </summary>
        public void SetMBDRCData(MBDRCUIStruct MBDRCStruct)
        {
            // Keeps the control writes caused by Band and by the copies below from raising events.
            m_blnSetOperationInProgress = true;
            // Set first, so a selection beyond the new count moves before the arrays are shown; a
            // count outside 1 to 5 leaves the old count.
            Band = MBDRCStruct.Bands;
            // Each copy reads exactly five entries, so every array of the struct must hold at
            // least five or Array.Copy throws.
            Array.Copy(MBDRCStruct.SubBandEnable, m_blnBypass, MAX_BANDS);
            Array.Copy(MBDRCStruct.Solo, m_blnSolo, MAX_BANDS);
            Array.Copy(MBDRCStruct.StereoLinked, m_blnStereoLinked, MAX_BANDS);
            Array.Copy(MBDRCStruct.DownSampleLevel, m_usDownSampleLevel, MAX_BANDS);
            Array.Copy(MBDRCStruct.MBDRCDelay, m_fltDrcDelay, MAX_BANDS);
            Array.Copy(MBDRCStruct.RmsTav, m_fltRmsTav, MAX_BANDS);
            Array.Copy(MBDRCStruct.MakeupGain, m_fltGain, MAX_BANDS);
            Array.Copy(MBDRCStruct.UpCompThreshhold, m_fltUpCompThreshhold, MAX_BANDS);
            Array.Copy(MBDRCStruct.UpCompRatio, m_fltUpCompRatio, MAX_BANDS);
            Array.Copy(MBDRCStruct.UpCompAttack, m_fltUpCompAttack, MAX_BANDS);
            Array.Copy(MBDRCStruct.UpCompRelease, m_fltUpCompRelease, MAX_BANDS);
            Array.Copy(MBDRCStruct.UpCompHysterisis, m_fltUpCompHysts, MAX_BANDS);
            Array.Copy(MBDRCStruct.DWCompThreshhold, m_fltDnCompThreshhold, MAX_BANDS);
            Array.Copy(MBDRCStruct.DWCompRatio, m_fltDnCompRatio, MAX_BANDS);
            Array.Copy(MBDRCStruct.DWCompAttack, m_fltDnCompAttack, MAX_BANDS);
            Array.Copy(MBDRCStruct.DWCompRelease, m_fltDnCompRelease, MAX_BANDS);
            Array.Copy(MBDRCStruct.DWCompHysterisis, m_fltDnCompHysts, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpThreshhold, m_fltExpThreshhold, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpRatio, m_fltExpRatio, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpAttack, m_fltExpAttack, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpRelease, m_fltExpRelease, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpHysterisis, m_fltExpHysts, MAX_BANDS);
            Array.Copy(MBDRCStruct.ExpMinGain, m_fltExpMinGain, MAX_BANDS);
            // Only the delay box's limit changes here; loaded delays above it are kept, while
            // ResetDRCDelayInitialvalues also lowers them.
            SetDrcDelayLimit(MBDRCStruct.SampleRate);
            m_blnSetOperationInProgress = false;
            // Called after the flag is cleared; ShowCurrentBand raises the flag itself for its own
            // writes.
            ShowCurrentBand();
        }

        /// <summary>
        /// Limits the DRC delay to what the target can hold at this sampling rate and lowers any
        /// band's delay above the limit to it. If a delay changed, DrcDelayValuesChanged hands the
        /// new delays on.
        /// </summary>
        public void ResetDRCDelayInitialvalues(UInt32 sampleRate)
        {
            // The same limit is used for the box and for the comparison, so the box accepts every
            // value left in the array.
            double maxDelay = SetDrcDelayLimit(sampleRate);
            bool changed = false;
            for (int i = 0; i < MAX_BANDS; i++)
            {
                if (m_fltDrcDelay[i] > maxDelay)
                {
                    // E.g. at 96000 Hz a stored delay of 400 ms becomes 341.32 ms.
                    m_fltDrcDelay[i] = (float)maxDelay;
                    changed = true;
                }
            }
            // Runs before the event so the box already shows the lowered value when handlers run.
            ShowCurrentBand();
            // No event is raised when every band was within the limit.
            if (changed && DrcDelayValuesChanged != null)
                DrcDelayValuesChanged(m_fltDrcDelay);
        }

        #endregion Public Methods

        #region Private Methods

        private double SetDrcDelayLimit(UInt32 sampleRate)
        {
            double maxDelay = MAX_DELAY_MS;
            // The limit is 32767 samples in milliseconds, floored to two decimals so it never
            // rounds up past the sample count: at 96000 Hz, 32767 * 1000 / 96000 = 341.3229 gives
            // 341.32 ms (32766.72 samples); at 48000 Hz the 682.64 ms result is capped at 500.
            if (sampleRate > 0)
                maxDelay = Math.Min(MAX_DELAY_MS, Math.Floor(MAX_DELAY_SAMPLES * 1000.0 / sampleRate * 100) / 100);
            // Becomes the delay box's maximum for later edits.
            m_txtDrcDelay.DataMax = maxDelay;
            return maxDelay;
        }

        /// <summary>
        /// Writes the current band's values into the check boxes and text boxes.
        /// </summary>
        private void ShowCurrentBand()
        {
            // Saves and restores the flag instead of clearing it, so a call made from SetMBDRCData
            // leaves the flag set for the rest of the load.
            bool wasSetting = m_blnSetOperationInProgress;
            m_blnSetOperationInProgress = true;
            int band = m_intCurrentBand;
            for (int i = 0; i < m_rbBands.Length; i++)
                m_rbBands[i].Checked = (i == band);
            m_chkByp.Checked = m_blnBypass[band];
            m_chkSolo.Checked = m_blnSolo[band];
            m_chkSteoLinked.Checked = m_blnStereoLinked[band];
            m_txtDwSampLevel.Data = m_usDownSampleLevel[band];
            // Every float box is filled from its own array at the same band index.
            foreach (KeyValuePair<DataTextControl, (float[] Values, Action<float[]> Raise)> pair in m_dicBoxes)
                pair.Key.Data = pair.Value.Values[band];
            m_blnSetOperationInProgress = wasSetting;
        }

        #endregion Private Methods

        #region Event Handlers

        private void FloatBox_TextDataChanged(object sender, DataTextEventArgs e)
        {
            // Ignores writes made by ShowCurrentBand, so loading data sends nothing back.
            if (m_blnSetOperationInProgress)
                return;
            DataTextControl box = (DataTextControl)sender;
            (float[] values, Action<float[]> raise) = m_dicBoxes[box];
            // Writes into the panel's array through the reference held in the dictionary, at the
            // band shown when the edit happened.
            values[m_intCurrentBand] = (float)e.Value;
            // Hands the whole array to the bound lambda, which raises the matching event.
            raise(values);
        }

        private void m_txtDwSampLevel_TextDataChanged(object sender, DataTextEventArgs e)
        {
            if (m_blnSetOperationInProgress)
                return;
            // Stores the edit for the current band only; the other bands keep their levels.
            m_usDownSampleLevel[m_intCurrentBand] = (ushort)e.Value;
            if (DnSampLevelValuesChanged != null)
                DnSampLevelValuesChanged(m_usDownSampleLevel);
        }

        private void m_chkByp_CheckedChanged(object sender, EventArgs e)
        {
            if (m_blnSetOperationInProgress)
                return;
            // The box labelled "Band On" writes into the bypass array, which SetMBDRCData loads
            // from SubBandEnable.
            m_blnBypass[m_intCurrentBand] = m_chkByp.Checked;
            if (BypassValuesChanged != null)
                BypassValuesChanged(m_blnBypass);
        }

        private void m_chkSolo_CheckedChanged(object sender, EventArgs e)
        {
            if (m_blnSetOperationInProgress)
                return;
            m_blnSolo[m_intCurrentBand] = m_chkSolo.Checked;
            if (SoloValuesChanged != null)
                SoloValuesChanged(m_blnSolo);
        }

        private void m_chkSteoLinked_CheckedChanged(object sender, EventArgs e)
        {
            if (m_blnSetOperationInProgress)
                return;
            m_blnStereoLinked[m_intCurrentBand] = m_chkSteoLinked.Checked;
            if (StereoLinkedValuesChanged != null)
                StereoLinkedValuesChanged(m_blnStereoLinked);
        }

        /// <summary>
        /// A band button picked by the user selects that band and raises BandSelectionChanged.
        /// </summary>
        private void BandButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;
            // Returns for the unchecking half of a selection change, so each user pick is handled
            // once.
            if (m_blnSetOperationInProgress || !button.Checked)
                return;
            // Tag holds the zero-based band index set in InitializeComponent, boxed as int.
            int band = (int)button.Tag;
            // Clicking the band already shown raises no event.
            if (band == m_intCurrentBand)
                return;
            // Switches the boxes to the chosen band before handlers are told, so they see the new
            // CurrentBand.
            CurrentBand = band;
            if (BandSelectionChanged != null)
                BandSelectionChanged(band);
        }

        #endregion Event Handlers

        #region Component code

        private FlowLayoutPanel m_bandPanel;
        /// <summary>
        /// Five buttons, one per band, indexed like the data arrays.
        /// </summary>
        private RadioButton[] m_rbBands;
        private CheckBox m_chkByp;
        private CheckBox m_chkSolo;
        private CheckBox m_chkSteoLinked;
        private GroupBox m_grpBand;
        private GroupBox m_grpUpComp;
        private GroupBox m_grpDnComp;
        private GroupBox m_grpExp;
        private DataTextControl m_txtDwSampLevel;
        private DataTextControl m_txtDrcDelay;
        private DataTextControl m_txtRmsTav;
        private DataTextControl m_txtMakeupGain;
        private DataTextControl m_txtUpCompThresh;
        private DataTextControl m_txtUpCompRatio;
        private DataTextControl m_txtUpComAtk;
        private DataTextControl m_txtUpComRls;
        private DataTextControl m_txtUpCompHyts;
        private DataTextControl m_txtDnCompThres;
        private DataTextControl m_txtDnCompRatio;
        private DataTextControl m_txtDnCompAttack;
        private DataTextControl m_txtDnCompRelease;
        private DataTextControl m_txtDnCompHyts;
        private DataTextControl m_txtExpThresh;
        private DataTextControl m_txtExpRatio;
        private DataTextControl m_txtExpAtk;
        private DataTextControl m_txtExpRls;
        private DataTextControl m_txtExpHysts;
        private DataTextControl m_txtExpMinGain;

        /// <summary>
        /// Precision 0 makes an integer box and stores precision 1; any other value makes a decimal
        /// box with that many digits.
        /// </summary>
        private static DataTextControl NewBox(string name, string label, string unit, double min, double max, uint precision)
        {
            DataTextControl box = new DataTextControl();
            box.Name = name;
            box.Type = precision > 0 ? DataTextControl.DataType.DECIMAL : DataTextControl.DataType.NUMERIC;
            box.Precision = precision > 0 ? precision : 1;
            box.DataMin = min;
            box.DataMax = max;
            box.DataLable = label;
            box.DataUnit = unit;
            box.DataPosition = DataTextControl.DataPos.TOP;
            // Every box gets the same fixed size regardless of its label.
            box.Size = new Size(120, 40);
            return box;
        }

        /// <summary>
        /// The boxes are stacked in one unwrapped column, and the group grows with them through
        /// AutoSize.
        /// </summary>
        private static GroupBox NewGroup(string name, string text, params Control[] boxes)
        {
            GroupBox group = new GroupBox();
            group.Name = name;
            group.Text = text;
            group.AutoSize = true;
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            flow.AutoSize = true;
            flow.FlowDirection = FlowDirection.TopDown;
            flow.WrapContents = false;
            flow.Controls.AddRange(boxes);
            group.Controls.Add(flow);
            return group;
        }

        /// <summary>
        /// Builds the band row, then one group per section; the delay box starts with MAX_DELAY_MS
        /// as its limit until a sampling rate is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            m_bandPanel = new FlowLayoutPanel();
            m_bandPanel.Name = "m_bandPanel";
            m_bandPanel.AutoSize = true;
            m_rbBands = new RadioButton[MAX_BANDS];
            for (int i = 0; i < MAX_BANDS; i++)
            {
                RadioButton button = new RadioButton();
                button.Name = "m_rbBand" + (i + 1).ToString();
                button.Text = "Band " + (i + 1).ToString();
                button.Appearance = Appearance.Button;
                button.AutoSize = true;
                button.Tag = i;
                button.CheckedChanged += new EventHandler(BandButton_CheckedChanged);
                m_rbBands[i] = button;
                m_bandPanel.Controls.Add(button);
            }

            m_chkByp = new CheckBox();
            m_chkByp.Name = "m_chkByp";
            m_chkByp.Text = "Band On";
            m_chkByp.AutoSize = true;
            m_chkSolo = new CheckBox();
            m_chkSolo.Name = "m_chkSolo";
            m_chkSolo.Text = "Solo";
            m_chkSolo.AutoSize = true;
            m_chkSteoLinked = new CheckBox();
            m_chkSteoLinked.Name = "m_chkSteoLinked";
            m_chkSteoLinked.Text = "Stereo Linked";
            m_chkSteoLinked.AutoSize = true;
            m_bandPanel.Controls.AddRange(new Control[] { m_chkByp, m_chkSolo, m_chkSteoLinked });

            m_txtDwSampLevel = NewBox("m_txtDwSampLevel", "Down Sample Level", "", 1, 16, 0);
            m_txtDrcDelay = NewBox("m_txtDrcDelay", "DRC Delay", "ms", 0, MAX_DELAY_MS, 2);
            m_txtRmsTav = NewBox("m_txtRmsTav", "Rms Tav", "ms", 0, 500, 2);
            m_txtMakeupGain = NewBox("m_txtMakeupGain", "Makeup Gain", "dB", -24, 24, 2);
            m_grpBand = NewGroup("m_grpBand", "Band", m_txtDwSampLevel, m_txtDrcDelay, m_txtRmsTav, m_txtMakeupGain);

            m_txtUpCompThresh = NewBox("m_txtUpCompThresh", "Threshold", "dB", -96, 0, 2);
            m_txtUpCompRatio = NewBox("m_txtUpCompRatio", "Ratio", "", 1, 100, 2);
            m_txtUpComAtk = NewBox("m_txtUpComAtk", "Attack", "ms", 0, 500, 2);
            m_txtUpComRls = NewBox("m_txtUpComRls", "Release", "ms", 1, 5000, 2);
            m_txtUpCompHyts = NewBox("m_txtUpCompHyts", "Hysterisis", "dB", 0, 6, 2);
            m_grpUpComp = NewGroup("m_grpUpComp", "Upward Compression", m_txtUpCompThresh, m_txtUpCompRatio, m_txtUpComAtk, m_txtUpComRls, m_txtUpCompHyts);

            m_txtDnCompThres = NewBox("m_txtDnCompThres", "Threshold", "dB", -96, 0, 2);
            m_txtDnCompRatio = NewBox("m_txtDnCompRatio", "Ratio", "", 1, 100, 2);
            m_txtDnCompAttack = NewBox("m_txtDnCompAttack", "Attack", "ms", 0, 500, 2);
            m_txtDnCompRelease = NewBox("m_txtDnCompRelease", "Release", "ms", 1, 5000, 2);
            m_txtDnCompHyts = NewBox("m_txtDnCompHyts", "Hysterisis", "dB", 0, 6, 2);
            m_grpDnComp = NewGroup("m_grpDnComp", "Downward Compression", m_txtDnCompThres, m_txtDnCompRatio, m_txtDnCompAttack, m_txtDnCompRelease, m_txtDnCompHyts);

            m_txtExpThresh = NewBox("m_txtExpThresh", "Threshold", "dB", -96, 0, 2);
            m_txtExpRatio = NewBox("m_txtExpRatio", "Ratio", "", 0.0078, 1, 4);
            m_txtExpAtk = NewBox("m_txtExpAtk", "Attack", "ms", 0, 500, 2);
            m_txtExpRls = NewBox("m_txtExpRls", "Release", "ms", 0, 5000, 2);
            m_txtExpHysts = NewBox("m_txtExpHysts", "Hysterisis", "dB", 0, 6, 2);
            m_txtExpMinGain = NewBox("m_txtExpMinGain", "Min Gain", "dB", -96, 0, 2);
            m_grpExp = NewGroup("m_grpExp", "Expander", m_txtExpThresh, m_txtExpRatio, m_txtExpAtk, m_txtExpRls, m_txtExpHysts, m_txtExpMinGain);

            FlowLayoutPanel content = new FlowLayoutPanel();
            content.Name = "m_contentPanel";
            content.Dock = DockStyle.Fill;
            content.AutoScroll = true;
            content.Controls.AddRange(new Control[] { m_bandPanel, m_grpBand, m_grpUpComp, m_grpDnComp, m_grpExp });
            content.SetFlowBreak(m_bandPanel, true);

            this.Controls.Add(content);
            this.Name = "MBDRCDataPanel";
            this.Size = new Size(860, 348);
            this.ResumeLayout(false);
        }

        #endregion Component code
    }
}
