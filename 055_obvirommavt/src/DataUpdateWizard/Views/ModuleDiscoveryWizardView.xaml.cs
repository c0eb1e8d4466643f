/*
 * Drives the wizard's page flow from one Next handler that branches on the current page. The file
 * page validates and loads definitions through its view model. The module page checks the ticked
 * changes and either applies them at once or routes through the confirmation page, which then
 * applies or cancels. One ControllerHost, built from the passed controller, is shared by both page
 * view models. The view re-raises the module page's update and delete events, and Dispose detaches
 * every handler the constructor attached.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using obviro.mm.avt.DataUpdateWizard.ViewModels.NavigationPageViewModels;
    using obviro.mm.avt.GenericControls.Wizard;
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

    /// <summary>
    /// The data update wizard: the user picks AVS definition files, ticks the added, deleted and
    /// modified modules to take over into the session, confirms deletions from topologies and
    /// overwrites of conflicting data, and sees the summary. Modules written or deleted are
    /// reported through OnModuleDefinitionUpdated and OnModuleDefinitionDeleted.
    /// </summary>
    public partial class ModuleDiscoveryWizardView : UserControl, IDisposable
    {
        /// <summary>
        /// Caption of every message box the view shows.
        /// </summary>
        private const string WIZARD_TITLE = "Data Update Wizard";

        #region Private members
        /// <summary>
        /// Shared by both page view models, so what the file page loads into it is what the module
        /// page model reads afterwards.
        /// </summary>
        private IMDW_ControllerHost _controllerHost;
        private AVSFilesDefinitionsInputPageViewModel _avsFilesPageViewModel;
        private ModuleConfigPageViewModel _moduleConfigPageViewModel;
        #endregion

        #region Events
        /// <summary>
        /// Raised with the same arguments whenever the module page model raises its own event of
        /// the same name.
        /// </summary>
        public event OnModuleDefinitionUpdatedDelegate OnModuleDefinitionUpdated;
        public event OnModuleDefinitionUpdatedDelegate OnModuleDefinitionDeleted;
        #endregion

        #region Constructors ...
        public ModuleDiscoveryWizardView(IMDW_Controller mdwController)
        {
            // Must run first, because it creates the named XAML elements (avsFilesPage,
            // moduleConfigPage, moduleCompare) that the following lines use.
            InitializeComponent();

            _controllerHost = new ControllerHost(mdwController);

            _avsFilesPageViewModel = new AVSFilesDefinitionsInputPageViewModel(_controllerHost);
            avsFilesPage.DataContext = _avsFilesPageViewModel;

            _moduleConfigPageViewModel = new ModuleConfigPageViewModel(this, _controllerHost);
            _moduleConfigPageViewModel.OnModuleDefinitionUpdated += ModuleConfigPageViewModel_OnModuleDefinitionUpdated;
            _moduleConfigPageViewModel.OnModuleDefinitionDeleted += ModuleConfigPageViewModel_OnModuleDefinitionDeleted;
            moduleConfigPage.DataContext = _moduleConfigPageViewModel;

            // Search text typed in the compare control is passed straight to the module page
            // model's filter.
            moduleCompare.OnSearchTextRequested += _moduleConfigPageViewModel.FilterData;
        }
        #endregion

        #region Public Methods ...
        public void Dispose()
        {
            // The null check makes a second Dispose skip the detaching, since the model field is
            // already cleared.
            if (_moduleConfigPageViewModel != null)
            {
                moduleCompare.OnSearchTextRequested -= _moduleConfigPageViewModel.FilterData;
                _moduleConfigPageViewModel.OnModuleDefinitionUpdated -= ModuleConfigPageViewModel_OnModuleDefinitionUpdated;
                _moduleConfigPageViewModel.OnModuleDefinitionDeleted -= ModuleConfigPageViewModel_OnModuleDefinitionDeleted;
                _moduleConfigPageViewModel = null;
            }
            _avsFilesPageViewModel = null;
            _controllerHost = null;
        }
        #endregion

        #region Event Handlers ...
        /// <summary>
        /// Handles Next for every page; setting e.Cancelled keeps the wizard on the current page.
        /// </summary>
        private void NavigationWizard_OnNextPageRequested(object sender, CancellableEventArgs e)
        {
            // The wait cursor covers file loading and applying changes; the finally block restores
            // it even if one of these throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (m_wizard.SelectedPage == avsFilesPage)
                {
                    // A failed check or load sets Cancelled, so the user stays on the file page
                    // and can pick other files.
                    e.Cancelled = !LoadAvsFiles();
                }
                else if (m_wizard.SelectedPage == moduleConfigPage)
                {
                    // Sets moduleConfigPage.NextPage before navigation continues, so this call
                    // decides whether Next lands on the confirmation page or the summary.
                    ValidateModuleSelection();
                }
                else if (m_wizard.SelectedPage == confirmationPage)
                {
                    // Null means neither Yes nor No was picked. True applies the selection. False
                    // leaves the session untouched and puts a cancelled-by-user warning on the
                    // summary page.
                    bool? proceedForUpdate;
                    confirmationPage.ShouldProceedForUpdate(out proceedForUpdate);
                    if (proceedForUpdate == true)
                    {
                        ApplyModuleSelection();
                    }
                    else if (proceedForUpdate == false)
                    {
                        summaryPage.UpdateRichTextBoxContent(new MDW_Result(MDW_Result.RESULT_TYPE.WARNING,
                            MDW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER, "Cancelled by user"));
                    }
                    else
                    {
                        e.Cancelled = true;
                        MessageBox.Show(Window.GetWindow(this), "Please click on Yes/No to proceed!", WIZARD_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void NavigationWizard_OnHelpRequested(object sender, EventArgs e)
        {
            new obviro.mm.avt.ModuleDiscoveryWizard.Views.HelpWindow() { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        private void ModuleConfigPageViewModel_OnModuleDefinitionUpdated(DSP_TYPE dspType, uint moduleId)
        {
            // Re-raised only when the view itself has subscribers; otherwise the notification is
            // dropped.
            if (OnModuleDefinitionUpdated != null)
            {
                OnModuleDefinitionUpdated(dspType, moduleId);
            }
        }

        private void ModuleConfigPageViewModel_OnModuleDefinitionDeleted(DSP_TYPE dspType, uint moduleId)
        {
            if (OnModuleDefinitionDeleted != null)
            {
                OnModuleDefinitionDeleted(dspType, moduleId);
            }
        }
        #endregion

        #region Helper Functions ...
        /// <summary>
        /// Checks the picked files and loads their definitions; false keeps the wizard on the page.
        /// A warning is shown and the wizard goes on.
        /// </summary>
        private bool LoadAvsFiles()
        {
            // Validation runs before anything is handed to the host, so invalid files never reach
            // it.
            MDW_Result result = _avsFilesPageViewModel.ValidateAvsFiles();
            if (result.Type == MDW_Result.RESULT_TYPE.ERROR)
            {
                MessageBox.Show(Window.GetWindow(this), result.Description, WIZARD_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            result = _avsFilesPageViewModel.DumpDefinitionsToController();
            if (result.Type == MDW_Result.RESULT_TYPE.ERROR)
            {
                MessageBox.Show(Window.GetWindow(this), result.Description, WIZARD_TITLE, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (result.Type == MDW_Result.RESULT_TYPE.WARNING)
            {
                MessageBox.Show(Window.GetWindow(this), result.Description, WIZARD_TITLE, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            // The module page model is initialised only after the host holds the new definitions.
            // Going back and pressing Next again repeats validation, loading and initialisation.
            _moduleConfigPageViewModel.InitializeViewModel();
            return true;
        }

        /// <summary>
        /// Asks for confirmation when ticked deletions touch topologies or ticked modifications
        /// overwrite conflicting data; otherwise the selection is applied at once and the wizard
        /// goes straight to the summary.
        /// </summary>
        private void ValidateModuleSelection()
        {
            bool deleteRequired, overwriteRequired;
            FlowDocument deleteText, overwriteText;
            string deleteHeader, deleteQuestion, overwriteHeader, overwriteQuestion;

            // Each call reports whether confirmation is needed, plus the text, header and question
            // for its part of the confirmation page.
            _moduleConfigPageViewModel.ValidateModuleDelete(out deleteRequired, out deleteText, out deleteHeader, out deleteQuestion);
            // Always run: it also collects the modules whose data is to be overwritten.
            _moduleConfigPageViewModel.ValidateModuleOverwrite(out overwriteRequired, out overwriteText, out overwriteHeader, out overwriteQuestion);

            // For example, if nothing ticked for deletion touches a topology and no modification
            // overwrites data, both flags are false and the wizard goes straight to the summary
            // with the changes already written.
            if (!deleteRequired && !overwriteRequired)
            {
                moduleConfigPage.NextPage = summaryPage;
                ApplyModuleSelection();
                return;
            }

            moduleConfigPage.NextPage = confirmationPage;
            // The delete part comes before the overwrite part. Headers and questions are joined
            // one per line, so when both checks need confirmation the page shows two of each.
            FlowDocument validationText = new FlowDocument();
            List<string> headers = new List<string>();
            List<string> questions = new List<string>();
            if (deleteRequired)
            {
                // The blocks are moved rather than shared, because a WPF Block can belong to only
                // one FlowDocument at a time.
                MoveBlocks(deleteText, validationText);
                headers.Add(deleteHeader);
                questions.Add(deleteQuestion);
            }
            if (overwriteRequired)
            {
                MoveBlocks(overwriteText, validationText);
                headers.Add(overwriteHeader);
                questions.Add(overwriteQuestion);
            }
            confirmationPage.ValidationText = validationText;
            confirmationPage.HeaderText = string.Join(Environment.NewLine, headers);
            confirmationPage.QuestionText = string.Join(Environment.NewLine, questions);
        }

        /// <summary>
        /// Called from the module page when no confirmation is needed, or after Yes on the
        /// confirmation page. It shows the write result and the per-action summary together.
        /// </summary>
        private void ApplyModuleSelection()
        {
            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult;
            MDW_Result result = _moduleConfigPageViewModel.SetModuleSelectionToController(out summaryResult);
            summaryPage.UpdateRichTextBoxContent(result, summaryResult);
        }

        private static void MoveBlocks(FlowDocument from, FlowDocument to)
        {
            // The blocks are copied to a list first, because they must be detached from the source
            // document before the target can take them, and the source collection cannot be
            // cleared while it is being enumerated.
            List<Block> blocks = from.Blocks.ToList();
            from.Blocks.Clear();
            to.Blocks.AddRange(blocks);
        }
        #endregion
    }
}
