/*
 * Flattens row and column into one index assuming four columns: row 2, column 3 gives 11.
 */
using System;

namespace TagTool {
	public class TrayScanInfo
	{
		public int RowIndex {
			get;
			set;
		}

		public int ColIndex {
			get;
			set;
		}

		public int Index {
			get { return RowIndex * 4 + ColIndex; }
		}
	}
}
