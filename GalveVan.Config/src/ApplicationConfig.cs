/*
 * Holds the client's fixed settings in one static class: dialog and progress text, timer periods,
 * input patterns and numeric limits, server endpoint templates, file paths, and pairs of SQL
 * templates that undo and redo local item moves. Almost all of it is const, or static readonly
 * computed once at type initialization from the working directory and from other constants, so
 * where one static readonly field reads another, the textual order matters. SetUserInfo is the one
 * method; it fills the per-user fields, which stay null or zero until it runs. Many strings are
 * string.Format templates whose arguments callers supply by position.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace GalveVan.Config
{
    /// <summary>
    /// 应用程序级的声明
    /// 大部分信息应该都是不变的
    /// 本动态类库主要是为了方便维护而设置
    /// 要求生成动态类库的目标版本应尽可能低
    /// 保证和themida连接进行集成保护
    /// </summary>
    public class ApplicationConfig
    {
        #region 交互提示文字
        /// <summary>
        /// 助手的caption，如果要改，也只需要改这一个地方
        /// 某些外站对于助手过来的请求做了限制，比如图片上传时的referer等
        /// 所以在修改用户set-cookie请求头的同时，需要保证这里的caption字符串和httprequest中的useragent的字符串完全一致
        /// 否则对应的功能会被限制，这里已经改成依赖版本号
        /// </summary>
        public static readonly string CLIENT_VERSION = "1.4.0.0";
        /// <summary>
        /// TIP_ERROR_* below use string.Format at type initialization, but they only read consts
        /// (the MIN_* and MAX_* limits), which are compile-time values. So their position in
        /// the file does not matter. If one of those limits ever becomes static readonly, it must
        /// be declared above these lines, or the message will show 0.
        /// </summary>
        public const string CLIENT_DLG_CAPTION = "有啊店铺助手";
        /// <summary>
        /// With the current limits this gives 数值范围：0~999999.99 for FORMAT_0 and 0.01~999999.99 for
        /// FORMAT_1; the double limits are formatted with the culture that is current when the type
        /// initializes, so a comma-decimal culture would show 0,01.
        /// </summary>
        public static readonly string TIP_ERROR_FLOAT_FORMAT_0 = string.Format("数值范围：{0}~{1}", MIN_FLOAT_0, MAX_FLOAT);
        public static readonly string TIP_ERROR_FLOAT_FORMAT_1 = string.Format("数值范围：{0}~{1}", MIN_FLOAT_1, MAX_FLOAT);
        /// <summary>
        /// The integer pair differs only in the lower bound: FORMAT_0 reads 0~99999 and FORMAT_1
        /// reads 1~99999.
        /// </summary>
        public static readonly string TIP_ERROR_INT_FORMAT_0 = string.Format("数值范围：{0}~{1}", MIN_INT_0, MAX_INT);
        public static readonly string TIP_ERROR_INT_FORMAT_1 = string.Format("数值范围：{0}~{1}", MIN_INT_1, MAX_INT);

        /// <summary>
        /// 提示不是自动发货的商品
        /// </summary>
        public const string AUTOMESSAGEBOX = "为了您虚拟商品的安全，有啊助手暂不支持自动发货的商品，请登录有啊网站来管理自动发货商品!";
        /// <summary>
        /// 换用户登录时，提示用户同步店铺
        /// </summary>
        public const string SYNCMESSAGE = "同步店铺会用网站上的商品信息覆盖本地商品信息，根据商品数量不同大概需要1至10分钟。";
        /// <summary>
        /// 设置运费模板的提示
        /// </summary>
        public const string SETTEMEPLATETOOLTIPS = "到线上设置运费模板，设置完成后需要重新启动店铺助手";
        /// <summary>
        /// 商品编辑时，不选择消保类别时给出的提示
        /// </summary>
        public const string BATCHHOSTXBNOTNULL = "请选择有商品类别的商品编辑消费者保障信息！";
        /// <summary>
        /// 批量编辑时，给出的提示
        /// </summary>
        public const string BATCHHOSTXBTIPS = "您只能批量编辑同一商品类目下的商品的消费者保障信息！";
        #endregion

        #region 配置Timer 定期任务
        /// <summary>
        /// Echo请求周期
        /// </summary>
        public const int SRV_ECHO_PERIOD = 3600 * 1000; // 1小时
        /// <summary>
        /// 更新关键属性周期
        /// </summary>
        public const int SRV_UPDATE_KEYATT_TIME = 2; // 每天02:00定时更新
        /// <summary>
        /// 更新关键属性周期的检查周期
        /// </summary>
        public const int SRV_UPDATE_KEYATT_PERIOD = 3600; // 1小时
        #endregion

        public const string CLIENT_PROCESS_NAME = "GalveVan";
        /// <summary>
        /// Looked up once at type initialization; if the runtime cannot supply this code page, the
        /// lookup throws and every later access to ApplicationConfig fails with a
        /// TypeInitializationException.
        /// </summary>
        public static readonly Encoding DEFAULT_ENCODING = Encoding.GetEncoding("gb2312");
        #region DB相关
        /// <summary>
        /// Taken from the process working directory on first use of the type, not from the
        /// executable's location, and later changes to the working directory do not move any path
        /// built from it. It must stay above PATH_DB_GLOBAL, PATH_PIC and PATH_LOG: static
        /// initializers run in textual order, and Path.Combine would otherwise receive null and
        /// throw.
        /// </summary>
        public static readonly string SYSTEM_START_DIR = Environment.CurrentDirectory;
        /// <summary>
        /// Writable, but DB_G_CONNECTION_STR is formatted from it only once, at initialization, so
        /// assigning a new path later leaves the connection string on the old file. Example: a
        /// start directory of C:\App gives C:\App\Data\Global\global.
        /// </summary>
        public static string PATH_DB_GLOBAL = Path.Combine(SYSTEM_START_DIR, @"Data\Global\global");
        /// <summary>
        /// Null until SetUserInfo runs, so no user database path exists before a user is set.
        /// </summary>
        public static string PATH_DB_USER;
        public static string DB_G_CONNECTION_STR = string.Format("data source= {0}", PATH_DB_GLOBAL);
        /// <summary>
        /// Like PATH_DB_USER, null until SetUserInfo builds it from the user path.
        /// </summary>
        public static string DB_U_CONNECTION_STR;
        #endregion

        #region 输入判断
        /// <summary>
        /// Accepts the empty string, a lone 0, or one to five digits without a leading zero: 12345
        /// and 0 match, while 012 and 100000 do not. Five digits cap the value at MAX_INT, but 0
        /// still matches, so a lower bound of MIN_INT_1 is not enforced by this pattern alone.
        /// </summary>
        public const string INTEGER_PAT = @"(^[1-9][0-9]{0,4}$)|(^0$)|^$";
        public const int MIN_INT_0 = 0;
        public const int MIN_INT_1 = 1;
        public const int MAX_INT = 99999;
        /// <summary>
        /// Built once from INTEGER_PAT. The anchors sit inside each alternative, so 12a is
        /// rejected. Without RegexOptions.Multiline, $ also matches before a final newline, so
        /// "12\n" is accepted.
        /// </summary>
        public static readonly Regex REGEX_INTEGER = new Regex(INTEGER_PAT);
        /// <summary>
        /// The integer part is 0 or one to six digits without a leading zero, optionally followed
        /// by a dot and up to two decimals, and the empty string also matches. 999999.99 and 12.
        /// match (a dot may have no digits after it); 1.234, 01.5 and .5 do not.
        /// </summary>
        public const string FLOAT_PAT = @"(^(([1-9][0-9]{0,5})|0)(\.[0-9]{0,2})?$)|^$";
        public const double MIN_FLOAT_0 = 0;
        /// <summary>
        /// 0.01 is one step of the two-decimal precision that FLOAT_PAT allows, the smallest such
        /// value above zero.
        /// </summary>
        public const double MIN_FLOAT_1 = 0.01;
        public const double MAX_FLOAT = 999999.99;
        /// <summary>
        /// Built once from FLOAT_PAT and carries the same two-decimal, six-integer-digit shape.
        /// </summary>
        public static readonly Regex REGEX_CURRENCY = new Regex(FLOAT_PAT);
        #endregion

        #region 图片上传浏览框过滤字符串
        /// <summary>
        /// A file-dialog filter layout: each label is followed by its pattern, all joined by '|',
        /// with several patterns inside one entry split by ';'. Six pairs make twelve segments.
        /// Adding an image type means adding both a label and a pattern, or every later pair shifts
        /// by one.
        /// </summary>
        public const string IMAGE_FILE_FILTER = "所有图片|*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tif;*.tiff"
            + "|BMP图片(*.bmp)|*.bmp"
            + "|GIF图片(*.gif)|*.gif"
            + "|JPEG图片(*.jpg)|*.jpg;*.jpeg"
            + "|PNG图片(*.png)|*.png"
            + "|TIF图片(*.tif)|*.tif;*.tiff";
        #endregion

        #region CSV导出导入专用
        public const string CLIENT_CSV_HEAD_STR = "Written by GalveVan";
        /// <summary>
        /// These two names are the first two columns of LORBEFEN_CSV_HEADERS, in the same order.
        /// </summary>
        public const string CLIENT_CSV_COLUMN_HEAD_STR = "商品名称,商品类目";
        #endregion

        #region Server相关配置信息
        // 服务器相关
        public const int SRV_ID_LENGTH = 24; // 服务端ID长度，用于值检查
        /// <summary>
        /// All *_MS values and SRV_REQUEST_TIMEOUT are in milliseconds: the upload lag is 1000, the
        /// download lag 500, and the timeout 30 000, which is 30 seconds.
        /// </summary>
        public const int SRV_UPLOAD_LAG_MS = 1000;
        public const int SRV_DOWNLOAD_LAG_MS = 500;
        public const int SRV_REQUEST_TIMEOUT = 30 * 1000; // 超时30s
        public const int SRV_TIME_GET_DELAY_MS = 100;
        public const int SRV_TIME_GET_SHORT_DELAY_MS = 50;
        public const int SRV_TIME_POST_DELAY_MS = 1000;
        public const int AUTO_RECONNECT_DEALY_MS = 5000;
        public const int MAX_RETRY = 5;
        /// <summary>
        /// Tolerance for comparing doubles. Prices carry at most two decimals under FLOAT_PAT, so
        /// the smallest real difference is 0.01, a hundred times EPS, and a difference below 0.0001
        /// cannot be a price step.
        /// </summary>
        public const double EPS = 0.0001;
        public const int UPLOAD_COUNT = 10;
        public const int PROGRESS_NUM = 50;
        /// <summary>
        /// Eighteen comma-separated names in a fixed order. Because CSV columns are positional,
        /// inserting or reordering one name shifts every column after it. 商品图片 appears at positions
        /// 14 and 18.
        /// </summary>
        public const string LORBEFEN_CSV_HEADERS = "商品名称,商品类目,省,城市,商品价格,商品数量,商品购买限制,商品有效期,运费,发票,保修,新旧程度,商品描述,商品图片,商品属性,商品自定义属性,橱窗推荐,商品图片";
        // 域名
        public const string URL_PREFIX_PASSPORT = @"http://passport.baidu.com";
        /// <summary>
        /// The prefixes repeat hosts that the full endpoint constants below write out again as
        /// separate literals, so changing a prefix does not change those endpoints.
        /// </summary>
        public const string URL_PREFIX_SUCC = @"http://www.baidu.com/";
        public const string URL_PREFIX_PASSPORT_SECURETY = @"https://passport.baidu.com";
        /// <summary>
        /// This prefix and URL_LOGIN_ALLOW_LIST_1 name the same host, so a host change has to touch
        /// both.
        /// </summary>
        public const string URL_PREFIX_PASSPORT_SECURETY_QA = @"https://db-testing-psp01.db01.baidu.com:8443";
        public const string URL_PREFIX_LORBEFEN_BAIDU_COM = @"http://lorbefen.baidu.com";
        public const string URL_PREFIX_AUTO_UPDATE = @"http://zhaoshang.baidu.com/content/file/galvevan";
        public const string URL_PREFIX_IMG_UP = @"http://imgup.lorbefen.baidu.com";
        public const string URL_PREFIX_IMG_DOWN = @"http://img.lorbefen.baidu.com";
        // 功能
        public const string URL_LOGIN = @"http://passport.baidu.com/?login&tpl=cc&tpl_reg=cc&u=http://www.baidu.com/";
        /// <summary>
        /// Same text as URL_PREFIX_SUCC and as the return target in URL_LOGIN's u parameter; these
        /// three are independent literals that agree only by being kept identical.
        /// </summary>
        public const string URL_LOGIN_SUCC = @"http://www.baidu.com/";
        /* 除登录页外，允许打开的登录跳转网站
         * 目前包括安全验证页面、强制手机绑定页面、保护账户安全页面
        */
        public const string URL_LOGIN_ALLOW_LIST_0 = @"https://passport.baidu.com/?login";
        public const string URL_LOGIN_ALLOW_LIST_1 = @"https://db-testing-psp01.db01.baidu.com:8443/?login";
        /// <summary>
        /// Not a page address but a javascript: pseudo-URL text, listed so that this exact string
        /// is part of the white list.
        /// </summary>
        public const string URL_LOGIN_ALLOW_LIST_2 = @"javascript:newverifypic();";
        /// <summary>
        /// Five entries, in the order given. readonly stops reassignment of the field, not of its
        /// elements, so code that writes an element changes the list for every reader.
        /// </summary>
        public static readonly string[] URL_LOGIN_WHITE_LIST =
        {
            URL_LOGIN, URL_LOGIN_SUCC, URL_LOGIN_ALLOW_LIST_0, 
            URL_LOGIN_ALLOW_LIST_1, URL_LOGIN_ALLOW_LIST_2
        };

        /// <summary>
        /// Same text as the main site prefix, and URL_COOKIE_IMG equals URL_PREFIX_IMG_UP; each is
        /// its own literal.
        /// </summary>
        public const string URL_COOKIE = @"http://lorbefen.baidu.com";
        public const string URL_COOKIE_IMG = @"http://imgup.lorbefen.baidu.com";
        public const string URL_VERSION_CONFIG = @"http://lorbefen.baidu.com/assis/0/config"; // 进行配置文件下载
        /// <summary>
        /// The installer path sits under URL_PREFIX_AUTO_UPDATE but is spelled out in full.
        /// </summary>
        public const string URL_AUTO_UPDATE = @"http://zhaoshang.baidu.com/content/file/galvevan/GalveVanUpdateSetup.msi";
        public const string URL_USER_STATUS = @"http://lorbefen.baidu.com/assis/0/privileges"; // 进行卖家权限校验 GET
        public const string URL_PUBLIC_CATEGORY = @"http://lorbefen.baidu.com/assis/0/shopcat"; // 下载店铺目录 GET
        /// <summary>
        /// Takes one positional argument for rootid, while the type value is fixed in the text.
        /// </summary>
        public const string URL_DOWNLOAD_ITEM_CATS = @"http://lorbefen.baidu.com/assis/0/item?type=scat&rootid={0}"; // 获取单个商品的所属目录 GET
        /// <summary>
        /// Like the other POST endpoints here, add, del and move are fixed paths with no
        /// placeholders, unlike the GET templates around them.
        /// </summary>
        public const string URL_ADD_ITEMCAT = @"http://lorbefen.baidu.com/_u/assis/itemcat/add"; // 新建店铺目录 POST
        public const string URL_DEL_ITEMCAT = @"http://lorbefen.baidu.com/_u/assis/itemcat/del"; // 删除店铺目录 POST
        public const string URL_MOV_ITEMCAT = @"http://lorbefen.baidu.com/_u/assis/itemcat/move"; // 修改店铺目录名字 POST
		// 商品分类
        public const string URL_PUBLIC_CLASSES = @"http://lorbefen.baidu.com/assis/0/class?icid={0}"; // 商品分类 GET
        /// <summary>
        /// string.Format inserts {0} without URL encoding, so spaces, &amp; or non-ASCII characters
        /// in the search word reach the query unescaped unless the caller encodes them first.
        /// </summary>
        public const string URL_SEARCH_CLASSES = @"http://lorbefen.baidu.com/assis/0/cse?w={0}"; // 搜索商品分类 GET
		// 商品类目属性
        public const string URL_PUBLIC_ATT = @"http://lorbefen.baidu.com/assis/0/attr?"; // 商品类目属性 GET catid
        // 商品列表
        public const string URL_DOWNLOAD_LIST = @"http://lorbefen.baidu.com/assis/0/itemcat?catid={0}&catpid={1}&off={2}&rn={3}"; // GET
        // on ：在线
        // stock: 橱窗
        // off: 仓库
        public const string URL_DOWNLOAD_ITEM_BASIC = @"http://lorbefen.baidu.com/assis/0/item?rootid={0}&type=basic"; // GET
        /// <summary>
        /// Three positional arguments fill type, off and rn.
        /// </summary>
        public const string URL_DOWNLOAD_ITEM_BASIC_SEQ = @"http://lorbefen.baidu.com/assis/0/itemlist?type={0}&off={1}&rn={2}"; // GET
        public const int LIMIT_DOWNLOAD_ITEM_BASIC = 50;
        public const string URL_DOWNLOAD_ITEM_DESC = @"http://lorbefen.baidu.com/assis/0/item?rootid={0}&type=desc"; // GET
        public const string URL_ADD_ITEM = @"http://lorbefen.baidu.com/_u/assis/item/add"; // POST
        public const string URL_MOD_ITEM = @"http://lorbefen.baidu.com/_u/assis/item/mod"; // POST
        public const string URL_BAT_ON = @"http://lorbefen.baidu.com/_u/assis/item/on"; // POST
        public const string URL_BAT_OFF = @"http://lorbefen.baidu.com/_u/assis/item/off"; // POST
        public const string URL_DEL_ITEM = @"http://lorbefen.baidu.com/_u/assis/item/del"; // POST
        /// <summary>
        /// Posts to the image-upload host rather than the main site, the same host as
        /// URL_PREFIX_IMG_UP and URL_COOKIE_IMG.
        /// </summary>
        public const string URL_UPLOAD_PIC = @"http://imgup.lorbefen.baidu.com/_u/assis/uppic"; // POST
        public const string URL_DOWNLOAD_PIC = @"http://img.lorbefen.baidu.com/image/pic/item"; // GET
        public const string URL_DOWNLOAD_SC_TEMPLATE = @"http://lorbefen.baidu.com/assis/0/sctpl"; // GET
        /// <summary>
        /// One argument fills the version query value.
        /// </summary>
        public const string URL_DOWNLOAD_XB_ICID_LABEL = @"http://lorbefen.baidu.com/assis/0/xb/?version={0}"; // GET
        public const string URL_CMS_HELP = @"http://co.lorbefen.baidu.com/content/help/A1/2009-02-11/144439213576.html";
        public const string URL_MY_LORBEFEN = @"http://lorbefen.baidu.com/my"; // GET 显示个人中心
        /// <summary>
        /// URL_GET_KEYATT and URL_GET_SUBATT differ only in the m value (key versus attr), and each
        /// takes one argument for pid.
        /// </summary>
        public const string URL_GET_KEYATT = @"http://lorbefen.baidu.com/assis/0/sp/0?m=key&pid={0}";
        public const string URL_GET_SUBATT = @"http://lorbefen.baidu.com/assis/0/sp/0?m=attr&pid={0}";
        public const string URL_SET_SCTPL = @"http://lorbefen.baidu.com/user/0/seller/0/sctpl";
        // request头相关
        public const string AUTHOR_STR = @"Basic <BASIC_AUTH_CREDENTIALS>"; // 服务器用户名和密码的base64编码
        // response内容检查
        public const string RESPONSE_MATCH_STR = @"""err"":""ok"",""iid"":""";
        /// <summary>
        /// Quotes are doubled because this is a verbatim string, so the compared text is &lt;script
        /// type="text/javascript"&gt;.
        /// </summary>
        public const string RESPONSE_DEBUG_STR = @"<script type=""text/javascript"">";
        public const int USER_HISTORY_LEN = 5;
        public const int PIC_MAX_COUNT = 4;
        public const int ITEM_NAME_MAXLENGTH = 60;
        public const int PIC_MAX_SIZE = 1024;
        /// <summary>
        /// 512 * 1024 = 524 288 bytes, which is 512 in the k unit that TIP_IMPORT_IMAGE_SIZE
        /// prints.
        /// </summary>
        public const int PIC_MAX_FILE_SIZE = 512 * 1024;
        /// <summary>
        /// Declared as a long literal, so it binds to long-typed parameters without a cast.
        /// </summary>
        public const long PIC_JPG_QUALITY = 90L;
        #endregion
        #region 提示信息
        /// <summary>
        /// TIP_WARN and TIP_INFO hold the same text, so captions built from either look identical.
        /// </summary>
        public const string TIP_WARN = "信息";
        public const string TIP_ERROR = "错误";
        public const string TIP_INFO = "信息";
        public const string TIP_PLEASE_SELECT = "请选择";
        public const string TIP_SINGLE_INSTANCE = "已经有一个“有啊卖家助理”的实例在运行，不能开启新实例！";
        public const string TIP_INIT_FATAL = "初始化失败，可能是操作系统或软件环境原因，请重试！";
        public const string TIP_NOT_SELLER = "登录用户不具有卖家权限";
        public const string TIP_FREEZE = "卖家账号被冻结";
        public const string TIP_GET_SRV_VERSION = "正在获取更新信息，请稍候";
        public const string TIP_CRITICAL_UPDATE = "检测到关键更新，必须升级才能继续使用。点击【确定】开始升级，点击【取消】退出程序。";
        public const string TIP_OPTIONAL_UPDATE = "检测到更新版本，是否立刻升级？";
        public const string TIP_SRV_UNAVAILABLE = "服务暂不可用，请稍候重试！";
        public const string TIP_DOWNLOAD_UPDATER = "正在下载新版本...";
        /// <summary>
        /// Takes two KB values, downloaded and total: Format(TIP_DOWNLOAD_UPDATER_PROCESS, 300,
        /// 1200) gives 已下载 300KB / 1200KB.
        /// </summary>
        public const string TIP_DOWNLOAD_UPDATER_PROCESS = "已下载 {0}KB / {1}KB";
        public const string TIP_DOWNLOAD_UPDATER_NEWEST = "已经是最新版本，无需升级！";
        public const string TIP_DOWNLOAD_UPDATER_CANCEL = "程序升级被取消，程序即将退出，下次启动时会再次自动升级";
        public const string TIP_DOWNLOAD_UPDATER_ERROR = "升级失败，程序即将退出，下次启动时会再次自动升级";
        public const string TIP_IMPORT_IMAGE_CRUPT = "您提交的图片不存在，或格式有误，请重新选择。";
        /// <summary>
        /// {0} and {1} are a width and a height in pixels, in that order.
        /// </summary>
        public const string TIP_IMPORT_IMAGE_DIMENSION = "您提交的图片尺寸超过{0}x{1}像素，请缩小图片尺寸。";
        public const string TIP_IMPORT_IMAGE_SIZE = "您提交的图片大小超过{0}k，请缩小图片大小。";
        public const string TIP_PROGRAM_FATAL = "程序出现致命错误，点击【确定】以退出";
        /// <summary>
        /// The 1~30000 range exists only in this text; no constant in this class carries it.
        /// </summary>
        public const string TIP_ERROR_DESC_LENGTH = @"商品描述的长度范围为1~30000字符";
        public const string TIP_ERROR_NECESSARY_ATTR = @"商品必填属性未填";
        /// <summary>
        /// Three arguments in order: the parent name, the category being deleted, and the name
        /// whose root directory receives the items.
        /// </summary>
        public const string TIP_STR = @"您将要删除“{0}”下的“{1}”。分类下的所有商品，将移动到“{2}”根目录下。删除操作将不可撤销。您确认么？";
        public const string TIP_CANCEL = "放弃";
        public const string TIP_COMPLETE = "完成";
        public const string TIP_DOWNLOAD1 = @"正在为您下载商品，请稍候";
        public const string TIP_DOWNLOAD2 = @"商品下载完成！";
        /// <summary>
        /// {0} is the current position and {1} the total: Format(TIP_DOWNLOAD3, 3, 10) says item 3
        /// of 10. TIP_UPLOAD3 follows the same shape.
        /// </summary>
        public const string TIP_DOWNLOAD3 = @"当前正在为您下载第{0}个商品，共{1}个。";
        public const string TIP_UPLOAD1 = @"正在为您上传商品，请稍候";
        public const string TIP_UPLOAD2 = @"商品上传完成！";
        public const string TIP_UPLOAD3 = @"当前正在为您上传第{0}个商品，共{1}个。";
        /// <summary>
        /// Each sync tip takes one argument appended after its label; TIP_XB_SYNC, TIP_KEYATT_SYNC
        /// and TIP_SUBATT_SYNC put two spaces before it.
        /// </summary>
        public const string TIP_CLASS_SYNC = "正在同步商品类目 {0}";
        public const string TIP_CLASS_SYNC_ERROR = "同步商品分类失败";
        public const string TIP_ATT_SYNC = "正在同步属性 {0}";
        public const string TIP_XB_SYNC = "正在同步消费者保障  {0}";
        public const string TIP_KEYATT_SYNC = "正在同步标准属性  {0}";
        public const string TIP_SUBATT_SYNC = "正在同步子属性  {0}";
        public const string CAPTION_UPDATER = "新版本提示";
        public const string CATEGORY_SAME_LEVEL_ERR = "商品不能同时存在同级目录中！";
        public const string CATEGORY_PARENT_LEVEL_ERR = "商品不能同时存在上级目录中！";
        /// <summary>
        /// The limit of five appears only in this text and in COPY_ERROR1 and MOVE_ERROR1; no
        /// numeric constant here holds it.
        /// </summary>
        public const string CATEGORY_COUNT_LIMIT = "只能选择五个类别！";
        public const string COPY_ERROR = "失败：应该复制到另一个分类下。";
        public const string COPY_ERROR1 = "失败：最多能属于五个分类。";
        public const string COPY_ERROR2 = "失败：目标目录下已经包含该商品。";
        public const string MOVE_ERROR = "失败：应该移动到另一个分类下。";
        public const string MOVE_ERROR1 = "失败：最多能属于五个分类。";
        public const string MOVE_ERROR2 = "失败：目标目录下已经包含该商品。";
        public const string MOVE_ERROR3 = "失败：线上商品不能移动到本地商品。";
        /// <summary>
        /// Each upload summary takes one count: Format(UPLOAD_INFO_CREATE, 7) reads 离线新建的线上商品7项.
        /// </summary>
        public const string UPLOAD_INFO_CREATE = "离线新建的线上商品{0}项";
        public const string UPLOAD_INFO_MODIFY = "离线编辑的线上商品{0}项";
        public const string UPLOAD_INFO_DELETE = "离线删除的线上商品{0}项";
        public const string UPLOAD_INFO_ONLINE = "离线上架的商品{0}项";
        public const string UPLOAD_INFO_OFFLINE = "离线下架的线上商品{0}项";
        public const string UPLOAD_INFO_MODIFY_CAT = "离线修改的线上商品所属分类{0}项";
        public const string DOWNLOAD_RESULT_FAIL_INFO = "下载失败";
        public const string DOWNLOAD_RESULT_SUCCESS_INFO = "下载成功";
        public const string UPLOAD_RESULT_SUCCESS_INFO = "上传成功";
        public const string UPLOAD_RESULT_FAIL_INFO = "上传失败";
        public const string CONNECT_FAIL_INFO = "网络不通,请稍后再试";
        /// <summary>
        /// The text has no subject, so whatever is placed before it completes the sentence.
        /// </summary>
        public const string ATTRIBUTE_ERROR = @"是必填项，请填写完整";
        public const string TIP_SELECT_PATH = "请选择存储位置！";
        public const string TIP_SYNC_XB = @"正在同步类目消保信息";
        #endregion

        #region 用户状态
        /// <summary>
        /// A plain static field that holds 0 until SetUserInfo assigns it, shared by all code in
        /// the process.
        /// </summary>
        public static int USER_STATUS;

        #endregion
        #region 文件路径
        /// <summary>
        /// SYSTEM_START_DIR is declared earlier, so it is already set when this path is combined.
        /// </summary>
        public static readonly string PATH_PIC = Path.Combine(SYSTEM_START_DIR, @"Images");
        public static readonly string PATH_LOG = Path.Combine(SYSTEM_START_DIR, @"LORBEFENLog");
        #endregion
        #region 系统恢复字符串数据
        #region 销售或者仓库类商品复制,不属于分类——————属于分类
        /// <summary>
        /// The undo templates hold several SQL statements joined by '|', and each statement numbers
        /// its own placeholders. Here {0} is the category to restore in the first statement and the
        /// history row id in the second; a single string.Format over the whole text would give both
        /// the same value.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_COPY_FROM_NOCLASS_TO_CLASS =
            "update r_item_localcat set lcid = {0} where item_loc_id= {1} and lcid= {2}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 销售或者仓库类商品复制,属于分类——————不属于分类
        /// <summary>
        /// Removes the item's lcid=0 row, reinserts the link with its original category and deleted
        /// flag, then drops the history entry. The delete comes first so that the reinserted link
        /// does not sit beside the lcid=0 row.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_NOCLASS =
            "delete from r_item_localcat where item_loc_id = {0} and lcid=0"
        + "|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})"
        + "|delete from u_action_history where id={0}";

        #endregion
        #region 销售或者仓库类商品复制,属于分类——————属于分类–存在数据
        /// <summary>
        /// Flags the existing link as deleted instead of removing it; its redo counterpart sets
        /// deleted back to 0, so the pair toggles one flag.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_CLASS_EXISTS =
            "update r_item_localcat set deleted=1 where item_loc_id = {0} and lcid={1}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 销售或者仓库类商品复制,属于分类——————属于分类–不存在数据
        /// <summary>
        /// Here the link did not exist before the copy, so undo deletes the row outright rather
        /// than flagging it.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_CLASS_NOT_EXISTS =
            "delete from r_item_localcat where item_loc_id= {0} and lcid={1}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 销售或者仓库类商品移动,不属于类目——————属于类目
        /// <summary>
        /// Same statements as the no-class-to-class copy undo apart from spacing, so undoing a move
        /// and a copy look alike when the source had no category.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_MOVE_FROM_NOCLASS_TO_CLASS =
             "update r_item_localcat set lcid={0} where item_loc_id={1} and lcid={2}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 销售或者仓库类商品移动，属于类目——————不属于类目
        /// <summary>
        /// The same three-step sequence as the class-to-no-class copy undo.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_MOVE_FROM_CLASS_TO_NOCLASS =
             "delete from r_item_localcat where item_loc_id = {0} and lcid=0"
        + "|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 销售或者仓库类商品移动,属于类目——————属于类目
        /// <summary>
        /// Sets the link's lcid back in one update, then drops the history row.
        /// </summary>
        public const string REVERT_ACTION_SELL_OR_STOCK_MOVE_FROM_CLASS_TO_CLASS =
             "update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 从销售区到仓库区
        /// <summary>
        /// Two t_item statements, each with its own {0}: one resets item_status and one resets
        /// loc_on. Undoing sell-to-stock writes 1 and redoing it writes 3, while the stock-to-sell
        /// pair uses the opposite values. No history row is touched.
        /// </summary>
        public const string REVERT_ACTION_FROM_SELL_TO_STOCK =
            "update t_item set item_status=1 where loc_id={0}"
        + "|update t_item set loc_on={0} where loc_id={1}";
        #endregion
        #region 从仓库区到销售区
        public const string REVERT_ACTION_FROM_STOCK_TO_SELL =
            "update t_item set item_status=3 where loc_id={0}"
        + "|update t_item set loc_on={0} where loc_id={1}";
        #endregion
        #region 类目删除类型
        /// <summary>
        /// Clears the deleted flag on one item–category link, then removes the history entry.
        /// </summary>
        public const string REVERT_ACTION_FROM_CATEGORY_DELETE_ITEM =
            "update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 类目删除类型-特殊，删除的类目是最后的类目
        /// <summary>
        /// Four statements in order: drop the lcid=0 row, reinsert the original link, clear its
        /// deleted flag, then delete the history entry.
        /// </summary>
        public const string REVERT_ACTION_FROM_CATEGORY_DELETE_ITEM_SPECIAL =
            "delete from r_item_localcat where item_loc_id={0} and lcid=0"
        + "|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})"
        + "|update r_item_localcat set deleted=0 where item_loc_id={0} and lcid={1}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 本地商品复制到线上
        /// <summary>
        /// Deletes the copy's category links and its t_item row, then the history entry; the three
        /// statements are split on '|' even though they share one line.
        /// </summary>
        public const string REVERT_ACTION_FROM_LOCAL_COPY_TO_SELL_OR_STOCK =
            "delete from r_item_localcat where item_loc_id={0}|delete from t_item where loc_id={0}|delete from u_action_history where id={0}";
        #endregion
        #region 本地商品移动到线上
        /// <summary>
        /// Puts back the local category link and writes loc_type=0 with item_status=-1; the redo
        /// string replaces these with loc_type=1 and a status supplied by the caller.
        /// </summary>
        public const string REVERT_ACTION_FROM_LOCAL_MOVE_TO_SELL_OR_STOCK =
            "insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})"
        + "|update t_item set loc_type=0,item_status=-1 where loc_id={0}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 本地商品移动到本地
        /// <summary>
        /// One statement with no history cleanup. The redo string for this action has the same
        /// text, so the direction depends only on the arguments passed.
        /// </summary>
        public const string REVERT_ACTION_FROM_LOCAL_MOVE_TO_LOCAL =
            "update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}";
        #endregion
        #region 本地商品直接复制
        /// <summary>
        /// Removes the copied item's links and its row, with no history delete.
        /// </summary>
        public const string REVERT_ACTION_FROM_LOCAL_COPY_TO_LOCAL =
            "delete from r_item_localcat where item_loc_id={0}"
        + "|delete from t_item where loc_id={0}";
        #endregion
        #region 本地商品移动到回收站
        /// <summary>
        /// Sets loc_delete back to 0 and un-deletes one link; in the second statement {0} is the
        /// category and {1} the item.
        /// </summary>
        public const string REVERT_ACTION_FROM_LOCAL_MOVE_TO_RECYCLE =
            "update t_item set loc_delete=0 where loc_id={0}"
        + "|update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}";
        #endregion
        #region 销售区商品移动到回收站
        /// <summary>
        /// Unlike the local recycle undo, this leaves t_item untouched and only restores the link
        /// and the history.
        /// </summary>
        public const string REVERT_ACTION_FROM_SELL_OR_STORE_MOVE_TO_RECYCLE =
            "update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}"
        + "|delete from u_action_history where id={0}";
        #endregion
        #region 直接删除商品
        /// <summary>
        /// Restores only the link named by {1}.
        /// </summary>
        public const string REVERT_ACTION_DELETE_ITME =
            "update t_item set loc_delete=0 where loc_id={0}"
        + "|update r_item_localcat set deleted=0 where item_loc_id ={0} and lcid={1}";
        #endregion
        #endregion
        #region 系统重做的字符串数据

        #region 销售或者仓库类商品复制,不属于分类——————属于分类
        /// <summary>
        /// Redo templates use the same '|' format. This one updates the link and records an ADD
        /// history row with cat_id2 fixed at 0.
        /// </summary>
        public const string RESTORE_ACTION_SELL_OR_STOCK_COPY_FROM_NOCLASS_TO_CLASS =
                    "update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}"
        + "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})"
        + "|update u_action_history set undo=undo+'{0}' where ";
        #endregion
        #region 销售或者仓库类商品复制,属于分类——————不属于分类
        /// <summary>
        /// The second statement deletes every link of the item with a positive lcid, leaving only
        /// rows at lcid 0 or below, and the history records DEL.
        /// </summary>
        public const string RESTORE_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_NOCLASS =
                    "update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}"
        + "|delete from r_item_localcat where item_loc_id = {0} and lcid>0 "
        + "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})";

        #endregion
        #region 销售或者仓库类商品复制,属于分类——————属于分类–存在数据
        /// <summary>
        /// The inverse of the matching undo: sets deleted back to 0 and logs ADD.
        /// </summary>
        public const string RESTORE_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_CLASS_EXISTS =
            "update r_item_localcat set deleted=0 where item_loc_id = {0} and lcid= {1}"
        + "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})";
        #endregion
        #region 销售或者仓库类商品复制,属于分类——————属于分类–不存在数据
        /// <summary>
        /// The insert names only item_loc_id and lcid, so the deleted column is not written by this
        /// statement.
        /// </summary>
        public const string RESTORE_ACTION_SELL_OR_STOCK_COPY_FROM_CLASS_TO_CLASS_NOT_EXISTS =
            "Insert into r_item_localcat(item_loc_id,lcid) values ({0},{1})"
        + "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})";
        #endregion
        #region 销售或者仓库类商品移动,不属于类目——————属于类目
        public const string RESTORE_ACTION_SELL_OR_STOCK_MOVE_FROM_NOCLASS_TO_CLASS =
             "update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid={2}"
        + "| insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})";
        #endregion
        #region 销售或者仓库类商品移动，属于类目——————不属于类目
        public const string RESTORE_ACTION_SELL_OR_STOCK_MOVE_FROM_CLASS_TO_NOCLASS =
             "update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid= {2}"
        + "|delete from r_item_localcat where item_loc_id = {0} and lcid>0"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})";
        #endregion
        #region 销售或者仓库类商品移动,属于类目——————属于类目
        /// <summary>
        /// Writes both a DEL and an ADD history row, one per statement, each with its own two
        /// arguments.
        /// </summary>
        public const string RESTORE_ACTION_SELL_OR_STOCK_MOVE_FROM_CLASS_TO_CLASS =
             "update r_item_localcat set lcid={0} where item_loc_id = {1} and lcid= {2}"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})";
        #endregion
        #region 从销售区到仓库区
        /// <summary>
        /// A single statement that sets item_status=3 and loc_on together and writes no history
        /// row.
        /// </summary>
        public const string RESTORE_ACTION_FROM_SELL_TO_STOCK =
            "update t_item set item_status=3,loc_on={0} where loc_id={1}";
        #endregion
        #region 从仓库区到销售区
        public const string RESTORE_ACTION_FROM_STOCK_TO_SELL =
            "update t_item set item_status=1 ,loc_on={0} where loc_id={1}";
        #endregion
        #region 类目删除类型(这里的Special是隐藏的特殊类目和我们定义的特殊类目，都需要特殊处理)
        /// <summary>
        /// Flags the link as deleted and logs DEL.
        /// </summary>
        public const string RESTORE_ACTION_FROM_CATEGORY_DELETE_ITEM =
            "update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})";
        #endregion
        #region 类目删除类型-特殊，删除的类目是最后的类目
        /// <summary>
        /// Deletes all of the item's links, then inserts a single one for {1}.
        /// </summary>
        public const string RESTORE_ACTION_FROM_CATEGORY_DELETE_ITEM_SPECIAL =
            "delete from r_item_localcat where item_loc_id={0}"
        + "|insert into r_item_localcat(item_loc_id,lcid) values({0},{1})"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})";
            #endregion
        #region 本地商品复制到线上
        /// <summary>
        /// The whole statement text is the caller's single argument: string.Format("{0}", sql)
        /// returns sql unchanged.
        /// </summary>
        public const string RESTORE_ACTION_FROM_LOCAL_COPY_TO_SELL_OR_STOCK =
                                    "{0}";
        #endregion
        #region 本地商品移动到线上
        /// <summary>
        /// In the second statement, {0} is the new item_status and {1} the loc_id.
        /// </summary>
        public const string RESTORE_ACTION_FROM_LOCAL_MOVE_TO_SELL_OR_STOCK =
                      "delete from r_item_localcat where item_loc_id={0} and lcid={1}"
        + "|update t_item set loc_type=1,item_status={0} where loc_id={1}"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('ADD',{0},0,{1})";
        #endregion
        #region 本地商品移动到本地
        public const string RESTORE_ACTION_FROM_LOCAL_MOVE_TO_LOCAL =
                      "update r_item_localcat set lcid= {0} where item_loc_id= {1} and lcid= {2}";
        #endregion
        #region 本地商品直接复制
        /// <summary>
        /// The same pass-through form as RESTORE_ACTION_FROM_LOCAL_COPY_TO_SELL_OR_STOCK.
        /// </summary>
        public const string RESTORE_ACTION_FROM_LOCAL_COPY_TO_LOCAL =
                                              "{0}";
        #endregion
        #region 本地商品移动到回收站
        /// <summary>
        /// Mirrors the local recycle undo, with loc_delete and deleted both set to 1.
        /// </summary>
        public const string RESTORE_ACTION_FROM_LOCAL_MOVE_TO_RECYCLE =
                      "update t_item set loc_delete=1 where loc_id={0}"
        + "|update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}";
        #endregion
        #region 销售区商品移动到回收站(现在正式版采用） 回收站商品移动不应该直接操作数据库，而应该从undo数据恢复
        public const string RESTORE_ACTION_FROM_SELL_OR_STORE_MOVE_TO_RECYCLE =
                      "update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}"
        + "|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})";
        #endregion
        #region 直接删除商品
        /// <summary>
        /// The second statement has no lcid filter, so every link of the item is flagged, while the
        /// matching undo restores only one.
        /// </summary>
        public const string RESTORE_ACTION_DELETE_ITME =
                      "update t_item set loc_delete=1 where loc_id={0}"
        + "|update r_item_localcat set deleted=1 where item_loc_id ={0}";
        #endregion

        #endregion
        #region 委托定义
        /// <summary>
        /// Nested in ApplicationConfig, so other code refers to them as
        /// ApplicationConfig.CompletedEventHandler and ApplicationConfig.ProgressHandler; the first
        /// carries no data, the second one int.
        /// </summary>
        public delegate void CompletedEventHandler();
        public delegate void ProgressHandler(int progress);
        #endregion

        #region 通用设置
        /// <summary>
        /// 商品是否出现在栏位显示的数量
        /// </summary>
        public const int PAGE_COUNT = 10;

        /// <summary>
        /// 设置用户名和目录
        /// 各种local类的文件在正常情况下一定有用户名
        /// </summary>
        /// <param name="username"></param>
        /// <param name="sid"></param>
        /// <param name="userstatus"></param>
        public static void SetUserInfo(string username, string sid, int userstatus)
        {
            // Each call overwrites all four shared fields, so every reader sees the user from the
            // most recent call.
            ApplicationConfig.USER_NAME = username;
            ApplicationConfig.USER_STATUS = userstatus;
            ApplicationConfig.PATH_DB_USER = Path.Combine(SYSTEM_START_DIR, @"Data\Users\" + username);
            // Has to follow the path line because it formats the new PATH_DB_USER; in the other
            // order it would use the previous user's path, or null on the first call, which gives
            // "data source= " with no path.
            ApplicationConfig.DB_U_CONNECTION_STR = string.Format("data source= {0}", ApplicationConfig.PATH_DB_USER);
        }
        #endregion
        #region 测试相关
        // 用户相关的信息
        public static string USER_NAME;
        #endregion
    }
}
