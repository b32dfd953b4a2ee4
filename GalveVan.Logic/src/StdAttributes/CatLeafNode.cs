/*
 * Holds a string id and name pair, both empty by default so unset values read as empty rather than
 * null; CateNode extends it.
 */
using System;

namespace GalveVan.Logic.StdAttributes
{
    public class CatLeafNode
    {
        #region init class members

            public string id { get { return _id; } set { _id = value; } }

            public string name { get { return _name; } set { _name = value; } }


            private string _id = String.Empty;

            private string _name = String.Empty;

        #endregion

        #region construction implement

            public CatLeafNode()
            {
            }

        #endregion
    }
}
