/*
 * Writes an album's editable fields back to its existing Album row, identified by m_nPK_Album,
 * through a CInterface connection that save opens and closes itself.
 */
using System;
using System.Data.SqlClient;

public class CAlbum
{
	public int m_nPK_Album = -1;
	public string m_sNombreAlbum = "";
	public string m_sDescripcionAlbum = "";
	public DateTime m_dFechaAlbum;
	public int m_nTotalFotos = 0;
    public bool m_bDestacado = false;

	private CInterface iface = new CInterface();

	/// <summary>
	/// Returns false when Connect fails or anything throws; otherwise returns true once the UPDATE
	/// runs, even if no row matches, such as with the default key -1.
	/// </summary>
	public bool save()
	{
		try
		{
			if (iface.Connect())
			{
                string sValores = "NombreAlbum=@NombreAlbum";
                if (this.m_nTotalFotos >= 0)
                    sValores += ", TotalFotos=" + this.m_nTotalFotos.ToString();

                // A blank description leaves the stored one unchanged, although the parameter is
                // still bound below.
                if (this.m_sDescripcionAlbum.Trim()!="")
                    sValores += ", DescripcionAlbum=@DescripcionAlbum";

                if (this.m_bDestacado==true)
                    sValores += ", Destacado=1";
                else
                    sValores += ", Destacado=0";

                string sConsulta = "Update Album set " + sValores + " Where PK_Album=" + this.m_nPK_Album.ToString();

				SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);
				// Apostrophes are swapped for an acute accent before binding.
				con.Parameters.AddWithValue("@NombreAlbum", this.m_sNombreAlbum.Replace("'", "´"));
				con.Parameters.AddWithValue("@DescripcionAlbum", this.m_sDescripcionAlbum.Trim().Replace("'", "´"));

				con.ExecuteNonQuery();

				iface.DisConnect();

				return true;
			}
		}
		catch (Exception e)
		{
			iface.DisConnect();
			return false;
		}
		return false;
	}
}
