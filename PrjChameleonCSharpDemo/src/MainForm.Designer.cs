using System.Drawing;
using System.Windows.Forms;

namespace Prj_ChameleonCSharpDemo
{
    partial class MainForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds only designer-created non-control components; the child controls in
            // Controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // base.Dispose must run even when disposing is false, so it sits outside the check.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            panel1 = new Panel();
            button_LoadCards = new Button();
            connect_button = new Button();
            button_StartLoop = new Button();
            refresh_device_button = new Button();
            button_StartScan = new Button();
            available_devices = new ListBox();
            label1 = new Label();
            label9 = new Label();
            checkBox_HardwareDeskew = new CheckBox();
            checkBox_PaperSkewDetection = new CheckBox();
            comboBox_PaperHeld = new ComboBox();
            comboBox_DoubleSheet = new ComboBox();
            checkBox_CropDeskew = new CheckBox();
            label13 = new Label();
            comboBox_ImageType = new ComboBox();
            label12 = new Label();
            numericUpDown_JPEGQuality = new NumericUpDown();
            label6 = new Label();
            label_JpegQuality = new Label();
            comboBox_Channel = new ComboBox();
            label10 = new Label();
            comboBox_Depth = new ComboBox();
            comboBox_Resolution = new ComboBox();
            label8 = new Label();
            comboBox_Side = new ComboBox();
            label5 = new Label();
            comboBox_Move = new ComboBox();
            label4 = new Label();
            label3 = new Label();
            panel13 = new Panel();
            radioButton_ShowB = new RadioButton();
            radioButton_ShowA = new RadioButton();
            label14 = new Label();
            pictureBox_Preview_B = new PictureBox();
            pictureBox_Preview_A = new PictureBox();
            panel14 = new Panel();
            label_Output = new Label();
            textBox_Output = new TextBox();
            button_GetStatus = new Button();
            button_PaperPresent = new Button();
            button_CoverOpenFlag = new Button();
            button_PaperJammedFlag = new Button();
            label16 = new Label();
            button_HWErrorFlag = new Button();
            tabInfo = new TabPage();
            textBox_VoidRes = new TextBox();
            label36 = new Label();
            button_RunUpgrade = new Button();
            label7 = new Label();
            textBox_HWDeskewSupport = new TextBox();
            textBox_Motor = new TextBox();
            textBox_CisDown = new TextBox();
            textBox_CisUp = new TextBox();
            textBox_CoverOpenSensor = new TextBox();
            textBox_PaperHeldBack = new TextBox();
            textBox_DoubleSheetCheck = new TextBox();
            textBox_MaxPaperSize = new TextBox();
            label28 = new Label();
            label27 = new Label();
            label26 = new Label();
            label25 = new Label();
            label24 = new Label();
            label23 = new Label();
            label22 = new Label();
            label21 = new Label();
            textBox_DeviceID = new TextBox();
            label29 = new Label();
            textBox_ScannerModel = new TextBox();
            textBox_HardwareRelease = new TextBox();
            textBox_FirmwareRelease = new TextBox();
            label20 = new Label();
            label19 = new Label();
            label18 = new Label();
            tabVoid = new TabPage();
            label17 = new Label();
            numericUpDown_VoidY = new NumericUpDown();
            label35 = new Label();
            textBox_VoidField = new TextBox();
            textBox_VoidPrnPath = new TextBox();
            label15 = new Label();
            checkBox_EnableVoid = new CheckBox();
            numericUpDown_MinTimeCover = new NumericUpDown();
            numericUpDown_PaperMinTimeFree = new NumericUpDown();
            numericUpDown_PollingStatusTime = new NumericUpDown();
            label33 = new Label();
            label32 = new Label();
            label31 = new Label();
            label30 = new Label();
            comboBox_Verbosity = new ComboBox();
            label2 = new Label();
            checkBox_LogBackup = new CheckBox();
            checkBox_LogImages = new CheckBox();
            checkBox_EnableLog = new CheckBox();
            label34 = new Label();
            tabControl_Params = new TabControl();
            tabScanner = new TabPage();
            tabLog = new TabPage();
            button_LogPath = new Button();
            textBox_LogPath = new TextBox();
            label11 = new Label();
            tabLoop = new TabPage();
            tabOthers = new TabPage();
            button_Json = new Button();
            textBox_Json = new TextBox();
            button_CMC7 = new Button();
            textBox_CMC7 = new TextBox();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_JPEGQuality).BeginInit();
            panel13.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox_Preview_B).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox_Preview_A).BeginInit();
            panel14.SuspendLayout();
            tabInfo.SuspendLayout();
            tabVoid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_VoidY).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_MinTimeCover).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_PaperMinTimeFree).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_PollingStatusTime).BeginInit();
            tabControl_Params.SuspendLayout();
            tabScanner.SuspendLayout();
            tabLog.SuspendLayout();
            tabLoop.SuspendLayout();
            tabOthers.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(button_LoadCards);
            panel1.Controls.Add(connect_button);
            panel1.Controls.Add(button_StartLoop);
            panel1.Controls.Add(refresh_device_button);
            panel1.Controls.Add(button_StartScan);
            panel1.Controls.Add(available_devices);
            panel1.Controls.Add(label1);
            panel1.Location = new Point(5, 8);
            panel1.Name = "panel1";
            panel1.Size = new Size(494, 195);
            panel1.TabIndex = 0;
            // 
            // button_LoadCards
            // 
            button_LoadCards.BackColor = Color.Ivory;
            button_LoadCards.Enabled = false;
            button_LoadCards.Font = new Font("Segoe UI", 7F, FontStyle.Bold, GraphicsUnit.Point);
            button_LoadCards.Location = new Point(334, 122);
            button_LoadCards.Name = "button_LoadCards";
            button_LoadCards.Size = new Size(149, 65);
            button_LoadCards.TabIndex = 17;
            button_LoadCards.Text = "ENABLE DECODER\nLOAD CARDS\nLOAD PARAMS";
            button_LoadCards.UseVisualStyleBackColor = false;
            button_LoadCards.Click += button_LoadCards_Click;
            // 
            // connect_button
            // 
            connect_button.BackColor = Color.LimeGreen;
            connect_button.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            connect_button.Location = new Point(164, 133);
            connect_button.Name = "connect_button";
            connect_button.Size = new Size(166, 54);
            connect_button.TabIndex = 1;
            connect_button.Text = "Connect";
            connect_button.UseVisualStyleBackColor = false;
            connect_button.Click += connect_button_Click;
            // 
            // button_StartLoop
            // 
            button_StartLoop.BackColor = Color.Ivory;
            button_StartLoop.Enabled = false;
            button_StartLoop.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_StartLoop.Location = new Point(334, 61);
            button_StartLoop.Name = "button_StartLoop";
            button_StartLoop.Size = new Size(149, 55);
            button_StartLoop.TabIndex = 16;
            button_StartLoop.Text = "START LOOP";
            button_StartLoop.UseVisualStyleBackColor = false;
            button_StartLoop.Click += button_StartLoop_Click;
            // 
            // refresh_device_button
            // 
            refresh_device_button.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            refresh_device_button.Location = new Point(6, 133);
            refresh_device_button.Name = "refresh_device_button";
            refresh_device_button.Size = new Size(152, 54);
            refresh_device_button.TabIndex = 1;
            refresh_device_button.Text = "Refresh Device List";
            refresh_device_button.UseVisualStyleBackColor = true;
            refresh_device_button.Click += refresh_device_button_Click;
            // 
            // button_StartScan
            // 
            button_StartScan.BackColor = Color.Ivory;
            button_StartScan.Enabled = false;
            button_StartScan.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_StartScan.Location = new Point(335, 3);
            button_StartScan.Name = "button_StartScan";
            button_StartScan.Size = new Size(148, 52);
            button_StartScan.TabIndex = 15;
            button_StartScan.Text = "START SCAN";
            button_StartScan.UseVisualStyleBackColor = false;
            button_StartScan.Click += button_StartScan_Click;
            // 
            // available_devices
            // 
            available_devices.FormattingEnabled = true;
            available_devices.ItemHeight = 20;
            available_devices.Location = new Point(3, 23);
            available_devices.Name = "available_devices";
            available_devices.Size = new Size(325, 104);
            available_devices.TabIndex = 1;
            available_devices.SelectedIndexChanged += available_devices_SelectedIndexChanged;
            // 
            // label1
            // 
            label1.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label1.Location = new Point(0, 0);
            label1.Name = "label1";
            label1.Size = new Size(100, 23);
            label1.TabIndex = 2;
            label1.Text = "Connect";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label9.Location = new Point(6, 12);
            label9.Name = "label9";
            label9.Size = new Size(148, 20);
            label9.TabIndex = 27;
            label9.Text = "Scanner Parameters";
            // 
            // checkBox_HardwareDeskew
            // 
            checkBox_HardwareDeskew.AutoSize = true;
            checkBox_HardwareDeskew.Location = new Point(269, 375);
            checkBox_HardwareDeskew.Name = "checkBox_HardwareDeskew";
            checkBox_HardwareDeskew.Size = new Size(151, 24);
            checkBox_HardwareDeskew.TabIndex = 9;
            checkBox_HardwareDeskew.Text = "Hardware Deskew";
            checkBox_HardwareDeskew.UseVisualStyleBackColor = true;
            checkBox_HardwareDeskew.CheckedChanged += checkBox_HardwareDeskew_CheckedChanged;
            // 
            // checkBox_PaperSkewDetection
            // 
            checkBox_PaperSkewDetection.AutoSize = true;
            checkBox_PaperSkewDetection.Location = new Point(134, 375);
            checkBox_PaperSkewDetection.Name = "checkBox_PaperSkewDetection";
            checkBox_PaperSkewDetection.Size = new Size(134, 24);
            checkBox_PaperSkewDetection.TabIndex = 10;
            checkBox_PaperSkewDetection.Text = "Skew Detection";
            checkBox_PaperSkewDetection.UseVisualStyleBackColor = true;
            checkBox_PaperSkewDetection.CheckedChanged += checkBox_PaperSkewDetection_CheckedChanged;
            // 
            // comboBox_PaperHeld
            // 
            comboBox_PaperHeld.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_PaperHeld.FormattingEnabled = true;
            comboBox_PaperHeld.Location = new Point(207, 329);
            comboBox_PaperHeld.Name = "comboBox_PaperHeld";
            comboBox_PaperHeld.Size = new Size(175, 28);
            comboBox_PaperHeld.TabIndex = 26;
            comboBox_PaperHeld.SelectedIndexChanged += comboBox_PaperHeld_SelectedIndexChanged;
            // 
            // comboBox_DoubleSheet
            // 
            comboBox_DoubleSheet.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_DoubleSheet.FormattingEnabled = true;
            comboBox_DoubleSheet.Location = new Point(207, 290);
            comboBox_DoubleSheet.Name = "comboBox_DoubleSheet";
            comboBox_DoubleSheet.Size = new Size(175, 28);
            comboBox_DoubleSheet.TabIndex = 25;
            comboBox_DoubleSheet.SelectedIndexChanged += comboBox_DoubleSheet_SelectedIndexChanged;
            // 
            // checkBox_CropDeskew
            // 
            checkBox_CropDeskew.AutoSize = true;
            checkBox_CropDeskew.Location = new Point(9, 375);
            checkBox_CropDeskew.Name = "checkBox_CropDeskew";
            checkBox_CropDeskew.Size = new Size(118, 24);
            checkBox_CropDeskew.TabIndex = 9;
            checkBox_CropDeskew.Text = "Crop Deskew";
            checkBox_CropDeskew.UseVisualStyleBackColor = true;
            checkBox_CropDeskew.CheckedChanged += checkBox_CropDeskew_CheckedChanged;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label13.Location = new Point(7, 332);
            label13.Name = "label13";
            label13.Size = new Size(186, 20);
            label13.TabIndex = 14;
            label13.Text = "Paper Held Back Detection";
            // 
            // comboBox_ImageType
            // 
            comboBox_ImageType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_ImageType.FormattingEnabled = true;
            comboBox_ImageType.Location = new Point(131, 217);
            comboBox_ImageType.Name = "comboBox_ImageType";
            comboBox_ImageType.Size = new Size(251, 28);
            comboBox_ImageType.TabIndex = 5;
            comboBox_ImageType.SelectedIndexChanged += comboBox_ImageType_SelectedIndexChanged;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label12.Location = new Point(21, 293);
            label12.Name = "label12";
            label12.Size = new Size(168, 20);
            label12.TabIndex = 10;
            label12.Text = "Dobule Sheet Detection";
            // 
            // numericUpDown_JPEGQuality
            // 
            numericUpDown_JPEGQuality.Enabled = false;
            numericUpDown_JPEGQuality.Location = new Point(131, 254);
            numericUpDown_JPEGQuality.Name = "numericUpDown_JPEGQuality";
            numericUpDown_JPEGQuality.Size = new Size(150, 27);
            numericUpDown_JPEGQuality.TabIndex = 5;
            numericUpDown_JPEGQuality.Value = new decimal(new int[] { 80, 0, 0, 0 });
            numericUpDown_JPEGQuality.ValueChanged += numericUpDown_JPEGQuality_ValueChanged;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label6.Location = new Point(37, 220);
            label6.Name = "label6";
            label6.Size = new Size(86, 20);
            label6.TabIndex = 0;
            label6.Text = "Image Type";
            // 
            // label_JpegQuality
            // 
            label_JpegQuality.AutoSize = true;
            label_JpegQuality.Location = new Point(34, 256);
            label_JpegQuality.Name = "label_JpegQuality";
            label_JpegQuality.Size = new Size(91, 20);
            label_JpegQuality.TabIndex = 5;
            label_JpegQuality.Text = "JPEG Quality";
            // 
            // comboBox_Channel
            // 
            comboBox_Channel.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Channel.FormattingEnabled = true;
            comboBox_Channel.Location = new Point(131, 180);
            comboBox_Channel.Name = "comboBox_Channel";
            comboBox_Channel.Size = new Size(251, 28);
            comboBox_Channel.TabIndex = 24;
            comboBox_Channel.SelectedIndexChanged += comboBox_Channel_SelectedIndexChanged;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label10.Location = new Point(21, 183);
            label10.Name = "label10";
            label10.Size = new Size(106, 20);
            label10.TabIndex = 23;
            label10.Text = "Image channel";
            // 
            // comboBox_Depth
            // 
            comboBox_Depth.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Depth.FormattingEnabled = true;
            comboBox_Depth.Location = new Point(131, 146);
            comboBox_Depth.Name = "comboBox_Depth";
            comboBox_Depth.Size = new Size(251, 28);
            comboBox_Depth.TabIndex = 22;
            comboBox_Depth.SelectedIndexChanged += comboBox_Depth_SelectedIndexChanged;
            // 
            // comboBox_Resolution
            // 
            comboBox_Resolution.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Resolution.FormattingEnabled = true;
            comboBox_Resolution.Location = new Point(131, 111);
            comboBox_Resolution.Name = "comboBox_Resolution";
            comboBox_Resolution.Size = new Size(251, 28);
            comboBox_Resolution.TabIndex = 8;
            comboBox_Resolution.SelectedIndexChanged += comboBox_Resolution_SelectedIndexChanged;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label8.Location = new Point(29, 146);
            label8.Name = "label8";
            label8.Size = new Size(94, 20);
            label8.TabIndex = 6;
            label8.Text = "Image depth";
            // 
            // comboBox_Side
            // 
            comboBox_Side.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Side.FormattingEnabled = true;
            comboBox_Side.Location = new Point(131, 77);
            comboBox_Side.Name = "comboBox_Side";
            comboBox_Side.Size = new Size(251, 28);
            comboBox_Side.TabIndex = 7;
            comboBox_Side.SelectedIndexChanged += comboBox_Side_SelectedIndexChanged;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label5.Location = new Point(43, 114);
            label5.Name = "label5";
            label5.Size = new Size(79, 20);
            label5.TabIndex = 0;
            label5.Text = "Resolution";
            // 
            // comboBox_Move
            // 
            comboBox_Move.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Move.FormattingEnabled = true;
            comboBox_Move.Location = new Point(131, 43);
            comboBox_Move.Name = "comboBox_Move";
            comboBox_Move.Size = new Size(251, 28);
            comboBox_Move.TabIndex = 6;
            comboBox_Move.SelectedIndexChanged += comboBox_Move_SelectedIndexChanged;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label4.Location = new Point(54, 80);
            label4.Name = "label4";
            label4.Size = new Size(71, 20);
            label4.TabIndex = 0;
            label4.Text = "Scan side";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label3.Location = new Point(46, 46);
            label3.Name = "label3";
            label3.Size = new Size(75, 20);
            label3.TabIndex = 1;
            label3.Text = "After scan";
            // 
            // panel13
            // 
            panel13.BorderStyle = BorderStyle.FixedSingle;
            panel13.Controls.Add(radioButton_ShowB);
            panel13.Controls.Add(radioButton_ShowA);
            panel13.Controls.Add(label14);
            panel13.Controls.Add(pictureBox_Preview_B);
            panel13.Controls.Add(pictureBox_Preview_A);
            panel13.Location = new Point(880, 8);
            panel13.Name = "panel13";
            panel13.Size = new Size(459, 710);
            panel13.TabIndex = 15;
            // 
            // radioButton_ShowB
            // 
            radioButton_ShowB.AutoSize = true;
            radioButton_ShowB.Checked = true;
            radioButton_ShowB.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            radioButton_ShowB.Location = new Point(326, 3);
            radioButton_ShowB.Name = "radioButton_ShowB";
            radioButton_ShowB.Size = new Size(115, 24);
            radioButton_ShowB.TabIndex = 6;
            radioButton_ShowB.TabStop = true;
            radioButton_ShowB.Text = "Show Side B";
            radioButton_ShowB.UseVisualStyleBackColor = true;
            radioButton_ShowB.CheckedChanged += radioButton_ShowB_CheckedChanged;
            // 
            // radioButton_ShowA
            // 
            radioButton_ShowA.AutoSize = true;
            radioButton_ShowA.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            radioButton_ShowA.Location = new Point(197, 3);
            radioButton_ShowA.Name = "radioButton_ShowA";
            radioButton_ShowA.Size = new Size(116, 24);
            radioButton_ShowA.TabIndex = 5;
            radioButton_ShowA.Text = "Show Side A";
            radioButton_ShowA.UseVisualStyleBackColor = true;
            radioButton_ShowA.CheckedChanged += radioButton_ShowA_CheckedChanged;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label14.Location = new Point(0, 5);
            label14.Name = "label14";
            label14.Size = new Size(174, 20);
            label14.TabIndex = 0;
            label14.Text = "Scanned Image Preview";
            // 
            // pictureBox_Preview_B
            // 
            pictureBox_Preview_B.BorderStyle = BorderStyle.FixedSingle;
            pictureBox_Preview_B.Location = new Point(0, 33);
            pictureBox_Preview_B.Name = "pictureBox_Preview_B";
            pictureBox_Preview_B.Size = new Size(458, 676);
            pictureBox_Preview_B.TabIndex = 1;
            pictureBox_Preview_B.TabStop = false;
            // 
            // pictureBox_Preview_A
            // 
            pictureBox_Preview_A.BorderStyle = BorderStyle.FixedSingle;
            pictureBox_Preview_A.Location = new Point(0, 33);
            pictureBox_Preview_A.Name = "pictureBox_Preview_A";
            pictureBox_Preview_A.Size = new Size(458, 676);
            pictureBox_Preview_A.TabIndex = 4;
            pictureBox_Preview_A.TabStop = false;
            // 
            // panel14
            // 
            panel14.BorderStyle = BorderStyle.FixedSingle;
            panel14.Controls.Add(label_Output);
            panel14.Controls.Add(textBox_Output);
            panel14.Controls.Add(button_GetStatus);
            panel14.Location = new Point(509, 8);
            panel14.Name = "panel14";
            panel14.Size = new Size(364, 710);
            panel14.TabIndex = 16;
            // 
            // label_Output
            // 
            label_Output.AutoSize = true;
            label_Output.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label_Output.Location = new Point(3, 3);
            label_Output.Name = "label_Output";
            label_Output.Size = new Size(53, 20);
            label_Output.TabIndex = 0;
            label_Output.Text = "Result";
            // 
            // textBox_Output
            // 
            textBox_Output.Location = new Point(3, 26);
            textBox_Output.Multiline = true;
            textBox_Output.Name = "textBox_Output";
            textBox_Output.ScrollBars = ScrollBars.Both;
            textBox_Output.Size = new Size(356, 613);
            textBox_Output.TabIndex = 1;
            textBox_Output.WordWrap = false;
            // 
            // button_GetStatus
            // 
            button_GetStatus.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_GetStatus.Location = new Point(3, 649);
            button_GetStatus.Name = "button_GetStatus";
            button_GetStatus.Size = new Size(347, 48);
            button_GetStatus.TabIndex = 1;
            button_GetStatus.Text = "Get Status";
            button_GetStatus.UseVisualStyleBackColor = true;
            button_GetStatus.Click += button_GetStatus_Click;
            // 
            // button_PaperPresent
            // 
            button_PaperPresent.BackColor = Color.LimeGreen;
            button_PaperPresent.Enabled = false;
            button_PaperPresent.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_PaperPresent.ForeColor = SystemColors.ControlText;
            button_PaperPresent.Location = new Point(278, 161);
            button_PaperPresent.Name = "button_PaperPresent";
            button_PaperPresent.Size = new Size(140, 127);
            button_PaperPresent.TabIndex = 2;
            button_PaperPresent.Text = "Paper Present";
            button_PaperPresent.UseVisualStyleBackColor = false;
            // 
            // button_CoverOpenFlag
            // 
            button_CoverOpenFlag.BackColor = Color.LimeGreen;
            button_CoverOpenFlag.Enabled = false;
            button_CoverOpenFlag.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_CoverOpenFlag.Location = new Point(71, 250);
            button_CoverOpenFlag.Name = "button_CoverOpenFlag";
            button_CoverOpenFlag.Size = new Size(201, 38);
            button_CoverOpenFlag.TabIndex = 20;
            button_CoverOpenFlag.Text = "Cover Open";
            button_CoverOpenFlag.UseVisualStyleBackColor = false;
            // 
            // button_PaperJammedFlag
            // 
            button_PaperJammedFlag.BackColor = Color.LimeGreen;
            button_PaperJammedFlag.Enabled = false;
            button_PaperJammedFlag.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_PaperJammedFlag.Location = new Point(71, 205);
            button_PaperJammedFlag.Name = "button_PaperJammedFlag";
            button_PaperJammedFlag.Size = new Size(201, 38);
            button_PaperJammedFlag.TabIndex = 19;
            button_PaperJammedFlag.Text = "Paper Jammed";
            button_PaperJammedFlag.UseVisualStyleBackColor = false;
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label16.Location = new Point(10, 132);
            label16.Name = "label16";
            label16.Size = new Size(92, 20);
            label16.TabIndex = 18;
            label16.Text = "Status Loop";
            // 
            // button_HWErrorFlag
            // 
            button_HWErrorFlag.BackColor = Color.LimeGreen;
            button_HWErrorFlag.Enabled = false;
            button_HWErrorFlag.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_HWErrorFlag.Location = new Point(71, 161);
            button_HWErrorFlag.Name = "button_HWErrorFlag";
            button_HWErrorFlag.Size = new Size(201, 38);
            button_HWErrorFlag.TabIndex = 18;
            button_HWErrorFlag.Text = "Hardware Error";
            button_HWErrorFlag.UseVisualStyleBackColor = false;
            // 
            // tabInfo
            // 
            tabInfo.BorderStyle = BorderStyle.FixedSingle;
            tabInfo.Controls.Add(textBox_VoidRes);
            tabInfo.Controls.Add(label36);
            tabInfo.Controls.Add(button_RunUpgrade);
            tabInfo.Controls.Add(label7);
            tabInfo.Controls.Add(textBox_HWDeskewSupport);
            tabInfo.Controls.Add(textBox_Motor);
            tabInfo.Controls.Add(textBox_CisDown);
            tabInfo.Controls.Add(textBox_CisUp);
            tabInfo.Controls.Add(textBox_CoverOpenSensor);
            tabInfo.Controls.Add(textBox_PaperHeldBack);
            tabInfo.Controls.Add(textBox_DoubleSheetCheck);
            tabInfo.Controls.Add(textBox_MaxPaperSize);
            tabInfo.Controls.Add(label28);
            tabInfo.Controls.Add(label27);
            tabInfo.Controls.Add(label26);
            tabInfo.Controls.Add(label25);
            tabInfo.Controls.Add(label24);
            tabInfo.Controls.Add(label23);
            tabInfo.Controls.Add(label22);
            tabInfo.Controls.Add(label21);
            tabInfo.Controls.Add(textBox_DeviceID);
            tabInfo.Controls.Add(label29);
            tabInfo.Controls.Add(textBox_ScannerModel);
            tabInfo.Controls.Add(textBox_HardwareRelease);
            tabInfo.Controls.Add(textBox_FirmwareRelease);
            tabInfo.Controls.Add(label20);
            tabInfo.Controls.Add(label19);
            tabInfo.Controls.Add(label18);
            tabInfo.Location = new Point(4, 29);
            tabInfo.Name = "tabInfo";
            tabInfo.Padding = new Padding(3);
            tabInfo.Size = new Size(493, 475);
            tabInfo.TabIndex = 0;
            tabInfo.Text = "Info";
            tabInfo.UseVisualStyleBackColor = true;
            // 
            // textBox_VoidRes
            // 
            textBox_VoidRes.Enabled = false;
            textBox_VoidRes.Location = new Point(153, 312);
            textBox_VoidRes.Name = "textBox_VoidRes";
            textBox_VoidRes.Size = new Size(74, 27);
            textBox_VoidRes.TabIndex = 35;
            // 
            // label36
            // 
            label36.AutoSize = true;
            label36.Location = new Point(8, 315);
            label36.Name = "label36";
            label36.Size = new Size(139, 20);
            label36.TabIndex = 34;
            label36.Text = "Branding resolution";
            // 
            // button_RunUpgrade
            // 
            button_RunUpgrade.Enabled = false;
            button_RunUpgrade.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            button_RunUpgrade.Location = new Point(163, 378);
            button_RunUpgrade.Name = "button_RunUpgrade";
            button_RunUpgrade.Size = new Size(139, 72);
            button_RunUpgrade.TabIndex = 33;
            button_RunUpgrade.Text = "Firmware Upgrade";
            button_RunUpgrade.UseVisualStyleBackColor = true;
            button_RunUpgrade.Click += button_RunUpgrade_Click;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label7.Location = new Point(23, 146);
            label7.Name = "label7";
            label7.Size = new Size(89, 20);
            label7.TabIndex = 32;
            label7.Text = "Capabilities";
            // 
            // textBox_HWDeskewSupport
            // 
            textBox_HWDeskewSupport.Enabled = false;
            textBox_HWDeskewSupport.Location = new Point(405, 279);
            textBox_HWDeskewSupport.Name = "textBox_HWDeskewSupport";
            textBox_HWDeskewSupport.Size = new Size(67, 27);
            textBox_HWDeskewSupport.TabIndex = 31;
            // 
            // textBox_Motor
            // 
            textBox_Motor.Enabled = false;
            textBox_Motor.Location = new Point(405, 246);
            textBox_Motor.Name = "textBox_Motor";
            textBox_Motor.Size = new Size(67, 27);
            textBox_Motor.TabIndex = 30;
            // 
            // textBox_CisDown
            // 
            textBox_CisDown.Enabled = false;
            textBox_CisDown.Location = new Point(405, 213);
            textBox_CisDown.Name = "textBox_CisDown";
            textBox_CisDown.Size = new Size(67, 27);
            textBox_CisDown.TabIndex = 29;
            // 
            // textBox_CisUp
            // 
            textBox_CisUp.Enabled = false;
            textBox_CisUp.Location = new Point(405, 178);
            textBox_CisUp.Name = "textBox_CisUp";
            textBox_CisUp.Size = new Size(67, 27);
            textBox_CisUp.TabIndex = 28;
            // 
            // textBox_CoverOpenSensor
            // 
            textBox_CoverOpenSensor.Enabled = false;
            textBox_CoverOpenSensor.Location = new Point(153, 279);
            textBox_CoverOpenSensor.Name = "textBox_CoverOpenSensor";
            textBox_CoverOpenSensor.Size = new Size(74, 27);
            textBox_CoverOpenSensor.TabIndex = 27;
            // 
            // textBox_PaperHeldBack
            // 
            textBox_PaperHeldBack.Enabled = false;
            textBox_PaperHeldBack.Location = new Point(153, 246);
            textBox_PaperHeldBack.Name = "textBox_PaperHeldBack";
            textBox_PaperHeldBack.Size = new Size(74, 27);
            textBox_PaperHeldBack.TabIndex = 26;
            // 
            // textBox_DoubleSheetCheck
            // 
            textBox_DoubleSheetCheck.Enabled = false;
            textBox_DoubleSheetCheck.Location = new Point(153, 213);
            textBox_DoubleSheetCheck.Name = "textBox_DoubleSheetCheck";
            textBox_DoubleSheetCheck.Size = new Size(74, 27);
            textBox_DoubleSheetCheck.TabIndex = 25;
            // 
            // textBox_MaxPaperSize
            // 
            textBox_MaxPaperSize.Enabled = false;
            textBox_MaxPaperSize.Location = new Point(153, 178);
            textBox_MaxPaperSize.Name = "textBox_MaxPaperSize";
            textBox_MaxPaperSize.Size = new Size(74, 27);
            textBox_MaxPaperSize.TabIndex = 24;
            // 
            // label28
            // 
            label28.AutoSize = true;
            label28.Location = new Point(260, 279);
            label28.Name = "label28";
            label28.Size = new Size(146, 20);
            label28.TabIndex = 23;
            label28.Text = "HW Deskew Support";
            // 
            // label27
            // 
            label27.AutoSize = true;
            label27.Location = new Point(348, 249);
            label27.Name = "label27";
            label27.Size = new Size(50, 20);
            label27.TabIndex = 22;
            label27.Text = "Motor";
            // 
            // label26
            // 
            label26.AutoSize = true;
            label26.Location = new Point(12, 282);
            label26.Name = "label26";
            label26.Size = new Size(135, 20);
            label26.TabIndex = 21;
            label26.Text = "Cover Open Sensor";
            // 
            // label25
            // 
            label25.AutoSize = true;
            label25.Location = new Point(27, 247);
            label25.Name = "label25";
            label25.Size = new Size(117, 20);
            label25.TabIndex = 20;
            label25.Text = "Paper Held Back";
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Location = new Point(328, 216);
            label24.Name = "label24";
            label24.Size = new Size(71, 20);
            label24.TabIndex = 19;
            label24.Text = "Cis Down";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new Point(2, 216);
            label23.Name = "label23";
            label23.Size = new Size(142, 20);
            label23.TabIndex = 18;
            label23.Text = "Double Sheet Check";
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new Point(348, 181);
            label22.Name = "label22";
            label22.Size = new Size(51, 20);
            label22.TabIndex = 17;
            label22.Text = "Cis Up";
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new Point(35, 183);
            label21.Name = "label21";
            label21.Size = new Size(109, 20);
            label21.TabIndex = 16;
            label21.Text = "Max Paper Size";
            // 
            // textBox_DeviceID
            // 
            textBox_DeviceID.Enabled = false;
            textBox_DeviceID.Location = new Point(169, 110);
            textBox_DeviceID.Name = "textBox_DeviceID";
            textBox_DeviceID.Size = new Size(238, 27);
            textBox_DeviceID.TabIndex = 7;
            // 
            // label29
            // 
            label29.AutoSize = true;
            label29.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label29.Location = new Point(77, 113);
            label29.Name = "label29";
            label29.Size = new Size(75, 20);
            label29.TabIndex = 6;
            label29.Text = "Device ID";
            // 
            // textBox_ScannerModel
            // 
            textBox_ScannerModel.Enabled = false;
            textBox_ScannerModel.Location = new Point(169, 77);
            textBox_ScannerModel.Name = "textBox_ScannerModel";
            textBox_ScannerModel.Size = new Size(238, 27);
            textBox_ScannerModel.TabIndex = 5;
            // 
            // textBox_HardwareRelease
            // 
            textBox_HardwareRelease.Enabled = false;
            textBox_HardwareRelease.Location = new Point(169, 44);
            textBox_HardwareRelease.Name = "textBox_HardwareRelease";
            textBox_HardwareRelease.Size = new Size(238, 27);
            textBox_HardwareRelease.TabIndex = 4;
            // 
            // textBox_FirmwareRelease
            // 
            textBox_FirmwareRelease.Enabled = false;
            textBox_FirmwareRelease.Location = new Point(169, 11);
            textBox_FirmwareRelease.Name = "textBox_FirmwareRelease";
            textBox_FirmwareRelease.Size = new Size(238, 27);
            textBox_FirmwareRelease.TabIndex = 3;
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label20.Location = new Point(40, 80);
            label20.Name = "label20";
            label20.Size = new Size(112, 20);
            label20.TabIndex = 2;
            label20.Text = "Scanner Model";
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label19.Location = new Point(18, 44);
            label19.Name = "label19";
            label19.Size = new Size(134, 20);
            label19.TabIndex = 1;
            label19.Text = "Hardware Release";
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label18.Location = new Point(20, 14);
            label18.Name = "label18";
            label18.Size = new Size(132, 20);
            label18.TabIndex = 0;
            label18.Text = "Firmware Release";
            // 
            // tabVoid
            // 
            tabVoid.Controls.Add(label17);
            tabVoid.Controls.Add(numericUpDown_VoidY);
            tabVoid.Controls.Add(label35);
            tabVoid.Controls.Add(textBox_VoidField);
            tabVoid.Controls.Add(textBox_VoidPrnPath);
            tabVoid.Controls.Add(label15);
            tabVoid.Controls.Add(checkBox_EnableVoid);
            tabVoid.Location = new Point(4, 29);
            tabVoid.Name = "tabVoid";
            tabVoid.Size = new Size(493, 475);
            tabVoid.TabIndex = 2;
            tabVoid.Text = "Branding";
            tabVoid.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label17.Location = new Point(62, 149);
            label17.Name = "label17";
            label17.Size = new Size(80, 20);
            label17.TabIndex = 25;
            label17.Text = "Void FIELD";
            // 
            // numericUpDown_VoidY
            // 
            numericUpDown_VoidY.Enabled = false;
            numericUpDown_VoidY.Location = new Point(162, 201);
            numericUpDown_VoidY.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown_VoidY.Name = "numericUpDown_VoidY";
            numericUpDown_VoidY.Size = new Size(57, 27);
            numericUpDown_VoidY.TabIndex = 24;
            numericUpDown_VoidY.Value = new decimal(new int[] { 200, 0, 0, 0 });
            // 
            // label35
            // 
            label35.AutoSize = true;
            label35.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label35.Location = new Point(60, 203);
            label35.Name = "label35";
            label35.Size = new Size(82, 20);
            label35.TabIndex = 22;
            label35.Text = "Void FIXED";
            // 
            // textBox_VoidField
            // 
            textBox_VoidField.Enabled = false;
            textBox_VoidField.Location = new Point(162, 146);
            textBox_VoidField.Name = "textBox_VoidField";
            textBox_VoidField.Size = new Size(238, 27);
            textBox_VoidField.TabIndex = 20;
            textBox_VoidField.TextChanged += textBox_VoidField_TextChanged;
            // 
            // textBox_VoidPrnPath
            // 
            textBox_VoidPrnPath.Enabled = false;
            textBox_VoidPrnPath.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
            textBox_VoidPrnPath.Location = new Point(90, 80);
            textBox_VoidPrnPath.Multiline = true;
            textBox_VoidPrnPath.Name = "textBox_VoidPrnPath";
            textBox_VoidPrnPath.Size = new Size(382, 24);
            textBox_VoidPrnPath.TabIndex = 17;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label15.Location = new Point(13, 84);
            label15.Name = "label15";
            label15.Size = new Size(71, 20);
            label15.TabIndex = 16;
            label15.Text = "PRN path";
            // 
            // checkBox_EnableVoid
            // 
            checkBox_EnableVoid.AutoSize = true;
            checkBox_EnableVoid.Location = new Point(39, 33);
            checkBox_EnableVoid.Name = "checkBox_EnableVoid";
            checkBox_EnableVoid.Size = new Size(76, 24);
            checkBox_EnableVoid.TabIndex = 9;
            checkBox_EnableVoid.Text = "Enable";
            checkBox_EnableVoid.UseVisualStyleBackColor = true;
            checkBox_EnableVoid.CheckedChanged += checkBox_EnableVoid_CheckedChanged;
            // 
            // numericUpDown_MinTimeCover
            // 
            numericUpDown_MinTimeCover.Location = new Point(350, 89);
            numericUpDown_MinTimeCover.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown_MinTimeCover.Name = "numericUpDown_MinTimeCover";
            numericUpDown_MinTimeCover.Size = new Size(57, 27);
            numericUpDown_MinTimeCover.TabIndex = 5;
            numericUpDown_MinTimeCover.Value = new decimal(new int[] { 50, 0, 0, 0 });
            numericUpDown_MinTimeCover.ValueChanged += numericUpDown_MinTimeCover_ValueChanged;
            // 
            // numericUpDown_PaperMinTimeFree
            // 
            numericUpDown_PaperMinTimeFree.Location = new Point(350, 58);
            numericUpDown_PaperMinTimeFree.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown_PaperMinTimeFree.Name = "numericUpDown_PaperMinTimeFree";
            numericUpDown_PaperMinTimeFree.Size = new Size(57, 27);
            numericUpDown_PaperMinTimeFree.TabIndex = 4;
            numericUpDown_PaperMinTimeFree.Value = new decimal(new int[] { 50, 0, 0, 0 });
            numericUpDown_PaperMinTimeFree.ValueChanged += numericUpDown_PaperMinTimeFree_ValueChanged;
            // 
            // numericUpDown_PollingStatusTime
            // 
            numericUpDown_PollingStatusTime.Location = new Point(350, 25);
            numericUpDown_PollingStatusTime.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            numericUpDown_PollingStatusTime.Name = "numericUpDown_PollingStatusTime";
            numericUpDown_PollingStatusTime.Size = new Size(57, 27);
            numericUpDown_PollingStatusTime.TabIndex = 2;
            numericUpDown_PollingStatusTime.Value = new decimal(new int[] { 25, 0, 0, 0 });
            numericUpDown_PollingStatusTime.ValueChanged += numericUpDown_PollingStatusTime_ValueChanged;
            // 
            // label33
            // 
            label33.AutoSize = true;
            label33.Location = new Point(143, 90);
            label33.Name = "label33";
            label33.Size = new Size(187, 20);
            label33.TabIndex = 3;
            label33.Text = "Paper Min Time Cover [ms]";
            // 
            // label32
            // 
            label32.AutoSize = true;
            label32.Location = new Point(153, 60);
            label32.Name = "label32";
            label32.Size = new Size(177, 20);
            label32.TabIndex = 2;
            label32.Text = "Paper Min Time Free [ms]";
            // 
            // label31
            // 
            label31.AutoSize = true;
            label31.Location = new Point(162, 27);
            label31.Name = "label31";
            label31.Size = new Size(168, 20);
            label31.TabIndex = 1;
            label31.Text = "Polling Status Time [ms]";
            // 
            // label30
            // 
            label30.AutoSize = true;
            label30.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label30.Location = new Point(10, 20);
            label30.Name = "label30";
            label30.Size = new Size(128, 20);
            label30.TabIndex = 0;
            label30.Text = "Loop Parameters";
            // 
            // comboBox_Verbosity
            // 
            comboBox_Verbosity.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Verbosity.FormattingEnabled = true;
            comboBox_Verbosity.Location = new Point(100, 97);
            comboBox_Verbosity.Name = "comboBox_Verbosity";
            comboBox_Verbosity.Size = new Size(286, 28);
            comboBox_Verbosity.TabIndex = 11;
            comboBox_Verbosity.SelectedIndexChanged += comboBox_Verbosity_SelectedIndexChanged;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label2.Location = new Point(24, 100);
            label2.Name = "label2";
            label2.Size = new Size(70, 20);
            label2.TabIndex = 10;
            label2.Text = "Verbosity";
            // 
            // checkBox_LogBackup
            // 
            checkBox_LogBackup.AutoSize = true;
            checkBox_LogBackup.Checked = true;
            checkBox_LogBackup.CheckState = CheckState.Checked;
            checkBox_LogBackup.Location = new Point(59, 326);
            checkBox_LogBackup.Name = "checkBox_LogBackup";
            checkBox_LogBackup.Size = new Size(105, 24);
            checkBox_LogBackup.TabIndex = 9;
            checkBox_LogBackup.Text = "Backup old";
            checkBox_LogBackup.UseVisualStyleBackColor = true;
            checkBox_LogBackup.CheckedChanged += checkBox_LogBackup_CheckedChanged;
            // 
            // checkBox_LogImages
            // 
            checkBox_LogImages.AutoSize = true;
            checkBox_LogImages.Checked = true;
            checkBox_LogImages.CheckState = CheckState.Checked;
            checkBox_LogImages.Location = new Point(59, 281);
            checkBox_LogImages.Name = "checkBox_LogImages";
            checkBox_LogImages.Size = new Size(108, 24);
            checkBox_LogImages.TabIndex = 8;
            checkBox_LogImages.Text = "Log Images";
            checkBox_LogImages.UseVisualStyleBackColor = true;
            checkBox_LogImages.CheckedChanged += checkBox_LogImages_CheckedChanged;
            // 
            // checkBox_EnableLog
            // 
            checkBox_EnableLog.AutoSize = true;
            checkBox_EnableLog.Checked = true;
            checkBox_EnableLog.CheckState = CheckState.Checked;
            checkBox_EnableLog.Location = new Point(48, 50);
            checkBox_EnableLog.Name = "checkBox_EnableLog";
            checkBox_EnableLog.Size = new Size(76, 24);
            checkBox_EnableLog.TabIndex = 8;
            checkBox_EnableLog.Text = "Enable";
            checkBox_EnableLog.UseVisualStyleBackColor = true;
            checkBox_EnableLog.CheckedChanged += checkBox_EnableLog_CheckedChanged;
            // 
            // label34
            // 
            label34.AutoSize = true;
            label34.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            label34.Location = new Point(7, 12);
            label34.Name = "label34";
            label34.Size = new Size(87, 20);
            label34.TabIndex = 0;
            label34.Text = "Log Option";
            // 
            // tabControl_Params
            // 
            tabControl_Params.Controls.Add(tabScanner);
            tabControl_Params.Controls.Add(tabLog);
            tabControl_Params.Controls.Add(tabLoop);
            tabControl_Params.Controls.Add(tabInfo);
            tabControl_Params.Controls.Add(tabVoid);
            tabControl_Params.Controls.Add(tabOthers);
            tabControl_Params.Location = new Point(2, 210);
            tabControl_Params.Name = "tabControl_Params";
            tabControl_Params.SelectedIndex = 0;
            tabControl_Params.Size = new Size(501, 508);
            tabControl_Params.TabIndex = 22;
            // 
            // tabScanner
            // 
            tabScanner.Controls.Add(label9);
            tabScanner.Controls.Add(comboBox_Resolution);
            tabScanner.Controls.Add(checkBox_HardwareDeskew);
            tabScanner.Controls.Add(label3);
            tabScanner.Controls.Add(checkBox_PaperSkewDetection);
            tabScanner.Controls.Add(label4);
            tabScanner.Controls.Add(comboBox_PaperHeld);
            tabScanner.Controls.Add(comboBox_Move);
            tabScanner.Controls.Add(comboBox_DoubleSheet);
            tabScanner.Controls.Add(label5);
            tabScanner.Controls.Add(checkBox_CropDeskew);
            tabScanner.Controls.Add(comboBox_Side);
            tabScanner.Controls.Add(label13);
            tabScanner.Controls.Add(label8);
            tabScanner.Controls.Add(comboBox_ImageType);
            tabScanner.Controls.Add(comboBox_Depth);
            tabScanner.Controls.Add(label12);
            tabScanner.Controls.Add(label10);
            tabScanner.Controls.Add(numericUpDown_JPEGQuality);
            tabScanner.Controls.Add(comboBox_Channel);
            tabScanner.Controls.Add(label6);
            tabScanner.Controls.Add(label_JpegQuality);
            tabScanner.Location = new Point(4, 29);
            tabScanner.Name = "tabScanner";
            tabScanner.Padding = new Padding(3);
            tabScanner.Size = new Size(493, 475);
            tabScanner.TabIndex = 0;
            tabScanner.Text = "Scanner";
            tabScanner.UseVisualStyleBackColor = true;
            // 
            // tabLog
            // 
            tabLog.Controls.Add(button_LogPath);
            tabLog.Controls.Add(textBox_LogPath);
            tabLog.Controls.Add(label11);
            tabLog.Controls.Add(comboBox_Verbosity);
            tabLog.Controls.Add(label2);
            tabLog.Controls.Add(label34);
            tabLog.Controls.Add(checkBox_LogBackup);
            tabLog.Controls.Add(checkBox_EnableLog);
            tabLog.Controls.Add(checkBox_LogImages);
            tabLog.Location = new Point(4, 29);
            tabLog.Name = "tabLog";
            tabLog.Padding = new Padding(3);
            tabLog.Size = new Size(493, 475);
            tabLog.TabIndex = 1;
            tabLog.Text = "Log";
            tabLog.UseVisualStyleBackColor = true;
            // 
            // button_LogPath
            // 
            button_LogPath.BackColor = Color.White;
            button_LogPath.Image = (Image)resources.GetObject("button_LogPath.Image");
            button_LogPath.Location = new Point(408, 162);
            button_LogPath.Name = "button_LogPath";
            button_LogPath.Size = new Size(75, 67);
            button_LogPath.TabIndex = 15;
            button_LogPath.UseVisualStyleBackColor = false;
            button_LogPath.Click += button_LogPath_Click;
            // 
            // textBox_LogPath
            // 
            textBox_LogPath.Enabled = false;
            textBox_LogPath.Location = new Point(100, 162);
            textBox_LogPath.Multiline = true;
            textBox_LogPath.Name = "textBox_LogPath";
            textBox_LogPath.Size = new Size(286, 67);
            textBox_LogPath.TabIndex = 14;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            label11.Location = new Point(12, 165);
            label11.Name = "label11";
            label11.Size = new Size(68, 20);
            label11.TabIndex = 13;
            label11.Text = "Log path";
            // 
            // tabLoop
            // 
            tabLoop.Controls.Add(button_PaperPresent);
            tabLoop.Controls.Add(numericUpDown_MinTimeCover);
            tabLoop.Controls.Add(button_CoverOpenFlag);
            tabLoop.Controls.Add(label31);
            tabLoop.Controls.Add(button_PaperJammedFlag);
            tabLoop.Controls.Add(numericUpDown_PaperMinTimeFree);
            tabLoop.Controls.Add(label16);
            tabLoop.Controls.Add(label30);
            tabLoop.Controls.Add(button_HWErrorFlag);
            tabLoop.Controls.Add(numericUpDown_PollingStatusTime);
            tabLoop.Controls.Add(label32);
            tabLoop.Controls.Add(label33);
            tabLoop.Location = new Point(4, 29);
            tabLoop.Name = "tabLoop";
            tabLoop.Padding = new Padding(3);
            tabLoop.Size = new Size(493, 475);
            tabLoop.TabIndex = 2;
            tabLoop.Text = "Loop";
            tabLoop.UseVisualStyleBackColor = true;
            // 
            // tabOthers
            // 
            tabOthers.Controls.Add(button_Json);
            tabOthers.Controls.Add(textBox_Json);
            tabOthers.Controls.Add(button_CMC7);
            tabOthers.Controls.Add(textBox_CMC7);
            tabOthers.Location = new Point(4, 29);
            tabOthers.Name = "tabOthers";
            tabOthers.Padding = new Padding(3);
            tabOthers.Size = new Size(493, 475);
            tabOthers.TabIndex = 3;
            tabOthers.Text = "Others";
            tabOthers.UseVisualStyleBackColor = true;
            // 
            // button_Json
            // 
            button_Json.BackColor = Color.White;
            button_Json.Location = new Point(6, 204);
            button_Json.Name = "button_Json";
            button_Json.Size = new Size(115, 56);
            button_Json.TabIndex = 19;
            button_Json.Text = "COMPARE JSON";
            button_Json.UseVisualStyleBackColor = false;
            button_Json.Click += button_Json_Click;
            // 
            // textBox_Json
            // 
            textBox_Json.Enabled = false;
            textBox_Json.Location = new Point(127, 204);
            textBox_Json.Multiline = true;
            textBox_Json.Name = "textBox_Json";
            textBox_Json.Size = new Size(342, 67);
            textBox_Json.TabIndex = 18;
            // 
            // button_CMC7
            // 
            button_CMC7.BackColor = Color.White;
            button_CMC7.Enabled = false;
            button_CMC7.Location = new Point(7, 43);
            button_CMC7.Name = "button_CMC7";
            button_CMC7.Size = new Size(115, 56);
            button_CMC7.TabIndex = 17;
            button_CMC7.Text = "READ CMC7";
            button_CMC7.UseVisualStyleBackColor = false;
            button_CMC7.Click += button_CMC7_Click;
            // 
            // textBox_CMC7
            // 
            textBox_CMC7.Enabled = false;
            textBox_CMC7.Location = new Point(128, 43);
            textBox_CMC7.Multiline = true;
            textBox_CMC7.Name = "textBox_CMC7";
            textBox_CMC7.Size = new Size(342, 67);
            textBox_CMC7.TabIndex = 16;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(1342, 721);
            Controls.Add(tabControl_Params);
            Controls.Add(panel14);
            Controls.Add(panel13);
            Controls.Add(panel1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "MainForm";
            Text = "Chameleon Demo";
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)numericUpDown_JPEGQuality).EndInit();
            panel13.ResumeLayout(false);
            panel13.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox_Preview_B).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox_Preview_A).EndInit();
            panel14.ResumeLayout(false);
            panel14.PerformLayout();
            tabInfo.ResumeLayout(false);
            tabInfo.PerformLayout();
            tabVoid.ResumeLayout(false);
            tabVoid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_VoidY).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_MinTimeCover).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_PaperMinTimeFree).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown_PollingStatusTime).EndInit();
            tabControl_Params.ResumeLayout(false);
            tabScanner.ResumeLayout(false);
            tabScanner.PerformLayout();
            tabLog.ResumeLayout(false);
            tabLog.PerformLayout();
            tabLoop.ResumeLayout(false);
            tabLoop.PerformLayout();
            tabOthers.ResumeLayout(false);
            tabOthers.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private Panel panel1;
        private Label label1;
        private Button connect_button;
        private ListBox available_devices;
        private Label label3;
        private Label label5;
        private ComboBox comboBox_ImageType;
        private Label label6;
        /// <summary>
        /// Starts disabled at 80, matching the JPEGQuality field. comboBox_ImageType's handler
        /// enables it only for formats whose name contains "JPEG".
        /// </summary>
        private NumericUpDown numericUpDown_JPEGQuality;
        private Label label_JpegQuality;
        private Label label8;
        private CheckBox checkBox_PaperSkewDetection;
        private CheckBox checkBox_HardwareDeskew;
        private CheckBox checkBox_CropDeskew;
        private Label label12;
        private Label label13;
        private Button button_StartScan;
        private Panel panel13;
        private Label label14;
        /// <summary>
        /// Both preview boxes share the same location and size inside panel13. The side shown is
        /// whichever the Show Side radio buttons last brought to front.
        /// </summary>
        private PictureBox pictureBox_Preview_B;
        private Panel panel14;
        private Button button_GetStatus;
        private Button button_HWErrorFlag;
        private Label label16;
        private Button button_PaperJammedFlag;
        private Button button_CoverOpenFlag;
        private Button button_StartLoop;
        private Label label_Output;
        private TextBox textBox_Output;
        private TabPage tabInfo;
        private Label label18;
        private Label label19;
        private Label label20;
        private TextBox textBox_HardwareRelease;
        private TextBox textBox_FirmwareRelease;
        private TextBox textBox_ScannerModel;
        private Button button_LoadCards;
        /// <summary>
        /// These disabled buttons serve only as status lamps. Their starting LimeGreen is captured
        /// as GreenColor, and the loop callbacks reset them to it.
        /// </summary>
        private Button button_PaperPresent;
        private TextBox textBox_DeviceID;
        private Label label29;
        private NumericUpDown numericUpDown_MinTimeCover;
        private NumericUpDown numericUpDown_PaperMinTimeFree;
        /// <summary>
        /// Each Value is set before its ValueChanged handler is attached, so the handlers do not
        /// fire here. The defaults 25/50/50 must match the form's field initializers.
        /// </summary>
        private NumericUpDown numericUpDown_PollingStatusTime;
        private Label label33;
        private Label label32;
        private Label label31;
        private Label label30;
        private CheckBox checkBox_LogImages;
        private CheckBox checkBox_EnableLog;
        private Label label34;
        private TabPage tabVoid;
        private CheckBox checkBox_LogBackup;
        private ComboBox comboBox_Move;
        private ComboBox comboBox_Resolution;
        private ComboBox comboBox_Side;
        private Label label4;
        private ComboBox comboBox_Depth;
        private ComboBox comboBox_Channel;
        private Label label10;
        private ComboBox comboBox_PaperHeld;
        private ComboBox comboBox_DoubleSheet;
        private Label label9;
        private ComboBox comboBox_Verbosity;
        private Label label2;
        private PictureBox pictureBox_Preview_A;
        private RadioButton radioButton_ShowB;
        private RadioButton radioButton_ShowA;
        private Button refresh_device_button;
        private TabControl tabControl_Params;
        private TabPage tabLog;
        private TabPage tabScanner;
        private TabPage tabLoop;
        private Label label7;
        private TextBox textBox_HWDeskewSupport;
        private TextBox textBox_Motor;
        private TextBox textBox_CisDown;
        private TextBox textBox_CisUp;
        private TextBox textBox_CoverOpenSensor;
        private TextBox textBox_PaperHeldBack;
        private TextBox textBox_DoubleSheetCheck;
        private TextBox textBox_MaxPaperSize;
        private Label label28;
        private Label label27;
        private Label label26;
        private Label label25;
        private Label label24;
        private Label label23;
        private Label label22;
        private Label label21;
        private Label label11;
        private Button button_LogPath;
        private TextBox textBox_LogPath;
        private Button button_RunUpgrade;
        private TextBox textBox_VoidPrnPath;
        private Label label15;
        private CheckBox checkBox_EnableVoid;
        /// <summary>
        /// Range 0 to 10000, default 200. This is the fixed branding height, used when no void
        /// field name is given.
        /// </summary>
        private NumericUpDown numericUpDown_VoidY;
        private Label label35;
        private TextBox textBox_VoidField;
        private Label label17;
        private TextBox textBox_VoidRes;
        private Label label36;
        private TabPage tabOthers;
        private Button button_CMC7;
        private TextBox textBox_CMC7;
        private Button button_Json;
        private TextBox textBox_Json;
    }
}
