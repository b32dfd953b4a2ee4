/*
 * Extends the id and name pair with a parent id, a leaf flag and an idse value, all kept as
 * strings that start empty, plus a list of CatLeafNode children that starts empty rather than
 * null. StdAttr holds these nodes in its cats list.
 */
using System;
using System.Collections.Generic;

namespace GalveVan.Logic.StdAttributes
{
    public class CateNode : CatLeafNode
    {
        #region init class members

            public string isLeaf { get { return _isleaf; } set { _isleaf = value; } }

            public string pid { get { return _pid; } set { _pid = value; } }

            public string idse { get { return _idse; } set { _idse = value; } }

            public List<CatLeafNode> arr_child { get { return _arr_child; } set { _arr_child = value; } }


            private string _isleaf = String.Empty;

            private string _pid = String.Empty;

            private string _idse = String.Empty;

            private List<CatLeafNode> _arr_child = new List<CatLeafNode>();

        #endregion

        #region construction implement

            public CateNode()
            {
            }

        #endregion
    }
}
