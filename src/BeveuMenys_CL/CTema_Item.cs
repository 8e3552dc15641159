/*
 * Link record tying a CTema to an item or to a Noticia; -1 marks an unset key.
 */
namespace BeveuMenys_CL
{
    public class CTema_Item
    {       
        public int m_nPK_Tema_Item = -1;
        public int m_nFK_Item = -1;
        public int m_nFK_Tema = -1;
        public int m_nFK_Noticia = -1;
        public CTema m_CTema = null;

    }
}
