namespace Plugin_Modbus
{
    using System;
    using System.Windows.Forms;

    partial class DataPointMapWindow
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
            this.BCancel = new System.Windows.Forms.Button();
            this.BOk = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.TBAddress = new System.Windows.Forms.TextBox();
            this.LItemCount = new System.Windows.Forms.Label();
            this.TBItemCount = new System.Windows.Forms.TextBox();
            this.TBPointName = new System.Windows.Forms.TextBox();
            this.LPointNumberOffset = new System.Windows.Forms.Label();
            this.TBPointNumberOffset = new System.Windows.Forms.TextBox();
            this.LErrorMessage = new System.Windows.Forms.Label();
            this.CBAllowWrite = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.CBIoType = new System.Windows.Forms.ComboBox();
            this.LEncoding = new System.Windows.Forms.Label();
            this.RB16Bit = new System.Windows.Forms.RadioButton();
            this.RB32Bit = new System.Windows.Forms.RadioButton();
            this.RB64Bit = new System.Windows.Forms.RadioButton();
            this.LSwap = new System.Windows.Forms.Label();
            this.LSign = new System.Windows.Forms.Label();
            this.RBSigned = new System.Windows.Forms.RadioButton();
            this.RBUnsigned = new System.Windows.Forms.RadioButton();
            this.PBitDepth = new System.Windows.Forms.Panel();
            this.PIntByteOrder = new System.Windows.Forms.Panel();
            this.CBSwapDwords = new System.Windows.Forms.CheckBox();
            this.CBSwapBytes = new System.Windows.Forms.CheckBox();
            this.CBSwapWords = new System.Windows.Forms.CheckBox();
            this.PSign = new System.Windows.Forms.Panel();
            this.PNumberType = new System.Windows.Forms.Panel();
            this.RBString = new System.Windows.Forms.RadioButton();
            this.RBInteger = new System.Windows.Forms.RadioButton();
            this.RBFloat = new System.Windows.Forms.RadioButton();
            this.LNumberType = new System.Windows.Forms.Label();
            this.PStringEncoding = new System.Windows.Forms.Panel();
            this.RBAscii = new System.Windows.Forms.RadioButton();
            this.RBUtf8 = new System.Windows.Forms.RadioButton();
            this.RBUtf16 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.RBDirectCopy = new System.Windows.Forms.RadioButton();
            this.RBLinearTransform = new System.Windows.Forms.RadioButton();
            this.TBMultiply = new System.Windows.Forms.TextBox();
            this.TBAdd = new System.Windows.Forms.TextBox();
            this.RBLinearRangeMap = new System.Windows.Forms.RadioButton();
            this.TBMinModbus = new System.Windows.Forms.TextBox();
            this.TBMaxModbus = new System.Windows.Forms.TextBox();
            this.TBMinPoint = new System.Windows.Forms.TextBox();
            this.TBMaxPoint = new System.Windows.Forms.TextBox();
            this.CBClampMin = new System.Windows.Forms.CheckBox();
            this.CBClampMax = new System.Windows.Forms.CheckBox();
            this.CBConvertType = new System.Windows.Forms.CheckBox();
            this.CBTargetType = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.TBDeadband = new System.Windows.Forms.TextBox();
            this.LDeadband = new System.Windows.Forms.Label();
            this.TTAddress = new System.Windows.Forms.ToolTip(this.components);
            this.PBitDepth.SuspendLayout();
            this.PIntByteOrder.SuspendLayout();
            this.PSign.SuspendLayout();
            this.PNumberType.SuspendLayout();
            this.PStringEncoding.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // BCancel
            // 
            this.BCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BCancel.CausesValidation = false;
            this.BCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BCancel.Location = new System.Drawing.Point(608, 283);
            this.BCancel.Name = "BCancel";
            this.BCancel.Size = new System.Drawing.Size(75, 23);
            this.BCancel.TabIndex = 3;
            this.BCancel.Text = "Cancel";
            this.BCancel.UseVisualStyleBackColor = true;
            this.BCancel.Click += new System.EventHandler(this.BCancel_Click);
            // 
            // BOk
            // 
            this.BOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BOk.Location = new System.Drawing.Point(527, 283);
            this.BOk.Name = "BOk";
            this.BOk.Size = new System.Drawing.Size(75, 23);
            this.BOk.TabIndex = 2;
            this.BOk.Text = "OK";
            this.BOk.UseVisualStyleBackColor = true;
            this.BOk.Click += new System.EventHandler(this.BOk_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 177);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(83, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Address (offset):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 203);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(63, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Point name:";
            // 
            // TBAddress
            // 
            this.TBAddress.Location = new System.Drawing.Point(123, 174);
            this.TBAddress.Name = "TBAddress";
            this.TBAddress.Size = new System.Drawing.Size(117, 20);
            this.TBAddress.TabIndex = 7;
            this.TBAddress.MouseEnter += new System.EventHandler(this.TBAddress_MouseEnter);
            this.TBAddress.MouseLeave += new System.EventHandler(this.TBAddress_MouseLeave);
            this.TBAddress.Validating += new System.ComponentModel.CancelEventHandler(this.TBAddress_Validating);
            this.TBAddress.Validated += new System.EventHandler(this.TBAddress_Validated);
            // 
            // LItemCount
            // 
            this.LItemCount.AutoSize = true;
            this.LItemCount.Location = new System.Drawing.Point(328, 177);
            this.LItemCount.Name = "LItemCount";
            this.LItemCount.Size = new System.Drawing.Size(60, 13);
            this.LItemCount.TabIndex = 2;
            this.LItemCount.Text = "Item count:";
            // 
            // TBItemCount
            // 
            this.TBItemCount.Location = new System.Drawing.Point(421, 174);
            this.TBItemCount.Name = "TBItemCount";
            this.TBItemCount.Size = new System.Drawing.Size(50, 20);
            this.TBItemCount.TabIndex = 9;
            this.TBItemCount.Validating += new System.ComponentModel.CancelEventHandler(this.TBItemCount_Validating);
            this.TBItemCount.Validated += new System.EventHandler(this.TBItemCount_Validated);
            // 
            // TBPointName
            // 
            this.TBPointName.Location = new System.Drawing.Point(123, 200);
            this.TBPointName.Name = "TBPointName";
            this.TBPointName.Size = new System.Drawing.Size(184, 20);
            this.TBPointName.TabIndex = 8;
            this.TBPointName.MouseEnter += new System.EventHandler(this.TBPointName_MouseEnter);
            this.TBPointName.MouseLeave += new System.EventHandler(this.TBPointName_MouseLeave);
            this.TBPointName.Validating += new System.ComponentModel.CancelEventHandler(this.TBPointName_Validating);
            this.TBPointName.Validated += new System.EventHandler(this.TBPointName_Validated);
            // 
            // LPointNumberOffset
            // 
            this.LPointNumberOffset.AutoSize = true;
            this.LPointNumberOffset.Location = new System.Drawing.Point(328, 203);
            this.LPointNumberOffset.Name = "LPointNumberOffset";
            this.LPointNumberOffset.Size = new System.Drawing.Size(70, 13);
            this.LPointNumberOffset.TabIndex = 2;
            this.LPointNumberOffset.Text = "Start number:";
            // 
            // TBPointNumberOffset
            // 
            this.TBPointNumberOffset.Location = new System.Drawing.Point(421, 200);
            this.TBPointNumberOffset.Name = "TBPointNumberOffset";
            this.TBPointNumberOffset.Size = new System.Drawing.Size(50, 20);
            this.TBPointNumberOffset.TabIndex = 10;
            this.TBPointNumberOffset.Validating += new System.ComponentModel.CancelEventHandler(this.TBPointNumerOffset_Validating);
            this.TBPointNumberOffset.Validated += new System.EventHandler(this.TBPointNumerOffset_Validated);
            // 
            // LErrorMessage
            // 
            this.LErrorMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | (AnchorStyles.Left | AnchorStyles.Right))));
            this.LErrorMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LErrorMessage.Location = new System.Drawing.Point(12, 279);
            this.LErrorMessage.Name = "LErrorMessage";
            this.LErrorMessage.Size = new System.Drawing.Size(509, 33);
            this.LErrorMessage.TabIndex = 6;
            // 
            // CBAllowWrite
            // 
            this.CBAllowWrite.AutoSize = true;
            this.CBAllowWrite.Location = new System.Drawing.Point(17, 231);
            this.CBAllowWrite.Name = "CBAllowWrite";
            this.CBAllowWrite.Size = new System.Drawing.Size(169, 17);
            this.CBAllowWrite.TabIndex = 11;
            this.CBAllowWrite.Text = "Allow writes to Modbus device";
            this.CBAllowWrite.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "I/O Type:";
            // 
            // CBIoType
            // 
            this.CBIoType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBIoType.FormattingEnabled = true;
            this.CBIoType.Location = new System.Drawing.Point(123, 18);
            this.CBIoType.Name = "CBIoType";
            this.CBIoType.Size = new System.Drawing.Size(260, 21);
            this.CBIoType.Sorted = true;
            this.CBIoType.TabIndex = 0;
            this.CBIoType.SelectedIndexChanged += new System.EventHandler(this.CBIoType_SelectedIndexChanged);
            // 
            // LEncoding
            // 
            this.LEncoding.AutoSize = true;
            this.LEncoding.Location = new System.Drawing.Point(14, 74);
            this.LEncoding.Name = "LEncoding";
            this.LEncoding.Size = new System.Drawing.Size(55, 13);
            this.LEncoding.TabIndex = 2;
            this.LEncoding.Text = "Encoding:";
            // 
            // RB16Bit
            // 
            this.RB16Bit.AutoSize = true;
            this.RB16Bit.Location = new System.Drawing.Point(3, 3);
            this.RB16Bit.Name = "RB16Bit";
            this.RB16Bit.Size = new System.Drawing.Size(51, 17);
            this.RB16Bit.TabIndex = 0;
            this.RB16Bit.TabStop = true;
            this.RB16Bit.Text = "16-bit";
            this.RB16Bit.UseVisualStyleBackColor = true;
            this.RB16Bit.CheckedChanged += new System.EventHandler(this.RB16Bit_CheckedChanged);
            // 
            // RB32Bit
            // 
            this.RB32Bit.AutoSize = true;
            this.RB32Bit.Location = new System.Drawing.Point(85, 3);
            this.RB32Bit.Name = "RB32Bit";
            this.RB32Bit.Size = new System.Drawing.Size(51, 17);
            this.RB32Bit.TabIndex = 1;
            this.RB32Bit.TabStop = true;
            this.RB32Bit.Text = "32-bit";
            this.RB32Bit.UseVisualStyleBackColor = true;
            this.RB32Bit.CheckedChanged += new System.EventHandler(this.RB32Bit_CheckedChanged);
            // 
            // RB64Bit
            // 
            this.RB64Bit.AutoSize = true;
            this.RB64Bit.Location = new System.Drawing.Point(167, 3);
            this.RB64Bit.Name = "RB64Bit";
            this.RB64Bit.Size = new System.Drawing.Size(51, 17);
            this.RB64Bit.TabIndex = 2;
            this.RB64Bit.TabStop = true;
            this.RB64Bit.Text = "64-bit";
            this.RB64Bit.UseVisualStyleBackColor = true;
            this.RB64Bit.CheckedChanged += new System.EventHandler(this.RB64Bit_CheckedChanged);
            // 
            // LSwap
            // 
            this.LSwap.AutoSize = true;
            this.LSwap.Location = new System.Drawing.Point(14, 99);
            this.LSwap.Name = "LSwap";
            this.LSwap.Size = new System.Drawing.Size(37, 13);
            this.LSwap.TabIndex = 2;
            this.LSwap.Text = "Swap:";
            // 
            // LSign
            // 
            this.LSign.AutoSize = true;
            this.LSign.Location = new System.Drawing.Point(14, 124);
            this.LSign.Name = "LSign";
            this.LSign.Size = new System.Drawing.Size(31, 13);
            this.LSign.TabIndex = 2;
            this.LSign.Text = "Sign:";
            // 
            // RBSigned
            // 
            this.RBSigned.AutoSize = true;
            this.RBSigned.Location = new System.Drawing.Point(3, 3);
            this.RBSigned.Name = "RBSigned";
            this.RBSigned.Size = new System.Drawing.Size(58, 17);
            this.RBSigned.TabIndex = 0;
            this.RBSigned.TabStop = true;
            this.RBSigned.Text = "Signed";
            this.RBSigned.UseVisualStyleBackColor = true;
            this.RBSigned.CheckedChanged += new System.EventHandler(this.RBSigned_CheckedChanged);
            // 
            // RBUnsigned
            // 
            this.RBUnsigned.AutoSize = true;
            this.RBUnsigned.Location = new System.Drawing.Point(85, 3);
            this.RBUnsigned.Name = "RBUnsigned";
            this.RBUnsigned.Size = new System.Drawing.Size(70, 17);
            this.RBUnsigned.TabIndex = 1;
            this.RBUnsigned.TabStop = true;
            this.RBUnsigned.Text = "Unsigned";
            this.RBUnsigned.UseVisualStyleBackColor = true;
            this.RBUnsigned.CheckedChanged += new System.EventHandler(this.RBUnsigned_CheckedChanged);
            // 
            // PBitDepth
            // 
            this.PBitDepth.Controls.Add(this.RB16Bit);
            this.PBitDepth.Controls.Add(this.RB32Bit);
            this.PBitDepth.Controls.Add(this.RB64Bit);
            this.PBitDepth.Location = new System.Drawing.Point(123, 69);
            this.PBitDepth.Name = "PBitDepth";
            this.PBitDepth.Size = new System.Drawing.Size(260, 23);
            this.PBitDepth.TabIndex = 3;
            // 
            // PIntByteOrder
            // 
            this.PIntByteOrder.Controls.Add(this.CBSwapDwords);
            this.PIntByteOrder.Controls.Add(this.CBSwapBytes);
            this.PIntByteOrder.Controls.Add(this.CBSwapWords);
            this.PIntByteOrder.Location = new System.Drawing.Point(123, 94);
            this.PIntByteOrder.Name = "PIntByteOrder";
            this.PIntByteOrder.Size = new System.Drawing.Size(260, 23);
            this.PIntByteOrder.TabIndex = 4;
            // 
            // CBSwapDwords
            // 
            this.CBSwapDwords.AutoSize = true;
            this.CBSwapDwords.Location = new System.Drawing.Point(167, 4);
            this.CBSwapDwords.Name = "CBSwapDwords";
            this.CBSwapDwords.Size = new System.Drawing.Size(65, 17);
            this.CBSwapDwords.TabIndex = 16;
            this.CBSwapDwords.Text = "DWords";
            this.CBSwapDwords.UseVisualStyleBackColor = true;
            // 
            // CBSwapBytes
            // 
            this.CBSwapBytes.AutoSize = true;
            this.CBSwapBytes.Location = new System.Drawing.Point(3, 3);
            this.CBSwapBytes.Name = "CBSwapBytes";
            this.CBSwapBytes.Size = new System.Drawing.Size(52, 17);
            this.CBSwapBytes.TabIndex = 14;
            this.CBSwapBytes.Text = "Bytes";
            this.CBSwapBytes.UseVisualStyleBackColor = true;
            // 
            // CBSwapWords
            // 
            this.CBSwapWords.AutoSize = true;
            this.CBSwapWords.Location = new System.Drawing.Point(85, 3);
            this.CBSwapWords.Name = "CBSwapWords";
            this.CBSwapWords.Size = new System.Drawing.Size(57, 17);
            this.CBSwapWords.TabIndex = 15;
            this.CBSwapWords.Text = "Words";
            this.CBSwapWords.UseVisualStyleBackColor = true;
            // 
            // PSign
            // 
            this.PSign.Controls.Add(this.RBSigned);
            this.PSign.Controls.Add(this.RBUnsigned);
            this.PSign.Location = new System.Drawing.Point(123, 119);
            this.PSign.Name = "PSign";
            this.PSign.Size = new System.Drawing.Size(232, 23);
            this.PSign.TabIndex = 5;
            // 
            // PNumberType
            // 
            this.PNumberType.Controls.Add(this.RBString);
            this.PNumberType.Controls.Add(this.RBInteger);
            this.PNumberType.Controls.Add(this.RBFloat);
            this.PNumberType.Location = new System.Drawing.Point(123, 45);
            this.PNumberType.Name = "PNumberType";
            this.PNumberType.Size = new System.Drawing.Size(232, 23);
            this.PNumberType.TabIndex = 1;
            // 
            // RBString
            // 
            this.RBString.AutoSize = true;
            this.RBString.Location = new System.Drawing.Point(167, 3);
            this.RBString.Name = "RBString";
            this.RBString.Size = new System.Drawing.Size(52, 17);
            this.RBString.TabIndex = 2;
            this.RBString.TabStop = true;
            this.RBString.Text = "String";
            this.RBString.UseVisualStyleBackColor = true;
            this.RBString.CheckedChanged += new System.EventHandler(this.RBString_CheckedChanged);
            // 
            // RBInteger
            // 
            this.RBInteger.AutoSize = true;
            this.RBInteger.Location = new System.Drawing.Point(3, 3);
            this.RBInteger.Name = "RBInteger";
            this.RBInteger.Size = new System.Drawing.Size(58, 17);
            this.RBInteger.TabIndex = 0;
            this.RBInteger.TabStop = true;
            this.RBInteger.Text = "Integer";
            this.RBInteger.UseVisualStyleBackColor = true;
            this.RBInteger.CheckedChanged += new System.EventHandler(this.RBInteger_CheckedChanged);
            // 
            // RBFloat
            // 
            this.RBFloat.AutoSize = true;
            this.RBFloat.Location = new System.Drawing.Point(85, 3);
            this.RBFloat.Name = "RBFloat";
            this.RBFloat.Size = new System.Drawing.Size(48, 17);
            this.RBFloat.TabIndex = 1;
            this.RBFloat.TabStop = true;
            this.RBFloat.Text = "Float";
            this.RBFloat.UseVisualStyleBackColor = true;
            this.RBFloat.CheckedChanged += new System.EventHandler(this.RBFloat_CheckedChanged);
            // 
            // LNumberType
            // 
            this.LNumberType.AutoSize = true;
            this.LNumberType.Location = new System.Drawing.Point(14, 50);
            this.LNumberType.Name = "LNumberType";
            this.LNumberType.Size = new System.Drawing.Size(74, 13);
            this.LNumberType.TabIndex = 13;
            this.LNumberType.Text = "Number Type:";
            // 
            // PStringEncoding
            // 
            this.PStringEncoding.Controls.Add(this.RBAscii);
            this.PStringEncoding.Controls.Add(this.RBUtf8);
            this.PStringEncoding.Controls.Add(this.RBUtf16);
            this.PStringEncoding.Location = new System.Drawing.Point(123, 69);
            this.PStringEncoding.Name = "PStringEncoding";
            this.PStringEncoding.Size = new System.Drawing.Size(260, 23);
            this.PStringEncoding.TabIndex = 2;
            // 
            // RBAscii
            // 
            this.RBAscii.AutoSize = true;
            this.RBAscii.Location = new System.Drawing.Point(3, 3);
            this.RBAscii.Name = "RBAscii";
            this.RBAscii.Size = new System.Drawing.Size(52, 17);
            this.RBAscii.TabIndex = 0;
            this.RBAscii.TabStop = true;
            this.RBAscii.Text = "ASCII";
            this.RBAscii.UseVisualStyleBackColor = true;
            this.RBAscii.CheckedChanged += new System.EventHandler(this.RBAscii_CheckedChanged);
            // 
            // RBUtf8
            // 
            this.RBUtf8.AutoSize = true;
            this.RBUtf8.Location = new System.Drawing.Point(85, 3);
            this.RBUtf8.Name = "RBUtf8";
            this.RBUtf8.Size = new System.Drawing.Size(55, 17);
            this.RBUtf8.TabIndex = 1;
            this.RBUtf8.TabStop = true;
            this.RBUtf8.Text = "UTF-8";
            this.RBUtf8.UseVisualStyleBackColor = true;
            this.RBUtf8.CheckedChanged += new System.EventHandler(this.RBUtf8_CheckedChanged);
            // 
            // RBUtf16
            // 
            this.RBUtf16.AutoSize = true;
            this.RBUtf16.Location = new System.Drawing.Point(167, 3);
            this.RBUtf16.Name = "RBUtf16";
            this.RBUtf16.Size = new System.Drawing.Size(61, 17);
            this.RBUtf16.TabIndex = 2;
            this.RBUtf16.TabStop = true;
            this.RBUtf16.Text = "UTF-16";
            this.RBUtf16.UseVisualStyleBackColor = true;
            this.RBUtf16.CheckedChanged += new System.EventHandler(this.RBUtf16_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.RBDirectCopy);
            this.groupBox1.Controls.Add(this.RBLinearTransform);
            this.groupBox1.Controls.Add(this.TBMultiply);
            this.groupBox1.Controls.Add(this.TBAdd);
            this.groupBox1.Controls.Add(this.RBLinearRangeMap);
            this.groupBox1.Controls.Add(this.TBMinModbus);
            this.groupBox1.Controls.Add(this.TBMaxModbus);
            this.groupBox1.Controls.Add(this.TBMinPoint);
            this.groupBox1.Controls.Add(this.TBMaxPoint);
            this.groupBox1.Controls.Add(this.CBClampMin);
            this.groupBox1.Controls.Add(this.CBClampMax);
            this.groupBox1.Controls.Add(this.CBConvertType);
            this.groupBox1.Controls.Add(this.CBTargetType);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.label15);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label14);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Location = new System.Drawing.Point(491, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 271);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Transform";
            // 
            // RBDirectCopy
            // 
            this.RBDirectCopy.AutoSize = true;
            this.RBDirectCopy.Location = new System.Drawing.Point(7, 20);
            this.RBDirectCopy.Name = "RBDirectCopy";
            this.RBDirectCopy.Size = new System.Drawing.Size(80, 17);
            this.RBDirectCopy.TabIndex = 0;
            this.RBDirectCopy.TabStop = true;
            this.RBDirectCopy.Text = "Direct Copy";
            this.RBDirectCopy.UseVisualStyleBackColor = true;
            this.RBDirectCopy.CheckedChanged += new System.EventHandler(this.RBDirectCopy_CheckedChanged);
            // 
            // RBLinearTransform
            // 
            this.RBLinearTransform.AutoSize = true;
            this.RBLinearTransform.Location = new System.Drawing.Point(7, 43);
            this.RBLinearTransform.Name = "RBLinearTransform";
            this.RBLinearTransform.Size = new System.Drawing.Size(127, 17);
            this.RBLinearTransform.TabIndex = 1;
            this.RBLinearTransform.TabStop = true;
            this.RBLinearTransform.Text = "Linear Transformation";
            this.RBLinearTransform.UseVisualStyleBackColor = true;
            this.RBLinearTransform.CheckedChanged += new System.EventHandler(this.RBLinearTransform_CheckedChanged);
            // 
            // TBMultiply
            // 
            this.TBMultiply.Location = new System.Drawing.Point(102, 62);
            this.TBMultiply.Name = "TBMultiply";
            this.TBMultiply.Size = new System.Drawing.Size(57, 20);
            this.TBMultiply.TabIndex = 2;
            this.TBMultiply.TextChanged += new System.EventHandler(this.TBMultiply_TextChanged);
            // 
            // TBAdd
            // 
            this.TBAdd.Location = new System.Drawing.Point(102, 85);
            this.TBAdd.Name = "TBAdd";
            this.TBAdd.Size = new System.Drawing.Size(57, 20);
            this.TBAdd.TabIndex = 3;
            this.TBAdd.TextChanged += new System.EventHandler(this.TBAdd_TextChanged);
            // 
            // RBLinearRangeMap
            // 
            this.RBLinearRangeMap.AutoSize = true;
            this.RBLinearRangeMap.Location = new System.Drawing.Point(7, 111);
            this.RBLinearRangeMap.Name = "RBLinearRangeMap";
            this.RBLinearRangeMap.Size = new System.Drawing.Size(133, 17);
            this.RBLinearRangeMap.TabIndex = 4;
            this.RBLinearRangeMap.TabStop = true;
            this.RBLinearRangeMap.Text = "Linear Range Mapping";
            this.RBLinearRangeMap.UseVisualStyleBackColor = true;
            this.RBLinearRangeMap.CheckedChanged += new System.EventHandler(this.RBLinearRangeMap_CheckedChanged);
            // 
            // TBMinModbus
            // 
            this.TBMinModbus.Location = new System.Drawing.Point(71, 153);
            this.TBMinModbus.Name = "TBMinModbus";
            this.TBMinModbus.Size = new System.Drawing.Size(57, 20);
            this.TBMinModbus.TabIndex = 5;
            this.TBMinModbus.TextChanged += new System.EventHandler(this.TBMinModbus_TextChanged);
            // 
            // TBMaxModbus
            // 
            this.TBMaxModbus.Location = new System.Drawing.Point(71, 176);
            this.TBMaxModbus.Name = "TBMaxModbus";
            this.TBMaxModbus.Size = new System.Drawing.Size(57, 20);
            this.TBMaxModbus.TabIndex = 6;
            this.TBMaxModbus.TextChanged += new System.EventHandler(this.TBMaxModbus_TextChanged);
            // 
            // TBMinPoint
            // 
            this.TBMinPoint.Location = new System.Drawing.Point(135, 153);
            this.TBMinPoint.Name = "TBMinPoint";
            this.TBMinPoint.Size = new System.Drawing.Size(57, 20);
            this.TBMinPoint.TabIndex = 7;
            this.TBMinPoint.TextChanged += new System.EventHandler(this.TBMinPoint_TextChanged);
            // 
            // TBMaxPoint
            // 
            this.TBMaxPoint.Location = new System.Drawing.Point(135, 176);
            this.TBMaxPoint.Name = "TBMaxPoint";
            this.TBMaxPoint.Size = new System.Drawing.Size(57, 20);
            this.TBMaxPoint.TabIndex = 8;
            this.TBMaxPoint.TextChanged += new System.EventHandler(this.TBMaxPoint_TextChanged);
            // 
            // CBClampMin
            // 
            this.CBClampMin.AutoSize = true;
            this.CBClampMin.Location = new System.Drawing.Point(71, 204);
            this.CBClampMin.Name = "CBClampMin";
            this.CBClampMin.Size = new System.Drawing.Size(43, 17);
            this.CBClampMin.TabIndex = 9;
            this.CBClampMin.Text = "Min";
            this.CBClampMin.UseVisualStyleBackColor = true;
            // 
            // CBClampMax
            // 
            this.CBClampMax.AutoSize = true;
            this.CBClampMax.Location = new System.Drawing.Point(135, 204);
            this.CBClampMax.Name = "CBClampMax";
            this.CBClampMax.Size = new System.Drawing.Size(46, 17);
            this.CBClampMax.TabIndex = 10;
            this.CBClampMax.Text = "Max";
            this.CBClampMax.UseVisualStyleBackColor = true;
            // 
            // CBConvertType
            // 
            this.CBConvertType.AutoSize = true;
            this.CBConvertType.Location = new System.Drawing.Point(7, 240);
            this.CBConvertType.Name = "CBConvertType";
            this.CBConvertType.Size = new System.Drawing.Size(75, 17);
            this.CBConvertType.TabIndex = 11;
            this.CBConvertType.Text = "Convert to";
            this.CBConvertType.UseVisualStyleBackColor = true;
            this.CBConvertType.CheckedChanged += new System.EventHandler(this.CBConvertType_CheckedChanged);
            // 
            // CBTargetType
            // 
            this.CBTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CBTargetType.FormattingEnabled = true;
            this.CBTargetType.Location = new System.Drawing.Point(88, 238);
            this.CBTargetType.Name = "CBTargetType";
            this.CBTargetType.Size = new System.Drawing.Size(104, 21);
            this.CBTargetType.TabIndex = 12;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(25, 88);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(52, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "then add:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(25, 205);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(39, 13);
            this.label15.TabIndex = 1;
            this.label15.Text = "Clamp:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(25, 179);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(30, 13);
            this.label12.TabIndex = 1;
            this.label12.Text = "Max:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(132, 133);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(60, 13);
            this.label14.TabIndex = 1;
            this.label14.Text = "Data Point:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(68, 133);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(48, 13);
            this.label13.TabIndex = 1;
            this.label13.Text = "Modbus:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(25, 156);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(27, 13);
            this.label11.TabIndex = 1;
            this.label11.Text = "Min:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(25, 65);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "multiply by:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.CBIoType);
            this.groupBox3.Controls.Add(this.PNumberType);
            this.groupBox3.Controls.Add(this.PStringEncoding);
            this.groupBox3.Controls.Add(this.PBitDepth);
            this.groupBox3.Controls.Add(this.PIntByteOrder);
            this.groupBox3.Controls.Add(this.PSign);
            this.groupBox3.Controls.Add(this.TBDeadband);
            this.groupBox3.Controls.Add(this.TBAddress);
            this.groupBox3.Controls.Add(this.TBPointName);
            this.groupBox3.Controls.Add(this.TBItemCount);
            this.groupBox3.Controls.Add(this.TBPointNumberOffset);
            this.groupBox3.Controls.Add(this.CBAllowWrite);
            this.groupBox3.Controls.Add(this.LDeadband);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.LEncoding);
            this.groupBox3.Controls.Add(this.LSwap);
            this.groupBox3.Controls.Add(this.LSign);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.LItemCount);
            this.groupBox3.Controls.Add(this.LNumberType);
            this.groupBox3.Controls.Add(this.LPointNumberOffset);
            this.groupBox3.Location = new System.Drawing.Point(3, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(482, 257);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Address and Type";
            // 
            // TBDeadband
            // 
            this.TBDeadband.Location = new System.Drawing.Point(123, 148);
            this.TBDeadband.Name = "TBDeadband";
            this.TBDeadband.Size = new System.Drawing.Size(117, 20);
            this.TBDeadband.TabIndex = 6;
            // 
            // LDeadband
            // 
            this.LDeadband.AutoSize = true;
            this.LDeadband.Location = new System.Drawing.Point(14, 151);
            this.LDeadband.Name = "LDeadband";
            this.LDeadband.Size = new System.Drawing.Size(60, 13);
            this.LDeadband.TabIndex = 14;
            this.LDeadband.Text = "Deadband:";
            // 
            // TTAddress
            // 
            this.TTAddress.AutoPopDelay = 32767;
            this.TTAddress.InitialDelay = 500;
            this.TTAddress.ReshowDelay = 0;
            this.TTAddress.ToolTipTitle = "Modbus Address (offset)";
            // 
            // DataPointMapWindow
            // 
            this.AcceptButton = this.BOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BCancel;
            this.ClientSize = new System.Drawing.Size(695, 318);
            this.Controls.Add(this.BOk);
            this.Controls.Add(this.BCancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LErrorMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataPointMapWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Configure Data Point Address";
            this.PBitDepth.ResumeLayout(false);
            this.PBitDepth.PerformLayout();
            this.PIntByteOrder.ResumeLayout(false);
            this.PIntByteOrder.PerformLayout();
            this.PSign.ResumeLayout(false);
            this.PSign.PerformLayout();
            this.PNumberType.ResumeLayout(false);
            this.PNumberType.PerformLayout();
            this.PStringEncoding.ResumeLayout(false);
            this.PStringEncoding.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button BCancel;
        private System.Windows.Forms.Button BOk;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox TBAddress;
        private System.Windows.Forms.Label LItemCount;
        private System.Windows.Forms.TextBox TBItemCount;
        private System.Windows.Forms.TextBox TBPointName;
        private System.Windows.Forms.Label LPointNumberOffset;
        private System.Windows.Forms.TextBox TBPointNumberOffset;
        private System.Windows.Forms.Label LErrorMessage;
        private System.Windows.Forms.CheckBox CBAllowWrite;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox CBIoType;
        private System.Windows.Forms.Label LEncoding;
        private System.Windows.Forms.RadioButton RB16Bit;
        private System.Windows.Forms.RadioButton RB32Bit;
        private System.Windows.Forms.RadioButton RB64Bit;
        private System.Windows.Forms.Label LSwap;
        private System.Windows.Forms.Label LSign;
        private System.Windows.Forms.RadioButton RBSigned;
        private System.Windows.Forms.RadioButton RBUnsigned;
        private System.Windows.Forms.Panel PBitDepth;
        private System.Windows.Forms.Panel PIntByteOrder;
        private System.Windows.Forms.Panel PSign;
        private System.Windows.Forms.Panel PNumberType;
        private System.Windows.Forms.RadioButton RBInteger;
        private System.Windows.Forms.RadioButton RBFloat;
        private System.Windows.Forms.Label LNumberType;
        private System.Windows.Forms.RadioButton RBString;
        private System.Windows.Forms.Panel PStringEncoding;
        private System.Windows.Forms.RadioButton RBAscii;
        private System.Windows.Forms.RadioButton RBUtf8;
        private System.Windows.Forms.RadioButton RBUtf16;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox TBAdd;
        private System.Windows.Forms.TextBox TBMaxPoint;
        private System.Windows.Forms.TextBox TBMaxModbus;
        private System.Windows.Forms.TextBox TBMinPoint;
        private System.Windows.Forms.TextBox TBMinModbus;
        private System.Windows.Forms.TextBox TBMultiply;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RadioButton RBLinearRangeMap;
        private System.Windows.Forms.RadioButton RBLinearTransform;
        private System.Windows.Forms.RadioButton RBDirectCopy;
        private System.Windows.Forms.CheckBox CBConvertType;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ComboBox CBTargetType;
        private System.Windows.Forms.CheckBox CBClampMax;
        private System.Windows.Forms.CheckBox CBClampMin;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox CBSwapDwords;
        private System.Windows.Forms.CheckBox CBSwapBytes;
        private System.Windows.Forms.CheckBox CBSwapWords;
        private System.Windows.Forms.TextBox TBDeadband;
        private System.Windows.Forms.Label LDeadband;
        private ToolTip TTAddress;
    }
}
