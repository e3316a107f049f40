/*
 * Shows duplicate files from the FILES table in two linked lists and sends the ones the user picks
 * to the Recycle Bin. The caller sets one grouping flag (hash, name plus size, or name) and a
 * pre-check rule before showing the form. When the form is shown, loadShow fills the upper list
 * with one checked row per group. Each row's ExtObject carries the List<ListViewItemFile> for that
 * group, and those same objects are what the lower list shows and what both delete paths read. A
 * file counts as deleted only when it is no longer on disk; its table row is removed at that
 * point.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using System.IO;

namespace Dupcut
{
    public partial class DupDeleteListForm : Form
    {
        /// <summary>
        /// Grouping flags read only by loadShow. Each one that is true adds its own set of groups,
        /// because they are tested as separate ifs rather than else-ifs.
        /// </summary>
        private bool radSha1;
        private bool radFile;
        private bool radFileSize;
        /// <summary>
        /// Pre-check rule used by delCheck, from 1 to 6. Any other value leaves every file
        /// unchecked.
        /// </summary>
        private int delOption;
        /// <summary>
        /// Sorter for the upper group list. loadShow replaces its ColumnModes to match the columns
        /// built for the chosen grouping.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter = new ListViewColumnSorter();
        /// <summary>
        /// Sorter for the lower file list, which always has the same five columns.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter2 = new ListViewColumnSorter();

        public DupDeleteListForm()
        {
            InitializeComponent();
        }

        public bool RadSha1
        {
            get { return this.radSha1; }
            set { this.radSha1 = value; }
        }
        public bool RadFile
        {
            get { return this.radFile; }
            set { this.radFile = value; }
        }
        public bool RadFileSize
        {
            get { return this.radFileSize; }
            set { this.radFileSize = value; }
        }
        public int DelOption
        {
            get { return this.delOption; }
            set { this.delOption = value; }
        }

        private void DupDeleteList_Load(object sender, EventArgs e)
        {
        }


        //----------------------
        // リストアイテム選択変更時
        //----------------------
        private void fileGroup_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Runs only for the newly selected row, not for the row being deselected. Clearing
            // first takes the previous group's item objects out of the list, so they can be added
            // to it again later.
            if (e.Item.Selected)
            {
                this.fileList.Items.Clear();
                // These are the same ListViewItemFile objects that the delete handlers read.
                // Checking a box in the lower list therefore directly changes which files will be
                // deleted.
                ListViewItemEx lvie = (ListViewItemEx)e.Item;
                List<ListViewItemFile> lvifs = (List<ListViewItemFile>)lvie.ExtObject;

                foreach (ListViewItemFile lvi in lvifs)
                {
                    fileList.Items.Add(lvi);
                }
            }
        }

        //------------------------
        // 全選択ボタンクリック時
        //------------------------
        private void btnChecked_Click(object sender, EventArgs e)
        {
            // Checks or unchecks only the group rows. Only btnDelete_Click looks at these marks;
            // the context-menu delete does not.
            foreach (ListViewItem lvi in fileGroup.Items)
            {
                lvi.Checked = true;
            }
        }

        //------------------------
        // 全解除ボタンクリック時
        //------------------------
        private void btnUnchecked_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem lvi in fileGroup.Items)
            {
                lvi.Checked = false;
            }
        }

        //-----------------------
        // コンテキスト - 削除実行
        //-----------------------
        private void contextMenuDelete_Click(object sender, EventArgs e)
        {
            // Works on the selected group whether or not its own check box is ticked, and only on
            // the files checked inside it.
            if (0 < fileGroup.SelectedItems.Count)
            {
                ListViewItemEx lvie = (ListViewItemEx)fileGroup.SelectedItems[0];
                List<ListViewItemFile> lvifs = (List<ListViewItemFile>)lvie.ExtObject;

                bool deleted = false;
                foreach (ListViewItemFile lvi in lvifs)
                {
                    if (lvi.Checked && !lvi.DeletedFile)
                    {
                        // With AllDialogs the shell asks for confirmation on each file. A file already
                        // gone from disk is not sent again.
                        if (File.Exists(lvi.Directory + "\\" + lvi.Filename))
                        {
                            FileSystem.DeleteFile(
                                lvi.Directory + "\\" + lvi.Filename,
                                UIOption.AllDialogs,
                                RecycleOption.SendToRecycleBin,
                                UICancelOption.DoNothing);
                        }
                        // Checked again after the delete call, because with
                        // UICancelOption.DoNothing a cancelled dialog raises no error and the file
                        // simply stays. The table row is dropped only when the file is really
                        // gone, which also covers a file that was already missing.
                        if (!File.Exists(lvi.Directory + "\\" + lvi.Filename))
                        {
                            lvi.DeletedFile = true;
                            this.filesTableAdapter.DeleteFile(
                                lvi.Directory,
                                lvi.Filename);
                            deleted = true;
                        }
                    }
                }

                // Walks backwards so that RemoveAt never shifts entries that have not been visited
                // yet.
                for (int i = (lvifs.Count - 1); 0 <= i; i--)
                {
                    if (lvifs[i].DeletedFile)
                    {
                        lvifs.RemoveAt(i);
                    }
                }

                // A group with fewer than two files left is no longer a duplicate. For example,
                // three files with two deleted leave one, so the row is removed.
                if (2 > lvifs.Count)
                {  // １つになったら削除
                    fileGroup.Items.Remove(lvie);
                    this.fileList.Items.Clear();
                    return;
                }

                // The lower list is rebuilt only when something was deleted, so the removed
                // entries disappear from it.
                if (deleted)
                {
                    this.fileList.Items.Clear();
                    foreach (ListViewItemFile lvi in lvifs)
                    {
                        this.fileList.Items.Add(lvi);
                    }
                }
            }
        }

        //---------------------
        // フォームサイズ変更時
        //---------------------
        private void DupDeleteList_ResizeEnd(object sender, EventArgs e)
        {
            // 高さ広げすぎた場合
            this.spCont.Height = this.Height - 70;

            // 高さ狭めすぎた場合
            if (400 > this.spCont.Height)
            {
                // Keeps the split container at least at its designer size of 676 by 400. For
                // example, a form 450 high gives 380, which is raised to 400.
                this.spCont.Height = 400;
            }

            // 横幅広げすぎた場合
            this.spCont.Width = this.Width - 24;

            // 横幅狭めすぎた場合
            if (676 > this.spCont.Width)
            {
                this.spCont.Width = 676;
            }
        }

        //-------------------
        // データ表示メソッド
        //-------------------
        private void loadShow()
        {
            // データ表示中 表記
            this.textLabel.Text = "抽出中...しばらくお待ちください";

            // The buttons stay disabled while the lists are built, because Application.DoEvents
            // lets clicks be handled part way through filling the lists.
            this.btnChecked.Enabled = false;
            this.btnUnchecked.Enabled = false;
            this.btnDelete.Enabled = false;

            // ListView.Clear removes the columns as well as the items, so the headers are added
            // again on every reload.
            fileGroup.Clear();
            fileList.Clear();

            fileGroup.Columns.Add("重複数");
            fileGroup.Columns.Add("ファイル名");

            if (this.radSha1)
            {
                fileGroup.Columns.Add("ハッシュ値");
                // Each row returned by GetHashs carries a count CNT and a hash FHASH. The hash is
                // then queried once for the displayed name and again for the group's files.
                foreach (DataRow dr in filesTableAdapter.GetHashs().Rows)
                {
                    ListViewItemEx lvie = new ListViewItemEx();
                    lvie.Text = dr["CNT"].ToString();
                    // The group row shows the name of the first file that has this hash; other
                    // files in the group may have different names.
                    dupcutDataSet.FILESRow drw = (dupcutDataSet.FILESRow)filesTableAdapter.GetFilesByHash(dr["FHASH"].ToString()).Rows[0];
                    lvie.SubItems.Add(drw.FNAME);
                    lvie.SubItems.Add(dr["FHASH"].ToString());
                    lvie.Checked = true; // 初期状態はチェック有り
                    List<ListViewItemFile> lvifs = new List<ListViewItemFile>();
                    foreach (dupcutDataSet.FILESRow drwFile in filesTableAdapter.GetFilesByHash(dr["FHASH"].ToString()).Rows)
                    {
                        ListViewItemFile lvi = new ListViewItemFile();
                        lvi.DeletedFile = false;
                        lvi.Directory = drwFile.DIRECTORY;
                        lvi.Filename = drwFile.FNAME;
                        lvi.Fsize = drwFile.FSIZE;
                        lvi.Fhash = drwFile.FHASH;
                        lvi.Fts = drwFile.FTS;
                        lvi.Lastcheck = drwFile.LASTCHECK;

                        lvi.SubItems.Add(drwFile.DIRECTORY);
                        lvi.SubItems.Add(drwFile.FNAME);
                        // The format "{0:#,0}" adds thousands separators, so 1234567 is shown as
                        // 1,234,567 in the current culture.
                        lvi.SubItems.Add(String.Format(@"{0:#,0}", drwFile.FSIZE));
                        lvi.SubItems.Add(drwFile.FTS.ToString());
                        lvifs.Add(lvi);
                    }
                    // Pre-checks files in the new group before it is attached to the row, so the
                    // lower list opens with the chosen rule already applied.
                    delCheck(lvifs);
                    lvie.ExtObject = lvifs;
                    fileGroup.Items.Add(lvie);
                    // Processes pending window messages after each group, so the form keeps
                    // repainting during a long load.
                    Application.DoEvents();
                }
                // ソートモード設定
                lvwColumnSorter.ColumnModes = new ListViewColumnSorter.ComparerMode[3] { 
                    ListViewColumnSorter.ComparerMode.Integer, 
                    ListViewColumnSorter.ComparerMode.String, 
                    ListViewColumnSorter.ComparerMode.String };
            }

            // The name-and-size grouping adds a right-aligned size column, which is sorted as Long
            // and not as text.
            if (this.radFileSize)
            {
                fileGroup.Columns.Add("ファイルサイズ").TextAlign = HorizontalAlignment.Right;
                foreach (DataRow dr in this.filesTableAdapter.GetFileNameSizes().Rows)
                {
                    ListViewItemEx lvie = new ListViewItemEx();
                    lvie.Text = dr["CNT"].ToString();
                    lvie.SubItems.Add(dr["FNAME"].ToString());
                    lvie.SubItems.Add(String.Format(@"{0:#,0}", (long)dr["FSIZE"]));
                    lvie.Checked = true; // 初期状態はチェック有り
                    List<ListViewItemFile> lvifs = new List<ListViewItemFile>();
                    // The group's key is cast back to long so that the lookup matches the same
                    // size it is grouped by.
                    foreach (dupcutDataSet.FILESRow drwFile in filesTableAdapter.GetFilesByNameSize(dr["FNAME"].ToString(), (long)dr["FSIZE"]).Rows)
                    {
                        ListViewItemFile lvi = new ListViewItemFile();
                        lvi.DeletedFile = false;
                        lvi.Directory = drwFile.DIRECTORY;
                        lvi.Filename = drwFile.FNAME;
                        lvi.Fsize = drwFile.FSIZE;
                        lvi.Fhash = drwFile.FHASH;
                        lvi.Fts = drwFile.FTS;
                        lvi.Lastcheck = drwFile.LASTCHECK;

                        lvi.SubItems.Add(drwFile.DIRECTORY);
                        lvi.SubItems.Add(drwFile.FNAME);
                        lvi.SubItems.Add(String.Format(@"{0:#,0}", drwFile.FSIZE));
                        lvi.SubItems.Add(drwFile.FTS.ToString());
                        lvifs.Add(lvi);
                    }
                    delCheck(lvifs);
                    lvie.ExtObject = lvifs;
                    fileGroup.Items.Add(lvie);
                    Application.DoEvents();
                }
                // ソートモード設定
                lvwColumnSorter.ColumnModes = new ListViewColumnSorter.ComparerMode[3] { 
                    ListViewColumnSorter.ComparerMode.Integer, 
                    ListViewColumnSorter.ComparerMode.String, 
                    ListViewColumnSorter.ComparerMode.Long };
            }

            // The name-only grouping has just two columns, so its sorter gets only two modes.
            if (this.radFile)
            {
                foreach (DataRow dr in this.filesTableAdapter.GetFileNames().Rows)
                {
                    ListViewItemEx lvie = new ListViewItemEx();
                    lvie.Text = dr["CNT"].ToString();
                    lvie.SubItems.Add(dr["FNAME"].ToString());
                    lvie.Checked = true; // 初期状態はチェック有り
                    List<ListViewItemFile> lvifs = new List<ListViewItemFile>();
                    foreach (dupcutDataSet.FILESRow drwFile in filesTableAdapter.GetFilesByName(dr["FNAME"].ToString()).Rows)
                    {
                        ListViewItemFile lvi = new ListViewItemFile();
                        lvi.DeletedFile = false;
                        lvi.Directory = drwFile.DIRECTORY;
                        lvi.Filename = drwFile.FNAME;
                        lvi.Fsize = drwFile.FSIZE;
                        lvi.Fhash = drwFile.FHASH;
                        lvi.Fts = drwFile.FTS;
                        lvi.Lastcheck = drwFile.LASTCHECK;

                        lvi.SubItems.Add(drwFile.DIRECTORY);
                        lvi.SubItems.Add(drwFile.FNAME);
                        lvi.SubItems.Add(String.Format(@"{0:#,0}", drwFile.FSIZE));
                        lvi.SubItems.Add(drwFile.FTS.ToString());
                        lvifs.Add(lvi);
                    }
                    delCheck(lvifs);
                    lvie.ExtObject = lvifs;
                    fileGroup.Items.Add(lvie);
                    Application.DoEvents();
                }
                // ソートモード設定
                lvwColumnSorter.ColumnModes = new ListViewColumnSorter.ComparerMode[2] { 
                    ListViewColumnSorter.ComparerMode.Integer, 
                    ListViewColumnSorter.ComparerMode.String };
            }

            // カラム設定
            fileList.Columns.Add("削除");
            // The first column, added just above, shows each file item's Text, which is never set,
            // so it holds only the check box. Directory, name, size and timestamp follow in that
            // order, matching the SubItems added in the loops.
            fileList.Columns.Add("ディレクトリ");
            fileList.Columns.Add("ファイル");
            fileList.Columns.Add("サイズ").TextAlign = HorizontalAlignment.Right;
            fileList.Columns.Add("日付");

            // ソートモード設定
            lvwColumnSorter2.ColumnModes = new ListViewColumnSorter.ComparerMode[5] { 
                    ListViewColumnSorter.ComparerMode.String, 
                    ListViewColumnSorter.ComparerMode.String, 
                    ListViewColumnSorter.ComparerMode.String,
                    ListViewColumnSorter.ComparerMode.Long,
                    ListViewColumnSorter.ComparerMode.DateTime };

            // The sorters are attached only after both lists are filled and their ColumnModes are
            // set.
            this.fileGroup.ListViewItemSorter = lvwColumnSorter;
            this.fileList.ListViewItemSorter = lvwColumnSorter2;

            // データ表示中 非表示
            this.textLabel.Text = "";

            // ボタン活性化
            this.btnChecked.Enabled = true;
            this.btnUnchecked.Enabled = true;
            this.btnDelete.Enabled = true;
        }

        //--------------------
        // フォーム表示後処理
        //--------------------
        private void DupDeleteList_Shown(object sender, EventArgs e)
        {
            // Loading starts from Shown rather than Load, so the form and its wait message are
            // already on screen while the groups are queried.
            this.loadShow();
        }

        //------------------
        // チェック制御メソッド
        //------------------
        private void delCheck(List<ListViewItemFile> lvifs)
        {
            // Each rule compares every pair within the group and checks a file whenever it loses
            // to some other file. The one or more files that lose to none, including all files in
            // a full tie, stay unchecked. For modification times A<B<C, rule 1 checks A and B and
            // keeps C.
            if (1 == this.delOption)
            { // 更新日時の古い方
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Fts.ToFileTime() > lvifs[j].Fts.ToFileTime())
                        {
                            lvifs[j].Checked = true;
                        }
                    }
                }
            }
            else if (2 == this.delOption)
            { // 更新日時の新しい方
                // Checks any file newer than some other file. For times A<B<C it checks B and C
                // and keeps the oldest, A.
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Fts.ToFileTime() > lvifs[j].Fts.ToFileTime())
                        {
                            lvifs[i].Checked = true;
                        }
                    }
                }
            }
            else if (3 == this.delOption)
            { // サイズの小さい方
                // Checks any file smaller than some other file, keeping the largest. In a
                // name-and-size group every size is equal, so nothing is checked.
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Fsize < lvifs[j].Fsize)
                        {
                            lvifs[i].Checked = true;
                        }
                    }
                }
            }
            else if (4 == this.delOption)
            { // サイズの大きい方
                // Checks any file larger than some other file, keeping the smallest.
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Fsize > lvifs[j].Fsize)
                        {
                            lvifs[i].Checked = true;
                        }
                    }
                }
            }
            else if (5 == this.delOption)
            { // ファイル名が長い方
                // Compares name lengths in characters. For names a.txt, ab.txt and abc.txt, it
                // checks the two longer names and keeps a.txt.
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Filename.Length > lvifs[j].Filename.Length)
                        {
                            lvifs[i].Checked = true;
                        }
                    }
                }
            }
            else if (6 == this.delOption)
            { // ファイル名が短い方
                // Checks any name shorter than some other name in the group, keeping the longest.
                for (int i = 0; i < lvifs.Count; i++)
                {
                    for (int j = 0; j < lvifs.Count; j++)
                    {
                        if (lvifs[i].Filename.Length < lvifs[j].Filename.Length)
                        {
                            lvifs[i].Checked = true;
                        }
                    }
                }
            }
        }

        //-------------------
        // 閉じるボタンクリック時
        //-------------------
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        //-------------------
        // 削除ボタンクリック時
        //-------------------
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // AllDialogs asks for confirmation on each file. If the check box is ticked, the shell
            // shows dialogs only for errors.
            UIOption uiMode = UIOption.AllDialogs;
            if (chkDelFast.Checked)
            { // ファイル削除時に確認しないが チェックオン場合
                uiMode = UIOption.OnlyErrorDialogs;
            }

            // チェックが入っているグループだけで回す
            foreach (ListViewItemEx lvie in fileGroup.Items)
            {
                // Skips any group whose row is unchecked, even if files inside it are checked.
                if (lvie.Checked)
                {
                    List<ListViewItemFile> lvifs = (List<ListViewItemFile>)lvie.ExtObject;
                    foreach (ListViewItemFile lvi in lvifs)
                    {
                        if (lvi.Checked && !lvi.DeletedFile)
                        {
                            if (File.Exists(lvi.Directory + "\\" + lvi.Filename))
                            {
                                FileSystem.DeleteFile(
                                    lvi.Directory + "\\" + lvi.Filename,
                                    uiMode,
                                    RecycleOption.SendToRecycleBin,
                                    UICancelOption.DoNothing);
                            }
                            // As in the context-menu delete, the table row goes only once the file
                            // is absent from disk, so files the user declined to delete stay in
                            // the table.
                            if (!File.Exists(lvi.Directory + "\\" + lvi.Filename))
                            {
                                lvi.DeletedFile = true;
                                this.filesTableAdapter.DeleteFile(
                                    lvi.Directory,
                                    lvi.Filename);
                            }
                        }
                    }

                    for (int i = (lvifs.Count - 1); 0 <= i; i--)
                    {
                        if (lvifs[i].DeletedFile)
                        {
                            lvifs.RemoveAt(i);
                        }
                    }
                }
            }

            // Rebuilds both lists from the table adapter, so groups reduced to one file drop out
            // through the queries.
            this.loadShow();
        }

        //-------------------
        // 上リストソート
        //-------------------
        private void fileGroup_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // 同じカラムをクリックした場合
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // 逆ソート
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    // Clicking the current sort column again flips the direction; clicking a
                    // different column starts at ascending.
                    lvwColumnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                lvwColumnSorter.SortColumn = e.Column;
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // ソート実行
            this.fileGroup.Sort();
        }

        //-------------------
        // 下リストソート
        //-------------------
        private void fileList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // 同じカラムをクリックした場合
            if (e.Column == lvwColumnSorter2.SortColumn)
            {
                // 逆ソート
                if (lvwColumnSorter2.Order == SortOrder.Ascending)
                {
                    lvwColumnSorter2.Order = SortOrder.Descending;
                }
                else
                {
                    lvwColumnSorter2.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Same toggle rule as the upper list, applied to its own sorter so the two lists
                // keep separate sort states.
                lvwColumnSorter2.SortColumn = e.Column;
                lvwColumnSorter2.Order = SortOrder.Ascending;
            }

            // ソート実行
            this.fileList.Sort();
        }
    }

    //-------------------------------------------------------

    //--------------- Extended ListViewItem ----------------
    public class ListViewItemFile : ListViewItem
    {
        /// <summary>
        /// Set once a file is confirmed absent from disk. Both delete handlers skip files marked
        /// this way and drop them from their group list.
        /// </summary>
        private bool deletedFile;
        private Int32 fid;
        private string directory;
        private string filename;
        private long fsize;
        private string fhash;
        /// <summary>
        /// The timestamp shown in the date column and compared by delete rules 1 and 2 through
        /// ToFileTime.
        /// </summary>
        private DateTime fts;
        private DateTime lastcheck;

        public bool DeletedFile
        {
            get { return this.deletedFile; }
            set { this.deletedFile = value; }
        }

        public Int32 Fid
        {
            get { return this.fid; }
            set { this.fid = value; }
        }

        public string Directory
        {
            get { return this.directory; }
            set { this.directory = value; }
        }

        public string Filename
        {
            get { return this.filename; }
            set { this.filename = value; }
        }

        public long Fsize
        {
            get { return this.fsize; }
            set { this.fsize = value; }
        }

        public string Fhash
        {
            get { return this.fhash; }
            set { this.fhash = value; }
        }

        public DateTime Fts
        {
            get { return this.fts; }
            set { this.fts = value; }
        }

        public DateTime Lastcheck
        {
            get { return this.lastcheck; }
            set { this.lastcheck = value; }
        }
    }

    //--------------- Extended ListViewItem (group) ----------------
    public class ListViewItemEx : ListViewItem
    {
        /// <summary>
        /// Holds the group's List&lt;ListViewItemFile&gt;, stored as object. The handlers cast it
        /// back before use, so anything else stored here would fail those casts.
        /// </summary>
        private object extObject;

        public object ExtObject
        {
            get { return this.extObject; }
            set { this.extObject = value; }
        }
    }
}
