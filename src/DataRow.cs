/*
 * Holds one result row as column-to-value strings; its indexer returns null for an absent column
 * and adds the column on first assignment.
 */
using System.Collections.Generic;

public class DataRow : Dictionary<string, string> {
	public new string this[string column] {
			get { return this.ContainsKey(column) ? base[column] : null; }
			set { if(this.ContainsKey(column)) base[column] = value; else this.Add(column, value); }
	}

	public string log() {
		string result = string.Empty;
		foreach(KeyValuePair<string, string> kvp in this)
		result += kvp.Key + " : " + kvp.Value + ", ";
		return result;
	}
}
