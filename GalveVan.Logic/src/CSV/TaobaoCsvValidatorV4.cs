/*
 * Describes the tab-separated column layout of a Taobao item CSV for the CsvParser base class. The
 * constructor sets the separator, lists all 39 column names in order and marks 17 of them as
 * required. IsValidHeader then accepts a header line only if every required name appears in it.
 */
namespace GalveVan.Logic.CSV
{
    using System;
    using log4net;
    using GalveVan.Logic;
    using GalveVan.Lib;
    using GalveVan.Config;

    public class TaobaoCsvValidatorV4 : CsvParser
    {
        public TaobaoCsvValidatorV4()
        {
            // Columns are split on a tab character rather than a comma.
            sep = "\t";

            fieldName = new string[]{
                "宝贝名称",
                "宝贝类目",
                "店铺类目",
                "新旧程度",
                "省",
                "城市",
                "出售方式",
                "宝贝价格",
                "加价幅度",
                "宝贝数量",
                "有效期",
                "运费承担",
                "平邮",
                "EMS",
                "快递",
                "付款方式",
                "支付宝",
                "发票",
                "保修",
                "自动重发",
                "放入仓库",
                "橱窗推荐",
                "发布时间",
                "心情故事",
                "宝贝描述",
                "宝贝图片",
                "宝贝属性",
                "团购价",
                "最小团购件数",
                "邮费模版ID",
                "会员打折",
                "修改时间",
                "上传状态",
                "图片状态",
                "返点比例",
                "新图片",
                "销售属性组合",
                "用户输入ID串",
                "用户输入名-值对"
            };


            // Only these 17 names are checked by IsValidHeader, so the other 22 columns in
            // fieldName may be missing from a header without failing it.
            needfields.Add("宝贝名称");
            needfields.Add("宝贝类目");
            needfields.Add("新旧程度");
            needfields.Add("省");
            needfields.Add("城市");
            needfields.Add("宝贝价格");
            needfields.Add("宝贝数量");
            needfields.Add("有效期");
            needfields.Add("运费承担");
            needfields.Add("平邮");
            needfields.Add("EMS");
            needfields.Add("快递");
            needfields.Add("发票");
            needfields.Add("保修");
            needfields.Add("宝贝描述");
            needfields.Add("新图片");
            needfields.Add("宝贝属性");

        }
        public override bool IsValidHeader(string head)
        {
            // This is a plain substring test against the whole header line, so column order, the
            // separator and any extra columns play no part. A null head throws on the first
            // Contains call, because the list is not empty.
            foreach (string field in needfields)
            {
                if (!head.Contains(field))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
