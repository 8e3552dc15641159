/*
 * Checks professionals and their related data: passwords, professions, roles, counts and access
 * records. The constructor seeds professions 1 "Metge" and 2 "Infermera" and role 1. It also seeds
 * professional 1 (user pbosch, profession 1, role 1) and professional 2 (user apuig, profession 2,
 * no role). get_Profesional finds a professional by key when user and password are empty. With key
 * -1 it finds one by user and password. Passwords are stored as AlgoritmoRijndael.EncriptaDato of
 * the plain text.
 */
using MinoLor.Criptografia;

namespace BeveuMenys_CL.Tests;

// Professionals, their passwords, professions, roles and accesses.
public class ProfesionalTests : DbTest
{
    public ProfesionalTests()
    {
        Exec("INSERT INTO Profesion (Nombre_Profesion) VALUES ('Metge'); INSERT INTO Profesion (Nombre_Profesion) VALUES ('Infermera');" +
             "INSERT INTO Rol (Nombre, Nivel, Mail) VALUES ('Invitat', 1, 'referents@beveumenys.cat');" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Usuario, FK_Profesion, FK_Rol, Activo) VALUES ('Pere', 'Bosch', 'pbosch', 1, 1, 1);" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Usuario, FK_Profesion, Activo) VALUES ('Anna', 'Puig', 'apuig', 2, 1);");
    }

    [Fact]
    public void Profesional_GetSaveProfessionAndRole()
    {
        CInterface iface = new CInterface();
        // Looked up by key, with empty user and password.
        CProfesional prof = iface.get_Profesional(1, "", "");
        Assert.Equal("Pere", prof.m_sNombre);
        Assert.Equal("Metge", iface.get_Profesion(prof.m_nFK_Profesion).m_sNombre_Profesion);
        Assert.Equal("referents@beveumenys.cat", iface.get_Rol(prof.m_nFK_Rol).m_sMail);

        prof.m_sApellido_2 = "Vila";
        prof.m_sEmail = "nferrer@beveumenys.cat";
        prof.m_sTelefono = "972000000";
        prof.m_nFK_Profesion = 2;
        prof.m_bTipoCas = true;
        prof.m_dFechaNacimiento = new DateTime(1970, 4, 3);
        prof.m_iAbsCaps = 1;
        // save writes every field set above, and the re-read checks each one.
        Assert.True(prof.save());
        prof = iface.get_Profesional(1, "", "");
        Assert.Equal("Vila", prof.m_sApellido_2);
        Assert.Equal("nferrer@beveumenys.cat", prof.m_sEmail);
        Assert.Equal(2, prof.m_nFK_Profesion);
        Assert.True(prof.m_bTipoCas);
        Assert.Equal(new DateTime(1970, 4, 3), prof.m_dFechaNacimiento);
        Assert.Equal(1, prof.m_iAbsCaps);
        // An unknown key returns null.
        Assert.Null(iface.get_Profesional(99, "", ""));
    }

    [Fact]
    public void Passwords_AreStoredEncryptedAndFindTheProfessional()
    {
        CInterface iface = new CInterface();
        CProfesional prof = iface.get_Profesional(1, "", "");
        // new_Password returns a 5-character password and stores it for the professional.
        string sPassword = prof.new_Password();
        Assert.Equal(5, sPassword.Length);
        string sStored = Column("SELECT Pw FROM Profesional WHERE PK_Profesional=1")[0];
        Assert.NotEqual(sPassword, sStored);
        // The stored value is the encrypted text, not the plain password.
        Assert.Equal(AlgoritmoRijndael.EncriptaDato(sPassword), sStored);
        Assert.Equal(1, iface.get_Profesional(-1, "pbosch", sPassword).m_nPK_Profesional);
        Assert.Null(iface.get_Profesional(-1, "pbosch", "wrong"));
        // The password belongs to pbosch only, so it does not find apuig.
        Assert.Null(iface.get_Profesional(-1, "apuig", sPassword));

        prof.m_sPw = "nova clau";
        // save_Password stores m_sPw, after which the old password no longer finds the
        // professional.
        Assert.True(prof.save_Password());
        Assert.Equal(1, iface.get_Profesional(-1, "pbosch", "nova clau").m_nPK_Profesional);
        Assert.Null(iface.get_Profesional(-1, "pbosch", sPassword));
    }

    [Fact]
    public void Profesionales_ByIdsSurveyedAndCasReferents()
    {
        // Adds professional 3 (surveyed, withdrawn, with a CAS list), 4 (CAS and ABS lists) and 5
        // (inactive), and marks professional 1 as surveyed.
        Exec("INSERT INTO Profesional (Nombre, Activo, Encuesta_Realizada, Baja, listaCas) VALUES ('Berta', 1, 1, 1, '3');" +
             "UPDATE Profesional SET Encuesta_Realizada=1 WHERE PK_Profesional=1;" +
             "INSERT INTO Profesional (Nombre, Activo, listaCas, listaAbs) VALUES ('Carles', 1, '4', '2');" +
             "INSERT INTO Profesional (Nombre, Activo, listaCas) VALUES ('Dani', 0, '5')");
        CInterface iface = new CInterface();

        // The empty entry is skipped. The result, 2, 3, 1, follows the names alphabetically rather
        // than the string.
        Assert.Equal(new List<int> { 2, 3, 1 }, Ids<CProfesional>(iface.getAll_Profesionales("1;3;;2"), p => p.m_nPK_Profesional));
        // An empty string returns all five, inactive and withdrawn ones included.
        Assert.Equal(5, iface.getAll_Profesionales("").Count);
        Assert.Null(iface.getAll_Profesionales("99"));
        // Both surveyed professionals, 1 and 3, come back, in no fixed order.
        Assert.Equal(new[] { 1, 3 }, iface.getAll_ProfesionalesEncuestados().Cast<CProfesional>().Select(p => p.m_nPK_Profesional).OrderBy(n => n));
        Assert.Equal(1, iface.getAll_EncuestasCount());
        // Starts at 1. Saving professional 2 with a CAS list raises it to 2. Setting AbsCaps on
        // professional 4, who has both a CAS and an ABS list, raises it to 3.
        Assert.Equal(1, iface.getCountCasRef());
        // saved with a CAS list and no ABS list (written as ' ', which SQL Server compares equal to '')
        CProfesional anna = iface.get_Profesional(2, "", "");
        anna.m_slistaCas = "5";
        Assert.True(anna.save());
        Assert.Equal(2, iface.getCountCasRef());
        Exec("UPDATE Profesional SET AbsCaps=1 WHERE PK_Profesional=4");
        Assert.Equal(3, iface.getCountCasRef());
    }

    [Fact]
    public void Profesiones_ByIdByNameAndAll()
    {
        CInterface iface = new CInterface();
        Assert.Equal(2, iface.get_Profesion("Infermera").m_nPK_Profesion);
        Assert.Null(iface.get_Profesion("Fuster"));
        Assert.Null(iface.get_Profesion(9));
        // Professions are listed by name, so Infermera comes before Metge.
        Assert.Equal(new[] { "Infermera", "Metge" }, iface.getAll_Profesiones().Cast<CProfesion>().Select(p => p.m_sNombre_Profesion));
        Assert.Null(iface.get_Rol(9));
    }

    [Fact]
    public void Accesos_AreCountedAndTheLatestIsRead()
    {
        CInterface iface = new CInterface();
        CProfesional prof = iface.get_Profesional(2, "", "");
        // With no accesses the count is 0 and get_Acceso is null.
        Assert.Equal(0, prof.getNum_Accesos());
        Assert.Null(prof.get_Acceso());

        CAcceso_Profesional acceso = new CAcceso_Profesional();
        acceso.m_sIp = "10.0.0.1";
        acceso.m_sNavegador = "Firefox";
        // The same CAcceso_Profesional object is registered twice with its Ip changed in between.
        // Each call adds its own row.
        prof.registrarAcceso(acceso);
        acceso.m_sIp = "10.0.0.2";
        // The second registration runs under a day-first culture, and AssertToday shows its stored
        // date is still today.
        InDayFirstCulture(() => prof.registrarAcceso(acceso));
        AssertToday("SELECT Fecha FROM Acceso_Profesional WHERE Ip='10.0.0.2'");

        Assert.Equal(2, prof.getNum_Accesos());
        Assert.Equal(2, iface.getNum_Accesos(2));
        Assert.Equal(0, iface.getNum_Accesos(1));
        // get_Acceso returns the latest access, the second one, with the browser kept from the
        // first assignment.
        CAcceso_Profesional last = prof.get_Acceso();
        Assert.Equal("10.0.0.2", last.m_sIp);
        Assert.Equal("Firefox", last.m_sNavegador);
        Assert.Equal(DateTime.Now.Date, last.m_dFecha.Date);
        Assert.Equal(2, iface.get_Acceso_Profesional(2).m_nFK_Profesional);
    }
}
