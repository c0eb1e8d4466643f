namespace QACT_v3.OpenDspDesigners
{
    partial class ModuleDesignerForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okButtonPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.topInfoPanel = new System.Windows.Forms.Panel();
            this.topTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.topIDTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.topNameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_moduleListView = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.editModuleBtnPanel = new System.Windows.Forms.Panel();
            this.delModButton = new System.Windows.Forms.Button();
            this.addNewModButton = new System.Windows.Forms.Button();
            this.m_paramListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.editParamButnPanel = new System.Windows.Forms.Panel();
            this.okButtonPanel.SuspendLayout();
            this.topInfoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.editModuleBtnPanel.SuspendLayout();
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
            this.okButtonPanel.Size = new System.Drawing.Size(617, 56);
            this.okButtonPanel.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(268, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Please fill topology information and select modules for it.";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(491, 15);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.OKButton.Location = new System.Drawing.Point(383, 15);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // topInfoPanel
            // 
            this.topInfoPanel.Controls.Add(this.topTypeComboBox);
            this.topInfoPanel.Controls.Add(this.label3);
            this.topInfoPanel.Controls.Add(this.topIDTextBox);
            this.topInfoPanel.Controls.Add(this.label2);
            this.topInfoPanel.Controls.Add(this.topNameTextBox);
            this.topInfoPanel.Controls.Add(this.label1);
            this.topInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.topInfoPanel.Name = "topInfoPanel";
            this.topInfoPanel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.topInfoPanel.Size = new System.Drawing.Size(617, 110);
            this.topInfoPanel.TabIndex = 4;
            this.topInfoPanel.Visible = false;
            // 
            // topTypeComboBox
            // 
            this.topTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.topTypeComboBox.FormattingEnabled = true;
            this.topTypeComboBox.Items.AddRange(new object[] {
            "TX",
            "RX"});
            this.topTypeComboBox.Location = new System.Drawing.Point(146, 72);
            this.topTypeComboBox.Name = "topTypeComboBox";
            this.topTypeComboBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topTypeComboBox.Size = new System.Drawing.Size(201, 21);
            this.topTypeComboBox.TabIndex = 5;
            this.topTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.topTypeComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(41, 72);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label3.Size = new System.Drawing.Size(91, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "TopologyType:";
            // 
            // topIDTextBox
            // 
            this.topIDTextBox.Location = new System.Drawing.Point(146, 43);
            this.topIDTextBox.Name = "topIDTextBox";
            this.topIDTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topIDTextBox.Size = new System.Drawing.Size(201, 20);
            this.topIDTextBox.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(41, 46);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Topology ID:";
            // 
            // topNameTextBox
            // 
            this.topNameTextBox.Location = new System.Drawing.Point(146, 17);
            this.topNameTextBox.Name = "topNameTextBox";
            this.topNameTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topNameTextBox.Size = new System.Drawing.Size(201, 20);
            this.topNameTextBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(41, 20);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Topology Name:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.DarkGray;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 110);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_moduleListView);
            this.splitContainer1.Panel1.Controls.Add(this.editModuleBtnPanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_paramListView);
            this.splitContainer1.Panel2.Controls.Add(this.editParamButnPanel);
            this.splitContainer1.Size = new System.Drawing.Size(617, 447);
            this.splitContainer1.SplitterDistance = 306;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 5;
            // 
            // m_moduleListView
            // 
            this.m_moduleListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_moduleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.m_moduleListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_moduleListView.FullRowSelect = true;
            this.m_moduleListView.GridLines = true;
            this.m_moduleListView.Location = new System.Drawing.Point(0, 0);
            this.m_moduleListView.MultiSelect = false;
            this.m_moduleListView.Name = "m_moduleListView";
            this.m_moduleListView.ShowItemToolTips = true;
            this.m_moduleListView.Size = new System.Drawing.Size(306, 395);
            this.m_moduleListView.TabIndex = 3;
            this.m_moduleListView.UseCompatibleStateImageBehavior = false;
            this.m_moduleListView.View = System.Windows.Forms.View.Details;
            this.m_moduleListView.SelectedIndexChanged += new System.EventHandler(this.m_moduleListView_SelectedIndexChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Module";
            this.columnHeader3.Width = 200;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "ID";
            this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader4.Width = 85;
            // 
            // editModuleBtnPanel
            // 
            this.editModuleBtnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editModuleBtnPanel.Controls.Add(this.delModButton);
            this.editModuleBtnPanel.Controls.Add(this.addNewModButton);
            this.editModuleBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editModuleBtnPanel.Location = new System.Drawing.Point(0, 395);
            this.editModuleBtnPanel.Name = "editModuleBtnPanel";
            this.editModuleBtnPanel.Size = new System.Drawing.Size(306, 52);
            this.editModuleBtnPanel.TabIndex = 0;
            // 
            // delModButton
            // 
            this.delModButton.Enabled = false;
            this.delModButton.Location = new System.Drawing.Point(156, 12);
            this.delModButton.Name = "delModButton";
            this.delModButton.Size = new System.Drawing.Size(60, 23);
            this.delModButton.TabIndex = 3;
            this.delModButton.Text = "Delete -";
            this.delModButton.UseVisualStyleBackColor = true;
            this.delModButton.Click += new System.EventHandler(this.delModButton_Click);
            // 
            // addNewModButton
            // 
            this.addNewModButton.Location = new System.Drawing.Point(77, 12);
            this.addNewModButton.Name = "addNewModButton";
            this.addNewModButton.Size = new System.Drawing.Size(60, 23);
            this.addNewModButton.TabIndex = 2;
            this.addNewModButton.Text = "Add +";
            this.addNewModButton.UseVisualStyleBackColor = true;
            this.addNewModButton.Click += new System.EventHandler(this.addNewModButton_Click);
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
            this.m_paramListView.Name = "m_paramListView";
            this.m_paramListView.ShowItemToolTips = true;
            this.m_paramListView.Size = new System.Drawing.Size(305, 395);
            this.m_paramListView.TabIndex = 2;
            this.m_paramListView.UseCompatibleStateImageBehavior = false;
            this.m_paramListView.View = System.Windows.Forms.View.Details;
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
            // editParamButnPanel
            // 
            this.editParamButnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editParamButnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editParamButnPanel.Location = new System.Drawing.Point(0, 395);
            this.editParamButnPanel.Name = "editParamButnPanel";
            this.editParamButnPanel.Size = new System.Drawing.Size(305, 52);
            this.editParamButnPanel.TabIndex = 1;
            this.editParamButnPanel.Visible = false;
            // 
            // ModuleDesignerForm
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(617, 613);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.topInfoPanel);
            this.Controls.Add(this.okButtonPanel);
            this.Name = "ModuleDesignerForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Module Designer";
            this.Shown += new System.EventHandler(this.ModuleDesignerForm_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ModuleDesigner_HelpRequested);
            this.okButtonPanel.ResumeLayout(false);
            this.okButtonPanel.PerformLayout();
            this.topInfoPanel.ResumeLayout(false);
            this.topInfoPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.editModuleBtnPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel okButtonPanel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Panel topInfoPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView m_moduleListView;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Panel editModuleBtnPanel;
        private System.Windows.Forms.Button delModButton;
        private System.Windows.Forms.Button addNewModButton;
        private System.Windows.Forms.ListView m_paramListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Panel editParamButnPanel;
        private System.Windows.Forms.TextBox topNameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox topIDTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox topTypeComboBox;
        private System.Windows.Forms.Label label4;
    }
}
