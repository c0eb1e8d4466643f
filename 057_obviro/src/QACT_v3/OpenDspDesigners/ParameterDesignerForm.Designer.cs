namespace QACT_v3.OpenDspDesigners
{
    partial class ParameterDesignerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.okButtonPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.addModPanel = new System.Windows.Forms.Panel();
            this.m_modIDTxtBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_modNameTxtBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_paramListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.editParamBtnPanel = new System.Windows.Forms.Panel();
            this.editButton = new System.Windows.Forms.Button();
            this.delParamButton = new System.Windows.Forms.Button();
            this.addParamButton = new System.Windows.Forms.Button();
            this.m_dataMemberlistView = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.editDataButPanel = new System.Windows.Forms.Panel();
            this.insertButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.doneButton = new System.Windows.Forms.Button();
            this.delDataMembButton = new System.Windows.Forms.Button();
            this.addDataMembButton = new System.Windows.Forms.Button();
            this.okButtonPanel.SuspendLayout();
            this.addModPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.editParamBtnPanel.SuspendLayout();
            this.editDataButPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButtonPanel
            // 
            this.okButtonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.okButtonPanel.Controls.Add(this.label4);
            this.okButtonPanel.Controls.Add(this.cancelButton);
            this.okButtonPanel.Controls.Add(this.OKButton);
            this.okButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButtonPanel.Location = new System.Drawing.Point(0, 557);
            this.okButtonPanel.Name = "okButtonPanel";
            this.okButtonPanel.Size = new System.Drawing.Size(991, 56);
            this.okButtonPanel.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(285, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Please fill module name and ID and select parameters for it.";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(865, 15);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Location = new System.Drawing.Point(757, 15);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // addModPanel
            // 
            this.addModPanel.Controls.Add(this.m_modIDTxtBox);
            this.addModPanel.Controls.Add(this.label2);
            this.addModPanel.Controls.Add(this.m_modNameTxtBox);
            this.addModPanel.Controls.Add(this.label1);
            this.addModPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.addModPanel.Location = new System.Drawing.Point(0, 0);
            this.addModPanel.Name = "addModPanel";
            this.addModPanel.Size = new System.Drawing.Size(991, 99);
            this.addModPanel.TabIndex = 4;
            this.addModPanel.Visible = false;
            // 
            // m_modIDTxtBox
            // 
            this.m_modIDTxtBox.Location = new System.Drawing.Point(156, 53);
            this.m_modIDTxtBox.Name = "m_modIDTxtBox";
            this.m_modIDTxtBox.Size = new System.Drawing.Size(203, 20);
            this.m_modIDTxtBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(65, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Module ID: ";
            // 
            // m_modNameTxtBox
            // 
            this.m_modNameTxtBox.Location = new System.Drawing.Point(156, 24);
            this.m_modNameTxtBox.Name = "m_modNameTxtBox";
            this.m_modNameTxtBox.Size = new System.Drawing.Size(203, 20);
            this.m_modNameTxtBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(65, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Module Name: ";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.DarkGray;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 99);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_paramListView);
            this.splitContainer1.Panel1.Controls.Add(this.editParamBtnPanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_dataMemberlistView);
            this.splitContainer1.Panel2.Controls.Add(this.editDataButPanel);
            this.splitContainer1.Size = new System.Drawing.Size(991, 458);
            this.splitContainer1.SplitterDistance = 301;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 5;
            // 
            // m_paramListView
            // 
            this.m_paramListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_paramListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.m_paramListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_paramListView.FullRowSelect = true;
            this.m_paramListView.GridLines = true;
            this.m_paramListView.Location = new System.Drawing.Point(0, 0);
            this.m_paramListView.MultiSelect = false;
            this.m_paramListView.Name = "m_paramListView";
            this.m_paramListView.ShowItemToolTips = true;
            this.m_paramListView.Size = new System.Drawing.Size(301, 406);
            this.m_paramListView.TabIndex = 3;
            this.m_paramListView.UseCompatibleStateImageBehavior = false;
            this.m_paramListView.View = System.Windows.Forms.View.Details;
            this.m_paramListView.SelectedIndexChanged += new System.EventHandler(this.m_paramListView_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Parameter";
            this.columnHeader1.Width = 200;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ID";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader2.Width = 85;
            // 
            // editParamBtnPanel
            // 
            this.editParamBtnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editParamBtnPanel.Controls.Add(this.editButton);
            this.editParamBtnPanel.Controls.Add(this.delParamButton);
            this.editParamBtnPanel.Controls.Add(this.addParamButton);
            this.editParamBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editParamBtnPanel.Location = new System.Drawing.Point(0, 406);
            this.editParamBtnPanel.Name = "editParamBtnPanel";
            this.editParamBtnPanel.Size = new System.Drawing.Size(301, 52);
            this.editParamBtnPanel.TabIndex = 0;
            // 
            // editButton
            // 
            this.editButton.Enabled = false;
            this.editButton.Location = new System.Drawing.Point(200, 12);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(60, 23);
            this.editButton.TabIndex = 4;
            this.editButton.Text = "Edit";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // delParamButton
            // 
            this.delParamButton.Enabled = false;
            this.delParamButton.Location = new System.Drawing.Point(111, 12);
            this.delParamButton.Name = "delParamButton";
            this.delParamButton.Size = new System.Drawing.Size(60, 23);
            this.delParamButton.TabIndex = 3;
            this.delParamButton.Text = "Delete -";
            this.delParamButton.UseVisualStyleBackColor = true;
            this.delParamButton.Click += new System.EventHandler(this.delParamButton_Click);
            // 
            // addParamButton
            // 
            this.addParamButton.Location = new System.Drawing.Point(25, 11);
            this.addParamButton.Name = "addParamButton";
            this.addParamButton.Size = new System.Drawing.Size(60, 23);
            this.addParamButton.TabIndex = 2;
            this.addParamButton.Text = "Add +";
            this.addParamButton.UseVisualStyleBackColor = true;
            this.addParamButton.Click += new System.EventHandler(this.addParamButton_Click);
            // 
            // m_dataMemberlistView
            // 
            this.m_dataMemberlistView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_dataMemberlistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8});
            this.m_dataMemberlistView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_dataMemberlistView.FullRowSelect = true;
            this.m_dataMemberlistView.GridLines = true;
            this.m_dataMemberlistView.Location = new System.Drawing.Point(0, 0);
            this.m_dataMemberlistView.MultiSelect = false;
            this.m_dataMemberlistView.Name = "m_dataMemberlistView";
            this.m_dataMemberlistView.ShowItemToolTips = true;
            this.m_dataMemberlistView.Size = new System.Drawing.Size(684, 406);
            this.m_dataMemberlistView.TabIndex = 3;
            this.m_dataMemberlistView.UseCompatibleStateImageBehavior = false;
            this.m_dataMemberlistView.View = System.Windows.Forms.View.Details;
            this.m_dataMemberlistView.SelectedIndexChanged += new System.EventHandler(this.m_dataMemberlistView_SelectedIndexChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Byte Offset";
            this.columnHeader3.Width = 70;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Type";
            this.columnHeader4.Width = 85;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Name";
            this.columnHeader5.Width = 200;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Default Value";
            this.columnHeader6.Width = 110;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Min";
            this.columnHeader7.Width = 100;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Max";
            this.columnHeader8.Width = 100;
            // 
            // editDataButPanel
            // 
            this.editDataButPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editDataButPanel.Controls.Add(this.insertButton);
            this.editDataButPanel.Controls.Add(this.label3);
            this.editDataButPanel.Controls.Add(this.doneButton);
            this.editDataButPanel.Controls.Add(this.delDataMembButton);
            this.editDataButPanel.Controls.Add(this.addDataMembButton);
            this.editDataButPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editDataButPanel.Location = new System.Drawing.Point(0, 406);
            this.editDataButPanel.Name = "editDataButPanel";
            this.editDataButPanel.Size = new System.Drawing.Size(684, 52);
            this.editDataButPanel.TabIndex = 1;
            this.editDataButPanel.Visible = false;
            // 
            // insertButton
            // 
            this.insertButton.Enabled = false;
            this.insertButton.Location = new System.Drawing.Point(102, 12);
            this.insertButton.Name = "insertButton";
            this.insertButton.Size = new System.Drawing.Size(60, 23);
            this.insertButton.TabIndex = 8;
            this.insertButton.Text = "Insert";
            this.insertButton.UseVisualStyleBackColor = true;
            this.insertButton.Click += new System.EventHandler(this.insertButton_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.Location = new System.Drawing.Point(462, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(211, 27);
            this.label3.TabIndex = 7;
            this.label3.Text = "After click 'Done', padding variables named 'reserved' will be added automatically.";
            // 
            // doneButton
            // 
            this.doneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.doneButton.Location = new System.Drawing.Point(393, 12);
            this.doneButton.Name = "doneButton";
            this.doneButton.Size = new System.Drawing.Size(60, 23);
            this.doneButton.TabIndex = 6;
            this.doneButton.Text = "Done";
            this.doneButton.UseVisualStyleBackColor = true;
            this.doneButton.Click += new System.EventHandler(this.doneButton_Click);
            // 
            // delDataMembButton
            // 
            this.delDataMembButton.Location = new System.Drawing.Point(168, 12);
            this.delDataMembButton.Name = "delDataMembButton";
            this.delDataMembButton.Size = new System.Drawing.Size(60, 23);
            this.delDataMembButton.TabIndex = 5;
            this.delDataMembButton.Text = "Delete -";
            this.delDataMembButton.UseVisualStyleBackColor = true;
            this.delDataMembButton.Click += new System.EventHandler(this.delDataMembButton_Click);
            // 
            // addDataMembButton
            // 
            this.addDataMembButton.Location = new System.Drawing.Point(36, 12);
            this.addDataMembButton.Name = "addDataMembButton";
            this.addDataMembButton.Size = new System.Drawing.Size(60, 23);
            this.addDataMembButton.TabIndex = 4;
            this.addDataMembButton.Text = "Add +";
            this.addDataMembButton.UseVisualStyleBackColor = true;
            this.addDataMembButton.Click += new System.EventHandler(this.addDataMembButton_Click);
            // 
            // ParameterDesignerForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(991, 613);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.addModPanel);
            this.Controls.Add(this.okButtonPanel);
            this.Name = "ParameterDesignerForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Parameter Designer";
            this.Shown += new System.EventHandler(this.ParameterDesignerForm_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ParameterDesigner_HelpRequested);
            this.okButtonPanel.ResumeLayout(false);
            this.okButtonPanel.PerformLayout();
            this.addModPanel.ResumeLayout(false);
            this.addModPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.editParamBtnPanel.ResumeLayout(false);
            this.editDataButPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel okButtonPanel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel addModPanel;
        private System.Windows.Forms.TextBox m_modIDTxtBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_modNameTxtBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView m_paramListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Panel editParamBtnPanel;
        private System.Windows.Forms.Button delParamButton;
        private System.Windows.Forms.Button addParamButton;
        private System.Windows.Forms.ListView m_dataMemberlistView;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.Panel editDataButPanel;
        private System.Windows.Forms.Button delDataMembButton;
        private System.Windows.Forms.Button addDataMembButton;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.ColumnHeader columnHeader8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button doneButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button insertButton;
        private System.Windows.Forms.Button editButton;
    }
}
