/*
 * Reads and writes rows of the PrefsCoordCas, RegionSanitaria, Comarca, Municipio, Item and
 * Tema_Item tables through the shared SqlConnection m_sqlConn. Query methods go ahead only when
 * Connect() returns true, build a SQL string, run it with a SqlCommand and pass each row to a
 * getObj_ mapper that copies named columns into a new object. They then close the reader and call
 * DisConnect(). Any exception is caught, DisConnect() runs, and the method returns null, false or
 * -1. Item inserts run inside a transaction and read back the new identity before committing. Most
 * list queries return null for no rows, but getAll_Comarcas, getAll_Municipios and
 * getAll_Items_InfoUtil return an empty list.
 */
using System;
using System.Text;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;

public partial class CInterface
{
    /// <summary>
    /// Every command in this file is built on this one instance-wide connection, and each method
    /// brackets its use with Connect() and DisConnect(). That is why getLast_ItemGaleria
    /// disconnects before handing off to get_Item, which connects again on its own.
    /// </summary>
    public SqlConnection m_sqlConn = null;
    public OdbcConnection m_sqlCon = null;

    /// <summary>
    /// Copies the reader's current row into a new CCoordinacioCas, so the caller must already have
    /// called Read(). The row must carry all six named columns, or GetOrdinal throws. A NULL column
    /// is skipped and keeps the object's default. Column and field names differ: PK_PrefsCoord
    /// feeds m_nPK_CoordinacioCas, MostrarCas feeds m_nOpcioSeleccionada and TipusCoordinacioCas
    /// feeds m_nTipusCoordinacio.
    /// </summary>
    public CCoordinacioCas getObj_Prefs(SqlDataReader myReader)
    {
        CCoordinacioCas item = new CCoordinacioCas();
        if (!myReader.IsDBNull(myReader.GetOrdinal("PK_PrefsCoord"))) item.m_nPK_CoordinacioCas = myReader.GetInt32(myReader.GetOrdinal("PK_PrefsCoord"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("DarrerContacte"))) item.m_nDarrerContacte = myReader.GetInt32(myReader.GetOrdinal("DarrerContacte"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("NumeroHores"))) item.m_nNumeroHores = myReader.GetInt32(myReader.GetOrdinal("NumeroHores"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("MostrarCas"))) item.m_nOpcioSeleccionada = myReader.GetInt32(myReader.GetOrdinal("MostrarCas"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("TipusCoordinacioCas"))) item.m_nTipusCoordinacio = myReader.GetInt32(myReader.GetOrdinal("TipusCoordinacioCas"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Observacions"))) item.m_sObservacions = myReader.GetString(myReader.GetOrdinal("Observacions"));
        return item;
    }

    /// <summary>
    /// Loads every PrefsCoordCas row in whatever order the server returns them. Null comes back for
    /// an empty table, a failed Connect() or any exception, so callers cannot tell these cases
    /// apart from the return value.
    /// </summary>
    public ArrayList getAll_Prefs()
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM PrefsCoordCas";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList m_listaPrefs_Coordinacio = new ArrayList();
                // Each row is mapped as soon as it is read, because the reader exposes only the
                // current row.
                while (myReader.Read())
                {
                    CCoordinacioCas pref = getObj_Prefs(myReader);
                    m_listaPrefs_Coordinacio.Add(pref);
                }
                myReader.Close();
                DisConnect();
                if (m_listaPrefs_Coordinacio.Count > 0)
                    return m_listaPrefs_Coordinacio;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns the preference row with the highest PK_PrefsCoord by loading the whole table in
    /// ascending key order and taking the last list entry. Example: keys 3, 7 and 12 give a
    /// three-entry list, ultimo = 3 - 1 = 2, and the row with key 12 is returned. It returns null
    /// on an empty table, a failed Connect() or any error.
    /// </summary>
    public CCoordinacioCas getLast()
    {
        try
        {
            if (Connect())
            {
                // The ascending Order by is what makes the last list entry the highest key.
                // Without it, the row picked would depend on the server's row order.
                string cls_Tabla = "SELECT * FROM PrefsCoordCas Order by PK_PrefsCoord";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList m_listaPrefs_Coordinacio = new ArrayList();
                while (myReader.Read())
                {
                    CCoordinacioCas pref = getObj_Prefs(myReader);
                    m_listaPrefs_Coordinacio.Add(pref);
                }
                myReader.Close();
                DisConnect();
                if (m_listaPrefs_Coordinacio.Count > 0)
                {
                    int ultimo = m_listaPrefs_Coordinacio.Count - 1;
                    return (CCoordinacioCas)m_listaPrefs_Coordinacio[ultimo];
                }
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    #region COBERTURA_GEOGRAFICA
    #region REGION_SANITARIA

    /// <summary>
    /// PK_RegionSanitaria is read without a null check, so that column must hold a value: a NULL
    /// makes GetInt32 throw, and the calling method's catch turns it into a null result. A NULL
    /// name leaves the field at its default.
    /// </summary>
    private CRegionSanitaria getObj_RegionSanitaria(SqlDataReader myReader)
    {
        CRegionSanitaria item = new CRegionSanitaria();
        item.m_nPK_RegionSanitaria = myReader.GetInt32(myReader.GetOrdinal("PK_RegionSanitaria"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre_RegionSanitaria"))) item.m_sNombre_RegionSanitaria = myReader.GetString(myReader.GetOrdinal("Nombre_RegionSanitaria"));
        return item;
    }

    /// <summary>
    /// Lists all regions sorted by name. It returns null when there are none, when Connect() fails
    /// or on any exception.
    /// </summary>
    public ArrayList getAll_RegionesSanitarias()
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM RegionSanitaria Order by Nombre_RegionSanitaria";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_RegionSanitaria(myReader));
                myReader.Close();
                DisConnect();
                if (listaReturn.Count > 0)
                    return listaReturn;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Looks up one region by key, with the integer appended to the SQL text. Only the first row
    /// read is mapped. A key with no row gives null, as does a failed Connect() or any error.
    /// </summary>
    public CRegionSanitaria get_RegionSanitaria(int nRegionSanitariaId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM RegionSanitaria Where PK_RegionSanitaria=" + nRegionSanitariaId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CRegionSanitaria item = getObj_RegionSanitaria(myReader);
                    // Both branches close the reader and call DisConnect() before returning, so
                    // each exit path leaves the shared connection handed back.
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }

    }

    public CRegionSanitaria get_RegionSanitaria(string nombre)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM RegionSanitaria Where Nombre_RegionSanitaria=@Nombre";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.Parameters.AddWithValue("@Nombre", nombre.Trim());
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CRegionSanitaria item = getObj_RegionSanitaria(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }

    }
    #endregion REGION_SANITARIA

    #region COMARCA
    /// <summary>
    /// Same mapping rule as the region mapper: PK_Comarca must be non-null, while a NULL
    /// Nombre_Comarca leaves the name field at its default.
    /// </summary>
    private CComarca getObj_Comarca(SqlDataReader myReader)
    {
        CComarca item = new CComarca();
        item.m_nPK_Comarca = myReader.GetInt32(myReader.GetOrdinal("PK_Comarca"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre_Comarca"))) item.m_sNombre_Comarca = myReader.GetString(myReader.GetOrdinal("Nombre_Comarca"));
        return item;
    }

    /// <summary>
    /// Unlike the region list, this returns an empty ArrayList when the table has no rows. Null
    /// means Connect() failed or an exception was thrown, so callers should check for both.
    /// </summary>
    public ArrayList getAll_Comarcas()
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Comarca";
                cls_Tabla += " Order by Nombre_Comarca";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_Comarca(myReader));
                myReader.Close();
                DisConnect();
                return listaReturn;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    public CComarca get_Comarca(int nComarcaId, string sNombre)
    {
        try
        {
            if (Connect())
            {
                // 1=1 is a neutral start, so each optional filter can be appended with a leading
                // and whether or not another filter came before it.
                string cls_Tabla = "SELECT * FROM Comarca Where 1=1";
                if (nComarcaId > 0) cls_Tabla += " and PK_Comarca=" + nComarcaId.ToString();
                // The name is not trimmed here, unlike get_Comarca(string). A null sNombre is not
                // equal to "", so the clause is added, the ToString() call below throws, and the
                // method returns null.
                if (sNombre != "") cls_Tabla += " and Nombre_Comarca=@Nombre";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                if (sNombre != "") mySelect.Parameters.AddWithValue("@Nombre", sNombre.ToString());
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CComarca item = getObj_Comarca(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// The same exact-name lookup as get_RegionSanitaria(string): the argument is trimmed, only the
    /// first match is mapped, and a null name, a missing row or any error gives null.
    /// </summary>
    public CComarca get_Comarca(string nombre)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Comarca Where Nombre_Comarca=@Nombre";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.Parameters.AddWithValue("@Nombre", nombre.Trim());
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CComarca item = getObj_Comarca(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    #endregion COMARCA

    #region MUNICIPIO
    /// <summary>
    /// PK_Municipio must be non-null for GetInt32 to succeed, while a NULL Nombre_Municipio leaves
    /// the name field at its default.
    /// </summary>
    private CMunicipio getObj_Municipio(SqlDataReader myReader)
    {
        CMunicipio item = new CMunicipio();
        item.m_nPK_Municipio = myReader.GetInt32(myReader.GetOrdinal("PK_Municipio"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre_Municipio"))) item.m_sNombre_Municipio = myReader.GetString(myReader.GetOrdinal("Nombre_Municipio"));
        return item;
    }

    /// <summary>
    /// Sorted by name. Like getAll_Comarcas, it returns an empty list when there are no rows and
    /// null only on a failed Connect() or an exception.
    /// </summary>
    public ArrayList getAll_Municipios()
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Municipio";
                cls_Tabla += " Order by Nombre_Municipio";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_Municipio(myReader));
                myReader.Close();
                DisConnect();
                return listaReturn;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Looks up one municipality by key, mapping the first row read. It returns null for an unknown
    /// key, a failed Connect() or any error.
    /// </summary>
    public CMunicipio get_Municipio(int nMunicipioId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Municipio Where PK_Municipio=" + nMunicipioId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CMunicipio item = getObj_Municipio(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    public CMunicipio get_Municipio(string nombre)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Municipio Where Nombre_Municipio=@Nombre";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.Parameters.AddWithValue("@Nombre", nombre.Trim());
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (myReader.Read())
                {
                    CMunicipio item = getObj_Municipio(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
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
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    #endregion MUNICIPIO
    #endregion COBERTURA_GEOGRAFICA

    #region ITEM
    /// <summary>
    /// Maps the seventeen Item columns this class reads; the row must contain all of them, or
    /// GetOrdinal throws. Only PK_Item must be non-null, and any other NULL leaves that CItem field
    /// at its default rather than setting it. The flag columns are read with GetBoolean, so they
    /// must come back as bit values. The Principal column that get_ItemPrincipal filters on is not
    /// copied into the object.
    /// </summary>
    private CItem getObj_Item(SqlDataReader myReader)
    {
        CItem item = new CItem();
        item.m_nPK_Item = myReader.GetInt32(myReader.GetOrdinal("PK_Item"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Curso"))) item.m_nFK_Curso = myReader.GetInt32(myReader.GetOrdinal("FK_Curso"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Noticia"))) item.m_nFK_Noticia = myReader.GetInt32(myReader.GetOrdinal("FK_Noticia"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Album"))) item.m_nFK_Album = myReader.GetInt32(myReader.GetOrdinal("FK_Album"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre"))) item.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Foto"))) item.m_bFoto = myReader.GetBoolean(myReader.GetOrdinal("Foto"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Publicacion"))) item.m_bPublicacion = myReader.GetBoolean(myReader.GetOrdinal("Publicacion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Enlace"))) item.m_bEnlace = myReader.GetBoolean(myReader.GetOrdinal("Enlace"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Documento"))) item.m_bDocumento = myReader.GetBoolean(myReader.GetOrdinal("Documento"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Url"))) item.m_sUrl = myReader.GetString(myReader.GetOrdinal("Url"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Descripcion"))) item.m_sDescripcion = myReader.GetString(myReader.GetOrdinal("Descripcion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Alta"))) item.m_dAlta = myReader.GetDateTime(myReader.GetOrdinal("Alta"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha"))) item.m_dFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Posicion"))) item.m_nPosicion = myReader.GetInt32(myReader.GetOrdinal("Posicion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Video"))) item.m_bVideo = myReader.GetBoolean(myReader.GetOrdinal("Video"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Destacat"))) item.m_bDestacat = myReader.GetBoolean(myReader.GetOrdinal("Destacat"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Permiso"))) item.m_bPermiso = myReader.GetBoolean(myReader.GetOrdinal("Permiso"));
        return item;
    }

    /// <summary>
    /// Fetches one item by key. It returns null when no row matches, when Connect() fails or on any
    /// error. getLast_ItemGaleria uses this to turn a found key into a full object.
    /// </summary>
    public CItem get_Item(int nItemId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Item Where PK_Item=" + nItemId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (!myReader.Read())
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }
                else
                {
                    CItem item = getObj_Item(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
                    
                }
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns the first item of the given course whose Principal column is 1. If several rows
    /// qualify, the server's row order decides which one. The Principal flag itself is not kept on
    /// the returned CItem.
    /// </summary>
    public CItem get_ItemPrincipal(int nCursoId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Item Where Principal=1 And FK_Curso=" + nCursoId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                if (!myReader.Read())
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }
                else
                {
                    CItem item = getObj_Item(myReader);
                    myReader.Close();
                    DisConnect();
                    return item;
                }
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Builds a filtered item list, newest first, by appending one condition per argument to a
    /// Where 1=1 base. A cursoId or noticiaId of zero or less does not mean any course or news
    /// item: it requires that foreign key to be NULL. Returns null when nothing matches, when
    /// Connect() fails, or on any error, including a null nombre or descripcion, which throws on
    /// Trim().
    /// </summary>
    public ArrayList getAll_Items(int elementos, int cursoId, int noticiaId, string nombre, string descripcion, bool documento, int nTemaId, bool Link,bool sinPermiso,bool conPermiso)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                // An elementos value above zero caps the result with TOP, and the count is
                // concatenated directly, so 10 gives SELECT TOP 10* FROM Item Where 1=1. Zero or
                // less returns every matching row.
                if (elementos > 0)
                    cls_Tabla = cls_Tabla + "SELECT TOP " + elementos + "* FROM Item Where 1=1";
                else
                    cls_Tabla += "SELECT * FROM Item Where 1=1";
                
                if (cursoId > 0)
                    cls_Tabla = cls_Tabla + " And FK_Curso = " + cursoId.ToString();
                else
                    cls_Tabla += " And FK_Curso is NULL";
                if (noticiaId > 0)
                    cls_Tabla = cls_Tabla + " And FK_Noticia = " + noticiaId.ToString();
                else
                    cls_Tabla += " And FK_Noticia is NULL";
                // Document and link flags: both true accepts either kind, one true requires that
                // kind only, and both false adds no condition.
                if(documento==true && Link==true)
                    cls_Tabla += " And (Documento=1 Or Enlace=1)";
                else
                {
                    if(documento==true)
                        cls_Tabla += " And Documento=1";
                    if(Link==true)
                        cls_Tabla += " And Enlace=1";
                }
                //permisos
                if (sinPermiso == true && conPermiso == true)
                    cls_Tabla += "";
                else
                {
                    // Exactly one of sinPermiso and conPermiso restricts Permiso to 0 or to 1
                    // respectively. Both true or both false leave permission unfiltered, which is
                    // why the both-true branch above appends nothing.
                    if (sinPermiso == true)
                        cls_Tabla += " And Permiso=0";
                    if (conPermiso == true)
                        cls_Tabla += " And Permiso=1";
                }
                // Both text filters together match either column with OR, and one alone filters
                // only its own column. Text that is empty or whitespace once trimmed adds no
                // condition.
                if (nombre.Trim() != "" && descripcion.Trim() != "")
                    cls_Tabla += " And (Nombre like @Nombre Or Descripcion like @Descripcion)";
                else
                {
                    if (nombre.Trim() != "") cls_Tabla += " And Nombre like @Nombre";
                    if (descripcion.Trim() != "") cls_Tabla += " And Descripcion like @Descripcion";
                }
                // An nTemaId above zero keeps only items linked to that theme through Tema_Item.
                if (nTemaId > 0)
                    cls_Tabla += " And PK_Item in (select FK_Item from Tema_Item where FK_Tema=" + nTemaId.ToString() + ")";
                // Newest Alta first, so combined with TOP this returns the most recently created
                // matching items.
                cls_Tabla += " Order by Alta desc";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                // Both parameters are always supplied, whether or not the SQL names them, and the
                // % wrappers make each a substring match. Trace: (10, 4, 0, "plan", "", true, 0,
                // false, false, false) yields SELECT TOP 10* FROM Item Where 1=1 And FK_Curso = 4
                // And FK_Noticia is NULL And Documento=1 And Nombre like @Nombre Order by Alta
                // desc, with @Nombre = "%plan%".
                mySelect.Parameters.AddWithValue("@Nombre", "%" + nombre.Trim() + "%");
                mySelect.Parameters.AddWithValue("@Descripcion", "%" + descripcion.Trim() + "%");
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                {
                    CItem item = getObj_Item(myReader);
                    listaReturn.Add(item);
                }
                myReader.Close();
                DisConnect();
                if (listaReturn.Count > 0)
                    return listaReturn;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Lists published items whose Documento and Enlace flags equal the two arguments exactly,
    /// newest first. So (false, false) selects published items that are neither document nor link,
    /// not every published item. The bit columns are compared with the strings 'True' and 'False',
    /// which SQL Server converts to 1 and 0. An empty result is an empty list, and null comes back
    /// only on connection failure or error.
    /// </summary>
    public ArrayList getAll_Items_InfoUtil(bool documento, bool enlace)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                cls_Tabla += "SELECT * FROM Item Where Publicacion='True'";
                
                if (documento==true)
                    cls_Tabla += " and Documento='True'";
                else
                    cls_Tabla += " and Documento='False'";

                if (enlace==true)
                    cls_Tabla += " and Enlace='True'";
                else
                    cls_Tabla += " and Enlace='False'";

                cls_Tabla += " Order by Alta desc";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_Item(myReader));
                myReader.Close();
                DisConnect();
                return listaReturn;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Calls remove_ItemsTema with -1 and the item id before opening its own connection, so that
    /// call completes first. The Item row is then deleted by key. Nothing is returned and any
    /// exception ends in DisConnect(), so a caller cannot tell whether a row was removed.
    /// </summary>
    public void remove_Item(int nItemId)
    {
        try
        {
            this.remove_ItemsTema(-1, nItemId);
            if (Connect())
            {
                string cls_Tabla = "DELETE FROM Item where PK_Item = " + nItemId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.ExecuteNonQuery();
                DisConnect();
            }
        }
        catch (Exception)
        {
            DisConnect();
        }

    }
    
    /// <summary>
    /// Deletes the Item rows that match every positive argument, joined with and. Tema_Item rows
    /// are deleted first, but only when itemId is positive; deleting by cursoId or noticiaId alone
    /// issues no Tema_Item delete. Example: (0, 8, 0) runs DELETE FROM Item where 1=1 and FK_Curso
    /// = 8. With all three arguments zero or less, the condition is just 1=1 and every Item row is
    /// deleted.
    /// </summary>
    public bool baja_Item(int itemId, int cursoId, int noticiaId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                if (itemId > 0)
                {
                    cls_Tabla = "DELETE FROM Tema_Item where FK_Item=" + itemId.ToString();
                    SqlCommand mySelect0 = new SqlCommand(cls_Tabla, this.m_sqlConn);
                    mySelect0.ExecuteNonQuery();
                }
                cls_Tabla = "DELETE FROM Item where 1=1";
                if (itemId > 0) cls_Tabla += " and PK_Item = " + itemId.ToString();
                if (cursoId > 0) cls_Tabla += " and FK_Curso = " + cursoId.ToString();
                if (noticiaId > 0) cls_Tabla += " and FK_Noticia = " + noticiaId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.ExecuteNonQuery();
                DisConnect();
                // True means both statements ran without throwing, not that any row was actually
                // removed.
                return true;
            }
            else
                return false;
        }
        catch (Exception)
        {
            DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Removes theme links for one item: all of them, or only the link to temaId when that is
    /// positive. It returns true only when itemId is positive and the delete ran. An itemId of zero
    /// or less, a failed Connect() or an exception gives false.
    /// </summary>
    public bool baja_TemaItem(int itemId, int temaId, int cursoId, int noticiaId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                if (itemId > 0)
                {
                    cls_Tabla = "DELETE FROM Tema_Item where FK_Item = " + itemId.ToString();
                    if (temaId > 0) cls_Tabla += " and FK_Tema = " + temaId.ToString();
                    SqlCommand mySelect0 = new SqlCommand(cls_Tabla, this.m_sqlConn);
                    mySelect0.ExecuteNonQuery();
                    DisConnect();
                    return true;
                }
                DisConnect();
            }
            return false;
        }
        catch (Exception)
        {
            DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Inserts a CItem and returns its new key. It returns 0 when the identity query yields no
    /// value, and -1 when Connect() fails or anything throws. Alta is set to the local DateTime.Now
    /// at insert time rather than taken from the item, and Destacat and Fecha are not written.
    /// </summary>
    public int add_Item(CItem item)
    {
        try
        {
            if (Connect())
            {
                // sCAMPOS and sVALORES grow in step, with each optional column added to both lists
                // at once, so the column at each position lines up with its value.
                string sCAMPOS = "Nombre, Alta";
                string sVALORES = "@Nombre, @Alta";
                // The three keys and Posicion are written only when above zero; otherwise the
                // column is left out of the statement. FK_Noticia goes in as a quoted literal,
                // while FK_Curso and FK_Album go in as bare numbers.
                if (item.m_nFK_Noticia > 0)
                {
                    sCAMPOS += ", FK_Noticia";
                    sVALORES += ",'" + item.m_nFK_Noticia.ToString() + "'";
                }
                if (item.m_nFK_Curso > 0)
                {
                    sCAMPOS += ", FK_Curso";
                    sVALORES += "," + item.m_nFK_Curso.ToString();
                }
                if (item.m_nFK_Album > 0)
                {
                    sCAMPOS += ", FK_Album";
                    sVALORES += "," + item.m_nFK_Album.ToString();
                }

                // The six flags are always written, as 1 or 0. Trace: FK_Curso 3, only Foto true,
                // blank Url, Descripcion "x" and Posicion 0 give Insert into Item (Nombre, Alta,
                // FK_Curso, Foto, Publicacion, Enlace, Documento, Video, Permiso, Descripcion )
                // Values(@Nombre, @Alta,3, 1, 0, 0, 0, 0, 0,@Descripcion).
                sCAMPOS += ", Foto"; Boolean flag1 = item.m_bFoto;
                if (flag1 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                sCAMPOS += ", Publicacion"; Boolean flag2 = item.m_bPublicacion;
                if (flag2 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                sCAMPOS += ", Enlace"; Boolean flag3 = item.m_bEnlace;
                if (flag3 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                sCAMPOS += ", Documento"; Boolean flag4 = item.m_bDocumento;
                if (flag4 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                sCAMPOS += ", Video"; Boolean flag9 = item.m_bVideo;
                if (flag9 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                sCAMPOS += ", Permiso"; Boolean flag10 = item.m_bPermiso;
                if (flag10 == true) sVALORES += ", 1";
                else sVALORES += ", 0";

                // Url and Descripcion are included only when non-blank after trimming. A null in
                // either throws here, and the outer catch returns -1.
                if (item.m_sUrl.Trim() != "")
                {
                    sCAMPOS += ", Url";
                    sVALORES += ",@Url";
                }
                if (item.m_sDescripcion.Trim() != "")
                {
                    sCAMPOS += ", Descripcion";
                    sVALORES += ",@Descripcion";
                }
                if (item.m_nPosicion > 0)
                {
                    sCAMPOS += ", Posicion";
                    sVALORES += "," + item.m_nPosicion.ToString();
                }
                string cls_Tabla = "Insert into Item (" + sCAMPOS + " ) Values(" + sVALORES + ")";
                // The transaction is begun on m_sqlConn and attached to the command. The insert
                // and the identity read below both run inside it, and the commit happens only
                // after the new key has been read.
                SqlTransaction m_myTransaction = m_sqlConn.BeginTransaction();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                // Apostrophes in the name are replaced with the acute accent ´ before storing. The
                // description gets the same treatment after trimming, while the Url is stored as
                // given.
                mySelect.Parameters.AddWithValue("@Nombre", item.m_sNombre.ToString().Replace("'", "´"));
                mySelect.Parameters.AddWithValue("@Alta", System.DateTime.Now);
                // These tests repeat the ones that added @Url and @Descripcion to the SQL, so a
                // parameter is supplied exactly when the statement names it.
                if (item.m_sUrl.Trim() != "")
                    mySelect.Parameters.AddWithValue("@Url", item.m_sUrl.ToString());
                if (item.m_sDescripcion.Trim() != "")
                    mySelect.Parameters.AddWithValue("@Descripcion", item.m_sDescripcion.Trim().Replace("'", "´"));
                mySelect.Transaction = m_myTransaction;
                try
                {
                    mySelect.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    try
                    {
                        m_myTransaction.Rollback();
                    }
                    catch (Exception) { }
                    finally
                    {
                        DisConnect();
                    }
                }

                // The same command, still attached to the transaction, is reused to read
                // @@IDENTITY cast to int. itemId stays 0 if no row comes back or the value is
                // NULL.
                cls_Tabla = "select cast(@@IDENTITY as int)";
                mySelect.CommandText = cls_Tabla;
                SqlDataReader HasData = mySelect.ExecuteReader();
                try
                {
                    int itemId = 0;
                    while (HasData.Read())
                    {
                        if (!HasData.IsDBNull(0)) itemId = HasData.GetInt32(0);
                    }
                    HasData.Close();
                    m_myTransaction.Commit();
                    DisConnect();
                    return itemId;
                }
                catch (Exception ex)
                {
                    // If reading the key throws, the reader is closed, the insert is rolled back
                    // and -1 is returned.
                    HasData.Close();
                    m_myTransaction.Rollback();
                    DisConnect();
                    return -1;
                }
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
    /// Inserts a row holding only a name, following add_Item's transaction and identity steps.
    /// Foto, Enlace, Documento and Video are written as 0 and Permiso as 1. Publicacion, the
    /// foreign keys, Url, Descripcion and Posicion are left out of the statement. It returns the
    /// new key, 0 if no identity was read, or -1 on failure.
    /// </summary>
    public int add_ItemBiblioteca(string Nombre)
    {
        try
        {
            if (Connect())
            {
                string sCAMPOS = "Nombre, Alta";
                string sVALORES = "@Nombre, @Alta";

                sCAMPOS += ", Foto";
                sVALORES += ", 0";

                sCAMPOS += ", Enlace";
                sVALORES += ", 0";

                sCAMPOS += ", Documento";
                sVALORES += ", 0";

                sCAMPOS += ", Video";
                sVALORES += ", 0";

                sCAMPOS += ", Permiso";
                sVALORES += ", 1";

                string cls_Tabla = "Insert into Item (" + sCAMPOS + " ) Values(" + sVALORES + ")";
                SqlTransaction m_myTransaction = m_sqlConn.BeginTransaction();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                // A null Nombre throws on ToString(), and the outer catch returns -1. Apostrophes
                // are swapped for ´ as in add_Item.
                mySelect.Parameters.AddWithValue("@Nombre", Nombre.ToString().Replace("'", "´"));
                mySelect.Parameters.AddWithValue("@Alta", System.DateTime.Now);
                mySelect.Transaction = m_myTransaction;
                try
                {
                    mySelect.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    try
                    {
                        m_myTransaction.Rollback();
                    }
                    catch (Exception) { }
                    finally
                    {
                        DisConnect();
                    }
                }

                cls_Tabla = "select cast(@@IDENTITY as int)";
                mySelect.CommandText = cls_Tabla;
                SqlDataReader HasData = mySelect.ExecuteReader();
                try
                {
                    int itemId = 0;
                    while (HasData.Read())
                    {
                        if (!HasData.IsDBNull(0)) itemId = HasData.GetInt32(0);
                    }
                    HasData.Close();
                    m_myTransaction.Commit();
                    DisConnect();
                    return itemId;
                }
                catch (Exception ex)
                {
                    HasData.Close();
                    m_myTransaction.Rollback();
                    DisConnect();
                    return -1;
                }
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
    /// Reports the Destacat flag of one item by mapping the whole row through getObj_Item. The loop
    /// body returns on the first row, so it runs at most once. False is returned alike for an item
    /// not marked Destacat, a missing item, a failed Connect() and any error.
    /// </summary>
    public bool esDestacado(int id)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                cls_Tabla = "SELECT * FROM Item Where PK_Item=" + id;
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                {
                    Boolean destacado=getObj_Item(myReader).m_bDestacat;
                    myReader.Close();
                    DisConnect();
                    return destacado;
                }
                myReader.Close();
                DisConnect();
                return false;
            }
            else
                return false;
        }
        catch (Exception)
        {
            DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Returns the photo items (Foto=1) of one album, highest key first. It returns null when the
    /// album has none, on connection failure or on error.
    /// </summary>
    public ArrayList getAll_Items_Galeria(int nAlbumId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Item Where Foto=1 And FK_Album=" + nAlbumId;
                cls_Tabla += " Order by PK_Item desc";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList m_listaItems = new ArrayList();
                while (myReader.Read())
                    m_listaItems.Add(getObj_Item(myReader));
                myReader.Close();
                DisConnect();
                if (m_listaItems.Count > 0)
                    return m_listaItems;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }
    /// <summary>
    /// Finds the highest PK_Item in the album, whether or not Foto is set, and then loads it with
    /// get_Item. MAX over no rows still returns one row holding NULL, so an empty album leaves
    /// itemId at 0. The result is then whatever get_Item(0) finds: null unless an item with key 0
    /// exists.
    /// </summary>
    public CItem getLast_ItemGaleria(int nAlbumId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "";
                cls_Tabla = "select max(PK_Item) from Item where Fk_Album =" + nAlbumId.ToString();
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.CommandText = cls_Tabla;
                SqlDataReader myReader = mySelect.ExecuteReader();
                int itemId = 0;
                while (myReader.Read())
                {
                    if (!myReader.IsDBNull(0)) itemId = myReader.GetInt32(0);
                }
                myReader.Close();
                // The connection is released before get_Item, because get_Item runs its own
                // Connect() and DisConnect() on the same shared field.
                DisConnect();
                CItem item= get_Item(itemId);
                return item;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }
    /// <summary>
    /// Lists items tied to no news item, course or album that are a document, link or photo, newest
    /// first. Results can be narrowed by name or description substring and by theme. The text
    /// filters work as in getAll_Items: given together they match either column. It returns null
    /// when nothing matches, on connection failure, or on error, including a null text argument.
    /// </summary>
    public ArrayList getAll_ItemsBiblioteca(string nombre, string descripcion, int nTemaId)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Item Where FK_Noticia is null And FK_Curso is null And FK_Album is null And (Documento=1 Or Enlace=1 Or Foto=1)";
                if (nombre.Trim() != "" && descripcion.Trim() != "")
                    cls_Tabla += " And (Nombre like @Nombre Or Descripcion like @Descripcion)";
                else
                {
                    if (nombre.Trim() != "") cls_Tabla += " And Nombre like @Nombre";
                    if (descripcion.Trim() != "") cls_Tabla += " And Descripcion like @Descripcion";
                }
                if (nTemaId > 0)
                    cls_Tabla += " And PK_Item in (select FK_Item from Tema_Item where FK_Tema=" + nTemaId.ToString() + ")";
                cls_Tabla += " Order by Alta desc";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                mySelect.Parameters.AddWithValue("@Nombre", "%" + nombre.Trim() + "%");
                mySelect.Parameters.AddWithValue("@Descripcion", "%" + descripcion.Trim() + "%");
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_Item(myReader));
                myReader.Close();
                DisConnect();
                if (listaReturn.Count > 0)
                    return listaReturn;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }
    /// <summary>
    /// Fetches the items whose keys appear in a semicolon-separated list, provided they have no
    /// news item or course and are a document, link or photo. Unlike getAll_ItemsBiblioteca, it
    /// does not filter on FK_Album. It returns null when no listed key matches, and also for a null
    /// argument, which throws on Length.
    /// </summary>
    public ArrayList getAll_Items(string arrayItems)
    {
        try
        {
            if (Connect())
            {
                string cls_Tabla = "SELECT * FROM Item Where FK_Noticia is null And FK_Curso is null And (Documento=1 Or Enlace=1 Or Foto=1)";
                // 1=2 starts the group with a false condition, so each id can be appended as Or
                // PK_Item=n. If no id is usable, the group stays false and no rows come back.
                cls_Tabla += " And (1=2 ";
                if (arrayItems.Length > 0)
                {
                    char[] vectorMatrijuBuscar = { ';' };
                    string[] arrayMatriju;
                    arrayMatriju = arrayItems.Split(vectorMatrijuBuscar);
                    int nItemId;
                    // Only pieces that parse as int reach the SQL, written out again from the
                    // parsed value. Example: "12;;abc;7" splits into "12", "", "abc" and "7", and
                    // yields And (1=2  Or PK_Item=12 Or PK_Item=7).
                    for (int i = 0; i < arrayMatriju.Length; i++) if(arrayMatriju[i]!="" && int.TryParse(arrayMatriju[i], out nItemId)) cls_Tabla += " Or PK_Item=" + nItemId.ToString();
                }
                cls_Tabla += ")";
                SqlCommand mySelect = new SqlCommand(cls_Tabla, this.m_sqlConn);
                SqlDataReader myReader = mySelect.ExecuteReader();
                ArrayList listaReturn = new ArrayList();
                while (myReader.Read())
                    listaReturn.Add(getObj_Item(myReader));
                myReader.Close();
                DisConnect();
                if (listaReturn.Count > 0)
                    return listaReturn;
                else
                    return null;
            }
            else
                return null;
        }
        catch (Exception)
        {
            DisConnect();
            return null;
        }
    }
    #endregion
    
}
