/*
 * Checks orders (CPedido) and their lines (CLineaPedido). The constructor seeds reference rows,
 * product type 1, order type 1 "Normal", and professionals 1 and 2 (only 1 has a CAP list).
 * NewProducto creates a product in two steps, and NewPedido adds an order of type 1 in a given
 * state. The tests cover the order and line lifecycle, listings by professional and by ids, and
 * the paged search with its count.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Orders and their lines.
public class PedidoTests : DbTest
{
    public PedidoTests()
    {
        AddReferenceRows();
        // Professionals get keys 1 and 2 and the order type gets key 1, which every test below
        // relies on.
        Exec("INSERT INTO TipoProducto (NombreTipo) VALUES ('Material'); INSERT INTO TipoPedido (NombreTipo) VALUES ('Normal');" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Nick, Dni, listaCaps) VALUES ('Anna', 'Puig', 'anna', '111A', '1');" +
             "INSERT INTO Profesional (Nombre, Apellido_1, Nick, Dni, listaCaps) VALUES ('Pere', 'Bosch', 'pere', '222B', '')");
    }

    private static int NewProducto(CInterface iface, string sNombre)
    {
        CProducto producto = new CProducto();
        // add_Producto creates the row and returns its key. Save then writes the name and type, so
        // both steps are needed.
        producto.m_nPK_Producto = iface.add_Producto(sNombre, "");
        producto.m_sNombre = sNombre;
        producto.m_nFK_TipoProducto = 1;
        producto.Save();
        return producto.m_nPK_Producto;
    }

    private static int NewPedido(CInterface iface, int nProfesional, string sReferencia, int nEstado)
    {
        CPedido pedido = new CPedido();
        pedido.m_nFK_Profesional = nProfesional;
        pedido.m_sReferencia = sReferencia;
        pedido.m_nTipo_Pedido = 1;
        return iface.add_Pedido(pedido, nEstado);
    }

    [Fact]
    public void Pedido_AddSaveLinesAndRemove()
    {
        CInterface iface = new CInterface();
        int nCartell = NewProducto(iface, "Cartell");
        int nFulleto = NewProducto(iface, "Fulletó");
        CProfesional anna = iface.get_Profesional(1, "", "");
        CPedido pedido = new CPedido();
        pedido.m_sReferencia = "R-001";
        // Adding through the professional fills m_nFK_Profesional with that professional's key
        // (checked below). The second argument becomes m_nEstado.
        int nPedido = anna.add_Pedido(pedido, 1);
        Assert.True(nPedido > 0);
        // A null order returns -1, and LeftOpen must stay false after that failed call.
        Assert.Equal(-1, iface.add_Pedido(null, 1));
        Assert.False(LeftOpen(iface));

        pedido = anna.get_Pedido(nPedido);
        Assert.Equal(1, pedido.m_nFK_Profesional);
        Assert.Equal(1, pedido.m_nEstado);
        Assert.Equal("R-001", pedido.m_sReferencia);
        // get_Pedido also loads the professional into m_CProfesional.
        Assert.Equal("Anna", pedido.m_CProfesional.m_sNombre);
        // m_dtFecha is set to today when the order is added.
        Assert.Equal(DateTime.Now.Date, pedido.m_dtFecha.Date);
        pedido.m_sReferencia = "R-002";
        pedido.m_nEstado = 2;
        Assert.True(pedido.Save());
        Assert.Equal("R-002", iface.get_Pedido(nPedido).m_sReferencia);
        Assert.Equal(2, iface.get_Pedido(nPedido).m_nEstado);

        int nLinea = pedido.add_LineaPedido(nCartell, 5);
        pedido.add_LineaPedido(nFulleto, 20);
        CLineaPedido linea = pedido.get_LineaPedido(nLinea);
        Assert.Equal(5, linea.m_nCantidad);
        Assert.Equal("Cartell", linea.m_CProducto.m_sNombre);
        // Lines come back in insertion order, each with its product loaded.
        Assert.Equal(new[] { "Cartell", "Fulletó" }, pedido.getAll_LineasPedido().Cast<CLineaPedido>().Select(l => l.m_CProducto.m_sNombre));
        Assert.Equal(20, pedido.get_CantidadProducto(nFulleto));
        linea.m_nCantidad = 8;
        // save on the line writes its new quantity, which get_CantidadProducto then reads back
        // (8).
        Assert.True(linea.save());
        Assert.Equal(8, pedido.get_CantidadProducto(nCartell));

        pedido.remove_LineaPedido(nLinea);
        Assert.Null(pedido.get_LineaPedido(nLinea));
        // Once its line is gone, a product's quantity in the order is 0, not an error.
        Assert.Equal(0, pedido.get_CantidadProducto(nCartell));
        pedido.remove_LineasPedido();
        // After remove_LineasPedido the line listing is null.
        Assert.Null(pedido.getAll_LineasPedido());

        pedido.add_LineaPedido(nCartell, 1);
        // The order is removed while it still holds a line. exist_ProductoInPedidos is false
        // afterwards, so that line went too.
        Assert.True(iface.remove_Pedido(nPedido));
        Assert.Null(iface.get_Pedido(nPedido));
        Assert.False(iface.exist_ProductoInPedidos(nCartell));
        // Under a day-first culture the new order's date is still today.
        InDayFirstCulture(() => Assert.Equal(DateTime.Now.Date, iface.get_Pedido(NewPedido(iface, 1, "R-003", 1)).m_dtFecha.Date));
    }

    [Fact]
    public void GetAllPedidos_ByProfessionalAndByIds()
    {
        CInterface iface = new CInterface();
        int nA = NewPedido(iface, 1, "A", 2);
        int nB = NewPedido(iface, 1, "B", 1);
        int nC = NewPedido(iface, 2, "C", 1);

        Func<ArrayList, List<int>> ids = list => Ids<CPedido>(list, p => p.m_nPK_Pedido);
        // B, added later, comes before A, and professional 2's order C is left out.
        Assert.Equal(new List<int> { nB, nA }, ids(iface.getAll_Pedidos(1)));
        Assert.Equal(new List<int> { nB, nA }, ids(iface.get_Profesional(1, "", "").getAll_Pedidos()));
        Assert.Null(iface.getAll_Pedidos(99));

        // The ids are given as C then A but come back A then C. Each order has its order type and
        // professional loaded.
        ArrayList pedidos = iface.getAll_Pedidos(nC + ";" + nA);
        Assert.Equal(new List<int> { nA, nC }, ids(pedidos));
        Assert.Equal("Normal", ((CPedido)pedidos[0]).m_CTipoPedido.m_sNombreTipo);
        Assert.Equal("Pere", ((CPedido)pedidos[1]).m_CProfesional.m_sNombre);
        Assert.Null(iface.getAll_Pedidos(""));
    }

    [Fact]
    public void GetAllPedidos_PagedByCentreWithStateAndCount()
    {
        CInterface iface = new CInterface();
        // Professional 1 is related to the CAP. The CAS is related to professional 2, who is also
        // linked to the Figueres ABS.
        int nCap = NewCap(iface, "CAP Güell");
        int nCas = NewCas(iface, "CAS Figueres");
        iface.add_Relacion(1, "profesional", nCap, "cap");
        iface.add_Relacion(nCas, "cas", 2, "profesional");
        Exec("INSERT INTO Profesional_Abs (FK_Profesional, FK_Abs) VALUES (2, " + NewAbs(iface, "Figueres") + ")");
        int nA1 = NewPedido(iface, 1, "A1", 1);
        int nA2 = NewPedido(iface, 1, "A2", 2);
        int nP1 = NewPedido(iface, 2, "P1", 1);
        NewPedido(iface, 2, "P0", 0);

        Func<ArrayList, List<int>> ids = list => Ids<CPedido>(list, p => p.m_nPK_Pedido);
        // Arguments are text, centre, order type (-1 for any), page size, page and state. State 0
        // lists A1, A2 and P1 but leaves out P0, which is stored with state 0.
        List<int> all = ids(iface.getAll_Pedidos("", "", -1, 10, 1, 0));
        // Professional 1's two orders come first, in no fixed order between them, then P1.
        Assert.Equal(new[] { nA1, nA2 }, all.Take(2).OrderBy(n => n));
        Assert.Equal(new List<int> { nP1 }, all.Skip(2).ToList());
        // A page size of 2 gives two rows on page 1 and the remaining P1 on page 2.
        Assert.Equal(2, iface.getAll_Pedidos("", "", -1, 2, 1, 0).Count);
        Assert.Equal(new List<int> { nP1 }, ids(iface.getAll_Pedidos("", "", -1, 2, 2, 0)));
        Assert.Equal(new List<int> { nA2 }, ids(iface.getAll_Pedidos("", "", -1, 10, 1, 2)));
        // The text "222" matches professional 2's DNI, so only P1 is returned.
        Assert.Equal(new List<int> { nP1 }, ids(iface.getAll_Pedidos("222", "", -1, 10, 1, 0)));
        // "figueres" matches the CAS and ABS named Figueres, ignoring case.
        Assert.Equal(new List<int> { nP1 }, ids(iface.getAll_Pedidos("", "figueres", -1, 10, 1, 0)));

        // the count agrees with the listing's rows
        Assert.Equal(3, iface.getAll_PedidosCount("", "", -1));
        // The text also matches surnames. "bosch" finds professional 2, whose one non-zero-state
        // order is P1.
        Assert.Equal(1, iface.getAll_PedidosCount("bosch", "", -1));
        Assert.Equal(1, iface.getAll_PedidosCount("", "figue", -1));
        // "güell" matches professional 1's CAP, giving A1 and A2.
        Assert.Equal(2, iface.getAll_PedidosCount("", "güell", -1));

        // changeEstat writes the new state, and filtering by state 3 then finds A1.
        Assert.True(iface.changeEstat(nA1, 3));
        Assert.Equal(3, iface.get_Pedido(nA1).m_nEstado);
        Assert.Equal(new List<int> { nA1 }, ids(iface.getAll_Pedidos("", "", -1, 10, 1, 3)));

        Exec("INSERT INTO TipoPedido (NombreTipo) VALUES ('Urgent')");
        CPedido urgent = new CPedido();
        urgent.m_nFK_Profesional = 1;
        urgent.m_sReferencia = "U";
        urgent.m_nTipo_Pedido = 2;
        int nU = iface.add_Pedido(urgent, 1);
        // Type filter 2 finds only the urgent order. For type 1 the count is 3 (A1, A2 and P1),
        // since P0 has state 0.
        Assert.Equal(new List<int> { nU }, ids(iface.getAll_Pedidos("", "", 2, 10, 1, 0)));
        Assert.Equal(1, iface.getAll_PedidosCount("", "", 2));
        Assert.Equal(3, iface.getAll_PedidosCount("", "", 1));
    }
}
