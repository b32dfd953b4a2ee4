using System;
using System.Windows.Forms;

namespace GalveVan.UI.Comm
{
    /// <summary>
    /// Hands a VirtualObjectListView its rows: the list asks GetObjectCount for the number of rows
    /// and GetNthObject for each row it shows.
    /// </summary>
    public abstract class AbstractVirtualListDataSource
    {
        protected VirtualObjectListView listView;

        public AbstractVirtualListDataSource()
        {
        }

        public AbstractVirtualListDataSource(VirtualObjectListView listView)
        {
            this.listView = listView;
        }

        public abstract object GetNthObject(int n);

        /// <summary>
        /// -1 leaves the list's VirtualListSize as it was set.
        /// </summary>
        public virtual int GetObjectCount()
        {
            return -1;
        }

        public virtual int GetObjectIndex(object model)
        {
            return -1;
        }

        public virtual void Sort(OLVColumn column, SortOrder order)
        {
        }

        public virtual int SearchText(string value, int first, int last, OLVColumn column)
        {
            return -1;
        }

        /// <summary>
        /// The first row from first to last whose text in column starts with value, case ignored;
        /// -1 when there is none.
        /// </summary>
        public static int DefaultSearchText(string value, int first, int last, OLVColumn column, AbstractVirtualListDataSource source)
        {
            for (int i = first; i <= last; i++)
            {
                if (column.GetStringValue(source.GetNthObject(i)).StartsWith(value, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
