namespace obviro.mm.avt.IIRCustomControls.MaskControls
{
    partial class MaskEditor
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
            this.components = new System.ComponentModel.Container();
            this.MainTabs = new System.Windows.Forms.TabControl();
            this.tpSend = new System.Windows.Forms.TabPage();
            this.btSendDelete = new System.Windows.Forms.Button();
            this.btSendAdd = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.nudSendGraphConfigDivisons = new System.Windows.Forms.NumericUpDown();
            this.nudSendGraphConfigMax = new System.Windows.Forms.NumericUpDown();
            this.nudSendGraphConfigMin = new System.Windows.Forms.NumericUpDown();
            this.tabCtrlSend = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.list_snd_upperlimit = new CustomControls.EditListView();
            this.Freq = new System.Windows.Forms.ColumnHeader();
            this.Limit = new System.Windows.Forms.ColumnHeader();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.list_snd_lowerlimit = new CustomControls.EditListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.gcSendGraphControl = new GraphControl.GraphControl();
            this.tcRecieve = new System.Windows.Forms.TabPage();
            this.btRecieveFreqDelete = new System.Windows.Forms.Button();
            this.btRecieveFreqAdd = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.nudRcvGraphConfigDivisons = new System.Windows.Forms.NumericUpDown();
            this.nudRcvGraphConfigMax = new System.Windows.Forms.NumericUpDown();
            this.nudRcvGraphConfigMin = new System.Windows.Forms.NumericUpDown();
            this.tabCtrlRcv = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.list_rcv_upperlimit = new CustomControls.EditListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.list_rcv_lowerlimit = new CustomControls.EditListView();
            this.Freq1 = new System.Windows.Forms.ColumnHeader();
            this.Limit1 = new System.Windows.Forms.ColumnHeader();
            this.gcRecvGraphControl = new GraphControl.GraphControl();
            this.btLoad = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.LblDesc = new System.Windows.Forms.Label();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.colorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lowerLimitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.upperLimitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ValidateTimer = new System.Windows.Forms.Timer(this.components);
            this.MainTabs.SuspendLayout();
            this.tpSend.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigDivisons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigMin)).BeginInit();
            this.tabCtrlSend.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tcRecieve.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigDivisons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigMin)).BeginInit();
            this.tabCtrlRcv.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainTabs
            // 
            this.MainTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.MainTabs.Controls.Add(this.tpSend);
            this.MainTabs.Controls.Add(this.tcRecieve);
            this.MainTabs.Location = new System.Drawing.Point(12, 27);
            this.MainTabs.Name = "MainTabs";
            this.MainTabs.SelectedIndex = 0;
            this.MainTabs.Size = new System.Drawing.Size(777, 505);
            this.MainTabs.TabIndex = 7;

            // 
            // tpSend
            // 
            this.tpSend.Controls.Add(this.btSendDelete);
            this.tpSend.Controls.Add(this.btSendAdd);
            this.tpSend.Controls.Add(this.groupBox3);
            this.tpSend.Controls.Add(this.tabCtrlSend);
            this.tpSend.Controls.Add(this.gcSendGraphControl);
            this.tpSend.Location = new System.Drawing.Point(4, 22);
            this.tpSend.Name = "tpSend";
            this.tpSend.Padding = new System.Windows.Forms.Padding(3);
            this.tpSend.Size = new System.Drawing.Size(769, 479);
            this.tpSend.TabIndex = 0;

            this.tpSend.Text = "Send";
            this.tpSend.UseVisualStyleBackColor = true;
            // 
            // btSendDelete
            // 
            this.btSendDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSendDelete.Location = new System.Drawing.Point(690, 375);
            this.btSendDelete.Name = "btSendDelete";
            this.btSendDelete.Size = new System.Drawing.Size(75, 23);
            this.btSendDelete.TabIndex = 13;
            this.btSendDelete.Text = "Delete";
            this.btSendDelete.UseVisualStyleBackColor = true;
            this.btSendDelete.Click += new System.EventHandler(this.btSendDelete_Click);
            // 
            // btSendAdd
            // 
            this.btSendAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSendAdd.Location = new System.Drawing.Point(602, 375);
            this.btSendAdd.Name = "btSendAdd";
            this.btSendAdd.Size = new System.Drawing.Size(75, 23);
            this.btSendAdd.TabIndex = 12;
            this.btSendAdd.Text = "Add";
            this.btSendAdd.UseVisualStyleBackColor = true;
            this.btSendAdd.Click += new System.EventHandler(this.btSendAdd_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.nudSendGraphConfigDivisons);
            this.groupBox3.Controls.Add(this.nudSendGraphConfigMax);
            this.groupBox3.Controls.Add(this.nudSendGraphConfigMin);
            this.groupBox3.Location = new System.Drawing.Point(6, 403);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(283, 72);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Y-Axis Parameters";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(204, 20);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Divisons";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(107, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(48, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Minimum";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(20, 20);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(51, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Maximum";
            // 
            // nudSendGraphConfigDivisons
            // 
            this.nudSendGraphConfigDivisons.Location = new System.Drawing.Point(204, 36);
            this.nudSendGraphConfigDivisons.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.nudSendGraphConfigDivisons.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSendGraphConfigDivisons.Name = "nudSendGraphConfigDivisons";
            this.nudSendGraphConfigDivisons.ReadOnly = true;
            this.nudSendGraphConfigDivisons.Size = new System.Drawing.Size(69, 20);
            this.nudSendGraphConfigDivisons.TabIndex = 5;
            this.nudSendGraphConfigDivisons.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSendGraphConfigDivisons.ValueChanged += new System.EventHandler(this.nudSendGraphConfigDivisons_ValueChanged);
            this.nudSendGraphConfigDivisons.Click += new System.EventHandler(this.nudSendGraphConfigMax_Click);
            this.nudSendGraphConfigDivisons.Leave += new System.EventHandler(this.nudSendGraphConfigDivisons_Leave);
            // 
            // nudSendGraphConfigMax
            // 
            this.nudSendGraphConfigMax.Location = new System.Drawing.Point(20, 36);
            this.nudSendGraphConfigMax.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudSendGraphConfigMax.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            -2147483648});
            this.nudSendGraphConfigMax.Name = "nudSendGraphConfigMax";
            this.nudSendGraphConfigMax.ReadOnly = true;
            this.nudSendGraphConfigMax.Size = new System.Drawing.Size(69, 20);
            this.nudSendGraphConfigMax.TabIndex = 3;
            this.nudSendGraphConfigMax.ValueChanged += new System.EventHandler(this.nudSendGraphConfigMax_ValueChanged);
            this.nudSendGraphConfigMax.Click += new System.EventHandler(this.nudSendGraphConfigMax_Click);
            this.nudSendGraphConfigMax.Leave += new System.EventHandler(this.nudSendGraphConfigDivisons_Leave);
            // 
            // nudSendGraphConfigMin
            // 
            this.nudSendGraphConfigMin.Location = new System.Drawing.Point(107, 36);
            this.nudSendGraphConfigMin.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudSendGraphConfigMin.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            -2147483648});
            this.nudSendGraphConfigMin.Name = "nudSendGraphConfigMin";
            this.nudSendGraphConfigMin.ReadOnly = true;
            this.nudSendGraphConfigMin.Size = new System.Drawing.Size(69, 20);
            this.nudSendGraphConfigMin.TabIndex = 4;
            this.nudSendGraphConfigMin.ValueChanged += new System.EventHandler(this.nudSendGraphConfigMin_ValueChanged);
            this.nudSendGraphConfigMin.Click += new System.EventHandler(this.nudSendGraphConfigMax_Click);
            this.nudSendGraphConfigMin.Leave += new System.EventHandler(this.nudSendGraphConfigDivisons_Leave);
            // 
            // tabCtrlSend
            // 
            this.tabCtrlSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tabCtrlSend.Controls.Add(this.tabPage3);
            this.tabCtrlSend.Controls.Add(this.tabPage4);
            this.tabCtrlSend.Location = new System.Drawing.Point(602, 6);
            this.tabCtrlSend.Name = "tabCtrlSend";
            this.tabCtrlSend.SelectedIndex = 0;
            this.tabCtrlSend.Size = new System.Drawing.Size(163, 363);
            this.tabCtrlSend.TabIndex = 10;

            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.list_snd_upperlimit);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(155, 337);
            this.tabPage3.TabIndex = 0;
            this.tabPage3.Text = "Upper Limit";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // list_snd_upperlimit
            // 
            this.list_snd_upperlimit.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Freq,
            this.Limit});
            this.list_snd_upperlimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_snd_upperlimit.EditAllColumns = true;
            this.list_snd_upperlimit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.list_snd_upperlimit.FullRowSelect = true;
            this.list_snd_upperlimit.LabelEdit = true;
            this.list_snd_upperlimit.Location = new System.Drawing.Point(3, 3);
            this.list_snd_upperlimit.Name = "list_snd_upperlimit";
            this.list_snd_upperlimit.ReadOnly = false;
            this.list_snd_upperlimit.Size = new System.Drawing.Size(149, 331);
            this.list_snd_upperlimit.TabIndex = 0;
            this.list_snd_upperlimit.UseCompatibleStateImageBehavior = false;
            this.list_snd_upperlimit.View = System.Windows.Forms.View.Details;
            // 
            // Freq
            // 
            this.Freq.Text = "Freq";
            // 
            // Limit
            // 
            this.Limit.Text = "Limit";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.list_snd_lowerlimit);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(155, 337);
            this.tabPage4.TabIndex = 1;
            this.tabPage4.Text = "Lower Limit";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // list_snd_lowerlimit
            // 
            this.list_snd_lowerlimit.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.list_snd_lowerlimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_snd_lowerlimit.EditAllColumns = true;
            this.list_snd_lowerlimit.FullRowSelect = true;
            this.list_snd_lowerlimit.Location = new System.Drawing.Point(3, 3);
            this.list_snd_lowerlimit.Name = "list_snd_lowerlimit";
            this.list_snd_lowerlimit.ReadOnly = false;
            this.list_snd_lowerlimit.Size = new System.Drawing.Size(149, 331);
            this.list_snd_lowerlimit.TabIndex = 2;
            this.list_snd_lowerlimit.UseCompatibleStateImageBehavior = false;
            this.list_snd_lowerlimit.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Freq";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Limit";
            // 
            // gcSendGraphControl
            // 
            this.gcSendGraphControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gcSendGraphControl.GraphBackColor = System.Drawing.Color.Black;
            this.gcSendGraphControl.GraphicParamButtonVisibillity = false;
            this.gcSendGraphControl.GridView = true;
            this.gcSendGraphControl.Location = new System.Drawing.Point(6, 6);
            this.gcSendGraphControl.LogView = true;
            this.gcSendGraphControl.LogViewButtonVisibility = false;
            this.gcSendGraphControl.Name = "gcSendGraphControl";
            this.gcSendGraphControl.NoOfXTicks = 10;
            this.gcSendGraphControl.NoOfYTicks = 15;
            this.gcSendGraphControl.ShowAxisLables = true;
            this.gcSendGraphControl.ShowLegends = true;
            this.gcSendGraphControl.ShowPlotPoints = false;
            this.gcSendGraphControl.Size = new System.Drawing.Size(590, 390);
            this.gcSendGraphControl.TabIndex = 7;
            this.gcSendGraphControl.XAxisLable = "Hz";
            this.gcSendGraphControl.XMax = 10000;
            this.gcSendGraphControl.XMin = 20;
            this.gcSendGraphControl.YAxisLable = "dB";
            this.gcSendGraphControl.YMax = 10;
            this.gcSendGraphControl.YMin = -20;
            // 
            // tcRecieve
            // 
            this.tcRecieve.Controls.Add(this.btRecieveFreqDelete);
            this.tcRecieve.Controls.Add(this.btRecieveFreqAdd);
            this.tcRecieve.Controls.Add(this.groupBox1);
            this.tcRecieve.Controls.Add(this.tabCtrlRcv);
            this.tcRecieve.Controls.Add(this.gcRecvGraphControl);
            this.tcRecieve.Location = new System.Drawing.Point(4, 22);
            this.tcRecieve.Name = "tcRecieve";
            this.tcRecieve.Padding = new System.Windows.Forms.Padding(3);
            this.tcRecieve.Size = new System.Drawing.Size(769, 479);
            this.tcRecieve.TabIndex = 1;
            this.tcRecieve.Text = "Recieve";
            this.tcRecieve.UseVisualStyleBackColor = true;
            // 
            // btRecieveFreqDelete
            // 
            this.btRecieveFreqDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btRecieveFreqDelete.Location = new System.Drawing.Point(688, 375);
            this.btRecieveFreqDelete.Name = "btRecieveFreqDelete";
            this.btRecieveFreqDelete.Size = new System.Drawing.Size(75, 23);
            this.btRecieveFreqDelete.TabIndex = 17;
            this.btRecieveFreqDelete.Text = "Delete";
            this.btRecieveFreqDelete.UseVisualStyleBackColor = true;
            this.btRecieveFreqDelete.Click += new System.EventHandler(this.btRecieveFreqDelete_Click);
            // 
            // btRecieveFreqAdd
            // 
            this.btRecieveFreqAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btRecieveFreqAdd.Location = new System.Drawing.Point(600, 375);
            this.btRecieveFreqAdd.Name = "btRecieveFreqAdd";
            this.btRecieveFreqAdd.Size = new System.Drawing.Size(75, 23);
            this.btRecieveFreqAdd.TabIndex = 16;
            this.btRecieveFreqAdd.Text = "Add";
            this.btRecieveFreqAdd.UseVisualStyleBackColor = true;
            this.btRecieveFreqAdd.Click += new System.EventHandler(this.btRecieveFreqAdd_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.nudRcvGraphConfigDivisons);
            this.groupBox1.Controls.Add(this.nudRcvGraphConfigMax);
            this.groupBox1.Controls.Add(this.nudRcvGraphConfigMin);
            this.groupBox1.Location = new System.Drawing.Point(6, 401);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(283, 72);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Y-Axis Parameters";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(204, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Divisons";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(107, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Minimum";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Maximum";
            // 
            // nudRcvGraphConfigDivisons
            // 
            this.nudRcvGraphConfigDivisons.Location = new System.Drawing.Point(204, 36);
            this.nudRcvGraphConfigDivisons.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.nudRcvGraphConfigDivisons.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRcvGraphConfigDivisons.Name = "nudRcvGraphConfigDivisons";
            this.nudRcvGraphConfigDivisons.ReadOnly = true;
            this.nudRcvGraphConfigDivisons.Size = new System.Drawing.Size(69, 20);
            this.nudRcvGraphConfigDivisons.TabIndex = 5;
            this.nudRcvGraphConfigDivisons.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudRcvGraphConfigDivisons.ValueChanged += new System.EventHandler(this.nudRcvGraphConfigDivisons_ValueChanged);
            this.nudRcvGraphConfigDivisons.Click += new System.EventHandler(this.nudRcvGraphConfigDivisons_Click);
            this.nudRcvGraphConfigDivisons.Leave += new System.EventHandler(this.nudRcvGraphConfigMax_Leave);
            // 
            // nudRcvGraphConfigMax
            // 
            this.nudRcvGraphConfigMax.Location = new System.Drawing.Point(20, 36);
            this.nudRcvGraphConfigMax.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudRcvGraphConfigMax.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            -2147483648});
            this.nudRcvGraphConfigMax.Name = "nudRcvGraphConfigMax";
            this.nudRcvGraphConfigMax.ReadOnly = true;
            this.nudRcvGraphConfigMax.Size = new System.Drawing.Size(69, 20);
            this.nudRcvGraphConfigMax.TabIndex = 3;
            this.nudRcvGraphConfigMax.ValueChanged += new System.EventHandler(this.nudRcvGraphConfigMax_ValueChanged);
            this.nudRcvGraphConfigMax.Click += new System.EventHandler(this.nudRcvGraphConfigDivisons_Click);
            this.nudRcvGraphConfigMax.Leave += new System.EventHandler(this.nudRcvGraphConfigMax_Leave);
            // 
            // nudRcvGraphConfigMin
            // 
            this.nudRcvGraphConfigMin.Location = new System.Drawing.Point(107, 36);
            this.nudRcvGraphConfigMin.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.nudRcvGraphConfigMin.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            -2147483648});
            this.nudRcvGraphConfigMin.Name = "nudRcvGraphConfigMin";
            this.nudRcvGraphConfigMin.ReadOnly = true;
            this.nudRcvGraphConfigMin.Size = new System.Drawing.Size(69, 20);
            this.nudRcvGraphConfigMin.TabIndex = 4;
            this.nudRcvGraphConfigMin.ValueChanged += new System.EventHandler(this.nudRcvGraphConfigMin_ValueChanged);
            this.nudRcvGraphConfigMin.Click += new System.EventHandler(this.nudRcvGraphConfigDivisons_Click);
            this.nudRcvGraphConfigMin.Leave += new System.EventHandler(this.nudRcvGraphConfigMax_Leave);
            // 
            // tabCtrlRcv
            // 
            this.tabCtrlRcv.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tabCtrlRcv.Controls.Add(this.tabPage1);
            this.tabCtrlRcv.Controls.Add(this.tabPage2);
            this.tabCtrlRcv.Location = new System.Drawing.Point(600, 6);
            this.tabCtrlRcv.Name = "tabCtrlRcv";
            this.tabCtrlRcv.SelectedIndex = 0;
            this.tabCtrlRcv.Size = new System.Drawing.Size(163, 363);
            this.tabCtrlRcv.TabIndex = 13;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.list_rcv_upperlimit);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(155, 337);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Upper Limit";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // list_rcv_upperlimit
            // 
            this.list_rcv_upperlimit.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4});
            this.list_rcv_upperlimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_rcv_upperlimit.EditAllColumns = true;
            this.list_rcv_upperlimit.FullRowSelect = true;
            this.list_rcv_upperlimit.Location = new System.Drawing.Point(3, 3);
            this.list_rcv_upperlimit.Name = "list_rcv_upperlimit";
            this.list_rcv_upperlimit.ReadOnly = false;
            this.list_rcv_upperlimit.Size = new System.Drawing.Size(149, 331);
            this.list_rcv_upperlimit.TabIndex = 1;
            this.list_rcv_upperlimit.UseCompatibleStateImageBehavior = false;
            this.list_rcv_upperlimit.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Freq";
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Limit";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.list_rcv_lowerlimit);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(155, 337);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Lower Limit";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // list_rcv_lowerlimit
            // 
            this.list_rcv_lowerlimit.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Freq1,
            this.Limit1});
            this.list_rcv_lowerlimit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.list_rcv_lowerlimit.EditAllColumns = true;
            this.list_rcv_lowerlimit.FullRowSelect = true;
            this.list_rcv_lowerlimit.Location = new System.Drawing.Point(3, 3);
            this.list_rcv_lowerlimit.Name = "list_rcv_lowerlimit";
            this.list_rcv_lowerlimit.ReadOnly = false;
            this.list_rcv_lowerlimit.Size = new System.Drawing.Size(149, 331);
            this.list_rcv_lowerlimit.TabIndex = 2;
            this.list_rcv_lowerlimit.UseCompatibleStateImageBehavior = false;
            this.list_rcv_lowerlimit.View = System.Windows.Forms.View.Details;
            // 
            // Freq1
            // 
            this.Freq1.Text = "Freq";
            // 
            // Limit1
            // 
            this.Limit1.Text = "Limit";
            // 
            // gcRecvGraphControl
            // 
            this.gcRecvGraphControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gcRecvGraphControl.GraphBackColor = System.Drawing.Color.Black;
            this.gcRecvGraphControl.GraphicParamButtonVisibillity = false;
            this.gcRecvGraphControl.GridView = true;
            this.gcRecvGraphControl.Location = new System.Drawing.Point(6, 6);
            this.gcRecvGraphControl.LogView = true;
            this.gcRecvGraphControl.LogViewButtonVisibility = false;
            this.gcRecvGraphControl.Name = "gcRecvGraphControl";
            this.gcRecvGraphControl.NoOfXTicks = 10;
            this.gcRecvGraphControl.NoOfYTicks = 15;
            this.gcRecvGraphControl.ShowAxisLables = true;
            this.gcRecvGraphControl.ShowLegends = true;
            this.gcRecvGraphControl.ShowPlotPoints = false;
            this.gcRecvGraphControl.Size = new System.Drawing.Size(588, 388);
            this.gcRecvGraphControl.TabIndex = 15;
            this.gcRecvGraphControl.XAxisLable = "Hz";
            this.gcRecvGraphControl.XMax = 10000;
            this.gcRecvGraphControl.XMin = 20;
            this.gcRecvGraphControl.YAxisLable = "dB";
            this.gcRecvGraphControl.YMax = 10;
            this.gcRecvGraphControl.YMin = -20;
            // 
            // btLoad
            // 
            this.btLoad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btLoad.Location = new System.Drawing.Point(564, 544);
            this.btLoad.Name = "btLoad";
            this.btLoad.Size = new System.Drawing.Size(66, 23);
            this.btLoad.TabIndex = 8;
            this.btLoad.Text = "Load";
            this.btLoad.UseVisualStyleBackColor = true;
            this.btLoad.Click += new System.EventHandler(this.ButtonLoad_click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(642, 544);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(66, 23);
            this.btSave.TabIndex = 9;
            this.btSave.Text = "Save";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(723, 544);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(66, 23);
            this.btOK.TabIndex = 11;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // LblDesc
            // 
            this.LblDesc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LblDesc.AutoSize = true;
            this.LblDesc.Location = new System.Drawing.Point(9, 544);
            this.LblDesc.Name = "LblDesc";
            this.LblDesc.Size = new System.Drawing.Size(77, 13);
            this.LblDesc.TabIndex = 12;
            this.LblDesc.Text = "No Description";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.colorToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(796, 24);
            this.menuStrip1.TabIndex = 13;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // colorToolStripMenuItem
            // 
            this.colorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lowerLimitToolStripMenuItem,
            this.upperLimitToolStripMenuItem});
            this.colorToolStripMenuItem.Name = "colorToolStripMenuItem";
            this.colorToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.colorToolStripMenuItem.Text = "Color";
            // 
            // lowerLimitToolStripMenuItem
            // 
            this.lowerLimitToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.lowerLimitToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.lowerLimitToolStripMenuItem.Name = "lowerLimitToolStripMenuItem";
            this.lowerLimitToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.lowerLimitToolStripMenuItem.Text = "Lower Limit";
            this.lowerLimitToolStripMenuItem.Click += new System.EventHandler(this.lowerLimitToolStripMenuItem_Click);
            // 
            // upperLimitToolStripMenuItem
            // 
            this.upperLimitToolStripMenuItem.BackColor = System.Drawing.Color.White;
            this.upperLimitToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.upperLimitToolStripMenuItem.Name = "upperLimitToolStripMenuItem";
            this.upperLimitToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.upperLimitToolStripMenuItem.Text = "Upper Limit";
            this.upperLimitToolStripMenuItem.Click += new System.EventHandler(this.upperLimitToolStripMenuItem_Click);
            // 
            // ValidateTimer
            // 
            this.ValidateTimer.Enabled = true;
            this.ValidateTimer.Interval = 500;
            this.ValidateTimer.Tick += new System.EventHandler(this.ValidateTimer_Tick);
            // 
            // MaskEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(796, 573);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btLoad);
            this.Controls.Add(this.MainTabs);
            this.Controls.Add(this.LblDesc);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MaskEditor";
            this.Text = "Mask Editor";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MaskEditor_FormClosing);
            this.MainTabs.ResumeLayout(false);
            this.tpSend.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigDivisons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSendGraphConfigMin)).EndInit();
            this.tabCtrlSend.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tcRecieve.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigDivisons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRcvGraphConfigMin)).EndInit();
            this.tabCtrlRcv.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TabControl MainTabs;
        private System.Windows.Forms.TabPage tpSend;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown nudSendGraphConfigDivisons;
        private System.Windows.Forms.NumericUpDown nudSendGraphConfigMax;
        private System.Windows.Forms.NumericUpDown nudSendGraphConfigMin;
        private System.Windows.Forms.TabControl tabCtrlSend;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private GraphControl.GraphControl gcSendGraphControl;
        private System.Windows.Forms.TabPage tcRecieve;
        private System.Windows.Forms.Button btLoad;
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown nudRcvGraphConfigDivisons;
        private System.Windows.Forms.NumericUpDown nudRcvGraphConfigMax;
        private System.Windows.Forms.NumericUpDown nudRcvGraphConfigMin;
        private System.Windows.Forms.TabControl tabCtrlRcv;
        private System.Windows.Forms.TabPage tabPage1;
        private CustomControls.EditListView list_rcv_upperlimit;
        private System.Windows.Forms.TabPage tabPage2;
        private CustomControls.EditListView list_rcv_lowerlimit;
        private System.Windows.Forms.Button btSendDelete;
        private System.Windows.Forms.Button btSendAdd;
        private GraphControl.GraphControl gcRecvGraphControl;
        private System.Windows.Forms.Button btRecieveFreqDelete;
        private System.Windows.Forms.Button btRecieveFreqAdd;
        private CustomControls.EditListView list_snd_lowerlimit;
        private System.Windows.Forms.ColumnHeader Freq1;
        private System.Windows.Forms.ColumnHeader Limit1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Label LblDesc;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem colorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lowerLimitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem upperLimitToolStripMenuItem;
        private System.Windows.Forms.Timer ValidateTimer;
        private CustomControls.EditListView list_snd_upperlimit;
        private System.Windows.Forms.ColumnHeader Freq;
        private System.Windows.Forms.ColumnHeader Limit;
    }
}
