/*
 * Holds one Tag row and writes its Contenido back to the row with key m_nPK_Tag, returning true
 * once the update runs and false on a connection failure or an exception.
 */
using System;
using System.Data.SqlClient;

namespace BeveuMenys_CL
{
    public class CTag
    {
        public int m_nPK_Tag = -1;
        public string m_sContenido = "";

        /// <summary>
        /// Private helper whose connection Save opens and closes within the call.
        /// </summary>
        private CInterface iface = new CInterface();


        /********************
        * 	 * MÉTODO: Save
        * 	 * USO: Salva un objeto CTag (tag existente)
        *********************/
        public bool Save()
        {
            try
            {
                if (iface.Connect())
                {
                    string sqlUpdate = "";
                    sqlUpdate = " Contenido=@Contenido";

                    string sql = "Update Tag set " + sqlUpdate + " Where PK_Tag=" + m_nPK_Tag.ToString();
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    // Contenido goes in as a parameter, so its text needs no quote escaping.
                    oCmd.Parameters.AddWithValue("@Contenido", m_sContenido.ToString());
                    int resul = oCmd.ExecuteNonQuery();
                    iface.DisConnect();

                    return true;
                }
            }
            catch (Exception)
            {
                iface.DisConnect();
                return false;
            }
            return false;
        }

    }
}
