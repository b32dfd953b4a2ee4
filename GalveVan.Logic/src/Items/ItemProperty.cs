using System;
using System.Xml.Serialization;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.Items
{
    /// <summary>
    /// 模板设置={true|false}宝贝属性后在页面体现
    /// </summary>
    public enum ItemProperty
    {
        /// <summary>
        /// 模板价格属性setting
        /// </summary>
        Price,
        /// <summary>
        /// 模板图片属性setting
        /// </summary>
        Pictures,
        /// <summary>
        /// 模板内部分类属性setting
        /// </summary>
        InnerCategory,
        /// <summary>
        /// 模板运送方式属性setting
        /// </summary>
        ShippingMode,
        /// <summary>
        /// 模板平邮费用属性setting
        /// </summary>
        ShippingFare1,
        /// <summary>
        /// 模板快递费用属性setting
        /// </summary>
        ShippingFare2,
        /// <summary>
        /// 模板运费模板属性setting
        /// </summary>
        ShippingCost,
        /// <summary>
        /// 模板拍卖类别属性setting
        /// </summary>
        Type,
        /// <summary>
        /// 模板拍卖加价幅度属性setting
        /// </summary>
        AuctionAddPrice,
        /// <summary>
        /// 模板数量属性setting
        /// </summary>
        Count,
        /// <summary>
        /// 模板有效时间属性setting
        /// </summary>
        Period,
        /// <summary>
        /// 模板开始时间属性setting
        /// </summary>
        StartTime,
        /// <summary>
        /// 模板发票属性setting
        /// </summary>
        Invoice,
        /// <summary>
        /// 模板保修属性setting
        /// </summary>
        Warranty,
        /// <summary>
        /// 模板新旧属性setting
        /// </summary>
        OnlineType,
        /// <summary>
        /// 模板属性setting
        /// </summary>
        ATTR,
        /// <summary>
        /// 模板发票保修属性setting
        /// </summary>
        InvoiceAndWarranty,
        /// <summary>
        /// 模板地址属性setting
        /// </summary>
        Address,
        /// <summary>
        /// 模板商品性质属性setting
        /// </summary>
        Quality,
        /// <summary>
        /// 模板推荐类型属性setting
        /// </summary>
        Recommand,
        /// <summary>
        /// 模板商品描述属性setting
        /// </summary>
        Desc,
        /// <summary>
        /// 模板HTML描述属性setting
        /// </summary>
        HTML,
        /// <summary>
        /// 模板商品名字属性setting
        /// </summary>
        Name,
        /// <summary>
        /// 模板类目属性setting
        /// </summary>
        Category,
        /// <summary>
        /// 模板省属性setting
        /// </summary>
        Province,
        /// <summary>
        /// 模板市属性setting
        /// </summary>
        City,
        /// <summary>
        /// 模板LOC_STATUS属性setting
        /// </summary>
        LOC_STATUS,

        /// <summary>
        /// 模板Xb属性setting
        /// </summary>
        Xb,

        //don't change the following!

        /// <summary>
        /// none
        /// </summary>
        None,
    };
}
