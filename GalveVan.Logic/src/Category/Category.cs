using System;

namespace GalveVan.Logic.Category
{
    /// <summary>
    /// A node of the local category tree, one row of t_localcat: Type 0 is an online shop
    /// category, 1 a local one and 2 a template one. Children stays null while there are none.
    /// Sorting orders the nodes by Di, the server's shop-category id, as the category sync
    /// merges them.
    /// </summary>
    [Serializable]
    public class Category : IComparable<Category>
    {
        private int lcid;
        private string desc;
        private string di;
        private int type;
        private Category[] children;

        public int Lcid
        {
            get { return lcid; }
            set { lcid = value; }
        }

        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }

        public string Di
        {
            get { return di; }
            set { di = value; }
        }

        public int Type
        {
            get { return type; }
            set { type = value; }
        }

        public Category[] Children
        {
            get { return children; }
            set { children = value; }
        }

        public int ChildrenLength
        {
            get { return children == null ? 0 : children.Length; }
        }

        public int CompareTo(Category other)
        {
            return string.Compare(di, other.di);
        }
    }
}
