/*
 * Extends Att with an integer type and a must_check flag, both plain get/set pairs that store any
 * value without checks.
 */
namespace GalveVan.Logic.Attributes
{
    public class NL1 : Att
    {
        private int m_type;
        private bool m_must_check;

        public int type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public bool must_check 
        { 
            get
            {
                return m_must_check;
            }
            set
            {
                m_must_check = value;
            }
        }

        /// <summary>
        /// Neither constructor sets the added fields, so they stay 0 and false until assigned.
        /// </summary>
        public NL1()
            : base()
        { 
        }

        public NL1(string idf, string name)
            : base(idf, name)
        { 
        }
    }
}
