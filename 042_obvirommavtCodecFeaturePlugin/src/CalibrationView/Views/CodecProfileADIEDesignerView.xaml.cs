/*
 * Code-behind for the profile designer control, adding keyboard clipboard shortcuts to its list
 * view. With Ctrl, Alt and V held, the bound view model replaces its entries with actions parsed
 * from the clipboard; with Ctrl, Alt and C, it copies its entries' actions to the clipboard. An
 * exception from either one is shown in a message box instead of propagating, and the key event is
 * marked handled so other handlers skip it.
 */
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.Views;
using obviro.mm.avt.CodecFeaturePlugin.CalibrationView.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView.Views
{
    /// <summary>
    /// Interaction logic for CodecProfileADIEDesignerView.xaml
    /// </summary>
    public partial class CodecProfileADIEDesignerView : System.Windows.Controls.UserControl
    {
        public Control GetCalibrationView()
        {
            return this;
        }

        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifier and letter state is read from Keyboard at the moment of the event rather
            // than from e.Key, and V is tested before C, so holding both letters pastes.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                if ((Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)))
                {
                    // Nothing happens when the DataContext is not this view model type.
                    CodecProfileADIEDesignerViewModel viewModel = this.DataContext as CodecProfileADIEDesignerViewModel;
                    if (viewModel != null)
                    {
                        if (Keyboard.IsKeyDown(Key.V))
                        {
                            e.Handled = true;
                            try { viewModel.AddActionsDataFromClipboard(); }
                            catch (Exception ex) { MessageBox.Show(ex.Message); }
                        }
                        else if (Keyboard.IsKeyDown(Key.C))
                        {
                            e.Handled = true;
                            try { viewModel.CopyActionsDataToClipboard(); }
                            catch (Exception ex) { MessageBox.Show(ex.Message); }
                        }
                    }
                }
            }
        }

        public CodecProfileADIEDesignerView()
        {
            InitializeComponent();
        }
    }
}
