/*
 * Updates one Visita_Tratamiento row and manages the Farmaco_VisitaTratamiento rows that point to
 * it. Every method keys off m_nPK_Visita_Tratamiento, except remove_Farmaco, which deletes by the
 * drug row's own key. Like CTratamiento, each method connects through its own CInterface, runs its
 * SQL on iface.m_sqlConn, and disconnects before returning after a successful connect.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;


public class CVisita_Tratamiento
{
    /// <summary>
    /// Key of the visit row, -1 until set. Save uses it in its WHERE clause, and the drug methods
    /// use it as FK_Visita_Tratamiento.
    /// </summary>
    public int m_nPK_Visita_Tratamiento = -1;
    public int m_nFK_Tratamiento = -1;
    public int m_nNumero = 0;
    /// <summary>
    /// Save writes only the Date part of this, so any time of day is dropped.
    /// </summary>
    public DateTime m_dFecha = new DateTime();
    public bool m_bAbstinencia = false;
    public bool m_bRecaida = false;
    public string m_sObservaciones = "";
    /// <summary>
    /// 1 for a control visit and 2 for a follow-up, the codes CTratamiento writes and filters on.
    /// </summary>
    public int m_nTipo = 1;
    private CInterface iface = new CInterface();

    /// <summary>
    /// Unlike CTratamiento.Save, this writes every editable column on each call. FK_Tratamiento is
    /// never changed. It returns true once the update runs, and false on a failed Connect or any
    /// exception.
    /// </summary>
    public bool Save()
    {
        try
        {
            if (iface.Connect())
            {
                string values = "Numero=" + m_nNumero.ToString() + ", Tipo=" + m_nTipo.ToString();
                if (m_bAbstinencia)
                    values = values + ", Abstinencia=1";
                else
                    values = values + ", Abstinencia=0";
                if(m_bRecaida)
                    values = values + ", Recaida=1";
                else
                    values = values + ", Recaida=0";
                values = values + ", Fecha=@Fecha";
                // Blank or whitespace-only text is stored as NULL rather than as an empty string.
                if (m_sObservaciones.Trim() != "")
                    values = values + ", Observaciones=@Observaciones";
                else
                    values = values + ", Observaciones=NULL";

                string sqlcmd = "Update Visita_Tratamiento set " + values + " Where PK_Visita_Tratamiento=" + this.m_nPK_Visita_Tratamiento.ToString();
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.Parameters.AddWithValue("@Fecha", m_dFecha.Date);
                // Single quotes are swapped for ´ before saving, so the stored text never holds
                // the character ' .
                if (m_sObservaciones.Trim() != "")
                    command.Parameters.AddWithValue("@Observaciones", m_sObservaciones.Trim().Replace("'","´"));
                command.ExecuteNonQuery();
                iface.DisConnect();

                return true;
            }
        }
        catch (Exception ex)
        {
            iface.DisConnect();
            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns the new Farmaco_VisitaTratamiento key, with 0, -2 and -1 meaning the same as in
    /// CTratamiento.add_VisitaControl.
    /// </summary>
    public int add_Farmaco(int nProductoId, int nCantidad)
    {
        try
        {
            if (iface.Connect())
            {
                string values = "FK_Visita_Tratamiento", vals = m_nPK_Visita_Tratamiento.ToString();
                // Zero or negative values leave the column out of the insert, so it gets whatever
                // the table gives it.
                if (nCantidad > 0)
                {
                    values += ", Cantidad";
                    vals += ", " + nCantidad.ToString();
                }
                if (nProductoId > 0)
                {
                    values += ", FK_Producto";
                    vals += ", " + nProductoId.ToString();
                }
                string sqlcmd = "Insert into Farmaco_VisitaTratamiento (" + values + " ) Values(" + vals + ")";
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.ExecuteNonQuery();

                // Reuses the same command on the still-open connection so that @@IDENTITY reports
                // this insert. The command has no parameters, so none need clearing.
                sqlcmd = "select cast(@@IDENTITY as int)";
                command.CommandText = sqlcmd;
                SqlDataReader myReader = command.ExecuteReader();
                try
                {
                    int nId = 0;
                    while (myReader.Read())
                    {
                        if (!myReader.IsDBNull(0))
                            nId = myReader.GetInt32(0);
                    }

                    myReader.Close();
                    iface.DisConnect();

                    return nId;
                }
                catch (Exception ex)
                {
                    myReader.Close();
                    iface.DisConnect();

                    return -2;
                }
            }

            return -1;
        }
        catch (Exception ex)
        {
            iface.DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Maps the current row. PK_Farmaco_VisitaTratamiento must not be NULL, and other NULL columns
    /// keep the CFarmaco_VisitaTratamiento defaults.
    /// </summary>
    private CFarmaco_VisitaTratamiento getObj_Farmaco_VisitaTratamiento(SqlDataReader myReader)
    {
        CFarmaco_VisitaTratamiento farmaco = new CFarmaco_VisitaTratamiento();
        farmaco.m_nPK_Farmaco_VisitaTratamiento = myReader.GetInt32(myReader.GetOrdinal("PK_Farmaco_VisitaTratamiento"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Visita_Tratamiento")))
            farmaco.m_nFK_Visita_Tratamiento = myReader.GetInt32(myReader.GetOrdinal("FK_Visita_Tratamiento"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Producto")))
            farmaco.m_nFK_Producto = myReader.GetInt32(myReader.GetOrdinal("FK_Producto"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Cantidad")))
            farmaco.m_nCantidad = myReader.GetInt32(myReader.GetOrdinal("Cantidad"));

        return farmaco;
    }

    /// <summary>
    /// Returns the visit's drugs ordered by Cantidad, each with the product name filled in from
    /// Nombre. The list is empty when there are none, and null on failure.
    /// </summary>
    public ArrayList getAll_Farmacos()
    {
        try
        {
            if (iface.Connect())
            {
                // This is an inner join on PK_Producto=FK_Producto, so a drug row with no matching
                // product, such as one added with nProductoId of 0 or less, is not returned.
                string sqlcmd = "SELECT * FROM Farmaco_VisitaTratamiento as fvt, Producto as p Where PK_Producto=FK_Producto And FK_Visita_Tratamiento=" + m_nPK_Visita_Tratamiento.ToString();
                sqlcmd += " Order by Cantidad";

                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                SqlDataReader myReader = command.ExecuteReader();
                ArrayList lista = new ArrayList();

                while (myReader.Read())
                {
                    CFarmaco_VisitaTratamiento farmaco = getObj_Farmaco_VisitaTratamiento(myReader);
                    if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
                        farmaco.m_sNombre_Producto = myReader.GetString(myReader.GetOrdinal("Nombre"));
                    lista.Add(farmaco);
                }
                
                myReader.Close();
                iface.DisConnect();

                return lista;
            }

            return null;
        }
        catch (Exception ex)
        {

            iface.DisConnect();

            return null;
        }

    }

    /// <summary>
    /// Deletes by the drug row's key alone, whichever visit it belongs to. It returns 0 after the
    /// delete runs, even if no row matched, and -1 on a failed Connect or an exception.
    /// </summary>
    public int remove_Farmaco(int nFarmaId)
    {
        try
        {
            if (iface.Connect())
            {
                string sqlcmd = "DELETE FROM Farmaco_VisitaTratamiento where  PK_Farmaco_VisitaTratamiento=" + nFarmaId.ToString();
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.ExecuteNonQuery();
                     
                iface.DisConnect();                
                return 0;
            }

            return -1;
        }
        catch (Exception ex)
        {
            iface.DisConnect();
            return -1;
        }
    }
  
}
