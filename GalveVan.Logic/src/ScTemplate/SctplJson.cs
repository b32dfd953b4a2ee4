/*
 * Data holder for one template entry in a list reply: its scid, its sc_name and an sc_status kept
 * as a string. Each property is a plain get/set over a field that starts null.
 */
namespace GalveVan.Logic.ScTemplate
{
    public class SctplJson
    {
        private string m_scid;

        public string scid
        {
            get
            {
                return m_scid;
            }
            set
            {
                m_scid = value;
            }
        }
        private string m_sc_name;

        public string sc_name
        {
            get
            {
                return m_sc_name;
            }
            set
            {
                m_sc_name = value;
            }
        }

        private string m_sc_status;

        public string sc_status
        {
            get
            {
                return m_sc_status;
            }
            set
            {
                m_sc_status = value;
            }
        }
       
    }
}
