using netDumbster.smtp;

namespace BeveuMenys_CL.Tests;

// The order e-mail, sent by SMTP to a server on this machine.
public class MailTests : DbTest
{
    private readonly CPedido m_pedido;
    /// <summary>
    /// Site folder with a trailing separator, passed as send's second argument.
    /// </summary>
    private readonly string m_sSite = Path.Combine(Root, "site") + Path.DirectorySeparatorChar;

    public MailTests()
    {
        // Set before any send, so every test's message is aimed at the server on this machine.
        Environment.SetEnvironmentVariable("BEVEUMENYS_SMTP", "127.0.0.1");
        // These are the first rows of their tables, so they get key 1. The hard-coded 1s below and
        // get_Profesional(1, ...) rely on that.
        Exec("INSERT INTO TipoProducto (NombreTipo) VALUES ('Material'); INSERT INTO Profesional (Nombre, Apellido_1, Email) VALUES ('Anna', 'Puig', 'anna@example.org')");
        CInterface iface = new CInterface();
        CProducto producto = new CProducto();
        // add_Producto returns the new key, and the name and type are written afterwards by Save.
        producto.m_nPK_Producto = iface.add_Producto("Cartell", "C-1");
        producto.m_sNombre = "Cartell";
        producto.m_nFK_TipoProducto = 1;
        producto.Save();
        m_pedido = new CPedido();
        m_pedido.m_sReferencia = "R-77";
        m_pedido.m_nFK_Profesional = 1;
        // The order's key must be set from add_Pedido before add_LineaPedido, so the line attaches
        // to this order.
        m_pedido.m_nPK_Pedido = iface.add_Pedido(m_pedido, 1);
        m_pedido.add_LineaPedido(producto.m_nPK_Producto, 12);
    }

    /// <summary>
    /// Joins the body data of every MIME part, so the Contains checks find text whichever part
    /// carries it.
    /// </summary>
    private static string Body(SmtpMessage message)
    {
        return string.Join("", message.MessageParts.Select(p => p.BodyData));
    }

    [Fact]
    public void Send_ToTheProfessionalWithTheOrderLines()
    {
        using SimpleSmtpServer server = SimpleSmtpServer.Start(25);
        CProfesional anna = new CInterface().get_Profesional(1, "", "");
        Assert.Equal("Comanda enviada correctament", m_pedido.send(anna, m_sSite, false));

        SmtpMessage message = server.ReceivedEmail.Single();
        Assert.Equal("SOL·LICITUD DE CÒPIA DE COMANDA", message.Subject);
        Assert.Equal(new[] { "anna@example.org" }, message.ToAddresses.Select(a => a.Address));
        string sBody = Body(message);
        // The greeting upper-cases the professional's name and surname.
        Assert.Contains("Hola ANNA PUIG", sBody);
        Assert.Contains("R-77", sBody);
        // Each order line is rendered as the bold product name, then the quantity and "unitats".
        Assert.Contains("<b>Cartell:</b> 12 unitats", sBody);
        Assert.Contains("BeveuMenys", sBody);
    }

    [Fact]
    public void Send_ToSeveralAddressesInToAndCc()
    {
        using SimpleSmtpServer server = SimpleSmtpServer.Start(25);
        CProfesional anna = new CInterface().get_Profesional(1, "", "");
        // A ';'-separated list: the first address goes to To and the rest to Cc.
        anna.m_sEmail = "anna@example.org;anna.puig@example.org";
        Assert.Equal("Comanda enviada correctament", m_pedido.send(anna, m_sSite, false));
        SmtpMessage message = server.ReceivedEmail.Single();
        Assert.Equal("anna@example.org", message.Headers["To"]);
        Assert.Equal("anna.puig@example.org", message.Headers["Cc"]);
    }

    [Fact]
    public void Send_ToTheAdministrators()
    {
        using SimpleSmtpServer server = SimpleSmtpServer.Start(25);
        CProfesional anna = new CInterface().get_Profesional(1, "", "");
        // With true the To and Cc addresses are fixed ones, not the professional's, and the
        // subject drops "CÒPIA".
        Assert.Equal("Comanda enviada correctament", m_pedido.send(anna, m_sSite, true));
        SmtpMessage message = server.ReceivedEmail.Single();
        Assert.Equal("SOL·LICITUD DE COMANDA", message.Subject);
        Assert.Equal("info@program.example", message.Headers["To"]);
        Assert.Equal("coordinacio@salut.example", message.Headers["Cc"]);
        Assert.Contains("El professional ANNA PUIG ha fet una comanda: Ref.R-77", Body(message));
    }

    [Fact]
    public void Send_WithNoServerListeningIsAnError()
    {
        CProfesional anna = new CInterface().get_Profesional(1, "", "");
        // With nothing listening on port 25, send reports failure through its return value rather
        // than an exception.
        Assert.Equal("Error", m_pedido.send(anna, m_sSite, false));
    }
}
