/*
 * Maps rows of the Tema, Tag, Tema_Item, Tag_Item, Item, ComentarioForo, Profesion and Rol tables
 * into objects and runs their queries, inserts and deletes against SQL Server, alongside a few
 * Catalan text and date formatting helpers. Every query or change method first calls Connect,
 * which opens a new connection into the shared m_sqlConn field. It then builds a command, reads
 * rows through a getObj_ mapper, closes the reader and calls DisConnect. Exceptions are caught and
 * turned into results instead: lookups give null, adds and the count give negative codes, and
 * deletes give false. Because each Connect replaces m_sqlConn, one call must finish before the
 * next begins on the same instance.
 */
using System;
using System.Data.SqlClient;
using System.Collections;

public partial class CInterface
{
	/// <summary>
	/// Copies the current row of a reader already advanced with Read into a new CTema. Columns are
	/// found by name, so this also works on rows of a joined SELECT *. PK_Tema is read with no null
	/// check and must be non-null; any other column holding DBNull is skipped and keeps the CTema
	/// default.
	/// </summary>
	public CTema getObj_Tema(SqlDataReader myReader)
	{
		CTema c = new CTema();
		
		c.m_nPK_Tema = myReader.GetInt32(myReader.GetOrdinal("PK_Tema"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Padre"))) c.m_nPadre = myReader.GetInt32(myReader.GetOrdinal("Padre"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("NombreTema"))) c.m_sNombreTema = myReader.GetString(myReader.GetOrdinal("NombreTema"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Estilo"))) c.m_sEstilo = myReader.GetString(myReader.GetOrdinal("Estilo"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Enlace"))) c.m_bEnlace = myReader.GetBoolean(myReader.GetOrdinal("Enlace"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Documento"))) c.m_bDocumento = myReader.GetBoolean(myReader.GetOrdinal("Documento"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Curso"))) c.m_bCurso = myReader.GetBoolean(myReader.GetOrdinal("Curso"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Noticia"))) c.m_bNoticia = myReader.GetBoolean(myReader.GetOrdinal("Noticia"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("Actividad"))) c.m_bActividad = myReader.GetBoolean(myReader.GetOrdinal("Actividad"));
        if (!myReader.IsDBNull(myReader.GetOrdinal("GrupoTrabajo"))) c.m_bGrupoTrabajo = myReader.GetBoolean(myReader.GetOrdinal("GrupoTrabajo"));
		
		return c;
	}

    /// <summary>
    /// Topics ordered by name, or null when none match, connecting fails or the query throws. A
    /// negative padre drops the parent filter and a blank nombre drops the name filter. Doc,
    /// noticia and enlace always add a condition: true requires 1 and false requires 0, so a NULL
    /// in those columns matches neither.
    /// </summary>
    public ArrayList getAll_Temas(int padre, string nombre, bool foto, bool Doc, bool noticia, bool enlace, bool video)
	{
		try
		{
            if (this.Connect())
            {
                // Starting from 1=1 lets each optional filter be appended with a leading And,
                // whatever combination is active.
                String cadena = "SELECT * FROM Tema Where 1=1";

                if (padre >= 0) cadena = cadena + " And Padre = " + padre;
                // The name is matched as a substring: nombre " art " becomes the parameter
                // "%art%". This test and the one that adds the parameter must stay identical, or
                // the command refers to an undeclared @nombre.
                if (nombre.Trim() != "") cadena = cadena + " And NombreTema like @nombre";

                if (Doc) cadena = cadena + " And Documento = 1"; else cadena = cadena + " And Documento = 0";
                if (noticia) cadena = cadena + " And Noticia = 1"; else cadena = cadena + " And Noticia = 0";
                if (enlace) cadena = cadena + " And Enlace = 1"; else cadena = cadena + " And Enlace = 0";

                cadena = cadena + " Order by NombreTema";

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                if (nombre.Trim() != "") myCommand.Parameters.AddWithValue("@nombre", "%" + nombre.Trim() + "%");
                SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
	
				while (myReader.Read())
				{
					datos.Add(this.getObj_Tema(myReader));
				}

				myReader.Close();
	      		this.DisConnect();

				// An empty result comes back as null rather than an empty list, so callers must
				// test for null before using Count.
				if (datos.Count > 0)
				{
					return datos;
				}
				else
				{
					return null;
				}
            }
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Looks up one topic by primary key and maps only the first row; null when no row exists,
	/// connecting fails or the query throws.
	/// </summary>
	public CTema get_Tema(int nTemaId)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Tema Where PK_Tema=" + nTemaId.ToString();

		    	SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (!myReader.Read())
		        {
		          	myReader.Close();
		          	this.DisConnect();
		          	return null;
		        }
		
				CTema c = this.getObj_Tema(myReader);
	
				myReader.Close();
	      		this.DisConnect();
				
				return c;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Deletes the topic's Tema_Item links before the topic itself. remove_ItemsTema opens and
	/// closes its own connection, so it must run before this method's Connect. Its result is not
	/// checked, so the topic DELETE still runs after it returns false. True once the DELETE
	/// executes, even when no row had that key.
	/// </summary>
	public bool remove_Tema(int temaId)
	{
		try
		{
            // Passing -1 as the item id makes remove_ItemsTema build the clause FK_Tema = temaId,
            // removing every link of this topic.
            this.remove_ItemsTema(temaId, -1);
            if (this.Connect())
            {
                String cadena = "DELETE FROM Tema where PK_Tema = " + temaId;

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                myCommand.ExecuteNonQuery();

                this.DisConnect();

                return true;
            }
            return false;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return false;
		}
	}
	
	/// <summary>
	/// Inserts a topic under parent nPadreId. The name is trimmed and apostrophes become ´. Returns
	/// the new key, 0 if the identity comes back null, -2 if reading it throws, and -1 when
	/// connecting or the insert fails.
	/// </summary>
	public int add_Tema(string nombre, int nPadreId)
	{
		try
		{
			if (this.Connect())
			{
                string cadena = "Insert into Tema (NombreTema, Padre) Values(@nombre, " + nPadreId + ")";

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                myCommand.Parameters.AddWithValue("@nombre", nombre.Trim().Replace("'", "´"));
                myCommand.ExecuteNonQuery();

                // @@IDENTITY holds the last identity value produced in this session, so it is read
                // on the same open connection, by reusing the command with new text, before
                // DisConnect.
                cadena = "select cast(@@IDENTITY as int)";

                myCommand.CommandText = cadena;

                SqlDataReader myReader = myCommand.ExecuteReader();
		        try 
		        {
			        int cId = 0;
			
			        while (myReader.Read())
			        {
				        if(!myReader.IsDBNull(0)) cId = myReader.GetInt32(0);
			        }

			        myReader.Close();
	      			this.DisConnect();

			        return cId;				
		        } 
		        catch (Exception e) 
		        {
			        myReader.Close();
	      			this.DisConnect();
			
			        return -2;
		        }
            }
            return -1;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return -1;
		}
	}
	
	/// <summary>
	/// Maps a Tema_Item row; PK_Tema_Item must be non-null, while null foreign keys leave the
	/// CTema_Item defaults in place.
	/// </summary>
	private CTema_Item getObj_TemaItem(SqlDataReader myReader)
	{
		CTema_Item c = new CTema_Item();
		
		c.m_nPK_Tema_Item = myReader.GetInt32(myReader.GetOrdinal("PK_Tema_Item"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Item"))) c.m_nFK_Item = myReader.GetInt32(myReader.GetOrdinal("FK_Item"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Tema"))) c.m_nFK_Tema = myReader.GetInt32(myReader.GetOrdinal("FK_Tema"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Noticia"))) c.m_nFK_Noticia = myReader.GetInt32(myReader.GetOrdinal("FK_Noticia"));

		return c;
	}

    /// <summary>
    /// Returns topic links joined to their topics, or null when none match or on failure. Each id
    /// filters only when greater than zero, so 0, 0, 0 returns every link that has a matching
    /// topic.
    /// </summary>
    public ArrayList getAll_TemasItems(int nItemId, int nTemaId, int nNoticiaId)
    {
	    try
	    {
            if (this.Connect())
            {
	            String cadena = "SELECT * FROM Tema_Item as ti, Tema as t Where t.PK_Tema=ti.FK_Tema";

	            if (nItemId > 0) cadena = cadena + " And Fk_Item=" + nItemId;
	            if (nTemaId > 0) cadena = cadena + " And Fk_tema = " + nTemaId;
	            if (nNoticiaId > 0) cadena = cadena + " And Fk_noticia = " + nNoticiaId;
	
	            SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
	            SqlDataReader myReader = myCommand.ExecuteReader();

	            ArrayList datos = new ArrayList();

	            while (myReader.Read())
	            {
                    // Both mappers read the same current row by column name, which is why the
                    // query also selects the Tema table; each link gets its topic without a second
                    // query.
                    CTema_Item obj = this.getObj_TemaItem(myReader);
                    obj.m_CTema = this.getObj_Tema(myReader);
                    datos.Add(obj);
	            }
	
	            myReader.Close();
		        this.DisConnect();

	            if (datos.Count > 0)
	            {
		            return datos;
	            }
	            else
	            {
		            return null;
	            }
            }
            return null;
	    }
	    catch (Exception e)
	    {
		    this.DisConnect();
		    return null;
	    }
    }

    /// <summary>
    /// Deletes Tema_Item links by topic, by item or by both. True once the statement runs, even if
    /// it removed nothing; false when connecting or executing fails.
    /// </summary>
    public bool remove_ItemsTema(int temaId, int itemId)
    {
	    try
	    {
            if (this.Connect())
            {
	            String cadena = "DELETE FROM Tema_Item where ";

	            // With no positive id the clause becomes 1=2, which matches nothing, so no links
	            // are removed and the method still returns true.
	            if (temaId <= 0 && itemId <= 0) cadena = cadena + "1=2";
	            else
	            {
		            // Examples: (3, 8) gives FK_Item = 8 And FK_Tema = 3. (3, -1) skips the item
		            // branch and gives FK_Tema = 3. At most one of the two inner appends runs,
		            // because reaching them means exactly one id is positive.
		            if (temaId > 0 && itemId > 0) cadena = cadena + "FK_Item = " + itemId + " And FK_Tema = " + temaId;
		            else
		            {
			            if (itemId > 0) cadena = cadena + "FK_Item = " + itemId;
			            if (temaId > 0) cadena = cadena + "FK_Tema = " + temaId;
		            }
	            }

	            SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
	            myCommand.ExecuteNonQuery();

	            this.DisConnect();

	            return true;
            }
            return false;
	    }
	    catch (Exception e)
	    {
		    this.DisConnect();
		    return false;
	    }
    }
    
    /// <summary>
    /// Returns the children of every root topic (Padre=0) whose NombreTema equals the name given by
    /// tipo.ToString(), ordered by name. Null when no root topic has that exact name or it has no
    /// children.
    /// </summary>
    public ArrayList getAll_Temas(TipoTema tipo)
    {
	    try
	    {
            if (this.Connect())
            {
	            String cadena = "SELECT * FROM Tema Where Padre in (select PK_Tema from Tema where Padre=0 and NombreTema='" + tipo.ToString() + "' ) order by NombreTema ";

	            SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
	            SqlDataReader myReader = myCommand.ExecuteReader();

	            ArrayList datos = new ArrayList();

	            while (myReader.Read())
	            {
		            datos.Add(this.getObj_Tema(myReader));
	            }

	            myReader.Close();
		        this.DisConnect();

	            if (datos.Count > 0)
	            {
		            return datos;
	            }
	            else
	            {
		            return null;
	            }
            }
            return null;
	    }
	    catch (Exception e)
	    {
		    this.DisConnect();
		    return null;
	    }
    }

    /// <summary>
    /// Returns each topic linked through Tema_Item to at least one Item flagged Foto, Enlace or
    /// Documento. The IN subquery makes a topic with several such items appear once, and results
    /// are sorted by name ascending.
    /// </summary>
    public ArrayList getAll_TemasMaterials()
    {
        try
        {
            if (this.Connect())
            {
                String cadena = "select * from Tema where PK_Tema in (select PK_Tema from Item, Tema_Item, Tema where PK_Item = FK_Item and PK_Tema = FK_Tema AND (Item.Foto = 1 OR Item.Enlace = 1 OR Item.Documento = 1)) order by NombreTema asc";

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                ArrayList datos = new ArrayList();

                while (myReader.Read())
                {
                    datos.Add(this.getObj_Tema(myReader));
                }

                myReader.Close();
                this.DisConnect();

                if (datos.Count > 0)
                {
                    return datos;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
        catch (Exception e)
        {
            this.DisConnect();
            return null;
        }
    }

    #region Interfaz de Tag CRUD

	/// <summary>
	/// Maps a Tag row; PK_Tag must be non-null, and a null Contenido leaves the default.
	/// </summary>
	public CTag getObj_Tag(SqlDataReader myReader)
	{
		CTag c = new CTag();
		
		c.m_nPK_Tag = myReader.GetInt32(myReader.GetOrdinal("PK_Tag"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Contenido"))) c.m_sContenido = myReader.GetString(myReader.GetOrdinal("Contenido"));
		
		return c;
	}

	/// <summary>
	/// All tags ordered by Contenido; null when the table is empty or on failure.
	/// </summary>
	public ArrayList getAll_Tags()
	{
		try
		{
			if (this.Connect())
			{
				String cadena = "SELECT * FROM Tag Where 1=1";

				cadena = cadena + " Order by Contenido";

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
	
				while (myReader.Read())
				{
					datos.Add(this.getObj_Tag(myReader));
				}

				myReader.Close();
	      		this.DisConnect();

				if (datos.Count > 0)
				{
					return datos;
				}
				else
				{
					return null;
				}
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// One tag by primary key; null when absent or on failure.
	/// </summary>
	public CTag get_Tag(int nTagId)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Tag Where PK_Tag=" + nTagId.ToString();

		    	SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (!myReader.Read())
		        {
		          	myReader.Close();
		          	this.DisConnect();
		          	return null;
		        }
		
				CTag c = this.getObj_Tag(myReader);
	
				myReader.Close();
	      		this.DisConnect();
				
				return c;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Clears the tag's Tag_Item links through remove_ItemsTag, which manages its own connection,
	/// before deleting the tag. As in remove_Tema, the link result is ignored and true means only
	/// that the DELETE executed.
	/// </summary>
	public bool remove_Tag(int tagId)
	{
		try
		{
            this.remove_ItemsTag(tagId, -1);

            if (this.Connect())
            {
                String cadena = "DELETE FROM Tag where PK_Tag = " + tagId;

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                myCommand.ExecuteNonQuery();

                this.DisConnect();

                return true;
            }
            return false;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return false;
		}
	}
	
	public int add_Tag(string nombre)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "Insert into Tag (Contenido) Values(@nombre)";

		        SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
		        myCommand.Parameters.AddWithValue("@nombre", nombre.Trim().Replace("'", "´"));
		        myCommand.ExecuteNonQuery();

		        cadena = "select cast(@@IDENTITY as int)";

		        myCommand.CommandText = cadena;

		        SqlDataReader myReader = myCommand.ExecuteReader();
		        try 
		        {
			        int cId = 0;
			
			        while (myReader.Read())
			        {
				        if(!myReader.IsDBNull(0)) cId = myReader.GetInt32(0);
			        }

			        myReader.Close();
	      			this.DisConnect();

			        return cId;				
		        } 
		        catch (Exception e) 
		        {
			        myReader.Close();
	      			this.DisConnect();
			
			        return -2;
		        }
            }
            return -1;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return -1;
		}
	}
	
	/// <summary>
	/// Maps a Tag_Item row; PK_Tag_Item must be non-null.
	/// </summary>
	private CTag_Item getObj_TagItem(SqlDataReader myReader)
	{
		CTag_Item c = new CTag_Item();
		
		c.m_nPK_Tag_Item = myReader.GetInt32(myReader.GetOrdinal("PK_Tag_Item"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Item"))) c.m_nFK_Item = myReader.GetInt32(myReader.GetOrdinal("FK_Item"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Tag"))) c.m_nFK_Tag = myReader.GetInt32(myReader.GetOrdinal("FK_Tag"));
		
		return c;
	}

	/// <summary>
	/// Returns tag links with m_CTag filled from the same joined row. Ids filter only when greater
	/// than zero. Unlike most list methods here, an empty result is returned as an empty list; null
	/// comes only from a failed connection or query.
	/// </summary>
	public ArrayList getAll_TagsItems(int nItemId, int nTagId)
	{
		try
		{
			if (this.Connect())
			{
				String cadena = "SELECT * FROM Tag_Item as ti, Tag as t Where t.PK_Tag=ti.FK_Tag";

				if (nItemId > 0) cadena = cadena + " And Fk_Item=" + nItemId;
                if (nTagId > 0) cadena = cadena + " And Fk_Tag=" + nTagId;

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
	
				while (myReader.Read())
				{
                    CTag_Item obj = this.getObj_TagItem(myReader);
                    obj.m_CTag = this.getObj_Tag(myReader);
                    datos.Add(obj);                    
				}

				myReader.Close();
	      		this.DisConnect();

				return datos;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}
		
	/// <summary>
	/// Same clause building as remove_ItemsTema, applied to Tag_Item: both ids non-positive yields
	/// 1=2, deleting nothing while returning true; (4, 9) gives FK_Item = 9 And FK_Tag = 4.
	/// </summary>
	public bool remove_ItemsTag(int TagId, int itemId)
	{
		try
		{
            if (this.Connect())
            {
                String cadena = "DELETE FROM Tag_Item where ";

                if (TagId <= 0 && itemId <= 0) cadena = cadena + "1=2";
                else
                {
                    if (TagId > 0 && itemId > 0) cadena = cadena + "FK_Item = " + itemId + " And FK_Tag = " + TagId;
                    else
                    {
                        if (itemId > 0) cadena = cadena + "FK_Item = " + itemId;
                        if (TagId > 0) cadena = cadena + "FK_Tag = " + TagId;
                    }
                }

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                myCommand.ExecuteNonQuery();

                this.DisConnect();

                return true;
            }
            return false;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return false;
		}
	}
	#endregion
    
    /// <summary>
    /// Photo-only items of one news entry (Foto=1, Documento=0, Enlace=0) with no FK_Curso, newest
    /// Alta first, mapped by getObj_Item. Gives an empty list, not null, when there are none.
    /// </summary>
    public ArrayList get_AllItemImgNoticias(int nNoticiaId)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Item Where FK_Noticia=" + nNoticiaId.ToString() + " And FK_Curso is null And (Documento=0 And Enlace=0 And Foto=1)";

				cadena = cadena + " Order by Alta desc";

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
		
				while (myReader.Read())
				{
                    CItem c = this.getObj_Item(myReader);

					datos.Add(c);
				}

				myReader.Close();
	      		this.DisConnect();

				return datos;
			}
			return null;			
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

    /// <summary>
    /// Returns the newest item of the news entry that is neither photo, link nor document and has
    /// no FK_Curso. The query is sorted by Alta descending and only its first row is mapped, so
    /// older matches are ignored.
    /// </summary>
    public CItem get_ItemNoticias(int nNoticiaId)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Item Where FK_Noticia=" + nNoticiaId.ToString() + " And FK_Curso is null And (Documento=0 And Enlace=0 And Foto=0)";

				cadena = cadena + " Order by Alta desc";

                SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
                SqlDataReader myReader = myCommand.ExecuteReader();

                if (!myReader.Read())
                {
                    myReader.Close();
                    this.DisConnect();
                    return null;
                }
		
				CItem c = this.getObj_Item(myReader);
	
				myReader.Close();
	      		this.DisConnect();
				
				return c;
			}
			return null;			
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Same query as get_AllItemImgNoticias, but keeps only the first row, that is the photo with
	/// the latest Alta; null when the entry has none.
	/// </summary>
	public CItem get_ItemNoticias_Foto(int nNoticiaId)
	{
		try
		{
			if (this.Connect())
			{
				String cadena = "SELECT * FROM Item Where FK_Noticia=" + nNoticiaId.ToString() + " And FK_Curso is null And (Documento=0 And Enlace=0 And Foto=1)";

				cadena = cadena + " Order by Alta desc";

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				if (!myReader.Read())
				{
					myReader.Close();
					this.DisConnect();
					return null;
				}
		
				CItem c = this.getObj_Item(myReader);
	
				myReader.Close();
	      		this.DisConnect();
				
				return c;
			}
			return null;			
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}
	
	/// <summary>
	/// Maps a ComentarioForo row; PK_ComentarioForo must be non-null, and other DBNull columns,
	/// such as a missing FechaUltimoComentario, keep the object defaults.
	/// </summary>
	public CComentarioForo getObj_ComentarioForo(SqlDataReader myReader)
	{
		CComentarioForo c = new CComentarioForo();
		
		c.m_nPK_ComentarioForo = myReader.GetInt32(myReader.GetOrdinal("PK_ComentarioForo"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesional"))) c.m_nFK_Profesional = myReader.GetInt32(myReader.GetOrdinal("FK_Profesional"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Tema"))) c.m_nFK_Tema = myReader.GetInt32(myReader.GetOrdinal("FK_Tema"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("PadreId"))) c.m_nPadreId = myReader.GetInt32(myReader.GetOrdinal("PadreId"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FechaComentario"))) c.m_dtFechaComentario = myReader.GetDateTime(myReader.GetOrdinal("FechaComentario"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("TitularComentario"))) c.m_sTitularComentario = myReader.GetString(myReader.GetOrdinal("TitularComentario"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Comentario"))) c.m_sComentario = myReader.GetString(myReader.GetOrdinal("Comentario"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("FechaUltimoComentario"))) c.m_dtFechaUltimoComentario = myReader.GetDateTime(myReader.GetOrdinal("FechaUltimoComentario"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("NumComentarios"))) c.m_nNumComentarios = myReader.GetInt32(myReader.GetOrdinal("NumComentarios"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Activo"))) c.m_bActivo = myReader.GetBoolean(myReader.GetOrdinal("Activo"));
		
		return c;
	}

	/// <summary>
	/// Returns forum comments with their author and topic, newest FechaComentario first, or null
	/// when none match. nProfesionalId filters only when greater than zero, but nPadreId and
	/// nTemaId filter whenever they are zero or more. So 0 is a real filter value for those two,
	/// and -1 turns them off.
	/// </summary>
	public ArrayList getAll_ComentariosForo(int nProfesionalId, int nPadreId, int nTemaId)
	{
		try
		{
			if (this.Connect())
			{
		      	String cadena = "SELECT * FROM ComentarioForo, Profesional, Tema Where Fk_Profesional=Pk_Profesional And Fk_Tema=Pk_Tema";
	          
				if (nProfesionalId > 0) cadena = cadena + " And PK_Profesional=" + nProfesionalId;
				if (nPadreId >= 0) cadena = cadena + " And PadreId=" + nPadreId;
				if (nTemaId >= 0) cadena = cadena + " And FK_Tema=" + nTemaId;
				
				cadena = cadena + " Order by FechaComentario desc";

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
	
				while (myReader.Read())
				{
					// One joined row fills three objects: the comment, its CProfesional through
					// getObj_Profesional, and its CTema, all read by column name from the same
					// row.
					CComentarioForo c = this.getObj_ComentarioForo(myReader);
					c.m_CProfesional = this.getObj_Profesional(myReader);
					c.m_CTema = this.getObj_Tema(myReader);
					
					datos.Add(c);
				}

				myReader.Close();
	      		this.DisConnect();

				if (datos.Count > 0)
				{
					return datos;
				}
				else
				{
					return null;
				}
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Loads one comment with its author and topic. The inner joins mean a comment whose
	/// Profesional or Tema row is missing is not found and yields null.
	/// </summary>
	public CComentarioForo get_ComentarioForo(int nComentarioForoId)
	{
		try
		{
			if (this.Connect())
			{
		      	String cadena = "SELECT * FROM ComentarioForo, Profesional, Tema Where Fk_Profesional=Pk_Profesional And Fk_Tema=Pk_Tema And PK_ComentarioForo=" + nComentarioForoId.ToString();

		    	SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (!myReader.Read())
		        {
		          	myReader.Close();
		          	this.DisConnect();
		          	return null;
                }

                CComentarioForo c = this.getObj_ComentarioForo(myReader);
                c.m_CProfesional = this.getObj_Profesional(myReader);
                c.m_CTema = this.getObj_Tema(myReader);
	
				myReader.Close();
	      		this.DisConnect();
				
				return c;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Inserts an active comment with NumComentarios 0, using one local DateTime.Now value for both
	/// FechaComentario and FechaUltimoComentario. The comment text is trimmed with apostrophes
	/// turned into ´, while the titular is stored as given. Return codes match add_Tema: new key,
	/// 0, -2 or -1.
	/// </summary>
	public int add_ComentarioForo(string titular, string Comentario, int nProfesionalId, int nTemaId, int nPadreId)
	{
		try
		{
            // A blank titular is stored as a single space rather than an empty string.
            if (titular.Trim() == "") titular = " ";
			if (this.Connect())
			{
				String cadena = "Insert into ComentarioForo (Activo, FechaComentario, FK_Profesional, FK_Tema, TitularComentario, Comentario, NumComentarios, FechaUltimoComentario, PadreId) Values(1, @Fecha, " + nProfesionalId.ToString() + ", " + nTemaId.ToString() + ", @titular, @comentario, 0, @Fecha, " + nPadreId + ")";
		        
				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				myCommand.Parameters.AddWithValue("@titular", titular);
				myCommand.Parameters.AddWithValue("@Fecha", System.DateTime.Now);
				myCommand.Parameters.AddWithValue("@comentario", Comentario.Trim().Replace("'", "´"));
		        myCommand.ExecuteNonQuery();
		        
				cadena = "select cast(@@IDENTITY as int)";
				
				myCommand.CommandText = cadena;
		        
		        SqlDataReader myReader = myCommand.ExecuteReader();
		        try 
		        {
			        int cId = 0;
			
			        while (myReader.Read())
			        {
				        if(!myReader.IsDBNull(0)) cId = myReader.GetInt32(0);
			        }

			        myReader.Close();
	      			this.DisConnect();

			        return cId;				
		        } 
		        catch (Exception e) 
		        {
			        myReader.Close();
	      			this.DisConnect();
			
			        return -2;
		        }		    
            }
            return -1;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return -1;
		}
	}

	/// <summary>
	/// Deletes just that comment row; other rows whose PadreId points at it are not touched here.
	/// True once the DELETE runs, even if no row matched.
	/// </summary>
	public bool remove_ComentarioForo(int nComentarioForoId)
	{
		try
		{
			if (this.Connect())
			{
				String cadena = "";

				cadena = "DELETE FROM ComentarioForo where PK_ComentarioForo=" + nComentarioForoId.ToString();

		        SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
		        myCommand.ExecuteNonQuery();

		        this.DisConnect();

		        return true;		    
            }
            return false;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return false;
		}
	}
		
	/// <summary>
	/// Builds a new SqlConnection from m_sConnString on every call and stores it in m_sqlConn,
	/// replacing the previous one. True only when Open leaves it in the Open state; any exception
	/// while opening yields false.
	/// </summary>
	public bool Connect()
	{
		try
		{
			m_sqlConn = new SqlConnection(m_sConnString);
			m_sqlConn.Open();

			if (m_sqlConn.State == System.Data.ConnectionState.Open)
			{
				return true;
			}
			else
			{
				return false;
			}			
		}
		catch (Exception e)
		{
			return false;
		}
	}
	
	/// <summary>
	/// Closes whatever m_sqlConn currently holds. True when it ends Closed; false if closing
	/// throws, for example when Connect never assigned the field. The catch blocks above call this
	/// even after Connect failed.
	/// </summary>
	public bool DisConnect()
	{
		try
		{
			m_sqlConn.Close();

			if (m_sqlConn.State == System.Data.ConnectionState.Closed)
			{
				return true;
			}
			else
			{
				return false;
			}

		}
		catch (Exception e)
		{
			return false;
		}
	}

	
	/// <summary>
	/// Counts professionals with Encuesta_Realizada=1 and Baja=0. Returns 0 if no row can be read
	/// and -1 when connecting or the query fails, so -1 is distinguishable from an empty count.
	/// </summary>
	public int getAll_EncuestasCount()
	{
		try
		{
			if (this.Connect())
			{
				String cadena = "SELECT  count(*) as Num FROM Profesional Where Encuesta_Realizada=1 And Baja=0";

				SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (!myReader.Read())
		        {
		          	myReader.Close();
		          	this.DisConnect();
		          	return 0;
                }
				int nNum = myReader.GetInt32(myReader.GetOrdinal("Num"));
	
				myReader.Close();
	      		this.DisConnect();
				
				return nNum;
			}
			return -1;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return -1;
		}
	}

	#region Funciones

	/// <summary>
	/// Turns bracket markup into HTML and apostrophes into ´, so that [b]x[/b] becomes
	/// &lt;b&gt;x&lt;/b&gt; and |a| becomes "a". Replacements run in order, each on the previous
	/// result.
	/// </summary>
	public string filtrar_Html(string Titulo)
	{
		Titulo = Titulo.Replace("'", "´");
        Titulo = Titulo.Replace("|", "\"");
        Titulo = Titulo.Replace("[", "<");
        Titulo = Titulo.Replace("]", ">");

		return Titulo;
	}
	
	/// <summary>
	/// Splits lista on ';' and keeps the non-blank entries that contain clave (case-sensitive),
	/// each followed by ';'. Example: lista "a1;b2;;a3" with clave "a" gives "a1;a3;". A blank
	/// lista gives "", and an empty clave keeps every non-blank entry.
	/// </summary>
	public string getFavoritos(string lista, string clave)
	{
		String retorno = "";
		
		if (lista.Trim() != "")
		{
			char[] cs = {';'};		
			string[] l = lista.Split(cs);
		
			for (int i=0; i < l.Length; i++)
			{
				string cadena = l[i];
				
				if (cadena.Trim() != "")
				{
					if (cadena.Contains(clave)) retorno = retorno + cadena + ";";
				}
			}
		}
		
		return retorno;
	}
	
	/// <summary>
	/// Catalan month name for 1 to 11; every other value, including 12 but also 0 or 13, falls to
	/// the default and gives Desembre.
	/// </summary>
	public string getMes(int Num)
	{
		switch(Num)
		{
			case 1: return "Gener";
			case 2: return "Febrer";
			case 3: return "Març";
			case 4: return "Abril";
			case 5: return "Maig";
			case 6: return "Juny";
			case 7: return "Juliol";
			case 8: return "Agost";
			case 9: return "Setembre";
			case 10: return "Octubre";
			case 11: return "Novembre";
			default: return "Desembre";
		}
	}

	/// <summary>
	/// Expects the English names produced by DayOfWeek.ToString(). "Sunday" and any unrecognised
	/// string reach the default and give Diumenge.
	/// </summary>
	public string getDia(string Day)
	{

		switch(Day)
		{
			case "Monday": return "Dilluns";
			case "Tuesday": return "Dimarts";
			case "Wednesday": return "Dimecres";
			case "Thursday": return "Dijous";
			case "Friday": return "Divendres";
			case "Saturday": return "Dissabte";
			default: return "Diumenge";
		}
	}

	public string getfechaConFormato(DateTime fecha)
	{
		// Example: a Monday on day 5 of month 3 gives "Dilluns 5 de Març de " followed by the
		// four-digit year; the day number has no leading zero.
		return this.getDia(fecha.DayOfWeek.ToString()) + " " + fecha.Day.ToString() + " de " + this.getMes(fecha.Month) + " de " + fecha.Year;
	}	

	#endregion
	
	#region clase de Profesion CRUD
			
	/// <summary>
	/// Maps a Profesion row; PK_Profesion must be non-null.
	/// </summary>
	private CProfesion getObj_Profesion(SqlDataReader myReader)
	{
		CProfesion c = new CProfesion();
		
		c.m_nPK_Profesion = myReader.GetInt32(myReader.GetOrdinal("PK_Profesion"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre_Profesion"))) c.m_sNombre_Profesion = myReader.GetString(myReader.GetOrdinal("Nombre_Profesion"));
		
		return c;
	}

	/// <summary>
	/// One profession by key; the reader is closed and the connection released on both the found
	/// and not-found paths.
	/// </summary>
	public CProfesion get_Profesion(int nProfesionId)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Profesion Where PK_Profesion=" + nProfesionId.ToString();

		    	SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (myReader.Read())
		        {
					CProfesion c = this.getObj_Profesion(myReader);
		
					myReader.Close();
	      			this.DisConnect();
				
					return c;

		        }
				myReader.Close();
	      		this.DisConnect();
				
				return null;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}
	
	/// <summary>
	/// Finds a profession whose name equals the trimmed sNombre; when several rows share that name,
	/// only the first returned is mapped.
	/// </summary>
	public CProfesion get_Profesion(string sNombre)
	{
		try
		{
			if (this.Connect())
			{
		    	String cadena = "SELECT * FROM Profesion Where Nombre_Profesion=@nombre";

		    	SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
		    	myCommand.Parameters.AddWithValue("@nombre", sNombre.Trim());
				SqlDataReader myReader = myCommand.ExecuteReader();

		        if (myReader.Read())
		        {
					CProfesion c = this.getObj_Profesion(myReader);
		
					myReader.Close();
	      			this.DisConnect();
				
					return c;

		        }
				myReader.Close();
	      		this.DisConnect();
				
				return null;
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// All professions sorted by name; null when the table is empty or on failure.
	/// </summary>
	public ArrayList getAll_Profesiones()
	{
		try
		{
			if (this.Connect())
			{
		        String cadena = "SELECT * FROM Profesion Order by Nombre_Profesion";

			    SqlCommand myCommand = new SqlCommand(cadena, m_sqlConn);
				SqlDataReader myReader = myCommand.ExecuteReader();

				ArrayList datos = new ArrayList();
	
				while (myReader.Read())
				{
					datos.Add(this.getObj_Profesion(myReader));
				}

				myReader.Close();
	      		this.DisConnect();

				if (datos.Count > 0)
				{
					return datos;
				}
				else
				{
					return null;
				}
			}
			return null;
		}
		catch (Exception e)
		{
			this.DisConnect();
			return null;
		}
	}

	#endregion

	#region Roles

	/// <summary>
	/// Maps a Rol row into a CRol; PK_Rol must be non-null, and null Nombre, Nivel or Mail keep the
	/// defaults.
	/// </summary>
	private CRol getObj_Rol(SqlDataReader myReader)
	{
		CRol c = new CRol();
		
		c.m_nPK_Rol = myReader.GetInt32(myReader.GetOrdinal("PK_Rol"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre"))) c.m_sNombre = myReader.GetString(myReader.GetOrdinal("Nombre"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Nivel"))) c.m_nNivel = myReader.GetInt32(myReader.GetOrdinal("Nivel"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Mail"))) c.m_sMail = myReader.GetString(myReader.GetOrdinal("Mail"));
		
		return c;
	}
	#endregion
}
