using System;

namespace RennoFen.UI.Controls
{
    /// <summary>
    /// Event data holding the inserted item; Item only reads it.
    /// </summary>
    public class ItemInsertedArgs<T> : EventArgs
    {
        private T item;
        public T Item
        {
            get { return item; }
        }

        public ItemInsertedArgs(T item)
        {
            this.item = item;
        }
    }
}
