/*
 * A list view built on VirtualObjectListView that holds the data it shows as settable properties:
 * the Item list, the field names to display, the column headers and an array of column indices.
 * Properties store the given references without copying or checks. It also reports which rows are
 * selected.
 */
using System.Collections.Generic;
using GalveVan.UI.Comm;
using GalveVan.Logic.Items;
using System.ComponentModel;

namespace GalveVan.UI.Batch
{
    public class NewBatchItemList : VirtualObjectListView
    {
        private IContainer components;

        #region Fields
        private List<Item> backgroundData;
        private string[] displayFields;
        private string[] headers;
        private int[] newValueColumIndex;
        #endregion

        /// <summary>
        /// The container is disposed only on explicit disposal and only if it was created; base
        /// disposal runs in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #region Properties

        public int[] NewValueColumIndex
        {
            get { return newValueColumIndex; }
            set { newValueColumIndex = value; }
        }

        public string[] Headers
        {
            get { return headers; }
            set { headers = value; }
        }

        public string[] DisplayFields
        {
            get { return displayFields; }
            set { displayFields = value; }
        }

        public List<Item> BackgroundData
        {
            get { return backgroundData; }
            set { backgroundData = value; }
        }

        #endregion

        /// <summary>
        /// Walks SelectedIndices in order and adds each index as a decimal string, so selected rows
        /// 0 and 3 give "0" and "3". With no selection the list is empty.
        /// </summary>
        public List<string> GetSelectItemIndeics()
        {
            List<string> selectedRows = new List<string>();
            for (int i = 0; i < this.SelectedIndices.Count; i++)
                selectedRows.Add(this.SelectedIndices[i].ToString());

            return selectedRows;

        }

        public NewBatchItemList()
        {
        }
    }
}
