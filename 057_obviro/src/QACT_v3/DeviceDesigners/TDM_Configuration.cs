/*
 * Edits one TDMConfiguration in a modal dialog. The constructor stores the configuration, the
 * init-mode flag and the TDM version, then LoadControls fills the four combo boxes from the
 * configuration's key-to-display lists and puts either defaults or stored values in the offset
 * text boxes. While the user edits, each SelectedIndexChanged handler looks up the chosen display
 * string in m_config and shows its key in the label beside the combo. OK_butn_Click only validates
 * the inputs and sets DialogResult. GetTDMConfiguration is a separate step that maps display
 * strings back to keys and writes the offsets and the TDM flag into a configuration. The version
 * decides the number of offset rows: version 1 uses 8, version 2 uses 32.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QACT_v3.DeviceDesigners
{
    public partial class TDM_Configuration : Form
    {
        /// <summary>
        /// When true, LoadControls ignores the stored selections and offsets and shows placeholders
        /// and "0xFFFF" defaults instead. It is only read inside LoadControls.
        /// </summary>
        private bool initMode = false;
        /// <summary>
        /// Selects 8 or 32 offset rows. Version 1 hides rows 8–31, and version 2 loads, validates
        /// and saves all 32. Any other value leaves rows 8–31 visible, but they are never filled,
        /// read or validated.
        /// </summary>
        private uint tdmVersion;
        /// <summary>
        /// First item of every combo box and the marker for "nothing chosen". The validation in
        /// OK_butn_Click compares combo text against it, so no real display value in the
        /// configuration lists may equal this string.
        /// </summary>
        private const string STR_SELECT_ONE = "-- Select One --";

        /// <summary>
        /// Configuration that the SelectedIndexChanged handlers read their lookup lists from. The
        /// constructor replaces the default instance before LoadControls runs, so handlers fired
        /// during loading already see the caller's lists.
        /// </summary>
        TDMConfiguration m_config = new TDMConfiguration();
        
        /// <summary>
        /// intmode selects a fresh form with placeholders and defaults, while false shows what
        /// confg already holds. tdmVersion must be 1 or 2 for the extra offset rows to be handled.
        /// </summary>
        public TDM_Configuration(bool intmode,TDMConfiguration confg, uint tdmVersion)
        {
            InitializeComponent();


           // The three fields must be set before LoadControls. LoadControls branches on initMode
           // and tdmVersion, and setting combo text there raises handlers that read m_config.
           m_config = confg;
            initMode = intmode;
            this.tdmVersion = tdmVersion;

            // Runs after InitializeComponent, so every control already exists and the TDM panel
            // starts disabled, as the designer sets it.
            LoadControls(confg);
        }

        /// <summary>
        /// Copies the dialog's current state into confg, which is a reference type, so the ref only
        /// matters if a caller swaps the object. Each combo's display text is turned back into its
        /// key by a linear search over the matching list. The search takes the first key whose
        /// value equals the text, so duplicate display values resolve to whichever key the
        /// enumeration reaches first. The ID labels are refreshed as a side effect.
        /// </summary>
        internal void GetTDMConfiguration(ref TDMConfiguration confg)
        {
            //grpDevIDListCmbBx
            string str_disp = grpDevIDListCmbBx.Text;
            string id="";
            int i_id=0;
            // Reverse lookup from display text to key. If the text is "-- Select One --" or
            // otherwise absent, no key matches and id stays "".
            foreach (string str_id in confg.GroupIDsList.Keys)
            {
                if (str_disp == confg.GroupIDsList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            // Example: if GroupIDsList maps "G1" to "Mixer", a combo showing "Mixer" stores "G1"
            // and shows "G1" in the label.
            confg.GroupdevID = id;
            grpNameIDLbl0.Text = id;

            //tdm2DataAlighcmb
            str_disp = tdm2DataAlighcmb.Text;
            // Data-align keys are ints. When nothing matches, i_id keeps its initial 0, so an
            // unselected combo stores 0 as the align type.
            foreach (int num_id in confg.DataAlignIDList.Keys)
            {
                if (str_disp == confg.DataAlignIDList[num_id])
                {
                    i_id = num_id;
                    break;
                }
            }

            // This is the same key that LoadControls later uses to index DataAlignIDList when it
            // reloads a TDM configuration.
            confg.dataalignType = i_id;
            dataalign_lbl.Text = i_id.ToString();
            //tdm2Channelscmb
            str_disp = tdm2Channelscmb.Text;
            // The loop reuses id, which still holds the group key found above when it starts.
            foreach (string str_id in confg.noOFchannelsList.Keys)
            {
                if (str_disp == confg.noOFchannelsList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            confg.numberofChannels = id;
            //tdm2BitWidthcmb
            str_disp = tdm2BitWidthcmb.Text;
            // id is cleared here, so an unmatched bit-width display stores "" rather than an
            // earlier key.
            id = "";
            foreach (string str_id in confg.bitwidthList.Keys)
            {
                if (str_disp == confg.bitwidthList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            // The bit width key is stored and mirrored in its label, the same way the group ID is.
            confg.bitwidth = id;
            bitwidth_lb.Text = id;

            // An empty list is grown by inserting in index order. Each Insert goes at the current
            // end, so 8 entries are added, or 32 for version 2. A non-empty list is overwritten in
            // place, which needs it to already hold 8 entries, or 32 for version 2.
            if (confg.offsetvalues.Count == 0)
            {
                confg.offsetvalues.Insert(0, offset0_tb.Text);
                confg.offsetvalues.Insert(1, offset1_tb.Text);
                confg.offsetvalues.Insert(2, offset2_tb.Text);
                confg.offsetvalues.Insert(3, offset3_tb.Text);
                confg.offsetvalues.Insert(4, offset4_tb.Text);
                confg.offsetvalues.Insert(5, offset5_tb.Text);
                confg.offsetvalues.Insert(6, offset6_tb.Text);
                confg.offsetvalues.Insert(7, offset7_tb.Text);
                // Only version 2 adds slots 8–31. Version 1 and any other version leave the list
                // at 8 entries when it started empty.
                if (tdmVersion == 2)
                {
                    confg.offsetvalues.Insert(8, offset8_tb.Text);
                    confg.offsetvalues.Insert(9, offset9_tb.Text);
                    confg.offsetvalues.Insert(10, offset10_tb.Text);
                    confg.offsetvalues.Insert(11, offset11_tb.Text);
                    confg.offsetvalues.Insert(12, offset12_tb.Text);
                    confg.offsetvalues.Insert(13, offset13_tb.Text);
                    confg.offsetvalues.Insert(14, offset14_tb.Text);
                    confg.offsetvalues.Insert(15, offset15_tb.Text);
                    confg.offsetvalues.Insert(16, offset16_tb.Text);
                    confg.offsetvalues.Insert(17, offset17_tb.Text);
                    confg.offsetvalues.Insert(18, offset18_tb.Text);
                    confg.offsetvalues.Insert(19, offset19_tb.Text);
                    confg.offsetvalues.Insert(20, offset20_tb.Text);
                    confg.offsetvalues.Insert(21, offset21_tb.Text);
                    confg.offsetvalues.Insert(22, offset22_tb.Text);
                    confg.offsetvalues.Insert(23, offset23_tb.Text);
                    confg.offsetvalues.Insert(24, offset24_tb.Text);
                    confg.offsetvalues.Insert(25, offset25_tb.Text);
                    confg.offsetvalues.Insert(26, offset26_tb.Text);
                    confg.offsetvalues.Insert(27, offset27_tb.Text);
                    confg.offsetvalues.Insert(28, offset28_tb.Text);
                    confg.offsetvalues.Insert(29, offset29_tb.Text);
                    confg.offsetvalues.Insert(30, offset30_tb.Text);
                    confg.offsetvalues.Insert(31, offset31_tb.Text);
                }
            }
            else
            {
                // The overwrite path changes existing slots and never resizes the list. Entries
                // beyond the ones written here keep their old values.
                confg.offsetvalues[0] = offset0_tb.Text ;
                confg.offsetvalues[1] = offset1_tb.Text;
                confg.offsetvalues[2] = offset2_tb.Text;
                confg.offsetvalues[3] = offset3_tb.Text;
                confg.offsetvalues[4] = offset4_tb.Text;
                confg.offsetvalues[5] = offset5_tb.Text;
                confg.offsetvalues[6] = offset6_tb.Text;
                confg.offsetvalues[7] = offset7_tb.Text;
                // For version 2 this path also needs entries 8–31 to exist already. A list built
                // earlier with only 8 entries would not have them.
                if (tdmVersion == 2)
                {
                    confg.offsetvalues[8] = offset8_tb.Text;
                    confg.offsetvalues[9] = offset9_tb.Text;
                    confg.offsetvalues[10] = offset10_tb.Text;
                    confg.offsetvalues[11] = offset11_tb.Text;
                    confg.offsetvalues[12] = offset12_tb.Text;
                    confg.offsetvalues[13] = offset13_tb.Text;
                    confg.offsetvalues[14] = offset14_tb.Text;
                    confg.offsetvalues[15] = offset15_tb.Text;
                    confg.offsetvalues[16] = offset16_tb.Text;
                    confg.offsetvalues[17] = offset17_tb.Text;
                    confg.offsetvalues[18] = offset18_tb.Text;
                    confg.offsetvalues[19] = offset19_tb.Text;
                    confg.offsetvalues[20] = offset20_tb.Text;
                    confg.offsetvalues[21] = offset21_tb.Text;
                    confg.offsetvalues[22] = offset22_tb.Text;
                    confg.offsetvalues[23] = offset23_tb.Text;
                    confg.offsetvalues[24] = offset24_tb.Text;
                    confg.offsetvalues[25] = offset25_tb.Text;
                    confg.offsetvalues[26] = offset26_tb.Text;
                    confg.offsetvalues[27] = offset27_tb.Text;
                    confg.offsetvalues[28] = offset28_tb.Text;
                    confg.offsetvalues[29] = offset29_tb.Text;
                    confg.offsetvalues[30] = offset30_tb.Text;
                    confg.offsetvalues[31] = offset31_tb.Text;
                }
            }

            // The TDM flag is written last and independently of the combos, so an unchecked box
            // still saves whatever the combos and offsets show.
            confg.istdm = isTDMDevChckBx.Checked;
            
        }

        /// <summary>
        /// Fills the controls from confg in one of three ways. Init mode uses placeholders and
        /// defaults and then returns. An existing TDM configuration shows the stored selections and
        /// offsets. An existing non-TDM configuration shows the stored group but placeholders and
        /// defaults for the TDM fields.
        /// </summary>
        private void LoadControls(TDMConfiguration confg)
        {
          
            // Setting Checked to true raises isTDMDevChckBx_CheckedChanged, which enables the
            // offset panel. Leaving it false raises nothing, and the panel stays disabled as the
            // designer set it.
            isTDMDevChckBx.Checked = confg.istdm;

            // Rows 8–31 are hidden before any text is set. In version 1 they are never filled, so
            // hiding them keeps empty boxes off the form.
            if (tdmVersion == 1)
            {
                HideVersion1Controls();
            }

            // Init mode ignores every stored selection and offset, and the early return skips the
            // loading paths below.
            if (initMode)
            {                
                // Each combo gets the placeholder first and then the display values in the list's
                // enumeration order. The stored keys are never shown in the combo itself.
                grpDevIDListCmbBx.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.GroupIDsList.Values)
                {
                    grpDevIDListCmbBx.Items.Add(item);
                }

                // With DropDownList style, setting Text selects the matching item. This raises
                // grpDevIDListCmbBx_SelectedIndexChanged, which finds no key for the placeholder
                // and sets the label to "". The next line clears the label as well.
                grpDevIDListCmbBx.Text = STR_SELECT_ONE;
                grpNameIDLbl0.Text = "";                

                tdm2BitWidthcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.bitwidthList.Values)
                {
                    tdm2BitWidthcmb.Items.Add(item);
                }
                tdm2BitWidthcmb.Text = STR_SELECT_ONE;

                tdm2DataAlighcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.DataAlignIDList.Values)
                {
                    tdm2DataAlighcmb.Items.Add(item);
                }
                tdm2DataAlighcmb.Text = STR_SELECT_ONE;

                tdm2Channelscmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.noOFchannelsList.Values)
                {
                    tdm2Channelscmb.Items.Add(item);
                }
                tdm2Channelscmb.Text = STR_SELECT_ONE;
                
                // Every visible offset starts as the hex text "0xFFFF". It passes the OK
                // validation because four hex digits fit a 16-bit short.
                offset0_tb.Text = "0xFFFF";
                offset1_tb.Text = "0xFFFF";
                offset2_tb.Text = "0xFFFF";
                offset3_tb.Text = "0xFFFF";
                offset4_tb.Text = "0xFFFF";
                offset5_tb.Text = "0xFFFF";
                offset6_tb.Text = "0xFFFF";
                offset7_tb.Text = "0xFFFF";
                // Rows 8–31 get defaults only for version 2, matching the rows that stay visible.
                if (tdmVersion == 2)
                {
                    offset8_tb.Text = "0xFFFF";
                    offset9_tb.Text = "0xFFFF";
                    offset10_tb.Text = "0xFFFF";
                    offset11_tb.Text = "0xFFFF";
                    offset12_tb.Text = "0xFFFF";
                    offset13_tb.Text = "0xFFFF";
                    offset14_tb.Text = "0xFFFF";
                    offset15_tb.Text = "0xFFFF";
                    offset16_tb.Text = "0xFFFF";
                    offset17_tb.Text = "0xFFFF";
                    offset18_tb.Text = "0xFFFF";
                    offset19_tb.Text = "0xFFFF";
                    offset20_tb.Text = "0xFFFF";
                    offset21_tb.Text = "0xFFFF";
                    offset22_tb.Text = "0xFFFF";
                    offset23_tb.Text = "0xFFFF";
                    offset24_tb.Text = "0xFFFF";
                    offset25_tb.Text = "0xFFFF";
                    offset26_tb.Text = "0xFFFF";
                    offset27_tb.Text = "0xFFFF";
                    offset28_tb.Text = "0xFFFF";
                    offset29_tb.Text = "0xFFFF";
                    offset30_tb.Text = "0xFFFF";
                    offset31_tb.Text = "0xFFFF";
                }
                // Returning here keeps init mode from running the load paths below, which would
                // add the placeholder and list values to each combo a second time.
                return;
            }

            // The group combo is built the same way in both non-init paths, so it is filled before
            // the TDM branch.
            grpDevIDListCmbBx.Items.Add(STR_SELECT_ONE);
            foreach (string item in confg.GroupIDsList.Values)
            {
                grpDevIDListCmbBx.Items.Add(item);
            }
            // Text is set to the stored GroupdevID. A DropDownList combo only selects an item
            // whose display text matches that value.
            grpDevIDListCmbBx.Text = confg.GroupdevID;
           
            
            // The stored TDM flag decides whether the saved bit width, align type, channel count
            // and offsets are shown, or placeholders and defaults.
            if (confg.istdm)
            {
                //Load BitWidth List
                tdm2BitWidthcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.bitwidthList.Values)
                {
                    tdm2BitWidthcmb.Items.Add(item);
                }

                tdm2BitWidthcmb.Text = confg.bitwidth;
                //Load Data Align Types
                tdm2DataAlighcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.DataAlignIDList.Values)
                {
                    tdm2DataAlighcmb.Items.Add(item);
                }

                // Indexes DataAlignIDList by the stored int key, so dataalignType must be one of
                // that list's keys for this lookup to succeed.
                tdm2DataAlighcmb.Text = confg.DataAlignIDList[confg.dataalignType].ToString();
                //Load Total Number of TDM Channels
                tdm2Channelscmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.noOFchannelsList.Values)
                {
                    tdm2Channelscmb.Items.Add(item);
                }

                // The channel combo is set from the stored value. The offset reads that follow
                // need offsetvalues to hold at least 8 entries, or 32 for version 2.
                tdm2Channelscmb.Text = confg.numberofChannels;
                //Load all offsets

                offset0_tb.Text = confg.offsetvalues[0];
                offset1_tb.Text = confg.offsetvalues[1];
                offset2_tb.Text = confg.offsetvalues[2];
                offset3_tb.Text = confg.offsetvalues[3];
                offset4_tb.Text = confg.offsetvalues[4];
                offset5_tb.Text = confg.offsetvalues[5];
                offset6_tb.Text = confg.offsetvalues[6];
                offset7_tb.Text = confg.offsetvalues[7];
                // Stored slots 8–31 are read only for version 2, matching the rows
                // HideVersion1Controls leaves visible.
                if (tdmVersion == 2)
                {
                    offset8_tb.Text = confg.offsetvalues[8];
                    offset9_tb.Text = confg.offsetvalues[9];
                    offset10_tb.Text = confg.offsetvalues[10];
                    offset11_tb.Text = confg.offsetvalues[11];
                    offset12_tb.Text = confg.offsetvalues[12];
                    offset13_tb.Text = confg.offsetvalues[13];
                    offset14_tb.Text = confg.offsetvalues[14];
                    offset15_tb.Text = confg.offsetvalues[15];
                    offset16_tb.Text = confg.offsetvalues[16];
                    offset17_tb.Text = confg.offsetvalues[17];
                    offset18_tb.Text = confg.offsetvalues[18];
                    offset19_tb.Text = confg.offsetvalues[19];
                    offset20_tb.Text = confg.offsetvalues[20];
                    offset21_tb.Text = confg.offsetvalues[21];
                    offset22_tb.Text = confg.offsetvalues[22];
                    offset23_tb.Text = confg.offsetvalues[23];
                    offset24_tb.Text = confg.offsetvalues[24];
                    offset25_tb.Text = confg.offsetvalues[25];
                    offset26_tb.Text = confg.offsetvalues[26];
                    offset27_tb.Text = confg.offsetvalues[27];
                    offset28_tb.Text = confg.offsetvalues[28];
                    offset29_tb.Text = confg.offsetvalues[29];
                    offset30_tb.Text = confg.offsetvalues[30];
                    offset31_tb.Text = confg.offsetvalues[31];
                }
            }
            else
            {
               //Load BitWidth List
                tdm2BitWidthcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.bitwidthList.Values)
                {
                    tdm2BitWidthcmb.Items.Add(item);
                }

                tdm2BitWidthcmb.Text = STR_SELECT_ONE;
                //Load Data Align Types
                tdm2DataAlighcmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.DataAlignIDList.Values)
                {
                    tdm2DataAlighcmb.Items.Add(item);
                }

                tdm2DataAlighcmb.Text = STR_SELECT_ONE;
                //Load Total Number of TDM Channels
                tdm2Channelscmb.Items.Add(STR_SELECT_ONE);
                foreach (string item in confg.noOFchannelsList.Values)
                {
                    tdm2Channelscmb.Items.Add(item);
                }

                // A non-TDM configuration shows the same defaults as init mode. If the user checks
                // the box and confirms, GetTDMConfiguration saves these defaults.
                tdm2Channelscmb.Text = STR_SELECT_ONE;
                //Load all offsets

                offset0_tb.Text = "0xFFFF"; 
                offset1_tb.Text= "0xFFFF";
                offset2_tb.Text= "0xFFFF";
                offset3_tb.Text = "0xFFFF";
                offset4_tb.Text= "0xFFFF";
                offset5_tb.Text= "0xFFFF";
                offset6_tb.Text= "0xFFFF";
                offset7_tb.Text= "0xFFFF";
                if (tdmVersion == 2)
                {
                    offset8_tb.Text = "0xFFFF";
                    offset9_tb.Text = "0xFFFF";
                    offset10_tb.Text = "0xFFFF";
                    offset11_tb.Text = "0xFFFF";
                    offset12_tb.Text = "0xFFFF";
                    offset13_tb.Text = "0xFFFF";
                    offset14_tb.Text = "0xFFFF";
                    offset15_tb.Text = "0xFFFF";
                    offset16_tb.Text = "0xFFFF";
                    offset17_tb.Text = "0xFFFF";
                    offset18_tb.Text = "0xFFFF";
                    offset19_tb.Text = "0xFFFF";
                    offset20_tb.Text = "0xFFFF";
                    offset21_tb.Text = "0xFFFF";
                    offset22_tb.Text = "0xFFFF";
                    offset23_tb.Text = "0xFFFF";
                    offset24_tb.Text = "0xFFFF";
                    offset25_tb.Text = "0xFFFF";
                    offset26_tb.Text = "0xFFFF";
                    offset27_tb.Text = "0xFFFF";
                    offset28_tb.Text= "0xFFFF";
                    offset29_tb.Text= "0xFFFF";
                    offset30_tb.Text= "0xFFFF";
                    offset31_tb.Text= "0xFFFF";
                }
            }

        }

        /// <summary>
        /// Hides offset text boxes and labels 8–31, leaving rows 0–7. It is called only for version
        /// 1, and no shown code makes these rows visible again.
        /// </summary>
        private void HideVersion1Controls()
        {
            offset8_tb.Visible = false;
            offset9_tb.Visible = false;
            offset10_tb.Visible = false;

            offset11_tb.Visible = false;
            offset12_tb.Visible = false;
            offset13_tb.Visible = false;
            offset14_tb.Visible = false;
            offset15_tb.Visible = false;
            offset16_tb.Visible = false;
            offset17_tb.Visible = false;
            offset18_tb.Visible = false; 
            offset19_tb.Visible = false;
            offset20_tb.Visible = false;
            offset21_tb.Visible = false;
            offset22_tb.Visible = false;
            offset23_tb.Visible = false;
            offset24_tb.Visible = false;
            offset25_tb.Visible = false;
            offset26_tb.Visible = false;
            offset27_tb.Visible = false;
            offset28_tb.Visible = false;
            offset29_tb.Visible = false;
            offset30_tb.Visible = false;
            offset31_tb.Visible = false;

            labelOffset8.Visible = false;
            labelOffset9.Visible = false;
            labelOffset10.Visible = false;

            labelOffset11.Visible = false;
            labelOffset12.Visible = false;
            labelOffset13.Visible = false;
            labelOffset14.Visible = false;
            labelOffset15.Visible = false;
            labelOffset16.Visible = false;
            labelOffset17.Visible = false;            
            labelOffset18.Visible = false;
            labelOffset19.Visible = false;
            labelOffset20.Visible = false;
            labelOffset21.Visible = false;
            labelOffset22.Visible = false;
            labelOffset23.Visible = false;
            labelOffset24.Visible = false;
            labelOffset25.Visible = false;
            labelOffset26.Visible = false;
            labelOffset27.Visible = false;
            labelOffset28.Visible = false;
            labelOffset29.Visible = false;
            labelOffset30.Visible = false;
            labelOffset31.Visible = false;           

        }

        /// <summary>
        /// Validates the inputs and, only if every check passes, sets DialogResult to OK, which
        /// closes the modal dialog. Every failure shows the same message and returns with the
        /// dialog still open. The parsed offset values are thrown away, because the parses only
        /// test that each text fits a signed 16-bit short.
        /// </summary>
        private void OK_butn_Click(object sender, EventArgs e)
        {
            #region "Validat Values"

            // A group must always be chosen, whether or not the device is marked as TDM.
            if (grpDevIDListCmbBx.Text == STR_SELECT_ONE)
            {
                MessageBox.Show("Please select proper values", "Error");
                return;
            }

            // The align type and channel count are required only for TDM devices. The bit width
            // combo is not checked here.
            if (isTDMDevChckBx.Checked)
            {
                if (tdm2DataAlighcmb.Text == STR_SELECT_ONE || tdm2Channelscmb.Text == STR_SELECT_ONE)
                {
                    MessageBox.Show("Please select proper values", "Error");
                    return;
                }
            }
            // Offsets 0–7 are parsed even when the TDM box is unchecked and the panel is disabled.
            // The first bad row throws, and the catch reports it.
            try
            {
                // Text containing "0x" or "0X" loses its first two characters and is parsed as
                // hex. For example, "0x7FFF" becomes "7FFF", which is 32767. Other text is parsed
                // as decimal, so "40000" overflows short and "" fails as a format error.
                if (offset0_tb.Text.Contains("0x") || offset0_tb.Text.Contains("0X"))
                    short.Parse(offset0_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset0_tb.Text);

                if (offset1_tb.Text.Contains("0x") || offset1_tb.Text.Contains("0X"))
                    short.Parse(offset1_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset1_tb.Text);

                if (offset2_tb.Text.Contains("0x") || offset2_tb.Text.Contains("0X"))
                    short.Parse(offset2_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset2_tb.Text);

                if (offset3_tb.Text.Contains("0x") || offset3_tb.Text.Contains("0X"))
                    short.Parse(offset3_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset3_tb.Text);

                if (offset4_tb.Text.Contains("0x") || offset4_tb.Text.Contains("0X"))
                    short.Parse(offset4_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset4_tb.Text);

                if (offset5_tb.Text.Contains("0x") || offset5_tb.Text.Contains("0X"))
                    short.Parse(offset5_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset5_tb.Text);

                if (offset6_tb.Text.Contains("0x") || offset6_tb.Text.Contains("0X"))
                    short.Parse(offset6_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset6_tb.Text);

                if (offset7_tb.Text.Contains("0x") || offset7_tb.Text.Contains("0X"))
                    short.Parse(offset7_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    short.Parse(offset7_tb.Text);
                // Rows 8–31 are validated only for version 2, the same version that loads and
                // saves them.
                if (tdmVersion == 2)
                {
                    if (offset8_tb.Text.Contains("0x") || offset8_tb.Text.Contains("0X"))
                        short.Parse(offset8_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset8_tb.Text);

                    if (offset9_tb.Text.Contains("0x") || offset9_tb.Text.Contains("0X"))
                        short.Parse(offset9_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset9_tb.Text);

                    if (offset10_tb.Text.Contains("0x") || offset10_tb.Text.Contains("0X"))
                        short.Parse(offset10_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset10_tb.Text);

                    if (offset11_tb.Text.Contains("0x") || offset11_tb.Text.Contains("0X"))
                        short.Parse(offset11_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset11_tb.Text);

                    if (offset12_tb.Text.Contains("0x") || offset12_tb.Text.Contains("0X"))
                        short.Parse(offset12_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset12_tb.Text);

                    if (offset13_tb.Text.Contains("0x") || offset13_tb.Text.Contains("0X"))
                        short.Parse(offset13_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset13_tb.Text);

                    if (offset14_tb.Text.Contains("0x") || offset14_tb.Text.Contains("0X"))
                        short.Parse(offset14_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset14_tb.Text);

                    if (offset15_tb.Text.Contains("0x") || offset15_tb.Text.Contains("0X"))
                        short.Parse(offset15_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset15_tb.Text);

                    if (offset16_tb.Text.Contains("0x") || offset16_tb.Text.Contains("0X"))
                        short.Parse(offset16_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset16_tb.Text);

                    if (offset17_tb.Text.Contains("0x") || offset17_tb.Text.Contains("0X"))
                        short.Parse(offset17_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset17_tb.Text);

                    if (offset18_tb.Text.Contains("0x") || offset18_tb.Text.Contains("0X"))
                        short.Parse(offset18_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset18_tb.Text);

                    if (offset19_tb.Text.Contains("0x") || offset19_tb.Text.Contains("0X"))
                        short.Parse(offset19_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset19_tb.Text);

                    if (offset20_tb.Text.Contains("0x") || offset20_tb.Text.Contains("0X"))
                        short.Parse(offset20_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset20_tb.Text);

                    if (offset21_tb.Text.Contains("0x") || offset21_tb.Text.Contains("0X"))
                        short.Parse(offset21_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset21_tb.Text);

                    if (offset22_tb.Text.Contains("0x") || offset22_tb.Text.Contains("0X"))
                        short.Parse(offset22_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset22_tb.Text);

                    if (offset23_tb.Text.Contains("0x") || offset23_tb.Text.Contains("0X"))
                        short.Parse(offset23_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset23_tb.Text);

                    if (offset24_tb.Text.Contains("0x") || offset24_tb.Text.Contains("0X"))
                        short.Parse(offset24_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset24_tb.Text);

                    if (offset25_tb.Text.Contains("0x") || offset25_tb.Text.Contains("0X"))
                        short.Parse(offset25_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset25_tb.Text);

                    if (offset26_tb.Text.Contains("0x") || offset26_tb.Text.Contains("0X"))
                        short.Parse(offset26_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset26_tb.Text);

                    if (offset27_tb.Text.Contains("0x") || offset27_tb.Text.Contains("0X"))
                        short.Parse(offset27_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset27_tb.Text);

                    if (offset28_tb.Text.Contains("0x") || offset28_tb.Text.Contains("0X"))
                        short.Parse(offset28_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset28_tb.Text);

                    if (offset29_tb.Text.Contains("0x") || offset29_tb.Text.Contains("0X"))
                        short.Parse(offset29_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset29_tb.Text);

                    if (offset30_tb.Text.Contains("0x") || offset30_tb.Text.Contains("0X"))
                        short.Parse(offset30_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset30_tb.Text);

                    if (offset31_tb.Text.Contains("0x") || offset31_tb.Text.Contains("0X"))
                        short.Parse(offset31_tb.Text.Substring(2), System.Globalization.NumberStyles.HexNumber);
                    else
                        short.Parse(offset31_tb.Text);
                }
            }
            catch (Exception)
            {
                // One catch covers format and overflow errors from every row, so the message does
                // not say which offset failed.
                MessageBox.Show("Please select proper values", "Error");
                return;
            }
            #endregion

            // Setting DialogResult on a modal form closes it with OK. The Cancel button closes it
            // through its designer-assigned DialogResult.Cancel.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Enables the offset and combo panel exactly when the box is checked. Disabling it blocks
        /// input but does not clear the panel's values.
        /// </summary>
        private void isTDMDevChckBx_CheckedChanged(object sender, EventArgs e)
        {
            if(isTDMDevChckBx.Checked)
            {
                tdm_GroupBox.Enabled = true;
            }
            else
            {
                tdm_GroupBox.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the key of the selected bit width in bitwidth_lb, looked up in m_config. The
        /// placeholder or any unmatched text shows "".
        /// </summary>
        private void tdm2BitWidthcmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str_disp = tdm2BitWidthcmb.Text;
            string id = "";

            // This uses the same first-match reverse search as GetTDMConfiguration, so the label
            // and the saved value agree for the same selection.
            foreach (string str_id in m_config.bitwidthList.Keys)
            {
                if (str_disp == m_config.bitwidthList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            // The label is set even when no key was found, so choosing the placeholder clears the
            // previously shown key.
            bitwidth_lb.Text = id;
        }

        /// <summary>
        /// Data-align keys are ints, so the matched key is turned into text for the label. No match
        /// leaves "", where GetTDMConfiguration would store 0 instead.
        /// </summary>
        private void tdm2DataAlighcmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str_disp = tdm2DataAlighcmb.Text;
            string id = "";

            // This searches m_config's list, while GetTDMConfiguration searches the list of the
            // configuration passed to it.
            foreach (int num_id in m_config.DataAlignIDList.Keys)
            {
                if (str_disp == m_config.DataAlignIDList[num_id])
                {
                    id = num_id.ToString();
                    break;
                }
            }

            dataalign_lbl.Text = id;
        }

        /// <summary>
        /// Shows the key of the selected channel count in numberofchannels_lb. The placeholder or
        /// unmatched text shows "".
        /// </summary>
        private void tdm2Channelscmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str_disp = tdm2Channelscmb.Text;
            string id = "";

            foreach (string str_id in m_config.noOFchannelsList.Keys)
            {
                if (str_disp == m_config.noOFchannelsList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            numberofchannels_lb.Text = id;
        }
        
        /// <summary>
        /// Shows the key of the selected group in grpNameIDLbl0. It also fires when LoadControls
        /// sets the combo text, so the label reflects the loaded selection.
        /// </summary>
        private void grpDevIDListCmbBx_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str_disp = grpDevIDListCmbBx.Text;
            string id = "";
            
            foreach (string str_id in m_config.GroupIDsList.Keys)
            {
                if (str_disp == m_config.GroupIDsList[str_id])
                {
                    id = str_id;
                    break;
                }
            }

            grpNameIDLbl0.Text = id;
        }

    }        
}
