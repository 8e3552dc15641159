using System;

public partial class CInterface
{
    public System.Collections.ArrayList getAll_Cas(
      string nombreCas,
      string profesional,
      int nIdMunicipi,
      int nIdRegioSanitaria)
    {
        try
        {
            if (!this.Connect())
                return (System.Collections.ArrayList)null;
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            string str1 = cmdText + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            string cmdText1 = str1 + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            if (nombreCas != "")
                cmdText1 = cmdText1 + " and Nombre_Cas LIKE @nombreCas";
            if (nIdMunicipi > 0)
                cmdText1 = cmdText1 + " and PK_Municipio =" + nIdMunicipi.ToString();
            if (nIdRegioSanitaria > 0)
                cmdText1 = cmdText1 + " and PK_RegionSanitaria =" + nIdRegioSanitaria.ToString();
            if (profesional.Trim() != "")
                cmdText1 = cmdText1 + " And PK_Cas in (Select FK_Cas from Profesional_Cas where FK_Profesional in (Select PK_Profesional from Profesional where Nombre like @profesional Or Apellido_1 like @profesional Or Apellido_2 like @profesional))";
            string str2 = cmdText1 + " Order by Nombre_Cas";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str2, this.m_sqlConn);
            if (nombreCas != "")
                sqlCommand.Parameters.AddWithValue("@nombreCas", "%" + nombreCas.ToString() + "%");
            if (profesional.Trim() != "")
                sqlCommand.Parameters.AddWithValue("@profesional", "%" + profesional.Trim() + "%");
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList all_Cas = new System.Collections.ArrayList();
            while (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                objCas.m_CComarca = this.getObj_Comarca(myReader);
                objCas.m_CMunicipio = this.getObj_Municipio(myReader);
                objCas.m_CRegionSanitaria = this.getObj_RegionSanitaria(myReader);
                all_Cas.Add((object)objCas);
            }
            myReader.Close();
            this.DisConnect();
            return all_Cas.Count > 0 ? all_Cas : (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }

    public System.Collections.ArrayList getAll_Cas(string arrayItems)
    {
        try
        {
            if (!this.Connect())
                return (System.Collections.ArrayList)null;
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            string str1 = cmdText + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            string cmdText1 = str1 + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            System.Collections.ArrayList pkValues = new System.Collections.ArrayList();
            if (arrayItems.Trim() != "")
            {
                string cmdText2 = cmdText1 + " And (1=2 ";
                char[] chArray = new char[1] { ';' };
                foreach (string str2 in arrayItems.Split(chArray))
                {
                    if (str2 != "")
                    {
                        cmdText2 = cmdText2 + " Or PK_Cas=@pk" + pkValues.Count.ToString();
                        pkValues.Add((object)str2);
                    }
                }
                cmdText1 = cmdText2 + ")";
            }
            string cmdText3 = cmdText1 + " Order by Nombre_Cas";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText3, this.m_sqlConn);
            for (int i = 0; i < pkValues.Count; i++)
                sqlCommand.Parameters.AddWithValue("@pk" + i.ToString(), pkValues[i]);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList all_Cas = new System.Collections.ArrayList();
            while (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                objCas.m_CComarca = this.getObj_Comarca(myReader);
                objCas.m_CMunicipio = this.getObj_Municipio(myReader);
                objCas.m_CRegionSanitaria = this.getObj_RegionSanitaria(myReader);
                all_Cas.Add((object)objCas);
            }
            myReader.Close();
            this.DisConnect();
            return all_Cas.Count > 0 ? all_Cas : (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }

    public System.Collections.ArrayList getAll_Cas(int nIdProfesional)
    {
        try
        {
            if (!this.Connect())
                return (System.Collections.ArrayList)null;
            string cmdText = "SELECT * FROM Cas where 1=1 ";
            if (nIdProfesional > 0)
                cmdText = cmdText + " And PK_Cas in (Select FK_Cas from Profesional_Cas where FK_Profesional = " + nIdProfesional.ToString() + ")";
            string str = cmdText + " Order by Nombre_Cas";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList all_Cas = new System.Collections.ArrayList();
            while (myReader.Read())
            {
                CCas objCas = this.getObj_Cas(myReader);
                all_Cas.Add((object)objCas);
            }
            myReader.Close();
            this.DisConnect();
            return all_Cas.Count > 0 ? all_Cas : (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }

    public CCas get_Cas(int nCasId, string sNombre)
    {
        try
        {
            if (!this.Connect())
                return (CCas)null;
            string cmdText = "SELECT * FROM Cas as a, Comarca as c, Municipio as m, RegionSanitaria as r Where ";
            string str1 = cmdText + " m.PK_Municipio=a.FK_Municipio And c.PK_Comarca=a.FK_Comarca";
            string str2 = str1 + " And r.PK_RegionSanitaria=a.FK_RegionSanitaria";
            if (nCasId > 0)
                str2 = str2 + " And PK_Cas=" + nCasId.ToString();
            if (sNombre != "")
                str2 = str2 + " And Nombre_Cas LIKE @sNombre";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str2, this.m_sqlConn);
            if (sNombre != "")
                sqlCommand.Parameters.AddWithValue("@sNombre", "%" + sNombre.ToString() + "%");
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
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
            return (CCas)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (CCas)null;
        }
    }

    public bool remove_Cas(int nCasId)
    {
        try
        {
            if (!this.Connect())
                return false;
            string cmdText = "DELETE FROM Cas WHERE PK_Cas=" + nCasId.ToString();
            new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn).ExecuteNonQuery();
            this.DisConnect();
            return true;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return false;
        }
    }

    public int add_Cas(string Nombre)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string cmdText = "Insert into Cas (Fecha,Nombre_Cas) Values('" + DateTime.Now.ToString() + "',@Nombre)";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Nombre", Nombre.Trim().Replace("'", "´"));
            sqlCommand.ExecuteNonQuery();
            string str = "select cast(@@IDENTITY as int)";
            sqlCommand.Parameters.Clear();
            sqlCommand.CommandText = str;
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            try
            {
                int num = 0;
                while (sqlDataReader.Read())
                    if (!sqlDataReader.IsDBNull(0))
                        num = sqlDataReader.GetInt32(0);
                sqlDataReader.Close();
                this.DisConnect();
                return num;
            }
            catch (System.Exception ex)
            {
                sqlDataReader.Close();
                this.DisConnect();
                return -2;
            }
        }
        catch (System.Exception ex)
        {
            return -1;
        }
    }

    private CNewsletterUsr getObj_NewsletterUsr(System.Data.SqlClient.SqlDataReader myReader)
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

    public CNewsletterUsr get_NewsletterUsr(int nNewsletterUsrId)
    {
        try
        {
            if (!this.Connect())
                return (CNewsletterUsr)null;
            string cmdText = "SELECT * FROM NewsletterUsr Where PK_NewsletterUsr=" + nNewsletterUsrId.ToString();
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            if (!myReader.Read())
            {
                myReader.Close();
                this.DisConnect();
                return (CNewsletterUsr)null;
            }
            CNewsletterUsr objNewsletter = this.getObj_NewsletterUsr(myReader);
            myReader.Close();
            this.DisConnect();
            return objNewsletter;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (CNewsletterUsr)null;
        }
    }

    public System.Collections.ArrayList getAll_NewsletterUsrs()
    {
        try
        {
            if (!this.Connect())
                return (System.Collections.ArrayList)null;
            string cmdText = "SELECT * FROM NewsletterUsr Where 1=1";
            string str = cmdText + " Order by Alta desc";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList newsletterUsrs = new System.Collections.ArrayList();
            while (myReader.Read())
                newsletterUsrs.Add((object)this.getObj_NewsletterUsr(myReader));
            myReader.Close();
            this.DisConnect();
            return newsletterUsrs.Count > 0 ? newsletterUsrs : (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }

    public void remove_NewsletterUsr(int nNewsletterUsrId)
    {
        try
        {
            if (!this.Connect())
                return;
            string cmdText = "DELETE FROM NewsletterUsr where PK_NewsletterUsr = " + nNewsletterUsrId.ToString();
            new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn).ExecuteNonQuery();
            this.DisConnect();
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
        }
    }

    public void remove_NewsletterUsr(string sEmail)
    {
        try
        {
            if (!this.Connect())
                return;
            string cmdText = "DELETE FROM NewsletterUsr where Email = @Email";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Email", sEmail.ToString());
            sqlCommand.ExecuteNonQuery();
            this.DisConnect();
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
        }
    }

    public int add_NewsletterUsr(string nombre)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string str1 = "Nombre, Alta";
            string str2 = "@Nombre, '" + DateTime.Now.ToString() + "'";
            string cmdText1 = "Insert into NewsletterUsr (" + str1 + " ) Values(" + str2 + ")";
            string sNombreValue = nombre.ToString().Replace("'", "´");
            System.Data.SqlClient.SqlTransaction transaction = this.m_sqlConn.BeginTransaction();
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText1, this.m_sqlConn);
            sqlCommand.Transaction = transaction;
            sqlCommand.Parameters.AddWithValue("@Nombre", sNombreValue);
            try
            {
                sqlCommand.ExecuteNonQuery();
            }
            catch (System.Exception ex1)
            {
                try
                {
                    transaction.Rollback();
                }
                catch (System.Exception ex2)
                {
                }
                this.DisConnect();
            }
            string cmdText2 = "select cast(@@IDENTITY as int)";
            sqlCommand.Parameters.Clear();
            sqlCommand.CommandText = cmdText2;
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            try
            {
                int num = 0;
                while (sqlDataReader.Read())
                    if (!sqlDataReader.IsDBNull(0))
                        num = sqlDataReader.GetInt32(0);
                sqlDataReader.Close();
                transaction.Commit();
                this.DisConnect();
                return num;
            }
            catch (System.Exception ex)
            {
                sqlDataReader.Close();
                transaction.Rollback();
                this.DisConnect();
                return -1;
            }
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return -1;
        }
    }

    public bool updateNewsletter(CNewsletterUsr user)
    {
        try
        {
            if (!this.Connect())
                return false;
            string str1 = "UPDATE NewsletterUsr SET" + " Nombre=@Nombre," + " Email=@Email," + " Nif=@Nif," + " Telefon=@Telefon," + " Nacido='" + user.m_dtNacido.ToShortDateString() + "'," + " Alta='" + user.m_dtAlta.ToShortDateString() + "',";
            string str2 = !user.m_bHombre ? str1 + " Hombre=0," : str1 + " Hombre=1,";
            string str3 = (!user.m_bProfesionalSanitario ? str2 + " ProfesionalSanitario=0" : str2 + " ProfesionalSanitario=1") + " WHERE PK_NewsletterUsr=" + (object)user.m_nPK_NewsletterUsr;
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str3, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Nombre", user.m_sNombre.Trim());
            sqlCommand.Parameters.AddWithValue("@Email", user.m_sEmail.Trim());
            sqlCommand.Parameters.AddWithValue("@Nif", user.m_sNif.Trim());
            sqlCommand.Parameters.AddWithValue("@Telefon", user.m_sTelef.Trim());
            sqlCommand.ExecuteNonQuery();
            this.DisConnect();
            return true;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return false;
        }
    }

    public string getAllMailsNewsletter()
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "Select Email From NewsletterUsr";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            string str1 = "";
            string str2 = "";
            int num = 0;
            while (sqlDataReader.Read())
            {
                if (!sqlDataReader.IsDBNull(sqlDataReader.GetOrdinal("Email")))
                    str2 = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Email"));
                str1 = num != 0 ? str1 + ";" + str2 : str1 + str2;
                ++num;
            }
            sqlDataReader.Close();
            this.DisConnect();
            return str1;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    public CNewsletterUsr getNewsletterUser(string email)
    {
        try
        {
            if (!this.Connect())
                return (CNewsletterUsr)null;
            string cmdText = "Select * From NewsletterUsr where Email = @Email";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Email", (object)email ?? (object)DBNull.Value);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            CNewsletterUsr newsletterUser = new CNewsletterUsr();
            while (myReader.Read())
            {
                newsletterUser = this.getObj_NewsletterUsr(myReader);
            }
            myReader.Close();
            this.DisConnect();
            return newsletterUser;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (CNewsletterUsr)null;
        }
    }

    public CProfesional getObj_Profesional(
      System.Data.SqlClient.SqlDataReader myReader)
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

    public CProfesional get_Profesional(int nProfesionalId, string sUsuario, string sPw)
    {
        try
        {
            if (!this.Connect())
                return (CProfesional)null;
            string cmdText = "Select * From Profesional Where 1=1";
            if (nProfesionalId > 0)
                cmdText = cmdText + " And PK_Profesional=" + nProfesionalId.ToString();
            if (sUsuario.Trim() != "")
                cmdText = cmdText + " And Usuario=@Usuario";
            if (sPw.Trim() != "")
                cmdText = cmdText + " And Pw=@Pw";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            sqlCommand.Parameters.AddWithValue("@Usuario", sUsuario.Trim());
            sqlCommand.Parameters.AddWithValue("@Pw", MinoLor.Criptografia.AlgoritmoRijndael.EncriptaDato(sPw.Trim()));
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            CProfesional objProfesional = (CProfesional)null;
            if (myReader.Read())
                objProfesional = this.getObj_Profesional(myReader);
            myReader.Close();
            this.DisConnect();
            return objProfesional;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (CProfesional)null;
        }
    }

    public CAcceso_Profesional get_Acceso_Profesional(int nProfesionalId)
    {
        try
        {
            if (!this.Connect())
                return (CAcceso_Profesional)null;
            string cmdText = "Select * From Acceso_Profesional Where FK_Profesional=" + nProfesionalId.ToString() + " Order by Fecha desc, PK_Acceso_Profesional desc";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            CAcceso_Profesional objAcceso = (CAcceso_Profesional)null;
            if (myReader.Read())
            {
                objAcceso = new CAcceso_Profesional();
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
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (CAcceso_Profesional)null;
        }
    }

    public int getNum_Accesos(int nProfesionalId)
    {
        try
        {
            if (!this.Connect())
                return -1;
            string cmdText = "Select count(*) as Num From Acceso_Profesional Where FK_Profesional=" + nProfesionalId.ToString();
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            int nAccesos = 0;
            if (myReader.Read())
                nAccesos = myReader.GetInt32(myReader.GetOrdinal("Num"));
            myReader.Close();
            this.DisConnect();
            return nAccesos;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return -1;
        }
    }

    public string getListaAbs(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            object obj = (object)(cmdText + " Where\t((ElementoA = " + (object)PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'abs')");
            string cmdText1 = obj + " OR\t(ElementoB = " + (object)PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'abs'))";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText1, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            string str = "";
            while (sqlDataReader.Read())
            {
                if (str != "")
                    str += "-";
                str = !(sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "abs") ? str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString() : str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return str;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    public string getListaCaps(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            object obj = (object)(cmdText + " Where\t((ElementoA = " + (object)PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cap')");
            string cmdText1 = obj + " OR\t(ElementoB = " + (object)PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cap'))";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText1, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            string str = "";
            while (sqlDataReader.Read())
            {
                if (str != "")
                    str += "-";
                str = !(sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "cap") ? str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString() : str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return str;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    public string getListaCas(int PK_Profesional)
    {
        try
        {
            if (!this.Connect())
                return "";
            string cmdText = "select * from Relacion";
            object obj = (object)(cmdText + " Where\t((ElementoA = " + (object)PK_Profesional + " AND tipoElementoA = 'profesional' AND tipoElementoB = 'cas')");
            string cmdText1 = obj + " OR\t(ElementoB = " + (object)PK_Profesional + " AND tipoElementoB = 'profesional' AND tipoElementoA = 'cas'))";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText1, this.m_sqlConn);
            System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            string str = "";
            while (sqlDataReader.Read())
            {
                if (str != "")
                    str += "-";
                str = !(sqlDataReader.GetString(sqlDataReader.GetOrdinal("tipoElementoA")) == "cas") ? str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoB")).ToString() : str + sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("ElementoA")).ToString();
            }
            sqlDataReader.Close();
            this.DisConnect();
            return str;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return "";
        }
    }

    public static string addHtmlCode(string list, string tipus)
    {
        CInterface cinterface = new CInterface();
        string str1 = "";
        int num = 0;
        if (list == "")
            return "";
        string[] items = list.Split('-');
        for (int index = 0; index < items.Length; index++)
        {
            string str2 = items[index];
            switch (tipus)
            {
                case "abs":
                    CAbs abs = cinterface.get_Abs(Convert.ToInt32(str2), "");
                    if (abs != null)
                    {
                        str1 = index - num != 0 ? str1 + "<br/><span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>" : str1 + "<span class=\"link\" onclick=\"$.beveumenysabs.m_editarabs(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(abs.m_sNombreAbs.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++num;
                    continue;
                case "caps":
                    CCap cap = cinterface.get_Cap(Convert.ToInt32(str2), "");
                    if (cap != null)
                    {
                        str1 = index - num != 0 ? str1 + "<br/><span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>" : str1 + "<span class=\"link\" onclick=\"$.beveumenyscaps.m_editarcap(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(cap.m_sNombre_Cap.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++num;
                    continue;
                case "cas":
                    CCas cas = cinterface.get_Cas(Convert.ToInt32(str2), "");
                    if (cas != null)
                    {
                        str1 = index - num != 0 ? str1 + "<br/><span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas) + "</span>" : str1 + "<span class=\"link\" onclick=\"$.beveumenyscas.m_editarcas(" + str2 + ");\">" + System.Net.WebUtility.HtmlEncode(cas.m_sNombre_Cas.Replace("'", "´").Trim()) + "</span>";
                        continue;
                    }
                    ++num;
                    continue;
                default:
                    continue;
            }
        }
        return str1;
    }

    public System.Collections.ArrayList getAll_ProfesionalesEncuestados()
    {
        try
        {
            if (this.Connect())
            {
                string cmdText = "Select * From Profesional Where Encuesta_Realizada=1";
                System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(cmdText, this.m_sqlConn);
                System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
                System.Collections.ArrayList profesionalesEncuestados = new System.Collections.ArrayList();
                while (myReader.Read())
                    profesionalesEncuestados.Add((object)this.getObj_Profesional(myReader));
                myReader.Close();
                this.DisConnect();
                if (profesionalesEncuestados.Count > 0)
                    return profesionalesEncuestados;
            }
            return (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }

    public System.Collections.ArrayList getAll_Profesionales(string arrayItems)
    {
        try
        {
            if (!this.Connect())
                return (System.Collections.ArrayList)null;
            string cmdText = "SELECT * FROM Profesional as p Where 1=1";
            System.Collections.ArrayList pkValues = new System.Collections.ArrayList();
            if (arrayItems.Trim() != "")
            {
                string cmdText1 = cmdText + " And (1=2 ";
                char[] chArray = new char[1] { ';' };
                foreach (string str in arrayItems.Split(chArray))
                {
                    if (str != "")
                    {
                        cmdText1 = cmdText1 + " Or PK_Profesional=@pk" + pkValues.Count.ToString();
                        pkValues.Add((object)str);
                    }
                }
                cmdText = cmdText1 + ")";
            }
            string str1 = cmdText + " Order by p.Nombre";
            System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand(str1, this.m_sqlConn);
            for (int i = 0; i < pkValues.Count; i++)
                sqlCommand.Parameters.AddWithValue("@pk" + i.ToString(), pkValues[i]);
            System.Data.SqlClient.SqlDataReader myReader = sqlCommand.ExecuteReader();
            System.Collections.ArrayList allProfesionales = new System.Collections.ArrayList();
            while (myReader.Read())
                allProfesionales.Add((object)this.getObj_Profesional(myReader));
            myReader.Close();
            this.DisConnect();
            return allProfesionales.Count > 0 ? allProfesionales : (System.Collections.ArrayList)null;
        }
        catch (System.Exception ex)
        {
            this.DisConnect();
            return (System.Collections.ArrayList)null;
        }
    }
}
