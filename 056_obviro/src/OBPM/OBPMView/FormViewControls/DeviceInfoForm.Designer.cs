namespace OBPM.OBPMView.FormViewControls
{
	partial class DeviceInfoForm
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.labelFirmwareVer = new System.Windows.Forms.Label();
			this.textBoxFirmVer = new System.Windows.Forms.TextBox();
			this.labelChipName = new System.Windows.Forms.Label();
			this.labelChipVersion = new System.Windows.Forms.Label();
			this.labelKymeraVer = new System.Windows.Forms.Label();
			this.textBoxChipName = new System.Windows.Forms.TextBox();
			this.textBoxChipVer = new System.Windows.Forms.TextBox();
			this.textBoxKymeraVer = new System.Windows.Forms.TextBox();
			this.OK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.textBoxKymeraBuild = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxDeviceName = new System.Windows.Forms.TextBox();
			this.labelDeviceName = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelFirmwareVer
			// 
			this.labelFirmwareVer.AutoSize = true;
			this.labelFirmwareVer.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelFirmwareVer.Location = new System.Drawing.Point(20, 182);
			this.labelFirmwareVer.Name = "labelFirmwareVer";
			this.labelFirmwareVer.Size = new System.Drawing.Size(122, 20);
			this.labelFirmwareVer.TabIndex = 0;
			this.labelFirmwareVer.Text = "Firmware Version";
			this.labelFirmwareVer.Visible = false;
			// 
			// textBoxFirmVer
			// 
			this.textBoxFirmVer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxFirmVer.CausesValidation = false;
			this.textBoxFirmVer.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxFirmVer.Location = new System.Drawing.Point(146, 182);
			this.textBoxFirmVer.Name = "textBoxFirmVer";
			this.textBoxFirmVer.ReadOnly = true;
			this.textBoxFirmVer.Size = new System.Drawing.Size(215, 20);
			this.textBoxFirmVer.TabIndex = 1;
			this.textBoxFirmVer.Visible = false;
			// 
			// labelChipName
			// 
			this.labelChipName.AutoSize = true;
			this.labelChipName.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelChipName.Location = new System.Drawing.Point(60, 99);
			this.labelChipName.Name = "labelChipName";
			this.labelChipName.Size = new System.Drawing.Size(83, 20);
			this.labelChipName.TabIndex = 2;
			this.labelChipName.Text = "Chip Name";
			// 
			// labelChipVersion
			// 
			this.labelChipVersion.AutoSize = true;
			this.labelChipVersion.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelChipVersion.Location = new System.Drawing.Point(52, 126);
			this.labelChipVersion.Name = "labelChipVersion";
			this.labelChipVersion.Size = new System.Drawing.Size(91, 20);
			this.labelChipVersion.TabIndex = 3;
			this.labelChipVersion.Text = "Chip Version";
			// 
			// labelKymeraVer
			// 
			this.labelKymeraVer.AutoSize = true;
			this.labelKymeraVer.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelKymeraVer.Location = new System.Drawing.Point(33, 154);
			this.labelKymeraVer.Name = "labelKymeraVer";
			this.labelKymeraVer.Size = new System.Drawing.Size(110, 20);
			this.labelKymeraVer.TabIndex = 4;
			this.labelKymeraVer.Text = "Kymera Version";
			// 
			// textBoxChipName
			// 
			this.textBoxChipName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxChipName.CausesValidation = false;
			this.textBoxChipName.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxChipName.Location = new System.Drawing.Point(146, 100);
			this.textBoxChipName.Name = "textBoxChipName";
			this.textBoxChipName.ReadOnly = true;
			this.textBoxChipName.Size = new System.Drawing.Size(213, 20);
			this.textBoxChipName.TabIndex = 5;
			// 
			// textBoxChipVer
			// 
			this.textBoxChipVer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxChipVer.CausesValidation = false;
			this.textBoxChipVer.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxChipVer.Location = new System.Drawing.Point(145, 127);
			this.textBoxChipVer.Name = "textBoxChipVer";
			this.textBoxChipVer.ReadOnly = true;
			this.textBoxChipVer.Size = new System.Drawing.Size(217, 20);
			this.textBoxChipVer.TabIndex = 6;
			// 
			// textBoxKymeraVer
			// 
			this.textBoxKymeraVer.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxKymeraVer.CausesValidation = false;
			this.textBoxKymeraVer.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxKymeraVer.Location = new System.Drawing.Point(145, 156);
			this.textBoxKymeraVer.Name = "textBoxKymeraVer";
			this.textBoxKymeraVer.ReadOnly = true;
			this.textBoxKymeraVer.Size = new System.Drawing.Size(214, 20);
			this.textBoxKymeraVer.TabIndex = 7;
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(284, 198);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(87, 29);
			this.OK.TabIndex = 8;
			this.OK.Text = "OK";
			this.OK.UseVisualStyleBackColor = true;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupBox1.Location = new System.Drawing.Point(10, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(361, 177);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Device Information";
			// 
			// textBoxKymeraBuild
			// 
			this.textBoxKymeraBuild.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxKymeraBuild.CausesValidation = false;
			this.textBoxKymeraBuild.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxKymeraBuild.Location = new System.Drawing.Point(146, 71);
			this.textBoxKymeraBuild.Name = "textBoxKymeraBuild";
			this.textBoxKymeraBuild.ReadOnly = true;
			this.textBoxKymeraBuild.Size = new System.Drawing.Size(213, 20);
			this.textBoxKymeraBuild.TabIndex = 11;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.label1.Location = new System.Drawing.Point(47, 71);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 20);
			this.label1.TabIndex = 10;
			this.label1.Text = "Kymera Build";
			// 
			// textBoxDeviceName
			// 
			this.textBoxDeviceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxDeviceName.CausesValidation = false;
			this.textBoxDeviceName.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.textBoxDeviceName.Location = new System.Drawing.Point(146, 43);
			this.textBoxDeviceName.Name = "textBoxDeviceName";
			this.textBoxDeviceName.ReadOnly = true;
			this.textBoxDeviceName.Size = new System.Drawing.Size(215, 20);
			this.textBoxDeviceName.TabIndex = 13;
			// 
			// labelDeviceName
			// 
			this.labelDeviceName.AutoSize = true;
			this.labelDeviceName.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.labelDeviceName.Location = new System.Drawing.Point(46, 43);
			this.labelDeviceName.Name = "labelDeviceName";
			this.labelDeviceName.Size = new System.Drawing.Size(98, 20);
			this.labelDeviceName.TabIndex = 12;
			this.labelDeviceName.Text = "Device Name";
			// 
			// DeviceInfoForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(382, 232);
			this.Controls.Add(this.textBoxDeviceName);
			this.Controls.Add(this.labelDeviceName);
			this.Controls.Add(this.textBoxKymeraBuild);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.textBoxKymeraVer);
			this.Controls.Add(this.textBoxChipVer);
			this.Controls.Add(this.textBoxChipName);
			this.Controls.Add(this.labelKymeraVer);
			this.Controls.Add(this.labelChipVersion);
			this.Controls.Add(this.labelChipName);
			this.Controls.Add(this.textBoxFirmVer);
			this.Controls.Add(this.labelFirmwareVer);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceInfoForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Device Information ";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label labelFirmwareVer;
		private System.Windows.Forms.TextBox textBoxFirmVer;
		private System.Windows.Forms.Label labelChipName;
		private System.Windows.Forms.Label labelChipVersion;
		private System.Windows.Forms.Label labelKymeraVer;
		private System.Windows.Forms.TextBox textBoxChipName;
		private System.Windows.Forms.TextBox textBoxChipVer;
		private System.Windows.Forms.TextBox textBoxKymeraVer;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox textBoxKymeraBuild;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxDeviceName;
		private System.Windows.Forms.Label labelDeviceName;
	}
}
