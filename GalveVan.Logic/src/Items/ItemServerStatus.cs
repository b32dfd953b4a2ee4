namespace GalveVan.Logic.Items
{
    /// <summary>
    /// item_status as the server sends it. Illegal is ItemStatus.SrvIllegal; Excess (待售) is
    /// an item waiting for sale.
    /// </summary>
    public enum ItemServerStatus
    {
        /// <summary>
        /// 待售
        /// </summary>
        Excess = 2,

        /// <summary>
        /// 违规
        /// </summary>
        Illegal = 7,
    }
}
