namespace Dupcut
{
    partial class DupDeleteListForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.spCont = new System.Windows.Forms.SplitContainer();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.btnChecked = new System.Windows.Forms.Button();
            this.btnUnchecked = new System.Windows.Forms.Button();
            this.dupcutDataSet = new Dupcut.dupcutDataSet();
            this.filesTableAdapter = new Dupcut.dupcutDataSetTableAdapters.FILESTableAdapter();
            this.chkDelFast = new System.Windows.Forms.CheckBox();
            this.textLabel = new System.Windows.Forms.Label();
            this.fileGroup = new System.Windows.Forms.ListView();
            this.fileList = new System.Windows.Forms.ListView();
            this.spCont.Panel1.SuspendLayout();
            this.spCont.Panel2.SuspendLayout();
            this.spCont.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dupcutDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(608, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "閉じる";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(528, 8);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "削除する";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // spCont
            // 
            this.spCont.Location = new System.Drawing.Point(8, 40);
            this.spCont.Name = "spCont";
            this.spCont.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // spCont.Panel1
            // 
            this.spCont.Panel1.Controls.Add(this.fileGroup);
            // 
            // spCont.Panel2
            // 
            this.spCont.Panel2.Controls.Add(this.fileList);
            this.spCont.Size = new System.Drawing.Size(676, 400);
            this.spCont.SplitterDistance = 200;
            this.spCont.TabIndex = 6;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuDelete});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(262, 26);
            // 
            // contextMenuDelete
            // 
            this.contextMenuDelete.Name = "contextMenuDelete";
            this.contextMenuDelete.Size = new System.Drawing.Size(261, 22);
            this.contextMenuDelete.Text = "下側リストのチェック済みファイルのみ削除";
            this.contextMenuDelete.Click += new System.EventHandler(this.contextMenuDelete_Click);
            // 
            // btnChecked
            // 
            this.btnChecked.Enabled = false;
            this.btnChecked.Location = new System.Drawing.Point(8, 8);
            this.btnChecked.Name = "btnChecked";
            this.btnChecked.Size = new System.Drawing.Size(60, 23);
            this.btnChecked.TabIndex = 7;
            this.btnChecked.Text = "全選択";
            this.btnChecked.UseVisualStyleBackColor = true;
            this.btnChecked.Click += new System.EventHandler(this.btnChecked_Click);
            // 
            // btnUnchecked
            // 
            this.btnUnchecked.Enabled = false;
            this.btnUnchecked.Location = new System.Drawing.Point(76, 8);
            this.btnUnchecked.Name = "btnUnchecked";
            this.btnUnchecked.Size = new System.Drawing.Size(60, 23);
            this.btnUnchecked.TabIndex = 8;
            this.btnUnchecked.Text = "全解除";
            this.btnUnchecked.UseVisualStyleBackColor = true;
            this.btnUnchecked.Click += new System.EventHandler(this.btnUnchecked_Click);
            // 
            // dupcutDataSet
            // 
            this.dupcutDataSet.DataSetName = "dupcutDataSet";
            this.dupcutDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // filesTableAdapter
            // 
            this.filesTableAdapter.ClearBeforeFill = true;
            // 
            // chkDelFast
            // 
            this.chkDelFast.AutoSize = true;
            this.chkDelFast.Location = new System.Drawing.Point(396, 12);
            this.chkDelFast.Name = "chkDelFast";
            this.chkDelFast.Size = new System.Drawing.Size(122, 16);
            this.chkDelFast.TabIndex = 10;
            this.chkDelFast.Text = "削除時に確認しない";
            this.chkDelFast.UseVisualStyleBackColor = true;
            // 
            // textLabel
            // 
            this.textLabel.AutoSize = true;
            this.textLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.textLabel.Location = new System.Drawing.Point(148, 14);
            this.textLabel.Name = "textLabel";
            this.textLabel.Size = new System.Drawing.Size(192, 12);
            this.textLabel.TabIndex = 11;
            this.textLabel.Text = "データ抽出中...しばらくお待ちください";
            // 
            // fileGroup
            // 
            this.fileGroup.CheckBoxes = true;
            this.fileGroup.ContextMenuStrip = this.contextMenuStrip;
            this.fileGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileGroup.FullRowSelect = true;
            this.fileGroup.GridLines = true;
            this.fileGroup.HideSelection = false;
            this.fileGroup.Location = new System.Drawing.Point(0, 0);
            this.fileGroup.MultiSelect = false;
            this.fileGroup.Name = "fileGroup";
            this.fileGroup.Size = new System.Drawing.Size(676, 200);
            this.fileGroup.TabIndex = 0;
            this.fileGroup.UseCompatibleStateImageBehavior = false;
            this.fileGroup.View = System.Windows.Forms.View.Details;
            this.fileGroup.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.fileGroup_ColumnClick);
            this.fileGroup.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.fileGroup_ItemSelectionChanged);
            // 
            // fileList
            // 
            this.fileList.CheckBoxes = true;
            this.fileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileList.FullRowSelect = true;
            this.fileList.GridLines = true;
            this.fileList.Location = new System.Drawing.Point(0, 0);
            this.fileList.Name = "fileList";
            this.fileList.Size = new System.Drawing.Size(676, 196);
            this.fileList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.fileList.TabIndex = 3;
            this.fileList.UseCompatibleStateImageBehavior = false;
            this.fileList.View = System.Windows.Forms.View.Details;
            this.fileList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.fileList_ColumnClick);
            // 
            // DupDeleteList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 445);
            this.Controls.Add(this.textLabel);
            this.Controls.Add(this.btnUnchecked);
            this.Controls.Add(this.chkDelFast);
            this.Controls.Add(this.spCont);
            this.Controls.Add(this.btnChecked);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DupDeleteList";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "削除ファイルリスト";
            this.Load += new System.EventHandler(this.DupDeleteList_Load);
            this.Shown += new System.EventHandler(this.DupDeleteList_Shown);
            this.ResizeEnd += new System.EventHandler(this.DupDeleteList_ResizeEnd);
            this.spCont.Panel1.ResumeLayout(false);
            this.spCont.Panel2.ResumeLayout(false);
            this.spCont.ResumeLayout(false);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dupcutDataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private dupcutDataSet dupcutDataSet;
        private Dupcut.dupcutDataSetTableAdapters.FILESTableAdapter filesTableAdapter;
        private System.Windows.Forms.ListView fileList;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.SplitContainer spCont;
        private System.Windows.Forms.ListView fileGroup;
        private System.Windows.Forms.Button btnChecked;
        private System.Windows.Forms.Button btnUnchecked;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem contextMenuDelete;
        private System.Windows.Forms.CheckBox chkDelFast;
        private System.Windows.Forms.Label textLabel;
    }
}
