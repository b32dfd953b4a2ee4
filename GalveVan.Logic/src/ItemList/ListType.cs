namespace GalveVan.Logic.ItemList
{
    /// <summary>
    /// Which set of items a list view shows.
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// 全部宝贝
        /// </summary>
        ALL,
        /// <summary>
        /// 违规宝贝
        /// </summary>
        ILLEGAL,
        /// <summary>
        /// 在售宝贝
        /// </summary>
        ONLINE,
    }
}
