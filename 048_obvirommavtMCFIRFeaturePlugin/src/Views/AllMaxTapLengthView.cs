/*
 * Builds a fixed-size dialog that lists each channel in channelMaxTaps with its display name and
 * max tap length. The one Close button is both AcceptButton and CancelButton, so Enter and Escape
 * both return OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// Read-only dialog that lists the max tap length of every channel.
    /// </summary>
    public class AllMaxTapLengthView : Form
    {
        private ListView m_channelMaxTapsListView;
        private Button m_closeButton;

        public AllMaxTapLengthView(Dictionary<uint, string> deviceChannelMappings, ref Dictionary<uint, uint> channelMaxTaps)
        {
            InitializeComponent();
            foreach (KeyValuePair<uint, uint> channelMaxTap in channelMaxTaps)
            {
                string channelName;
                // A channel missing from deviceChannelMappings shows its id as its name, so id 3
                // is listed as "3(3)".
                if (!deviceChannelMappings.TryGetValue(channelMaxTap.Key, out channelName))
                {
                    channelName = channelMaxTap.Key.ToString();
                }
                ListViewItem item = new ListViewItem(channelName + "(" + channelMaxTap.Key + ")");
                item.SubItems.Add(channelMaxTap.Value.ToString());
                m_channelMaxTapsListView.Items.Add(item);
            }
        }

        private void InitializeComponent()
        {
            this.m_channelMaxTapsListView = new ListView();
            this.m_closeButton = new Button();
            this.SuspendLayout();

            this.m_channelMaxTapsListView.Dock = DockStyle.Fill;
            this.m_channelMaxTapsListView.View = View.Details;
            this.m_channelMaxTapsListView.FullRowSelect = true;
            this.m_channelMaxTapsListView.Columns.Add("Channel", 150);
            this.m_channelMaxTapsListView.Columns.Add("Max Tap Length", 110);

            this.m_closeButton.Text = "Close";
            this.m_closeButton.Dock = DockStyle.Bottom;
            this.m_closeButton.DialogResult = DialogResult.OK;

            this.AcceptButton = this.m_closeButton;
            this.CancelButton = this.m_closeButton;
            this.ClientSize = new System.Drawing.Size(280, 260);
            this.Controls.Add(this.m_channelMaxTapsListView);
            this.Controls.Add(this.m_closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "All Channel Max Taps";
            this.ResumeLayout(false);
        }
    }
}
