/*
 * Describes a second CSV layout: the 18 columns of LorbefenCsvParserV1 followed by three more,
 * with 21 titles and 21 keys paired by index.
 */
namespace GalveVan.Logic.CSV
{
    public class LorbefenCsvParserV1_4_0_0 : CsvParser
    {
        public LorbefenCsvParserV1_4_0_0()
        {
            fieldName = new string[] {
                "商品名称", "商品类目","省", "城市", "商品价格","商品数量",
                "商品购买限制","商品有效期","运费",
                "发票","保修","新旧程度","商品描述",
                "商品图片","商品属性","商品自定义属性",
                "橱窗推荐","商品图片","运费模板","消保","标准类目"
            };

            // The last three keys, scid, xb and pid, match the three extra titles in order.
            // Because header matching is exact, an 18-column file does not match this layout.
            fieldMap = new string[] {
                "item_name", "icid", "item_province", "item_city", 
                "item_price", "item_count", 
                "item_buy_count", "item_period",
                "vt_item_shipping_cost", "item_has_invoice", "item_has_warranty",
                "item_quality", "item_desc", "item_img_id", "vt_item_attr", "vt_item_custom_attr",
                "loc_is_recommand", 
                "item_img_locid",
                "scid", "xb",
                "pid"
            };
        }
    }
}
