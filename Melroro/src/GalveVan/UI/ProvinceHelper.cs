/*
 * Keeps a fixed in-memory table of key-and-name pairs and answers two lookups over it: the
 * distinct keys, and the names filed under one key. The table is built in the private constructor
 * the first time GetInstance is called, and later calls return the stored object, so callers share
 * one table. Any string returned by SelectProvinces can be passed back into SelectCitiesByProvince
 * and yields a non-empty list. Both lookups scan the whole list and return fresh string lists in
 * the order the rows were added, leaving the table itself unchanged.
 */
using System.Collections.Generic;




namespace GalveVan.UI

{
    /// <summary>
    /// Holder of the shared table. Its constructor is private, so code outside the class can only
    /// get an object of this type through GetInstance.
    /// </summary>
    public class ProvinceHelper

    {

        /// <summary>
        /// Every pair in the table, in insertion order. Only the constructor fills it, and the
        /// field is never exposed, so its contents stay fixed after construction. Both lookup
        /// methods read it and copy strings out rather than returning City objects.
        /// </summary>
        List<City> cities;

        /// <summary>
        /// The object GetInstance hands out. It stays null until the first call.
        /// </summary>
        private static ProvinceHelper _helper;

        /// <summary>
        /// Builds the whole table in one pass. Each Add call passes the key first and the name
        /// second, matching the City constructor's parameter order. Swapping the two arguments
        /// would file a name under a key that no caller looks up. The position of each call fixes
        /// where its name appears in the lists the lookups return.
        /// </summary>
        private ProvinceHelper()

        {

            // The list is created before any Add call so the rows below have somewhere to go. No
            // capacity is given, so the list grows as rows are added.
            cities = new List<City>();

            // The four rows in this group use keys without the trailing 市 ("北京", not "北京市"), while
            // their names keep it. As a result, SelectCitiesByProvince("北京") returns ["北京市"], but
            // SelectCitiesByProvince("北京市") returns an empty list.
            cities.Add(new City("北京", "北京市"));
            cities.Add(new City("上海", "上海市"));
            cities.Add(new City("天津", "天津市"));
            cities.Add(new City("重庆", "重庆市"));

            // From here on, each key's rows sit in one contiguous block. Lookups by key do not
            // depend on this grouping. SelectProvinces does, because it orders keys by first
            // appearance, so moving a block moves its key in that list.
            cities.Add(new City("安徽省", "合肥市"));
            cities.Add(new City("安徽省", "安庆市"));
            cities.Add(new City("安徽省", "蚌埠市"));
            cities.Add(new City("安徽省", "亳州市"));
            cities.Add(new City("安徽省", "巢湖市"));
            cities.Add(new City("安徽省", "池州市"));
            cities.Add(new City("安徽省", "滁州市"));
            cities.Add(new City("安徽省", "阜阳市"));
            cities.Add(new City("安徽省", "淮北市"));
            cities.Add(new City("安徽省", "淮南市"));
            cities.Add(new City("安徽省", "黄山市"));
            cities.Add(new City("安徽省", "六安市"));
            cities.Add(new City("安徽省", "马鞍山市"));
            cities.Add(new City("安徽省", "宿州市"));
            cities.Add(new City("安徽省", "铜陵市"));
            cities.Add(new City("安徽省", "芜湖市"));
            cities.Add(new City("安徽省", "宣城市"));

            cities.Add(new City("福建省", "福州市"));
            cities.Add(new City("福建省", "龙岩市"));
            cities.Add(new City("福建省", "南平市"));
            cities.Add(new City("福建省", "宁德市"));
            cities.Add(new City("福建省", "莆田市"));
            cities.Add(new City("福建省", "泉州市"));
            cities.Add(new City("福建省", "三明市"));
            cities.Add(new City("福建省", "厦门市"));
            cities.Add(new City("福建省", "漳州市"));

            cities.Add(new City("甘肃省", "兰州市"));
            cities.Add(new City("甘肃省", "白银市"));
            cities.Add(new City("甘肃省", "定西市"));
            cities.Add(new City("甘肃省", "甘南藏族自治州"));
            cities.Add(new City("甘肃省", "嘉峪关市"));
            cities.Add(new City("甘肃省", "金昌市"));
            cities.Add(new City("甘肃省", "酒泉市"));
            cities.Add(new City("甘肃省", "临夏回族自治州"));
            cities.Add(new City("甘肃省", "陇南市"));
            cities.Add(new City("甘肃省", "平凉市"));
            cities.Add(new City("甘肃省", "庆阳市"));
            cities.Add(new City("甘肃省", "天水市"));
            cities.Add(new City("甘肃省", "武威市"));
            cities.Add(new City("甘肃省", "张掖市"));

            cities.Add(new City("广东省", "广州市"));
            cities.Add(new City("广东省", "潮州市"));
            cities.Add(new City("广东省", "东莞市"));
            cities.Add(new City("广东省", "佛山市"));
            cities.Add(new City("广东省", "河源市"));
            cities.Add(new City("广东省", "惠州市"));
            cities.Add(new City("广东省", "江门市"));
            cities.Add(new City("广东省", "揭阳市"));
            cities.Add(new City("广东省", "茂名市"));
            cities.Add(new City("广东省", "梅江区"));
            cities.Add(new City("广东省", "梅州市"));
            cities.Add(new City("广东省", "清远市"));
            cities.Add(new City("广东省", "汕头市"));
            cities.Add(new City("广东省", "汕尾市"));
            cities.Add(new City("广东省", "韶关市"));
            cities.Add(new City("广东省", "深圳市"));
            cities.Add(new City("广东省", "阳江市"));
            cities.Add(new City("广东省", "云浮市"));
            cities.Add(new City("广东省", "湛江市"));
            cities.Add(new City("广东省", "肇庆市"));
            cities.Add(new City("广东省", "中山市"));
            cities.Add(new City("广东省", "珠海市"));

            // Keys are matched as exact strings, so a long key such as this one must be passed in
            // full. A shortened form like "广西" matches no row.
            cities.Add(new City("广西壮族自治区", "南宁市"));
            cities.Add(new City("广西壮族自治区", "百色市"));
            cities.Add(new City("广西壮族自治区", "北海市"));
            cities.Add(new City("广西壮族自治区", "崇左市"));
            cities.Add(new City("广西壮族自治区", "防城港市"));
            cities.Add(new City("广西壮族自治区", "贵港市"));
            cities.Add(new City("广西壮族自治区", "桂林市"));
            cities.Add(new City("广西壮族自治区", "河池市"));
            cities.Add(new City("广西壮族自治区", "贺州市"));
            cities.Add(new City("广西壮族自治区", "来宾市"));
            cities.Add(new City("广西壮族自治区", "柳州市"));
            cities.Add(new City("广西壮族自治区", "钦州市"));
            cities.Add(new City("广西壮族自治区", "梧州市"));
            cities.Add(new City("广西壮族自治区", "玉林市"));

            cities.Add(new City("贵州省", "贵阳市"));
            cities.Add(new City("贵州省", "安顺市"));
            cities.Add(new City("贵州省", "毕节地区"));
            cities.Add(new City("贵州省", "六盘水市"));
            cities.Add(new City("贵州省", "黔东南苗族侗族自治州"));
            cities.Add(new City("贵州省", "黔南布依族苗族自治州"));
            cities.Add(new City("贵州省", "黔西南布依族苗族自治州"));
            cities.Add(new City("贵州省", "铜仁地区"));
            cities.Add(new City("贵州省", "遵义市"));

            cities.Add(new City("海南省", "海口市"));
            cities.Add(new City("海南省", "白沙黎族自治县"));
            cities.Add(new City("海南省", "保亭黎族苗族自治县"));
            cities.Add(new City("海南省", "昌江黎族自治县"));
            cities.Add(new City("海南省", "澄迈县"));
            cities.Add(new City("海南省", "儋州市"));
            cities.Add(new City("海南省", "定安县"));
            cities.Add(new City("海南省", "东方市"));
            cities.Add(new City("海南省", "乐东黎族自治县"));
            cities.Add(new City("海南省", "临高县"));
            cities.Add(new City("海南省", "陵水黎族自治县"));
            cities.Add(new City("海南省", "南沙群岛"));
            cities.Add(new City("海南省", "琼海市"));
            cities.Add(new City("海南省", "琼中黎族苗族自治县"));
            cities.Add(new City("海南省", "三亚市"));
            cities.Add(new City("海南省", "屯昌县"));
            cities.Add(new City("海南省", "万宁市"));
            cities.Add(new City("海南省", "文昌市"));
            cities.Add(new City("海南省", "五指山市"));
            cities.Add(new City("海南省", "西沙群岛"));
            cities.Add(new City("海南省", "中沙群岛的岛礁及其海域"));

            cities.Add(new City("河北省", "石家庄市"));
            cities.Add(new City("河北省", "保定市"));
            cities.Add(new City("河北省", "沧州市"));
            cities.Add(new City("河北省", "承德市"));
            cities.Add(new City("河北省", "邯郸市"));
            cities.Add(new City("河北省", "衡水市"));
            cities.Add(new City("河北省", "廊坊市"));
            cities.Add(new City("河北省", "秦皇岛市"));
            cities.Add(new City("河北省", "唐山市"));
            cities.Add(new City("河北省", "邢台市"));
            cities.Add(new City("河北省", "张家口市"));

            cities.Add(new City("河南省", "郑州市"));
            cities.Add(new City("河南省", "安阳市"));
            cities.Add(new City("河南省", "鹤壁市"));
            cities.Add(new City("河南省", "济源市"));
            cities.Add(new City("河南省", "焦作市"));
            cities.Add(new City("河南省", "开封市"));
            cities.Add(new City("河南省", "洛阳市"));
            cities.Add(new City("河南省", "漯河市"));
            cities.Add(new City("河南省", "南阳市"));
            cities.Add(new City("河南省", "平顶山市"));
            cities.Add(new City("河南省", "濮阳市"));
            cities.Add(new City("河南省", "三门峡市"));
            cities.Add(new City("河南省", "商丘市"));
            cities.Add(new City("河南省", "新乡市"));
            cities.Add(new City("河南省", "信阳市"));
            cities.Add(new City("河南省", "许昌市"));
            cities.Add(new City("河南省", "周口市"));
            cities.Add(new City("河南省", "驻马店市"));

            cities.Add(new City("黑龙江省", "哈尔滨市"));
            cities.Add(new City("黑龙江省", "大庆市"));
            cities.Add(new City("黑龙江省", "大兴安岭地区"));
            cities.Add(new City("黑龙江省", "鹤岗市"));
            cities.Add(new City("黑龙江省", "黑河市"));
            cities.Add(new City("黑龙江省", "鸡西市"));
            cities.Add(new City("黑龙江省", "佳木斯市"));
            cities.Add(new City("黑龙江省", "牡丹江市"));
            cities.Add(new City("黑龙江省", "七台河市"));
            cities.Add(new City("黑龙江省", "齐齐哈尔市"));
            cities.Add(new City("黑龙江省", "双鸭山市"));
            cities.Add(new City("黑龙江省", "绥化市"));
            cities.Add(new City("黑龙江省", "伊春市"));


            cities.Add(new City("湖北省", "武汉市"));
            cities.Add(new City("湖北省", "鄂州市"));
            cities.Add(new City("湖北省", "恩施土家族苗族自治州"));
            cities.Add(new City("湖北省", "黄冈市"));
            cities.Add(new City("湖北省", "黄石市"));
            cities.Add(new City("湖北省", "荆门市"));
            cities.Add(new City("湖北省", "荆州市"));
            cities.Add(new City("湖北省", "潜江市"));
            cities.Add(new City("湖北省", "神农架林区"));
            cities.Add(new City("湖北省", "十堰市"));
            cities.Add(new City("湖北省", "随州市"));
            cities.Add(new City("湖北省", "天门市"));
            cities.Add(new City("湖北省", "仙桃市"));
            cities.Add(new City("湖北省", "咸宁市"));
            cities.Add(new City("湖北省", "襄樊市"));
            cities.Add(new City("湖北省", "孝感市"));
            cities.Add(new City("湖北省", "宜昌市"));

            cities.Add(new City("湖南省", "长沙市"));
            cities.Add(new City("湖南省", "常德市"));
            cities.Add(new City("湖南省", "郴州市"));
            cities.Add(new City("湖南省", "衡阳市"));
            cities.Add(new City("湖南省", "怀化市"));
            cities.Add(new City("湖南省", "娄底市"));
            cities.Add(new City("湖南省", "邵阳市"));
            cities.Add(new City("湖南省", "湘潭市"));
            cities.Add(new City("湖南省", "湘西土家族苗族自治州"));
            cities.Add(new City("湖南省", "益阳市"));
            cities.Add(new City("湖南省", "永州市"));
            cities.Add(new City("湖南省", "岳阳市"));
            cities.Add(new City("湖南省", "张家界市"));
            cities.Add(new City("湖南省", "株洲市"));

            cities.Add(new City("吉林省", "长春市"));
            cities.Add(new City("吉林省", "白城市"));
            cities.Add(new City("吉林省", "白山市"));
            cities.Add(new City("吉林省", "吉林市"));
            cities.Add(new City("吉林省", "辽源市"));
            cities.Add(new City("吉林省", "四平市"));
            cities.Add(new City("吉林省", "松原市"));
            cities.Add(new City("吉林省", "通化市"));
            cities.Add(new City("吉林省", "延边朝鲜族自治州"));

            cities.Add(new City("江苏省", "南京市"));
            cities.Add(new City("江苏省", "常州市"));
            cities.Add(new City("江苏省", "淮安市"));
            cities.Add(new City("江苏省", "连云港市"));
            cities.Add(new City("江苏省", "南通市"));
            cities.Add(new City("江苏省", "苏州市"));
            cities.Add(new City("江苏省", "宿迁市"));
            cities.Add(new City("江苏省", "泰州市"));
            cities.Add(new City("江苏省", "无锡市"));
            cities.Add(new City("江苏省", "徐州市"));
            cities.Add(new City("江苏省", "盐城市"));
            cities.Add(new City("江苏省", "扬州市"));
            cities.Add(new City("江苏省", "镇江市"));

            cities.Add(new City("江西省", "南昌市"));
            cities.Add(new City("江西省", "抚州市"));
            cities.Add(new City("江西省", "赣州市"));
            cities.Add(new City("江西省", "吉安市"));
            cities.Add(new City("江西省", "景德镇市"));
            cities.Add(new City("江西省", "九江市"));
            cities.Add(new City("江西省", "萍乡市"));
            cities.Add(new City("江西省", "上饶市"));
            cities.Add(new City("江西省", "新余市"));
            cities.Add(new City("江西省", "宜春市"));
            cities.Add(new City("江西省", "鹰潭市"));

            cities.Add(new City("辽宁省", "沈阳市"));
            cities.Add(new City("辽宁省", "鞍山市"));
            cities.Add(new City("辽宁省", "本溪市"));
            cities.Add(new City("辽宁省", "朝阳市"));
            cities.Add(new City("辽宁省", "大连市"));
            cities.Add(new City("辽宁省", "丹东市"));
            cities.Add(new City("辽宁省", "抚顺市"));
            cities.Add(new City("辽宁省", "阜新市"));
            cities.Add(new City("辽宁省", "葫芦岛市"));
            cities.Add(new City("辽宁省", "锦州市"));
            cities.Add(new City("辽宁省", "辽阳市"));
            cities.Add(new City("辽宁省", "盘锦市"));
            cities.Add(new City("辽宁省", "铁岭市"));
            cities.Add(new City("辽宁省", "营口市"));

            cities.Add(new City("内蒙古自治区", "呼和浩特市"));
            cities.Add(new City("内蒙古自治区", "阿拉善盟"));
            cities.Add(new City("内蒙古自治区", "巴彦淖尔市"));
            cities.Add(new City("内蒙古自治区", "包头市"));
            cities.Add(new City("内蒙古自治区", "赤峰市"));
            cities.Add(new City("内蒙古自治区", "鄂尔多斯市"));
            cities.Add(new City("内蒙古自治区", "呼伦贝尔市"));
            cities.Add(new City("内蒙古自治区", "通辽市"));
            cities.Add(new City("内蒙古自治区", "乌海市"));
            cities.Add(new City("内蒙古自治区", "乌兰察布市"));
            cities.Add(new City("内蒙古自治区", "锡林郭勒盟"));
            cities.Add(new City("内蒙古自治区", "兴安盟"));

            cities.Add(new City("宁夏回族自治区", "银川市"));
            cities.Add(new City("宁夏回族自治区", "固原市"));
            cities.Add(new City("宁夏回族自治区", "石嘴山市"));
            cities.Add(new City("宁夏回族自治区", "吴忠市"));
            cities.Add(new City("宁夏回族自治区", "中卫市"));

            cities.Add(new City("青海省", "西宁市"));
            cities.Add(new City("青海省", "果洛藏族自治州"));
            cities.Add(new City("青海省", "海北藏族自治州"));
            cities.Add(new City("青海省", "海东地区"));
            cities.Add(new City("青海省", "海南藏族自治州"));
            cities.Add(new City("青海省", "海西蒙古族藏族自治州"));
            cities.Add(new City("青海省", "黄南藏族自治州"));
            cities.Add(new City("青海省", "玉树藏族自治州"));

            cities.Add(new City("山东省", "济南市"));
            cities.Add(new City("山东省", "滨州市"));
            cities.Add(new City("山东省", "德州市"));
            cities.Add(new City("山东省", "东营市"));
            cities.Add(new City("山东省", "菏泽市"));
            cities.Add(new City("山东省", "济宁市"));
            cities.Add(new City("山东省", "莱芜市"));
            cities.Add(new City("山东省", "聊城市"));
            cities.Add(new City("山东省", "临沂市"));
            cities.Add(new City("山东省", "青岛市"));
            cities.Add(new City("山东省", "日照市"));
            cities.Add(new City("山东省", "泰安市"));
            cities.Add(new City("山东省", "威海市"));
            cities.Add(new City("山东省", "潍坊市"));
            cities.Add(new City("山东省", "烟台市"));
            cities.Add(new City("山东省", "枣庄市"));
            cities.Add(new City("山东省", "淄博市"));

            cities.Add(new City("山西省", "太原市"));
            cities.Add(new City("山西省", "长治市"));
            cities.Add(new City("山西省", "大同市"));
            cities.Add(new City("山西省", "晋城市"));
            cities.Add(new City("山西省", "晋中市"));
            cities.Add(new City("山西省", "临汾市"));
            cities.Add(new City("山西省", "吕梁市"));
            cities.Add(new City("山西省", "朔州市"));
            cities.Add(new City("山西省", "忻州市"));
            cities.Add(new City("山西省", "阳泉市"));
            cities.Add(new City("山西省", "运城市"));

            cities.Add(new City("陕西省", "西安市"));
            cities.Add(new City("陕西省", "安康市"));
            cities.Add(new City("陕西省", "宝鸡市"));
            cities.Add(new City("陕西省", "汉中市"));
            cities.Add(new City("陕西省", "商洛市"));
            cities.Add(new City("陕西省", "铜川市"));
            cities.Add(new City("陕西省", "渭南市"));
            cities.Add(new City("陕西省", "咸阳市"));
            cities.Add(new City("陕西省", "延安市"));
            cities.Add(new City("陕西省", "榆林市"));

            cities.Add(new City("四川省", "成都市"));
            cities.Add(new City("四川省", "阿坝藏族羌族自治州"));
            cities.Add(new City("四川省", "巴中市"));
            cities.Add(new City("四川省", "达州市"));
            cities.Add(new City("四川省", "德阳市"));
            cities.Add(new City("四川省", "甘孜藏族自治州"));
            cities.Add(new City("四川省", "广安市"));
            cities.Add(new City("四川省", "广元市"));
            cities.Add(new City("四川省", "乐山市"));
            cities.Add(new City("四川省", "凉山彝族自治州"));
            cities.Add(new City("四川省", "泸州市"));
            cities.Add(new City("四川省", "眉山市"));
            cities.Add(new City("四川省", "绵阳市"));
            cities.Add(new City("四川省", "内江市"));
            cities.Add(new City("四川省", "南充市"));
            cities.Add(new City("四川省", "攀枝花市"));
            cities.Add(new City("四川省", "遂宁市"));
            cities.Add(new City("四川省", "雅安市"));
            cities.Add(new City("四川省", "宜宾市"));
            cities.Add(new City("四川省", "资阳市"));
            cities.Add(new City("四川省", "自贡市"));

            cities.Add(new City("西藏自治区", "拉萨市"));
            cities.Add(new City("西藏自治区", "阿里地区"));
            cities.Add(new City("西藏自治区", "昌都地区"));
            cities.Add(new City("西藏自治区", "林芝地区"));
            cities.Add(new City("西藏自治区", "那曲地区"));
            cities.Add(new City("西藏自治区", "日喀则地区"));
            cities.Add(new City("西藏自治区", "山南地区"));

            cities.Add(new City("新疆维吾尔自治区", "乌鲁木齐市"));
            cities.Add(new City("新疆维吾尔自治区", "阿克苏地区"));
            cities.Add(new City("新疆维吾尔自治区", "阿拉尔市"));
            cities.Add(new City("新疆维吾尔自治区", "阿勒泰地区"));
            cities.Add(new City("新疆维吾尔自治区", "巴音郭楞蒙古自治州"));
            cities.Add(new City("新疆维吾尔自治区", "博尔塔拉蒙古自治州"));
            cities.Add(new City("新疆维吾尔自治区", "昌吉回族自治州"));
            cities.Add(new City("新疆维吾尔自治区", "哈密地区"));
            cities.Add(new City("新疆维吾尔自治区", "和田地区"));
            cities.Add(new City("新疆维吾尔自治区", "喀什地区"));
            cities.Add(new City("新疆维吾尔自治区", "克拉玛依市"));
            cities.Add(new City("新疆维吾尔自治区", "克孜勒苏柯尔克孜自治州"));
            cities.Add(new City("新疆维吾尔自治区", "石河子市"));
            cities.Add(new City("新疆维吾尔自治区", "塔城地区"));
            cities.Add(new City("新疆维吾尔自治区", "图木舒克市"));
            cities.Add(new City("新疆维吾尔自治区", "吐鲁番地区"));
            cities.Add(new City("新疆维吾尔自治区", "五家渠市"));
            cities.Add(new City("新疆维吾尔自治区", "伊犁哈萨克自治州"));

            cities.Add(new City("云南省", "昆明市"));
            cities.Add(new City("云南省", "保山市"));
            cities.Add(new City("云南省", "楚雄彝族自治州"));
            cities.Add(new City("云南省", "大理白族自治州"));
            cities.Add(new City("云南省", "德宏傣族景颇族自治州"));
            cities.Add(new City("云南省", "迪庆藏族自治州"));
            cities.Add(new City("云南省", "红河哈尼族彝族自治州"));
            cities.Add(new City("云南省", "丽江市"));
            cities.Add(new City("云南省", "临沧市"));
            cities.Add(new City("云南省", "怒江傈僳族自治州"));
            cities.Add(new City("云南省", "曲靖市"));
            cities.Add(new City("云南省", "思茅市"));
            cities.Add(new City("云南省", "文山壮族苗族自治州"));
            cities.Add(new City("云南省", "西双版纳傣族自治州"));
            cities.Add(new City("云南省", "玉溪市"));
            cities.Add(new City("云南省", "昭通市"));

            cities.Add(new City("浙江省", "杭州市"));
            cities.Add(new City("浙江省", "湖州市"));
            cities.Add(new City("浙江省", "嘉兴市"));
            cities.Add(new City("浙江省", "金华市"));
            cities.Add(new City("浙江省", "丽水市"));
            cities.Add(new City("浙江省", "宁波市"));
            cities.Add(new City("浙江省", "衢州市"));
            cities.Add(new City("浙江省", "绍兴市"));
            cities.Add(new City("浙江省", "台州市"));
            cities.Add(new City("浙江省", "温州市"));
            cities.Add(new City("浙江省", "舟山市"));

            // These keys hold names that do not end in 市. The lookups treat them like any other
            // row, since the name is just stored text.
            cities.Add(new City("香港特别行政区", "九龙"));
            cities.Add(new City("香港特别行政区", "香港岛"));
            cities.Add(new City("香港特别行政区", "新界"));

            cities.Add(new City("澳门特别行政区", "澳门半岛"));
            cities.Add(new City("澳门特别行政区", "离岛"));

            cities.Add(new City("台湾省", "台北市"));
            cities.Add(new City("台湾省", "高雄市"));
            cities.Add(new City("台湾省", "高雄县"));
            cities.Add(new City("台湾省", "花莲县"));
            cities.Add(new City("台湾省", "基隆市"));
            cities.Add(new City("台湾省", "嘉义市"));
            cities.Add(new City("台湾省", "嘉义县"));
            cities.Add(new City("台湾省", "金门县"));
            cities.Add(new City("台湾省", "苗栗县"));
            cities.Add(new City("台湾省", "南投县"));
            cities.Add(new City("台湾省", "澎湖县"));
            cities.Add(new City("台湾省", "屏东县"));
            cities.Add(new City("台湾省", "台北县"));
            cities.Add(new City("台湾省", "台东县"));
            cities.Add(new City("台湾省", "台南市"));
            cities.Add(new City("台湾省", "台南县"));
            cities.Add(new City("台湾省", "台中市"));
            cities.Add(new City("台湾省", "台中县"));
            cities.Add(new City("台湾省", "桃园县"));
            cities.Add(new City("台湾省", "新竹市"));
            cities.Add(new City("台湾省", "新竹县"));
            cities.Add(new City("台湾省", "宜兰县"));
            cities.Add(new City("台湾省", "云林县"));
            cities.Add(new City("台湾省", "彰化县"));

            // This last row uses the same string as both key and name. It is therefore the last
            // key SelectProvinces returns, and SelectCitiesByProvince("海外") returns ["海外"].
            cities.Add(new City("海外", "海外"));

        }

        /// <summary>
        /// 首先省份辅助判定行政区的对象instance = ProvinceHelper.GetInstance();
        /// </summary>
        /// <returns>返回辅助器实例</returns>
        public static ProvinceHelper GetInstance()
        {

            // The table is built only while the stored field is still null, which is true on the
            // first call. After that the branch is skipped and the stored object is returned.
            if (_helper == null)

            {

                // Runs the constructor, which fills the whole table before the reference is stored
                // here.
                _helper = new ProvinceHelper();

            }
            // Every caller receives this same reference, so all of them read one table.
            return _helper;
        }
        /// <summary>
        /// 依照省份选择行政区，注意方法调用，首先省份辅助判定行政区的对象instance，再调用instance.SelectCitiesByProvince("浙江省");
        /// </summary>
        /// <param name="province">选择的省份</param>
        /// <returns>返回List&lt;string&gt;，表示这个省份的行政区</returns>
        public List<string> SelectCitiesByProvince(string province)

        {

            // FindAll walks the whole table and keeps the matching rows in table order. It returns
            // an empty list rather than null, so an unknown, misspelled or null key gives an empty
            // result instead of an error.
            List<City> cs = cities.FindAll(
                delegate(City city)
                {

                    // This is a plain string ==, which compares ordinally and case-sensitively
                    // with no trimming. A key with a trailing space therefore matches nothing. A
                    // null key also matches nothing, because every stored key is a non-null
                    // literal.
                    return (province == city.Province);

                });

            // A new list is built on every call. A caller may add to it or clear it without
            // affecting the table or later results.
            List<string> list = new List<string>();

            // The matches are walked in table order, so the result follows the order of the Add
            // calls in the constructor.
            foreach (City c in cs)

            {

                // Only the name is copied out. For "浙江省" this yields 11 names, from 杭州市 through
                // 舟山市, in the order they were added. If the same pair were added twice, its name
                // would appear twice here, since nothing removes duplicates.
                list.Add(c.TCity);

            }

            // The result is empty, not null, when no row matches the key.
            return list;

        }

        /// <summary>
        /// The provinces in table order, each once, as SelectCitiesByProvince takes them.
        /// </summary>
        public List<string> SelectProvinces()
        {
            // Collects the distinct keys in first-seen order. The first five results are 北京, 上海,
            // 天津, 重庆 and 安徽省, and the last is 海外.
            List<string> list = new List<string>();
            // Every key collected here comes from a stored row. Passing any of them to
            // SelectCitiesByProvince therefore returns at least one name.
            foreach (City c in cities)
            {
                // Contains rescans the result for every row, so the cost grows with the number of
                // rows times the number of distinct keys. In return, first-seen order is kept
                // without a separate set.
                if (!list.Contains(c.Province))
                {
                    // A key is added only on its first appearance. Later rows with the same key
                    // are skipped, so each key appears once however many rows share it.
                    list.Add(c.Province);
                }
            }
            // A fresh list is returned on each call. Changing it affects neither the table nor
            // later calls.
            return list;
        }


    }



    /// <summary>
    /// One row of the table: a key and the name filed under it. ProvinceHelper keeps its instances
    /// private and hands out only their strings, although both properties have public setters.
    /// </summary>
    public class City

    {

        /// <summary>
        /// The key that SelectCitiesByProvince compares against and SelectProvinces collects.
        /// </summary>
        private string _province;

        /// <summary>
        /// The place name, read back through TCity.
        /// </summary>
        private string _city;



        /// <summary>
        /// Takes the key first and the name second. The body assigns them in the opposite order,
        /// which has no effect because the two fields are independent. No argument is checked, so
        /// null or empty strings are stored as given.
        /// </summary>
        public City(string province, string city)

        {

            this._city = city;

            this._province = province;

        }



        /// <summary>
        /// Read by both lookups in ProvinceHelper. This is the value matched against the caller's
        /// key.
        /// </summary>
        public string Province

        {

            get { return _province; }

            // Changing this on a stored row would file that row under another key in later
            // lookups, since they read the current value each time.
            set { _province = value; }

        }



        /// <summary>
        /// The stored name. This is the text SelectCitiesByProvince copies into its result.
        /// </summary>
        public string TCity

        {

            get { return _city; }

            // Setting this changes what later lookups return for the row, because no other copy of
            // the name is kept.
            set { _city = value; }

        }

    }



}
