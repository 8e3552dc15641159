/*
 * Represents one course inscription; saveAsistencia writes only its attendance flag back to the
 * Inscripcion row keyed by m_nPK_Inscripcion, using its own CInterface connection.
 */
using System;
using System.Data.SqlClient;

public class CInscripcion
{
	public int m_nPK_Inscripcion = -1;
	public int m_nFK_Profesional = -1;
	public int m_nFK_Curso = -1;
	public DateTime m_dtFecha = new DateTime();
	public bool m_basistencia = true;
	public CProfesional m_CProfesional = null;

	private CInterface iface = new CInterface();

    /// <summary>
    /// Returns true after the update runs and false when Connect fails or the statement throws; the
    /// other fields, including m_CProfesional, are never written here.
    /// </summary>
    public bool saveAsistencia()
    {

        try
        {
            if (iface.Connect())
            {
                string sValores = "";

                if (this.m_basistencia == true)
                    sValores += "asistencia=1";
                else
                    sValores += "asistencia=0";

                string sConsulta = "Update Inscripcion set " + sValores + " Where PK_Inscripcion=" + this.m_nPK_Inscripcion.ToString();

                SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);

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
