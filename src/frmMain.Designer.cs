using System;

namespace TagTool
{
    public partial class frmMain: System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing && m_BoldFont != null)
                m_BoldFont.Dispose();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.tmrRead = new System.Windows.Forms.Timer(this.components);
            this.ntiNotify = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmiTrayOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiTrayPauseKeyboard = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tmiTrayExit = new System.Windows.Forms.ToolStripMenuItem();
            this.stsStatus = new System.Windows.Forms.StatusStrip();
            this.tslStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tspStatusProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.tslStatusDetections = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslStatusTags = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslStatusKeyboard = new System.Windows.Forms.ToolStripStatusLabel();
            this.tslStatusDevices = new System.Windows.Forms.ToolStripStatusLabel();
            this.tmrHideTip = new System.Windows.Forms.Timer(this.components);
            this.pbxLogo = new System.Windows.Forms.PictureBox();
            this.tctTabs = new System.Windows.Forms.TabControl();
            this.tpgTiming = new System.Windows.Forms.TabPage();
            this.spcDetections = new System.Windows.Forms.SplitContainer();
            this.olvDetections = new BrightIdeasSoftware.FastObjectListView();
            this.olcDetectionsTime = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsTransponderId = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsBibNumber = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsTiming = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsBattery = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsSourceDevice = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsCount = new BrightIdeasSoftware.OLVColumn();
            this.olcDetectionsOrderId = new BrightIdeasSoftware.OLVColumn();
            this.imlOutputs = new System.Windows.Forms.ImageList(this.components);
            this.gbxDetectionDetails = new System.Windows.Forms.GroupBox();
            this.plvDetectionDetails = new PropertyListView();
            this.label26 = new System.Windows.Forms.Label();
            this.tstTiming = new System.Windows.Forms.ToolStrip();
            this.tsbTimingControlStartStop = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.tslTimingControlTiming = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.tsbDetectionsStartTimeSet = new System.Windows.Forms.ToolStripButton();
            this.tslTimingControlStartTime = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.tslTimingControlStopTime = new System.Windows.Forms.ToolStripLabel();
            this.tstDetections = new System.Windows.Forms.ToolStrip();
            this.tsbDetectionsClear = new System.Windows.Forms.ToolStripButton();
            this.tsbDetectionsSave = new System.Windows.Forms.ToolStripButton();
            this.tslDetectionsCount = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDetectionsStartTime = new System.Windows.Forms.ToolStripButton();
            this.tpgTags = new System.Windows.Forms.TabPage();
            this.spcTags = new System.Windows.Forms.SplitContainer();
            this.olvTags = new BrightIdeasSoftware.FastObjectListView();
            this.olcTagsTransponderId = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsBibNumber = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsBattery = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsDetections = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsLastSeen = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsIsFromReader = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsIsFromFile = new BrightIdeasSoftware.OLVColumn();
            this.olcTagsOrderId = new BrightIdeasSoftware.OLVColumn();
            this.gbxTagDetails = new System.Windows.Forms.GroupBox();
            this.plvTagDetails = new PropertyListView();
            this.label27 = new System.Windows.Forms.Label();
            this.tstTags = new System.Windows.Forms.ToolStrip();
            this.tsbTagsClear = new System.Windows.Forms.ToolStripButton();
            this.tsbTagsSave = new System.Windows.Forms.ToolStripButton();
            this.tslTagsCount = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTagsLoad = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbTagsCompareFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbTagsCompareSequence = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTagsCompareClear = new System.Windows.Forms.ToolStripMenuItem();
            this.tpgTray = new System.Windows.Forms.TabPage();
            this.spcTrayScan = new System.Windows.Forms.SplitContainer();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.olvTrayList = new BrightIdeasSoftware.FastObjectListView();
            this.olcTrayListName = new BrightIdeasSoftware.OLVColumn();
            this.olcTrayListNumRange = new BrightIdeasSoftware.OLVColumn();
            this.olcTrayListScanned = new BrightIdeasSoftware.OLVColumn();
            this.olcTrayListPrinted = new BrightIdeasSoftware.OLVColumn();
            this.olcTrayListChecked = new BrightIdeasSoftware.OLVColumn();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.tsbTrayInit = new System.Windows.Forms.ToolStripButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pbxTraysTrayPreview = new System.Windows.Forms.PictureBox();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbTrayResetCurrent = new System.Windows.Forms.ToolStripButton();
            this.tsbTrayRescanCurrent = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTrayPrint = new System.Windows.Forms.ToolStripButton();
            this.tstTrays = new System.Windows.Forms.ToolStrip();
            this.tsbTraysNewProject = new System.Windows.Forms.ToolStripButton();
            this.tsbTraysEditProject = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTrayTemplateEditor = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.tsbTraysModeScan = new System.Windows.Forms.ToolStripButton();
            this.tsbTraysModePrint = new System.Windows.Forms.ToolStripButton();
            this.tsbTraysModeCheck = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTrayScan = new System.Windows.Forms.ToolStripButton();
            this.tpgTrayScanStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.tslTrayScanStatus = new System.Windows.Forms.ToolStripLabel();
            this.tpgChipFile = new System.Windows.Forms.TabPage();
            this.olvParticipants = new BrightIdeasSoftware.FastObjectListView();
            this.olcParticipantsTransponderId = new BrightIdeasSoftware.OLVColumn();
            this.olcParticipantsBibNumber = new BrightIdeasSoftware.OLVColumn();
            this.olcParticipantsField1 = new BrightIdeasSoftware.OLVColumn();
            this.olcParticipantsField2 = new BrightIdeasSoftware.OLVColumn();
            this.olcParticipantsField3 = new BrightIdeasSoftware.OLVColumn();
            this.olcParticipantsField4 = new BrightIdeasSoftware.OLVColumn();
            this.tstChipFile = new System.Windows.Forms.ToolStrip();
            this.tsbChipFileClear = new System.Windows.Forms.ToolStripButton();
            this.tsbChipFileExport = new System.Windows.Forms.ToolStripButton();
            this.tslChipFileCount = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbParticipantsLoad = new System.Windows.Forms.ToolStripButton();
            this.tsbChipFileAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbChipFileRemove = new System.Windows.Forms.ToolStripButton();
            this.tsbParticipantsEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbParticipantsTransponderIDs = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbParticipantsReadIds = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbParticipantsClearIds = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbParticipantsStopReadingIds = new System.Windows.Forms.ToolStripButton();
            this.tpgOutput = new System.Windows.Forms.TabPage();
            this.spcOutputs = new System.Windows.Forms.SplitContainer();
            this.olvOutputs = new BrightIdeasSoftware.FastObjectListView();
            this.olcOutputName = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputFormat = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputDestination = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputLinesWaiting = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputLinesSession = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputLinesTotal = new BrightIdeasSoftware.OLVColumn();
            this.olcOutputStatus = new BrightIdeasSoftware.OLVColumn();
            this.gbxOutputDetails = new System.Windows.Forms.GroupBox();
            this.plvOutputDetails = new PropertyListView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbOutputAdd = new System.Windows.Forms.ToolStripDropDownButton();
            this.tmiOutputAddKeyboard = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiOutputAddFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiOutputAddHttp = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbOutputRemove = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbOutputEnable = new System.Windows.Forms.ToolStripButton();
            this.tsbOutputDisable = new System.Windows.Forms.ToolStripButton();
            this.tpgDevices = new System.Windows.Forms.TabPage();
            this.spcDevices = new System.Windows.Forms.SplitContainer();
            this.olvDevices = new BrightIdeasSoftware.FastObjectListView();
            this.olcDevicesName = new BrightIdeasSoftware.OLVColumn();
            this.olcDeviceId = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesState = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesFirmware = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesBattery = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesChannel = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesDbm = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesCustomerID = new BrightIdeasSoftware.OLVColumn();
            this.olcDevicesDetections = new BrightIdeasSoftware.OLVColumn();
            this.imlReadersSmall = new System.Windows.Forms.ImageList(this.components);
            this.gbxReaderDetails = new System.Windows.Forms.GroupBox();
            this.plvDeviceDetails = new PropertyListView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pgbDeviceProgress = new System.Windows.Forms.ProgressBar();
            this.tbxDeviceStatus = new System.Windows.Forms.TextBox();
            this.pbxDeviceImage = new System.Windows.Forms.PictureBox();
            this.lblDeviceName = new System.Windows.Forms.Label();
            this.tstDeviceDetails = new System.Windows.Forms.ToolStrip();
            this.tsbDeviceConnect = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceReset = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceShutdown = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceFlash = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceTest = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceSep = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDeviceAdvanced = new System.Windows.Forms.ToolStripButton();
            this.tsbDeviceConsole = new System.Windows.Forms.ToolStripButton();
            this.tstDevices = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbReaderAutoConnect = new System.Windows.Forms.ToolStripButton();
            this.tsbDevicesClear = new System.Windows.Forms.ToolStripButton();
            this.tsbDevicesSep = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDevicesWirelessScan = new System.Windows.Forms.ToolStripButton();
            this.tsbDevicePackFirmware = new System.Windows.Forms.ToolStripButton();
            this.tsbDevicesWirelessAbort = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.tscDevicesWirelessInterface = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
            this.tpgSettings = new System.Windows.Forms.TabPage();
            this.plvSettings = new PropertyListView();
            this.imlReaderStatus = new System.Windows.Forms.ImageList(this.components);
            this.imlSort = new System.Windows.Forms.ImageList(this.components);
            this.tmrAutoConnect = new System.Windows.Forms.Timer(this.components);
            this.sfdLogFile = new System.Windows.Forms.SaveFileDialog();
            this.tmrHardwareChanged = new System.Windows.Forms.Timer(this.components);
            this.sfdTagFile = new System.Windows.Forms.SaveFileDialog();
            this.imlReaders = new System.Windows.Forms.ImageList(this.components);
            this.tmrStartDelay = new System.Windows.Forms.Timer(this.components);
            this.tmrReadReaderSettings = new System.Windows.Forms.Timer(this.components);
            this.ofdFirmware = new System.Windows.Forms.OpenFileDialog();
            this.ofdTagFile = new System.Windows.Forms.OpenFileDialog();
            this.cmsTags = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tmiTagsSelectedItems = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiTagsSetBibNum = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiTagsDeleteItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiTagsSaveItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imlCheckbox = new System.Windows.Forms.ImageList(this.components);
            this.dtrDevicesDetections = new BrightIdeasSoftware.DescribedTaskRenderer();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tmiFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiFileClearAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.tmiFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.tmiViewsManageViews = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiHelpManual = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiHelpSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tmiHelpLog = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiHelpOpenSettingsDir = new System.Windows.Forms.ToolStripMenuItem();
            this.tmiHelpResetListLayouts = new System.Windows.Forms.ToolStripMenuItem();
            this.columnButtonRenderer1 = new BrightIdeasSoftware.ColumnButtonRenderer();
            this.tmrTiming = new System.Windows.Forms.Timer(this.components);
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.cmsMenu.SuspendLayout();
            this.stsStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxLogo)).BeginInit();
            this.tctTabs.SuspendLayout();
            this.tpgTiming.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcDetections)).BeginInit();
            this.spcDetections.Panel1.SuspendLayout();
            this.spcDetections.Panel2.SuspendLayout();
            this.spcDetections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvDetections)).BeginInit();
            this.gbxDetectionDetails.SuspendLayout();
            this.tstTiming.SuspendLayout();
            this.tstDetections.SuspendLayout();
            this.tpgTags.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcTags)).BeginInit();
            this.spcTags.Panel1.SuspendLayout();
            this.spcTags.Panel2.SuspendLayout();
            this.spcTags.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvTags)).BeginInit();
            this.gbxTagDetails.SuspendLayout();
            this.tstTags.SuspendLayout();
            this.tpgTray.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcTrayScan)).BeginInit();
            this.spcTrayScan.Panel1.SuspendLayout();
            this.spcTrayScan.Panel2.SuspendLayout();
            this.spcTrayScan.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvTrayList)).BeginInit();
            this.toolStrip3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTraysTrayPreview)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.tstTrays.SuspendLayout();
            this.tpgChipFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvParticipants)).BeginInit();
            this.tstChipFile.SuspendLayout();
            this.tpgOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcOutputs)).BeginInit();
            this.spcOutputs.Panel1.SuspendLayout();
            this.spcOutputs.Panel2.SuspendLayout();
            this.spcOutputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvOutputs)).BeginInit();
            this.gbxOutputDetails.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.tpgDevices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spcDevices)).BeginInit();
            this.spcDevices.Panel1.SuspendLayout();
            this.spcDevices.Panel2.SuspendLayout();
            this.spcDevices.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvDevices)).BeginInit();
            this.gbxReaderDetails.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxDeviceImage)).BeginInit();
            this.tstDeviceDetails.SuspendLayout();
            this.tstDevices.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            this.cmsTags.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // tmrRead
            // 
            this.tmrRead.Tick += new System.EventHandler(this.tmrRead_Tick);
            // 
            // ntiNotify
            // 
            this.ntiNotify.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.ntiNotify.BalloonTipTitle = "PELVANOR TagTool";
            this.ntiNotify.ContextMenuStrip = this.cmsMenu;
            this.ntiNotify.Visible = true;
            this.ntiNotify.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ntiNotify_MouseDoubleClick);
            // 
            // cmsMenu
            // 
            this.cmsMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiTrayOptions,
            this.tmiTrayPauseKeyboard,
            this.toolStripMenuItem1,
            this.tmiTrayExit});
            this.cmsMenu.Name = "contextMenuStrip1";
            this.cmsMenu.Size = new System.Drawing.Size(215, 76);
            // 
            // tmiTrayOptions
            // 
            this.tmiTrayOptions.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tmiTrayOptions.Name = "tmiTrayOptions";
            this.tmiTrayOptions.Size = new System.Drawing.Size(214, 22);
            this.tmiTrayOptions.Text = "&Open TagTool...";
            this.tmiTrayOptions.Click += new System.EventHandler(this.tmiTrayOptions_Click);
            // 
            // tmiTrayPauseKeyboard
            // 
            this.tmiTrayPauseKeyboard.CheckOnClick = true;
            this.tmiTrayPauseKeyboard.Name = "tmiTrayPauseKeyboard";
            this.tmiTrayPauseKeyboard.Size = new System.Drawing.Size(214, 22);
            this.tmiTrayPauseKeyboard.Text = "&Pause keyboard emulation";
            this.tmiTrayPauseKeyboard.CheckedChanged += new System.EventHandler(this.tmiTrayPauseKeyboard_CheckedChanged);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(211, 6);
            // 
            // tmiTrayExit
            // 
            this.tmiTrayExit.Name = "tmiTrayExit";
            this.tmiTrayExit.Size = new System.Drawing.Size(214, 22);
            this.tmiTrayExit.Text = "&Exit";
            this.tmiTrayExit.Click += new System.EventHandler(this.tmiTrayExit_Click);
            // 
            // stsStatus
            // 
            this.stsStatus.BackColor = System.Drawing.SystemColors.Control;
            this.stsStatus.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.stsStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslStatus,
            this.tspStatusProgress,
            this.tslStatusDetections,
            this.tslStatusTags,
            this.tslStatusKeyboard,
            this.tslStatusDevices});
            this.stsStatus.Location = new System.Drawing.Point(0, 639);
            this.stsStatus.Name = "stsStatus";
            this.stsStatus.Size = new System.Drawing.Size(1234, 22);
            this.stsStatus.TabIndex = 5;
            this.stsStatus.Text = "statusStrip1";
            // 
            // tslStatus
            // 
            this.tslStatus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tslStatus.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tslStatus.Name = "tslStatus";
            this.tslStatus.Size = new System.Drawing.Size(686, 17);
            this.tslStatus.Spring = true;
            this.tslStatus.Text = "Ready.";
            this.tslStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tspStatusProgress
            // 
            this.tspStatusProgress.Name = "tspStatusProgress";
            this.tspStatusProgress.Size = new System.Drawing.Size(100, 16);
            this.tspStatusProgress.Visible = false;
            // 
            // tslStatusDetections
            // 
            this.tslStatusDetections.Image = global::TagTool.Properties.Resources.time;
            this.tslStatusDetections.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tslStatusDetections.Name = "tslStatusDetections";
            this.tslStatusDetections.Size = new System.Drawing.Size(148, 17);
            this.tslStatusDetections.Text = "Detections: 0 (0 per sec)";
            // 
            // tslStatusTags
            // 
            this.tslStatusTags.Image = global::TagTool.Properties.Resources.tag_red;
            this.tslStatusTags.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tslStatusTags.Name = "tslStatusTags";
            this.tslStatusTags.Size = new System.Drawing.Size(59, 17);
            this.tslStatusTags.Text = "Tags: 0";
            // 
            // tslStatusKeyboard
            // 
            this.tslStatusKeyboard.DoubleClickEnabled = true;
            this.tslStatusKeyboard.Image = global::TagTool.Properties.Resources.keyboard;
            this.tslStatusKeyboard.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tslStatusKeyboard.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tslStatusKeyboard.Name = "tslStatusKeyboard";
            this.tslStatusKeyboard.Size = new System.Drawing.Size(149, 17);
            this.tslStatusKeyboard.Text = "Virtual Keyboard: Active";
            this.tslStatusKeyboard.Visible = false;
            this.tslStatusKeyboard.DoubleClick += new System.EventHandler(this.tslStatusKeyboard_DoubleClick);
            // 
            // tslStatusDevices
            // 
            this.tslStatusDevices.Image = global::TagTool.Properties.Resources.drive_link;
            this.tslStatusDevices.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tslStatusDevices.Name = "tslStatusDevices";
            this.tslStatusDevices.Size = new System.Drawing.Size(75, 17);
            this.tslStatusDevices.Text = "Devices: 0";
            // 
            // tmrHideTip
            // 
            this.tmrHideTip.Interval = 3000;
            this.tmrHideTip.Tick += new System.EventHandler(this.tmrHideTip_Tick);
            // 
            // pbxLogo
            // 
            this.pbxLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbxLogo.Image = global::TagTool.Properties.Resources.rrlogoInverse;
            this.pbxLogo.Location = new System.Drawing.Point(1153, 0);
            this.pbxLogo.Name = "pbxLogo";
            this.pbxLogo.Size = new System.Drawing.Size(81, 24);
            this.pbxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbxLogo.TabIndex = 6;
            this.pbxLogo.TabStop = false;
            this.pbxLogo.Click += new System.EventHandler(this.pbxLogo_Click);
            // 
            // tctTabs
            // 
            this.tctTabs.Controls.Add(this.tpgTiming);
            this.tctTabs.Controls.Add(this.tpgTags);
            this.tctTabs.Controls.Add(this.tpgChipFile);
            this.tctTabs.Controls.Add(this.tpgTray);
            this.tctTabs.Controls.Add(this.tpgOutput);
            this.tctTabs.Controls.Add(this.tpgDevices);
            this.tctTabs.Controls.Add(this.tpgSettings);
            this.tctTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tctTabs.ItemSize = new System.Drawing.Size(63, 24);
            this.tctTabs.Location = new System.Drawing.Point(0, 24);
            this.tctTabs.Multiline = true;
            this.tctTabs.Name = "tctTabs";
            this.tctTabs.SelectedIndex = 0;
            this.tctTabs.Size = new System.Drawing.Size(1234, 615);
            this.tctTabs.TabIndex = 0;
            this.tctTabs.SelectedIndexChanged += new System.EventHandler(this.tctTabs_SelectedIndexChanged);
            // 
            // tpgTiming
            // 
            this.tpgTiming.Controls.Add(this.spcDetections);
            this.tpgTiming.Controls.Add(this.label26);
            this.tpgTiming.Controls.Add(this.tstTiming);
            this.tpgTiming.Controls.Add(this.tstDetections);
            this.tpgTiming.ImageIndex = 0;
            this.tpgTiming.Location = new System.Drawing.Point(4, 28);
            this.tpgTiming.Name = "tpgTiming";
            this.tpgTiming.Padding = new System.Windows.Forms.Padding(3);
            this.tpgTiming.Size = new System.Drawing.Size(1226, 602);
            this.tpgTiming.TabIndex = 0;
            this.tpgTiming.Tag = "";
            this.tpgTiming.Text = "Detections";
            this.tpgTiming.UseVisualStyleBackColor = true;
            // 
            // spcDetections
            // 
            this.spcDetections.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcDetections.Location = new System.Drawing.Point(3, 28);
            this.spcDetections.Name = "spcDetections";
            // 
            // spcDetections.Panel1
            // 
            this.spcDetections.Panel1.Controls.Add(this.olvDetections);
            // 
            // spcDetections.Panel2
            // 
            this.spcDetections.Panel2.Controls.Add(this.gbxDetectionDetails);
            this.spcDetections.Size = new System.Drawing.Size(1220, 546);
            this.spcDetections.SplitterDistance = 769;
            this.spcDetections.TabIndex = 8;
            // 
            // olvDetections
            // 
            this.olvDetections.AllColumns.Add(this.olcDetectionsTime);
            this.olvDetections.AllColumns.Add(this.olcDetectionsTransponderId);
            this.olvDetections.AllColumns.Add(this.olcDetectionsBibNumber);
            this.olvDetections.AllColumns.Add(this.olcDetectionsTiming);
            this.olvDetections.AllColumns.Add(this.olcDetectionsBattery);
            this.olvDetections.AllColumns.Add(this.olcDetectionsSourceDevice);
            this.olvDetections.AllColumns.Add(this.olcDetectionsCount);
            this.olvDetections.AllColumns.Add(this.olcDetectionsOrderId);
            this.olvDetections.AllowColumnReorder = true;
            this.olvDetections.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.olvDetections.CellEditUseWholeCell = false;
            this.olvDetections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcDetectionsTime,
            this.olcDetectionsTransponderId,
            this.olcDetectionsBibNumber,
            this.olcDetectionsBattery,
            this.olcDetectionsSourceDevice,
            this.olcDetectionsCount});
            this.olvDetections.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvDetections.FullRowSelect = true;
            this.olvDetections.HideSelection = false;
            this.olvDetections.Location = new System.Drawing.Point(0, 0);
            this.olvDetections.Name = "olvDetections";
            this.olvDetections.RowHeight = 20;
            this.olvDetections.ShowGroups = false;
            this.olvDetections.ShowItemCountOnGroups = true;
            this.olvDetections.Size = new System.Drawing.Size(769, 546);
            this.olvDetections.SmallImageList = this.imlOutputs;
            this.olvDetections.SortGroupItemsByPrimaryColumn = false;
            this.olvDetections.TabIndex = 2;
            this.olvDetections.TintSortColumn = true;
            this.olvDetections.UseAlternatingBackColors = true;
            this.olvDetections.UseCompatibleStateImageBehavior = false;
            this.olvDetections.UseFilterIndicator = true;
            this.olvDetections.UseFiltering = true;
            this.olvDetections.UseHotControls = false;
            this.olvDetections.View = System.Windows.Forms.View.Details;
            this.olvDetections.VirtualMode = true;
            this.olvDetections.BeforeSorting += new System.EventHandler<BrightIdeasSoftware.BeforeSortingEventArgs>(this.olv_BeforeSorting);
            this.olvDetections.FormatRow += new System.EventHandler<BrightIdeasSoftware.FormatRowEventArgs>(this.olv_FormatRow);
            this.olvDetections.SelectedIndexChanged += new System.EventHandler(this.olvList_SelectedIndexChanged);
            // 
            // olcDetectionsTime
            // 
            this.olcDetectionsTime.Groupable = false;
            this.olcDetectionsTime.Tag = "DetectionTime";
            this.olcDetectionsTime.Text = "Detection Time";
            this.olcDetectionsTime.Width = 140;
            // 
            // olcDetectionsTransponderId
            // 
            this.olcDetectionsTransponderId.Tag = "ID";
            this.olcDetectionsTransponderId.Text = "Transponder ID";
            this.olcDetectionsTransponderId.Width = 100;
            // 
            // olcDetectionsBibNumber
            // 
            this.olcDetectionsBibNumber.AspectToStringFormat = "{0}";
            this.olcDetectionsBibNumber.Tag = "BibNumber";
            this.olcDetectionsBibNumber.Text = "Bib";
            this.olcDetectionsBibNumber.Width = 80;
            // 
            // olcDetectionsTiming
            // 
            this.olcDetectionsTiming.DisplayIndex = 4;
            this.olcDetectionsTiming.Groupable = false;
            this.olcDetectionsTiming.IsVisible = false;
            this.olcDetectionsTiming.Text = "Timing";
            this.olcDetectionsTiming.Width = 97;
            // 
            // olcDetectionsBattery
            // 
            this.olcDetectionsBattery.AspectToStringFormat = "";
            this.olcDetectionsBattery.Groupable = false;
            this.olcDetectionsBattery.Tag = "BatteryVoltage";
            this.olcDetectionsBattery.Text = "Battery";
            this.olcDetectionsBattery.Width = 80;
            // 
            // olcDetectionsSourceDevice
            // 
            this.olcDetectionsSourceDevice.Tag = "Source";
            this.olcDetectionsSourceDevice.Text = "Tag Reader";
            this.olcDetectionsSourceDevice.Width = 80;
            // 
            // olcDetectionsCount
            // 
            this.olcDetectionsCount.Groupable = false;
            this.olcDetectionsCount.Text = "Detection Count";
            this.olcDetectionsCount.Width = 91;
            // 
            // olcDetectionsOrderId
            // 
            this.olcDetectionsOrderId.DisplayIndex = 6;
            this.olcDetectionsOrderId.IsVisible = false;
            this.olcDetectionsOrderId.Text = "Order ID";
            // 
            // imlOutputs
            // 
            this.imlOutputs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlOutputs.ImageStream")));
            this.imlOutputs.TransparentColor = System.Drawing.Color.Transparent;
            this.imlOutputs.Images.SetKeyName(0, "OutputKeyboard");
            this.imlOutputs.Images.SetKeyName(1, "OutputKeyboard_Disabled");
            this.imlOutputs.Images.SetKeyName(2, "OutputFile");
            this.imlOutputs.Images.SetKeyName(3, "OutputFile_Disabled");
            this.imlOutputs.Images.SetKeyName(4, "OutputHttp");
            this.imlOutputs.Images.SetKeyName(5, "OutputHttp_Disabled");
            // 
            // gbxDetectionDetails
            // 
            this.gbxDetectionDetails.Controls.Add(this.plvDetectionDetails);
            this.gbxDetectionDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxDetectionDetails.Location = new System.Drawing.Point(0, 0);
            this.gbxDetectionDetails.Name = "gbxDetectionDetails";
            this.gbxDetectionDetails.Size = new System.Drawing.Size(447, 546);
            this.gbxDetectionDetails.TabIndex = 1;
            this.gbxDetectionDetails.TabStop = false;
            this.gbxDetectionDetails.Text = "Detection Details";
            // 
            // plvDetectionDetails
            // 
            this.plvDetectionDetails.BackColor = System.Drawing.SystemColors.Window;
            this.plvDetectionDetails.DateTimeFormat = "dd.MM.yyyy HH:mm:ss.fff";
            this.plvDetectionDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plvDetectionDetails.Location = new System.Drawing.Point(3, 16);
            this.plvDetectionDetails.Margin = new System.Windows.Forms.Padding(4);
            this.plvDetectionDetails.Name = "plvDetectionDetails";
            this.plvDetectionDetails.NameColumnBackColor = System.Drawing.Color.WhiteSmoke;
            this.plvDetectionDetails.PropertyChangedColor = System.Drawing.Color.Red;
            this.plvDetectionDetails.PropertyDifferingColor = System.Drawing.Color.Gray;
            this.plvDetectionDetails.SelectedObject = null;
            this.plvDetectionDetails.SelectedObjects = null;
            this.plvDetectionDetails.Size = new System.Drawing.Size(441, 527);
            this.plvDetectionDetails.TabIndex = 0;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(513, 512);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(103, 26);
            this.label26.TabIndex = 7;
            this.label26.Text = "TODO:\r\n- Load/Save, Export";
            // 
            // tstTiming
            // 
            this.tstTiming.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tstTiming.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTimingControlStartStop,
            this.toolStripSeparator12,
            this.toolStripLabel3,
            this.tslTimingControlTiming,
            this.toolStripSeparator10,
            this.toolStripLabel1,
            this.tsbDetectionsStartTimeSet,
            this.tslTimingControlStartTime,
            this.toolStripSeparator11,
            this.toolStripLabel2,
            this.tslTimingControlStopTime});
            this.tstTiming.Location = new System.Drawing.Point(3, 574);
            this.tstTiming.Name = "tstTiming";
            this.tstTiming.Size = new System.Drawing.Size(1220, 25);
            this.tstTiming.TabIndex = 9;
            // 
            // tsbTimingControlStartStop
            // 
            this.tsbTimingControlStartStop.AutoSize = false;
            this.tsbTimingControlStartStop.BackColor = System.Drawing.Color.Lime;
            this.tsbTimingControlStartStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbTimingControlStartStop.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tsbTimingControlStartStop.Image = ((System.Drawing.Image)(resources.GetObject("tsbTimingControlStartStop.Image")));
            this.tsbTimingControlStartStop.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTimingControlStartStop.Name = "tsbTimingControlStartStop";
            this.tsbTimingControlStartStop.Size = new System.Drawing.Size(60, 22);
            this.tsbTimingControlStartStop.Text = "START";
            this.tsbTimingControlStartStop.Click += new System.EventHandler(this.tsbTimingControlStartStop_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(56, 22);
            this.toolStripLabel3.Text = "Duration:";
            // 
            // tslTimingControlTiming
            // 
            this.tslTimingControlTiming.AutoSize = false;
            this.tslTimingControlTiming.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tslTimingControlTiming.Name = "tslTimingControlTiming";
            this.tslTimingControlTiming.Size = new System.Drawing.Size(100, 22);
            this.tslTimingControlTiming.Text = "00:00:00.000";
            this.tslTimingControlTiming.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(64, 22);
            this.toolStripLabel1.Text = "Start Time:";
            // 
            // tsbDetectionsStartTimeSet
            // 
            this.tsbDetectionsStartTimeSet.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDetectionsStartTimeSet.Image = global::TagTool.Properties.Resources.clock_edit;
            this.tsbDetectionsStartTimeSet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDetectionsStartTimeSet.Name = "tsbDetectionsStartTimeSet";
            this.tsbDetectionsStartTimeSet.Size = new System.Drawing.Size(23, 22);
            this.tsbDetectionsStartTimeSet.Text = "Edit Start Time";
            this.tsbDetectionsStartTimeSet.Click += new System.EventHandler(this.tsbDetectionsStartTimeSet_Click);
            // 
            // tslTimingControlStartTime
            // 
            this.tslTimingControlStartTime.AutoSize = false;
            this.tslTimingControlStartTime.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tslTimingControlStartTime.Name = "tslTimingControlStartTime";
            this.tslTimingControlStartTime.Size = new System.Drawing.Size(160, 22);
            this.tslTimingControlStartTime.Text = STR_NO;
            this.tslTimingControlStartTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(64, 22);
            this.toolStripLabel2.Text = "Stop Time:";
            // 
            // tslTimingControlStopTime
            // 
            this.tslTimingControlStopTime.AutoSize = false;
            this.tslTimingControlStopTime.Name = "tslTimingControlStopTime";
            this.tslTimingControlStopTime.Size = new System.Drawing.Size(160, 22);
            this.tslTimingControlStopTime.Text = STR_NO;
            this.tslTimingControlStopTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tstDetections
            // 
            this.tstDetections.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstDetections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbDetectionsClear,
            this.tsbDetectionsSave,
            this.tslDetectionsCount,
            this.toolStripSeparator9,
            this.tsbDetectionsStartTime});
            this.tstDetections.Location = new System.Drawing.Point(3, 3);
            this.tstDetections.Name = "tstDetections";
            this.tstDetections.ShowItemToolTips = false;
            this.tstDetections.Size = new System.Drawing.Size(1220, 25);
            this.tstDetections.TabIndex = 1;
            // 
            // tsbDetectionsClear
            // 
            this.tsbDetectionsClear.Image = global::TagTool.Properties.Resources.page_white;
            this.tsbDetectionsClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDetectionsClear.Name = "tsbDetectionsClear";
            this.tsbDetectionsClear.Size = new System.Drawing.Size(54, 22);
            this.tsbDetectionsClear.Text = "&Clear";
            this.tsbDetectionsClear.Click += new System.EventHandler(this.tsbDetectionsClear_Click);
            // 
            // tsbDetectionsSave
            // 
            this.tsbDetectionsSave.Image = global::TagTool.Properties.Resources.disk;
            this.tsbDetectionsSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDetectionsSave.Name = "tsbDetectionsSave";
            this.tsbDetectionsSave.Size = new System.Drawing.Size(69, 22);
            this.tsbDetectionsSave.Tag = "Tag Detections";
            this.tsbDetectionsSave.Text = "&Export...";
            this.tsbDetectionsSave.Click += new System.EventHandler(this.tsbTagSave_Click);
            // 
            // tslDetectionsCount
            // 
            this.tslDetectionsCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslDetectionsCount.Name = "tslDetectionsCount";
            this.tslDetectionsCount.Size = new System.Drawing.Size(45, 22);
            this.tslDetectionsCount.Text = "0 items";
            this.tslDetectionsCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDetectionsStartTime
            // 
            this.tsbDetectionsStartTime.CheckOnClick = true;
            this.tsbDetectionsStartTime.Image = global::TagTool.Properties.Resources.clock;
            this.tsbDetectionsStartTime.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDetectionsStartTime.Name = "tsbDetectionsStartTime";
            this.tsbDetectionsStartTime.Size = new System.Drawing.Size(109, 22);
            this.tsbDetectionsStartTime.Text = "Reference Time";
            this.tsbDetectionsStartTime.Click += new System.EventHandler(this.tsbDetectionsStartTime_Click);
            // 
            // tpgTags
            // 
            this.tpgTags.Controls.Add(this.spcTags);
            this.tpgTags.Controls.Add(this.label27);
            this.tpgTags.Controls.Add(this.tstTags);
            this.tpgTags.ImageIndex = 1;
            this.tpgTags.Location = new System.Drawing.Point(4, 28);
            this.tpgTags.Name = "tpgTags";
            this.tpgTags.Padding = new System.Windows.Forms.Padding(3);
            this.tpgTags.Size = new System.Drawing.Size(1226, 602);
            this.tpgTags.TabIndex = 3;
            this.tpgTags.Tag = "";
            this.tpgTags.Text = "Tags";
            this.tpgTags.UseVisualStyleBackColor = true;
            // 
            // spcTags
            // 
            this.spcTags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcTags.Location = new System.Drawing.Point(3, 28);
            this.spcTags.Name = "spcTags";
            // 
            // spcTags.Panel1
            // 
            this.spcTags.Panel1.Controls.Add(this.olvTags);
            // 
            // spcTags.Panel2
            // 
            this.spcTags.Panel2.Controls.Add(this.gbxTagDetails);
            this.spcTags.Size = new System.Drawing.Size(1220, 571);
            this.spcTags.SplitterDistance = 769;
            this.spcTags.TabIndex = 9;
            // 
            // olvTags
            // 
            this.olvTags.AllColumns.Add(this.olcTagsTransponderId);
            this.olvTags.AllColumns.Add(this.olcTagsBibNumber);
            this.olvTags.AllColumns.Add(this.olcTagsBattery);
            this.olvTags.AllColumns.Add(this.olcTagsDetections);
            this.olvTags.AllColumns.Add(this.olcTagsLastSeen);
            this.olvTags.AllColumns.Add(this.olcTagsIsFromReader);
            this.olvTags.AllColumns.Add(this.olcTagsIsFromFile);
            this.olvTags.AllColumns.Add(this.olcTagsOrderId);
            this.olvTags.AllowColumnReorder = true;
            this.olvTags.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.olvTags.CellEditUseWholeCell = false;
            this.olvTags.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcTagsTransponderId,
            this.olcTagsBibNumber,
            this.olcTagsBattery,
            this.olcTagsDetections,
            this.olcTagsLastSeen});
            this.olvTags.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvTags.FullRowSelect = true;
            this.olvTags.HideSelection = false;
            this.olvTags.Location = new System.Drawing.Point(0, 0);
            this.olvTags.Name = "olvTags";
            this.olvTags.RowHeight = 20;
            this.olvTags.ShowGroups = false;
            this.olvTags.ShowItemCountOnGroups = true;
            this.olvTags.Size = new System.Drawing.Size(769, 571);
            this.olvTags.SortGroupItemsByPrimaryColumn = false;
            this.olvTags.TabIndex = 4;
            this.olvTags.TintSortColumn = true;
            this.olvTags.UseAlternatingBackColors = true;
            this.olvTags.UseCompatibleStateImageBehavior = false;
            this.olvTags.UseFilterIndicator = true;
            this.olvTags.UseFiltering = true;
            this.olvTags.UseHotControls = false;
            this.olvTags.View = System.Windows.Forms.View.Details;
            this.olvTags.VirtualMode = true;
            this.olvTags.BeforeSorting += new System.EventHandler<BrightIdeasSoftware.BeforeSortingEventArgs>(this.olv_BeforeSorting);
            this.olvTags.FormatRow += new System.EventHandler<BrightIdeasSoftware.FormatRowEventArgs>(this.olv_FormatRow);
            this.olvTags.SelectedIndexChanged += new System.EventHandler(this.olvList_SelectedIndexChanged);
            // 
            // olcTagsTransponderId
            // 
            this.olcTagsTransponderId.Tag = "transponderId";
            this.olcTagsTransponderId.Text = "Transponder ID";
            this.olcTagsTransponderId.Width = 100;
            // 
            // olcTagsBibNumber
            // 
            this.olcTagsBibNumber.Groupable = false;
            this.olcTagsBibNumber.Text = "Bib";
            this.olcTagsBibNumber.Width = 80;
            // 
            // olcTagsBattery
            // 
            this.olcTagsBattery.AspectToStringFormat = "";
            this.olcTagsBattery.Groupable = false;
            this.olcTagsBattery.Text = "Battery";
            this.olcTagsBattery.Width = 80;
            // 
            // olcTagsDetections
            // 
            this.olcTagsDetections.Groupable = false;
            this.olcTagsDetections.Text = "Total Detections";
            this.olcTagsDetections.Width = 100;
            // 
            // olcTagsLastSeen
            // 
            this.olcTagsLastSeen.Groupable = false;
            this.olcTagsLastSeen.Text = "Last Seen";
            this.olcTagsLastSeen.Width = 140;
            // 
            // olcTagsIsFromReader
            // 
            this.olcTagsIsFromReader.CheckBoxes = true;
            this.olcTagsIsFromReader.Groupable = false;
            this.olcTagsIsFromReader.IsVisible = false;
            this.olcTagsIsFromReader.Text = "In List?";
            this.olcTagsIsFromReader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // olcTagsIsFromFile
            // 
            this.olcTagsIsFromFile.CheckBoxes = true;
            this.olcTagsIsFromFile.Groupable = false;
            this.olcTagsIsFromFile.IsVisible = false;
            this.olcTagsIsFromFile.Text = "In Compare?";
            this.olcTagsIsFromFile.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // olcTagsOrderId
            // 
            this.olcTagsOrderId.IsVisible = false;
            this.olcTagsOrderId.Text = "Order ID";
            // 
            // gbxTagDetails
            // 
            this.gbxTagDetails.Controls.Add(this.plvTagDetails);
            this.gbxTagDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxTagDetails.Location = new System.Drawing.Point(0, 0);
            this.gbxTagDetails.Name = "gbxTagDetails";
            this.gbxTagDetails.Size = new System.Drawing.Size(447, 571);
            this.gbxTagDetails.TabIndex = 0;
            this.gbxTagDetails.TabStop = false;
            this.gbxTagDetails.Text = "Tag Details";
            // 
            // plvTagDetails
            // 
            this.plvTagDetails.BackColor = System.Drawing.SystemColors.Window;
            this.plvTagDetails.DateTimeFormat = "dd.MM.yyyy HH:mm:ss.fff";
            this.plvTagDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plvTagDetails.Location = new System.Drawing.Point(3, 16);
            this.plvTagDetails.Margin = new System.Windows.Forms.Padding(4);
            this.plvTagDetails.Name = "plvTagDetails";
            this.plvTagDetails.NameColumnBackColor = System.Drawing.Color.WhiteSmoke;
            this.plvTagDetails.PropertyChangedColor = System.Drawing.Color.Red;
            this.plvTagDetails.PropertyDifferingColor = System.Drawing.Color.Gray;
            this.plvTagDetails.SelectedObject = null;
            this.plvTagDetails.SelectedObjects = null;
            this.plvTagDetails.Size = new System.Drawing.Size(441, 552);
            this.plvTagDetails.TabIndex = 0;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(524, 512);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(103, 26);
            this.label27.TabIndex = 8;
            this.label27.Text = "TODO:\r\n- Load/Save, Export";
            // 
            // tstTags
            // 
            this.tstTags.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstTags.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTagsClear,
            this.tsbTagsSave,
            this.tslTagsCount,
            this.toolStripSeparator3,
            this.tsbTagsLoad});
            this.tstTags.Location = new System.Drawing.Point(3, 3);
            this.tstTags.Name = "tstTags";
            this.tstTags.ShowItemToolTips = false;
            this.tstTags.Size = new System.Drawing.Size(1220, 25);
            this.tstTags.TabIndex = 3;
            // 
            // tsbTagsClear
            // 
            this.tsbTagsClear.Image = global::TagTool.Properties.Resources.page_white;
            this.tsbTagsClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTagsClear.Name = "tsbTagsClear";
            this.tsbTagsClear.Size = new System.Drawing.Size(54, 22);
            this.tsbTagsClear.Text = "&Clear";
            this.tsbTagsClear.Click += new System.EventHandler(this.tsbTagsClear_Click);
            // 
            // tsbTagsSave
            // 
            this.tsbTagsSave.Image = global::TagTool.Properties.Resources.disk;
            this.tsbTagsSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTagsSave.Name = "tsbTagsSave";
            this.tsbTagsSave.Size = new System.Drawing.Size(69, 22);
            this.tsbTagsSave.Tag = "Tag Tags";
            this.tsbTagsSave.Text = "&Export...";
            this.tsbTagsSave.Click += new System.EventHandler(this.tsbTagSave_Click);
            // 
            // tslTagsCount
            // 
            this.tslTagsCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslTagsCount.Name = "tslTagsCount";
            this.tslTagsCount.Size = new System.Drawing.Size(45, 22);
            this.tslTagsCount.Text = "0 items";
            this.tslTagsCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTagsLoad
            // 
            this.tsbTagsLoad.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTagsCompareFile,
            this.tsbTagsCompareSequence,
            this.toolStripSeparator5,
            this.tsbTagsCompareClear});
            this.tsbTagsLoad.Image = global::TagTool.Properties.Resources.tag_blue;
            this.tsbTagsLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTagsLoad.Name = "tsbTagsLoad";
            this.tsbTagsLoad.Size = new System.Drawing.Size(94, 22);
            this.tsbTagsLoad.Text = "&Compare...";
            // 
            // tsbTagsCompareFile
            // 
            this.tsbTagsCompareFile.Image = global::TagTool.Properties.Resources.page_white_text;
            this.tsbTagsCompareFile.Name = "tsbTagsCompareFile";
            this.tsbTagsCompareFile.Size = new System.Drawing.Size(134, 22);
            this.tsbTagsCompareFile.Text = "&File...";
            this.tsbTagsCompareFile.Click += new System.EventHandler(this.tsbTagsAddFromFile_Click);
            // 
            // tsbTagsCompareSequence
            // 
            this.tsbTagsCompareSequence.Image = global::TagTool.Properties.Resources.text_list_numbers;
            this.tsbTagsCompareSequence.Name = "tsbTagsCompareSequence";
            this.tsbTagsCompareSequence.Size = new System.Drawing.Size(134, 22);
            this.tsbTagsCompareSequence.Text = "&Sequence...";
            this.tsbTagsCompareSequence.Click += new System.EventHandler(this.tsbTagAddFromGenerator_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(131, 6);
            // 
            // tsbTagsCompareClear
            // 
            this.tsbTagsCompareClear.Name = "tsbTagsCompareClear";
            this.tsbTagsCompareClear.Size = new System.Drawing.Size(134, 22);
            this.tsbTagsCompareClear.Text = "Clear";
            this.tsbTagsCompareClear.Click += new System.EventHandler(this.tsbTagsCompareClear_Click);
            // 
            // tpgTray
            // 
            this.tpgTray.Controls.Add(this.spcTrayScan);
            this.tpgTray.Controls.Add(this.tstTrays);
            this.tpgTray.ImageIndex = 3;
            this.tpgTray.Location = new System.Drawing.Point(4, 28);
            this.tpgTray.Name = "tpgTray";
            this.tpgTray.Padding = new System.Windows.Forms.Padding(3);
            this.tpgTray.Size = new System.Drawing.Size(1226, 602);
            this.tpgTray.TabIndex = 6;
            this.tpgTray.Tag = "";
            this.tpgTray.Text = "Trays";
            this.tpgTray.UseVisualStyleBackColor = true;
            // 
            // spcTrayScan
            // 
            this.spcTrayScan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcTrayScan.Location = new System.Drawing.Point(3, 28);
            this.spcTrayScan.Name = "spcTrayScan";
            // 
            // spcTrayScan.Panel1
            // 
            this.spcTrayScan.Panel1.Controls.Add(this.groupBox3);
            // 
            // spcTrayScan.Panel2
            // 
            this.spcTrayScan.Panel2.Controls.Add(this.groupBox1);
            this.spcTrayScan.Size = new System.Drawing.Size(1220, 571);
            this.spcTrayScan.SplitterDistance = 722;
            this.spcTrayScan.TabIndex = 25;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.olvTrayList);
            this.groupBox3.Controls.Add(this.toolStrip3);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(722, 571);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Tray List";
            // 
            // olvTrayList
            // 
            this.olvTrayList.AllColumns.Add(this.olcTrayListName);
            this.olvTrayList.AllColumns.Add(this.olcTrayListNumRange);
            this.olvTrayList.AllColumns.Add(this.olcTrayListScanned);
            this.olvTrayList.AllColumns.Add(this.olcTrayListPrinted);
            this.olvTrayList.AllColumns.Add(this.olcTrayListChecked);
            this.olvTrayList.CellEditUseWholeCell = false;
            this.olvTrayList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcTrayListName,
            this.olcTrayListNumRange,
            this.olcTrayListScanned,
            this.olcTrayListPrinted,
            this.olcTrayListChecked});
            this.olvTrayList.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvTrayList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvTrayList.FullRowSelect = true;
            this.olvTrayList.HideSelection = false;
            this.olvTrayList.Location = new System.Drawing.Point(3, 41);
            this.olvTrayList.Name = "olvTrayList";
            this.olvTrayList.RowHeight = 20;
            this.olvTrayList.ShowGroups = false;
            this.olvTrayList.Size = new System.Drawing.Size(716, 527);
            this.olvTrayList.TabIndex = 2;
            this.olvTrayList.UseCellFormatEvents = true;
            this.olvTrayList.UseCompatibleStateImageBehavior = false;
            this.olvTrayList.View = System.Windows.Forms.View.Details;
            this.olvTrayList.VirtualMode = true;
            this.olvTrayList.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.olvTrayList_FormatCell);
            this.olvTrayList.SelectionChanged += new System.EventHandler(this.olvTrayList_SelectionChanged);
            this.olvTrayList.SelectedIndexChanged += new System.EventHandler(this.olvTrayList_SelectedIndexChanged);
            // 
            // olcTrayListName
            // 
            this.olcTrayListName.Groupable = false;
            this.olcTrayListName.Text = "Name";
            // 
            // olcTrayListNumRange
            // 
            this.olcTrayListNumRange.Groupable = false;
            this.olcTrayListNumRange.Sortable = false;
            this.olcTrayListNumRange.Text = "Bibs";
            this.olcTrayListNumRange.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.olcTrayListNumRange.Width = 100;
            // 
            // olcTrayListScanned
            // 
            this.olcTrayListScanned.Groupable = false;
            this.olcTrayListScanned.Text = "Scan";
            this.olcTrayListScanned.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.olcTrayListScanned.Width = 45;
            // 
            // olcTrayListPrinted
            // 
            this.olcTrayListPrinted.Groupable = false;
            this.olcTrayListPrinted.Text = "Print";
            this.olcTrayListPrinted.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.olcTrayListPrinted.Width = 45;
            // 
            // olcTrayListChecked
            // 
            this.olcTrayListChecked.Text = "Check";
            this.olcTrayListChecked.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.olcTrayListChecked.Width = 45;
            // 
            // toolStrip3
            // 
            this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTrayInit});
            this.toolStrip3.Location = new System.Drawing.Point(3, 16);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(716, 25);
            this.toolStrip3.TabIndex = 3;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // tsbTrayInit
            // 
            this.tsbTrayInit.Image = global::TagTool.Properties.Resources.arrow_refresh;
            this.tsbTrayInit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayInit.Name = "tsbTrayInit";
            this.tsbTrayInit.Size = new System.Drawing.Size(102, 22);
            this.tsbTrayInit.Text = "Recreate Trays";
            this.tsbTrayInit.Click += new System.EventHandler(this.tsbTrayInit_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.pbxTraysTrayPreview);
            this.groupBox1.Controls.Add(this.toolStrip2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(494, 571);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Tray Preview";
            // 
            // pbxTraysTrayPreview
            // 
            this.pbxTraysTrayPreview.BackColor = System.Drawing.SystemColors.Control;
            this.pbxTraysTrayPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbxTraysTrayPreview.Location = new System.Drawing.Point(3, 41);
            this.pbxTraysTrayPreview.Name = "pbxTraysTrayPreview";
            this.pbxTraysTrayPreview.Size = new System.Drawing.Size(488, 527);
            this.pbxTraysTrayPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbxTraysTrayPreview.TabIndex = 27;
            this.pbxTraysTrayPreview.TabStop = false;
            // 
            // toolStrip2
            // 
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTrayResetCurrent,
            this.tsbTrayRescanCurrent,
            this.toolStripSeparator4,
            this.tsbTrayPrint});
            this.toolStrip2.Location = new System.Drawing.Point(3, 16);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(488, 25);
            this.toolStrip2.TabIndex = 28;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // tsbTrayResetCurrent
            // 
            this.tsbTrayResetCurrent.Enabled = false;
            this.tsbTrayResetCurrent.Image = global::TagTool.Properties.Resources.control_repeat;
            this.tsbTrayResetCurrent.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayResetCurrent.Name = "tsbTrayResetCurrent";
            this.tsbTrayResetCurrent.Size = new System.Drawing.Size(80, 22);
            this.tsbTrayResetCurrent.Text = "&Reset Tray";
            this.tsbTrayResetCurrent.Click += new System.EventHandler(this.tsbTrayResetCurrent_Click);
            // 
            // tsbTrayRescanCurrent
            // 
            this.tsbTrayRescanCurrent.Enabled = false;
            this.tsbTrayRescanCurrent.Image = global::TagTool.Properties.Resources.control_fastforward;
            this.tsbTrayRescanCurrent.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayRescanCurrent.Name = "tsbTrayRescanCurrent";
            this.tsbTrayRescanCurrent.Size = new System.Drawing.Size(89, 22);
            this.tsbTrayRescanCurrent.Text = "&Rescan Tray";
            this.tsbTrayRescanCurrent.Click += new System.EventHandler(this.tsbTrayRescanCurrent_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTrayPrint
            // 
            this.tsbTrayPrint.Enabled = false;
            this.tsbTrayPrint.Image = global::TagTool.Properties.Resources.printer;
            this.tsbTrayPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayPrint.Name = "tsbTrayPrint";
            this.tsbTrayPrint.Size = new System.Drawing.Size(77, 22);
            this.tsbTrayPrint.Text = "Print Tray";
            this.tsbTrayPrint.Click += new System.EventHandler(this.tsbTrayPrint_Click);
            // 
            // tstTrays
            // 
            this.tstTrays.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstTrays.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTraysNewProject,
            this.tsbTraysEditProject,
            this.toolStripSeparator13,
            this.tsbTrayTemplateEditor,
            this.toolStripSeparator6,
            this.toolStripLabel4,
            this.tsbTraysModeScan,
            this.tsbTraysModePrint,
            this.tsbTraysModeCheck,
            this.toolStripSeparator14,
            this.tsbTrayScan,
            this.tpgTrayScanStatus,
            this.tslTrayScanStatus});
            this.tstTrays.Location = new System.Drawing.Point(3, 3);
            this.tstTrays.Name = "tstTrays";
            this.tstTrays.ShowItemToolTips = false;
            this.tstTrays.Size = new System.Drawing.Size(1220, 25);
            this.tstTrays.TabIndex = 23;
            // 
            // tsbTraysNewProject
            // 
            this.tsbTraysNewProject.Image = global::TagTool.Properties.Resources.page_white_star;
            this.tsbTraysNewProject.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTraysNewProject.Name = "tsbTraysNewProject";
            this.tsbTraysNewProject.Size = new System.Drawing.Size(91, 22);
            this.tsbTraysNewProject.Text = "New Project";
            this.tsbTraysNewProject.Click += new System.EventHandler(this.tsbTrayNew_Click);
            // 
            // tsbTraysEditProject
            // 
            this.tsbTraysEditProject.Image = global::TagTool.Properties.Resources.wrench;
            this.tsbTraysEditProject.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTraysEditProject.Name = "tsbTraysEditProject";
            this.tsbTraysEditProject.Size = new System.Drawing.Size(109, 22);
            this.tsbTraysEditProject.Text = "Project Settings";
            this.tsbTraysEditProject.Click += new System.EventHandler(this.tsbTraysEditProject_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTrayTemplateEditor
            // 
            this.tsbTrayTemplateEditor.Image = global::TagTool.Properties.Resources.page_edit;
            this.tsbTrayTemplateEditor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayTemplateEditor.Name = "tsbTrayTemplateEditor";
            this.tsbTrayTemplateEditor.Size = new System.Drawing.Size(110, 22);
            this.tsbTrayTemplateEditor.Text = "Template Editor";
            this.tsbTrayTemplateEditor.Click += new System.EventHandler(this.tsbTrayTemplateEditor_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(41, 22);
            this.toolStripLabel4.Text = "Mode:";
            // 
            // tsbTraysModeScan
            // 
            this.tsbTraysModeScan.Checked = true;
            this.tsbTraysModeScan.CheckOnClick = true;
            this.tsbTraysModeScan.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTraysModeScan.Image = ((System.Drawing.Image)(resources.GetObject("tsbTraysModeScan.Image")));
            this.tsbTraysModeScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTraysModeScan.Name = "tsbTraysModeScan";
            this.tsbTraysModeScan.Size = new System.Drawing.Size(52, 22);
            this.tsbTraysModeScan.Text = "Scan";
            this.tsbTraysModeScan.Click += new System.EventHandler(this.tsbTraysMode_Click);
            // 
            // tsbTraysModePrint
            // 
            this.tsbTraysModePrint.Checked = true;
            this.tsbTraysModePrint.CheckOnClick = true;
            this.tsbTraysModePrint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTraysModePrint.Image = ((System.Drawing.Image)(resources.GetObject("tsbTraysModePrint.Image")));
            this.tsbTraysModePrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTraysModePrint.Name = "tsbTraysModePrint";
            this.tsbTraysModePrint.Size = new System.Drawing.Size(52, 22);
            this.tsbTraysModePrint.Text = "Print";
            this.tsbTraysModePrint.Click += new System.EventHandler(this.tsbTraysMode_Click);
            // 
            // tsbTraysModeCheck
            // 
            this.tsbTraysModeCheck.Checked = true;
            this.tsbTraysModeCheck.CheckOnClick = true;
            this.tsbTraysModeCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbTraysModeCheck.Image = ((System.Drawing.Image)(resources.GetObject("tsbTraysModeCheck.Image")));
            this.tsbTraysModeCheck.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTraysModeCheck.Name = "tsbTraysModeCheck";
            this.tsbTraysModeCheck.Size = new System.Drawing.Size(60, 22);
            this.tsbTraysModeCheck.Text = "Check";
            this.tsbTraysModeCheck.Click += new System.EventHandler(this.tsbTraysMode_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbTrayScan
            // 
            this.tsbTrayScan.AutoSize = false;
            this.tsbTrayScan.BackColor = System.Drawing.Color.LightGreen;
            this.tsbTrayScan.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tsbTrayScan.Image = global::TagTool.Properties.Resources.control_play_blue;
            this.tsbTrayScan.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.tsbTrayScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTrayScan.Name = "tsbTrayScan";
            this.tsbTrayScan.Size = new System.Drawing.Size(70, 22);
            this.tsbTrayScan.Text = "&RUN";
            this.tsbTrayScan.Click += new System.EventHandler(this.tsbTrayScanNext_Click);
            // 
            // tpgTrayScanStatus
            // 
            this.tpgTrayScanStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tpgTrayScanStatus.Name = "tpgTrayScanStatus";
            this.tpgTrayScanStatus.Size = new System.Drawing.Size(100, 22);
            this.tpgTrayScanStatus.Visible = false;
            // 
            // tslTrayScanStatus
            // 
            this.tslTrayScanStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslTrayScanStatus.Name = "tslTrayScanStatus";
            this.tslTrayScanStatus.Size = new System.Drawing.Size(114, 22);
            this.tslTrayScanStatus.Text = "Please run tray scan.";
            // 
            // tpgChipFile
            // 
            this.tpgChipFile.Controls.Add(this.olvParticipants);
            this.tpgChipFile.Controls.Add(this.tstChipFile);
            this.tpgChipFile.ImageIndex = 2;
            this.tpgChipFile.Location = new System.Drawing.Point(4, 28);
            this.tpgChipFile.Name = "tpgChipFile";
            this.tpgChipFile.Padding = new System.Windows.Forms.Padding(3);
            this.tpgChipFile.Size = new System.Drawing.Size(1226, 602);
            this.tpgChipFile.TabIndex = 4;
            this.tpgChipFile.Tag = "";
            this.tpgChipFile.Text = "Participants";
            this.tpgChipFile.UseVisualStyleBackColor = true;
            // 
            // olvParticipants
            // 
            this.olvParticipants.AllColumns.Add(this.olcParticipantsTransponderId);
            this.olvParticipants.AllColumns.Add(this.olcParticipantsBibNumber);
            this.olvParticipants.AllColumns.Add(this.olcParticipantsField1);
            this.olvParticipants.AllColumns.Add(this.olcParticipantsField2);
            this.olvParticipants.AllColumns.Add(this.olcParticipantsField3);
            this.olvParticipants.AllColumns.Add(this.olcParticipantsField4);
            this.olvParticipants.AllowColumnReorder = true;
            this.olvParticipants.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.olvParticipants.CellEditEnterChangesRows = true;
            this.olvParticipants.CellEditTabChangesRows = true;
            this.olvParticipants.CellEditUseWholeCell = false;
            this.olvParticipants.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcParticipantsTransponderId,
            this.olcParticipantsBibNumber,
            this.olcParticipantsField1,
            this.olcParticipantsField2,
            this.olcParticipantsField3,
            this.olcParticipantsField4});
            this.olvParticipants.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvParticipants.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvParticipants.FullRowSelect = true;
            this.olvParticipants.HideSelection = false;
            this.olvParticipants.Location = new System.Drawing.Point(3, 28);
            this.olvParticipants.Name = "olvParticipants";
            this.olvParticipants.RowHeight = 20;
            this.olvParticipants.ShowGroups = false;
            this.olvParticipants.ShowItemCountOnGroups = true;
            this.olvParticipants.Size = new System.Drawing.Size(1220, 571);
            this.olvParticipants.SortGroupItemsByPrimaryColumn = false;
            this.olvParticipants.TabIndex = 5;
            this.olvParticipants.TintSortColumn = true;
            this.olvParticipants.UseAlternatingBackColors = true;
            this.olvParticipants.UseCompatibleStateImageBehavior = false;
            this.olvParticipants.UseFilterIndicator = true;
            this.olvParticipants.UseFiltering = true;
            this.olvParticipants.View = System.Windows.Forms.View.Details;
            this.olvParticipants.VirtualMode = true;
            this.olvParticipants.BeforeSorting += new System.EventHandler<BrightIdeasSoftware.BeforeSortingEventArgs>(this.olv_BeforeSorting);
            this.olvParticipants.CellEditFinished += new BrightIdeasSoftware.CellEditEventHandler(this.olvChipFile_CellEditFinished);
            this.olvParticipants.CellEditStarting += new BrightIdeasSoftware.CellEditEventHandler(this.olvChipFile_CellEditStarting);
            this.olvParticipants.FormatRow += new System.EventHandler<BrightIdeasSoftware.FormatRowEventArgs>(this.olvParticipants_FormatRow);
            this.olvParticipants.SelectedIndexChanged += new System.EventHandler(this.olvParticipants_SelectedIndexChanged);
            // 
            // olcParticipantsTransponderId
            // 
            this.olcParticipantsTransponderId.AutoCompleteEditor = false;
            this.olcParticipantsTransponderId.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsTransponderId.Tag = "transponderId";
            this.olcParticipantsTransponderId.Text = "Transponder ID";
            this.olcParticipantsTransponderId.Width = 100;
            // 
            // olcParticipantsBibNumber
            // 
            this.olcParticipantsBibNumber.AutoCompleteEditor = false;
            this.olcParticipantsBibNumber.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsBibNumber.Tag = "bib";
            this.olcParticipantsBibNumber.Text = "Bib";
            this.olcParticipantsBibNumber.Width = 80;
            // 
            // olcParticipantsField1
            // 
            this.olcParticipantsField1.AutoCompleteEditor = false;
            this.olcParticipantsField1.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsField1.Tag = "field1";
            this.olcParticipantsField1.Text = "Field 1";
            this.olcParticipantsField1.UseInitialLetterForGroup = true;
            this.olcParticipantsField1.Width = 180;
            // 
            // olcParticipantsField2
            // 
            this.olcParticipantsField2.AutoCompleteEditor = false;
            this.olcParticipantsField2.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsField2.Tag = "field2";
            this.olcParticipantsField2.Text = "Field 2";
            this.olcParticipantsField2.UseInitialLetterForGroup = true;
            this.olcParticipantsField2.Width = 180;
            // 
            // olcParticipantsField3
            // 
            this.olcParticipantsField3.AutoCompleteEditor = false;
            this.olcParticipantsField3.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsField3.Tag = "field3";
            this.olcParticipantsField3.Text = "Field 3";
            this.olcParticipantsField3.UseInitialLetterForGroup = true;
            this.olcParticipantsField3.Width = 180;
            // 
            // olcParticipantsField4
            // 
            this.olcParticipantsField4.AutoCompleteEditor = false;
            this.olcParticipantsField4.AutoCompleteEditorMode = System.Windows.Forms.AutoCompleteMode.None;
            this.olcParticipantsField4.Tag = "field4";
            this.olcParticipantsField4.Text = "Field 4";
            this.olcParticipantsField4.UseInitialLetterForGroup = true;
            this.olcParticipantsField4.Width = 180;
            // 
            // tstChipFile
            // 
            this.tstChipFile.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstChipFile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbChipFileClear,
            this.tsbChipFileExport,
            this.tslChipFileCount,
            this.toolStripSeparator1,
            this.tsbParticipantsLoad,
            this.tsbChipFileAdd,
            this.tsbChipFileRemove,
            this.tsbParticipantsEdit,
            this.toolStripSeparator8,
            this.tsbParticipantsTransponderIDs,
            this.tsbParticipantsStopReadingIds});
            this.tstChipFile.Location = new System.Drawing.Point(3, 3);
            this.tstChipFile.Name = "tstChipFile";
            this.tstChipFile.ShowItemToolTips = false;
            this.tstChipFile.Size = new System.Drawing.Size(1220, 25);
            this.tstChipFile.TabIndex = 4;
            // 
            // tsbChipFileClear
            // 
            this.tsbChipFileClear.Image = global::TagTool.Properties.Resources.page_white;
            this.tsbChipFileClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChipFileClear.Name = "tsbChipFileClear";
            this.tsbChipFileClear.Size = new System.Drawing.Size(54, 22);
            this.tsbChipFileClear.Text = "&Clear";
            this.tsbChipFileClear.Click += new System.EventHandler(this.tsbChipFileClear_Click);
            // 
            // tsbChipFileExport
            // 
            this.tsbChipFileExport.Image = global::TagTool.Properties.Resources.disk;
            this.tsbChipFileExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChipFileExport.Name = "tsbChipFileExport";
            this.tsbChipFileExport.Size = new System.Drawing.Size(69, 22);
            this.tsbChipFileExport.Tag = "Chip File";
            this.tsbChipFileExport.Text = "&Export...";
            this.tsbChipFileExport.Click += new System.EventHandler(this.tsbTagSave_Click);
            // 
            // tslChipFileCount
            // 
            this.tslChipFileCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tslChipFileCount.Name = "tslChipFileCount";
            this.tslChipFileCount.Size = new System.Drawing.Size(51, 22);
            this.tslChipFileCount.Text = "0 entries";
            this.tslChipFileCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbParticipantsLoad
            // 
            this.tsbParticipantsLoad.Image = global::TagTool.Properties.Resources.folder_page;
            this.tsbParticipantsLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbParticipantsLoad.Name = "tsbParticipantsLoad";
            this.tsbParticipantsLoad.Size = new System.Drawing.Size(53, 22);
            this.tsbParticipantsLoad.Tag = "Chip File";
            this.tsbParticipantsLoad.Text = "&Load";
            this.tsbParticipantsLoad.Click += new System.EventHandler(this.tsbParticipantsLoad_Click);
            // 
            // tsbChipFileAdd
            // 
            this.tsbChipFileAdd.Image = global::TagTool.Properties.Resources.page_add;
            this.tsbChipFileAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChipFileAdd.Name = "tsbChipFileAdd";
            this.tsbChipFileAdd.Size = new System.Drawing.Size(49, 22);
            this.tsbChipFileAdd.Text = "&Add";
            this.tsbChipFileAdd.Click += new System.EventHandler(this.tsbTagAddFromGenerator_Click);
            // 
            // tsbChipFileRemove
            // 
            this.tsbChipFileRemove.Image = global::TagTool.Properties.Resources.delete;
            this.tsbChipFileRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbChipFileRemove.Name = "tsbChipFileRemove";
            this.tsbChipFileRemove.Size = new System.Drawing.Size(70, 22);
            this.tsbChipFileRemove.Tag = "Chip File";
            this.tsbChipFileRemove.Text = "&Remove";
            this.tsbChipFileRemove.Click += new System.EventHandler(this.tsbChipFileRemove_Click);
            // 
            // tsbParticipantsEdit
            // 
            this.tsbParticipantsEdit.CheckOnClick = true;
            this.tsbParticipantsEdit.Image = global::TagTool.Properties.Resources.pencil;
            this.tsbParticipantsEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbParticipantsEdit.Name = "tsbParticipantsEdit";
            this.tsbParticipantsEdit.Size = new System.Drawing.Size(47, 22);
            this.tsbParticipantsEdit.Text = "Edit";
            this.tsbParticipantsEdit.Click += new System.EventHandler(this.tsbParticipantsEdit_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbParticipantsTransponderIDs
            // 
            this.tsbParticipantsTransponderIDs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbParticipantsTransponderIDs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbParticipantsReadIds,
            this.tsbParticipantsClearIds});
            this.tsbParticipantsTransponderIDs.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbParticipantsTransponderIDs.Name = "tsbParticipantsTransponderIDs";
            this.tsbParticipantsTransponderIDs.Size = new System.Drawing.Size(105, 22);
            this.tsbParticipantsTransponderIDs.Text = "Transponder IDs";
            // 
            // tsbParticipantsReadIds
            // 
            this.tsbParticipantsReadIds.Image = global::TagTool.Properties.Resources.drive_key;
            this.tsbParticipantsReadIds.Name = "tsbParticipantsReadIds";
            this.tsbParticipantsReadIds.Size = new System.Drawing.Size(182, 22);
            this.tsbParticipantsReadIds.Text = "&Get from Tag Reader";
            this.tsbParticipantsReadIds.Click += new System.EventHandler(this.tsbParticipantsReadIds_Click);
            // 
            // tsbParticipantsClearIds
            // 
            this.tsbParticipantsClearIds.Image = global::TagTool.Properties.Resources.bin;
            this.tsbParticipantsClearIds.Name = "tsbParticipantsClearIds";
            this.tsbParticipantsClearIds.Size = new System.Drawing.Size(182, 22);
            this.tsbParticipantsClearIds.Text = "&Clear ID Column";
            this.tsbParticipantsClearIds.Click += new System.EventHandler(this.tsbParticipantsClearIds_Click);
            // 
            // tsbParticipantsStopReadingIds
            // 
            this.tsbParticipantsStopReadingIds.Image = global::TagTool.Properties.Resources.control_stop;
            this.tsbParticipantsStopReadingIds.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbParticipantsStopReadingIds.Name = "tsbParticipantsStopReadingIds";
            this.tsbParticipantsStopReadingIds.Size = new System.Drawing.Size(116, 22);
            this.tsbParticipantsStopReadingIds.Text = "&Stop Reading IDs";
            this.tsbParticipantsStopReadingIds.Visible = false;
            this.tsbParticipantsStopReadingIds.Click += new System.EventHandler(this.tsbParticipantsStopReadingIds_Click);
            // 
            // tpgOutput
            // 
            this.tpgOutput.Controls.Add(this.spcOutputs);
            this.tpgOutput.Controls.Add(this.toolStrip1);
            this.tpgOutput.ImageIndex = 4;
            this.tpgOutput.Location = new System.Drawing.Point(4, 28);
            this.tpgOutput.Name = "tpgOutput";
            this.tpgOutput.Padding = new System.Windows.Forms.Padding(3);
            this.tpgOutput.Size = new System.Drawing.Size(1226, 602);
            this.tpgOutput.TabIndex = 5;
            this.tpgOutput.Tag = "";
            this.tpgOutput.Text = "Output";
            this.tpgOutput.UseVisualStyleBackColor = true;
            // 
            // spcOutputs
            // 
            this.spcOutputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcOutputs.Location = new System.Drawing.Point(3, 28);
            this.spcOutputs.Margin = new System.Windows.Forms.Padding(2);
            this.spcOutputs.Name = "spcOutputs";
            // 
            // spcOutputs.Panel1
            // 
            this.spcOutputs.Panel1.Controls.Add(this.olvOutputs);
            // 
            // spcOutputs.Panel2
            // 
            this.spcOutputs.Panel2.Controls.Add(this.gbxOutputDetails);
            this.spcOutputs.Size = new System.Drawing.Size(1220, 571);
            this.spcOutputs.SplitterDistance = 769;
            this.spcOutputs.SplitterWidth = 3;
            this.spcOutputs.TabIndex = 28;
            // 
            // olvOutputs
            // 
            this.olvOutputs.AllColumns.Add(this.olcOutputName);
            this.olvOutputs.AllColumns.Add(this.olcOutputFormat);
            this.olvOutputs.AllColumns.Add(this.olcOutputDestination);
            this.olvOutputs.AllColumns.Add(this.olcOutputLinesWaiting);
            this.olvOutputs.AllColumns.Add(this.olcOutputLinesSession);
            this.olvOutputs.AllColumns.Add(this.olcOutputLinesTotal);
            this.olvOutputs.AllColumns.Add(this.olcOutputStatus);
            this.olvOutputs.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.olvOutputs.CellEditUseWholeCell = false;
            this.olvOutputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcOutputName,
            this.olcOutputFormat,
            this.olcOutputDestination,
            this.olcOutputLinesWaiting,
            this.olcOutputLinesSession,
            this.olcOutputLinesTotal,
            this.olcOutputStatus});
            this.olvOutputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvOutputs.FullRowSelect = true;
            this.olvOutputs.HideSelection = false;
            this.olvOutputs.Location = new System.Drawing.Point(0, 0);
            this.olvOutputs.Name = "olvOutputs";
            this.olvOutputs.RowHeight = 20;
            this.olvOutputs.ShowFilterMenuOnRightClick = false;
            this.olvOutputs.ShowGroups = false;
            this.olvOutputs.ShowImagesOnSubItems = true;
            this.olvOutputs.ShowItemToolTips = true;
            this.olvOutputs.Size = new System.Drawing.Size(769, 571);
            this.olvOutputs.SmallImageList = this.imlOutputs;
            this.olvOutputs.SortGroupItemsByPrimaryColumn = false;
            this.olvOutputs.TabIndex = 23;
            this.olvOutputs.TintSortColumn = true;
            this.olvOutputs.UseAlternatingBackColors = true;
            this.olvOutputs.UseCompatibleStateImageBehavior = false;
            this.olvOutputs.UseFilterIndicator = true;
            this.olvOutputs.UseFiltering = true;
            this.olvOutputs.UseHotControls = false;
            this.olvOutputs.View = System.Windows.Forms.View.Details;
            this.olvOutputs.VirtualMode = true;
            this.olvOutputs.FormatRow += new System.EventHandler<BrightIdeasSoftware.FormatRowEventArgs>(this.olvOutputs_FormatRow);
            this.olvOutputs.SelectedIndexChanged += new System.EventHandler(this.olvList_SelectedIndexChanged);
            // 
            // olcOutputName
            // 
            this.olcOutputName.Text = "Name";
            this.olcOutputName.Width = 120;
            // 
            // olcOutputFormat
            // 
            this.olcOutputFormat.Text = "Data Format";
            this.olcOutputFormat.Width = 180;
            // 
            // olcOutputDestination
            // 
            this.olcOutputDestination.Text = "Last Destination";
            this.olcOutputDestination.Width = 180;
            // 
            // olcOutputLinesWaiting
            // 
            this.olcOutputLinesWaiting.Text = "Waiting";
            this.olcOutputLinesWaiting.Width = 50;
            // 
            // olcOutputLinesSession
            // 
            this.olcOutputLinesSession.Groupable = false;
            this.olcOutputLinesSession.Text = "Done";
            this.olcOutputLinesSession.Width = 50;
            // 
            // olcOutputLinesTotal
            // 
            this.olcOutputLinesTotal.AspectToStringFormat = "{0}";
            this.olcOutputLinesTotal.Groupable = false;
            this.olcOutputLinesTotal.Text = "Total";
            this.olcOutputLinesTotal.Width = 50;
            // 
            // olcOutputStatus
            // 
            this.olcOutputStatus.FillsFreeSpace = true;
            this.olcOutputStatus.Text = "Status";
            this.olcOutputStatus.Width = 180;
            // 
            // gbxOutputDetails
            // 
            this.gbxOutputDetails.Controls.Add(this.plvOutputDetails);
            this.gbxOutputDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxOutputDetails.Location = new System.Drawing.Point(0, 0);
            this.gbxOutputDetails.Name = "gbxOutputDetails";
            this.gbxOutputDetails.Size = new System.Drawing.Size(448, 571);
            this.gbxOutputDetails.TabIndex = 1;
            this.gbxOutputDetails.TabStop = false;
            this.gbxOutputDetails.Text = "Output Settings";
            // 
            // plvOutputDetails
            // 
            this.plvOutputDetails.AlwaysApplyChanges = true;
            this.plvOutputDetails.BackColor = System.Drawing.SystemColors.Window;
            this.plvOutputDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plvOutputDetails.Editable = true;
            this.plvOutputDetails.ImmediatelyApplyControlChanges = true;
            this.plvOutputDetails.Location = new System.Drawing.Point(3, 16);
            this.plvOutputDetails.Margin = new System.Windows.Forms.Padding(4);
            this.plvOutputDetails.Name = "plvOutputDetails";
            this.plvOutputDetails.NameColumnBackColor = System.Drawing.Color.WhiteSmoke;
            this.plvOutputDetails.PropertyChangedColor = System.Drawing.Color.Red;
            this.plvOutputDetails.PropertyDifferingColor = System.Drawing.Color.Gray;
            this.plvOutputDetails.SelectedObject = null;
            this.plvOutputDetails.SelectedObjects = null;
            this.plvOutputDetails.Size = new System.Drawing.Size(442, 552);
            this.plvOutputDetails.TabIndex = 0;
            this.plvOutputDetails.ChangesApplied += new System.EventHandler(this.plvOutputDetails_ChangesApplied);
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbOutputAdd,
            this.tsbOutputRemove,
            this.toolStripSeparator2,
            this.tsbOutputEnable,
            this.tsbOutputDisable});
            this.toolStrip1.Location = new System.Drawing.Point(3, 3);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.ShowItemToolTips = false;
            this.toolStrip1.Size = new System.Drawing.Size(1220, 25);
            this.toolStrip1.TabIndex = 22;
            // 
            // tsbOutputAdd
            // 
            this.tsbOutputAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiOutputAddKeyboard,
            this.tmiOutputAddFile,
            this.tmiOutputAddHttp});
            this.tsbOutputAdd.Image = global::TagTool.Properties.Resources.lightning_add;
            this.tsbOutputAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOutputAdd.Name = "tsbOutputAdd";
            this.tsbOutputAdd.Size = new System.Drawing.Size(99, 22);
            this.tsbOutputAdd.Text = "&Add Output";
            // 
            // tmiOutputAddKeyboard
            // 
            this.tmiOutputAddKeyboard.Image = global::TagTool.Properties.Resources.keyboard;
            this.tmiOutputAddKeyboard.Name = "tmiOutputAddKeyboard";
            this.tmiOutputAddKeyboard.Size = new System.Drawing.Size(161, 22);
            this.tmiOutputAddKeyboard.Text = "Virtual Keyboard";
            this.tmiOutputAddKeyboard.Click += new System.EventHandler(this.tmiOutputAdd_Click);
            // 
            // tmiOutputAddFile
            // 
            this.tmiOutputAddFile.Image = global::TagTool.Properties.Resources.page;
            this.tmiOutputAddFile.Name = "tmiOutputAddFile";
            this.tmiOutputAddFile.Size = new System.Drawing.Size(161, 22);
            this.tmiOutputAddFile.Text = "File";
            this.tmiOutputAddFile.Click += new System.EventHandler(this.tmiOutputAdd_Click);
            // 
            // tmiOutputAddHttp
            // 
            this.tmiOutputAddHttp.Image = global::TagTool.Properties.Resources.world;
            this.tmiOutputAddHttp.Name = "tmiOutputAddHttp";
            this.tmiOutputAddHttp.Size = new System.Drawing.Size(161, 22);
            this.tmiOutputAddHttp.Text = "HTTP Request";
            this.tmiOutputAddHttp.Click += new System.EventHandler(this.tmiOutputAdd_Click);
            // 
            // tsbOutputRemove
            // 
            this.tsbOutputRemove.Image = global::TagTool.Properties.Resources.lightning_delete;
            this.tsbOutputRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOutputRemove.Name = "tsbOutputRemove";
            this.tsbOutputRemove.Size = new System.Drawing.Size(70, 22);
            this.tsbOutputRemove.Text = "Remove";
            this.tsbOutputRemove.Click += new System.EventHandler(this.tsbOutputRemove_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbOutputEnable
            // 
            this.tsbOutputEnable.Image = global::TagTool.Properties.Resources.control_play_blue;
            this.tsbOutputEnable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOutputEnable.Name = "tsbOutputEnable";
            this.tsbOutputEnable.Size = new System.Drawing.Size(62, 22);
            this.tsbOutputEnable.Text = "Enable";
            this.tsbOutputEnable.Click += new System.EventHandler(this.tsbOutputEnableDisable_Click);
            // 
            // tsbOutputDisable
            // 
            this.tsbOutputDisable.Image = global::TagTool.Properties.Resources.control_pause;
            this.tsbOutputDisable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbOutputDisable.Name = "tsbOutputDisable";
            this.tsbOutputDisable.Size = new System.Drawing.Size(65, 22);
            this.tsbOutputDisable.Text = "Disable";
            this.tsbOutputDisable.Click += new System.EventHandler(this.tsbOutputEnableDisable_Click);
            // 
            // tpgDevices
            // 
            this.tpgDevices.AutoScroll = true;
            this.tpgDevices.Controls.Add(this.spcDevices);
            this.tpgDevices.Controls.Add(this.tstDevices);
            this.tpgDevices.ImageIndex = 5;
            this.tpgDevices.Location = new System.Drawing.Point(4, 28);
            this.tpgDevices.Name = "tpgDevices";
            this.tpgDevices.Padding = new System.Windows.Forms.Padding(3);
            this.tpgDevices.Size = new System.Drawing.Size(1226, 583);
            this.tpgDevices.TabIndex = 2;
            this.tpgDevices.Tag = "";
            this.tpgDevices.Text = "Devices";
            this.tpgDevices.UseVisualStyleBackColor = true;
            // 
            // spcDevices
            // 
            this.spcDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spcDevices.Location = new System.Drawing.Point(3, 28);
            this.spcDevices.Name = "spcDevices";
            // 
            // spcDevices.Panel1
            // 
            this.spcDevices.Panel1.Controls.Add(this.olvDevices);
            // 
            // spcDevices.Panel2
            // 
            this.spcDevices.Panel2.Controls.Add(this.gbxReaderDetails);
            this.spcDevices.Size = new System.Drawing.Size(1220, 552);
            this.spcDevices.SplitterDistance = 836;
            this.spcDevices.TabIndex = 22;
            // 
            // olvDevices
            // 
            this.olvDevices.AllColumns.Add(this.olcDevicesName);
            this.olvDevices.AllColumns.Add(this.olcDeviceId);
            this.olvDevices.AllColumns.Add(this.olcDevicesState);
            this.olvDevices.AllColumns.Add(this.olcDevicesFirmware);
            this.olvDevices.AllColumns.Add(this.olcDevicesBattery);
            this.olvDevices.AllColumns.Add(this.olcDevicesChannel);
            this.olvDevices.AllColumns.Add(this.olcDevicesDbm);
            this.olvDevices.AllColumns.Add(this.olcDevicesCustomerID);
            this.olvDevices.AllColumns.Add(this.olcDevicesDetections);
            this.olvDevices.CellEditUseWholeCell = false;
            this.olvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcDevicesName,
            this.olcDeviceId,
            this.olcDevicesState,
            this.olcDevicesFirmware,
            this.olcDevicesBattery,
            this.olcDevicesChannel,
            this.olcDevicesDbm,
            this.olcDevicesCustomerID,
            this.olcDevicesDetections});
            this.olvDevices.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvDevices.EmptyListMsg = "No devices connected!";
            this.olvDevices.FullRowSelect = true;
            this.olvDevices.HideSelection = false;
            this.olvDevices.Location = new System.Drawing.Point(0, 0);
            this.olvDevices.Name = "olvDevices";
            this.olvDevices.RowHeight = 32;
            this.olvDevices.ShowGroups = false;
            this.olvDevices.ShowImagesOnSubItems = true;
            this.olvDevices.ShowItemCountOnGroups = true;
            this.olvDevices.Size = new System.Drawing.Size(836, 552);
            this.olvDevices.SmallImageList = this.imlReadersSmall;
            this.olvDevices.SortGroupItemsByPrimaryColumn = false;
            this.olvDevices.TabIndex = 21;
            this.olvDevices.UseCellFormatEvents = true;
            this.olvDevices.UseCompatibleStateImageBehavior = false;
            this.olvDevices.View = System.Windows.Forms.View.Details;
            this.olvDevices.VirtualMode = true;
            this.olvDevices.AboutToCreateGroups += new System.EventHandler<BrightIdeasSoftware.CreateGroupsEventArgs>(this.olvDevices_AboutToCreateGroups);
            this.olvDevices.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.olvDevices_FormatCell);
            this.olvDevices.GroupTaskClicked += new System.EventHandler<BrightIdeasSoftware.GroupTaskClickedEventArgs>(this.olvDevices_GroupTaskClicked);
            this.olvDevices.SelectedIndexChanged += new System.EventHandler(this.olvList_SelectedIndexChanged);
            // 
            // olcDevicesName
            // 
            this.olcDevicesName.IsEditable = false;
            this.olcDevicesName.Text = "Device";
            this.olcDevicesName.Width = 150;
            // 
            // olcDeviceId
            // 
            this.olcDeviceId.Text = "Device ID";
            this.olcDeviceId.Width = 75;
            // 
            // olcDevicesState
            // 
            this.olcDevicesState.Text = "Status";
            this.olcDevicesState.Width = 210;
            this.olcDevicesState.WordWrap = true;
            // 
            // olcDevicesFirmware
            // 
            this.olcDevicesFirmware.Text = "Firmware";
            this.olcDevicesFirmware.WordWrap = true;
            // 
            // olcDevicesBattery
            // 
            this.olcDevicesBattery.Text = "Battery";
            this.olcDevicesBattery.Width = 50;
            // 
            // olcDevicesChannel
            // 
            this.olcDevicesChannel.Text = "Ch#";
            this.olcDevicesChannel.Width = 35;
            // 
            // olcDevicesDbm
            // 
            this.olcDevicesDbm.Text = "dBm";
            this.olcDevicesDbm.Width = 40;
            // 
            // olcDevicesCustomerID
            // 
            this.olcDevicesCustomerID.Text = "Customer ID";
            this.olcDevicesCustomerID.Width = 70;
            this.olcDevicesCustomerID.WordWrap = true;
            // 
            // olcDevicesDetections
            // 
            this.olcDevicesDetections.Text = "Detections";
            this.olcDevicesDetections.Width = 87;
            this.olcDevicesDetections.WordWrap = true;
            // 
            // imlReadersSmall
            // 
            this.imlReadersSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlReadersSmall.ImageStream")));
            this.imlReadersSmall.TransparentColor = System.Drawing.Color.White;
            this.imlReadersSmall.Images.SetKeyName(0, "RD200");
            this.imlReadersSmall.Images.SetKeyName(1, "HTWR01");
            this.imlReadersSmall.Images.SetKeyName(2, "UsbTimingBox");
            this.imlReadersSmall.Images.SetKeyName(3, "ManagementBox");
            this.imlReadersSmall.Images.SetKeyName(4, "ActiveUnknown");
            this.imlReadersSmall.Images.SetKeyName(5, "NotPresent");
            this.imlReadersSmall.Images.SetKeyName(6, "Connected");
            this.imlReadersSmall.Images.SetKeyName(7, "Disconnected");
            this.imlReadersSmall.Images.SetKeyName(8, "Error");
            this.imlReadersSmall.Images.SetKeyName(9, "Initializing");
            this.imlReadersSmall.Images.SetKeyName(10, "Waiting");
            this.imlReadersSmall.Images.SetKeyName(11, "Updating");
            this.imlReadersSmall.Images.SetKeyName(12, "Trackbox");
            this.imlReadersSmall.Images.SetKeyName(13, "ActiveTrackbox");
            this.imlReadersSmall.Images.SetKeyName(14, "PassiveTrackbox");
            // 
            // gbxReaderDetails
            // 
            this.gbxReaderDetails.Controls.Add(this.plvDeviceDetails);
            this.gbxReaderDetails.Controls.Add(this.panel1);
            this.gbxReaderDetails.Controls.Add(this.tstDeviceDetails);
            this.gbxReaderDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxReaderDetails.Location = new System.Drawing.Point(0, 0);
            this.gbxReaderDetails.Name = "gbxReaderDetails";
            this.gbxReaderDetails.Size = new System.Drawing.Size(380, 552);
            this.gbxReaderDetails.TabIndex = 20;
            this.gbxReaderDetails.TabStop = false;
            this.gbxReaderDetails.Text = "Device Details";
            // 
            // plvDeviceDetails
            // 
            this.plvDeviceDetails.BackColor = System.Drawing.SystemColors.Window;
            this.plvDeviceDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plvDeviceDetails.Editable = true;
            this.plvDeviceDetails.Location = new System.Drawing.Point(3, 126);
            this.plvDeviceDetails.Margin = new System.Windows.Forms.Padding(4);
            this.plvDeviceDetails.Name = "plvDeviceDetails";
            this.plvDeviceDetails.NameColumnBackColor = System.Drawing.Color.WhiteSmoke;
            this.plvDeviceDetails.PropertyChangedColor = System.Drawing.Color.Red;
            this.plvDeviceDetails.PropertyDifferingColor = System.Drawing.Color.Gray;
            this.plvDeviceDetails.SelectedObject = null;
            this.plvDeviceDetails.SelectedObjects = null;
            this.plvDeviceDetails.Size = new System.Drawing.Size(374, 423);
            this.plvDeviceDetails.TabIndex = 31;
            this.plvDeviceDetails.ChangesRetrieving += new System.EventHandler<ChangesEventArgs>(this.plvSettingsDevice_ChangesRetrieving);
            this.plvDeviceDetails.ChangesApplying += new System.EventHandler<ChangesEventArgs>(this.plvSettingsDevice_ChangesApplying);
            this.plvDeviceDetails.Error += new System.EventHandler<ExceptionEventArgs>(this.plvSettingsDevice_Error);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pgbDeviceProgress);
            this.panel1.Controls.Add(this.tbxDeviceStatus);
            this.panel1.Controls.Add(this.pbxDeviceImage);
            this.panel1.Controls.Add(this.lblDeviceName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 41);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(374, 85);
            this.panel1.TabIndex = 28;
            // 
            // pgbDeviceProgress
            // 
            this.pgbDeviceProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pgbDeviceProgress.Location = new System.Drawing.Point(89, 23);
            this.pgbDeviceProgress.Name = "pgbDeviceProgress";
            this.pgbDeviceProgress.Size = new System.Drawing.Size(270, 12);
            this.pgbDeviceProgress.TabIndex = 20;
            this.pgbDeviceProgress.Visible = false;
            // 
            // tbxDeviceStatus
            // 
            this.tbxDeviceStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxDeviceStatus.BackColor = System.Drawing.SystemColors.Window;
            this.tbxDeviceStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxDeviceStatus.ForeColor = System.Drawing.SystemColors.WindowText;
            this.tbxDeviceStatus.Location = new System.Drawing.Point(89, 40);
            this.tbxDeviceStatus.Multiline = true;
            this.tbxDeviceStatus.Name = "tbxDeviceStatus";
            this.tbxDeviceStatus.ReadOnly = true;
            this.tbxDeviceStatus.Size = new System.Drawing.Size(270, 42);
            this.tbxDeviceStatus.TabIndex = 19;
            // 
            // pbxDeviceImage
            // 
            this.pbxDeviceImage.Location = new System.Drawing.Point(0, 6);
            this.pbxDeviceImage.Name = "pbxDeviceImage";
            this.pbxDeviceImage.Size = new System.Drawing.Size(80, 70);
            this.pbxDeviceImage.TabIndex = 17;
            this.pbxDeviceImage.TabStop = false;
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeviceName.Location = new System.Drawing.Point(86, 6);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(39, 13);
            this.lblDeviceName.TabIndex = 18;
            this.lblDeviceName.Text = "Name";
            // 
            // tstDeviceDetails
            // 
            this.tstDeviceDetails.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbDeviceConnect,
            this.tsbDeviceReset,
            this.tsbDeviceShutdown,
            this.tsbDeviceFlash,
            this.tsbDeviceTest,
            this.tsbDeviceSep,
            this.tsbDeviceAdvanced,
            this.tsbDeviceConsole});
            this.tstDeviceDetails.Location = new System.Drawing.Point(3, 16);
            this.tstDeviceDetails.Name = "tstDeviceDetails";
            this.tstDeviceDetails.Size = new System.Drawing.Size(374, 25);
            this.tstDeviceDetails.TabIndex = 30;
            this.tstDeviceDetails.Text = "toolStrip2";
            // 
            // tsbDeviceConnect
            // 
            this.tsbDeviceConnect.Image = global::TagTool.Properties.Resources.link;
            this.tsbDeviceConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceConnect.Name = "tsbDeviceConnect";
            this.tsbDeviceConnect.Size = new System.Drawing.Size(72, 22);
            this.tsbDeviceConnect.Text = "&Connect";
            this.tsbDeviceConnect.Click += new System.EventHandler(this.tsbDeviceConnect_Click);
            // 
            // tsbDeviceReset
            // 
            this.tsbDeviceReset.Image = global::TagTool.Properties.Resources.drive_key;
            this.tsbDeviceReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceReset.Name = "tsbDeviceReset";
            this.tsbDeviceReset.Size = new System.Drawing.Size(55, 22);
            this.tsbDeviceReset.Text = "&Reset";
            this.tsbDeviceReset.Click += new System.EventHandler(this.tsbDeviceReset_Click);
            // 
            // tsbDeviceShutdown
            // 
            this.tsbDeviceShutdown.Image = global::TagTool.Properties.Resources.control_stop;
            this.tsbDeviceShutdown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceShutdown.Name = "tsbDeviceShutdown";
            this.tsbDeviceShutdown.Size = new System.Drawing.Size(81, 22);
            this.tsbDeviceShutdown.Text = "&Shutdown";
            this.tsbDeviceShutdown.Click += new System.EventHandler(this.tsbDeviceShutdown_Click);
            // 
            // tsbDeviceFlash
            // 
            this.tsbDeviceFlash.Image = global::TagTool.Properties.Resources.drive_go;
            this.tsbDeviceFlash.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceFlash.Name = "tsbDeviceFlash";
            this.tsbDeviceFlash.Size = new System.Drawing.Size(65, 22);
            this.tsbDeviceFlash.Text = "&Update";
            this.tsbDeviceFlash.Click += new System.EventHandler(this.tsbDeviceFlash_Click);
            // 
            // tsbDeviceTest
            // 
            this.tsbDeviceTest.Image = global::TagTool.Properties.Resources.drive_magnify;
            this.tsbDeviceTest.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceTest.Name = "tsbDeviceTest";
            this.tsbDeviceTest.Size = new System.Drawing.Size(48, 22);
            this.tsbDeviceTest.Text = "&Test";
            this.tsbDeviceTest.Click += new System.EventHandler(this.tsbDeviceTest_Click);
            // 
            // tsbDeviceSep
            // 
            this.tsbDeviceSep.Name = "tsbDeviceSep";
            this.tsbDeviceSep.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDeviceAdvanced
            // 
            this.tsbDeviceAdvanced.CheckOnClick = true;
            this.tsbDeviceAdvanced.Image = global::TagTool.Properties.Resources.ruby;
            this.tsbDeviceAdvanced.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceAdvanced.Name = "tsbDeviceAdvanced";
            this.tsbDeviceAdvanced.Size = new System.Drawing.Size(80, 20);
            this.tsbDeviceAdvanced.Text = "Advanced";
            this.tsbDeviceAdvanced.CheckedChanged += new System.EventHandler(this.tsbDeviceAdvanced_CheckedChanged);
            this.tsbDeviceAdvanced.Click += new System.EventHandler(this.tsbDeviceAdvanced_Click);
            // 
            // tsbDeviceConsole
            // 
            this.tsbDeviceConsole.Image = global::TagTool.Properties.Resources.application_xp_terminal;
            this.tsbDeviceConsole.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeviceConsole.Name = "tsbDeviceConsole";
            this.tsbDeviceConsole.Size = new System.Drawing.Size(70, 20);
            this.tsbDeviceConsole.Text = "Console";
            this.tsbDeviceConsole.Click += new System.EventHandler(this.tsbDeviceConsole_Click);
            // 
            // tstDevices
            // 
            this.tstDevices.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tstDevices.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator7,
            this.tsbReaderAutoConnect,
            this.tsbDevicesClear,
            this.tsbDevicesSep,
            this.tsbDevicesWirelessScan,
            this.tsbDevicePackFirmware,
            this.tsbDevicesWirelessAbort,
            this.toolStripSeparator15,
            this.tscDevicesWirelessInterface,
            this.toolStripLabel5});
            this.tstDevices.Location = new System.Drawing.Point(3, 3);
            this.tstDevices.Name = "tstDevices";
            this.tstDevices.ShowItemToolTips = false;
            this.tstDevices.Size = new System.Drawing.Size(1220, 25);
            this.tstDevices.TabIndex = 1;
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbReaderAutoConnect
            // 
            this.tsbReaderAutoConnect.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbReaderAutoConnect.Checked = true;
            this.tsbReaderAutoConnect.CheckOnClick = true;
            this.tsbReaderAutoConnect.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsbReaderAutoConnect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbReaderAutoConnect.Name = "tsbReaderAutoConnect";
            this.tsbReaderAutoConnect.Size = new System.Drawing.Size(85, 22);
            this.tsbReaderAutoConnect.Text = "&Auto Connect";
            this.tsbReaderAutoConnect.CheckedChanged += new System.EventHandler(this.tsbReaderAutoConnect_CheckedChanged);
            // 
            // tsbDevicesClear
            // 
            this.tsbDevicesClear.Image = global::TagTool.Properties.Resources.page_white;
            this.tsbDevicesClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDevicesClear.Name = "tsbDevicesClear";
            this.tsbDevicesClear.Size = new System.Drawing.Size(137, 22);
            this.tsbDevicesClear.Text = "&Clear Absent Devices";
            this.tsbDevicesClear.Click += new System.EventHandler(this.tsbDevicesClear_Click);
            // 
            // tsbDevicesSep
            // 
            this.tsbDevicesSep.Name = "tsbDevicesSep";
            this.tsbDevicesSep.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbDevicesWirelessScan
            // 
            this.tsbDevicesWirelessScan.Image = global::TagTool.Properties.Resources.transmit;
            this.tsbDevicesWirelessScan.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDevicesWirelessScan.Name = "tsbDevicesWirelessScan";
            this.tsbDevicesWirelessScan.Size = new System.Drawing.Size(141, 22);
            this.tsbDevicesWirelessScan.Text = "&Scan Wireless Devices";
            this.tsbDevicesWirelessScan.Click += new System.EventHandler(this.tsbDevicesWirelessScan_Click);
            // 
            // tsbDevicePackFirmware
            // 
            this.tsbDevicePackFirmware.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbDevicePackFirmware.Image = global::TagTool.Properties.Resources.package_go;
            this.tsbDevicePackFirmware.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDevicePackFirmware.Name = "tsbDevicePackFirmware";
            this.tsbDevicePackFirmware.Size = new System.Drawing.Size(104, 22);
            this.tsbDevicePackFirmware.Text = "Pack Firmware";
            this.tsbDevicePackFirmware.Visible = false;
            this.tsbDevicePackFirmware.Click += new System.EventHandler(this.tsbDevicePackFirmware_Click);
            // 
            // tsbDevicesWirelessAbort
            // 
            this.tsbDevicesWirelessAbort.Image = global::TagTool.Properties.Resources.stop;
            this.tsbDevicesWirelessAbort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDevicesWirelessAbort.Name = "tsbDevicesWirelessAbort";
            this.tsbDevicesWirelessAbort.Size = new System.Drawing.Size(147, 22);
            this.tsbDevicesWirelessAbort.Text = "Abort Communication";
            this.tsbDevicesWirelessAbort.Visible = false;
            this.tsbDevicesWirelessAbort.Click += new System.EventHandler(this.tsbDevicesWirelessAbort_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Size = new System.Drawing.Size(6, 25);
            // 
            // tscDevicesWirelessInterface
            // 
            this.tscDevicesWirelessInterface.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tscDevicesWirelessInterface.BackColor = System.Drawing.SystemColors.Control;
            this.tscDevicesWirelessInterface.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscDevicesWirelessInterface.Name = "tscDevicesWirelessInterface";
            this.tscDevicesWirelessInterface.Size = new System.Drawing.Size(180, 25);
            this.tscDevicesWirelessInterface.SelectedIndexChanged += new System.EventHandler(this.tscDevicesWirelessInterface_SelectedIndexChanged);
            // 
            // toolStripLabel5
            // 
            this.toolStripLabel5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel5.Name = "toolStripLabel5";
            this.toolStripLabel5.Size = new System.Drawing.Size(102, 22);
            this.toolStripLabel5.Text = "Wireless Interface:";
            // 
            // tpgSettings
            // 
            this.tpgSettings.AutoScroll = true;
            this.tpgSettings.Controls.Add(this.plvSettings);
            this.tpgSettings.ImageIndex = 6;
            this.tpgSettings.Location = new System.Drawing.Point(4, 28);
            this.tpgSettings.Name = "tpgSettings";
            this.tpgSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tpgSettings.Size = new System.Drawing.Size(1226, 602);
            this.tpgSettings.TabIndex = 1;
            this.tpgSettings.Tag = "";
            this.tpgSettings.Text = "Settings";
            this.tpgSettings.UseVisualStyleBackColor = true;
            // 
            // plvSettings
            // 
            this.plvSettings.AlwaysApplyChanges = true;
            this.plvSettings.AutoResizeColumns = true;
            this.plvSettings.BackColor = System.Drawing.SystemColors.Window;
            this.plvSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plvSettings.Editable = true;
            this.plvSettings.Location = new System.Drawing.Point(3, 3);
            this.plvSettings.Name = "plvSettings";
            this.plvSettings.NameColumnBackColor = System.Drawing.Color.WhiteSmoke;
            this.plvSettings.PropertyChangedColor = System.Drawing.Color.Red;
            this.plvSettings.PropertyDifferingColor = System.Drawing.Color.Gray;
            this.plvSettings.SelectedObject = null;
            this.plvSettings.SelectedObjects = null;
            this.plvSettings.ShowDescriptionColumn = true;
            this.plvSettings.Size = new System.Drawing.Size(1220, 596);
            this.plvSettings.TabIndex = 1;
            // 
            // imlReaderStatus
            // 
            this.imlReaderStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlReaderStatus.ImageStream")));
            this.imlReaderStatus.TransparentColor = System.Drawing.Color.White;
            this.imlReaderStatus.Images.SetKeyName(0, "Connected");
            this.imlReaderStatus.Images.SetKeyName(1, "Disconnected");
            this.imlReaderStatus.Images.SetKeyName(2, "Initializing");
            this.imlReaderStatus.Images.SetKeyName(3, "Updating");
            this.imlReaderStatus.Images.SetKeyName(4, "Error");
            // 
            // imlSort
            // 
            this.imlSort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlSort.ImageStream")));
            this.imlSort.TransparentColor = System.Drawing.Color.Transparent;
            this.imlSort.Images.SetKeyName(0, "Ascending");
            this.imlSort.Images.SetKeyName(1, "Descending");
            this.imlSort.Images.SetKeyName(2, "Yes");
            this.imlSort.Images.SetKeyName(3, "No");
            // 
            // tmrAutoConnect
            // 
            this.tmrAutoConnect.Interval = 2000;
            this.tmrAutoConnect.Tick += new System.EventHandler(this.tmrAutoConnect_Tick);
            // 
            // tmrHardwareChanged
            // 
            this.tmrHardwareChanged.Interval = 500;
            this.tmrHardwareChanged.Tick += new System.EventHandler(this.tmrHardwareChanged_Tick);
            // 
            // sfdTagFile
            // 
            this.sfdTagFile.FileOk += new System.ComponentModel.CancelEventHandler(this.osfdTagFile_FileOk);
            // 
            // imlReaders
            // 
            this.imlReaders.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlReaders.ImageStream")));
            this.imlReaders.TransparentColor = System.Drawing.Color.Transparent;
            this.imlReaders.Images.SetKeyName(0, "RD200");
            this.imlReaders.Images.SetKeyName(1, "HTWR01");
            this.imlReaders.Images.SetKeyName(2, "UsbTimingBox");
            this.imlReaders.Images.SetKeyName(3, "ManagementBox");
            this.imlReaders.Images.SetKeyName(4, "ActiveUnknown");
            this.imlReaders.Images.SetKeyName(5, "Trackbox");
            this.imlReaders.Images.SetKeyName(6, "PassiveTrackbox");
            this.imlReaders.Images.SetKeyName(7, "ActiveTrackBox");
            // 
            // tmrStartDelay
            // 
            this.tmrStartDelay.Interval = 2000;
            this.tmrStartDelay.Tick += new System.EventHandler(this.tmrStartDelay_Tick);
            // 
            // tmrReadReaderSettings
            // 
            this.tmrReadReaderSettings.Interval = 1000;
            this.tmrReadReaderSettings.Tick += new System.EventHandler(this.tmrReadReaderSettings_Tick);
            // 
            // ofdTagFile
            // 
            this.ofdTagFile.FileOk += new System.ComponentModel.CancelEventHandler(this.osfdTagFile_FileOk);
            // 
            // cmsTags
            // 
            this.cmsTags.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmsTags.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiTagsSelectedItems,
            this.tmiTagsSetBibNum,
            this.tmiTagsDeleteItem,
            this.tmiTagsSaveItem});
            this.cmsTags.Name = "cmsTags";
            this.cmsTags.Size = new System.Drawing.Size(176, 92);
            // 
            // tmiTagsSelectedItems
            // 
            this.tmiTagsSelectedItems.Enabled = false;
            this.tmiTagsSelectedItems.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.tmiTagsSelectedItems.Name = "tmiTagsSelectedItems";
            this.tmiTagsSelectedItems.Size = new System.Drawing.Size(175, 22);
            this.tmiTagsSelectedItems.Text = "0 selected items:";
            // 
            // tmiTagsSetBibNum
            // 
            this.tmiTagsSetBibNum.Name = "tmiTagsSetBibNum";
            this.tmiTagsSetBibNum.Size = new System.Drawing.Size(175, 22);
            this.tmiTagsSetBibNum.Text = "Set start &numbers...";
            this.tmiTagsSetBibNum.Click += new System.EventHandler(this.tmiTagsSetBibNum_Click);
            // 
            // tmiTagsDeleteItem
            // 
            this.tmiTagsDeleteItem.Name = "tmiTagsDeleteItem";
            this.tmiTagsDeleteItem.Size = new System.Drawing.Size(175, 22);
            this.tmiTagsDeleteItem.Text = "&Delete";
            this.tmiTagsDeleteItem.Click += new System.EventHandler(this.tmiTagsDeleteItem_Click);
            // 
            // tmiTagsSaveItem
            // 
            this.tmiTagsSaveItem.Name = "tmiTagsSaveItem";
            this.tmiTagsSaveItem.Size = new System.Drawing.Size(175, 22);
            this.tmiTagsSaveItem.Text = "&Save...";
            this.tmiTagsSaveItem.Click += new System.EventHandler(this.tsbTagSave_Click);
            // 
            // imlCheckbox
            // 
            this.imlCheckbox.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlCheckbox.ImageStream")));
            this.imlCheckbox.TransparentColor = System.Drawing.Color.Transparent;
            this.imlCheckbox.Images.SetKeyName(0, "True");
            this.imlCheckbox.Images.SetKeyName(1, "False");
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiFile,
            this.tmiView,
            this.tmiEdit,
            this.tmiHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1234, 24);
            this.menuStrip1.TabIndex = 8;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // tmiFile
            // 
            this.tmiFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiFileClearAll,
            this.toolStripMenuItem2,
            this.tmiFileExit});
            this.tmiFile.Name = "tmiFile";
            this.tmiFile.Size = new System.Drawing.Size(37, 20);
            this.tmiFile.Text = "&File";
            // 
            // tmiFileClearAll
            // 
            this.tmiFileClearAll.Image = global::TagTool.Properties.Resources.page_white_stack;
            this.tmiFileClearAll.Name = "tmiFileClearAll";
            this.tmiFileClearAll.Size = new System.Drawing.Size(118, 22);
            this.tmiFileClearAll.Text = "&Clear All";
            this.tmiFileClearAll.Click += new System.EventHandler(this.tmiFileClearAll_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(115, 6);
            // 
            // tmiFileExit
            // 
            this.tmiFileExit.Name = "tmiFileExit";
            this.tmiFileExit.Size = new System.Drawing.Size(118, 22);
            this.tmiFileExit.Text = "&Exit";
            this.tmiFileExit.Click += new System.EventHandler(this.tmiFileExit_Click);
            // 
            // tmiView
            // 
            this.tmiView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem3,
            this.tmiViewsManageViews});
            this.tmiView.Name = "tmiView";
            this.tmiView.Size = new System.Drawing.Size(44, 20);
            this.tmiView.Text = "View";
            this.tmiView.Visible = false;
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(156, 6);
            // 
            // tmiViewsManageViews
            // 
            this.tmiViewsManageViews.Name = "tmiViewsManageViews";
            this.tmiViewsManageViews.Size = new System.Drawing.Size(159, 22);
            this.tmiViewsManageViews.Text = "Manage Views...";
            this.tmiViewsManageViews.Click += new System.EventHandler(this.tmiViewsManageViews_Click);
            // 
            // tmiEdit
            // 
            this.tmiEdit.Name = "tmiEdit";
            this.tmiEdit.Size = new System.Drawing.Size(39, 20);
            this.tmiEdit.Text = "&Edit";
            this.tmiEdit.Visible = false;
            // 
            // tmiHelp
            // 
            this.tmiHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiHelpManual,
            this.tmiHelpSep1,
            this.tmiHelpLog,
            this.tmiHelpOpenSettingsDir,
            this.tmiHelpResetListLayouts});
            this.tmiHelp.Name = "tmiHelp";
            this.tmiHelp.Size = new System.Drawing.Size(44, 20);
            this.tmiHelp.Text = "&Help";
            // 
            // tmiHelpManual
            // 
            this.tmiHelpManual.Name = "tmiHelpManual";
            this.tmiHelpManual.Size = new System.Drawing.Size(199, 22);
            this.tmiHelpManual.Text = "View Manual";
            this.tmiHelpManual.Click += new System.EventHandler(this.tmiHelpDrivers_Click);
            // 
            // tmiHelpSep1
            // 
            this.tmiHelpSep1.Name = "tmiHelpSep1";
            this.tmiHelpSep1.Size = new System.Drawing.Size(196, 6);
            // 
            // tmiHelpLog
            // 
            this.tmiHelpLog.Name = "tmiHelpLog";
            this.tmiHelpLog.Size = new System.Drawing.Size(199, 22);
            this.tmiHelpLog.Text = "Open Log File";
            this.tmiHelpLog.Click += new System.EventHandler(this.tmiHelpLog_Click);
            // 
            // tmiHelpOpenSettingsDir
            // 
            this.tmiHelpOpenSettingsDir.Image = global::TagTool.Properties.Resources.cog;
            this.tmiHelpOpenSettingsDir.Name = "tmiHelpOpenSettingsDir";
            this.tmiHelpOpenSettingsDir.Size = new System.Drawing.Size(199, 22);
            this.tmiHelpOpenSettingsDir.Text = "Open Settings Directory";
            this.tmiHelpOpenSettingsDir.Click += new System.EventHandler(this.tmiHelpOpenSettingsDir_Click);
            // 
            // tmiHelpResetListLayouts
            // 
            this.tmiHelpResetListLayouts.Name = "tmiHelpResetListLayouts";
            this.tmiHelpResetListLayouts.Size = new System.Drawing.Size(199, 22);
            this.tmiHelpResetListLayouts.Text = "Reset List Layouts";
            this.tmiHelpResetListLayouts.Click += new System.EventHandler(this.tmiHelpResetListLayouts_Click);
            // 
            // columnButtonRenderer1
            // 
            this.columnButtonRenderer1.ButtonPadding = new System.Nullable<System.Drawing.Size>(new System.Drawing.Size(10, 10));
            // 
            // tmrTiming
            // 
            this.tmrTiming.Interval = 20;
            this.tmrTiming.Tick += new System.EventHandler(this.tmrTiming_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1234, 661);
            this.Controls.Add(this.pbxLogo);
            this.Controls.Add(this.tctTabs);
            this.Controls.Add(this.stsStatus);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(310, 360);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PELVANOR TagTool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.SizeChanged += new System.EventHandler(this.frmMain_SizeChanged);
            this.cmsMenu.ResumeLayout(false);
            this.stsStatus.ResumeLayout(false);
            this.stsStatus.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxLogo)).EndInit();
            this.tctTabs.ResumeLayout(false);
            this.tpgTiming.ResumeLayout(false);
            this.tpgTiming.PerformLayout();
            this.spcDetections.Panel1.ResumeLayout(false);
            this.spcDetections.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcDetections)).EndInit();
            this.spcDetections.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvDetections)).EndInit();
            this.gbxDetectionDetails.ResumeLayout(false);
            this.tstTiming.ResumeLayout(false);
            this.tstTiming.PerformLayout();
            this.tstDetections.ResumeLayout(false);
            this.tstDetections.PerformLayout();
            this.tpgTags.ResumeLayout(false);
            this.tpgTags.PerformLayout();
            this.spcTags.Panel1.ResumeLayout(false);
            this.spcTags.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcTags)).EndInit();
            this.spcTags.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvTags)).EndInit();
            this.gbxTagDetails.ResumeLayout(false);
            this.tstTags.ResumeLayout(false);
            this.tstTags.PerformLayout();
            this.tpgTray.ResumeLayout(false);
            this.tpgTray.PerformLayout();
            this.spcTrayScan.Panel1.ResumeLayout(false);
            this.spcTrayScan.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcTrayScan)).EndInit();
            this.spcTrayScan.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvTrayList)).EndInit();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxTraysTrayPreview)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.tstTrays.ResumeLayout(false);
            this.tstTrays.PerformLayout();
            this.tpgChipFile.ResumeLayout(false);
            this.tpgChipFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvParticipants)).EndInit();
            this.tstChipFile.ResumeLayout(false);
            this.tstChipFile.PerformLayout();
            this.tpgOutput.ResumeLayout(false);
            this.tpgOutput.PerformLayout();
            this.spcOutputs.Panel1.ResumeLayout(false);
            this.spcOutputs.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcOutputs)).EndInit();
            this.spcOutputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvOutputs)).EndInit();
            this.gbxOutputDetails.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.tpgDevices.ResumeLayout(false);
            this.tpgDevices.PerformLayout();
            this.spcDevices.Panel1.ResumeLayout(false);
            this.spcDevices.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spcDevices)).EndInit();
            this.spcDevices.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvDevices)).EndInit();
            this.gbxReaderDetails.ResumeLayout(false);
            this.gbxReaderDetails.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxDeviceImage)).EndInit();
            this.tstDeviceDetails.ResumeLayout(false);
            this.tstDeviceDetails.PerformLayout();
            this.tstDevices.ResumeLayout(false);
            this.tstDevices.PerformLayout();
            this.tpgSettings.ResumeLayout(false);
            this.cmsTags.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Timer tmrRead;
        private System.Windows.Forms.NotifyIcon ntiNotify;
        private System.Windows.Forms.ContextMenuStrip cmsMenu;
        private System.Windows.Forms.ToolStripMenuItem tmiTrayOptions;
        private System.Windows.Forms.ToolStripMenuItem tmiTrayPauseKeyboard;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tmiTrayExit;
        private System.Windows.Forms.StatusStrip stsStatus;
        private System.Windows.Forms.ToolStripStatusLabel tslStatus;
        private System.Windows.Forms.ToolStripProgressBar tspStatusProgress;
        private System.Windows.Forms.ToolStripStatusLabel tslStatusDetections;
        private System.Windows.Forms.ToolStripStatusLabel tslStatusTags;
        private System.Windows.Forms.ToolStripStatusLabel tslStatusKeyboard;
        private System.Windows.Forms.ToolStripStatusLabel tslStatusDevices;
        private System.Windows.Forms.Timer tmrHideTip;
        private System.Windows.Forms.PictureBox pbxLogo;
        private System.Windows.Forms.TabControl tctTabs;
        private System.Windows.Forms.TabPage tpgTiming;
        private System.Windows.Forms.SplitContainer spcDetections;
        private BrightIdeasSoftware.FastObjectListView olvDetections;
        private BrightIdeasSoftware.OLVColumn olcDetectionsTime;
        private BrightIdeasSoftware.OLVColumn olcDetectionsTransponderId;
        private BrightIdeasSoftware.OLVColumn olcDetectionsBibNumber;
        private BrightIdeasSoftware.OLVColumn olcDetectionsTiming;
        private BrightIdeasSoftware.OLVColumn olcDetectionsBattery;
        private BrightIdeasSoftware.OLVColumn olcDetectionsSourceDevice;
        private BrightIdeasSoftware.OLVColumn olcDetectionsCount;
        private BrightIdeasSoftware.OLVColumn olcDetectionsOrderId;
        private System.Windows.Forms.ImageList imlOutputs;
        private System.Windows.Forms.GroupBox gbxDetectionDetails;
        private PropertyListView plvDetectionDetails;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.ToolStrip tstTiming;
        private System.Windows.Forms.ToolStripButton tsbTimingControlStartStop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripLabel tslTimingControlTiming;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton tsbDetectionsStartTimeSet;
        private System.Windows.Forms.ToolStripLabel tslTimingControlStartTime;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripLabel tslTimingControlStopTime;
        private System.Windows.Forms.ToolStrip tstDetections;
        private System.Windows.Forms.ToolStripButton tsbDetectionsClear;
        private System.Windows.Forms.ToolStripButton tsbDetectionsSave;
        private System.Windows.Forms.ToolStripLabel tslDetectionsCount;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton tsbDetectionsStartTime;
        private System.Windows.Forms.TabPage tpgTags;
        private System.Windows.Forms.SplitContainer spcTags;
        private BrightIdeasSoftware.FastObjectListView olvTags;
        private BrightIdeasSoftware.OLVColumn olcTagsTransponderId;
        private BrightIdeasSoftware.OLVColumn olcTagsBibNumber;
        private BrightIdeasSoftware.OLVColumn olcTagsBattery;
        private BrightIdeasSoftware.OLVColumn olcTagsDetections;
        private BrightIdeasSoftware.OLVColumn olcTagsLastSeen;
        private BrightIdeasSoftware.OLVColumn olcTagsIsFromReader;
        private BrightIdeasSoftware.OLVColumn olcTagsIsFromFile;
        private BrightIdeasSoftware.OLVColumn olcTagsOrderId;
        private System.Windows.Forms.GroupBox gbxTagDetails;
        private PropertyListView plvTagDetails;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.ToolStrip tstTags;
        private System.Windows.Forms.ToolStripButton tsbTagsClear;
        private System.Windows.Forms.ToolStripButton tsbTagsSave;
        private System.Windows.Forms.ToolStripLabel tslTagsCount;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripDropDownButton tsbTagsLoad;
        private System.Windows.Forms.ToolStripMenuItem tsbTagsCompareFile;
        private System.Windows.Forms.ToolStripMenuItem tsbTagsCompareSequence;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsbTagsCompareClear;
        private System.Windows.Forms.TabPage tpgTray;
        private System.Windows.Forms.SplitContainer spcTrayScan;
        private System.Windows.Forms.GroupBox groupBox3;
        private BrightIdeasSoftware.FastObjectListView olvTrayList;
        private BrightIdeasSoftware.OLVColumn olcTrayListName;
        private BrightIdeasSoftware.OLVColumn olcTrayListNumRange;
        private BrightIdeasSoftware.OLVColumn olcTrayListScanned;
        private BrightIdeasSoftware.OLVColumn olcTrayListPrinted;
        private BrightIdeasSoftware.OLVColumn olcTrayListChecked;
        private System.Windows.Forms.ToolStrip toolStrip3;
        private System.Windows.Forms.ToolStripButton tsbTrayInit;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.PictureBox pbxTraysTrayPreview;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tsbTrayResetCurrent;
        private System.Windows.Forms.ToolStripButton tsbTrayRescanCurrent;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbTrayPrint;
        private System.Windows.Forms.ToolStrip tstTrays;
        private System.Windows.Forms.ToolStripButton tsbTraysNewProject;
        private System.Windows.Forms.ToolStripButton tsbTraysEditProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton tsbTrayTemplateEditor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripLabel toolStripLabel4;
        private System.Windows.Forms.ToolStripButton tsbTraysModeScan;
        private System.Windows.Forms.ToolStripButton tsbTraysModePrint;
        private System.Windows.Forms.ToolStripButton tsbTraysModeCheck;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripButton tsbTrayScan;
        private System.Windows.Forms.ToolStripProgressBar tpgTrayScanStatus;
        private System.Windows.Forms.ToolStripLabel tslTrayScanStatus;
        private System.Windows.Forms.TabPage tpgChipFile;
        private BrightIdeasSoftware.FastObjectListView olvParticipants;
        private BrightIdeasSoftware.OLVColumn olcParticipantsTransponderId;
        private BrightIdeasSoftware.OLVColumn olcParticipantsBibNumber;
        private BrightIdeasSoftware.OLVColumn olcParticipantsField1;
        private BrightIdeasSoftware.OLVColumn olcParticipantsField2;
        private BrightIdeasSoftware.OLVColumn olcParticipantsField3;
        private BrightIdeasSoftware.OLVColumn olcParticipantsField4;
        private System.Windows.Forms.ToolStrip tstChipFile;
        private System.Windows.Forms.ToolStripButton tsbChipFileClear;
        private System.Windows.Forms.ToolStripButton tsbChipFileExport;
        private System.Windows.Forms.ToolStripLabel tslChipFileCount;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbParticipantsLoad;
        private System.Windows.Forms.ToolStripButton tsbChipFileAdd;
        private System.Windows.Forms.ToolStripButton tsbChipFileRemove;
        private System.Windows.Forms.ToolStripButton tsbParticipantsEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripDropDownButton tsbParticipantsTransponderIDs;
        private System.Windows.Forms.ToolStripMenuItem tsbParticipantsReadIds;
        private System.Windows.Forms.ToolStripMenuItem tsbParticipantsClearIds;
        private System.Windows.Forms.ToolStripButton tsbParticipantsStopReadingIds;
        private System.Windows.Forms.TabPage tpgOutput;
        private System.Windows.Forms.SplitContainer spcOutputs;
        private BrightIdeasSoftware.FastObjectListView olvOutputs;
        private BrightIdeasSoftware.OLVColumn olcOutputName;
        private BrightIdeasSoftware.OLVColumn olcOutputFormat;
        private BrightIdeasSoftware.OLVColumn olcOutputDestination;
        private BrightIdeasSoftware.OLVColumn olcOutputLinesWaiting;
        private BrightIdeasSoftware.OLVColumn olcOutputLinesSession;
        private BrightIdeasSoftware.OLVColumn olcOutputLinesTotal;
        private BrightIdeasSoftware.OLVColumn olcOutputStatus;
        private System.Windows.Forms.GroupBox gbxOutputDetails;
        private PropertyListView plvOutputDetails;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton tsbOutputAdd;
        private System.Windows.Forms.ToolStripMenuItem tmiOutputAddKeyboard;
        private System.Windows.Forms.ToolStripMenuItem tmiOutputAddFile;
        private System.Windows.Forms.ToolStripMenuItem tmiOutputAddHttp;
        private System.Windows.Forms.ToolStripButton tsbOutputRemove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbOutputEnable;
        private System.Windows.Forms.ToolStripButton tsbOutputDisable;
        private System.Windows.Forms.TabPage tpgDevices;
        private System.Windows.Forms.SplitContainer spcDevices;
        private BrightIdeasSoftware.FastObjectListView olvDevices;
        private BrightIdeasSoftware.OLVColumn olcDevicesName;
        private BrightIdeasSoftware.OLVColumn olcDeviceId;
        private BrightIdeasSoftware.OLVColumn olcDevicesState;
        private BrightIdeasSoftware.OLVColumn olcDevicesFirmware;
        private BrightIdeasSoftware.OLVColumn olcDevicesBattery;
        private BrightIdeasSoftware.OLVColumn olcDevicesChannel;
        private BrightIdeasSoftware.OLVColumn olcDevicesDbm;
        private BrightIdeasSoftware.OLVColumn olcDevicesCustomerID;
        private BrightIdeasSoftware.OLVColumn olcDevicesDetections;
        private System.Windows.Forms.ImageList imlReadersSmall;
        private System.Windows.Forms.GroupBox gbxReaderDetails;
        private PropertyListView plvDeviceDetails;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ProgressBar pgbDeviceProgress;
        private System.Windows.Forms.TextBox tbxDeviceStatus;
        private System.Windows.Forms.PictureBox pbxDeviceImage;
        private System.Windows.Forms.Label lblDeviceName;
        private System.Windows.Forms.ToolStrip tstDeviceDetails;
        private System.Windows.Forms.ToolStripButton tsbDeviceConnect;
        private System.Windows.Forms.ToolStripButton tsbDeviceReset;
        private System.Windows.Forms.ToolStripButton tsbDeviceShutdown;
        private System.Windows.Forms.ToolStripButton tsbDeviceFlash;
        private System.Windows.Forms.ToolStripButton tsbDeviceTest;
        private System.Windows.Forms.ToolStripSeparator tsbDeviceSep;
        private System.Windows.Forms.ToolStripButton tsbDeviceAdvanced;
        private System.Windows.Forms.ToolStripButton tsbDeviceConsole;
        private System.Windows.Forms.ToolStrip tstDevices;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton tsbReaderAutoConnect;
        private System.Windows.Forms.ToolStripButton tsbDevicesClear;
        private System.Windows.Forms.ToolStripSeparator tsbDevicesSep;
        private System.Windows.Forms.ToolStripButton tsbDevicesWirelessScan;
        private System.Windows.Forms.ToolStripButton tsbDevicePackFirmware;
        private System.Windows.Forms.ToolStripButton tsbDevicesWirelessAbort;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripComboBox tscDevicesWirelessInterface;
        private System.Windows.Forms.ToolStripLabel toolStripLabel5;
        private System.Windows.Forms.TabPage tpgSettings;
        private PropertyListView plvSettings;
        private System.Windows.Forms.ImageList imlReaderStatus;
        private System.Windows.Forms.ImageList imlSort;
        private System.Windows.Forms.Timer tmrAutoConnect;
        private System.Windows.Forms.SaveFileDialog sfdLogFile;
        private System.Windows.Forms.Timer tmrHardwareChanged;
        private System.Windows.Forms.SaveFileDialog sfdTagFile;
        private System.Windows.Forms.ImageList imlReaders;
        private System.Windows.Forms.Timer tmrStartDelay;
        private System.Windows.Forms.Timer tmrReadReaderSettings;
        private System.Windows.Forms.OpenFileDialog ofdFirmware;
        private System.Windows.Forms.OpenFileDialog ofdTagFile;
        private System.Windows.Forms.ContextMenuStrip cmsTags;
        private System.Windows.Forms.ToolStripMenuItem tmiTagsSelectedItems;
        private System.Windows.Forms.ToolStripMenuItem tmiTagsSetBibNum;
        private System.Windows.Forms.ToolStripMenuItem tmiTagsDeleteItem;
        private System.Windows.Forms.ToolStripMenuItem tmiTagsSaveItem;
        private System.Windows.Forms.ImageList imlCheckbox;
        private BrightIdeasSoftware.DescribedTaskRenderer dtrDevicesDetections;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tmiFile;
        private System.Windows.Forms.ToolStripMenuItem tmiFileClearAll;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem tmiFileExit;
        private System.Windows.Forms.ToolStripMenuItem tmiView;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem tmiViewsManageViews;
        private System.Windows.Forms.ToolStripMenuItem tmiEdit;
        private System.Windows.Forms.ToolStripMenuItem tmiHelp;
        private System.Windows.Forms.ToolStripMenuItem tmiHelpManual;
        private System.Windows.Forms.ToolStripSeparator tmiHelpSep1;
        private System.Windows.Forms.ToolStripMenuItem tmiHelpLog;
        private System.Windows.Forms.ToolStripMenuItem tmiHelpOpenSettingsDir;
        private System.Windows.Forms.ToolStripMenuItem tmiHelpResetListLayouts;
        private BrightIdeasSoftware.ColumnButtonRenderer columnButtonRenderer1;
        private System.Windows.Forms.Timer tmrTiming;
        private System.Windows.Forms.BindingSource bindingSource1;
    }
}
