/// <summary>
/// 宝贝的分组类型（记录页、模版页的分）组
/// </summary>
namespace GalveVan.Logic.Items
{
    //模板类型
    public enum CateLogType
    {
        // 发布记录
        Sell = 1,

        //预约记录
        Stock = 2,

        //本地记录
        Local = 3,

        //宝贝模板
        Template = 4,

        /// <summary>
        /// Values are fixed numbers, so reorder or renumber only with stored data in mind.
        /// </summary>
        Recycle = 5,

        Nothing = 6,
        
        //违规
        Illegal = 7,

        //预约+发布
        SellAndStock = 8,

        //上传失败
        UploadFailed = 9,

        //搜索结果
        SearchResult = 10,

        //未选分类
        AllCaregory = 11
    }
}
