#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Controls;

#endregion // Using Directives

namespace obviro.mm.avt.GenericControls.KymeraControls.OverrideUserControl
{
    #region OverrideControl

    /// <summary>
    /// Drop-down for one override control of a block: it lists the control's values, shows the
    /// value the statistics report, and tells when the user picks another one.
    /// </summary>
    public class OverrideControl : UserControl
    {
        private readonly ComboBox m_comboBox;
        private uint m_moduleID;
        private string m_controlName = string.Empty;
        private int m_selectionAtOpen = -1;

        /// <summary>
        /// Raised with the module ID, the control name and the picked value text.
        /// </summary>
        public event Action<uint, string, string> SendControlEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public OverrideControl()
        {
            m_comboBox = new ComboBox();
            m_comboBox.DropDownOpened += (sender, e) => m_selectionAtOpen = m_comboBox.SelectedIndex;
            m_comboBox.DropDownClosed += ComboBox_DropDownClosed;
            Content = m_comboBox;
        }

        /// <summary>
        /// Fills the drop-down with the control's values and selects the first one. The statistics
        /// symbol index (-1 for none) is kept by the caller.
        /// </summary>
        public void InitializeOverrideViewControl(uint moduleID, string controlName, List<string> values, int symbolIndex)
        {
            m_moduleID = moduleID;
            m_controlName = controlName;
            m_comboBox.Items.Clear();
            foreach (string value in values)
            {
                m_comboBox.Items.Add(value);
            }
            m_comboBox.IsEnabled = values.Count > 1;
            m_comboBox.SelectedIndex = values.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Selects the value at the index that the statistics report for this control.
        /// </summary>
        public void UpdateControlIndex(uint moduleID, string controlName, int index)
        {
            if (moduleID == m_moduleID && controlName == m_controlName && index >= 0 && index < m_comboBox.Items.Count)
            {
                m_comboBox.SelectedIndex = index;
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (m_comboBox.SelectedIndex != m_selectionAtOpen && m_comboBox.SelectedItem != null && SendControlEvent != null)
            {
                SendControlEvent(m_moduleID, m_controlName, m_comboBox.SelectedItem.ToString());
            }
        }
    }

    #endregion // OverrideControl
}
