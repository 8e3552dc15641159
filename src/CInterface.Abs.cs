/*
 * Reads and writes Abs records, plus single-row mappers and lookups for Rol, Cas and provider
 * names, over the shared connection m_sqlConn. Each public query calls Connect, builds its SQL,
 * runs it, maps rows with the getObj_* mappers, closes the reader and calls DisConnect on the way
 * out. Most list and single-record queries join Abs with Sap, Ambito, Comarca, Municipio,
 * RegionSanitaria, Proveidors and PrefsCoordCas, so one reader row feeds getObj_Abs and the
 * sibling mappers for the related entities. Exceptions are caught and turned into null, false, -1,
 * -2 or "", so a caller cannot tell an empty result from a failed one.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;

public partial class CInterface
{
    //****************************************************************
    //								ROL 
    //****************************************************************		
    public CRol get_Rol(int nRolId)
    {
        // Returns the Rol whose PK_Rol equals nRolId, or null when Connect fails, no row matches
        // or any exception is thrown; the catch also calls DisConnect so the shared connection is
        // released on the error path.
        try
        {
            // When Connect returns false the method returns null without calling DisConnect.
            if (Connect())
            {
                string sql = "SELECT * FROM Rol Where PK_Rol=" + nRolId.ToString();

                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                // Only the first row is mapped; as the filter is on the primary key, at most one
                // row is expected.
                if (myReader.Read())
                {
                    CRol Obj = getObj_Rol(myReader);
                    // Both exit paths close the reader and then disconnect, so no reader stays
                    // open on m_sqlConn for the next call.
                    myReader.Close();
                    DisConnect();
                    return Obj;
                }
                myReader.Close();
                DisConnect();
                return null;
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


    //****************************************************************
    //								ABS 
    //****************************************************************		
    public CAbs getObj_Abs(SqlDataReader myReader)
    {
        // Maps the row the reader is positioned on to a new CAbs, so Read must already have
        // returned true. Every column named here must exist in the result set or GetOrdinal
        // throws, which the calling method's catch turns into null. A NULL column leaves the
        // matching field at the value the CAbs constructor gives it.
        CAbs Obj = new CAbs();

        // PK_Abs is read with no DBNull check, so a row with a NULL key throws here.
        Obj.m_nPK_Abs = myReader.GetInt32(myReader.GetOrdinal("PK_Abs"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Sap")) == false) Obj.m_nFK_Sap = myReader.GetInt32(myReader.GetOrdinal("FK_Sap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Ambito")) == false) Obj.m_nFK_Ambito = myReader.GetInt32(myReader.GetOrdinal("FK_Ambito"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_RegionSanitaria")) == false) Obj.m_nFK_RegionSanitaria = myReader.GetInt32(myReader.GetOrdinal("FK_RegionSanitaria"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Comarca")) == false) Obj.m_nFK_Comarca = myReader.GetInt32(myReader.GetOrdinal("FK_Comarca"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Municipio")) == false) Obj.m_nFK_Municipio = myReader.GetInt32(myReader.GetOrdinal("FK_Municipio"));
        // The column Fk_Proveidor fills m_nFK_Proveidors, and FK_PrefsCoord on the next line fills
        // m_nFKCoordinacioCas; field and column names differ here.
        if (myReader.IsDBNull(myReader.GetOrdinal("Fk_Proveidor")) == false) Obj.m_nFK_Proveidors = myReader.GetInt32(myReader.GetOrdinal("Fk_Proveidor"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_PrefsCoord")) == false) Obj.m_nFKCoordinacioCas = myReader.GetInt32(myReader.GetOrdinal("FK_PrefsCoord"));

        // getAll_Abss(int) runs this mapper over only Abs and Proveidors, so for that overload to
        // return rows every column read here must come from one of those two tables.
        if (myReader.IsDBNull(myReader.GetOrdinal("Asignados2010")) == false) Obj.m_nAsignados2010 = myReader.GetInt32(myReader.GetOrdinal("Asignados2010"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Atendidos2010")) == false) Obj.m_nAtendidos2010 = myReader.GetInt32(myReader.GetOrdinal("Atendidos2010"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Medicos")) == false) Obj.m_sMedicos = myReader.GetString(myReader.GetOrdinal("Medicos"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Enfermeria")) == false) Obj.m_sEnfermeria = myReader.GetString(myReader.GetOrdinal("Enfermeria"));


        if (myReader.IsDBNull(myReader.GetOrdinal("NombreAbs")) == false) Obj.m_sNombreAbs = myReader.GetString(myReader.GetOrdinal("NombreAbs"));
        if (myReader.IsDBNull(myReader.GetOrdinal("RegionSanitaria")) == false) Obj.m_sRegionSanitaria = myReader.GetString(myReader.GetOrdinal("RegionSanitaria"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Comarca")) == false) Obj.m_sComarca = myReader.GetString(myReader.GetOrdinal("Comarca"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Municipio")) == false) Obj.m_sMunicipio = myReader.GetString(myReader.GetOrdinal("Municipio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("TipoAbs")) == false) Obj.m_sTipoAbs = myReader.GetString(myReader.GetOrdinal("TipoAbs"));
        if (myReader.IsDBNull(myReader.GetOrdinal("SalutBarris")) == false) Obj.m_bSalutBarris = myReader.GetBoolean(myReader.GetOrdinal("SalutBarris"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Adjunto")) == false) Obj.m_sAdjunto = myReader.GetString(myReader.GetOrdinal("Adjunto"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Adjunto_mail")) == false) Obj.m_sAdjunto_mail = myReader.GetString(myReader.GetOrdinal("Adjunto_mail"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Director")) == false) Obj.m_sDirector = myReader.GetString(myReader.GetOrdinal("Director"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Director_mail")) == false) Obj.m_sDirector_mail = myReader.GetString(myReader.GetOrdinal("Director_mail"));

        if (myReader.IsDBNull(myReader.GetOrdinal("Observaciones_formacion")) == false) Obj.m_sObservaciones_formacion = myReader.GetString(myReader.GetOrdinal("Observaciones_formacion"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Observaciones_acreditacion")) == false) Obj.m_sObservaciones_acreditacion = myReader.GetString(myReader.GetOrdinal("Observaciones_acreditacion"));

        // Nom_Proveidor becomes m_sEntidadGestora. With the LEFT JOIN in getAll_Abss(int) an Abs
        // with no provider gives NULL here, and the field keeps its default.
        if (myReader.IsDBNull(myReader.GetOrdinal("Nom_Proveidor")) == false) Obj.m_sEntidadGestora = myReader.GetString(myReader.GetOrdinal("Nom_Proveidor"));
        // With SELECT * over several joined tables, a column name that appears in more than one
        // table resolves through GetOrdinal to its first occurrence in the result set.
        if (myReader.IsDBNull(myReader.GetOrdinal("Direccion")) == false) Obj.m_sDireccion = myReader.GetString(myReader.GetOrdinal("Direccion"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Cp")) == false) Obj.m_sCp = myReader.GetString(myReader.GetOrdinal("Cp"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Telefono")) == false) Obj.m_sTelefono = myReader.GetString(myReader.GetOrdinal("Telefono"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Email")) == false) Obj.m_sEmail = myReader.GetString(myReader.GetOrdinal("Email"));
        if (myReader.IsDBNull(myReader.GetOrdinal("nombreCap")) == false) Obj.m_snombreCap = myReader.GetString(myReader.GetOrdinal("nombreCap"));

        // Date and boolean columns are read with typed getters, so a column type that does not
        // match (for example a bit read as int) throws InvalidCastException.
        if (myReader.IsDBNull(myReader.GetOrdinal("UltimoContacto")) == false) Obj.m_dtUltimoContacto = myReader.GetDateTime(myReader.GetOrdinal("UltimoContacto"));
        if (myReader.IsDBNull(myReader.GetOrdinal("TipoContacto")) == false) Obj.m_sTipoContacto = myReader.GetString(myReader.GetOrdinal("TipoContacto"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FormacionRealizada")) == false) Obj.m_bFormacionRealizada = myReader.GetBoolean(myReader.GetOrdinal("FormacionRealizada"));

        if (myReader.IsDBNull(myReader.GetOrdinal("EstadoFormacion")) == false) Obj.m_sEstadoFormacion = myReader.GetString(myReader.GetOrdinal("EstadoFormacion"));
        if (myReader.IsDBNull(myReader.GetOrdinal("ObservacionFormacion")) == false) Obj.m_sObservacionFormacion = myReader.GetString(myReader.GetOrdinal("ObservacionFormacion"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Formato")) == false) Obj.m_sFormato = myReader.GetString(myReader.GetOrdinal("Formato"));

        if (myReader.IsDBNull(myReader.GetOrdinal("Any_sessions")) == false) Obj.m_nAny_sessions = myReader.GetInt32(myReader.GetOrdinal("Any_sessions"));
        if (myReader.IsDBNull(myReader.GetOrdinal("CasCoordinacio")) == false) Obj.m_nCasCoordinacio = myReader.GetInt32(myReader.GetOrdinal("CasCoordinacio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Data1")) == false) Obj.m_dtData1 = myReader.GetDateTime(myReader.GetOrdinal("Data1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Data2")) == false) Obj.m_dtData2 = myReader.GetDateTime(myReader.GetOrdinal("Data2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Data3")) == false) Obj.m_dtData3 = myReader.GetDateTime(myReader.GetOrdinal("Data3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Data4")) == false) Obj.m_dtData4 = myReader.GetDateTime(myReader.GetOrdinal("Data4"));

        // The _R1, _R2 and _R3 blocks fill three parallel sets of fields from parallel columns;
        // they are kept apart by the suffix only.
        if (myReader.IsDBNull(myReader.GetOrdinal("nombre_R1")) == false) Obj.m_snombre_R1 = myReader.GetString(myReader.GetOrdinal("nombre_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("apellidos_R1")) == false) Obj.m_sapellidos_R1 = myReader.GetString(myReader.GetOrdinal("apellidos_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("dni_R1")) == false) Obj.m_sdni_R1 = myReader.GetString(myReader.GetOrdinal("dni_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("pre2009_R1")) == false) Obj.m_bpre2009_R1 = myReader.GetBoolean(myReader.GetOrdinal("pre2009_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("telefono_R1")) == false) Obj.m_stelefono_R1 = myReader.GetString(myReader.GetOrdinal("telefono_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("mail_R1")) == false) Obj.m_smail_R1 = myReader.GetString(myReader.GetOrdinal("mail_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("profesion_R1")) == false) Obj.m_sprofesion_R1 = myReader.GetString(myReader.GetOrdinal("profesion_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("sexo_R1")) == false) Obj.m_ssexo_R1 = myReader.GetString(myReader.GetOrdinal("sexo_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("activo_R1")) == false) Obj.m_sactivo_R1 = myReader.GetString(myReader.GetOrdinal("activo_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("observaciones_R1")) == false) Obj.m_sobservaciones_R1 = myReader.GetString(myReader.GetOrdinal("observaciones_R1"));

        if (myReader.IsDBNull(myReader.GetOrdinal("nombre_R2")) == false) Obj.m_snombre_R2 = myReader.GetString(myReader.GetOrdinal("nombre_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("apellidos_R2")) == false) Obj.m_sapellidos_R2 = myReader.GetString(myReader.GetOrdinal("apellidos_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("dni_R2")) == false) Obj.m_sdni_R2 = myReader.GetString(myReader.GetOrdinal("dni_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("pre2009_R2")) == false) Obj.m_bpre2009_R2 = myReader.GetBoolean(myReader.GetOrdinal("pre2009_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("telefono_R2")) == false) Obj.m_stelefono_R2 = myReader.GetString(myReader.GetOrdinal("telefono_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("mail_R2")) == false) Obj.m_smail_R2 = myReader.GetString(myReader.GetOrdinal("mail_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("sexo_R2")) == false) Obj.m_ssexo_R2 = myReader.GetString(myReader.GetOrdinal("sexo_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("profesion_R2")) == false) Obj.m_sprofesion_R2 = myReader.GetString(myReader.GetOrdinal("profesion_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("activo_R2")) == false) Obj.m_sactivo_R2 = myReader.GetString(myReader.GetOrdinal("activo_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("observaciones_R2")) == false) Obj.m_sobservaciones_R2 = myReader.GetString(myReader.GetOrdinal("observaciones_R2"));

        if (myReader.IsDBNull(myReader.GetOrdinal("nombre_R3")) == false) Obj.m_snombre_R3 = myReader.GetString(myReader.GetOrdinal("nombre_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("apellidos_R3")) == false) Obj.m_sapellidos_R3 = myReader.GetString(myReader.GetOrdinal("apellidos_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("dni_R3")) == false) Obj.m_sdni_R3 = myReader.GetString(myReader.GetOrdinal("dni_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("pre2009_R3")) == false) Obj.m_bpre2009_R3 = myReader.GetBoolean(myReader.GetOrdinal("pre2009_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("telefono_R3")) == false) Obj.m_stelefono_R3 = myReader.GetString(myReader.GetOrdinal("telefono_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("mail_R3")) == false) Obj.m_smail_R3 = myReader.GetString(myReader.GetOrdinal("mail_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("profesion_R3")) == false) Obj.m_sprofesion_R3 = myReader.GetString(myReader.GetOrdinal("profesion_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("sexo_R3")) == false) Obj.m_ssexo_R3 = myReader.GetString(myReader.GetOrdinal("sexo_R3"));
        if (myReader.IsDBNull(myReader.GetOrdinal("observaciones_R3")) == false) Obj.m_sobservaciones_R3 = myReader.GetString(myReader.GetOrdinal("observaciones_R3"));

        // The list columns are copied as single strings; any splitting of their contents is left
        // to whoever reads these fields.
        if (myReader.IsDBNull(myReader.GetOrdinal("listaProf")) == false) Obj.m_slistaProf = myReader.GetString(myReader.GetOrdinal("listaProf"));
        if (myReader.IsDBNull(myReader.GetOrdinal("listaCaps")) == false) Obj.m_slistaCaps = myReader.GetString(myReader.GetOrdinal("listaCaps"));
        if (myReader.IsDBNull(myReader.GetOrdinal("listaCas")) == false) Obj.m_slistaCas = myReader.GetString(myReader.GetOrdinal("listaCas"));

        return Obj;
    }

    public ArrayList getAll_Abss(string nombreAbs, string profesional, int nAmbitoId, int nRegionSId, int nSapId, int nComarcaId, bool FormacionRealizadaSI, bool FormacionRealizadaNO)
    {
        // Searches Abs with optional filters: an empty string, a non-positive id or an unchecked
        // pair of flags means that filter is not applied. Rows come ordered by NombreAbs, and an
        // empty result gives null, not an empty list.
        try
        {
            if (Connect())
            {
                // The joins are inner joins written in the WHERE clause, so an Abs whose foreign
                // keys (including FK_PrefsCoord) are NULL or point to no row is left out of every
                // result.
                string sql = "SELECT * FROM Abs as a, Sap as s, Ambito as amb, Comarca as c, Municipio as m, RegionSanitaria as r, Proveidors as p, PrefsCoordCas as q Where ";
                sql += " s.PK_Sap=a.FK_Sap And amb.PK_Ambito=a.FK_Ambito And m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sql += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
                sql += " And p.PK_Proveidor=a.Fk_Proveidor";
                sql += " And a.FK_PrefsCoord=q.PK_PrefsCoord";

                // The name is passed as a parameter and wrapped in % inside the SQL, so "Sant"
                // matches any NombreAbs containing "Sant".
                if (nombreAbs != "") sql += " And a.NombreAbs LIKE '%' + @NombreAbs + '%'";

                // Both flags true adds no condition, and both false adds none either, because
                // neither inner if runs. Only one true filters: SI=true, NO=false appends " and
                // FormacionRealizada=1".
                if (FormacionRealizadaSI && FormacionRealizadaNO)
                    sql += "";
                else
                {
                    if (FormacionRealizadaSI) sql += " and FormacionRealizada=1";
                    if (FormacionRealizadaNO) sql += " and FormacionRealizada=0";
                }

                // Matches the Abs linked through Profesional_Abs to any professional whose Nombre,
                // Apellido_1 or Apellido_2 contains the trimmed text; one professional linked to
                // several Abs yields each of them once.
                if (profesional.Trim() != "")
                    sql += " And a.PK_Abs in (Select FK_Abs from Profesional_Abs where FK_Profesional in (Select PK_Profesional from Profesional where Nombre like '%' + @Profesional + '%' Or Apellido_1 like '%' + @Profesional + '%' Or Apellido_2 like '%' + @Profesional + '%'))";

                // These conditions use unqualified column names, so each name must belong to only
                // one of the joined tables for SQL Server to accept the statement.
                if (nAmbitoId > 0) sql += " And FK_Ambito=" + nAmbitoId;
                if (nComarcaId > 0) sql += " And FK_Comarca=" + nComarcaId;
                if (nRegionSId > 0) sql += " And FK_RegionSanitaria=" + nRegionSId;
                if (nSapId > 0) sql += " And FK_Sap=" + nSapId;
                sql += " Order by a.NombreAbs";


                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                // Parameters are added under the same tests that added @NombreAbs and @Profesional
                // to the SQL; if the two tests ever differ, the statement has an unbound or an
                // unused parameter.
                if (nombreAbs != "") myCommand.Parameters.AddWithValue("@NombreAbs", nombreAbs);
                if (profesional.Trim() != "") myCommand.Parameters.AddWithValue("@Profesional", profesional.Trim());
                SqlDataReader myReader = myCommand.ExecuteReader();
                ArrayList aObjs = new ArrayList();
                while (myReader.Read())
                {
                    CAbs Obj = getObj_Abs(myReader);
                    // The sibling mappers read their own columns from the same current row, so
                    // they must run before the next Read moves the reader.
                    Obj.m_CSap = getObj_Sap(myReader);
                    Obj.m_CAmbito = getObj_Ambito(myReader);
                    Obj.m_CComarca = getObj_Comarca(myReader);
                    Obj.m_CMunicipio = getObj_Municipio(myReader);
                    Obj.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);
                    aObjs.Add(Obj);
                }
                myReader.Close();
                DisConnect();

                // Zero matches returns null, so callers must test for null before using Count.
                if (aObjs.Count > 0)
                    return aObjs;
                else
                    return null;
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

    public ArrayList getAll_Abss(string arrayItems)
    {
        // Loads the Abs whose ids appear in a semicolon-separated string, using the same joins as
        // the filtered search. For "3;x;;7" the clause becomes " And (1=2  Or PK_Abs=3 Or
        // PK_Abs=7)": the non-numeric and empty items are skipped.
        try
        {
            if (Connect())
            {
                string sql = "SELECT * FROM Abs as a, Sap as s, Ambito as amb, Comarca as c, Municipio as m, RegionSanitaria as r, Proveidors as p, PrefsCoordCas as q Where ";
                sql += " s.PK_Sap=a.FK_Sap And amb.PK_Ambito=a.FK_Ambito And m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sql += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
                sql += " And p.PK_Proveidor=a.Fk_Proveidor";
                sql += " And a.FK_PrefsCoord=q.PK_PrefsCoord";

                // A blank string adds no id clause, so every joined Abs is returned.
                if (arrayItems.Trim() != "")
                {
                    // The clause starts with the false term 1=2 so each id can be appended as " Or
                    // ..."; when no item parses, the clause stays false and the method returns
                    // null rather than every row.
                    sql += " And (1=2 ";
                    if (arrayItems.Length > 0)
                    {
                        char[] delimiterChar = { ';' };
                        string[] arrItems = arrayItems.Split(delimiterChar);
                        int nItemId;
                        for (int u = 0; u < arrItems.Length; u++)
                            if (arrItems[u] != "" && int.TryParse(arrItems[u], out nItemId)) sql += " Or PK_Abs=" + nItemId;
                    }
                    sql += ")";
                }
                sql += " Order by NombreAbs";


                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();
                ArrayList aObjs = new ArrayList();
                while (myReader.Read())
                {
                    CAbs Obj = getObj_Abs(myReader);
                    Obj.m_CSap = getObj_Sap(myReader);
                    Obj.m_CAmbito = getObj_Ambito(myReader);
                    Obj.m_CComarca = getObj_Comarca(myReader);
                    Obj.m_CMunicipio = getObj_Municipio(myReader);
                    Obj.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);
                    aObjs.Add(Obj);
                }
                myReader.Close();
                DisConnect();

                if (aObjs.Count > 0)
                    return aObjs;
                else
                    return null;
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

    public ArrayList getAll_Abss(int nProfesionalId)
    {
        // Lists Abs with their provider columns, limited to those linked to one professional when
        // nProfesionalId is positive and otherwise covering all Abs. Only getObj_Abs runs, so
        // m_CSap, m_CAmbito and the other related objects are not set by this overload.
        try
        {
            if (Connect())
            {
                // The LEFT JOIN keeps Abs rows with no provider, unlike the inner joins in the
                // other queries. The 1=1 lets the optional condition be appended with a leading
                // And.
                string sql = "SELECT * FROM Abs as a LEFT JOIN Proveidors as p ON p.PK_Proveidor=a.Fk_Proveidor where 1=1 ";
                if (nProfesionalId > 0)
                    sql += " And a.PK_Abs in (Select FK_Abs from Profesional_Abs where FK_Profesional = " + nProfesionalId.ToString() + ")";

                sql += " Order by NombreAbs";


                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();
                ArrayList aObjs = new ArrayList();
                while (myReader.Read())
                {
                    CAbs Obj = getObj_Abs(myReader); aObjs.Add(Obj);
                }
                myReader.Close(); DisConnect();

                if (aObjs.Count > 0)
                    return aObjs;
                else
                    return null;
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

    public CAbs get_Abs(int nAbsId, string sNombre)
    {
        // Returns the first joined Abs matching the id, the name, or both. With nAbsId <= 0 and an
        // empty name no filter is applied, and with no ORDER BY the row returned is whichever the
        // server yields first.
        try
        {
            if (Connect())
            {
                string sql = "SELECT * FROM Abs as a, Sap as s, Ambito as amb, Comarca as c, Municipio as m, RegionSanitaria as r, Proveidors as p, PrefsCoordCas as q Where ";
                sql += " s.PK_Sap=a.FK_Sap And amb.PK_Ambito=a.FK_Ambito And m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sql += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
                sql += " And p.PK_Proveidor=a.Fk_Proveidor";
                sql += " And a.FK_PrefsCoord=q.PK_PrefsCoord";
                if (nAbsId > 0) sql += " And PK_Abs=" + nAbsId.ToString();
                if (sNombre != "")
                {
                    // add_Abs stores names with ' replaced by ´, so an exact comparison with a
                    // name containing ' would find no stored row. The text after the first
                    // apostrophe is matched with LIKE instead: "L'Estany" becomes a search for
                    // '%Estany%'.
                    if (sNombre.Contains("'") == true)
                    {
                        sNombre = sNombre.Substring(sNombre.IndexOf("'") + 1);
                        sql += " And NombreAbs LIKE '%' + @Nombre + '%'";

                    }
                    else
                    {
                        // Without an apostrophe the name must equal NombreAbs exactly, under the
                        // column's collation.
                        sql += " And NombreAbs=@Nombre";
                    }
                }

                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                // The parameter is bound only when sNombre is non-empty, matching the test that
                // added @Nombre to the SQL.
                if (sNombre != "") myCommand.Parameters.AddWithValue("@Nombre", sNombre.ToString());
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read())
                {
                    CAbs Obj = getObj_Abs(myReader);
                    Obj.m_CSap = getObj_Sap(myReader);
                    Obj.m_CAmbito = getObj_Ambito(myReader);
                    Obj.m_CComarca = getObj_Comarca(myReader);
                    Obj.m_CMunicipio = getObj_Municipio(myReader);
                    Obj.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);

                    myReader.Close();
                    DisConnect();
                    return Obj;
                }
                myReader.Close();
                DisConnect();
                return null;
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

    public bool remove_Abs(int nAbsId)
    {
        // Deletes every Relacion row that references this Abs on either side, then the Abs row.
        // Returns true whenever both statements run, even when no row matched, and false when
        // Connect fails or an exception is thrown.
        try
        {
            if (Connect())
            {
                string sql;

                //Eliminar relaciones
                sql = "DELETE FROM Relacion WHERE (tipoElementoA='abs' and ElementoA=" + nAbsId.ToString() + " Or tipoElementoB='abs' and ElementoB=" + nAbsId.ToString() + ")";
                // Relacion rows are removed before the Abs row. If the second DELETE throws, the
                // catch returns false while the deletions from the first statement stay in effect.
                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                myCommand.ExecuteNonQuery();

                //Eliminar Abs
                sql = "DELETE FROM Abs WHERE PK_Abs=" + nAbsId.ToString();
                myCommand = new SqlCommand(sql, m_sqlConn);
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

    public int add_Abs(string Nombre)
    {

        // Inserts an Abs with the trimmed name and the SalutBarris and three pre2009 flags set to
        // 0, then returns its new identity. It returns -1 when Connect fails or the insert throws,
        // -2 when reading the identity throws, and 0 when the identity comes back NULL.
        try
        {
            if (Connect())
            {
                string sql;

                sql = "Insert into Abs (NombreAbs, SalutBarris, pre2009_R1, pre2009_R2, pre2009_R3) Values(@Nombre, 0, 0, 0, 0)";
                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                // Every ' in the name is stored as ´; get_Abs relies on this when it is given a
                // name that contains an apostrophe.
                myCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim().Replace("'", "´"));

                myCommand.ExecuteNonQuery();

                // @@IDENTITY belongs to the session, so this query must run on the same open
                // connection before DisConnect. It returns the last identity created in any scope
                // of that session, including any made by a trigger on Abs.
                sql = "select cast(@@IDENTITY as int)";
                // The command is reused with new text; the @Nombre parameter stays attached but
                // this query does not reference it.
                myCommand.CommandText = sql;
                SqlDataReader myReader = myCommand.ExecuteReader();

                try
                {
                    int nUltAbsId = 0;

                    // The identity query yields a single row, so the loop runs once and nUltAbsId
                    // keeps that value.
                    while (myReader.Read())
                    {
                        if (myReader.IsDBNull(0) == false) nUltAbsId = myReader.GetInt32(0);
                    }

                    myReader.Close();
                    DisConnect();

                    return nUltAbsId;
                }
                catch (Exception ex)
                {
                    myReader.Close();
                    DisConnect();
                    return -2;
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

    public void updateFKProv() {
        // Sets each Abs's Fk_Proveidor to the PK_Proveidor of the provider whose Nom_Proveidor
        // equals that Abs's EntidadGestora text. It has no return value, and any exception is
        // swallowed after DisConnect.
        try
        {
            if (Connect())
            {
                int m_nLine = 2;

                string sql = "Select PK_Abs as ID FROM Abs";
                string sql2 = "";

                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                // All ids are read and the reader is closed before any UPDATE runs, since the
                // connection cannot execute another command while a reader is still open on it.
                SqlDataReader myReader = myCommand.ExecuteReader();
                ArrayList aIdProveidor = new ArrayList();

                while (myReader.Read())
                {
                    aIdProveidor.Add(myReader.GetInt32(myReader.GetOrdinal("ID")));
                    m_nLine++;
                }
                myReader.Close();

               
                for( int i=0; i<aIdProveidor.Count; i++){
                    sql2 = "UPDATE Abs";
                    sql2 += " SET Fk_Proveidor = (";
                    // The scalar subquery sets Fk_Proveidor to NULL when no provider name matches.
                    // When several providers share the name, SQL Server raises an error, the loop
                    // stops at that id and the Abs after it keep their old values.
                    sql2 += " Select p.PK_Proveidor FROM Proveidors as p, Abs as a WHERE p.Nom_Proveidor = a.EntidadGestora AND a.PK_Abs =" + aIdProveidor[i];
                    sql2 += " )";
                    sql2 += " WHERE PK_Abs =" + aIdProveidor[i];
                    
                    SqlCommand myCommand2 = new SqlCommand(sql2, m_sqlConn);
                    myCommand2.ExecuteNonQuery();
                }
                DisConnect();
            }
        }
        catch (Exception ex)
        {
            DisConnect();
        }
    }
    public string getProviderName(int nProveidorId)
    {
        // Returns the provider name for the id, or "" when Connect fails, no row matches, the name
        // is NULL or an exception is thrown.
        try
        {
            if (Connect())
            {
                string sql = "SELECT Nom_Proveidor FROM Proveidors WHERE PK_Proveidor=" + nProveidorId.ToString();
                SqlCommand myCommand = new SqlCommand(sql, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();
                string sNombre = "";
                // Read runs before the null check, so a missing row leaves sNombre empty and
                // GetOrdinal is never reached.
                if (myReader.Read() && !myReader.IsDBNull(myReader.GetOrdinal("Nom_Proveidor")))
                    sNombre = myReader.GetString(myReader.GetOrdinal("Nom_Proveidor"));
                myReader.Close();
                DisConnect();
                return sNombre;
            }
            return "";
        }
        catch (Exception ex)
        {
            DisConnect();
            return "";
        }
    }
    //****************************************************************
    //								CAS 
    //****************************************************************		
    public CCas getObj_Cas(SqlDataReader myReader)
    {
        // Maps the current row to a new CCas under the same rules as getObj_Abs: PK_Cas must be
        // non-null, every named column must be present, and a NULL column leaves its field at the
        // CCas default.
        CCas Obj = new CCas();

        Obj.m_nPK_Cas = myReader.GetInt32(myReader.GetOrdinal("PK_Cas"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Fecha")) == false) Obj.m_dtFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Nombre_Cas")) == false) Obj.m_sNombre_Cas = myReader.GetString(myReader.GetOrdinal("Nombre_Cas"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Direccion")) == false) Obj.m_sDireccion = myReader.GetString(myReader.GetOrdinal("Direccion"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Cp")) == false) Obj.m_sCp = myReader.GetString(myReader.GetOrdinal("Cp"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Comarca")) == false) Obj.m_nFK_Comarca = myReader.GetInt32(myReader.GetOrdinal("FK_Comarca"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Municipio")) == false) Obj.m_nFK_Municipio = myReader.GetInt32(myReader.GetOrdinal("FK_Municipio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_RegionSanitaria")) == false) Obj.m_nFK_RegionSanitaria = myReader.GetInt32(myReader.GetOrdinal("FK_RegionSanitaria"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Telf")) == false) Obj.m_sTelf = myReader.GetString(myReader.GetOrdinal("Telf"));
        if (myReader.IsDBNull(myReader.GetOrdinal("R1")) == false) Obj.m_sR1 = myReader.GetString(myReader.GetOrdinal("R1"));
        // Mail_R1 and Mail_R2 are looked up with this casing here, while getObj_Abs uses mail_R1.
        // GetOrdinal tries a case-sensitive match first and then a case-insensitive one.
        if (myReader.IsDBNull(myReader.GetOrdinal("Mail_R1")) == false) Obj.m_sMail_R1 = myReader.GetString(myReader.GetOrdinal("Mail_R1"));
        if (myReader.IsDBNull(myReader.GetOrdinal("R2")) == false) Obj.m_sR2 = myReader.GetString(myReader.GetOrdinal("R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Mail_R2")) == false) Obj.m_sMail_R2 = myReader.GetString(myReader.GetOrdinal("Mail_R2"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Activo")) == false) Obj.m_bActivo = myReader.GetBoolean(myReader.GetOrdinal("Activo"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Coordinador")) == false) Obj.m_sCoordinador = myReader.GetString(myReader.GetOrdinal("Coordinador"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Mail_Coordinador")) == false) Obj.m_sMail_Coordinador = myReader.GetString(myReader.GetOrdinal("Mail_Coordinador"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Observaciones")) == false) Obj.m_sObservaciones = myReader.GetString(myReader.GetOrdinal("Observaciones"));
        // SelectedCoordinacio, NumAbsContacte and TipusCoordinacio are read as Int32, so these
        // columns must be of type int.
        if (myReader.IsDBNull(myReader.GetOrdinal("SelectedCoordinacio")) == false) Obj.m_nSelectedCoordinacio = myReader.GetInt32(myReader.GetOrdinal("SelectedCoordinacio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("NumAbsContacte")) == false) Obj.m_nNumAbsContacte = myReader.GetInt32(myReader.GetOrdinal("NumAbsContacte"));
        if (myReader.IsDBNull(myReader.GetOrdinal("TipusCoordinacio")) == false) Obj.m_nTipusCoordinacio = myReader.GetInt32(myReader.GetOrdinal("TipusCoordinacio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("ObservacionsAP")) == false) Obj.m_sObservacionsAP = myReader.GetString(myReader.GetOrdinal("ObservacionsAP"));

        return Obj;
    }

}
