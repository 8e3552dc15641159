/*
 * Tests albums through CInterface: an album is added, read back, edited with save and removed, and
 * then albums are listed by text and by the highlighted flag, and by gallery items. Each listing
 * is turned into its keys and compared as an ordered list, so order is part of every assertion.
 * Exec writes straight into the Album table where a test needs dates that CInterface sets by
 * itself.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Photo albums and their gallery.
public class AlbumTests : DbTest
{
    [Fact]
    public void Album_AddGetSaveListAndRemove()
    {
        CInterface iface = new CInterface();
        int nAlbum = iface.add_Album("Jornada 2026");
        CAlbum album = iface.get_Album(nAlbum);
        Assert.Equal("Jornada 2026", album.m_sNombreAlbum);
        // add_Album stamps the current date and leaves the album not highlighted.
        Assert.Equal(DateTime.Now.Date, album.m_dFechaAlbum.Date);
        Assert.False(album.m_bDestacado);

        album.m_sDescripcionAlbum = "Fotos de la jornada";
        album.m_nTotalFotos = 12;
        album.m_bDestacado = true;
        Assert.True(album.save());
        album = iface.get_Album(nAlbum);
        Assert.Equal("Fotos de la jornada", album.m_sDescripcionAlbum);
        Assert.Equal(12, album.m_nTotalFotos);
        // After save, the album appears in the highlighted listing when the search text is empty.
        Assert.Equal(new List<int> { nAlbum }, Ids<CAlbum>(iface.getAll_Albums("", true), t => t.m_nPK_Album));

        Assert.True(iface.remove_Album(nAlbum));
        Assert.Null(iface.get_Album(nAlbum));
        // Once the last album is removed, the listing returns null rather than an empty list.
        Assert.Null(iface.getAll_Albums("", false));
        // The date written by add_Album must still be today when the culture puts the day before
        // the month.
        InDayFirstCulture(() => Assert.Equal(DateTime.Now.Date, iface.get_Album(iface.add_Album("Fira")).m_dFechaAlbum.Date));
    }

    [Fact]
    public void GetAllAlbums_ByTextAndHighlighted()
    {
        CInterface iface = new CInterface();
        int nJornada = iface.add_Album("Jornada");
        int nCurs = iface.add_Album("Curs");
        int nFira = iface.add_Album("Fira");
        // Each album gets month 0N from its own key, so a later key means a later date. For
        // example, key 2 gives '2026-02-01 10:00:00'. Listing newest first therefore puts the
        // album added last first.
        Exec("UPDATE Album SET FechaAlbum='2026-0' || PK_Album || '-01 10:00:00'");
        CAlbum curs = iface.get_Album(nCurs);
        curs.m_sDescripcionAlbum = "Fotos de la jornada de formació";
        curs.m_bDestacado = true;
        curs.save();

        Assert.Equal(new List<int> { nFira, nCurs, nJornada }, Ids<CAlbum>(iface.getAll_Albums("", false), t => t.m_nPK_Album));
        // The text search ignores case and also looks in the description, which is how Curs
        // matches 'JORNADA'.
        Assert.Equal(new List<int> { nCurs, nJornada }, Ids<CAlbum>(iface.getAll_Albums("JORNADA", false), t => t.m_nPK_Album));
        // With true, only highlighted albums are kept.
        Assert.Equal(new List<int> { nCurs }, Ids<CAlbum>(iface.getAll_Albums("jornada", true), t => t.m_nPK_Album));
        Assert.Equal(new List<int> { nCurs }, Ids<CAlbum>(iface.getAll_AlbumsDestacados("", true), t => t.m_nPK_Album));
        // With false, getAll_AlbumsDestacados returns the albums that are not highlighted.
        Assert.Equal(new List<int> { nFira, nJornada }, Ids<CAlbum>(iface.getAll_AlbumsDestacados("", false), t => t.m_nPK_Album));
        Assert.Equal(new List<int> { nJornada }, Ids<CAlbum>(iface.getAll_AlbumsDestacados("jornada", false), t => t.m_nPK_Album));
    }

    [Fact]
    public void Gallery_ListsTheAlbumsPhotosAndItsLastOne()
    {
        CInterface iface = new CInterface();
        int nAlbum = iface.add_Album("Jornada");
        int nOther = iface.add_Album("Fira");
        List<int> photos = new List<int>();
        foreach (int nAlbumId in new[] { nAlbum, nAlbum, nOther, nAlbum })
        {
            CItem item = new CItem();
            item.m_sNombre = "foto";
            // Only items in the first album are flagged as photos, so the item in the other album
            // is not a photo.
            item.m_bFoto = nAlbumId == nAlbum;
            item.m_nFK_Album = nAlbumId;
            photos.Add(iface.add_Item(item));
        }
        CItem text = new CItem();
        text.m_sNombre = "peu de foto";
        text.m_nFK_Album = nAlbum;
        int nText = iface.add_Item(text);

        // The gallery holds only the album's photo items, newest first, and leaves out the text
        // item nText.
        Assert.Equal(new[] { photos[3], photos[1], photos[0] }, iface.getAll_Items_Galeria(nAlbum).Cast<CItem>().Select(i => i.m_nPK_Item));
        // nOther holds only a non-photo item, so its gallery is null.
        Assert.Null(iface.getAll_Items_Galeria(nOther));
        // getLast_ItemGaleria ignores the photo flag: the album's last item is the text item, the
        // other album's non-photo item is still returned, and an unknown album gives null.
        Assert.Equal(nText, iface.getLast_ItemGaleria(nAlbum).m_nPK_Item);
        Assert.Equal(photos[2], iface.getLast_ItemGaleria(nOther).m_nPK_Item);
        Assert.Null(iface.getLast_ItemGaleria(99));
    }
}
