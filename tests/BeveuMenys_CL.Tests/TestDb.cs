using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;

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
        // Each test instance gets a new file with a unique name, so no rows carry over.
        m_sDbFile = Path.Combine(Path.GetTempPath(), "beveumenys_test_" + Guid.NewGuid().ToString("N") + ".db");
        // The derived constructors run after this, so their rows go into the new file.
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
        // Each call opens its own connection and closes it before returning.
        SqlConnection conn = new SqlConnection(Environment.GetEnvironmentVariable("BEVEUMENYS_DB"));
        conn.Open();
        new SqlCommand(sql, conn).ExecuteNonQuery();
        conn.Close();
    }

    /// <summary>One row in each reference table an ABS, CAP or CAS joins (ids 1), and a second comarca and region.</summary>
    protected static void AddReferenceRows()
    {
        // Proveidors and PrefsCoordCas id 1 are what NewAbs sets m_nFK_Proveidors and
        // m_nFKCoordinacioCas to.
        Exec("INSERT INTO Sap (Nombre_Sap) VALUES ('SAP Girona'); INSERT INTO Ambito (Nombre_Ambito) VALUES ('Urbà');" +
             "INSERT INTO Comarca (Nombre_Comarca) VALUES ('Gironès'); INSERT INTO Comarca (Nombre_Comarca) VALUES ('Selva');" +
             "INSERT INTO Municipio (Nombre_Municipio) VALUES ('Girona');" +
             "INSERT INTO RegionSanitaria (Nombre_RegionSanitaria) VALUES ('Girona'); INSERT INTO RegionSanitaria (Nombre_RegionSanitaria) VALUES ('Barcelona');" +
             "INSERT INTO Proveidors (Nom_Proveidor) VALUES ('ICS'); INSERT INTO PrefsCoordCas (DarrerContacte) VALUES (0);");
    }

    /// <summary>An ABS made through the library, joined to the reference rows of AddReferenceRows.</summary>
    protected static int NewAbs(CInterface iface, string sNombre)
    {
        CAbs abs = new CAbs();
        // add_Abs gives the id. The foreign keys are only written by save.
        abs.m_nPK_Abs = iface.add_Abs(sNombre);
        abs.m_sNombreAbs = sNombre;
        abs.m_nFK_Sap = abs.m_nFK_Ambito = abs.m_nFK_RegionSanitaria = abs.m_nFK_Comarca = abs.m_nFK_Municipio = 1;
        abs.m_nFK_Proveidors = abs.m_nFKCoordinacioCas = 1;
        abs.save();
        return abs.m_nPK_Abs;
    }

    /// <summary>A CAP made through the library, in comarca and region 1.</summary>
    protected static int NewCap(CInterface iface, string sNombre)
    {
        CCap cap = new CCap();
        cap.m_nPK_Cap = iface.add_Cap(sNombre);
        cap.m_sNombre_Cap = sNombre;
        cap.m_nFK_RegionSanitaria = cap.m_nFK_Comarca = cap.m_nFK_Municipio = 1;
        cap.Save();
        return cap.m_nPK_Cap;
    }

    /// <summary>A CAS made through the library, in comarca and region 1.</summary>
    protected static int NewCas(CInterface iface, string sNombre)
    {
        CCas cas = new CCas();
        cas.m_nPK_Cas = iface.add_Cas(sNombre);
        cas.m_sNombre_Cas = sNombre;
        cas.m_nFK_RegionSanitaria = cas.m_nFK_Comarca = cas.m_nFK_Municipio = 1;
        cas.Save();
        return cas.m_nPK_Cas;
    }

    /// <summary>Runs the action in a client culture that writes dates day-first with dots, which the server doesn't read as such.</summary>
    protected static void InDayFirstCulture(Action action)
    {
        CultureInfo previous = CultureInfo.CurrentCulture;
        // de-DE writes 1 March 2026 as 01.03.2026.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The finally block restores the culture even when an assertion fails, so later tests
        // don't run day-first.
        try { action(); }
        finally { CultureInfo.CurrentCulture = previous; }
    }

    /// <summary>Whether the connection that a CInterface, or the CInterface an entity keeps in its iface, opened is still open.</summary>
    protected static bool LeftOpen(object owner)
    {
        // For an entity, reads its non-public iface field by reflection. This throws if the type
        // has no such field.
        CInterface iface = owner as CInterface ?? (CInterface)owner.GetType().GetField("iface", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        return iface.m_sqlConn != null && iface.m_sqlConn.State == ConnectionState.Open;
    }

    /// <summary>Checks that the one value a query reads is a date of today as the database reads dates, and not text of the client's culture.</summary>
    protected static void AssertToday(string sql)
    {
        // Only the leading yyyy-MM-dd is compared, so a time after the date still passes.
        Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), Column(sql).Single());
    }

    /// <summary>The ids of a list the library returns, in its order; none for null.</summary>
    protected static List<int> Ids<T>(ArrayList list, Func<T, int> id)
    {
        // Null becomes an empty list, so "no rows" can be compared like any other list.
        return list == null ? new List<int>() : list.Cast<T>().Select(id).ToList();
    }

    /// <summary>The first column of every row, as text, from the test's database or from another database file.</summary>
    protected static List<string> Column(string sql, string sFile = null)
    {
        SqlConnection conn = new SqlConnection(sFile == null ? Environment.GetEnvironmentVariable("BEVEUMENYS_DB") : "Data Source=" + sFile);
        conn.Open();
        SqlDataReader reader = new SqlCommand(sql, conn).ExecuteReader();
        List<string> values = new List<string>();
        while (reader.Read()) values.Add(reader.IsDBNull(0) ? null : reader.GetString(0));
        reader.Close();
        conn.Close();
        return values;
    }
}
