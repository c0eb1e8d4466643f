using System;
using System.Collections.Generic;
using System.Windows.Forms;

//3rd party libraries
using obviro.mm.avt.Diagnostics.Logging;
using QACT.ConversionWizard;

namespace QACT_v3.ImageFileWizard
{
    public partial class ImageFileWizardForm : System.Windows.Forms.Form
    {
        #region Member variables
        
        //List to hold all the pages that are created - helps with navigating back and forth
        private List<WizardPage> m_pageList;
        //Hold the index of the current page
        private int m_curPageIndex;
        //path of the imported wsp files.
        private List<string> m_importedWspPathList;
        //message contains the result of summary
        private string m_summaryMsg;
        
        #endregion


        #region Public methods
        //Constructor for the Wizard form
        public ImageFileWizardForm()
        {
            // The lists are created before InitializedUI, because building the first page goes
            // through UpdatePage and later pages read m_importedWspPathList.
            m_pageList = new List<WizardPage>();
            m_importedWspPathList = new List<string>();
            // InitializeComponent must run first so pagePanel and the buttons exist before the
            // start page is added.
            InitializeComponent();
            InitializedUI();
        }
        #endregion

        #region Private methods

        //To add the new page and update buttons
        //remove the old page(if not null)
        //add the new page
        private void UpdatePage(WizardPage oldPage, WizardPage newPage, bool nextClicked)
        {
            // Layout is suspended so that removing the old page and adding the new one cause a
            // single relayout.
            pagePanel.SuspendLayout();
            if (oldPage != null)
            {
                pagePanel.Controls.Remove(oldPage);
            }
            pagePanel.Controls.Add(newPage);
            pagePanel.ResumeLayout(false);
            switch (newPage.pageType)
            {
                case PageType.CONFIG:
                    {
                        // The imported workspace list is pushed only on Next, so going Back onto
                        // this page keeps the user's current settings.
                        if (nextClicked)
                        {
                            ConfigPage wspConfigPg = (ConfigPage)newPage;
                            wspConfigPg.UpdateUIForImportedWspFiles(m_importedWspPathList);
                        }
                    }
                    break;

                case PageType.OUTPUTPATH:
                    {
                        // A reused output page is refreshed here as well, so it reflects changes
                        // made on the earlier pages since it was first built.
                        if (nextClicked)
                        {
                            OutputPage outputPg = (OutputPage)newPage;
                            // The page being left tells which branch the wizard is on: image
                            // splitting, or workspace conversion through the config page.
                            if (oldPage.pageType == PageType.IMAGE)
                            {
                                ImportImageFilePage importImgPg = (ImportImageFilePage)oldPage;
                                outputPg.UpdateOutputPage(importImgPg.ImgFile);
                            }
                            else
                            {
                                ConfigPage curCnfgPg = (ConfigPage)oldPage;

                                // The minimum size is recomputed from the current config list, so
                                // edited configuration changes the limit on the output page.
                                int imgFileSizeInBytes = ImageFileProcessor.GetImgFileSizeForWspFiles(curCnfgPg.WspCnfigInfoList);
                                outputPg.MinImgFileSizeInBytes = imgFileSizeInBytes;

                                outputPg.UpdateOutputPage(curCnfgPg.WspCnfigInfoList);
                            }
                        }
                    }
                    break;

                case PageType.SUMMARY:
                    {
                        // The summary is refreshed on every visit because m_summaryMsg is replaced
                        // each time the output page is saved.
                        SummaryPage summaryPg = (SummaryPage)newPage;
                        summaryPg.UpdateSummaryMsg(m_summaryMsg);
                    }
                    break;
            }
            this.Refresh();
        }
        //Update the Next page first start page
        private void InitializedUI()
        {
            WizardStartPage startPage = new WizardStartPage();
            startPage.Dock = DockStyle.Fill;
            // There is no previous page on start, so null is passed as the old page and false as
            // nextClicked.
            UpdatePage(null, startPage, false);
            m_pageList.Add(startPage);
            m_curPageIndex = 0;
        }

        #region Handler functions
        //Handler for Next button
        private void nextButton_Click(object sender, EventArgs e)
        {
            // The wizard advances only when the current page validates; on failure the page and
            // buttons stay unchanged.
            if (this.CollectInfoForCurWizardPage())
            {
                WizardPage oldPage = m_pageList[m_curPageIndex];
                WizardPage nextPage = this.GetNextPage();

                this.UpdatePage(oldPage, nextPage, true);

                //disable the Next button when we are in output page
                if (nextPage.pageType == PageType.OUTPUTPATH)
                {
                    nextButton.Enabled = false;
                    doneButton.Enabled = true;
                }
                if (backButton.Enabled == false)
                {
                    backButton.Enabled = true;
                }
            }
        }

        //Handler for handling the back button
        private void backButton_Click(object sender, EventArgs e)
        {
            WizardPage oldPage = m_pageList[m_curPageIndex];
            WizardPage prePage = this.GetPreviousPage();

            this.UpdatePage(oldPage, prePage, false);

            // Leaving the output page disables Done, and leaving the summary puts its label back
            // to "Done" so it saves again instead of closing.
            if (oldPage.pageType == PageType.OUTPUTPATH)
            {
                doneButton.Enabled = false;
            }
            else if (oldPage.pageType == PageType.SUMMARY)
            {
                doneButton.Text = "Done";
            }

            //disable Back button if we are at the beginning
            if (prePage.pageType == PageType.START)
            {
                backButton.Enabled = false;
            }

            // Next stays disabled when Back lands on the output page, because Done is the only way
            // forward from there.
            if (nextButton.Enabled == false && prePage.pageType != PageType.OUTPUTPATH)
            {
                nextButton.Enabled = true;
            }
            
        }

        //On clicking the Done button, close the form
        private void doneButton_Click(object sender, EventArgs e)
        {
            // The button label doubles as its state: "Done" saves and shows the summary, "Close"
            // closes the form.
            if (doneButton.Text == "Done")
            {
                WizardPage curPage = m_pageList[m_curPageIndex];
                if (curPage.pageType == PageType.OUTPUTPATH)
                {
                    // Here the output is validated and written. The summary is shown only if that
                    // succeeds.
                    if (this.CollectInfoForCurWizardPage())
                    {
                        WizardPage nextPage = this.GetNextPage();
                        this.UpdatePage(curPage, nextPage, true);
                        nextButton.Enabled = false;
                        doneButton.Text = "Close";
                        if (backButton.Enabled == false)
                        {
                            backButton.Enabled = true;
                        }
                    }
                }
            }
            else if (doneButton.Text == "Close")
            {
                this.Close();
            }
        }
        #endregion


        //validate the form for particular page
        private bool m_isConvToImg = true;                //conversion from wsp to image

        //This function to validation that the correct data is entered in each wizard form and bind data into ConfigFileProcessor from each form before advancing the form

        private bool CollectInfoForCurWizardPage()
        {
            bool validateFlag = true;
            WizardPage curPage = m_pageList[m_curPageIndex];
            switch (curPage.pageType)
            {
                case PageType.START:
                    {
                        WizardStartPage startPage = (WizardStartPage)curPage;

                        if (startPage.ConvertFromWspToImage)
                        {
                            m_isConvToImg = true;
                        }
                        else
                        {
                            m_isConvToImg = false;
                        }
                    }
                    break;
                case PageType.WORKSPACE:
                    {
                        WorkspaceFilePage wspPage = (WorkspaceFilePage)curPage;

                        if (wspPage.ValidatePageInfo())
                        {
                            m_importedWspPathList = wspPage.ImportedWspPathList;
                        }
                        else
                        {
                            validateFlag = false;
                        }
                    }
                    break;
                case PageType.IMAGE:
                    {
                        ImportImageFilePage imgPage = (ImportImageFilePage)curPage;

                        if (imgPage.ValidatePageInfo())
                        {
                            // A parse failure is logged and shown as a warning, and false is
                            // returned at once so the wizard stays on the image page.
                            try
                            {
                                imgPage.ParseImageFile();
                            }
                            catch (Exception badImgFileExp)
                            {
                                string errMsg = "Failed to parse the load image file. It has wrong format.";
                                Logger.Instance.LogEx(LogMsgTypes.Error, "ImageFileProcessor",
                                                            errMsg, badImgFileExp.Message + "\r\n" + badImgFileExp.StackTrace);
                                MessageBox.Show(errMsg, "Warning! " + System.DateTime.Now.ToString("[MM\\/dd\\/yyyy HH:mm]")
                                                                                    , MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        else
                        {
                            validateFlag = false;
                        }
                    }
                    break;
                case PageType.CONFIG:
                    {
                        ConfigPage cfgPage = (ConfigPage)curPage;

                        if (!cfgPage.ValidatePageInfo())
                        {
                            validateFlag = false;
                        }
                    }
                    break;
                case PageType.OUTPUTPATH:
                    {
                        OutputPage outPage = (OutputPage)curPage;

                        // The files are written at this point. Each pass saves again and replaces
                        // m_summaryMsg.
                        if (outPage.ValidatePageInfo())
                        {
                            if (m_isConvToImg)
                            {
                                // Only the first entry of OutputFileList is used as the image file
                                // path.
                                m_summaryMsg = ImageFileProcessor.SaveAnImgFileForWspFiles(outPage.OutputFileList[0], outPage.ImgFileSize, outPage.WspCnfigInfoList);
                            }
                            else
                            {
                                m_summaryMsg = ImageFileProcessor.SaveWspAcdbFilesForAnImg(outPage.LoadedImgFile, outPage.FlvWspFilePathDic);
                            }
                        }
                        else
                        {
                            validateFlag = false;
                        }
                    }
                    break;

                case PageType.SUMMARY:
                    break;
                default:
                    break;
            }
            return validateFlag;
        }

        //Function to get the next page for the given current page
        //Note: Need to modify this code if we have different navigation style
        private WizardPage GetNextPage()
        {
            WizardPage nextPage = null;

            //get the type of the next page to be visited
            WizardPage curPage = m_pageList[m_curPageIndex];
            PageType nextPageType = curPage.NextPageType;

            //check if we already visited the page
            bool alreadyVisited = false;
            // A page is reused when a page of the requested type is already in the list. The list
            // therefore never holds two pages of one type, and a page keeps its entered data
            // across navigation.
            foreach (WizardPage pg in m_pageList)
            {
                if (pg.pageType == nextPageType)
                {
                    nextPage = pg;//We already visited, so reuse this page
                    m_curPageIndex = m_pageList.IndexOf(pg);//update the current page
                    alreadyVisited = true;
                    break;//found the page in the list
                }
            }

            //if the requested page is not found in the page list,
            //create a new page 
            //update the page list
            if (alreadyVisited == false)
            {
                // GenerateANewPage reads m_pageList[m_curPageIndex] as the page being left, so
                // m_curPageIndex must be updated only after this call.
                nextPage = GenerateANewPage(nextPageType);
                m_pageList.Add(nextPage);
                m_curPageIndex = m_pageList.Count - 1;
            }
            return nextPage;
        }

        //Function to get the previous page for the given current page
        //Note: Need to modify this code if we have different navigation style
        private WizardPage GetPreviousPage()
        {
            WizardPage prePage = null;

            //get the type of the previous page to be visited
            WizardPage curPage = m_pageList[m_curPageIndex];
            PageType prePageType = curPage.PrePageType;
            // The page of PrePageType is expected to be in the list already. If it is not, null is
            // returned and m_curPageIndex is left unchanged.
            foreach (WizardPage pg in m_pageList)
            {
                if (pg.pageType == prePageType)
                {
                    prePage = pg;//We already visited, so reuse this page
                    m_curPageIndex = m_pageList.IndexOf(pg);//update the current page
                    break;//found the page in the list
                }
            }
            return prePage;
        }

        //Factory function for creating a new page of any type
        private WizardPage GenerateANewPage(PageType pageType)
        {
            WizardPage newPage = null;
            switch (pageType)
            {
                case PageType.WORKSPACE:
                    newPage = new WorkspaceFilePage();
                    newPage.Dock = DockStyle.Fill;
                    break;
                case PageType.IMAGE:
                    newPage = new ImportImageFilePage();
                    newPage.Dock = DockStyle.Fill;
                    break;
                case PageType.CONFIG:
                    // The workspace list collected on the workspace page is applied at creation,
                    // and UpdatePage applies it again on Next.
                    ConfigPage cfgPg = new ConfigPage();
                    cfgPg.Dock = DockStyle.Fill;
                    cfgPg.UpdateUIForImportedWspFiles(m_importedWspPathList);
                    newPage = cfgPg;
                    break;

                case PageType.OUTPUTPATH:
                    // m_curPageIndex still points at the page being left here, which supplies
                    // either the image file or the config list.
                    WizardPage curPage = m_pageList[m_curPageIndex];
                    OutputPage outPage = null;
                    if (curPage.pageType == PageType.IMAGE)
                    {
                        ImportImageFilePage imgFilePg = (ImportImageFilePage)curPage;
                        outPage = new OutputPage(imgFilePg.ImgFile);
                    }
                    else
                    {
                        ConfigPage cfgPageData = (ConfigPage)curPage;

                        int imgFileSizeInBytes = ImageFileProcessor.GetImgFileSizeForWspFiles(cfgPageData.WspCnfigInfoList);

                        outPage = new OutputPage(cfgPageData.WspCnfigInfoList, imgFileSizeInBytes);
                    }

                    outPage.Dock = DockStyle.Fill;
                    newPage = outPage;
                    break;
                case PageType.SUMMARY:
                    newPage = new SummaryPage();
                    newPage.Dock = DockStyle.Fill;
                    break;
                // Types not handled here, such as START, return null.
                default:
                    break;
            }
            return newPage;
        }
        #endregion
    }
}
