/*
 * Checks library items through CInterface and CItem: adding, loading, saving and removing one
 * item, the filters and order of the item lists, library additions, and the links from items to
 * topics (Tema) and tags. AddItem adds a published item of a chosen kind and then overwrites its
 * Alta, so the list tests get a fixed order by that stamp.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Library items (documents, links, photos, videos) and their topic and tag links.
public class ItemTests : DbTest
{
    private static int AddItem(CInterface iface, string sNombre, bool bDocumento, bool bEnlace, string sAlta)
    {
        CItem item = new CItem();
        item.m_sNombre = sNombre;
        item.m_bDocumento = bDocumento;
        item.m_bEnlace = bEnlace;
        item.m_bPublicacion = true;
        int nId = iface.add_Item(item);
        Exec("UPDATE Item SET Alta='" + sAlta + "' WHERE PK_Item=" + nId);
        return nId;
    }

    [Fact]
    public void Item_AddGetSaveHighlightAndRemove()
    {
        CInterface iface = new CInterface();
        CItem item = new CItem();
        item.m_sNombre = "Guia de l'alcohol";
        item.m_sUrl = "docs/guia.pdf";
        item.m_bDocumento = true;
        int nItem = 0;
        InDayFirstCulture(() => nItem = iface.add_Item(item));
        Assert.True(nItem > 0);
        AssertToday("SELECT Alta FROM Item WHERE PK_Item=" + nItem);

        item = iface.get_Item(nItem);
        // The apostrophe is expected back as an acute accent.
        Assert.Equal("Guia de l´alcohol", item.m_sNombre);
        Assert.Equal("docs/guia.pdf", item.m_sUrl);
        Assert.True(item.m_bDocumento);
        // A new item starts with m_bPermiso false and Alta set to today.
        Assert.True(item.m_bPermiso == false && item.m_dAlta.Date == DateTime.Now.Date);
        Assert.False(iface.esDestacado(nItem));

        item.m_sDescripcion = "Per a joves";
        item.m_bDestacat = true;
        item.m_dFecha = new DateTime(2026, 3, 14);
        Assert.True(item.Save());
        item = iface.get_Item(nItem);
        Assert.Equal("Per a joves", item.m_sDescripcion);
        Assert.Equal(new DateTime(2026, 3, 14), item.m_dFecha);
        // Setting m_bDestacat and saving is what makes esDestacado true.
        Assert.True(iface.esDestacado(nItem));

        int nTema = iface.add_Tema("Biblioteca", 0);
        item.add_Tema(nTema);
        // Removing the item is expected to drop its topic link and its highlighted state as well.
        iface.remove_Item(nItem);
        Assert.Null(iface.get_Item(nItem));
        Assert.Null(iface.getAll_TemasItems(-1, nTema, -1));
        Assert.False(iface.esDestacado(nItem));
    }

    [Fact]
    public void GetAllItems_ByTopicKindPermissionAndIds()
    {
        CInterface iface = new CInterface();
        int nDoc = AddItem(iface, "Guia", true, false, "2026-01-01 10:00:00");
        int nLink = AddItem(iface, "Web", false, true, "2026-01-03 10:00:00");
        int nFoto = AddItem(iface, "Cartell", false, false, "2026-01-02 10:00:00");
        int nTema = iface.add_Tema("Biblioteca", 0);
        iface.get_Item(nDoc).add_Tema(nTema);

        // First argument 0 lists every kind by Alta, newest first: the link, then the third item,
        // then the document.
        Assert.Equal(new List<int> { nLink, nFoto, nDoc }, Ids<CItem>(iface.getAll_Items(0, -1, -1, "", "", false, -1, false, false, false), t => t.m_nPK_Item));
        Assert.Equal(new List<int> { nLink }, Ids<CItem>(iface.getAll_Items(1, -1, -1, "", "", false, -1, false, false, false), t => t.m_nPK_Item));
        Assert.Equal(new List<int> { nDoc }, Ids<CItem>(iface.getAll_Items(0, -1, -1, "", "", false, nTema, false, false, false), t => t.m_nPK_Item));
        // With these flags set, only the document and the link remain.
        Assert.Equal(new List<int> { nLink, nDoc }, Ids<CItem>(iface.getAll_Items(0, -1, -1, "", "", true, -1, true, false, false), t => t.m_nPK_Item));
        Assert.Equal(new List<int> { nLink }, Ids<CItem>(iface.getAll_Items(0, -1, -1, "we", "", false, -1, true, true, false), t => t.m_nPK_Item));
        Assert.Null(iface.getAll_Items(0, -1, -1, "", "", false, -1, false, false, true));

        // Semicolon-separated keys: the 'x' part is ignored, the result is in key order rather
        // than the given order, and the third item is not returned.
        Assert.Equal(new List<int> { nDoc, nLink }, Ids<CItem>(iface.getAll_Items(nLink + ";" + nDoc + ";" + nFoto + ";x"), t => t.m_nPK_Item));
        Assert.Null(iface.getAll_Items(""));
    }

    [Fact]
    public void GetAllItemsInfoUtil_ListsThePublishedDocumentsOrLinks()
    {
        CInterface iface = new CInterface();
        int nDoc1 = AddItem(iface, "Guia", true, false, "2026-01-01 10:00:00");
        int nDoc2 = AddItem(iface, "Fulletó", true, false, "2026-01-05 10:00:00");
        int nLink = AddItem(iface, "Web", false, true, "2026-01-03 10:00:00");
        CItem hidden = iface.get_Item(nDoc1);
        hidden.m_bPublicacion = false;
        hidden.Save();

        // Only published items are listed: the first document was unpublished, so the second is
        // the only document left. Asking for both kinds gives an empty list rather than null.
        Assert.Equal(new List<int> { nDoc2 }, Ids<CItem>(iface.getAll_Items_InfoUtil(true, false), t => t.m_nPK_Item));
        Assert.Equal(new List<int> { nLink }, Ids<CItem>(iface.getAll_Items_InfoUtil(false, true), t => t.m_nPK_Item));
        Assert.Empty(iface.getAll_Items_InfoUtil(true, true));
    }

    [Fact]
    public void AddItemBiblioteca_ReturnsTheNewIdAndIsListedOnceItHasAKind()
    {
        CInterface iface = new CInterface();
        int nFirst = AddItem(iface, "Guia", true, false, "2026-01-01 10:00:00");
        int nBiblio = 0;
        InDayFirstCulture(() => nBiblio = iface.add_ItemBiblioteca("Memòria 2025"));
        // The library item takes the next key after the item just added.
        Assert.Equal(nFirst + 1, nBiblio);
        AssertToday("SELECT Alta FROM Item WHERE PK_Item=" + nBiblio);
        // Unlike add_Item, this sets m_bPermiso.
        Assert.True(iface.get_Item(nBiblio).m_bPermiso);
        // Without a kind yet, the new item is left out of the library list.
        Assert.Equal(new List<int> { nFirst }, Ids<CItem>(iface.getAll_ItemsBiblioteca("", "", -1), t => t.m_nPK_Item));

        CItem item = iface.get_Item(nBiblio);
        item.m_bEnlace = true;
        item.Save();
        int nTema = iface.add_Tema("Biblioteca", 0);
        item.add_Tema(nTema);
        // Once it is a link, it is found by a lower-case name match and by its topic.
        Assert.Equal(new List<int> { nBiblio }, Ids<CItem>(iface.getAll_ItemsBiblioteca("memòria", "", -1), t => t.m_nPK_Item));
        Assert.Equal(new List<int> { nBiblio }, Ids<CItem>(iface.getAll_ItemsBiblioteca("", "", nTema), t => t.m_nPK_Item));
    }

    [Fact]
    public void BajaItemAndBajaTemaItem_RemoveTheItemOrOnlyItsTopicLink()
    {
        CInterface iface = new CInterface();
        int nA = AddItem(iface, "A", true, false, "2026-01-01 10:00:00");
        int nB = AddItem(iface, "B", true, false, "2026-01-02 10:00:00");
        int nTema1 = iface.add_Tema("U", 0);
        int nTema2 = iface.add_Tema("D", 0);
        iface.get_Item(nA).add_Tema(nTema1);
        iface.get_Item(nB).add_Tema(nTema1);
        iface.get_Item(nB).add_Tema(nTema2);

        // Drops only item B's link to topic 1, while its link to topic 2 stays.
        Assert.True(iface.baja_TemaItem(nB, nTema1, -1, -1));
        Assert.Equal(new[] { nTema2 }, iface.getAll_TemasItems(nB, -1, -1).Cast<CTema_Item>().Select(t => t.m_nFK_Tema));
        // With item -1 it returns false, and the connection must not be left open.
        Assert.False(iface.baja_TemaItem(-1, nTema1, -1, -1));
        Assert.False(LeftOpen(iface));

        // baja_Item removes the item and its topic links, while item B stays.
        Assert.True(iface.baja_Item(nA, -1, -1));
        Assert.Null(iface.get_Item(nA));
        Assert.Null(iface.getAll_TemasItems(nA, -1, -1));
        Assert.NotNull(iface.get_Item(nB));
    }

    [Fact]
    public void CItemLinks_AssignExistAndRemoveOnlyThisItemsLink()
    {
        CInterface iface = new CInterface();
        CItem a = iface.get_Item(AddItem(iface, "A", true, false, "2026-01-01 10:00:00"));
        CItem b = iface.get_Item(AddItem(iface, "B", true, false, "2026-01-02 10:00:00"));
        int nTema = iface.add_Tema("Salut", 0);
        int nOtro = iface.add_Tema("Altres", 0);
        int nTag = iface.add_Tag("joves");

        // With false, asignar_Tema adds the link; adding the same topic to b twice still leaves
        // one link.
        a.asignar_Tema(nTema, a.m_nPK_Item, false);
        b.add_Tema(nTema);
        b.add_Tema(nTema);
        Assert.Equal(nTema, a.get_TemaId());
        Assert.True(a.exist_Tema(nTema));
        Assert.False(a.exist_Tema(nOtro));
        Assert.Single(iface.getAll_TemasItems(b.m_nPK_Item, -1, -1));

        Assert.True(a.remove_Tema(nTema));
        // get_TemaId gives -1 once the item has no topic, while b keeps its own link.
        Assert.Equal(-1, a.get_TemaId());
        Assert.True(b.exist_Tema(nTema));

        // With true, the same call removes b's link instead.
        b.asignar_Tema(nTema, b.m_nPK_Item, true);
        Assert.False(b.exist_Tema(nTema));

        a.add_Tag(nTag);
        b.add_Tag(nTag);
        Assert.True(a.exist_Tag(nTag));
        // Removing a's tag leaves b's link to the same tag.
        Assert.True(a.remove_Tag(nTag));
        Assert.False(a.exist_Tag(nTag));
        Assert.True(b.exist_Tag(nTag));
    }
}
