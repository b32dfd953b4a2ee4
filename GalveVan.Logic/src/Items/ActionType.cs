namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Values are fixed numbers and may be stored or sent, so keep them unchanged.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// 限定的INSERT
        /// </summary>
        INSERT = 0,
        
        /// <summary>
        /// 限定的MODIFY
        /// </summary>
        MODIFY = 1,
        
        /// <summary>
        /// 限定的DELETE
        /// </summary>
        DELETE = 2,
      
        /// <summary>
        /// 上架宝贝
        /// </summary>
        ON = 3,
      
        /// <summary>
        /// 下架宝贝
        /// </summary>
        OFF = 4,
     
        /// <summary>
        /// 移除类目
        /// </summary>
        REMOVE_CATEGORY = 5,

        /// <summary>
        /// 添加类目
        /// </summary>
        ADD_CATEGORY = 6,

        /// <summary>
        /// 图片下载
        /// </summary>
        DOWNLOAD = 7,
    }
}
