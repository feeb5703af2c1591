// Stand-in for the SQLite wrapper plug-in's query: one prepared statement on the connection's native handle (an unbound ? stays NULL, as in SQLite).
using System;
using Microsoft.Data.Sqlite;
using SQLitePCL;

public class SQLiteQuery
{
	private readonly SQLiteDB db;
	private readonly sqlite3_stmt statement;
	private bool hasRow;
	private int bound;

	public SQLiteQuery(SQLiteDB db, string sql)
	{
		this.db = db;
		Check(raw.sqlite3_prepare_v2(db.Connection.Handle, sql, out statement));
		db.Statements.Add(statement);
	}

	/// <summary>Binds the next ? of the statement to an integer.</summary>
	public void Bind(int value)
	{
		Check(raw.sqlite3_bind_int(statement, ++bound, value));
	}

	/// <summary>Executes the statement or moves to the next row; false once it is done.</summary>
	public bool Step()
	{
		int rc = raw.sqlite3_step(statement);
		if (rc != raw.SQLITE_ROW && rc != raw.SQLITE_DONE) Check(rc);
		hasRow = rc == raw.SQLITE_ROW;
		return hasRow;
	}

	/// <summary>Reads the named column of the current row (NULL reads as 0).</summary>
	public int GetInteger(string column)
	{
		if (!hasRow) throw new InvalidOperationException("No current row.");
		for (int i = 0; i < raw.sqlite3_column_count(statement); i++)
		{
			if (raw.sqlite3_column_name(statement, i).utf8_to_string() == column) return raw.sqlite3_column_int(statement, i);
		}
		throw new ArgumentException("No column " + column);
	}

	public void Release()
	{
		db.Statements.Remove(statement);
		statement.Dispose();
	}

	private void Check(int rc)
	{
		if (rc != raw.SQLITE_OK) SqliteException.ThrowExceptionForRC(rc, db.Connection.Handle);
	}
}
