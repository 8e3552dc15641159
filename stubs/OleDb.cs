// Stand-in for System.Data.OleDb on the Jet/Access engine, which exists only on Windows.
// It keeps only the members that BeveuMenys_CL calls: the connection opens the file named by the
// connection string's "Data Source" as a SQLite database (Microsoft.Data.Sqlite), so an exported
// .mdb is a file that can be read back.
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection m_conn;

        public OleDbConnection(string connectionString)
        {
            string sFile = System.Data.SqlClient.SqlConnection.DataSourceOf(connectionString);
            m_conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = sFile, Pooling = false }.ToString());
        }

        public ConnectionState State { get { return m_conn.State; } }

        public void Open() { m_conn.Open(); }

        public void Close() { m_conn.Close(); }
    }

    public class OleDbCommand
    {
        private readonly string m_sText;
        private readonly OleDbConnection m_connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            m_sText = cmdText;
            m_connection = connection;
        }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand cmd = m_connection.m_conn.CreateCommand())
            {
                cmd.CommandText = m_sText;
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
