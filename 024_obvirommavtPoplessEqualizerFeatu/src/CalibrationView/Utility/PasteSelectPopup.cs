/*
 * Builds a WinForms dialog in code that lists the name mapper's current candidates as checked
 * items and lets the user clear the ones not to paste. The constructor fills _nodes and the list
 * in the same loop, so item i of the list belongs to _nodes[i]. The OK handler relies on that
 * pairing to remove each cleared node from the mapper before the dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace obviro.mm.avt.PoplessEqualizerFeaturePlugin.CalibrationView.Utility
{
    /// <summary>
    /// Shows the pairs that the name mapper found between the instance's nodes and the pasted
    /// values, all selected at first. On OK the pairs the user cleared are removed from the
    /// mapper's candidates, so only the selected ones are pasted.
    /// </summary>
    public class PasteSelectPopup : Form
    {
        private readonly NameNodeMapper _nameNodeMapper;
        /// <summary>
        /// Keys of the candidates in list order, parallel to the items of _candidatesList.
        /// </summary>
        private readonly List<NameValuePair> _nodes = new List<NameValuePair>();
        private readonly CheckedListBox _candidatesList;

        public PasteSelectPopup(NameNodeMapper nameNodeMapper, List<NameValuePair> clipboardList)
        {
            _nameNodeMapper = nameNodeMapper;

            Text = "Select the values to paste";
            Width = 600;
            Height = 400;

            _candidatesList = new CheckedListBox();
            _candidatesList.Dock = DockStyle.Fill;
            _candidatesList.CheckOnClick = true;
            foreach (KeyValuePair<NameValuePair, NameValuePair> candidate in nameNodeMapper.Candidates)
            {
                _nodes.Add(candidate.Key);
                // Each item shows the target name, an arrow, the pasted name and its value, and
                // starts checked.
                _candidatesList.Items.Add(candidate.Key.Name + "  <-  " + candidate.Value.Name + " = " + candidate.Value.Value, true);
            }

            var okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Click += OkButton_Click;

            var cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;

            var buttonsPanel = new FlowLayoutPanel();
            buttonsPanel.Dock = DockStyle.Bottom;
            buttonsPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonsPanel.Height = 35;
            // With right-to-left flow the first control added sits at the right edge, so Cancel
            // ends up to the right of OK.
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);

            Controls.Add(_candidatesList);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Walks the copied keys rather than the mapper's Candidates, which RemoveCandidate
            // changes.
            for (int i = 0; i < _nodes.Count; i++)
            {
                if (!_candidatesList.GetItemChecked(i))
                {
                    _nameNodeMapper.RemoveCandidate(_nodes[i]);
                }
            }
        }
    }
}
