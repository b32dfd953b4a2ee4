namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Action codes stored in u_action.action for the category moves and copies. They follow the
    /// order of ApplicationConfig's REVERT_/RESTORE_ templates; 10, 11, 17 and 18 are written as
    /// numbers by Item, and UnDoAction treats the two copies (12 and 15) alike.
    /// </summary>
    public enum TransactionLogType
    {
        /// <summary>
        /// 从销售区到仓库区
        /// </summary>
        RE_shalf_ctl = 8,

        /// <summary>
        /// 从仓库区到销售区
        /// </summary>
        SIGN_OFF_ctl = 9,

        /// <summary>
        /// 本地复制到线上
        /// </summary>
        COPY_LOCAL_2_SELLSTOCK = 12,

        /// <summary>
        /// 本地移动到线上
        /// </summary>
        MOVE_LOCAL_2_SELLSTOCK = 13,

        /// <summary>
        /// 本地移动到本地
        /// </summary>
        MOVE_LOCAL_2_LOCAL = 14,

        /// <summary>
        /// 本地直接复制
        /// </summary>
        COPY_LOCAL_2_LOCAL = 15,

        /// <summary>
        /// 本地移动到回收站
        /// </summary>
        MOVE_LOCAL_2_RECYCLE = 16,
    }
}
