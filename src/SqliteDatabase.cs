/*
 * Wraps one Mono SQLite connection for the game's bundled database. initializeDB must run first:
 * it sets the static file path under persistentDataPath and copies the database resource there
 * when the file is missing or the stored DBVersion differs. Open connects to that path, the query
 * methods need an open connection, and Close releases reader, command and connection. checkUpdates
 * turns an updates resource into batched SQL statements for the caller to run.
 */
using UnityEngine;
using System;
using System.Data;

using System.IO;


public class SqliteException: Exception 
{
    public SqliteException( string message ) : base(message)
    {
    }
}
 
 
public class SqliteDatabase  
{
	
	#region atributos
	
	string db_path = string.Empty;
	/// <summary>
	/// Set by initializeDB and shared by every instance; Open always connects here.
	/// </summary>
	static string db_final_path;
	
    const int SQLITE_OK = 0;
    const int SQLITE_ROW = 100;
    const int SQLITE_DONE = 101;
 
    const int SQLITE_INTEGER = 1;
    const int SQLITE_FLOAT = 2;
    const int SQLITE_TEXT = 3;
    const int SQLITE_BLOB = 4;
    const int SQLITE_NULL = 5;
 
    IDbConnection dbcon;
    IDbCommand dbcmd;
    IDataReader reader;
    #endregion
 
    #region constructor
    // Constructor
    public SqliteDatabase() 
    {
    }
	#endregion
	
	/// <summary>
	/// Copies the resource over the file and records the new version; a missing resource returns
	/// without copying or changing the version.
	/// </summary>
	public static void initializeDB(string dbname) {
		db_final_path = Application.persistentDataPath + "/" + dbname + ".bytes";
		int db_version = PlayerPrefs.GetInt("DBVersion",0);
		
		if(!System.IO.File.Exists(db_final_path) || db_version!=GlobalData.DBVersion) {
			TextAsset db = (TextAsset)Resources.Load(dbname);
			if (db==null) {
				return;
			}
			System.IO.File.WriteAllBytes(db_final_path,db.bytes);
			PlayerPrefs.SetInt("DBVersion",GlobalData.DBVersion);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Returns null when versions match or the updates resource is absent. initializeDB records the
	/// version after copying, so a fresh copy makes this return null; the version is marked applied
	/// before the caller runs the returned statements.
	/// </summary>
	public string[] checkUpdates() {
		int db_version = PlayerPrefs.GetInt("DBVersion",0);
		if(db_version!=GlobalData.DBVersion) {
			System.Collections.Generic.List<string> querys = new System.Collections.Generic.List<string>();
			TextAsset st = (TextAsset)Resources.Load("updates");
			if (st==null) {
				return null;
			}
			// These four tables are emptied first so the inserts below refill them.
			querys.Add("delete from teams;");
			querys.Add("delete from players;");
			querys.Add("delete from competitions;");
			querys.Add("delete from competition_teams;");
			string[] queries = st.text.Split("\n".ToCharArray());
			//forma parte del update
			string start = "currupipi";
			System.Text.StringBuilder query = null;
			int batch = 0;
			for(int i=0;i<queries.Length;i++) {
				string q = queries[i];
				if (q!=string.Empty) {
					// A line starting with the current INSERT prefix joins the open statement
					// while it holds fewer than 100 lines. E.g. INSERT INTO t VALUES(1,'a'); opens
					// INSERT INTO t SELECT 1,'a', and INSERT INTO t VALUES(2,'b'); then appends
					// UNION SELECT 2,'b'; each line first loses its last two characters.
					if (q.StartsWith(start) && batch < 100) {
						//Aun forma parte del query anterior, le modificamos
						query.Append(" UNION SELECT ");
						q = q.Substring(start.Length);
						q = q.Remove(q.Length-2);
						q=q.Substring("VALUES(".Length);
						query.Append(q);
						batch++;
						
					} else {
						if (query!=null) {
							query.Append(";");
							querys.Add(query.ToString());
							batch =0;
						}
						query = new System.Text.StringBuilder();
						// start becomes everything before VALUES, so only lines with the same
						// table and column text merge; a non-empty line without VALUES makes
						// Substring throw.
						int pos = q.IndexOf("VALUES");
						start = q.Substring(0,pos);
						
						q = q.Remove(q.Length-2);
						q = q.Replace("VALUES(","SELECT ");
						query.Append(q);
						batch++;
						
					}
				}
			}
			
			// Closes and adds the last open statement.
			if (query!=null && query.Length>0) {
				query.Append(";");
				querys.Add(query.ToString());
			}
			PlayerPrefs.SetInt("DBVersion",GlobalData.DBVersion);
			PlayerPrefs.Save();		
			return querys.ToArray();
		}
		return null;
	}
	
	#region conexion db
	
	
    private bool IsConnectionOpen
    {
        get;
        set;
    }
	
    /// <summary>
    /// The path argument is only stored; the connection uses db_final_path. Opening twice throws,
    /// and a failed open logs the message and path, then throws SqliteException.
    /// </summary>
    public void Open(string path)
    {
		db_path = path;
        if( IsConnectionOpen )
        {
            throw new SqliteException("There is already an open connection");
        }
	

		string conexion = "URI=file:" + db_final_path ;
        try
        {
			dbcon = new Mono.Data.SqliteClient.SqliteConnection(conexion);
			dbcon.Open();
        }
        catch(Exception e)
        {
			Debug.Log(e.Message);
			Debug.Log(db_final_path);
            throw new SqliteException("Could not open database file: " + db_final_path + " " + e.Message);
        }
 
        IsConnectionOpen = true;
    }
	
    /// <summary>
    /// Works even when nothing is open and always clears the flag, so Open can run again.
    /// </summary>
    public void Close()
    {
        if( IsConnectionOpen )
        {
            if( reader != null )
                reader.Close();
			reader = null;
            if( dbcmd != null )
                dbcmd.Dispose();
			dbcmd = null;
            if( dbcon != null )
                dbcon.Close();
			dbcon = null;
        }
 
        IsConnectionOpen = false;
    }
	#endregion
	
	#region query

        /// <summary>
        /// Every double quote becomes a single quote before execution, so statements cannot carry a
        /// literal double quote; the statement runs through a reader that is closed at once.
        /// </summary>
        public void ExecuteNonQuery(String query) {

                query = query.Replace("\"", "'");

                if(!IsConnectionOpen )
            {
                throw new SqliteException("SQLite database is not open.");
            }
            dbcmd = dbcon.CreateCommand();
            dbcmd.CommandText = query;
            reader = dbcmd.ExecuteReader();
            reader.Close();
            dbcmd.Dispose();
        }
	
    /// <summary>
    /// Columns come from the result names and every cell is read with GetString, so callers parse
    /// numbers themselves; a result with no rows still gets its columns.
    /// </summary>
    public DataTable ExecuteQuery( String query )
    {

		query = query.Replace("\"", "'");
		
        if(!IsConnectionOpen )
        {
            throw new SqliteException("SQLite database is not open.");
        }

                dbcmd = dbcon.CreateCommand();
                dbcmd.CommandText = query;
                reader = dbcmd.ExecuteReader();
		
        int sz = reader.FieldCount;
        DataTable table = new DataTable();
 
        // create table columns
        for( int count=0; count < sz; count++)
        {
            string name = reader.GetName(count);
            table.Columns.Add(name);
        }
 
        // add data to the table
        while( reader.Read() )
        {
            int count=0;
            string[] row = new String[sz];
            while(count < reader.FieldCount)
            {
                row[count] = reader.GetString(count);
                count++;
            }
            table.AddRow(row);
        }
        reader.Close();
        dbcmd.Dispose();
 
        return table;
		
		
 
    }
	#endregion

}
