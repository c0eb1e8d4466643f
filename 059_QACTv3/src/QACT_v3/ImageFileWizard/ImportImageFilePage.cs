/*
 * Wizard page that lets the user pick a .img file and parses it into an ImageFile for later pages.
 * The path comes only from the Browse dialog, ValidatePageInfo checks that one was chosen, and
 * ParseImageFile must run after that to fill ImgFile.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using QACT.ConversionWizard;

namespace QACT_v3.ImageFileWizard
{
    public class ImportImageFilePage : WizardPage
    {
        private Label label1;
        private Button browseButton;
        private TextBox imgPathTextBox;
        private Label wspFileLabel;


        private string m_imgFilePath;
        public string ImgFilePath
        {
            get { return m_imgFilePath; }
        }

        private ImageFile m_imgFile;
        public ImageFile ImgFile
        {
            get { return m_imgFile; }
        }

        public int NumOfWspFiles = 1;

        public ImportImageFilePage()
        {
            // Sits between the start page and the output-path page in the wizard's navigation.
            m_pageType = PageType.IMAGE;
            this.PrePageType = PageType.START;
            this.NextPageType = PageType.OUTPUTPATH;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.imgPathTextBox = new System.Windows.Forms.TextBox();
            this.wspFileLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(37, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(184, 15);
            this.label1.TabIndex = 104;
            this.label1.Text = "Please import an image file";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(513, 81);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 103;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // imgPathTextBox
            // 
            this.imgPathTextBox.BackColor = System.Drawing.Color.White;
            this.imgPathTextBox.Enabled = false;
            this.imgPathTextBox.Location = new System.Drawing.Point(144, 83);
            this.imgPathTextBox.Name = "imgPathTextBox";
            this.imgPathTextBox.Size = new System.Drawing.Size(341, 20);
            this.imgPathTextBox.TabIndex = 102;
            // 
            // wspFileLabel
            // 
            this.wspFileLabel.AutoSize = true;
            this.wspFileLabel.Location = new System.Drawing.Point(71, 86);
            this.wspFileLabel.Name = "wspFileLabel";
            this.wspFileLabel.Size = new System.Drawing.Size(58, 13);
            this.wspFileLabel.TabIndex = 105;
            this.wspFileLabel.Text = "Image File:";
            // 
            // ImportImageFilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.imgPathTextBox);
            this.Controls.Add(this.wspFileLabel);
            this.Name = "ImportImageFilePage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.Filter = "Image files (*.img)|*.img";
            openDlg.Title = "Open an image file";

            // Cancelling keeps any previously chosen path. The disabled text box can only be
            // filled here, so it always matches m_imgFilePath.
            DialogResult dr = openDlg.ShowDialog();
            if (dr == DialogResult.OK)
            {
                m_imgFilePath = openDlg.FileName;
                imgPathTextBox.Text = openDlg.FileName;
            }
        }

        /// <summary>
        /// Warns and returns false when no file has been chosen; the file itself is not opened
        /// here.
        /// </summary>
        public override bool ValidatePageInfo()
        {
            if (this.imgPathTextBox.Text == "")
            {
                MessageBox.Show("Please import an image file.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        public void ParseImageFile()
        {
            // Replaces ImgFile. Exceptions from ImageFileProcessor.ParseImageFile, including one
            // for a missing file, propagate to the caller.
            m_imgFile = ImageFileProcessor.ParseImageFile(m_imgFilePath);
        }

    }
}
