/*
 * Every test starts with professionals Anna and Pere (ids 1 and 2) and profession 1. Treatments
 * are handled through CInterface, and their visits and drugs through the returned CTratamiento and
 * CVisita_Tratamiento objects. Each save is followed by a reread to check the stored values.
 * Visits come in two kinds, control and follow-up, each with abstinence and relapse flags, and
 * each visit holds drug rows that name a product. Removal is checked both by the owning
 * professional and by another one, and dates are checked under a culture that writes them
 * day-first.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Patient treatments, their visits and the drugs of each visit.
public class TratamientoTests : DbTest
{
    public TratamientoTests()
    {
        Exec("INSERT INTO Profesional (Nombre) VALUES ('Anna'); INSERT INTO Profesional (Nombre) VALUES ('Pere');" +
             "INSERT INTO Profesion (Nombre_Profesion) VALUES ('Metge')");
    }

    /// <summary>
    /// Sets only the fields that the listing and averaging checks use, and returns the new id from
    /// add_Tratamiento.
    /// </summary>
    private static int NewTratamiento(CInterface iface, int nProfesional, string sCodigo, string sSexo, int nEdad, int nCigarros)
    {
        CTratamiento trata = new CTratamiento();
        trata.m_nFK_Profesional = nProfesional;
        trata.m_sCodigo_Paciente = sCodigo;
        trata.m_sSexo = sSexo;
        trata.m_nEdad = nEdad;
        trata.m_nCigarros_dia = nCigarros;
        return iface.add_Tratamiento(trata);
    }

    [Fact]
    public void Tratamiento_AddGetSaveVisitsDrugsAndRemove()
    {
        CInterface iface = new CInterface();
        CTratamiento trata = new CTratamiento();
        trata.m_nFK_Profesional = 1;
        trata.m_nFK_Profesion = 1;
        trata.m_sCodigo_Paciente = "P-001";
        trata.m_sSexo = "D";
        trata.m_nEdad = 40;
        trata.m_nCigarros_dia = 20;
        trata.m_dtDiaD = new DateTime(2026, 3, 1);
        int nTrata = iface.add_Tratamiento(trata);
        Assert.True(nTrata > 0);

        trata = iface.get_Tratamiento(nTrata);
        Assert.Equal("P-001", trata.m_sCodigo_Paciente);
        Assert.Equal(40, trata.m_nEdad);
        Assert.Equal(new DateTime(2026, 3, 1), trata.m_dtDiaD);
        // m_bBaja was never set and reads back false.
        Assert.False(trata.m_bBaja);
        trata.m_nCigarros_dia = 5;
        // The apostrophe in the patient code has to survive the save and the reread below.
        trata.m_sCodigo_Paciente = "P'001";
        trata.m_bFin = true;
        trata.m_nTipo_Tratamiento = 2;
        Assert.True(trata.Save());
        trata = iface.get_Tratamiento(nTrata);
        Assert.Equal(5, trata.m_nCigarros_dia);
        Assert.Equal("P'001", trata.m_sCodigo_Paciente);
        Assert.True(trata.m_bFin);
        Assert.Equal(2, trata.m_nTipo_Tratamiento);

        // The date goes in as text in the current culture's short format; the third argument is
        // the abstinence flag that is read back two lines down.
        int nVisita = trata.add_VisitaControl(1, new DateTime(2026, 3, 8).ToShortDateString(), true, false);
        CVisita_Tratamiento visita = trata.get_VisitaTratamiento(nVisita);
        Assert.Equal(new DateTime(2026, 3, 8), visita.m_dFecha);
        Assert.True(visita.m_bAbstinencia);
        int nProducto = iface.add_Producto("Vareniclina", "V-1");
        int nFarmaco = visita.add_Farmaco(nProducto, 2);
        // The drug row carries the name of its product, reached through the product id.
        Assert.Equal("Vareniclina", ((CFarmaco_VisitaTratamiento)visita.getAll_Farmacos()[0]).m_sNombre_Producto);

        // another professional's removal leaves the treatment with its visits and drugs
        Assert.True(iface.remove_Tratamiento(nTrata, 2));
        Assert.NotNull(trata.get_VisitaTratamiento(nVisita));
        Assert.Single(visita.getAll_Farmacos());
        // Only the owning professional's removal deletes the treatment, and with it its visits and
        // drug rows, which the last line checks in the table itself.
        Assert.True(iface.remove_Tratamiento(nTrata, 1));
        Assert.Null(iface.get_Tratamiento(nTrata));
        Assert.Null(trata.get_VisitaTratamiento(nVisita));
        Assert.Empty(visita.getAll_Farmacos());
        Assert.Equal(new List<string>(), Column("SELECT PK_Farmaco_VisitaTratamiento FROM Farmaco_VisitaTratamiento WHERE PK_Farmaco_VisitaTratamiento=" + nFarmaco));
    }

    [Fact]
    public void Dates_OfTreatmentsAndVisits_AreKeptInADayFirstCulture()
    {
        CInterface iface = new CInterface();
        // Under de-DE a date written as client text reads day-first with dots, so each round trip
        // here shows that the stored date does not depend on the client culture.
        InDayFirstCulture(() =>
        {
            CTratamiento trata = new CTratamiento();
            trata.m_nFK_Profesional = 1;
            trata.m_sCodigo_Paciente = "P-002";
            trata.m_dtDiaD = new DateTime(2026, 3, 1);
            trata = iface.get_Tratamiento(iface.add_Tratamiento(trata));
            Assert.Equal(new DateTime(2026, 3, 1), trata.m_dtDiaD);
            trata.m_dtDiaD = new DateTime(2026, 2, 5);
            Assert.True(trata.Save());
            Assert.Equal(new DateTime(2026, 2, 5), iface.get_Tratamiento(trata.m_nPK_Tratamiento).m_dtDiaD);

            // An ISO date string is accepted as the visit date even in this culture.
            CVisita_Tratamiento visita = trata.get_VisitaTratamiento(trata.add_VisitaSeguimiento("2026-04-01"));
            visita.m_dFecha = new DateTime(2026, 4, 2);
            Assert.True(visita.Save());
            Assert.Equal(new DateTime(2026, 4, 2), trata.get_VisitaTratamiento(visita.m_nPK_Visita_Tratamiento).m_dFecha);
        });
    }

    [Fact]
    public void GetAllTratamientos_ByProfessionalAndAverageBySexAndAge()
    {
        CInterface iface = new CInterface();
        // Professional 1 gets B-2 (10 a day) and A-1 (21 a day), both men of 30; professional 2
        // gets C-3, a woman of 50 at 8 a day.
        int nB = NewTratamiento(iface, 1, "B-2", "H", 30, 10);
        int nA = NewTratamiento(iface, 1, "A-1", "H", 30, 21);
        NewTratamiento(iface, 2, "C-3", "D", 50, 8);

        // A-1 comes before B-2 though it was added after it.
        Assert.Equal(new List<int> { nA, nB }, Ids<CTratamiento>(iface.getAll_Tratamientos(1), t => t.m_nPK_Tratamiento));
        Assert.Equal(3, iface.getAll_Tratamientos(-1).Count);
        // A professional with no treatment gets null.
        Assert.Null(iface.getAll_Tratamientos(99));

        // Grouping by sex averages the men's cigarettes: (10 + 21) / 2 = 15.5 comes back as 15, so
        // the fraction is dropped, and the age stays 30.
        CTratamiento men = (CTratamiento)iface.getAll_Tratamientos("H").Cast<CTratamiento>().Single();
        Assert.Equal(15, men.m_nCigarros_dia);
        Assert.Equal(30, men.m_nEdad);
        // An empty sex gives one averaged row per sex, with D before H.
        Assert.Equal(new[] { "D:50:8", "H:30:15" }, iface.getAll_Tratamientos("").Cast<CTratamiento>().Select(t => t.m_sSexo + ":" + t.m_nEdad + ":" + t.m_nCigarros_dia));
    }

    [Fact]
    public void Visitas_ControlAndFollowUpWithStatesSaveAndRemove()
    {
        CInterface iface = new CInterface();
        CTratamiento trata = iface.get_Tratamiento(NewTratamiento(iface, 1, "A-1", "H", 30, 10));
        // Control 2 is added before control 1, with the abstinence flag false and the last flag
        // true.
        int nControl2 = trata.add_VisitaControl(2, new DateTime(2026, 4, 15).ToShortDateString(), false, true);
        int nControl1 = trata.add_VisitaControl(1, new DateTime(2026, 4, 1).ToShortDateString(), true, false);
        int nSeg1 = trata.add_VisitaSeguimiento(new DateTime(2026, 5, 1).ToShortDateString());
        int nSeg2 = trata.add_VisitaSeguimiento(new DateTime(2026, 6, 1).ToShortDateString());

        Func<ArrayList, List<int>> ids = list => Ids<CVisita_Tratamiento>(list, v => v.m_nPK_Visita_Tratamiento);
        // Controls come back with 1 April before 15 April, and follow-ups with June before May.
        Assert.Equal(new List<int> { nControl1, nControl2 }, ids(trata.getAll_Visitas(tipoVisita.Control)));
        Assert.Equal(new List<int> { nSeg2, nSeg1 }, ids(trata.getAll_Visitas(tipoVisita.Seguimiento)));
        Assert.Equal(2, trata.get_VisitaTratamiento(nSeg1).m_nTipo);
        // a visit without a date isn't added, and its connection is closed
        Assert.Equal(-1, trata.add_VisitaControl(3, null, false, false));
        Assert.False(LeftOpen(trata));
        Assert.Equal(-1, trata.add_VisitaSeguimiento(null));
        Assert.False(LeftOpen(trata));

        // exist_Estado takes the two flags in the opposite order to add_VisitaControl: control 1,
        // added with (true, false), is found with (false, true), and control 2 the other way
        // round. Number 3 has no visit.
        Assert.True(trata.exist_Estado(1, false, true));
        Assert.False(trata.exist_Estado(1, true, false));
        Assert.True(trata.exist_Estado(2, true, false));
        Assert.False(trata.exist_Estado(3, false, false));

        CVisita_Tratamiento visita = trata.get_VisitaTratamiento(nControl2);
        visita.m_bRecaida = false;
        visita.m_bAbstinencia = true;
        visita.m_sObservaciones = "Sense fumar";
        visita.m_dFecha = new DateTime(2026, 4, 16);
        Assert.True(visita.Save());
        visita = trata.get_VisitaTratamiento(nControl2);
        Assert.Equal("Sense fumar", visita.m_sObservaciones);
        Assert.Equal(new DateTime(2026, 4, 16), visita.m_dFecha);
        // An emptied observation saves and reads back as an empty string, and the changed flags
        // now make control 2 match (false, true).
        visita.m_sObservaciones = "";
        Assert.True(visita.Save());
        Assert.Equal("", trata.get_VisitaTratamiento(nControl2).m_sObservaciones);
        Assert.True(trata.exist_Estado(2, false, true));
        Assert.Null(trata.get_VisitaTratamiento(99));

        Assert.True(trata.remove_Visita(nControl1));
        Assert.Null(trata.get_VisitaTratamiento(nControl1));
        Assert.Single(trata.getAll_Visitas(tipoVisita.Control));
    }

    [Fact]
    public void Farmacos_AddListSaveAndRemove()
    {
        CInterface iface = new CInterface();
        CTratamiento trata = iface.get_Tratamiento(NewTratamiento(iface, 1, "A-1", "H", 30, 10));
        CVisita_Tratamiento visita = trata.get_VisitaTratamiento(trata.add_VisitaControl(1, new DateTime(2026, 4, 1).ToShortDateString(), false, false));
        int nParches = iface.add_Producto("Parches", "N-1");
        int nChicles = iface.add_Producto("Xiclets", "N-2");
        int nF1 = visita.add_Farmaco(nParches, 7);
        int nF2 = visita.add_Farmaco(nChicles, 3);

        Assert.Equal(new[] { "Xiclets:3", "Parches:7" }, visita.getAll_Farmacos().Cast<CFarmaco_VisitaTratamiento>().Select(f => f.m_sNombre_Producto + ":" + f.m_nCantidad));

        // Index 1 holds the Parches row (nF1); its save switches it to Xiclets with a quantity of
        // 1.
        CFarmaco_VisitaTratamiento farmaco = (CFarmaco_VisitaTratamiento)visita.getAll_Farmacos()[1];
        farmaco.m_nCantidad = 1;
        farmaco.m_nFK_Producto = nChicles;
        Assert.True(farmaco.Save());
        Assert.Equal(new[] { "Xiclets:1", "Xiclets:3" }, visita.getAll_Farmacos().Cast<CFarmaco_VisitaTratamiento>().Select(f => f.m_sNombre_Producto + ":" + f.m_nCantidad));

        // Removing a drug returns 0, not a bool.
        Assert.Equal(0, visita.remove_Farmaco(nF1));
        Assert.Equal(new[] { nF2 }, visita.getAll_Farmacos().Cast<CFarmaco_VisitaTratamiento>().Select(f => f.m_nPK_Farmaco_VisitaTratamiento));

        // another treatment's removal of this visit leaves it with its drugs
        CTratamiento other = iface.get_Tratamiento(NewTratamiento(iface, 2, "B-2", "D", 40, 5));
        Assert.True(other.remove_Visita(visita.m_nPK_Visita_Tratamiento));
        Assert.Single(visita.getAll_Farmacos());
    }
}
