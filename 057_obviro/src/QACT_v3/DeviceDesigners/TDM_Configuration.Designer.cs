namespace QACT_v3.DeviceDesigners {
    partial class TDM_Configuration {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.grpDevConfigGrpBx = new System.Windows.Forms.GroupBox();
            this.grpDevLbl = new System.Windows.Forms.Label();
            this.grpDevIDListCmbBx = new System.Windows.Forms.ComboBox();
            this.grpNameIDLbl0 = new System.Windows.Forms.Label();
            this.tdm_GroupBox = new System.Windows.Forms.Panel();
            this.offset7_tb = new System.Windows.Forms.TextBox();
            this.offset6_tb = new System.Windows.Forms.TextBox();
            this.offset5_tb = new System.Windows.Forms.TextBox();
            this.offset4_tb = new System.Windows.Forms.TextBox();
            this.offset2_tb = new System.Windows.Forms.TextBox();
            this.offset3_tb = new System.Windows.Forms.TextBox();
            this.offset1_tb = new System.Windows.Forms.TextBox();
            this.offset0_tb = new System.Windows.Forms.TextBox();
            this.offset8_tb = new System.Windows.Forms.TextBox();
            this.offset9_tb = new System.Windows.Forms.TextBox();
            this.offset10_tb = new System.Windows.Forms.TextBox();
            this.offset11_tb = new System.Windows.Forms.TextBox();
            this.offset12_tb = new System.Windows.Forms.TextBox();
            this.offset13_tb = new System.Windows.Forms.TextBox();
            this.offset14_tb = new System.Windows.Forms.TextBox();
            this.offset15_tb = new System.Windows.Forms.TextBox();
            this.offset16_tb = new System.Windows.Forms.TextBox();
            this.offset17_tb = new System.Windows.Forms.TextBox();
            this.offset18_tb = new System.Windows.Forms.TextBox();
            this.offset19_tb = new System.Windows.Forms.TextBox();
            this.offset20_tb = new System.Windows.Forms.TextBox();
            this.offset21_tb = new System.Windows.Forms.TextBox();
            this.offset22_tb = new System.Windows.Forms.TextBox();
            this.offset23_tb = new System.Windows.Forms.TextBox();
            this.offset24_tb = new System.Windows.Forms.TextBox();
            this.offset25_tb = new System.Windows.Forms.TextBox();
            this.offset26_tb = new System.Windows.Forms.TextBox();
            this.offset27_tb = new System.Windows.Forms.TextBox();
            this.offset28_tb = new System.Windows.Forms.TextBox();
            this.offset29_tb = new System.Windows.Forms.TextBox();
            this.offset30_tb = new System.Windows.Forms.TextBox();
            this.offset31_tb = new System.Windows.Forms.TextBox();
            this.label78 = new System.Windows.Forms.Label();
            this.labelOffset0 = new System.Windows.Forms.Label();
            this.tdm2Channelscmb = new System.Windows.Forms.ComboBox();
            this.label80 = new System.Windows.Forms.Label();
            this.numberofchannels_lb = new System.Windows.Forms.Label();
            this.tdm2DataAlighcmb = new System.Windows.Forms.ComboBox();
            this.tdm2BitWidthcmb = new System.Windows.Forms.ComboBox();
            this.dataalign_lbl = new System.Windows.Forms.Label();
            this.label77 = new System.Windows.Forms.Label();
            this.labelOffset4 = new System.Windows.Forms.Label();
            this.bitwidth_lb = new System.Windows.Forms.Label();
            this.labelOffset7 = new System.Windows.Forms.Label();
            this.labelOffset2 = new System.Windows.Forms.Label();
            this.labelOffset6 = new System.Windows.Forms.Label();
            this.labelOffset5 = new System.Windows.Forms.Label();
            this.labelOffset1 = new System.Windows.Forms.Label();
            this.labelOffset3 = new System.Windows.Forms.Label();
            this.labelOffset8 = new System.Windows.Forms.Label();
            this.labelOffset9 = new System.Windows.Forms.Label();
            this.labelOffset10 = new System.Windows.Forms.Label();
            this.labelOffset11 = new System.Windows.Forms.Label();
            this.labelOffset12 = new System.Windows.Forms.Label();
            this.labelOffset13 = new System.Windows.Forms.Label();
            this.labelOffset14 = new System.Windows.Forms.Label();
            this.labelOffset15 = new System.Windows.Forms.Label();
            this.labelOffset16 = new System.Windows.Forms.Label();
            this.labelOffset17 = new System.Windows.Forms.Label();
            this.labelOffset18 = new System.Windows.Forms.Label();
            this.labelOffset19 = new System.Windows.Forms.Label();
            this.labelOffset20 = new System.Windows.Forms.Label();
            this.labelOffset21 = new System.Windows.Forms.Label();
            this.labelOffset22 = new System.Windows.Forms.Label();
            this.labelOffset23 = new System.Windows.Forms.Label();
            this.labelOffset24 = new System.Windows.Forms.Label();
            this.labelOffset25 = new System.Windows.Forms.Label();
            this.labelOffset26 = new System.Windows.Forms.Label();
            this.labelOffset27 = new System.Windows.Forms.Label();
            this.labelOffset28 = new System.Windows.Forms.Label();
            this.labelOffset29 = new System.Windows.Forms.Label();
            this.labelOffset30 = new System.Windows.Forms.Label();
            this.labelOffset31 = new System.Windows.Forms.Label();
            this.isTDMDevChckBx = new System.Windows.Forms.CheckBox();
            this.OK_butn = new System.Windows.Forms.Button();
            this.Cancel_butn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.grpDevConfigGrpBx.SuspendLayout();
            this.tdm_GroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDevConfigGrpBx
            // 
            this.grpDevConfigGrpBx.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpDevConfigGrpBx.Controls.Add(this.grpDevLbl);
            this.grpDevConfigGrpBx.Controls.Add(this.grpDevIDListCmbBx);
            this.grpDevConfigGrpBx.Controls.Add(this.grpNameIDLbl0);
            this.grpDevConfigGrpBx.Location = new System.Drawing.Point(27, 44);
            this.grpDevConfigGrpBx.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpDevConfigGrpBx.Name = "grpDevConfigGrpBx";
            this.grpDevConfigGrpBx.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpDevConfigGrpBx.Size = new System.Drawing.Size(980, 118);
            this.grpDevConfigGrpBx.TabIndex = 152;
            this.grpDevConfigGrpBx.TabStop = false;
            this.grpDevConfigGrpBx.Text = "Group Device Configuration";
            // 
            // grpDevLbl
            // 
            this.grpDevLbl.AutoSize = true;
            this.grpDevLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpDevLbl.Location = new System.Drawing.Point(27, 50);
            this.grpDevLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.grpDevLbl.Name = "grpDevLbl";
            this.grpDevLbl.Size = new System.Drawing.Size(155, 20);
            this.grpDevLbl.TabIndex = 105;
            this.grpDevLbl.Text = "Group Device ID:";
            // 
            // grpDevIDListCmbBx
            // 
            this.grpDevIDListCmbBx.BackColor = System.Drawing.Color.White;
            this.grpDevIDListCmbBx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.grpDevIDListCmbBx.FormattingEnabled = true;
            this.grpDevIDListCmbBx.Location = new System.Drawing.Point(268, 45);
            this.grpDevIDListCmbBx.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.grpDevIDListCmbBx.Name = "grpDevIDListCmbBx";
            this.grpDevIDListCmbBx.Size = new System.Drawing.Size(512, 28);
            this.grpDevIDListCmbBx.TabIndex = 104;
            this.grpDevIDListCmbBx.SelectedIndexChanged += new System.EventHandler(this.grpDevIDListCmbBx_SelectedIndexChanged);
            // 
            // grpNameIDLbl0
            // 
            this.grpNameIDLbl0.AutoSize = true;
            this.grpNameIDLbl0.Location = new System.Drawing.Point(803, 54);
            this.grpNameIDLbl0.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.grpNameIDLbl0.Name = "grpNameIDLbl0";
            this.grpNameIDLbl0.Size = new System.Drawing.Size(26, 20);
            this.grpNameIDLbl0.TabIndex = 84;
            this.grpNameIDLbl0.Text = "ID";
            // 
            // tdm_GroupBox
            // 
            this.tdm_GroupBox.AutoScroll = true;
            this.tdm_GroupBox.Controls.Add(this.offset7_tb);
            this.tdm_GroupBox.Controls.Add(this.offset6_tb);
            this.tdm_GroupBox.Controls.Add(this.offset5_tb);
            this.tdm_GroupBox.Controls.Add(this.offset4_tb);
            this.tdm_GroupBox.Controls.Add(this.offset2_tb);
            this.tdm_GroupBox.Controls.Add(this.offset3_tb);
            this.tdm_GroupBox.Controls.Add(this.offset1_tb);
            this.tdm_GroupBox.Controls.Add(this.offset0_tb);
            this.tdm_GroupBox.Controls.Add(this.offset8_tb);
            this.tdm_GroupBox.Controls.Add(this.offset9_tb);
            this.tdm_GroupBox.Controls.Add(this.offset10_tb);
            this.tdm_GroupBox.Controls.Add(this.offset11_tb);
            this.tdm_GroupBox.Controls.Add(this.offset12_tb);
            this.tdm_GroupBox.Controls.Add(this.offset13_tb);
            this.tdm_GroupBox.Controls.Add(this.offset14_tb);
            this.tdm_GroupBox.Controls.Add(this.offset15_tb);
            this.tdm_GroupBox.Controls.Add(this.offset16_tb);
            this.tdm_GroupBox.Controls.Add(this.offset17_tb);
            this.tdm_GroupBox.Controls.Add(this.offset18_tb);
            this.tdm_GroupBox.Controls.Add(this.offset19_tb);
            this.tdm_GroupBox.Controls.Add(this.offset20_tb);
            this.tdm_GroupBox.Controls.Add(this.offset21_tb);
            this.tdm_GroupBox.Controls.Add(this.offset22_tb);
            this.tdm_GroupBox.Controls.Add(this.offset23_tb);
            this.tdm_GroupBox.Controls.Add(this.offset24_tb);
            this.tdm_GroupBox.Controls.Add(this.offset25_tb);
            this.tdm_GroupBox.Controls.Add(this.offset26_tb);
            this.tdm_GroupBox.Controls.Add(this.offset27_tb);
            this.tdm_GroupBox.Controls.Add(this.offset28_tb);
            this.tdm_GroupBox.Controls.Add(this.offset29_tb);
            this.tdm_GroupBox.Controls.Add(this.offset30_tb);
            this.tdm_GroupBox.Controls.Add(this.offset31_tb);
            this.tdm_GroupBox.Controls.Add(this.label78);
            this.tdm_GroupBox.Controls.Add(this.labelOffset0);
            this.tdm_GroupBox.Controls.Add(this.tdm2Channelscmb);
            this.tdm_GroupBox.Controls.Add(this.label80);
            this.tdm_GroupBox.Controls.Add(this.numberofchannels_lb);
            this.tdm_GroupBox.Controls.Add(this.tdm2DataAlighcmb);
            this.tdm_GroupBox.Controls.Add(this.tdm2BitWidthcmb);
            this.tdm_GroupBox.Controls.Add(this.dataalign_lbl);
            this.tdm_GroupBox.Controls.Add(this.label77);
            this.tdm_GroupBox.Controls.Add(this.labelOffset4);
            this.tdm_GroupBox.Controls.Add(this.bitwidth_lb);
            this.tdm_GroupBox.Controls.Add(this.labelOffset7);
            this.tdm_GroupBox.Controls.Add(this.labelOffset2);
            this.tdm_GroupBox.Controls.Add(this.labelOffset6);
            this.tdm_GroupBox.Controls.Add(this.labelOffset5);
            this.tdm_GroupBox.Controls.Add(this.labelOffset1);
            this.tdm_GroupBox.Controls.Add(this.labelOffset3);
            this.tdm_GroupBox.Controls.Add(this.labelOffset8);
            this.tdm_GroupBox.Controls.Add(this.labelOffset9);
            this.tdm_GroupBox.Controls.Add(this.labelOffset10);
            this.tdm_GroupBox.Controls.Add(this.labelOffset11);
            this.tdm_GroupBox.Controls.Add(this.labelOffset12);
            this.tdm_GroupBox.Controls.Add(this.labelOffset13);
            this.tdm_GroupBox.Controls.Add(this.labelOffset14);
            this.tdm_GroupBox.Controls.Add(this.labelOffset15);
            this.tdm_GroupBox.Controls.Add(this.labelOffset16);
            this.tdm_GroupBox.Controls.Add(this.labelOffset17);
            this.tdm_GroupBox.Controls.Add(this.labelOffset18);
            this.tdm_GroupBox.Controls.Add(this.labelOffset19);
            this.tdm_GroupBox.Controls.Add(this.labelOffset20);
            this.tdm_GroupBox.Controls.Add(this.labelOffset21);
            this.tdm_GroupBox.Controls.Add(this.labelOffset22);
            this.tdm_GroupBox.Controls.Add(this.labelOffset23);
            this.tdm_GroupBox.Controls.Add(this.labelOffset24);
            this.tdm_GroupBox.Controls.Add(this.labelOffset25);
            this.tdm_GroupBox.Controls.Add(this.labelOffset26);
            this.tdm_GroupBox.Controls.Add(this.labelOffset27);
            this.tdm_GroupBox.Controls.Add(this.labelOffset28);
            this.tdm_GroupBox.Controls.Add(this.labelOffset29);
            this.tdm_GroupBox.Controls.Add(this.labelOffset30);
            this.tdm_GroupBox.Controls.Add(this.labelOffset31);
            this.tdm_GroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tdm_GroupBox.Enabled = false;
            this.tdm_GroupBox.Location = new System.Drawing.Point(3, 23);
            this.tdm_GroupBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tdm_GroupBox.Name = "tdm_GroupBox";
            this.tdm_GroupBox.Size = new System.Drawing.Size(974, 433);
            this.tdm_GroupBox.TabIndex = 190;
            // 
            // offset7_tb
            // 
            this.offset7_tb.BackColor = System.Drawing.Color.White;
            this.offset7_tb.Location = new System.Drawing.Point(269, 385);
            this.offset7_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset7_tb.Name = "offset7_tb";
            this.offset7_tb.Size = new System.Drawing.Size(295, 26);
            this.offset7_tb.TabIndex = 197;
            this.offset7_tb.Tag = "offset_7";
            // 
            // offset6_tb
            // 
            this.offset6_tb.BackColor = System.Drawing.Color.White;
            this.offset6_tb.Location = new System.Drawing.Point(267, 350);
            this.offset6_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset6_tb.Name = "offset6_tb";
            this.offset6_tb.Size = new System.Drawing.Size(295, 26);
            this.offset6_tb.TabIndex = 196;
            this.offset6_tb.Tag = "offset_6";
            // 
            // offset5_tb
            // 
            this.offset5_tb.BackColor = System.Drawing.Color.White;
            this.offset5_tb.Location = new System.Drawing.Point(267, 315);
            this.offset5_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset5_tb.Name = "offset5_tb";
            this.offset5_tb.Size = new System.Drawing.Size(295, 26);
            this.offset5_tb.TabIndex = 195;
            this.offset5_tb.Tag = "offset_5";
            // 
            // offset4_tb
            // 
            this.offset4_tb.BackColor = System.Drawing.Color.White;
            this.offset4_tb.Location = new System.Drawing.Point(267, 280);
            this.offset4_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset4_tb.Name = "offset4_tb";
            this.offset4_tb.Size = new System.Drawing.Size(295, 26);
            this.offset4_tb.TabIndex = 194;
            this.offset4_tb.Tag = "offset_4";
            // 
            // offset2_tb
            // 
            this.offset2_tb.BackColor = System.Drawing.Color.White;
            this.offset2_tb.Location = new System.Drawing.Point(267, 210);
            this.offset2_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset2_tb.Name = "offset2_tb";
            this.offset2_tb.Size = new System.Drawing.Size(295, 26);
            this.offset2_tb.TabIndex = 193;
            this.offset2_tb.Tag = "offset_2";
            // 
            // offset3_tb
            // 
            this.offset3_tb.BackColor = System.Drawing.Color.White;
            this.offset3_tb.Location = new System.Drawing.Point(267, 245);
            this.offset3_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset3_tb.Name = "offset3_tb";
            this.offset3_tb.Size = new System.Drawing.Size(295, 26);
            this.offset3_tb.TabIndex = 191;
            this.offset3_tb.Tag = "offset_3";
            // 
            // offset1_tb
            // 
            this.offset1_tb.BackColor = System.Drawing.Color.White;
            this.offset1_tb.Location = new System.Drawing.Point(267, 175);
            this.offset1_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset1_tb.Name = "offset1_tb";
            this.offset1_tb.Size = new System.Drawing.Size(295, 26);
            this.offset1_tb.TabIndex = 190;
            this.offset1_tb.Tag = "offset_1";
            // 
            // offset0_tb
            // 
            this.offset0_tb.BackColor = System.Drawing.Color.White;
            this.offset0_tb.Location = new System.Drawing.Point(267, 140);
            this.offset0_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset0_tb.Name = "offset0_tb";
            this.offset0_tb.Size = new System.Drawing.Size(295, 26);
            this.offset0_tb.TabIndex = 189;
            this.offset0_tb.Tag = "offset_0";
            // 
            // offset8_tb
            // 
            this.offset8_tb.BackColor = System.Drawing.Color.White;
            this.offset8_tb.Location = new System.Drawing.Point(267, 420);
            this.offset8_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset8_tb.Name = "offset8_tb";
            this.offset8_tb.Size = new System.Drawing.Size(295, 26);
            this.offset8_tb.TabIndex = 189;
            this.offset8_tb.Tag = "offset_8";
            // 
            // offset9_tb
            // 
            this.offset9_tb.BackColor = System.Drawing.Color.White;
            this.offset9_tb.Location = new System.Drawing.Point(267, 455);
            this.offset9_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset9_tb.Name = "offset9_tb";
            this.offset9_tb.Size = new System.Drawing.Size(295, 26);
            this.offset9_tb.TabIndex = 189;
            this.offset9_tb.Tag = "offset_9";
            // 
            // offset10_tb
            // 
            this.offset10_tb.BackColor = System.Drawing.Color.White;
            this.offset10_tb.Location = new System.Drawing.Point(267, 490);
            this.offset10_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset10_tb.Name = "offset10_tb";
            this.offset10_tb.Size = new System.Drawing.Size(295, 26);
            this.offset10_tb.TabIndex = 189;
            this.offset10_tb.Tag = "offset_10";
            // 
            // offset11_tb
            // 
            this.offset11_tb.BackColor = System.Drawing.Color.White;
            this.offset11_tb.Location = new System.Drawing.Point(267, 525);
            this.offset11_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset11_tb.Name = "offset11_tb";
            this.offset11_tb.Size = new System.Drawing.Size(295, 26);
            this.offset11_tb.TabIndex = 189;
            this.offset11_tb.Tag = "offset_11";
            // 
            // offset12_tb
            // 
            this.offset12_tb.BackColor = System.Drawing.Color.White;
            this.offset12_tb.Location = new System.Drawing.Point(267, 560);
            this.offset12_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset12_tb.Name = "offset12_tb";
            this.offset12_tb.Size = new System.Drawing.Size(295, 26);
            this.offset12_tb.TabIndex = 189;
            this.offset12_tb.Tag = "offset_12";
            // 
            // offset13_tb
            // 
            this.offset13_tb.BackColor = System.Drawing.Color.White;
            this.offset13_tb.Location = new System.Drawing.Point(267, 595);
            this.offset13_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset13_tb.Name = "offset13_tb";
            this.offset13_tb.Size = new System.Drawing.Size(295, 26);
            this.offset13_tb.TabIndex = 189;
            this.offset13_tb.Tag = "offset_13";
            // 
            // offset14_tb
            // 
            this.offset14_tb.BackColor = System.Drawing.Color.White;
            this.offset14_tb.Location = new System.Drawing.Point(267, 630);
            this.offset14_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset14_tb.Name = "offset14_tb";
            this.offset14_tb.Size = new System.Drawing.Size(295, 26);
            this.offset14_tb.TabIndex = 189;
            this.offset14_tb.Tag = "offset_14";
            // 
            // offset15_tb
            // 
            this.offset15_tb.BackColor = System.Drawing.Color.White;
            this.offset15_tb.Location = new System.Drawing.Point(267, 665);
            this.offset15_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset15_tb.Name = "offset15_tb";
            this.offset15_tb.Size = new System.Drawing.Size(295, 26);
            this.offset15_tb.TabIndex = 189;
            this.offset15_tb.Tag = "offset_15";
            // 
            // offset16_tb
            // 
            this.offset16_tb.BackColor = System.Drawing.Color.White;
            this.offset16_tb.Location = new System.Drawing.Point(267, 700);
            this.offset16_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset16_tb.Name = "offset16_tb";
            this.offset16_tb.Size = new System.Drawing.Size(295, 26);
            this.offset16_tb.TabIndex = 189;
            this.offset16_tb.Tag = "offset_16";
            // 
            // offset17_tb
            // 
            this.offset17_tb.BackColor = System.Drawing.Color.White;
            this.offset17_tb.Location = new System.Drawing.Point(267, 735);
            this.offset17_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset17_tb.Name = "offset17_tb";
            this.offset17_tb.Size = new System.Drawing.Size(295, 26);
            this.offset17_tb.TabIndex = 189;
            this.offset17_tb.Tag = "offset_17";
            // 
            // offset18_tb
            // 
            this.offset18_tb.BackColor = System.Drawing.Color.White;
            this.offset18_tb.Location = new System.Drawing.Point(267, 770);
            this.offset18_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset18_tb.Name = "offset18_tb";
            this.offset18_tb.Size = new System.Drawing.Size(295, 26);
            this.offset18_tb.TabIndex = 189;
            this.offset18_tb.Tag = "offset_18";
            // 
            // offset19_tb
            // 
            this.offset19_tb.BackColor = System.Drawing.Color.White;
            this.offset19_tb.Location = new System.Drawing.Point(267, 805);
            this.offset19_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset19_tb.Name = "offset19_tb";
            this.offset19_tb.Size = new System.Drawing.Size(295, 26);
            this.offset19_tb.TabIndex = 189;
            this.offset19_tb.Tag = "offset_19";
            // 
            // offset20_tb
            // 
            this.offset20_tb.BackColor = System.Drawing.Color.White;
            this.offset20_tb.Location = new System.Drawing.Point(267, 840);
            this.offset20_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset20_tb.Name = "offset20_tb";
            this.offset20_tb.Size = new System.Drawing.Size(295, 26);
            this.offset20_tb.TabIndex = 189;
            this.offset20_tb.Tag = "offset_20";
            // 
            // offset21_tb
            // 
            this.offset21_tb.BackColor = System.Drawing.Color.White;
            this.offset21_tb.Location = new System.Drawing.Point(267, 875);
            this.offset21_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset21_tb.Name = "offset21_tb";
            this.offset21_tb.Size = new System.Drawing.Size(295, 26);
            this.offset21_tb.TabIndex = 189;
            this.offset21_tb.Tag = "offset_21";
            // 
            // offset22_tb
            // 
            this.offset22_tb.BackColor = System.Drawing.Color.White;
            this.offset22_tb.Location = new System.Drawing.Point(267, 910);
            this.offset22_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset22_tb.Name = "offset22_tb";
            this.offset22_tb.Size = new System.Drawing.Size(295, 26);
            this.offset22_tb.TabIndex = 189;
            this.offset22_tb.Tag = "offset_22";
            // 
            // offset23_tb
            // 
            this.offset23_tb.BackColor = System.Drawing.Color.White;
            this.offset23_tb.Location = new System.Drawing.Point(267, 945);
            this.offset23_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset23_tb.Name = "offset23_tb";
            this.offset23_tb.Size = new System.Drawing.Size(295, 26);
            this.offset23_tb.TabIndex = 189;
            this.offset23_tb.Tag = "offset_23";
            // 
            // offset24_tb
            // 
            this.offset24_tb.BackColor = System.Drawing.Color.White;
            this.offset24_tb.Location = new System.Drawing.Point(267, 980);
            this.offset24_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset24_tb.Name = "offset24_tb";
            this.offset24_tb.Size = new System.Drawing.Size(295, 26);
            this.offset24_tb.TabIndex = 189;
            this.offset24_tb.Tag = "offset_24";
            // 
            // offset25_tb
            // 
            this.offset25_tb.BackColor = System.Drawing.Color.White;
            this.offset25_tb.Location = new System.Drawing.Point(267, 1015);
            this.offset25_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset25_tb.Name = "offset25_tb";
            this.offset25_tb.Size = new System.Drawing.Size(295, 26);
            this.offset25_tb.TabIndex = 189;
            this.offset25_tb.Tag = "offset_25";
            // 
            // offset26_tb
            // 
            this.offset26_tb.BackColor = System.Drawing.Color.White;
            this.offset26_tb.Location = new System.Drawing.Point(267, 1050);
            this.offset26_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset26_tb.Name = "offset26_tb";
            this.offset26_tb.Size = new System.Drawing.Size(295, 26);
            this.offset26_tb.TabIndex = 189;
            this.offset26_tb.Tag = "offset_26";
            // 
            // offset27_tb
            // 
            this.offset27_tb.BackColor = System.Drawing.Color.White;
            this.offset27_tb.Location = new System.Drawing.Point(267, 1085);
            this.offset27_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset27_tb.Name = "offset27_tb";
            this.offset27_tb.Size = new System.Drawing.Size(295, 26);
            this.offset27_tb.TabIndex = 189;
            this.offset27_tb.Tag = "offset_27";
            // 
            // offset28_tb
            // 
            this.offset28_tb.BackColor = System.Drawing.Color.White;
            this.offset28_tb.Location = new System.Drawing.Point(267, 1120);
            this.offset28_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset28_tb.Name = "offset28_tb";
            this.offset28_tb.Size = new System.Drawing.Size(295, 26);
            this.offset28_tb.TabIndex = 189;
            this.offset28_tb.Tag = "offset_28";
            // 
            // offset29_tb
            // 
            this.offset29_tb.BackColor = System.Drawing.Color.White;
            this.offset29_tb.Location = new System.Drawing.Point(267, 1155);
            this.offset29_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset29_tb.Name = "offset29_tb";
            this.offset29_tb.Size = new System.Drawing.Size(295, 26);
            this.offset29_tb.TabIndex = 189;
            this.offset29_tb.Tag = "offset_29";
            // 
            // offset30_tb
            // 
            this.offset30_tb.BackColor = System.Drawing.Color.White;
            this.offset30_tb.Location = new System.Drawing.Point(267, 1190);
            this.offset30_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset30_tb.Name = "offset30_tb";
            this.offset30_tb.Size = new System.Drawing.Size(295, 26);
            this.offset30_tb.TabIndex = 189;
            this.offset30_tb.Tag = "offset_30";
            // 
            // offset31_tb
            // 
            this.offset31_tb.BackColor = System.Drawing.Color.White;
            this.offset31_tb.Location = new System.Drawing.Point(267, 1225);
            this.offset31_tb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.offset31_tb.Name = "offset31_tb";
            this.offset31_tb.Size = new System.Drawing.Size(295, 26);
            this.offset31_tb.TabIndex = 189;
            this.offset31_tb.Tag = "offset_31";
            // 
            // label78
            // 
            this.label78.AutoSize = true;
            this.label78.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label78.Location = new System.Drawing.Point(33, 100);
            this.label78.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label78.Name = "label78";
            this.label78.Size = new System.Drawing.Size(190, 20);
            this.label78.TabIndex = 111;
            this.label78.Text = "Number Of Channels:";
            // 
            // labelOffset0
            // 
            this.labelOffset0.AutoSize = true;
            this.labelOffset0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset0.Location = new System.Drawing.Point(33, 140);
            this.labelOffset0.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset0.Name = "labelOffset0";
            this.labelOffset0.Size = new System.Drawing.Size(77, 20);
            this.labelOffset0.TabIndex = 0;
            this.labelOffset0.Text = "Offset 0";
            // 
            // tdm2Channelscmb
            // 
            this.tdm2Channelscmb.BackColor = System.Drawing.Color.White;
            this.tdm2Channelscmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tdm2Channelscmb.FormattingEnabled = true;
            this.tdm2Channelscmb.Location = new System.Drawing.Point(264, 94);
            this.tdm2Channelscmb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tdm2Channelscmb.Name = "tdm2Channelscmb";
            this.tdm2Channelscmb.Size = new System.Drawing.Size(512, 28);
            this.tdm2Channelscmb.TabIndex = 106;
            this.tdm2Channelscmb.SelectedIndexChanged += new System.EventHandler(this.tdm2Channelscmb_SelectedIndexChanged);
            // 
            // label80
            // 
            this.label80.AutoSize = true;
            this.label80.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label80.Location = new System.Drawing.Point(30, 59);
            this.label80.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label80.Name = "label80";
            this.label80.Size = new System.Drawing.Size(149, 20);
            this.label80.TabIndex = 107;
            this.label80.Text = "Data Align Type:";
            // 
            // numberofchannels_lb
            // 
            this.numberofchannels_lb.AutoSize = true;
            this.numberofchannels_lb.Location = new System.Drawing.Point(789, 100);
            this.numberofchannels_lb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.numberofchannels_lb.Name = "numberofchannels_lb";
            this.numberofchannels_lb.Size = new System.Drawing.Size(26, 20);
            this.numberofchannels_lb.TabIndex = 108;
            this.numberofchannels_lb.Text = "ID";
            // 
            // tdm2DataAlighcmb
            // 
            this.tdm2DataAlighcmb.BackColor = System.Drawing.Color.White;
            this.tdm2DataAlighcmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tdm2DataAlighcmb.FormattingEnabled = true;
            this.tdm2DataAlighcmb.Location = new System.Drawing.Point(264, 54);
            this.tdm2DataAlighcmb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tdm2DataAlighcmb.Name = "tdm2DataAlighcmb";
            this.tdm2DataAlighcmb.Size = new System.Drawing.Size(512, 28);
            this.tdm2DataAlighcmb.TabIndex = 110;
            this.tdm2DataAlighcmb.SelectedIndexChanged += new System.EventHandler(this.tdm2DataAlighcmb_SelectedIndexChanged);
            // 
            // tdm2BitWidthcmb
            // 
            this.tdm2BitWidthcmb.BackColor = System.Drawing.Color.White;
            this.tdm2BitWidthcmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tdm2BitWidthcmb.FormattingEnabled = true;
            this.tdm2BitWidthcmb.Location = new System.Drawing.Point(262, 12);
            this.tdm2BitWidthcmb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tdm2BitWidthcmb.Name = "tdm2BitWidthcmb";
            this.tdm2BitWidthcmb.Size = new System.Drawing.Size(512, 28);
            this.tdm2BitWidthcmb.TabIndex = 112;
            this.tdm2BitWidthcmb.SelectedIndexChanged += new System.EventHandler(this.tdm2BitWidthcmb_SelectedIndexChanged);
            // 
            // dataalign_lbl
            // 
            this.dataalign_lbl.AutoSize = true;
            this.dataalign_lbl.Location = new System.Drawing.Point(786, 59);
            this.dataalign_lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.dataalign_lbl.Name = "dataalign_lbl";
            this.dataalign_lbl.Size = new System.Drawing.Size(26, 20);
            this.dataalign_lbl.TabIndex = 181;
            this.dataalign_lbl.Text = "ID";
            // 
            // label77
            // 
            this.label77.AutoSize = true;
            this.label77.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label77.Location = new System.Drawing.Point(33, 18);
            this.label77.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label77.Name = "label77";
            this.label77.Size = new System.Drawing.Size(93, 20);
            this.label77.TabIndex = 113;
            this.label77.Text = "Bit Width:";
            // 
            // labelOffset4
            // 
            this.labelOffset4.AutoSize = true;
            this.labelOffset4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset4.Location = new System.Drawing.Point(33, 280);
            this.labelOffset4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset4.Name = "labelOffset4";
            this.labelOffset4.Size = new System.Drawing.Size(77, 20);
            this.labelOffset4.TabIndex = 177;
            this.labelOffset4.Text = "Offset 4";
            // 
            // bitwidth_lb
            // 
            this.bitwidth_lb.AutoSize = true;
            this.bitwidth_lb.Location = new System.Drawing.Point(786, 19);
            this.bitwidth_lb.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.bitwidth_lb.Name = "bitwidth_lb";
            this.bitwidth_lb.Size = new System.Drawing.Size(26, 20);
            this.bitwidth_lb.TabIndex = 114;
            this.bitwidth_lb.Text = "ID";
            // 
            // labelOffset7
            // 
            this.labelOffset7.AutoSize = true;
            this.labelOffset7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset7.Location = new System.Drawing.Point(33, 385);
            this.labelOffset7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset7.Name = "labelOffset7";
            this.labelOffset7.Size = new System.Drawing.Size(77, 20);
            this.labelOffset7.TabIndex = 178;
            this.labelOffset7.Text = "Offset 7";
            // 
            // labelOffset2
            // 
            this.labelOffset2.AutoSize = true;
            this.labelOffset2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset2.Location = new System.Drawing.Point(33, 210);
            this.labelOffset2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset2.Name = "labelOffset2";
            this.labelOffset2.Size = new System.Drawing.Size(77, 20);
            this.labelOffset2.TabIndex = 119;
            this.labelOffset2.Text = "Offset 2";
            // 
            // labelOffset6
            // 
            this.labelOffset6.AutoSize = true;
            this.labelOffset6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset6.Location = new System.Drawing.Point(33, 350);
            this.labelOffset6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset6.Name = "labelOffset6";
            this.labelOffset6.Size = new System.Drawing.Size(77, 20);
            this.labelOffset6.TabIndex = 171;
            this.labelOffset6.Text = "Offset 6";
            // 
            // labelOffset5
            // 
            this.labelOffset5.AutoSize = true;
            this.labelOffset5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset5.Location = new System.Drawing.Point(33, 315);
            this.labelOffset5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset5.Name = "labelOffset5";
            this.labelOffset5.Size = new System.Drawing.Size(77, 20);
            this.labelOffset5.TabIndex = 172;
            this.labelOffset5.Text = "Offset 5";
            // 
            // labelOffset1
            // 
            this.labelOffset1.AutoSize = true;
            this.labelOffset1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset1.Location = new System.Drawing.Point(33, 175);
            this.labelOffset1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset1.Name = "labelOffset1";
            this.labelOffset1.Size = new System.Drawing.Size(77, 20);
            this.labelOffset1.TabIndex = 117;
            this.labelOffset1.Text = "Offset 1";
            // 
            // labelOffset3
            // 
            this.labelOffset3.AutoSize = true;
            this.labelOffset3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset3.Location = new System.Drawing.Point(33, 245);
            this.labelOffset3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset3.Name = "labelOffset3";
            this.labelOffset3.Size = new System.Drawing.Size(77, 20);
            this.labelOffset3.TabIndex = 173;
            this.labelOffset3.Text = "Offset 3";
            // 
            // labelOffset8
            // 
            this.labelOffset8.AutoSize = true;
            this.labelOffset8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset8.Location = new System.Drawing.Point(33, 420);
            this.labelOffset8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset8.Name = "labelOffset8";
            this.labelOffset8.Size = new System.Drawing.Size(77, 20);
            this.labelOffset8.TabIndex = 0;
            this.labelOffset8.Text = "Offset 8";
            // 
            // labelOffset9
            // 
            this.labelOffset9.AutoSize = true;
            this.labelOffset9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset9.Location = new System.Drawing.Point(33, 455);
            this.labelOffset9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset9.Name = "labelOffset9";
            this.labelOffset9.Size = new System.Drawing.Size(77, 20);
            this.labelOffset9.TabIndex = 0;
            this.labelOffset9.Text = "Offset 9";
            // 
            // labelOffset10
            // 
            this.labelOffset10.AutoSize = true;
            this.labelOffset10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset10.Location = new System.Drawing.Point(33, 490);
            this.labelOffset10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset10.Name = "labelOffset10";
            this.labelOffset10.Size = new System.Drawing.Size(87, 20);
            this.labelOffset10.TabIndex = 0;
            this.labelOffset10.Text = "Offset 10";
            // 
            // labelOffset11
            // 
            this.labelOffset11.AutoSize = true;
            this.labelOffset11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset11.Location = new System.Drawing.Point(33, 525);
            this.labelOffset11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset11.Name = "labelOffset11";
            this.labelOffset11.Size = new System.Drawing.Size(87, 20);
            this.labelOffset11.TabIndex = 0;
            this.labelOffset11.Text = "Offset 11";
            // 
            // labelOffset12
            // 
            this.labelOffset12.AutoSize = true;
            this.labelOffset12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset12.Location = new System.Drawing.Point(33, 560);
            this.labelOffset12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset12.Name = "labelOffset12";
            this.labelOffset12.Size = new System.Drawing.Size(87, 20);
            this.labelOffset12.TabIndex = 0;
            this.labelOffset12.Text = "Offset 12";
            // 
            // labelOffset13
            // 
            this.labelOffset13.AutoSize = true;
            this.labelOffset13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset13.Location = new System.Drawing.Point(33, 595);
            this.labelOffset13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset13.Name = "labelOffset13";
            this.labelOffset13.Size = new System.Drawing.Size(87, 20);
            this.labelOffset13.TabIndex = 0;
            this.labelOffset13.Text = "Offset 13";
            // 
            // labelOffset14
            // 
            this.labelOffset14.AutoSize = true;
            this.labelOffset14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset14.Location = new System.Drawing.Point(33, 630);
            this.labelOffset14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset14.Name = "labelOffset14";
            this.labelOffset14.Size = new System.Drawing.Size(87, 20);
            this.labelOffset14.TabIndex = 0;
            this.labelOffset14.Text = "Offset 14";
            // 
            // labelOffset15
            // 
            this.labelOffset15.AutoSize = true;
            this.labelOffset15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset15.Location = new System.Drawing.Point(33, 665);
            this.labelOffset15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset15.Name = "labelOffset15";
            this.labelOffset15.Size = new System.Drawing.Size(87, 20);
            this.labelOffset15.TabIndex = 0;
            this.labelOffset15.Text = "Offset 15";
            // 
            // labelOffset16
            // 
            this.labelOffset16.AutoSize = true;
            this.labelOffset16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset16.Location = new System.Drawing.Point(33, 700);
            this.labelOffset16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset16.Name = "labelOffset16";
            this.labelOffset16.Size = new System.Drawing.Size(87, 20);
            this.labelOffset16.TabIndex = 0;
            this.labelOffset16.Text = "Offset 16";
            // 
            // labelOffset17
            // 
            this.labelOffset17.AutoSize = true;
            this.labelOffset17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset17.Location = new System.Drawing.Point(33, 735);
            this.labelOffset17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset17.Name = "labelOffset17";
            this.labelOffset17.Size = new System.Drawing.Size(87, 20);
            this.labelOffset17.TabIndex = 0;
            this.labelOffset17.Text = "Offset 17";
            // 
            // labelOffset18
            // 
            this.labelOffset18.AutoSize = true;
            this.labelOffset18.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset18.Location = new System.Drawing.Point(33, 770);
            this.labelOffset18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset18.Name = "labelOffset18";
            this.labelOffset18.Size = new System.Drawing.Size(87, 20);
            this.labelOffset18.TabIndex = 0;
            this.labelOffset18.Text = "Offset 18";
            // 
            // labelOffset19
            // 
            this.labelOffset19.AutoSize = true;
            this.labelOffset19.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset19.Location = new System.Drawing.Point(33, 805);
            this.labelOffset19.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset19.Name = "labelOffset19";
            this.labelOffset19.Size = new System.Drawing.Size(87, 20);
            this.labelOffset19.TabIndex = 0;
            this.labelOffset19.Text = "Offset 19";
            // 
            // labelOffset20
            // 
            this.labelOffset20.AutoSize = true;
            this.labelOffset20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset20.Location = new System.Drawing.Point(33, 840);
            this.labelOffset20.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset20.Name = "labelOffset20";
            this.labelOffset20.Size = new System.Drawing.Size(87, 20);
            this.labelOffset20.TabIndex = 0;
            this.labelOffset20.Text = "Offset 20";
            // 
            // labelOffset21
            // 
            this.labelOffset21.AutoSize = true;
            this.labelOffset21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset21.Location = new System.Drawing.Point(33, 875);
            this.labelOffset21.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset21.Name = "labelOffset21";
            this.labelOffset21.Size = new System.Drawing.Size(87, 20);
            this.labelOffset21.TabIndex = 0;
            this.labelOffset21.Text = "Offset 21";
            // 
            // labelOffset22
            // 
            this.labelOffset22.AutoSize = true;
            this.labelOffset22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset22.Location = new System.Drawing.Point(33, 910);
            this.labelOffset22.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset22.Name = "labelOffset22";
            this.labelOffset22.Size = new System.Drawing.Size(87, 20);
            this.labelOffset22.TabIndex = 0;
            this.labelOffset22.Text = "Offset 22";
            // 
            // labelOffset23
            // 
            this.labelOffset23.AutoSize = true;
            this.labelOffset23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset23.Location = new System.Drawing.Point(33, 945);
            this.labelOffset23.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset23.Name = "labelOffset23";
            this.labelOffset23.Size = new System.Drawing.Size(87, 20);
            this.labelOffset23.TabIndex = 0;
            this.labelOffset23.Text = "Offset 23";
            // 
            // labelOffset24
            // 
            this.labelOffset24.AutoSize = true;
            this.labelOffset24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset24.Location = new System.Drawing.Point(33, 980);
            this.labelOffset24.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset24.Name = "labelOffset24";
            this.labelOffset24.Size = new System.Drawing.Size(87, 20);
            this.labelOffset24.TabIndex = 0;
            this.labelOffset24.Text = "Offset 24";
            // 
            // labelOffset25
            // 
            this.labelOffset25.AutoSize = true;
            this.labelOffset25.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset25.Location = new System.Drawing.Point(33, 1015);
            this.labelOffset25.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset25.Name = "labelOffset25";
            this.labelOffset25.Size = new System.Drawing.Size(87, 20);
            this.labelOffset25.TabIndex = 0;
            this.labelOffset25.Text = "Offset 25";
            // 
            // labelOffset26
            // 
            this.labelOffset26.AutoSize = true;
            this.labelOffset26.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset26.Location = new System.Drawing.Point(33, 1050);
            this.labelOffset26.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset26.Name = "labelOffset26";
            this.labelOffset26.Size = new System.Drawing.Size(87, 20);
            this.labelOffset26.TabIndex = 0;
            this.labelOffset26.Text = "Offset 26";
            // 
            // labelOffset27
            // 
            this.labelOffset27.AutoSize = true;
            this.labelOffset27.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset27.Location = new System.Drawing.Point(33, 1085);
            this.labelOffset27.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset27.Name = "labelOffset27";
            this.labelOffset27.Size = new System.Drawing.Size(87, 20);
            this.labelOffset27.TabIndex = 0;
            this.labelOffset27.Text = "Offset 27";
            // 
            // labelOffset28
            // 
            this.labelOffset28.AutoSize = true;
            this.labelOffset28.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset28.Location = new System.Drawing.Point(33, 1120);
            this.labelOffset28.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset28.Name = "labelOffset28";
            this.labelOffset28.Size = new System.Drawing.Size(87, 20);
            this.labelOffset28.TabIndex = 0;
            this.labelOffset28.Text = "Offset 28";
            // 
            // labelOffset29
            // 
            this.labelOffset29.AutoSize = true;
            this.labelOffset29.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset29.Location = new System.Drawing.Point(33, 1155);
            this.labelOffset29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset29.Name = "labelOffset29";
            this.labelOffset29.Size = new System.Drawing.Size(87, 20);
            this.labelOffset29.TabIndex = 0;
            this.labelOffset29.Text = "Offset 29";
            // 
            // labelOffset30
            // 
            this.labelOffset30.AutoSize = true;
            this.labelOffset30.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset30.Location = new System.Drawing.Point(33, 1190);
            this.labelOffset30.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset30.Name = "labelOffset30";
            this.labelOffset30.Size = new System.Drawing.Size(87, 20);
            this.labelOffset30.TabIndex = 0;
            this.labelOffset30.Text = "Offset 30";
            // 
            // labelOffset31
            // 
            this.labelOffset31.AutoSize = true;
            this.labelOffset31.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelOffset31.Location = new System.Drawing.Point(33, 1225);
            this.labelOffset31.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelOffset31.Name = "labelOffset31";
            this.labelOffset31.Size = new System.Drawing.Size(87, 20);
            this.labelOffset31.TabIndex = 0;
            this.labelOffset31.Text = "Offset 31";
            // 
            // isTDMDevChckBx
            // 
            this.isTDMDevChckBx.AutoSize = true;
            this.isTDMDevChckBx.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.isTDMDevChckBx.Location = new System.Drawing.Point(27, 171);
            this.isTDMDevChckBx.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.isTDMDevChckBx.Name = "isTDMDevChckBx";
            this.isTDMDevChckBx.Size = new System.Drawing.Size(160, 24);
            this.isTDMDevChckBx.TabIndex = 150;
            this.isTDMDevChckBx.Text = "Is TDM Device";
            this.isTDMDevChckBx.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.isTDMDevChckBx.UseVisualStyleBackColor = true;
            this.isTDMDevChckBx.CheckedChanged += new System.EventHandler(this.isTDMDevChckBx_CheckedChanged);
            // 
            // OK_butn
            // 
            this.OK_butn.Location = new System.Drawing.Point(629, 674);
            this.OK_butn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.OK_butn.Name = "OK_butn";
            this.OK_butn.Size = new System.Drawing.Size(179, 50);
            this.OK_butn.TabIndex = 117;
            this.OK_butn.Text = "OK";
            this.OK_butn.UseVisualStyleBackColor = true;
            this.OK_butn.Click += new System.EventHandler(this.OK_butn_Click);
            // 
            // Cancel_butn
            // 
            this.Cancel_butn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel_butn.Location = new System.Drawing.Point(847, 674);
            this.Cancel_butn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Cancel_butn.Name = "Cancel_butn";
            this.Cancel_butn.Size = new System.Drawing.Size(156, 50);
            this.Cancel_butn.TabIndex = 118;
            this.Cancel_butn.Text = "Cancel";
            this.Cancel_butn.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tdm_GroupBox);
            this.groupBox1.Location = new System.Drawing.Point(27, 206);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(980, 460);
            this.groupBox1.TabIndex = 191;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "TDM Slot Configuration";
            // 
            // TDM_Configuration
            // 
            this.AcceptButton = this.OK_butn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel_butn;
            this.ClientSize = new System.Drawing.Size(1037, 739);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.Cancel_butn);
            this.Controls.Add(this.isTDMDevChckBx);
            this.Controls.Add(this.grpDevConfigGrpBx);
            this.Controls.Add(this.OK_butn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "TDM_Configuration";
            this.Text = "TDM_Configuration";
            this.grpDevConfigGrpBx.ResumeLayout(false);
            this.grpDevConfigGrpBx.PerformLayout();
            this.tdm_GroupBox.ResumeLayout(false);
            this.tdm_GroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox grpDevConfigGrpBx;
        private System.Windows.Forms.CheckBox isTDMDevChckBx;
        private System.Windows.Forms.Label grpDevLbl;
        private System.Windows.Forms.ComboBox grpDevIDListCmbBx;
        private System.Windows.Forms.Label grpNameIDLbl0;
        private System.Windows.Forms.Button OK_butn;
        private System.Windows.Forms.Button Cancel_butn;
        private System.Windows.Forms.Panel tdm_GroupBox;
        private System.Windows.Forms.TextBox offset7_tb;
        private System.Windows.Forms.TextBox offset6_tb;
        private System.Windows.Forms.TextBox offset5_tb;
        private System.Windows.Forms.TextBox offset4_tb;
        private System.Windows.Forms.TextBox offset2_tb;
        private System.Windows.Forms.TextBox offset3_tb;
        private System.Windows.Forms.TextBox offset1_tb;
        private System.Windows.Forms.TextBox offset0_tb;
        private System.Windows.Forms.TextBox offset8_tb;
        private System.Windows.Forms.TextBox offset9_tb;
        private System.Windows.Forms.TextBox offset10_tb;
        private System.Windows.Forms.TextBox offset11_tb;
        private System.Windows.Forms.TextBox offset12_tb;
        private System.Windows.Forms.TextBox offset13_tb;
        private System.Windows.Forms.TextBox offset14_tb;
        private System.Windows.Forms.TextBox offset15_tb;
        private System.Windows.Forms.TextBox offset16_tb;
        private System.Windows.Forms.TextBox offset17_tb;
        private System.Windows.Forms.TextBox offset18_tb;
        private System.Windows.Forms.TextBox offset19_tb;
        private System.Windows.Forms.TextBox offset20_tb;
        private System.Windows.Forms.TextBox offset21_tb;
        private System.Windows.Forms.TextBox offset22_tb;
        private System.Windows.Forms.TextBox offset23_tb;
        private System.Windows.Forms.TextBox offset24_tb;
        private System.Windows.Forms.TextBox offset25_tb;
        private System.Windows.Forms.TextBox offset26_tb;
        private System.Windows.Forms.TextBox offset27_tb;
        private System.Windows.Forms.TextBox offset28_tb;
        private System.Windows.Forms.TextBox offset29_tb;
        private System.Windows.Forms.TextBox offset30_tb;
        private System.Windows.Forms.TextBox offset31_tb;
        private System.Windows.Forms.Label label78;
        private System.Windows.Forms.Label labelOffset0;
        private System.Windows.Forms.ComboBox tdm2Channelscmb;
        private System.Windows.Forms.Label label80;
        private System.Windows.Forms.Label numberofchannels_lb;
        private System.Windows.Forms.ComboBox tdm2DataAlighcmb;
        private System.Windows.Forms.ComboBox tdm2BitWidthcmb;
        private System.Windows.Forms.Label dataalign_lbl;
        private System.Windows.Forms.Label label77;
        private System.Windows.Forms.Label labelOffset4;
        private System.Windows.Forms.Label bitwidth_lb;
        private System.Windows.Forms.Label labelOffset7;
        private System.Windows.Forms.Label labelOffset2;
        private System.Windows.Forms.Label labelOffset6;
        private System.Windows.Forms.Label labelOffset5;
        private System.Windows.Forms.Label labelOffset1;
        private System.Windows.Forms.Label labelOffset3;
        private System.Windows.Forms.Label labelOffset8;
        private System.Windows.Forms.Label labelOffset9;
        private System.Windows.Forms.Label labelOffset10;
        private System.Windows.Forms.Label labelOffset11;
        private System.Windows.Forms.Label labelOffset12;
        private System.Windows.Forms.Label labelOffset13;
        private System.Windows.Forms.Label labelOffset14;
        private System.Windows.Forms.Label labelOffset15;
        private System.Windows.Forms.Label labelOffset16;
        private System.Windows.Forms.Label labelOffset17;
        private System.Windows.Forms.Label labelOffset18;
        private System.Windows.Forms.Label labelOffset19;
        private System.Windows.Forms.Label labelOffset20;
        private System.Windows.Forms.Label labelOffset21;
        private System.Windows.Forms.Label labelOffset22;
        private System.Windows.Forms.Label labelOffset23;
        private System.Windows.Forms.Label labelOffset24;
        private System.Windows.Forms.Label labelOffset25;
        private System.Windows.Forms.Label labelOffset26;
        private System.Windows.Forms.Label labelOffset27;
        private System.Windows.Forms.Label labelOffset28;
        private System.Windows.Forms.Label labelOffset29;
        private System.Windows.Forms.Label labelOffset30;
        private System.Windows.Forms.Label labelOffset31;
        private System.Windows.Forms.GroupBox groupBox1;

    }
}
