namespace QACT_v3.OpenDspDesigners
{
    partial class AddTopologyDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.topologyInfoPanel = new System.Windows.Forms.Panel();
            this.topTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.topIDTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.topNameTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.okButtonPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.editModuleBtnPanel = new System.Windows.Forms.Panel();
            this.delModButton = new System.Windows.Forms.Button();
            this.addModButton = new System.Windows.Forms.Button();
            this.m_moduleListView = new System.Windows.Forms.ListView();
            this.moduleName = new System.Windows.Forms.ColumnHeader();
            this.moduleID = new System.Windows.Forms.ColumnHeader();
            this.instanceID = new System.Windows.Forms.ColumnHeader();
            this.paramlistView = new System.Windows.Forms.ListView();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.topologyInfoPanel.SuspendLayout();
            this.okButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.editModuleBtnPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // topologyInfoPanel
            // 
            this.topologyInfoPanel.Controls.Add(this.topTypeComboBox);
            this.topologyInfoPanel.Controls.Add(this.label3);
            this.topologyInfoPanel.Controls.Add(this.topIDTextBox);
            this.topologyInfoPanel.Controls.Add(this.label2);
            this.topologyInfoPanel.Controls.Add(this.topNameTextBox);
            this.topologyInfoPanel.Controls.Add(this.label1);
            this.topologyInfoPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topologyInfoPanel.Location = new System.Drawing.Point(0, 0);
            this.topologyInfoPanel.Name = "topologyInfoPanel";
            this.topologyInfoPanel.Size = new System.Drawing.Size(644, 89);
            this.topologyInfoPanel.TabIndex = 0;
            // 
            // topTypeComboBox
            // 
            this.topTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.topTypeComboBox.FormattingEnabled = true;
            this.topTypeComboBox.Items.AddRange(new object[] {
            "TX",
            "RX"});
            this.topTypeComboBox.Location = new System.Drawing.Point(127, 65);
            this.topTypeComboBox.Name = "topTypeComboBox";
            this.topTypeComboBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topTypeComboBox.Size = new System.Drawing.Size(201, 21);
            this.topTypeComboBox.TabIndex = 11;
            this.topTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.topTypeComboBox_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(22, 65);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label3.Size = new System.Drawing.Size(91, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "TopologyType:";
            // 
            // topIDTextBox
            // 
            this.topIDTextBox.Location = new System.Drawing.Point(127, 36);
            this.topIDTextBox.Name = "topIDTextBox";
            this.topIDTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topIDTextBox.Size = new System.Drawing.Size(201, 20);
            this.topIDTextBox.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(22, 39);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Topology ID:";
            // 
            // topNameTextBox
            // 
            this.topNameTextBox.Location = new System.Drawing.Point(127, 10);
            this.topNameTextBox.Name = "topNameTextBox";
            this.topNameTextBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.topNameTextBox.Size = new System.Drawing.Size(201, 20);
            this.topNameTextBox.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(22, 13);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label1.Size = new System.Drawing.Size(99, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Topology Name:";
            // 
            // okButtonPanel
            // 
            this.okButtonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.okButtonPanel.Controls.Add(this.label4);
            this.okButtonPanel.Controls.Add(this.cancelButton);
            this.okButtonPanel.Controls.Add(this.OKButton);
            this.okButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButtonPanel.Location = new System.Drawing.Point(0, 346);
            this.okButtonPanel.Name = "okButtonPanel";
            this.okButtonPanel.Size = new System.Drawing.Size(644, 56);
            this.okButtonPanel.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(255, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Please fill topology information and add modules to it.";
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(518, 15);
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
            this.OKButton.Location = new System.Drawing.Point(410, 15);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 89);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.editModuleBtnPanel);
            this.splitContainer1.Panel1.Controls.Add(this.m_moduleListView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.paramlistView);
            this.splitContainer1.Size = new System.Drawing.Size(644, 257);
            this.splitContainer1.SplitterDistance = 214;
            this.splitContainer1.TabIndex = 4;
            // 
            // editModuleBtnPanel
            // 
            this.editModuleBtnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editModuleBtnPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.editModuleBtnPanel.Controls.Add(this.delModButton);
            this.editModuleBtnPanel.Controls.Add(this.addModButton);
            this.editModuleBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editModuleBtnPanel.Location = new System.Drawing.Point(0, 205);
            this.editModuleBtnPanel.Name = "editModuleBtnPanel";
            this.editModuleBtnPanel.Size = new System.Drawing.Size(214, 52);
            this.editModuleBtnPanel.TabIndex = 12;
            // 
            // delModButton
            // 
            this.delModButton.Enabled = false;
            this.delModButton.Location = new System.Drawing.Point(151, 12);
            this.delModButton.Name = "delModButton";
            this.delModButton.Size = new System.Drawing.Size(60, 23);
            this.delModButton.TabIndex = 3;
            this.delModButton.Text = "Delete -";
            this.delModButton.UseVisualStyleBackColor = true;
            this.delModButton.Click += new System.EventHandler(this.delModButton_Click);
            // 
            // addModButton
            // 
            this.addModButton.Location = new System.Drawing.Point(77, 12);
            this.addModButton.Name = "addModButton";
            this.addModButton.Size = new System.Drawing.Size(60, 23);
            this.addModButton.TabIndex = 2;
            this.addModButton.Text = "Add +";
            this.addModButton.UseVisualStyleBackColor = true;
            this.addModButton.Click += new System.EventHandler(this.addNewModButton_Click);
            // 
            // m_moduleListView
            // 
            this.m_moduleListView.Alignment = System.Windows.Forms.ListViewAlignment.SnapToGrid;
            this.m_moduleListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_moduleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.moduleName,
            this.moduleID,
            this.instanceID});
            this.m_moduleListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_moduleListView.FullRowSelect = true;
            this.m_moduleListView.GridLines = true;
            this.m_moduleListView.Location = new System.Drawing.Point(0, 0);
            this.m_moduleListView.MultiSelect = false;
            this.m_moduleListView.Name = "m_moduleListView";
            this.m_moduleListView.ShowItemToolTips = true;
            this.m_moduleListView.Size = new System.Drawing.Size(214, 257);
            this.m_moduleListView.TabIndex = 11;
            this.m_moduleListView.UseCompatibleStateImageBehavior = false;
            this.m_moduleListView.View = System.Windows.Forms.View.Details;
            this.m_moduleListView.SelectedIndexChanged += new System.EventHandler(this.m_moduleListView_SelectedIndexChanged);
            // 
            // moduleName
            // 
            this.moduleName.Text = "Module";
            this.moduleName.Width = 200;
            // 
            // moduleID
            // 
            this.moduleID.Text = "ID";
            this.moduleID.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.moduleID.Width = 85;
            // 
            // instanceID
            // 
            this.instanceID.Text = "Instance ID";
            this.instanceID.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.instanceID.Width = 85;
            // 
            // paramlistView
            // 
            this.paramlistView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.paramlistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader5,
            this.columnHeader6});
            this.paramlistView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paramlistView.FullRowSelect = true;
            this.paramlistView.GridLines = true;
            this.paramlistView.Location = new System.Drawing.Point(0, 0);
            this.paramlistView.Name = "paramlistView";
            this.paramlistView.ShowItemToolTips = true;
            this.paramlistView.Size = new System.Drawing.Size(426, 257);
            this.paramlistView.TabIndex = 11;
            this.paramlistView.UseCompatibleStateImageBehavior = false;
            this.paramlistView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Parameter";
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "ID";
            this.columnHeader6.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader6.Width = 166;
            // 
            // AddTopologyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(644, 402);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.okButtonPanel);
            this.Controls.Add(this.topologyInfoPanel);
            this.Name = "AddTopologyDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Topology";
            this.topologyInfoPanel.ResumeLayout(false);
            this.topologyInfoPanel.PerformLayout();
            this.okButtonPanel.ResumeLayout(false);
            this.okButtonPanel.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.editModuleBtnPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel topologyInfoPanel;
        private System.Windows.Forms.ComboBox topTypeComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox topIDTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox topNameTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel okButtonPanel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel editModuleBtnPanel;
        private System.Windows.Forms.Button delModButton;
        private System.Windows.Forms.Button addModButton;
        private System.Windows.Forms.ListView m_moduleListView;
        private System.Windows.Forms.ColumnHeader moduleName;
        private System.Windows.Forms.ColumnHeader moduleID;
        private System.Windows.Forms.ColumnHeader instanceID;
        private System.Windows.Forms.ListView paramlistView;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
    }
}
