/*
 * Plain data holder for a RegionSanitaria row: its key, -1 until set, and its name.
 */
namespace BeveuMenys_CL
{
    public class CRegionSanitaria
    {
        public int m_nPK_RegionSanitaria = -1;
        public string m_sNombre_RegionSanitaria = "";
    }
}
