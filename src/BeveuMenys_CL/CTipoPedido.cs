/*
 * Plain data holder for a TipoPedido: its key, -1 until set, and its name.
 */
namespace BeveuMenys_CL
{
	public class CTipoPedido
	{
		public int    m_nPK_TipoPedido = -1;
        public string m_sNombreTipo = "";
	}
}
