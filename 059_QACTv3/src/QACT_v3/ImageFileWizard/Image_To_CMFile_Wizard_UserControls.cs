/*
 * Two wizard directions are backed here: building an image file from workspace files, or
 * extracting workspace files from a loaded image. WizardStartPage records the direction and picks
 * the next page. OutputPage builds one path row per output each time an UpdateOutputPage overload
 * runs, and fills parallel lists as the user browses. In image mode it also validates a size
 * field. Callers read the chosen paths, the flavor-to-path dictionary or the validated size
 * through its properties, and SummaryPage then shows a message text it is given.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QACT.ConversionWizard;

namespace QACT_v3.ImageFileWizard
{
    /// <summary>
    /// this is for the image file output path page of the Wizard
    /// </summary>
    public class OutputPage : WizardPage
    {
        /// <summary>
        /// True while the page is building an image file (one output plus size controls); false
        /// while extracting one workspace file per flavor ID. Each UpdateOutputPage overload resets
        /// it, and the browse filter and validation branch on it.
        /// </summary>
        private bool m_isImgFile;
        
        private Label label1;
        /// <summary>
        /// Number of rows built by the last UpdateOutputPage call: 1 in image mode, the count of
        /// distinct flavor IDs in workspace mode.
        /// </summary>
        private int m_numOfOutputFiles;
        /// <summary>
        /// Tab indexes come from this counter, which is never reset, so repeated updates keep
        /// handing out larger values; relative order within one build still follows creation order.
        /// </summary>
        private int m_tabIndex;
        /// <summary>
        /// The three lists that follow are index-parallel with m_flavorIDList: row i has text box
        /// i, browse button i and chosen path i.
        /// </summary>
        private List<TextBox> m_filePathTxtBoxList;
        private List<Button> m_brwsBtnList;
        /// <summary>
        /// One slot per output row, initialised to "" and filled by the browse handler;
        /// ValidatePageInfo treats any "" as an unset output.
        /// </summary>
        private List<string> m_outputFileList;
        /// <summary>
        /// Lower bound for the image size check in ValidateFileSize, inclusive.
        /// </summary>
        private int m_minImgFileSizeInBytes;
        /// <summary>
        /// Distinct flavor IDs in first-seen order; only filled in workspace mode, and row i
        /// belongs to m_flavorIDList[i].
        /// </summary>
        private List<uint> m_flavorIDList;
        /// <summary>
        /// Maps each flavor ID to its chosen workspace path; only written in workspace mode, one
        /// entry per flavor after browsing.
        /// </summary>
        private Dictionary<uint, string> m_flvWspFilePathDic;
        /// <summary>
        /// Default and last validated image size in bytes, replaced only when ValidatePageInfo
        /// accepts the size field.
        /// </summary>
        private int m_imgFileSizeInBytes = 2097152; //=2^21=2MB
        /// <summary>
        /// Upper bound for the size check, inclusive; the first constructor raises it to the
        /// minimum when the minimum is larger.
        /// </summary>
        private int m_maxImgFileSizeInBytes = 2097152;
        private ImageFile m_imgFile;
        private Panel panel1;
        private Panel panel2;
        /// <summary>
        /// Workspace info from the last image-mode update, stored and exposed unchanged.
        /// </summary>
        private List<WSPInfo> m_wspCnfigInfoList = null;

        /// <summary>
        /// These four size controls are created once and reused, so each image-mode rebuild
        /// repositions and re-adds the same instances to panel2.
        /// </summary>
        private Label fileSizeLabel = new Label();
        private TextBox fileSizeTextBox = new TextBox();
        private ComboBox sizeTypeComboBox = new ComboBox();
        private Label fileSizeMinMaxLabel = new Label();

        public int MinImgFileSizeInBytes
        {
            set { m_minImgFileSizeInBytes = value; }
        }

        public List<string> OutputFileList
        {
            get { return m_outputFileList; }
        }

        public int ImgFileSize
        {
            get { return m_imgFileSizeInBytes; }
        }

        public Dictionary<uint, string> FlvWspFilePathDic
        {
            get
            {
                return m_flvWspFilePathDic;
            }
        }

        public ImageFile LoadedImgFile
        {
            get
            {
                return m_imgFile;
            }
        }

        public List<WSPInfo> WspCnfigInfoList
        {
            get
            {
                return m_wspCnfigInfoList;
            }
        }
        
        #region Public Method
        /// <summary>
        /// Constructor.
        /// </summary>
        public OutputPage(List<WSPInfo> WspCnfigInfoList, int minFileSize)
        {
            m_isImgFile = true;
            m_minImgFileSizeInBytes = minFileSize;
            // Keeps the range non-empty: with minFileSize 3000000 the max becomes 3000000 too, so
            // only exactly 3000000 bytes passes validation.
            if (m_minImgFileSizeInBytes > m_maxImgFileSizeInBytes)
            {
                m_maxImgFileSizeInBytes = m_minImgFileSizeInBytes;
            }
            m_pageType = PageType.OUTPUTPATH;            
            NextPageType = PageType.SUMMARY;
            m_filePathTxtBoxList = new List<TextBox>();
            m_brwsBtnList = new List<Button>();
            m_outputFileList = new List<string>();
            m_flvWspFilePathDic = new Dictionary<uint, string>();

            InitializeComponent();
        }

        /// <summary>
        /// The loadedImageFile argument is not stored here; m_imgFile is only set by
        /// UpdateOutputPage(ImageFile).
        /// </summary>
        public OutputPage(ImageFile loadedImageFile)
        {
            m_isImgFile = false;

            m_pageType = PageType.OUTPUTPATH;
            NextPageType = PageType.SUMMARY;
            m_filePathTxtBoxList = new List<TextBox>();
            m_brwsBtnList = new List<Button>();
            m_outputFileList = new List<string>();
            m_flvWspFilePathDic = new Dictionary<uint, string>();

            InitializeComponent();
        }

        /// <summary>
        /// Initialize the layout of the first set page controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new Panel();
            this.panel2 = new Panel();

            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(23, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(211, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Please enter workspace file path(s):";

            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(706, 44);
            this.panel1.TabIndex = 1;

            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 44);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(706, 347);
            this.panel2.TabIndex = 2;
            // 
            // OutputPage
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "OutputPage";
            this.Size = new System.Drawing.Size(706, 391);

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        
        //update the output path page for workspace -> image file
        public void UpdateOutputPage(List<WSPInfo> WspCnfigInfoList)
        {
            // Image mode always has exactly one output row, so the loop below runs once and the
            // size controls sit at y = 90.
            m_isImgFile = true;
            m_numOfOutputFiles = 1;

            // Back navigation from this page goes to the configuration page in this mode.
            this.PrePageType = PageType.CONFIG;
            m_wspCnfigInfoList = WspCnfigInfoList;

            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // Clearing both the panel and the parallel lists together keeps row indexes in step;
            // leaving a list uncleared would make a browse button's index point at a stale slot.
            this.panel2.Controls.Clear();
            m_filePathTxtBoxList.Clear();
            m_brwsBtnList.Clear();
            m_outputFileList.Clear();

            int yPosIncrement = 30;
            for (int i = 0; i < m_numOfOutputFiles; i++)
            {
                Label label = new Label();
                TextBox txtBox = new TextBox();
                Button brwsButton = new Button();

                label.AutoSize = true;
                label.Location = new System.Drawing.Point(40, 30+yPosIncrement*i);
                label.Name = "FileLabel";
                label.Size = new System.Drawing.Size(84, 13);

                // Gap between label and text box; widened when the label includes a flavor ID so
                // the longer text does not overlap the box.
                int sizeOfBetweenLength = 20;

                if (m_isImgFile)
                {
                    label.Text = "Image file: ";
                }
                else
                {
                    if (m_numOfOutputFiles>1)
                    {
                        label.Text = "Workspace file [FlavorID: 0x" + m_flavorIDList[i].ToString("X8") + "]: ";
                        sizeOfBetweenLength = 110;
                    }
                    else
                    {
                        label.Text = "Workspace file: ";
                    }
                    
                }

                // Label.Width here is the size set just above (84), since AutoSize has not yet
                // measured the text before the label is added to the panel.
                txtBox.Location = new System.Drawing.Point(label.Location.X + label.Width + sizeOfBetweenLength, label.Location.Y);
                txtBox.Name = "outputPathTextBox";
                txtBox.Size = new System.Drawing.Size(341, 20);
                txtBox.BackColor = System.Drawing.Color.White;
                txtBox.ReadOnly = true;
                txtBox.TabIndex = m_tabIndex++;
                m_filePathTxtBoxList.Add(txtBox);

                // Browse sits 20 px right of the 341 px text box and 3 px higher so the 23 px
                // button lines up with the 20 px box.
                brwsButton.Location = new System.Drawing.Point(txtBox.Location.X + txtBox.Width + 20, txtBox.Location.Y-3);
                brwsButton.Name = "browseButton";
                brwsButton.Size = new System.Drawing.Size(75, 23);
                brwsButton.TabIndex = m_tabIndex++;
                brwsButton.Text = "Browse";
                brwsButton.UseVisualStyleBackColor = true;
                // All browse buttons share one handler, which finds its row through the button's
                // position in m_brwsBtnList.
                brwsButton.Click += new EventHandler(this.brwsButton_Click);
                m_brwsBtnList.Add(brwsButton);

                panel2.Controls.Add(label);
                panel2.Controls.Add(txtBox);
                panel2.Controls.Add(brwsButton);

                if (m_isImgFile == true)
                {
                    fileSizeLabel.AutoSize = true;
                    fileSizeLabel.Location = new System.Drawing.Point(40, 90 + yPosIncrement * i);
                    fileSizeLabel.Name = "fileSizeLabel";
                    fileSizeLabel.Size = new System.Drawing.Size(84, 13);
                    fileSizeLabel.Text = "File Size: ";

                    fileSizeTextBox.Location = new System.Drawing.Point(fileSizeLabel.Location.X + fileSizeLabel.Width + sizeOfBetweenLength, fileSizeLabel.Location.Y);
                    fileSizeTextBox.Name = "outputPathTextBox";
                    fileSizeTextBox.Size = new System.Drawing.Size(61, 20);
                    fileSizeTextBox.BackColor = System.Drawing.Color.White;
                    fileSizeTextBox.TabIndex = m_tabIndex++;
                    // Shows the current size in whole MB; the default 2097152 bytes gives "2",
                    // matching the MB unit selected below.
                    fileSizeTextBox.Text = ConvertBytesToMB(m_imgFileSizeInBytes).ToString();

                    sizeTypeComboBox.BackColor = System.Drawing.Color.White;
                    sizeTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                    sizeTypeComboBox.FormattingEnabled = true;
                    sizeTypeComboBox.Location = new System.Drawing.Point(fileSizeTextBox.Location.X + fileSizeTextBox.Width + sizeOfBetweenLength, fileSizeTextBox.Location.Y);
                    sizeTypeComboBox.Name = "sizeTypeComboBox";
                    sizeTypeComboBox.Size = new System.Drawing.Size(61, 20);
                    sizeTypeComboBox.TabIndex = m_tabIndex++;
                    sizeTypeComboBox.Items.Clear();
                    sizeTypeComboBox.Items.Add("Bytes");
                    sizeTypeComboBox.Items.Add("KB");
                    sizeTypeComboBox.Items.Add("MB");
                    // Index 2 is "MB"; ValidateFileSize reads SelectedIndex 0/1/other as
                    // bytes/KB/MB.
                    sizeTypeComboBox.SelectedIndex = 2;

                    fileSizeMinMaxLabel.AutoSize = true;
                    fileSizeMinMaxLabel.Location = new System.Drawing.Point(sizeTypeComboBox.Location.X + sizeTypeComboBox.Width + sizeOfBetweenLength, sizeTypeComboBox.Location.Y);
                    fileSizeMinMaxLabel.Name = "fileSizeLabel";
                    fileSizeMinMaxLabel.Size = new System.Drawing.Size(44, 20);
                    // Lets the user see the inclusive bounds that ValidateFileSize enforces.
                    fileSizeMinMaxLabel.Text = "Min size: " + m_minImgFileSizeInBytes.ToString() + "bytes, Max size: " + m_maxImgFileSizeInBytes.ToString() + "bytes";

                    panel2.Controls.Add(fileSizeLabel);
                    panel2.Controls.Add(fileSizeTextBox);
                    panel2.Controls.Add(sizeTypeComboBox);
                    panel2.Controls.Add(fileSizeMinMaxLabel);
                }

                // Adds an empty slot so the browse handler can write m_outputFileList[index] by
                // index.
                m_outputFileList.Add("");
            }
                         
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Integer division truncates: 2097152 gives 2, and 1572864 (1.5 MB) gives 1.
        /// </summary>
        private int ConvertBytesToMB(int imgFileSizeInBytes)
        {
            {
                return imgFileSizeInBytes / 1024 / 1024;
            }
        }

        /// <summary>
        /// Parses fileSizeTextBox as hex with a 0x prefix, as a decimal with a dot, or as plain
        /// digits. It scales the value by the unit combo (×1 bytes, ×1024 KB, ×1048576 MB) and
        /// writes bytes into imgFileSize. It returns false with error set on bad text, parse
        /// failure or out-of-range size.
        /// </summary>
        private bool ValidateFileSize(ref int imgFileSize, ref string error)
        {
            string tempStr = fileSizeTextBox.Text;

            Regex digitalRegExp = new Regex("^([0-9])[0-9]*$");
            Regex hexReqExp = new Regex("0[xX][0-9a-fA-F]+");
            Regex floatReqExp = new Regex("^([.]|[0-9])[0-9]*[.]*[0-9]+$"); //float number
             
            // The hex branch is chosen whenever the prefix appears, before the dot or digit
            // checks.
            if (tempStr.Contains("0x") || tempStr.Contains("0X"))
            {
                if (!hexReqExp.IsMatch(tempStr))
                {
                    error = "Invalid file size!";
                    return false;
                }

                // Drops the two prefix characters, since int.Parse with HexNumber does not accept
                // "0x". Example: "0x800" becomes "800" = 2048, and with KB that gives 2097152
                // bytes.
                tempStr = tempStr.Substring(2);
                try
                {
                    imgFileSize = int.Parse(tempStr, System.Globalization.NumberStyles.HexNumber);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    return false;
                }

                //convert the size to bytes
                if (sizeTypeComboBox.SelectedIndex != 0)
                {
                    //KB
                    if (sizeTypeComboBox.SelectedIndex==1)
                    {
                        imgFileSize = imgFileSize*1024;
                    }
                    //MB
                    else
                    {
                        imgFileSize = imgFileSize*1024*1024;
                    }
                }
            }
            //float number
            else if (tempStr.Contains("."))
            {
                // Fractions are only accepted for KB or MB; "1.5" with Bytes selected ends in the
                // "Invalid file size!" branch below.
                if (sizeTypeComboBox.SelectedIndex!= 0)
                {
                    if (!floatReqExp.IsMatch(tempStr))
                    {
                        error = "Invalid float number";
                        return false;
                    }
                    try
                    {
                        float floatSize = float.Parse(tempStr, System.Globalization.CultureInfo.InvariantCulture);
                        if (sizeTypeComboBox.SelectedIndex == 1)
                        {
                            floatSize = floatSize * 1024;
                        }
                        else
                        {
                            floatSize = floatSize * 1024 * 1024;
                        }

                        // Rounds up to whole bytes: "1.5" MB gives 1572864, and "0.001" KB gives
                        // 1.024, which becomes 2.
                        imgFileSize = (int)Math.Ceiling(floatSize);

                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                        return false;
                    }
                    

                }
                else
                {
                    error = "Invalid file size!";
                    return false;
                }
            }
            else if (digitalRegExp.IsMatch(tempStr))
            {
                try
                {
                    // Values above int.MaxValue throw OverflowException here, and its message
                    // becomes the error text.
                    imgFileSize = int.Parse(tempStr);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    return false;
                }

                if (sizeTypeComboBox.SelectedIndex != 0)
                {
                    //KB
                    if (sizeTypeComboBox.SelectedIndex == 1)
                    {
                        imgFileSize = imgFileSize * 1024;
                    }
                    //MB
                    else
                    {
                        imgFileSize = imgFileSize * 1024 * 1024;
                    }
                }
            }
            else
            {
                error = "Invalid file size!";
                return false;
            }

            // Both bounds are inclusive; with defaults, "2" MB (2097152) passes and "3" MB
            // (3145728) fails.
            if (imgFileSize >= m_minImgFileSizeInBytes && imgFileSize <= m_maxImgFileSizeInBytes)
            {
                return true;
            }
            else
            {
                error = "File size is not in range!";
                return false;
            }

        }

        /// <summary>
        /// Update the output path page
        /// </summary>
        public void UpdateOutputPage(ImageFile loadedImageFile)
        {
            // Workspace mode: one output per distinct flavor ID in the loaded image.
            m_isImgFile = false;
            // Must be set before GetAllFlavorIDs, which reads m_imgFile.ImgEntryList.
            m_imgFile = loadedImageFile;

            // For image-to-wsp conversion, identify the number of output workspace files with flavor ID, 
            // and output file text boxes for each flavor ID
            m_flavorIDList = this.GetAllFlavorIDs();
            m_numOfOutputFiles = m_flavorIDList.Count;

            // Back navigation returns to the image selection page in this mode.
            this.PrePageType = PageType.IMAGE;

            this.panel2.SuspendLayout();
            this.SuspendLayout();
            this.panel2.Controls.Clear();
            m_filePathTxtBoxList.Clear();
            m_brwsBtnList.Clear();
            m_outputFileList.Clear();
            // Only this overload clears the flavor dictionary, so paths from an earlier image
            // cannot linger under old flavor IDs.
            m_flvWspFilePathDic.Clear();

            int yPosIncrement = 30;
            for (int i = 0; i < m_numOfOutputFiles; i++)
            {
                Label label = new Label();
                TextBox txtBox = new TextBox();
                Button brwsButton = new Button();

                label.AutoSize = true;
                label.Location = new System.Drawing.Point(40, 30 + yPosIncrement * i);
                label.Name = "FileLabel";
                label.Size = new System.Drawing.Size(84, 13);

                int sizeOfBetweenLength = 20;

                if (m_isImgFile)
                {
                    label.Text = "Image file: ";
                }
                else
                {
                    // With several flavors each row shows its ID as eight hex digits so the user
                    // knows which workspace each path is for; a single flavor gets a plain label.
                    if (m_numOfOutputFiles > 1)
                    {
                        label.Text = "Workspace file [FlavorID: 0x" + m_flavorIDList[i].ToString("X8") + "]: ";
                        // Wider gap than the image-mode equivalent (110) to clear the longer
                        // flavor label.
                        sizeOfBetweenLength = 120;
                    }
                    else
                    {
                        label.Text = "Workspace file: ";
                    }

                }

                txtBox.Location = new System.Drawing.Point(label.Location.X + label.Width + sizeOfBetweenLength, label.Location.Y);
                txtBox.Name = "outputPathTextBox";
                txtBox.Size = new System.Drawing.Size(341, 20);
                txtBox.BackColor = System.Drawing.Color.White;
                txtBox.ReadOnly = true;
                txtBox.TabIndex = m_tabIndex++;
                m_filePathTxtBoxList.Add(txtBox);

                brwsButton.Location = new System.Drawing.Point(txtBox.Location.X + txtBox.Width + 20, txtBox.Location.Y - 3);
                brwsButton.Name = "browseButton";
                brwsButton.Size = new System.Drawing.Size(75, 23);
                brwsButton.TabIndex = m_tabIndex++;
                brwsButton.Text = "Browse";
                brwsButton.UseVisualStyleBackColor = true;
                brwsButton.Click += new EventHandler(this.brwsButton_Click);
                m_brwsBtnList.Add(brwsButton);

                panel2.Controls.Add(label);
                panel2.Controls.Add(txtBox);
                panel2.Controls.Add(brwsButton);

                m_outputFileList.Add("");
            }

            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The sender's position in m_brwsBtnList gives the row index used for every parallel list
        /// below.
        /// </summary>
        private void brwsButton_Click(object sender, EventArgs e)
        {
            Button tmpButton = (Button)sender;
            int index = m_brwsBtnList.IndexOf(tmpButton);

            SaveFileDialog saveWspFileDlg = new SaveFileDialog();

            if (m_isImgFile)
            {
                saveWspFileDlg.Filter = "Image files (*.img)|*.img";
                saveWspFileDlg.Title = "Save an Image File";
            }
            else
            {
                saveWspFileDlg.Filter = "Workspace files (*.qwsp)|*.qwsp";
                saveWspFileDlg.Title = "Save a Workspace File";
            }
            
            DialogResult result = saveWspFileDlg.ShowDialog();

            if (result == DialogResult.OK)
            {
                string selectedFileName = saveWspFileDlg.FileName;
                bool isFileUsed = false;

                // Rejects a path already shown in another row's box (exact, case-sensitive text
                // match); re-choosing the same row's own path is allowed.
                for (int i = 0; i < m_filePathTxtBoxList.Count; i++)
                {
                    if ((index != i) && (m_filePathTxtBoxList[i].Text == selectedFileName))
                    {
                        MessageBox.Show("This file has been set as an output. Please select another file.");
                        isFileUsed = true;
                        break;
                    }
                }

                if (!isFileUsed)
                {
                    // The list slot, the visible box and, in workspace mode, the dictionary are
                    // updated together so they stay consistent.
                    m_outputFileList[index] = selectedFileName;
                    m_filePathTxtBoxList[index].Text = selectedFileName;

                    if (!m_isImgFile)
                    {
                        // Add throws when the flavor already has a path from an earlier browse;
                        // the catch then overwrites that entry, so re-browsing a row replaces its
                        // path.
                        try
                        {
                            m_flvWspFilePathDic.Add(m_flavorIDList[index], selectedFileName);
                        }
                        catch (Exception)
                        {
                            m_flvWspFilePathDic[m_flavorIDList[index]] = selectedFileName;
                        }
                    }

                }
            }
            
        }
        
        /// <summary>
        /// Check that all output paths are set and, for an image file, that the file size is valid.
        /// </summary>
        public override bool ValidatePageInfo()
        {
            //Check whether all output paths have been defined or not.
            if (m_outputFileList.Count > 0)
            {
                int numOfOutput = 0;
                foreach (string outputFile in m_outputFileList)
                {
                    if (outputFile != "")
                    {
                        numOfOutput++;
                    }
                }

                if (numOfOutput < m_outputFileList.Count)
                {
                    MessageBox.Show("Please set output.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                else
                {
                    if (m_isImgFile)
                    {
                        string error = "";
                        int tempSize = 0;
                        if (ValidateFileSize(ref tempSize, ref error))
                        {
                            // The accepted size is committed only on success, so a failed check
                            // leaves ImgFileSize at its previous value.
                            m_imgFileSizeInBytes = tempSize;
                        }
                        else
                        {
                            MessageBox.Show(error, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
            }
            else
            {
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Collects distinct flavor IDs in first-seen order. Entries with IDs 5, 7, 5 give [5, 7].
        /// Requires m_imgFile to be set, else dereferencing it throws.
        /// </summary>
        public List<uint> GetAllFlavorIDs()
        {
            List<uint> flavorIDList = new List<uint>();

            foreach (ImgFileEntry entry in m_imgFile.ImgEntryList)
            {
                uint flavorID = entry.FlavorID;
                if (!flavorIDList.Contains(flavorID))
                {
                    flavorIDList.Add(flavorID);
                }
            }

            return flavorIDList;
        }
        #endregion
    }

    /// <summary>
    /// this is for the wizard summary page when converting an image file.
    /// </summary>
    public class SummaryPage : WizardPage
    {
        private Panel panel1;
        private TextBox summaryTxtbox;
        /// <summary>
        /// Only back navigation to the output page is set here.
        /// </summary>
        public SummaryPage()
        {
            m_pageType = PageType.SUMMARY;
            this.PrePageType = PageType.OUTPUTPATH;

            InitializeComponent();
        }

        /// <summary>
        /// Initialize the layout of the third set page controls
        /// </summary>
        private void InitializeComponent()
        {
            this.summaryTxtbox = new System.Windows.Forms.TextBox();
            this.panel1 = new Panel();

            this.panel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // summaryTxtbox
            //             
            this.summaryTxtbox.BackColor = System.Drawing.Color.White;
            this.summaryTxtbox.Dock = DockStyle.Fill;
            this.summaryTxtbox.Location = new System.Drawing.Point(0, 0);
            this.summaryTxtbox.Multiline = true;
            this.summaryTxtbox.Name = "summaryTxtbox";
            this.summaryTxtbox.ReadOnly = true;
            this.summaryTxtbox.Size = new System.Drawing.Size(916, 510);
            this.summaryTxtbox.TabIndex = 0;

            this.panel1.Controls.Add(this.summaryTxtbox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(916, 510);
            this.panel1.TabIndex = 1;

            // 
            // SummaryPage
            //             
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.Name = "SummaryPage";
            this.Size = new System.Drawing.Size(916, 510);

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces the whole summary text; the page does not build the message itself.
        /// </summary>
        public void UpdateSummaryMsg(string msg)
        {
            summaryTxtbox.Text = msg;
        }
    }
    /// <summary>
    /// this is for the image file conversion wizard start page.
    /// </summary>
    public class WizardStartPage : WizardPage
    {
        private RadioButton radioButton_toWsp;
        private RadioButton radioButton_toImg;
        private Label label1;
        private Panel panel1;
        /// <summary>
        /// Selected conversion direction: true for workspace-to-image. It starts true to match
        /// radioButton_toImg being checked initially.
        /// </summary>
        private bool m_convertFromWspToImage;

        public bool ConvertFromWspToImage
        {
            get { return m_convertFromWspToImage; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WizardStartPage()
        {
            InitializeComponent();

            m_pageType = PageType.START;
            NextPageType = PageType.WORKSPACE;
            m_convertFromWspToImage = true;
        }

        /// <summary>
        /// Initialize the layout of the first set page controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.radioButton_toWsp = new System.Windows.Forms.RadioButton();
            this.radioButton_toImg = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();

            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.radioButton_toWsp);
            this.panel1.Controls.Add(this.radioButton_toImg);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(645, 391);
            this.panel1.TabIndex = 0;
            // 
            // radioButton_toWsp
            // 
            this.radioButton_toWsp.AutoSize = true;
            this.radioButton_toWsp.Location = new System.Drawing.Point(129, 130);
            this.radioButton_toWsp.Name = "radioButton_toWsp";
            this.radioButton_toWsp.Size = new System.Drawing.Size(360, 17);
            this.radioButton_toWsp.TabIndex = 2;
            this.radioButton_toWsp.Text = "Extract workspace file(s) and ACDB file(s) from a MDM ACDB image file";
            this.radioButton_toWsp.UseVisualStyleBackColor = true;
            this.radioButton_toWsp.CheckedChanged += new System.EventHandler(this.radioButton_toWsp_CheckedChanged);
            // 
            // radioButton_toImg
            // 
            this.radioButton_toImg.AutoSize = true;
            this.radioButton_toImg.Checked = true;
            this.radioButton_toImg.Location = new System.Drawing.Point(129, 91);
            this.radioButton_toImg.Name = "radioButton_toImg";
            this.radioButton_toImg.Size = new System.Drawing.Size(278, 17);
            this.radioButton_toImg.TabIndex = 1;
            this.radioButton_toImg.TabStop = true;
            this.radioButton_toImg.Text = "Create a MDM ACDB image file from workspace file(s)";
            this.radioButton_toImg.UseVisualStyleBackColor = true;
            this.radioButton_toImg.CheckedChanged += new System.EventHandler(this.radioButton_toImg_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(46, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "What would you like to do?";
            // 
            // WizardStartPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panel1);
            this.Name = "WizardStartPage";

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #region Public Method
        /// <summary>
        /// Selecting image creation routes the wizard to workspace selection next.
        /// </summary>
        private void radioButton_toImg_CheckedChanged(object sender, EventArgs e)
        {
            m_convertFromWspToImage = true;
            NextPageType = PageType.WORKSPACE;
        }

        /// <summary>
        /// Selecting extraction routes the wizard to image selection next.
        /// </summary>
        private void radioButton_toWsp_CheckedChanged(object sender, EventArgs e)
        {
            m_convertFromWspToImage = false;
            NextPageType = PageType.IMAGE;
        }
        #endregion
    }
}
