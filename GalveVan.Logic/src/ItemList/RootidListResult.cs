/*
 * Holds the deserialized reply of the ItemListManager requests: a category id, the total count in
 * tn, and the root ids of the requested page.
 */
namespace GalveVan.Logic.ItemList
{      
    public class RootidListResult
    {
        /// <summary>
        /// 类目ID
        /// </summary>
        private string m_catid;

        public string catid
        {
            get
            {
                return m_catid;
            }
            set
            {
                m_catid = value;
            }
        }
        /// <summary>
        /// 总数量
        /// </summary>
        private int m_tn;

        public int tn
        {
            get
            {
                return m_tn;
            }
            set
            {
                m_tn = value;
            }
        }
        /// <summary>
        /// RootidList
        /// </summary>
        private string[] m_rootid;

        /// <summary>
        /// rootid has no initializer, so it is null until the deserializer or a caller sets it.
        /// Callers should check for null before reading its length.
        /// </summary>
        public string[] rootid
        {
            get
            {
                return m_rootid;
            }
            set
            {
                m_rootid = value;
            }
        }
        
    }
}
