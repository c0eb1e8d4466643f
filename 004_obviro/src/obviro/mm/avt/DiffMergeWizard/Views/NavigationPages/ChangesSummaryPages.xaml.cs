/*
 * Shows the outcome of a wizard operation in a rich text box and lets the user choose between
 * going on to a selection page or finishing. Each UpdateRichTextBoxContent overload switches on
 * the result code. A cancel gets a fixed message. Any other code renders the per-item dictionary
 * through the matching GenerateSummary, or falls back to a fixed line when the dictionary is null.
 * GenerateSummary replaces the box's whole document, while the fixed lines are appended with
 * AppendText to whatever the box already holds. Initialize must supply the selection page before
 * the radio handler can take its yes branch.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using obviro.mm.avt.GenericControls.Wizard;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.DiffMergeWizard.ViewModels;
using obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels;

#endregion

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// Interaction logic for ChangesSummaryPages.xaml
    /// </summary>
    public partial class ChangesSummaryPages : NavigationWizardPage
    {
        #region Fields

        /// <summary>
        /// Target of the yes radio button; set only by Initialize and null until then.
        /// </summary>
        private SelectionPage m_selectionPage;

        #endregion

        #region Constructor

        public ChangesSummaryPages()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Module-definition overload. For every code except the cancel warning, a non-null
        /// dictionary is rendered whether the code is success or failure, so the code only picks
        /// the fallback text used when the dictionary is null.
        /// </summary>
        public void UpdateRichTextBoxContent(DMW_Result result, Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            // Cancellation ignores summaryResult entirely, even when it is non-null.
            switch (result.Code)
            {
                case DMW_Result.ERROR_CODE.SUCCESS:
                    {
                        // Null means no per-item detail was collected; an empty dictionary instead
                        // reaches GenerateSummary and leaves the box holding an empty document.
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Data has been updated successfully");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
                case DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER:
                    {
                        resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
                        break;
                    }
                // Any code other than SUCCESS and the cancel warning lands here, including other
                // warnings.
                default:
                    {
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Unable to Update Data in ACDB Files");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
            }
        }

        /// <summary>
        /// Overload without item detail: each code maps to a single fixed line appended after any
        /// existing text, so repeated calls accumulate lines.
        /// </summary>
        public void UpdateRichTextBoxContent(DMW_Result result)
        {
            switch (result.Code)
            {
                case DMW_Result.ERROR_CODE.SUCCESS:
                    {
                        resultsSummaryRichTextBox.AppendText("Data has been updated successfully");
                        break;
                    }
                case DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER:
                    {
                        resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
                        break;
                    }
                default:
                    {
                        resultsSummaryRichTextBox.AppendText("Unable to Update Data in ACDB Files");
                        break;
                    }
            }
        }

        /// <summary>
        /// Same branching as the module overload, dispatching to the topology-definition
        /// GenerateSummary.
        /// </summary>
        public void UpdateRichTextBoxContent(DMW_Result result, Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> summaryResult)
        {
            switch (result.Code)
            {
                case DMW_Result.ERROR_CODE.SUCCESS:
                    {
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Data has been updated successfully");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
                case DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER:
                    {
                        resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
                        break;
                    }
                default:
                    {
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Unable to Update Data in ACDB Files");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
            }
        }

        /// <summary>
        /// Same branching again, dispatching to the device GenerateSummary.
        /// </summary>
        public void UpdateRichTextBoxContent(DMW_Result result, Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>> summaryResult)
        {
            switch (result.Code)
            {
                case DMW_Result.ERROR_CODE.SUCCESS:
                    {
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Data has been updated successfully");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
                case DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER:
                    {
                        resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
                        break;
                    }
                default:
                    {
                        if (null == summaryResult)
                            resultsSummaryRichTextBox.AppendText("Unable to Update Data in ACDB Files");
                        else
                            this.GenerateSummary(summaryResult);
                        break;
                    }
            }
        }

        #endregion

        #region Event Handlers

        #region Event Handler - Selection Radio Buttons

        /// <summary>
        /// Shared Checked handler for both radio buttons; it tells them apart only by the XAML
        /// Name, so renaming m_yesRadioBtn in markup would send every check to the else branch.
        /// </summary>
        private void m_RadioBtn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rdBtn = sender as RadioButton;

            if (null != rdBtn)
            {
                if (rdBtn.Name.Equals("m_yesRadioBtn"))
                {
                    // The back-link is set before NextPage so that going back from the selection
                    // page returns here; this line throws if Initialize has not supplied the page
                    // yet.
                    m_selectionPage.PreviousPage = this;
                    NextPage = m_selectionPage;
                    IsNextButtonEnabled = true;
                    IsFinishButtonEnabled = false;
                }
                else
                {
                    // Clearing NextPage and disabling Next leaves Finish as the only way forward.
                    NextPage = null;
                    IsNextButtonEnabled = false;
                    IsFinishButtonEnabled = true;
                }
            }
        }

        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a new document from scratch. For each action with at least one device, it adds a
        /// green heading with a list of devices whose flag is true, then a red heading with a list
        /// of devices whose flag is false. A group with no entries gets neither heading nor list.
        /// Actions appear in the dictionary's enumeration order.
        /// </summary>
        private void GenerateSummary(Dictionary<ACTION_TYPE, Dictionary<DeviceInfoViewModel, bool>> summaryResult)
        {
            FlowDocument resultFlowDoc = new FlowDocument();

            foreach (ACTION_TYPE action in summaryResult.Keys)
            {
                // Only ADD, DELETE and UPDATE set a verb; any other action value keeps this empty
                // string in both headings.
                string actionName = "";

                switch(action)
                {
                    case ACTION_TYPE.ADD:
                        actionName = "added";
                        break;
                    case ACTION_TYPE.DELETE:
                        actionName = "deleted";
                        break;
                    case ACTION_TYPE.UPDATE:
                        actionName = "updated";
                        break;
                }

                // Actions whose inner dictionary is empty add nothing to the document.
                if (summaryResult[action].Keys.Count > 0)
                {
                    // Both headings are built up front, but each is added below only if its own
                    // list ends up non-empty.
                    Paragraph tsSummaryParagraph = new Paragraph();
                    tsSummaryParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);

                    List tsSummaryList = new List();

                    Paragraph tsUnsummariedParagraph = new Paragraph();
                    tsUnsummariedParagraph.Foreground = new SolidColorBrush(Colors.Red);

                    List tsUnsummariedList = new List();

                    tsSummaryParagraph.Inlines.Add(new Run(string.Format("Following devices have been {0}:", actionName)));
                    tsUnsummariedParagraph.Inlines.Add(new Run(string.Format("Following devices could not be {0}:", actionName)));

                    // Each device goes into exactly one of the two lists, chosen by its bool flag.
                    foreach (DeviceInfoViewModel deviceInfo in summaryResult[action].Keys)
                    {
                        Paragraph subParagraph = new Paragraph();
                        // The item colour matches the list it joins: green for true, red for
                        // false.
                        if (summaryResult[action][deviceInfo] == true)
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);
                        }
                        else
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.Red);
                        }

                        // Example: name "Mic" with an integer id of 255 gives "Mic [0x000000FF]";
                        // X8 pads to eight uppercase hex digits.
                        subParagraph.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", deviceInfo.DeviceName, deviceInfo.DeviceId)));

                        if (true == summaryResult[action][deviceInfo])
                            tsSummaryList.ListItems.Add(new ListItem(subParagraph));
                        else
                            tsUnsummariedList.ListItems.Add(new ListItem(subParagraph));
                    }

                    // Example: two devices true and one false yield a green heading, a two-item
                    // list, a red heading and a one-item list, in that order.
                    if (tsSummaryList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsSummaryParagraph);
                        resultFlowDoc.Blocks.Add(tsSummaryList);
                    }

                    if (tsUnsummariedList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsUnsummariedParagraph);
                        resultFlowDoc.Blocks.Add(tsUnsummariedList);
                    }
                }
            }

            // Assigning Document discards any text earlier appended to the box.
            resultsSummaryRichTextBox.Document = resultFlowDoc;
        }

        /// <summary>
        /// Same layout as the device version, keyed by module definitions and listing
        /// ModuleDisplayName with ModuleId for each entry.
        /// </summary>
        private void GenerateSummary(Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            FlowDocument resultFlowDoc = new FlowDocument();

            foreach (ACTION_TYPE action in summaryResult.Keys)
            {
                string actionName = "";

                switch (action)
                {
                    case ACTION_TYPE.ADD:
                        actionName = "added";
                        break;
                    case ACTION_TYPE.DELETE:
                        actionName = "deleted";
                        break;
                    case ACTION_TYPE.UPDATE:
                        actionName = "updated";
                        break;
                }

                if (summaryResult[action].Keys.Count > 0)
                {
                    Paragraph tsSummaryParagraph = new Paragraph();
                    tsSummaryParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);

                    List tsSummaryList = new List();

                    Paragraph tsUnsummariedParagraph = new Paragraph();
                    tsUnsummariedParagraph.Foreground = new SolidColorBrush(Colors.Red);

                    List tsUnsummariedList = new List();

                    tsSummaryParagraph.Inlines.Add(new Run(string.Format("Following topologies have been {0}:", actionName)));
                    tsUnsummariedParagraph.Inlines.Add(new Run(string.Format("Following topologies could not be {0}:", actionName)));

                    foreach (IModuleDefinition moduleDef in summaryResult[action].Keys)
                    {
                        Paragraph subParagraph = new Paragraph();
                        if (summaryResult[action][moduleDef] == true)
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);
                        }
                        else
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.Red);
                        }

                        subParagraph.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", moduleDef.ModuleDisplayName, moduleDef.ModuleId)));

                        if (true == summaryResult[action][moduleDef])
                            tsSummaryList.ListItems.Add(new ListItem(subParagraph));
                        else
                            tsUnsummariedList.ListItems.Add(new ListItem(subParagraph));
                    }

                    if (tsSummaryList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsSummaryParagraph);
                        resultFlowDoc.Blocks.Add(tsSummaryList);
                    }

                    if (tsUnsummariedList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsUnsummariedParagraph);
                        resultFlowDoc.Blocks.Add(tsUnsummariedList);
                    }
                }
            }
            
            resultsSummaryRichTextBox.Document = resultFlowDoc;
        }

        /// <summary>
        /// Same layout again for topology definitions, listing TopologyName with TopologyID.
        /// </summary>
        private void GenerateSummary(Dictionary<ACTION_TYPE, Dictionary<ITopologyDefinition, bool>> summaryResult)
        {
            FlowDocument resultFlowDoc = new FlowDocument();

            foreach (ACTION_TYPE action in summaryResult.Keys)
            {
                string actionName = "";

                switch (action)
                {
                    case ACTION_TYPE.ADD:
                        actionName = "added";
                        break;
                    case ACTION_TYPE.DELETE:
                        actionName = "deleted";
                        break;
                    case ACTION_TYPE.UPDATE:
                        actionName = "updated";
                        break;
                }

                if (summaryResult[action].Keys.Count > 0)
                {
                    Paragraph tsSummaryParagraph = new Paragraph();
                    tsSummaryParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);

                    List tsSummaryList = new List();

                    Paragraph tsUnsummariedParagraph = new Paragraph();
                    tsUnsummariedParagraph.Foreground = new SolidColorBrush(Colors.Red);

                    List tsUnsummariedList = new List();

                    tsSummaryParagraph.Inlines.Add(new Run(string.Format("Following topologies have been {0}:", actionName)));
                    tsUnsummariedParagraph.Inlines.Add(new Run(string.Format("Following topologies could not be {0}:", actionName)));

                    // As in the other versions, a topology whose flag is false goes only to the
                    // red list.
                    foreach (ITopologyDefinition topologyDef in summaryResult[action].Keys)
                    {
                        Paragraph subParagraph = new Paragraph();
                        if (summaryResult[action][topologyDef] == true)
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);
                        }
                        else
                        {
                            subParagraph.Foreground = new SolidColorBrush(Colors.Red);
                        }

                        subParagraph.Inlines.Add(new Run(string.Format("{0} [0x{1:X8}]", topologyDef.TopologyName, topologyDef.TopologyID)));

                        if (true == summaryResult[action][topologyDef])
                            tsSummaryList.ListItems.Add(new ListItem(subParagraph));
                        else
                            tsUnsummariedList.ListItems.Add(new ListItem(subParagraph));
                    }

                    if (tsSummaryList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsSummaryParagraph);
                        resultFlowDoc.Blocks.Add(tsSummaryList);
                    }

                    if (tsUnsummariedList.ListItems.Count > 0)
                    {
                        resultFlowDoc.Blocks.Add(tsUnsummariedParagraph);
                        resultFlowDoc.Blocks.Add(tsUnsummariedList);
                    }
                }
            }

            resultsSummaryRichTextBox.Document = resultFlowDoc;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Must be called before the user can check the yes radio button, which dereferences the
        /// stored page.
        /// </summary>
        internal void Initialize(SelectionPage selectionPage)
        {
            this.m_selectionPage = selectionPage;
        }

        #endregion

        /// <summary>
        /// Overload for delta-file creation. Each string is listed as given. Only SUCCESS shows
        /// the list; every other non-cancel code shows one failure line. A null list throws on
        /// Count.
        /// </summary>
        public void UpdateRichTextBoxContent(DMW_Result result, List<string> summaryResult)
        {
            // Unlike the dictionary overloads, failure codes never render the list, even when it
            // has entries.
            switch (result.Code)
            {
                case DMW_Result.ERROR_CODE.SUCCESS:
                    {
                        // An empty list still counts as success but gets a single appended text
                        // line instead of a document.
                        if (summaryResult.Count > 0)
                        {
                            FlowDocument resultFlowDoc = new FlowDocument();
                            Paragraph tsSummaryParagraph = new Paragraph();
                            tsSummaryParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);

                            List tsSummaryList = new List();
                            tsSummaryParagraph.Inlines.Add(new Run(string.Format("Following acdbdelta file(s) have been created:")));

                            // Each string is added verbatim as one green list item, in list order,
                            // with duplicates kept.
                            foreach (string delatFile in summaryResult)
                            {
                                Paragraph subParagraph = new Paragraph();
                                subParagraph.Foreground = new SolidColorBrush(Colors.DarkGreen);
                                subParagraph.Inlines.Add(new Run(string.Format("{0}", delatFile)));
                                tsSummaryList.ListItems.Add(new ListItem(subParagraph));
                            }

                            if (tsSummaryList.ListItems.Count > 0)
                            {
                                resultFlowDoc.Blocks.Add(tsSummaryParagraph);
                                resultFlowDoc.Blocks.Add(tsSummaryList);
                            }

                            // Replaces the document and drops any earlier content, unlike the
                            // AppendText branches.
                            resultsSummaryRichTextBox.Document = resultFlowDoc;
                        }
                        else
                            resultsSummaryRichTextBox.AppendText("No acdbdelta file(s) are created");

                        break;
                    }
                case DMW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER:
                    {
                        resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
                        break;
                    }
                default:
                    {
                        // Any non-success, non-cancel code gives this line regardless of the
                        // list's contents.
                        resultsSummaryRichTextBox.AppendText("Unable to create acdbdelta file(s)");
                        break;
                    }
            }
        }
    }
}
