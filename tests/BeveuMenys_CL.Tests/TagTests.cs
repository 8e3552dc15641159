/*
 * Adds three tags, renames one through CTag.Save and links two to an item. It then checks that
 * removing a link or a tag takes away the matching CTag_Item rows while the others stay.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Tags and their links to items.
public class TagTests : DbTest
{
    [Fact]
    public void Tag_AddGetListSaveLinkAndRemove()
    {
        CInterface iface = new CInterface();
        int nSalut = iface.add_Tag("salut");
        int nAlcohol = iface.add_Tag("alcohol");
        iface.add_Tag("Àpats saludables");
        // Àpats sorts between alcohol and salut, so the order sets aside both the accent and the
        // capital letter.
        Assert.Equal(new[] { "alcohol", "Àpats saludables", "salut" }, iface.getAll_Tags().Cast<CTag>().Select(t => t.m_sContenido));

        CTag tag = iface.get_Tag(nSalut);
        tag.m_sContenido = "vida sana";
        Assert.True(tag.Save());
        Assert.Equal("vida sana", iface.get_Tag(nSalut).m_sContenido);

        CItem item = new CItem();
        item.m_sNombre = "Guia";
        item = iface.get_Item(iface.add_Item(item));
        item.add_Tag(nSalut);
        item.add_Tag(nAlcohol);
        ArrayList links = iface.getAll_TagsItems(item.m_nPK_Item, -1);
        Assert.Equal(2, links.Count);
        // An item id of -1 lists links by tag alone, and the link shows the renamed text.
        Assert.Equal("vida sana", ((CTag_Item)iface.getAll_TagsItems(-1, nSalut)[0]).m_CTag.m_sContenido);

        Assert.True(iface.remove_ItemsTag(nAlcohol, item.m_nPK_Item));
        Assert.Single(iface.getAll_TagsItems(item.m_nPK_Item, -1));

        Assert.True(iface.remove_Tag(nSalut));
        Assert.Null(iface.get_Tag(nSalut));
        // Removing the tag also removed its link to the item.
        Assert.Empty(iface.getAll_TagsItems(item.m_nPK_Item, -1));
        Assert.Equal(2, iface.getAll_Tags().Count);

        // a tag without text isn't added, and its connection is closed
        Assert.Equal(-1, iface.add_Tag(null));
        Assert.False(LeftOpen(iface));
    }
}
