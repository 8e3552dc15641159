/*
 * Checks products. The constructor seeds product type 1 "Material" and type 2 "Cartells".
 * NewProducto creates a product and then saves it with type 1 and a list position. The tests cover
 * two-step creation, withdrawal and reinstatement, and listings by name or code with a withdrawn
 * filter. They also cover listing by ids and the refusal to remove a product still used in an
 * order.
 */
using System.Collections;

namespace BeveuMenys_CL.Tests;

// Products.
public class ProductoTests : DbTest
{
    public ProductoTests()
    {
        Exec("INSERT INTO TipoProducto (NombreTipo) VALUES ('Material'); INSERT INTO TipoProducto (NombreTipo) VALUES ('Cartells')");
    }

    private static int NewProducto(CInterface iface, string sNombre, string sCodi, int nPosicion)
    {
        CProducto producto = new CProducto();
        producto.m_nPK_Producto = iface.add_Producto(sNombre, sCodi);
        producto.m_sNombre = sNombre;
        producto.m_sCodi = sCodi;
        producto.m_nFK_TipoProducto = 1;
        producto.m_nPosicion = nPosicion;
        producto.Save();
        return producto.m_nPK_Producto;
    }

    [Fact]
    public void Producto_AddSaveGetWithdrawAndRemove()
    {
        CInterface iface = new CInterface();
        int nProducto = iface.add_Producto("Fulletó", "F-01");
        Assert.True(nProducto > 0);
        // Right after add_Producto alone, get_Producto returns null. The product reads back only
        // once Save has filled it in.
        Assert.Null(iface.get_Producto(nProducto));

        CProducto producto = new CProducto();
        producto.m_nPK_Producto = nProducto;
        producto.m_sNombre = "Fulletó joves";
        producto.m_sDescripcion = "Díptic";
        producto.m_sCodi = "F-02";
        producto.m_nFK_TipoProducto = 2;
        Assert.True(producto.Save());
        producto = iface.get_Producto(nProducto);
        Assert.Equal("Fulletó joves", producto.m_sNombre);
        Assert.Equal("F-02", producto.m_sCodi);
        // m_sNombreTipo is the name of type 2.
        Assert.Equal("Cartells", producto.m_sNombreTipo);
        Assert.False(producto.m_bBaja);

        // baja_Producto sets m_bBaja, and alta_Producto clears it again.
        Assert.True(iface.baja_Producto(nProducto));
        Assert.True(iface.get_Producto(nProducto).m_bBaja);
        Assert.True(iface.alta_Producto(nProducto));
        Assert.False(iface.get_Producto(nProducto).m_bBaja);

        Assert.False(iface.exist_ProductoInPedidos(nProducto));
        Assert.True(iface.remove_Producto(nProducto));
        Assert.Null(iface.get_Producto(nProducto));
    }

    [Fact]
    public void GetAllProductos_ByNameWithdrawnAndIds()
    {
        CInterface iface = new CInterface();
        int nCartell = NewProducto(iface, "Cartell", "C-1", 2);
        int nFulleto = NewProducto(iface, "Fulletó", "F-1", 1);
        int nPuntes = NewProducto(iface, "Punt de llibre", "P-1", 3);
        iface.baja_Producto(nPuntes);

        Func<ArrayList, List<int>> ids = list => Ids<CProducto>(list, p => p.m_nPK_Producto);
        // Listed by m_nPosicion (1, 2, 3). false includes the withdrawn product, and true leaves
        // it out.
        Assert.Equal(new List<int> { nFulleto, nCartell, nPuntes }, ids(iface.getAll_Productos("", false)));
        Assert.Equal(new List<int> { nFulleto, nCartell }, ids(iface.getAll_Productos("", true)));
        // The search also matches the code and ignores case, so "p-1" finds "P-1".
        Assert.Equal(new List<int> { nPuntes }, ids(iface.getAll_Productos("p-1", false)));
        // Case is ignored for accented letters too: "FULLETÓ" finds "Fulletó".
        Assert.Equal(new List<int> { nFulleto }, ids(iface.getAll_Productos("FULLETÓ", false)));
        // When the only match is withdrawn and withdrawn products are excluded, the result is
        // null.
        Assert.Null(iface.getAll_Productos("p-1", true));
        Assert.Equal("Material", ((CProducto)iface.getAll_Productos("cartell", true)[0]).m_sNombreTipo);
        // The ids are given as Punt de llibre then Cartell but come back Cartell first. The "x" is
        // skipped.
        Assert.Equal(new List<int> { nCartell, nPuntes }, ids(iface.getAll_Productos(nPuntes + ";" + nCartell + ";x")));
        // An empty id string gives an empty list rather than null.
        Assert.Empty(iface.getAll_Productos(""));
    }

    [Fact]
    public void RemoveProducto_IsRefusedWhileAnOrderHoldsIt()
    {
        // This professional gets key 1, used as the order's m_nFK_Profesional.
        Exec("INSERT INTO Profesional (Nombre) VALUES ('Anna')");
        CInterface iface = new CInterface();
        int nProducto = NewProducto(iface, "Cartell", "C-1", 1);
        CPedido pedido = new CPedido();
        pedido.m_nFK_Profesional = 1;
        pedido.m_nPK_Pedido = iface.add_Pedido(pedido, 1);
        pedido.add_LineaPedido(nProducto, 3);

        Assert.True(iface.exist_ProductoInPedidos(nProducto));
        // Removal returns false and leaves the product in place while an order line holds it.
        Assert.False(iface.remove_Producto(nProducto));
        Assert.NotNull(iface.get_Producto(nProducto));
    }
}
