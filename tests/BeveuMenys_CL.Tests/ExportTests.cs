/*
 * Checks the tab-separated and .mdb exports of CInterface against one fixture built in the
 * constructor. That fixture holds an ABS, a CAP and a CAS linked to each other and to the first
 * professional, a second professional with no centres, one recorded access, and a course with two
 * enrolments, one of them marked absent. Excel and Access each export into a fresh folder from
 * NewRuta, then return the split rows or the .mdb path that the tests query through Column. Access
 * also reads the private conn field by reflection, to check that each export leaves its connection
 * closed.
 */
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BeveuMenys_CL.Tests;

// The Excel export; the zipped Access export, with ConnectODBC and DisConnectODBC.
public class ExportTests : DbTest
{
    /// <summary>
    /// Binds setenv from libc.so.6, so the variable is set in the native process environment; the
    /// overwrite argument 1 replaces any value already there, and the binding only loads on Linux
    /// with glibc.
    /// </summary>
    [DllImport("libc.so.6")]
    private static extern int setenv(string name, string value, int overwrite);

    /// <summary>
    /// Shared by the constructor's setup and the test that follows; the constructor sets its
    /// m_sPathbeveumenys_Temp last, and Access reads its private conn field.
    /// </summary>
    private readonly CInterface m_iface;
    /// <summary>
    /// m_nAbs gets extra referents in the .mdb test and m_nCurso selects the course to export; the
    /// other two keys are only kept.
    /// </summary>
    private readonly int m_nAbs, m_nCap, m_nCas, m_nCurso;

    public ExportTests()
    {
        // The web site's ODBC settings: unixODBC reads the DSN from the file named by ODBCINI.
        setenv("ODBCINI", Path.Combine(Root, "odbc.ini"), 1);
        m_iface = new CInterface();
        AddReferenceRows();
        // The first professional has a profession and FK_Rol 3, the second has none and FK_Rol 2;
        // the exports are expected to show them as Metge with Referent, and as an empty profession
        // with Responsable.
        Exec("INSERT INTO Profesion (Nombre_Profesion) VALUES ('Metge');" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Apellido_2, Nick, Dni, Usuario, Sexo, Email, FK_Profesion, FK_Rol, Activo) VALUES ('Anna', 'Puig', 'Roca', 'anna', '111A', 'apuig', 'D', 'anna@cap.cat', 1, 3, 1);" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Apellido_2, Nick, Dni, Usuario, Sexo, Email, FK_Rol, Activo) VALUES ('Pere', 'Bosch', 'Vila', 'pere', '222B', 'pbosch', 'H', 'pere@abs.cat', 2, 1)");
        m_nAbs = NewAbs(m_iface, "Girona 1");
        m_nCap = NewCap(m_iface, "CAP Güell");
        m_nCas = NewCas(m_iface, "CAS Girona");
        // The professional is linked to all three centres and the ABS to the CAP and the CAS; the
        // CAS link is passed with the CAS first, yet the ABS row is still expected to list it.
        m_iface.add_Relacion(1, "profesional", m_nAbs, "abs");
        m_iface.add_Relacion(1, "profesional", m_nCap, "cap");
        m_iface.add_Relacion(1, "profesional", m_nCas, "cas");
        m_iface.add_Relacion(m_nAbs, "abs", m_nCap, "cap");
        m_iface.add_Relacion(m_nCas, "cas", m_nAbs, "abs");
        // Records one access for the first professional only; the Excel export is expected to show
        // 1 access and 0 days since it, while the second professional's days column shows '-'.
        new CInterface().get_Profesional(1, "", "").registrarAcceso(new CAcceso_Profesional());

        CCurso curso = m_iface.get_Curso(m_iface.add_Curso("Prevenció"), "");
        curso.m_sLugar = "Girona";
        curso.m_dInicio = new DateTime(2026, 2, 1);
        curso.m_dFin = new DateTime(2026, 2, 28);
        curso.Save();
        curso.NewDate(new DateTime(2026, 2, 1));
        curso.add_Inscripcion(1);
        curso.add_Inscripcion(2);
        // The second enrolment is marked absent, so the course export expects one attendee and the
        // enrolment export expects NO for that professional.
        curso.baja_Asistencia(2);
        m_nCurso = curso.m_nPK_Curso;
        // Matches the _Adm/Temp folder that NewRuta creates and where the helpers look for the
        // output.
        m_iface.m_sPathbeveumenys_Temp = "_Adm/Temp/";
    }

    /// <summary>A folder of its own for one export, holding the site's blank templates.</summary>
    private static string NewRuta()
    {
        // A GUID in the name keeps each export's folder apart, and the trailing slash lets callers
        // append subfolders by plain concatenation.
        string sRuta = Path.Combine(Path.GetTempPath(), "beveumenys_export_" + Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(sRuta + "_Adm/Temp");
        foreach (string sFile in Directory.GetFiles(Path.Combine(Root, "site", "_Adm", "Temp")))
            File.Copy(sFile, sRuta + "_Adm/Temp/" + Path.GetFileName(sFile));
        return sRuta;
    }

    /// <summary>
    /// Exports into a fresh folder and returns each line split on tabs, with row 0 as the header;
    /// only the file name of the returned value is used, joined to the folder's _Adm/Temp.
    /// </summary>
    private List<string[]> Excel(ArrayList lst, CInterface.Exportacion tipo)
    {
        string sRuta = NewRuta();
        string sFile = m_iface.ExportarExcell(lst, tipo, sRuta);
        Assert.StartsWith("export_Excel_", Path.GetFileName(sFile));
        return File.ReadAllLines(Path.Combine(sRuta, "_Adm/Temp", Path.GetFileName(sFile))).Select(l => l.Split('\t')).ToList();
    }

    /// <summary>The .mdb an Access export wrote: checks the state returned and the zip beside it.</summary>
    private string Access(ArrayList lst, CInterface.Exportacion tipo)
    {
        string sRuta = NewRuta();
        // ExportarAcces must return the text Open; the next line then requires the connection held
        // in the private conn field to be Closed.
        Assert.Equal("Open", m_iface.ExportarAcces(lst, tipo, sRuta));
        Assert.Equal(ConnectionState.Closed, ((OleDbConnection)typeof(CInterface).GetField("conn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_iface)).State);
        string sMdb = Directory.GetFiles(sRuta + "_Adm/Temp", "exportAcces_*.mdb").Single();
        // The zip path is made by replacing mdb with zip; it must hold an entry named after the
        // .mdb whose uncompressed Length equals the .mdb's size.
        using (ZipArchive zip = ZipFile.OpenRead(sMdb.Replace("mdb", "zip")))
            Assert.Equal(new FileInfo(sMdb).Length, zip.Entries.Single(e => e.FullName.EndsWith(Path.GetFileName(sMdb))).Length);
        return sMdb;
    }

    [Fact]
    public void ExportarExcell_Profesionales()
    {
        List<string[]> rows = Excel(m_iface.getAll_Profesionales(""), CInterface.Exportacion.Profesional);
        Assert.Equal(3, rows.Count);
        Assert.Equal(new[] { "NOM", "COGNOM 1", "COGNOM 2", "NICK" }, rows[0].Take(4));
        string[] anna = rows[1];
        Assert.Equal(new[] { "Anna", "Puig", "Roca", "anna", "111A", "apuig", "D", "Metge" }, anna.Take(8));
        // Columns after the first eight are found by header text, so these checks hold wherever
        // those columns sit.
        Assert.Equal("1", anna[Array.IndexOf(rows[0], "Nº ACCESOS")]);
        Assert.Equal("0", anna[Array.IndexOf(rows[0], "DIAS ÚLTIM ACCÉS")]);
        Assert.Equal("Referent", anna[Array.IndexOf(rows[0], "ROL")]);
        Assert.Equal("Girona 1", anna[Array.IndexOf(rows[0], "ABS")]);
        Assert.Equal("CAP Güell", anna[Array.IndexOf(rows[0], "CAPS")]);
        Assert.Equal("CAS Girona", anna[Array.IndexOf(rows[0], "CAS")]);
        Assert.Equal("anna@cap.cat", anna[Array.IndexOf(rows[0], "EMAIL PERSONAL")]);
        Assert.Equal(new[] { "Pere", "Bosch" }, rows[2].Take(2));
        Assert.Equal("-", rows[2][Array.IndexOf(rows[0], "DIAS ÚLTIM ACCÉS")]);

        // two exports one after the other into the same folder each get a file of their own
        string sRuta = NewRuta();
        Assert.NotEqual(m_iface.ExportarExcell(m_iface.getAll_Profesionales(""), CInterface.Exportacion.Profesional, sRuta), m_iface.ExportarExcell(m_iface.getAll_Profesionales(""), CInterface.Exportacion.Profesional, sRuta));
    }

    [Fact]
    public void ExportarExcell_CursosDeLosProfesionales()
    {
        // Profesional2 gives one row per enrolment, holding course key, course title, full name,
        // ABS and email; both enrolments appear, the absent one included.
        List<string[]> rows = Excel(m_iface.getAll_Profesionales(""), CInterface.Exportacion.Profesional2);
        Assert.Equal(3, rows.Count);
        Assert.Equal("NOM CURS", rows[0][1]);
        Assert.Equal(new[] { "1", "Prevenció" }, rows[1].Take(2));
        Assert.Equal("Anna Puig Roca", rows[1][3]);
        Assert.Equal("Girona 1", rows[1][4]);
        Assert.Equal("anna@cap.cat", rows[1][5]);
        Assert.Equal("Pere Bosch Vila", rows[2][3]);
    }

    [Fact]
    public void ExportarExcell_CentresWithTheirRelations()
    {
        List<string[]> abs = Excel(m_iface.getAll_Abss(""), CInterface.Exportacion.Abs);
        Assert.Equal(2, abs.Count);
        Assert.Equal("Girona 1", abs[1][0]);
        Assert.Equal("Anna Puig", abs[1][Array.IndexOf(abs[0], "REFERENT 1")]);
        Assert.Equal("Metge", abs[1][Array.IndexOf(abs[0], "REFERENT 1") + 1]);
        Assert.Equal("CAP Güell", abs[1][Array.IndexOf(abs[0], "CAP")]);
        Assert.Equal("CAS Girona", abs[1][Array.IndexOf(abs[0], "CAS")]);
        Assert.Equal("ICS", abs[1][Array.IndexOf(abs[0], "ENTITAT GESTORA")]);

        List<string[]> caps = Excel(m_iface.getAll_Caps("", "", -1), CInterface.Exportacion.Caps);
        Assert.Equal(2, caps.Count);
        Assert.Equal(new[] { "CAP Güell", "Girona", "Gironès", "Girona" }, caps[1].Take(4));

        List<string[]> cas = Excel(m_iface.getAll_Cas("", "", -1, -1), CInterface.Exportacion.Cas);
        Assert.Equal(2, cas.Count);
        Assert.Equal(new[] { "CAS Girona", "", "", "Girona", "Gironès" }, cas[1].Take(5));
        // A CAS with no coordination type shows '-'; once TipusCoordinacio is set to 9, the same
        // cell holds two descriptions joined by a comma.
        Assert.Equal("-", cas[1][Array.IndexOf(cas[0], "TIPUS COORDINACIÓ")]);
        Exec("UPDATE Cas SET TipusCoordinacio=9");
        cas = Excel(m_iface.getAll_Cas("", "", -1, -1), CInterface.Exportacion.Cas);
        Assert.Equal("Sessions clíniques a l'equip de l'ABS, Per correu electrònic o telèfon", cas[1][Array.IndexOf(cas[0], "TIPUS COORDINACIÓ")]);
    }

    [Fact]
    public void ExportarAcces_ProfesionalesAndCentres()
    {
        // observations written by the site: over 200 characters with their markup, fewer without it; one over 200 without it
        Exec("UPDATE Profesional SET Observacions='" + string.Concat(Enumerable.Repeat("<p>L''Anna</p>", 20)) + "' WHERE PK_Profesional=1;" +
             "UPDATE Profesional SET Observacions='L''" + new string('x', 250) + "' WHERE PK_Profesional=2");
        string sMdb = Access(m_iface.getAll_Profesionales(""), CInterface.Exportacion.Profesional);
        // Column queries the .mdb with each row's fields joined by '|'; the ABS value is expected
        // with a leading space, and the second professional, with no profession or centres, gets
        // empty fields.
        Assert.Equal(new List<string> { "Anna|Puig|Metge|Referent| Girona 1|CAP Güell|CAS Girona|anna@cap.cat", "Pere|Bosch||Responsable||||pere@abs.cat" },
            Column("SELECT NOM || '|' || COGNOM1 || '|' || PROFESSIO || '|' || ROL || '|' || ABS || '|' || CAPS || '|' || CAS || '|' || EMAIL_PERSONAL FROM BASEDADES", sMdb));
        // Worked sizes: the first observation is 20 × 13 = 260 characters with markup and 20 × 6 =
        // 120 without, kept whole with each apostrophe as an acute accent; the second is 252
        // characters of plain text, cut to its first 200.
        Assert.Equal(new List<string> { string.Concat(Enumerable.Repeat("L´Anna", 20)), "L´" + new string('x', 198) }, Column("SELECT OBSERVACIONS FROM BASEDADES", sMdb));

        // more than five referents, an inactive one beyond the fifth
        for (int n = 3; n <= 8; n++)
        {
            // These rows take keys 3 to 8, matching n, because two professionals already exist;
            // key 8 is inactive. Counting the first professional, the ABS then has seven
            // referents, and REFERENT5 is expected to be 'Ref 6', the fifth by key.
            Exec("INSERT INTO Profesional (Nombre, Apellido_1, Activo) VALUES ('Ref', '" + n + "', " + (n < 8 ? 1 : 0) + ")");
            m_iface.add_Relacion(n, "profesional", m_nAbs, "abs");
        }

        sMdb = Access(m_iface.getAll_Abss(""), CInterface.Exportacion.Abs);
        Assert.Equal(new List<string> { "Girona 1|Anna Puig|Metge|ICS|Ref 6" }, Column("SELECT ABS || '|' || REFERENT1 || '|' || PROFESSIO_R1 || '|' || ENTITAT_GESTORA || '|' || REFERENT5 FROM BASEDADES", sMdb));

        sMdb = Access(m_iface.getAll_Caps("", "", -1), CInterface.Exportacion.Caps);
        Assert.Equal(new List<string> { "CAP Güell|Anna Puig" }, Column("SELECT CAP || '|' || REFERENT1 FROM BASEDADES", sMdb));

        Exec("UPDATE Cas SET TipusCoordinacio=9");
        sMdb = Access(m_iface.getAll_Cas("", "", -1, -1), CInterface.Exportacion.Cas);
        Assert.Equal(new List<string> { "CAS Girona|Sessions clíniques a l´equip de l´ABS, Per correu electrònic o telèfon|Anna Puig" }, Column("SELECT CAS || '|' || TIPUS_COORDINACIO || '|' || REFERENT1 FROM BASEDADES", sMdb));
    }

    [Fact]
    public void ExportarAcces_CursosAndInscripciones()
    {
        string sMdb = Access(m_iface.getAll_Cursos(m_nCurso.ToString()), CInterface.Exportacion.Curso);
        Assert.Equal(new List<string> { "Prevenció|Girona|1" }, Column("SELECT TITOL_ACTIVITAT || '|' || LLOC || '|' || NUMERO_ASSISTENTS FROM BASEDADES", sMdb));

        sMdb = Access(m_iface.getAll_Inscritos(m_nCurso, false, false, "", ""), CInterface.Exportacion.Inscripcion);
        Assert.Equal(new List<string> { "Pere|NO", "Anna|SI" }, Column("SELECT NOM || '|' || ASSISTENCIA FROM BASEDADES", sMdb));

        // a second export into the same folder right after the first
        string sRuta = NewRuta();
        Assert.Equal("Open", m_iface.ExportarAcces(m_iface.getAll_Cursos(m_nCurso.ToString()), CInterface.Exportacion.Curso, sRuta));
        Assert.Equal("Open", m_iface.ExportarAcces(m_iface.getAll_Cursos(m_nCurso.ToString()), CInterface.Exportacion.Curso, sRuta));
    }

    [Fact]
    public void ConnectODBC_OpensAndClosesTheDsn()
    {
        Assert.True(m_iface.ConnectODBC());
        Assert.True(m_iface.DisConnectODBC());
    }
}
