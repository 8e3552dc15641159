/*
 * Seeds the reference tables, through AddReferenceRows and with extra rows here, then checks that
 * each CInterface list getter returns its rows sorted by name and that each lookup by id, by name,
 * or by id and name returns the matching row or null.
 */
namespace BeveuMenys_CL.Tests;

// Reference lists (regions, comarcas, municipalities, SAPs, ámbitos, product and order types).
public class ReferenciaTests : DbTest
{
    [Fact]
    public void ReferenceLists_AreOrderedByNameAndFoundByIdAndName()
    {
        AddReferenceRows();
        // These rows follow those of AddReferenceRows, so they take the next ids: SAP Alt Empordà
        // is Sap 2, Rural is Ambito 2, and Banyoles, Vic and Òdena are Municipio 2, 3 and 4.
        // Material and Urgent are id 1 in their empty tables, with Cartells and Normal id 2.
        Exec("INSERT INTO Sap (Nombre_Sap) VALUES ('SAP Alt Empordà'); INSERT INTO Ambito (Nombre_Ambito) VALUES ('Rural');" +
             "INSERT INTO Municipio (Nombre_Municipio) VALUES ('Banyoles'); INSERT INTO Municipio (Nombre_Municipio) VALUES ('Vic');" +
             "INSERT INTO Municipio (Nombre_Municipio) VALUES ('Òdena');" +
             "INSERT INTO TipoProducto (NombreTipo) VALUES ('Material'); INSERT INTO TipoProducto (NombreTipo) VALUES ('Cartells');" +
             "INSERT INTO TipoPedido (NombreTipo) VALUES ('Urgent'); INSERT INTO TipoPedido (NombreTipo) VALUES ('Normal')");
        CInterface iface = new CInterface();

        // Girona was added first (id 1) and Barcelona second (id 2), so name order reverses id
        // order.
        Assert.Equal(new[] { "Barcelona", "Girona" }, iface.getAll_RegionesSanitarias().Cast<CRegionSanitaria>().Select(r => r.m_sNombre_RegionSanitaria));
        Assert.Equal(2, iface.get_RegionSanitaria("Barcelona").m_nPK_RegionSanitaria);
        Assert.Equal("Girona", iface.get_RegionSanitaria(1).m_sNombre_RegionSanitaria);

        Assert.Equal(new[] { "Gironès", "Selva" }, iface.getAll_Comarcas().Cast<CComarca>().Select(c => c.m_sNombre_Comarca));
        // An id of -1 leaves the id out and the name alone picks Selva (id 2); an id that
        // disagrees with the name, as 1 does here, gives null.
        Assert.Equal(2, iface.get_Comarca(-1, "Selva").m_nPK_Comarca);
        Assert.Equal(2, iface.get_Comarca(2, "Selva").m_nPK_Comarca);
        Assert.Null(iface.get_Comarca(1, "Selva"));
        Assert.Equal(1, iface.get_Comarca("Gironès").m_nPK_Comarca);

        // Òdena is expected before Vic, so the sort treats the accented letter as close to O
        // rather than by its code point, which would put it last.
        Assert.Equal(new[] { "Banyoles", "Girona", "Òdena", "Vic" }, iface.getAll_Municipios().Cast<CMunicipio>().Select(m => m.m_sNombre_Municipio));
        Assert.Equal(2, iface.get_Municipio("Banyoles").m_nPK_Municipio);
        // The lowercase òdena still finds id 4, so the name match ignores case, accented letters
        // included.
        Assert.Equal(4, iface.get_Municipio("òdena").m_nPK_Municipio);
        Assert.Equal("Girona", iface.get_Municipio(1).m_sNombre_Municipio);

        Assert.Equal(new[] { "SAP Alt Empordà", "SAP Girona" }, iface.getAll_Saps().Cast<CSap>().Select(s => s.m_sNombre_Sap));
        Assert.Equal(2, iface.get_Sap(2, "SAP Alt Empordà").m_nPK_Sap);
        Assert.Null(iface.get_Sap(1, "SAP Alt Empordà"));
        Assert.Equal(1, iface.get_Sap(-1, "SAP Girona").m_nPK_Sap);
        Assert.Equal("SAP Girona", iface.get_Sap(1, "").m_sNombre_Sap);

        Assert.Equal(new[] { "Rural", "Urbà" }, iface.getAll_Ambitos().Cast<CAmbito>().Select(a => a.m_sNombre_Ambito));
        Assert.Equal(2, iface.get_Ambito(2, "Rural").m_nPK_Ambito);
        Assert.Null(iface.get_Ambito(1, "Rural"));
        Assert.Equal(1, iface.get_Ambito(-1, "Urbà").m_nPK_Ambito);

        Assert.Equal(new[] { "Cartells", "Material" }, iface.getAll_TiposProducto().Cast<CTipoProducto>().Select(t => t.m_sNombreTipo));
        Assert.Equal("Material", iface.get_TipoProducto(1).m_sNombreTipo);
        Assert.Equal(new[] { "Normal", "Urgent" }, iface.getAll_TiposPedido().Cast<CTipoPedido>().Select(t => t.m_sNombreTipo));
        Assert.Equal("Urgent", iface.get_TipoPedido(1).m_sNombreTipo);
        Assert.Null(iface.get_TipoPedido(9));
    }
}
