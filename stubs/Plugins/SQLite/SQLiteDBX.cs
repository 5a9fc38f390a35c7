// Working replacement of the SQLite wrapper's database handle (SQLiteDBX): an SQLite file opened with Microsoft.Data.Sqlite.
using Microsoft.Data.Sqlite;

public class SQLiteDBX
{
    internal SqliteConnection m_Connection;

    /// <summary>Opens the database file, creating it when it does not exist.</summary>
    public void Open(string path)
    {
        Close();
        SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
        builder.DataSource = path;
        builder.Mode = SqliteOpenMode.ReadWriteCreate;
        builder.Pooling = false;
        SqliteConnection connection = new SqliteConnection(builder.ToString());
        connection.Open();
        m_Connection = connection;
    }

    public void Close()
    {
        if (m_Connection == null) return;
        m_Connection.Dispose();
        m_Connection = null;
    }
}
