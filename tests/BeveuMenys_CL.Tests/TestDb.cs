using System.Collections;
using System.Data.SqlClient;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BeveuMenys_CL.Tests;

/// <summary>
/// A fresh database made from db/BeveuMenys.sql for each test, pointed at through BEVEUMENYS_DB
/// before the test makes any CInterface or entity object; plain SQL for the rows nothing in the library writes.
/// </summary>
public abstract class DbTest
{
    protected readonly string m_sDbFile;

    protected DbTest()
    {
        m_sDbFile = Path.Combine(Path.GetTempPath(), "beveumenys_test_" + Guid.NewGuid().ToString("N") + ".db");
        Environment.SetEnvironmentVariable("BEVEUMENYS_DB", "Data Source=" + m_sDbFile);
        Exec(File.ReadAllText(Path.Combine(Root, "db", "BeveuMenys.sql")));
    }

    public static string Root
    {
        get
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "db", "BeveuMenys.sql"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    protected static void Exec(string sql)
    {
        SqlConnection conn = new SqlConnection(Environment.GetEnvironmentVariable("BEVEUMENYS_DB"));
        conn.Open();
        new SqlCommand(sql, conn).ExecuteNonQuery();
        conn.Close();
    }

    /// <summary>The ids of a list the library returns, in its order; none for null.</summary>
    protected static List<int> Ids<T>(ArrayList list, Func<T, int> id)
    {
        return list == null ? new List<int>() : list.Cast<T>().Select(id).ToList();
    }

    /// <summary>The first column of every row, as text.</summary>
    protected static List<string> Column(string sql)
    {
        SqlConnection conn = new SqlConnection(Environment.GetEnvironmentVariable("BEVEUMENYS_DB"));
        conn.Open();
        SqlDataReader reader = new SqlCommand(sql, conn).ExecuteReader();
        List<string> values = new List<string>();
        while (reader.Read()) values.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
        reader.Close();
        conn.Close();
        return values;
    }
}
