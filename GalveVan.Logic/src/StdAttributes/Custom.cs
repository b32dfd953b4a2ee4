/*
 * Holds an idse and name pair of strings, both empty by default, with a public parameterless
 * constructor; StdAttr collects these in its custom list.
 */
using System;

namespace GalveVan.Logic.StdAttributes
{
    public class Custom
    {
        #region init class members

            public string idse { get { return _idse; } set { _idse = value; } }

            public string name { get { return _name; } set { _name = value; } }


            private string _idse = String.Empty;

            private string _name = String.Empty;

        #endregion

        #region construction implement

            public Custom()
            {
            }

        #endregion
    }
}
