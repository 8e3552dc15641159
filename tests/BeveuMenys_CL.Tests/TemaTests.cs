/*
 * Topics form a tree through m_nPadre, with 0 as the parent of a root. The tests add, read, save
 * and list topics by parent, name and kind flags, and link one to a document item. They also check
 * that removing a topic drops its item links but not the item.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Topics and their links to items.
public class TemaTests : DbTest
{
    [Fact]
    public void Tema_AddGetListSaveAndRemoveWithItsItemLinks()
    {
        CInterface iface = new CInterface();
        int nRoot = iface.add_Tema("Biblioteca", 0);
        int nTema = iface.add_Tema("Tabac", nRoot);

        CTema tema = iface.get_Tema(nTema);
        Assert.Equal("Tabac", tema.m_sNombreTema);
        Assert.Equal(nRoot, tema.m_nPadre);

        tema.m_sEstilo = "blau";
        tema.m_bDocumento = true;
        Assert.True(tema.Save());
        tema = iface.get_Tema(nTema);
        Assert.Equal("blau", tema.m_sEstilo);
        Assert.True(tema.m_bDocumento);
        // With the fourth argument true the call returns Tabac, which is now marked as a document.
        Assert.Equal(new List<int> { nTema }, Ids<CTema>(iface.getAll_Temas(nRoot, "", false, true, false, false, false), t => t.m_nPK_Tema));

        CItem item = new CItem();
        item.m_sNombre = "Guia";
        item.m_bDocumento = true;
        int nItem = iface.add_Item(item);
        item = iface.get_Item(nItem);
        item.add_Tema(nTema);
        Assert.Equal(nTema, ((CTema_Item)iface.getAll_TemasItems(nItem, -1, -1)[0]).m_nFK_Tema);
        // getAll_TemasMaterials lists Tabac once it is linked to a document item.
        Assert.Equal(new List<int> { nTema }, Ids<CTema>(iface.getAll_TemasMaterials(), t => t.m_nPK_Tema));

        Assert.True(iface.remove_Tema(nTema));
        Assert.Null(iface.get_Tema(nTema));
        // The topic's item links go with it, and the list comes back as null rather than empty,
        // while the item stays.
        Assert.Null(iface.getAll_TemasItems(nItem, -1, -1));
        Assert.NotNull(iface.get_Item(nItem));

        // a topic without a name isn't added, and its connection is closed
        Assert.Equal(-1, iface.add_Tema(null, 0));
        Assert.False(LeftOpen(iface));
    }

    [Fact]
    public void GetAllTemas_FiltersByParentNameAndKind()
    {
        CInterface iface = new CInterface();
        int nRoot = iface.add_Tema("Biblioteca", 0);
        int nOther = iface.add_Tema("Altres", 0);
        int nTabac = iface.add_Tema("Tabac", nRoot);
        int nAlcohol = iface.add_Tema("Alcohol", nRoot);
        int nTabaquisme = iface.add_Tema("Tabaquisme", nOther);
        CTema noticia = iface.get_Tema(nAlcohol);
        noticia.m_bNoticia = true;
        noticia.Save();

        // With every flag false, Alcohol, which is marked as news, is left out; with the fifth
        // argument true it is returned alone.
        Assert.Equal(new List<int> { nTabac }, Ids<CTema>(iface.getAll_Temas(nRoot, "", false, false, false, false, false), t => t.m_nPK_Tema));
        Assert.Equal(new List<int> { nAlcohol }, Ids<CTema>(iface.getAll_Temas(nRoot, "", false, false, true, false, false), t => t.m_nPK_Tema));
        // A parent of -1 searches under all parents, and "TAB" matches Tabac and Tabaquisme
        // regardless of case.
        Assert.Equal(new List<int> { nTabac, nTabaquisme }, Ids<CTema>(iface.getAll_Temas(-1, "TAB", false, false, false, false, false), t => t.m_nPK_Tema));
        // No match gives null.
        Assert.Null(iface.getAll_Temas(nOther, "alcohol", false, false, false, false, false));
    }

    [Fact]
    public void GetAllTemas_ByTipoTemaListsTheChildrenOfThatRoot()
    {
        CInterface iface = new CInterface();
        int nNoticies = iface.add_Tema("Noticies", 0);
        int nBiblioteca = iface.add_Tema("Biblioteca", 0);
        int nSalut = iface.add_Tema("Salut", nNoticies);
        int nCampanyes = iface.add_Tema("Campanyes", nNoticies);
        iface.add_Tema("Guies", nBiblioteca);

        // The children of the Noticies root come back sorted by name, Campanyes before Salut
        // though it was added after it. No topic was added for Activitats_formatives, and that
        // call gives null.
        Assert.Equal(new List<int> { nCampanyes, nSalut }, Ids<CTema>(iface.getAll_Temas(CInterface.TipoTema.Noticies), t => t.m_nPK_Tema));
        Assert.Null(iface.getAll_Temas(CInterface.TipoTema.Activitats_formatives));
    }

    [Fact]
    public void GetTema_OfAnIdThatIsNotThereIsNull()
    {
        CInterface iface = new CInterface();
        iface.add_Tema("Biblioteca", 0);
        Assert.Null(iface.get_Tema(99));
    }
}
