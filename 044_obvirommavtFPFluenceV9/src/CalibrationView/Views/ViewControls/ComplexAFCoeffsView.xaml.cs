/*
 * Hosts the complex AF coefficient editor as a thin code-behind. The constructor builds a
 * ComplexAFCoeffsViewModel from the realtime tuning interface, module definition, calibration
 * table indices and microphone list, sets SelectAll on it and makes it the DataContext. Each UI
 * handler reads the sender's selection or state and hands it to the matching view-model method.
 * Payloads keyed by uint id enter from outside through UpdateRTMDataToView. The view keeps no
 * state of its own beyond the view-model reference.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FluenceCustomControls.Views.AFCoeff;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace obviro.mm.avt.FP_FluenceV9.CalibrationView.Views.ViewControls
{
    /// <summary>
    /// Interaction logic for AFCoeffView.xaml
    /// </summary>
    public partial class ComplexAFCoeffsView : UserControl
    {
        private ComplexAFCoeffsViewModel _complexAFCoeffsVM;

        public ComplexAFCoeffsView(IFPH_DSPRealtimeTuning dspRealtimTuning, IModuleDefinition moduleDef,
            Dictionary<CALTABLE_INDEX, uint> indices, List<uint> micList)
        {
            InitializeComponent();
            _complexAFCoeffsVM = new ComplexAFCoeffsViewModel(dspRealtimTuning, moduleDef, indices, micList);
            // SelectAll is set before the view model becomes the DataContext, so the first binding
            // pass already sees it.
            _complexAFCoeffsVM.SelectAll = true;
            this.DataContext = _complexAFCoeffsVM;
        }

        private void AFCoeffTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the position in the combo box is passed, not the item, so the item order in the
            // XAML must match what the view model expects for each index.
            int afCoeffTypeIndex = (sender as ComboBox).SelectedIndex;

            _complexAFCoeffsVM.AFCoeffTypeChanged(afCoeffTypeIndex);
        }

        private void MicSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string selectedMic = (sender as ComboBox).SelectedItem as string;
            // Both the shown text and its position are forwarded; SelectedItem as string yields
            // null when the item is not a string.
            int selectedMicIndex = (sender as ComboBox).SelectedIndex;

            _complexAFCoeffsVM.MicChanged(selectedMicIndex, selectedMic);
        }

        private void HandleToggleAllFrequencies(object sender, RoutedEventArgs e)
        {
            // Turns the nullable IsChecked into a plain bool, so an indeterminate (null) state
            // counts as unchecked.
            bool isChecked = (((sender as CheckBox).IsChecked == true && (sender as CheckBox).IsChecked != null));

            _complexAFCoeffsVM.SelectAllFrequencies(isChecked);
        }

        private void HandleCheckboxCheck(object sender, RoutedEventArgs e)
        {
            // Senders whose DataContext is not a CheckBoxViewModel are ignored rather than
            // forwarded.
            CheckBoxViewModel checkBoxVM = (sender as CheckBox).DataContext as CheckBoxViewModel;
            if (checkBoxVM != null)
            {
                _complexAFCoeffsVM.ToggleFreqCheckBox(checkBoxVM);
            }
        }

        private void RemoveSelectedFrequency(object sender, RoutedEventArgs e)
        {
            CheckBoxViewModel checkBoxVM = (sender as Button).DataContext as CheckBoxViewModel;
            if (checkBoxVM != null)
            {
                _complexAFCoeffsVM.RemoveSelectedFrequency(checkBoxVM);
            }
        }

        private void RemoveAllFrequencies(object sender, RoutedEventArgs e)
        {
            _complexAFCoeffsVM.RemoveAllFrequencies();
        }

        /// <summary>
        /// Internal, so only code in this assembly can push payloads into the view model.
        /// </summary>
        internal void UpdateRTMDataToView(Dictionary<uint, byte[]> pid_payload_dic)
        {
            _complexAFCoeffsVM.UpdateRTMDataToView(pid_payload_dic);
        }
    }
}
