/*
 * Sorts ListView rows by the text of one column's subitems, serving as the IComparer the ListView
 * calls for each pair of rows. Each comparison first picks a mode: the entry for the sort column
 * in ColumnModes when that array has one, otherwise the mode set through Mode or the constructor.
 * It then parses or compares the two texts and flips the sign for descending order. Callers set
 * SortColumn, Order and the modes before the ListView sorts.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Dupcut
{

	/// <summary>
	/// このクラスは、ListView コントロールの列を並べ替えるために使用されます。
	/// </summary>
	internal class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// 比較方法を選択する列挙型
		/// </summary>
		public enum ComparerMode : int
		{
			String = 0,
			Integer = 1,
			DateTime = 2,
			Long=3,
            DateTimeStr = 4,
        }

		/// <summary>
		/// リストビュー項目の比較を行う方法を指定します。
		/// </summary>
		/// <param name="x">比較する最初のオブジェクト</param>
		/// <param name="y">比較する 2 番目のオブジェクト</param>
		/// <returns>等しい場合は 0。x が y より小さい場合は負の値。x が y より大きい場合は正の値。</returns>
		public int Compare(object x, object y)
		{
			int compareResult;
			ListViewItem listviewX, listviewY;

			// 比較するオブジェクトの Listview のサブアイテムを比較します。
			listviewX = (ListViewItem) x;
			listviewY = (ListViewItem) y;

			// The per-column array overrides compareMode only when it has an entry at
			// ColumnToSort, so with two entries and column 3 the last mode stays. This writes
			// compareMode itself, so Mode afterwards reports the column's mode.
			if (columnModes != null && columnModes.Length > ColumnToSort)
			{
				compareMode = this.columnModes[ColumnToSort];
			}

			compareResult = 0;

			switch (compareMode)
			{
				case ComparerMode.String:		
					compareResult = String.Compare(listviewX.SubItems[ColumnToSort].Text, 
						listviewY.SubItems[ColumnToSort].Text);
					break;
				case ComparerMode.Long:		
					// Commas are stripped so grouped numbers such as "1,234" parse as 1234; text
					// that still is not a number makes long.Parse throw.
					long iLongX = long.Parse(listviewX.SubItems[ColumnToSort].Text.Replace(",",""));
					long iLongY = long.Parse(listviewY.SubItems[ColumnToSort].Text.Replace(",", ""));

					// Only the sign of the difference is kept, so 5 against 12 gives -7 and the
					// result is -1.
					long iDiffL = iLongX - iLongY;
					if( iDiffL > 0)
					{
						compareResult = 1;
					}
					else if( iDiffL < 0)
					{
						compareResult = -1;
					}
					else
					{
						compareResult = 0;
					}
					break;

				case ComparerMode.Integer:		
					int iX = int.Parse(listviewX.SubItems[ColumnToSort].Text.Replace(",",""));
					int iY = int.Parse(listviewY.SubItems[ColumnToSort].Text.Replace(",",""));

					compareResult = iX.CompareTo(iY);
					break;
				case ComparerMode.DateTime:
					compareResult = DateTime.Compare(
						DateTime.Parse(listviewX.SubItems[ColumnToSort].Text),
						DateTime.Parse(listviewY.SubItems[ColumnToSort].Text));
					break;
				case ComparerMode.DateTimeStr:
					// Here the raw text is compared as a string, so the order matches time order
					// only when every value is written in the same fixed-width form.
					compareResult = String.Compare(listviewX.SubItems[ColumnToSort].Text,
						listviewY.SubItems[ColumnToSort].Text);
					break;
			}

			if (OrderOfSort == SortOrder.Ascending)
			{
				return compareResult;
			}
			if (OrderOfSort == SortOrder.Descending)
			{
				return (-compareResult);
			}

			// SortOrder.None reaches this line, so every pair of rows counts as equal.
			return 0;
		}

		public int SortColumn
		{
			set { this.ColumnToSort = value; }
			get { return this.ColumnToSort; }
		}

		public SortOrder Order
		{
			set { this.OrderOfSort = value; }
			get { return this.OrderOfSort; }
		}

		public ComparerMode Mode
		{
			set { compareMode = value; }
			get { return compareMode; }
		}

		public ComparerMode[] ColumnModes
		{
			set { this.columnModes = value; }
		}

		/// <summary>
		/// 現在、どの列をソートしているか
		/// </summary>
		private int ColumnToSort;

		/// <summary>
		/// ソートの方向
		/// </summary>
		private SortOrder OrderOfSort;

		/// <summary>
		/// 並べ替えの比較を行うためのオブジェクト
		/// </summary>
		private CaseInsensitiveComparer ObjectCompare;

		/// <summary>
		/// 列ごとのタイプ
		/// </summary>
		private ComparerMode compareMode;
		/// <summary>
		/// Indexed by column number and only settable, never read back.
		/// </summary>
		private ComparerMode[] columnModes;

		/// <summary>
		/// クラスの新しいインスタンスを初期化します
		/// </summary>
		public ListViewColumnSorter()
		{
			// デフォルトでは、最初の列で並べ替えを行います。
			ColumnToSort = 0;

			// ソート方向のデフォルトは「なし」です。
			OrderOfSort = SortOrder.None;

			// ObjectCompare を初期化します。
			ObjectCompare = new CaseInsensitiveComparer();
		}

		/// <summary>
		/// Sets the column, order and mode at once, so the sorter sorts without first changing the
		/// default order of None.
		/// </summary>
		public ListViewColumnSorter(int col, SortOrder ord, ComparerMode cmod)
		{
			//並べ替えをする列
			ColumnToSort = col;

			//初期の並び順を設定
			OrderOfSort = ord;

			//比較方法の設定
			compareMode = cmod;
		}
	}
}
