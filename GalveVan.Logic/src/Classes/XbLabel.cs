using System.Collections.Generic;

namespace GalveVan.Logic.Classes
{
    /// <summary>
    /// The server's consumer-protection (消保) labels: the list's version (md5) and each
    /// class's xb bit mask by icid.
    /// </summary>
    public class XbLabel
    {
        private string m_md5;
        private Dictionary<string, int> m_icidXbMap = new Dictionary<string, int>();

        public string md5
        {
            get { return m_md5; }
            set { m_md5 = value; }
        }

        public Dictionary<string, int> icidXbMap
        {
            get { return m_icidXbMap; }
        }
    }
}
