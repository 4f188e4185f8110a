namespace Plugin_QuickTrend
{
    using System.Drawing;
    using System.Windows.Forms;

    partial class QuickTrendWindow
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickTrendWindow));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.leftSplitter = new Plugin_QuickTrend.GrabSplitContainer();
            this.configGroup = new System.Windows.Forms.GroupBox();
            this.BDeleteConfig = new System.Windows.Forms.Button();
            this.BRenameConfig = new System.Windows.Forms.Button();
            this.BNewConfig = new System.Windows.Forms.Button();
            this.CBSelectConfig = new System.Windows.Forms.ComboBox();
            this.yAxisGroup = new System.Windows.Forms.GroupBox();
            this.TBYMinor = new System.Windows.Forms.TextBox();
            this.yMinorLabel = new System.Windows.Forms.Label();
            this.TBYMajor = new System.Windows.Forms.TextBox();
            this.yMajorLabel = new System.Windows.Forms.Label();
            this.TBYMax = new System.Windows.Forms.TextBox();
            this.yMaxLabel = new System.Windows.Forms.Label();
            this.TBYMin = new System.Windows.Forms.TextBox();
            this.yMinLabel = new System.Windows.Forms.Label();
            this.TBYLabel = new System.Windows.Forms.TextBox();
            this.yLabelLabel = new System.Windows.Forms.Label();
            this.xAxisGroup = new System.Windows.Forms.GroupBox();
            this.TBXMinor = new System.Windows.Forms.TextBox();
            this.xMinorLabel = new System.Windows.Forms.Label();
            this.TBXMajor = new System.Windows.Forms.TextBox();
            this.xMajorLabel = new System.Windows.Forms.Label();
            this.TBUpdateRate = new System.Windows.Forms.TextBox();
            this.updateRateLabel = new System.Windows.Forms.Label();
            this.TBTimeSpan = new System.Windows.Forms.TextBox();
            this.timeSpanLabel = new System.Windows.Forms.Label();
            this.TBXLabel = new System.Windows.Forms.TextBox();
            this.xLabelLabel = new System.Windows.Forms.Label();
            this.chartGroup = new System.Windows.Forms.GroupBox();
            this.TBChartLabel = new System.Windows.Forms.TextBox();
            this.chartLabelLabel = new System.Windows.Forms.Label();
            this.logoPicture = new System.Windows.Forms.PictureBox();
            this.graphSplitter = new Plugin_QuickTrend.GrabSplitContainer();
            this.graphExpanderButton = new Plugin_QuickTrend.ChevronButton();
            this.scrollLayout = new System.Windows.Forms.TableLayoutPanel();
            this.BScrollBackward = new System.Windows.Forms.Button();
            this.scrollForwardPanel = new System.Windows.Forms.Panel();
            this.BScrollForward = new System.Windows.Forms.Button();
            this.BScrollEnd = new System.Windows.Forms.Button();
            this.updateTimePanel = new System.Windows.Forms.Panel();
            this.updateTimeLabel = new System.Windows.Forms.Label();
            this.BApplyTime = new System.Windows.Forms.Button();
            this.TPTime = new System.Windows.Forms.DateTimePicker();
            this.treeExpanderButton = new Plugin_QuickTrend.ChevronButton();
            this.TrendGraph = new ZedGraph.ZedGraphControl();
            this.treeSplitter = new System.Windows.Forms.SplitContainer();
            this.TreeLabel = new System.Windows.Forms.Label();
            this.PointTree = new System.Windows.Forms.TreeView();
            this.DetailGrid = new System.Windows.Forms.DataGridView();
            this.leftSplitter.Panel1.SuspendLayout();
            this.leftSplitter.Panel2.SuspendLayout();
            this.leftSplitter.SuspendLayout();
            this.configGroup.SuspendLayout();
            this.yAxisGroup.SuspendLayout();
            this.xAxisGroup.SuspendLayout();
            this.chartGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).BeginInit();
            this.graphSplitter.Panel1.SuspendLayout();
            this.graphSplitter.Panel2.SuspendLayout();
            this.graphSplitter.SuspendLayout();
            this.scrollLayout.SuspendLayout();
            this.scrollForwardPanel.SuspendLayout();
            this.updateTimePanel.SuspendLayout();
            this.treeSplitter.Panel1.SuspendLayout();
            this.treeSplitter.Panel2.SuspendLayout();
            this.treeSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DetailGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // leftSplitter
            // 
            this.leftSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.leftSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.leftSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.leftSplitter.Location = new System.Drawing.Point(0, 0);
            this.leftSplitter.Name = "leftSplitter";
            // 
            // leftSplitter.Panel1
            // 
            this.leftSplitter.Panel1.Controls.Add(this.configGroup);
            this.leftSplitter.Panel1.Controls.Add(this.yAxisGroup);
            this.leftSplitter.Panel1.Controls.Add(this.xAxisGroup);
            this.leftSplitter.Panel1.Controls.Add(this.chartGroup);
            this.leftSplitter.Panel1.Controls.Add(this.logoPicture);
            this.leftSplitter.Panel1MinSize = 0;
            // 
            // leftSplitter.Panel2
            // 
            this.leftSplitter.Panel2.Controls.Add(this.graphSplitter);
            this.leftSplitter.Size = new System.Drawing.Size(952, 539);
            this.leftSplitter.SplitterDistance = 249;
            this.leftSplitter.TabIndex = 0;
            // 
            // configGroup
            // 
            this.configGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.configGroup.Controls.Add(this.BDeleteConfig);
            this.configGroup.Controls.Add(this.BRenameConfig);
            this.configGroup.Controls.Add(this.BNewConfig);
            this.configGroup.Controls.Add(this.CBSelectConfig);
            this.configGroup.Location = new System.Drawing.Point(3, 335);
            this.configGroup.Name = "AL3qecuXkC";
            this.configGroup.Size = new System.Drawing.Size(238, 116);
            this.configGroup.TabIndex = 3;
            this.configGroup.TabStop = false;
            this.configGroup.Text = "Configure";
            // 
            // BDeleteConfig
            // 
            this.BDeleteConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BDeleteConfig.Location = new System.Drawing.Point(6, 88);
            this.BDeleteConfig.Name = "BDeleteConfig";
            this.BDeleteConfig.Size = new System.Drawing.Size(227, 23);
            this.BDeleteConfig.TabIndex = 3;
            this.BDeleteConfig.Text = "Delete Configuration";
            this.BDeleteConfig.UseVisualStyleBackColor = true;
            // 
            // BRenameConfig
            // 
            this.BRenameConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BRenameConfig.Location = new System.Drawing.Point(6, 65);
            this.BRenameConfig.Name = "BRenameConfig";
            this.BRenameConfig.Size = new System.Drawing.Size(227, 23);
            this.BRenameConfig.TabIndex = 2;
            this.BRenameConfig.Text = "Rename Configuration";
            this.BRenameConfig.UseVisualStyleBackColor = true;
            // 
            // BNewConfig
            // 
            this.BNewConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BNewConfig.Location = new System.Drawing.Point(6, 42);
            this.BNewConfig.Name = "BNewConfig";
            this.BNewConfig.Size = new System.Drawing.Size(227, 23);
            this.BNewConfig.TabIndex = 1;
            this.BNewConfig.Text = "New Configuration";
            this.BNewConfig.UseVisualStyleBackColor = true;
            // 
            // CBSelectConfig
            // 
            this.CBSelectConfig.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CBSelectConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBSelectConfig.FormattingEnabled = true;
            this.CBSelectConfig.Location = new System.Drawing.Point(7, 20);
            this.CBSelectConfig.Name = "CBSelectConfig";
            this.CBSelectConfig.Size = new System.Drawing.Size(225, 21);
            this.CBSelectConfig.TabIndex = 0;
            // 
            // yAxisGroup
            // 
            this.yAxisGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.yAxisGroup.Controls.Add(this.TBYMinor);
            this.yAxisGroup.Controls.Add(this.yMinorLabel);
            this.yAxisGroup.Controls.Add(this.TBYMajor);
            this.yAxisGroup.Controls.Add(this.yMajorLabel);
            this.yAxisGroup.Controls.Add(this.TBYMax);
            this.yAxisGroup.Controls.Add(this.yMaxLabel);
            this.yAxisGroup.Controls.Add(this.TBYMin);
            this.yAxisGroup.Controls.Add(this.yMinLabel);
            this.yAxisGroup.Controls.Add(this.TBYLabel);
            this.yAxisGroup.Controls.Add(this.yLabelLabel);
            this.yAxisGroup.Location = new System.Drawing.Point(4, 194);
            this.yAxisGroup.Name = "woyqTIL5w6";
            this.yAxisGroup.Size = new System.Drawing.Size(238, 135);
            this.yAxisGroup.TabIndex = 2;
            this.yAxisGroup.TabStop = false;
            this.yAxisGroup.Text = "Y Axis";
            // 
            // TBYMinor
            // 
            this.TBYMinor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBYMinor.Location = new System.Drawing.Point(116, 109);
            this.TBYMinor.Name = "TBYMinor";
            this.TBYMinor.Size = new System.Drawing.Size(115, 20);
            this.TBYMinor.TabIndex = 4;
            // 
            // yMinorLabel
            // 
            this.yMinorLabel.AutoSize = true;
            this.yMinorLabel.Location = new System.Drawing.Point(9, 112);
            this.yMinorLabel.Name = "jJZqORTglW";
            this.yMinorLabel.Size = new System.Drawing.Size(60, 13);
            this.yMinorLabel.TabIndex = 8;
            this.yMinorLabel.Text = "Minor Steps";
            // 
            // TBYMajor
            // 
            this.TBYMajor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBYMajor.Location = new System.Drawing.Point(117, 86);
            this.TBYMajor.Name = "TBYMajor";
            this.TBYMajor.Size = new System.Drawing.Size(115, 20);
            this.TBYMajor.TabIndex = 3;
            // 
            // yMajorLabel
            // 
            this.yMajorLabel.AutoSize = true;
            this.yMajorLabel.Location = new System.Drawing.Point(10, 89);
            this.yMajorLabel.Name = "feoqmYwFES";
            this.yMajorLabel.Size = new System.Drawing.Size(60, 13);
            this.yMajorLabel.TabIndex = 6;
            this.yMajorLabel.Text = "Major Steps";
            // 
            // TBYMax
            // 
            this.TBYMax.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBYMax.Location = new System.Drawing.Point(116, 63);
            this.TBYMax.Name = "TBYMax";
            this.TBYMax.Size = new System.Drawing.Size(115, 20);
            this.TBYMax.TabIndex = 2;
            // 
            // yMaxLabel
            // 
            this.yMaxLabel.AutoSize = true;
            this.yMaxLabel.Location = new System.Drawing.Point(9, 66);
            this.yMaxLabel.Name = "EoTqQRLZGM";
            this.yMaxLabel.Size = new System.Drawing.Size(54, 13);
            this.yMaxLabel.TabIndex = 4;
            this.yMaxLabel.Text = "Maximum";
            // 
            // TBYMin
            // 
            this.TBYMin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBYMin.Location = new System.Drawing.Point(116, 40);
            this.TBYMin.Name = "TBYMin";
            this.TBYMin.Size = new System.Drawing.Size(115, 20);
            this.TBYMin.TabIndex = 1;
            // 
            // yMinLabel
            // 
            this.yMinLabel.AutoSize = true;
            this.yMinLabel.Location = new System.Drawing.Point(9, 43);
            this.yMinLabel.Name = "JRXq27ELpf";
            this.yMinLabel.Size = new System.Drawing.Size(51, 13);
            this.yMinLabel.TabIndex = 2;
            this.yMinLabel.Text = "Minimum";
            // 
            // TBYLabel
            // 
            this.TBYLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBYLabel.Location = new System.Drawing.Point(117, 17);
            this.TBYLabel.Name = "TBYLabel";
            this.TBYLabel.Size = new System.Drawing.Size(115, 20);
            this.TBYLabel.TabIndex = 0;
            // 
            // yLabelLabel
            // 
            this.yLabelLabel.AutoSize = true;
            this.yLabelLabel.Location = new System.Drawing.Point(10, 20);
            this.yLabelLabel.Name = "FAsquCRLGs";
            this.yLabelLabel.Size = new System.Drawing.Size(36, 13);
            this.yLabelLabel.TabIndex = 0;
            this.yLabelLabel.Text = "Label";
            // 
            // xAxisGroup
            // 
            this.xAxisGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.xAxisGroup.Controls.Add(this.TBXMinor);
            this.xAxisGroup.Controls.Add(this.xMinorLabel);
            this.xAxisGroup.Controls.Add(this.TBXMajor);
            this.xAxisGroup.Controls.Add(this.xMajorLabel);
            this.xAxisGroup.Controls.Add(this.TBUpdateRate);
            this.xAxisGroup.Controls.Add(this.updateRateLabel);
            this.xAxisGroup.Controls.Add(this.TBTimeSpan);
            this.xAxisGroup.Controls.Add(this.timeSpanLabel);
            this.xAxisGroup.Controls.Add(this.TBXLabel);
            this.xAxisGroup.Controls.Add(this.xLabelLabel);
            this.xAxisGroup.Location = new System.Drawing.Point(4, 52);
            this.xAxisGroup.Name = "c59q0FK9Hs";
            this.xAxisGroup.Size = new System.Drawing.Size(238, 136);
            this.xAxisGroup.TabIndex = 1;
            this.xAxisGroup.TabStop = false;
            this.xAxisGroup.Text = "X Axis";
            // 
            // TBXMinor
            // 
            this.TBXMinor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBXMinor.Location = new System.Drawing.Point(116, 109);
            this.TBXMinor.Name = "TBXMinor";
            this.TBXMinor.Size = new System.Drawing.Size(115, 20);
            this.TBXMinor.TabIndex = 4;
            // 
            // xMinorLabel
            // 
            this.xMinorLabel.AutoSize = true;
            this.xMinorLabel.Location = new System.Drawing.Point(9, 112);
            this.xMinorLabel.Name = "Ss2qF7d8av";
            this.xMinorLabel.Size = new System.Drawing.Size(74, 13);
            this.xMinorLabel.TabIndex = 8;
            this.xMinorLabel.Text = "Minor Divisions";
            // 
            // TBXMajor
            // 
            this.TBXMajor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBXMajor.Location = new System.Drawing.Point(117, 86);
            this.TBXMajor.Name = "TBXMajor";
            this.TBXMajor.Size = new System.Drawing.Size(115, 20);
            this.TBXMajor.TabIndex = 3;
            // 
            // xMajorLabel
            // 
            this.xMajorLabel.AutoSize = true;
            this.xMajorLabel.Location = new System.Drawing.Point(10, 89);
            this.xMajorLabel.Name = "KkEq4RJgUG";
            this.xMajorLabel.Size = new System.Drawing.Size(74, 13);
            this.xMajorLabel.TabIndex = 6;
            this.xMajorLabel.Text = "Major Divisions";
            // 
            // TBUpdateRate
            // 
            this.TBUpdateRate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBUpdateRate.Location = new System.Drawing.Point(116, 63);
            this.TBUpdateRate.Name = "TBUpdateRate";
            this.TBUpdateRate.Size = new System.Drawing.Size(115, 20);
            this.TBUpdateRate.TabIndex = 2;
            // 
            // updateRateLabel
            // 
            this.updateRateLabel.AutoSize = true;
            this.updateRateLabel.Location = new System.Drawing.Point(9, 66);
            this.updateRateLabel.Name = "TrYqNSkkig";
            this.updateRateLabel.Size = new System.Drawing.Size(67, 13);
            this.updateRateLabel.TabIndex = 4;
            this.updateRateLabel.Text = "Update Rate";
            // 
            // TBTimeSpan
            // 
            this.TBTimeSpan.AcceptsReturn = true;
            this.TBTimeSpan.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBTimeSpan.Location = new System.Drawing.Point(116, 40);
            this.TBTimeSpan.Name = "TBTimeSpan";
            this.TBTimeSpan.Size = new System.Drawing.Size(115, 20);
            this.TBTimeSpan.TabIndex = 1;
            // 
            // timeSpanLabel
            // 
            this.timeSpanLabel.AutoSize = true;
            this.timeSpanLabel.Location = new System.Drawing.Point(9, 43);
            this.timeSpanLabel.Name = "hQGqKfA4SS";
            this.timeSpanLabel.Size = new System.Drawing.Size(75, 13);
            this.timeSpanLabel.TabIndex = 2;
            this.timeSpanLabel.Text = "Time Span";
            // 
            // TBXLabel
            // 
            this.TBXLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBXLabel.Location = new System.Drawing.Point(117, 17);
            this.TBXLabel.Name = "TBXLabel";
            this.TBXLabel.Size = new System.Drawing.Size(115, 20);
            this.TBXLabel.TabIndex = 0;
            // 
            // xLabelLabel
            // 
            this.xLabelLabel.AutoSize = true;
            this.xLabelLabel.Location = new System.Drawing.Point(10, 20);
            this.xLabelLabel.Name = "gJQqDfOL9C";
            this.xLabelLabel.Size = new System.Drawing.Size(36, 13);
            this.xLabelLabel.TabIndex = 0;
            this.xLabelLabel.Text = "Label";
            // 
            // chartGroup
            // 
            this.chartGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartGroup.Controls.Add(this.TBChartLabel);
            this.chartGroup.Controls.Add(this.chartLabelLabel);
            this.chartGroup.Location = new System.Drawing.Point(3, 2);
            this.chartGroup.Name = "pkPqgTWIvB";
            this.chartGroup.Size = new System.Drawing.Size(238, 44);
            this.chartGroup.TabIndex = 0;
            this.chartGroup.TabStop = false;
            this.chartGroup.Text = "Chart";
            // 
            // TBChartLabel
            // 
            this.TBChartLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TBChartLabel.Location = new System.Drawing.Point(117, 17);
            this.TBChartLabel.Name = "TBChartLabel";
            this.TBChartLabel.Size = new System.Drawing.Size(115, 20);
            this.TBChartLabel.TabIndex = 0;
            // 
            // chartLabelLabel
            // 
            this.chartLabelLabel.AutoSize = true;
            this.chartLabelLabel.Location = new System.Drawing.Point(10, 20);
            this.chartLabelLabel.Name = "xScqhwwNFB";
            this.chartLabelLabel.Size = new System.Drawing.Size(30, 13);
            this.chartLabelLabel.TabIndex = 0;
            this.chartLabelLabel.Text = "Label";
            // 
            // logoPicture
            // 
            this.logoPicture.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.logoPicture.Image = ((System.Drawing.Image)(resources.GetObject("w3Nq8Bbiwv.Image")));
            this.logoPicture.ImageLocation = "";
            this.logoPicture.InitialImage = ((System.Drawing.Image)(resources.GetObject("w3Nq8Bbiwv.InitialImage")));
            this.logoPicture.Location = new System.Drawing.Point(0, 0);
            this.logoPicture.Name = "w3Nq8Bbiwv";
            this.logoPicture.Size = new System.Drawing.Size(243, 72);
            this.logoPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.logoPicture.TabIndex = 0;
            this.logoPicture.TabStop = false;
            this.logoPicture.Visible = false;
            // 
            // graphSplitter
            // 
            this.graphSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.graphSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.graphSplitter.Location = new System.Drawing.Point(0, 0);
            this.graphSplitter.Name = "graphSplitter";
            this.graphSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // graphSplitter.Panel1
            // 
            this.graphSplitter.Panel1.Controls.Add(this.graphExpanderButton);
            this.graphSplitter.Panel1.Controls.Add(this.scrollLayout);
            this.graphSplitter.Panel1.Controls.Add(this.treeExpanderButton);
            this.graphSplitter.Panel1.Controls.Add(this.TrendGraph);
            // 
            // graphSplitter.Panel2
            // 
            this.graphSplitter.Panel2.Controls.Add(this.treeSplitter);
            this.graphSplitter.Panel2MinSize = 0;
            this.graphSplitter.Size = new System.Drawing.Size(695, 535);
            this.graphSplitter.SplitterDistance = 359;
            this.graphSplitter.TabIndex = 0;
            // 
            // graphExpanderButton
            // 
            this.graphExpanderButton.Direction = System.Windows.Forms.ArrowDirection.Left;
            this.graphExpanderButton.Font = new System.Drawing.Font("Wingdings 3", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.graphExpanderButton.Location = new System.Drawing.Point(0, 22);
            this.graphExpanderButton.Margin = new System.Windows.Forms.Padding(0);
            this.graphExpanderButton.Name = "KUfqRoM68D";
            this.graphExpanderButton.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.graphExpanderButton.Size = new System.Drawing.Size(22, 22);
            this.graphExpanderButton.TabIndex = 3;
            this.graphExpanderButton.UseVisualStyleBackColor = true;
            // 
            // scrollLayout
            // 
            this.scrollLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollLayout.ColumnCount = 3;
            this.scrollLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.scrollLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
            this.scrollLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.scrollLayout.Controls.Add(this.BScrollBackward, 0, 0);
            this.scrollLayout.Controls.Add(this.scrollForwardPanel, 2, 0);
            this.scrollLayout.Controls.Add(this.updateTimePanel, 1, 0);
            this.scrollLayout.Location = new System.Drawing.Point(0, 332);
            this.scrollLayout.Margin = new System.Windows.Forms.Padding(0);
            this.scrollLayout.Name = "mmQqEqZh9l";
            this.scrollLayout.RowCount = 1;
            this.scrollLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.scrollLayout.Size = new System.Drawing.Size(691, 23);
            this.scrollLayout.TabIndex = 7;
            // 
            // BScrollBackward
            // 
            this.BScrollBackward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BScrollBackward.Location = new System.Drawing.Point(0, 0);
            this.BScrollBackward.Margin = new System.Windows.Forms.Padding(0);
            this.BScrollBackward.Name = "BScrollBackward";
            this.BScrollBackward.Size = new System.Drawing.Size(41, 23);
            this.BScrollBackward.TabIndex = 0;
            this.BScrollBackward.Text = "<";
            this.BScrollBackward.UseVisualStyleBackColor = true;
            // 
            // scrollForwardPanel
            // 
            this.scrollForwardPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scrollForwardPanel.Controls.Add(this.BScrollForward);
            this.scrollForwardPanel.Controls.Add(this.BScrollEnd);
            this.scrollForwardPanel.Location = new System.Drawing.Point(495, 0);
            this.scrollForwardPanel.Margin = new System.Windows.Forms.Padding(0);
            this.scrollForwardPanel.Name = "RLBqjZnwoK";
            this.scrollForwardPanel.Size = new System.Drawing.Size(196, 23);
            this.scrollForwardPanel.TabIndex = 2;
            // 
            // BScrollForward
            // 
            this.BScrollForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BScrollForward.Location = new System.Drawing.Point(113, 0);
            this.BScrollForward.Name = "BScrollForward";
            this.BScrollForward.Size = new System.Drawing.Size(41, 23);
            this.BScrollForward.TabIndex = 0;
            this.BScrollForward.Text = ">";
            this.BScrollForward.UseVisualStyleBackColor = true;
            // 
            // BScrollEnd
            // 
            this.BScrollEnd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BScrollEnd.Location = new System.Drawing.Point(155, 0);
            this.BScrollEnd.Margin = new System.Windows.Forms.Padding(0);
            this.BScrollEnd.Name = "BScrollEnd";
            this.BScrollEnd.Size = new System.Drawing.Size(41, 23);
            this.BScrollEnd.TabIndex = 1;
            this.BScrollEnd.Text = "|";
            this.BScrollEnd.UseVisualStyleBackColor = true;
            // 
            // updateTimePanel
            // 
            this.updateTimePanel.Controls.Add(this.updateTimeLabel);
            this.updateTimePanel.Controls.Add(this.BApplyTime);
            this.updateTimePanel.Controls.Add(this.TPTime);
            this.updateTimePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.updateTimePanel.Location = new System.Drawing.Point(195, 0);
            this.updateTimePanel.Margin = new System.Windows.Forms.Padding(0);
            this.updateTimePanel.Name = "SZSq3mxveZ";
            this.updateTimePanel.Size = new System.Drawing.Size(300, 23);
            this.updateTimePanel.TabIndex = 3;
            // 
            // updateTimeLabel
            // 
            this.updateTimeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.updateTimeLabel.AutoSize = true;
            this.updateTimeLabel.Location = new System.Drawing.Point(3, 5);
            this.updateTimeLabel.Name = "C0HqXFxanq";
            this.updateTimeLabel.Size = new System.Drawing.Size(66, 13);
            this.updateTimeLabel.TabIndex = 3;
            this.updateTimeLabel.Text = "Update Time";
            // 
            // BApplyTime
            // 
            this.BApplyTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BApplyTime.Location = new System.Drawing.Point(249, 0);
            this.BApplyTime.Name = "BApplyTime";
            this.BApplyTime.Size = new System.Drawing.Size(51, 23);
            this.BApplyTime.TabIndex = 1;
            this.BApplyTime.Text = "Update";
            this.BApplyTime.UseVisualStyleBackColor = true;
            // 
            // TPTime
            // 
            this.TPTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.TPTime.CustomFormat = "yyyy-MM-dd HH:mm:ss.fff";
            this.TPTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.TPTime.Location = new System.Drawing.Point(80, 1);
            this.TPTime.Name = "TPTime";
            this.TPTime.Size = new System.Drawing.Size(151, 20);
            this.TPTime.TabIndex = 0;
            // 
            // treeExpanderButton
            // 
            this.treeExpanderButton.Direction = System.Windows.Forms.ArrowDirection.Left;
            this.treeExpanderButton.Font = new System.Drawing.Font("Wingdings 3", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeExpanderButton.Location = new System.Drawing.Point(0, 0);
            this.treeExpanderButton.Margin = new System.Windows.Forms.Padding(0);
            this.treeExpanderButton.Name = "Ah6qsHbt0P";
            this.treeExpanderButton.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.treeExpanderButton.Size = new System.Drawing.Size(22, 22);
            this.treeExpanderButton.TabIndex = 2;
            this.treeExpanderButton.UseVisualStyleBackColor = true;
            // 
            // TrendGraph
            // 
            this.TrendGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TrendGraph.Location = new System.Drawing.Point(0, 0);
            this.TrendGraph.Name = "TrendGraph";
            this.TrendGraph.ScrollGrace = 0D;
            this.TrendGraph.ScrollMaxX = 0D;
            this.TrendGraph.ScrollMaxY = 0D;
            this.TrendGraph.ScrollMaxY2 = 0D;
            this.TrendGraph.ScrollMinX = 0D;
            this.TrendGraph.ScrollMinY = 0D;
            this.TrendGraph.ScrollMinY2 = 0D;
            this.TrendGraph.Size = new System.Drawing.Size(691, 332);
            this.TrendGraph.TabIndex = 0;
            // 
            // treeSplitter
            // 
            this.treeSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.treeSplitter.Location = new System.Drawing.Point(0, 0);
            this.treeSplitter.Name = "treeSplitter";
            // 
            // treeSplitter.Panel1
            // 
            this.treeSplitter.Panel1.Controls.Add(this.TreeLabel);
            this.treeSplitter.Panel1.Controls.Add(this.PointTree);
            // 
            // treeSplitter.Panel2
            // 
            this.treeSplitter.Panel2.Controls.Add(this.DetailGrid);
            this.treeSplitter.Size = new System.Drawing.Size(691, 168);
            this.treeSplitter.SplitterDistance = 232;
            this.treeSplitter.TabIndex = 0;
            // 
            // TreeLabel
            // 
            this.TreeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TreeLabel.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.TreeLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.TreeLabel.Location = new System.Drawing.Point(0, 0);
            this.TreeLabel.Name = "TreeLabel";
            this.TreeLabel.Size = new System.Drawing.Size(230, 23);
            this.TreeLabel.TabIndex = 1;
            this.TreeLabel.Text = "Pen Handle";
            this.TreeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PointTree
            // 
            this.PointTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PointTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.PointTree.CheckBoxes = true;
            this.PointTree.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.PointTree.FullRowSelect = true;
            this.PointTree.ItemHeight = 20;
            this.PointTree.Location = new System.Drawing.Point(0, 23);
            this.PointTree.Name = "PointTree";
            this.PointTree.Size = new System.Drawing.Size(229, 145);
            this.PointTree.TabIndex = 0;
            // 
            // DetailGrid
            // 
            this.DetailGrid.AllowUserToAddRows = false;
            this.DetailGrid.AllowUserToDeleteRows = false;
            this.DetailGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.DetailGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            this.DetailGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.DetailGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.DetailGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DetailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailGrid.Location = new System.Drawing.Point(0, 0);
            this.DetailGrid.Name = "DetailGrid";
            this.DetailGrid.RowHeadersVisible = false;
            this.DetailGrid.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.DetailGrid.Size = new System.Drawing.Size(455, 168);
            this.DetailGrid.TabIndex = 0;
            // 
            // QuickTrendWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(952, 539);
            this.Controls.Add(this.leftSplitter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "QuickTrendWindow";
            this.Text = "QuickTrend";
            this.leftSplitter.Panel1.ResumeLayout(false);
            this.leftSplitter.Panel2.ResumeLayout(false);
            this.leftSplitter.ResumeLayout(false);
            this.configGroup.ResumeLayout(false);
            this.yAxisGroup.ResumeLayout(false);
            this.yAxisGroup.PerformLayout();
            this.xAxisGroup.ResumeLayout(false);
            this.xAxisGroup.PerformLayout();
            this.chartGroup.ResumeLayout(false);
            this.chartGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).EndInit();
            this.graphSplitter.Panel1.ResumeLayout(false);
            this.graphSplitter.Panel2.ResumeLayout(false);
            this.graphSplitter.ResumeLayout(false);
            this.scrollLayout.ResumeLayout(false);
            this.scrollForwardPanel.ResumeLayout(false);
            this.updateTimePanel.ResumeLayout(false);
            this.updateTimePanel.PerformLayout();
            this.treeSplitter.Panel1.ResumeLayout(false);
            this.treeSplitter.Panel2.ResumeLayout(false);
            this.treeSplitter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.DetailGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public ZedGraph.ZedGraphControl TrendGraph;
        public System.Windows.Forms.Label TreeLabel;
        public System.Windows.Forms.TreeView PointTree;
        public System.Windows.Forms.Button BApplyTime;
        public System.Windows.Forms.DateTimePicker TPTime;
        public System.Windows.Forms.DataGridView DetailGrid;
        public System.Windows.Forms.SplitContainer treeSplitter;
        public System.Windows.Forms.Button BDeleteConfig;
        public System.Windows.Forms.Button BRenameConfig;
        public System.Windows.Forms.Button BNewConfig;
        public System.Windows.Forms.ComboBox CBSelectConfig;
        public System.Windows.Forms.TextBox TBYMinor;
        public System.Windows.Forms.TextBox TBYMajor;
        public System.Windows.Forms.TextBox TBYMax;
        public System.Windows.Forms.TextBox TBYMin;
        public System.Windows.Forms.TextBox TBYLabel;
        public System.Windows.Forms.TextBox TBXMinor;
        public System.Windows.Forms.TextBox TBXMajor;
        public System.Windows.Forms.TextBox TBUpdateRate;
        public System.Windows.Forms.TextBox TBTimeSpan;
        public System.Windows.Forms.TextBox TBXLabel;
        public System.Windows.Forms.TextBox TBChartLabel;
        public GrabSplitContainer leftSplitter;
        private GroupBox configGroup;
        private GroupBox yAxisGroup;
        private Label yMinorLabel;
        private Label yMajorLabel;
        private Label yMaxLabel;
        private Label yMinLabel;
        private Label yLabelLabel;
        private GroupBox xAxisGroup;
        private Label xMinorLabel;
        private Label xMajorLabel;
        private Label updateRateLabel;
        private Label timeSpanLabel;
        private Label xLabelLabel;
        private GroupBox chartGroup;
        private Label chartLabelLabel;
        private PictureBox logoPicture;
        public GrabSplitContainer graphSplitter;
        private TableLayoutPanel scrollLayout;
        public Button BScrollForward;
        private Panel scrollForwardPanel;
        private Panel updateTimePanel;
        private Label updateTimeLabel;
        public Button BScrollEnd;
        public Button BScrollBackward;
        private ChevronButton graphExpanderButton;
        private ChevronButton treeExpanderButton;
    }
}
