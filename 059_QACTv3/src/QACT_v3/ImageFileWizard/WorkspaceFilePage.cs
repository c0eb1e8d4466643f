/*
 * Collects one or more workspace file paths (*.qwsp) for a wizard, one row of label, read-only
 * text box and Browse button per file. Four parallel lists hold each row's label, text box, browse
 * button and chosen path, all at the same index. The constructor registers the designer-built
 * first row at index 0 with an empty path. Add appends a row under the last one and moves the
 * Add/Remove buttons below it, and Remove drops the last row. ValidatePageInfo passes only when at
 * least one row has a path, and then sets the next page to CONFIG.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QACT_v3.ImageFileWizard;
using QACT.ConversionWizard;

namespace QACT_v3.ImageFileWizard
{
    public class WorkspaceFilePage : WizardPage
    {
        private Panel panel1;
        private Label label1;
        private Button browseButton;
        private TextBox wspPathTextBox;
        private Button ImportMoreButton;
        private Label wspFileLabel;
        /// <summary>
        /// Tab-order counter for rows added at run time; starts at the field default 0, goes up
        /// four per added row and down two per removal.
        /// </summary>
        private int m_tabIndex;

        /// <summary>
        /// One path per row, indexed like the three control lists; "" marks a row whose file has
        /// not been chosen yet. The public getter returns this same list, so callers also see the
        /// empty entries.
        /// </summary>
        private List<string> m_importedWspPathList;
        public List<string> ImportedWspPathList
        {
            get { return m_importedWspPathList; }
        }

        /// <summary>
        /// These lists and m_importedWspPathList must always grow and shrink together, since
        /// handlers find a row by a button's index and then use that index in the others.
        /// </summary>
        private List<Label> m_wspFileLabelList;
        private List<TextBox> m_wspFileTxtboxList;

        private Button removeButton;
        private List<Button> m_wspBrowseBtnList;

        public WorkspaceFilePage()
        {
            m_pageType = PageType.WORKSPACE;
            m_importedWspPathList = new List<string>();
            m_wspFileLabelList = new List<Label>();
            m_wspFileTxtboxList = new List<TextBox>();
            m_wspBrowseBtnList = new List<Button>();
            InitializeComponent();
            // Registration has to follow InitializeComponent, because the designer fields are null
            // until it runs.
            m_importedWspPathList.Add("");
            m_wspFileLabelList.Add(wspFileLabel);
            m_wspFileTxtboxList.Add(wspPathTextBox);
            m_wspBrowseBtnList.Add(browseButton); 
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.ImportMoreButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.wspPathTextBox = new System.Windows.Forms.TextBox();
            this.wspFileLabel = new System.Windows.Forms.Label();
            this.removeButton = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.removeButton);
            this.panel1.Controls.Add(this.ImportMoreButton);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.browseButton);
            this.panel1.Controls.Add(this.wspPathTextBox);
            this.panel1.Controls.Add(this.wspFileLabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(637, 391);
            this.panel1.TabIndex = 0;
            // 
            // ImportMoreButton
            // 
            this.ImportMoreButton.Enabled = false;
            this.ImportMoreButton.Location = new System.Drawing.Point(470, 91);
            this.ImportMoreButton.Name = "ImportMoreButton";
            this.ImportMoreButton.Size = new System.Drawing.Size(58, 23);
            this.ImportMoreButton.TabIndex = 3;
            this.ImportMoreButton.Text = "Add";
            this.ImportMoreButton.UseVisualStyleBackColor = true;
            this.ImportMoreButton.Click += new System.EventHandler(this.ImportMoreButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(15, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(213, 15);
            this.label1.TabIndex = 100;
            this.label1.Text = "Please import workspace file(s):";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(511, 54);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // wspPathTextBox
            // 
            this.wspPathTextBox.Location = new System.Drawing.Point(140, 56);
            this.wspPathTextBox.Name = "wspPathTextBox";
            this.wspPathTextBox.Size = new System.Drawing.Size(341, 20);
            this.wspPathTextBox.TabIndex = 1;
            this.wspPathTextBox.TextChanged += new System.EventHandler(this.wspPathTextBox_TextChanged);
            this.wspPathTextBox.Enabled = false;
            this.wspPathTextBox.BackColor = System.Drawing.Color.White;

            // 
            // wspFileLabel
            // 
            this.wspFileLabel.AutoSize = true;
            this.wspFileLabel.Location = new System.Drawing.Point(49, 60);
            this.wspFileLabel.Name = "wspFileLabel";
            this.wspFileLabel.Size = new System.Drawing.Size(84, 13);
            this.wspFileLabel.TabIndex = 101;
            this.wspFileLabel.Text = "Workspace File:";
            // 
            // removeButton
            // 
            this.removeButton.Enabled = false;
            this.removeButton.Location = new System.Drawing.Point(528, 91);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(58, 23);
            this.removeButton.TabIndex = 102;
            this.removeButton.Text = "Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // WorkspaceFilePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.panel1);
            this.Name = "WorkspaceFilePage";
            this.Size = new System.Drawing.Size(637, 391);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            ImportMoreButton.Visible = false;
            removeButton.Visible = false;
        }

        /// <summary>
        /// Each new row is placed 20 px (dis) under the previous row's matching control. Example
        /// with the designer row: label Y = 60 + 13 + 20 = 93, text box Y = 56 + 20 + 20 = 96,
        /// button Y = 54 + 23 + 20 = 97, then Add/Remove go to 97 + 23 + 20 = 140.
        /// </summary>
        private void AddANewWorkSpaceImportTextBoxAndBrowseBtn()
        {

            int cnt = m_wspFileLabelList.Count - 1;
            int dis = 20;
            Label label2 = new Label();
            TextBox txtBox = new TextBox();
            Button button = new Button();
            panel1.SuspendLayout();
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(m_wspFileLabelList[cnt].Location.X, m_wspFileLabelList[cnt].Location.Y + m_wspFileLabelList[cnt].Height + dis);
            // Names repeat those of the first row, so rows are told apart by list index, never by
            // Name.
            label2.Name = "wspFileLabel";
            label2.Size = new System.Drawing.Size(84, 13);
            label2.Text = "Workspace File:";
            this.m_wspFileLabelList.Add(label2);
            // 
            // txtBox;
            // 
            txtBox.Location = new System.Drawing.Point(m_wspFileTxtboxList[cnt].Location.X, m_wspFileTxtboxList[cnt].Location.Y + m_wspFileTxtboxList[cnt].Height + dis);
            txtBox.Name = "wspPathTextBox";
            txtBox.Size = new System.Drawing.Size(341, 20);
            txtBox.TabIndex = this.m_tabIndex++;
            // All rows share one TextChanged and one Click handler; browseButton_Click maps the
            // sender back to its row with IndexOf.
            txtBox.TextChanged += new System.EventHandler(this.wspPathTextBox_TextChanged);
            // Disabled so a path can only come from the Browse dialog; the white BackColor keeps
            // it looking like an input field.
            txtBox.Enabled = false;
            txtBox.BackColor = System.Drawing.Color.White;
            this.m_wspFileTxtboxList.Add(txtBox);
            // 
            // button
            // 
            button.Location = new System.Drawing.Point(m_wspBrowseBtnList[cnt].Location.X, m_wspBrowseBtnList[cnt].Location.Y + m_wspBrowseBtnList[cnt].Height + dis);
            button.Name = "browseButton";
            button.Size = new System.Drawing.Size(75, 23);
            button.TabIndex = this.m_tabIndex++;
            button.Text = "Browse";
            button.UseVisualStyleBackColor = true;
            button.Click += new System.EventHandler(this.browseButton_Click);
            this.m_wspBrowseBtnList.Add(button);
            // 
            // ImportMoreButton
            // 
            this.ImportMoreButton.TabIndex = this.m_tabIndex++;
            ImportMoreButton.Location = new System.Drawing.Point(470, button.Location.Y + button.Height + dis);
            // 
            // removeButton
            // 
            this.removeButton.TabIndex = this.m_tabIndex++;
            removeButton.Location = new System.Drawing.Point(528, button.Location.Y + button.Height + dis);

            panel1.Controls.Add(label2);
            panel1.Controls.Add(txtBox);
            panel1.Controls.Add(button);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            // The empty path keeps the path list the same length as the control lists.
            m_importedWspPathList.Add("");
        }

        /// <summary>
        /// Cancelling the dialog changes nothing. The duplicate check skips the button's own row,
        /// so choosing the same file again for that row is accepted, and paths are compared by
        /// exact, case-sensitive string equality.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            int btnPos = m_wspBrowseBtnList.IndexOf(button);
            OpenFileDialog wspOpenDialog = new OpenFileDialog();
            wspOpenDialog.Filter = "Workspace files (*.qwsp)|*.qwsp";
            wspOpenDialog.Title = "Open A Workspace File";

            DialogResult result = wspOpenDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string filepath = wspOpenDialog.FileName;
                bool isOpended = false;
                for(int i=0; i<m_importedWspPathList.Count;i++)
				{
                    if (i != btnPos)
                    {
                        if (m_importedWspPathList[i] == filepath)
                        {
                            MessageBox.Show("This workspace file has been imported. Please select another file.");
                            isOpended = true;
                            break;
                        }
                    }
				}
                if (!isOpended)
                {
                    // Setting Text raises TextChanged, which is what enables the Add button.
                    m_importedWspPathList[btnPos] = filepath;
                    m_wspFileTxtboxList[btnPos].Text = filepath;
                }
            }
        }

        private void ImportMoreButton_Click(object sender, EventArgs e)
        {
            AddANewWorkSpaceImportTextBoxAndBrowseBtn();
            if (!removeButton.Enabled)
            {
                removeButton.Enabled = true;
            }
        }

        /// <summary>
        /// Once enabled, the Add button is not disabled again by this class.
        /// </summary>
        private void wspPathTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!ImportMoreButton.Enabled)
            {
                ImportMoreButton.Enabled = true;
            }
        }

        /// <summary>
        /// Empty rows are not counted. Example: ["", "a.qwsp"] gives one non-empty path and returns
        /// true; ["", ""] shows the warning and returns false. An empty list returns false without
        /// a message.
        /// </summary>
        public override bool ValidatePageInfo()
        {
            if (m_importedWspPathList.Count > 0)
            {
                int nonEmptyFileCount = 0;
                foreach (string path in m_importedWspPathList)
                {
                    if (path != "")
                    {
                        nonEmptyFileCount++;
                    }
                }
                if (nonEmptyFileCount == 0)
                {
                    MessageBox.Show("Please import at least one workspace file.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                NextPageType = PageType.CONFIG;
            }
            else
            {
                return false;
            }

            return true;
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // Only the last row is removed, and the same index is taken out of all four lists so
            // they stay aligned.
            int cnt = m_wspBrowseBtnList.Count - 1;
            panel1.Controls.Remove(m_wspBrowseBtnList[cnt]);
            m_wspBrowseBtnList.RemoveAt(cnt);
            panel1.Controls.Remove(m_wspFileTxtboxList[cnt]);
            m_wspFileTxtboxList.RemoveAt(cnt);
            panel1.Controls.Remove(m_wspFileLabelList[cnt]);
            m_wspFileLabelList.RemoveAt(cnt);
            m_importedWspPathList.RemoveAt(cnt);


            // With one row left, Remove is disabled, so the designer's first row is never removed.
            if (m_wspBrowseBtnList.Count == 1)
            {
                removeButton.Enabled = false;
            }

            // The action buttons move back to 20 px under the new last Browse button.
            Button btn = m_wspBrowseBtnList[m_wspBrowseBtnList.Count - 1];
            ImportMoreButton.TabIndex = this.m_tabIndex--;
            ImportMoreButton.Location = new System.Drawing.Point(470, btn.Location.Y + btn.Height + 20);
            removeButton.TabIndex = this.m_tabIndex--;
            removeButton.Location = new System.Drawing.Point(528, btn.Location.Y + btn.Height + 20);

        }
    }
}
