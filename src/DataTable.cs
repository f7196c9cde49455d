/*
 * Stores a result set as ordered column names plus rows built by pairing values with columns by
 * position.
 */
using System.Collections.Generic;
using System;
public class DataTable {
	public DataTable() {
		this.Columns = new List<string>();
		this.Rows = new List<DataRow>();
	}

	public List<string> Columns { get; set; }
	public List<DataRow> Rows { get; set; }

	public DataRow this[int row] { get { return this.Rows[row]; } }

	/// <summary>
	/// Throws on a count mismatch. Repeated column names leave only the later value in the row.
	/// </summary>
	public void AddRow(string[] values) {
		if(values.Length != Columns.Count) 
		throw new IndexOutOfRangeException("The number of values in the row must match the number of column:" + values.Length + "!=" + Columns.Count);

		DataRow row = new DataRow();
		for(int i = 0; i < values.Length; i++) {
			row[Columns[i]] = values[i];
		}

		Rows.Add(row);
	}
}
