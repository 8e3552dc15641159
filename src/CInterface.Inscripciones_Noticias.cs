/*
 * Provides data access for course inscriptions and news items over a SQL Server connection, plus a
 * single-file zip helper and an ODBC connection pair. Each database method opens the shared
 * connection through Connect, builds SQL text, runs it, maps rows through a reader-to-object
 * helper and calls DisConnect before returning on the paths where Connect succeeded. The
 * inscription methods all filter by the m_nPK_Curso field, so that field must hold the current
 * course before they are called. Errors are swallowed and reported as sentinel values (false,
 * null, -1 or -2), and list queries return null rather than an empty list when nothing matches.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections;
using System.Text;
using Microsoft.Office.Interop.Excel;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public partial class CInterface
{
    #region Funcions_CInscripcion
    /// <summary>
    /// Deletes the professional's inscription in the current course (m_nPK_Curso). Returns true
    /// once the command runs, even if no row matched, and false when Connect fails or the command
    /// throws.
    /// </summary>
    public bool delete_Inscrito(int idProf)
    {
        try
        {
            if (Connect())
            {
                string sSql = "DELETE FROM Inscripcion where FK_Profesional=" + idProf.ToString() + " And FK_Curso=" + m_nPK_Curso.ToString(); ;

                SqlCommand myCommand = new SqlCommand(sSql, this.m_sqlConn);
                myCommand.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Looks up the professional's inscription in the current course and maps the first row through
    /// getObj_Inscripcion. Returns null when there is no row, when Connect fails or on any
    /// exception.
    /// </summary>
    public CInscripcion get_estadoAsistencia(int idProf)
    {
        try
        {
            if (Connect())
            {

                string sSql = "SELECT * FROM Inscripcion WHERE FK_Curso=" + m_nPK_Curso.ToString() + " and FK_Profesional=" + idProf.ToString();

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                if (myReader.Read())
                {
                    CInscripcion oInscripcion = getObj_Inscripcion(myReader);
                    myReader.Close();
                    DisConnect();

                    return oInscripcion;
                }
                else
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Registers the professional in the current course with asistencia 1 and the current local
    /// time as Fecha. exist_Inscrito runs first on its own connection, so a duplicate returns false
    /// without inserting. Because exist_Inscrito also answers true when it cannot query, a
    /// connection failure there returns false as well.
    /// </summary>
    public bool add_Inscripcion(int nProfesionalId)
    {
        try
        {
            if (!exist_Inscrito(nProfesionalId))
            {
                if (Connect())
                {
                    string sSql = "Insert into Inscripcion (asistencia, Fecha, FK_Profesional, FK_Curso) " +
                                                    "Values(1, @Fecha, " + nProfesionalId.ToString() + ", " + m_nPK_Curso.ToString() + ")";

                    SqlCommand myCommand = new SqlCommand(sSql, this.m_sqlConn);
                    // Fecha goes as a typed parameter, so its value does not depend on the
                    // culture's date text.
                    myCommand.Parameters.AddWithValue("@Fecha", DateTime.Now);
                    myCommand.ExecuteNonQuery();

                    DisConnect();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }
    /// <summary>
    /// Same insert as the bool overload, but returns the new inscription key. It returns -1 when
    /// the professional is already registered, Connect fails or the insert throws, -2 when reading
    /// the key fails, and 0 if the identity query yields NULL.
    /// </summary>
    public int add_Inscripcion(int nProfesionalId, bool Sergi)
    {

        try
        {
            if (!exist_Inscrito(nProfesionalId))
            {
                if (Connect())
                {
                    string sSql = "Insert into Inscripcion (asistencia, Fecha, FK_Profesional, FK_Curso) " +
                                                    "Values(1, @Fecha, " + nProfesionalId.ToString() + ", " + m_nPK_Curso.ToString() + ")";

                    SqlCommand myCommand = new SqlCommand(sSql, this.m_sqlConn);
                    myCommand.Parameters.AddWithValue("@Fecha", DateTime.Now);
                    myCommand.ExecuteNonQuery();


                    // @@IDENTITY runs on the same command and still-open connection, so it reports
                    // the last identity value generated in this session, here the row just
                    // inserted.
                    sSql = "select cast(@@IDENTITY as int)";

                    myCommand.CommandText = sSql;
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    int nPK = 0;
                    try
                    {
                        // The query yields one row, so nPK ends as that key, or stays 0 when the
                        // value is NULL.
                        while (myReader.Read())
                        {

                            if (!myReader.IsDBNull(0))
                            {
                                nPK = myReader.GetInt32(0);
                            }
                        }
                        myReader.Close();
                        DisConnect();
                        return nPK;
                    }
                    catch (Exception ex)
                    {
                        myReader.Close();
                        DisConnect();
                        return -2;
                    }


                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }


    }

    /// <summary>
    /// Reports whether the professional already has an inscription in the current course. It
    /// returns true when a row exists, and also when Connect fails or the query throws. Callers
    /// such as add_Inscripcion therefore treat an unreachable database as already registered and
    /// skip the insert.
    /// </summary>
    public bool exist_Inscrito(int nPK_ProfesionalId)
    {
        try
        {
            if (Connect())
            {
                string sSql = "Select * from Inscripcion Where FK_Curso=" + m_nPK_Curso.ToString() + " And FK_Profesional=" + nPK_ProfesionalId.ToString();
                SqlCommand myCommand = new SqlCommand(sSql, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read())
                {
                    myReader.Close();
                    DisConnect();
                    return true;
                }
                else
                {
                    myReader.Close();
                    DisConnect();
                    return false;
                }
            }

            // Reached only when Connect returned false; DisConnect is still called before
            // answering true.
            DisConnect();
            return true;
        }
        catch (Exception ex)
        {
            DisConnect();
            return true;
        }
    }
    #endregion//Funcions_CInscripcion

    #region Funcions_CNoticia
    /// <summary>
    /// Maps the current reader row to a CNoticia by column name. PK_Noticia is read without a NULL
    /// check, so the query must return it non-null. Every other column is copied only when not
    /// NULL; otherwise the field keeps the value a new CNoticia starts with. A query that lacks any
    /// of these columns makes GetOrdinal throw, and the calling methods turn that into a null
    /// result.
    /// </summary>
    private CNoticia getObj_Noticia(SqlDataReader myReader)
    {
        CNoticia oNoticia = new CNoticia();

        oNoticia.m_nPK_Noticia = myReader.GetInt32(myReader.GetOrdinal("PK_Noticia"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Tema"))) oNoticia.m_nFK_Tema = myReader.GetInt32(myReader.GetOrdinal("FK_Tema"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Posicion"))) oNoticia.m_nPosicion = myReader.GetInt32(myReader.GetOrdinal("Posicion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Titular"))) oNoticia.m_sTitular = myReader.GetString(myReader.GetOrdinal("Titular"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Descripcion"))) oNoticia.m_sDescripcion = myReader.GetString(myReader.GetOrdinal("Descripcion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Resumen"))) oNoticia.m_sResumen = myReader.GetString(myReader.GetOrdinal("Resumen"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("NombreFuente"))) oNoticia.m_sNombreFuente = myReader.GetString(myReader.GetOrdinal("NombreFuente"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("LinkFuente"))) oNoticia.m_sLinkFuente = myReader.GetString(myReader.GetOrdinal("LinkFuente"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Privada"))) oNoticia.m_bPrivada = myReader.GetBoolean(myReader.GetOrdinal("Privada"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Publica"))) oNoticia.m_bPublica = myReader.GetBoolean(myReader.GetOrdinal("Publica"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("TablonAnuncios"))) oNoticia.m_bTablonAnuncios = myReader.GetBoolean(myReader.GetOrdinal("TablonAnuncios"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("TAGS"))) oNoticia.m_sTAGS = myReader.GetString(myReader.GetOrdinal("TAGS"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FechaAlta"))) oNoticia.m_dFechaAlta = myReader.GetDateTime(myReader.GetOrdinal("FechaAlta"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FechaNoticia"))) oNoticia.m_dFechaNoticia = myReader.GetDateTime(myReader.GetOrdinal("FechaNoticia"));

        return oNoticia;
    }

    /// <summary>
    /// Filtered search over Noticia. Blank text filters are left out, and the date filter keeps
    /// only news dated after FechaNoticia. TablonAnuncios must equal tablonAnuncios exactly, and
    /// the privacy flags filter as described below. Results come back ordered, and null is returned
    /// when nothing matches, when Connect fails, or when any text argument is null, because Trim
    /// then throws inside the try.
    /// </summary>
    public ArrayList getAll_Noticias(string NombreFuente, string Titular, string Descripcion, string TAGS, DateTime FechaNoticia, bool privada, bool publica, bool tablonAnuncios)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT * FROM Noticia where 1=1";

                //Cerca avançada
                if (NombreFuente.Trim() != "" && Titular.Trim() != "" && Descripcion.Trim() != "" && TAGS.Trim() != "")
                {
                    // This branch is taken only when all four texts are non-blank. The three LIKE
                    // tests are then ORed inside "(1=2 ... )", so a row matches if any one of
                    // source name, headline or description contains its text. TAGS only decides
                    // the branch and adds no condition, and the inner blank checks always pass
                    // here.
                    sSql = sSql + " And (1=2 ";
                    if (NombreFuente.Trim() != "")
                        sSql = sSql + " Or NombreFuente like '%' + @NombreFuente + '%'";
                    if (Titular.Trim() != "")
                        sSql = sSql + " Or Titular like '%' + @Titular + '%'";
                    if (Descripcion.Trim() != "")
                        sSql = sSql + " Or Descripcion like '%' + @Descripcion + '%'";
                    sSql = sSql + " )";

                    // The date filter is skipped when the short-date text equals this literal,
                    // which is how default(DateTime) prints under a day/month/year or
                    // month/day/year culture. Otherwise the date is embedded as culture-formatted
                    // text for SQL Server to parse.
                    if (FechaNoticia.ToShortDateString() != "01/01/0001")
                        sSql = sSql + " And FechaNoticia > '" + FechaNoticia.ToShortDateString() + "'";

                    if (tablonAnuncios)
                        sSql = sSql + " and TablonAnuncios=1";
                    else
                        sSql = sSql + " and TablonAnuncios=0";

                    // When both privada and publica are true, no privacy filter is added.
                    // Otherwise each flag is forced to its exact value: privada=true with
                    // publica=false adds "Privada=1 and Publica=0", and both false requires both
                    // columns to be 0.
                    if (publica && privada) { }
                    else
                    {
                        if (privada) sSql = sSql + " and Privada=1";
                        else sSql = sSql + " and Privada=0";

                        if (publica) sSql = sSql + " and Publica=1";
                        else sSql = sSql + " and Publica=0";
                    }

                }
                else//Cerca normale
                {
                    // Normal search: every non-blank text must match (AND), each as a substring
                    // via LIKE with % on both sides.
                    if (NombreFuente.Trim() != "")
                        sSql = sSql + " And NombreFuente like '%' + @NombreFuente + '%'";
                    if (Titular.Trim() != "")
                        sSql = sSql + " And Titular like '%' + @Titular + '%'";
                    if (Descripcion.Trim() != "")
                        sSql = sSql + " And Descripcion like '%' + @Descripcion + '%'";

                    if (FechaNoticia.ToShortDateString() != "01/01/0001")
                        sSql = sSql + " And FechaNoticia > '" + FechaNoticia.ToShortDateString() + "'";

                    if (tablonAnuncios)
                        sSql = sSql + " and TablonAnuncios=1";
                    else
                        sSql = sSql + " and TablonAnuncios=0";

                    if (publica && privada) { }
                    else
                    {
                        if (privada) sSql = sSql + " and Privada=1";
                        else sSql = sSql + " and Privada=0";

                        if (publica) sSql = sSql + " and Publica=1";
                        else sSql = sSql + " and Publica=0";
                    }
                }
                // Lower Posicion values list first; within one position the newest news comes
                // first.
                sSql = sSql + " Order by Posicion asc, FechaNoticia desc";

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                // Each parameter is added every time, whether or not the built SQL refers to it.
                // Apostrophes are replaced by an acute accent before matching, so a search text
                // containing ' only finds stored text that uses ´ in its place.
                MyCommand.Parameters.AddWithValue("@NombreFuente", NombreFuente.Trim().Replace("'", "´"));
                MyCommand.Parameters.AddWithValue("@Titular", Titular.Trim().Replace("'", "´"));
                MyCommand.Parameters.AddWithValue("@Descripcion", Descripcion.Trim().Replace("'", "´"));
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    aArray.Add(oNoticia);
                }
                myReader.Close();
                DisConnect();
                // Callers get null, not an empty list, when no row matches.
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns news linked to a tag through Tag_Item and Item. The nested form "INNER JOIN Item
    /// INNER JOIN Noticia ON ... ON ..." joins Item to Noticia first, then joins that pair to
    /// Tag_Item. With idTag 0 or less every tagged news item is returned, and a news item appears
    /// once per matching tag link.
    /// </summary>
    public ArrayList getAll_Noticias(int idTag)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT Noticia.*, Tag.PK_Tag FROM Tag_Item INNER JOIN Tag ON Tag_Item.FK_Tag = Tag.PK_Tag INNER JOIN Item INNER JOIN Noticia ON Item.FK_Noticia = Noticia.PK_Noticia ON Tag_Item.FK_Item = Item.PK_Item ";

                // The tag condition is appended to the last ON clause, not to a WHERE. For inner
                // joins this filters rows the same way: idTag 5 keeps only links to tag 5.
                if (idTag > 0)
                    sSql = sSql + " and Tag.PK_Tag = " + idTag.ToString();




                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    aArray.Add(oNoticia);
                }
                myReader.Close();
                DisConnect();
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns up to total of the most recent news with TablonAnuncios=1, newest first. total is
    /// written straight into TOP, so 0 yields no rows and therefore null. A negative value makes
    /// SQL Server reject the query, which also returns null.
    /// </summary>
    public ArrayList get_NoticiasDestacadas(int total)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT top " + total + " * FROM Noticia where TablonAnuncios = 1 ORDER BY FechaNoticia desc";

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    aArray.Add(oNoticia);
                }
                myReader.Close();
                DisConnect();
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns every news row, newest FechaNoticia first, or null when the table is empty or the
    /// query fails.
    /// </summary>
    public ArrayList getAll_Noticias()
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT * FROM Noticia ORDER BY FechaNoticia desc";

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    aArray.Add(oNoticia);
                }
                myReader.Close();
                DisConnect();
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Fetches news whose keys appear in a semicolon-separated list, oldest FechaAlta first. Each
    /// piece is trimmed and parsed, and pieces that are empty or not integers are skipped. For "3;
    /// 7;x;" the condition becomes "(1=2 Or PK_Noticia=3 Or PK_Noticia=7)". With no valid key the
    /// condition stays "(1=2 )", which matches nothing, so null is returned. A null arrayItems
    /// throws on Length and also yields null.
    /// </summary>
    public ArrayList getAll_Noticias(string arrayItems)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT * FROM Noticia as n Where 1=1";

                sSql = sSql + " And (1=2 ";
                if (arrayItems.Length > 0)
                {
                    char[] arrayChar = { (char)';' };
                    string[] aArrayString = arrayItems.Split(arrayChar);
                    for (int i = 0; i < aArrayString.Length; i++)
                    {
                        int nId;
                        if (aArrayString[i] != "" && int.TryParse(aArrayString[i].Trim(), out nId))
                            sSql = sSql + " Or PK_Noticia=" + nId.ToString();
                    }
                }
                sSql = sSql + ")";

                sSql = sSql + " Order by FechaAlta";

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                    aArray.Add(getObj_Noticia(myReader));
                myReader.Close();
                DisConnect();
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns news linked to a theme through Tema_Item and Item, using the same privacy rule as
    /// the filtered search. An idTema of 0 or less skips the theme filter. The theme and privacy
    /// conditions are appended after the last ON clause and so become part of that join condition.
    /// A news item appears once per theme link it matches, and the results have no ORDER BY.
    /// </summary>
    public ArrayList getAll_NoticiasXTema(int idTema, bool privada, bool publica)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT Noticia.*, Tema.PK_Tema FROM Tema_Item INNER JOIN Tema ON Tema_Item.FK_Tema = Tema.PK_Tema INNER JOIN Item ON Tema_Item.FK_Item = dbo.Item.PK_Item INNER JOIN Noticia ON dbo.Item.FK_Noticia = Noticia.PK_Noticia";

                if (idTema > 0)
                    sSql = sSql + " and Tema.PK_Tema = " + idTema.ToString();

                if (publica && privada) { }
                else
                {
                    if (privada) sSql = sSql + " and Privada=1";
                    else sSql = sSql + " and Privada=0";

                    if (publica) sSql = sSql + " and Publica=1";
                    else sSql = sSql + " and Publica=0";
                }

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    aArray.Add(oNoticia);
                }
                myReader.Close();
                DisConnect();
                if (aArray.Count > 0)
                    return aArray;
                else return null;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Counts news whose TablonAnuncios equals novetat by reading and mapping every matching row
    /// and returning the list size. Unlike the list queries, it returns 0 when nothing matches and
    /// -1 when Connect fails or an error occurs.
    /// </summary>
    public int getAll_NoticiasCount(bool novetat)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT * FROM Noticia as n where 1=1";

                if (novetat)
                {
                    sSql = sSql + " and n.TablonAnuncios=1";
                }
                else
                {
                    sSql = sSql + " and n.TablonAnuncios=0";
                }

                sSql = sSql + " Order by n.pk_noticia";

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                ArrayList aArray = new ArrayList();
                while (myReader.Read())
                    aArray.Add(getObj_Noticia(myReader));
                myReader.Close();
                DisConnect();
                return aArray.Count;
            }
            else
            {
                return -1;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Loads one news item by key, or returns null when the key is missing, the connection fails or
    /// an error occurs.
    /// </summary>
    public CNoticia get_Noticia(int nNoticiaId)
    {
        try
        {
            if (Connect())
            {
                string sSql = "SELECT * FROM Noticia Where PK_Noticia=" + nNoticiaId.ToString();

                SqlCommand MyCommand = new SqlCommand(sSql, this.m_sqlConn);
                SqlDataReader myReader = MyCommand.ExecuteReader();

                if (myReader.Read())
                {
                    CNoticia oNoticia = getObj_Noticia(myReader);
                    myReader.Close();
                    DisConnect();
                    return oNoticia;
                }
                else
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Inserts a news item and returns its new key, with Posicion always stored as 1. It returns -1
    /// when Connect fails or the insert throws, including for a null text field whose Trim throws.
    /// It returns -2 when reading the key fails, and 0 if the identity comes back NULL.
    /// </summary>
    public int add_Noticia(CNoticia n)
    {
        try
        {
            if (Connect())
            {
                // Booleans become 0/1 literals for the flag columns; m_bPrivada true with
                // m_bPublica false gives "1,0".
                int nPrive = 0;
                int nPublic = 0;
                int nNovetat = 0;
                if (n.m_bPrivada) nPrive = 1;
                else nPrive = 0;
                if (n.m_bPublica) nPublic = 1;
                else nPublic = 0;
                if (n.m_bTablonAnuncios) nNovetat = 1;
                else nNovetat = 0;

                // FK_Tema, the flags and both dates are concatenated into the SQL, while the text
                // fields go as parameters. The dates use DateTime.ToString, so the text SQL Server
                // must parse follows the current culture.
                string sSql = "Insert into Noticia (Fk_Tema, Privada, Publica, tablonAnuncios, Titular, Descripcion, Resumen, NombreFuente, LinkFuente, TAGS, FechaAlta, FechaNoticia, Posicion) " +
                                                "Values(" + n.m_nFK_Tema.ToString() + "," + nPrive.ToString() + "," + nPublic.ToString() + "," + nNovetat.ToString() + ", @Titular, @Descripcion, @Resumen, @NombreFuente, @LinkFuente, @TAGS,'" + n.m_dFechaAlta.ToString() + "','" + n.m_dFechaNoticia.ToString() + "', 1)";

                SqlCommand myCommand = new SqlCommand(sSql, this.m_sqlConn);
                // Text fields are trimmed and apostrophes swapped for ´, so text stored by this
                // method contains no '.
                myCommand.Parameters.AddWithValue("@Titular", n.m_sTitular.Trim().Replace("'", "´"));
                myCommand.Parameters.AddWithValue("@Descripcion", n.m_sDescripcion.Trim().Replace("'", "´"));
                myCommand.Parameters.AddWithValue("@Resumen", n.m_sResumen.Trim().Replace("'", "´"));
                myCommand.Parameters.AddWithValue("@NombreFuente", n.m_sNombreFuente.Trim().Replace("'", "´"));
                myCommand.Parameters.AddWithValue("@LinkFuente", n.m_sLinkFuente.Trim().Replace("'", "´"));
                myCommand.Parameters.AddWithValue("@TAGS", n.m_sTAGS.Trim().Replace("'", "´"));
                myCommand.ExecuteNonQuery();
                // The parameters are cleared so the same command can run the identity query on the
                // still-open connection, keeping @@IDENTITY in this session.
                myCommand.Parameters.Clear();

                sSql = "select cast(@@IDENTITY as int)";

                myCommand.CommandText = sSql;
                SqlDataReader myReader = myCommand.ExecuteReader();
                int nPK = 0;
                try
                {
                    while (myReader.Read())
                    {

                        if (!myReader.IsDBNull(0))
                        {
                            nPK = myReader.GetInt32(0);
                        }
                    }
                    myReader.Close();
                    DisConnect();
                    return nPK;
                }
                catch (Exception ex)
                {
                    myReader.Close();
                    DisConnect();
                    return -2;
                }
            }
            else
            {
                return -1;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Deletes one news item by key. Returns true whenever the command runs, even if no row had
    /// that key.
    /// </summary>
    public bool remove_Noticia(int nNoticiaId)
    {
        try
        {
            if (Connect())
            {
                string sSql = "DELETE FROM Noticia WHERE PK_Noticia=" + nNoticiaId.ToString();

                SqlCommand myCommand = new SqlCommand(sSql, this.m_sqlConn);
                myCommand.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }
    #endregion//Funcions_CNoticia

    /// <summary>
    /// Comprimir un fitxer
    /// </summary>
    public void Comprimir(String directory, String myFile, String myFileZip)
    {
        // Writes the single file directory+myFile into a new zip at directory+myFileZip, replacing
        // any existing one. Both paths are plain concatenations, so directory must end with a
        // separator. Every error is swallowed and the method returns nothing, so a caller can only
        // detect failure by checking the zip itself.
        ZipOutputStream zipStream = null;
        try
        {
            string workingDirectory = directory;
            String filename = myFile;
            String nameZip = directory + myFileZip;


            // The old zip is deleted so File.Create starts a fresh archive.
            if (File.Exists(nameZip))
                File.Delete(nameZip);

            zipStream = new ZipOutputStream(File.Create(nameZip));

            //Aquest és el nivell de compressió. El nivell 9 és el màxim que es pot comprimir, però a més a més, és el que triga més temps a fer-ho.....
            zipStream.SetLevel(9);

            byte[] buffer = new byte[4096];

            // The entry name is the last backslash-separated piece of directory, then "\", then
            // the last piece of myFile. With directory "C:\data\" the last piece is empty, so
            // "report.xls" is stored as "\report.xls".
            List<String> workingDirectoryList = new List<String>(workingDirectory.Split("\\".ToCharArray()));
            List<String> filenameList = new List<String>(filename.Split("\\".ToCharArray()));

            ZipEntry entry = new ZipEntry(workingDirectoryList[workingDirectoryList.Count - 1] + "\\" + filenameList[filenameList.Count - 1]);
            entry.DateTime = System.DateTime.Now;
            zipStream.PutNextEntry(entry);

            FileStream fs = null;
            try
            {
                // Read returns 0 at end of file. The final Write of 0 bytes adds nothing, and the
                // loop then stops.
                fs = File.OpenRead(workingDirectory + filename);
                int sourceBytes = 1;
                while (sourceBytes > 0)
                {
                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                    zipStream.Write(buffer, 0, sourceBytes);


                }
            }
            catch (Exception exp)
            {
                // Read errors are discarded; the entry keeps whatever bytes were written before
                // the failure.
                String error = "";
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
        catch { }
        finally
        {
            // Finish writes the zip's central directory before Close. It runs even after an error,
            // so a partially written archive is still finished and closed.
            if (zipStream != null)
            {
                zipStream.Finish();
                zipStream.Close();
            }
        }
    }

    #region ODBC
    /// <summary>
    /// Opens a new ODBC connection from sConnString into m_sqlCon, separate from the m_sqlConn
    /// SqlConnection used above. Returns true only when the state is Open. On an exception,
    /// whatever m_sqlCon holds is closed and false is returned.
    /// </summary>
    public bool ConnectODBC()
    {
        try
        {
            this.m_sqlCon = new OdbcConnection(sConnString);
            this.m_sqlCon.Open();
            if (this.m_sqlCon.State == ConnectionState.Open)
                return true;
            else return false;
        }
        catch (Exception e)
        {
            if (this.m_sqlCon != null)
                this.m_sqlCon.Close();
            return false;
        }
    }

    /// <summary>
    /// Closes m_sqlCon and reports whether it reached Closed. Returns false if Close throws,
    /// including when m_sqlCon is null.
    /// </summary>
    public bool DisConnectODBC()
    {
        try
        {
            this.m_sqlCon.Close();
            if (this.m_sqlCon.State == ConnectionState.Closed)
                return true;
            else return false;
        }
        catch (Exception e)
        { return false; }
    }
    #endregion//ODBC
}
