// Stand-in for the SQL Server database and its client (System.Data.SqlClient), which can't be had here.
// It keeps only the members that BeveuMenys_CL calls and hands the work on to SQLite
// (Microsoft.Data.Sqlite): the connection string's "Data Source" names the database file, its other
// keys are ignored. Before a command runs, the SQL Server dialect that the library writes is rewritten
// into SQLite's (only that).
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection
    {
        internal SqliteConnection m_conn;
        internal SqlTransaction m_transaction;

        public SqlConnection(string connectionString)
        {
            m_conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DataSourceOf(connectionString) }.ToString());
        }

        /// <summary>The file named by a connection string's "Data Source"; its other keys are ignored.</summary>
        internal static string DataSourceOf(string connectionString)
        {
            foreach (string sPart in connectionString.Split(';'))
            {
                int n = sPart.IndexOf('=');
                if (n > 0 && sPart.Substring(0, n).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    return sPart.Substring(n + 1).Trim();
            }
            throw new ArgumentException("Data Source is missing", "connectionString");
        }

        public ConnectionState State { get { return m_conn.State; } }

        public void Open()
        {
            m_conn.Open();
            // Text compares as SQL Server's default collation does: case ignored for every letter, accents kept,
            // trailing blanks ignored, letters in their order; LIKE likewise.
            m_conn.CreateCollation("NOCASE", (a, b) => CultureInfo.InvariantCulture.CompareInfo.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CompareOptions.IgnoreCase));
            m_conn.CreateFunction("like", (string sPattern, string s) => sPattern == null || s == null ? (bool?)null
                : Regex.IsMatch(s, "^" + Regex.Escape(sPattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant));
            using (SqliteCommand cmd = m_conn.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode=WAL;";
                cmd.ExecuteNonQuery();
            }
        }

        public void Close()
        {
            m_conn.Close();
        }

        public SqlTransaction BeginTransaction()
        {
            m_transaction = new SqlTransaction(this, m_conn.BeginTransaction());
            return m_transaction;
        }
    }

    public class SqlTransaction
    {
        private readonly SqlConnection m_owner;
        internal SqliteTransaction m_transaction;

        internal SqlTransaction(SqlConnection owner, SqliteTransaction transaction)
        {
            m_owner = owner;
            m_transaction = transaction;
        }

        public void Commit()
        {
            m_transaction.Commit();
            m_owner.m_transaction = null;
        }

        public void Rollback()
        {
            m_transaction.Rollback();
            m_owner.m_transaction = null;
        }
    }

    public class SqlParameter
    {
        public string ParameterName;
        public object Value;

        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
        public SqlParameter AddWithValue(string parameterName, object value)
        {
            SqlParameter parameter = new SqlParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }
    }

    public class SqlCommand
    {
        public string CommandText;
        public SqlConnection Connection;
        public SqlTransaction Transaction;
        public SqlParameterCollection Parameters = new SqlParameterCollection();

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = Build())
                return cmd.ExecuteNonQuery();
        }

        public SqlDataReader ExecuteReader()
        {
            SqliteCommand cmd = Build();
            return new SqlDataReader(cmd.ExecuteReader());
        }

        private SqliteCommand Build()
        {
            SqliteCommand cmd = Connection.m_conn.CreateCommand();
            cmd.CommandText = SqlServerDialect.Rewrite(CommandText);
            // A command without its own Transaction joins the connection's open one here.
            // SqlClient instead throws when a command runs without its transaction on a connection
            // that has one pending.
            SqlTransaction transaction = Transaction ?? Connection.m_transaction;
            if (transaction != null) cmd.Transaction = transaction.m_transaction;
            foreach (SqlParameter parameter in Parameters)
                cmd.Parameters.AddWithValue(parameter.ParameterName, SqlServerDialect.Value(parameter.Value));
            return cmd;
        }
    }

    public class SqlDataReader
    {
        private readonly SqliteDataReader m_reader;

        internal SqlDataReader(SqliteDataReader reader)
        {
            m_reader = reader;
        }

        public bool Read() { return m_reader.Read(); }
        public void Close() { m_reader.Close(); }
        public int GetOrdinal(string name)
        {
            // As SQL Server's client: the first column of that name, exact case first (SELECT * over a join can repeat a name).
            for (int i = 0; i < m_reader.FieldCount; i++)
                if (m_reader.GetName(i) == name) return i;
            for (int i = 0; i < m_reader.FieldCount; i++)
                if (string.Equals(m_reader.GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }
        public bool IsDBNull(int i) { return m_reader.IsDBNull(i); }
        public string GetString(int i) { return m_reader.GetString(i); }
        public int GetInt32(int i) { return m_reader.GetInt32(i); }
        public bool GetBoolean(int i) { return m_reader.GetBoolean(i); }

        public DateTime GetDateTime(int i)
        {
            // SQL Server reads a blank written into a datetime column as 1900-01-01.
            if (m_reader.GetFieldType(i) == typeof(string) && m_reader.GetString(i).Trim() == "")
                return new DateTime(1900, 1, 1);
            return m_reader.GetDateTime(i);
        }
    }

    /// <summary>What is SQL Server's own in the library's SQL, rewritten into SQLite's.</summary>
    internal static class SqlServerDialect
    {
        private const string IsoDate = "yyyy-MM-dd HH:mm:ss";
        private static readonly Regex s_dateText = new Regex(@"^\d{1,2}/\d{1,2}/\d{4}( \d{1,2}:\d{2}(:\d{2})?( ?[AP]M)?)?$");

        public static string Rewrite(string sql)
        {
            // Schema prefixes, in the SQL's own text only (a quoted value keeps its text)
            sql = Regex.Replace(sql, @"'[^']*'|\b(dbo|beveumenys)\.", m => m.Value[0] == '\'' ? m.Value : "", RegexOptions.IgnoreCase);
            // SELECT TOP n ... -> SELECT ... LIMIT n
            Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s*", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            // '%' + @x + '%' -> '%' || @x || '%'
            sql = Regex.Replace(sql, @"'%'\s*\+\s*(@\w+)\s*\+\s*'%'", "'%' || $1 || '%'");
            // A bit compared with 'True' / 'False'
            sql = Regex.Replace(sql, @"=\s*'True'", "=1", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"=\s*'False'", "=0", RegexOptions.IgnoreCase);
            // INNER JOIN a INNER JOIN b ON x ON y -> INNER JOIN a ON y INNER JOIN b ON x
            sql = Regex.Replace(sql, @"INNER JOIN (\w+) INNER JOIN (\w+) ON (\S+ = \S+) ON (\S+ = \S+)", "INNER JOIN $1 ON $4 INNER JOIN $2 ON $3", RegexOptions.IgnoreCase);
            // Dates written as text in the current culture -> ISO text
            sql = Regex.Replace(sql, @"'([^']*)'", m => "'" + (Value(m.Groups[1].Value) as string ?? m.Groups[1].Value) + "'");
            // @@IDENTITY: the last key inserted on this connection
            sql = Regex.Replace(sql, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            // DDL: identity keys; text columns compare as SQL Server's collation does
            if (Regex.IsMatch(sql, @"CREATE\s+TABLE", RegexOptions.IgnoreCase))
            {
                sql = Regex.Replace(sql, @"int\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                sql = Regex.Replace(sql, @"\b(nvarchar\s*\(\s*\d+\s*\)|ntext)", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase);
            }
            return sql;
        }

        /// <summary>A parameter's value; text that is a date in the current culture becomes ISO text.</summary>
        public static object Value(object value)
        {
            DateTime dt;
            string s = value as string;
            // Text parameters that read as dates in the current culture are bound as ISO text.
            // SqlClient sends a string parameter unchanged.
            if (s != null && s_dateText.IsMatch(s.Trim()) && DateTime.TryParse(s.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.None, out dt))
                return dt.ToString(IsoDate, CultureInfo.InvariantCulture);
            return value;
        }
    }
}
