/*
 * Shows device use-case entries in m_dataGrid, either as one flat list or grouped per instance id.
 * In the grouped form, the combo box lists each key as hex text, and changing the selection
 * converts that text back to a key and shows the matching list. The parameterless constructor sets
 * up neither form.
 */
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ConverterUtils = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils;

namespace obviro.mm.avt.GraphEditorPlugin.View.Controls
{
    /// <summary>
    /// Interaction logic for UIPopupWindow.xaml
    /// </summary>
    public partial class UIPopupWindow : Window
    {
        /// <summary>
        /// Only the grouped constructor sets this; the selection handler reads it.
        /// </summary>
        private Dictionary<uint, List<IDeviceUsecaseSgtInfo>> m_instanceDeviceUsecasesMap;

        public UIPopupWindow()
        {
            InitializeComponent();
        }

        public UIPopupWindow(string title, Dictionary<uint, List<IDeviceUsecaseSgtInfo>> instanceDeviceUsecasesMap)
        {
            InitializeComponent();
            Title = title;

            m_instanceDeviceUsecasesMap = instanceDeviceUsecasesMap;
            foreach (uint instanceId in instanceDeviceUsecasesMap.Keys)
            {
                ComboBoxItem itemInstanceID = new ComboBoxItem();
                // X2 pads to at least two hex digits: 10 becomes 0x0A and 300 becomes 0x12C.
                itemInstanceID.Content = "0x" + instanceId.ToString("X2");
                m_instanceComboBox.Items.Add(itemInstanceID);
            }
            // The handler is hooked before SelectedIndex is set, so selecting the first instance
            // already fills the grid.
            m_instanceComboBox.SelectionChanged += new SelectionChangedEventHandler(m_instanceListView_SelectionChanged);
            m_instanceComboBox.SelectedIndex = 0;
        }

        public UIPopupWindow(string title, List<IDeviceUsecaseSgtInfo> instanceDeviceUsecases)
        {
            InitializeComponent();
            Title = title;

            m_instanceComboBox.Visibility = Visibility.Collapsed;
            m_instanceListStackPanel.Visibility = Visibility.Collapsed;
            m_dataGrid.ItemsSource = instanceDeviceUsecases;
        }

        private void m_instanceListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem selectedInstanceIDItem = m_instanceComboBox.SelectedItem as ComboBoxItem;
            if (selectedInstanceIDItem != null)
            {
                string selectedInstanceIDStr = (string)selectedInstanceIDItem.Content;
                // The lookup key is whatever ConvertIDStrToUInt32 returns for the displayed text.
                uint selectedInstanceDID = ConverterUtils.ConvertIDStrToUInt32(selectedInstanceIDStr);
                
                List<IDeviceUsecaseSgtInfo> selectedInstanceDeviceUsecases;
                bool haveEntry = m_instanceDeviceUsecasesMap.TryGetValue(selectedInstanceDID, out selectedInstanceDeviceUsecases);
                // With no matching entry, the user is told, and the grid is cleared rather than
                // left showing the previous instance.
                if (!haveEntry)
                {
                    MessageBox.Show("Unable to get usecases info for instance ID: " + selectedInstanceIDStr);
                    m_dataGrid.ItemsSource = null;
                    return;
                }

                m_dataGrid.ItemsSource = selectedInstanceDeviceUsecases;
            }
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
