/*
 * Link record between an item and a tag, holding the loaded CTag once it is set.
 */
namespace BeveuMenys_CL
{
    public class CTag_Item
    {
        public int m_nPK_Tag_Item = -1;
        public int m_nFK_Item = -1;
        public int m_nFK_Tag = -1;
        public CTag m_CTag = null;

    }
}
