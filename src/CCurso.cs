/*
 * Manages a course record: Save updates its Curso row, and the remaining methods read and change
 * the related Fecha_Curso and Inscripcion rows, all keyed by m_nPK_Curso. Each write method opens
 * a connection on the shared CInterface instance, runs one command, disconnects and returns a
 * status, turning exceptions into false, null or a negative code. The read methods mostly forward
 * to CInterface with this course's key. NewDate and both add_Inscripcion overloads call an
 * existence check, exist_FechaCurso or exist_Inscrito, before connecting.
 */
using System;
using System.Data.SqlClient;
using System.Collections;

public class CCurso
{
	/// <summary>
	/// Every statement below filters on this key, so it must hold the course's real key before any
	/// method runs.
	/// </summary>
	public int m_nPK_Curso = -1;
    public int m_nEstado = -1;
    public int m_nPlazas = 0;
    public string m_sNombre = "";
    public string m_sContenido = "";
    public string m_sHorario = "";
    public string m_sNotas = "";
    public string m_sLugar = "";
    public string m_sDocente = "";
    public string m_sOrganitzat_Per= "";
    public string m_sCCFCPS= "";
    public string m_sCredits= "";
    public string m_sDurada = "";
    public bool m_bParaTodos=false;
    public bool m_bActivo = false;
    public bool m_bActividad_Relevante = false;
    public bool m_bInscripciones = false;
    public DateTime m_dInicio_Inscripciones = new DateTime();
    public DateTime m_dFin_Inscripciones = new DateTime();
    
	private CInterface iface = new CInterface();

    public DateTime m_dInicio = new DateTime();
    public DateTime m_dFin = new DateTime();
	
	/// <summary>
	/// Builds the SET list piece by piece and binds all ten text parameters whether or not they are
	/// referenced. Returns true after the UPDATE runs and false when Connect fails or anything
	/// throws.
	/// </summary>
	public bool Save()
	{
		try
		{
			if (iface.Connect())
			{
				string sValores = "Nombre=@Nombre";
				// Content, schedule, notes, place and teacher are written only when non-blank, so
				// clearing one in memory leaves the stored text as it was.
				if (this.m_sContenido.Trim()!="")
					sValores += ", Contenido=@Contenido";
				if (this.m_sHorario.Trim()!="")
					sValores += ", Horario=@Horario";
				if (this.m_sNotas.Trim ()!="")
					sValores += ", Notas=@Notas";
                if (this.m_sLugar.Trim() != "")
                    sValores += ", Lugar=@Lugar";
                if (this.m_sDocente.Trim() != "")
                    sValores += ", Docente=@Docente";

                // These four columns are always written, so an empty field clears the stored
                // value.
                sValores += ", Organitzat_Per=@Organitzat_Per";
                sValores += ", CCFCPS=@CCFCPS";
                sValores += ", Credits=@Credits";
                sValores += ", Durada=@Durada";
                
                // With registration on, each registration date is written only when set; with it
                // off, both dates are cleared to NULL. A date whose current-culture short form
                // equals 01/01/0001 counts as unset.
                if (this.m_bInscripciones == true)
                {
                    sValores += ", Inscripciones=1";
                    if (this.m_dInicio_Inscripciones.ToShortDateString() != "01/01/0001")
                        sValores += ", Inicio_Inscripciones='" + this.m_dInicio_Inscripciones.ToShortDateString() + "'";
                    if (this.m_dFin_Inscripciones.ToShortDateString() != "01/01/0001")
                        sValores += ", Fin_Inscripciones='" + this.m_dFin_Inscripciones.ToShortDateString() + "'";
                }
                else
                    sValores += ", Inscripciones=0, Inicio_Inscripciones=NULL, Fin_Inscripciones=NULL";

                // A place count of zero or less leaves Plazas unchanged; for example, 0 writes
                // nothing, while 25 appends Plazas=25.
                if (m_nPlazas > 0)
                    sValores += ", Plazas=" + this.m_nPlazas;
                if (m_bActivo==true)
                    sValores += ", Activo=1";
                else
                    sValores += ", Activo=0";

                if (m_bActividad_Relevante == true)
                    sValores += ", Actividad_Relevante=1";
                else
                    sValores += ", Actividad_Relevante=0";

                // The course start and end dates follow the same unset rule as the registration
                // dates.
                if (m_dInicio.ToShortDateString() != "01/01/0001")
                    sValores += ", Inicio='" + m_dInicio.ToShortDateString() + "'";
                if (m_dFin.ToShortDateString() != "01/01/0001")
                    sValores += ", Fin='" + m_dFin.ToShortDateString() + "'";

				string sConsulta = "Update Curso set " + sValores + " Where PK_Curso=" + m_nPK_Curso.ToString();

				SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);
				// Every text has its apostrophes replaced by an acute accent and is trimmed before
				// binding, so " O'Neil " is stored as O´Neil.
				con.Parameters.AddWithValue("@Nombre", m_sNombre.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Contenido", m_sContenido.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Horario", m_sHorario.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Notas", m_sNotas.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Lugar", m_sLugar.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Docente", m_sDocente.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Organitzat_Per", m_sOrganitzat_Per.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@CCFCPS", m_sCCFCPS.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Credits", m_sCredits.Replace("'", "´").Trim());
				con.Parameters.AddWithValue("@Durada", m_sDurada.Replace("'", "´").Trim());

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

    /// <summary>
    /// Adds a Fecha_Curso row for this course unless exist_FechaCurso already reports that date.
    /// The check runs before this object connects. Returns true after the insert, and false for a
    /// duplicate date, a failed connection or an exception.
    /// </summary>
    public bool NewDate(DateTime fecha)
    {
        
        try
        {
            if (exist_FechaCurso(fecha) == false)
            {
                if (iface.Connect())
                {
                    string sValores = this.m_nPK_Curso.ToString();
                                      
                    // Only the date part of fecha is stored, as a current-culture short date
                    // string.
                    sValores += ", '" + fecha.ToShortDateString() + "'";

                    string sConsulta = "Insert into Fecha_Curso (FK_Curso, Fecha) Values(" + sValores + ")";

                    SqlCommand N_fecha = new SqlCommand(sConsulta, iface.m_sqlConn);

                    N_fecha.ExecuteNonQuery();

                    iface.DisConnect();

                    return true;
                }
            }            

        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }
        return false;
    }

    /// <summary>
    /// Deletes one course date by its own key. The statement does not filter on m_nPK_Curso, so the
    /// row with that key is removed whatever course it belongs to.
    /// </summary>
    public bool delete_Date(int nIdFechaCurso)
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "DELETE FROM Fecha_Curso where PK_Fecha_Curso=" + nIdFechaCurso.ToString();

                SqlCommand b_fecha = new SqlCommand(sConsulta, iface.m_sqlConn);

                b_fecha.ExecuteNonQuery();

                iface.DisConnect();

                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }
    }
   
    /*Nombre   : getAll_FechasCurso
     *Funcion  : Carga en un Array en memoria las fechas del curso
     *Devuelve : ArrayList*/
    public ArrayList getAll_FechasCurso(string Orden)
    {
        return iface.getAll_FechasCurso(this.m_nPK_Curso, Orden);
    }

    public bool exist_FechaCurso(DateTime fecha)
    {
        return iface.exist_FechaCurso(this.m_nPK_Curso, fecha);
    }   

  
    //______________________________________________
    //Inscripciones

    public ArrayList getAll_Inscritos()
    {
        return iface.get_Inscritos(this.m_nPK_Curso);
    }

    public CInscripcion get_Inscripcion(int nProfId)
    {
        return iface.get_Inscripcion(nProfId, this.m_nPK_Curso);
    }

    public ArrayList getAll_Inscritos(bool NoAsistido, bool Asistido, string nombreAbs, string NombreProf)
    {
        return iface.getAll_Inscritos(this.m_nPK_Curso, NoAsistido, Asistido,nombreAbs, NombreProf);
    }
	
	/// <summary>
	/// The parameterless count fixes the filters at NoAsistido false, Asistido true, empty text
	/// filters and NoMostrarInvitados true.
	/// </summary>
	public int getAll_InscritosCount()
	{
		return iface.getAll_InscritosCount(this.m_nPK_Curso, false, true, "", "", "", "", "", "", true, "");
	}

	public int getAll_InscritosCount(bool NoAsistido, bool Asistido, string nombreAbs, string Nombre, string Ap1, string Ap2, 
		string MailPers, string MailProf, bool NoMostrarInvitados, string Nick)
	{
		return iface.getAll_InscritosCount(this.m_nPK_Curso, NoAsistido, Asistido,nombreAbs, Nombre, Ap1, Ap2, MailPers, 
			MailProf, NoMostrarInvitados, Nick);
	}

    public CItem get_ItemPrincipal()
    {
        return iface.get_ItemPrincipal(this.m_nPK_Curso);
    }

    public ArrayList getAll_Items(bool sinPermiso, bool conPermiso)
    {
        // Passes this course's key with fixed values for the other CInterface arguments, leaving
        // only the two permission flags to the caller.
        return iface.getAll_Items(-1, this.m_nPK_Curso, -1, "", "", true, -1, true, sinPermiso, conPermiso);
    }

    /// <summary>
    /// Sets Asistencia to 0 on this course's inscription for idProf. Returns true once the update
    /// runs, even if no row matches, and false on a failed connection or an exception.
    /// </summary>
    public bool baja_Asistencia(int idProf)
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "UPDATE Inscripcion set Asistencia = 0 where FK_Curso=" + this.m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString() ;

                SqlCommand b_inscrito = new SqlCommand(sConsulta, iface.m_sqlConn);

                b_inscrito.ExecuteNonQuery();

                iface.DisConnect();

                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }
    }

     /// <summary>
     /// Mirrors baja_Asistencia but sets Asistencia to 1.
     /// </summary>
     public bool alta_Asistencia(int idProf)
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "UPDATE Inscripcion set Asistencia = 1 where FK_Curso=" + this.m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString();

                SqlCommand b_inscrito = new SqlCommand(sConsulta, iface.m_sqlConn);

                b_inscrito.ExecuteNonQuery();

                iface.DisConnect();

                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }
    }


    /// <summary>
    /// Removes every inscription of this course in one statement; the course row and its dates are
    /// left as they are.
    /// </summary>
    public bool deleteAll_Inscritos()
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "DELETE FROM Inscripcion where FK_Curso=" + this.m_nPK_Curso.ToString() ;

                SqlCommand b_inscrito = new SqlCommand(sConsulta, iface.m_sqlConn);

                b_inscrito.ExecuteNonQuery();

                iface.DisConnect();

                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }

    }

    public bool delete_Inscrito(int idProf)
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "DELETE FROM Inscripcion where FK_Profesional=" + idProf.ToString() + " And FK_Curso=" + this.m_nPK_Curso.ToString();

                SqlCommand b_inscrito = new SqlCommand(sConsulta, iface.m_sqlConn);

                b_inscrito.ExecuteNonQuery();

                iface.DisConnect();

                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }

    }

    /// <summary>
    /// Reads the first Inscripcion row for this course and professional and builds the object with
    /// iface.getObj_Inscripcion. Returns null when no row exists, Connect fails or anything throws.
    /// </summary>
    public CInscripcion get_estadoAsistencia(int idProf)
    {
        try
        {
            if (iface.Connect())
            {
                string sConsulta = "SELECT * FROM Inscripcion WHERE FK_Curso=" + this.m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString() ;

                SqlCommand con=new SqlCommand(sConsulta, iface.m_sqlConn);

                SqlDataReader sqlreader=con.ExecuteReader();

                if (sqlreader.Read()==true)
                {
                    CInscripcion insc = iface.getObj_Inscripcion(sqlreader);

                    // The reader is closed before disconnecting on both branches.
                    sqlreader.Close();

                    iface.DisConnect();

                    return insc;
                }
                else
                {
                    sqlreader.Close();
                    iface.DisConnect();
                    return null;
                }
            }
            return null;

        }
        catch (Exception e)
        {
            iface.DisConnect();
            return null;
        }
    }



    /// <summary>
    /// Inserts an inscription marked as attended and stamped with the current time, after
    /// exist_Inscrito rules out a duplicate. False means the professional is already inscribed, the
    /// connection failed or an error occurred.
    /// </summary>
    public bool add_Inscripcion(int nProfesionalId)
    {
        try
        {
            if (exist_Inscrito(nProfesionalId) == false)
            {
                if (iface.Connect())
                {
                    string sConsulta = "Insert into Inscripcion (asistencia, Fecha, FK_Profesional, FK_Curso) Values(1, @Fecha, " +
                        nProfesionalId.ToString() + ", " + this.m_nPK_Curso.ToString() + ")";
                    
                    SqlCommand add_inscrip = new SqlCommand(sConsulta, iface.m_sqlConn);
                    add_inscrip.Parameters.AddWithValue("@Fecha", DateTime.Now);
                    add_inscrip.ExecuteNonQuery();
                    
                    iface.DisConnect();
                    return true;
                }
            }
            return false;
        }
        catch (Exception e)
        {
            iface.DisConnect();
            return false;
        }
    }
	
	/// <summary>
	/// Runs the same insert as the other overload but returns the new key. It returns the
	/// inscription id on success, 0 if the identity read gives NULL, and -2 if reading it fails. It
	/// returns -1 when the professional is already inscribed, Connect fails or the insert throws.
	/// </summary>
	public int add_Inscripcion(int nProfesionalId, bool Bradaro)
	{
		try
		{
			if (exist_Inscrito(nProfesionalId) == false)
			{
				if (iface.Connect())
				{
					string sConsulta = "Insert into Inscripcion (asistencia, Fecha, FK_Profesional, FK_Curso) Values(1, @Fecha, " +
						nProfesionalId.ToString() + ", " + this.m_nPK_Curso.ToString() + ")";
                    
					SqlCommand add_inscrip = new SqlCommand(sConsulta, iface.m_sqlConn);
					add_inscrip.Parameters.AddWithValue("@Fecha", DateTime.Now);
					add_inscrip.ExecuteNonQuery();

					// Reuses the same command and connection, so @@IDENTITY reports the identity
					// value last generated on this connection, which comes from the insert just
					// run; this must happen before DisConnect.
					sConsulta = "select cast(@@IDENTITY as int)";

					add_inscrip.CommandText = sConsulta;

					SqlDataReader res = add_inscrip.ExecuteReader();
					try
					{
						int id = 0;
						// The single result row is read in a loop; a NULL value keeps id at 0.
						while (res.Read())
						{
							if (!res.IsDBNull(0))
								id = res.GetInt32(0);
						}
						res.Close();

						iface.DisConnect();
						return id;
					}
					catch ( Exception error )
					{
						res.Close();
						iface.DisConnect();
						return -2;
					}
				}
				return -1;
			}
			return -1;
		}
		catch (Exception e)
		{
			iface.DisConnect();
			return -1;
		}
	}

    


	/// <summary>
	/// Returns true when at least one Inscripcion row links this course and professional, and false
	/// when none does. A failed Connect or an exception also yields true, so callers such as
	/// add_Inscripcion then skip their insert.
	/// </summary>
	public bool exist_Inscrito(int nPK_ProfesionalId)
	{
		try
		{
			if (iface.Connect())
			{
				string sConsulta = "Select * from Inscripcion Where FK_Curso=" + this.m_nPK_Curso.ToString() + " And FK_Profesional="+nPK_ProfesionalId.ToString();

				SqlCommand sqlInscr = new SqlCommand(sConsulta, iface.m_sqlConn);

				SqlDataReader sqlreader = sqlInscr.ExecuteReader();

				if (sqlreader.Read() == false)
				{
					sqlreader.Close();
					iface.DisConnect();
					return false;
				}
				else
				{
					sqlreader.Close();
					iface.DisConnect();
					return true;
				}
			}
			iface.DisConnect();
			return true;
		}
		catch (Exception e)
		{
			iface.DisConnect();
			return true;
		}
    }
}
