/*
 * Checks the newsletter subscriber calls of CInterface against the test database. Subscribers are
 * added by name and read back by key. They are saved through CNewsletterUsr.Save or
 * CInterface.updateNewsletter, listed, looked up by e-mail, and removed by key or by e-mail.
 */
namespace BeveuMenys_CL.Tests;

// Newsletter subscribers.
public class NewsletterTests : DbTest
{
    [Fact]
    public void NewsletterUsr_AddGetSaveListAndRemove()
    {
        CInterface iface = new CInterface();
        int nUsr = 0;
        // Added under a day-first culture. AssertToday then shows the stored Alta is still today,
        // so day and month are not swapped.
        InDayFirstCulture(() => nUsr = iface.add_NewsletterUsr("Marta"));
        Assert.True(nUsr > 0);
        AssertToday("SELECT Alta FROM NewsletterUsr WHERE PK_NewsletterUsr=" + nUsr);

        CNewsletterUsr usr = iface.get_NewsletterUsr(nUsr);
        Assert.Equal("Marta", usr.m_sNombre);
        Assert.Equal(DateTime.Now.Date, usr.m_dtAlta.Date);

        usr.m_sEmail = "marta@example.org";
        usr.m_sNif = "12345678Z";
        usr.m_sTelef = "600000000";
        usr.m_bHombre = false;
        usr.m_bProfesionalSanitario = true;
        usr.m_dtNacido = new DateTime(1990, 7, 15);
        // Save writes every field set above, and the re-read checks each one came back unchanged.
        Assert.True(usr.Save());
        usr = iface.get_NewsletterUsr(nUsr);
        Assert.Equal("marta@example.org", usr.m_sEmail);
        Assert.Equal("12345678Z", usr.m_sNif);
        Assert.Equal("600000000", usr.m_sTelef);
        Assert.False(usr.m_bHombre);
        Assert.True(usr.m_bProfesionalSanitario);
        Assert.Equal(new DateTime(1990, 7, 15), usr.m_dtNacido);
        Assert.Single(iface.getAll_NewsletterUsrs());

        iface.remove_NewsletterUsr(nUsr);
        Assert.Null(iface.get_NewsletterUsr(nUsr));
        // With no subscribers the listing returns null, not an empty list.
        Assert.Null(iface.getAll_NewsletterUsrs());
    }

    [Fact]
    public void Newsletter_MailsUserByMailUpdateAndRemoveByMail()
    {
        CInterface iface = new CInterface();
        int nA = iface.add_NewsletterUsr("A");
        int nB = iface.add_NewsletterUsr("B");
        // Keys are consecutive, so B is A's key plus one.
        Assert.Equal(nA + 1, nB);
        // SQL '||' concatenation gives A and B an e-mail built from their name. C is added after
        // this update and has none.
        Exec("UPDATE NewsletterUsr SET Email=Nombre || '@example.org'");
        iface.add_NewsletterUsr("C");
        // Only subscribers with an e-mail are joined, with ';' in key order, so C is left out.
        Assert.Equal("A@example.org;B@example.org", iface.getAllMailsNewsletter());

        // The e-mail lookup ignores case: "b@..." finds the row stored as "B@...".
        CNewsletterUsr usr = iface.getNewsletterUser("b@example.org");
        Assert.Equal(nB, usr.m_nPK_NewsletterUsr);
        // An unknown address returns an object with key -1, not null.
        Assert.Equal(-1, iface.getNewsletterUser("nobody@example.org").m_nPK_NewsletterUsr);

        usr.m_sNombre = "Berta";
        usr.m_sEmail = "berta@example.org";
        usr.m_dtNacido = new DateTime(1985, 1, 2);
        usr.m_dtAlta = new DateTime(2026, 1, 3);
        // updateNewsletter writes the name, e-mail, birth date and Alta date, all checked on the
        // re-read.
        Assert.True(iface.updateNewsletter(usr));
        usr = iface.get_NewsletterUsr(nB);
        Assert.Equal("Berta", usr.m_sNombre);
        Assert.Equal(new DateTime(1985, 1, 2), usr.m_dtNacido);
        Assert.Equal(new DateTime(2026, 1, 3), usr.m_dtAlta);

        // The string overload removes by e-mail, case kept as stored.
        iface.remove_NewsletterUsr("A@example.org");
        Assert.Null(iface.get_NewsletterUsr(nA));
        Assert.Equal("berta@example.org", iface.getAllMailsNewsletter());
    }
}
