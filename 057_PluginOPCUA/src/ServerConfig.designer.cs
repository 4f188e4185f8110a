namespace Plugin_OPCUA
{
    partial class ServerConfig
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerConfig));
            this.label1 = new System.Windows.Forms.Label();
            this.OkBT = new System.Windows.Forms.Button();
            this.CancelBT = new System.Windows.Forms.Button();
            this.NotReceiveNullValueCB = new System.Windows.Forms.CheckBox();
            this.TransmitGoodOnlyCB = new System.Windows.Forms.CheckBox();
            this.MaximumBrowseNodesTB = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.MaxMonitoredItemND = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.ReadBehaviorCB = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.WriteBehaviorCB = new System.Windows.Forms.ComboBox();
            this.WrieBehaviorLB = new System.Windows.Forms.Label();
            this.QueueSizeND = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UpdateRateND = new System.Windows.Forms.NumericUpDown();
            this.ConnectionTestBT = new System.Windows.Forms.Button();
            this.DiscoveryDomainCB = new System.Windows.Forms.ComboBox();
            this.ConnectionNameTB = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ManualNodesCB = new System.Windows.Forms.CheckBox();
            this.AllNodesCB = new System.Windows.Forms.CheckBox();
            this.ConfigureManualBT = new System.Windows.Forms.Button();
            this.DataDomainTB = new Plugin_OPCUA.WaterMarkTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusSSL = new System.Windows.Forms.ToolStripStatusLabel();
            this.EndPointUriCB = new System.Windows.Forms.ComboBox();
            this.UserTokenTypeCB = new System.Windows.Forms.ComboBox();
            this.UserTokenTypeLB = new System.Windows.Forms.Label();
            this.SecurityPolicyLB = new System.Windows.Forms.Label();
            this.DiscoveryServerUriLB = new System.Windows.Forms.Label();
            this.SecurityPolicyCB = new System.Windows.Forms.ComboBox();
            this.UserIdentityTB = new System.Windows.Forms.TextBox();
            this.UserIdentityLB = new System.Windows.Forms.Label();
            this.UserIdentityBT = new System.Windows.Forms.Button();
            this.PasswordLB = new System.Windows.Forms.Label();
            this.UserNameTB = new System.Windows.Forms.TextBox();
            this.PasswordTB = new System.Windows.Forms.TextBox();
            this.DataTransferGB = new System.Windows.Forms.GroupBox();
            this.DiscoveryImages = new System.Windows.Forms.ImageList(this.components);
            this.BDiscoveryStatus = new System.Windows.Forms.Label();
            this.BRefreshDiscovery = new System.Windows.Forms.Button();
            this.SuppressCertificateExpiredCB = new System.Windows.Forms.CheckBox();
            this.IgnoreServerStateCB = new System.Windows.Forms.CheckBox();
            this.BAdvanced = new System.Windows.Forms.Button();
            this.UseMultipleSubscriptionsCB = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.AlarmAdvancedB = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.ReadAlarmsCB = new System.Windows.Forms.CheckBox();
            this.AlarmDomainCB = new System.Windows.Forms.ComboBox();
            this.LoadMetadataCB = new System.Windows.Forms.CheckBox();
            this.AcceptIncompleteCB = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.IsReadOnlyCB = new System.Windows.Forms.CheckBox();
            this.WaitForRunningMsTB = new System.Windows.Forms.NumericUpDown();
            this.PauseBeforeReadingMsTB = new System.Windows.Forms.NumericUpDown();
            this.PropsAsValuesCB = new System.Windows.Forms.CheckBox();
            this.AcceptInvalidServerCertCB = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.MaximumBrowseNodesTB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxMonitoredItemND)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSizeND)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpdateRateND)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.DataTransferGB.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WaitForRunningMsTB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PauseBeforeReadingMsTB)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Endpoint URL:";
            // 
            // OkBT
            // 
            this.OkBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.OkBT.Location = new System.Drawing.Point(380, 722);
            this.OkBT.Name = "OkBT";
            this.OkBT.Size = new System.Drawing.Size(75, 23);
            this.OkBT.TabIndex = 24;
            this.OkBT.Text = "OK";
            this.OkBT.UseVisualStyleBackColor = true;
            this.OkBT.Click += new System.EventHandler(this.OkBT_Click);
            // 
            // CancelBT
            // 
            this.CancelBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBT.Location = new System.Drawing.Point(461, 722);
            this.CancelBT.Name = "CancelBT";
            this.CancelBT.Size = new System.Drawing.Size(75, 23);
            this.CancelBT.TabIndex = 25;
            this.CancelBT.Text = "Cancel";
            this.CancelBT.UseVisualStyleBackColor = true;
            this.CancelBT.Click += new System.EventHandler(this.CancelBT_Click);
            // 
            // NotReceiveNullValueCB
            // 
            this.NotReceiveNullValueCB.AutoSize = true;
            this.NotReceiveNullValueCB.Location = new System.Drawing.Point(14, 191);
            this.NotReceiveNullValueCB.Name = "NotReceiveNullValueCB";
            this.NotReceiveNullValueCB.Size = new System.Drawing.Size(211, 17);
            this.NotReceiveNullValueCB.TabIndex = 10;
            this.NotReceiveNullValueCB.Text = "Do not accept null data from this server";
            this.NotReceiveNullValueCB.UseVisualStyleBackColor = true;
            // 
            // TransmitGoodOnlyCB
            // 
            this.TransmitGoodOnlyCB.AutoSize = true;
            this.TransmitGoodOnlyCB.Location = new System.Drawing.Point(14, 171);
            this.TransmitGoodOnlyCB.Name = "TransmitGoodOnlyCB";
            this.TransmitGoodOnlyCB.Size = new System.Drawing.Size(241, 17);
            this.TransmitGoodOnlyCB.TabIndex = 9;
            this.TransmitGoodOnlyCB.Text = "Only transmit GOOD quality data to this server";
            this.TransmitGoodOnlyCB.UseVisualStyleBackColor = true;
            // 
            // MaximumBrowseNodesTB
            // 
            this.MaximumBrowseNodesTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MaximumBrowseNodesTB.Increment = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.MaximumBrowseNodesTB.Location = new System.Drawing.Point(259, 139);
            this.MaximumBrowseNodesTB.Maximum = new decimal(new int[] {
            -7,
            0,
            0,
            0});
            this.MaximumBrowseNodesTB.Name = "MaximumBrowseNodesTB";
            this.MaximumBrowseNodesTB.Size = new System.Drawing.Size(275, 20);
            this.MaximumBrowseNodesTB.TabIndex = 8;
            this.MaximumBrowseNodesTB.Value = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 141);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(193, 13);
            this.label13.TabIndex = 7;
            this.label13.Text = "Maximum Automatic Nodes to Retrieve:";
            // 
            // MaxMonitoredItemND
            // 
            this.MaxMonitoredItemND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MaxMonitoredItemND.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.MaxMonitoredItemND.Location = new System.Drawing.Point(259, 116);
            this.MaxMonitoredItemND.Maximum = new decimal(new int[] {
            -7,
            0,
            0,
            0});
            this.MaxMonitoredItemND.Name = "MaxMonitoredItemND";
            this.MaxMonitoredItemND.Size = new System.Drawing.Size(275, 20);
            this.MaxMonitoredItemND.TabIndex = 8;
            this.MaxMonitoredItemND.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 118);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(151, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Maximum Request Item Count:";
            // 
            // ReadBehaviorCB
            // 
            this.ReadBehaviorCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ReadBehaviorCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ReadBehaviorCB.FormattingEnabled = true;
            this.ReadBehaviorCB.Items.AddRange(new object[] {
            "Subscription",
            "Asynchronous Read",
            "Synchronous Cache Read",
            "Synchronous Device Read"});
            this.ReadBehaviorCB.Location = new System.Drawing.Point(259, 43);
            this.ReadBehaviorCB.Name = "ReadBehaviorCB";
            this.ReadBehaviorCB.Size = new System.Drawing.Size(275, 21);
            this.ReadBehaviorCB.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 47);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(75, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Read Method:";
            // 
            // WriteBehaviorCB
            // 
            this.WriteBehaviorCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.WriteBehaviorCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.WriteBehaviorCB.FormattingEnabled = true;
            this.WriteBehaviorCB.Items.AddRange(new object[] {
            "Synchronous Write",
            "Asynchronous Write"});
            this.WriteBehaviorCB.Location = new System.Drawing.Point(259, 67);
            this.WriteBehaviorCB.Name = "WriteBehaviorCB";
            this.WriteBehaviorCB.Size = new System.Drawing.Size(275, 21);
            this.WriteBehaviorCB.TabIndex = 5;
            // 
            // WrieBehaviorLB
            // 
            this.WrieBehaviorLB.AutoSize = true;
            this.WrieBehaviorLB.Location = new System.Drawing.Point(12, 73);
            this.WrieBehaviorLB.Name = "WrieBehaviorLB";
            this.WrieBehaviorLB.Size = new System.Drawing.Size(74, 13);
            this.WrieBehaviorLB.TabIndex = 4;
            this.WrieBehaviorLB.Text = "Write Method:";
            // 
            // QueueSizeND
            // 
            this.QueueSizeND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.QueueSizeND.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.QueueSizeND.Location = new System.Drawing.Point(259, 92);
            this.QueueSizeND.Maximum = new decimal(new int[] {
            -7,
            0,
            0,
            0});
            this.QueueSizeND.Name = "QueueSizeND";
            this.QueueSizeND.Size = new System.Drawing.Size(275, 20);
            this.QueueSizeND.TabIndex = 7;
            this.QueueSizeND.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 94);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(138, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Monitored Item Queue Size:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(183, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Maximum Update Rate (milliseconds):";
            // 
            // UpdateRateND
            // 
            this.UpdateRateND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UpdateRateND.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.UpdateRateND.Location = new System.Drawing.Point(259, 20);
            this.UpdateRateND.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.UpdateRateND.Name = "UpdateRateND";
            this.UpdateRateND.Size = new System.Drawing.Size(275, 20);
            this.UpdateRateND.TabIndex = 1;
            this.UpdateRateND.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // ConnectionTestBT
            // 
            this.ConnectionTestBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ConnectionTestBT.Location = new System.Drawing.Point(420, 168);
            this.ConnectionTestBT.Name = "ConnectionTestBT";
            this.ConnectionTestBT.Size = new System.Drawing.Size(117, 25);
            this.ConnectionTestBT.TabIndex = 21;
            this.ConnectionTestBT.Text = "Connection Test";
            this.ConnectionTestBT.UseVisualStyleBackColor = true;
            this.ConnectionTestBT.Click += new System.EventHandler(this.ConnectionTestBT_Click);
            // 
            // DiscoveryDomainCB
            // 
            this.DiscoveryDomainCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DiscoveryDomainCB.FormattingEnabled = true;
            this.DiscoveryDomainCB.Location = new System.Drawing.Point(140, 37);
            this.DiscoveryDomainCB.Name = "DiscoveryDomainCB";
            this.DiscoveryDomainCB.Size = new System.Drawing.Size(345, 21);
            this.DiscoveryDomainCB.TabIndex = 3;
            this.DiscoveryDomainCB.SelectedIndexChanged += new System.EventHandler(this.DiscoveryDomainCB_SelectedIndexChanged);
            this.DiscoveryDomainCB.Enter += new System.EventHandler(this.DiscoveryDomainCB_Enter);
            this.DiscoveryDomainCB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DiscoveryDomainCB_KeyUp);
            this.DiscoveryDomainCB.Leave += new System.EventHandler(this.DiscoveryDomainCB_Leave);
            // 
            // ConnectionNameTB
            // 
            this.ConnectionNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ConnectionNameTB.Location = new System.Drawing.Point(140, 12);
            this.ConnectionNameTB.Name = "ConnectionNameTB";
            this.ConnectionNameTB.Size = new System.Drawing.Size(397, 20);
            this.ConnectionNameTB.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 15);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Connection Name:";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.DataDomainTB);
            this.groupBox2.Controls.Add(this.ManualNodesCB);
            this.groupBox2.Controls.Add(this.AllNodesCB);
            this.groupBox2.Controls.Add(this.ConfigureManualBT);
            this.groupBox2.Location = new System.Drawing.Point(2, 551);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(551, 71);
            this.groupBox2.TabIndex = 23;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Item Selection";
            // 
            // ManualNodesCB
            // 
            this.ManualNodesCB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ManualNodesCB.AutoSize = true;
            this.ManualNodesCB.Location = new System.Drawing.Point(247, 18);
            this.ManualNodesCB.Name = "ManualNodesCB";
            this.ManualNodesCB.Size = new System.Drawing.Size(135, 17);
            this.ManualNodesCB.TabIndex = 1;
            this.ManualNodesCB.Text = "Manually Select Nodes";
            this.ManualNodesCB.UseVisualStyleBackColor = true;
            this.ManualNodesCB.CheckedChanged += new System.EventHandler(this.UpdateConfigureManualBT);
            // 
            // AllNodesCB
            // 
            this.AllNodesCB.AutoSize = true;
            this.AllNodesCB.Location = new System.Drawing.Point(14, 18);
            this.AllNodesCB.Name = "AllNodesCB";
            this.AllNodesCB.Size = new System.Drawing.Size(147, 17);
            this.AllNodesCB.TabIndex = 0;
            this.AllNodesCB.Text = "Load All Nodes on Server";
            this.AllNodesCB.UseVisualStyleBackColor = true;
            // 
            // ConfigureManualBT
            // 
            this.ConfigureManualBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfigureManualBT.Location = new System.Drawing.Point(406, 14);
            this.ConfigureManualBT.Name = "ConfigureManualBT";
            this.ConfigureManualBT.Size = new System.Drawing.Size(129, 23);
            this.ConfigureManualBT.TabIndex = 2;
            this.ConfigureManualBT.Text = "Configure Nodes";
            this.ConfigureManualBT.UseVisualStyleBackColor = true;
            this.ConfigureManualBT.Click += new System.EventHandler(this.ConfigureManualBT_Click);
            // 
            // DataDomainTB
            // 
            this.DataDomainTB.AllowBlankInput = false;
            this.DataDomainTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DataDomainTB.ForeColor = System.Drawing.SystemColors.WindowText;
            this.DataDomainTB.HelpColor = System.Drawing.Color.Black;
            this.DataDomainTB.HelpText = null;
            this.DataDomainTB.InputColor = System.Drawing.SystemColors.WindowText;
            this.DataDomainTB.InputText = null;
            this.DataDomainTB.Location = new System.Drawing.Point(186, 43);
            this.DataDomainTB.Name = "DataDomainTB";
            this.DataDomainTB.Size = new System.Drawing.Size(349, 20);
            this.DataDomainTB.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 47);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(103, 13);
            this.label5.TabIndex = 3;
            this.label5.Text = "Data Domain Name:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusSSL});
            this.statusStrip1.Location = new System.Drawing.Point(0, 751);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(556, 22);
            this.statusStrip1.TabIndex = 25;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusSSL
            // 
            this.StatusSSL.Name = "StatusSSL";
            this.StatusSSL.Size = new System.Drawing.Size(0, 17);
            // 
            // EndPointUriCB
            // 
            this.EndPointUriCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.EndPointUriCB.FormattingEnabled = true;
            this.EndPointUriCB.Location = new System.Drawing.Point(140, 63);
            this.EndPointUriCB.Name = "EndPointUriCB";
            this.EndPointUriCB.Size = new System.Drawing.Size(397, 21);
            this.EndPointUriCB.TabIndex = 7;
            this.EndPointUriCB.SelectedIndexChanged += new System.EventHandler(this.EndPointUriCB_SelectedIndexChanged);
            this.EndPointUriCB.Enter += new System.EventHandler(this.EndPointUriCB_Enter);
            this.EndPointUriCB.KeyUp += new System.Windows.Forms.KeyEventHandler(this.EndPointUriCB_KeyUp);
            this.EndPointUriCB.Leave += new System.EventHandler(this.EndPointUriCB_Leave);
            // 
            // UserTokenTypeCB
            // 
            this.UserTokenTypeCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserTokenTypeCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UserTokenTypeCB.FormattingEnabled = true;
            this.UserTokenTypeCB.Location = new System.Drawing.Point(140, 115);
            this.UserTokenTypeCB.Name = "UserTokenTypeCB";
            this.UserTokenTypeCB.Size = new System.Drawing.Size(397, 21);
            this.UserTokenTypeCB.TabIndex = 11;
            this.UserTokenTypeCB.SelectedIndexChanged += new System.EventHandler(this.UserTokenTypeCB_SelectedIndexChanged);
            // 
            // UserTokenTypeLB
            // 
            this.UserTokenTypeLB.AutoSize = true;
            this.UserTokenTypeLB.Location = new System.Drawing.Point(14, 118);
            this.UserTokenTypeLB.Name = "UserTokenTypeLB";
            this.UserTokenTypeLB.Size = new System.Drawing.Size(93, 13);
            this.UserTokenTypeLB.TabIndex = 10;
            this.UserTokenTypeLB.Text = "User Token Type:";
            // 
            // SecurityPolicyLB
            // 
            this.SecurityPolicyLB.AutoSize = true;
            this.SecurityPolicyLB.Location = new System.Drawing.Point(14, 92);
            this.SecurityPolicyLB.Name = "SecurityPolicyLB";
            this.SecurityPolicyLB.Size = new System.Drawing.Size(79, 13);
            this.SecurityPolicyLB.TabIndex = 8;
            this.SecurityPolicyLB.Text = "Security Policy:";
            // 
            // DiscoveryServerUriLB
            // 
            this.DiscoveryServerUriLB.AutoSize = true;
            this.DiscoveryServerUriLB.Location = new System.Drawing.Point(14, 40);
            this.DiscoveryServerUriLB.Name = "DiscoveryServerUriLB";
            this.DiscoveryServerUriLB.Size = new System.Drawing.Size(96, 13);
            this.DiscoveryServerUriLB.TabIndex = 2;
            this.DiscoveryServerUriLB.Text = "Discovery Domain:";
            // 
            // SecurityPolicyCB
            // 
            this.SecurityPolicyCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SecurityPolicyCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SecurityPolicyCB.FormattingEnabled = true;
            this.SecurityPolicyCB.ItemHeight = 13;
            this.SecurityPolicyCB.Location = new System.Drawing.Point(140, 89);
            this.SecurityPolicyCB.Name = "SecurityPolicyCB";
            this.SecurityPolicyCB.Size = new System.Drawing.Size(397, 21);
            this.SecurityPolicyCB.TabIndex = 9;
            // 
            // UserIdentityTB
            // 
            this.UserIdentityTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserIdentityTB.Location = new System.Drawing.Point(140, 141);
            this.UserIdentityTB.Name = "UserIdentityTB";
            this.UserIdentityTB.ReadOnly = true;
            this.UserIdentityTB.Size = new System.Drawing.Size(358, 20);
            this.UserIdentityTB.TabIndex = 14;
            this.UserIdentityTB.TabStop = false;
            // 
            // UserIdentityLB
            // 
            this.UserIdentityLB.AutoSize = true;
            this.UserIdentityLB.Location = new System.Drawing.Point(14, 144);
            this.UserIdentityLB.Name = "UserIdentityLB";
            this.UserIdentityLB.Size = new System.Drawing.Size(69, 13);
            this.UserIdentityLB.TabIndex = 12;
            this.UserIdentityLB.Text = "User Identity:";
            // 
            // UserIdentityBT
            // 
            this.UserIdentityBT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UserIdentityBT.Enabled = false;
            this.UserIdentityBT.Location = new System.Drawing.Point(504, 141);
            this.UserIdentityBT.Name = "UserIdentityBT";
            this.UserIdentityBT.Size = new System.Drawing.Size(33, 21);
            this.UserIdentityBT.TabIndex = 18;
            this.UserIdentityBT.Text = "...";
            this.UserIdentityBT.UseVisualStyleBackColor = true;
            this.UserIdentityBT.Click += new System.EventHandler(this.UserIdentityBT_Click);
            // 
            // PasswordLB
            // 
            this.PasswordLB.AutoSize = true;
            this.PasswordLB.Location = new System.Drawing.Point(309, 144);
            this.PasswordLB.Name = "PasswordLB";
            this.PasswordLB.Size = new System.Drawing.Size(56, 13);
            this.PasswordLB.TabIndex = 13;
            this.PasswordLB.Text = "Password:";
            this.PasswordLB.Visible = false;
            // 
            // UserNameTB
            // 
            this.UserNameTB.Location = new System.Drawing.Point(140, 141);
            this.UserNameTB.Name = "UserNameTB";
            this.UserNameTB.Size = new System.Drawing.Size(150, 20);
            this.UserNameTB.TabIndex = 12;
            this.UserNameTB.Visible = false;
            // 
            // PasswordTB
            // 
            this.PasswordTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PasswordTB.Location = new System.Drawing.Point(391, 141);
            this.PasswordTB.Name = "PasswordTB";
            this.PasswordTB.PasswordChar = '*';
            this.PasswordTB.Size = new System.Drawing.Size(146, 20);
            this.PasswordTB.TabIndex = 17;
            this.PasswordTB.Visible = false;
            // 
            // DataTransferGB
            // 
            this.DataTransferGB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.DataTransferGB.Controls.Add(this.PropsAsValuesCB);
            this.DataTransferGB.Controls.Add(this.IsReadOnlyCB);
            this.DataTransferGB.Controls.Add(this.LoadMetadataCB);
            this.DataTransferGB.Controls.Add(this.UseMultipleSubscriptionsCB);
            this.DataTransferGB.Controls.Add(this.BAdvanced);
            this.DataTransferGB.Controls.Add(this.NotReceiveNullValueCB);
            this.DataTransferGB.Controls.Add(this.TransmitGoodOnlyCB);
            this.DataTransferGB.Controls.Add(this.MaximumBrowseNodesTB);
            this.DataTransferGB.Controls.Add(this.MaxMonitoredItemND);
            this.DataTransferGB.Controls.Add(this.QueueSizeND);
            this.DataTransferGB.Controls.Add(this.UpdateRateND);
            this.DataTransferGB.Controls.Add(this.label13);
            this.DataTransferGB.Controls.Add(this.label7);
            this.DataTransferGB.Controls.Add(this.label3);
            this.DataTransferGB.Controls.Add(this.label6);
            this.DataTransferGB.Controls.Add(this.WrieBehaviorLB);
            this.DataTransferGB.Controls.Add(this.ReadBehaviorCB);
            this.DataTransferGB.Controls.Add(this.WriteBehaviorCB);
            this.DataTransferGB.Controls.Add(this.label2);
            this.DataTransferGB.Location = new System.Drawing.Point(2, 250);
            this.DataTransferGB.Name = "DataTransferGB";
            this.DataTransferGB.Size = new System.Drawing.Size(551, 295);
            this.DataTransferGB.TabIndex = 22;
            this.DataTransferGB.TabStop = false;
            this.DataTransferGB.Text = "Data Transfer";
            // 
            // DiscoveryImages
            // 
            this.DiscoveryImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("DiscoveryImages.ImageStream")));
            this.DiscoveryImages.TransparentColor = System.Drawing.Color.Transparent;
            this.DiscoveryImages.Images.SetKeyName(0, "UA_fail.png");
            this.DiscoveryImages.Images.SetKeyName(1, "UA_refresh.png");
            this.DiscoveryImages.Images.SetKeyName(2, "UA_searching.png");
            this.DiscoveryImages.Images.SetKeyName(3, "UA_success.png");
            // 
            // BDiscoveryStatus
            // 
            this.BDiscoveryStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BDiscoveryStatus.ImageIndex = 2;
            this.BDiscoveryStatus.ImageList = this.DiscoveryImages;
            this.BDiscoveryStatus.Location = new System.Drawing.Point(488, 35);
            this.BDiscoveryStatus.Margin = new System.Windows.Forms.Padding(0);
            this.BDiscoveryStatus.Name = "BDiscoveryStatus";
            this.BDiscoveryStatus.Size = new System.Drawing.Size(24, 24);
            this.BDiscoveryStatus.TabIndex = 4;
            // 
            // BRefreshDiscovery
            // 
            this.BRefreshDiscovery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BRefreshDiscovery.Image = global::Plugin_OPCUA.Properties.Resources.UA_refresh;
            this.BRefreshDiscovery.Location = new System.Drawing.Point(514, 35);
            this.BRefreshDiscovery.Name = "BRefreshDiscovery";
            this.BRefreshDiscovery.Size = new System.Drawing.Size(23, 23);
            this.BRefreshDiscovery.TabIndex = 5;
            this.BRefreshDiscovery.UseVisualStyleBackColor = true;
            this.BRefreshDiscovery.Click += new System.EventHandler(this.DiscoveryBT_Click);
            // 
            // SuppressCertificateExpiredCB
            // 
            this.SuppressCertificateExpiredCB.AutoSize = true;
            this.SuppressCertificateExpiredCB.Location = new System.Drawing.Point(17, 186);
            this.SuppressCertificateExpiredCB.Name = "SuppressCertificateExpiredCB";
            this.SuppressCertificateExpiredCB.Size = new System.Drawing.Size(288, 17);
            this.SuppressCertificateExpiredCB.TabIndex = 20;
            this.SuppressCertificateExpiredCB.Text = "Continue to accept the server certificate when it expires";
            this.SuppressCertificateExpiredCB.UseVisualStyleBackColor = true;
            this.SuppressCertificateExpiredCB.CheckedChanged += new System.EventHandler(this.SuppressCertificateExpiredCB_CheckedChanged);
            // 
            // IgnoreServerStateCB
            // 
            this.IgnoreServerStateCB.AutoSize = true;
            this.IgnoreServerStateCB.Location = new System.Drawing.Point(17, 205);
            this.IgnoreServerStateCB.Name = "IgnoreServerStateCB";
            this.IgnoreServerStateCB.Size = new System.Drawing.Size(290, 17);
            this.IgnoreServerStateCB.TabIndex = 26;
            this.IgnoreServerStateCB.Text = "Do not disconnect when the server reports a failed state";
            this.IgnoreServerStateCB.UseVisualStyleBackColor = true;
            // 
            // BAdvanced
            // 
            this.BAdvanced.Location = new System.Drawing.Point(406, 187);
            this.BAdvanced.Name = "BAdvanced";
            this.BAdvanced.Size = new System.Drawing.Size(128, 23);
            this.BAdvanced.TabIndex = 11;
            this.BAdvanced.Text = "Advanced...";
            this.BAdvanced.UseVisualStyleBackColor = true;
            this.BAdvanced.Click += new System.EventHandler(this.BAdvanced_Click);
            // 
            // UseMultipleSubscriptionsCB
            // 
            this.UseMultipleSubscriptionsCB.AutoSize = true;
            this.UseMultipleSubscriptionsCB.Location = new System.Drawing.Point(14, 211);
            this.UseMultipleSubscriptionsCB.Name = "UseMultipleSubscriptionsCB";
            this.UseMultipleSubscriptionsCB.Size = new System.Drawing.Size(331, 17);
            this.UseMultipleSubscriptionsCB.TabIndex = 12;
            this.UseMultipleSubscriptionsCB.Text = "Create multiple subscriptions using Maximum Request Item Count";
            this.UseMultipleSubscriptionsCB.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.AcceptIncompleteCB);
            this.groupBox1.Controls.Add(this.AlarmDomainCB);
            this.groupBox1.Controls.Add(this.AlarmAdvancedB);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.ReadAlarmsCB);
            this.groupBox1.Location = new System.Drawing.Point(2, 626);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(551, 86);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Alarms and Conditions";
            // 
            // AlarmAdvancedB
            // 
            this.AlarmAdvancedB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AlarmAdvancedB.Enabled = false;
            this.AlarmAdvancedB.Location = new System.Drawing.Point(406, 35);
            this.AlarmAdvancedB.Name = "AlarmAdvancedB";
            this.AlarmAdvancedB.Size = new System.Drawing.Size(128, 23);
            this.AlarmAdvancedB.TabIndex = 3;
            this.AlarmAdvancedB.Text = "Advanced...";
            this.AlarmAdvancedB.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(33, 40);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(132, 13);
            this.label8.TabIndex = 1;
            this.label8.Text = "Alarm Data Domain Name:";
            // 
            // ReadAlarmsCB
            // 
            this.ReadAlarmsCB.AutoSize = true;
            this.ReadAlarmsCB.Location = new System.Drawing.Point(14, 20);
            this.ReadAlarmsCB.Name = "ReadAlarmsCB";
            this.ReadAlarmsCB.Size = new System.Drawing.Size(157, 17);
            this.ReadAlarmsCB.TabIndex = 0;
            this.ReadAlarmsCB.Text = "Read alarms and conditions";
            this.ReadAlarmsCB.UseVisualStyleBackColor = true;
            // 
            // AlarmDomainCB
            // 
            this.AlarmDomainCB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.AlarmDomainCB.FormattingEnabled = true;
            this.AlarmDomainCB.Location = new System.Drawing.Point(186, 37);
            this.AlarmDomainCB.Name = "AlarmDomainCB";
            this.AlarmDomainCB.Size = new System.Drawing.Size(214, 21);
            this.AlarmDomainCB.TabIndex = 4;
            // 
            // LoadMetadataCB
            // 
            this.LoadMetadataCB.AutoSize = true;
            this.LoadMetadataCB.Location = new System.Drawing.Point(14, 231);
            this.LoadMetadataCB.Name = "LoadMetadataCB";
            this.LoadMetadataCB.Size = new System.Drawing.Size(252, 17);
            this.LoadMetadataCB.TabIndex = 13;
            this.LoadMetadataCB.Text = "Load description and engineering unit properties";
            this.LoadMetadataCB.UseVisualStyleBackColor = true;
            // 
            // AcceptIncompleteCB
            // 
            this.AcceptIncompleteCB.AutoSize = true;
            this.AcceptIncompleteCB.Location = new System.Drawing.Point(36, 63);
            this.AcceptIncompleteCB.Name = "AcceptIncompleteCB";
            this.AcceptIncompleteCB.Size = new System.Drawing.Size(258, 17);
            this.AcceptIncompleteCB.TabIndex = 14;
            this.AcceptIncompleteCB.Text = "Accept incomplete acknowledgement information";
            this.AcceptIncompleteCB.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(377, 214);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(143, 13);
            this.label9.TabIndex = 28;
            this.label9.Text = "Wait for server running state:";
            this.label9.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(14, 227);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(135, 13);
            this.label10.TabIndex = 29;
            this.label10.Text = "Pause before reading data:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(290, 227);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(20, 13);
            this.label11.TabIndex = 31;
            this.label11.Text = "ms";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(518, 227);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(20, 13);
            this.label12.TabIndex = 31;
            this.label12.Text = "ms";
            this.label12.Visible = false;
            // 
            // IsReadOnlyCB
            // 
            this.IsReadOnlyCB.AutoSize = true;
            this.IsReadOnlyCB.Location = new System.Drawing.Point(14, 251);
            this.IsReadOnlyCB.Name = "IsReadOnlyCB";
            this.IsReadOnlyCB.Size = new System.Drawing.Size(361, 17);
            this.IsReadOnlyCB.TabIndex = 13;
            this.IsReadOnlyCB.Text = "Read-only: Mark all items as Read-Only and disable writes to this server";
            this.IsReadOnlyCB.UseVisualStyleBackColor = true;
            // 
            // WaitForRunningMsTB
            // 
            this.WaitForRunningMsTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.WaitForRunningMsTB.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.WaitForRunningMsTB.Location = new System.Drawing.Point(406, 225);
            this.WaitForRunningMsTB.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.WaitForRunningMsTB.Name = "WaitForRunningMsTB";
            this.WaitForRunningMsTB.Size = new System.Drawing.Size(106, 20);
            this.WaitForRunningMsTB.TabIndex = 32;
            this.WaitForRunningMsTB.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.WaitForRunningMsTB.Visible = false;
            // 
            // PauseBeforeReadingMsTB
            // 
            this.PauseBeforeReadingMsTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PauseBeforeReadingMsTB.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.PauseBeforeReadingMsTB.Location = new System.Drawing.Point(178, 225);
            this.PauseBeforeReadingMsTB.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this.PauseBeforeReadingMsTB.Name = "PauseBeforeReadingMsTB";
            this.PauseBeforeReadingMsTB.Size = new System.Drawing.Size(106, 20);
            this.PauseBeforeReadingMsTB.TabIndex = 33;
            this.PauseBeforeReadingMsTB.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // PropsAsValuesCB
            // 
            this.PropsAsValuesCB.AutoSize = true;
            this.PropsAsValuesCB.Location = new System.Drawing.Point(14, 271);
            this.PropsAsValuesCB.Name = "PropsAsValuesCB";
            this.PropsAsValuesCB.Size = new System.Drawing.Size(345, 17);
            this.PropsAsValuesCB.TabIndex = 14;
            this.PropsAsValuesCB.Text = "Model property children of objects as variable types (requires restart)";
            this.PropsAsValuesCB.UseVisualStyleBackColor = true;
            // 
            // AcceptInvalidServerCertCB
            // 
            this.AcceptInvalidServerCertCB.AutoSize = true;
            this.AcceptInvalidServerCertCB.Location = new System.Drawing.Point(17, 167);
            this.AcceptInvalidServerCertCB.Name = "AcceptInvalidServerCertCB";
            this.AcceptInvalidServerCertCB.Size = new System.Drawing.Size(209, 17);
            this.AcceptInvalidServerCertCB.TabIndex = 19;
            this.AcceptInvalidServerCertCB.Text = "Always accept invalid server certificate";
            this.AcceptInvalidServerCertCB.UseVisualStyleBackColor = true;
            this.AcceptInvalidServerCertCB.CheckedChanged += new System.EventHandler(this.AcceptInvalidServerCertCB_CheckedChanged);
            // 
            // ServerConfig
            // 
            this.AcceptButton = this.OkBT;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(556, 773);
            this.Controls.Add(this.PauseBeforeReadingMsTB);
            this.Controls.Add(this.WaitForRunningMsTB);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.IgnoreServerStateCB);
            this.Controls.Add(this.SuppressCertificateExpiredCB);
            this.Controls.Add(this.AcceptInvalidServerCertCB);
            this.Controls.Add(this.BDiscoveryStatus);
            this.Controls.Add(this.BRefreshDiscovery);
            this.Controls.Add(this.PasswordLB);
            this.Controls.Add(this.PasswordTB);
            this.Controls.Add(this.UserNameTB);
            this.Controls.Add(this.ConnectionTestBT);
            this.Controls.Add(this.DiscoveryDomainCB);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.UserIdentityBT);
            this.Controls.Add(this.UserIdentityTB);
            this.Controls.Add(this.UserIdentityLB);
            this.Controls.Add(this.UserTokenTypeCB);
            this.Controls.Add(this.UserTokenTypeLB);
            this.Controls.Add(this.SecurityPolicyLB);
            this.Controls.Add(this.DiscoveryServerUriLB);
            this.Controls.Add(this.EndPointUriCB);
            this.Controls.Add(this.DataTransferGB);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.CancelBT);
            this.Controls.Add(this.OkBT);
            this.Controls.Add(this.ConnectionNameTB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SecurityPolicyCB);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(572, 560);
            this.Name = "ServerConfig";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Configure OPC UA Data Access Server";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ServerConfig_FormClosing);
            this.Load += new System.EventHandler(this.ServerConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.MaximumBrowseNodesTB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxMonitoredItemND)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.QueueSizeND)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UpdateRateND)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.DataTransferGB.ResumeLayout(false);
            this.DataTransferGB.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WaitForRunningMsTB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PauseBeforeReadingMsTB)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button OkBT;
        private System.Windows.Forms.Button CancelBT;
        private System.Windows.Forms.CheckBox NotReceiveNullValueCB;
        private System.Windows.Forms.CheckBox TransmitGoodOnlyCB;
        private System.Windows.Forms.NumericUpDown MaximumBrowseNodesTB;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown MaxMonitoredItemND;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox ReadBehaviorCB;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox WriteBehaviorCB;
        private System.Windows.Forms.Label WrieBehaviorLB;
        private System.Windows.Forms.NumericUpDown QueueSizeND;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown UpdateRateND;
        private System.Windows.Forms.Button ConnectionTestBT;
        private System.Windows.Forms.ComboBox DiscoveryDomainCB;
        private System.Windows.Forms.TextBox ConnectionNameTB;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox ManualNodesCB;
        private System.Windows.Forms.CheckBox AllNodesCB;
        private System.Windows.Forms.Button ConfigureManualBT;
        private WaterMarkTextBox DataDomainTB;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusSSL;
        private System.Windows.Forms.ComboBox EndPointUriCB;
        private System.Windows.Forms.ComboBox UserTokenTypeCB;
        private System.Windows.Forms.Label UserTokenTypeLB;
        private System.Windows.Forms.Label SecurityPolicyLB;
        private System.Windows.Forms.Label DiscoveryServerUriLB;
        private System.Windows.Forms.ComboBox SecurityPolicyCB;
        private System.Windows.Forms.TextBox UserIdentityTB;
        private System.Windows.Forms.Label UserIdentityLB;
        private System.Windows.Forms.Button UserIdentityBT;
        private System.Windows.Forms.Label PasswordLB;
        private System.Windows.Forms.TextBox UserNameTB;
        private System.Windows.Forms.TextBox PasswordTB;
        private System.Windows.Forms.GroupBox DataTransferGB;
        private System.Windows.Forms.ImageList DiscoveryImages;
        private System.Windows.Forms.Label BDiscoveryStatus;
        private System.Windows.Forms.Button BRefreshDiscovery;
        private System.Windows.Forms.CheckBox SuppressCertificateExpiredCB;
        private System.Windows.Forms.CheckBox IgnoreServerStateCB;
        private System.Windows.Forms.Button BAdvanced;
        private System.Windows.Forms.CheckBox UseMultipleSubscriptionsCB;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button AlarmAdvancedB;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox ReadAlarmsCB;
        private System.Windows.Forms.ComboBox AlarmDomainCB;
        private System.Windows.Forms.CheckBox LoadMetadataCB;
        private System.Windows.Forms.CheckBox AcceptIncompleteCB;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox IsReadOnlyCB;
        private System.Windows.Forms.NumericUpDown WaitForRunningMsTB;
        private System.Windows.Forms.NumericUpDown PauseBeforeReadingMsTB;
        private System.Windows.Forms.CheckBox PropsAsValuesCB;
        private System.Windows.Forms.CheckBox AcceptInvalidServerCertCB;
    }
}
