/*
 * A calibration view built on BaseCalViewWPF, which makes it a WPF UserControl. Its layout comes
 * from its paired markup and is built in the constructor. The list view and menu-entry handlers
 * declared here match the WPF event signatures for mouse, key and context-menu events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CodecPlugin.CalibrationViews
{
    public partial class AdieSequenceWCD9330SpecViewWPF : BaseCalViewWPF
    {

        private void addEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void insertEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void deleteEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void modifyEntryToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void m_listView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void m_listView_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void m_contextMenuStrip_Opening(object sender, ContextMenuEventArgs e)
        {

        }

        public AdieSequenceWCD9330SpecViewWPF()
        {
            // InitializeComponent builds the elements declared in the paired markup, so it must
            // run before any named element is used.
            InitializeComponent();
        }

    }
}
