using System;

namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Callback signature for item changes: the sender, the affected Item and the Action applied.
    /// </summary>
    public delegate void ItemUpdateHandler(object sender, Item item, Action action);
}
