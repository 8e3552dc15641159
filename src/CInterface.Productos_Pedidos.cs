using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using System.Collections;


///Classe que conté els mètodes i objectes comuns al threads d'execució per un EScorreu
//************************************************
public partial class CInterface
{
	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte Producto.
	/// </summary>
	/// <returns>
	/// Retorna un objecte Producto amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CProducto getObj_Producto(SqlDataReader myReader)
	{
		//Variable a retornar
		CProducto p = new CProducto();

		//Carregar atributs
		int idMitja = myReader.GetOrdinal("PK_Producto");
		p.m_nPK_Producto = myReader.GetInt32(idMitja);

		// The key is read without a null check. Every other column is optional, and when it is
		// NULL the field keeps the value CProducto's constructor gave it. Columns are looked up by
		// name, so with SELECT * over joined tables a name present in both tables resolves to the
		// first match.
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_TipoProducto")))
		{
			idMitja = myReader.GetOrdinal("FK_TipoProducto");
			p.m_nFK_TipoProducto = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Posicion")))
		{
			idMitja = myReader.GetOrdinal("Posicion");
			p.m_nPosicion = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
		{
			idMitja = myReader.GetOrdinal("Nombre");
			p.m_sNombre = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Descripcion")))
		{
			idMitja = myReader.GetOrdinal("Descripcion");
			p.m_sDescripcion = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Codi")))
		{
			idMitja = myReader.GetOrdinal("Codi");
			p.m_sCodi = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Baja")))
		{
			idMitja = myReader.GetOrdinal("Baja");
			p.m_bBaja = myReader.GetBoolean(idMitja);
		}
		
		//Retornar resultat
		return p;
	}

	/// <summary>
	/// Obtenir tots els productes que compleixen els paràmetres de cerca des de la BBDD
	/// </summary>
	/// <param name="Nombre">paràmetre de cerca</param>
	/// <returns>
	/// Retorna tots els prodcutes en un ArrayList de Producto objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Productos(string Nombre,bool NoMostrarBajas)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT * FROM Producto, TipoProducto Where PK_TipoProducto=FK_TipoProducto";

				//Acotar l'àmbit de la cerca
				if (Nombre.Trim() != "") sSelectCommand = sSelectCommand + " And (Nombre like @Nombre Or Descripcion like @Nombre  Or Codi like @Nombre)";
				// Baja=0 hides products set inactive by baja_Producto; alta_Producto clears the
				// flag again.
				if (NoMostrarBajas) sSelectCommand = sSelectCommand + " And Baja=0";

				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " Order by Posicion";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				// Each ' in the search term is replaced by ´, as add_Producto does when storing
				// Nombre, so a name typed with an apostrophe matches the stored form. The leading
				// and trailing % make it a contains match.
				if (Nombre.Trim() != "") myQuery.Parameters.AddWithValue("@Nombre", "%" + Nombre.Trim().Replace("'","´") + "%");
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList productos = new ArrayList();
				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read())
				{
					CProducto p = getObj_Producto(myReader);
					// NombreTipo comes from the joined TipoProducto row and is read without a null
					// check, so a NULL throws and the whole call returns null. The inner join also
					// leaves out products whose FK_TipoProducto has no match.
					p.m_sNombreTipo = myReader.GetString(myReader.GetOrdinal("NombreTipo"));
					productos.Add(p);
				}

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				// From here an empty result also returns null, so callers cannot tell "no matches"
				// from a failure.
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (productos.Count > 0)
					return productos;
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}
	
	/// <summary>
	/// Obtenir tots els productes per aquells productes que tenen el identificador continugt a arrayItems
	/// </summary>
	/// <param name="arrayItems">paràmetre de cerca</param>
	/// <returns>
	/// Retorna tots els Productes en un ArrayList de Producto objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Productos(string arrayItems)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT * FROM Producto Where 1=1";
				// Starting the group with 1=2 lets every id be appended as " Or PK_Producto=n".
				// For "3;;x;7" the clause becomes " And (1=2  Or PK_Producto=3 Or PK_Producto=7)".
				// With no valid id it stays false and no row is returned.
				sSelectCommand = sSelectCommand + " And (1=2 ";

				//Acotar l'àmbit de la cerca en funció dels productes amb ID continguts a l'array de ids
				if (arrayItems.Length>0)
				{
					char[] delimite = {';'};
					string[] itemsID = arrayItems.Split(delimite);
					for (int i=0;i<itemsID.Length;i++)
					{
						int nId;
						// Only entries that parse as int are appended, so empty and non-numeric
						// pieces are skipped. A repeated id adds a duplicate term but still
						// returns the row once.
						if (itemsID[i]!="" && int.TryParse(itemsID[i], out nId)) sSelectCommand = sSelectCommand + " Or PK_Producto=" + nId;
					}
				}
				sSelectCommand = sSelectCommand + ")";

				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " Order by Nombre";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList productos = new ArrayList();
				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read()) productos.Add(this.getObj_Producto(myReader));

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				this.DisConnect();
				// Unlike the search overload, this returns an empty list rather than null when
				// nothing matches. Here null means a connection or query failure.
				return productos;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Obtenir un producte a partir de la seva identificació unica a la BBDD
	/// </summary>
	/// <param name="nProductoId">identificació única del producte</param>
	/// <returns>
	/// Retorna el objecte Producto on la seva PK_Producto es nProductoId. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************************************
	public CProducto get_Producto(int nProductoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = "SELECT * FROM Producto, TipoProducto Where PK_TipoProducto=FK_TipoProducto And PK_Producto=" + nProductoId;
				//Per obtenir resultat de la consulta
				SqlCommand myQuery = new SqlCommand(selectCommandText, m_sqlConn);
				SqlDataReader myReader = myQuery.ExecuteReader();

				//Recorrer resultats i retornar objecte
				if (myReader.Read()) 
				{
					CProducto p = getObj_Producto(myReader);
					// The same join rules apply as in getAll_Productos: a product without a
					// matching TipoProducto is reported as not found.
					p.m_sNombreTipo = myReader.GetString(myReader.GetOrdinal("NombreTipo"));
					myReader.Close();
					this.DisConnect();
					return p;
				}
				else
				{
					myReader.Close();
					this.DisConnect();
					return null;
				}				
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}		
	}

	/// <summary>
	/// Canviar l'estat d'un Pedido
	/// </summary>
	/// <param name="nProductoId">identificació única del Pedido</param>
	/// <param name="estat">nou estat</param>
	/// <returns>
	/// Retorna TRUE si el PEDIDO s'ha canviat l'estat losatisfactoriament. Si ha ocorregut algun error retorna FALSE.
	/// </returns>
	//*************************************************
	public bool changeEstat(int nProductoId,int estat)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string updateCommandText = "UPDATE Pedido set Estado="+estat+" where Pk_Pedido=" + nProductoId;
				//Per obtenir resultat de la consulta
				SqlCommand myCommand = new SqlCommand(updateCommandText, m_sqlConn);
				// True means the statement ran; an id that matches no Pedido still returns true.
				// The id is compared with Pk_Pedido.
				myCommand.ExecuteNonQuery();

				//Retornar TRUE
				this.DisConnect();
				return true;
			}
			else
				return false;
		}
		catch
		{
			this.DisConnect();
			return false;
		}
	}

	/// <summary>
	/// Afegeix un nou producte
	/// </summary>
	/// <param name="Nombre">Nom del producte a afegir</param>
	/// <param name="Codi">Codi del producte a afegir</param>
	/// <returns>
	/// Retorna el id del producte. Si existeixen errors a l'afegir retorna un id negatiu corresponent:
	///	id=-1 -> Error de connexió amb la BBDD
	///	id=-2 -> Error al afegir el producte
	///	</returns>
	//***************************
	public int add_Producto(string Nombre, string Codi)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Insertar registre
				string sQry = "Insert into Producto (Nombre, codi, Baja) Values(@Nombre, @Codi,  0)";
				SqlCommand myQuery = new SqlCommand(sQry, m_sqlConn);
				// Stored names have ' replaced by ´, and getAll_Productos applies the same
				// replacement to its search term. Codi is stored only trimmed.
				myQuery.Parameters.AddWithValue("@Nombre", Nombre.Trim().Replace("'","´"));
				myQuery.Parameters.AddWithValue("@Codi", Codi.Trim());
				myQuery.ExecuteNonQuery();

				//Obtenir PK_Nou_Registre
				sQry = "select cast(@@IDENTITY as int)";
				myQuery.CommandText = sQry;
				SqlDataReader myReader = myQuery.ExecuteReader();

				// Only a failure while reading the id gives -2. A failure of the insert itself or
				// of ExecuteReader goes to the outer catch and gives -1, the same as a failed
				// connection. A NULL or missing identity yields 0.
				try
				{
					//Retornar el id
					int addedRowID = 0;
					while (myReader.Read()) 
					{
						if (!myReader.IsDBNull(0)) addedRowID =  myReader.GetInt32(0);
					}
					myReader.Close();
					this.DisConnect();
					return addedRowID;
				}
				catch (Exception e)
				{
					//Ha ocorregut un error i retornar id negatiu
					myReader.Close();
					this.DisConnect();
					return -2;
				}
			}
			else
				return -1;
		}
		catch (Exception e)
		{
			//Ha ocorregut un error i retornar id negatiu
			this.DisConnect();
			return -1;
		}
	}

	/// <summary>
	/// Elimina un Producto
	/// </summary>
	/// <param name="nProductoId">identificació del Producto a eliminar</param>
	/// <returns>
	/// Retorna true si s'ha eliminat l'Producto o false en cas d'error
	/// </returns>
	//***************************
	public bool remove_Producto(int nProductoId)
	{
		try
		{
			// The usage check opens and closes its own connection, so it must run before this
			// method connects. It returns true on any failure, so an unreachable database blocks
			// deletion rather than letting it through.
			if (this.exist_ProductoInPedidos(nProductoId)) return false;

			//Connectar amb la BBDD
			if (this.Connect())
			{
				string deleteCommandText = "DELETE FROM Producto WHERE PK_Producto=" + nProductoId;
				SqlCommand myQuery = new SqlCommand(deleteCommandText, m_sqlConn);
				myQuery.ExecuteNonQuery();
				this.DisConnect();
				return true;
			}
			else
				return false;
		}
		catch
		{
			this.DisConnect();
			return false;
		}
	}

	/// <summary>
	/// Activa un Producto
	/// </summary>
	/// <param name="nProductoId">identificació del Producto a activar</param>
	/// <returns>
	/// Retorna true si s'ha actiu l'Producto o false en cas d'error
	/// </returns>
	//*******************
	public bool alta_Producto(int nProductoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string updateCommandText = "UPDATE Producto set Baja=0 where PK_Producto=" + nProductoId;
				//Per obtenir resultat de la consulta
				SqlCommand myCommand = new SqlCommand(updateCommandText, m_sqlConn);
				// This returns true even when no Producto matched the id; baja_Producto behaves
				// the same way.
				myCommand.ExecuteNonQuery();

				//Retornar TRUE
				this.DisConnect();
				return true;
			}
			else
				return false;
		}
		catch
		{
			this.DisConnect();
			return false;
		}
	}

	/// <summary>
	/// Desactiva un Producto
	/// </summary>
	/// <param name="nProductoId">identificació del Producto a desactivar</param>
	/// <returns>
	/// Retorna true si s'ha desactiu l'Producto o false en cas d'error
	/// </returns>
	//*******************
	public bool baja_Producto(int nProductoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string updateCommandText = "UPDATE Producto set Baja=1 where PK_Producto=" + nProductoId;
				//Per obtenir resultat de la consulta
				SqlCommand myCommand = new SqlCommand(updateCommandText, m_sqlConn);
				myCommand.ExecuteNonQuery();

				//Retornar TRUE
				this.DisConnect();
				return true;
			}
			else
				return false;
		}
		catch
		{
			this.DisConnect();
			return false;
		}
	}


	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte TipoPedido.
	/// </summary>
	/// <returns>
	/// Retorna un objecte TipoPedido amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CTipoPedido getObj_TipoPedido(SqlDataReader myReader)
	{
		//Variable a retornar
		CTipoPedido p = new CTipoPedido();

		//Carregar atributs
		int idMitja = myReader.GetOrdinal("PK_TipoPedido");
		// The key is read without a null check. A NULL NombreTipo leaves the field at its
		// constructor value.
		p.m_nPK_TipoPedido = myReader.GetInt32(idMitja);
		if (!myReader.IsDBNull(myReader.GetOrdinal("NombreTipo")))
		{
			idMitja = myReader.GetOrdinal("NombreTipo");
			p.m_sNombreTipo = myReader.GetString(idMitja);
		}
		
		//Retornar resultat
		return p;
	}

	/// <summary>
	/// Obtenir un TipoPedido a partir de la seva identificació unica a la BBDD
	/// </summary>
	/// <param name="nTipoPedidoId">identificació única del TipoPedido</param>
	/// <returns>
	/// Retorna el objecte TipoPedido on la seva PK_TipoPedido es nTipoPedidoId. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************************************
	public CTipoPedido get_TipoPedido(int nTipoPedidoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = "SELECT * FROM TipoPedido Where PK_TipoPedido=" + nTipoPedidoId;
				//Per obtenir resultat de la consulta
				SqlCommand myQuery = new SqlCommand(selectCommandText, m_sqlConn);
				SqlDataReader myReader = myQuery.ExecuteReader();

				//Recorrer resultats i retornar objecte
				if (myReader.Read()) 
				{
					CTipoPedido p = getObj_TipoPedido(myReader);
					myReader.Close();
					this.DisConnect();
					return p;
				}
				else
				{
					myReader.Close();
					this.DisConnect();
					return null;
				}				
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}		
	}

	/// <summary>
	/// Obtenir tots els tipiPedido que compleixen els paràmetres de cerca des de la BBDD
	/// </summary>
	/// <returns>
	/// Retorna tots els tipiPedido en un ArrayList de TipoPedido objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_TiposPedido()
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = "SELECT * FROM TipoPedido Order by NombreTipo";
				//Per obtenir resultat de la consulta
				SqlCommand myQuery = new SqlCommand(selectCommandText, m_sqlConn);
				SqlDataReader myReader = myQuery.ExecuteReader();

				//Recorrer resultat
				ArrayList alItems = new ArrayList();
				while (myReader.Read()) alItems.Add(getObj_TipoPedido(myReader));

				//Retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (alItems.Count > 0)
					return alItems;
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte Pedido.
	/// </summary>
	/// <returns>
	/// Retorna un objecte Pedido amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CPedido getObj_Pedido(SqlDataReader myReader)
	{
		//Variable a retornar
		CPedido p = new CPedido();

		//Carregar atributs
		int idMitja = myReader.GetOrdinal("PK_Pedido");
		// The key is read without a null check. Any NULL column leaves the matching CPedido field
		// at its constructor value.
		p.m_nPK_Pedido = myReader.GetInt32(idMitja);
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Profesional")))
		{
			idMitja = myReader.GetOrdinal("FK_Profesional");
			p.m_nFK_Profesional = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
		{
			idMitja = myReader.GetOrdinal("Fecha");
			p.m_dtFecha = myReader.GetDateTime(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Estado")))
		{
			idMitja = myReader.GetOrdinal("Estado");
			p.m_nEstado = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Referencia")))
		{
			idMitja = myReader.GetOrdinal("Referencia");
			p.m_sReferencia = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Tipo_Pedido")))
		{
			idMitja = myReader.GetOrdinal("Tipo_Pedido");
			p.m_nTipo_Pedido = myReader.GetInt32(idMitja);
		}

		
		//Retornar resultat
		return p;
	}

	/// <summary>
	/// Reports whether any LineaPedido row references the product. True is also returned when the
	/// connection fails or the query throws, so a true result means "in use or unknown".
	/// </summary>
	public bool exist_ProductoInPedidos(int nProductoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = "SELECT * FROM LineaPedido Where FK_Producto=" + nProductoId;
				//Per obtenir resultat de la consulta
				SqlCommand myQuery = new SqlCommand(selectCommandText, m_sqlConn);
				// One row is enough to answer; the rest of the result is not fetched.
				SqlDataReader myReader = myQuery.ExecuteReader();

				//Recorrer resultats i retornar objecte
				if (myReader.Read()) 
				{
					myReader.Close();
					this.DisConnect();
					return true;
				}
				else
				{
					myReader.Close();
					this.DisConnect();
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		catch (Exception e)
		{
			this.DisConnect();
			return true;
		}
	}

	/// <summary>
	/// Obtenir tota la relació de Pedidos del Profesional amb identificació "nProfesionalId"
	/// </summary>
	/// <param name="nProfesionalId">identificació única del Profesional</param>
	/// <returns>
	/// Retorna tots els Pedidos en un ArrayList de Pedido objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************************************
	public ArrayList getAll_Pedidos(int nProfesionalId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = 
					"SELECT * "+
					"FROM Pedido, Profesional " +
					"Where Pedido.Fk_Profesional = Profesional.Pk_Profesional And FK_Profesional=" + nProfesionalId;
				// Orders are sorted by state first and then by date within each state.
				selectCommandText = selectCommandText + " Order by Estado, Fecha";
				//Per obtenir resultat de la consulta
				SqlCommand myQuery = new SqlCommand(selectCommandText, m_sqlConn);
				SqlDataReader myReader = myQuery.ExecuteReader();

				//Recorrer resultat
				ArrayList alItems = new ArrayList();
				while (myReader.Read())
				{
					CPedido p =  getObj_Pedido(myReader);
					p.m_CProfesional = getObj_Profesional(myReader);

					alItems.Add(p);
				}

				//Retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (alItems.Count > 0)
				{
					return alItems;
				}

				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Obtenir tots els Pedidos per aquells items que tenen el identificador continugt a arrayItems
	/// </summary>
	/// <param name="arrayItems">paràmetre de cerca</param>
	/// <returns>
	/// Retorna tots els Items en un ArrayList de Pedido objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Pedidos(string arrayItems)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT * FROM Pedido, TipoPedido, Profesional Where Fk_Profesional=Pk_Profesional And PK_TipoPedido=Tipo_Pedido ";
				// This uses the same 1=2 seed as getAll_Productos(string). With no valid id the
				// query returns no rows, and this method then returns null rather than an empty
				// list.
				sSelectCommand = sSelectCommand + " And (1=2 ";

				//Acotar l'àmbit de la cerca en funció dels items amb ID continguts a l'array de ids
				if (arrayItems.Length>0)
				{
					char[] delimite = {';'};
					string[] itemsID = arrayItems.Split(delimite);
					for (int i=0;i<itemsID.Length;i++)
					{
						int nId;
						if (itemsID[i]!="" && int.TryParse(itemsID[i], out nId)) sSelectCommand = sSelectCommand + " Or PK_Pedido=" + nId;
					}
				}
				sSelectCommand = sSelectCommand + ")";

				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " Order by Fecha";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList items = new ArrayList();
				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read()) 
				{
					CPedido p =  getObj_Pedido(myReader);
					p.m_CProfesional = getObj_Profesional(myReader);
					// With Pedido, TipoPedido and Profesional joined, the three mappers read the
					// same row. An order whose Tipo_Pedido has no TipoPedido row is left out by
					// the join.
					p.m_CTipoPedido = getObj_TipoPedido(myReader);
					items.Add(p);
				}

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (items.Count > 0)
				{
					return items;
				}
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Obtenir tots els Pedidos que compleixen el filtre de cerca. Es retornen els filtrats per paginació i el número de pàgina (pag)
	/// </summary>
	/// <param name="Prof">Profesional</param>
	/// <param name="nombreAbs">Abs</param>
	/// <param name="tipoPedido">tipoPedido</param>
	/// <param name="totalFilas">Total Files (paginació)</param>
	/// <param name="pagina">Número de pàgina</param>
	/// <param name="estat">estat dels Pedidos</param>
	/// <returns>
	/// Retorna tots els Pedidos del filtre i la pàgina indicada en un ArrayList de Pedido objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Pedidos(string Prof, string nombreAbs, int tipoPedido, int totalFilas, int pagina, int estat)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand="";
				sSelectCommand += "Select *,";
				// nom is the name of the cas or cap on whichever side of the relation is not the
				// profesional. Other type pairs fall through to NULL. The result is ordered by
				// nom, so page boundaries depend on this value.
				sSelectCommand += " CASE tipoElementoA";
					sSelectCommand += " WHEN 'profesional' THEN (CASE tipoElementoB";
						sSelectCommand += " WHEN 'cas' THEN (select Nombre_Cas from Cas Where PK_Cas=Relacion.ElementoB)";
						sSelectCommand += " WHEN 'cap' THEN (select Nombre_Cap from Cap Where PK_Cap=Relacion.ElementoB)";
					sSelectCommand += " END)";
					sSelectCommand += " WHEN 'cas' THEN (select Nombre_Cas from Cas Where PK_Cas=Relacion.ElementoA)";
					sSelectCommand += " WHEN 'cap' THEN (select Nombre_Cap from Cap Where PK_Cap=Relacion.ElementoA)";
				sSelectCommand += " END AS nom";
				sSelectCommand += " from Profesional, Relacion, Pedido" +
							   " where Pedido.Fk_Profesional = Profesional.Pk_Profesional ";
				// Each order is joined to the Relacion rows that link its profesional to a cap, in
				// either direction. A link to a cas counts only when listaCaps is an empty string.
				// A profesional matching several such rows produces one result row per relation,
				// so the same Pedido can appear more than once and takes one paging slot per row.
				sSelectCommand += " AND (Relacion.ElementoA=Pedido.FK_Profesional AND Relacion.tipoElementoA='profesional' AND Relacion.tipoElementoB='cap'";
				sSelectCommand += " OR Relacion.ElementoB=Pedido.FK_Profesional AND Relacion.tipoElementoB='profesional' AND Relacion.tipoElementoA='cap'";
				sSelectCommand += " OR Relacion.ElementoA=Pedido.FK_Profesional AND Relacion.tipoElementoA='profesional' AND Relacion.tipoElementoB='cas' AND Profesional.listaCaps=''";
				sSelectCommand += " OR Relacion.ElementoB=Pedido.FK_Profesional AND Relacion.tipoElementoB='profesional' AND Relacion.tipoElementoA='cas' AND Profesional.listaCaps=''";
				sSelectCommand += " )";

				//Acotar l'àmbit de la cerca
				if (estat > 0) 
				{
					// A positive estat selects that state only. Zero or a negative value shows
					// every state above 0, so orders in state 0 or below never appear here.
					sSelectCommand += " And (estado ='"+estat+"') ";
				}
				else
				{
					sSelectCommand += " And (estado >0) ";
				}
				if (tipoPedido > 0) sSelectCommand += " And (Tipo_Pedido=" + tipoPedido + ") ";

				// The opening 1=2 lets each name column be added as an OR term. With a non-empty
				// Prof the group matches when any of Nick, Nombre, Apellido_1, Apellido_2 or Dni
				// contains it.
				if (Prof.Trim() != "")
				{
					sSelectCommand += " And (1=2 ";
					if (Prof.Trim() != "") sSelectCommand = sSelectCommand + " Or Nick like @Prof";
					sSelectCommand = sSelectCommand  + " Or Nombre like @Prof";
					sSelectCommand = sSelectCommand + " Or Apellido_1 like @Prof";
					sSelectCommand = sSelectCommand + " Or Apellido_2 like @Prof";
					sSelectCommand = sSelectCommand + " Or Dni like @Prof";
					sSelectCommand += " )";
				}

				if (nombreAbs.Trim() != "")
				{
					// These fragments begin without a leading space. They rely on the text before
					// them ending in a space or a closing parenthesis, which SQL Server accepts as
					// ")AND" and ")OR". The four subqueries cover a profesional on either side of
					// a relation to a cas or cap whose name contains @Abs.
					sSelectCommand = sSelectCommand + "AND (PK_Profesional IN (select ElementoA from Relacion, Cas where tipoElementoA='profesional' AND tipoElementoB='cas' AND ElementoB=PK_Cas AND Nombre_Cas LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoA from Relacion, Cap where tipoElementoA='profesional' AND tipoElementoB='cap' AND ElementoB=PK_Cap AND Nombre_Cap LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoB from Relacion, Cas where tipoElementoB='profesional' AND tipoElementoA='cas' AND ElementoA=PK_Cas AND Nombre_Cas LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoB from Relacion, Cap where tipoElementoB='profesional' AND tipoElementoA='cap' AND ElementoA=PK_Cap AND Nombre_Cap LIKE @Abs)";
					sSelectCommand += ")";
				}

				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " order by nom";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				// Parameters are added under the same conditions that put @Prof and @Abs into the
				// text. A placeholder left without its parameter makes ExecuteReader throw, and
				// the method then returns null.
				if (Prof.Trim() != "") myQuery.Parameters.AddWithValue("@Prof", "%" + Prof.Trim() + "%");
				if (nombreAbs.Trim() != "") myQuery.Parameters.AddWithValue("@Abs", "%" + nombreAbs.Trim() + "%");
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList aItems = new ArrayList();
				//Variable controlar paginació
				int nFilaInici = pagina * totalFilas - totalFilas + 1;
				int nFilaFi = pagina * totalFilas;
				int nFilaActual = 1;

				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read()) 
				{
					//Afegir registre (aplicant paginació també)
					if (nFilaActual >= nFilaInici && nFilaActual <= nFilaFi)
					{
						CPedido p =  getObj_Pedido(myReader);
						p.m_CProfesional = getObj_Profesional(myReader);

						aItems.Add(p);
					}

					//Page
					nFilaActual++;
				}

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (aItems.Count > 0)
				{
					return aItems;
				}
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}
	/// <summary>
	/// Obtenir número total de Pedidos que compleixen el filtre de cerca.
	/// </summary>
	/// <param name="Prof">Profesional</param>
	/// <param name="nombreAbs">Abs</param>
	/// <param name="tipoPedido">tipoPedido</param>
	/// <returns>
	/// Número actual de Pedidos 
	/// </returns>
	//*************************
	public int getAll_PedidosCount(string Prof, string nombreAbs, int tipoPedido)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT  count(*) as Num FROM Profesional, Relacion, Pedido Where Pedido.Fk_Profesional = Profesional.Pk_Profesional and 1=1";
				// This relation filter must stay identical to the one in getAll_Pedidos, or this
				// count will not match the rows paged there.
				sSelectCommand += " AND (Relacion.ElementoA=Pedido.FK_Profesional AND Relacion.tipoElementoA='profesional' AND Relacion.tipoElementoB='cap'";
				sSelectCommand += " OR Relacion.ElementoB=Pedido.FK_Profesional AND Relacion.tipoElementoB='profesional' AND Relacion.tipoElementoA='cap'";
				sSelectCommand += " OR Relacion.ElementoA=Pedido.FK_Profesional AND Relacion.tipoElementoA='profesional' AND Relacion.tipoElementoB='cas' AND Profesional.listaCaps=''";
				sSelectCommand += " OR Relacion.ElementoB=Pedido.FK_Profesional AND Relacion.tipoElementoB='profesional' AND Relacion.tipoElementoA='cas' AND Profesional.listaCaps=''";
				// The count always applies estado>0 and takes no estat. It therefore equals the
				// rows getAll_Pedidos returns across all pages only when that method is called
				// with estat <= 0.
				sSelectCommand += " ) And (estado >0) ";
				if (tipoPedido > 0) sSelectCommand += " And (Tipo_Pedido=" + tipoPedido + ") ";

				//Acotar l'àmbit de la cerca
				if (Prof.Trim() != "")
				{
					sSelectCommand += " And (1=2 ";
					if (Prof.Trim() != "") sSelectCommand = sSelectCommand + " Or Nick like @Prof";
					sSelectCommand = sSelectCommand  + " Or Nombre like @Prof";
					sSelectCommand = sSelectCommand + " Or Apellido_1 like @Prof";
					sSelectCommand = sSelectCommand + " Or Apellido_2 like @Prof";
					sSelectCommand = sSelectCommand + " Or Dni like @Prof";
					sSelectCommand += " )";
				}
				if (nombreAbs.Trim() != "")
				{
					sSelectCommand = sSelectCommand + "AND (PK_Profesional IN (select ElementoA from Relacion, Cas where tipoElementoA='profesional' AND tipoElementoB='cas' AND ElementoB=PK_Cas AND Nombre_Cas LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoA from Relacion, Cap where tipoElementoA='profesional' AND tipoElementoB='cap' AND ElementoB=PK_Cap AND Nombre_Cap LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoB from Relacion, Cas where tipoElementoB='profesional' AND tipoElementoA='cas' AND ElementoA=PK_Cas AND Nombre_Cas LIKE @Abs)";
					sSelectCommand = sSelectCommand + "OR PK_Profesional IN (select ElementoB from Relacion, Cap where tipoElementoB='profesional' AND tipoElementoA='cap' AND ElementoA=PK_Cap AND Nombre_Cap LIKE @Abs)";
					sSelectCommand += ")";
				}
					
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				if (Prof.Trim() != "") myQuery.Parameters.AddWithValue("@Prof", "%" + Prof.Trim() + "%");
				if (nombreAbs.Trim() != "") myQuery.Parameters.AddWithValue("@Abs", "%" + nombreAbs.Trim() + "%");
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				if (!myReader.Read()) 
				{
					myReader.Close();
					this.DisConnect();
					return 0;
				}
				else
				{
					// count(*) yields one row even when nothing matches, so a count of 0 comes
					// from here. The value -1 is reserved for connection or query failures.
					int nCount = myReader.GetInt32(myReader.GetOrdinal("Num"));

					//Desconnectar BBDD i retornar resultat
					myReader.Close();
					this.DisConnect();

					//Retornar resultat, org un array amb >0 elements o bé null
					return nCount;
				}
			}
			else
				return -1;
		}
		catch
		{
			this.DisConnect();
			return -1;
		}
	}


	/// <summary>
	/// Obtenir un Pedido a partir de la seva identificació unica a la BBDD
	/// </summary>
	/// <param name="nPedidoId">identificació única del Pedido</param>
	/// <returns>
	/// Retorna el objecte Pedido on la seva PK_Pedido es nPedidoId. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************************************
	public CPedido get_Pedido(int nPedidoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//String per construir la consulta i obtenir dades
				string selectCommandText = 
					"SELECT * "+
					"FROM Profesional, Pedido "+
					"Where Pedido.Fk_Profesional = Profesional.Pk_Profesional And PK_Pedido=" + nPedidoId;
				//Per obtenir resultat de la consulta
				SqlCommand myPedido = new SqlCommand(selectCommandText, m_sqlConn);
				SqlDataReader myReader = myPedido.ExecuteReader();

				//Recorrer resultats i retornar objecte
				if (myReader.Read()) 
				{
					//Recorrer resultat
					CPedido p =  getObj_Pedido(myReader);
					p.m_CProfesional = getObj_Profesional(myReader);


					//Retornar resultat
					myReader.Close();
					this.DisConnect();
					return p;
				}
				else
				{
					myReader.Close();
					this.DisConnect();
					return null;
				}				
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}		
	}

	/// <summary>
	/// Afegeix un nou Pedido a una ABS en concret
	/// </summary>
	/// <param name="p">Pedido a afegir</param>
	/// <param name="estado">estat del Pedido</param>
	/// <returns>
	/// Retorna el id del Pedido. Si existeixen errors retorna un id negatiu
	///	</returns>
	//***************************
	public int add_Pedido(CPedido p, int estado)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Insertar registre
				string sQry =  "Insert into Pedido (Fecha, FK_Profesional, Referencia, Estado, Tipo_Pedido) " +
							  "Values(@Fecha, " + p.m_nFK_Profesional.ToString() +", @Referencia, " + estado + ", " + p.m_nTipo_Pedido.ToString() + " )";
				SqlCommand myQuery = new SqlCommand(sQry, m_sqlConn);
				// A null m_sReferencia throws here, and the method returns -1 through the outer
				// catch.
				myQuery.Parameters.AddWithValue("@Referencia", p.m_sReferencia.Trim());
				myQuery.Parameters.AddWithValue("@Fecha", System.DateTime.Now);
				myQuery.ExecuteNonQuery();

				//Obtenir PK_Nou_Registre
				sQry = "select cast(@@IDENTITY as int)";
				myQuery.CommandText = sQry;
				SqlDataReader myReader = myQuery.ExecuteReader();

				// The same id rules apply as in add_Producto: 0 when no identity is read, -2 only
				// when reading it fails, and -1 for connection, insert or reader failures.
				try
				{
					//Retornar el id
					int addedRowID = 0;
					while (myReader.Read()) 
					{
						if (!myReader.IsDBNull(0)) addedRowID =  myReader.GetInt32(0);
					}
					myReader.Close();
					this.DisConnect();
					return addedRowID;
				}
				catch (Exception e)
				{
					//Ha ocorregut un error i retornar id negatiu
					myReader.Close();
					this.DisConnect();
					return -2;
				}
			}
			else
				return -1;
		}
		catch (Exception e)
		{
			//Ha ocorregut un error i retornar id negatiu
			this.DisConnect();
			return -1;
		}
	}

	/// <summary>
	/// Elimina un Pedido i les seves línies
	/// </summary>
	/// <param name="nPedidoId">identificació del Pedido a eliminar</param>
	/// <returns>
	/// Retorna true si s'ha eliminat el Pedido o false en cas d'error
	/// </returns>
	//***************************
	public bool remove_Pedido(int nPedidoId)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{

				string deleteCommandText = "";
				// Lines are deleted before their order, so no LineaPedido is left pointing at a
				// removed Pedido. With nPedidoId <= 0 the lines are kept and only the Pedido
				// delete runs. The two deletes are separate commands: if the second throws, the
				// lines are already gone and false is returned.
				if (nPedidoId>0)
				{
					deleteCommandText = "DELETE FROM LineaPedido where FK_Pedido=" + nPedidoId;
					SqlCommand myQuery = new SqlCommand(deleteCommandText, m_sqlConn);
					myQuery.ExecuteNonQuery();
				}

				deleteCommandText = "DELETE FROM Pedido where PK_Pedido=" + nPedidoId;
				SqlCommand myQuery2 = new SqlCommand(deleteCommandText, m_sqlConn);
				myQuery2.ExecuteNonQuery();
				this.DisConnect();
				return true;
			}
			else
				return false;
		}
		catch
		{
			this.DisConnect();
			return false;
		}
	}

	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte LineaPedido.
	/// </summary>
	/// <returns>
	/// Retorna un objecte LineaPedido amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CLineaPedido getObj_LineaPedido(SqlDataReader myReader)
	{
		//Variable a retornar
		CLineaPedido p = new CLineaPedido();

		//Carregar atributs
		int idMitja = myReader.GetOrdinal("PK_LineaPedido");
		// The key is read without a null check. NULL columns leave the CLineaPedido fields at
		// their constructor values.
		p.m_nPK_LineaPedido = myReader.GetInt32(idMitja);
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Producto")))
		{
			idMitja = myReader.GetOrdinal("FK_Producto");
			p.m_nFK_Producto = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("FK_Pedido")))
		{
			idMitja = myReader.GetOrdinal("FK_Pedido");
			p.m_nFK_Pedido = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Entregado")))
		{
			idMitja = myReader.GetOrdinal("Entregado");
			p.m_bEntregado = myReader.GetBoolean(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Cantidad")))
		{
			idMitja = myReader.GetOrdinal("Cantidad");
			p.m_nCantidad = myReader.GetInt32(idMitja);
		}

		
		//Retornar resultat
		return p;
	}

	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte Curso.
	/// </summary>
	/// <returns>
	/// Retorna un objecte Curso amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CCurso getObj_Curso(SqlDataReader myReader)
	{
		//Variable a retornar
		CCurso p = new CCurso();

		//Carregar atributs
		p.m_nPK_Curso = myReader.GetInt32(myReader.GetOrdinal("PK_Curso"));
		if (!myReader.IsDBNull(myReader.GetOrdinal("Nombre")))
		{
			int idMitja = myReader.GetOrdinal("Nombre");
			p.m_sNombre = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Contenido")))
		{
			int idMitja = myReader.GetOrdinal("Contenido");
			p.m_sContenido = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Horario")))
		{
			int idMitja = myReader.GetOrdinal("Horario");
			p.m_sHorario = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Notas")))
		{
			int idMitja = myReader.GetOrdinal("Notas");
			p.m_sNotas = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Lugar")))
		{
			int idMitja = myReader.GetOrdinal("Lugar");
			p.m_sLugar = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Docente")))
		{
			int idMitja = myReader.GetOrdinal("Docente");
			p.m_sDocente = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Organitzat_Per")))
		{
			int idMitja = myReader.GetOrdinal("Organitzat_Per");
			p.m_sOrganitzat_Per = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("CCFCPS")))
		{
			int idMitja = myReader.GetOrdinal("CCFCPS");
			p.m_sCCFCPS = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Credits")))
		{
			int idMitja = myReader.GetOrdinal("Credits");
			p.m_sCredits = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Durada")))
		{
			int idMitja = myReader.GetOrdinal("Durada");
			p.m_sDurada = myReader.GetString(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Inicio")))
		{
			int idMitja = myReader.GetOrdinal("Inicio");
			p.m_dInicio = myReader.GetDateTime(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Fin")))
		{
			int idMitja = myReader.GetOrdinal("Fin");
			p.m_dFin = myReader.GetDateTime(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Inicio_Inscripciones")))
		{
			int idMitja = myReader.GetOrdinal("Inicio_Inscripciones");
			p.m_dInicio_Inscripciones = myReader.GetDateTime(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Fin_Inscripciones")))
		{
			int idMitja = myReader.GetOrdinal("Fin_Inscripciones");
			p.m_dFin_Inscripciones = myReader.GetDateTime(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("ParaTodos")))
		{
			int idMitja = myReader.GetOrdinal("ParaTodos");
			p.m_bParaTodos = myReader.GetBoolean(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Activo")))
		{
			int idMitja = myReader.GetOrdinal("Activo");
			p.m_bActivo = myReader.GetBoolean(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Actividad_Relevante")))
		{
			int idMitja = myReader.GetOrdinal("Actividad_Relevante");
			p.m_bActividad_Relevante = myReader.GetBoolean(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Inscripciones")))
		{
			int idMitja = myReader.GetOrdinal("Inscripciones");
			p.m_bInscripciones = myReader.GetBoolean(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Plazas")))
		{
			int idMitja = myReader.GetOrdinal("Plazas");
			p.m_nPlazas = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Estado")))
		{
			int idMitja = myReader.GetOrdinal("Estado");
			p.m_nEstado = myReader.GetInt32(idMitja);
		}
		//Retornar resultat
		return p;
	}
	/// <summary>
	/// Donat un element SqlDataReader (d'una consulta de la BBDD) retorna un objecte Fecha_Curso.
	/// </summary>
	/// <returns>
	/// Retorna un objecte Fecha_Curso amb les dades carregades de la BBDD.
	/// </returns>
	//***************************
	public CFecha_Curso getObj_FechaCurso(SqlDataReader myReader)
	{
		//Variable a retornar
		CFecha_Curso p = new CFecha_Curso();

		//Carregar atributs
		p.m_nPK_Fecha_Curso = myReader.GetInt32(myReader.GetOrdinal("Pk_Fecha_Curso"));
		// GetOrdinal tries an exact match first and then a case-insensitive one, so the casing
		// used here need not match the column's.
		if (!myReader.IsDBNull(myReader.GetOrdinal("Fk_Curso")))
		{
			int idMitja = myReader.GetOrdinal("Fk_Curso");
			p.m_nFK_Curso = myReader.GetInt32(idMitja);
		}
		if (!myReader.IsDBNull(myReader.GetOrdinal("Fecha")))
		{
			int idMitja = myReader.GetOrdinal("Fecha");
			p.m_dFecha = myReader.GetDateTime(idMitja);
		}
		//Retornar resultat
		return p;
	}
	/// <summary>
	/// Obtenir tots els curses que compleixen els paràmetres de cerca des de la BBDD
	/// </summary>
	/// <param name="nombreCurso">paràmetre de cerca</param>
	/// <param name="contenido">paràmetre de cerca</param>
	/// <param name="totalFilas">total de files (paginació)</param>
	/// <param name="pagina">número de pàgina (paginació)</param>
	/// <returns>
	/// Retorna tots els curses en un ArrayList de Curso objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Cursos(string nombreCurso, string contenido, int totalFilas, int pagina)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT * from Curso AS c, Fecha_Curso AS f where c.PK_Curso = f.FK_Curso";
				if (nombreCurso.Trim() != "") sSelectCommand = sSelectCommand + " And c.Nombre like @Nombre";
				if (contenido.Trim() != "") sSelectCommand = sSelectCommand + " And c.Contenido like @Contenido";
				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " Order by f.Fecha desc";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				if (nombreCurso.Trim() != "") myQuery.Parameters.AddWithValue("@Nombre", "%" + nombreCurso.Trim() + "%");
				if (contenido.Trim() != "") myQuery.Parameters.AddWithValue("@Contenido", "%" + contenido.Trim() + "%");
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList aItems = new ArrayList();



				//Variable controlar paginació
				int nFilaInici = pagina * totalFilas - totalFilas + 1;
				// This is the last row of the page. With the start computed above, pagina=2 and
				// totalFilas=25 keep rows 26 to 50.
				int nFilaFi = pagina * totalFilas;
				int nFilaActual = 1;

				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read()) 
				{
					//Afegir registre (aplicant paginació també)
					if (nFilaActual >= nFilaInici && nFilaActual <= nFilaFi)
					{
						CCurso p =  getObj_Curso(myReader);
						aItems.Add(p);
					}

					//Page
					nFilaActual++;
				}

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (aItems.Count > 0)
					return aItems;
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}

	/// <summary>
	/// Obtenir tots els Cursos per aquells items que tenen el identificador continugt a arrayItems
	/// </summary>
	/// <param name="arrayItems">paràmetre de cerca</param>
	/// <returns>
	/// Retorna tots els Items en un ArrayList de Curso objects. Si ha ocorregut algun error retorna NULL.
	/// </returns>
	//*************************
	public ArrayList getAll_Cursos(string arrayItems)
	{
		try
		{
			//Connectar amb la BBDD
			if (this.Connect())
			{
				//Construir consulta
				string sSelectCommand = "SELECT * FROM Curso Where 1=1";
				sSelectCommand = sSelectCommand + " And (1=2 ";

				//Acotar l'àmbit de la cerca en funció dels items amb ID continguts a l'array de ids
				if (arrayItems.Length>0)
				{
					char[] delimite = {';'};
					string[] itemsID = arrayItems.Split(delimite);
					for (int i=0;i<itemsID.Length;i++)
					{
						int nId;
						// Only integer entries become "Or PK_Curso=n" terms. An empty result
						// returns null, unlike the product overload.
						if (itemsID[i]!="" && int.TryParse(itemsID[i], out nId)) sSelectCommand = sSelectCommand + " Or PK_Curso=" + nId;
					}
				}
				sSelectCommand = sSelectCommand + ")";

				//Acotar l'ordre de la cerca
				sSelectCommand = sSelectCommand + " Order by Nombre";
				
				//Variables per obtenir resultat de la consulta
				SqlCommand	myQuery	=	new SqlCommand(sSelectCommand, m_sqlConn);
				SqlDataReader myReader	= myQuery.ExecuteReader();

				//Variable a retornar
				ArrayList items = new ArrayList();
				//Recorre els resultats de la consulta i afegir-los a la variable alocs
				while (myReader.Read()) 
				{
                    CCurso p =  getObj_Curso(myReader);
					items.Add(p);
				}

				//Desconnectar BBDD i retornar resultat
				myReader.Close();
				this.DisConnect();

				//Retornar resultat, org un array amb >0 elements o bé null
				if (items.Count > 0)
					return items;
				else
					return null;
			}
			else
				return null;
		}
		catch
		{
			this.DisConnect();
			return null;
		}
	}
}
