/*
 * Each test starts from the reference rows and professionals Pere (id 1) and Anna (id 2), and
 * works on relations stored as an element id and type on each of two sides. Adding, finding and
 * counting treat the two sides as interchangeable, while a stored row keeps the side order it was
 * added with. The last test turns a professional's ABS, CAP and CAS relations into dash-separated
 * id lists and HTML links.
 */
namespace BeveuMenys_CL.Tests;

// Relations between professionals and ABS, CAP and CAS.
public class RelacionTests : DbTest
{
    public RelacionTests()
    {
        AddReferenceRows();
        Exec("INSERT INTO Profesional (Nombre, Activo, listaAbs, listaCas) VALUES ('Pere', 1, 'x', 'y'); INSERT INTO Profesional (Nombre, Activo) VALUES ('Anna', 1)");
    }

    [Fact]
    public void Relacion_AddWithoutDuplicatesCountListAndRemove()
    {
        CInterface iface = new CInterface();
        int nAbs = NewAbs(iface, "Girona 1");
        Assert.True(iface.add_Relacion(1, "profesional", nAbs, "abs"));
        // Repeating the pair, in the same or the reversed side order, is refused as a duplicate.
        Assert.False(iface.add_Relacion(1, "profesional", nAbs, "abs"));
        Assert.False(iface.add_Relacion(nAbs, "abs", 1, "profesional"));
        // ABS id 2 is accepted with the sides reversed; it gives professional 1 a second ABS
        // relation, which is counted below.
        Assert.True(iface.add_Relacion(2, "abs", 1, "profesional"));
        // A null type fails, and the next line checks that this failing path still closed the
        // connection.
        Assert.False(iface.add_Relacion(3, null, 1, "profesional"));
        Assert.False(LeftOpen(iface));
        Assert.True(iface.exist_Relacion(nAbs, "abs", 1, "profesional"));
        Assert.False(iface.exist_Relacion(2, "profesional", nAbs, "abs"));

        // Two: one relation was stored profesional>abs and the other abs>profesional, and both
        // count for professional 1.
        Assert.Equal(2, iface.getCount_Relaciones(1, "profesional", "abs"));
        Assert.Equal(1, iface.getCount_Relaciones(nAbs, "abs", "profesional"));
        Assert.Equal(0, iface.getCount_Relaciones(1, "profesional", "cas"));

        System.Collections.ArrayList relaciones = iface.getAll_Relaciones(1, "profesional", "abs");
        // Rows come back as stored, in insertion order, and are not rewritten to put the queried
        // element on side A.
        Assert.Equal(new[] { "profesional>abs", "abs>profesional" }, relaciones.Cast<CRelacion>().Select(r => r.m_stipoElementoA + ">" + r.m_stipoElementoB));
        CRelacion fromAbs = (CRelacion)iface.getAll_Relaciones(nAbs, "abs", "profesional")[0];
        Assert.Equal(1, fromAbs.m_nElementoA);
        Assert.Equal(nAbs, fromAbs.m_nElementoB);
        Assert.Null(iface.getAll_Relaciones(2, "profesional", "abs"));

        // Removing by primary key takes the relation away for the reversed query as well, leaving
        // only the relation with ABS 2.
        Assert.True(iface.remove_Relacion(fromAbs.m_nPK_Relacion));
        Assert.False(iface.exist_Relacion(1, "profesional", nAbs, "abs"));
        Assert.Single(iface.getAll_Relaciones(1, "profesional", "abs"));

        // getCount_Relaciones2: the CAS's professionals that are no ABS's referent (1 still is, through ABS 2)
        iface.add_Relacion(1, "cas", 1, "profesional");
        // Professional 2 has no ABS relation, which makes it the single CAS professional counted.
        iface.add_Relacion(2, "profesional", 1, "cas");
        Assert.Equal(1, iface.getCount_Relaciones2(1, "cas", "profesional"));
    }

    [Fact]
    public void RelacionsProfesional_ExistAndRemoveTheAbsAndCasOnes()
    {
        CInterface iface = new CInterface();
        iface.add_Relacion(1, "profesional", 1, "abs");
        iface.add_Relacion(1, "cas", 1, "profesional");
        iface.add_Relacion(1, "profesional", 1, "cap");
        iface.add_Relacion(2, "profesional", 1, "abs");
        iface.add_Relacion(1, "abs", 1, "cas");

        Assert.True(iface.isExistRelacionsProfesional("1", "cas"));
        Assert.False(iface.isExistRelacionsProfesional("2", "cas"));
        // Only professional 1's ABS and CAS relations go; its CAP relation, professional 2's ABS
        // relation and the abs-cas relation between ids 1 all stay, as the next checks show.
        Assert.True(iface.removeRelacionsAbsCasProfesional("1"));
        Assert.False(iface.isExistRelacionsProfesional("1", "abs"));
        Assert.False(iface.isExistRelacionsProfesional("1", "cas"));
        Assert.True(iface.isExistRelacionsProfesional("1", "cap"));
        Assert.True(iface.isExistRelacionsProfesional("2", "abs"));
        Assert.True(iface.exist_Relacion(1, "abs", 1, "cas"));
        // The concatenation is empty only if both text columns, set up as 'x' and 'y', were
        // emptied too.
        Assert.Equal(new List<string> { "" }, Column("SELECT listaAbs || listaCas FROM Profesional WHERE PK_Profesional=1"));
    }

    [Fact]
    public void CentreLists_OfAProfessionalAsIdsAndAsHtml()
    {
        CInterface iface = new CInterface();
        int nAbs1 = NewAbs(iface, "Girona 1");
        int nAbs2 = NewAbs(iface, "Salt");
        int nCap = NewCap(iface, "CAP Güell");
        int nCas = NewCas(iface, "CAS Girona & Salt");
        iface.add_Relacion(1, "profesional", nAbs1, "abs");
        iface.add_Relacion(nAbs2, "abs", 1, "profesional");
        iface.add_Relacion(99, "abs", 1, "profesional");
        iface.add_Relacion(nCap, "cap", 1, "profesional");
        iface.add_Relacion(1, "profesional", nCas, "cas");
        CProfesional prof = iface.get_Profesional(1, "", "");

        Assert.Equal(nAbs1 + "-" + nAbs2 + "-99", prof.getListaAbs(1));
        Assert.Equal(nAbs1 + "-" + nAbs2 + "-99", iface.getListaAbs(1));
        Assert.Equal(nCap.ToString(), prof.getListaCaps(1));
        Assert.Equal(nCap.ToString(), iface.getListaCaps(1));
        Assert.Equal(nCas.ToString(), prof.getListaCas(1));
        Assert.Equal(nCas.ToString(), iface.getListaCas(1));
        Assert.Equal("", iface.getListaCas(2));

        // Each id with a row becomes a span that calls that kind's edit function with the centre's
        // name, and the spans are joined by <br/>; ABS 99 has no row and adds nothing.
        string sAbs = "<span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + nAbs1 + ");\">Girona 1</span>" +
                      "<br/><span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + nAbs2 + ");\">Salt</span>";
        Assert.Equal(sAbs, prof.addHtmlCode(prof.getListaAbs(1), "abs"));
        Assert.Equal(sAbs, CInterface.addHtmlCode(iface.getListaAbs(1), "abs"));
        // The type "caps" picks the CAP edit function, and the ü of the name is written as the
        // numeric entity &#252;.
        Assert.Equal("<span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + nCap + ");\">CAP G&#252;ell</span>", CInterface.addHtmlCode(nCap.ToString(), "caps"));
        Assert.Equal("", prof.addHtmlCode("", "cas"));

        prof.setCentresLists();
        Assert.Equal(sAbs, prof.m_slistaAbs);
        Assert.Equal("<span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + nCap + ");\">CAP G&#252;ell</span>", prof.m_slistaCaps);
        Assert.Equal("<span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + nCas + ");\">CAS Girona &amp; Salt</span>", prof.m_slistaCas);
    }
}
