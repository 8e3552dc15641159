// The one short example: a topic and its child topic through the library, and what it reads back.
using System.Collections;
using System.Data.SqlClient;
using BeveuMenys_CL;

// The repository root is four directories above the build output folder, so db/ and example/ are
// found wherever the program runs from.
string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
string dbFile = Path.Combine(root, "example", "beveumenys.db");
// An existing BEVEUMENYS_DB is kept, and its Data Source becomes the file checked below; otherwise
// the variable is set so that connections built from it open example/beveumenys.db.
if (Environment.GetEnvironmentVariable("BEVEUMENYS_DB") == null)
    Environment.SetEnvironmentVariable("BEVEUMENYS_DB", "Data Source=" + dbFile);
else
    dbFile = (string)new System.Data.Common.DbConnectionStringBuilder { ConnectionString = Environment.GetEnvironmentVariable("BEVEUMENYS_DB") }["Data Source"];

// The schema script runs only when the database file does not exist yet, so later runs reuse the
// file already there.
if (!File.Exists(dbFile))
{
    SqlConnection conn = new SqlConnection(Environment.GetEnvironmentVariable("BEVEUMENYS_DB"));
    conn.Open();
    new SqlCommand(File.ReadAllText(Path.Combine(root, "db", "BeveuMenys.sql")), conn).ExecuteNonQuery();
    conn.Close();
    Console.WriteLine("Created " + dbFile + " from db/BeveuMenys.sql");
}

CInterface iface = new CInterface();
// The first topic gets parent 0, and its returned key is then passed as the parent of the second.
int nBiblioteca = iface.add_Tema("Biblioteca", 0);
int nTema = iface.add_Tema("Alcohol i joves", nBiblioteca);

CTema tema = iface.get_Tema(nTema);
tema.m_sEstilo = "verd";
tema.m_bDocumento = true;
tema.Save();

// The topic is read again after Save, so the printed colour is the stored one and not the object
// just edited.
tema = iface.get_Tema(nTema);
Console.WriteLine("get_Tema(" + nTema + "): " + tema.m_sNombreTema + ", parent " + tema.m_nPadre + ", colour " + tema.m_sEstilo);

ArrayList temas = iface.getAll_Temas(CInterface.TipoTema.Biblioteca);
// A null list counts as zero and loops as empty.
Console.WriteLine("getAll_Temas(Biblioteca): " + (temas == null ? 0 : temas.Count) + " topics");
foreach (CTema t in temas ?? new ArrayList())
    Console.WriteLine("  " + t.m_nPK_Tema + " " + t.m_sNombreTema + " (" + t.m_sEstilo + ")");
