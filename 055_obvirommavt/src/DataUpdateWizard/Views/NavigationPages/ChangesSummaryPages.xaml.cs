/*
 * Shows the outcome of a data update in a rich text box. UpdateRichTextBoxContent chooses a plain
 * message or a detailed report from the result code and whether a per-action summary was supplied.
 * GenerateSummary builds that report as a FlowDocument, with green lists of modules that succeeded
 * and red lists of modules that failed, grouped by action.
 */
namespace obviro.mm.avt.DataUpdateWizard.Views.NavigationPages
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using obviro.mm.avt.GenericControls.Wizard;
    using obviro.mm.avt.UtilityLib.Enums;
    using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;

    public partial class ChangesSummaryPages : NavigationWizardPage
    {
        #region Constructors ...
        public ChangesSummaryPages()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Methods ... 
        /// <summary>
        /// Success and failure both produce the detailed report when summaryResult is given, and a
        /// fixed message when it is not. A user cancel always gives a fixed message. The fixed
        /// messages are appended to the existing text, while the report replaces the whole
        /// document.
        /// </summary>
        public void UpdateRichTextBoxContent(MDW_Result result, Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult = null)
        {
            if (result.Code == MDW_Result.ERROR_CODE.SUCCESS)
            {
                if (summaryResult == null)
                {
                    resultsSummaryRichTextBox.AppendText("Data has been updated successfully");
                }
                else
                {
                    GenerateSummary(summaryResult);
                }
            }
            else if (result.Code == MDW_Result.ERROR_CODE.WARNING_CANCELLED_BY_USER)
            {
                resultsSummaryRichTextBox.AppendText("Operations cancelled by user!");
            }
            else
            {
                if (summaryResult == null)
                {
                    resultsSummaryRichTextBox.AppendText("Unable to Update Data in ACDB Files");
                }
                else
                {
                    GenerateSummary(summaryResult);
                }
            }
        }
        
        #endregion

        #region Helper Functions ...
        /// <summary>
        /// For each action, the dictionary maps every module to true if it succeeded and false if
        /// it failed.
        /// </summary>
        void GenerateSummary(Dictionary<ACTION_TYPE, Dictionary<IModuleDefinition, bool>> summaryResult)
        {
            FlowDocument doc = new FlowDocument();
            foreach (ACTION_TYPE action in summaryResult.Keys)
            {
                string heading = "";

                // Any other action type leaves the heading empty, so its lines read "have been :".
                switch (action)
                {
                    case ACTION_TYPE.ADD:
                        heading = "added";
                        break;
                    case ACTION_TYPE.DELETE:
                        heading = "deleted";
                        break;
                    case ACTION_TYPE.UPDATE:
                        heading = "updated";
                        break;
                }

                // An action with no modules adds nothing to the document.
                if (summaryResult[action].Keys.Count > 0)
                {
                    Paragraph passListHeading = new Paragraph();
                    passListHeading.Foreground = new SolidColorBrush(Colors.DarkGreen);

                    List passList = new List();
                    Paragraph failListHeading = new Paragraph();
                    failListHeading.Foreground = new SolidColorBrush(Colors.Red);
                    List failList = new List();

                    passListHeading.Inlines.Add(new Run(String.Format("Following modules have been {0}:", heading)));
                    failListHeading.Inlines.Add(new Run(String.Format("Following modules could not be {0}:", heading)));

                    foreach (IModuleDefinition module in summaryResult[action].Keys)
                    {
                        Paragraph resultPara = new Paragraph();
                        if (summaryResult[action][module])
                        {
                            resultPara.Foreground = new SolidColorBrush(Colors.DarkGreen);
                        }
                        else
                        {
                            resultPara.Foreground = new SolidColorBrush(Colors.Red);
                        }
                        // Each line shows the name followed by the id as eight-digit upper-case
                        // hex, so a module "Core" with id 255 reads "Core [0x000000FF]".
                        resultPara.Inlines.Add(
                            new Run(
                                String.Format("{0} [0x{1:X8}]",
                                    module.ModuleName,
                                    module.ModuleId
                                )));

                        
                        if (summaryResult[action][module])
                        {
                            passList.ListItems.Add(new ListItem(resultPara));
                        }
                        else
                        {
                            failList.ListItems.Add(new ListItem(resultPara));
                        }
                    }

                    // A heading is written only when its list has entries, so an action where
                    // every module succeeded shows no failure heading.
                    if (passList.ListItems.Count > 0)
                    {
                        doc.Blocks.Add(passListHeading);
                        doc.Blocks.Add(passList);
                    }

                    if (failList.ListItems.Count > 0)
                    {
                        doc.Blocks.Add(failListHeading);
                        doc.Blocks.Add(failList);
                    }
                }
            }

            // Replaces any earlier content, including text appended by UpdateRichTextBoxContent.
            resultsSummaryRichTextBox.Document = doc;
        }
        #endregion
    }
}
