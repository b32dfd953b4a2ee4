using System;

namespace RennoFen.UI.Controls
{
    /// <summary>
    /// A row of UDataView: the label shown and the column of the bound table its value comes from.
    /// Rows keep the order they were added in; displayIndex is not kept.
    /// </summary>
    public class UDataViewColumn
    {
        private string header;
        public string Header
        {
            get { return header; }
        }

        private string dataIndex;
        public string DataIndex
        {
            get { return dataIndex; }
        }

        public UDataViewColumn(string header, string dataIndex, int displayIndex)
        {
            this.header = header;
            this.dataIndex = dataIndex;
        }
    }
}
