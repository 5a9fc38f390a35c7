// Working replacement of the SQLite wrapper's statement (SQLiteQueryX): `?` parameters bound in order, rows stepped through, over Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.Sqlite;

public class SQLiteQueryX
{
    SqliteCommand m_Command;
    SqliteDataReader m_Reader;
    Dictionary<string, int> m_Columns;
    int m_Bound;
    readonly int m_ParameterCount;

    /// <summary>Prepares the statement; an error in the SQL or an unknown table throws here, as sqlite3_prepare does.</summary>
    public SQLiteQueryX(SQLiteDBX db, string query)
    {
        if (db == null || db.m_Connection == null) throw new InvalidOperationException("SQLite: the database is not open");
        m_Command = db.m_Connection.CreateCommand();
        m_Command.CommandText = NameParameters(query, out m_ParameterCount);
        m_Command.Prepare();
    }

    public void Bind(string value) { BindNext(value); }

    public void Bind(int value) { BindNext(value); }

    public void Bind(byte[] value) { BindNext(value); }

    void BindNext(object value)
    {
        if (m_Reader != null) throw new InvalidOperationException("SQLite: bind after the statement was stepped");
        if (m_Bound >= m_ParameterCount) throw new InvalidOperationException("SQLite: more values bound than the statement has parameters");
        m_Bound++;
        SqliteParameter p = m_Command.CreateParameter();
        p.ParameterName = "@p" + m_Bound;
        p.Value = value ?? DBNull.Value;
        m_Command.Parameters.Add(p);
    }

    /// <summary>True while a row is available; a statement without rows is executed and answers false.</summary>
    public bool Step()
    {
        if (m_Command == null) throw new InvalidOperationException("SQLite: the statement was released");
        if (m_Reader == null)
        {
            while (m_Bound < m_ParameterCount) BindNext(null);
            m_Reader = m_Command.ExecuteReader();
            m_Columns = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < m_Reader.FieldCount; i++)
            {
                string name = m_Reader.GetName(i);
                if (!m_Columns.ContainsKey(name)) m_Columns[name] = i;
            }
        }
        return m_Reader.Read();
    }

    public bool HasField(string field)
    {
        return m_Columns != null && m_Columns.ContainsKey(field);
    }

    public string GetString(string field)
    {
        int i = Column(field);
        return m_Reader.IsDBNull(i) ? null : m_Reader.GetString(i);
    }

    public byte[] GetBlob(string field)
    {
        int i = Column(field);
        return m_Reader.IsDBNull(i) ? null : m_Reader.GetFieldValue<byte[]>(i);
    }

    public void Release()
    {
        if (m_Reader != null) m_Reader.Dispose();
        if (m_Command != null) m_Command.Dispose();
        m_Reader = null;
        m_Command = null;
        m_Columns = null;
    }

    int Column(string field)
    {
        int i;
        if (m_Reader == null) throw new InvalidOperationException("SQLite: no row, Step first");
        if (!m_Columns.TryGetValue(field, out i)) throw new ArgumentException("SQLite: no column named " + field);
        return i;
    }

    /// <summary>Gives each bare `?` outside quotes and comments a name (@p1, @p2, ...), as Microsoft.Data.Sqlite binds by name.</summary>
    static string NameParameters(string sql, out int count)
    {
        StringBuilder sb = new StringBuilder(sql.Length + 16);
        count = 0;
        int i = 0;
        while (i < sql.Length)
        {
            char c = sql[i];
            if (c == '\'' || c == '"' || c == '`' || c == '[')
            {
                char close = c == '[' ? ']' : c;
                int end = sql.IndexOf(close, i + 1);
                if (end < 0) end = sql.Length - 1;
                sb.Append(sql, i, end - i + 1);
                i = end + 1;
            }
            else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                int end = sql.IndexOf('\n', i);
                if (end < 0) end = sql.Length - 1;
                sb.Append(sql, i, end - i + 1);
                i = end + 1;
            }
            else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                end = end < 0 ? sql.Length - 1 : end + 1;
                sb.Append(sql, i, end - i + 1);
                i = end + 1;
            }
            else if (c == '?' && (i + 1 >= sql.Length || !char.IsDigit(sql[i + 1])))
            {
                count++;
                sb.Append("@p").Append(count);
                i++;
            }
            else
            {
                sb.Append(c);
                i++;
            }
        }
        return sb.ToString();
    }
}
