/*
 * Reads and writes SQL Server tables for Cas records with their Comarca, Municipio and
 * RegionSanitaria, for newsletter subscribers, and for professionals with their access log and
 * Relacion links. Each query method opens the shared m_sqlConn through Connect, builds and runs
 * one command, and maps rows into objects, mostly through the getObj_ helpers while the reader
 * sits on each row. It then closes the reader and calls DisConnect, and it swallows any exception,
 * reporting it as null, false, "", a negative number or nothing. Lists come back as ArrayList,
 * with null in place of an empty list. The getLista methods produce hyphen-separated ids that
 * addHtmlCode turns into HTML links by looking each id up again, while getAll_Cas(string) and
 * getAll_Profesionales take semicolon-separated id lists.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

public partial class CInterface
{
    /// <summary>
    /// Searches Cas rows joined to their Comarca, Municipio and RegionSanitaria rows, with every
    /// filter optional and combined by AND. An empty nombreCas or profesional, or an id of zero or
    /// below, drops that filter, so with all defaults every Cas is listed. A null string argument
    /// throws inside the try, and the method then returns null, the same value it gives for a
    /// failed connection or an empty result, so callers cannot tell those cases apart.
    /// </summary>
    public ArrayList getAll_Cas(
      string nombreCas,
      string profesional,
      int nIdMunicipi,
      int nIdRegioSanitaria)
    {
        try
        {
            if (!this.Connect())
                return null;
            // The comma joins plus the three key equalities below act as inner joins, so a Cas
            // whose FK_Municipio, FK_Comarca or FK_RegionSanitaria has no matching row never
            // appears in this result.
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            cmdText += " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            cmdText += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            if (nombreCas != "")
                cmdText += " and Nombre_Cas LIKE @nombreCas";
            if (nIdMunicipi > 0)
                cmdText += " and PK_Municipio =" + nIdMunicipi.ToString();
            if (nIdRegioSanitaria > 0)
                cmdText += " and PK_RegionSanitaria =" + nIdRegioSanitaria.ToString();
            // The subquery goes through the Profesional_Cas link table, so a Cas matches when any
            // linked professional has the text in Nombre or either surname; one @profesional
            // parameter serves all three LIKE tests.
            if (profesional.Trim() != "")
                cmdText += " And PK_Cas in (Select FK_Cas from Profesional_Cas where FK_Profesional in (Select PK_Profesional from Profesional where Nombre like @profesional Or Apellido_1 like @profesional Or Apellido_2 like @profesional))";
            cmdText += " Order by Nombre_Cas";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            // Parameters are added only under the same conditions that put their placeholders into
            // the text, so every referenced name is bound.
            if (nombreCas != "")
                sqlCommand.Parameters.AddWithValue("@nombreCas", "%" + nombreCas.ToString() + "%");
            if (profesional.Trim() != "")
                sqlCommand.Parameters.AddWithValue("@profesional", "%" + profesional.Trim() + "%");
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            ArrayList all_Cas = new ArrayList();
            while (myReader.Read())
            {
                // Each getObj_ helper reads its own columns from the same joined row, so the
                // reader has to stay on that row until all four have run.
                CCas objCas = this.getObj_Cas(myReader);
                objCas.m_CComarca = this.getObj_Comarca(myReader);
                objCas.m_CMunicipio = this.getObj_Municipio(myReader);
                objCas.m_CRegionSanitaria = this.getObj_RegionSanitaria(myReader);
                all_Cas.Add(objCas);
            }
            myReader.Close();
            this.DisConnect();
            // An empty list is turned into null, so callers test for null rather than for Count ==
            // 0.
            return all_Cas.Count > 0 ? all_Cas : null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Loads the Cas rows whose PK_Cas appears in a semicolon-separated id list, with the same
    /// joins as the search above. An empty or whitespace-only list adds no filter and returns every
    /// Cas, while a list of separators only, such as ";;", ends as "(1=2 )", matches nothing and
    /// gives null.
    /// </summary>
    public ArrayList getAll_Cas(string arrayItems)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            cmdText += " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            cmdText += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            ArrayList pkValues = new ArrayList();
            if (arrayItems.Trim() != "")
            {
                // Opening the group with the always-false 1=2 lets every id be appended the same
                // way as " Or PK_Cas=@pkN", with no special case for the first one. For "3;;8" the
                // empty middle item is skipped, the text becomes "And (1=2 Or PK_Cas=@pk0 Or
                // PK_Cas=@pk1)", and pkValues holds "3" and "8".
                cmdText += " And (1=2 ";
                foreach (string sItem in arrayItems.Split(';'))
                {
                    if (sItem != "")
                    {
                        // pkValues.Count is read before the Add, so the placeholder suffix equals
                        // the index the value gets, which the binding loop below relies on.
                        cmdText += " Or PK_Cas=@pk" + pkValues.Count.ToString();
                        pkValues.Add(sItem);
                    }
                }
                cmdText += ")";
            }
            cmdText += " Order by Nombre_Cas";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            for (int i = 0; i < pkValues.Count; i++)
                sqlCommand.Parameters.AddWithValue("@pk" + i.ToString(), pkValues[i]);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            ArrayList all_Cas = new ArrayList();
            while (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                objCas.m_CComarca = this.getObj_Comarca(myReader);
                objCas.m_CMunicipio = this.getObj_Municipio(myReader);
                objCas.m_CRegionSanitaria = this.getObj_RegionSanitaria(myReader);
                all_Cas.Add(objCas);
            }
            myReader.Close();
            this.DisConnect();
            return all_Cas.Count > 0 ? all_Cas : null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Lists the Cas rows linked to one professional through Profesional_Cas, or every Cas when
    /// nIdProfesional is zero or below. The query reads only the Cas table, so, unlike the other
    /// overloads, it leaves m_CComarca, m_CMunicipio and m_CRegionSanitaria unset on each result.
    /// </summary>
    public ArrayList getAll_Cas(int nIdProfesional)
    {
        try
        {
            if (!this.Connect())
                return null;
            // "where 1=1" gives the optional filter a fixed clause to follow with " And".
            string cmdText = "SELECT * FROM Cas where 1=1 ";
            if (nIdProfesional > 0)
                cmdText = cmdText + " And PK_Cas in (Select FK_Cas from Profesional_Cas where FK_Profesional = " + nIdProfesional.ToString() + ")";
            cmdText += " Order by Nombre_Cas";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            ArrayList all_Cas = new ArrayList();
            while (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                all_Cas.Add(objCas);
            }
            myReader.Close();
            this.DisConnect();
            return all_Cas.Count > 0 ? all_Cas : null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns the first Cas row that matches the id and/or a name substring, with its Comarca,
    /// Municipio and RegionSanitaria filled in; an id of zero or below and an empty name each drop
    /// that filter. With no ORDER BY, the database picks which row comes back when a partial name
    /// matches several, and with both filters dropped the method returns some Cas rather than null.
    /// </summary>
    public CCas get_Cas(int nCasId, string sNombre)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            cmdText += " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            cmdText += " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            if (nCasId > 0)
                cmdText += " And PK_Cas=" + nCasId.ToString();
            if (sNombre != "")
                cmdText += " And Nombre_Cas LIKE @sNombre";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            if (sNombre != "")
                sqlCommand.Parameters.AddWithValue("@sNombre", "%" + sNombre.ToString() + "%");
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            // Only one row is read, and the reader is closed before returning whether or not a row
            // was found.
            if (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                objCas.m_CComarca = this.getObj_Comarca(myReader);
                objCas.m_CMunicipio = this.getObj_Municipio(myReader);
                objCas.m_CRegionSanitaria = this.getObj_RegionSanitaria(myReader);
                myReader.Close();
                this.DisConnect();
                return objCas;
            }
            myReader.Close();
            this.DisConnect();
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Deletes one Cas by key and reports true whenever the command runs without error, including
    /// when no row had that key, since the affected-row count is not read.
    /// </summary>
    public bool remove_Cas(int nCasId)
    {
        try
        {
            if (!this.Connect())
                return false;
            string cmdText = "DELETE FROM Cas WHERE PK_Cas=" + nCasId.ToString();
            new SqlCommand(cmdText, this.m_sqlConn).ExecuteNonQuery();
            this.DisConnect();
            return true;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Inserts a Cas with only a name and the current local time, then reads back the new key. It
    /// returns the new id on success, -1 when the connection or the insert fails, -2 when reading
    /// the id fails, and 0 if the identity query returned NULL.
    /// </summary>
    public int add_Cas(string Nombre)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string cmdText = "Insert into Cas (Fecha,Nombre_Cas) Values(@Fecha,@Nombre)";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            // The name is trimmed and each straight single quote is replaced with an acute accent
            // before storing, so "a'b " is stored as "a´b".
            sqlCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim().Replace("'", "´"));
            sqlCommand.Parameters.AddWithValue("@Fecha", DateTime.Now);
            sqlCommand.ExecuteNonQuery();
            // The same command object is reused on the same connection for the identity query, so
            // its old parameters are cleared first, and @@IDENTITY is read in the session that ran
            // the insert.
            sqlCommand.Parameters.Clear();
            sqlCommand.CommandText = "select cast(@@IDENTITY as int)";
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            try
            {
                int nId = 0;
                // The loop keeps the last non-NULL value, which for this single-row query is the
                // one value returned; nId stays 0 when that value is NULL.
                while (sqlDataReader.Read())
                    if (!sqlDataReader.IsDBNull(0))
                        nId = sqlDataReader.GetInt32(0);
                sqlDataReader.Close();
                this.DisConnect();
                return nId;
            }
            catch (Exception ex)
            {
                sqlDataReader.Close();
                this.DisConnect();
                return -2;
            }
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Maps the current reader row to a CNewsletterUsr. PK_NewsletterUsr is read without a NULL
    /// check, and every other column is read only when it is non-NULL, so a NULL column leaves the
    /// field as the CNewsletterUsr constructor set it. GetOrdinal throws IndexOutOfRangeException
    /// for an absent column, so the reader must come from a query that returns all of these, such
    /// as SELECT * on NewsletterUsr.
    /// </summary>
    private CNewsletterUsr getObj_NewsletterUsr(SqlDataReader myReader)
    {
        CNewsletterUsr newsletterUsr = new CNewsletterUsr();
        newsletterUsr.m_nPK_NewsletterUsr = myReader.GetInt32(myReader.GetOrdinal("PK_NewsletterUsr"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
            newsletterUsr.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nif")))
            newsletterUsr.m_sNif = myReader.GetString(myReader.GetOrdinal("Nif"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Telefon")))
            newsletterUsr.m_sTelef = myReader.GetString(myReader.GetOrdinal("Telefon"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Email")))
            newsletterUsr.m_sEmail = myReader.GetString(myReader.GetOrdinal("Email"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Alta")))
            newsletterUsr.m_dtAlta = myReader.GetDateTime(myReader.GetOrdinal("Alta"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nacido")))
            newsletterUsr.m_dtNacido = myReader.GetDateTime(myReader.GetOrdinal("Nacido"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Hombre")))
            newsletterUsr.m_bHombre = myReader.GetBoolean(myReader.GetOrdinal("Hombre"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("ProfesionalSanitario")))
            newsletterUsr.m_bProfesionalSanitario = myReader.GetBoolean(myReader.GetOrdinal("ProfesionalSanitario"));
        return newsletterUsr;
    }

    /// <summary>
    /// Returns the subscriber with the given key, or null when there is none or when any step
    /// fails.
    /// </summary>
    public CNewsletterUsr get_NewsletterUsr(int nNewsletterUsrId)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "SELECT * FROM NewsletterUsr Where PK_NewsletterUsr=" + nNewsletterUsrId.ToString();
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            if (!myReader.Read())
            {
                myReader.Close();
                this.DisConnect();
                return null;
            }
            CNewsletterUsr objNewsletter = this.getObj_NewsletterUsr(myReader);
            myReader.Close();
            this.DisConnect();
            return objNewsletter;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Lists every subscriber with the most recent Alta first, returning null instead of an empty
    /// list.
    /// </summary>
    public ArrayList getAll_NewsletterUsrs()
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "SELECT * FROM NewsletterUsr Where 1=1";
            cmdText += " Order by Alta desc";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            ArrayList newsletterUsrs = new ArrayList();
            while (myReader.Read())
                newsletterUsrs.Add(this.getObj_NewsletterUsr(myReader));
            myReader.Close();
            this.DisConnect();
            return newsletterUsrs.Count > 0 ? newsletterUsrs : null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Deletes a subscriber by key; this overload returns nothing, so callers get no sign of a
    /// missing row, a failed connection or an error.
    /// </summary>
    public void remove_NewsletterUsr(int nNewsletterUsrId)
    {
        try
        {
            if (!this.Connect())
                return;
            string cmdText = "DELETE FROM NewsletterUsr where PK_NewsletterUsr = " + nNewsletterUsrId.ToString();
            new SqlCommand(cmdText, this.m_sqlConn).ExecuteNonQuery();
            this.DisConnect();
        }
        catch (Exception ex)
        {
            this.DisConnect();
        }
    }

    /// <summary>
    /// Deletes every subscriber row whose Email equals the argument, so duplicate rows for one
    /// address all go. Errors, including the one a null sEmail raises on ToString, are swallowed.
    /// </summary>
    public void remove_NewsletterUsr(string sEmail)
    {
        try
        {
            if (!this.Connect())
                return;
            string cmdText = "DELETE FROM NewsletterUsr where Email = @Email";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Email", sEmail.ToString());
            sqlCommand.ExecuteNonQuery();
            this.DisConnect();
        }
        catch (Exception ex)
        {
            this.DisConnect();
        }
    }

    /// <summary>
    /// Inserts a subscriber with only Nombre and Alta set and returns its new key. The insert and
    /// the identity read run in one transaction that is committed only after the id has been read,
    /// and the remaining columns are left for updateNewsletter to fill. A failed connection or a
    /// failure while reading the id returns -1.
    /// </summary>
    public int add_NewsletterUsr(string nombre)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string cmdText = "Insert into NewsletterUsr (Nombre, Alta ) Values(@Nombre, @Alta)";
            // The command is given the transaction explicitly, because SqlClient rejects a command
            // on a connection with an open transaction unless its Transaction property is set.
            SqlTransaction transaction = this.m_sqlConn.BeginTransaction();
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Transaction = transaction;
            // Single quotes become acute accents here too, but unlike in add_Cas the name is not
            // trimmed.
            sqlCommand.Parameters.AddWithValue("@Nombre", nombre.ToString().Replace("'", "´"));
            sqlCommand.Parameters.AddWithValue("@Alta", DateTime.Now);
            try
            {
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception ex1)
            {
                try
                {
                    transaction.Rollback();
                }
                catch (Exception ex2)
                {
                }
                this.DisConnect();
            }
            sqlCommand.Parameters.Clear();
            // Clearing the parameters and switching CommandText keeps the same command, and so the
            // same transaction, for the identity query that follows the insert.
            sqlCommand.CommandText = "select cast(@@IDENTITY as int)";
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            try
            {
                int nId = 0;
                while (sqlDataReader.Read())
                    if (!sqlDataReader.IsDBNull(0))
                        nId = sqlDataReader.GetInt32(0);
                sqlDataReader.Close();
                // The reader is closed before Commit, since an open reader on the connection
                // blocks other commands on it, Commit included.
                transaction.Commit();
                this.DisConnect();
                return nId;
            }
            catch (Exception ex)
            {
                sqlDataReader.Close();
                transaction.Rollback();
                this.DisConnect();
                return -1;
            }
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Writes every editable field of a subscriber back by its key. It returns true when the
    /// statement runs without error, whether or not a row matched, and a null string field on user
    /// makes Trim throw, which returns false.
    /// </summary>
    public bool updateNewsletter(CNewsletterUsr user)
    {
        try
        {
            if (!this.Connect())
                return false;
            // The two dates go into the SQL text as ToShortDateString output, so only the date
            // part is stored and its format follows the current culture, which SQL Server must
            // then parse; the string fields, by contrast, are bound as parameters.
            string cmdText = "UPDATE NewsletterUsr SET Nombre=@Nombre, Email=@Email, Nif=@Nif, Telefon=@Telefon, Nacido='" + user.m_dtNacido.ToShortDateString() + "', Alta='" + user.m_dtAlta.ToShortDateString() + "',";
            // The booleans are written into the text as literal 1 or 0.
            cmdText += user.m_bHombre ? " Hombre=1," : " Hombre=0,";
            cmdText += (user.m_bProfesionalSanitario ? " ProfesionalSanitario=1" : " ProfesionalSanitario=0") + " WHERE PK_NewsletterUsr=" + user.m_nPK_NewsletterUsr;
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Nombre", user.m_sNombre.Trim());
            sqlCommand.Parameters.AddWithValue("@Email", user.m_sEmail.Trim());
            sqlCommand.Parameters.AddWithValue("@Nif", user.m_sNif.Trim());
            sqlCommand.Parameters.AddWithValue("@Telefon", user.m_sTelef.Trim());
            sqlCommand.ExecuteNonQuery();
            this.DisConnect();
            return true;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return false;
        }
    }

    /// <summary>
    /// Builds one semicolon-separated string of all subscriber emails, skipping NULLs. For rows
    /// "A", NULL and "B" the result is "A;B", while an empty table, a failed connection and an
    /// error all give "".
    /// </summary>
    public string getAllMailsNewsletter()
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "Select Email From NewsletterUsr";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            string sMails = "";
            string sEmail = "";
            int nMails = 0;
            while (sqlDataReader.Read())
            {
                if (!sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("Email")))
                    sEmail = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Email"));
                else
                    continue;
                // nMails counts the emails already appended, so the separator goes only between
                // entries and a skipped NULL never adds a leading semicolon.
                sMails = nMails != 0 ? sMails + ";" + sEmail : sMails + sEmail;
                ++nMails;
            }
            sqlDataReader.Close();
            this.DisConnect();
            return sMails;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    /// <summary>
    /// Finds the subscriber with the given email. When no row matches, it returns a new, empty
    /// CNewsletterUsr rather than null, so callers check its fields, and null comes back only on
    /// failure. If several rows share the email, each one overwrites the last and the last row read
    /// wins.
    /// </summary>
    public CNewsletterUsr getNewsletterUser(string email)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "Select * From NewsletterUsr where Email = @Email";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            // A null email is sent as DBNull, and an equality test against NULL matches no row
            // under SQL Server's default settings, so the result is the empty object.
            sqlCommand.Parameters.AddWithValue("@Email", (object)email ?? DBNull.Value);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            CNewsletterUsr newsletterUser = new CNewsletterUsr();
            while (myReader.Read())
            {
                newsletterUser = this.getObj_NewsletterUsr(myReader);
            }
            myReader.Close();
            this.DisConnect();
            return newsletterUser;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Maps the current reader row to a CProfesional with the same NULL handling as
    /// getObj_NewsletterUsr: the key is read unconditionally and the other columns only when
    /// non-NULL. It is public and also serves the list methods below. Any query handed to it must
    /// return every column named here, which SELECT * on Profesional does.
    /// </summary>
    public CProfesional getObj_Profesional(
      SqlDataReader myReader)
    {
        CProfesional objProfesional = new CProfesional();
        objProfesional.m_nPK_Profesional = myReader.GetInt32(myReader.GetOrdinal("PK_Profesional"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Alta_Profesional")))
            objProfesional.m_dtAlta_Profesional = myReader.GetDateTime(myReader.GetOrdinal("Alta_Profesional"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Rol")))
            objProfesional.m_nFK_Rol = myReader.GetInt32(myReader.GetOrdinal("FK_Rol"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FechaNacimiento")))
            objProfesional.m_dFechaNacimiento = myReader.GetDateTime(myReader.GetOrdinal("FechaNacimiento"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FechaAp")))
            objProfesional.m_dFechaAp = myReader.GetDateTime(myReader.GetOrdinal("FechaAp"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesion")))
            objProfesional.m_nFK_Profesion = myReader.GetInt32(myReader.GetOrdinal("FK_Profesion"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
            objProfesional.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Apellido_1")))
            objProfesional.m_sApellido_1 = myReader.GetString(myReader.GetOrdinal("Apellido_1"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Apellido_2")))
            objProfesional.m_sApellido_2 = myReader.GetString(myReader.GetOrdinal("Apellido_2"));
        // Pw is copied as stored; get_Profesional compares this column with the EncriptaDato
        // output, so a login match needs it to hold that encoded form.
        if (!myReader.IsDBNull(myReader.GetOrdinal("Pw")))
            objProfesional.m_sPw = myReader.GetString(myReader.GetOrdinal("Pw"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Dni")))
            objProfesional.m_sDni = myReader.GetString(myReader.GetOrdinal("Dni"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Usuario")))
            objProfesional.m_sUsuario = myReader.GetString(myReader.GetOrdinal("Usuario"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Nick")))
            objProfesional.m_sNick = myReader.GetString(myReader.GetOrdinal("Nick"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Email")))
            objProfesional.m_sEmail = myReader.GetString(myReader.GetOrdinal("Email"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Telefono")))
            objProfesional.m_sTelefono = myReader.GetString(myReader.GetOrdinal("Telefono"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Foto")))
            objProfesional.m_sFoto = myReader.GetString(myReader.GetOrdinal("Foto"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Sexo")))
            objProfesional.m_sSexo = myReader.GetString(myReader.GetOrdinal("Sexo"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Observacions")))
            objProfesional.m_sObservacions = myReader.GetString(myReader.GetOrdinal("Observacions"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Activo")))
            objProfesional.m_bActivo = myReader.GetBoolean(myReader.GetOrdinal("Activo"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Externo")))
            objProfesional.m_bExterno = myReader.GetBoolean(myReader.GetOrdinal("Externo"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Antiguo")))
            objProfesional.m_bAntiguo = myReader.GetBoolean(myReader.GetOrdinal("Antiguo"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("TipoCas")))
            objProfesional.m_bTipoCas = myReader.GetBoolean(myReader.GetOrdinal("TipoCas"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Sugerencias")))
            objProfesional.m_sSugerencias = myReader.GetString(myReader.GetOrdinal("Sugerencias"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("listaAbs")))
            objProfesional.m_slistaAbs = myReader.GetString(myReader.GetOrdinal("listaAbs"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("listaCaps")))
            objProfesional.m_slistaCaps = myReader.GetString(myReader.GetOrdinal("listaCaps"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("listaCas")))
            objProfesional.m_slistaCas = myReader.GetString(myReader.GetOrdinal("listaCas"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("AbsCaps")))
            objProfesional.m_iAbsCaps = myReader.GetInt32(myReader.GetOrdinal("AbsCaps"));
        return objProfesional;
    }

    /// <summary>
    /// Returns the first professional that matches every filter given: a key above zero, a
    /// non-empty username and a non-empty password each add an AND condition. With all three empty
    /// it returns whichever row the database reads first. It returns null when nothing matches, on
    /// a failed connection or on error, and a null sUsuario or sPw throws on Trim, which also gives
    /// null.
    /// </summary>
    public CProfesional get_Profesional(int nProfesionalId, string sUsuario, string sPw)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "Select * From Profesional Where 1=1";
            if (nProfesionalId > 0)
                cmdText = cmdText + " And PK_Profesional=" + nProfesionalId.ToString();
            if (sUsuario.Trim() != "")
                cmdText = cmdText + " And Usuario=@Usuario";
            if (sPw.Trim() != "")
                cmdText = cmdText + " And Pw=@Pw";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            // Both parameters are bound even when their placeholders were left out of the text;
            // SQL Server accepts parameters the statement does not use.
            sqlCommand.Parameters.AddWithValue("@Usuario", sUsuario.Trim());
            // The trimmed password goes through EncriptaDato before binding, so the Pw column is
            // matched against that encoded form rather than the plain text.
            sqlCommand.Parameters.AddWithValue("@Pw", MinoLor.Criptografia.AlgoritmoRijndael.EncriptaDato(sPw.Trim()));
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            CProfesional objProfesional = null;
            if (myReader.Read())
                objProfesional = this.getObj_Profesional(myReader);
            myReader.Close();
            this.DisConnect();
            return objProfesional;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Returns the most recent access record for a professional, or null when there is none or on
    /// failure. Ordering by Fecha and then by PK_Acceso_Profesional, both descending, breaks ties
    /// between equal dates in favour of the higher key.
    /// </summary>
    public CAcceso_Profesional get_Acceso_Profesional(int nProfesionalId)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "Select * From Acceso_Profesional Where FK_Profesional=" + nProfesionalId.ToString() + " Order by Fecha desc, PK_Acceso_Profesional desc";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            CAcceso_Profesional objAcceso = null;
            if (myReader.Read())
            {
                objAcceso = new CAcceso_Profesional();
                // Unlike the other columns, the key and FK_Profesional are read without NULL
                // checks.
                objAcceso.m_nPK_Acceso_Profesional = myReader.GetInt32(myReader.GetOrdinal("PK_Acceso_Profesional"));
                objAcceso.m_nFK_Profesional = myReader.GetInt32(myReader.GetOrdinal("FK_Profesional"));
                if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
                    objAcceso.m_dFecha = myReader.GetDateTime(myReader.GetOrdinal("Fecha"));
                if (!myReader.IsDBNull(myReader.GetOrdinal("Ip")))
                    objAcceso.m_sIp = myReader.GetString(myReader.GetOrdinal("Ip"));
                if (!myReader.IsDBNull(myReader.GetOrdinal("Navegador")))
                    objAcceso.m_sNavegador = myReader.GetString(myReader.GetOrdinal("Navegador"));
                if (!myReader.IsDBNull(myReader.GetOrdinal("Resolucion")))
                    objAcceso.m_sResolucion = myReader.GetString(myReader.GetOrdinal("Resolucion"));
            }
            myReader.Close();
            this.DisConnect();
            return objAcceso;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    /// <summary>
    /// Counts a professional's access records. It returns -1 on failure, so that 0 can mean no
    /// accesses.
    /// </summary>
    public int getNum_Accesos(int nProfesionalId)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string cmdText = "Select count(*) as Num From Acceso_Profesional Where FK_Profesional=" + nProfesionalId.ToString();
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            int nAccesos = 0;
            if (myReader.Read())
                nAccesos = myReader.GetInt32(myReader.GetOrdinal("Num"));
            myReader.Close();
            this.DisConnect();
            return nAccesos;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return -1;
        }
    }

    /// <summary>
    /// Collects the ids of the abs elements related to a professional in the Relacion table as one
    /// hyphen-separated string, the format addHtmlCode splits on. Either side of a Relacion row may
    /// hold the professional, so the WHERE clause tests both orders.
    /// </summary>
    public string getListaAbs(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            cmdText += " Where\t((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'abs')";
            cmdText += " OR\t(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'abs'))";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            string lista = "";
            while (sqlDataReader.Read())
            {
                if (lista != "")
                    lista += "-";
                // The abs id sits in whichever column does not hold the professional. Take
                // PK_Profesional 4 with rows (ElementoA 4 'profesional', ElementoB 17 'abs') and
                // (ElementoA 23 'abs', ElementoB 4 'profesional'): the first yields ElementoB 17,
                // the second yields ElementoA 23, and the result is "17-23".
                lista += sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "abs" ? sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString() : sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return lista;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    /// <summary>
    /// Works like getListaAbs, for relations whose other side has type 'cap'.
    /// </summary>
    public string getListaCaps(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            cmdText += " Where\t((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cap')";
            cmdText += " OR\t(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cap'))";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            string lista = "";
            while (sqlDataReader.Read())
            {
                if (lista != "")
                    lista += "-";
                // A tipoElementoA of "cap" means the cap id is in ElementoA; otherwise it is in
                // ElementoB.
                lista += sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "cap" ? sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString() : sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return lista;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    /// <summary>
    /// Works like getListaAbs, for relations whose other side has type 'cas'.
    /// </summary>
    public string getListaCas(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            cmdText += " Where\t((ElementoA = " + PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cas')";
            cmdText += " OR\t(ElementoB = " + PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cas'))";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            string lista = "";
            while (sqlDataReader.Read())
            {
                if (lista != "")
                    lista += "-";
                lista += sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "cas" ? sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString() : sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return lista;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    /// <summary>
    /// Turns a hyphen-separated id list, as built by the getLista methods, into HTML spans
    /// separated by &lt;br/&gt;, each with an onclick that calls a client-side edit function with
    /// the id. tipus picks the lookup, "abs", "caps" or "cas", and any other value yields "". Being
    /// static, it creates its own CInterface and makes one get_ lookup per id, skipping ids that
    /// are not found. A non-numeric id makes Convert.ToInt32 throw, and nothing here catches that.
    /// </summary>
    public static string addHtmlCode(string list, string tipus)
    {
        CInterface iface = new CInterface();
        string newList = "";
        // numBuits counts the ids skipped so far, so index - numBuits is the number of links
        // already written and is zero only for the first link, the one written without a leading
        // <br/>. For "5-9-12" with 9 missing, 5 gets no <br/>, 9 raises numBuits to 1, and 12 at
        // index 2 gives 2 - 1 = 1, so it gets one.
        int numBuits = 0;
        if (list == "")
            return "";
        string[] items = list.Split('-');
        for (int index = 0; index < items.Length; index++)
        {
            string sId = items[index];
            switch (tipus)
            {
                case "abs":
                    CAbs abs = iface.get_Abs(Convert.ToInt32(sId), "");
                    if (abs != null)
                    {
                        // The display name has its single quotes turned into acute accents, is
                        // trimmed and is then HTML-encoded; sId goes into the onclick as the text
                        // from the list, which Convert.ToInt32 has already parsed.
                        newList = index - numBuits != 0 ? newList + "<br/><span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>" : newList + "<span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++numBuits;
                    continue;
                case "caps":
                    CCap cap = iface.get_Cap(Convert.ToInt32(sId), "");
                    if (cap != null)
                    {
                        newList = index - numBuits != 0 ? newList + "<br/><span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>" : newList + "<span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++numBuits;
                    continue;
                case "cas":
                    // get_Cas with an empty name filters by key only and returns null for an
                    // unknown id or any failure, and this counts as a skipped item.
                    CCas cas = iface.get_Cas(Convert.ToInt32(sId), "");
                    if (cas != null)
                    {
                        newList = index - numBuits != 0 ? newList + "<br/><span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas) + "</span>" : newList + "<span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + sId + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++numBuits;
                    continue;
                default:
                    continue;
            }
        }
        return newList;
    }

    /// <summary>
    /// Lists professionals with Encuesta_Realizada = 1, returning null when none qualify, when
    /// Connect fails, or on error.
    /// </summary>
    public ArrayList getAll_ProfesionalesEncuestados()
    {
        try
        {
            if (this.Connect())
            {
                string cmdText = "Select * From Profesional Where Encuesta_Realizada=1";
                SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
                SqlDataReader myReader = sqlCommand.ExecuteReader();
                ArrayList profesionalesEncuestados = new ArrayList();
                while (myReader.Read())
                    profesionalesEncuestados.Add(this.getObj_Profesional(myReader));
                myReader.Close();
                this.DisConnect();
                if (profesionalesEncuestados.Count > 0)
                    return profesionalesEncuestados;
            }
            return null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }

    public ArrayList getAll_Profesionales(string arrayItems)
    {
        try
        {
            if (!this.Connect())
                return null;
            string cmdText = "SELECT * FROM Profesional as p Where 1=1";
            ArrayList pkValues = new ArrayList();
            if (arrayItems.Trim() != "")
            {
                cmdText += " And (1=2 ";
                foreach (string sItem in arrayItems.Split(';'))
                {
                    if (sItem != "")
                    {
                        cmdText += " Or PK_Profesional=@pk" + pkValues.Count.ToString();
                        pkValues.Add(sItem);
                    }
                }
                cmdText += ")";
            }
            cmdText += " Order by p.Nombre";
            SqlCommand sqlCommand = new SqlCommand(cmdText, this.m_sqlConn);
            for (int i = 0; i < pkValues.Count; i++)
                sqlCommand.Parameters.AddWithValue("@pk" + i.ToString(), pkValues[i]);
            SqlDataReader myReader = sqlCommand.ExecuteReader();
            ArrayList allProfesionales = new ArrayList();
            while (myReader.Read())
                allProfesionales.Add(this.getObj_Profesional(myReader));
            myReader.Close();
            this.DisConnect();
            return allProfesionales.Count > 0 ? allProfesionales : null;
        }
        catch (Exception ex)
        {
            this.DisConnect();
            return null;
        }
    }
}
