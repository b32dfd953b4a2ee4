/*
 * Groups two lists, custom entries and category nodes, each created empty so callers can add to
 * them without a null check; the cats property reads and writes the _cat field.
 */
using System.Collections.Generic;

namespace GalveVan.Logic.StdAttributes
{
    public class StdAttr
    {
        #region init class members

            public List<Custom> custom { get { return _custom; } set { _custom = value; } }

            public List<CateNode> cats { get { return _cat; } set { _cat = value; } }


            private List<Custom> _custom = new List<Custom>();

            private List<CateNode> _cat = new List<CateNode>();

        #endregion

		#region construction implement

            public StdAttr()
            {
            }

		#endregion
    }
}
