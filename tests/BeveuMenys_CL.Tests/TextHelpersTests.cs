/*
 * Checks text and date helpers of CInterface that need no database, so the class does not derive
 * from DbTest.
 */
namespace BeveuMenys_CL.Tests;

// Text and date helpers.
public class TextHelpersTests
{
    [Fact]
    public void FiltrarHtml_TurnsTheSiteMarkupIntoHtml()
    {
        CInterface iface = new CInterface();
        // Square brackets become angle brackets, pipes become quotes and the apostrophe becomes ´.
        Assert.Equal("<b class=\"x\">l´avi</b>", iface.filtrar_Html("[b class=|x|]l'avi[/b]"));
    }

    [Fact]
    public void GetFavoritos_KeepsTheEntriesHoldingTheKey()
    {
        CInterface iface = new CInterface();
        // Entries are split on ';', empty ones are dropped, and those holding the key are kept,
        // each with a trailing ';'.
        Assert.Equal("doc_12;doc_7;", iface.getFavoritos("doc_12;link_3;;doc_7", "doc_"));
        Assert.Equal("", iface.getFavoritos("  ", "doc_"));
    }

    [Fact]
    public void GetfechaConFormato_WritesTheDateInCatalan()
    {
        CInterface iface = new CInterface();
        Assert.Equal("Dijous 10 de Desembre de 2026", iface.getfechaConFormato(new DateTime(2026, 12, 10)));
        Assert.Equal("Diumenge 1 de Març de 2026", iface.getfechaConFormato(new DateTime(2026, 3, 1)));
        Assert.Equal("Dilluns", iface.getDia("Monday"));
        Assert.Equal("Gener", iface.getMes(1));
    }
}
