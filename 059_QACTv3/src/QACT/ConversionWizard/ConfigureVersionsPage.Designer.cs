using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QACT.ConversionWizard
{
    public partial class ConfigureVersionsPage
    {
        /// <summary>
        ///  Required designer variable.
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
            this.m_wspLabel = new System.Windows.Forms.Label();
            this.m_wspPathTextBox = new System.Windows.Forms.TextBox();
            this.m_wspVersionLabel = new System.Windows.Forms.Label();
            this.m_wspComboBox = new System.Windows.Forms.ComboBox();
            this.m_refAcdblabel = new System.Windows.Forms.Label();
            this.m_refAcdbtextBox = new System.Windows.Forms.TextBox();
            this.m_refAcdbbutton = new System.Windows.Forms.Button();
            this.m_outputFileLabel = new System.Windows.Forms.Label();
            this.m_outputTextBox = new System.Windows.Forms.TextBox();
            this.m_outputButton = new System.Windows.Forms.Button();
            this.m_warningLabel = new System.Windows.Forms.Label();
            this.m_codecComboBox = new System.Windows.Forms.ComboBox();
            this.m_codecVersionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_wspLabel
            // 
            this.m_wspLabel.AutoSize = true;
            this.m_wspLabel.Location = new System.Drawing.Point(82, 73);
            this.m_wspLabel.Name = "m_wspLabel";
            this.m_wspLabel.Size = new System.Drawing.Size(84, 13);
            this.m_wspLabel.TabIndex = 1;
            this.m_wspLabel.Text = "Input File Name:";
            this.m_wspLabel.Visible = false;
            // 
            // m_wspPathTextBox
            // 
            this.m_wspPathTextBox.Location = new System.Drawing.Point(172, 70);
            this.m_wspPathTextBox.Name = "m_wspPathTextBox";
            this.m_wspPathTextBox.ReadOnly = true;
            this.m_wspPathTextBox.Size = new System.Drawing.Size(406, 20);
            this.m_wspPathTextBox.TabIndex = 2;
            this.m_wspPathTextBox.Visible = false;
            // 
            // m_wspVersionLabel
            // 
            this.m_wspVersionLabel.AutoSize = true;
            this.m_wspVersionLabel.Location = new System.Drawing.Point(82, 110);
            this.m_wspVersionLabel.Name = "m_wspVersionLabel";
            this.m_wspVersionLabel.Size = new System.Drawing.Size(202, 13);
            this.m_wspVersionLabel.TabIndex = 3;
            this.m_wspVersionLabel.Text = "Select the desired version for conversion:";
            this.m_wspVersionLabel.Visible = false;
            // 
            // m_wspComboBox
            // 
            this.m_wspComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_wspComboBox.FormattingEnabled = true;
            this.m_wspComboBox.Location = new System.Drawing.Point(290, 107);
            this.m_wspComboBox.Name = "m_wspComboBox";
            this.m_wspComboBox.Size = new System.Drawing.Size(170, 21);
            this.m_wspComboBox.TabIndex = 4;
            this.m_wspComboBox.Visible = false;
            this.m_wspComboBox.SelectedIndexChanged += new System.EventHandler(this.m_wspComboBox_SelectedIndexChanged);
            // 
            // m_refAcdblabel
            // 
            this.m_refAcdblabel.AutoSize = true;
            this.m_refAcdblabel.Location = new System.Drawing.Point(82, 187);
            this.m_refAcdblabel.Name = "m_refAcdblabel";
            this.m_refAcdblabel.Size = new System.Drawing.Size(110, 13);
            this.m_refAcdblabel.TabIndex = 5;
            this.m_refAcdblabel.Text = "Reference File Name:";
            this.m_refAcdblabel.Visible = false;
            // 
            // m_refAcdbtextBox
            // 
            this.m_refAcdbtextBox.Location = new System.Drawing.Point(198, 183);
            this.m_refAcdbtextBox.Name = "m_refAcdbtextBox";
            this.m_refAcdbtextBox.Size = new System.Drawing.Size(380, 20);
            this.m_refAcdbtextBox.TabIndex = 6;
            this.m_refAcdbtextBox.Visible = false;
            // 
            // m_refAcdbbutton
            // 
            this.m_refAcdbbutton.Location = new System.Drawing.Point(584, 183);
            this.m_refAcdbbutton.Name = "m_refAcdbbutton";
            this.m_refAcdbbutton.Size = new System.Drawing.Size(33, 20);
            this.m_refAcdbbutton.TabIndex = 7;
            this.m_refAcdbbutton.Text = "...";
            this.m_refAcdbbutton.UseVisualStyleBackColor = true;
            this.m_refAcdbbutton.Visible = false;
            this.m_refAcdbbutton.Click += new System.EventHandler(this.m_refAcdbbutton_Click);
            // 
            // m_outputFileLabel
            // 
            this.m_outputFileLabel.AutoSize = true;
            this.m_outputFileLabel.Location = new System.Drawing.Point(82, 224);
            this.m_outputFileLabel.Name = "m_outputFileLabel";
            this.m_outputFileLabel.Size = new System.Drawing.Size(92, 13);
            this.m_outputFileLabel.TabIndex = 8;
            this.m_outputFileLabel.Text = "Output File Name:";
            this.m_outputFileLabel.Visible = false;
            // 
            // m_outputTextBox
            // 
            this.m_outputTextBox.Location = new System.Drawing.Point(180, 220);
            this.m_outputTextBox.Name = "m_outputTextBox";
            this.m_outputTextBox.Size = new System.Drawing.Size(398, 20);
            this.m_outputTextBox.TabIndex = 9;
            this.m_outputTextBox.Visible = false;
            // 
            // m_outputButton
            // 
            this.m_outputButton.Location = new System.Drawing.Point(584, 220);
            this.m_outputButton.Name = "m_outputButton";
            this.m_outputButton.Size = new System.Drawing.Size(33, 20);
            this.m_outputButton.TabIndex = 10;
            this.m_outputButton.Text = "...";
            this.m_outputButton.UseVisualStyleBackColor = true;
            this.m_outputButton.Visible = false;
            this.m_outputButton.Click += new System.EventHandler(this.m_outputButton_Click);
            // 
            // m_warningLabel
            // 
            this.m_warningLabel.AutoSize = true;
            this.m_warningLabel.ForeColor = System.Drawing.Color.Red;
            this.m_warningLabel.Location = new System.Drawing.Point(211, 247);
            this.m_warningLabel.Name = "m_warningLabel";
            this.m_warningLabel.Size = new System.Drawing.Size(91, 13);
            this.m_warningLabel.TabIndex = 11;
            this.m_warningLabel.Text = "WARNING TEXT";
            this.m_warningLabel.Visible = false;
            // 
            // m_codecComboBox
            // 
            this.m_codecComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_codecComboBox.FormattingEnabled = true;
            this.m_codecComboBox.Location = new System.Drawing.Point(217, 144);
            this.m_codecComboBox.Name = "m_codecComboBox";
            this.m_codecComboBox.Size = new System.Drawing.Size(170, 21);
            this.m_codecComboBox.TabIndex = 13;
            this.m_codecComboBox.Visible = false;
            this.m_codecComboBox.SelectedIndexChanged += new System.EventHandler(this.m_codecComboBox_SelectedIndexChanged);
            // 
            // m_codecVersionLabel
            // 
            this.m_codecVersionLabel.AutoSize = true;
            this.m_codecVersionLabel.Location = new System.Drawing.Point(82, 147);
            this.m_codecVersionLabel.Name = "m_codecVersionLabel";
            this.m_codecVersionLabel.Size = new System.Drawing.Size(129, 13);
            this.m_codecVersionLabel.TabIndex = 12;
            this.m_codecVersionLabel.Text = "Select the desired Codec:";
            this.m_codecVersionLabel.Visible = false;
            // 
            // ConfigureVersionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_codecComboBox);
            this.Controls.Add(this.m_codecVersionLabel);
            this.Controls.Add(this.m_warningLabel);
            this.Controls.Add(this.m_outputButton);
            this.Controls.Add(this.m_outputTextBox);
            this.Controls.Add(this.m_outputFileLabel);
            this.Controls.Add(this.m_refAcdbbutton);
            this.Controls.Add(this.m_refAcdbtextBox);
            this.Controls.Add(this.m_refAcdblabel);
            this.Controls.Add(this.m_wspComboBox);
            this.Controls.Add(this.m_wspVersionLabel);
            this.Controls.Add(this.m_wspPathTextBox);
            this.Controls.Add(this.m_wspLabel);
            this.Name = "ConfigureVersionsPage";
            this.Size = new System.Drawing.Size(730, 412);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label m_wspLabel;
        private TextBox m_wspPathTextBox;
        private Label m_wspVersionLabel;
        private ComboBox m_wspComboBox;
        private Label m_refAcdblabel;
        private TextBox m_refAcdbtextBox;
        private Button m_refAcdbbutton;
        private Label m_outputFileLabel;
        private TextBox m_outputTextBox;
        private Button m_outputButton;
        private Label m_warningLabel;
        private ComboBox m_codecComboBox;
        private Label m_codecVersionLabel;
    }
}
