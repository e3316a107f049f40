/*
 * xUnit tests that drive the program end to end. Each test writes files under a fresh temporary
 * folder, calls Program.Start on it, and checks the groups and files the form shows and the rows
 * left in FILES. Parallel runs are disabled because the DataDirectory that locates the database is
 * set for the whole AppDomain. Show, Find, List and Click reach the form's controls by name, and
 * Raise calls protected handlers by reflection. A few tests fill FILES directly or build the
 * sorter alone.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dupcut.dupcutDataSetTableAdapters;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dupcut.Tests
{
    public class DupcutTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test's folder and database apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "dupcut-" + Guid.NewGuid().ToString("N"));
        private DupDeleteListForm form;

        public DupcutTests()
        {
            Directory.CreateDirectory(this.root);
            // The connection string points at |DataDirectory|dupcut.db: each test gets a database of its own.
            AppDomain.CurrentDomain.SetData("DataDirectory", this.root + Path.DirectorySeparatorChar);
        }

        public void Dispose()
        {
            if (null != this.form)
            {
                this.form.Dispose();
            }
            // Recursive, so the scanned files and the dupcut.db in root go too.
            Directory.Delete(this.root, true);
        }

        /// <summary>
        /// Files go under root/data, which keeps the database file in root outside the scanned
        /// folder; the fixed write time of 1 January lets tests order copies by year.
        /// </summary>
        private string Write(string relative, string content, int year = 2024)
        {
            string path = Path.Combine(this.root, "data", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            File.SetLastWriteTime(path, new DateTime(year, 1, 1));
            return path;
        }

        /// <summary>
        /// The scanned folder is always prepended, so args hold only the mode and delete option;
        /// DoEvents lets pending messages run before the lists are read.
        /// </summary>
        private ListView Show(params string[] args)
        {
            string[] startArgs = new string[args.Length + 1];
            startArgs[0] = Path.Combine(this.root, "data");
            args.CopyTo(startArgs, 1);
            this.form = Program.Start(startArgs);
            this.form.Show();
            Application.DoEvents();
            return this.List("fileGroup");
        }

        private ListView List(string name)
        {
            return (ListView)this.Find(name);
        }

        private Control Find(string name)
        {
            // Searches child controls recursively; [0] throws when no control has the name.
            return this.form.Controls.Find(name, true)[0];
        }

        private void Click(string button)
        {
            ((Button)this.Find(button)).PerformClick();
        }

        private static string Row(ListViewItem item)
        {
            // Joins every subitem text with "|", e.g. count, name and size as "2|x.txt|3".
            return string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        }

        private static ListViewItem Group(ListView groups, string fname)
        {
            // Subitem 1 holds the file name; Single throws if zero or several groups match.
            return groups.Items.Cast<ListViewItem>().Single(i => fname == i.SubItems[1].Text);
        }

        // The form's own handlers for what only a user's mouse raises: a column click and the end of a resize.
        private static void Raise(Control control, string method, EventArgs e)
        {
            // Looks up a non-public instance method by name; an exception inside the handler
            // surfaces as TargetInvocationException.
            control.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        [Fact]
        public void StartScansFolderAndListsHashGroup()
        {
            Write("a.txt", "same");
            Write("sub/b.txt", "same");
            Write("sub/deeper/c.txt", "same");
            // unique.txt has a hash of its own, so it forms no group.
            Write("unique.txt", "other");

            ListView groups = Show("hash");

            // Exactly one group, whose first column holds the copy count of 3.
            ListViewItem group = (ListViewItem)Assert.Single(groups.Items);
            Assert.Equal("3", group.Text);
            group.Selected = true;
            Assert.Equal(3, List("fileList").Items.Count);
        }

        [Theory]
        [InlineData("size", "2|x.txt|3")]
        [InlineData("name", "3|x.txt")]
        public void GroupsByNameAndSizeOrByName(string mode, string expectedRow)
        {
            // abc and xyz share name and 3-byte size, while abcd differs in size: size mode groups
            // two files and name mode all three.
            Write("d1/x.txt", "abc");
            Write("d2/x.txt", "xyz");
            Write("d3/x.txt", "abcd");

            ListView groups = Show(mode);

            ListViewItem group = (ListViewItem)Assert.Single(groups.Items);
            Assert.Equal(expectedRow, Row(group));
            group.Selected = true;
            Assert.Equal(int.Parse(group.Text), List("fileList").Items.Count);
        }

        // d2/x.txt and d3/longer-x.txt share a hash (older/newer, shorter/longer name);
        // d1/x.txt and d2/x.txt share a name (smaller/larger).
        [Theory]
        [InlineData("hash", "1", "d2/x.txt")]
        [InlineData("hash", "2", "d3/longer-x.txt")]
        [InlineData("name", "3", "d1/x.txt")]
        [InlineData("name", "4", "d2/x.txt")]
        [InlineData("hash", "5", "d3/longer-x.txt")]
        [InlineData("hash", "6", "d2/x.txt")]
        [InlineData("hash", "7", "")]
        public void DelOptionChecksCopies(string mode, string delOption, string expectedChecked)
        {
            Write("d1/x.txt", "a", 2020);
            Write("d2/x.txt", "abc", 2021);
            Write("d3/longer-x.txt", "abc", 2022);

            ListView groups = Show(mode, delOption);
            ((ListViewItem)Assert.Single(groups.Items)).Selected = true;

            // Checked files are listed as folder/name joined by commas, so the empty string
            // expected for option 7 means neither copy is checked.
            Assert.Equal(expectedChecked, string.Join(",", List("fileList").Items.Cast<ListViewItemFile>()
                .Where(f => f.Checked).Select(f => Path.GetFileName(f.Directory) + "/" + f.Filename)));
        }

        [Fact]
        public void CheckAllAndUncheckAllSetEveryGroupRow()
        {
            // Two hash groups, a and b, so both buttons must reach more than one row.
            Write("a1.txt", "a");
            Write("a2.txt", "a");
            Write("b1.txt", "b");
            Write("b2.txt", "b");
            ListView groups = Show("hash");

            Click("btnUnchecked");
            Assert.All(groups.Items.Cast<ListViewItem>(), g => Assert.False(g.Checked));
            Click("btnChecked");
            Assert.All(groups.Items.Cast<ListViewItem>(), g => Assert.True(g.Checked));
        }

        [Fact]
        public void DeleteRemovesCheckedCopiesAndReloads()
        {
            string older = Write("d1/a.txt", "same", 2020);
            string newer = Write("d2/a.txt", "same", 2021);
            string gone = Write("d1/b.txt", "b", 2020);
            Write("d2/b.txt", "b", 2021);
            ListView groups = Show("hash", "1");
            ((CheckBox)Find("chkDelFast")).Checked = true;
            // d1/b.txt vanishes from disk after the scan, so the delete meets a file that no
            // longer exists.
            File.Delete(gone);

            Click("btnDelete");

            Assert.False(File.Exists(older));
            Assert.True(File.Exists(newer));
            // Each name keeps one row, and with no hash held twice the reloaded group list is
            // empty.
            Assert.Single(new FILESTableAdapter().GetFilesByName("a.txt").Rows);
            Assert.Single(new FILESTableAdapter().GetFilesByName("b.txt").Rows);
            Assert.Empty(groups.Items);
        }

        [Fact]
        public void UncheckedGroupAndMenuWithoutSelectionDeleteNothing()
        {
            string older = Write("d1/a.txt", "same", 2020);
            Write("d2/a.txt", "same", 2021);
            ListView groups = Show("hash", "1");

            // With every group unchecked the button deletes nothing, and the first context-menu
            // item does nothing while no group is selected.
            Click("btnUnchecked");
            Click("btnDelete");
            groups.ContextMenuStrip.Items[0].PerformClick();

            Assert.True(File.Exists(older));
            Assert.Equal(2, new FILESTableAdapter().GetFilesByName("a.txt").Rows.Count);
            Assert.Single(groups.Items);
        }

        [Fact]
        public void ContextMenuDeletesSelectedGroupOnly()
        {
            string x1 = Write("d1/x.txt", "a");
            Write("d2/x.txt", "abc");
            Write("d3/x.txt", "xyz");
            string y1 = Write("d1/y.txt", "a");
            Write("d2/y.txt", "ab");
            // Name mode with option 3: x.txt forms a group of three and y.txt a group of two.
            ListView groups = Show("name", "3");
            ToolStripItem menuDelete = groups.ContextMenuStrip.Items[0];

            Group(groups, "x.txt").Selected = true;
            menuDelete.PerformClick();
            Assert.False(File.Exists(x1));
            Assert.True(File.Exists(y1));
            // After the delete, the two remaining x.txt copies are still listed.
            Assert.Equal(2, List("fileList").Items.Count);

            ListViewItem y = Group(groups, "y.txt");
            y.Selected = true;
            // y1 is removed from disk before the menu runs; afterwards one y.txt row remains, the
            // y.txt group leaves the list and the file list is emptied.
            File.Delete(y1);
            menuDelete.PerformClick();
            Assert.Single(new FILESTableAdapter().GetFilesByName("y.txt").Rows);
            Assert.DoesNotContain(y, groups.Items.Cast<ListViewItem>());
            Assert.Empty(List("fileList").Items);
        }

        [Fact]
        public void ColumnClickSortsCountsAsNumbersThenReverses()
        {
            // Ten identical "ten" files, plus nine "nine" files and one "single", give groups
            // counted 10 and 9.
            for (int i = 0; i < 10; i++)
            {
                Write("ten" + i + ".txt", "ten");
                Write("nine" + i + ".txt", 9 > i ? "nine" : "single");
            }
            ListView groups = Show("hash");

            Raise(groups, "OnColumnClick", new ColumnClickEventArgs(0));
            // As text, "10" would sort before "9", so 9 then 10 shows a numeric comparison; the
            // second click reverses it.
            Assert.Equal(new[] { "9", "10" }, groups.Items.Cast<ListViewItem>().Select(g => g.Text));
            Raise(groups, "OnColumnClick", new ColumnClickEventArgs(0));
            Assert.Equal(new[] { "10", "9" }, groups.Items.Cast<ListViewItem>().Select(g => g.Text));
        }

        [Fact]
        public void ColumnClickSortsSizesOverTwoGiB()
        {
            // Rows go straight into FILES without a scan, so a size beyond int.MaxValue
            // (2,147,483,647) needs no real file.
            dupcutDataSet.FILESDataTable files = new dupcutDataSet.FILESDataTable();
            foreach (string dir in new[] { "d1", "d2" })
            {
                files.Rows.Add(dir, "big.bin", 3000000000L, "B", DateTime.Now, DateTime.Now);
                files.Rows.Add(dir, "small.bin", 5L, "S", DateTime.Now, DateTime.Now);
            }
            new FILESTableAdapter().ReplaceFiles(files);
            // Built without Program.Start, so it shows whatever FILES already holds, grouped by
            // size.
            this.form = new DupDeleteListForm();
            this.form.RadFileSize = true;
            this.form.Show();
            Application.DoEvents();
            ListView groups = List("fileGroup");

            Raise(groups, "OnColumnClick", new ColumnClickEventArgs(2));
            Assert.Equal(new[] { "small.bin", "big.bin" }, groups.Items.Cast<ListViewItem>().Select(g => g.SubItems[1].Text));
            Group(groups, "big.bin").Selected = true;
            // Sorting the big group's file list by column 3 must keep both rows.
            Raise(List("fileList"), "OnColumnClick", new ColumnClickEventArgs(3));
            Assert.Equal(2, List("fileList").Items.Count);
        }

        [Theory]
        [InlineData("Long", "9,999", "10,000")]
        [InlineData("DateTime", "12/01/2024 10:00:00", "01/02/2025 09:00:00")]
        public void SorterComparesSizesAndDatesByValue(string mode, string smaller, string larger)
        {
            // Fixes the culture so the thousands separator and date format parse the same on every
            // machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            ListViewColumnSorter sorter = new ListViewColumnSorter(0, SortOrder.Ascending,
                (ListViewColumnSorter.ComparerMode)Enum.Parse(typeof(ListViewColumnSorter.ComparerMode), mode));

            // As strings, "9,999" and "12/01/2024" sort after "10,000" and "01/02/2025", so a
            // negative result shows the values were parsed and compared.
            Assert.True(0 > sorter.Compare(new ListViewItem(smaller), new ListViewItem(larger)));
        }

        [Fact]
        public void ResizeFitsSplitListsButNotBelowMinimum()
        {
            Write("a.txt", "a");
            Show();
            Control split = Find("spCont");

            // At 900 by 600 the split container is 24 narrower and 70 shorter than the form.
            this.form.Size = new Size(900, 600);
            Raise(this.form, "OnResizeEnd", EventArgs.Empty);
            Assert.Equal(new Size(876, 530), split.Size);

            // The same margins at 500 by 300 would give 476 by 230; 676 by 400 is expected
            // instead, so the split does not shrink below that.
            this.form.Size = new Size(500, 300);
            Raise(this.form, "OnResizeEnd", EventArgs.Empty);
            Assert.Equal(new Size(676, 400), split.Size);
        }

        [Fact]
        public void CloseButtonClosesWindow()
        {
            Write("a.txt", "a");
            Show();

            Click("btnClose");

            Assert.False(this.form.Visible);
        }

        [Fact]
        public void StartWithoutFolderFailsAndSecondStartReplacesRows()
        {
            Write("a.txt", "same");
            Write("b.txt", "same");
            string[] args = { Path.Combine(this.root, "data") };
            // The first scan records a.txt and b.txt, which share a hash.
            Program.Start(args).Dispose();

            // With no arguments Main returns 1 before any scan or window.
            Assert.Equal(1, Program.Main(new string[0]));
            Program.Start(args).Dispose();

            // A second scan replaces rather than appends, so the single hash group still counts 2,
            // not 4; SQLite's COUNT comes back as a long.
            Assert.Equal(2L, new FILESTableAdapter().GetHashs().Rows[0]["CNT"]);
        }
    }
}
