// Stand-in for the SQLite wrapper plug-in (SQLiteDB / SQLiteQuery), handing on to Microsoft.Data.Sqlite over a real database file.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using SQLitePCL;

public class SQLiteDB
{
	internal SqliteConnection Connection { get; private set; }
	internal readonly List<sqlite3_stmt> Statements = new List<sqlite3_stmt>();

	/// <summary>Opens (creating if needed) the database file at path.</summary>
	public void Open(string path)
	{
		Close();
		Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		Connection.Open();
	}

	/// <summary>Finalizes the statements not yet released, then closes the file.</summary>
	public void Close()
	{
		foreach (sqlite3_stmt statement in Statements) statement.Dispose();
		Statements.Clear();
		if (Connection == null) return;
		Connection.Dispose();
		Connection = null;
	}
}
