/*
 * Core of the CInterface data-access class plus several record classes that use it. CInterface
 * holds connection and mail settings, each overridable by an environment variable, along with the
 * category enums and the treatment (Tratamiento) reads, insert and cascading delete. It also holds
 * the m_ fields of the course record that the course methods read and write. CComentarioForo, CCap
 * and CAbs each create their own CInterface and save themselves with an UPDATE built from their
 * fields, disconnecting on both success and failure. In those save methods, non-blank text goes in
 * as SQL parameters with apostrophes replaced by ´, while numbers, keys and dates are written into
 * the SQL text.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;


	/// <summary>
	/// Una instancia de la clase define la interface con la BD y los métodos para acceder a sus datos.
    /// Summary description for CInterface.
	/// </summary>
	public partial class CInterface 
	{

		/// <summary>
		/// All setup happens in the field initializers, so the constructor has nothing to do.
		/// </summary>
		public CInterface()
		{
		}
        /// <summary>
        /// The BEVEUMENYS_DB environment variable is used when it is set; otherwise the built-in
        /// string applies. MultipleActiveResultSets allows more than one open reader on a single
        /// connection.
        /// </summary>
        public string m_sConnString = Environment.GetEnvironmentVariable("BEVEUMENYS_DB") ?? "Server=192.168.110.201;UID=<db-user>;PWD=<db-password>;database=BeveuMenys;MultipleActiveResultSets=True";
        public string msg_ErrorConection="No és possible conectar amb la base de dades. Si us plau, intenta-ho més tard.";
        public string msg_ErrorStandard = "Error en el sistema.....";
        /// <summary>
        /// A relative path with escaped backslashes, not an absolute location.
        /// </summary>
        public string m_sPathbeveumenys_Temp = "_Adm\\Temp\\";

        /// <summary>
        /// The mail server and password likewise come from environment variables when present and
        /// fall back to built-in values.
        /// </summary>
        public string m_sbeveumenys_Smtp = Environment.GetEnvironmentVariable("BEVEUMENYS_SMTP") ?? "mail.program.example";
        public string m_sbeveumenys_Mail = "info@program.example";
        public string m_sbeveumenys_Usr = "info@program.example";
        public string m_sbeveumenys_Pw = Environment.GetEnvironmentVariable("BEVEUMENYS_SMTP_PW") ?? "<smtp-password>";
        /// <summary>
        /// These lists start empty for each CInterface. Each record class creates its own
        /// CInterface, so the lists are not shared with those instances.
        /// </summary>
        public ArrayList m_lstAbs = new ArrayList();
        public ArrayList m_lstCaps = new ArrayList();
        public ArrayList m_lstProf = new ArrayList();
		/// <summary>
		/// Explicit values keep each member's number fixed even if members are reordered or added.
		/// </summary>
		public enum TipoTema{
			Biblioteca=0,
			Noticies=1,
			Activitats_formatives=2,
            Activitas_rellevants = 3
		}
        public enum TipusItem
        {
            Documento = 0,
            Enlace = 1,
            Foto = 2,
            Video = 3
        }
        /// <summary>
        /// Values run from 0 to 11 without gaps. A new kind needs the next free number so that
        /// existing members keep theirs.
        /// </summary>
        public enum Exportacion
        {
            Abs = 0,
            Caps = 1,
            Cas = 2,
            Profesional = 3,
            Inscripcion =4,
            GrupoTrabajo =5,
            Curso =6,
            Item =7,
            Noticia =8,
            Profesional2 =9,
            Pedido =10,
            Newsletter = 11
        }
        /// <summary>
        /// Maps the current row to a CTratamiento by column name. PK_Tratamiento is required, and
        /// each other column is null-checked, leaving the default when NULL. The SELECT feeding it
        /// must return every one of these columns. GetOrdinal throws for an unknown name, which the
        /// calling method's catch turns into null.
        /// </summary>
        private CTratamiento getObj_Tratamiento(SqlDataReader myReader)
        {
            CTratamiento objTratamiento = new CTratamiento();
            objTratamiento.m_nPK_Tratamiento = myReader.GetInt32(myReader.GetOrdinal("PK_Tratamiento"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesional"))) objTratamiento.m_nFK_Profesional = myReader.GetInt32(myReader.GetOrdinal("FK_Profesional"));
                        
            
            if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesion"))) objTratamiento.m_nFK_Profesion = myReader.GetInt32(myReader.GetOrdinal("FK_Profesion"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Cigarros_dia"))) objTratamiento.m_nCigarros_dia = myReader.GetInt32(myReader.GetOrdinal("Cigarros_dia"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("FagBreu"))) objTratamiento.m_nFagBreu = myReader.GetInt32(myReader.GetOrdinal("FagBreu"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Baja"))) objTratamiento.m_bBaja = myReader.GetBoolean(myReader.GetOrdinal("Baja"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Fin"))) objTratamiento.m_bFin = myReader.GetBoolean(myReader.GetOrdinal("Fin"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("DiaD"))) objTratamiento.m_dtDiaD = myReader.GetDateTime(myReader.GetOrdinal("DiaD"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Edad"))) objTratamiento.m_nEdad = myReader.GetInt32(myReader.GetOrdinal("Edad"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Intentos"))) objTratamiento.m_nIntentos = myReader.GetInt32(myReader.GetOrdinal("Intentos"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Tiempo_Cigarro1"))) objTratamiento.m_nTiempo_Cigarro1 = myReader.GetInt32(myReader.GetOrdinal("Tiempo_Cigarro1"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Tipo_Tratamiento"))) objTratamiento.m_nTipo_Tratamiento = myReader.GetInt32(myReader.GetOrdinal("Tipo_Tratamiento"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Codigo_Paciente"))) objTratamiento.m_sCodigo_Paciente = myReader.GetString(myReader.GetOrdinal("Codigo_Paciente"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Sexo"))) objTratamiento.m_sSexo = myReader.GetString(myReader.GetOrdinal("Sexo"));
            return objTratamiento;
        }

        /// <summary>
        /// Lists a professional's treatments ordered by patient code, or every treatment when
        /// nProfesionalId is 0 or negative. Returns null when there are none or on failure.
        /// </summary>
        public ArrayList getAll_Tratamientos(int nProfesionalId)
        {
            try
            {
                if (Connect())
                {
                    string sql = "SELECT * FROM Tratamiento Where 1=1";
                    if (nProfesionalId > 0) sql = sql + " And  FK_Profesional=" + nProfesionalId.ToString();
                    sql = sql + " Order by Codigo_Paciente";

                    SqlCommand cmd = new SqlCommand(sql, m_sqlConn);
                    SqlDataReader sqlReader = cmd.ExecuteReader();


                    ArrayList List = new ArrayList();

                    while (sqlReader.Read())
                    {

                        List.Add(getObj_Tratamiento(sqlReader));
                    }

                    sqlReader.Close();
                    DisConnect();

                    if (List.Count > 0)
                        return List;
                    else return null;
                }
                else return null;
            }
            catch (Exception)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Aggregates the average Cigarros_dia for each (Sexo, Edad) group. Only the exact value
        /// 'H' filters by sex; any other argument returns the groups for all sexes. Unlike the
        /// other lists, it returns an empty list rather than null when there are no groups, and
        /// null only on failure.
        /// </summary>
        public ArrayList getAll_Tratamientos(string nSexo)
        {
            try
            {
                if (Connect())
                {
                    string sql = "";
                    sql = "SELECT AVG(Cigarros_dia) AS Cdia, Sexo, Edad FROM  beveumenys.Tratamiento";
                    if (nSexo == "H")
                        sql = sql + " where sexo='" + nSexo + "'";
                    sql = sql + " GROUP BY Sexo, Edad";
                    SqlCommand cmd = new SqlCommand(sql, m_sqlConn);
                    SqlDataReader sqlReader = cmd.ExecuteReader();


                    ArrayList List = new ArrayList();

                    while (sqlReader.Read())
                    {
                        CTratamiento objTratamiento = new CTratamiento();
                        // Each result object carries only the average (in m_nCigarros_dia), Sexo
                        // and Edad; all other fields keep their defaults.
                        if (!sqlReader.IsDBNull(sqlReader.GetOrdinal("Cdia"))) objTratamiento.m_nCigarros_dia = sqlReader.GetInt32(sqlReader.GetOrdinal("Cdia"));
                        if (!sqlReader.IsDBNull(sqlReader.GetOrdinal("Sexo"))) objTratamiento.m_sSexo = sqlReader.GetString(sqlReader.GetOrdinal("Sexo"));

                        if (!sqlReader.IsDBNull(sqlReader.GetOrdinal("Edad"))) objTratamiento.m_nEdad = sqlReader.GetInt32(sqlReader.GetOrdinal("Edad"));

                        
                        List.Add(objTratamiento);
                    }

                    sqlReader.Close();
                    DisConnect();

                    return List;
                }
                else return null;
            }
            catch (Exception)
            {
                DisConnect();
                return null;
            }
        }
        /// <summary>
        /// Loads one treatment by key through getObj_Tratamiento. Returns null when the key is
        /// absent or on error.
        /// </summary>
        public CTratamiento get_Tratamiento(int nTratamientoId)
        {
            try
            {
                if (Connect())
                {
                    string sql = "SELECT * FROM Tratamiento Where PK_Tratamiento=" + nTratamientoId.ToString();

                    SqlCommand cmd = new SqlCommand(sql, m_sqlConn);
                    SqlDataReader sqlReader = cmd.ExecuteReader();
                    if (sqlReader.Read())
                    {
                        CTratamiento objTratamiento = new CTratamiento();

                        objTratamiento = getObj_Tratamiento(sqlReader);
                        sqlReader.Close();
                        DisConnect();

                        return objTratamiento;
                    }
                    else
                    {
                        sqlReader.Close();
                        DisConnect();
                        return null;
                    }
                }
                else return null;
            }
            catch (Exception)
            {
                DisConnect();
                return null;
            }
        }
        /// <summary>
        /// Deletes a treatment together with its visits and their medication rows. The three
        /// DELETEs run from the innermost table outward (farmaco_VisitaTratamiento, then
        /// Visita_Tratamiento, then Tratamiento), so no remaining row refers to one being removed.
        /// A positive nProfesionalId makes every step also require ownership, so another
        /// professional's treatment is left untouched. Returns true whenever the statements run,
        /// even if nothing matched.
        /// </summary>
        public bool remove_Tratamiento(int nTratamientoId, int nProfesionalId)
        {
            try
            {
                if (Connect())
                {
                    string sql = "";
                    // The ownership condition sits in the innermost subquery: for treatment 8 and
                    // professional 3 it reads '...where PK_Tratamiento=8 And FK_Profesional=3))'.
                    sql = "DELETE FROM farmaco_VisitaTratamiento where FK_Visita_Tratamiento in (select PK_Visita_Tratamiento from Visita_Tratamiento where FK_Tratamiento in (select PK_Tratamiento from Tratamiento where PK_Tratamiento=" + nTratamientoId.ToString() + (nProfesionalId > 0 ? " And FK_Profesional=" + nProfesionalId.ToString() : "") + "))";
                    SqlCommand cmd = new SqlCommand(sql, m_sqlConn);
                    cmd.ExecuteNonQuery();
                    sql = "DELETE FROM Visita_Tratamiento where FK_Tratamiento in (select PK_Tratamiento from Tratamiento where PK_Tratamiento=" + nTratamientoId.ToString() + (nProfesionalId > 0 ? " And FK_Profesional=" + nProfesionalId.ToString() : "") + ")";
                    cmd = new SqlCommand(sql, m_sqlConn);
                    cmd.ExecuteNonQuery();
                    sql = "DELETE FROM Tratamiento where PK_Tratamiento=" + nTratamientoId.ToString();
                    if (nProfesionalId > 0) sql = sql + " And FK_Profesional=" + nProfesionalId.ToString();
                    cmd = new SqlCommand(sql, m_sqlConn);
                    cmd.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else return false;
            }
            catch (Exception)
            {
                DisConnect();
                return false;
            }
        }

        /// <summary>
        /// Inserts a treatment from the given object and returns its new key: 0 if no key could be
        /// read, -2 if reading it threw, and -1 on connection or insert failure. Column names and
        /// values are built as two parallel strings, so each optional field must append to both in
        /// the same order.
        /// </summary>
        public int add_Tratamiento(CTratamiento trata)
        {
            try
            {
                if (Connect())
                {
                    string sFields = "FK_Profesional";
                    string sValues = trata.m_nFK_Profesional.ToString();
                    // Numeric fields are included only when positive, so a 0 leaves that column
                    // out of the insert; FK_Profesional is always included and Baja is always 0.
                    // For FK_Profesional 7, Edad 45 and Sexo 'M' the statement is 'Insert into
                    // Tratamiento (FK_Profesional, Edad, Sexo, Baja) Values(7,45,@Sexo, 0)'.
                    if (trata.m_nFK_Profesion > 0)
                    {
                        sFields = sFields + ", FK_Profesion";
                        sValues = sValues + "," + trata.m_nFK_Profesion.ToString();
                    }
                    if (trata.m_sCodigo_Paciente.Trim() != "")
                    {
                        sFields = sFields + ", Codigo_Paciente";
                        sValues = sValues + ",@Codigo_Paciente";
                    }
                    if (trata.m_nEdad > 0)
                    {
                        sFields = sFields + ", Edad";
                        sValues = sValues + "," + trata.m_nEdad.ToString();
                    }
                    if (trata.m_nIntentos > 0)
                    {
                        sFields = sFields + ", Intentos";
                        sValues = sValues + "," + trata.m_nIntentos.ToString();
                    }
                    if (trata.m_nTiempo_Cigarro1 > 0)
                    {
                        sFields = sFields + ", Tiempo_Cigarro1";
                        sValues = sValues + "," + trata.m_nTiempo_Cigarro1.ToString();
                    }
                    if (trata.m_nTipo_Tratamiento > 0)
                    {
                        sFields = sFields + ", Tipo_Tratamiento";
                        sValues = sValues + "," + trata.m_nTipo_Tratamiento.ToString();
                    }
                    if (trata.m_nCigarros_dia > 0)
                    {
                        sFields = sFields + ", Cigarros_dia";
                        sValues = sValues + "," + trata.m_nCigarros_dia.ToString();
                    }
                    if (trata.m_nFagBreu > 0)
                    {
                        sFields = sFields + ", FagBreu";
                        sValues = sValues + "," + trata.m_nFagBreu.ToString();
                    }
                    if (trata.m_sSexo.Trim()!="")
                    {
                        sFields = sFields + ", Sexo";
                        sValues = sValues + ",@Sexo";
                    }
                    // DiaD counts as set unless its short-date text is 01/01/0001, the same test
                    // used for the course dates.
                    if (trata.m_dtDiaD.ToShortDateString() != "01/01/0001")
                    {
                        sFields = sFields + ", DiaD";
                        sValues = sValues + ", @DiaD";
                    }
                    string sql ="Insert into Tratamiento (" + sFields + ", Baja) Values(" + sValues + ", 0)";


                    SqlCommand cmd = new SqlCommand(sql, m_sqlConn);
                    if (trata.m_sCodigo_Paciente.Trim() != "") cmd.Parameters.AddWithValue("@Codigo_Paciente", trata.m_sCodigo_Paciente.Trim());
                    if (trata.m_sSexo.Trim() != "") cmd.Parameters.AddWithValue("@Sexo", trata.m_sSexo.Trim());
                    // Parameters are added under the same conditions that put their placeholders
                    // in the text. DiaD is passed as its Date part, which drops any time of day.
                    if (trata.m_dtDiaD.ToShortDateString() != "01/01/0001") cmd.Parameters.AddWithValue("@DiaD", trata.m_dtDiaD.Date);
                    cmd.ExecuteNonQuery();


                    // As in add_Curso, @@IDENTITY is read on the same open connection right after
                    // the insert, so it returns this row's key.
                    sql = "select cast(@@IDENTITY as int)";
                    cmd.CommandText = sql;                      
                    SqlDataReader sqlReader = cmd.ExecuteReader();

                    int nTrataId = 0;
                    try
                    {
                        while (sqlReader.Read())
                        {
                            if (!sqlReader.IsDBNull(0)) nTrataId = sqlReader.GetInt32(0);
                        }
                        sqlReader.Close();
                        DisConnect();
                        return nTrataId;
                    }
                    catch (Exception e)
                    {
                        sqlReader.Close();
                        DisConnect();
                        return -2;
                    }
                }
                else return -1;
            }
            catch (Exception e)
            {
                DisConnect();
                return -1;
            }
        }
        private OleDbConnection conn = null;
	    private OleDbCommand cmd = null;


		/// <summary>
		/// State of the course record used by Save, NewDate and the per-course wrappers. A key of
		/// -1 means no course is loaded, and the wrappers pass it on unchanged.
		/// </summary>
		public int m_nPK_Curso=-1;
		public int m_nEstado=-1;
        public int m_nPlazas=0;
		public string m_sNombre="";
		public string m_sContenido="";
		public string m_sHorario="";
		public string m_sNotas="";
		public string m_sLugar="";
		public string m_sDocente="";
		public bool m_bParaTodos=false;
		public bool m_bActivo=false;
		public bool m_bActividad_Relevante=false;
		public bool m_bInscripciones=false;
        /// <summary>
        /// Dates start as default DateTime values, which Save treats as unset through its
        /// 01/01/0001 text check.
        /// </summary>
        public DateTime m_dInicio_Inscripciones = new DateTime();
        public DateTime m_dFin_Inscripciones = new DateTime();
        public DateTime m_dInicio = new DateTime();
		public DateTime m_dFin=new DateTime();
		public string sConnString = "DSN=Beveumenys;";

        


	}



	/// <summary>
	/// Forum comment record that saves itself through its own CInterface instance.
	/// </summary>
	public class CComentarioForo
	{
	    public int m_nPK_ComentarioForo=-1;
		public int m_nFK_Profesional=-1;
		public CProfesional m_CProfesional=null;
		public int m_nFK_Tema=-1;
		public CTema m_CTema=null;
		public DateTime m_dtFechaComentario=new DateTime();
		public DateTime m_dtFechaUltimoComentario=new DateTime();
		public int m_nNumComentarios=0;
		public int m_nPadreId=0;
		public string m_sTitularComentario="";
		public string m_sComentario="";
		public bool m_bActivo=true;

        CInterface iface = new CInterface();
        /// <summary>
        /// Updates the ComentarioForo row keyed by m_nPK_ComentarioForo. FK_Profesional and Activo
        /// are always written and FK_Tema only when positive. PadreId and NumComentarios are
        /// written whenever they are zero or more, so their default 0 is written too. A blank title
        /// or text leaves the stored value unchanged.
        /// </summary>
        public bool save()
        {
            try
            {
                if (iface.Connect())
                {
                    string sFields = "FK_Profesional=" + m_nFK_Profesional;

                    if (m_nFK_Tema > 0) sFields = sFields + ", FK_Tema=" + m_nFK_Tema;
                    if (m_bActivo) sFields = sFields + ", Activo=1";
                    else sFields = sFields + ", Activo=0";
                    if (!(m_nPadreId < 0)) sFields = sFields + ", PadreId=" + m_nPadreId;

                    // Unlike the short dates used elsewhere, this literal uses the full ToString()
                    // text, date and time, so the time of the last comment is kept.
                    if (m_dtFechaUltimoComentario.ToShortDateString() != "01/01/0001") sFields = sFields + ", FechaUltimoComentario='" + m_dtFechaUltimoComentario.ToString() + "'";
                    if (!(m_nNumComentarios < 0)) sFields = sFields + ", NumComentarios=" + m_nNumComentarios;
                    if (m_sTitularComentario.Trim() != "") sFields = sFields + ", TitularComentario=@TitularComentario";
                    if (m_sComentario.Trim() != "") sFields = sFields + ", Comentario=@Comentario";
                    
                    string sql = "Update ComentarioForo set " + sFields + " Where PK_ComentarioForo=" + m_nPK_ComentarioForo.ToString();
                    SqlCommand cmd = new SqlCommand(sql, iface.m_sqlConn);
                    if (m_sTitularComentario.Trim() != "") cmd.Parameters.AddWithValue("@TitularComentario", m_sTitularComentario.Trim().Replace(@"'", @"´"));
                    if (m_sComentario.Trim() != "") cmd.Parameters.AddWithValue("@Comentario", m_sComentario.Trim().Replace(@"'", @"´"));
                    cmd.ExecuteNonQuery();
                  


                    iface.DisConnect();
                    return true;
                }
                else return false;
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
        }
    }

	/// <summary>
	/// Access record with plain fields and its own CInterface, but no methods of its own.
	/// </summary>
	public class CAcceso_Profesional
	{
        public int m_nPK_Acceso_Profesional=-1;
		public int m_nFK_Profesional=-1;
        public string m_sIp= "";
        public string m_sNavegador= "";
        public string m_sResolucion= "";
        public DateTime m_dFecha = new DateTime();

        CInterface iface = new CInterface();
    }

    /// <summary>
    /// Cap record that holds region, comarca and municipality both as keys and as loaded objects or
    /// names. Save writes the keys and the Cap's own text fields back through its private
    /// CInterface.
    /// </summary>
    public class CCap
    {
        public int m_nPK_Cap = -1;
        public DateTime m_dtAlta_Cap = new DateTime();  // Alta
        public int m_nFK_RegionSanitaria = -1;
        public CRegionSanitaria m_CRegionSanitaria = null;
        public string m_sRegionSanitaria="";
        public int m_nFK_Comarca = -1;
        public CComarca m_CComarca = null;
        public string m_sComarca = "";
        public int m_nFK_Municipio = -1;
        public CMunicipio m_CMunicipio = null;
        public string m_sMunicipio = "";
        public bool m_bActivo_Cap = true;
      
        public string m_sNombre_Cap = "";
        public string m_sDireccion_Cap = "";
        public string m_sCp_Cap = "";
        public string m_sTelefono_Cap = "";
        public string m_sEntidadGestora_Cap = "";
        public string m_sObservaciones_Cap = "";

        CInterface iface = new CInterface();
        /// <summary>
        /// Updates the Cap row keyed by m_nPK_Cap. Unlike the course Save, blank phone, address,
        /// postcode and observations are not skipped but overwritten with a single space. A blank
        /// EntidadGestora_Cap is skipped and keeps its stored value, and foreign keys are written
        /// only when positive.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (iface.Connect())
                {
                    string sFields = "Nombre_Cap=@Nombre_Cap";
                    if (m_nFK_RegionSanitaria > 0) sFields = sFields + ", FK_RegionSanitaria=" + m_nFK_RegionSanitaria;
                    if (m_nFK_Comarca > 0) sFields = sFields + ", FK_Comarca=" + m_nFK_Comarca;
                    if (m_nFK_Municipio > 0) sFields = sFields + ", FK_Municipio=" + m_nFK_Municipio;
                    if (m_sTelefono_Cap.Trim() != "") sFields = sFields + ", Telefono_Cap=@Telefono_Cap";
                    else sFields = sFields + ", Telefono_Cap=' '";
                    if (m_sDireccion_Cap.Trim() != "") sFields = sFields + ", Direccion_Cap=@Direccion_Cap";
                    else sFields = sFields + ", Direccion_Cap=' '";
                    if (m_sCp_Cap.Trim() != "") sFields = sFields + ", Cp_Cap=@Cp_Cap";
                    else sFields = sFields + ", Cp_Cap=' '";
                    if (m_bActivo_Cap) sFields = sFields + ", Activo_Cap=1";
                    else sFields = sFields + ", Activo_Cap=0";

                    // This check is not trimmed: a value of three spaces passes it, is trimmed to
                    // an empty string for the parameter, and stores an empty text instead of ' '.
                    if (m_sObservaciones_Cap != "") sFields = sFields + ", Observaciones_Cap=@Observaciones_Cap";
                    else sFields = sFields + ", Observaciones_Cap=' '";

                    if (m_sEntidadGestora_Cap.Trim() != "") sFields = sFields + ", EntidadGestora_Cap=@EntidadGestora_Cap";
                   
                    string sql = "Update Cap set " + sFields + " Where PK_Cap=" + m_nPK_Cap.ToString();

                    SqlCommand cmd = new SqlCommand(sql, iface.m_sqlConn);
                    cmd.Parameters.AddWithValue("@Nombre_Cap", m_sNombre_Cap.Trim().Replace(@"'", @"´"));
                    if (m_sTelefono_Cap.Trim() != "") cmd.Parameters.AddWithValue("@Telefono_Cap", m_sTelefono_Cap.Trim().Replace(@"'", @"´"));
                    if (m_sDireccion_Cap.Trim() != "") cmd.Parameters.AddWithValue("@Direccion_Cap", m_sDireccion_Cap.Trim().Replace(@"'", @"´"));
                    if (m_sCp_Cap.Trim() != "") cmd.Parameters.AddWithValue("@Cp_Cap", m_sCp_Cap.Trim().Replace(@"'", @"´"));
                    if (m_sObservaciones_Cap != "") cmd.Parameters.AddWithValue("@Observaciones_Cap", m_sObservaciones_Cap.Trim().Replace(@"'", @"´"));
                    if (m_sEntidadGestora_Cap.Trim() != "") cmd.Parameters.AddWithValue("@EntidadGestora_Cap", m_sEntidadGestora_Cap.Trim().Replace(@"'", @"´"));
                    cmd.ExecuteNonQuery();


                    iface.DisConnect();
                    return true;
                }
                else return false;
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
        }
       
    }

	/// <summary>
	/// Abs record with location keys, provider and coordination links, contact and staffing data,
	/// and three groups of fields suffixed _R1, _R2 and _R3. save writes most of it back through
	/// its own CInterface.
	/// </summary>
	public class CAbs
	{
		public int m_nPK_Abs = -1;
		public int m_nFK_Sap = -1;
		public CSap m_CSap=null;
		public int m_nFK_Ambito = -1;
		public CAmbito m_CAmbito=null;
        public int m_nFK_RegionSanitaria = -1;
        public CRegionSanitaria m_CRegionSanitaria = null;
        public string m_sRegionSanitaria="";
        public int m_nFK_Comarca = -1;
        public CComarca m_CComarca = null;
        public string m_sComarca = "";
        public int m_nFK_Municipio = -1;
        public CMunicipio m_CMunicipio = null;
        public string m_sMunicipio = "";
        public string m_sNombreAbs="";
        public string m_sTipoAbs = "";
        public string m_sEntidadGestora = "";
        public string m_sMedicos="";
		public string m_sEnfermeria="";
		public int m_nAsignados2010=0;
        public int m_nCasCoordinacio = 0;
		public int m_nAtendidos2010=0;
		public bool m_bSalutBarris=false;
		public string m_sObservaciones_acreditacion="";
		public string m_sObservaciones_formacion="";
		public string m_sDirector="";
		public string m_sDirector_mail="";
		public string m_sAdjunto="";
		public string m_sAdjunto_mail="";
		public string m_sTipoContacto="";
		public DateTime m_dtUltimoContacto=new DateTime();
		public string m_snombre_R1="";
		public string m_sapellidos_R1="";
		public string m_sdni_R1="";
		public bool m_bpre2009_R1=false;
		public DateTime m_dtfecha_R1=new DateTime();
		public string m_sprofesion_R1="";
		public string m_ssexo_R1="";
		public string m_sactivo_R1="";
		public string m_stelefono_R1="";
		public string m_smail_R1="";
		public string m_sobservaciones_R1="";
		public string m_snombre_R2="";
		public string m_sapellidos_R2="";
		public string m_sdni_R2="";
		public bool m_bpre2009_R2=false;
		public DateTime m_dtfecha_R2=new DateTime();
		public string m_sprofesion_R2="";
		public string m_ssexo_R2="";
		public string m_sactivo_R2="";
		public string m_stelefono_R2="";
		public string m_smail_R2="";
		public string m_sobservaciones_R2="";
		public string m_snombre_R3="";
		public string m_sapellidos_R3="";
		public string m_sdni_R3="";
		public bool m_bpre2009_R3=false;
        public DateTime m_dtfecha_R3 = new DateTime();
		public string m_sprofesion_R3="";
		public string m_ssexo_R3="";
		public string m_stelefono_R3="";
		public string m_smail_R3="";
		public string m_sobservaciones_R3="";

		public string m_sDireccion="";
        public string m_sCp = "";
        public string m_sTelefono = "";
        public string m_sEmail = "";
        public string m_snombreCap = "";
        public string m_slistaProf = "";
        public string m_slistaCaps = "";
        public string m_slistaCas = "";
        public bool m_bFormacionRealizada = false;
        public string m_sEstadoFormacion = "";
        public string m_sObservacionFormacion = "";
        public string m_sFormato = "";
        public int m_nAny_sessions = -1;
        public DateTime m_dtData1=new DateTime();
		public DateTime m_dtData2=new DateTime();
		public DateTime m_dtData3=new DateTime();
		public DateTime m_dtData4=new DateTime();
		public int m_nFK_Proveidors = -1;
        public CProveidors m_Proveidors = null;
		public int m_nFKCoordinacioCas = 0;
		public CCoordinacioCas m_CoordinacioCas = null;

        CInterface iface = new CInterface();
        /// <summary>
        /// Rewrites the Abs row keyed by m_nPK_Abs. m_sEntidadGestora is first replaced by what
        /// getProviderName returns for m_nFK_Proveidors, so the caller's own value is not the one
        /// saved. If that call throws, save returns false before any update. Most text and date
        /// columns are written every time, with a single space when blank, so clearing a field in
        /// the object clears it in the table.
        /// </summary>
        public bool save()
        {
            try
            {
                m_sEntidadGestora = iface.getProviderName(m_nFK_Proveidors);
                if (iface.Connect())
                {
                    string sFields = "NombreAbs=@NombreAbs";
                    if (m_nFK_Sap > 0) sFields = sFields + ", FK_Sap=" + m_nFK_Sap;
                    if (m_nFK_Ambito > 0) sFields = sFields + ", FK_Ambito=" + m_nFK_Ambito;
                    if (m_nFK_RegionSanitaria > 0) sFields = sFields + ", FK_RegionSanitaria=" + m_nFK_RegionSanitaria;
                    if (m_nFK_Comarca > 0) sFields = sFields + ", FK_Comarca=" + m_nFK_Comarca;
                    if (m_nFK_Municipio > 0) sFields = sFields + ", FK_Municipio=" + m_nFK_Municipio;
                    // Counts and keys are written only when positive, so a 0 never overwrites a
                    // stored value. CasCoordinacio is always written, and Any_sessions is written
                    // when 0 or more, so its default -1 leaves the column untouched.
                    if (m_nAsignados2010 > 0) sFields = sFields + ", Asignados2010=" + m_nAsignados2010;
                    if (m_nAtendidos2010 > 0) sFields = sFields + ", Atendidos2010=" + m_nAtendidos2010;
                    if (m_sMedicos.Trim() != "") sFields = sFields + ", Medicos=@Medicos";
                    else sFields = sFields + ", Medicos=' '";
                    if (m_sEnfermeria.Trim() != "") sFields = sFields + ", Enfermeria=@Enfermeria";
                    else sFields = sFields + ", Enfermeria=' '";
                    if (m_sTipoAbs.Trim() != "") sFields = sFields + ", TipoAbs=@TipoAbs";
                    else sFields = sFields + ", TipoAbs=' '";
                    if (m_bSalutBarris) sFields = sFields + ", SalutBarris=1";
                    else sFields = sFields + ", SalutBarris=0";
                    if (m_sDirector.Trim() != "") sFields = sFields + ", Director=@Director";
                    else sFields = sFields + ", Director=' '";
                    if (m_sDirector_mail.Trim() != "") sFields = sFields + ", Director_mail=@Director_mail";
                    else sFields = sFields + ", Director_mail=' '";
                    if (m_sAdjunto.Trim() != "") sFields = sFields + ", Adjunto=@Adjunto";
                    else sFields = sFields + ", Adjunto=' '";
                    if (m_sAdjunto_mail.Trim() != "") sFields = sFields + ", Adjunto_mail=@Adjunto_mail";
                    else sFields = sFields + ", Adjunto_mail=' '";
                    if (m_sTipoContacto.Trim() != "") sFields = sFields + ", TipoContacto=@TipoContacto";
                    else sFields = sFields + ", TipoContacto=' '";
                    // An unset date, with short-date text 01/01/0001, is written as the literal '
                    // ' rather than being left out or set to NULL.
                    if (m_dtUltimoContacto.ToShortDateString() != "01/01/0001") sFields = sFields + ", UltimoContacto='" + m_dtUltimoContacto.ToShortDateString() + "'";
                    else sFields = sFields + ", UltimoContacto=' '";

                    if (m_sObservaciones_acreditacion != "") sFields = sFields + ", Observaciones_acreditacion=@Observaciones_acreditacion";
                    else sFields = sFields + ", Observaciones_acreditacion=' '";
                    if (m_sObservaciones_formacion != "") sFields = sFields + ", Observaciones_formacion=@Observaciones_formacion";
                    else sFields = sFields + ", Observaciones_formacion=' '";
                    if (m_nFK_Proveidors > 0) sFields = sFields + ", Fk_Proveidor=" + m_nFK_Proveidors;
                    if (m_nFKCoordinacioCas > 0) sFields = sFields + ", FK_PrefsCoord=" + m_nFKCoordinacioCas;

                    if (m_sEntidadGestora.Trim() != "") sFields = sFields + ", EntidadGestora=@EntidadGestora";
                    else sFields = sFields + ", EntidadGestora=' '";
                    if (m_sTelefono.Trim() != "") sFields = sFields + ", Telefono=@Telefono";
                    else sFields = sFields + ", Telefono=' '";
                    if (m_sDireccion.Trim() != "") sFields = sFields + ", Direccion=@Direccion";
                    else sFields = sFields + ", Direccion=' '";
                    if (m_sCp.Trim() != "") sFields = sFields + ", Cp=@Cp";
                    else sFields = sFields + ", Cp=' '";
                    if (m_sEmail.Trim() != "") sFields = sFields + ", Email=@Email";
                    else sFields = sFields + ", Email=' '";
                    if (m_slistaProf.Trim() != "") sFields = sFields + ", listaProf=@listaProf";
                    else sFields = sFields + ", listaProf=' '";
                    if (m_slistaCaps.Trim() != "") sFields = sFields + ", listaCaps=@listaCaps";
                    else sFields = sFields + ", listaCaps=' '";
                    if (m_slistaCas.Trim() != "") sFields = sFields + ", listaCas=@listaCas";
                    else sFields = sFields + ", listaCas=' '";

                    if (m_sEstadoFormacion.Trim() != "") sFields = sFields + ", EstadoFormacion=@EstadoFormacion";
                    else sFields = sFields + ", EstadoFormacion=' '";
                    if (m_bFormacionRealizada) sFields = sFields + ", FormacionRealizada=1";
                    else sFields = sFields + ", FormacionRealizada=0";
                    if (m_sObservacionFormacion.Trim() != "") sFields = sFields + ", ObservacionFormacion=@ObservacionFormacion";
                    else sFields = sFields + ", ObservacionFormacion=' '";
                    sFields = sFields + ", CasCoordinacio=" + m_nCasCoordinacio;


                    if (m_sFormato.Trim() != "") sFields = sFields + ", Formato=@Formato";
                    else sFields = sFields + ", Formato=' '"; 
                    if (m_dtData1.ToShortDateString() != "01/01/0001") sFields = sFields + ", Data1='" + m_dtData1.ToShortDateString() + "'";
                    else sFields = sFields + ", Data1=' '";
                    if (m_dtData2.ToShortDateString() != "01/01/0001") sFields = sFields + ", Data2='" + m_dtData2.ToShortDateString() + "'";
                    else sFields = sFields + ", Data2=' '";
                    if (m_dtData3.ToShortDateString() != "01/01/0001") sFields = sFields + ", Data3='" + m_dtData3.ToShortDateString() + "'";
                    else sFields = sFields + ", Data3=' '";
                    if (m_dtData4.ToShortDateString() != "01/01/0001") sFields = sFields + ", Data4='" + m_dtData4.ToShortDateString() + "'";
                    else sFields = sFields + ", Data4=' '";
                    if (!(m_nAny_sessions < 0)) sFields = sFields + ", Any_sessions=" + m_nAny_sessions;

                      

                    // The _R1 to _R3 fields and m_snombreCap are not part of this UPDATE, so save
                    // leaves those columns as they are.
                    string sql = "Update Abs set " + sFields + " Where PK_Abs=" + m_nPK_Abs.ToString();

                    SqlCommand cmd = new SqlCommand(sql, iface.m_sqlConn);
                    cmd.Parameters.AddWithValue("@NombreAbs", m_sNombreAbs.Trim().Replace(@"'", @"´"));
                    if (m_sMedicos.Trim() != "") cmd.Parameters.AddWithValue("@Medicos", m_sMedicos.Trim().Replace(@"'", @"´"));
                    if (m_sEnfermeria.Trim() != "") cmd.Parameters.AddWithValue("@Enfermeria", m_sEnfermeria.Trim().Replace(@"'", @"´"));
                    if (m_sTipoAbs.Trim() != "") cmd.Parameters.AddWithValue("@TipoAbs", m_sTipoAbs.Trim().Replace(@"'", @"´"));
                    if (m_sDirector.Trim() != "") cmd.Parameters.AddWithValue("@Director", m_sDirector.Trim().Replace(@"'", @"´"));
                    if (m_sDirector_mail.Trim() != "") cmd.Parameters.AddWithValue("@Director_mail", m_sDirector_mail.Trim().Replace(@"'", @"´"));
                    if (m_sAdjunto.Trim() != "") cmd.Parameters.AddWithValue("@Adjunto", m_sAdjunto.Trim().Replace(@"'", @"´"));
                    if (m_sAdjunto_mail.Trim() != "") cmd.Parameters.AddWithValue("@Adjunto_mail", m_sAdjunto_mail.Trim().Replace(@"'", @"´"));
                    if (m_sTipoContacto.Trim() != "") cmd.Parameters.AddWithValue("@TipoContacto", m_sTipoContacto.Trim().Replace(@"'", @"´"));
                    if (m_sObservaciones_acreditacion != "") cmd.Parameters.AddWithValue("@Observaciones_acreditacion", m_sObservaciones_acreditacion.Trim().Replace(@"'", @"´"));
                    if (m_sObservaciones_formacion != "") cmd.Parameters.AddWithValue("@Observaciones_formacion", m_sObservaciones_formacion.Trim().Replace(@"'", @"´"));
                    if (m_sEntidadGestora.Trim() != "") cmd.Parameters.AddWithValue("@EntidadGestora", m_sEntidadGestora.Trim().Replace(@"'", @"´"));
                    if (m_sTelefono.Trim() != "") cmd.Parameters.AddWithValue("@Telefono", m_sTelefono.Trim().Replace(@"'", @"´"));
                    if (m_sDireccion.Trim() != "") cmd.Parameters.AddWithValue("@Direccion", m_sDireccion.Trim().Replace(@"'", @"´"));
                    if (m_sCp.Trim() != "") cmd.Parameters.AddWithValue("@Cp", m_sCp.Trim().Replace(@"'", @"´"));
                    if (m_sEmail.Trim() != "") cmd.Parameters.AddWithValue("@Email", m_sEmail.Trim().Replace(@"'", @"´"));
                    if (m_slistaProf.Trim() != "") cmd.Parameters.AddWithValue("@listaProf", m_slistaProf.Trim().Replace(@"'", @"´"));
                    if (m_slistaCaps.Trim() != "") cmd.Parameters.AddWithValue("@listaCaps", m_slistaCaps.Trim().Replace(@"'", @"´"));
                    if (m_slistaCas.Trim() != "") cmd.Parameters.AddWithValue("@listaCas", m_slistaCas.Trim().Replace(@"'", @"´"));
                    if (m_sEstadoFormacion.Trim() != "") cmd.Parameters.AddWithValue("@EstadoFormacion", m_sEstadoFormacion.Trim().Replace(@"'", @"´"));
                    if (m_sObservacionFormacion.Trim() != "") cmd.Parameters.AddWithValue("@ObservacionFormacion", m_sObservacionFormacion.Trim().Replace(@"'", @"´"));
                    if (m_sFormato.Trim() != "") cmd.Parameters.AddWithValue("@Formato", m_sFormato.Trim().Replace(@"'", @"´"));
                    cmd.ExecuteNonQuery();

                    

                    iface.DisConnect();
                    return true;
                }
                else return false;
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
        }
	   
    }

	/// <summary>
	/// Minimal comarca record: a key, where -1 means no key, and a name.
	/// </summary>
	public class CComarca
	{
		public int m_nPK_Comarca=-1;
		public string m_sNombre_Comarca="";
	}
