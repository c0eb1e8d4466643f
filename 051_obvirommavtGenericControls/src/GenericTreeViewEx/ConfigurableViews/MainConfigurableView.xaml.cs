/*
 * Dialog window that hosts a ConfigurableGenericTreeView for one module definition and turns its
 * outcome into a dialog result. The tree's modified and ignored events set DialogResult to true or
 * false and raise a flag so the closing prompt is skipped. Any other close asks whether to save,
 * and Cancel keeps the window open. Callers read the edited definition through ModuleDefinition.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.Views;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews
{
    /// <summary>
    ///    Interaction logic for MainConfigurableView.xaml
    /// </summary>
    public partial class MainConfigurableView : QC.WPF.Controls.QWindow
    {
        private ConfigurableGenericTreeView _configurableGenericTreeView;
        /// <summary>
        /// Set once the hosted tree has decided the outcome, so Window_Closing does not prompt a
        /// second time.
        /// </summary>
        private bool _ignoreWindowClosingEvent;

        public IModuleDefinition ModuleDefinition
        {
            get { return _configurableGenericTreeView.ModuleDefintion; }
        }

        public MainConfigurableView(IModuleDefinition moduleDefinition)
        {
            InitializeComponent();
            DataContext = new MainConfigurableViewModel(moduleDefinition);
            _configurableGenericTreeView = new ConfigurableGenericTreeView(moduleDefinition);
            _configurableGenericTreeView.OnModuleDisplayConfigIgnored +=
                configurableGenericTreeView_OnModuleDisplayConfigIgnored;
            _configurableGenericTreeView.OnModuleDisplayConfigModified +=
                configurableGenericTreeView_OnModuleDisplayConfigModified;
            CurrentContentControl.Content = _configurableGenericTreeView;
        }

        private void configurableGenericTreeView_OnModuleDisplayConfigModified(IModuleDefinition moduleDefinition)
        {
            _ignoreWindowClosingEvent = true;
            // Setting DialogResult on a modal window closes it, which raises Window_Closing; the
            // flag set just before makes that handler return at once.
            DialogResult = true;
        }

        private void configurableGenericTreeView_OnModuleDisplayConfigIgnored(IModuleDefinition moduleDefinition)
        {
            _ignoreWindowClosingEvent = true;
            DialogResult = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_ignoreWindowClosingEvent)
            {
                return;
            }
            MessageBoxResult result =
                MessageBox.Show("Any Pending Changes to Module Display Config. Do you want to Save them?",
                                "Configurable Generic Tree View", MessageBoxButton.YesNoCancel,
                                MessageBoxImage.Exclamation);
            // Yes maps to true and No to false; Cancel, or dismissing the message box, sets
            // e.Cancel so the window stays open.
            if (result == MessageBoxResult.Yes)
            {
                DialogResult = true;
            }
            else if (result == MessageBoxResult.No)
            {
                DialogResult = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void CloseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
