/*
 * Lets the user pick a source file for conversion and checks it before the wizard moves on.
 * SetFileType records the expected type and builds the label text and the open-dialog filter. The
 * Browse handler uses that filter and writes the chosen path into the text box, which SelectedFile
 * exposes. ValidatePageInfo checks the path in order: not empty, existing, at least four bytes
 * long, and, for ".acdb" names, carrying a known signature. ResetControls clears the path.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using QACT_v3.ImageFileWizard;

namespace QACT.ConversionWizard
{
    public partial class SelectFilePage : WizardPage
    {
        /// <summary>
        /// Number of leading bytes read as the file signature; it is also the minimum length every
        /// selected file must have.
        /// </summary>
        private const short ACDB_FILE_SIGNATURE_LENGTH = 4;

        private ConversionWizardController.FileType_CW m_fileType = ConversionWizardController.FileType_CW.UNKNOWN;
        /// <summary>
        /// Stays empty until SetFileType runs, so Browse opens the dialog with no filter before
        /// then.
        /// </summary>
        private string m_filter = "";

        public string SelectedFile
        { get { return m_textBoxFileName.Text; } }

        public SelectFilePage()
        {
            InitializeComponent();
            m_pageType = PageType.SELECTFILE;
        }

        public void SetFileType(ConversionWizardController.FileType_CW fileType)
        {
            m_fileType = fileType;
            // The enum name goes into the text as it is, e.g. ACDB gives "Please provide ACDB file
            // to convert".
            m_labelSelect.Text = "Please provide " + m_fileType + " file to convert";

            switch (m_fileType)
            {
                // UNKNOWN and any other unlisted value offer all three extensions.
                default:
                    m_filter = "Workspace files (*.qwsp)|*.qwsp|Calibration Files(*.acdb)|*.acdb|Image Files(*.img)|*.img";
                    break;
                case ConversionWizardController.FileType_CW.QWSP:
                    m_filter = "Workspace files (*.qwsp)|*.qwsp";
                    break;
                case ConversionWizardController.FileType_CW.ACDB:
                    m_filter = "Calibration Files(*.acdb)|*.acdb";
                    break;
                case ConversionWizardController.FileType_CW.IMG:
                    m_filter = "Image Files(*.img)|*.img";
                    break;
            }
        }

        public override bool ValidatePageInfo(ref string error)
        {
            if (m_textBoxFileName.Text == "")
            {
                error = "Please select a file to continue";
                return false;
            }

            FileInfo fi = new FileInfo(m_textBoxFileName.Text);
            if (!fi.Exists)
            {
                error = "File does not exist!";
                return false;
            }

            // Applies to every file type, not only ACDB; it also guarantees that ReadBytes below
            // gets all four bytes.
            if (fi.Length < ACDB_FILE_SIGNATURE_LENGTH)
            {
                error = string.Format("File length ({0}) is too small to read file signature.\r\nPossible reason might be you are trying to convert an invalid ACDB file.", fi.Length);
                return false;
            }

            // The extension test is case-sensitive, so only names ending in lowercase ".acdb" get
            // their signature checked.
            if (m_textBoxFileName.Text.EndsWith(".acdb"))
            {
                FileStream fs = File.Open(m_textBoxFileName.Text, FileMode.Open, FileAccess.Read,FileShare.Read);
                BinaryReader reader = new BinaryReader(fs);
                byte[] fileSignature = reader.ReadBytes(ACDB_FILE_SIGNATURE_LENGTH);
                // The four bytes are compared as ASCII text against the three accepted signatures.
                string sFileSignature = Encoding.ASCII.GetString(fileSignature);
                reader.Close();
                fs.Close();

                if (sFileSignature != "RIFF" && sFileSignature != "ACDB" && sFileSignature != "QCMS")
                {
                    error = string.Format("Unsupported file format with Signature: {0}\r\n", sFileSignature);
                    return false;
                }
            }

            return true;
        }

        private void m_buttonBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog saveFileDialog = new OpenFileDialog();

            saveFileDialog.Filter = this.m_filter;
            saveFileDialog.Title = "Open A File";
            DialogResult dr = saveFileDialog.ShowDialog();

            // On cancel the previous path stays.
            if (dr == DialogResult.OK)
            {
                m_textBoxFileName.Text = saveFileDialog.FileName;
            }
        }

        public void ResetControls()
        {
            // An empty path makes the next ValidatePageInfo fail with "Please select a file to
            // continue".
            m_textBoxFileName.Text = "";

        }

    }
}
