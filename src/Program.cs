/*
 * Records every file under a folder into the FILES table, then opens the duplicate list form. Main
 * checks the arguments and runs the form that Start returns. Start calls Scan first, so FILES is
 * replaced before the form is built, and only then sets the grouping mode and delete option from
 * the other arguments.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Dupcut.dupcutDataSetTableAdapters;

namespace Dupcut
{
    static class Program
    {
        //-------------------
        // 起動: Dupcut.exe FOLDER [hash|name|size] [DELOPTION]
        //-------------------
        [STAThread]
        internal static int Main(string[] args)
        {
            // With no folder argument, the usage text goes to standard error and the exit code is
            // 1, with no scan and no window.
            if (1 > args.Length)
            {
                Console.Error.WriteLine("使い方: Dupcut.exe FOLDER [hash|name|size] [DELOPTION]");
                return 1;
            }
            Application.Run(Start(args));
            return 0;
        }

        //-------------------
        // フォルダ記録後にフォームを作成
        //-------------------
        internal static DupDeleteListForm Start(string[] args)
        {
            Scan(args[0]);

            // A mode other than hash, name or size leaves all three radio flags false.
            string mode = (1 < args.Length) ? args[1] : "hash";
            DupDeleteListForm form = new DupDeleteListForm();
            form.RadSha1 = ("hash" == mode);
            form.RadFile = ("name" == mode);
            form.RadFileSize = ("size" == mode);
            form.DelOption = (2 < args.Length) ? int.Parse(args[2]) : 0;
            return form;
        }

        //-------------------
        // フォルダ以下の全ファイルを FILES に記録
        //-------------------
        private static void Scan(string folder)
        {
            // Taken once, so every row from one scan carries the same LASTCHECK.
            DateTime lastcheck = DateTime.Now;
            dupcutDataSet.FILESDataTable files = new dupcutDataSet.FILESDataTable();
            using (SHA1 sha1 = SHA1.Create())
            {
                foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    FileInfo fi = new FileInfo(path);
                    byte[] hash;
                    using (FileStream fs = fi.OpenRead())
                    {
                        // Reads the whole file; once BitConverter's dashes are removed, the
                        // 20-byte SHA-1 becomes 40 upper-case hex digits, e.g. "0A-1B-..." becomes
                        // "0A1B...".
                        hash = sha1.ComputeHash(fs);
                    }
                    // Values are positional and follow the FILESDataTable column order.
                    files.Rows.Add(fi.DirectoryName, fi.Name, fi.Length,
                        BitConverter.ToString(hash).Replace("-", ""), fi.LastWriteTime, lastcheck);
                }
            }
            // Swaps the whole table in one call, so rows from earlier scans of any folder
            // disappear.
            new FILESTableAdapter().ReplaceFiles(files);
        }
    }
}
