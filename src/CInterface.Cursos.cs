/*
 * Course data access for the shared CInterface class. It queries and updates the Curso table, its
 * dated sessions in Fecha_Curso, and its enrolments in Inscripcion joined to Profesional. Each
 * method opens a connection with Connect and builds its SQL by appending ' And ...' or ' Or ...'
 * clauses to a fixed base. It runs the SQL on m_sqlConn, maps rows through the getObj_ helpers,
 * and calls DisConnect on both the normal path and the catch path. List queries return null for no
 * rows, a failed connection or an exception, and counts and inserts return -1 on failure. The
 * instance methods near the end act on the course held in m_nPK_Curso and the other m_ course
 * fields, so those fields must be filled before Save, NewDate or the per-course wrappers are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Collections;
using System.Data;
using Microsoft.Office.Interop.Excel;

    public partial class CInterface
    {
        /// <summary>
        /// Lists full course records filtered on two independent pairs of flags. For each pair,
        /// passing both true or both false adds no condition, and passing exactly one true
        /// restricts to that value. For example Activo=true, Inactivo=false, Relevantes=false,
        /// Formativos=true yields 'Where 1=1 And Activo=1 And Actividad_Relevante=0 Order by Inicio
        /// asc'.
        /// </summary>
        public ArrayList getAll_Cursos(bool Activo, bool Inactivo, bool Relevantes, bool Formativos)
        {
            try
            {
                if (Connect())
                {
                    // Starting from 'Where 1=1' lets every optional filter be appended the same
                    // way as ' And ...' without tracking whether a condition is already present.
                    string query = "SELECT * from Curso Where 1=1";

                    // The both-or-neither case appends nothing, so only a single true flag narrows
                    // the result on that axis.
                    if ((Activo && Inactivo) || (!Activo && !Inactivo))
                        query += "";
                    else
                    {
                        if (Activo)
                            query += " And Activo=1";
                        if (Inactivo)
                            query += " And Activo=0";
                    }
                    if ((Relevantes && Formativos) || (!Relevantes && !Formativos))
                        query += "";
                    else
                    {
                        if (Relevantes)
                            query += " And Actividad_Relevante=1";
                        if (Formativos)
                            query += " And Actividad_Relevante=0";
                    }
                    query += " Order by Inicio asc";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // Rows are turned into course objects one by one by getObj_Curso while the
                    // reader is open, so the columns it reads must be among those returned by
                    // SELECT *.
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        newA.Add(getObj_Curso(myReader));
                    }
                    myReader.Close();
                    DisConnect();
                    // An empty result comes back as null rather than an empty list, so callers
                    // must null-check before iterating.
                    if (newA.Count > 0)
                        return newA;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Any error during the query or the mapping ends here: the connection is released
                // and the same null is returned as for an empty result.
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Public listing that returns lightweight courses with only PK_Curso and Nombre filled.
        /// Unlike getAll_Cursos, Relevantes always filters one way: true keeps
        /// Actividad_Relevante=1 and false keeps 0, so there is no both option. Activos=false adds
        /// no condition rather than selecting inactive courses. Results are ordered by Fin
        /// descending.
        /// </summary>
        public ArrayList getAll_CursosPublica(bool Activos, bool Relevantes, string fechainicio, string fechafin)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * from Curso Where 1=1";

                    if (Activos)
                        query += " And Activo=1";

                    if (Relevantes)
                        query += " And Actividad_Relevante=1";
                    else
                        query += " And Actividad_Relevante=0";

                    // Date bounds are optional strings, and a blank or whitespace-only value drops
                    // that bound. When both are given, a course must start on or after the first
                    // and end on or before the second. The else branch produces the matching
                    // single-bound clause when only one is given.
                    if (fechainicio.Trim() != "" && fechafin.Trim() != "")
                        query += " And Inicio >=@FechaInicio And Fin <=@FechaFin";
                    else
                    {
                        if (fechainicio.Trim() != "")
                            query += " And Inicio >=@FechaInicio";
                        if (fechafin.Trim() != "")
                            query += " And Fin <=@FechaFin";
                    }

                    query += " Order by Fin desc";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // Both parameters are attached whether or not the query text uses them, and
                    // SQL Server accepts parameters that the text does not reference. The values
                    // are the untrimmed strings the caller passed.
                    myCommand.Parameters.AddWithValue("@FechaInicio", fechainicio);
                    myCommand.Parameters.AddWithValue("@FechaFin", fechafin);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        // Only the key and the name are read, so the other CCurso fields keep
                        // their defaults. A caller that needs the full record has to load it
                        // again, for example with get_Curso.
                        CCurso obj = new CCurso();
                        obj.m_nPK_Curso = myReader.GetInt32(myReader.GetOrdinal("PK_Curso"));
                        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
                            obj.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                        return newA;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Same lightweight listing as the four-argument overload, but with no relevance filter at
        /// all and ordered by Inicio descending instead of Fin descending.
        /// </summary>
        public ArrayList getAll_CursosPublica(bool Activos, string fechainicio, string fechafin)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * from Curso Where 1=1";

                    if (Activos)
                        query += " And Activo=1";

                    if (fechainicio.Trim() != "" && fechafin.Trim() != "")
                        query += " And Inicio >=@FechaInicio And Fin <=@FechaFin";
                    else
                    {
                        if (fechainicio.Trim() != "")
                            query += " And Inicio >=@FechaInicio";
                        if (fechafin.Trim() != "")
                            query += " And Fin <=@FechaFin";
                    }

                    query += " Order by Inicio desc";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.Parameters.AddWithValue("@FechaInicio", fechainicio);
                    myCommand.Parameters.AddWithValue("@FechaFin", fechafin);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        CCurso obj = new CCurso();
                        obj.m_nPK_Curso = myReader.GetInt32(myReader.GetOrdinal("PK_Curso"));
                        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
                            obj.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                        return newA;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Returns the Fecha_Curso session rows on one day, mapped by getObj_FechaCurso, rather
        /// than courses. The input is parsed with Convert.ToDateTime under the current culture and
        /// rewritten as short-date text inside a quoted literal. An unparsable string throws, and
        /// the catch turns that into null.
        /// </summary>
        public ArrayList getAll_CursosXFecha(string fecha)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Fecha_Curso Where Fecha ='" + Convert.ToDateTime(fecha).ToShortDateString() + "'";

                    query += " Order by Fecha desc";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        newA.Add(getObj_FechaCurso(myReader));
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                        return newA;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Lists the session dates of one course, or of every course when nIdCurso is 0 or
        /// negative. Ordering is ascending only for the exact string 'Asc'; any other value,
        /// including 'asc' or null, sorts newest first.
        /// </summary>
        public ArrayList getAll_FechasCurso(int nIdCurso, string Orden)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM  Fecha_Curso where 1=1";
                    if (nIdCurso > 0)
                        query += " and Fk_Curso=" + nIdCurso.ToString();

                    if (Orden == "Asc")
                        query += " order by Fecha";
                    else
                        query += " order by Fecha desc";

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        // Each column is null-checked, so a NULL leaves the CFecha_Curso default
                        // for that field instead of throwing.
                        CFecha_Curso obj = new CFecha_Curso();
                        if (!myReader.IsDBNull(myReader.GetOrdinal("Pk_Fecha_Curso")))
                            obj.m_nPK_Fecha_Curso = myReader.GetInt32(myReader.GetOrdinal("Pk_Fecha_Curso"));
                        if (!myReader.IsDBNull(myReader.GetOrdinal("Fk_Curso")))
                            obj.m_nFK_Curso = myReader.GetInt32(myReader.GetOrdinal("Fk_Curso"));
                        if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
                            obj.m_dFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                        return newA;
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Reports whether the course already has a session on the given date by comparing
        /// short-date text against the Fecha column. A failed connection or any exception returns
        /// true. NewDate therefore treats an unknown state as an existing date and skips its
        /// insert.
        /// </summary>
        public bool exist_FechaCurso(int nIdCurso, DateTime fecha)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM  Fecha_Curso where Fecha='" + fecha.ToShortDateString() + "' And Fk_Curso=" + nIdCurso.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (!myReader.Read())
                    {
                        myReader.Close();
                        DisConnect();
                        return false;
                    }
                    myReader.Close();
                    DisConnect();
                    return true;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                DisConnect();
                return true;
            }
        }

        /// <summary>
        /// Counts courses whose Nombre and/or Contenido contain the given text by reading and
        /// mapping every matching row and returning the list size. A result of 0 means no match,
        /// and -1 means the connection or the query failed. The name check is not trimmed: a
        /// single-space name still adds LIKE '% %', while a whitespace-only contenido is ignored.
        /// </summary>
        public int getAll_CursosCount(string nombreCurso, string contenido)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Curso as c where 1=1";
                    if (nombreCurso != "")
                        query += " and c.Nombre LIKE '%' + @NombreCurso + '%'";
                    if (contenido.Trim() != "")
                        query += " and c.Contenido LIKE '%' + @Contenido + '%'";
                    // The ORDER BY has no effect on the returned count.
                    query += " Order by c.Nombre";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.Parameters.AddWithValue("@NombreCurso", nombreCurso.ToString());
                    myCommand.Parameters.AddWithValue("@Contenido", contenido.ToString());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        newA.Add(getObj_Curso(myReader));
                    }
                    myReader.Close();
                    DisConnect();
                    return newA.Count;
                }
                else
                    return -1;
            }
            catch (Exception ex)
            {
                DisConnect();
                return -1;
            }
        }

        /// <summary>
        /// Fetches the first course that matches an id, a name, or both; when both are given, both
        /// must match. With no positive id and an empty name it returns null without touching the
        /// database.
        /// </summary>
        public CCurso get_Curso(int nCursoId, string sNombre)
        {
            try
            {
                if (nCursoId <= 0 && sNombre == "")
                    return null;

                if (Connect())
                {
                    string query = "SELECT * FROM Curso where 1=1";
                    if (nCursoId > 0)
                        query += " and PK_Curso=" + nCursoId.ToString();
                    if (sNombre != "")
                    {
                        // A name containing an apostrophe switches to a partial match on the text
                        // after the first apostrophe, so 'L'Escola' searches Nombre LIKE
                        // '%Escola%'. add_Curso and Save store apostrophes as ´, so an exact match
                        // on the original text would not find the stored name.
                        if (sNombre.Contains("'"))
                        {
                            sNombre = sNombre.Substring(sNombre.IndexOf("'") + 1);
                            query += " and Nombre LIKE '%' + @Nombre + '%'";
                        }
                        else
                        {
                            query += " and Nombre=@Nombre";
                        }
                    }
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // @Nombre is attached even when there is no name clause, and by this point it
                    // holds the shortened text if an apostrophe was found.
                    myCommand.Parameters.AddWithValue("@Nombre", sNombre.ToString());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    // Only the first row is returned. Because the query has no ORDER BY, which of
                    // several same-named courses comes back is up to the server.
                    if (myReader.Read())
                    {
                        CCurso obj = getObj_Curso(myReader);
                        myReader.Close();
                        DisConnect();
                        return obj;
                    }
                    else
                    {
                        myReader.Close();
                        DisConnect();
                        return null;
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Inserts a course with only Nombre set, trimmed and with apostrophes replaced by ´, and
        /// returns its new PK_Curso. The other columns are not part of the insert. Save writes the
        /// remaining fields for an existing key.
        /// </summary>
        public int add_Curso(string Nombre)
        {
            string query;
            SqlCommand myCommand;
            SqlDataReader myReader;
            try
            {
                if (Connect())
                {
                    query = "Insert into Curso (Nombre) Values(@Nombre)";
                    myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim().Replace("'", "´"));
                    myCommand.ExecuteNonQuery();

                    // The same command and connection are reused so that @@IDENTITY, the last
                    // identity value created in this session, is read before DisConnect. Read on
                    // another connection or after disconnecting, it would not give this row's key.
                    query = "select cast(@@IDENTITY as int)";
                    myCommand.CommandText = query;

                    myReader = myCommand.ExecuteReader();
                    try
                    {
                        // nRet stays 0 if the identity is NULL or no row is read, so 0 means the
                        // insert ran but no key was read. A result of -2 means reading the key
                        // threw, and -1 means the connection or the insert failed.
                        int nRet = 0;
                        while (myReader.Read())
                        {
                            if (!myReader.IsDBNull(0))
                                nRet = myReader.GetInt32(0);
                        }
                        myReader.Close();
                        DisConnect();
                        return nRet;
                    }
                    catch (Exception e)
                    {
                        myReader.Close();
                        DisConnect();
                        return -2;
                    }
                }
                else
                    return -1;
            }
            catch (Exception e)
            {
                DisConnect();
                return -1;
            }
        }

        /// <summary>
        /// Deletes the course row by key and returns true whenever the statement runs, even if no
        /// row had that key. Only Curso is touched; enrolments can be cleared with
        /// deleteAll_Inscritos and session dates with delete_Date.
        /// </summary>
        public bool baja_Curso(int nCursoId)
        {
            try
            {
                if (Connect())
                {
                    string query = "DELETE FROM Curso where PK_Curso=" + nCursoId.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
        }

        /// <summary>
        /// Maps the current reader row to a CInscripcion by column name, so it works both on plain
        /// Inscripcion rows and on the Inscripcion–Profesional joins in this class. PK_Inscripcion
        /// is read without a null check and must be present. The other columns leave their defaults
        /// when NULL.
        /// </summary>
        public CInscripcion getObj_Inscripcion(SqlDataReader myReader)
        {
            CInscripcion myObject = new CInscripcion();
            myObject.m_nPK_Inscripcion = myReader.GetInt32(myReader.GetOrdinal("PK_Inscripcion"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesional")))
                myObject.m_nFK_Profesional = myReader.GetInt32(myReader.GetOrdinal("FK_Profesional"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Curso")))
                myObject.m_nFK_Curso = myReader.GetInt32(myReader.GetOrdinal("FK_Curso"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Asistencia")))
                myObject.m_basistencia = myReader.GetBoolean(myReader.GetOrdinal("Asistencia"));
            if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
                myObject.m_dtFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));
            return myObject;
        }

        /// <summary>
        /// Lists enrolments joined to their professional, for one course or for all courses when
        /// nCursoId is 0 or negative. Each entry is a CInscripcion whose m_CProfesional is built
        /// from the same joined row by getObj_Profesional, so no second query is needed.
        /// </summary>
        public ArrayList get_Inscritos(int nCursoId)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion as i, Profesional as p Where p.PK_Profesional=i.FK_Profesional";
                    if (nCursoId > 0)
                        query += " And i.FK_Curso=" + nCursoId.ToString();

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        CInscripcion obj = getObj_Inscripcion(myReader);
                        obj.m_CProfesional = getObj_Profesional(myReader);
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                    {
                        return newA;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Returns the first enrolment matching whichever of the three keys are positive; a zero or
        /// negative key adds no condition. With all three at 0 the query has no filter at all. The
        /// result identifies a specific enrolment only when at least one key is given.
        /// </summary>
        public CInscripcion get_Inscripcion(int nInscripcionId, int nProfesionalId, int nCursoId)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion Where 1=1";
                    if (nInscripcionId > 0)
                        query += " and PK_Inscripcion=" + nInscripcionId.ToString();
                    if (nProfesionalId > 0)
                        query += " and FK_Profesional=" + nProfesionalId.ToString();
                    if (nCursoId > 0)
                        query += " and FK_Curso=" + nCursoId.ToString();

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (!myReader.Read())
                    {
                        myReader.Close();
                        DisConnect();
                        return null;
                    }
                    else
                    {
                        CInscripcion obj = getObj_Inscripcion(myReader);
                        myReader.Close();
                        DisConnect();
                        return obj;
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Looks up an enrolment by professional and/or course key only. With both positive, this
        /// finds that professional's enrolment in that course, and the first row wins if there are
        /// several.
        /// </summary>
        public CInscripcion get_Inscripcion(int nProfesionalId, int nCursoId)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion Where 1=1";
                    if (nProfesionalId > 0)
                        query += " and FK_Profesional=" + nProfesionalId.ToString();
                    if (nCursoId > 0)
                        query += " and FK_Curso=" + nCursoId.ToString();

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    if (!myReader.Read())
                    {
                        myReader.Close();
                        DisConnect();
                        return null;
                    }
                    else
                    {
                        CInscripcion obj = getObj_Inscripcion(myReader);
                        myReader.Close();
                        DisConnect();
                        return obj;
                    }
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Returns one page of enrolled professionals matching the filters. The entries are
        /// CProfesional objects from getObj_Profesional, not CInscripcion. Every matching row is
        /// read in Apellido_1 order and only the requested page is kept.
        /// </summary>
        public ArrayList getAll_Inscritos(int totalFilas, int pagina, int idCurso, bool NoAsistido, bool Asistido, string nombreAbs, string Nombre, string Ap1, string Ap2, string MailPers, string MailProf, bool NoMostrarInvitados, string Nick)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion as i, Profesional as p Where p.PK_Profesional = i.FK_Profesional";
                    if (idCurso > 0)
                        query += " And i.FK_Curso='" + idCurso.ToString() + "'";
                    // Name and mail texts are OR-combined inside a group seeded with 1=2. That
                    // false term lets each real condition be appended as ' Or ...'. With Nick 'ab'
                    // and Ap1 'cd' the group is '(1=2 Or Nick like ... Or Apellido_1 like ...)',
                    // so a row matching either field passes.
                    if (Nick.Trim() != "" || Nombre.Trim() != "" || Ap1.Trim() != "" || Ap2.Trim() != "" || MailPers.Trim() != "" || MailProf.Trim() != "")
                    {
                        query += " And (1=2 ";
                        if (Nick.Trim() != "")
                            query += " Or Nick like '%' + @Nick + '%'";
                        if (Nombre.Trim() != "")
                            query += " Or Nombre like '%' + @Nombre + '%'";
                        if (Ap1.Trim() != "")
                            query += " Or Apellido_1 like '%' + @Ap1 + '%'";
                        if (Ap2.Trim() != "")
                            query += " Or Apellido_2 like '%' + @Ap2 + '%'";
                        if (MailPers.Trim() != "")
                            query += " Or Email like '%' + @MailPers + '%'";
                        if (MailProf.Trim() != "")
                            query += " Or Email like '%' + @MailProf + '%'";
                        query += " )";
                    }
                    // Same both-or-neither rule as the course flags: only a single true attendance
                    // flag adds an Asistencia condition.
                    if ((NoAsistido && Asistido) || (!NoAsistido && !Asistido))
                        query += "";
                    else
                    {
                        if (Asistido)
                            query += " And Asistencia=1";
                        if (NoAsistido)
                            query += " And Asistencia=0";
                    }
                    // When set, rows whose FK_Rol is 1 are dropped.
                    if (NoMostrarInvitados)
                        query += " And FK_Rol<>1";
                    // The mail texts are applied again as AND conditions after the OR group. Once
                    // a mail text is given, every returned row must match it, or either text when
                    // both are given, whatever the name fields matched.
                    if (MailPers.Trim() != "" && MailProf.Trim() != "")
                        query += " And ( Email like '%' + @MailPers + '%' Or Email like '%' + @MailProf + '%')";
                    else
                    {
                        if (MailPers.Trim() != "")
                            query += " And Email like '%' + @MailPers + '%'";
                        if (MailProf.Trim() != "")
                            query += " And Email like '%' + @MailProf + '%'";
                    }
                    // Keeps professionals linked through Profesional_Abs to any Abs whose
                    // NombreAbs contains the text.
                    if (nombreAbs.Trim() != "")
                        query += " And PK_Profesional in (Select FK_Profesional from Profesional_Abs where FK_Abs in (Select PK_Abs from Abs where NombreAbs like '%' + @NombreAbs + '%'))";
                    query += " Order by p.Apellido_1";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // All seven parameters are attached even when their clause was not added. The
                    // values are trimmed to agree with the Trim() checks used to build the text.
                    myCommand.Parameters.AddWithValue("@Nick", Nick.Trim());
                    myCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim());
                    myCommand.Parameters.AddWithValue("@Ap1", Ap1.Trim());
                    myCommand.Parameters.AddWithValue("@Ap2", Ap2.Trim());
                    myCommand.Parameters.AddWithValue("@MailPers", MailPers.Trim());
                    myCommand.Parameters.AddWithValue("@MailProf", MailProf.Trim());
                    myCommand.Parameters.AddWithValue("@NombreAbs", nombreAbs.Trim());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    // Page bounds are 1-based row positions. With totalFilas 20 and pagina 3, fi =
                    // 60 - 20 + 1 = 41 and ff = 60, so rows 41 to 60 are kept. With pagina 0, ff
                    // is 0 and no row qualifies, and a page past the end also yields null.
                    int fi = (pagina * totalFilas) - totalFilas + 1, ff = pagina * totalFilas;
                    int i = 1;
                    while (myReader.Read())
                    {
                        if (i >= fi && i <= ff)
                            newA.Add(getObj_Profesional(myReader));
                        i++;
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                    {
                        return newA;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Unpaged enrolment search returning CInscripcion entries with m_CProfesional attached.
        /// One NombreProf text is matched against Nick, Nombre, both surnames and Email in a single
        /// OR group, so a row qualifies if any of those fields contains it.
        /// </summary>
        public ArrayList getAll_Inscritos(int idCurso, bool NoAsistido, bool Asistido, string nombreAbs, string NombreProf)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion as i, Profesional as p Where p.PK_Profesional = i.FK_Profesional";
                    if (idCurso > 0)
                        query += " And i.FK_Curso='" + idCurso.ToString() + "'";
                    if (NombreProf.Trim() != "")
                    {
                        query += " And (1=2 ";
                        query += " Or Nick like '%' + @NombreProf + '%'";
                        query += " Or Nombre like '%' + @NombreProf + '%'";
                        query += " Or Apellido_1 like '%' + @NombreProf + '%'";
                        query += " Or Apellido_2 like '%' + @NombreProf + '%'";
                        query += " Or Email like '%' + @NombreProf + '%'";
                        query += " Or Email like '%' + @NombreProf + '%'";
                        query += " )";
                    }

                    // Same both-or-neither attendance rule as the paged overload.
                    if ((NoAsistido && Asistido) || (!NoAsistido && !Asistido))
                        query += "";
                    else
                    {
                        if (Asistido)
                            query += " And Asistencia=1";
                        if (NoAsistido)
                            query += " And Asistencia=0";
                    }

                    if (nombreAbs.Trim() != "")
                        query += " And PK_Profesional in (Select FK_Profesional from Profesional_Abs where FK_Abs in (Select PK_Abs from Abs where NombreAbs like '%' + @NombreAbs + '%'))";
                    query += " Order by p.Apellido_1";

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.Parameters.AddWithValue("@NombreProf", NombreProf.Trim());
                    myCommand.Parameters.AddWithValue("@NombreAbs", nombreAbs.Trim());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        CInscripcion obj = getObj_Inscripcion(myReader);
                        obj.m_CProfesional = getObj_Profesional(myReader);
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                    {
                        return newA;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        public ArrayList getAll_Inscritos(int idCurso, string arrayItems)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion as i, Profesional as p Where p.PK_Profesional = i.FK_Profesional";
                    // Unlike the other overloads, the course condition is added for any idCurso,
                    // including 0 or negative values.
                    query += " And i.FK_Curso=" + idCurso.ToString() + " And (1=2 ";

                    List<SqlParameter> parametros = new List<SqlParameter>();
                    if (arrayItems.Length > 0)
                    {
                        char[] delimitador = { ';' };
                        string[] arrAux = arrayItems.Split(delimitador);
                        for (int i = 0; i < arrAux.Length; i++)
                            if (arrAux[i] != "")
                            {
                                query += " Or FK_Profesional=@Item" + i.ToString();
                                parametros.Add(new SqlParameter("@Item" + i.ToString(), arrAux[i]));
                            }
                    }
                    query += ")";

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // The parameter list was filled in the same loop that wrote the placeholders,
                    // so each name matches its value.
                    myCommand.Parameters.AddRange(parametros.ToArray());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        CInscripcion obj = getObj_Inscripcion(myReader);
                        obj.m_CProfesional = getObj_Profesional(myReader);
                        newA.Add(obj);
                    }
                    myReader.Close();
                    DisConnect();
                    if (newA.Count > 0)
                    {
                        return newA;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                DisConnect();
                return null;
            }
        }

        /// <summary>
        /// Counts rows for the same filters as the paged getAll_Inscritos by reading and mapping
        /// every match. The two query builders must stay identical, or page totals and page
        /// contents will disagree. Returns -1 on connection or query failure.
        /// </summary>
        public int getAll_InscritosCount(int idCurso, bool NoAsistido, bool Asistido, string nombreAbs, string Nombre, string Ap1, string Ap2, string MailPers, string MailProf, bool NoMostrarInvitados, string Nick)
        {
            try
            {
                if (Connect())
                {
                    string query = "SELECT * FROM Inscripcion as i, Profesional as p Where p.PK_Profesional = i.FK_Profesional";
                    if (idCurso > 0)
                        query += " And i.FK_Curso='" + idCurso.ToString() + "'";
                    if (Nick.Trim() != "" || Nombre.Trim() != "" || Ap1.Trim() != "" || Ap2.Trim() != "" || MailPers.Trim() != "" || MailProf.Trim() != "")
                    {
                        query += " And (1=2 ";
                        if (Nick.Trim() != "")
                            query += " Or Nick like '%' + @Nick + '%'";
                        if (Nombre.Trim() != "")
                            query += " Or Nombre like '%' + @Nombre + '%'";
                        if (Ap1.Trim() != "")
                            query += " Or Apellido_1 like '%' + @Ap1 + '%'";
                        if (Ap2.Trim() != "")
                            query += " Or Apellido_2 like '%' + @Ap2 + '%'";
                        if (MailPers.Trim() != "")
                            query += " Or Email like '%' + @MailPers + '%'";
                        if (MailProf.Trim() != "")
                            query += " Or Email like '%' + @MailProf + '%'";
                        query += " )";
                    }
                    if ((NoAsistido && Asistido) || (!NoAsistido && !Asistido))
                        query += "";
                    else
                    {
                        if (Asistido)
                            query += " And Asistencia=1";
                        if (NoAsistido)
                            query += " And Asistencia=0";
                    }
                    if (NoMostrarInvitados)
                        query += " And FK_Rol<>1";
                    if (MailPers.Trim() != "" && MailProf.Trim() != "")
                        query += " And ( Email like '%' + @MailPers + '%' Or Email like '%' + @MailProf + '%')";
                    else
                    {
                        if (MailPers.Trim() != "")
                            query += " And Email like '%' + @MailPers + '%'";
                        if (MailProf.Trim() != "")
                            query += " And Email like '%' + @MailProf + '%'";
                    }
                    if (nombreAbs.Trim() != "")
                        query += " And PK_Profesional in (Select FK_Profesional from Profesional_Abs where FK_Abs in (Select PK_Abs from Abs where NombreAbs like '%' + @NombreAbs + '%'))";
                    query += " Order by p.Apellido_1";
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.Parameters.AddWithValue("@Nick", Nick.Trim());
                    myCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim());
                    myCommand.Parameters.AddWithValue("@Ap1", Ap1.Trim());
                    myCommand.Parameters.AddWithValue("@Ap2", Ap2.Trim());
                    myCommand.Parameters.AddWithValue("@MailPers", MailPers.Trim());
                    myCommand.Parameters.AddWithValue("@MailProf", MailProf.Trim());
                    myCommand.Parameters.AddWithValue("@NombreAbs", nombreAbs.Trim());
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    ArrayList newA = new ArrayList();
                    while (myReader.Read())
                    {
                        newA.Add(getObj_Profesional(myReader));
                    }
                    myReader.Close();
                    DisConnect();
                    return newA.Count;
                }
                else
                    return -1;
            }
            catch (Exception ex)
            {
                DisConnect();
                return -1;
            }
        }

        /// <summary>
        /// Writes the instance's course fields back to the Curso row keyed by m_nPK_Curso. Nombre,
        /// Activo, Actividad_Relevante and Inscripciones are always written. Blank text fields, a
        /// Plazas of 0 or less, and unset dates are left out, so they keep their stored values
        /// rather than being cleared. Returns false when Connect fails or the update throws.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (Connect())
                {
                    string auxQuery = "Nombre=@Nombre";
                    if (m_sContenido.Trim() != "")
                        auxQuery += ", Contenido=@Contenido";
                    if (m_sHorario.Trim() != "")
                        auxQuery += ", Horario=@Horario";
                    if (m_sNotas.Trim() != "")
                        auxQuery += ", Notas=@Notas";
                    if (m_sLugar.Trim() != "")
                        auxQuery += ", Lugar=@Lugar";
                    if (m_sDocente.Trim() != "")
                        auxQuery += ", Docente=@Docente";
                    // Turning enrolment off also sets both enrolment dates to NULL, while turning
                    // it on writes only the dates that are set. Dates go into the SQL as
                    // short-date text in quoted literals, so the server must read them in the
                    // order the current culture produces.
                    if (m_bInscripciones)
                    {
                        auxQuery += ", Inscripciones=1";
                        // A date whose short-date text is 01/01/0001, which a default DateTime
                        // gives in day/month/year cultures, counts as unset and is not written.
                        if (m_dInicio_Inscripciones.ToShortDateString() != "01/01/0001")
                            auxQuery += ", Inicio_Inscripciones='" + m_dInicio_Inscripciones.ToShortDateString() + "'";
                        if (m_dFin_Inscripciones.ToShortDateString() != "01/01/0001")
                            auxQuery += ", Fin_Inscripciones='" + m_dFin_Inscripciones.ToShortDateString() + "'";
                    }
                    else
                        auxQuery += ", Inscripciones=0, Inicio_Inscripciones=NULL, Fin_Inscripciones=NULL";
                    if (m_nPlazas > 0)
                        auxQuery += ", Plazas=" + m_nPlazas;
                    if (m_bActivo)
                        auxQuery += ", Activo=1";
                    else
                        auxQuery += ", Activo=0";
                    if (m_bActividad_Relevante)
                        auxQuery += ", Actividad_Relevante=1";
                    else
                        auxQuery += ", Actividad_Relevante=0";

                    if (m_dInicio.ToShortDateString() != "01/01/0001")
                        auxQuery += ", Inicio='" + m_dInicio.ToShortDateString() + "'";
                    if (m_dFin.ToShortDateString() != "01/01/0001")
                        auxQuery += ", Fin='" + m_dFin.ToShortDateString() + "'";

                    // m_nPK_Curso is -1 until a course is loaded. Save on a fresh instance
                    // therefore matches no row, yet still returns true because the statement ran.
                    string query = "Update Curso set " + auxQuery + " Where PK_Curso=" + m_nPK_Curso.ToString();

                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    // Apostrophes are stored as ´ in every text column, which get_Curso's
                    // apostrophe handling depends on. All six parameters are attached even when
                    // their column was not added.
                    myCommand.Parameters.AddWithValue("@Nombre", m_sNombre.Replace("'", "´").Trim());
                    myCommand.Parameters.AddWithValue("@Contenido", m_sContenido.Replace("'", "´").Trim());
                    myCommand.Parameters.AddWithValue("@Horario", m_sHorario.Replace("'", "´").Trim());
                    myCommand.Parameters.AddWithValue("@Notas", m_sNotas.Replace("'", "´").Trim());
                    myCommand.Parameters.AddWithValue("@Lugar", m_sLugar.Replace("'", "´").Trim());
                    myCommand.Parameters.AddWithValue("@Docente", m_sDocente.Replace("'", "´").Trim());
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
            // Reached only when Connect returns false, because both other paths return inside the
            // try or the catch.
            return false;
        }

        /// <summary>
        /// Adds a session date for the current course unless exist_FechaCurso already finds one on
        /// that day, so calling it twice with the same date inserts one row. Returns false when the
        /// date exists, when the existence check fails (it reports true then), when Connect fails,
        /// or on error.
        /// </summary>
        public bool NewDate(DateTime fecha)
        {
            try
            {
                if (!exist_FechaCurso(fecha))
                {
                    if (Connect())
                    {
                        string aux = m_nPK_Curso.ToString();
                        aux += ", '" + fecha.ToShortDateString() + "'";
                        string query = "Insert into Fecha_Curso (FK_Curso, Fecha) Values(" + aux + ")";
                        SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                        myCommand.ExecuteNonQuery();
                        DisConnect();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
            return false;
        }

        /// <summary>
        /// Removes one session by its own PK_Fecha_Curso key, not by course and date. True means
        /// the statement ran, even if no row matched.
        /// </summary>
        public bool delete_Date(int nIdFechaCurso)
        {
            try
            {
                if (Connect())
                {
                    string query = "DELETE FROM Fecha_Curso where PK_Fecha_Curso=" + nIdFechaCurso.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
        }

        /// <summary>
        /// Instance shortcuts from here on pass m_nPK_Curso to the general methods. With the
        /// default -1, filters that require a positive key drop the course condition, so
        /// getAll_FechasCurso returns the dates of all courses.
        /// </summary>
        public ArrayList getAll_FechasCurso(string Orden)
        {
            return getAll_FechasCurso(m_nPK_Curso, Orden);
        }

        public bool exist_FechaCurso(DateTime fecha)
        {
            return exist_FechaCurso(m_nPK_Curso, fecha);
        }

        /// <summary>
        /// Forwards to get_Inscritos, so each entry carries its professional in m_CProfesional.
        /// </summary>
        public ArrayList getAll_Inscritos()
        {
            return get_Inscritos(m_nPK_Curso);
        }

        public ArrayList getAll_Inscritos(bool NoAsistido, bool Asistido, string nombreAbs, string NombreProf)
        {
            return getAll_Inscritos(m_nPK_Curso, NoAsistido, Asistido, nombreAbs, NombreProf);
        }

        /// <summary>
        /// Default count: with NoAsistido false and Asistido true only Asistencia=1 rows count,
        /// FK_Rol 1 is excluded, and no text filter is applied.
        /// </summary>
        public int getAll_InscritosCount()
        {
            return getAll_InscritosCount(m_nPK_Curso, false, true, "", "", "", "", "", "", true, "");
        }

        public int getAll_InscritosCount(bool NoAsistido, bool Asistido, string nombreAbs, string Nombre, string Ap1, string Ap2, string MailPers, string MailProf, bool NoMostrarInvitados, string Nick)
        {
            return getAll_InscritosCount(m_nPK_Curso, NoAsistido, Asistido, nombreAbs, Nombre, Ap1, Ap2, MailPers, MailProf, NoMostrarInvitados, Nick);
        }

        public CItem get_ItemPrincipal()
        {
            return get_ItemPrincipal(m_nPK_Curso);
        }

        /// <summary>
        /// The remaining positions of the ten-argument getAll_Items are filled with -1, empty
        /// strings and true. Only the course key and the two permission flags come from the caller.
        /// </summary>
        public ArrayList getAll_Items(bool sinPermiso, bool conPermiso)
        {
            return getAll_Items(-1, m_nPK_Curso, -1, "", "", true, -1, true, sinPermiso, conPermiso);
        }

        /// <summary>
        /// Sets Asistencia to 0 for this professional in the current course; alta_Asistencia below
        /// sets it to 1. Both return true whenever the UPDATE runs, even if the professional is not
        /// enrolled.
        /// </summary>
        public bool baja_Asistencia(int idProf)
        {
            try
            {
                if (Connect())
                {
                    string query = "UPDATE Inscripcion set Asistencia = 0 where FK_Curso=" + m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
        }

        public bool alta_Asistencia(int idProf)
        {
            try
            {
                if (Connect())
                {
                    string query = "UPDATE Inscripcion set Asistencia = 1 where FK_Curso=" + m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
        }

        /// <summary>
        /// Deletes every enrolment of the current course. With m_nPK_Curso still -1 it only matches
        /// rows whose FK_Curso is -1, not the whole table.
        /// </summary>
        public bool deleteAll_Inscritos()
        {
            try
            {
                if (Connect())
                {
                    string query = "DELETE FROM Inscripcion where FK_Curso=" + m_nPK_Curso.ToString();
                    SqlCommand myCommand = new SqlCommand(query, m_sqlConn);
                    myCommand.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                DisConnect();
                return false;
            }
        }
    }
