using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dupcut.Tests
{
    public class JobTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "dupcut-" + Guid.NewGuid().ToString("N"));
        private DupDeleteListForm form;

        public JobTests()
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
            Directory.Delete(this.root, true);
        }

        private string Write(string relative, string content)
        {
            string path = Path.Combine(this.root, "data", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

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
            return (ListView)this.form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StartScansFolderAndListsHashGroup()
        {
            Write("a.txt", "same");
            Write("sub/b.txt", "same");
            Write("sub/deeper/c.txt", "same");
            Write("unique.txt", "other");

            ListView groups = Show("hash");

            ListViewItem group = (ListViewItem)Assert.Single(groups.Items);
            Assert.Equal("3", group.Text);
            group.Selected = true;
            Assert.Equal(3, List("fileList").Items.Count);
        }
    }
}
