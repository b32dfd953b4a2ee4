/*
 * Holds a parsed server reply: an md5 string and a pairs array whose entries XbManager reads as
 * "icid_xb" strings.
 */
namespace GalveVan.Logic.Classes {
    public class XbLabelJsonAdapter {
        private string m_md5;
        public string md5 {
            get {
                return m_md5;
            }
            set {
                m_md5 = value;
            }
        }
        /// <summary>
        /// Starts as an empty array, not null.
        /// </summary>
        private string[] m_pairs = new string[0];
        public string[] pairs {
            get {
                return m_pairs;
            }
            set {
                m_pairs = value;
            }
        }
    }
}
