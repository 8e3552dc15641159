/*
 * Holds one Tema row, and its Save rewrites that row by key m_nPK_Tema. The name and the six
 * content flags are always written, while Padre and Estilo are written only when set. Save returns
 * true once the update runs and false on a connection failure or an exception.
 */
using System;
using System.Data.SqlClient;

namespace BeveuMenys_CL
{
    public class CTema
    {       
        public int m_nPK_Tema = -1;
        public int m_nPadre = -1;
        public string m_sNombreTema="";
        public bool m_bNoticia=false;
        public bool m_bDocumento=false;
        public bool m_bActividad=false;
        public bool m_bCurso=false;
        public bool m_bEnlace=false;
        public bool m_bGrupoTrabajo = false;
        public string m_sEstilo = "";

        private CInterface iface = new CInterface();


        /********************
        * 	 * MÉTODO: Save
        * 	 * USO: Salva un objeto CTema (tema existente)
        *********************/
        public bool Save()
        {
            try
            {
                if (iface.Connect())
                {
                    string sqlUpdate = "";
                  
                    // Apostrophes in the name become ´ so that the name stays inside the quoted
                    // literal.
                    sqlUpdate = " NombreTema='" + m_sNombreTema.ToString().Replace("'", "´") + "'";
                    // -1 means no parent was given, and the stored Padre is left as it is.
                    if (m_nPadre != -1) sqlUpdate = sqlUpdate + ", Padre="+m_nPadre;
                    // This check and the one before AddWithValue must agree: if the SQL names
                    // @Estilo but no parameter is added, the command fails and Save returns false.
                    if (m_sEstilo != "") sqlUpdate = sqlUpdate + ", Estilo=@Estilo";

                    // Flags are always written, as 1 or 0.
                    if (m_bActividad) sqlUpdate = sqlUpdate + ", Actividad=1"; else sqlUpdate = sqlUpdate + ", Actividad=0";
                    if (m_bEnlace) sqlUpdate = sqlUpdate + ", Enlace=1"; else sqlUpdate = sqlUpdate + ", Enlace=0";
                    if (m_bCurso) sqlUpdate = sqlUpdate + ", Curso=1"; else sqlUpdate = sqlUpdate + ", Curso=0";
                    if (m_bNoticia) sqlUpdate = sqlUpdate + ", Noticia=1"; else sqlUpdate = sqlUpdate + ", Noticia=0";
                    if (m_bDocumento) sqlUpdate = sqlUpdate + ", Documento=1"; else sqlUpdate = sqlUpdate + ", Documento=0";
                    if (m_bGrupoTrabajo) sqlUpdate = sqlUpdate + ", GrupoTrabajo=1"; else sqlUpdate = sqlUpdate + ", GrupoTrabajo=0";

                    string sql = "Update Tema set " + sqlUpdate + " Where PK_Tema=" + m_nPK_Tema.ToString();
                    SqlCommand oCmd = new SqlCommand(sql, iface.m_sqlConn);
                    if (m_sEstilo != "") oCmd.Parameters.AddWithValue("@Estilo", m_sEstilo);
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
