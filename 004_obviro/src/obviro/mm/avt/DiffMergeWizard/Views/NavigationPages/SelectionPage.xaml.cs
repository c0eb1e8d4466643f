using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.DiffMergeWizard.Views.Utility;
using obviro.mm.avt.GenericControls.Wizard;

namespace obviro.mm.avt.DiffMergeWizard.Views.NavigationPages
{
    /// <summary>
    /// Second page of the wizard: which of the two files is the reference, and what is compared
    /// (the definitions of one DSP, the calibration data, or ACDB delta files written to a
    /// folder). Only the comparisons that the capabilities of the file pair allow are offered.
    /// </summary>
    public partial class SelectionPage : NavigationWizardPage
    {
        private string m_leftFile = "";
        private string m_rightFile = "";

        public SelectionPage()
        {
            InitializeComponent();
            IsNextButtonEnabled = true;
        }

        /// <summary>
        /// The file chosen as reference; the other file of the pair is the target.
        /// </summary>
        internal string ReferenceFile
        {
            get { return rightReferenceRadioButton.IsChecked == true ? m_rightFile : m_leftFile; }
        }

        internal DIFFTYPE DiffType
        {
            get
            {
                if (acdbDeltaRadioButton.IsChecked == true)
                {
                    return DIFFTYPE.ACDBDELTA;
                }
                if (dataRadioButton.IsChecked == true)
                {
                    return DIFFTYPE.DATA;
                }
                return DIFFTYPE.DEFINITIONS;
            }
        }

        internal DSPTYPE DspType
        {
            get { return wdspRadioButton.IsChecked == true ? DSPTYPE.WDSP : DSPTYPE.ADSP; }
        }

        /// <summary>
        /// The folder the ACDB delta files are written to.
        /// </summary>
        internal string AcdbDeltaFilePath
        {
            get { return acdbDeltaPathTextBox.Text; }
        }

        internal void Initialize(IList<DIFF_CAPABILITIES> diffCapabilities, string leftFile, string rightFile)
        {
            m_leftFile = leftFile;
            m_rightFile = rightFile;
            leftReferenceRadioButton.Content = leftFile;
            rightReferenceRadioButton.Content = rightFile;

            bool adsp, wdsp, acdbDelta;
            SelectionPageChoices.GetChoices(diffCapabilities, out adsp, out wdsp, out acdbDelta);
            adspRadioButton.IsEnabled = adsp;
            wdspRadioButton.IsEnabled = wdsp;
            adspRadioButton.IsChecked = adspRadioButton.IsEnabled;
            wdspRadioButton.IsChecked = !adspRadioButton.IsEnabled && wdspRadioButton.IsEnabled;
            definitionsRadioButton.IsEnabled = adspRadioButton.IsEnabled || wdspRadioButton.IsEnabled;
            acdbDeltaRadioButton.IsEnabled = acdbDelta;

            definitionsRadioButton.IsChecked = definitionsRadioButton.IsEnabled;
            dataRadioButton.IsChecked = !definitionsRadioButton.IsEnabled;
            acdbDeltaRadioButton.IsChecked = false;
            UpdateButtons();
        }

        internal bool ValidateInput(ref string message)
        {
            if (DiffType == DIFFTYPE.DEFINITIONS &&
                !((DspType == DSPTYPE.ADSP && adspRadioButton.IsEnabled) || (DspType == DSPTYPE.WDSP && wdspRadioButton.IsEnabled)))
            {
                message += "Please select the DSP whose definitions are compared";
                return false;
            }
            if (DiffType == DIFFTYPE.ACDBDELTA && !Directory.Exists(AcdbDeltaFilePath))
            {
                message += "There is no such folder: " + AcdbDeltaFilePath;
                return false;
            }
            return true;
        }

        private void DiffType_Checked(object sender, RoutedEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// The data comparison opens in its own window when the wizard finishes, so it has no
        /// next page.
        /// </summary>
        private void UpdateButtons()
        {
            if (acdbDeltaPathTextBox == null)
            {
                return;
            }
            bool isData = dataRadioButton.IsChecked == true;
            IsNextButtonEnabled = !isData;
            IsFinishButtonEnabled = isData;
            acdbDeltaPathTextBox.IsEnabled = acdbDeltaRadioButton.IsChecked == true;
            acdbDeltaPathButton.IsEnabled = acdbDeltaRadioButton.IsChecked == true;
        }

        private void AcdbDeltaPathButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = acdbDeltaPathTextBox.Text;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    acdbDeltaPathTextBox.Text = dialog.SelectedPath;
                }
            }
        }
    }

    /// <summary>
    /// The comparisons that the capabilities of a file pair allow, kept apart from the page so
    /// that they are read without WPF. The session manager tells whether DSP instance ids are
    /// supported only for workspaces with ADSP definitions; the codec plug-in host reports
    /// USECASE when a codec plug-in has WDSP tuning. Nothing reports ACDBDELTA_FILES.
    /// </summary>
    internal static class SelectionPageChoices
    {
        internal static void GetChoices(IList<DIFF_CAPABILITIES> diffCapabilities, out bool adsp, out bool wdsp, out bool acdbDelta)
        {
            adsp = diffCapabilities.Contains(DIFF_CAPABILITIES.DSP_INSTANCE_IDS_SUPPORTED) || diffCapabilities.Contains(DIFF_CAPABILITIES.DSP_INSTANCE_IDS_NOT_SUPPORTED);
            wdsp = diffCapabilities.Contains(DIFF_CAPABILITIES.USECASE);
            acdbDelta = diffCapabilities.Contains(DIFF_CAPABILITIES.ACDBDELTA_FILES);
        }
    }
}
