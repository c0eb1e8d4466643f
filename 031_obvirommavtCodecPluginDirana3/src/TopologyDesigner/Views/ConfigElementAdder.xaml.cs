/*
 * Code-behind for a control whose array and sequence check boxes are kept mutually exclusive, so
 * that checking one clears the other.
 */
using System.Windows;
using obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.ViewModels;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.Dirana3.TopologyDesigner.Views
{
    /// <summary>
    /// Interaction logic for ConfigElementAdder.xaml
    /// </summary>
    public partial class ConfigElementAdder : UserControl
    {
        public ConfigElementAdder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing the other box raises its Unchecked event, not Checked, so the two handlers do
        /// not trigger each other in a loop.
        /// </summary>
        private void IsArrayCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (IsSequenceCheckBox.IsChecked == true)
            {
                IsSequenceCheckBox.IsChecked = false;
            }
        }

        private void IsSequenceCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (IsArrayCheckBox.IsChecked == true)
            {
                IsArrayCheckBox.IsChecked = false;
            }
        }
    }
}
