/*
 * Updates an existing Farmaco_VisitaTratamiento row, keyed by m_nPK_Farmaco_VisitaTratamiento,
 * with the treatment visit, quantity and product; m_sNombre_Producto is not written.
 */
using System;
using System.Data.SqlClient;

public class CFarmaco_VisitaTratamiento
{
	public int m_nPK_Farmaco_VisitaTratamiento = -1;
	public int m_nFK_Visita_Tratamiento = -1;
	public int m_nFK_Producto = -1;
    public int m_nCantidad = 0;
    public string m_sNombre_Producto = "";

	private CInterface iface = new CInterface();

	/// <summary>
	/// Returns false if Connect fails or the update throws.
	/// </summary>
	public bool Save()
	{
		try
		{
			if (iface.Connect())
			{
                string sValores = "FK_Visita_Tratamiento=" + this.m_nFK_Visita_Tratamiento.ToString();

                // A quantity or product key of zero or less leaves that column unchanged, while
                // the visit key is always written, even when it is -1.
                if (this.m_nCantidad > 0)
                    sValores += ", Cantidad=" + this.m_nCantidad.ToString();
                if (this.m_nFK_Producto > 0)
                    sValores += ", FK_Producto=" + this.m_nFK_Producto.ToString();
				
				string sConsulta = "Update Farmaco_VisitaTratamiento set " + sValores + " Where PK_Farmaco_VisitaTratamiento=" + this.m_nPK_Farmaco_VisitaTratamiento.ToString();

				SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);

				con.ExecuteNonQuery();

				iface.DisConnect();

				return true;
			}
		}
		catch (Exception e)
		{
			iface.DisConnect();
			return false;
		}
		return false;
	}
}
