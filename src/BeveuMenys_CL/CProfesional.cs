/*
 * Represents one Profesional row and writes it back to SQL Server. save rewrites the row's fields,
 * save_Password and new_Password replace the encrypted Pw column, and registrarAcceso logs a
 * visit. Each database method opens the shared iface connection, runs one hand-built command keyed
 * by m_nPK_Profesional, closes the connection, and turns any exception into a false, empty or null
 * result. setCentresLists fills the three list fields by reading Relacion ids through the getLista
 * methods and turning them into HTML links with addHtmlCode, so it has to run before save if the
 * stored lists should be current.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using System.Text;


namespace BeveuMenys_CL
{
    /// <summary>
    /// Fields are public and filled by callers or CInterface; m_nPK_Profesional must hold the row's
    /// real key before any save or lookup, because it is placed in every WHERE clause.
    /// </summary>
    public class CProfesional
    {

        /********************
         * 	 * MÉTODO: new_Password
         * 	 * USO: Actualiza el password de un usuario,
         * 	 * autogenerando una nueva password
         * 	 * en 'devolución'
         *********************/
        public string new_Password() 
        {
            try
            {
                // A Guid string is 36 characters, so Substring(31) keeps its last 5 characters,
                // which are hex digits from the final group; for example ...-3f2a9c41b7e0 gives
                // 1b7e0.
                string sPassword = Guid.NewGuid().ToString();
                sPassword = sPassword.Substring(sPassword.Length - 5);
                if (iface.Connect())
                {
                    // Only the encrypted text goes into Pw, while the plain five characters are
                    // what the method returns.
                    string sql = "Update Profesional set Pw='" + MinoLor.Criptografia.AlgoritmoRijndael.EncriptaDato(sPassword) + "' Where PK_Profesional=" + m_nPK_Profesional.ToString();
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    oCmd.ExecuteNonQuery();
                    iface.DisConnect();

                    // The affected row count is not read, so a key with no matching row still
                    // returns a password.
                    return sPassword;
                }
                // An empty string signals both a failed connect and, through the catch, a failed
                // update, so callers test for "".
                return "";
            }
            catch (Exception)
            {
                iface.DisConnect();
                return "";
            }
        }

        
        /********************
         * 	 * MÉTODO: save
         * 	 * USO: Salva un objeto Profesional (profesional existente)
         *********************/
        public bool save() 
        {
            try
            {
                if (iface.Connect())
                {
                    // Nombre is always written; each text value is trimmed and its apostrophes
                    // become ´ so that it cannot close the quoted SQL literal, e.g. O'Neil is
                    // stored as O´Neil.
                    string sqlUpdate = "Nombre='" + m_sNombre.Trim().Replace("'", "´") + "'";
                    // Surnames, phone, email, photo, notes and the three lists are overwritten
                    // with a single space when empty, so clearing them in the object clears them
                    // in the row.
                    if (m_sApellido_1.Trim() != "") sqlUpdate = sqlUpdate + ", Apellido_1='" + m_sApellido_1.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Apellido_1=' '";
                    if (m_sApellido_2.Trim() != "") sqlUpdate = sqlUpdate + ", Apellido_2='" + m_sApellido_2.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Apellido_2=' '";
                    // Nick, Dni, Usuario and Sexo are left out of the SET clause when empty, so an
                    // empty field keeps whatever the row already holds.
                    if (m_sNick.Trim() != "") sqlUpdate = sqlUpdate + ", Nick='" + m_sNick.Trim().Replace("'", "´") + "'";
                    if (m_sDni.Trim() != "") sqlUpdate = sqlUpdate + ", Dni='" + m_sDni.Trim().Replace("'", "´") + "'";
                    if (m_sUsuario.Trim() != "") sqlUpdate = sqlUpdate + ", Usuario='" + m_sUsuario.Trim().Replace("'", "´") + "'";
                    if (m_sSexo.Trim() != "") sqlUpdate = sqlUpdate + ", Sexo='" + m_sSexo.Trim().Replace("'", "´") + "'";
                    // Foreign keys are only written when above zero; the default -1 leaves the
                    // stored role and profession unchanged.
                    if (m_nFK_Rol > 0) sqlUpdate = sqlUpdate + ", FK_Rol=" + m_nFK_Rol.ToString();
                    if (m_nFK_Profesion > 0) sqlUpdate = sqlUpdate + ", FK_Profesion=" + m_nFK_Profesion.ToString();
                    // An unassigned DateTime is 1 January of year 1; when its short date text
                    // reads 01/01/0001 the column is set to NULL, otherwise the culture's short
                    // date text is sent as a quoted literal that SQL Server must parse.
                    if (m_dFechaNacimiento.ToShortDateString() != "01/01/0001") sqlUpdate = sqlUpdate + ", FechaNacimiento='" + m_dFechaNacimiento.ToShortDateString() + "'"; else sqlUpdate = sqlUpdate + ", FechaNacimiento=NULL";
                    if (m_dFechaAp.ToShortDateString() != "01/01/0001") sqlUpdate = sqlUpdate + ", FechaAp='" + m_dFechaAp.ToShortDateString() + "'"; else sqlUpdate = sqlUpdate + ", FechaAp=NULL";
                    // Telefono and Email are tested before trimming, so a value made only of
                    // spaces passes the test and is stored as ''.
                    if (m_sTelefono != "") sqlUpdate = sqlUpdate + ", Telefono='" + m_sTelefono.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Telefono=' '";
                    if (m_sEmail != "") sqlUpdate = sqlUpdate + ", Email='" + m_sEmail.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Email=' '";
                    if (m_sFoto.Trim() != "") sqlUpdate = sqlUpdate + ", Foto='" + m_sFoto.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Foto=' '";
                    if (m_sObservacions.Trim() != "") sqlUpdate = sqlUpdate + ", Observacions='" + m_sObservacions.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", Observacions=' '";
                    
                    // Flags are always written, as 1 or 0.
                    if (m_bActivo) sqlUpdate = sqlUpdate + ", Activo=1"; else sqlUpdate = sqlUpdate + ", Activo=0";
                    if (m_bExterno) sqlUpdate = sqlUpdate + ", Externo=1"; else sqlUpdate = sqlUpdate + ", Externo=0";
                    if (m_bAntiguo) sqlUpdate = sqlUpdate + ", Antiguo=1"; else sqlUpdate = sqlUpdate + ", Antiguo=0";
                    if (m_bTipoCas) sqlUpdate = sqlUpdate + ", TipoCas=1"; else sqlUpdate = sqlUpdate + ", TipoCas=0";

                    // These columns receive the HTML built by setCentresLists, not the raw id
                    // lists.
                    if (m_slistaAbs.Trim() != "") sqlUpdate = sqlUpdate + ", listaAbs='" + m_slistaAbs.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", listaAbs=' '";
                    if (m_slistaCaps.Trim() != "") sqlUpdate = sqlUpdate + ", listaCaps='" + m_slistaCaps.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", listaCaps=' '";
                    if (m_slistaCas.Trim() != "") sqlUpdate = sqlUpdate + ", listaCas='" + m_slistaCas.Trim().Replace("'", "´") + "'"; else sqlUpdate = sqlUpdate + ", listaCas=' '";

                    // AbsCaps is always written as the bare integer.
                    sqlUpdate = sqlUpdate + ", AbsCaps=" + m_iAbsCaps;

                    // Example: with only Nombre set to Ana and key 12, the command reads Update
                    // Profesional set Nombre='Ana', Apellido_1=' ', ... , AbsCaps=0 Where
                    // PK_Profesional=12.
                    string sql = "Update Profesional set " + sqlUpdate + " Where PK_Profesional=" + m_nPK_Profesional.ToString();
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    int resul = oCmd.ExecuteNonQuery();
                    iface.DisConnect();

                    // true means the command ran, not that a row changed; false means no
                    // connection or an exception.
                    return true;
                }
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
            return false;
        }


        /********************
         * 	 * MÉTODO: save_Password
         * 	 * USO: Actualiza la password del profesional
         *********************/
        public bool save_Password()
        {
            try
            {
                if (iface.Connect())
                {
                    // The trimmed m_sPw is encrypted before storing, so the object's field keeps
                    // the plain text while the column gets the cipher text.
                    string sqlUpdate = "Pw='" + MinoLor.Criptografia.AlgoritmoRijndael.EncriptaDato(m_sPw.Trim()) + "'";
                    string sql = "Update Profesional set " + sqlUpdate + " Where PK_Profesional=" + m_nPK_Profesional.ToString();
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    int resul = oCmd.ExecuteNonQuery();
                    iface.DisConnect();
                    // Returns true once the update runs, whatever the row count; a connect failure
                    // or an exception gives false.
                    return true;
                }
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
            return false;
        }

        /********************
         * 	 * MÉTODO: setCentresLists
         * 	 * USO: Build the string with the centres related to this professional
         *********************/
        public void setCentresLists()
        {
            // Each line issues one Relacion query and then one get_ lookup per returned id; the
            // type strings differ on purpose, as Relacion uses 'cap' while addHtmlCode tests
            // "caps".
            m_slistaAbs = addHtmlCode(getListaAbs(m_nPK_Profesional), "abs");
            m_slistaCaps = addHtmlCode(getListaCaps(m_nPK_Profesional), "caps");
            m_slistaCas = addHtmlCode(getListaCas(m_nPK_Profesional), "cas");

        }
        

        /********************
        * 	 * MÉTODO: addHtmlCode
        * 	 * USO: builds the string with the html code of the elements of the list
        *********************/
        public string addHtmlCode(string list, string tipus)
        {
            // A local CInterface does the lookups, hiding the iface field inside this method.
            CInterface iface = new CInterface();
            string newList = "";
            int numBuits = 0;

            // An empty list returns "" at once; an unknown tipus matches no case, so nothing is
            // appended and the result is also "".
            if (list != "")
            {
                // Ids are separated by '-' as the getLista methods build them; a piece that is not
                // an integer makes Convert.ToInt32 throw, and nothing in this method catches it.
                string[] arrayMenys = list.Split('-');
                for (int i = 0; i < arrayMenys.Length; i++)
                {
                    switch (tipus)
                    {
                        case "abs":
                            CAbs abs = iface.get_Abs(Convert.ToInt32(arrayMenys[i]), "");
                            if (abs != null)
                            {
                                // numBuits counts ids whose lookup returned null, so i - numBuits
                                // is the number of links already written and 0 marks the first,
                                // which gets no <br/>. Example: for "4-9-12" with 4 missing, i=0
                                // sets numBuits=1, i=1 gives 0 and writes no break, i=2 gives 1
                                // and prefixes <br/>.
                                if (i - numBuits == 0)
                                {
                                    // The id goes unchanged into the onclick handler of the client
                                    // script, while the name is HTML-encoded after its apostrophes
                                    // become ´ and it is trimmed.
                                    newList = newList + "<span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>";
                                }
                                else
                                {
                                    newList = newList + "<br/><span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>";
                                }
                            }
                            else
                            {
                                // A missing element adds no link but is counted, so the first link
                                // found still lacks a leading <br/>.
                                numBuits++;
                            } break;

                        case "caps":
                            CCap cap = iface.get_Cap(Convert.ToInt32(arrayMenys[i]), "");
                            if (cap != null)
                            {
                                if (i - numBuits == 0)
                                {
                                    newList = newList + "<span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>";
                                }
                                else
                                {
                                    newList = newList + "<br/><span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>";
                                }
                            }
                            else
                            {
                                numBuits++;
                            } break;

                        case "cas":
                            CCas cas = iface.get_Cas(Convert.ToInt32(arrayMenys[i]), "");
                            if (cas != null)
                            {
                                if (i - numBuits == 0)
                                {
                                    newList = newList + "<span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas.Replace("'", "´").Trim()) + "</span>";
                                }
                                else
                                {
                                    newList = newList + "<br/><span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + arrayMenys[i] + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas) + "</span>";
                                }
                            }
                            else
                            {
                                numBuits++;
                            } break;
                    }
                }
                return newList;
            }
            else
            {
                return "";
            }
        }      

          
        /********************
        * 	 * MÉTODO: getListaAbs
        * 	 * USO: Devuelve la lista cons los id de las abs con los que se relaciona el user
        *********************/
        public string getListaAbs(int PK_Profesional)
        {
            try
            {
                if (iface.Connect())
                {
                    // Relacion stores pairs in either order, so the query matches the professional
                    // as ElementoA or as ElementoB, with the other side typed 'abs'.
                    string sql = "select * from Relacion";
                    sql = sql + " Where	((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'abs')";
                    sql = sql + " OR	(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'abs'))";
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    SqlDataReader dr = oCmd.ExecuteReader();

                    ArrayList abss = new ArrayList();
                    string lista = "";
                    while (dr.Read())
                    {
                        // Ids are joined by '-' with no separator before the first; e.g. rows
                        // (ElementoA=7 profesional, ElementoB=3 abs) and (ElementoA=5 abs,
                        // ElementoB=7 profesional) give "3-5".
                        if (lista != "")
                        {
                            lista = lista + "-";
                        }
                        // Whichever side is typed 'abs' holds the wanted id.
                        if (dr.GetString(dr.GetOrdinal("tipoElementoA")) == "abs")
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoA")).ToString();
                        }
                        else
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoB")).ToString();
                        }
                    }
                    dr.Close();
                    iface.DisConnect();
                    // No rows, no connection or an exception all give "".
                    return lista;
                }
                return "";
            }
            catch (Exception)
            {
                iface.DisConnect();
                return "";
            }
        }


        /********************
        * 	 * MÉTODO: getListaCaps
        * 	 * USO: Devuelve la lista cons los id de las caps con los que se relaciona el user
        *********************/
        public string getListaCaps(int PK_Profesional)
        {
            try
            {
                if (iface.Connect())
                {
                    // Same shape as getListaAbs, but the related side is typed 'cap'.
                    string sql = "select * from Relacion";
                    sql = sql + " Where	((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cap')";
                    sql = sql + " OR	(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cap'))";
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    SqlDataReader dr = oCmd.ExecuteReader();

                    ArrayList caps = new ArrayList();
                    string lista = "";
                    while (dr.Read())
                    {
                        if (lista != "")
                        {
                            lista = lista + "-";
                        }
                        if (dr.GetString(dr.GetOrdinal("tipoElementoA")) == "cap")
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoA")).ToString();
                        }
                        else
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoB")).ToString();
                        }
                    }
                    dr.Close();
                    iface.DisConnect();
                    return lista;
                }
                return "";
            }
            catch (Exception)
            {
                iface.DisConnect();
                return "";
            }
        }


        /********************
         * MÉTODO: getListaCas
         * USO: Devuelve la lista de los id de las cass con los que se relaciona el user
         *********************/
        public string getListaCas(int PK_Profesional)
        {
            try
            {
                if (iface.Connect())
                {
                    // Same shape as getListaAbs, with the related side typed 'cas'.
                    string sql = "select * from Relacion";
                    sql = sql + " Where	((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cas')";
                    sql = sql + " OR	(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cas'))";
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    SqlDataReader dr = oCmd.ExecuteReader();

                    ArrayList caps = new ArrayList();
                    string lista = "";
                    while (dr.Read())
                    {
                        if (lista != "")
                        {
                            lista = lista + "-";
                        }
                        if (dr.GetString(dr.GetOrdinal("tipoElementoA")) == "cas")
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoA")).ToString();
                        }
                        else
                        {
                            lista = lista + dr.GetInt32(dr.GetOrdinal("ElementoB")).ToString();
                        }
                    }
                    dr.Close();
                    iface.DisConnect();
                    return lista;
                }
                return "";
            }
            catch (Exception)
            {
                iface.DisConnect();
                return "";
            }
        }


        /********************
        * 	 * MÉTODO: getAll_myCursos
        * 	 * USO: Devuelve todos los Cursos de un profesional.
        *********************/
        public ArrayList getAll_myCursos(string sNombreCurso)
        {
            try
            {
                if (iface.Connect())
                {
                    // Joining through Inscripcion keeps only courses this professional has an
                    // Inscripcion row for.
                    string sql = "SELECT * FROM Curso, Inscripcion, Profesional Where PK_Curso = Fk_Curso and PK_Profesional = Fk_Profesional and PK_Profesional=" + m_nPK_Profesional.ToString() + "";
                    // The optional name filter matches any course whose Nombre contains the
                    // trimmed text, with apostrophes turned to ´; results come newest Fecha first.
                    if (sNombreCurso != "") sql = sql + " and Curso.Nombre like '%" + sNombreCurso.Replace("'", "´").Trim() + "%'";
                    sql = sql + " Order by Fecha desc";

                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    SqlDataReader dr = oCmd.ExecuteReader();

                    ArrayList myCursos = new ArrayList();
                    while (dr.Read())
                    {
                        // Each row is turned into a course object by iface.getObj_Curso while the
                        // reader is still open.
                        myCursos.Add(iface.getObj_Curso(dr));
                    }
                    dr.Close();
                    iface.DisConnect();
                    // No matches give null rather than an empty list, as do a connect failure and
                    // an exception, so callers must test for null.
                    if (myCursos.Count > 0) return myCursos;
                    return null;
                }
                return null;
            }
            catch (Exception)
            {
                iface.DisConnect();
                return null;
            }
        }


        /********************
        * 	 * MÉTODO: get_myInscripcion
        * 	 * USO: devuelve la ficha de inscripcion del profesional en un curso
        *********************/
        public CInscripcion get_myInscripcion(int nCursoId)
        {
            return iface.get_Inscripcion(m_nPK_Profesional, nCursoId);
        }


        /********************
         * 	 * MÉTODO: get_Acceso
         * 	 * USO: devuelve la ficha de acceso del profesional
         *********************/
        public CAcceso_Profesional get_Acceso()
        {
            return iface.get_Acceso_Profesional(m_nPK_Profesional);
        }


        /********************
        * 	 * MÉTODO: registrarAcceso
        * 	 * USO: registra los accesos del profesional para poder contabilizarlos
        *********************/
        public void registrarAcceso(CAcceso_Profesional acceso)
        {
            try
            {
                if (iface.Connect())
                {
                    string campos = "FK_Profesional, Fecha, Ip, Navegador";
                    // The key is written into the SQL text while date, IP and browser go as
                    // parameters; Fecha is the server's local time at the moment of the call.
                    string values = m_nPK_Profesional.ToString() + ", @Fecha, @Ip , @Navegador";
                    string sql = "Insert into Acceso_Profesional (" + campos + " ) " + "Values(" + values + ")";
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    oCmd.Parameters.AddWithValue("@Fecha", DateTime.Now);
                    // A null acceso throws here; the catch only closes the connection, so a failed
                    // log leaves no trace for the caller.
                    oCmd.Parameters.AddWithValue("@Ip", acceso.m_sIp.ToString());
                    oCmd.Parameters.AddWithValue("@Navegador", acceso.m_sNavegador.ToString());
                    oCmd.ExecuteNonQuery();
                    iface.DisConnect();
                    return;
                }
            }
            catch (Exception)
            {
                iface.DisConnect();
            }
        }


        /********************
        * 	 * MÉTODO: getNum_Accesos
        * 	 * USO: devuelve el número total de accesos que tiene activo el profesional
        *********************/
        public int getNum_Accesos()
        {
            return iface.getNum_Accesos(m_nPK_Profesional);
        }


        /********************
        * 	 * MÉTODO: getAll_Pedidos
        * 	 * USO: Devuelve la lista de pedidos del profesional
        *********************/
        public ArrayList getAll_Pedidos()
        {
            return iface.getAll_Pedidos(m_nPK_Profesional);
        }


        /*********************
        * 	 * MÉTODO: add_Pedido
        * 	 * USO: Añade un pedido Nuevo
        *********************/
        public int add_Pedido(CPedido p, int estado)
        {
            // The order is stamped with this professional's key before it is stored, which changes
            // the object passed in.
            p.m_nFK_Profesional = m_nPK_Profesional;
            return iface.add_Pedido(p, estado);
        }


        /********************
        * 	 * MÉTODO: get_Pedido
        * 	 * USO: Devuelve un pedido
        *********************/
        public CPedido get_Pedido(int nPedidoId)
        {
            // Fetches by order id alone, so the result need not belong to this professional.
            return iface.get_Pedido(nPedidoId);
        }
        

        /// <summary>
        /// -1 until a key is loaded; every query and update in this class filters on it.
        /// </summary>
        public int m_nPK_Profesional = -1;
        public DateTime m_dtAlta_Profesional;
        /// <summary>
        /// -1 means unset; save writes FK_Profesion and FK_Rol only when they are above zero.
        /// </summary>
        public int m_nFK_Profesion = -1;
        public int m_nFK_Rol = -1;
        /// <summary>
        /// Default DateTime values mean unset and are saved as NULL.
        /// </summary>
        public DateTime m_dFechaNacimiento;
        public DateTime m_dFechaAp;
        /// <summary>
        /// Plain text; only save_Password encrypts it on the way to the database.
        /// </summary>
        public string m_sPw = "";
        public string m_sDni = "";
        public string m_sUsuario = "";
        public string m_sFoto = "";
        public string m_sNick = "";
        public string m_sSexo = "";
        public string m_sNombre = "";
        public string m_sApellido_1 = "";
        public string m_sApellido_2 = "";
        public string m_sEmail = "";
        public string m_sTelefono = "";
        public string m_sObservacions = "";
        /// <summary>
        /// New objects default to active and external; save always writes all four flags.
        /// </summary>
        public bool m_bActivo = true;
        public bool m_bExterno = true;
        public bool m_bAntiguo = false;
        public bool m_bTipoCas = false;
        /// <summary>
        /// HTML fragments built by setCentresLists and stored by save.
        /// </summary>
        public string m_slistaAbs = "";
        public string m_slistaCaps = "";
        public string m_slistaCas = "";
        /// <summary>
        /// Written unchanged to AbsCaps by save.
        /// </summary>
        public int m_iAbsCaps = 0;
        
        public string m_sSugerencias = "";
        public int m_nNumAccesos = -1;
        /// <summary>
        /// Shared by every database method here, and each of them calls Connect and DisConnect on
        /// it within the same call.
        /// </summary>
        public CInterface iface = new CInterface();
    }
}
