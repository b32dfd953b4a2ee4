using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GalveVan.UI.Comm
{
    public delegate object RowGetterDelegate(int rowIndex);

    public delegate void SortDelegate(OLVColumn column, SortOrder sortOrder);

    public delegate void RowFormatterDelegate(OLVListItem olvItem);

    /// <summary>
    /// A list view in virtual mode: the rows come from DataSource, each cell from its OLVColumn's
    /// AspectGetter. A click on a column header hands the column and the order to CustomSorter:
    /// ascending first, then turn about on the same column.
    /// </summary>
    public class VirtualObjectListView : ListView, ISupportInitialize
    {
        private AbstractVirtualListDataSource dataSource;
        private ArrayList allColumns = new ArrayList();
        private ImageOverlay overlayImage = new ImageOverlay();
        private OLVColumn sortColumn;
        private SortOrder sortOrder = SortOrder.None;

        public VirtualObjectListView()
        {
            VirtualMode = true;
            ShowItemToolTips = true;
        }

        #region Properties

        public AbstractVirtualListDataSource DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                BuildList();
            }
        }

        public ArrayList AllColumns
        {
            get { return allColumns; }
        }

        public SortDelegate CustomSorter { get; set; }

        /// <summary>
        /// Runs on each row as it is made, after its cells are filled.
        /// </summary>
        public RowFormatterDelegate RowFormatter { get; set; }

        public Color AlternateRowBackColor { get; set; }

        public bool UseAlternatingBackColors { get; set; }

        public string MenuLabelSortAscending { get; set; }

        public string MenuLabelSortDescending { get; set; }

        public string MenuLabelUnsort { get; set; }

        public ImageOverlay OverlayImage
        {
            get { return overlayImage; }
        }

        public int RowHeight { get; set; }

        public Color SelectedColumnTint { get; set; }

        public bool ShowCommandMenuOnRightClick { get; set; }

        public bool ShowImagesOnSubItems { get; set; }

        public bool TintSortColumn { get; set; }

        public bool UseCustomSelectionColors { get; set; }

        public bool UseHotItem { get; set; }

        /// <summary>
        /// The row object of the first selected row; null when nothing is selected.
        /// </summary>
        public object SelectedObject
        {
            get
            {
                if (dataSource == null || SelectedIndices.Count == 0)
                {
                    return null;
                }
                return dataSource.GetNthObject(SelectedIndices[0]);
            }
        }

        #endregion

        /// <summary>
        /// Reads the row count from DataSource again and redraws every row; the selection is
        /// cleared, as its rows may now hold other objects.
        /// </summary>
        public void BuildList()
        {
            SelectedIndices.Clear();
            int count = dataSource == null ? 0 : dataSource.GetObjectCount();
            if (count >= 0)
            {
                VirtualListSize = count;
            }
            Invalidate();
        }

        protected override void OnRetrieveVirtualItem(RetrieveVirtualItemEventArgs e)
        {
            if (dataSource == null)
            {
                base.OnRetrieveVirtualItem(e);
                return;
            }
            object row = dataSource.GetNthObject(e.ItemIndex);
            OLVListItem item = new OLVListItem();
            for (int i = 0; i < Columns.Count; i++)
            {
                OLVColumn column = Columns[i] as OLVColumn;
                string text = column == null ? string.Empty : column.GetStringValue(row);
                if (i == 0)
                {
                    item.Text = text;
                }
                else
                {
                    item.SubItems.Add(text);
                }
            }
            if (UseAlternatingBackColors && e.ItemIndex % 2 == 1)
            {
                item.BackColor = AlternateRowBackColor;
            }
            if (RowFormatter != null)
            {
                RowFormatter(item);
            }
            e.Item = item;
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            OLVColumn column = Columns[e.Column] as OLVColumn;
            if (column == null || CustomSorter == null)
            {
                return;
            }
            sortOrder = (column == sortColumn && sortOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            sortColumn = column;
            CustomSorter(column, sortOrder);
        }

        /// <summary>
        /// Typing on the list selects the first row whose first cell starts with the typed text.
        /// </summary>
        protected override void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
        {
            if (dataSource != null && Columns.Count > 0)
            {
                e.Index = dataSource.SearchText(e.Text, e.StartIndex, VirtualListSize - 1, Columns[0] as OLVColumn);
            }
            base.OnSearchForVirtualItem(e);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// The list that shows items in CreateTemplate.
    /// </summary>
    public class FastObjectListView : VirtualObjectListView
    {
        /// <summary>
        /// The objects behind the rows, as NewBatchItemList keeps them; the rows themselves come
        /// from DataSource.
        /// </summary>
        public IList BackgroundData { get; set; }
    }

    /// <summary>
    /// A row of a VirtualObjectListView, handed to RowFormatter.
    /// </summary>
    public class OLVListItem : ListViewItem
    {
    }

    /// <summary>
    /// Where an image is drawn over the list.
    /// </summary>
    public class ImageOverlay
    {
        public Size Offset { get; set; }
    }
}
