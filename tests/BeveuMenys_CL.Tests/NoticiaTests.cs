/*
 * Checks news items (CNoticia) and the items attached to them (CItem). It covers add, read, save
 * and remove, picture lookups, and the many getAll_Noticias filters. It also covers tag and topic
 * listings, featured news and counts. AddNoticia gives each news item a description and source
 * derived from its headline, its flags, and one date used as both Alta and news date. AddItem
 * attaches a picture or non-picture item. Results are compared as key lists through Ids.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// News and their pictures.
public class NoticiaTests : DbTest
{
    /// <summary>
    /// Description "Text de X" and source "Diari X" let the search tests match source, headline and
    /// text separately.
    /// </summary>
    private static int AddNoticia(CInterface iface, string sTitular, DateTime dFecha, bool bPrivada, bool bPublica, bool bTablon)
    {
        CNoticia noticia = new CNoticia();
        noticia.m_sTitular = sTitular;
        noticia.m_sDescripcion = "Text de " + sTitular;
        noticia.m_sNombreFuente = "Diari " + sTitular;
        noticia.m_bPrivada = bPrivada;
        noticia.m_bPublica = bPublica;
        noticia.m_bTablonAnuncios = bTablon;
        noticia.m_dFechaAlta = dFecha;
        noticia.m_dFechaNoticia = dFecha;
        return iface.add_Noticia(noticia);
    }

    private static int AddItem(CInterface iface, int nNoticia, bool bFoto)
    {
        CItem item = new CItem();
        item.m_sNombre = "imatge";
        item.m_nFK_Noticia = nNoticia;
        item.m_bFoto = bFoto;
        return iface.add_Item(item);
    }

    [Fact]
    public void Noticia_AddGetSaveListPicturesAndRemove()
    {
        CInterface iface = new CInterface();
        // The topic key is stored in m_nFK_Tema and read back through get_TemaId.
        int nTema = iface.add_Tema("Noticies", 0);
        CNoticia noticia = new CNoticia();
        noticia.m_nFK_Tema = nTema;
        noticia.m_sTitular = "Nova campanya";
        noticia.m_sTAGS = "joves";
        noticia.m_dFechaNoticia = new DateTime(2026, 5, 20, 9, 30, 0);
        int nNoticia = iface.add_Noticia(noticia);
        Assert.True(nNoticia > 0);

        noticia = iface.get_Noticia(nNoticia);
        Assert.Equal("Nova campanya", noticia.m_sTitular);
        // The time of day, 9:30, survives the round trip, not just the date.
        Assert.Equal(new DateTime(2026, 5, 20, 9, 30, 0), noticia.m_dFechaNoticia);
        Assert.Equal(nTema, noticia.get_TemaId());

        noticia.m_sResumen = "Resum";
        noticia.m_nPosicion = 3;
        noticia.m_bPublica = true;
        Assert.True(noticia.Save());
        noticia = iface.get_Noticia(nNoticia);
        Assert.Equal("Resum", noticia.m_sResumen);
        Assert.Equal(3, noticia.m_nPosicion);
        Assert.True(noticia.m_bPublica);

        int nFoto1 = AddItem(iface, nNoticia, true);
        int nFoto2 = AddItem(iface, nNoticia, true);
        int nText = AddItem(iface, nNoticia, false);
        // Sets each item's Alta to 2026-01-0<key> 10:00, so with keys 1, 2 and 3 the dates rise
        // with the key. This holds only while keys stay single digits.
        Exec("UPDATE Item SET Alta='2026-01-0' || PK_Item || ' 10:00:00'");
        // Only pictures are listed, newest Alta first: key 2 (2 January) before key 1. The
        // non-picture item is left out.
        Assert.Equal(new[] { nFoto2, nFoto1 }, iface.get_AllItemImgNoticias(nNoticia).Cast<CItem>().Select(i => i.m_nPK_Item));
        // get_ItemNoticias_Foto gives the newest picture, and get_ItemNoticias gives the
        // non-picture item.
        Assert.Equal(nFoto2, iface.get_ItemNoticias_Foto(nNoticia).m_nPK_Item);
        Assert.Equal(nText, iface.get_ItemNoticias(nNoticia).m_nPK_Item);

        int nOld = AddNoticia(iface, "Antiga", new DateTime(2020, 1, 1), true, false, false);
        // The no-argument listing holds both news items, the 2026 one before the 2020 one.
        Assert.Equal(new List<int> { nNoticia, nOld }, Ids<CNoticia>(iface.getAll_Noticias(), n => n.m_nPK_Noticia));
        // The ';'-separated id string skips empty and non-numeric entries.
        Assert.Equal(new List<int> { nOld }, Ids<CNoticia>(iface.getAll_Noticias(nOld + ";x;"), n => n.m_nPK_Noticia));

        Assert.True(iface.remove_Noticia(nNoticia));
        Assert.Null(iface.get_Noticia(nNoticia));
        Assert.Null(iface.get_ItemNoticias_Foto(99));
    }

    [Fact]
    public void GetAllNoticias_BySourceHeadlineTextTagsDateAndFlags()
    {
        CInterface iface = new CInterface();
        int nSalut = AddNoticia(iface, "Salut", new DateTime(2026, 2, 1), true, false, false);
        int nEsport = AddNoticia(iface, "Esport", new DateTime(2026, 3, 1), true, false, false);
        int nPublica = AddNoticia(iface, "Oberta", new DateTime(2026, 4, 1), false, true, false);
        int nTablon = AddNoticia(iface, "Avís", new DateTime(2026, 4, 2), true, false, true);
        DateTime none = new DateTime();

        Func<ArrayList, List<int>> ids = list => Ids<CNoticia>(list, n => n.m_nPK_Noticia);
        // Arguments are source, headline, text, tags, date, then the private, public and
        // notice-board flags. With private only, Esport (March) comes before Salut (February), and
        // the private board item is left out.
        Assert.Equal(new List<int> { nEsport, nSalut }, ids(iface.getAll_Noticias("", "", "", "", none, true, false, false)));
        // Source matching ignores case and takes a substring: "diari sal" finds "Diari Salut".
        Assert.Equal(new List<int> { nSalut }, ids(iface.getAll_Noticias("diari sal", "", "", "", none, true, false, false)));
        Assert.Equal(new List<int> { nEsport }, ids(iface.getAll_Noticias("", "esp", "", "", none, true, false, false)));
        Assert.Equal(new List<int> { nSalut }, ids(iface.getAll_Noticias("", "", "text de salut", "", none, true, false, false)));
        // Filters combine with OR. Source "salut" finds Salut and headline "esport" finds Esport,
        // while "cap" and "joves" match nothing.
        Assert.Equal(new List<int> { nEsport, nSalut }, ids(iface.getAll_Noticias("salut", "esport", "cap", "joves", none, true, false, false)));
        // A date of 15 February drops Salut (1 February) and keeps Esport (1 March).
        Assert.Equal(new List<int> { nEsport }, ids(iface.getAll_Noticias("", "", "", "", new DateTime(2026, 2, 15), true, false, false)));
        Assert.Equal(new List<int> { nPublica }, ids(iface.getAll_Noticias("", "", "", "", none, false, true, false)));
        // Setting both flags gives the union, newest first: Oberta (April), Esport, then Salut.
        Assert.Equal(new List<int> { nPublica, nEsport, nSalut }, ids(iface.getAll_Noticias("", "", "", "", none, true, true, false)));
        // With the board flag set, only the board item comes back, not the other private news.
        Assert.Equal(new List<int> { nTablon }, ids(iface.getAll_Noticias("", "", "", "", none, true, false, true)));
        // With every flag false the result is null.
        Assert.Null(iface.getAll_Noticias("", "", "", "", none, false, false, false));
    }

    [Fact]
    public void GetAllNoticias_ByTagAndByTopic()
    {
        CInterface iface = new CInterface();
        int nA = AddNoticia(iface, "A", new DateTime(2026, 2, 1), true, false, false);
        int nB = AddNoticia(iface, "B", new DateTime(2026, 3, 1), false, true, false);
        int nTag = iface.add_Tag("joves");
        int nOtherTag = iface.add_Tag("adults");
        int nTema = iface.add_Tema("Salut", 0);
        // Each item is re-read by key so that add_Tag or add_Tema links it to a tag or topic.
        iface.get_Item(AddItem(iface, nA, false)).add_Tag(nTag);
        iface.get_Item(AddItem(iface, nB, false)).add_Tag(nOtherTag);
        iface.get_Item(AddItem(iface, nA, false)).add_Tema(nTema);
        iface.get_Item(AddItem(iface, nB, false)).add_Tema(nTema);

        // By tag: only A has an item carrying "joves".
        Assert.Equal(new List<int> { nA }, Ids<CNoticia>(iface.getAll_Noticias(nTag), n => n.m_nPK_Noticia));
        // With -1 both news items come back.
        Assert.Equal(2, iface.getAll_Noticias(-1).Count);
        Assert.Null(iface.getAll_Noticias(99));

        // getAll_NoticiasXTema takes the topic and then the private and public flags. B is the
        // public one and A the private one.
        Assert.Equal(new List<int> { nB }, Ids<CNoticia>(iface.getAll_NoticiasXTema(nTema, false, true), n => n.m_nPK_Noticia));
        Assert.Equal(new List<int> { nA }, Ids<CNoticia>(iface.getAll_NoticiasXTema(nTema, true, false), n => n.m_nPK_Noticia));
        Assert.Equal(2, iface.getAll_NoticiasXTema(nTema, true, true).Count);
        // A topic with no items returns null.
        Assert.Null(iface.getAll_NoticiasXTema(nTema + 1, true, true));
    }

    [Fact]
    public void NoticiasDestacadas_AreTheLatestNoticeBoardNewsAndCountsSplitThem()
    {
        CInterface iface = new CInterface();
        int n1 = AddNoticia(iface, "U", new DateTime(2026, 1, 1), true, false, true);
        int n2 = AddNoticia(iface, "D", new DateTime(2026, 3, 1), true, false, true);
        int n3 = AddNoticia(iface, "T", new DateTime(2026, 2, 1), true, false, true);
        AddNoticia(iface, "Q", new DateTime(2026, 4, 1), true, false, false);

        // Only board news count as featured, newest first and cut to the requested number. Q is
        // not on the board, so it never appears even though it is the newest.
        Assert.Equal(new List<int> { n2, n3 }, Ids<CNoticia>(iface.get_NoticiasDestacadas(2), n => n.m_nPK_Noticia));
        Assert.Equal(new List<int> { n2, n3, n1 }, Ids<CNoticia>(iface.get_NoticiasDestacadas(10), n => n.m_nPK_Noticia));
        // True counts the three board items and false the one other.
        Assert.Equal(3, iface.getAll_NoticiasCount(true));
        Assert.Equal(1, iface.getAll_NoticiasCount(false));
    }
}
