/*
 * Persists coordination preferences to the PrefsCoordCas table, either updating the row keyed by
 * m_nPK_CoordinacioCas in save or adding a new row in insertPrefs. Both methods open their own
 * CInterface connection, write all five columns, close the connection and report success as a
 * bool, returning false when Connect fails or the command throws.
 */
using System;
using System.Data.SqlClient;

public class CCoordinacioCas
{
	public int m_nPK_CoordinacioCas = -1;
	public int m_nDarrerContacte = 0;
	public int m_nNumeroHores = 0;
	public int m_nOpcioSeleccionada = 0;
	public int m_nTipusCoordinacio = 0;
	public string m_sObservacions = "";

	private CInterface iface = new CInterface();

	public bool save()
	{
        try
        {
            if (iface.Connect())
            {
                string sValores = "DarrerContacte = " + m_nDarrerContacte.ToString();

                sValores += ", NumeroHores = " + m_nNumeroHores.ToString();
                // m_nOpcioSeleccionada is stored in the MostrarCas column and m_nTipusCoordinacio
                // in TipusCoordinacioCas.
                sValores += ", MostrarCas = " + m_nOpcioSeleccionada.ToString();
                sValores += ", TipusCoordinacioCas = " + m_nTipusCoordinacio.ToString();
                sValores += ", Observacions = @Observacions";

                string sConsulta = "Update PrefsCoordCas set " + sValores + " Where PK_PrefsCoord=" + m_nPK_CoordinacioCas.ToString();

                SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);
                // A null observation is stored as an empty string.
                con.Parameters.AddWithValue("@Observacions", m_sObservacions ?? "");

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

    /// <summary>
    /// The generated key is not read back, so m_nPK_CoordinacioCas keeps its previous value after
    /// the insert and a later save still targets that key.
    /// </summary>
    public bool insertPrefs()
    {
        try
        {
            if (iface.Connect())
            {
                string sValores = m_nDarrerContacte.ToString();

                sValores += ", " +  m_nNumeroHores.ToString();
                sValores += ", " + m_nOpcioSeleccionada.ToString();
                sValores += ", " + m_nTipusCoordinacio.ToString();
                sValores += ", @Observacions";

                // The column list must stay in the same order as the values built above.
                string sConsulta = "Insert INTO PrefsCoordCas (DarrerContacte, NumeroHores, MostrarCas, TipusCoordinacioCas, Observacions) VALUES (" + sValores + " )";

                SqlCommand con = new SqlCommand(sConsulta, iface.m_sqlConn);
                con.Parameters.AddWithValue("@Observacions", m_sObservacions ?? "");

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
