/*
 * Plain data holder for a TipoProducto: its key, -1 until set, and its name.
 */
namespace BeveuMenys_CL
{
	public class CTipoProducto
	{
		public int    m_nPK_TipoProducto = -1;
        public string m_sNombreTipo = "";
	}
}
