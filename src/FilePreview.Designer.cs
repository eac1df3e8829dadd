namespace TagTool
{
    partial class FilePreview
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.olvColumns = new BrightIdeasSoftware.FastObjectListView();
            this.olcColumnsName = new BrightIdeasSoftware.OLVColumn();
            this.olcColumnsNumber = new BrightIdeasSoftware.OLVColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.nudFileFirstLine = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnFileReload = new System.Windows.Forms.Button();
            this.cbxColumnSeperator = new System.Windows.Forms.ComboBox();
            this.btnFileOpen = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxFileName = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.olvPreview = new BrightIdeasSoftware.FastObjectListView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ofdFile = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvColumns)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileFirstLine)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvPreview)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.olvColumns);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox1.Size = new System.Drawing.Size(384, 188);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // olvColumns
            // 
            this.olvColumns.AllColumns.Add(this.olcColumnsName);
            this.olvColumns.AllColumns.Add(this.olcColumnsNumber);
            this.olvColumns.CellEditActivation = BrightIdeasSoftware.ObjectListView.CellEditActivateMode.SingleClick;
            this.olvColumns.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcColumnsName,
            this.olcColumnsNumber});
            this.olvColumns.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvColumns.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvColumns.Location = new System.Drawing.Point(6, 90);
            this.olvColumns.Name = "olvColumns";
            this.olvColumns.ShowGroups = false;
            this.olvColumns.Size = new System.Drawing.Size(372, 92);
            this.olvColumns.TabIndex = 2;
            this.olvColumns.UseCompatibleStateImageBehavior = false;
            this.olvColumns.View = System.Windows.Forms.View.Details;
            this.olvColumns.VirtualMode = true;
            this.olvColumns.CellEditFinished += new BrightIdeasSoftware.CellEditEventHandler(this.olvColumns_CellEditFinished);
            // 
            // olcColumnsName
            // 
            this.olcColumnsName.FillsFreeSpace = true;
            this.olcColumnsName.IsEditable = false;
            this.olcColumnsName.Text = "Value";
            this.olcColumnsName.Width = 166;
            // 
            // olcColumnsNumber
            // 
            this.olcColumnsNumber.Text = "Column in File";
            this.olcColumnsNumber.Width = 120;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.nudFileFirstLine);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btnFileReload);
            this.panel1.Controls.Add(this.cbxColumnSeperator);
            this.panel1.Controls.Add(this.btnFileOpen);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.tbxFileName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(6, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(372, 71);
            this.panel1.TabIndex = 3;
            // 
            // nudFileFirstLine
            // 
            this.nudFileFirstLine.Location = new System.Drawing.Point(60, 39);
            this.nudFileFirstLine.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudFileFirstLine.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudFileFirstLine.Name = "nudFileFirstLine";
            this.nudFileFirstLine.Size = new System.Drawing.Size(90, 20);
            this.nudFileFirstLine.TabIndex = 5;
            this.nudFileFirstLine.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 41);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "First Line:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "File:";
            // 
            // btnFileReload
            // 
            this.btnFileReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileReload.Image = global::TagTool.Properties.Resources.arrow_refresh_small;
            this.btnFileReload.Location = new System.Drawing.Point(338, 8);
            this.btnFileReload.Name = "btnFileReload";
            this.btnFileReload.Size = new System.Drawing.Size(32, 21);
            this.btnFileReload.TabIndex = 2;
            this.btnFileReload.UseVisualStyleBackColor = true;
            this.btnFileReload.Click += new System.EventHandler(this.btnFileReload_Click);
            // 
            // cbxColumnSeperator
            // 
            this.cbxColumnSeperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxColumnSeperator.FormattingEnabled = true;
            this.cbxColumnSeperator.Items.AddRange(new object[] {
            "<TAB>",
            ";",
            ",",
            "<SPACE>"});
            this.cbxColumnSeperator.Location = new System.Drawing.Point(266, 38);
            this.cbxColumnSeperator.Name = "cbxColumnSeperator";
            this.cbxColumnSeperator.Size = new System.Drawing.Size(103, 21);
            this.cbxColumnSeperator.TabIndex = 1;
            // 
            // btnFileOpen
            // 
            this.btnFileOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFileOpen.Location = new System.Drawing.Point(300, 7);
            this.btnFileOpen.Name = "btnFileOpen";
            this.btnFileOpen.Size = new System.Drawing.Size(32, 21);
            this.btnFileOpen.TabIndex = 1;
            this.btnFileOpen.Text = "...";
            this.btnFileOpen.UseVisualStyleBackColor = true;
            this.btnFileOpen.Click += new System.EventHandler(this.btnFileOpen_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(166, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Column Seperator:";
            // 
            // tbxFileName
            // 
            this.tbxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxFileName.Location = new System.Drawing.Point(60, 8);
            this.tbxFileName.Name = "tbxFileName";
            this.tbxFileName.Size = new System.Drawing.Size(234, 20);
            this.tbxFileName.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.olvPreview);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(10, 198);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(6);
            this.groupBox3.Size = new System.Drawing.Size(384, 173);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Preview";
            // 
            // olvPreview
            // 
            this.olvPreview.CellEditUseWholeCell = false;
            this.olvPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvPreview.Location = new System.Drawing.Point(6, 19);
            this.olvPreview.Name = "olvPreview";
            this.olvPreview.ShowGroups = false;
            this.olvPreview.Size = new System.Drawing.Size(372, 148);
            this.olvPreview.TabIndex = 0;
            this.olvPreview.UseCompatibleStateImageBehavior = false;
            this.olvPreview.View = System.Windows.Forms.View.Details;
            this.olvPreview.VirtualMode = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(10, 371);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(384, 30);
            this.panel2.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(194, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(92, 27);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 27);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FilePreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 411);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel2);
            this.Name = "FilePreview";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Text = "FilePreview";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvColumns)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudFileFirstLine)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.olvPreview)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private BrightIdeasSoftware.FastObjectListView olvPreview;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private BrightIdeasSoftware.FastObjectListView olvColumns;
        private BrightIdeasSoftware.OLVColumn olcColumnsName;
        private BrightIdeasSoftware.OLVColumn olcColumnsNumber;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.NumericUpDown nudFileFirstLine;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnFileReload;
        private System.Windows.Forms.ComboBox cbxColumnSeperator;
        private System.Windows.Forms.Button btnFileOpen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbxFileName;
        private System.Windows.Forms.OpenFileDialog ofdFile;
    }
}
