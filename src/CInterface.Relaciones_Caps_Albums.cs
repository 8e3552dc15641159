/*
 * Data access for a relation table that links typed elements, and for the Cap, Sap, Ambito, Album
 * and TipoProducto tables, as part of CInterface. The methods that touch the database share one
 * pattern: call Connect, build a SqlCommand on the shared m_sqlConn, read with a SqlDataReader,
 * then close it and call DisConnect before returning. Those methods catch errors instead of
 * passing them on and return sentinel values such as -1, false or null, so callers must check
 * results. The getObj_ helpers map the reader's current row into an entity, and both the list
 * lookups and the single-item lookups reuse them. add_Relacion first calls exist_Relacion, which
 * opens and closes its own connection before the insert connects again.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using ICSharpCode.SharpZipLib.Zip;
using excel = Microsoft.Office.Interop.Excel;

public partial class CInterface
{
    #region "Relacion"

    /// <summary>
    /// Counts relation rows between element nElementoOrigen of type sOrigen and elements of type
    /// sDestino, on whichever side of the row the origin sits. Returns the count, 0 if no row comes
    /// back, and -1 if Connect fails or any step throws.
    /// </summary>
    public int getCount_Relaciones(int nElementoOrigen, string sOrigen, string sDestino)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "";

                // SQL binds AND tighter than OR, so the condition reads as (origin on side A with
                // destination type on B) OR (origin on side B with destination type on A). For
                // origin 12 with 'cap' and 'album', both rows (12,'cap',40,'album') and
                // (40,'album',12,'cap') are counted.
                sQuery = "Select count(*) as Num From Relacion where  (ElementoA = " + nElementoOrigen + ") AND (tipoElementoA = @origen) AND (tipoElementoB = @destino) OR" +
                         " (tipoElementoA = @destino) AND (ElementoB = " + nElementoOrigen + ") AND (tipoElementoB = @origen)";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                // A null type is sent as an empty string so the parameter always has a value; an
                // empty type then matches only rows whose type column is empty.
                myCommand.Parameters.AddWithValue("@origen", sOrigen ?? "");
                myCommand.Parameters.AddWithValue("@destino", sDestino ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return 0;
                }


                // count(*) without GROUP BY always yields one row, so the Read failure branch
                // above is a guard and not the usual path.
                int nRelaciones = myReader.GetInt32(myReader.GetOrdinal("Num"));

                myReader.Close();
                DisConnect();

                return nRelaciones;
            }
            // Reached only when Connect returns false; -1 keeps that apart from a real count of 0.
            return -1;
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Gives the same count as getCount_Relaciones, except that a relation is left out when its
    /// partner element id also appears as the profesional side of a profesional–abs relation, in
    /// either column order. Returns -1 on a failed connection or an error.
    /// </summary>
    public int getCount_Relaciones2(int nElementoOrigen, string sOrigen, string sDestino)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "";

                // The explicit parentheses group the first branch: origin in column A with type
                // @origen, partner in column B with type @destino, and the partner not excluded by
                // the two subqueries.
                sQuery = "Select count(*) as Num From Relacion as r1 where  ((r1.ElementoA = " + nElementoOrigen + ") ";
                sQuery = sQuery + "AND (r1.tipoElementoA = @origen) ";
                sQuery = sQuery + "AND ((r1.tipoElementoB = @destino) ";
				//evita que haya 2 CAs de un mismo CAS
                sQuery = sQuery + "AND (r1.ElementoB NOT IN (SELECT r2.ElementoA FROM Relacion as r2 WHERE r2.tipoElementoB = 'abs' AND r2.tipoElementoA = 'profesional' AND r2.ElementoA = r1.ElementoB) ";
				// Both subqueries are correlated on the partner id, so each one only tests whether
				// that id is stored as a profesional linked to an 'abs' element. The first covers
				// rows with the profesional in column A, and the second covers rows with it in
				// column B.
				sQuery = sQuery + "AND r1.ElementoB NOT IN (SELECT r2.ElementoB FROM Relacion as r2 WHERE r2.tipoElementoA = 'abs' AND r2.tipoElementoB = 'profesional' AND r2.ElementoB = r1.ElementoB)))) ";

                // Mirror branch for rows where the origin is stored in column B. Here the partner
                // is ElementoA, and the same two exclusion tests apply to it.
                sQuery = sQuery + "OR ((r1.ElementoB = " + nElementoOrigen + ") ";
                sQuery = sQuery + "AND (r1.tipoElementoB = @origen) ";
                sQuery = sQuery + "AND ((r1.tipoElementoA = @destino) ";
				//evita que haya 2 CAs de un mismo CAS
                sQuery = sQuery + "AND (r1.ElementoA NOT IN (SELECT r2.ElementoA FROM Relacion as r2 WHERE r2.tipoElementoB = 'abs' AND r2.tipoElementoA = 'profesional' AND r2.ElementoA = r1.ElementoA) ";
				sQuery = sQuery + "AND r1.ElementoA NOT IN (SELECT r2.ElementoB FROM Relacion as r2 WHERE r2.tipoElementoA = 'abs' AND r2.tipoElementoB = 'profesional' AND r2.ElementoB = r1.ElementoA))))";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@origen", sOrigen ?? "");
                myCommand.Parameters.AddWithValue("@destino", sDestino ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return 0;
                }


                int nRelaciones = myReader.GetInt32(myReader.GetOrdinal("Num"));

                myReader.Close();
                DisConnect();

                return nRelaciones;
            }
            return -1;
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Returns every relation row that links the origin to elements of type sDestino, in either
    /// column order, as CRelacion objects. It returns null both when nothing matches and when the
    /// connection or reading fails, so callers cannot tell these cases apart.
    /// </summary>
    public ArrayList getAll_Relaciones(int nElementoOrigen, string sOrigen, string sDestino)
    {
        try
        {
            if (Connect())
            {
                // Uses the same WHERE logic as getCount_Relaciones: AND groups before OR, which
                // gives the two orientation branches.
                string sQuery = "Select * From Relacion where  (ElementoA = " + nElementoOrigen + ") AND (tipoElementoA = @origen) AND (tipoElementoB = @destino) OR" +
                         " (tipoElementoA = @destino) AND (ElementoB = " + nElementoOrigen + ") AND (tipoElementoB = @origen)";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@origen", sOrigen ?? "");
                myCommand.Parameters.AddWithValue("@destino", sDestino ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CElementosList = new ArrayList();
                while (myReader.Read())
                {
                    CRelacion oElement = new CRelacion();
                    oElement.m_nPK_Relacion = myReader.GetInt32(myReader.GetOrdinal("PK_Relacion"));
                    oElement.m_nElementoA = myReader.GetInt32(myReader.GetOrdinal("ElementoA"));
                    oElement.m_nElementoB = myReader.GetInt32(myReader.GetOrdinal("ElementoB"));
                    oElement.m_stipoElementoA = myReader.GetString(myReader.GetOrdinal("tipoElementoA"));
                    // tipoElementoB is the only column checked for NULL. When it is NULL, the
                    // field keeps its CRelacion default, while a NULL in another mapped column
                    // makes the getter throw and the method returns null through the catch.
                    if (!myReader.IsDBNull(myReader.GetOrdinal("tipoElementoB"))) oElement.m_stipoElementoB = myReader.GetString(myReader.GetOrdinal("tipoElementoB"));
                    CElementosList.Add(oElement);
                }

                myReader.Close();
                DisConnect();

                if (CElementosList.Count > 0)
                    return CElementosList;
            }
            // Also reached after a successful read that found no rows, because of the Count check
            // above.
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Counts active Profesional rows that either have a listaCas value and no listaAbs value, or
    /// have AbsCaps set to 1. Returns 0 when none match and -1 on a failed connection or an error.
    /// </summary>
    public int getCountCasRef()
    {
        try
        {
            if (Connect())
            {
                string sQuery = "Select * From Profesional Where 1=1 ";
                // The OR sits inside its own parentheses, so Activo=1 applies to both
                // alternatives; for example, a row with listaCas 'x', listaAbs NULL and Activo 0
                // is not counted.
                sQuery = sQuery + " AND ((listaCas IS NOT NULL AND listaCas != '' AND (listaAbs IS NULL OR listaAbs='')) OR AbsCaps=1)";
                sQuery = sQuery + " And Activo=1";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CElementosList = new ArrayList();
                // Each matching row is mapped through getObj_Profesional and kept in a list only
                // so that its Count can be returned.
                while (myReader.Read())
                    CElementosList.Add(getObj_Profesional(myReader));

                myReader.Close();

                DisConnect();

                return CElementosList.Count;
            }
            return -1;
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }




    /// <summary>
    /// Inserts a relation between element A and element B unless exist_Relacion finds one in either
    /// orientation. Returns true only when the insert runs, and false when the relation already
    /// exists, Connect fails or an exception occurs.
    /// </summary>
    public bool add_Relacion(int nElementoA, string tipoElementoA, int nElementoB, string tipoElementoB)
    {
        try
        {
            // exist_Relacion opens and closes its own connection, so this check finishes before
            // Connect below; the check and the insert are separate round trips.
            if (exist_Relacion(nElementoA, tipoElementoA, nElementoB, tipoElementoB) == false)
            {
                if (Connect())
                {
                    string fields, values;

                    fields = "ElementoA, tipoElementoA, ElementoB, tipoElementoB";

                    // The element ids are written into the statement text as integers, while the
                    // two type names go in as parameters.
                    values = nElementoA + ", " +
                        "@tipoElementoA, " +
                        nElementoB + ", " +
                        "@tipoElementoB";


                    string myQuery;
                    myQuery = "Insert into Relacion (" + fields + " ) Values(" + values + ")";

                    SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                    // Type names are trimmed before they are stored; a null type makes Trim throw,
                    // and the catch turns that into false.
                    myCommand.Parameters.AddWithValue("@tipoElementoA", tipoElementoA.Trim());
                    myCommand.Parameters.AddWithValue("@tipoElementoB", tipoElementoB.Trim());
                    myCommand.ExecuteNonQuery();

                    DisConnect();
                    return true;
                }
            }
            // False here covers both an existing relation and a failed Connect.
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }


    /// <summary>
    /// Reports whether a relation joins the two elements in either orientation. A call with
    /// (5,'cap',9,'album') returns true for the stored row (5,'cap',9,'album') and also for
    /// (9,'album',5,'cap'). Returns false when there is no match, Connect fails or an error occurs.
    /// </summary>
    public bool exist_Relacion(int nElementoA, string tipoElementoA, int nElementoB, string tipoElementoB)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "Select * From Relacion where ";
                sQuery = sQuery + "(tipoElementoA=@tipoElementoA And ElementoA=" + nElementoA;
                sQuery = sQuery + " And tipoElementoB=@tipoElementoB And ElementoB=" + nElementoB + ")";
                // "Or" is appended without spaces, but the closing and opening parentheses around
                // it keep the SQL tokens apart.
                sQuery = sQuery + "Or";
                sQuery = sQuery + "(tipoElementoB=@tipoElementoA And ElementoB=" + nElementoA;
                sQuery = sQuery + " And tipoElementoA=@tipoElementoB And ElementoA=" + nElementoB + ")";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@tipoElementoA", tipoElementoA ?? "");
                myCommand.Parameters.AddWithValue("@tipoElementoB", tipoElementoB ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                // Only the existence of a first row matters; the row contents are not read.
                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return false;
                }

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }


    /// <summary>
    /// Deletes the relation with the given primary key. Returns true once the statement runs, even
    /// when no row had that key, and false on a failed Connect or an error.
    /// </summary>
    public bool remove_Relacion(int nRelacionId)
    {
        try
        {
            if (Connect())
            {
                string myQuery = "DELETE FROM Relacion WHERE PK_Relacion=" + nRelacionId;
                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }


    /// <summary>
    /// Reports whether the profesional identified by prof_id has any relation to an element of type
    /// tipo, with the profesional stored in either column. The id arrives as a string parameter and
    /// is compared against the element id columns.
    /// </summary>
    public bool isExistRelacionsProfesional(string prof_id, string tipo)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "Select * From Relacion where ";
                sQuery = sQuery + "(tipoElementoA='profesional' And ElementoA=@prof_id";
                sQuery = sQuery + " And tipoElementoB=@tipo )";
                sQuery = sQuery + "Or";
                sQuery = sQuery + "(tipoElementoB='profesional' And ElementoB=@prof_id";
                sQuery = sQuery + " And tipoElementoA=@tipo )";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                // A null id or type is sent as an empty string rather than as a null parameter
                // value.
                myCommand.Parameters.AddWithValue("@prof_id", prof_id ?? "");
                myCommand.Parameters.AddWithValue("@tipo", tipo ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return false;
                }

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Removes every link between the profesional and 'cas' or 'abs' elements, in both
    /// orientations, and then empties the listaAbs and listaCas columns of that profesional.
    /// Returns true after both statements run.
    /// </summary>
    public bool removeRelacionsAbsCasProfesional(string prof_id)
    {
        try
        {
            if (Connect())
            {
                //Elimina els AbsCas del profesional
                string myQuery = "delete from Relacion ";
                // AND groups before OR, so there are two alternatives: the profesional in column A
                // with a cas or abs partner in B, or the profesional in column B with a cas or abs
                // partner in A.
                myQuery = myQuery + "where elementoA =@prof_id AND tipoElementoA = 'profesional' AND ( tipoElementoB = 'cas' OR tipoElementoB = 'abs' ) ";
                myQuery = myQuery + "OR elementoB =@prof_id AND tipoElementoB = 'profesional' AND ( tipoElementoA = 'cas' OR tipoElementoA = 'abs' )";

                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@prof_id", prof_id ?? "");
                myCommand.ExecuteNonQuery();

                //Actualitza el CA secundari
                string myUpdate = "UPDATE Profesional ";
                myUpdate = myUpdate + "SET listaAbs='', listaCas='' ";
                myUpdate = myUpdate + "WHERE Pk_Profesional=@prof_id";

                // The update runs after the delete on the same open connection; if the update
                // throws, the rows already deleted stay deleted and the method returns false.
                SqlCommand commandUpdate = new SqlCommand(myUpdate, this.m_sqlConn);
                commandUpdate.Parameters.AddWithValue("@prof_id", prof_id ?? "");
                commandUpdate.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }

    #endregion

    #region "Cap"

    /// <summary>
    /// Builds a CCap from the reader's current row, so the caller must already have called Read
    /// successfully. PK_Cap must be non-null; each other column is copied only when it is not NULL
    /// and otherwise keeps the CCap default. Every column is looked up by name, so the result set
    /// must contain all of them.
    /// </summary>
    public CCap getObj_Cap(SqlDataReader myReader)
    {
        CCap oElement = new CCap();

        oElement.m_nPK_Cap = myReader.GetInt32(myReader.GetOrdinal("PK_Cap"));

        if (myReader.IsDBNull(myReader.GetOrdinal("Alta_Cap")) == false)
            oElement.m_dtAlta_Cap = myReader.GetDateTime(myReader.GetOrdinal("Alta_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Comarca")) == false)
            oElement.m_nFK_Comarca = myReader.GetInt32(myReader.GetOrdinal("FK_Comarca"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_Municipio")) == false)
            oElement.m_nFK_Municipio = myReader.GetInt32(myReader.GetOrdinal("FK_Municipio"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FK_RegionSanitaria")) == false)
            oElement.m_nFK_RegionSanitaria = myReader.GetInt32(myReader.GetOrdinal("FK_RegionSanitaria"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Nombre_Cap")) == false)
            oElement.m_sNombre_Cap = myReader.GetString(myReader.GetOrdinal("Nombre_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Direccion_Cap")) == false)
            oElement.m_sDireccion_Cap = myReader.GetString(myReader.GetOrdinal("Direccion_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Cp_Cap")) == false)
            oElement.m_sCp_Cap = myReader.GetString(myReader.GetOrdinal("Cp_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Telefono_Cap")) == false)
            oElement.m_sTelefono_Cap = myReader.GetString(myReader.GetOrdinal("Telefono_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Activo_Cap")) == false)
            oElement.m_bActivo_Cap = myReader.GetBoolean(myReader.GetOrdinal("Activo_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Observaciones_Cap")) == false)
            oElement.m_sObservaciones_Cap = myReader.GetString(myReader.GetOrdinal("Observaciones_Cap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("EntidadGestora_Cap")) == false)
            oElement.m_sEntidadGestora_Cap = myReader.GetString(myReader.GetOrdinal("EntidadGestora_Cap"));

        return oElement;
    }


    /// <summary>
    /// Lists Caps together with their Comarca, Municipio and RegionSanitaria. Optional filters are
    /// a fragment of the Cap name, a fragment of a related profesional's name or surnames, and a
    /// comarca id. Returns null when nothing matches or on any failure.
    /// </summary>
    public ArrayList getAll_Caps(string nombreCap, string profesional, int nComarcaId)
    {
        try
        {
            if (this.Connect() == true)
            {
                // The comma joins with equality conditions act as inner joins, so a Cap is not
                // listed when its comarca, municipio or region key has no matching row.
                string sQuery = "SELECT * FROM Cap as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
                sQuery = sQuery + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sQuery = sQuery + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";


                // Only an empty string skips this filter. A null value passes the test and is sent
                // as an empty parameter, so LIKE '%%' then accepts every non-null name.
                if (nombreCap != "")
                    sQuery = sQuery + " And Nombre_Cap LIKE '%' + @nombreCap + '%'";

                // Profesional matches go through Profesional_Cap: a Cap is kept when any linked
                // profesional's Nombre, Apellido_1 or Apellido_2 contains the text. A null
                // profesional makes Trim throw, and the method returns null.
                if (profesional.Trim() != "")
                {
                    sQuery = sQuery + " And PK_Cap in (Select FK_Cap from Profesional_Cap where FK_Profesional in (Select PK_Profesional from Profesional where Nombre like '%' + @profesional + '%'" +
                        " Or Apellido_1 like '%' + @profesional + '%' Or Apellido_2 like '%' + @profesional + '%'))";
                }

                // A comarca id of zero or below means no comarca filter.
                if (nComarcaId > 0)
                    sQuery = sQuery + " And FK_Comarca=" + nComarcaId;

                sQuery = sQuery + " Order by Nombre_Cap";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                // Both parameters are always added, even when their filter was not appended; a
                // parameter the text does not reference is simply not used.
                myCommand.Parameters.AddWithValue("@nombreCap", nombreCap ?? "");
                myCommand.Parameters.AddWithValue("@profesional", profesional.Trim());
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CAreaList = new ArrayList();
                while (myReader.Read())
                {
                    // The Cap and its three related objects are all built from the same joined row
                    // before the loop moves on.
                    CCap oElement = getObj_Cap(myReader);
                    oElement.m_CComarca = getObj_Comarca(myReader);
                    oElement.m_CMunicipio = getObj_Municipio(myReader);
                    oElement.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);
                    CAreaList.Add(oElement);
                }

                myReader.Close();
                DisConnect();

                if (CAreaList.Count > 0)
                    return CAreaList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Lists Caps with the same joins as the filtered overload, restricted to the primary keys
    /// given in a semicolon-separated string. An empty or whitespace-only string removes the
    /// restriction and returns every Cap, while null makes Trim throw and the method returns null.
    /// </summary>
    public ArrayList getAll_Caps(string arrayItems)
    {
        try
        {
            if (this.Connect() == true)
            {
                string sQuery = "SELECT * FROM Cap as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
                sQuery = sQuery + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sQuery = sQuery + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";

                ArrayList parametros = new ArrayList();

                if (arrayItems.Trim() != "")
                {

                    // Opening the group with 1=2 lets each id be appended as " Or PK_Cap=..."; if
                    // no usable id follows, the group stays false and no rows come back.
                    sQuery = sQuery + " And (1=2 ";
                    if (arrayItems.Length > 0)
                    {
                        char[] delimiterChars = { ';' };
                        string[] splitItems = arrayItems.Split(delimiterChars);
                        // Empty pieces are skipped but the index keeps counting, so "3;;7" yields
                        // (1=2 Or PK_Cap=@cap0 Or PK_Cap=@cap2) with @cap0 set to '3' and @cap2
                        // set to '7'.
                        for (int i = 0; i < splitItems.Length; i++)
                            if (splitItems[i] != "")
                            {
                                sQuery = sQuery + " Or PK_Cap=@cap" + i;
                                // Each id is sent as a string parameter and compared with the key
                                // column.
                                parametros.Add(new SqlParameter("@cap" + i, splitItems[i]));
                            }
                    }
                    sQuery = sQuery + ")";
                }


                sQuery = sQuery + " Order by Nombre_Cap";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                // The parameters are collected first because the command is only created once the
                // full text has been built.
                foreach (SqlParameter parametro in parametros)
                    myCommand.Parameters.Add(parametro);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CAreaList = new ArrayList();
                while (myReader.Read())
                {
                    CCap oElement = getObj_Cap(myReader);
                    oElement.m_CComarca = getObj_Comarca(myReader);
                    oElement.m_CMunicipio = getObj_Municipio(myReader);
                    oElement.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);
                    CAreaList.Add(oElement);
                }

                myReader.Close();
                DisConnect();

                if (CAreaList.Count > 0)
                    return CAreaList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Returns the first Cap, with its related objects, that matches the id when the id is positive
    /// and contains sNombre in its name when sNombre is not empty. With id 0 and an empty name no
    /// extra filter applies, and the first joined row is used. Returns null on no match or on
    /// error.
    /// </summary>
    public CCap get_Cap(int nCapId, string sNombre)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM Cap as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
                sQuery = sQuery + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
                sQuery = sQuery + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";

                if (nCapId > 0)
                    sQuery = sQuery + " And PK_Cap=" + nCapId.ToString();

                if (sNombre != "")
                    sQuery = sQuery + " And Nombre_Cap LIKE '%' + @sNombre + '%'";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@sNombre", sNombre ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                // Only the first row is read, so other matches from a name search are ignored;
                // with no ORDER BY, the database decides which row comes first.
                if (myReader.Read())
                {
                    CCap oElement = getObj_Cap(myReader);
                    oElement.m_CComarca = getObj_Comarca(myReader);
                    oElement.m_CMunicipio = getObj_Municipio(myReader);
                    oElement.m_CRegionSanitaria = getObj_RegionSanitaria(myReader);

                    myReader.Close();
                    DisConnect();

                    return oElement;
                }


                myReader.Close();
                DisConnect();
                return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Deletes the Cap with that key and returns true once the statement runs, whether or not a row
    /// was removed; returns false on a failed Connect or an error.
    /// </summary>
    public bool remove_Cap(int nCapId)
    {
        try
        {
            if (Connect())
            {
                string myQuery = "DELETE FROM Cap WHERE PK_Cap=" + nCapId.ToString();
                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }


    /// <summary>
    /// Inserts a Cap with the given name and the current time as Alta_Cap, then returns the new
    /// identity value. Returns -1 if Connect fails or the insert throws, and -2 if reading the new
    /// id throws.
    /// </summary>
    public int add_Cap(string Nombre)
    {
        try
        {
            if (Connect())
            {
                // Each single quote in the trimmed name is replaced by an acute accent before the
                // name goes into the statement text, so "O'Neil" is stored as "O´Neil".
                string myQuery = "Insert into Cap (Alta_Cap,Nombre_Cap) Values(@Alta_Cap,'" +
                 Nombre.Trim().Replace("'", "´") + "')";

                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@Alta_Cap", System.DateTime.Now);
                myCommand.ExecuteNonQuery();

                // The same command and the still-open connection are reused so that @@IDENTITY
                // reads the identity produced by this session's insert; calling DisConnect first
                // would lose it. The @Alta_Cap parameter stays attached but is not referenced.
                myQuery = "select cast(@@IDENTITY as int)";
                myCommand.CommandText = myQuery;
                SqlDataReader myReader = myCommand.ExecuteReader();
                try
                {
                    int nMax = 0;
                    // The query yields one row; if its value is NULL, nMax stays 0.
                    while (myReader.Read())
                    {
                        if (myReader.IsDBNull(0) == false)
                            nMax = myReader.GetInt32(0);
                    }
                    myReader.Close();
                    DisConnect();
                    return nMax;
                }
                catch (Exception ex)
                {
                    myReader.Close();
                    DisConnect();
                    return -2;
                }
            }
            return -1;
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }

    #endregion

    #region "Sap"

    /// <summary>
    /// Builds a CSap from the current row: the key is required, and the name is copied only when it
    /// is not NULL.
    /// </summary>
    public CSap getObj_Sap(SqlDataReader myReader)
    {
        CSap oElement = new CSap();

        oElement.m_nPK_Sap = myReader.GetInt32(myReader.GetOrdinal("PK_Sap"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Nombre_Sap")) == false)
            oElement.m_sNombre_Sap = myReader.GetString(myReader.GetOrdinal("Nombre_Sap"));

        return oElement;
    }


    /// <summary>
    /// Returns all Saps ordered by name, or null when the table is empty or the query fails.
    /// </summary>
    public ArrayList getAll_Saps()
    {
        try
        {
            if (this.Connect() == true)
            {
                string sQuery = "SELECT * FROM Sap";
                sQuery = sQuery + " Order by Nombre_Sap";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CAreaList = new ArrayList();
                while (myReader.Read())
                {
                    CSap oElement = getObj_Sap(myReader);
                    CAreaList.Add(oElement);
                }

                myReader.Close();
                DisConnect();

                if (CAreaList.Count > 0)
                    return CAreaList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Looks up one Sap by key, by exact name, or by both. At least one of them must be given: with
    /// id 0 and an empty name the text ends at "Where", execution throws, and the result is null.
    /// </summary>
    public CSap get_Sap(int nSapId, string sNombre)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM Sap Where ";

                if (nSapId > 0)
                    sQuery = sQuery + "PK_Sap=" + nSapId.ToString();

                // The " And " joiner is added only when the id clause was written, giving for
                // example "PK_Sap=4 And Nombre_Sap=@sNombre". The name must match exactly here,
                // unlike the LIKE search in get_Cap.
                if (sNombre != "")
                    sQuery = sQuery + (nSapId > 0 ? " And " : "") + "Nombre_Sap=@sNombre";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@sNombre", sNombre ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }

                CSap oElement = getObj_Sap(myReader);

                myReader.Close();
                DisConnect();

                return oElement;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    #endregion

    #region "Ambito"

    /// <summary>
    /// Builds a CAmbito from the current row: the key is required, and the name is copied only when
    /// it is not NULL.
    /// </summary>
    public CAmbito getObj_Ambito(SqlDataReader myReader)
    {
        CAmbito oElement = new CAmbito();

        oElement.m_nPK_Ambito = myReader.GetInt32(myReader.GetOrdinal("PK_Ambito"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Nombre_Ambito")) == false)
            oElement.m_sNombre_Ambito = myReader.GetString(myReader.GetOrdinal("Nombre_Ambito"));

        return oElement;
    }


    /// <summary>
    /// Returns all Ambitos ordered by name. Unlike getAll_Saps, an empty table gives an empty list,
    /// not null; null means Connect failed or the query threw.
    /// </summary>
    public ArrayList getAll_Ambitos()
    {
        try
        {
            if (this.Connect() == true)
            {
                string sQuery = "SELECT * FROM Ambito";
                sQuery = sQuery + " Order by Nombre_Ambito";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CAreaList = new ArrayList();
                while (myReader.Read())
                {
                    CAmbito oElement = getObj_Ambito(myReader);
                    CAreaList.Add(oElement);
                }

                myReader.Close();
                DisConnect();

                return CAreaList;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Follows the same lookup rules as get_Sap, on Ambito: the id is used when positive, the exact
    /// name when not empty, at least one is required, and only the first row is read.
    /// </summary>
    public CAmbito get_Ambito(int nAmbitoId, string sNombre)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM Ambito Where ";

                if (nAmbitoId > 0)
                    sQuery = sQuery + "PK_Ambito=" + nAmbitoId.ToString();

                if (sNombre != "")
                    sQuery = sQuery + (nAmbitoId > 0 ? " And " : "") + "Nombre_Ambito=@sNombre";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@sNombre", sNombre ?? "");
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read() == false)
                {
                    myReader.Close();
                    DisConnect();
                    return null;
                }

                CAmbito oElement = getObj_Ambito(myReader);

                myReader.Close();
                DisConnect();

                return oElement;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }

    #endregion

    #region "Album"

    /// <summary>
    /// Builds a CAlbum from the current row. Only PK_Album is required; each other column keeps the
    /// CAlbum default when it is NULL.
    /// </summary>
    private CAlbum getObj_Album(SqlDataReader myReader)
    {
        CAlbum oElement = new CAlbum();

        oElement.m_nPK_Album = myReader.GetInt32(myReader.GetOrdinal("PK_Album"));
        if (myReader.IsDBNull(myReader.GetOrdinal("DescripcionAlbum")) == false)
            oElement.m_sDescripcionAlbum = myReader.GetString(myReader.GetOrdinal("DescripcionAlbum"));
        if (myReader.IsDBNull(myReader.GetOrdinal("NombreAlbum")) == false)
            oElement.m_sNombreAlbum = myReader.GetString(myReader.GetOrdinal("NombreAlbum"));
        if (myReader.IsDBNull(myReader.GetOrdinal("FechaAlbum")) == false)
            oElement.m_dFechaAlbum = myReader.GetDateTime(myReader.GetOrdinal("FechaAlbum"));
        if (myReader.IsDBNull(myReader.GetOrdinal("TotalFotos")) == false)
            oElement.m_nTotalFotos = myReader.GetInt32(myReader.GetOrdinal("TotalFotos"));
        if (myReader.IsDBNull(myReader.GetOrdinal("Destacado")) == false)
            oElement.m_bDestacado = myReader.GetBoolean(myReader.GetOrdinal("Destacado"));


        return oElement;
    }


    /// <summary>
    /// Lists albums, newest FechaAlbum first, optionally filtered by text found in the name or the
    /// description. destacado true keeps only featured albums, while false applies no featured
    /// filter. Returns null when nothing matches or on error, and a null texto makes Trim throw,
    /// which also returns null.
    /// </summary>
    public ArrayList getAll_Albums(string texto, bool destacado)
    {
        try
        {
            if (this.Connect() == true)
            {
                string sQuery = "SELECT * FROM Album Where 1=1";

                if (texto.Trim() != "")
                {
                    // The same @texto parameter appears in both LIKE tests, so one value searches
                    // both the name and the description.
                    sQuery = sQuery + " And (NombreAlbum like '%' + @texto + '%' Or DescripcionAlbum like '%' + @texto + '%')";
                }

                if (destacado) sQuery += " And Destacado = 1";

                sQuery = sQuery + " Order by FechaAlbum desc";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@texto", texto.Trim());
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CElementList = new ArrayList();
                while (myReader.Read())
                    CElementList.Add(getObj_Album(myReader));

                myReader.Close();
                DisConnect();

                if (CElementList.Count > 0)
                    return CElementList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Works like getAll_Albums, except that destacado false restricts the list to rows with
    /// Destacado = 0. The two values therefore split the albums into disjoint sets, and rows with a
    /// NULL Destacado match neither.
    /// </summary>
    public ArrayList getAll_AlbumsDestacados(string texto, bool destacado)
    {
        try
        {
            if (this.Connect() == true)
            {
                string sQuery = "SELECT * FROM Album Where 1=1";

                if (texto.Trim() != "")
                {
                    sQuery = sQuery + " And (NombreAlbum like '%' + @texto + '%' Or DescripcionAlbum like '%' + @texto + '%')";
                }

                if (destacado) sQuery += " And Destacado = 1";
                else sQuery += " And Destacado = 0";

                sQuery = sQuery + " Order by FechaAlbum desc";

                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@texto", texto.Trim());
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CElementList = new ArrayList();
                while (myReader.Read())
                    CElementList.Add(getObj_Album(myReader));

                myReader.Close();
                DisConnect();

                if (CElementList.Count > 0)
                    return CElementList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }



    /// <summary>
    /// Returns the album with the given key, or null when it does not exist, Connect fails or the
    /// query throws.
    /// </summary>
    public CAlbum get_Album(int nAlbumId)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM Album Where PK_Album=" + nAlbumId.ToString();
                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read())
                {
                    CAlbum oElement = getObj_Album(myReader);

                    myReader.Close();
                    DisConnect();

                    return oElement;
                }

                myReader.Close();
                DisConnect();
                return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }




    /// <summary>
    /// Inserts an album with the given name, the current time as FechaAlbum and Destacado 0, then
    /// returns the new identity value. Returns -2 if reading that value fails, and -1 on a failed
    /// Connect or an insert error.
    /// </summary>
    public int add_Album(string nombre)
    {
        try
        {
            if (Connect())
            {
                string _fields, _values;

                _fields = "NombreAlbum, FechaAlbum, Destacado";

                // Quotes in the name become the acute accent character; unlike add_Cap the name is
                // not trimmed, and a null name throws and returns -1.
                _values = "'" + nombre.Replace("'", "´") + "', " +
                    "@FechaAlbum, 0";


                string myQuery;
                myQuery = "Insert into Album (" + _fields + " ) Values(" + _values + ")";

                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.Parameters.AddWithValue("@FechaAlbum", System.DateTime.Now);

                myCommand.ExecuteNonQuery();

                // As in add_Cap, the identity is read on the same open connection right after the
                // insert; a NULL result leaves 0.
                myQuery = "select cast(@@IDENTITY as int)";
                myCommand.CommandText = myQuery;
                SqlDataReader myReader = myCommand.ExecuteReader();
                try
                {
                    int nMax = 0;
                    while (myReader.Read())
                    {
                        if (myReader.IsDBNull(0) == false)
                            nMax = myReader.GetInt32(0);
                    }
                    myReader.Close();
                    DisConnect();
                    return nMax;
                }
                catch (Exception ex)
                {
                    myReader.Close();
                    DisConnect();
                    return -2;
                }
            }
            return -1;
        }
        catch (Exception ex)
        {
            DisConnect();
            return -1;
        }
    }


    /// <summary>
    /// Deletes the album with that key. Returns true once the statement runs, even if no row
    /// matched, and false on a failed Connect or an error.
    /// </summary>
    public bool remove_Album(int nAlbumId)
    {
        try
        {
            if (Connect())
            {
                string myQuery = "DELETE FROM Album WHERE PK_Album=" + nAlbumId.ToString();
                SqlCommand myCommand = new SqlCommand(myQuery, this.m_sqlConn);
                myCommand.ExecuteNonQuery();

                DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ex)
        {
            DisConnect();
            return false;
        }
    }



    #endregion

    #region "TipoProducto"

    /// <summary>
    /// Builds a CTipoProducto from the current row: the key is required, and NombreTipo is copied
    /// only when it is not NULL.
    /// </summary>
    public CTipoProducto getObj_TipoProducto(SqlDataReader myReader)
    {
        CTipoProducto oElement = new CTipoProducto();

        oElement.m_nPK_TipoProducto = myReader.GetInt32(myReader.GetOrdinal("PK_TipoProducto"));
        if (myReader.IsDBNull(myReader.GetOrdinal("NombreTipo")) == false)
            oElement.m_sNombreTipo = myReader.GetString(myReader.GetOrdinal("NombreTipo"));

        return oElement;
    }


    /// <summary>
    /// Returns the product type with that key, or null when it does not exist, Connect fails or the
    /// query throws.
    /// </summary>
    public CTipoProducto get_TipoProducto(int nTipoProductoId)
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM TipoProducto Where PK_TipoProducto=" + nTipoProductoId.ToString();
                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (myReader.Read())
                {
                    CTipoProducto oElement = getObj_TipoProducto(myReader);

                    myReader.Close();
                    DisConnect();

                    return oElement;
                }

                myReader.Close();
                DisConnect();
                return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }


    /// <summary>
    /// Returns all product types ordered by NombreTipo, or null when there are none or on error.
    /// </summary>
    public ArrayList getAll_TiposProducto()
    {
        try
        {
            if (Connect())
            {
                string sQuery = "SELECT * FROM TipoProducto Order by NombreTipo";
                SqlCommand myCommand = new SqlCommand(sQuery, this.m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList CElementList = new ArrayList();
                while (myReader.Read())
                    CElementList.Add(getObj_TipoProducto(myReader));

                myReader.Close();
                DisConnect();

                if (CElementList.Count > 0)
                    return CElementList;
                else
                    return null;
            }
            return null;
        }
        catch (Exception ex)
        {
            DisConnect();
            return null;
        }
    }
    #endregion

}
