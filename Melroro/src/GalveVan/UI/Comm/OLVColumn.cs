using System.Drawing;
using System.Windows.Forms;

namespace GalveVan.UI.Comm
{
    public delegate object AspectGetterDelegate(object rowObject);

    /// <summary>
    /// A column of a VirtualObjectListView: its cells show what AspectGetter returns for each row.
    /// </summary>
    public class OLVColumn : ColumnHeader
    {
        private AspectGetterDelegate aspectGetter;

        public AspectGetterDelegate AspectGetter
        {
            get { return aspectGetter; }
            set { aspectGetter = value; }
        }

        public bool FillsFreeSpace { get; set; }

        public Font HeaderFont { get; set; }

        public int MinimumWidth { get; set; }

        /// <summary>
        /// null when no AspectGetter is set.
        /// </summary>
        public object GetValue(object rowObject)
        {
            return aspectGetter == null ? null : aspectGetter(rowObject);
        }

        public string GetStringValue(object rowObject)
        {
            object value = GetValue(rowObject);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
