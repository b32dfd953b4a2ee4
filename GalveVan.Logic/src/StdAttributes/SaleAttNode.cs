/*
 * Adds an idse string, empty by default, to SubStdAttNode; SubAttJsonAdapter keeps these, typed
 * with FieldValue, in sale_attr.
 */
using System;

namespace GalveVan.Logic.StdAttributes
{
    public class SaleAttNode<T> : SubStdAttNode<T>
    {
        #region init class members

            public string idse { get { return _idse; } set { _idse = value; } }


            private string _idse = String.Empty;

        #endregion

		#region construction implement

            public SaleAttNode()
            {
            }

		#endregion
    }
}
