/*
 * Plain data holder for a Rol record; -1 and empty strings mark an unset key, level, mail and
 * name.
 */
namespace BeveuMenys_CL
{
	public class CRol
	{
		public int    m_nPK_Rol = -1;
		public int    m_nNivel=-1;
		public string m_sMail="";
        public string m_sNombre = "";
        
	}
}
