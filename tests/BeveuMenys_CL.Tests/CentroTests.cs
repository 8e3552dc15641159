/*
 * Tests the centre records Abs, Cap and Cas, and the CCoordinacioCas preference rows, through
 * CInterface. On top of the reference rows, the constructor inserts a second SAP, area and
 * provider plus two professionals. Tests can then move a record to key 2 of those tables, or link
 * it to a professional, and check how each filter picks it out. Results are compared as ordered
 * key lists, so the listing order is asserted too.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// ABS, CAPs, and CAS with their coordination preferences.
public class CentroTests : DbTest
{
    public CentroTests()
    {
        AddReferenceRows();
        // The provider added here is the one the tests reach as key 2, named 'IAS'.
        Exec("INSERT INTO Sap (Nombre_Sap) VALUES ('SAP Salt'); INSERT INTO Ambito (Nombre_Ambito) VALUES ('Rural');" +
             "INSERT INTO Proveidors (Nom_Proveidor) VALUES ('IAS');" +
             "INSERT INTO Profesional (Nombre, Apellido_1) VALUES ('Anna', 'Puig'); INSERT INTO Profesional (Nombre, Apellido_1) VALUES ('Pere', 'Bosch')");
    }

    private static List<int> AbsIds(ArrayList list)
    {
        return Ids<CAbs>(list, a => a.m_nPK_Abs);
    }

    [Fact]
    public void Abs_AddSaveWithProviderGetAndRemove()
    {
        CInterface iface = new CInterface();
        int nAbs = NewAbs(iface, "Girona 1");
        Assert.True(nAbs > 0);
        // A null name gives -1, and the connection must not be left open afterwards.
        Assert.Equal(-1, iface.add_Abs(null));
        Assert.False(LeftOpen(iface));
        CAbs abs = iface.get_Abs(nAbs, "");
        Assert.Equal("SAP Girona", abs.m_CSap.m_sNombre_Sap);
        Assert.Equal("Gironès", abs.m_CComarca.m_sNombre_Comarca);
        Assert.Equal("ICS", abs.m_sEntidadGestora);

        // Saving with a new provider key also rewrites the stored EntidadGestora text to that
        // provider's name, as the direct SELECT shows.
        abs.m_nFK_Proveidors = 2;
        abs.m_sDirector = "Dra. Roca";
        abs.m_nAsignados2010 = 120;
        abs.m_bFormacionRealizada = true;
        abs.m_dtData1 = new DateTime(2026, 6, 1);
        Assert.True(abs.save());
        Assert.Equal(new List<string> { "IAS" }, Column("SELECT EntidadGestora FROM Abs WHERE PK_Abs=" + nAbs));
        abs = iface.get_Abs(nAbs, "");
        Assert.Equal("IAS", abs.m_sEntidadGestora);
        Assert.Equal("Dra. Roca", abs.m_sDirector);
        Assert.Equal(120, abs.m_nAsignados2010);
        Assert.True(abs.m_bFormacionRealizada);
        Assert.Equal(new DateTime(2026, 6, 1), abs.m_dtData1);
        // A date that was never set reads back as 1 January 1900, which is what
        // SqlDataReader.GetDateTime returns for a blank datetime.
        Assert.Equal(new DateTime(1900, 1, 1), abs.m_dtData2);

        // A professional link is made first, so the test can check that remove_Abs also deletes
        // the Abs's relations.
        iface.add_Relacion(1, "profesional", nAbs, "abs");
        Assert.True(iface.remove_Abs(nAbs));
        Assert.Null(iface.get_Abs(nAbs, ""));
        Assert.False(iface.exist_Relacion(1, "profesional", nAbs, "abs"));
    }

    [Fact]
    public void GetAbs_ByExactNameAndByANameWithAQuote()
    {
        CInterface iface = new CInterface();
        int nGirona = NewAbs(iface, "Girona 1");
        NewAbs(iface, "Girona 2");
        Assert.Equal(nGirona, iface.get_Abs(-1, "Girona 1").m_nPK_Abs);
        // A lookup by name needs the whole name, so 'Girona' alone finds nothing.
        Assert.Null(iface.get_Abs(-1, "Girona"));
        // A name containing a quote takes another path: 'l'Girona' finds 'Girona 1' even though
        // 'Girona' did not, while 'l'Figueres' finds nothing.
        Assert.Equal(nGirona, iface.get_Abs(-1, "l'Girona").m_nPK_Abs);
        Assert.Null(iface.get_Abs(-1, "l'Figueres"));
    }

    [Fact]
    public void GetAllAbss_ByNameProfessionalAreaRegionSapComarcaTrainingAndIds()
    {
        CInterface iface = new CInterface();
        int nA = NewAbs(iface, "Girona 1");
        int nB = NewAbs(iface, "Salt");
        int nC = NewAbs(iface, "Banyoles");
        // B moves to SAP, area and comarca 2 and is marked trained. C moves to health region 2 and
        // is linked to the second professional. A keeps the keys it was created with.
        CAbs b = iface.get_Abs(nB, "");
        b.m_nFK_Sap = 2;
        b.m_nFK_Ambito = 2;
        b.m_nFK_Comarca = 2;
        b.m_bFormacionRealizada = true;
        b.save();
        CAbs c = iface.get_Abs(nC, "");
        c.m_nFK_RegionSanitaria = 2;
        c.save();
        Exec("INSERT INTO Profesional_Abs (FK_Profesional, FK_Abs) VALUES (2, " + nC + ")");

        // With no filters, all three come back in name order: Banyoles, Girona 1, Salt. An
        // argument of -1 leaves a key filter off.
        Assert.Equal(new List<int> { nC, nA, nB }, AbsIds(iface.getAll_Abss("", "", -1, -1, -1, -1, false, false)));
        // The name filter matches part of the name, ignoring case. The professional filter matches
        // the surname of a linked professional.
        Assert.Equal(new List<int> { nA }, AbsIds(iface.getAll_Abss("giro", "", -1, -1, -1, -1, false, false)));
        Assert.Equal(new List<int> { nC }, AbsIds(iface.getAll_Abss("", "bosch", -1, -1, -1, -1, false, false)));
        Assert.Equal(new List<int> { nB }, AbsIds(iface.getAll_Abss("", "", 2, -1, -1, -1, false, false)));
        Assert.Equal(new List<int> { nC }, AbsIds(iface.getAll_Abss("", "", -1, 2, -1, -1, false, false)));
        Assert.Equal(new List<int> { nB }, AbsIds(iface.getAll_Abss("", "", -1, -1, 2, -1, false, false)));
        Assert.Equal(new List<int> { nC, nA }, AbsIds(iface.getAll_Abss("", "", -1, -1, -1, 1, false, false)));
        // The first flag keeps trained ABS only, and the second keeps the untrained ones.
        Assert.Equal(new List<int> { nB }, AbsIds(iface.getAll_Abss("", "", -1, -1, -1, -1, true, false)));
        Assert.Equal(new List<int> { nC, nA }, AbsIds(iface.getAll_Abss("", "", -1, -1, -1, -1, false, true)));
        // The first professional is linked to no ABS, so the result is null, not empty.
        Assert.Null(iface.getAll_Abss("", "anna", -1, -1, -1, -1, false, false));

        // The id form splits on ';' and skips the trailing empty part. The result comes back as
        // nA, nB, not in the order given.
        Assert.Equal(new List<int> { nA, nB }, AbsIds(iface.getAll_Abss(nB + ";" + nA + ";")));
        Assert.Equal(3, iface.getAll_Abss("").Count);
        int nSolo = iface.add_Abs("Sense dades");
        // The int form lists the ABS linked to a professional key, and -1 lists them all,
        // including the one added by name alone, still in name order: Sense dades sorts after
        // Salt.
        Assert.Equal(new List<int> { nC, nA, nB, nSolo }, AbsIds(iface.getAll_Abss(-1)));
        // Only C is linked to professional 2, and its provider name is filled in by this path too.
        // No ABS is linked to professional 1.
        Assert.Equal(new List<int> { nC }, AbsIds(iface.getAll_Abss(2)));
        Assert.Equal("ICS", ((CAbs)iface.getAll_Abss(2)[0]).m_sEntidadGestora);
        Assert.Null(iface.getAll_Abss(1));
    }

    [Fact]
    public void UpdateFKProv_PointsEachAbsAtTheProviderOfItsEntidadGestora()
    {
        CInterface iface = new CInterface();
        int nA = NewAbs(iface, "Girona 1");
        int nB = NewAbs(iface, "Salt");
        Exec("UPDATE Abs SET EntidadGestora='IAS' WHERE PK_Abs=" + nB);
        // updateFKProv sets each Abs's Fk_Proveidor from the provider whose name equals its
        // EntidadGestora and leaves the text unchanged. ICS gives 1 and IAS gives 2.
        iface.updateFKProv();
        Assert.Equal("ICS", iface.get_Abs(nA, "").m_sEntidadGestora);
        Assert.Equal("IAS", iface.get_Abs(nB, "").m_sEntidadGestora);
        Assert.Equal(new List<string> { "1", "2" }, Column("SELECT Fk_Proveidor FROM Abs ORDER BY PK_Abs"));
    }

    [Fact]
    public void Cap_AddSaveGetListAndRemove()
    {
        CInterface iface = new CInterface();
        int nGuell = NewCap(iface, "CAP Güell");
        int nSalt = NewCap(iface, "CAP Salt");
        CCap cap = iface.get_Cap(nGuell, "");
        // add_Cap stamps today's date as the registration date.
        Assert.Equal(DateTime.Now.Date, cap.m_dtAlta_Cap.Date);
        Assert.Equal("Girona", cap.m_CRegionSanitaria.m_sNombre_RegionSanitaria);
        cap.m_sTelefono_Cap = "972111111";
        cap.m_bActivo_Cap = true;
        cap.m_nFK_Comarca = 2;
        Assert.True(cap.Save());
        // A CAP lookup by name matches part of the name and ignores case, so 'güell' finds 'CAP
        // Güell'.
        cap = iface.get_Cap(-1, "güell");
        Assert.Equal("972111111", cap.m_sTelefono_Cap);
        Assert.True(cap.m_bActivo_Cap);
        Exec("INSERT INTO Profesional_Cap (FK_Profesional, FK_Cap) VALUES (1, " + nSalt + ")");

        Func<ArrayList, List<int>> ids = list => Ids<CCap>(list, c => c.m_nPK_Cap);
        // Unfiltered, CAPs come back in name order. The third argument filters by comarca, and
        // only nGuell was moved to 2.
        Assert.Equal(new List<int> { nGuell, nSalt }, ids(iface.getAll_Caps("", "", -1)));
        Assert.Equal(new List<int> { nSalt }, ids(iface.getAll_Caps("salt", "", -1)));
        Assert.Equal(new List<int> { nSalt }, ids(iface.getAll_Caps("", "puig", -1)));
        Assert.Equal(new List<int> { nGuell }, ids(iface.getAll_Caps("", "", 2)));
        // The id form returns the CAPs in name order, not in the order the ids are given.
        Assert.Equal(new List<int> { nGuell, nSalt }, ids(iface.getAll_Caps(nSalt + ";" + nGuell)));
        // The second professional is linked to no CAP, so the result is null.
        Assert.Null(iface.getAll_Caps("", "bosch", -1));

        Assert.True(iface.remove_Cap(nGuell));
        Assert.Null(iface.get_Cap(nGuell, ""));
        // add_Cap must still record today when the culture puts the day first.
        InDayFirstCulture(() => Assert.Equal(DateTime.Now.Date, iface.get_Cap(NewCap(iface, "CAP Olot"), "").m_dtAlta_Cap.Date));
        Assert.Equal(-1, iface.add_Cap(null));
        Assert.False(LeftOpen(iface));
    }

    [Fact]
    public void Cas_AddSaveGetListAndRemove()
    {
        CInterface iface = new CInterface();
        int nGirona = NewCas(iface, "CAS Girona");
        int nFigueres = NewCas(iface, "CAS Figueres");
        CCas cas = iface.get_Cas(nGirona, "");
        Assert.Equal(DateTime.Now.Date, cas.m_dtFecha.Date);
        cas.m_sCoordinador = "Joan";
        cas.m_sMail_Coordinador = "joan@cas.cat";
        cas.m_bActivo = true;
        cas.m_nTipusCoordinacio = 2;
        cas.m_sObservacionsAP = "Reunió mensual";
        cas.m_nFK_RegionSanitaria = 2;
        Assert.True(cas.Save());
        // get_Cas accepts a pattern with % wildcards and finds CAS Girona, ignoring case.
        cas = iface.get_Cas(-1, "%giro%");
        Assert.Equal("joan@cas.cat", cas.m_sMail_Coordinador);
        Assert.Equal(2, cas.m_nTipusCoordinacio);
        Assert.Equal("Reunió mensual", cas.m_sObservacionsAP);
        Exec("INSERT INTO Profesional_Cas (FK_Profesional, FK_Cas) VALUES (2, " + nFigueres + ")");

        Func<ArrayList, List<int>> ids = list => Ids<CCas>(list, c => c.m_nPK_Cas);
        // Unfiltered, CAS records come back in name order, so Figueres comes before Girona.
        Assert.Equal(new List<int> { nFigueres, nGirona }, ids(iface.getAll_Cas("", "", -1, -1)));
        Assert.Equal(new List<int> { nGirona }, ids(iface.getAll_Cas("giro", "", -1, -1)));
        Assert.Equal(new List<int> { nFigueres }, ids(iface.getAll_Cas("", "bosch", -1, -1)));
        Assert.Equal(new List<int> { nGirona }, ids(iface.getAll_Cas("", "", 1, 2)));
        Assert.Equal(new List<int> { nFigueres, nGirona }, ids(iface.getAll_Cas(nGirona + ";" + nFigueres)));
        // As for ABS, the int form lists the records linked to that professional key, and -1 lists
        // them all.
        Assert.Equal(new List<int> { nFigueres }, ids(iface.getAll_Cas(2)));
        Assert.Equal(2, iface.getAll_Cas(-1).Count);

        Assert.True(iface.remove_Cas(nFigueres));
        Assert.Null(iface.get_Cas(nFigueres, ""));
        int nOlot = 0;
        InDayFirstCulture(() => nOlot = iface.add_Cas("CAS Olot"));
        // The stored Fecha is checked in the table itself, since add_Cas under a day-first culture
        // must still write today.
        AssertToday("SELECT Fecha FROM Cas WHERE PK_Cas=" + nOlot);
        Assert.Equal(-1, iface.add_Cas(null));
        Assert.False(LeftOpen(iface));
    }

    [Fact]
    public void PrefsCoordinacio_InsertListLastAndSave()
    {
        CInterface iface = new CInterface();
        CCoordinacioCas pref = new CCoordinacioCas();
        pref.m_nDarrerContacte = 6;
        pref.m_nNumeroHores = 10;
        pref.m_sObservacions = "Trimestral";
        // One preferences row already exists before this insert, which is why two are listed and
        // the new one has key 2.
        Assert.True(pref.insertPrefs());

        Assert.Equal(2, iface.getAll_Prefs().Count);
        CCoordinacioCas last = iface.getLast();
        Assert.Equal(2, last.m_nPK_CoordinacioCas);
        Assert.Equal(10, last.m_nNumeroHores);
        Assert.Equal("Trimestral", last.m_sObservacions);

        last.m_nOpcioSeleccionada = 1;
        last.m_nTipusCoordinacio = 3;
        // save updates only this row, and the first row's coordination type stays 0.
        Assert.True(last.save());
        last = iface.getLast();
        Assert.Equal(1, last.m_nOpcioSeleccionada);
        Assert.Equal(3, last.m_nTipusCoordinacio);
        Assert.Equal(0, ((CCoordinacioCas)iface.getAll_Prefs()[0]).m_nTipusCoordinacio);
    }
}
