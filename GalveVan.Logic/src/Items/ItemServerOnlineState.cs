namespace GalveVan.Logic.Items
{
    /// <summary>
    /// item_is_online as the server sends it; ItemManager sends 1 for a selling item.
    /// </summary>
    public enum ItemServerOnlineState
    {
        /// <summary>
        /// 在售
        /// </summary>
        On = 1,
    }
}
