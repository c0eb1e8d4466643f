/*
 * Code-behind for the diff/merge wizard control. It creates one controller host, shares it with
 * the topology and use-case view models, and handles the wizard's next, finish and help events. On
 * each next request it validates the current page, calls the controller host, and links the
 * following page through NextPage and PreviousPage. It cancels navigation when a step fails. The
 * flow runs from the introduction page to the selection page, then either to an ADSP or WDSP
 * configuration page with an optional overwrite confirmation, or straight to the summary for delta
 * files. Finishing saves a modified session and may open the data diff window.
 */
namespace obviro.mm.avt.DiffMergeWizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using obviro.mm.avt.DiffMergeWizard.Views.NavigationPages;
    using obviro.mm.avt.GenericControls.Wizard;
    using global::QACT.Common.DiffMergeV2;
    using obviro.mm.avt.UtilityLib;
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
    using obviro.mm.avt.DiffMergeEngineNS;
    using obviro.mm.avt.DiffMergeWizard.ViewModels;
    using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;
    using obviro.mm.avt.DiffMergeWizard.Views.Utility;
    using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
    using obviro.mm.avt.ModuleDiscoveryWizard;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Interaction logic for DiffMergeWizardView.xaml
    /// </summary>
    public partial class DiffMergeWizardView : UserControl
    {
        /// <summary>
        /// Raised with no arguments when the two files report no diff capabilities, just before the
        /// data diff window opens in place of the wizard pages.
        /// </summary>
        public event OnCancelled OnCancelRequested;

        #region properties
        /// <summary>
        /// Topology view model used by the ADSP path; the constructor builds it and the use-case
        /// view model with this view and the same controller host.
        /// </summary>
        TopologyConfigPageViewModel _topoConfigPageViewModel;

        /// <summary>
        /// Exposed as object for binding: the constructor sets DataContext to this control, so XAML
        /// reaches both view model instances through these two properties.
        /// </summary>
        public object TopologyConfigPageVMInstance
        {
            get { return _topoConfigPageViewModel; }
        }

        /// <summary>
        /// Use-case view model used by the WDSP path for module and device selections.
        /// </summary>
        UsecaseConfigPageViewModel _usecaseConfigPageViewMdoel;

        public object UsecaseConfigPageVMInstance
        {
            get { return _usecaseConfigPageViewMdoel; }
        }

        /// <summary>
        /// One controller host for this view and both view models, so every call below goes to the
        /// same instance; Dispose closes it.
        /// </summary>
        IDMW_ControllerHost m_controllerHost;
        #endregion

        #region constructor
        public DiffMergeWizardView()
        {
            InitializeComponent();

            // The host must exist before the view models, which take it in their constructors.
            m_controllerHost = new ControllerHost();

            _topoConfigPageViewModel = new TopologyConfigPageViewModel(this, m_controllerHost);

            _usecaseConfigPageViewMdoel = new UsecaseConfigPageViewModel(this,m_controllerHost);
            this.DataContext = this;
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Runs before the wizard leaves the current page. It branches on the page type, sets the
        /// NextPage chain the wizard follows, and sets e.Cancelled to keep the user on the page
        /// when validation or a call fails.
        /// </summary>
        private void NavigationWizard_OnNextPageRequested(object sender, CancellableEventArgs e)
        {
            // A sender that is not a NavigationWizard leaves navigation untouched.
            NavigationWizard wizard = sender as NavigationWizard;

            if (wizard != null)
            {
                if (wizard.SelectedPage is IntroductionPage)
                {
                    // Invoke is synchronous, so the wait cursor is in place before validation and
                    // the capability query start; this branch restores it to null on each exit.
                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);

                    string message = "";
                    // ValidateInput fills message with the reason when it returns false; that text
                    // is shown and navigation is cancelled.
                    bool result = introPage.ValidateInput(ref message);
                    if (result == false)
                    {
                        e.Cancelled = true;
                        MessageBox.Show(message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        IList<DIFF_CAPABILITIES> diffCapabilities;
                        // Asks the controller host which diff kinds the left and right files
                        // support. A non-success code cancels navigation and returns early, so the
                        // cursor is cleared there rather than at the end of the branch.
                        DMW_Result res = m_controllerHost.GetDiffMergeCapabilities(introPage.LeftAcdbFile, introPage.RightAcdbFile, out diffCapabilities);

                        if (res.Code != DMW_Result.ERROR_CODE.SUCCESS)
                        {
                            e.Cancelled = true;
                            MessageBox.Show(res.Description, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                            Mouse.OverrideCursor = null;
                            return;
                        }

                        // With no capabilities the wizard pages are skipped: the host is asked to
                        // cancel, then the data diff window opens modally with the left file as
                        // reference and the right file as target.
                        if (diffCapabilities.Count == 0)
                        {
                            var reference = introPage.LeftAcdbFile;
                            var target = introPage.RightAcdbFile;
                            if (OnCancelRequested != null)
                            {
                                OnCancelRequested();
                            }
                            new DiffMergeV3(reference, target) { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }.ShowDialog();
                        }
                        else
                        {
                            // Both configuration pages are reset each time the introduction page
                            // is passed, before the selection page is filled from the capabilities
                            // and the two file paths.
                            ADSPConfigPage.Reset();
                            WDSPConfigPage.Reset();
                            selectionPage.Initialize(diffCapabilities, introPage.LeftAcdbFile, introPage.RightAcdbFile);
                        }
                    }

                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = null;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);
                }
                else if (wizard.SelectedPage is SelectionPage)
                {

                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);

                    string message = "";
                    bool result = false;
                    // Validation runs through the dispatcher and writes its outcome into the
                    // captured result and message locals, which are read after Invoke returns.
                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            result = selectionPage.ValidateInput(ref message);
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);

                    // A failed validation cancels navigation and clears the cursor before
                    // returning early.
                    if (result == false)
                    {
                        e.Cancelled = true;
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            MessageBox.Show(message, "Error!", MessageBoxButton.OK, MessageBoxImage.Error);
                        }), System.Windows.Threading.DispatcherPriority.Background);
                        Mouse.OverrideCursor = null;
                        return;
                    }
                    // DEFINITIONS routes to a DSP configuration page; ACDBDELTA writes delta files
                    // now and routes to the summary; any other diff type leaves NextPage as it
                    // was.
                    if (selectionPage.DiffType == DIFFTYPE.DEFINITIONS)
                    {
                        string referenceFile = "";
                        string targetFile = "";
                        this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            // The file equal to the selection page's reference becomes the
                            // reference and the other file becomes the target. For example, left
                            // a.acdb, right b.acdb and reference b.acdb give reference b.acdb and
                            // target a.acdb.
                            if (introPage.LeftAcdbFile == selectionPage.ReferenceFile)
                            {
                                referenceFile = introPage.LeftAcdbFile;
                                targetFile = introPage.RightAcdbFile;
                            }
                            else
                            {
                                referenceFile = introPage.RightAcdbFile;
                                targetFile = introPage.LeftAcdbFile;
                            }
                        }
                            ),
                            System.Windows.Threading.DispatcherPriority.Background);

                        // The page is initialized with the resolved pair and then linked both
                        // ways, so Back from the ADSP page returns to the selection page; a DSP
                        // type that is neither ADSP nor WDSP links nothing.
                        if (selectionPage.DspType == DSPTYPE.ADSP)
                        {
                            ADSPConfigPage.Initialize(referenceFile, targetFile);
                            this.Dispatcher.Invoke(
                                new Action(
                                    () =>
                                    {
                                        selectionPage.NextPage = ADSPConfigPage;
                                        ADSPConfigPage.PreviousPage = selectionPage;
                                    }
                                    ),
                                    System.Windows.Threading.DispatcherPriority.Background);
                        }
                        else if (selectionPage.DspType == DSPTYPE.WDSP)
                        {
                            WDSPConfigPage.Initialize(referenceFile, targetFile);
                            this.Dispatcher.Invoke(
                                new Action(
                                    () =>
                                    {
                                        selectionPage.NextPage = WDSPConfigPage;
                                        WDSPConfigPage.PreviousPage = selectionPage;
                                    }
                                    ),
                                    System.Windows.Threading.DispatcherPriority.Background);
                        }
                    }
                    else if (selectionPage.DiffType == DIFFTYPE.ACDBDELTA)
                    {
                        string referenceFile = "";
                        string targetFile = "";
                        this.Dispatcher.Invoke(
                            new Action(() =>
                            {
                                if (introPage.LeftAcdbFile == selectionPage.ReferenceFile)
                                {
                                    referenceFile = introPage.LeftAcdbFile;
                                    targetFile = introPage.RightAcdbFile;
                                }
                                else
                                {
                                    referenceFile = introPage.RightAcdbFile;
                                    targetFile = introPage.LeftAcdbFile;
                                }
                            }),
                            System.Windows.Threading.DispatcherPriority.Background);

                        // The controller host is initialized with the resolved pair before
                        // CreateAcdbDeltaFiles, which writes under AcdbDeltaFilePath and reports
                        // folder paths through failedPermissionFolders.
                        this.m_controllerHost.Initialize(referenceFile, targetFile);

                        // The summary is initialized and linked before the files are created, then
                        // receives the result and the folder list for either outcome.
                        summaryPage.Initialize(this.selectionPage);
                        selectionPage.NextPage = summaryPage;
                        List<string> failedPermissionFolders = new List<string>();


                        DMW_Result result_ = this.m_controllerHost.CreateAcdbDeltaFiles(this.selectionPage.AcdbDeltaFilePath, out failedPermissionFolders);

                        if (result_.Code == DMW_Result.ERROR_CODE.SUCCESS)
                        {
                            this.summaryPage.UpdateRichTextBoxContent(result_, failedPermissionFolders);
                        }
                        else
                        {
                            this.summaryPage.UpdateRichTextBoxContent(result_, failedPermissionFolders);
                        }

                    }
                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = null;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);
                }
                else if (wizard.SelectedPage is ADSPConfigPage)
                {
                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);

                    // ValidateModuleOverwrite reports through shouldProceed whether the
                    // confirmation page is needed, and supplies that page's document, header and
                    // question.
                    var shouldProceed = false;
                    FlowDocument validationText = null;
                    string headerText = "";
                    string questionText = "";
                    _topoConfigPageViewModel.ValidateModuleOverwrite(out shouldProceed, out validationText, out headerText, out questionText);
                    if (shouldProceed)
                    {
                        // PreviousPage is set to the current page, so Back from the confirmation
                        // returns to whichever configuration page led there.
                        ADSPConfigPage.NextPage = confirmationPage;
                        confirmationPage.PreviousPage = wizard.SelectedPage;
                        confirmationPage.ValidationText = validationText;
                        confirmationPage.HeaderText = headerText;
                        confirmationPage.QuestionText = questionText;
                    }
                    else
                    {
                        // No confirmation is needed, so the selections are applied now. Modules go
                        // to the controller first, and topologies are applied only if that
                        // succeeds. On success the summary shows the topology table with the
                        // second result; otherwise it shows the module table with the first
                        // result.
                        summaryPage.Initialize(this.selectionPage);
                        ADSPConfigPage.NextPage = summaryPage;
                        Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> actionModuleTable;
                        var result = _topoConfigPageViewModel.SetModuleSelectionToController(out actionModuleTable);
                        if (result.Code == DMW_Result.ERROR_CODE.SUCCESS)
                        {
                            Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> actionModuleTable2;
                            result = _topoConfigPageViewModel.SetTopologySelectionToSession(out actionModuleTable2);
                            summaryPage.UpdateRichTextBoxContent(result, actionModuleTable2);
                        }
                        else
                        {
                            summaryPage.UpdateRichTextBoxContent(result, actionModuleTable);
                        }
                    }

                    this.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            Mouse.OverrideCursor = null;
                        }
                       ),
                        System.Windows.Threading.DispatcherPriority.Background);
                }
                else if (wizard.SelectedPage is WDSPConfigPage)
                {
                    // Follows the ADSP steps with the use-case view model, applying device
                    // selections instead of topology selections once the module selection
                    // succeeds.
                    Mouse.OverrideCursor = Cursors.Wait;

                    var shouldProceed = false;
                    FlowDocument validationText = null;
                    string headerText = "";
                    string questionText = "";
                    _usecaseConfigPageViewMdoel.ValidateModuleOverwrite(out shouldProceed, out validationText, out headerText, out questionText);
                    if (shouldProceed)
                    {
                        WDSPConfigPage.NextPage = confirmationPage;
                        confirmationPage.PreviousPage = wizard.SelectedPage;
                        confirmationPage.ValidationText = validationText;
                        confirmationPage.HeaderText = headerText;
                        confirmationPage.QuestionText = questionText;
                    }
                    else
                    {
                        WDSPConfigPage.NextPage = summaryPage;
                        summaryPage.Initialize(this.selectionPage);
                        Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> actionModuleTable;
                        var result = _usecaseConfigPageViewMdoel.SetModuleSelectionToController(out actionModuleTable);
                        if (result.Code == DMW_Result.ERROR_CODE.SUCCESS)
                        {
                            Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>> actionModuleTable2;
                            result = _usecaseConfigPageViewMdoel.SetDeviceSelectionToSession(out actionModuleTable2);
                            summaryPage.UpdateRichTextBoxContent(result, actionModuleTable2);
                        }
                        else
                        {
                            summaryPage.UpdateRichTextBoxContent(result, actionModuleTable);
                        }
                    }
                    Mouse.OverrideCursor = null;
                }
                else if (wizard.SelectedPage is ConfirmationPage)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // shouldOverwrite is tri-state. True applies the selections for the chosen DSP
                    // type, false reports a user cancellation as a warning, and null keeps the
                    // user on the page until Yes or No is picked.
                    bool? shouldOverwrite = false;
                    confirmationPage.ShouldProceedForUpdate(out shouldOverwrite);
                    // The summary is initialized before any outcome, including the null case that
                    // cancels navigation.
                    summaryPage.Initialize(this.selectionPage);
                    if (shouldOverwrite == true)
                    {
                        // Repeats the apply sequence of the configuration page that led here,
                        // chosen by the selection page's DSP type; any type other than ADSP takes
                        // the use-case path.
                        if (this.selectionPage.DspType == DSPTYPE.ADSP)
                        {
                            confirmationPage.NextPage = summaryPage;
                            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> actionModuleTable;
                            var result = _topoConfigPageViewModel.SetModuleSelectionToController(out actionModuleTable);
                            if (result.Code == DMW_Result.ERROR_CODE.SUCCESS)
                            {
                                Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> actionModuleTable2;
                                result = _topoConfigPageViewModel.SetTopologySelectionToSession(out actionModuleTable2);
                                summaryPage.UpdateRichTextBoxContent(result, actionModuleTable2);
                            }
                            else
                            {
                                summaryPage.UpdateRichTextBoxContent(result, actionModuleTable);
                            }
                        }
                        else
                        {
                            confirmationPage.NextPage = summaryPage;
                            Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> actionModuleTable;
                            var result = _usecaseConfigPageViewMdoel.SetModuleSelectionToController(out actionModuleTable);
                            if (result.Code == DMW_Result.ERROR_CODE.SUCCESS)
                            {
                                Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>> actionModuleTable2;
                                result = _usecaseConfigPageViewMdoel.SetDeviceSelectionToSession(out actionModuleTable2);
                                summaryPage.UpdateRichTextBoxContent(result, actionModuleTable2);
                            }
                            else
                            {
                                summaryPage.UpdateRichTextBoxContent(result, actionModuleTable);
                            }
                        }
                    }
                    else if (shouldOverwrite == false)
                    {
                        // A new result carries the WARNING_CANCELLED_BY_USER code, so the summary
                        // reports that no selection was applied.
                        DMW_Result result = new DMW_Result();
                        result.SetResult(DMW_Result.RESULT_TYPE.WARNING, DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER, "Cancelled by user");
                        summaryPage.UpdateRichTextBoxContent(result);
                    }
                    else
                    {
                        e.Cancelled = true;
                        MessageBox.Show("Please click on Yes/No to proceed!", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Closes the controller host and is called at the end of OnFinished; a null host reference
        /// is skipped.
        /// </summary>
        public void Dispose()
        {
            if (m_controllerHost != null)
            {
                this.m_controllerHost.Close();
            }
        }

        /// <summary>
        /// Saves the session only when the controller host reports it modified, then disposes.
        /// </summary>
        private void NavigationWizard_OnFinished(object sender, CancellableEventArgs e)
        {
            // For definitions, a failed save is reported and the handler still reaches Dispose.
            if (this.selectionPage.DiffType == DIFFTYPE.DEFINITIONS)
            {
                if (m_controllerHost.IsSessionModified())
                {
                    DMW_Result result = this.m_controllerHost.Save();
                    if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Error saving files." + result.Description);
                    }
                }
            }
            else if (this.selectionPage.DiffType == DIFFTYPE.DATA)
            {
                // For data, a failed save returns before the data diff window opens and before
                // Dispose. Otherwise the window opens modally over the wizard's window, with the
                // left file as reference.
                if (m_controllerHost.IsSessionModified())
                {
                    DMW_Result result = this.m_controllerHost.Save();
                    if (result.Code != DMW_Result.ERROR_CODE.SUCCESS)
                    {
                        MessageBox.Show("Error saving files." + result.Description);
                        return;
                    }
                }

                new DiffMergeV3(introPage.LeftAcdbFile, introPage.RightAcdbFile) { Owner = Window.GetWindow(this), WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner }.ShowDialog();

            }

            Dispose();

        }

        #endregion

        /// <summary>
        /// Opens the help window modally, owned by the window that contains this control.
        /// </summary>
        private void NavigationWizard_OnHelpRequested(object sender, EventArgs e)
        {
            Views.HelpWindow helpWindow = new Views.HelpWindow() { Owner = Window.GetWindow(this) };

            helpWindow.ShowDialog();
        }
    }
}
