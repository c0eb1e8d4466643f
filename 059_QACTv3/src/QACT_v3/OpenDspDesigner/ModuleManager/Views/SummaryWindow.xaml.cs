/*
 * Displays the modules reported by an AVS XML import as a list with their count, and closes when
 * the cancel button is clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    /// <summary>
    /// Interaction logic for SummeryWindow.xaml
    /// </summary>
    public partial class SummaryWindow : System.Windows.Window
    {
        public SummaryWindow(List<AMDBModuleInfo> usecaseNames)
        {
            InitializeComponent();

            m_ModuleNumber.Content = usecaseNames.Count;
            m_ModulesList.ItemsSource = usecaseNames;  
            // Keyboard focus starts on the cancel button.
            m_Cancel.Focus();

        }

        private void onCancel(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
