namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Local-only states are negative and server states positive, so the sign tells them apart.
    /// </summary>
    public enum ItemStatus
    {
        /// <summary>
        /// 宝贝模板状态,宝贝状态为 -3
        /// </summary>
        Template = -3,
 
        /// <summary>
        /// 模板违规状态,宝贝状态为 -2
        /// </summary>
        Illegal = -2, 

        /// <summary>
        /// 本地违规状态,宝贝状态为 -1
        /// </summary>
        Local = -1, 

        /// <summary>
        /// 在售状态,宝贝状态为 1
        /// </summary>
        Selling = 1,

        /// <summary>
        /// 预约状态,宝贝状态为 3
        /// </summary>
        Stock = 3,

        /// <summary>
        /// 违规 
        /// </summary>
        SrvIllegal = 7,
    }
}
