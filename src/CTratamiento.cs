/*
 * Reads and writes one treatment row and its visits in a SQL Server database through the
 * connection exposed by CInterface. Each public method calls iface.Connect() and runs its SQL on
 * iface.m_sqlConn. After a successful connect it calls iface.DisConnect() before returning,
 * whether the work succeeds or fails, so no connection is held between calls. All methods except
 * get_VisitaTratamiento filter by m_nPK_Tratamiento, so that field must hold the row's key first.
 * Visits live in Visita_Tratamiento, with Tipo 1 for control and 2 for follow-up, and
 * getObj_Visita_Tratamiento turns each read row into a CVisita_Tratamiento.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

/// <summary>
/// getAll_Visitas maps Control to Tipo=1 and Seguimiento to Tipo=2, the same codes the two
/// add_Visita methods write.
/// </summary>
public enum tipoVisita { Control, Seguimiento }

public class CTratamiento
{
    /// <summary>
    /// Key of the Tratamiento row, -1 until set. Save uses it in its WHERE clause, and the visit
    /// methods use it as FK_Tratamiento.
    /// </summary>
    public int m_nPK_Tratamiento = -1;
    public int m_nFK_Profesional = -1;
    /// <summary>
    /// Save writes FK_Profesion only when this is above zero, so the default -1 leaves the stored
    /// value as it is.
    /// </summary>
    public int m_nFK_Profesion = -1;
    public string m_sCodigo_Paciente = "";
    /// <summary>
    /// Save writes Sexo only when this is non-empty; an empty string keeps the stored value.
    /// </summary>
    public string m_sSexo = "H";
    /// <summary>
    /// From here to m_nTipo_Tratamiento, Save writes each field only when it is zero or more, so a
    /// negative value leaves that column untouched. The defaults of 0 and 18 are written, while the
    /// -1 of m_nTipo_Tratamiento is not.
    /// </summary>
    public int m_nEdad = 18;
    public int m_nCigarros_dia = 0;
    public int m_nFagBreu = 0;
    public bool m_bBaja = false;
    public bool m_bFin = false;
    /// <summary>
    /// new DateTime() equals DateTime.MinValue, so Save leaves DiaD out until a real date is
    /// assigned.
    /// </summary>
    public DateTime m_dtDiaD = new DateTime();
    public int m_nIntentos = 18;
    public int m_nTiempo_Cigarro1 = 18;
    public int m_nTipo_Tratamiento = -1;
    public bool m_bAbstinencia = false;
    public bool m_bRecaiguda = false;
    public int m_nSUM = 0;
    public int m_nSUMAbstinencia = 0;
    public int m_nSUMRecaiguda = 0;
    public string m_sRsanitara = "";
    public string m_sComarca = "";
	private CInterface iface = new CInterface();
	public CTratamiento() {}

    /// <summary>
    /// Builds an UPDATE that sets only the columns whose fields pass their checks. It returns true
    /// once the command runs, and false when Connect fails or any step throws.
    /// </summary>
    public bool Save()
    {
        try
        {
            if (iface.Connect())
            {
                // Codigo_Paciente is always set, trimmed and passed as a parameter, so the SET
                // list is never empty and every later part can start with a comma.
                string values = "Codigo_Paciente=@Codigo_Paciente";
                if (m_nFK_Profesion > 0)
                    values = values + ", FK_Profesion=" + m_nFK_Profesion.ToString();
                if(m_nEdad >= 0)
                    values = values + ", Edad=" + m_nEdad.ToString();
                if (m_nCigarros_dia >= 0)
                    values = values + ", Cigarros_dia=" + m_nCigarros_dia.ToString();
                if (m_nFagBreu >= 0)
                    values = values + ", FagBreu=" + m_nFagBreu.ToString();
                if (m_nIntentos >= 0)
                    values = values + ", Intentos=" + m_nIntentos.ToString();
                if (m_nTiempo_Cigarro1 >= 0)
                    values = values + ", Tiempo_Cigarro1=" + m_nTiempo_Cigarro1.ToString();
                if (m_nTipo_Tratamiento >= 0)
                    values = values + ", Tipo_Tratamiento=" + m_nTipo_Tratamiento.ToString();
                // Baja and Fin have no skip value and are always written as 0 or 1.
                if (m_bBaja)
                    values = values + ", Baja=1";
                else
                    values = values + ", Baja=0";
                if (m_bFin)
                    values = values + ", Fin=1";
                else
                    values = values + ", Fin=0";
                if (m_dtDiaD != DateTime.MinValue)
                    values = values + ", DiaD=@DiaD";
                if (m_sSexo != "")
                    values = values + ", Sexo=@Sexo";
                
                // With defaults, FK_Profesion -1 and key 5, this gives: Update Tratamiento set
                // Codigo_Paciente=@Codigo_Paciente, Edad=18, Cigarros_dia=0, FagBreu=0,
                // Intentos=18, Tiempo_Cigarro1=18, Baja=0, Fin=0, Sexo=@Sexo Where
                // PK_Tratamiento=5.
                string sqlcmd = "Update Tratamiento set " + values + " Where PK_Tratamiento=" + this.m_nPK_Tratamiento.ToString();
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.Parameters.AddWithValue("@Codigo_Paciente", m_sCodigo_Paciente.Trim());
                if (m_sSexo != "")
                    command.Parameters.AddWithValue("@Sexo", m_sSexo.Trim());
                if (m_dtDiaD != DateTime.MinValue)
                    command.Parameters.AddWithValue("@DiaD", m_dtDiaD.Date);
                // The affected-row count is not checked, so an update that matches no row still
                // returns true.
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
    /// Inserts a control visit and returns its new key. It returns 0 if the identity comes back
    /// empty or NULL, -2 if reading it throws, and -1 if Connect fails or the insert throws.
    /// </summary>
    public int add_VisitaControl(int nNumero, string fecha, bool Abstinencia, bool Recaida)
    {
        try
        {
            if (iface.Connect())
            {
                string values = "FK_Tratamiento", vals = m_nPK_Tratamiento.ToString();
                values += ", Tipo, Numero, Fecha";
                // Tipo is fixed at 1. The flags become 0 or 1, and Fecha goes in as the trimmed
                // string parameter, left for the server to convert.
                vals += ", 1, " + nNumero.ToString() + ",@Fecha";
                values += ", Abstinencia";
                if (Abstinencia)
                    vals += ",1";
                else
                    vals += ",0";
                values += ", Recaida";
                if (Recaida)
                    vals += ",1";
                else
                    vals += ",0";
                string sqlcmd = "Insert into Visita_Tratamiento (" + values + " ) Values(" + vals + ")";
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.Parameters.AddWithValue("@Fecha", fecha.Trim());
                command.ExecuteNonQuery();

                // @@IDENTITY is read on the same open connection right after the insert, because
                // it reports the last identity generated in that session.
                sqlcmd = "select cast(@@IDENTITY as int)";                
                // The command object is reused, so the @Fecha parameter is removed before it runs
                // the identity query.
                command.Parameters.Clear();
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
    /// Same flow and return codes as add_VisitaControl, but writes Tipo 2 and only FK_Tratamiento
    /// and Fecha. Numero, Abstinencia and Recaida are left to whatever the table supplies.
    /// </summary>
    public int add_VisitaSeguimiento(string fecha)
    {
        try
        {
            if (iface.Connect())
            {
                string values = "FK_Tratamiento", vals = m_nPK_Tratamiento.ToString();
                values += ", Tipo, Fecha";
                vals += ",2, @Fecha";
                
                string sqlcmd = "Insert into Visita_Tratamiento (" + values + " ) Values(" + vals + ")";
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.Parameters.AddWithValue("@Fecha", fecha.Trim());
                command.ExecuteNonQuery();

                sqlcmd = "select cast(@@IDENTITY as int)";
                command.Parameters.Clear();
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
    /// nVisitaId is matched against Numero, not the primary key, and Tipo is not filtered. A flag
    /// adds a condition only when true, so a false flag means "either value". For example, (3,
    /// false, true) is true when this treatment has a visit numbered 3 with Abstinencia=1, whatever
    /// its Recaida.
    /// </summary>
    public bool exist_Estado(int nVisitaId, bool Recaida, bool Abstinencia)
    {
        try
        {
            if (iface.Connect())
            {
                string sqlcmd = "SELECT * FROM Visita_Tratamiento Where 1=1";
                if (Abstinencia)
                    sqlcmd += " And Abstinencia=1";
                if(Recaida)
                    sqlcmd += " And Recaida=1";
                sqlcmd += " And Numero=" + nVisitaId.ToString() + " And FK_Tratamiento=" + m_nPK_Tratamiento.ToString();

                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                SqlDataReader myReader = command.ExecuteReader();
                if (!myReader.Read())
                {
                    myReader.Close();
                    iface.DisConnect(); 

                    return false;
                }

                myReader.Close();
                iface.DisConnect();
                return true;   
            }

            return false;
        }
        catch (Exception ex)
        {

            iface.DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Maps the reader's current row. GetOrdinal throws if any listed column is missing, which the
    /// callers' catch blocks turn into null. PK_Visita_Tratamiento is read without a NULL check,
    /// and other NULL columns keep the CVisita_Tratamiento defaults.
    /// </summary>
    private CVisita_Tratamiento getObj_Visita_Tratamiento(SqlDataReader myReader)
    {
        CVisita_Tratamiento visita = new CVisita_Tratamiento();
        visita.m_nPK_Visita_Tratamiento = myReader.GetInt32(myReader.GetOrdinal("PK_Visita_Tratamiento"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Tratamiento")))
            visita.m_nFK_Tratamiento = myReader.GetInt32(myReader.GetOrdinal("FK_Tratamiento"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
            visita.m_dFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Numero")))
            visita.m_nNumero = myReader.GetInt32(myReader.GetOrdinal("Numero"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Tipo")))
            visita.m_nTipo = myReader.GetInt32(myReader.GetOrdinal("Tipo"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Abstinencia")))
            visita.m_bAbstinencia = myReader.GetBoolean(myReader.GetOrdinal("Abstinencia"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Recaida")))
            visita.m_bRecaida = myReader.GetBoolean(myReader.GetOrdinal("Recaida"));

        if (!myReader.IsDBNull(myReader.GetOrdinal("Observaciones")))
            visita.m_sObservaciones = myReader.GetString(myReader.GetOrdinal("Observaciones"));

        return visita;
    }

    /// <summary>
    /// Returns the visit with that primary key, or null when no row matches, Connect fails or
    /// anything throws.
    /// </summary>
    public CVisita_Tratamiento get_VisitaTratamiento(int nVisitaId)
    {
        try
        {
            if (iface.Connect())
            {
                string sqlcmd = "SELECT * FROM Visita_Tratamiento Where 1=1";
                // A negative id adds no filter, so the first row of the whole unordered table
                // comes back.
                if (nVisitaId >= 0)
                    sqlcmd += " And PK_Visita_Tratamiento=" + nVisitaId.ToString();                

                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                SqlDataReader myReader = command.ExecuteReader();
                if (!myReader.Read())
                {
                    myReader.Close();
                    iface.DisConnect();

                    return null;
                }

                CVisita_Tratamiento visita = getObj_Visita_Tratamiento(myReader);
                
                myReader.Close();
                iface.DisConnect();

                return visita;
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
    /// Returns an empty list when the treatment has no visits of that type. It returns null only
    /// when Connect fails or a step throws, so callers can tell the two apart.
    /// </summary>
    public ArrayList getAll_Visitas(tipoVisita Tipo)
    {
        try
        {
            if (iface.Connect())
            {
                string sqlcmd = "SELECT * FROM Visita_Tratamiento Where FK_Tratamiento=" + m_nPK_Tratamiento.ToString();
                if(Tipo==tipoVisita.Control)
                    sqlcmd += " And Tipo=1";
                if (Tipo == tipoVisita.Seguimiento)
                    sqlcmd += " And Tipo=2";
                // Control visits come back by ascending Numero, and follow-up visits by newest
                // Fecha first.
                if (Tipo == tipoVisita.Control)
                    sqlcmd += " order by Numero";
                else
                    sqlcmd += " order by Fecha desc";

                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                SqlDataReader myReader = command.ExecuteReader();
                ArrayList lista = new ArrayList();

                while (myReader.Read())
                    lista.Add(getObj_Visita_Tratamiento(myReader));
                            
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
    /// Both deletes are limited to this treatment, so a visit id belonging to another treatment
    /// removes nothing.
    /// </summary>
    public bool remove_Visita(int nVisitaId)
    {
        try
        {
            if (iface.Connect())
            {
                string sqlcmd = "";

                //Borramos los farmacos.
                sqlcmd = "DELETE FROM Farmaco_VisitaTratamiento where FK_Visita_Tratamiento in (select PK_Visita_Tratamiento from Visita_Tratamiento where PK_Visita_Tratamiento=" + nVisitaId.ToString() + " And FK_Tratamiento=" + m_nPK_Tratamiento.ToString() + ")";
                SqlCommand command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.ExecuteNonQuery();

                //Borramos la visita.
                sqlcmd = "DELETE FROM Visita_Tratamiento where PK_Visita_Tratamiento=" + nVisitaId.ToString() 
                    + " And  FK_Tratamiento=" + m_nPK_Tratamiento.ToString();
                // The visit row goes last, after its Farmaco_VisitaTratamiento rows, so none of
                // them are left pointing at a deleted visit. Each delete runs on its own, so if
                // this one throws the drug rows are already gone and the method returns false.
                command = new SqlCommand(sqlcmd, iface.m_sqlConn);
                command.ExecuteNonQuery();

                iface.DisConnect();
                return true;
            }

            return false;
        }
        catch (Exception ex)
        {
            iface.DisConnect();

            return false;
        }
    }
}
