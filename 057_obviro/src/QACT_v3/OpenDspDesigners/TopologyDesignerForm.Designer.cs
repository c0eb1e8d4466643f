namespace QACT_v3.OpenDspDesigners
{
    partial class TopologyDesignerForm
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_topologyListView = new System.Windows.Forms.ListView();
            this.topologyName = new System.Windows.Forms.ColumnHeader();
            this.topologyID = new System.Windows.Forms.ColumnHeader();
            this.topologyType = new System.Windows.Forms.ColumnHeader();
            this.editTopologyBtnPanel = new System.Windows.Forms.Panel();
            this.delTopButton = new System.Windows.Forms.Button();
            this.addTopButton = new System.Windows.Forms.Button();
            this.m_moduleListView = new System.Windows.Forms.ListView();
            this.moduleName = new System.Windows.Forms.ColumnHeader();
            this.moduleID = new System.Windows.Forms.ColumnHeader();
            this.instanceID = new System.Windows.Forms.ColumnHeader();
            this.okButtonPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.editTopologyBtnPanel.SuspendLayout();
            this.okButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.m_topologyListView);
            this.splitContainer1.Panel1.Controls.Add(this.editTopologyBtnPanel);
            this.splitContainer1.Panel2.Controls.Add(this.m_moduleListView);
            this.splitContainer1.Size = new System.Drawing.Size(784, 481);
            this.splitContainer1.SplitterDistance = 400;
            this.splitContainer1.TabIndex = 0;
            // 
            // m_topologyListView
            // 
            this.m_topologyListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.topologyName,
            this.topologyID,
            this.topologyType});
            this.m_topologyListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_topologyListView.FullRowSelect = true;
            this.m_topologyListView.GridLines = true;
            this.m_topologyListView.HideSelection = false;
            this.m_topologyListView.MultiSelect = false;
            this.m_topologyListView.Name = "m_topologyListView";
            this.m_topologyListView.TabIndex = 0;
            this.m_topologyListView.UseCompatibleStateImageBehavior = false;
            this.m_topologyListView.View = System.Windows.Forms.View.Details;
            this.m_topologyListView.SelectedIndexChanged += new System.EventHandler(this.m_topologyListView_SelectedIndexChanged);
            // 
            // topologyName
            // 
            this.topologyName.Text = "Topology";
            this.topologyName.Width = 200;
            // 
            // topologyID
            // 
            this.topologyID.Text = "ID";
            this.topologyID.Width = 100;
            // 
            // topologyType
            // 
            this.topologyType.Text = "Type";
            this.topologyType.Width = 60;
            // 
            // editTopologyBtnPanel
            // 
            this.editTopologyBtnPanel.Controls.Add(this.delTopButton);
            this.editTopologyBtnPanel.Controls.Add(this.addTopButton);
            this.editTopologyBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editTopologyBtnPanel.Name = "editTopologyBtnPanel";
            this.editTopologyBtnPanel.Size = new System.Drawing.Size(400, 36);
            this.editTopologyBtnPanel.TabIndex = 1;
            // 
            // delTopButton
            // 
            this.delTopButton.Location = new System.Drawing.Point(95, 7);
            this.delTopButton.Name = "delTopButton";
            this.delTopButton.Size = new System.Drawing.Size(75, 23);
            this.delTopButton.TabIndex = 1;
            this.delTopButton.Text = "Delete -";
            this.delTopButton.UseVisualStyleBackColor = true;
            this.delTopButton.Click += new System.EventHandler(this.delTopButton_Click);
            // 
            // addTopButton
            // 
            this.addTopButton.Location = new System.Drawing.Point(14, 7);
            this.addTopButton.Name = "addTopButton";
            this.addTopButton.Size = new System.Drawing.Size(75, 23);
            this.addTopButton.TabIndex = 0;
            this.addTopButton.Text = "Add +";
            this.addTopButton.UseVisualStyleBackColor = true;
            this.addTopButton.Click += new System.EventHandler(this.addTopButton_Click);
            // 
            // m_moduleListView
            // 
            this.m_moduleListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.moduleName,
            this.moduleID,
            this.instanceID});
            this.m_moduleListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_moduleListView.FullRowSelect = true;
            this.m_moduleListView.GridLines = true;
            this.m_moduleListView.Name = "m_moduleListView";
            this.m_moduleListView.ShowItemToolTips = true;
            this.m_moduleListView.TabIndex = 0;
            this.m_moduleListView.UseCompatibleStateImageBehavior = false;
            this.m_moduleListView.View = System.Windows.Forms.View.Details;
            // 
            // moduleName
            // 
            this.moduleName.Text = "Module";
            this.moduleName.Width = 200;
            // 
            // moduleID
            // 
            this.moduleID.Text = "ID";
            this.moduleID.Width = 100;
            // 
            // instanceID
            // 
            this.instanceID.Text = "Instance ID";
            this.instanceID.Width = 70;
            // 
            // okButtonPanel
            // 
            this.okButtonPanel.Controls.Add(this.cancelButton);
            this.okButtonPanel.Controls.Add(this.OKButton);
            this.okButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButtonPanel.Name = "okButtonPanel";
            this.okButtonPanel.Size = new System.Drawing.Size(784, 40);
            this.okButtonPanel.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.Location = new System.Drawing.Point(697, 9);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Location = new System.Drawing.Point(616, 9);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // TopologyDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 521);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.okButtonPanel);
            this.MinimizeBox = false;
            this.Name = "TopologyDesignerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Topology Designer";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.editTopologyBtnPanel.ResumeLayout(false);
            this.okButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView m_topologyListView;
        private System.Windows.Forms.ColumnHeader topologyName;
        private System.Windows.Forms.ColumnHeader topologyID;
        private System.Windows.Forms.ColumnHeader topologyType;
        private System.Windows.Forms.Panel editTopologyBtnPanel;
        private System.Windows.Forms.Button delTopButton;
        private System.Windows.Forms.Button addTopButton;
        private System.Windows.Forms.ListView m_moduleListView;
        private System.Windows.Forms.ColumnHeader moduleName;
        private System.Windows.Forms.ColumnHeader moduleID;
        private System.Windows.Forms.ColumnHeader instanceID;
        private System.Windows.Forms.Panel okButtonPanel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button OKButton;
    }
}
