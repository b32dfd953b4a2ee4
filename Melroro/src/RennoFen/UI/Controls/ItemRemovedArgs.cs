using System;

namespace RennoFen.UI.Controls
{
    /// <summary>
    /// Event data holding the removed item; Item only reads it.
    /// </summary>
    public class ItemRemovedArgs<T> : EventArgs
    {
        private T item;
        public T Item
        {
            get { return item; }
        }

        public ItemRemovedArgs(T item)
        {
            this.item = item;
        }
    }
}
