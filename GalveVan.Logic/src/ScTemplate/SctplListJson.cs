/*
 * Wraps a list of SctplJson entries. The list starts empty, but the setter accepts any value,
 * including null.
 */
using System.Collections.Generic;

namespace GalveVan.Logic.ScTemplate
{
    public class SctplListJson
    {
        private List<SctplJson> m_sctpls = new List<SctplJson>();

        public List<SctplJson> sctpls
        {
            get
            {
                return m_sctpls;
            }
            set
            {
                m_sctpls = value;
            }
        }
       
    }
}
