using System;
using System.Collections.ObjectModel;

namespace RennoFen.UI.Controls
{
    /// <summary>
    /// List of rows that tells its owner after each insert and before each removal; Clear removes
    /// the rows one by one so every removal is told.
    /// </summary>
    public class UInputFieldItemCollection<T> : Collection<T>
    {
        public event EventHandler<ItemInsertedArgs<T>> AfterItemInserted;
        public event EventHandler<ItemRemovedArgs<T>> BeforeItemRemoved;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (AfterItemInserted != null)
            {
                AfterItemInserted(this, new ItemInsertedArgs<T>(item));
            }
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            if (BeforeItemRemoved != null)
            {
                BeforeItemRemoved(this, new ItemRemovedArgs<T>(item));
            }
            // A handler may already have removed the item (UInputField drops a row from Items when
            // it leaves Controls), so it is looked up again.
            index = IndexOf(item);
            if (index >= 0)
            {
                base.RemoveItem(index);
            }
        }

        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveItem(Count - 1);
            }
        }
    }
}
