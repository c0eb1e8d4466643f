namespace QACT_v3.OpenDspDesigners
{
    partial class DataBaseDesignerForm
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
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.okButtonPanel = new System.Windows.Forms.Panel();
            this.exportButton = new System.Windows.Forms.Button();
            this.importButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_AreaTreeView = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_TopologyTreeView = new System.Windows.Forms.TreeView();
            this.editTopBtnPanel = new System.Windows.Forms.Panel();
            this.delTopBtn = new System.Windows.Forms.Button();
            this.addTopBtn = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.m_moduleListView = new EditListView();
            this.okButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.editTopBtnPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(810, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.Visible = false;
            // 
            // okButtonPanel
            // 
            this.okButtonPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.okButtonPanel.Controls.Add(this.exportButton);
            this.okButtonPanel.Controls.Add(this.importButton);
            this.okButtonPanel.Controls.Add(this.cancelButton);
            this.okButtonPanel.Controls.Add(this.OKButton);
            this.okButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButtonPanel.Location = new System.Drawing.Point(0, 562);
            this.okButtonPanel.Name = "okButtonPanel";
            this.okButtonPanel.Size = new System.Drawing.Size(999, 51);
            this.okButtonPanel.TabIndex = 2;
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(140, 15);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 23);
            this.exportButton.TabIndex = 3;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // importButton
            // 
            this.importButton.Location = new System.Drawing.Point(45, 15);
            this.importButton.Name = "importButton";
            this.importButton.Size = new System.Drawing.Size(75, 23);
            this.importButton.TabIndex = 2;
            this.importButton.Text = "Import";
            this.importButton.UseVisualStyleBackColor = true;
            this.importButton.Click += new System.EventHandler(this.importButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(609, 15);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(501, 15);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.DarkGray;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_AreaTreeView);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(999, 562);
            this.splitContainer1.SplitterDistance = 187;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 3;
            // 
            // m_AreaTreeView
            // 
            this.m_AreaTreeView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_AreaTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AreaTreeView.Location = new System.Drawing.Point(0, 0);
            this.m_AreaTreeView.Name = "m_AreaTreeView";
            this.m_AreaTreeView.Size = new System.Drawing.Size(187, 510);
            this.m_AreaTreeView.TabIndex = 2;
            this.m_AreaTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_AreaTreeView_AfterSelect);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 510);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(187, 52);
            this.panel1.TabIndex = 1;
            this.panel1.Visible = false;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_TopologyTreeView);
            this.splitContainer2.Panel1.Controls.Add(this.editTopBtnPanel);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.m_moduleListView);
            this.splitContainer2.Panel2.Controls.Add(this.panel2);
            this.splitContainer2.Size = new System.Drawing.Size(806, 562);
            this.splitContainer2.SplitterDistance = 238;
            this.splitContainer2.SplitterWidth = 6;
            this.splitContainer2.TabIndex = 0;
            // 
            // m_TopologyTreeView
            // 
            this.m_TopologyTreeView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_TopologyTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TopologyTreeView.Location = new System.Drawing.Point(0, 0);
            this.m_TopologyTreeView.Name = "m_TopologyTreeView";
            this.m_TopologyTreeView.Size = new System.Drawing.Size(238, 510);
            this.m_TopologyTreeView.TabIndex = 3;
            this.m_TopologyTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_TopologyTreeView_AfterSelect);
            // 
            // editTopBtnPanel
            // 
            this.editTopBtnPanel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editTopBtnPanel.Controls.Add(this.delTopBtn);
            this.editTopBtnPanel.Controls.Add(this.addTopBtn);
            this.editTopBtnPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.editTopBtnPanel.Location = new System.Drawing.Point(0, 510);
            this.editTopBtnPanel.Name = "editTopBtnPanel";
            this.editTopBtnPanel.Size = new System.Drawing.Size(238, 52);
            this.editTopBtnPanel.TabIndex = 0;
            // 
            // delTopBtn
            // 
            this.delTopBtn.Enabled = false;
            this.delTopBtn.Location = new System.Drawing.Point(115, 13);
            this.delTopBtn.Name = "delTopBtn";
            this.delTopBtn.Size = new System.Drawing.Size(60, 23);
            this.delTopBtn.TabIndex = 1;
            this.delTopBtn.Text = "Delete -";
            this.delTopBtn.UseVisualStyleBackColor = true;
            this.delTopBtn.Click += new System.EventHandler(this.delTopBtn_Click);
            // 
            // addTopBtn
            // 
            this.addTopBtn.Enabled = false;
            this.addTopBtn.Location = new System.Drawing.Point(25, 13);
            this.addTopBtn.Name = "addTopBtn";
            this.addTopBtn.Size = new System.Drawing.Size(60, 23);
            this.addTopBtn.TabIndex = 0;
            this.addTopBtn.Text = "Add +";
            this.addTopBtn.UseVisualStyleBackColor = true;
            this.addTopBtn.Click += new System.EventHandler(this.addTopBtn_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel2.Controls.Add(this.label4);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 510);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(562, 52);
            this.panel2.TabIndex = 1;
            this.panel2.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(55, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(324, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Double click a gain dependent item to set gain dependant property.";
            // 
            // m_moduleListView
            // 
            this.m_moduleListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.m_moduleListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_moduleListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_moduleListView.FullRowSelect = true;
            this.m_moduleListView.GridLines = true;
            this.m_moduleListView.Location = new System.Drawing.Point(0, 0);
            this.m_moduleListView.MultiSelect = false;
            this.m_moduleListView.Name = "m_moduleListView";
            this.m_moduleListView.Size = new System.Drawing.Size(562, 510);
            this.m_moduleListView.TabIndex = 0;
            this.m_moduleListView.UseCompatibleStateImageBehavior = false;
            this.m_moduleListView.View = System.Windows.Forms.View.Details;
            this.m_moduleListView.SelectedIndexChanged += new System.EventHandler(this.m_moduleListView_SelectedIndexChanged);
            // 
            // DataBaseDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(999, 613);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.okButtonPanel);
            this.Controls.Add(this.toolStrip1);
            this.Name = "DataBaseDesignerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Database Designer";
            this.Shown += new System.EventHandler(this.DataBaseDesignerForm_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DataBaseDesigner_HelpRequested);
            this.okButtonPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.editTopBtnPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.Panel okButtonPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel editTopBtnPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TreeView m_AreaTreeView;
        private System.Windows.Forms.TreeView m_TopologyTreeView;
        private System.Windows.Forms.Button addTopBtn;
        private System.Windows.Forms.Button delTopBtn;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button cancelButton;
        private EditListView m_moduleListView;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button exportButton;
        private System.Windows.Forms.Button importButton;
    }
}
