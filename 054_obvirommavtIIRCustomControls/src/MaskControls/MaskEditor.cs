/*
 * Hosts an editor dialog for a Mask made of four frequency/limit point lists (send and receive,
 * each with an upper and a lower limit), shown both as editable list views and as graphs. Every
 * change path (in-place cell edits, the Add dialog, Delete, loading a file) updates one
 * MaskParameter, runs the matching consistency check on the whole Mask, rolls the change back with
 * a message if the check fails, and then redraws that side's graph. Y-axis settings flow the other
 * way: NumericUpDown changes mark a side dirty, and a 500 ms timer, a click or focus loss copies
 * them into the Mask and redraws. When launched independently, redraws mark the work unsaved and
 * closing offers to save it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    public partial class MaskEditor : Form
    {
        /// <summary>
        /// The mask being edited; replaced wholesale by LoadFile, so any Mask assigned through
        /// MaskValue is discarded when a file is opened.
        /// </summary>
        private Mask m_msk;
        /// <summary>
        /// Dirty flag for the send Y-axis inputs, set by their ValueChanged handlers and consumed
        /// by ValidateTimer_Tick.
        /// </summary>
        private bool bSendGraphParamInvalid;
        /// <summary>
        /// Dirty flag for the receive Y-axis inputs, the counterpart of bSendGraphParamInvalid.
        /// </summary>
        private bool bRecieveGraphParamInvalid;
        /// <summary>
        /// True when the editor runs as its own tool rather than as a dialog for a caller; it
        /// changes the OK button to "Close", silences the "Invalid Mask" message and turns on
        /// unsaved-change tracking.
        /// </summary>
        private bool isIndependentLounch;
        /// <summary>
        /// Half the sample rate in whole units, the highest frequency accepted by cell edits and
        /// passed to AddFreqPointDialog and to Mask when loading a file.
        /// </summary>
        private int m_maxValLimit;
        /// <summary>
        /// Builds the Mask before InitializeComponent and derives all frequency ceilings from
        /// sampleRate. With 44100 the Mask, the graph X maximum and m_maxValLimit all get 22050;
        /// with an odd rate such as 44101 the graphs use 22050.5 (double division) while the Mask
        /// and m_maxValLimit get 22050 (integer division).
        /// </summary>
        public MaskEditor(bool arg_isIndependentLounch,int sampleRate)
        {
            m_msk = new Mask(sampleRate /2);
            InitializeComponent();
            
            isIndependentLounch = arg_isIndependentLounch;
            if(isIndependentLounch)
            {
                btOK.Text = "Close";
            }
            gcSendGraphControl.XMax = sampleRate/2d;
            gcRecvGraphControl.XMax = sampleRate/2d;
            m_maxValLimit =  sampleRate/2;
        }

        public Mask MaskValue
        {
            get { return m_msk; }
            set { m_msk = value; }
        }
        /// <summary>
        /// Runs once when the form is shown: Y-axis inputs first, then the four list views, then
        /// both graphs. The edit handlers are attached only after the lists are filled; both send
        /// lists share one handler and both receive lists share the other.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            LoadSendGraphParam();
            LoadRecieveGraphParam();

            MaskValue.recieve_upper_limit.LoadToList(list_rcv_upperlimit, true);
            MaskValue.recieve_lower_limit.LoadToList(list_rcv_lowerlimit, true);

            MaskValue.send_upper_limit.LoadToList(list_snd_upperlimit, true);
            MaskValue.send_lower_limit.LoadToList(list_snd_lowerlimit, true);
            
            DrawSendGraph();
            DrawRecieveGraph();

            list_snd_upperlimit.AfterSubItemModified += new CustomControls.AfterSubItemEdit(list_snd_upperlimit_AfterSubItemModified);
            list_snd_lowerlimit.AfterSubItemModified += new CustomControls.AfterSubItemEdit(list_snd_upperlimit_AfterSubItemModified);
            list_rcv_upperlimit.AfterSubItemModified += new CustomControls.AfterSubItemEdit(list_rcv_upperlimit_AfterSubItemModified);
            list_rcv_lowerlimit.AfterSubItemModified += new CustomControls.AfterSubItemEdit(list_rcv_upperlimit_AfterSubItemModified);
            
        }

        /// <summary>
        /// Validates and applies an in-place edit in either receive list. Column 0 is frequency,
        /// column 1 is limit; any other column, an unparsable value, an unchanged value or a
        /// frequency above m_maxValLimit cancels the edit. The point is written to whichever
        /// MaskParameter the tabs currently select, not to the list that raised the event.
        /// </summary>
        void list_rcv_upperlimit_AfterSubItemModified(object sender, CustomControls.SubItemEditEventArgs args)
        {
            CustomControls.EditListView l = (CustomControls.EditListView)sender;
            int val;

            //Parse New Value from string to int
            try
            {

                // Values starting with "0x" are parsed as hexadecimal, so "0x1F" becomes 31;
                // everything else goes through int.Parse with the current culture.
                if (args.Value.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                {
                    val = int.Parse(args.Value.Replace("0x", ""), NumberStyles.HexNumber);
                }
                else
                {
                    val = int.Parse(args.Value);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("This is an invalid value, please enter a valid number", "Error");
                args.Cancel = true;
                return;
            }


            int old_freq = 0;
            int new_freq = 0;
            int old_limit = 0;
            int new_limit = 0;

            // For a frequency edit the row's limit is kept, so a row (1000, -3) edited to 1200
            // becomes new point (1200, -3) and old point (1000, -3).
            if (args.SubItemIndex == 0) //Editing Freq 
            {
                //Store old value
                try
                {
                    old_freq = int.Parse(l.Items[args.ItemIndex].SubItems[args.SubItemIndex].Text);
                    if (val == old_freq)
                    {
                        args.Cancel = true;
                        return;
                    }
                    // Frequencies above half the sample rate are rejected without a message;
                    // setting args.Cancel leaves the cell at its previous text.
                    if(val > m_maxValLimit)
                    {
                        args.Cancel = true;
                        return;
                    }
                    new_freq = val;
                    new_limit = old_limit = int.Parse(l.Items[args.ItemIndex].SubItems[1].Text);
                }
                catch (Exception)
                {
                    args.Cancel = true;
                    return;
                }

            }
            else if (args.SubItemIndex == 1) //Editing Limit
            {
                try
                {
                    old_limit = int.Parse(l.Items[args.ItemIndex].SubItems[args.SubItemIndex].Text);
                    if (val == old_limit)
                    {
                        args.Cancel = true;
                        return;
                    }
                    new_limit = val;
                    new_freq = old_freq = int.Parse(l.Items[args.ItemIndex].SubItems[0].Text);
                }
                catch (Exception)
                {
                    args.Cancel = true;
                    return;
                }

            }
            else
            {
                args.Cancel = true;
                return;
            }

            // Adds the new point first and removes the old frequency only when the frequency
            // itself changed; a limit edit reuses the same frequency.
            MaskParameter msk = GetSelectedMaskParameter();
            msk.AddFrequencyPoint(new_freq, new_limit);
            if (args.SubItemIndex == 0)
            {
                msk.RemoveFreq(old_freq);
            }

            // On an inconsistent result the message tells the user to complete the upper limit
            // first when it has fewer than two points. The rollback then re-adds the old point
            // and, for frequency edits, removes the new one.
            if (MaskValue.CheckRecieveParamConsistency() != MaskConsistencyFailType.SUCCESS)
            {
                string str = "Chosen point creating inconsistent Mask.\r\n";
                if (MaskValue.recieve_upper_limit.Frequency.Count < 2)
                {
                    str += "Update upper limit mask first";
                }
                if (MaskValue.recieve_upper_limit.Frequency.Count == 1)
                {
                    str += ",at least 2 points required in upper limit";
                }
                else if (MaskValue.recieve_upper_limit.Frequency.Count == 0)
                {
                    str += ".";
                }

                MessageBox.Show(str, "Error");

                msk.AddFrequencyPoint(old_freq, old_limit);
                if (args.SubItemIndex == 0)
                {
                    msk.RemoveFreq(new_freq);
                }
            }

            // Redrawn even after a rollback, so the graph always matches the Mask.
            DrawRecieveGraph();
        }

        /// <summary>
        /// Send-side twin of list_rcv_upperlimit_AfterSubItemModified, wired to both send lists; it
        /// differs only in using the send consistency check and the send upper limit in its
        /// message.
        /// </summary>
        void list_snd_upperlimit_AfterSubItemModified(object sender, CustomControls.SubItemEditEventArgs args)
        {
            CustomControls.EditListView l = (CustomControls.EditListView)sender;
            int val;

            //Parse New Value from string to int
            try
            {

                if (args.Value.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                {
                    val = int.Parse(args.Value.Replace("0x", ""), NumberStyles.HexNumber);
                }
                else
                {
                    val = int.Parse(args.Value);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("This is an invalid value, please enter a valid number", "Error");
                args.Cancel = true;
                return;
            }


            int old_freq=0;
            int new_freq=0;
            int old_limit =0;
            int new_limit=0;
            
            if (args.SubItemIndex == 0) //Editing Freq 
            {
                //Store old value
                try
                {
                    old_freq = int.Parse(l.Items[args.ItemIndex].SubItems[args.SubItemIndex].Text);
                    if (val == old_freq)
                    {
                        args.Cancel = true;
                        return;
                    }
                    if (val > m_maxValLimit)
                    {
                        args.Cancel = true;
                        return;
                    }
                    new_freq = val;
                    new_limit = old_limit = int.Parse(l.Items[args.ItemIndex].SubItems[1].Text);
                }
                catch (Exception)
                {
                    args.Cancel = true;
                    return;
                }

            }
            else if (args.SubItemIndex == 1) //Editing Limit
            {
                try
                {
                    old_limit = int.Parse(l.Items[args.ItemIndex].SubItems[args.SubItemIndex].Text);
                    if (val == old_limit)
                    {
                        args.Cancel = true;
                        return;
                    }
                    new_limit = val;
                    new_freq = old_freq = int.Parse(l.Items[args.ItemIndex].SubItems[0].Text);
                }
                catch (Exception)
                {
                    args.Cancel = true;
                    return;
                }

            }
            else
            {
                args.Cancel = true;
                return;
            }
            
            // The target comes from the selected tabs, as in the receive handler.
            MaskParameter msk = GetSelectedMaskParameter();
            msk.AddFrequencyPoint(new_freq, new_limit);
            if (args.SubItemIndex == 0)
            {
                msk.RemoveFreq(old_freq);
            }

            // Rejected edits are undone in reverse order: the old point is re-added and, if the
            // frequency was edited, the new frequency removed.
            if (MaskValue.CheckSendParamConsistency() != MaskConsistencyFailType.SUCCESS)
            {
                string str = "Chosen point creating inconsistent Mask.\r\n";
                if(MaskValue.send_upper_limit.Frequency.Count < 2)
                {
                    str += "Update upper limit mask first";
                }
                if (MaskValue.send_upper_limit.Frequency.Count == 1)
                {
                    str += ",at least 2 points required in upper limit";
                }
                else if (MaskValue.send_upper_limit.Frequency.Count == 0)
                {
                    str += ".";
                }

                MessageBox.Show(str, "Error");
                
                msk.AddFrequencyPoint(old_freq, old_limit);
                if (args.SubItemIndex == 0)
                {
                    msk.RemoveFreq(new_freq);
                }
            }

            DrawSendGraph();

        }

        /// <summary>
        /// Builds a fresh Mask from the file, capped at m_maxValLimit, then refreshes every view in
        /// the same order as Form1_Load and shows the file's description.
        /// </summary>
        private void LoadFile(string filename)
        {
            m_msk = new Mask(filename,m_maxValLimit);
            LoadSendGraphParam();
            LoadRecieveGraphParam();

            MaskValue.recieve_upper_limit.LoadToList(list_rcv_upperlimit, true);
            MaskValue.recieve_lower_limit.LoadToList(list_rcv_lowerlimit, true);

            MaskValue.send_upper_limit.LoadToList(list_snd_upperlimit, true);
            MaskValue.send_lower_limit.LoadToList(list_snd_lowerlimit, true);

            DrawSendGraph();
            DrawRecieveGraph();
            LblDesc.Text = MaskValue.Description;
        }

        /// <summary>
        /// Rebuilds the send graph from the two send limit lists, using the Y minimum as the base
        /// passed to GetGraph and each menu item's BackColor as the curve color. Any exception is
        /// reported by a message box instead of being thrown.
        /// </summary>
        private void DrawSendGraph()
        {
            try
            {
                gcSendGraphControl.ClearGraphs();

                gcSendGraphControl.AddGraph(MaskValue.send_upper_limit.GetGraph(MaskValue.SendGraphicParam.Minimum, "upper limit", upperLimitToolStripMenuItem.BackColor));
                gcSendGraphControl.AddGraph(MaskValue.send_lower_limit.GetGraph(MaskValue.SendGraphicParam.Minimum, "lower limit", lowerLimitToolStripMenuItem.BackColor));
                gcSendGraphControl.YMax = MaskValue.SendGraphicParam.Maximum;
                gcSendGraphControl.YMin = MaskValue.SendGraphicParam.Minimum;
                gcSendGraphControl.NoOfYTicks = MaskValue.SendGraphicParam.Y_axis_division; 

                gcSendGraphControl.Refresh();
                // Every redraw in standalone mode marks the work unsaved, unless all four lists
                // are empty.
                if (isIndependentLounch && !isDefualtParams)
                {
                    isFileSaved = false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Graph Can not be rendered!!!!!!!!");
            }
        }

        /// <summary>
        /// Receive-side twin of DrawSendGraph using RecieveGraphicParam and the receive limit
        /// lists.
        /// </summary>
        private void DrawRecieveGraph()
        {
            try
            {
                gcRecvGraphControl.ClearGraphs();

                gcRecvGraphControl.AddGraph(MaskValue.recieve_upper_limit.GetGraph(MaskValue.RecieveGraphicParam.Minimum, "upper limit", upperLimitToolStripMenuItem.BackColor));
                gcRecvGraphControl.AddGraph(MaskValue.recieve_lower_limit.GetGraph(MaskValue.RecieveGraphicParam.Minimum, "lower limit", lowerLimitToolStripMenuItem.BackColor));
                gcRecvGraphControl.YMax = MaskValue.RecieveGraphicParam.Maximum;
                gcRecvGraphControl.YMin = MaskValue.RecieveGraphicParam.Minimum;
                gcRecvGraphControl.NoOfYTicks = MaskValue.RecieveGraphicParam.Y_axis_division; 

                gcRecvGraphControl.Refresh();
                if (isIndependentLounch && !isDefualtParams)
                {
                    isFileSaved = false;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Graph Can not be rendered!!!!!!!!!");
            }
        }

        /// <summary>
        /// Pushes the stored send Y-axis settings into the NumericUpDowns; it is also used to
        /// revert the controls after a rejected value.
        /// </summary>
        private void LoadSendGraphParam()
        {
            // Each assignment that changes a control's value raises its ValueChanged event, which
            // sets bSendGraphParamInvalid again, so the next timer tick stores the restored values
            // and redraws.
            nudSendGraphConfigDivisons.Value = MaskValue.SendGraphicParam.Y_axis_division;
            nudSendGraphConfigMax.Value = MaskValue.SendGraphicParam.Maximum;
            nudSendGraphConfigMin.Value = MaskValue.SendGraphicParam.Minimum;
        }

        private void LoadRecieveGraphParam()
        {

            nudRcvGraphConfigDivisons.Value = MaskValue.RecieveGraphicParam.Y_axis_division;
            nudRcvGraphConfigMax.Value = MaskValue.RecieveGraphicParam.Maximum;
            nudRcvGraphConfigMin.Value = MaskValue.RecieveGraphicParam.Minimum;
        }

        /// <summary>
        /// Loads a .msk file only when the user confirms the dialog; cancelling leaves the current
        /// mask untouched.
        /// </summary>
        private void ButtonLoad_click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Mask File(*.msk)|*.msk";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                LoadFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Copies the receive Y-axis controls into the Mask after checking that Max is not below
        /// Min (equal is allowed) and that divisions do not exceed 25. For example Max 5 with Min
        /// 10 is rejected and the controls revert to the stored values.
        /// </summary>
        public void StoreRecieveGraphParam()
        {
            // The dirty flag is cleared before validation so a rejected value shows its message
            // once rather than on every timer tick.
            bRecieveGraphParamInvalid = false;
            if (nudRcvGraphConfigMax.Value < nudRcvGraphConfigMin.Value)
            {
                MessageBox.Show("Max limit should be more than min limit!", "Error");
                LoadRecieveGraphParam();
                return;
            }

            if (nudRcvGraphConfigDivisons.Value > 25)
            {
                MessageBox.Show("No of Divisons can not be more than 25!", "Error");
                LoadRecieveGraphParam();
                return;
            }
            // The decimal values are cast to int; the controls show no decimal places, so no
            // fraction is expected.
            MaskValue.RecieveGraphicParam.Maximum = (int)nudRcvGraphConfigMax.Value;
            MaskValue.RecieveGraphicParam.Minimum = (int)nudRcvGraphConfigMin.Value;
            MaskValue.RecieveGraphicParam.Y_axis_division = (int)nudRcvGraphConfigDivisons.Value;

            DrawRecieveGraph();
        }

        /// <summary>
        /// Send-side twin of StoreRecieveGraphParam with the same Max/Min and division rules.
        /// </summary>
        public void StoreSendGraphParam()
        {
            bSendGraphParamInvalid = false;
            if (nudSendGraphConfigMax.Value < nudSendGraphConfigMin.Value)
            {
                MessageBox.Show("Max limit should be more than min limit!", "Error");
                LoadSendGraphParam();
                return;
            }
            if (nudSendGraphConfigDivisons.Value > 25)
            {
                MessageBox.Show("No of Divisons can not be more than 25!", "Error");
                LoadSendGraphParam();
                return;
            }
            MaskValue.SendGraphicParam.Maximum = (int)nudSendGraphConfigMax.Value;
            MaskValue.SendGraphicParam.Minimum = (int)nudSendGraphConfigMin.Value;
            MaskValue.SendGraphicParam.Y_axis_division = (int)nudSendGraphConfigDivisons.Value;

            DrawSendGraph();
        }

        /// <summary>
        /// Wired to the Click event of all three receive Y-axis controls.
        /// </summary>
        private void nudRcvGraphConfigDivisons_Click(object sender, EventArgs e)
        {
            StoreRecieveGraphParam();
        }

        /// <summary>
        /// Wired to the Click event of all three send Y-axis controls.
        /// </summary>
        private void nudSendGraphConfigMax_Click(object sender, EventArgs e)
        {
            StoreSendGraphParam();
        }

        /// <summary>
        /// Wired to the Leave event of all three send Y-axis controls, so leaving any of them
        /// commits the send settings.
        /// </summary>
        private void nudSendGraphConfigDivisons_Leave(object sender, EventArgs e)
        {
            StoreSendGraphParam();
        }

        /// <summary>
        /// Wired to the Leave event of all three receive Y-axis controls.
        /// </summary>
        private void nudRcvGraphConfigMax_Leave(object sender, EventArgs e)
        {
            StoreRecieveGraphParam();
        }

        /// <summary>
        /// Shows the add-point dialog prefilled with f and l and adds the confirmed point to the
        /// selected MaskParameter. It returns true only when the point made the mask inconsistent
        /// while the send upper limit already had at least two points; the point is then removed
        /// and f and l are set to the rejected values so the next dialog reopens with them. Cancel,
        /// success and a short upper limit all return false.
        /// </summary>
        private bool AddFreqInSend(ref int f,ref int l)
        {
            MaskParameter msk = GetSelectedMaskParameter();

            AddFreqPointDialog dlg =new AddFreqPointDialog(f,l,m_maxValLimit);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                msk.AddFrequencyPoint(dlg.Frequency, dlg.Limit);
                if (MaskValue.CheckSendParamConsistency() != MaskConsistencyFailType.SUCCESS)
                {
                    bool ret = true;
                    string str = "Chosen point creating inconsistent Mask.\r\n";
                    if (MaskValue.send_upper_limit.Frequency.Count < 2)
                    {
                        str += "Update upper limit mask first";
                        ret = false;
                    }
                    if (MaskValue.send_upper_limit.Frequency.Count == 1)
                    {
                        str += ",at least 2 points required in upper limit";
                        ret = false;
                    }
                    else if (MaskValue.send_upper_limit.Frequency.Count == 0)
                    {
                        str += ".";
                    }

                    MessageBox.Show(str, "Error");
                    msk.RemoveFreq(dlg.Frequency);
                    f = dlg.Frequency;
                    l = dlg.Limit;
                    return ret;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Repeats the add dialog until AddFreqInSend returns false, starting from 0 Hz and 0, then
        /// redraws once.
        /// </summary>
        private void btSendAdd_Click(object sender, EventArgs e)
        {
            int f = 0; int l = 0;
            while (AddFreqInSend(ref f, ref l));
            DrawSendGraph();
        }

        /// <summary>
        /// Removes the selected row's point from the send list on the visible inner tab. The first
        /// column's text is taken as the frequency. If no row is selected, indexing SelectedItems
        /// throws, the catch ignores it and nothing changes.
        /// </summary>
        private void btSendDelete_Click(object sender, EventArgs e)
        {
            ListView l = null;
            MaskParameter m = null;
            if (tabCtrlSend.SelectedIndex == 0)
            {
                l = list_snd_upperlimit;
                m = MaskValue.send_upper_limit;
            }
            else
            {
                l = list_snd_lowerlimit;
                m = MaskValue.send_lower_limit;
            }
            try
            {
                int f = int.Parse(l.SelectedItems[0].Text);
                // int.MinValue is the starting value of r; the point is re-added after a failed
                // consistency check only when RemoveFreq replaced it with the removed limit.
                int r = int.MinValue;
                m.RemoveFreq(f, ref r);
                if (MaskValue.CheckSendParamConsistency() != MaskConsistencyFailType.SUCCESS)
                {
                    string str = "Deleting this point creating inconsistent Mask.\r\n";
                    MessageBox.Show(str, "Error");
                    
                    if (r != int.MinValue)
                    {
                        m.AddFrequencyPoint(f,r);
                    }
                }

            }
            catch (Exception)
            {
            }

            DrawSendGraph();
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Mask File(*.msk)|*.msk";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                MaskValue.SaveToFile(dlg.FileName);
            }
        }

        /// <summary>
        /// Chooses the edit target purely from UI state: the outer tab picks send or receive, and
        /// the inner tab picks upper (index 0) or lower. Callers must keep the tab of the list
        /// being changed selected.
        /// </summary>
        private MaskParameter GetSelectedMaskParameter()
        {
            if (MainTabs.SelectedIndex == 0) //Sending Graph Selected
            {
                if (tabCtrlSend.SelectedIndex == 0)
                {
                    return MaskValue.send_upper_limit;
                }
                else
                {
                    return MaskValue.send_lower_limit;
                }
            }
            else
            {
                if (tabCtrlRcv.SelectedIndex == 0)
                {
                    return MaskValue.recieve_upper_limit;
                }
                else
                {
                    return MaskValue.recieve_lower_limit;
                }
            }
        }

        /// <summary>
        /// Receive-side twin of AddFreqInSend, with the same return rule: true only for an
        /// inconsistent point when the receive upper limit already has at least two points.
        /// </summary>
        private bool AddFreqInRecieve(ref int f,ref int l)
        {
            MaskParameter msk = GetSelectedMaskParameter();

            AddFreqPointDialog dlg = new AddFreqPointDialog(f,l,m_maxValLimit);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                msk.AddFrequencyPoint(dlg.Frequency, dlg.Limit);
                if (MaskValue.CheckRecieveParamConsistency() != MaskConsistencyFailType.SUCCESS)
                {
                    bool ret = true;
                    string str = "Chosen point creating inconsistent Mask.\r\n";
                    if (MaskValue.recieve_upper_limit.Frequency.Count < 2)
                    {
                        str += "Update upper limit mask first";
                        ret = false;
                    }                    
                    if (MaskValue.recieve_upper_limit.Frequency.Count == 1)
                    {
                        str += ",at least 2 points required in upper limit";
                        ret = false;
                    }
                    else
                    {
                        str += ".";
                    }
                    MessageBox.Show(str, "Error");
                    msk.RemoveFreq(dlg.Frequency);
                    f = dlg.Frequency;
                    l = dlg.Limit;
                    return ret;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Same add loop as btSendAdd_Click for the receive mask.
        /// </summary>
        private void btRecieveFreqAdd_Click(object sender, EventArgs e)
        {
            int f = 0; int l = 0;
            while (AddFreqInRecieve(ref f, ref l));
            DrawRecieveGraph();
        }

        /// <summary>
        /// Receive-side twin of btSendDelete_Click, including the int.MinValue check that decides
        /// whether to restore the point.
        /// </summary>
        private void btRecieveFreqDelete_Click(object sender, EventArgs e)
        {
            ListView l = null;
            MaskParameter m = null;
            if (tabCtrlRcv.SelectedIndex == 0)
            {
                l = list_rcv_upperlimit;
                m = MaskValue.recieve_upper_limit;
            }
            else
            {
                l = list_rcv_lowerlimit;
                m = MaskValue.recieve_lower_limit;
            }
            try
            {
                int f = int.Parse(l.SelectedItems[0].Text);
                int r = int.MinValue;
                m.RemoveFreq(f, ref r);
                if (MaskValue.CheckRecieveParamConsistency() != MaskConsistencyFailType.SUCCESS)
                {
                    string str = "Deleting this point creating inconsistent Mask.\r\n";                    
                    MessageBox.Show(str, "Error");
                    
                    if (r != int.MinValue)
                    {
                        m.AddFrequencyPoint(f, r);
                    }
                }
            }
            catch (Exception)
            {
            }

            DrawRecieveGraph();

        }

        /// <summary>
        /// True when all four lists have no frequencies, as for a fresh Mask; such an empty mask
        /// never counts as unsaved work.
        /// </summary>
        private bool isDefualtParams
        {
            get
            {
                return (  m_msk.send_lower_limit.Frequency.Count == 0 &&
                m_msk.send_upper_limit.Frequency.Count == 0 &&
                m_msk.recieve_lower_limit.Frequency.Count == 0 &&
                m_msk.recieve_upper_limit.Frequency.Count == 0
                );
            }
        }

        /// <summary>
        /// Accepts the mask only if every list has at least one frequency and one limit; otherwise
        /// the form closes with DialogResult.Cancel. The "Invalid Mask" message appears only when
        /// the editor was opened by a caller. Close raises FormClosing, which may still offer to
        /// save.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {

            if (m_msk.send_lower_limit.Frequency.Count == 0 ||
                m_msk.send_upper_limit.Frequency.Count == 0 ||
                m_msk.recieve_lower_limit.Frequency.Count == 0 ||
                m_msk.recieve_upper_limit.Frequency.Count == 0)
            {
                if (!isIndependentLounch)
                {
                    MessageBox.Show("Invalid Mask", "Error");
                }
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            if (m_msk.send_lower_limit.Limit.Count == 0 ||
                m_msk.send_upper_limit.Limit.Count == 0 ||
                m_msk.recieve_lower_limit.Limit.Count == 0 ||
                m_msk.recieve_upper_limit.Limit.Count == 0)
            {
                if (!isIndependentLounch)
                {
                    MessageBox.Show("Invalid Mask", "Error");
                }
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }



            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The menu item's BackColor stores the chosen curve color read by both draw methods; both
        /// graphs are redrawn even when the dialog is cancelled.
        /// </summary>
        private void lowerLimitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {

                ToolStripMenuItem src = (ToolStripMenuItem)sender;
                src.BackColor = dlg.Color;
            }
            DrawSendGraph();
            DrawRecieveGraph();

        }

        /// <summary>
        /// Same as the lower-limit handler, but the color is used for the upper-limit curves.
        /// </summary>
        private void upperLimitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                ToolStripMenuItem src = (ToolStripMenuItem)sender;
                src.BackColor = dlg.Color;
            }
            DrawSendGraph();
            DrawRecieveGraph();

        }

        /// <summary>
        /// The ValueChanged handlers only mark a side dirty; storing waits for the timer, a click
        /// or focus loss so a partly typed value is not validated at once.
        /// </summary>
        private void nudSendGraphConfigMax_ValueChanged(object sender, EventArgs e)
        {
            bSendGraphParamInvalid = true;
        }

        private void nudSendGraphConfigMin_ValueChanged(object sender, EventArgs e)
        {
            bSendGraphParamInvalid = true;
        }

        private void nudRcvGraphConfigMin_ValueChanged(object sender, EventArgs e)
        {
            bRecieveGraphParamInvalid = true;
        }

        private void nudRcvGraphConfigMax_ValueChanged(object sender, EventArgs e)
        {
            bRecieveGraphParamInvalid = true;
        }

        /// <summary>
        /// Runs every 500 ms (enabled from start) and commits any dirty side, receive before send.
        /// </summary>
        private void ValidateTimer_Tick(object sender, EventArgs e)
        {
            if (bRecieveGraphParamInvalid)
            {
                StoreRecieveGraphParam();
            }
            if (bSendGraphParamInvalid)
            {
                StoreSendGraphParam();
            }
        }

        private void nudRcvGraphConfigDivisons_ValueChanged(object sender, EventArgs e)
        {
            bRecieveGraphParamInvalid = true;
        }

        private void nudSendGraphConfigDivisons_ValueChanged(object sender, EventArgs e)
        {
            bSendGraphParamInvalid = true;
        }

        /// <summary>
        /// Starts true and becomes false whenever a graph is redrawn in standalone mode with a
        /// non-empty mask.
        /// </summary>
        private bool isFileSaved = true;
        /// <summary>
        /// In standalone mode with unsaved, non-empty content, offers a save dialog. The close goes
        /// ahead whatever the answer, including when the save dialog is cancelled.
        /// </summary>
        private void MaskEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(isIndependentLounch && !isFileSaved && !isDefualtParams)
            {
                DialogResult res = MessageBox.Show("File is not saved! Do you want to save?", "Unsaved File",MessageBoxButtons.YesNo);
                if(res == DialogResult.Yes)
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Filter = "Mask File(*.msk)|*.msk";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        MaskValue.SaveToFile(dlg.FileName);
                    }
                }
            }
        }
    }
}
