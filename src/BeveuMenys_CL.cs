using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Drawing.Imaging;
using System.IO.Compression;
using Excel =Microsoft.Office.Interop.Excel;

/// <summary>
/// Holds one Item row and manages its link rows in Tema_Item and Tag_Item, all keyed by m_nPK_Item.
/// Each method opens iface, runs one statement and calls DisConnect on both the success path and
/// the exception path, so no connection stays open after a call returns.
/// </summary>
public class CItem
{
	/// <summary>
	/// Stays -1 until the row is loaded. Every statement in this class puts this value in its WHERE
	/// or VALUES, so it must hold the row's key before any method is called.
	/// </summary>
	public int m_nPK_Item = -1; 
	/// <summary>
	/// Foreign keys stay -1 when unset. Save writes a key only when it is above zero, so Save can
	/// set a key but never clear one.
	/// </summary>
	public int m_nFK_Noticia = -1;
	public int m_nFK_Curso = -1;
    public int m_nFK_Album = -1;
    public int m_nPosicion = -1;
	public bool m_bFoto = false;
	public bool m_bDocumento = false;
	public bool m_bVideo = false;
	public bool m_bEnlace = false;
    public bool m_bPublicacion = false;
    public bool m_bPermiso = false;
    public bool m_bDestacat = false;
	public string m_sNombre = "";
	public string m_sUrl = "";
	public string m_sDescripcion = "";
	public DateTime m_dAlta;
    public DateTime m_dFecha;
	/// <summary>
	/// Each instance owns its own CInterface, and all methods share its m_sqlConn. Calls on one
	/// instance therefore should not overlap.
	/// </summary>
	private CInterface iface = new CInterface();
	
	/// <summary>
	/// Builds one UPDATE for the Item row from the current fields. Returns true after the statement
	/// runs, even if no row matched, and false when Connect fails or anything throws.
	/// </summary>
	public bool Save()
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
				
				// Single quotes become ´ so a name cannot end the quoted SQL literal early. Nombre
				// is always written, even when it is empty.
				updatenews =  " Nombre='" + m_sNombre.ToString().Replace("'", "´") + "'";							
				// Only the column and the @Url placeholder are added here. The value is bound as a
				// parameter after the SQL text is built.
				if( m_sUrl != "") updatenews = updatenews + ", Url=@Url";				
				if( m_sDescripcion != "") updatenews = updatenews + ", Descripcion='" + m_sDescripcion.ToString().Replace("'", "´") + "'";				
				// Each flag is always written as 1 or 0. Saving an object whose flags were never
				// loaded resets these columns to the defaults, which are all 0.
				if( m_bEnlace) updatenews += ", Enlace=1"; else updatenews += ", Enlace=0";				
				if( m_bDocumento) updatenews += ", Documento=1"; else updatenews += ", Documento=0";				
				if( m_bFoto) updatenews += ", Foto=1"; else updatenews += ", Foto=0";				
				if( m_bPublicacion) updatenews += ", Publicacion=1"; else updatenews += ", Publicacion=0";				
				if( m_bPermiso) updatenews += ", Permiso=1"; else updatenews += ", Permiso=0";				
				if( m_bDestacat) updatenews += ", Destacat=1"; else updatenews += ", Destacat=0";
				if( m_nFK_Curso > 0) updatenews = updatenews + ", FK_Curso=" + m_nFK_Curso.ToString();
				if( m_nFK_Noticia > 0) updatenews = updatenews + ", FK_Noticia=" + m_nFK_Noticia.ToString();				
				if( m_nFK_Album > 0) updatenews = updatenews + ", FK_Album=" + m_nFK_Album.ToString();				
				// Fecha is written only when its short-date text differs from "01/01/0001", the
				// text an unset DateTime gives under a day-month-year or month-day-year culture.
				// The value is sent as culture-formatted text.
				if( m_dFecha.ToShortDateString() != "01/01/0001" ) updatenews = updatenews + ", Fecha='" + m_dFecha.ToShortDateString() + "'";		
										
				
				
				// Example: PK 7, name O'Neil, empty URL and description, all flags false, no keys
				// and an unset date give "Update Item set  Nombre='O´Neil', Enlace=0, Documento=0,
				// Foto=0, Publicacion=0, Permiso=0, Destacat=0 Where PK_Item=7".
				string sSQL = "Update Item set " + updatenews + " Where PK_Item=" + m_nPK_Item;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				// The parameter is added every time, even when the text does not reference @Url. A
				// null URL passes the != "" check above and is sent as "".
				cmd.Parameters.AddWithValue("@Url", m_sUrl ?? "");
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}

    // asignar tema al item com un unic tema
    public void asignar_Tema(int nTemaId, int nItemId, bool desasignar)
    {
        // The INSERT below uses m_nPK_Item, not nItemId, and does not check for an existing link
        // the way add_Tema does.
        try
        {
            // When desasignar is true, only the link row for nTemaId is removed, and the bool
            // returned by desasignar_Tema is dropped.
            if (desasignar == true )
            {
                desasignar_Tema(nItemId, nTemaId);
            }
            else
            {
                if (iface.Connect())
                {
                    string columns = "FK_Item, FK_Tema";
                    string Data = m_nPK_Item.ToString() + ", " + nTemaId.ToString();
                    string sSQL = "Insert into Tema_Item (" + columns + " ) Values(" + Data + ")";
                    SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                    cmd.ExecuteNonQuery();
                    iface.DisConnect();
                    return;
                }
            }
        }
        catch (Exception ee)
        {
            // The exception is swallowed after disconnecting, so callers get no sign of whether
            // the link row was written.
            iface.DisConnect();
        }
    }
    // eliminar l'assignació tema al item
    public bool desasignar_Tema(int nItemId, int nTemaId)
    {
        // Deletes every Tema_Item row that pairs m_nPK_Item with nTemaId; nItemId does not appear
        // in the statement. True means the DELETE ran, even if it removed nothing. False means
        // Connect failed or something threw.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "DELETE FROM Tema_Item where FK_Item=" + m_nPK_Item.ToString() + " and FK_Tema=" + nTemaId.ToString();
                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                cmd.ExecuteNonQuery();
                iface.DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return false;
        }
    }

    // retorna el Id del Tema assignat al item
    public int get_TemaId()
    {
        // Reads the first Tema_Item row for this item. With several links, only one tema id is
        // returned, and the database decides which. The same -1 covers no row, a NULL FK_Tema, a
        // failed connect and an exception.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "SELECT * FROM Tema_Item Where FK_Item=" + m_nPK_Item.ToString();

                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                SqlDataReader reader = cmd.ExecuteReader();

                if (!reader.Read())
                {
                    // The reader is closed before DisConnect on every return path, so the
                    // connection is released with no reader still open on it.
                    reader.Close();
                    iface.DisConnect();
                    return -1;
                }

                int nTemaId = -1;
                // GetOrdinal finds the column by name, so the column order of SELECT * does not
                // matter.
                if (!reader.IsDBNull(reader.GetOrdinal("FK_Tema"))) nTemaId = reader.GetInt32(reader.GetOrdinal("FK_Tema"));
                
                reader.Close();
                iface.DisConnect();
                return nTemaId;

            }
            return -1;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return -1;
        }
    }

    // retorna si existeix l'assignació d'un tema al item
    public bool exist_Tema(int nTemaId)
    {
        // Returns true when a Tema_Item row holds both ids. It also returns true when Connect
        // fails or the query throws, so add_Tema treats an unreachable database as "already
        // linked" and inserts nothing.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "SELECT * FROM Tema_Item Where FK_Tema=" + nTemaId +" And FK_Item="+ m_nPK_Item.ToString();

                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                SqlDataReader reader = cmd.ExecuteReader();

                if (!reader.Read())
                {
                    reader.Close();
                    iface.DisConnect();
                    return false;
                }
                reader.Close();
                iface.DisConnect();
                return true;

            }
            // A failed Connect yields true here, not false.
            return true;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return true;
        }
    }

    // afegir un assignacio de tema al item
    public void add_Tema(int nTemaId)
    {
        // Adds the link only when exist_Tema reports it missing. Nothing is returned, and
        // exceptions are swallowed after DisConnect.
        try
        {
            // exist_Tema opens and closes its own connection before this one opens. The check and
            // the INSERT are therefore two separate steps, not one atomic operation.
            if (!exist_Tema(nTemaId))
            {
                if (iface.Connect())
                {
                    string columns = "FK_Item, FK_Tema";
                    string Data = m_nPK_Item.ToString() + ", " + nTemaId.ToString();
                    string sSQL = "Insert into Tema_Item (" + columns + " ) Values(" + Data + ")";
                    SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                    cmd.ExecuteNonQuery();
                    iface.DisConnect();
                    return;
                }
            }
        }
        catch (Exception ee)
        {
            iface.DisConnect();   
        }
    }
        
    // eliminar l'assignació de un tema al item
    public bool remove_Tema(int nTemaId)
    {
        // Same effect as desasignar_Tema for this item. True means the DELETE ran, whether or not
        // a row matched.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "DELETE FROM Tema_Item where FK_Tema=" + nTemaId + " and FK_Item=" + m_nPK_Item.ToString();
                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                cmd.ExecuteNonQuery();
                iface.DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return false;
        }
    }

    // retorna si existeix l'assignació d'un tag al item
    public bool exist_Tag(int nTagId)
    {
        // Works like exist_Tema but on Tag_Item, and also returns true when Connect fails or an
        // exception is caught.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "SELECT * FROM Tag_Item Where FK_Tag=" + nTagId + " And FK_Item=" + m_nPK_Item.ToString();

                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                SqlDataReader reader = cmd.ExecuteReader();

                if (!reader.Read())
                {
                    reader.Close();
                    iface.DisConnect();
                    return false;
                }
                reader.Close();
                iface.DisConnect();
                return true;

            }
            return true;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return true;
        }
    }

    // afegir un assignacio de tag al item
    public void add_Tag(int nTagId)
    {
        try
        {
            // When exist_Tag reports true, including on its failure paths, no row is inserted and
            // the method returns silently.
            if (!exist_Tag(nTagId))
            {
                if (iface.Connect())
                {
                    string columns = "FK_Item, FK_Tag";
                    string Data = m_nPK_Item.ToString() + ", " + nTagId.ToString();
                    string sSQL = "Insert into Tag_Item (" + columns + " ) Values(" + Data + ")";
                    SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                    cmd.ExecuteNonQuery();
                    iface.DisConnect();
                    return;
                }
            }
        }
        catch (Exception ee)
        {
            iface.DisConnect();
        }
    }

    // eliminar l'assignació de un tag al item
    public bool remove_Tag(int nTagId)
    {
        // Removes every Tag_Item row that pairs this item with nTagId. It returns true once the
        // DELETE runs, even when nothing matched.
        try
        {
            if (iface.Connect())
            {
                string sSQL = "DELETE FROM Tag_Item where FK_Tag=" + nTagId + " and FK_Item=" + m_nPK_Item.ToString();
                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                cmd.ExecuteNonQuery();
                iface.DisConnect();
                return true;
            }
            return false;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return false;
        }
    }

    

}
/// <summary>
/// Holds one order line. CPedido fills m_CProducto from the same joined row, and save writes back
/// only the quantity.
/// </summary>
public class CLineaPedido
{
	public int m_nPK_LineaPedido = -1; 
	public int m_nFK_Pedido = -1;
	public int m_nFK_Producto = -1;
	public bool m_bEntregado = false;
	public int m_nCantidad = 0;
	public CProducto m_CProducto = null;
	private CInterface iface = new CInterface();
	
	/// <summary>
	/// Updates only Cantidad; Entregado and both keys are never written here. Example: PK 12 with
	/// quantity 3 gives "Update LineaPedido set Cantidad=3 Where PK_LineaPedido=12".
	/// </summary>
	public bool save()
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
				
				updatenews = "Cantidad=" + m_nCantidad.ToString();
				
				string sSQL = "Update LineaPedido set " + updatenews + " Where PK_LineaPedido=" + m_nPK_LineaPedido;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}
	
}
/// <summary>
/// Holds an id and a name, with no database code of its own.
/// </summary>
public class CMunicipio
{
	public int m_nPK_Municipio = -1; 
	public string m_sNombre_Municipio = "";

}
/// <summary>
/// Holds one Cas row. Object fields sit beside their key fields, and Save writes only the keys.
/// </summary>
public class CCas
{
	public int m_nPK_Cas = -1; 
	public DateTime m_dtFecha;
	public string m_sNombre_Cas = "";
	public int m_nFK_RegionSanitaria = -1;
	/// <summary>
	/// This object is filled elsewhere. Save reads m_nFK_RegionSanitaria, never this field.
	/// </summary>
	public CRegionSanitaria m_CRegionSanitaria = null;
	public int m_nFK_Comarca = -1;
	public CComarca m_CComarca = null;
    public int m_nFK_Municipio = -1;
    public CMunicipio m_CMunicipio = null;

	public string m_sDireccion = "";
	public string m_sCp = "";
	public string m_sTelf = "";
	public string m_sR1 = "";
	public string m_sMail_R1 = "";
	public string m_sR2 = "";
	public string m_sMail_R2 = "";
	public string m_sCoordinador = "";
	public string m_sMail_Coordinador = "";
	public string m_sObservaciones = "";
	public string m_sEntidad = "";
	public bool m_bActivo = false;
	
	
	//Atencio Primaria
	public int m_nSelectedCoordinacio = 0;
	/// <summary>
	/// These Atenció Primaria values are written on every Save, so a default of 0 overwrites
	/// whatever is stored.
	/// </summary>
	public int m_nNumAbsContacte = 0;
	public int m_nTipusCoordinacio = 0;
	public string m_sObservacionsAP = "";	
	
	
	
	private CInterface iface = new CInterface();
	/// <summary>
	/// Builds one UPDATE for the Cas row. Some text columns are always written, as a single space
	/// when empty. Others are written only when non-empty, so the stored values survive an empty
	/// field.
	/// </summary>
	public bool Save()
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
				
				// Nombre_Cas is always written, trimmed and with ' swapped for ´.
				updatenews = "Nombre_Cas='" + m_sNombre_Cas.Trim().Replace("'", "´") + "'";				
				
				if( m_bActivo) updatenews += ", Activo=1"; else updatenews += ", Activo=0";
				
				// An empty address is stored as a single space rather than left unchanged.
				// Clearing the field in the object therefore clears it in the row.
				if(m_sDireccion.Trim() != "") updatenews = updatenews  + ", Direccion='" + m_sDireccion.Trim().Replace("'", "´") + "'"; else updatenews +=", Direccion=' '";
				if(m_sCp.Trim() != "") updatenews = updatenews  + ", Cp='" + m_sCp.Trim().Replace("'", "´") + "'"; else updatenews +=", Cp=' '";
				if( m_nFK_RegionSanitaria > 0) updatenews = updatenews + ", FK_RegionSanitaria=" + m_nFK_RegionSanitaria.ToString();
				if( m_nFK_Comarca > 0) updatenews = updatenews + ", FK_Comarca=" + m_nFK_Comarca.ToString();
				if( m_nFK_Municipio > 0) updatenews = updatenews + ", FK_Municipio=" + m_nFK_Municipio.ToString();
				// These checks use the untrimmed value, but the written text is trimmed. "  "
				// passes the check and becomes Telf='', while an exact "" leaves the column as
				// stored.
				if(m_sTelf != "") updatenews = updatenews  + ", Telf='" + m_sTelf.Trim().Replace("'", "´") + "'";
				if(m_sR1 != "") updatenews = updatenews  + ", R1='" + m_sR1.Trim().Replace("'", "´") + "'";
				if(m_sMail_R1 != "") updatenews = updatenews  + ", Mail_R1='" + m_sMail_R1.Trim().Replace("'", "´") + "'";
				if(m_sR2 != "") updatenews = updatenews  + ", R2='" + m_sR2.Trim().Replace("'", "´") + "'";
				if(m_sMail_R2 != "") updatenews = updatenews  + ", Mail_R2='" + m_sMail_R2.Trim().Replace("'", "´") + "'";
				// The coordinator, the coordinator's mail and Observaciones follow the
				// always-write rule, storing ' ' when empty.
				if(m_sCoordinador != "") updatenews = updatenews  + ", Coordinador='" + m_sCoordinador.Trim().Replace("'", "´") + "'"; else updatenews +=", Coordinador=' '";
				if(m_sMail_Coordinador != "") updatenews = updatenews  + ", Mail_coordinador='" + m_sMail_Coordinador.Trim().Replace("'", "´") + "'"; else updatenews +=", Mail_coordinador=' '";
				if(m_sObservaciones != "") updatenews = updatenews  + ", Observaciones='" + m_sObservaciones.Trim().Replace("'", "´") + "'"; else updatenews +=", Observaciones=' '";
				
				//Atenció Primaria
				updatenews = updatenews +", SelectedCoordinacio = " + m_nSelectedCoordinacio.ToString();
				updatenews = updatenews +", NumAbsContacte = " + m_nNumAbsContacte.ToString();
				updatenews = updatenews +", TipusCoordinacio = " + m_nTipusCoordinacio.ToString();
				// ObservacionsAP goes through a parameter, so its quotes are kept as typed. The
				// columns above have ' replaced by ´.
				updatenews = updatenews +", ObservacionsAP = @ObservacionsAP";
				
				
				// Example: PK 3, active, name "Centre" and all other text empty give Nombre_Cas,
				// Activo=1, Direccion=' ', Cp=' ', Coordinador=' ', Mail_coordinador=' ',
				// Observaciones=' ', then the four Atenció Primaria columns, with "Where
				// PK_Cas=3".
				string sSQL = "Update Cas set " + updatenews + " Where PK_Cas=" + m_nPK_Cas;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.Parameters.AddWithValue("@ObservacionsAP", m_sObservacionsAP ?? "");
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}
}
/// <summary>
/// Holds an id and a name, with no database code.
/// </summary>
public class CAmbito
{
	public int m_nPK_Ambito = -1; 
	public string m_sNombre_Ambito = "";

}
public class CNewsletterUsr
{
	public int m_nPK_NewsletterUsr = -1; 
	public string m_sNombre = "";
	public string m_sEmail = "";
	public string m_sNif="";
	public string m_sTelef="";
	public DateTime m_dtAlta;
	public DateTime m_dtNacido;	
	public bool m_bHombre = true;
	public bool m_bProfesionalSanitario = false;
	private CInterface iface = new CInterface();
	/// <summary>
	/// Updates the NewsletterUsr row from the current fields. Returns true after execution and
	/// false on a failed connect or any exception.
	/// </summary>
	public bool Save()	
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
				
				// Replace runs before Trim here; the result matches the reverse order, because
				// Trim removes only whitespace.
				updatenews =  "Nombre='" + m_sNombre.Replace("'", "´").Trim() + "'";
				if( m_sEmail.Trim() != "") updatenews = updatenews + ", Email='" + m_sEmail.Replace("'", "´").Trim() + "'";
				// Nif and Telefon are referenced only when non-empty after trimming, but both
				// parameters are always added with trimmed values.
				if( m_sNif.Trim() != "") updatenews = updatenews + ", Nif=@Nif";
				if( m_sTelef.Trim() != "") updatenews = updatenews + ", Telefon=@Telefon";							
				if( m_bHombre) updatenews += ", Hombre=1"; else updatenews += ", Hombre=0";
				if( m_bProfesionalSanitario) updatenews += ", ProfesionalSanitario=1"; else updatenews += ", ProfesionalSanitario=0";				
				// Nacido uses the same unset-date check as the other Save methods and is written
				// as culture-dependent short-date text.
				if( m_dtNacido.ToShortDateString() != "01/01/0001") updatenews = updatenews + ", Nacido='" + m_dtNacido.ToShortDateString() + "'";
				
				
				
				string sSQL = "Update NewsletterUsr set " + updatenews + " Where PK_NewsletterUsr=" + m_nPK_NewsletterUsr;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				// A null m_sNif would already have made Trim throw at the check above, and Save
				// returns false through the catch.
				cmd.Parameters.AddWithValue("@Nif", m_sNif.Trim());
				cmd.Parameters.AddWithValue("@Telefon", m_sTelef.Trim());
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}
}
/// <summary>
/// Holds one Noticia row. Save writes it back, and get_TemaId reads its FK_Tema column again from
/// the table.
/// </summary>
public class CNoticia
{
	public int m_nPK_Noticia = -1; 
	public int m_nFK_Tema = -1;
	public int m_nPosicion = 0;
	public string m_sTitular = "";
	public string m_sDescripcion = "";
	public string m_sResumen = "";
	public string m_sNombreFuente = "";
	public string m_sLinkFuente = "";
	public string m_sTAGS = "";
	/// <summary>
	/// Privada defaults to true, and Save writes every flag, so a new object saves as private
	/// unless the field is changed.
	/// </summary>
	public bool m_bPrivada = true;
	public bool m_bPublica = false;
	public bool m_bTablonAnuncios = false;
    public DateTime m_dFechaAlta;
    public DateTime m_dFechaNoticia;	
	private CInterface iface = new CInterface();
	
	public bool Save()	
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
				
				updatenews =  "Titular='" + m_sTitular.Replace("'", "´").Trim() + "'";
				// Descripcion and Resumen are always written, so empty fields overwrite stored
				// text with ''.
				updatenews = updatenews + ", Descripcion='" + m_sDescripcion.Replace("'", "´").Trim() + "'";
				updatenews = updatenews + ", Resumen='" + m_sResumen.Replace("'", "´").Trim() + "'";
				if( m_nFK_Tema > 0) updatenews = updatenews + ", FK_Tema=" + m_nFK_Tema.ToString();				
				// Posicion is written only when above zero, so the default 0 leaves the column as
				// stored.
				if( m_nPosicion > 0) updatenews = updatenews + ", Posicion=" + m_nPosicion.ToString();				
				if( m_bTablonAnuncios) updatenews += ", TablonAnuncios=1"; else updatenews += ", TablonAnuncios=0";
				if( m_bPublica) updatenews += ", Publica=1"; else updatenews += ", Publica=0";
				if( m_bPrivada) updatenews += ", Privada=1"; else updatenews += ", Privada=0";
				if( m_sNombreFuente.Trim() != "") updatenews = updatenews + ", NombreFuente='" + m_sNombreFuente.Replace("'", "´").Trim() + "'";
				if( m_sLinkFuente.Trim() != "") updatenews = updatenews + ", LinkFuente='" + m_sLinkFuente.Replace("'", "´").Trim() + "'";
				if( m_sTAGS.Trim() != "") updatenews = updatenews + ", TAGS='" + m_sTAGS.Replace("'", "´").Trim() + "'";
				// The dates are written with full ToString, date and time, while the check
				// compares only the short date. Both texts follow the current culture.
				if( m_dFechaAlta.ToShortDateString() != "01/01/0001") updatenews = updatenews + ", FechaAlta='" + m_dFechaAlta.ToString() + "'";
				if( m_dFechaNoticia.ToShortDateString() != "01/01/0001") updatenews = updatenews + ", FechaNoticia='" + m_dFechaNoticia.ToString() + "'";				
				
				
				string sSQL = "Update Noticia set " + updatenews + " Where PK_Noticia=" + m_nPK_Noticia;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}

    /// <summary>
    /// Reads FK_Tema from this item's Noticia row, not from a link table. Returns -1 for no row,
    /// NULL, no connection or an exception.
    /// </summary>
    public int get_TemaId()
    {
        try
        {
            if (iface.Connect())
            {
                string sSQL = "SELECT * FROM Noticia Where PK_Noticia=" + m_nPK_Noticia.ToString();
                SqlCommand cmd = new SqlCommand(sSQL, iface.m_sqlConn);
                SqlDataReader reader = cmd.ExecuteReader();
                if (!reader.Read())
                {
                    reader.Close();
                    iface.DisConnect();
                    return -1;
                }
                int nTemaId = -1;
                if (!reader.IsDBNull(reader.GetOrdinal("FK_Tema"))) nTemaId = reader.GetInt32(reader.GetOrdinal("FK_Tema"));

                reader.Close();
                iface.DisConnect();
                return nTemaId;

            }
            return -1;
        }
        catch (Exception ee)
        {
            iface.DisConnect();
            return -1;
        }
    }
	
}
/// <summary>
/// Holds an order header. Its methods work on LineaPedido rows, all keyed by m_nPK_Pedido, and send
/// builds a mail from those lines.
/// </summary>
public class CPedido
{
	public int m_nPK_Pedido = -1; 
	public int m_nFK_Profesional = -1;
	public DateTime m_dtFecha;
	/// <summary>
	/// Estado and Tipo_Pedido default to 0, and Save writes them whenever they are &gt;= 0. A
	/// negative value is the only way to leave either one unchanged.
	/// </summary>
	public int m_nEstado = 0;
	public int m_nTipo_Pedido = 0;
	public string m_sReferencia = "";
	public CProfesional m_CProfesional = null;
	public CTipoPedido m_CTipoPedido = null;
	private CInterface iface = new CInterface();

	/// <summary>
	/// Writes Referencia, Estado and Tipo_Pedido. Returns true once the UPDATE runs and false on a
	/// failed connect or an exception.
	/// </summary>
	public bool Save()	
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
					
				updatenews =  "Referencia='" + m_sReferencia.Replace("'", "´").Trim() + "'";
				if (m_nEstado >= 0) updatenews = updatenews + ", Estado=" + m_nEstado.ToString();
				if (m_nTipo_Pedido >= 0) updatenews = updatenews + ", Tipo_Pedido=" + m_nTipo_Pedido.ToString();
			
				string sSQL = "Update Pedido set " + updatenews + " Where PK_Pedido=" + m_nPK_Pedido;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}
	
	/// <summary>
	/// Inserts a line with Entregado=0, then reads the new key. Returns the new id, 0 when no
	/// non-null identity comes back, -2 when reading the identity throws, and -1 when Connect fails
	/// or the INSERT throws.
	/// </summary>
	public int add_LineaPedido(int nProductoId, int Cantidad)
	{
		try
		{
		if(iface.Connect())
			{
				string columns = "FK_Pedido, FK_Producto, Cantidad, Entregado";
				string Data = m_nPK_Pedido.ToString() + ", " + nProductoId.ToString() + ", " + Cantidad.ToString() + ", 0";
				
				string sSQL = "Insert into LineaPedido (" + columns + ") Values(" + Data + ")";
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				
				// @@IDENTITY is scoped to the session, so this query must run on the same open
				// connection as the INSERT, before DisConnect.
				sSQL = "select cast(@@IDENTITY as int)";
				cmd.CommandText = sSQL;
				SqlDataReader reader = cmd.ExecuteReader();
				
				try
				{
					int id=0;
					// The loop keeps the last non-null value; with the single row this query
					// returns, that value is the new key.
					while(reader.Read())	
						if(!reader.IsDBNull(0)) id = reader.GetInt32(0);
						
						
					reader.Close();
					iface.DisConnect();
					return id;					
				}
				catch(Exception ee)
				{					
					reader.Close();
					iface.DisConnect();
					return -2;
				}				
			}			
			return -1;
		}
		catch(Exception ee)
		{			
			iface.DisConnect();
			return -1;
		}
	}

	/// <summary>
	/// Deletes every line of this order. Returns 0 once the DELETE runs and -1 otherwise; the
	/// number of rows removed is not reported.
	/// </summary>
	public int remove_LineasPedido()
	{
		try
		{
			if(iface.Connect())
			{
				string sSQL = "DELETE FROM LineaPedido where FK_Pedido=" + m_nPK_Pedido.ToString();
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();				
				return 0;
			}
			return -1;
		}
		catch(Exception ee)
		{			
			iface.DisConnect();
			return -1;
		}
	}
	
	/// <summary>
	/// The filter uses only the line key; m_nPK_Pedido is not part of it. Returns 0 after execution
	/// and -1 on failure.
	/// </summary>
	public int remove_LineaPedido(int nLineaPedidoId)
	{
		try
		{
			if(iface.Connect())
			{
				string sSQL = "DELETE FROM LineaPedido where  PK_LineaPedido=" + nLineaPedidoId.ToString();
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();				
				return 0;
			}
			return -1;
		}
		catch(Exception ee)
		{			
			iface.DisConnect();
			return -1;
		}
	}


	
	/// <summary>
	/// Joins each line with its product. The same reader row feeds both getObj_LineaPedido and
	/// getObj_Producto. Returns null when there are no lines, no connection or an exception, so
	/// callers must test for null rather than Count.
	/// </summary>
	public ArrayList getAll_LineasPedido()
	{	
		try
		{
			if(iface.Connect())
			{				
				string sSQL = "SELECT * FROM LineaPedido, Producto Where PK_Producto=FK_Producto And FK_Pedido=" + m_nPK_Pedido.ToString();
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				SqlDataReader reader = cmd.ExecuteReader();
				ArrayList p=new ArrayList();
				
				while(reader.Read())
				{								
					CLineaPedido oLineaPedido = iface.getObj_LineaPedido(reader);
					oLineaPedido.m_CProducto = iface.getObj_Producto(reader);
                    
					p.Add(oLineaPedido);
				}	
				reader.Close();
				iface.DisConnect();

				if( p.Count > 0)
					return p;
				return null;
			}	
			return null;
		}
		catch(Exception ee)
		{
			iface.DisConnect();
			return null;	
		}
	}
	
	/// <summary>
	/// Returns one line with its product filled from the joined row, or null when the key is not
	/// found or the call fails.
	/// </summary>
	public CLineaPedido get_LineaPedido(int nLineaPedidoId)
	{	
		try
		{
			if(iface.Connect())
			{				
				string sSQL = "SELECT * FROM LineaPedido, Producto Where PK_Producto=FK_Producto And PK_LineaPedido=" + nLineaPedidoId.ToString();
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				SqlDataReader reader = cmd.ExecuteReader();
				if(!reader.Read())
				{
					reader.Close();
					iface.DisConnect();
					return null;
				}
				CLineaPedido CLinea = iface.getObj_LineaPedido(reader);
				CLinea.m_CProducto = iface.getObj_Producto(reader);
				reader.Close();
				iface.DisConnect();
				
				return CLinea;
			}	
			return null;
		}
		catch(Exception ee)
		{
			iface.DisConnect();
			return null;	
		}
	}
	
	/// <summary>
	/// Builds an HTML mail listing this order's lines and sends it either to the professional or to
	/// administrators. Returns "Comanda enviada correctament" on success and "Error" on any
	/// failure, including failures while building the message.
	/// </summary>
	public string send(CProfesional p, string file, bool ParaAdministradores)
	{		
		try
		{
			System.Net.Mail.MailAddress de		= new System.Net.Mail.MailAddress(iface.m_sbeveumenys_Mail, "Administrador beveumenys");											
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
			message.IsBodyHtml=true;
			
			// file is joined to the template name with no separator added. With file =
			// "plantilles/", the path read is "plantilles/TemplateMailsInternos.htm".
			StreamReader TransInbound		= new StreamReader(file + "TemplateMailsInternos.htm");
            System.String Body              = TransInbound.ReadToEnd();		
			TransInbound.Close();
			
			String mensaje = "";
			// The professional gets a copy notice with their own name. Administrators get a
			// message naming who placed the order.
			if (ParaAdministradores == false)
			{							
				mensaje = mensaje + "Hola " + p.m_sNombre.Trim().ToUpper() +" " + p.m_sApellido_1.Trim().ToUpper();
				mensaje = mensaje + "<br><br>Has demanat una còpia de la comanda: " + m_sReferencia.Trim();

			}
			else
			{
				mensaje = mensaje + "Hola ";
				mensaje = mensaje + "<br><br>El professional " + p.m_sNombre.Trim().ToUpper() +" " + p.m_sApellido_1.Trim().ToUpper() + " ha fet una comanda: Ref." + m_sReferencia.Trim();
			}
			
			mensaje = mensaje + "<br>";			
			mensaje = mensaje + "<u>Productes encomanats</u>";
			// When getAll_LineasPedido returns null, because there are no lines or the query
			// failed, the body holds only the heading.
			ArrayList LastLines = getAll_LineasPedido();
			if(LastLines != null)
			{
				foreach (CLineaPedido LastLine in LastLines)
				{	
					// Each product is fetched again by key through iface. A null result would
					// throw on m_sNombre, and send would then return "Error".
					CProducto CProd = iface.get_Producto(LastLine.m_nFK_Producto);
					mensaje = mensaje + "<br><b>" + CProd.m_sNombre.Trim() + ":</b> " + LastLine.m_nCantidad.ToString() + " unitats";  	
				}
			}
			// Every occurrence of "mensaje" in the template is replaced, so that word should
			// appear in the template only where the body belongs.
			message.Body = Body.Replace("mensaje", mensaje);
						
			System.Net.Mail.SmtpClient smtpClient					= new System.Net.Mail.SmtpClient(iface.m_sbeveumenys_Smtp);
            smtpClient.UseDefaultCredentials = false;
            smtpClient.Credentials = new System.Net.NetworkCredential(iface.m_sbeveumenys_Usr, iface.m_sbeveumenys_Pw);

			message.From = de;
			if (ParaAdministradores == false) 
				message.Subject = "SOL·LICITUD DE CÒPIA DE COMANDA";
			else 		
				message.Subject = "SOL·LICITUD DE COMANDA";

			// Administrator mail goes To the configured sender mailbox, with one fixed CC address
			// and one fixed BCC address.
			if(ParaAdministradores == true) 
			{				
				message.To.Add(iface.m_sbeveumenys_Mail); 
				message.CC.Add("coordinacio@salut.example");				
				message.Bcc.Add("suport@desenvolupador.example");

			}
			else
			{
				// A list such as "one;two;" splits into two entries, with the empty tail dropped.
				// The first entry goes to To and the rest go to CC.
				if (p.m_sEmail.Trim().Contains(";"))
				{						
					String[] lista = p.m_sEmail.Trim().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					int Co = 1;		
					foreach (String email in lista) 
					{							
						if (Co == 1) 
							message.To.Add(new System.Net.Mail.MailAddress(email));
						else
							message.CC.Add(new System.Net.Mail.MailAddress(email));
						
						Co = Co + 1;
					}					
					
				}
				else
					message.To.Add(new System.Net.Mail.MailAddress(p.m_sEmail));
			}

			try
			{
				smtpClient.Send(message);
				return("Comanda enviada correctament");
			}
			catch (Exception ee)
			{
				// Only To is replaced before the retry; CC and BCC keep their earlier values, and
				// the subject gets the "ERROR: " prefix. If the retry also throws, the outer catch
				// returns "Error".
				message.To.Clear();
				message.To.Add(new System.Net.Mail.MailAddress("suport@desenvolupador.example"));
				message.Subject = "ERROR: " +  message.Subject;
				smtpClient.Send(message);
				return("Error");
			}
		}
		catch(Exception e)
		{
			return("Error");
		}		
	}

	/// <summary>
	/// Returns the quantity of the first line for this product in this order. Further lines for the
	/// same product are not summed, and 0 covers no line, no connection and an exception.
	/// </summary>
	public int get_CantidadProducto(int nProductoId)
	{	
		try
		{
			if(iface.Connect())
			{				
				string sSQL = "SELECT * FROM LineaPedido Where FK_Producto=" + nProductoId.ToString() + " And FK_Pedido=" + m_nPK_Pedido.ToString();
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				SqlDataReader reader = cmd.ExecuteReader();
				if(!reader.Read())
				{
					reader.Close();
					iface.DisConnect();
					return 0;
				}
				CLineaPedido CLinea = iface.getObj_LineaPedido(reader);
				reader.Close();
				iface.DisConnect();
				
				return CLinea.m_nCantidad;
			}	
			return 0;
		}
		catch(Exception ee)
		{
			iface.DisConnect();
			return 0;	
		}
	}



}
/// <summary>
/// Holds one Producto row. m_sNombreTipo sits beside the fields that Save writes.
/// </summary>
public class CProducto
{
	public int m_nPK_Producto = -1; 
	public int m_nFK_TipoProducto = -1;
	public string m_sNombre = "";
	public string m_sDescripcion = "";
	public string m_sCodi = "";
	public bool m_bBaja = false;
	public int m_nPosicion = 0;
	private CInterface iface = new CInterface();
	/// <summary>
	/// Writes Nombre always, Baja always, Descripcion and Codi only when non-empty after trimming,
	/// and the type key and Posicion only when above zero.
	/// </summary>
	public bool Save()	
	{
		try
		{
			if(iface.Connect())
			{
				string updatenews;
					
				updatenews =  "Nombre='" + m_sNombre.Trim().Replace("'", "´") + "'";
				if( m_sDescripcion.Trim() != "") updatenews = updatenews + ", Descripcion='" + m_sDescripcion.Trim().Replace("'", "´") + "'";
				if( m_sCodi.Trim() != "") updatenews = updatenews + ", Codi='" + m_sCodi.Trim().Replace("'", "´") + "'";
				if( m_nFK_TipoProducto > 0) updatenews = updatenews + ", FK_TipoProducto=" + m_nFK_TipoProducto.ToString();			
				if( m_nPosicion > 0) updatenews = updatenews + ", Posicion=" + m_nPosicion.ToString();
				if( m_bBaja) updatenews += ", Baja=1"; else updatenews += ", Baja=0";
			
			
				string sSQL = "Update Producto set " + updatenews + " Where PK_Producto=" + m_nPK_Producto;
				SqlCommand cmd = new SqlCommand( sSQL, iface.m_sqlConn );
				cmd.ExecuteNonQuery();
				iface.DisConnect();			
				return true;
			}
		}
		catch(Exception ee)
		{	
			iface.DisConnect();	
			return false;
		}
		return false;
	}
	/// <summary>
	/// Save neither reads nor writes this field.
	/// </summary>
	public string m_sNombreTipo = "";
}
/// <summary>
/// Holds an id and a name, with no database code.
/// </summary>
public class CProveidors
{
	public int m_nPK_Proveidor = -1; 
	public string m_sNom_Proveidor = "";
}
public class CRegioSanitaria
{
	public int m_nPK_RegionSanitaria = -1; 
	public string m_sNombre_Rs = "";
}
public class CSap
{	
	public int m_nPK_Sap = -1; 
	public string m_sNombre_Sap = "";	
}
/// <summary>
/// Holds two element ids, each with a text field beside it. The class runs no queries.
/// </summary>
public class CRelacion
{	
	public int m_nPK_Relacion = -1; 
	public int m_nElementoA = -1;
	public int m_nElementoB = -1;
	public string m_stipoElementoA = "";
	public string m_stipoElementoB = "";

}
public class CProfesion
{
	public int m_nPK_Profesion = -1; 
	public string m_sNombre_Profesion = "";
}
