using System.Xml.Serialization;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Members have implicit values 0, 1, 2; inserting one shifts the ones after it.
    /// </summary>
    public enum ShippingMode
    {
        /// <summary>
        /// 卖家承担运费
        /// </summary>
        SellerPay,

        /// <summary>
        /// 买家承担运费
        /// </summary>
        BuyerPay,

        /// <summary>
        /// 使用运费模板
        /// </summary>
        ScTemplate,
    };
    
}
