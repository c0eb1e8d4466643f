namespace QACT_v3.MetaInfoDesigner
{
    partial class MetaInfoDesignerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel bottompanel;
        private System.Windows.Forms.Button Cancelbutton;
        private System.Windows.Forms.Button OKbutton;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel addMetaInfopanel;
        private System.Windows.Forms.Button delbutton;
        private System.Windows.Forms.Button addbutton;
        private System.Windows.Forms.ListView ValuelistView;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ListView KeylistView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button exportButton;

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
            this.bottompanel = new System.Windows.Forms.Panel();
            this.Cancelbutton = new System.Windows.Forms.Button();
            this.OKbutton = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.KeylistView = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.addMetaInfopanel = new System.Windows.Forms.Panel();
            this.exportButton = new System.Windows.Forms.Button();
            this.delbutton = new System.Windows.Forms.Button();
            this.addbutton = new System.Windows.Forms.Button();
            this.ValuelistView = new System.Windows.Forms.ListView();
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.bottompanel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.addMetaInfopanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bottompanel
            // 
            this.bottompanel.Controls.Add(this.Cancelbutton);
            this.bottompanel.Controls.Add(this.OKbutton);
            this.bottompanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottompanel.Location = new System.Drawing.Point(0, 402);
            this.bottompanel.Name = "bottompanel";
            this.bottompanel.Size = new System.Drawing.Size(810, 52);
            this.bottompanel.TabIndex = 0;
            // 
            // Cancelbutton
            // 
            this.Cancelbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancelbutton.Location = new System.Drawing.Point(665, 19);
            this.Cancelbutton.Name = "Cancelbutton";
            this.Cancelbutton.Size = new System.Drawing.Size(75, 23);
            this.Cancelbutton.TabIndex = 1;
            this.Cancelbutton.Text = "Cancel";
            this.Cancelbutton.UseVisualStyleBackColor = true;
            // 
            // OKbutton
            // 
            this.OKbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKbutton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKbutton.Location = new System.Drawing.Point(541, 19);
            this.OKbutton.Name = "OKbutton";
            this.OKbutton.Size = new System.Drawing.Size(75, 23);
            this.OKbutton.TabIndex = 0;
            this.OKbutton.Text = "OK";
            this.OKbutton.UseVisualStyleBackColor = true;
            this.OKbutton.Click += new System.EventHandler(this.OkbuttonClick);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.KeylistView);
            this.splitContainer1.Panel1.Controls.Add(this.addMetaInfopanel);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ValuelistView);
            this.splitContainer1.Size = new System.Drawing.Size(810, 402);
            this.splitContainer1.SplitterDistance = 294;
            this.splitContainer1.TabIndex = 1;
            // 
            // KeylistView
            // 
            this.KeylistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.KeylistView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.KeylistView.GridLines = true;
            this.KeylistView.Location = new System.Drawing.Point(0, 0);
            this.KeylistView.MultiSelect = false;
            this.KeylistView.Name = "KeylistView";
            this.KeylistView.Size = new System.Drawing.Size(294, 366);
            this.KeylistView.TabIndex = 1;
            this.KeylistView.UseCompatibleStateImageBehavior = false;
            this.KeylistView.View = System.Windows.Forms.View.Details;
            this.KeylistView.SelectedIndexChanged += new System.EventHandler(this.KeySelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "ID";
            this.columnHeader1.Width = 290;
            // 
            // addMetaInfopanel
            // 
            this.addMetaInfopanel.AutoSize = true;
            this.addMetaInfopanel.BackColor = System.Drawing.Color.White;
            this.addMetaInfopanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.addMetaInfopanel.Controls.Add(this.exportButton);
            this.addMetaInfopanel.Controls.Add(this.delbutton);
            this.addMetaInfopanel.Controls.Add(this.addbutton);
            this.addMetaInfopanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.addMetaInfopanel.Location = new System.Drawing.Point(0, 366);
            this.addMetaInfopanel.Name = "addMetaInfopanel";
            this.addMetaInfopanel.Size = new System.Drawing.Size(294, 36);
            this.addMetaInfopanel.TabIndex = 0;
            // 
            // delbutton
            // 
            this.delbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.delbutton.AutoSize = true;
            this.delbutton.Location = new System.Drawing.Point(110, 9);
            this.delbutton.Name = "delbutton";
            this.delbutton.Size = new System.Drawing.Size(75, 23);
            this.delbutton.TabIndex = 1;
            this.delbutton.Text = "Delete -";
            this.delbutton.UseVisualStyleBackColor = true;
            this.delbutton.Click += new System.EventHandler(this.DeleteKey_Click);
            // 
            // addbutton
            // 
            this.addbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addbutton.AutoSize = true;
            this.addbutton.Location = new System.Drawing.Point(11, 9);
            this.addbutton.Name = "addbutton";
            this.addbutton.Size = new System.Drawing.Size(75, 23);
            this.addbutton.TabIndex = 0;
            this.addbutton.Text = "Add +";
            this.addbutton.UseVisualStyleBackColor = true;
            this.addbutton.Click += new System.EventHandler(this.AddbuttonClick);
            // 
            // ValuelistView
            // 
            this.ValuelistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.ValuelistView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValuelistView.GridLines = true;
            this.ValuelistView.LabelEdit = true;
            this.ValuelistView.Location = new System.Drawing.Point(0, 0);
            this.ValuelistView.MultiSelect = false;
            this.ValuelistView.Name = "ValuelistView";
            this.ValuelistView.Size = new System.Drawing.Size(512, 402);
            this.ValuelistView.TabIndex = 0;
            this.ValuelistView.UseCompatibleStateImageBehavior = false;
            this.ValuelistView.View = System.Windows.Forms.View.Details;
            this.ValuelistView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.ValueListItemAfterEdit);
            this.ValuelistView.DoubleClick += new System.EventHandler(this.ValueListItemChanged);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Value";
            this.columnHeader2.Width = 512;
            // 
            // exportButton
            // 
            this.exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.exportButton.AutoSize = true;
            this.exportButton.Location = new System.Drawing.Point(214, 9);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(75, 23);
            this.exportButton.TabIndex = 2;
            this.exportButton.Text = "Export";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // MetaInfoDesignerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(810, 454);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.bottompanel);
            this.Name = "MetaInfoDesignerForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MetaInfoDesigner";
            this.bottompanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.addMetaInfopanel.ResumeLayout(false);
            this.addMetaInfopanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
