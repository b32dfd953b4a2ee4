using System;
using System.Windows.Forms;


namespace GalveVan.UI.Comm
{
    // This class allows the virtual list to act like it was a version one listview (i.e. non-virtual)
    public class VirtualListVersion1DataSource : AbstractVirtualListDataSource
    {
        /// <summary>
        /// Serves rows one index at a time through RowGetter, so the virtual list acts like a
        /// non-virtual one.
        /// </summary>
        public VirtualListVersion1DataSource(VirtualObjectListView listView) : base(listView)
        {
        }

        /// <summary>
        /// Get or set the function that will be called when the list wants
        /// the object at a given index.
        /// </summary>
        public RowGetterDelegate RowGetter {
            get { return this.rowGetter; }
            set { this.rowGetter = value; }
        }
        private RowGetterDelegate rowGetter;

        /// <summary>
        /// Return the nth object. This is the inefficient part of this interface.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override Object GetNthObject(int n)
        {
            // With no RowGetter set, every row comes back as null.
            if (this.RowGetter == null)
                return null;
            else
                return this.RowGetter(n);
        }

        /// <summary>
        /// 查找。
        /// </summary>
        public override int SearchText(string value, int first, int last, OLVColumn column)
        {
            // Text search runs the default search over the rows returned by RowGetter.
            return DefaultSearchText(value, first, last, column, this);
        }

    }
}
