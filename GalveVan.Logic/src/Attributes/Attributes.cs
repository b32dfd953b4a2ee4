/*
 * Plain data holders for attribute definitions, with no logic beyond get and set. JsonAttrRoot
 * pairs an icid with an array of JsonNL1 entries, each carrying idf, name, type and must_check as
 * strings. JsonAttrNL, and JsonAttrVL, which adds nothing to it, pair an idf with an array of
 * JsonVL1 entries that carry only idf and name.
 */
namespace GalveVan.Logic.Attributes
{
    public class JsonAttrBase
    {
        private string m_idf;
        private string m_name;

        public string idf
        {
            get { return m_idf; }
            set { m_idf = value; }
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }

    public class JsonVL1 : JsonAttrBase
    {
    }

    public class JsonNL1 : JsonAttrBase
    {
        private string m_type;
        private string m_must_check;

        public string type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public string must_check
        {
            get { return m_must_check; }
            set { m_must_check = value; }
        }
    }

    public class JsonAttrRoot
    {
        private string m_icid;
        public string icid
        {
            get { return m_icid; }
            set { m_icid = value; }
        }
        /// <summary>
        /// The array starts empty, and the setter swaps a null for a new empty array, so level1 is
        /// never null and loops over it need no null check.
        /// </summary>
        private JsonNL1[] m_level1 = new JsonNL1[0];
        public JsonNL1[] level1
        {
            get { return m_level1; }
            set
            {
                if (value == null)
                {
                    m_level1 = new JsonNL1[0];
                    return;
                }
                m_level1 = value;

            }
        }

    }

    public class JsonAttrNL
    {
        private string m_idf;
        /// <summary>
        /// Same rule as level1: v1 begins empty, and any null assigned to it becomes an empty
        /// array.
        /// </summary>
        private JsonVL1[] m_v1 = new JsonVL1[0];
        public string idf
        {
            get { return m_idf; }
            set { m_idf = value; }

        }

        public JsonVL1[] v1
        {
            get { return m_v1; }
            set
            {
                if (value == null)
                {
                    m_v1 = new JsonVL1[0];
                    return;
                }
                m_v1 = value;

            }
        }

    }

    public class JsonAttrVL : JsonAttrNL
    {
    }
}
