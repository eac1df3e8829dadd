namespace TagTool
{
    partial class frmViewManager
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbxViews = new System.Windows.Forms.GroupBox();
            this.olvViews = new BrightIdeasSoftware.FastObjectListView();
            this.olcViewsName = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbViewAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbViewRemove = new System.Windows.Forms.ToolStripButton();
            this.tsbViewEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbViewUp = new System.Windows.Forms.ToolStripButton();
            this.tsbViewDown = new System.Windows.Forms.ToolStripButton();
            this.gbxView = new System.Windows.Forms.GroupBox();
            this.olvTabs = new BrightIdeasSoftware.FastObjectListView();
            this.olcTabsName = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.tsbTabsDown = new System.Windows.Forms.ToolStripButton();
            this.tsbTabsUp = new System.Windows.Forms.ToolStripButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageRenderer1 = new BrightIdeasSoftware.ImageRenderer();
            this.olcTabsCheckbox = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbxViews.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvViews)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.gbxView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvTabs)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbxViews);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gbxView);
            this.splitContainer1.Size = new System.Drawing.Size(430, 276);
            this.splitContainer1.SplitterDistance = 143;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 0;
            // 
            // gbxViews
            // 
            this.gbxViews.Controls.Add(this.olvViews);
            this.gbxViews.Controls.Add(this.toolStrip1);
            this.gbxViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxViews.Location = new System.Drawing.Point(0, 0);
            this.gbxViews.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gbxViews.Name = "gbxViews";
            this.gbxViews.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gbxViews.Size = new System.Drawing.Size(143, 276);
            this.gbxViews.TabIndex = 3;
            this.gbxViews.TabStop = false;
            this.gbxViews.Text = "Views";
            // 
            // olvViews
            // 
            this.olvViews.AllColumns.Add(this.olcViewsName);
            this.olvViews.AlternateRowBackColor = System.Drawing.Color.WhiteSmoke;
            this.olvViews.CellEditUseWholeCell = false;
            this.olvViews.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcViewsName});
            this.olvViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvViews.FullRowSelect = true;
            this.olvViews.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.olvViews.HideSelection = false;
            this.olvViews.Location = new System.Drawing.Point(26, 15);
            this.olvViews.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.olvViews.Name = "olvViews";
            this.olvViews.RowHeight = 22;
            this.olvViews.ShowGroups = false;
            this.olvViews.Size = new System.Drawing.Size(115, 259);
            this.olvViews.TabIndex = 2;
            this.olvViews.UseAlternatingBackColors = true;
            this.olvViews.UseCompatibleStateImageBehavior = false;
            this.olvViews.View = System.Windows.Forms.View.Details;
            this.olvViews.VirtualMode = true;
            this.olvViews.CellEditFinished += new BrightIdeasSoftware.CellEditEventHandler(this.olvViews_CellEditFinished);
            this.olvViews.SelectedIndexChanged += new System.EventHandler(this.olvViews_SelectedIndexChanged);
            // 
            // olcViewsName
            // 
            this.olcViewsName.FillsFreeSpace = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbViewAdd,
            this.tsbViewRemove,
            this.tsbViewEdit,
            this.toolStripSeparator1,
            this.tsbViewUp,
            this.tsbViewDown});
            this.toolStrip1.Location = new System.Drawing.Point(2, 15);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(24, 259);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbViewAdd
            // 
            this.tsbViewAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbViewAdd.Image = global::TagTool.Properties.Resources.add;
            this.tsbViewAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbViewAdd.Name = "tsbViewAdd";
            this.tsbViewAdd.Size = new System.Drawing.Size(21, 20);
            this.tsbViewAdd.Text = "New";
            this.tsbViewAdd.Click += new System.EventHandler(this.tsbViewAdd_Click);
            // 
            // tsbViewRemove
            // 
            this.tsbViewRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbViewRemove.Enabled = false;
            this.tsbViewRemove.Image = global::TagTool.Properties.Resources.delete;
            this.tsbViewRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbViewRemove.Name = "tsbViewRemove";
            this.tsbViewRemove.Size = new System.Drawing.Size(21, 20);
            this.tsbViewRemove.Text = "Remove";
            this.tsbViewRemove.Click += new System.EventHandler(this.tsbViewRemove_Click);
            // 
            // tsbViewEdit
            // 
            this.tsbViewEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbViewEdit.Enabled = false;
            this.tsbViewEdit.Image = global::TagTool.Properties.Resources.pencil;
            this.tsbViewEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbViewEdit.Name = "tsbViewEdit";
            this.tsbViewEdit.Size = new System.Drawing.Size(21, 20);
            this.tsbViewEdit.Text = "Edit";
            this.tsbViewEdit.Click += new System.EventHandler(this.tsbViewEdit_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(21, 6);
            // 
            // tsbViewUp
            // 
            this.tsbViewUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbViewUp.Enabled = false;
            this.tsbViewUp.Image = global::TagTool.Properties.Resources.arrow_up;
            this.tsbViewUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbViewUp.Name = "tsbViewUp";
            this.tsbViewUp.Size = new System.Drawing.Size(21, 20);
            this.tsbViewUp.Tag = "-1";
            this.tsbViewUp.Text = "Up";
            this.tsbViewUp.Click += new System.EventHandler(this.tsbViewUpDown_Click);
            // 
            // tsbViewDown
            // 
            this.tsbViewDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbViewDown.Enabled = false;
            this.tsbViewDown.Image = global::TagTool.Properties.Resources.arrow_down;
            this.tsbViewDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbViewDown.Name = "tsbViewDown";
            this.tsbViewDown.Size = new System.Drawing.Size(21, 20);
            this.tsbViewDown.Tag = "1";
            this.tsbViewDown.Text = "Down";
            this.tsbViewDown.Click += new System.EventHandler(this.tsbViewUpDown_Click);
            // 
            // gbxView
            // 
            this.gbxView.Controls.Add(this.olvTabs);
            this.gbxView.Controls.Add(this.toolStrip2);
            this.gbxView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxView.Location = new System.Drawing.Point(0, 0);
            this.gbxView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gbxView.Name = "gbxView";
            this.gbxView.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.gbxView.Size = new System.Drawing.Size(284, 276);
            this.gbxView.TabIndex = 2;
            this.gbxView.TabStop = false;
            // 
            // olvTabs
            // 
            this.olvTabs.AllColumns.Add(this.olcTabsCheckbox);
            this.olvTabs.AllColumns.Add(this.olcTabsName);
            this.olvTabs.AlternateRowBackColor = System.Drawing.Color.WhiteSmoke;
            this.olvTabs.CellEditUseWholeCell = false;
            this.olvTabs.CheckBoxes = true;
            this.olvTabs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olcTabsCheckbox,
            this.olcTabsName});
            this.olvTabs.Cursor = System.Windows.Forms.Cursors.Default;
            this.olvTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.olvTabs.Enabled = false;
            this.olvTabs.FullRowSelect = true;
            this.olvTabs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.olvTabs.HideSelection = false;
            this.olvTabs.Location = new System.Drawing.Point(2, 15);
            this.olvTabs.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.olvTabs.Name = "olvTabs";
            this.olvTabs.RowHeight = 22;
            this.olvTabs.ShowGroups = false;
            this.olvTabs.ShowImagesOnSubItems = true;
            this.olvTabs.Size = new System.Drawing.Size(256, 259);
            this.olvTabs.TabIndex = 1;
            this.olvTabs.UseAlternatingBackColors = true;
            this.olvTabs.UseCompatibleStateImageBehavior = false;
            this.olvTabs.View = System.Windows.Forms.View.Details;
            this.olvTabs.VirtualMode = true;
            this.olvTabs.SelectedIndexChanged += new System.EventHandler(this.olvTabs_SelectedIndexChanged);
            // 
            // olcTabsName
            // 
            this.olcTabsName.FillsFreeSpace = true;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Right;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbTabsDown,
            this.tsbTabsUp});
            this.toolStrip2.Location = new System.Drawing.Point(258, 15);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(24, 259);
            this.toolStrip2.TabIndex = 0;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // tsbTabsDown
            // 
            this.tsbTabsDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTabsDown.Enabled = false;
            this.tsbTabsDown.Image = global::TagTool.Properties.Resources.arrow_up;
            this.tsbTabsDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTabsDown.Name = "tsbTabsDown";
            this.tsbTabsDown.Size = new System.Drawing.Size(21, 20);
            this.tsbTabsDown.Tag = "-1";
            this.tsbTabsDown.Text = "Up";
            this.tsbTabsDown.Click += new System.EventHandler(this.tsbTabsUpDown_Click);
            // 
            // tsbTabsUp
            // 
            this.tsbTabsUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTabsUp.Enabled = false;
            this.tsbTabsUp.Image = global::TagTool.Properties.Resources.arrow_down;
            this.tsbTabsUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTabsUp.Name = "tsbTabsUp";
            this.tsbTabsUp.Size = new System.Drawing.Size(21, 20);
            this.tsbTabsUp.Tag = "1";
            this.tsbTabsUp.Text = "Down";
            this.tsbTabsUp.Click += new System.EventHandler(this.tsbTabsUpDown_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOk);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 276);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(430, 33);
            this.panel1.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(266, 4);
            this.btnOk.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(67, 24);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(337, 4);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(67, 24);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // olcTabsCheckbox
            // 
            this.olcTabsCheckbox.Groupable = false;
            this.olcTabsCheckbox.Text = "";
            this.olcTabsCheckbox.Width = 20;
            // 
            // frmViewManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 309);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "frmViewManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "View Manager";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.gbxViews.ResumeLayout(false);
            this.gbxViews.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvViews)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.gbxView.ResumeLayout(false);
            this.gbxView.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.olvTabs)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbViewAdd;
        private System.Windows.Forms.ToolStrip toolStrip2;

        private System.Windows.Forms.ToolStripButton tsbTabsUp;
        private System.Windows.Forms.ToolStripButton tsbTabsDown;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolStripButton tsbViewRemove;
        private System.Windows.Forms.ToolStripButton tsbViewEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbViewDown;
        private System.Windows.Forms.ToolStripButton tsbViewUp;
        private BrightIdeasSoftware.FastObjectListView olvViews;
        private BrightIdeasSoftware.OLVColumn olcViewsName;
        private BrightIdeasSoftware.FastObjectListView olvTabs;
        private BrightIdeasSoftware.OLVColumn olcTabsName;
        private BrightIdeasSoftware.ImageRenderer imageRenderer1;
        private System.Windows.Forms.GroupBox gbxView;
        private System.Windows.Forms.GroupBox gbxViews;
        private BrightIdeasSoftware.OLVColumn olcTabsCheckbox;
    }
}
