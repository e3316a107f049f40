/*
 * Holds the typed table for scanned files and the SQLite layer that stores it. FILESDataTable
 * fixes six columns whose order and names the other code relies on: the scan's Rows.Add is
 * positional, and ReplaceFiles turns each column name into an insert parameter. FILESTableAdapter
 * opens its connection lazily in command, creates the FILES table on first use and keeps the
 * connection for its own lifetime. The grouped queries return only values seen more than once, and
 * the GetFilesBy methods fetch the rows of one such group into a FILESDataTable.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace Dupcut
{
    //--------------- 型指定 DataSet ----------------
    public class dupcutDataSet : DataSet
    {
        public dupcutDataSet()
        {
            this.Tables.Add(new FILESDataTable());
        }

        //-------------------
        // FILES テーブル
        //-------------------
        public class FILESDataTable : DataTable
        {
            /// <summary>
            /// Renaming a column breaks ReplaceFiles, whose parameter names come from these names,
            /// and reordering them breaks positional Rows.Add calls.
            /// </summary>
            public FILESDataTable() : base("FILES")
            {
                this.Columns.Add("DIRECTORY", typeof(string));
                this.Columns.Add("FNAME", typeof(string));
                this.Columns.Add("FSIZE", typeof(long));
                this.Columns.Add("FHASH", typeof(string));
                this.Columns.Add("FTS", typeof(DateTime));
                this.Columns.Add("LASTCHECK", typeof(DateTime));
            }

            /// <summary>
            /// Together with NewRowFromBuilder, this makes NewRow, Rows.Add and adapter fills
            /// create FILESRow objects, so any row of this table can be cast to FILESRow for the
            /// typed getters.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(FILESRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new FILESRow(builder);
            }
        }

        //-------------------
        // FILES 行
        //-------------------
        public class FILESRow : DataRow
        {
            internal FILESRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the raw cell, so a DBNull or differently typed value throws
            /// InvalidCastException.
            /// </summary>
            public string DIRECTORY
            {
                get { return (string)this["DIRECTORY"]; }
            }

            public string FNAME
            {
                get { return (string)this["FNAME"]; }
            }

            public long FSIZE
            {
                get { return (long)this["FSIZE"]; }
            }

            public string FHASH
            {
                get { return (string)this["FHASH"]; }
            }

            public DateTime FTS
            {
                get { return (DateTime)this["FTS"]; }
            }

            public DateTime LASTCHECK
            {
                get { return (DateTime)this["LASTCHECK"]; }
            }
        }
    }
}

namespace Dupcut.dupcutDataSetTableAdapters
{
    //--------------- FILES テーブルアダプタ ----------------
    public class FILESTableAdapter : Component
    {
        private bool clearBeforeFill;
        /// <summary>
        /// Null until the first command call opens it; every query of this adapter instance then
        /// shares it.
        /// </summary>
        private SqliteConnection connection;

        public bool ClearBeforeFill
        {
            get { return this.clearBeforeFill; }
            set { this.clearBeforeFill = value; }
        }

        //-------------------
        // 2件以上あるハッシュ値
        //-------------------
        public DataTable GetHashs()
        {
            // One row per hash held by two or more files, with CNT as the count; e.g. three files
            // of equal content give one row with CNT 3, and a file with a unique hash gives none.
            return this.fill(new DataTable(), this.command(
                "SELECT COUNT(*) AS CNT, FHASH FROM FILES GROUP BY FHASH HAVING COUNT(*) > 1"));
        }

        public dupcutDataSet.FILESDataTable GetFilesByHash(string fhash)
        {
            SqliteCommand cmd = this.command("SELECT * FROM FILES WHERE FHASH = @FHASH");
            cmd.Parameters.AddWithValue("@FHASH", fhash);
            return this.fill(new dupcutDataSet.FILESDataTable(), cmd);
        }

        //-------------------
        // 2件以上あるファイル名とサイズ
        //-------------------
        public DataTable GetFileNameSizes()
        {
            // Groups by the pair, so two 3-byte x.txt files and one 4-byte x.txt give a single row
            // with CNT 2.
            return this.fill(new DataTable(), this.command(
                "SELECT COUNT(*) AS CNT, FNAME, FSIZE FROM FILES GROUP BY FNAME, FSIZE HAVING COUNT(*) > 1"));
        }

        public dupcutDataSet.FILESDataTable GetFilesByNameSize(string fname, long fsize)
        {
            SqliteCommand cmd = this.command("SELECT * FROM FILES WHERE FNAME = @FNAME AND FSIZE = @FSIZE");
            cmd.Parameters.AddWithValue("@FNAME", fname);
            cmd.Parameters.AddWithValue("@FSIZE", fsize);
            return this.fill(new dupcutDataSet.FILESDataTable(), cmd);
        }

        //-------------------
        // 2件以上あるファイル名
        //-------------------
        public DataTable GetFileNames()
        {
            // Groups by name alone, so the same three x.txt files give one row with CNT 3.
            return this.fill(new DataTable(), this.command(
                "SELECT COUNT(*) AS CNT, FNAME FROM FILES GROUP BY FNAME HAVING COUNT(*) > 1"));
        }

        public dupcutDataSet.FILESDataTable GetFilesByName(string fname)
        {
            SqliteCommand cmd = this.command("SELECT * FROM FILES WHERE FNAME = @FNAME");
            cmd.Parameters.AddWithValue("@FNAME", fname);
            return this.fill(new dupcutDataSet.FILESDataTable(), cmd);
        }

        //-------------------
        // ファイル行削除
        //-------------------
        public int DeleteFile(string directory, string fname)
        {
            // Matches on directory and name only; returns the number of rows removed, 0 when none
            // matched.
            SqliteCommand cmd = this.command("DELETE FROM FILES WHERE DIRECTORY = @DIRECTORY AND FNAME = @FNAME");
            cmd.Parameters.AddWithValue("@DIRECTORY", directory);
            cmd.Parameters.AddWithValue("@FNAME", fname);
            return cmd.ExecuteNonQuery();
        }

        //-------------------
        // 全行を入れ替え
        //-------------------
        public void ReplaceFiles(dupcutDataSet.FILESDataTable files)
        {
            // The delete and all inserts share one transaction: disposing it without Commit after
            // a failed insert rolls back and leaves the old rows in place.
            SqliteCommand cmd = this.command("DELETE FROM FILES");
            using (SqliteTransaction tran = this.connection.BeginTransaction())
            {
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO FILES (DIRECTORY, FNAME, FSIZE, FHASH, FTS, LASTCHECK) "
                    + "VALUES (@DIRECTORY, @FNAME, @FSIZE, @FHASH, @FTS, @LASTCHECK)";
                foreach (DataRow row in files.Rows)
                {
                    // AddWithValue appends, so the previous row's parameters are cleared first;
                    // names are "@" plus the column name and must match the INSERT placeholders.
                    cmd.Parameters.Clear();
                    foreach (DataColumn col in files.Columns)
                    {
                        cmd.Parameters.AddWithValue("@" + col.ColumnName, row[col]);
                    }
                    cmd.ExecuteNonQuery();
                }
                // An empty table still commits, leaving FILES empty.
                tran.Commit();
            }
        }

        //-------------------
        // 接続 (初回にテーブル作成)
        //-------------------
        private SqliteCommand command(string sql)
        {
            // Runs on the first call only: opens the connection named in the application config
            // and makes sure the table exists, so any public method may be called first.
            if (null == this.connection)
            {
                this.connection = new SqliteConnection(ConfigurationManager.ConnectionStrings[
                    "Dupcut.Properties.Settings.dupcutConnectionString"].ConnectionString);
                this.connection.Open();
                new SqliteCommand("CREATE TABLE IF NOT EXISTS FILES (DIRECTORY TEXT, FNAME TEXT, FSIZE INTEGER, "
                    + "FHASH TEXT, FTS DATETIME, LASTCHECK DATETIME)", this.connection).ExecuteNonQuery();
            }
            return new SqliteCommand(sql, this.connection);
        }

        /// <summary>
        /// Generic, so the caller gets back the same typed table it passed in; Fill adds the
        /// query's rows to whatever the table already holds.
        /// </summary>
        private T fill<T>(T table, SqliteCommand cmd) where T : DataTable
        {
            new SqliteDataAdapter(cmd).Fill(table);
            return table;
        }
    }
}
