namespace QACT_v3.DeviceDesigners
{
    partial class WarningForm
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
            this.lb_ShortText = new System.Windows.Forms.Label();
            this.bt_AcceptButton = new System.Windows.Forms.Button();
            this.bt_CancelButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lb_ShortText
            // 
            this.lb_ShortText.AutoSize = true;
            this.lb_ShortText.Location = new System.Drawing.Point(14, 11);
            this.lb_ShortText.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lb_ShortText.MaximumSize = new System.Drawing.Size(262, 0);
            this.lb_ShortText.Name = "lb_ShortText";
            this.lb_ShortText.Size = new System.Drawing.Size(35, 13);
            this.lb_ShortText.TabIndex = 0;
            this.lb_ShortText.Text = "label1";
            // 
            // bt_AcceptButton
            // 
            this.bt_AcceptButton.Location = new System.Drawing.Point(73, 108);
            this.bt_AcceptButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.bt_AcceptButton.Name = "bt_AcceptButton";
            this.bt_AcceptButton.Size = new System.Drawing.Size(106, 30);
            this.bt_AcceptButton.TabIndex = 1;
            this.bt_AcceptButton.Text = "Proceed";
            this.bt_AcceptButton.UseVisualStyleBackColor = true;
            this.bt_AcceptButton.Click += new System.EventHandler(this.bt_AcceptButton_Click);
            // 
            // bt_CancelButton
            // 
            this.bt_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bt_CancelButton.Location = new System.Drawing.Point(203, 108);
            this.bt_CancelButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.bt_CancelButton.Name = "bt_CancelButton";
            this.bt_CancelButton.Size = new System.Drawing.Size(113, 30);
            this.bt_CancelButton.TabIndex = 2;
            this.bt_CancelButton.Text = "No";
            this.bt_CancelButton.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lb_ShortText);
            this.panel1.Location = new System.Drawing.Point(18, 10);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(298, 93);
            this.panel1.TabIndex = 3;
            // 
            // WarningForm
            // 
            this.AcceptButton = this.bt_AcceptButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bt_CancelButton;
            this.ClientSize = new System.Drawing.Size(366, 157);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.bt_CancelButton);
            this.Controls.Add(this.bt_AcceptButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "WarningForm";
            this.ShowIcon = false;
            this.Text = "Confirm";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lb_ShortText;
        private System.Windows.Forms.Button bt_AcceptButton;
        private System.Windows.Forms.Button bt_CancelButton;
        private System.Windows.Forms.Panel panel1;
    }
}
