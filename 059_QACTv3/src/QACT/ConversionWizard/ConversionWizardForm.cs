using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using QACT.QACTView;
using ConversionWizardController;

using obviro.mm.avt.Diagnostics.Profiler;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    public partial class ConversionWizardForm : Form
    {
        #region Variable Declaration

        private ConversionWizardController.ConversionWizardController m_cwController = new ConversionWizardController.ConversionWizardController();
    
        public delegate QACT_VERSION GetACDBVersionDelegate(string filePath, ref string errorMsg);

        public event GetACDBVersionDelegate GetACDBVersion;

        private List<WizardPage> m_pageList = new List<WizardPage>();
        private int m_curPageIndex = 0;
        private FileType_CW m_fileType = default(FileType_CW);
        private string m_inputFileName = "";
        private string m_outputFileName;
        private AcdbVersion_CW m_toVersion = null;
        private bool m_isFileOpened = false;
        private bool m_redirectToSummary = false;
        private bool m_isConversionSuccess = false;
        private QACT_VERSION m_acdbVersion = QACT_VERSION.INVALID_VER;
        private ConversionType_CW m_convType = default(ConversionType_CW);
        private bool m_isConvertSWP = false;
        private bool m_isConvertCodec = false;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for this form.
        /// </summary>
        public ConversionWizardForm(
            bool isFileOpened,
            List<FileInfo_CW> fileTypeVersionInfo,
            List<AcdbVersion_CW> conversionList
            )
        {
           
            m_isFileOpened = isFileOpened;
            InitializeComponent();
            // m_fileType still holds its default value at this point.
            InitializeUI(m_fileType,
                        isFileOpened,
                        fileTypeVersionInfo,
                        conversionList);
        }

        #endregion

        #region UI Functions

        /// <summary>
        /// Initialize the form.
        /// It creates all the pages which we need to show in this Wizard
        /// </summary>
        private void InitializeUI(FileType_CW fileType, bool isFileOpened, 
                        List<FileInfo_CW> fileTypeVersionInfo,
                        List<AcdbVersion_CW> conversionList)
        {
            // Creates the page which shows the Select File Type and allows us
            // to select the file.
            if (!isFileOpened)
            {
                SelectConversionType selectConvPage = new SelectConversionType();
                selectConvPage.Dock = DockStyle.Fill;
                m_pageList.Add(selectConvPage);

                SelectFilePage selectFilePage = new SelectFilePage();
                selectFilePage.Dock = DockStyle.Fill;
                m_pageList.Add(selectFilePage);
            }

            ConfigureVersionsPage configVersionPage = null;

            string errorMsg = "";
            // An already opened file with no conversions gets no Configure Versions page. The
            // wizard then shows only the Summary page, reporting failure.
            if (isFileOpened && (conversionList == null))
            {
                errorMsg = "No Conversions found!";
                m_redirectToSummary = true;
            }

            if (!m_redirectToSummary)
            {
                // Create the Configure Versions page, which will allow
                // users to select the "From" and "To" version combo
                configVersionPage = new ConfigureVersionsPage(fileType, fileTypeVersionInfo, conversionList, m_convType);
                configVersionPage.GetCodecConversionsListforSWP += new ConfigureVersionsPage.ConversionsListDelegate(GetCodecConversionsBasedonSWP);
                configVersionPage.Dock = DockStyle.Fill;
                m_pageList.Add(configVersionPage);
            }
            // Create Summary page, which shows the summary when the user
            // completes the conversion
            Summary summaryPage = new Summary();
            summaryPage.Dock = DockStyle.Fill;
            m_pageList.Add(summaryPage);

            //Update the summary update if necessary
            if (m_redirectToSummary)
            {
                // Always false here, because this branch runs only when m_redirectToSummary is
                // true.
                bool isSummaryConvSuccess = !m_redirectToSummary;
                // m_acdbVersion is still unknown at this point, since no version has been read
                // yet.
                summaryPage.UpdateSummary(isSummaryConvSuccess, errorMsg, m_acdbVersion);
            }

            m_curPageIndex = 0;

            m_panelMain.SuspendLayout();
            m_panelMain.Controls.Add(m_pageList[m_curPageIndex]);
            m_panelMain.ResumeLayout(false);

            CheckEnableButtons();
        }

        /// <summary>
        /// Adapts the controller's out parameters to the page delegate's ref parameters; the
        /// caller's lists are replaced, not filled.
        /// </summary>
        private void GetCodecConversionsBasedonSWP(AcdbVersion_CW swp, FileType_CW fileType, ConversionType_CW convType, ref List<FileInfo_CW> fileTypeVersionInfo, ref List<AcdbVersion_CW> convList, ref string msg)
        { 
            m_cwController.GetSupportedCodecListForSWP(swp, fileType, convType, out fileTypeVersionInfo, out convList, ref msg);
        }

        /// <summary>
        /// Check and enable/disable the buttons depending on which page
        /// we are currently on.
        /// </summary>
        private void CheckEnableButtons()
        {
            // With only one page, that page is Summary, and the SUMMARY branch below re-enables
            // Next as Finish.
            if (m_pageList.Count == 1)
            {
                m_buttonBack.Enabled = false;
                m_buttonNext.Enabled = false;
            }
            // If this is the first page, disable the "Back" button
            if (m_curPageIndex == 0)
            {
                m_buttonBack.Enabled = false;
                m_buttonNext.Enabled = true;
            }
            // If the current page is the last page, disable the "Next" button.
            else if (m_curPageIndex == m_pageList.Count - 1)
            {
                m_buttonNext.Enabled = false;
                m_buttonBack.Enabled = true;
            }
            // Enable both buttons if we are not on the first or last page
            else
            {
                m_buttonNext.Enabled = true;
                m_buttonBack.Enabled = true;
            }
            // If we are on the Configure Versions Page, set the text of the
            // "Next" button to "Convert"
            if (m_pageList[m_curPageIndex].pageType == PageType.CONFIG)
            {
                // Leaving the Configure Versions page runs the conversion, because the Summary
                // page follows it and InitializeNextPage converts when the next page is SUMMARY.
                m_buttonNext.Text = "Convert";
            }
            // If we are on the Summary Page, set the text of the "Next" button
            // to "Finish" and enable only this button, so that the user cannot
            // go back to to any of the previous pages.
            else if (m_pageList[m_curPageIndex].pageType == PageType.SUMMARY)
            {
                m_buttonNext.Text = "Finish";
                m_buttonNext.Enabled = true;
                m_buttonBack.Enabled = false;
                m_buttonCancel.Enabled = false;
            }
            // In all other cases set the text of the "Next" button to "Next"
            else m_buttonNext.Text = "Next >>";
        }

        /// <summary>
        /// This function just validates the current page and saves the data
        /// from the current page
        /// </summary>
        /// <returns></returns>
        private bool ValidateCurrentPage(ref string error)
        {
            bool retVal = false;
            // Get the current page
            WizardPage curPage = m_pageList[m_curPageIndex];
            // Validate the page
            if (!curPage.ValidatePageInfo(ref error))
            {
                return false;
            }
            else retVal = true;
            // Based on the Page Type do the action

            switch (curPage.pageType)
            {

                case PageType.SEL_CONVERSION_TYPE:
                    {
                        SelectConversionType selConvType = (SelectConversionType)curPage;
                        m_convType = selConvType.ConvType;
                    }
                    break;

                // If this is the Select File Page, set the Input file name
                case PageType.SELECTFILE:
                    SelectFilePage selFilePage = (SelectFilePage)curPage;
                    m_inputFileName = selFilePage.SelectedFile;
                    break;

                // If this is the Configure Versions Page, set the Version info
                case PageType.CONFIG:
                    {
                        ConfigureVersionsPage configPage = (ConfigureVersionsPage)curPage;
                        // The target version, conversion flags and output name are copied only for
                        // V3 files. For other versions they keep their earlier values.
                        if (configPage.VersionType == QACT_VERSION.QACT_V3)
                        {
                            m_toVersion = configPage.ToVersion;
                            m_isConvertSWP = configPage.IsConvertSWP;
                            m_isConvertCodec = configPage.IsConvertCodec;
                            m_outputFileName = configPage.OutputFileName;
                        }
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Initialize the state of the controls for the page we are going to
        /// How this depends on where we are going to.
        /// </summary>
        private void InitializeNextPage()
        {
            // Get the page, where we are going to
            WizardPage nextPage = m_pageList[m_curPageIndex + 1];
            // Based on what page we are going, do the action
            switch (nextPage.pageType)
            {
                // If we are going to the Select File Page, we need to reset
                // the page, so if the user goes back and comes here again.
                // he will get a chance to edit the data that he has already
                // entered
                case PageType.SELECTFILE:
                    SelectFilePage selFilePage = (SelectFilePage)nextPage;
                    selFilePage.ResetControls();
                    selFilePage.SetFileType(m_fileType);
                    break;
                // If we are going to the Configure Version Page, we need to
                // create the ComboBoxes based on the input file.
                case PageType.CONFIG:
                    InitializeVersionsPage(nextPage);
                    break;
                // If we are going to the Summary Page, Convert the File and
                // fill in the summary information, based on the file.
                case PageType.SUMMARY:
                    {
                        // The profiler measures only the conversion, not the page switch around
                        // it.
                        PerformanceProfiler.Instance.Start(ACTION.CW_Conversion);
                        ConvertFileAndCreateSummary(nextPage);
                        PerformanceProfiler.Instance.Stop(ACTION.CW_Conversion);
                    }
                    break;
            }
        }

        private void ConvertFileAndCreateSummary(WizardPage nextPage)
        {
            Summary summaryPage = (Summary)nextPage;
            string retMsg = "";

            m_buttonNext.Text = "Converting...";
            m_buttonNext.Enabled = false;
            m_buttonBack.Enabled = false;
            m_buttonCancel.Enabled = false;
            UpdateCursorStatus(Cursors.WaitCursor);
            // Perform the conversion
            if (m_acdbVersion == QACT_VERSION.QACT_V3)
            {
                bool convertFileStatus = true;
                string convertFileMsg = "";
                if (m_convType == ConversionType_CW.ACDB)
                {
                    convertFileStatus = m_cwController.Convert(m_convType, m_outputFileName, m_toVersion, ref convertFileMsg);
                }
                else if (m_isConvertSWP)
                {
                    convertFileStatus = m_cwController.Convert(ConversionType_CW.SWP, m_outputFileName, m_toVersion, ref convertFileMsg);
                }

                string convertFileCodecMsg = "";
                // The codec step runs only if the earlier step succeeded or no earlier step ran,
                // since convertFileStatus starts as true. Its message is appended to the first
                // step's message, never substituted for it.
                if (m_isConvertCodec && (convertFileStatus != false))
                {
                    convertFileStatus = m_cwController.Convert(ConversionType_CW.CODEC, m_outputFileName, m_toVersion, ref convertFileCodecMsg);
                    retMsg = convertFileMsg + convertFileCodecMsg;
                }
                else
                {
                    retMsg = convertFileMsg;
                }

                // Holds the result of the last step that ran. When neither step is selected and
                // the type is not CONVERT_ACDB, this stays true with an empty message.
                m_isConversionSuccess = convertFileStatus;
                summaryPage.UpdateSummary(m_isConversionSuccess, retMsg, m_acdbVersion);
            }

            // These buttons are re-enabled here, but the Next handler then calls
            // CheckEnableButtons, which disables Back and Cancel again on the Summary page.
            m_buttonNext.Enabled = true;
            m_buttonBack.Enabled = true;
            m_buttonCancel.Enabled = true;
            UpdateCursorStatus(Cursors.Default);
        }

        /// <summary>
        /// Redirect to Summary page with the error message to be displayed in
        /// the page.
        /// </summary>
        /// <param name="isConversionSuccess"> boolean
        ///            isConversionSuccess is true when conversion is successful else false</param>
        /// <param name="summary">string 
        ///         summary is the log to be displayed in summary screen </param>
        private void RedirectToSummary(bool isConversionSuccess, string summary)
        {
            // Does nothing when already on the Summary page, so repeated redirects cannot
            // overwrite the message already shown there.
            if (m_curPageIndex != (m_pageList.Count - 1))
            {
                // The index of the Summary page is the last index
                m_curPageIndex = m_pageList.Count - 1;
                Summary summaryPage = (Summary)m_pageList[m_curPageIndex];
                summaryPage.UpdateSummary(isConversionSuccess, summary, m_acdbVersion);
                // Tells the Next handler not to increment the index, which now already points at
                // the Summary page.
                m_redirectToSummary = true;
            }

        }

        /// <summary>
        /// Open a V3 V capable acdb v3 file and create the Combo Boxes,
        /// containing the Versions the user can convert to and from
        /// </summary>
        /// <param name="configurePage"></param>
        private void OpenAndConfigureV3Conversion(ConfigureVersionsPage configurePage)
        {
            List<AcdbVersion_CW> conversionVersionList = null;
            List<FileInfo_CW> fileTypes = null;
            bool convListFound = false;
            // Open the file using the conversion
            if (m_isFileOpened && m_cwController != null)
            {
                m_cwController.Close();
            }
            string errorMsg = "";
            m_isFileOpened = m_cwController.OpenFile(m_inputFileName, ref errorMsg);

            // If the file was not opened, redirect to this Summary Page with an error
            if (!m_isFileOpened)
            {
                // convListFound is still false here, so the Summary reports failure.
                RedirectToSummary(convListFound, "Failed to open the input file.\r\n" + errorMsg);
                return;
            }

            // Get the Conversions List between versions, for the opened file
            // where fromVersion will contain the version of this ACDB file
            // and toVersions and index of the VersionsList (the compatible versions)
            // that we can convert to.
            // If there are no compatible versions that we can convert to,
            // this list will be null
            m_cwController.GetConversionList(m_inputFileName, m_fileType, m_convType, out fileTypes, out conversionVersionList, ref errorMsg, false);

            configurePage.ConvType = m_convType;

            if (conversionVersionList != null)
            {
                configurePage.UpdateVersionCtrls(m_convType, fileTypes, conversionVersionList);
                convListFound = true;
                conversionVersionList = null;
            }

            // For SWP conversions the codec conversions are loaded as well. Finding either list is
            // enough to stay on the Configure Versions page.
            if (m_convType == ConversionType_CW.SWP)
            {
                m_cwController.GetConversionList(m_inputFileName, m_fileType,
                    ConversionType_CW.CODEC, out fileTypes, out conversionVersionList, ref errorMsg, false);

                if (conversionVersionList != null)
                {
                    configurePage.UpdateVersionCtrls(ConversionType_CW.CODEC, fileTypes, conversionVersionList);
                    convListFound = true;
                }
            }

            // With no conversions at all, the wizard jumps to the Summary page with a failure
            // message.
            if (!convListFound)
            {
                string summary = "No Conversions found!";
                RedirectToSummary(convListFound, summary);
            }
        }
        /// <summary>
        /// This checks the Version of the file and based on it initializes the
        /// Configure Version Page
        /// </summary>
        /// <param name="nextPage">The Version Page</param>
        private void InitializeVersionsPage(WizardPage nextPage)
        {
            // Get the Version Page
            ConfigureVersionsPage configurePage = (ConfigureVersionsPage)nextPage;
            // Reset the controls
            configurePage.ResetControls();
            // Set the file type
            configurePage.FileType = m_fileType;
            // The following lines disable the buttons
            // They are enabled, before we return back
            // Since this step might take a while
            m_buttonNext.Text = "Loading";
            m_buttonNext.Enabled = false;
            m_buttonBack.Enabled = false;
            m_buttonCancel.Enabled = false;

            UpdateCursorStatus(Cursors.WaitCursor);

            // Call the call back function, which will return us
            // the Acdb Version Type
            string errorMsg = "";
            // Without a handler, m_acdbVersion keeps its previous value, which starts as unknown,
            // and the default case below applies.
            if (GetACDBVersion != null)
            {
                m_acdbVersion = GetACDBVersion(m_inputFileName, ref errorMsg);
            }
            configurePage.VersionType = m_acdbVersion;

            // Based on the Acdb Version Type do the action
            switch (m_acdbVersion)
            {
                case QACT_VERSION.QACT_V3:
                    OpenAndConfigureV3Conversion(configurePage);
                    break;
                // Any version other than V3 redirects to the Summary page, reporting failure.
                default:
                    RedirectToSummary(false, errorMsg);
                    break;
            }

            // Enable/Restore the Buttons (description above)
            m_buttonBack.Enabled = true;
            m_buttonBack.Enabled = true;
            m_buttonCancel.Enabled = true;

            UpdateCursorStatus(Cursors.Default);
        }

        private delegate void UpdateCursorStatusFromOtherThreads(Cursor csr);
        private void UpdateCursorStatus(Cursor csr)
        {
            // BeginInvoke marshals the change onto the UI thread without waiting, so from another
            // thread the cursor changes after this call returns.
            if (InvokeRequired)
            {
                object[] objs = { csr };
                BeginInvoke(new UpdateCursorStatusFromOtherThreads(UpdateCursor), objs);
            }
            else
            {
                UpdateCursor(csr);
            }
        }
        private void UpdateCursor(Cursor csr)
        {
            this.Cursor = csr;
        }

        #endregion

        #region Button Click Events

        /// <summary>
        /// Handle the Next Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_buttonNext_Click(object sender, EventArgs e)
        {
            string error = "";
            // Validation also runs on the Summary page, so Finish only closes the form once that
            // page validates.
            if (!ValidateCurrentPage(ref error))
            {
                MessageBox.Show(error);
                return;
            }
            if (m_pageList[m_curPageIndex].pageType == PageType.SUMMARY)
            {
                CloseForm();
                return;
            }

            // The current page is removed before InitializeNextPage runs because that call may
            // move m_curPageIndex to the Summary page, and the control added below must be
            // whichever page the index then points at.
            m_panelMain.SuspendLayout();
            m_panelMain.Controls.Remove(m_pageList[m_curPageIndex]);

            InitializeNextPage();
            // When a redirect was requested, the index is not advanced here; RedirectToSummary has
            // already set it to the last page.
            if (!m_redirectToSummary)
            {
                ++m_curPageIndex;
            }            
            m_panelMain.Controls.Add(m_pageList[m_curPageIndex]);
            m_panelMain.ResumeLayout(false);
            CheckEnableButtons();
        }

        ///This function is used to close the wizard
        ///As apart from the Closure of the form, we need to
        ///close ACDB being worked upon for Conversion
        private void CloseForm()
        {
            // Cancel and Finish both end here. Clearing the controller makes a second call skip
            // Close.
            if (m_isFileOpened && (m_cwController != null))
            {
                m_cwController.Close();
                m_cwController = null;
            }
            Close();       
        }

        /// <summary>
        /// Handle the Back Button Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_buttonBack_Click(object sender, EventArgs e)
        {
            m_panelMain.SuspendLayout();
            m_panelMain.Controls.Remove(m_pageList[m_curPageIndex]);
            // Clearing these flags makes the next forward pass reopen the input file and build the
            // Configure Versions page again instead of keeping the earlier redirect. Back is
            // disabled on the first page, so the index never goes below zero.
            m_isFileOpened = false;
            --m_curPageIndex;
            m_redirectToSummary = false;
            m_panelMain.Controls.Add(m_pageList[m_curPageIndex]);
            m_panelMain.ResumeLayout(false);
            CheckEnableButtons();
        }

        /// <summary>
        /// Handle the Cancel Button Click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_buttonCancel_Click(object sender, EventArgs e)
        {
            CloseForm();
        }

        /// <summary>
        /// Handle the Show Conversions Button Click. Show alist of supported
        /// Conversions of ACDB.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void m_buttonShowConversions_Click(object sender, EventArgs e)
        {
            ShowConversionList showconvlist = new ShowConversionList();
            showconvlist.StartPosition = FormStartPosition.CenterParent;
            showconvlist.ShowDialog(this);

        }

        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Handle the Load event. This enables visual styles for the
        /// application before the form is shown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConversionWizardForm_Load(object sender, EventArgs e)
        {
            Application.EnableVisualStyles();
        }

        #endregion
    }
}
