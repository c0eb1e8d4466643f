namespace CyneNex
{
    partial class DataTextControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_txtData = new System.Windows.Forms.TextBox();
            this.m_dataUnit = new System.Windows.Forms.Label();
            this.m_dataLable = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_txtData
            // 
            this.m_txtData.Location = new System.Drawing.Point(20, 82);
            this.m_txtData.Name = "m_txtData";
            this.m_txtData.Size = new System.Drawing.Size(100, 20);
            this.m_txtData.TabIndex = 0;
            this.m_txtData.TextChanged += new System.EventHandler(this.m_txtData_TextChanged);
            this.m_txtData.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_txtData_KeyDown);
            this.m_txtData.Leave += new System.EventHandler(this.m_txtData_Leave);
            this.m_txtData.LostFocus += new System.EventHandler(this.m_txtData_Leave);
            this.m_txtData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_txtData_KeyPress);
            this.m_txtData.Enter += new System.EventHandler(this.m_txtData_Enter);
            // 
            // m_dataUnit
            // 
            this.m_dataUnit.AutoSize = true;
            this.m_dataUnit.Location = new System.Drawing.Point(45, 34);
            this.m_dataUnit.Name = "m_dataUnit";
            this.m_dataUnit.Size = new System.Drawing.Size(35, 13);
            this.m_dataUnit.TabIndex = 1;
            this.m_dataUnit.Text = "label1";
            // 
            // m_dataLable
            // 
            this.m_dataLable.AutoSize = true;
            this.m_dataLable.Location = new System.Drawing.Point(85, 57);
            this.m_dataLable.Name = "m_dataLable";
            this.m_dataLable.Size = new System.Drawing.Size(35, 13);
            this.m_dataLable.TabIndex = 2;
            this.m_dataLable.Text = "label2";
            // 
            // DataTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dataLable);
            this.Controls.Add(this.m_dataUnit);
            this.Controls.Add(this.m_txtData);
            this.Name = "DataTextControl";
            this.Resize += new System.EventHandler(this.DataTextControl_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox m_txtData;
        private System.Windows.Forms.Label m_dataUnit;
        private System.Windows.Forms.Label m_dataLable;
    }
}
