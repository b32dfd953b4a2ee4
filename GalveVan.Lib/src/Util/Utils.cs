/*
 * Static helpers shared across the program. Server replies are wrapped and unwrapped with
 * JsonExSerializer, and each deserialize call overwrites a static LastSrvErr with the reply's
 * error code. Those codes can then be turned into Chinese user messages or tested against
 * HttpRetCode names. A second group validates numeric WinForms text boxes: a KeyPress handler
 * snapshots the text and selection, and a TextChanged handler rolls back to that snapshot and
 * shows a balloon tip when the new text is rejected, so both must be wired to the same control.
 * The rest are parsing, cloning, quoting, paging, path and encoding helpers, plus AddValueForBind,
 * a sortable display/value pair.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using GalveVan.Config;
using JsonExSerializer;

namespace GalveVan.Lib.Util
{
    /// <summary>
    /// 统一错误码
    /// </summary>
    enum HttpRetCode
    {
        /// <summary>
        /// The member names are what matter, not the numbers: the IsHttpRet* methods compare the
        /// server's code string with Enum.GetName, so renaming a member changes which reply string
        /// it matches.
        /// </summary>
        ok = 0,
        login = 1,
        limit = 2,
        dup = 3,
        expires = 4,
        arg = 5,
        busy = 6,
        timeout = 7,
        other = 8
    }

    public class Utils
    {
        /// <summary>
        /// Holds the err field of the most recent reply parsed by any DeserializeXxx method, or
        /// "PARSE_ERR" when parsing failed. Every call overwrites it, so read it right after the
        /// call whose outcome you need.
        /// </summary>
        private static string lastSrvErr = string.Empty;

        /// <summary>
        /// Read-only for callers. The value is only as fresh as the last deserialize call, and
        /// SerializeSrvResp does not touch it.
        /// </summary>
        public static string LastSrvErr
        {
            get
            {
                return lastSrvErr;
            }
        }

        public static void ResetEnvironmentDirectory()
        {
            // Changes the current directory for the whole process, so every later relative path on
            // any thread resolves against the start directory.
            Environment.CurrentDirectory = ApplicationConfig.SYSTEM_START_DIR;
        }

        /// <summary>
        /// Wraps inst as the result field of a SrvResp&lt;T&gt; envelope and serializes the
        /// envelope, so the text has the same shape the deserializers expect.
        /// </summary>
        public static string SerializeSrvResp<T>(T inst) where T : new()
        {
            SrvResp<T> resp = new SrvResp<T>();
            resp.result = inst;
            string respStr = null;
            try
            {
                Serializer ser = new Serializer(typeof(SrvResp<T>));
                respStr = ser.Serialize(resp);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : SerializeSrvResp<T>(T inst) Fail   Err:{1}",
                    MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            // Null when serialization threw. The failure is only logged, and LastSrvErr is left as
            // it was.
            return respStr;
        }

        public static T DeserializeSrvResp<T>(Stream stream) where T : class, new()
        {
            // Stays null if the serializer throws or yields something that is not a SrvResp<T>.
            // Both cases end in the PARSE_ERR branch below.
            SrvResp<T> resp = null;
            try
            {
                Serializer ser = new Serializer(typeof(SrvResp<T>));
                resp = ser.Deserialize(stream) as SrvResp<T>;
            }
            catch (Exception ex)
            {
                lastSrvErr = "PARSE_ERR";
                log.ErrorFormat("{0} : DeserializeSrvResp<T>(Stream stream) Fail Err:{1}",
                    MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            // A failed parse returns default(T), which is null because T is a class, and records
            // PARSE_ERR. A successful parse may still return a null result, so check LastSrvErr
            // rather than the return value to tell the two apart.
            if (resp == null)
            {
                lastSrvErr = "PARSE_ERR";
                return default(T);
            }
            // On success the server's own err string, for example "ok" or "dup", becomes
            // LastSrvErr, and the caller gets only the unwrapped result.
            lastSrvErr = resp.err;
            return resp.result;
        }

        /// <summary>
        /// Same envelope handling as the Stream overload, but parses from text already read into
        /// memory.
        /// </summary>
        public static T DeserializeSrvResp<T>(string str) where T : class, new()
        {
            SrvResp<T> resp = null;
            try
            {
                Serializer ser = new Serializer(typeof(SrvResp<T>));
                resp = ser.Deserialize(str) as SrvResp<T>;
            }
            catch (Exception ex)
            {
                lastSrvErr = "PARSE_ERR";
                log.ErrorFormat("{0} : DeserializeSrvResp<T>(string str) Fail    Err:{1}",
                    MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            if (resp == null)
            {
                lastSrvErr = "PARSE_ERR";
                return default(T);
            }
            lastSrvErr = resp.err;
            return resp.result;
        }

        /// <summary>
        /// Unlike the generic deserializers, this one never returns null, so callers can read
        /// resp.err directly.
        /// </summary>
        public static SrvBatchOnResp DeserializeRawResp(string str)
        {
            SrvBatchOnResp resp = null;
            try
            {
                Serializer ser = new Serializer(typeof(SrvBatchOnResp));
                resp = ser.Deserialize(str) as SrvBatchOnResp;
            }
            catch (Exception ex)
            {
                lastSrvErr = "PARSE_ERR";
                log.ErrorFormat("{0} : " + ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
            if (resp == null)
            {
                // On failure a blank response carrying err = "PARSE_ERR" is returned, and the raw
                // text is logged at debug level for diagnosis.
                resp = new SrvBatchOnResp();
                resp.err = "PARSE_ERR";
                log.DebugFormat("DeserializeRawResp:{0}", str);
            }
            lastSrvErr = resp.err;
            return resp;
        }

        /// <summary>
        /// Same never-null contract as DeserializeRawResp, for SrvCommitResp replies.
        /// </summary>
        public static SrvCommitResp DeserializeCommitSrvResp(string inStr)
        {
            SrvCommitResp resp = null;
            try
            {
                Serializer ser = new Serializer(typeof(SrvCommitResp));
                resp = ser.Deserialize(inStr) as SrvCommitResp;
            }
            catch (Exception ex)
            {
                lastSrvErr = "PARSE_ERR";
                log.ErrorFormat("{0} : " + ex.Message, MethodInfo.GetCurrentMethod().Name);
            }
            if (resp == null)
            {
                resp = new SrvCommitResp();
                resp.err = "PARSE_ERR";
                log.DebugFormat("DeserializeCommitSrvResp:{0}", inStr);
            }
            lastSrvErr = resp.err;
            return resp;
        }

        /// <summary>
        /// Maps a server err code to a user message by exact, case-sensitive match. Any unlisted
        /// code falls through to the generic message set above, including busy, timeout and arg
        /// from HttpRetCode; a null code also reaches default.
        /// </summary>
        public static string GetHttpRetInfo(string instr)
        {
            string str = "未知错误，可能是线上线下数据不一致，如果无法解决，请尝试同步店铺";

            switch (instr)
            {
                case "ok":
                    str = "成功";
                    break;
                case "dup":
                    str = "商品名重复";
                    break;
                case "limit":
                    str = "商品数量达到上限";
                    break;
                case "antispam":
                    str = "您提交的内容包含敏感词汇，请检查后重新提交";
                    break;
                case "maintain":
                    str = "系统正忙，请您稍后再试";
                    break;
                // The codes maintain, inter and unknow all produce the same "system busy" text.
                case "inter":
                    str = "系统正忙，请您稍后再试";
                    break;
                case "unknow":
                    str = "系统正忙，请您稍后再试";
                    break;
                case "expires":
                    str = "数据已经过期";
                    break;
                case "forbid":
                    str = "很抱歉，您没有权限进行此操作。";
                    break;
                case "nopower":
                    str = "你当前使用的用户无权限执行操作";
                    break;
                case "login":
                    str = "您需要登录后才能继续刚才的操作";
                    break;
                case "input":
                    str = "商品格式不符合规范";
                    break;
                case "icid":
                    str = "未选择商品分类";
                    break;
                case "attr":
                    str = "商品属性不完整";
                    break;
                case "cannot_pub":
                    str = "用户尚无发布商品的权限";
                    break;
                case "item_or_category_not_exist":
                    str = "商品或所选店铺分类不存在";
                    break;
                case "upload_pic_fail":
                    str = "上传图片时发生错误";
                    break;
                case "PARSE_ERR":
                    str = "无法解析服务器返回内容，可能是线上线下数据不一致，如果无法解决，请尝试同步店铺";
                    break;
                case "price":
                    str = "您提交的标准商品价格不合理，请修改后再上传";
                    break;
                case "std_limit":
                    str = "发布同一型号的标准商品次数达到上限";
                    break;
                default:
                    break;
            }

            return str;
        }

        public static string GetBatchOnErrRetInfo(SrvBatchOnResp resp)
        {
            string str = "未知错误，可能是线上线下数据不一致，如果无法解决，请尝试同步店铺";
            if (resp == null) { return str; }
            // The detailed reason in param.reason is consulted only when err is "arg". Every other
            // err, matched or not, returns the generic message.
            if (resp.err == "arg")
            {
                switch (resp.param.reason)
                {
                    case "not_exist":
                        str = "商品不存在";
                        break;
                    case "tooold":
                        str = "商品类目已过期";
                        break;
                    case "illegal":
                        str = "违规商品";
                        break;
                    case "zero_count":
                        str = "请至少包含一个商品";
                        break;
                    case "already_online":
                        str = "该商品已经在架上";
                        break;
                    case "cannot_pub":
                        str = "用户尚无发布商品的权限";
                        break;
                    case "PARSE_ERR":
                        str = "无法解析服务器返回内容，可能是线上线下数据不一致，如果无法解决，请尝试同步店铺";
                        break;
                    case "price":
                        str = "您提交的标准商品价格不合理，请修改后再上传";
                        break;
                    case "std_limit":
                        str = "发布同一型号的标准商品次数达到上限";
                        break;
                    default:
                        break;
                }
            }
            return str;
        }

        /// <summary>
        /// 判断http调用是否OK
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetOK(string rc)
        {
            // Plain case-sensitive string equality with the enum name, so "ok" passes and "OK" or
            // null do not.
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.ok) == rc;
        }

        /// <summary>
        /// 判断http调用是否commit时产品重复错误
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetDUP(string rc)
        {
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.dup) == rc;
        }

        /// <summary>
        /// 判断http调用是否系统忙
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetBUSY(string rc)
        {
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.busy) == rc;
        }

        /// <summary>
        /// 判断http调用是否需要重新登录
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetLOGIN(string rc)
        {
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.login) == rc;
        }

        /// <summary>
        /// 判断http调用是否达到安全上限
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetLIMIT(string rc)
        {
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.limit) == rc;
        }

        /// <summary>
        /// 判断http调用是否commit时产品数据过期
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        public static bool IsHttpRetEXPIRES(string rc)
        {
            return Enum.GetName(typeof(HttpRetCode), HttpRetCode.expires) == rc;
        }

        #region 用户输入验证相关

        /// <summary>
        /// There is a single snapshot slot, shared by every TextBox and ComboBox that uses these
        /// helpers. Backing up one control overwrites the snapshot of any other; a control whose
        /// snapshot was overwritten is restored empty, as one never backed up.
        /// </summary>
        private static Control lastTextBox = null;
        /// <summary>
        /// Text and selection of the control named in lastTextBox, taken just before its latest key
        /// press.
        /// </summary>
        private static string lastTextBoxContent = null;
        private static int lastTextBoxSelectionStart = 0;
        private static int lastTextBoxSelectionLength = 0;
        /// <summary>
        /// At most one balloon tip exists at a time. BalloonTip disposes the previous one before
        /// building the next.
        /// </summary>
        private static ToolTip m_tooltip = null;

        /// <summary>
        /// 备份textbox信息
        /// </summary>
        /// <param name="textBox"></param>
        private static void BackupTextBox(TextBox textBox)
        {
            lastTextBox = textBox;
            lastTextBoxContent = textBox.Text;
            lastTextBoxSelectionStart = textBox.SelectionStart;
            lastTextBoxSelectionLength = textBox.SelectionLength;
        }

        /// <summary>
        /// 恢复textbox信息
        /// </summary>
        /// <param name="textBox"></param>
        private static void RestoreTextbox(TextBox textBox)
        {
            // Text comes back only if this control owns the snapshot. The selection values are
            // applied in either case, even when they came from another control.
            textBox.Text = textBox == lastTextBox ? lastTextBoxContent : null;
            // The selection is set after Text because assigning Text moves the caret. Assigning
            // Text may also raise TextChanged again, so the validating handler runs once more on
            // the restored value.
            textBox.SelectionStart = lastTextBoxSelectionStart;
            textBox.SelectionLength = lastTextBoxSelectionLength;
        }

        /// <summary>
        /// 备份ComboBox信息
        /// </summary>
        /// <param name="comboBox"></param>
        public static void BackupComboBoxText(ComboBox comboBox)
        {
            // The ComboBox shares the TextBox snapshot fields; lastTextBox is typed Control so
            // that either kind can own it.
            lastTextBox = comboBox;
            lastTextBoxContent = comboBox.Text;
            lastTextBoxSelectionStart = comboBox.SelectionStart;
            lastTextBoxSelectionLength = comboBox.SelectionLength;
        }

        /// <summary>
        /// 恢复ComboBox信息
        /// </summary>
        /// <param name="comboBox"></param>
        public static void RestoreComboBoxText(ComboBox comboBox)
        {
            // Same ownership rule as RestoreTextbox: a combo box that is not the snapshot owner is
            // cleared.
            comboBox.Text = comboBox == lastTextBox ? lastTextBoxContent : null;
            comboBox.SelectionStart = lastTextBoxSelectionStart;
            comboBox.SelectionLength = lastTextBoxSelectionLength;
        }

        /// <summary>
        /// 当文本框出现按键事件时的主要处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void TextBoxKeyPress(Object sender, KeyPressEventArgs e)
        {
            // KeyPress is raised before the typed character changes Text, so the snapshot holds
            // the pre-edit value that the TextChanged handlers roll back to.
            TextBox textBox = sender as TextBox;
            if (textBox == null) { return; }

            //保存用户输入的数据，用来恢复
            BackupTextBox(textBox);
        }

        /// <summary>
        /// 当文本框出现文本改变事件时的主要处理程序,用于保证用户输入为货币格式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="allowZero"></param>
        public static void FloatTextBoxTextChanged(Object sender, EventArgs e, bool allowZero)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            // The text is invalid when it does not match REGEX_CURRENCY. A rejected edit is
            // rolled back to the snapshot and the balloon tip is shown.
            bool invalid = !ApplicationConfig.REGEX_CURRENCY.IsMatch(textBox.Text);
            // When zero is not allowed, only the exact text "0.00" is rejected here. Other
            // spellings of zero pass or fail on the regex alone.
            if (!allowZero && !invalid && textBox.Text == "0.00") { invalid = true; }
            //如果发现不符合格式,需要恢复选项
            if (invalid)
            {
                RestoreTextbox(textBox);
            }

            // The tip text depends only on allowZero. The message ending in _0 is used when zero
            // is permitted, the one ending in _1 otherwise.
            string tip = ApplicationConfig.TIP_ERROR_FLOAT_FORMAT_1;
            if (allowZero)
            {
                tip = ApplicationConfig.TIP_ERROR_FLOAT_FORMAT_0;
            }
            // Passing invalid as the show flag means a tip appears only on rejection; a valid edit
            // leaves any earlier tip as it is.
            BalloonTip(invalid, textBox, tip);
        }

        /// <summary>
        /// 当文本框出现文本改变事件时的主要处理程序,用于保证用户输入为正整数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="allowZero"></param>
        public static void IntegerTextBoxTextChanged(Object sender, EventArgs e, bool allowZero)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) { return; }

            // Same rule as the currency handler: invalid means the text failed REGEX_INTEGER and will
            // be rolled back.
            bool invalid = !ApplicationConfig.REGEX_INTEGER.IsMatch(textBox.Text);
            // As in the currency handler, only the literal "0" counts as zero. For example, "00"
            // is judged by REGEX_INTEGER alone.
            if (!allowZero && !invalid && textBox.Text == "0") { invalid = true; }
            //如果发现不符合格式,需要恢复选项
            if (invalid)
            {
                RestoreTextbox(textBox);
            }

            string tip = ApplicationConfig.TIP_ERROR_INT_FORMAT_1;
            if (allowZero)
            {
                tip = ApplicationConfig.TIP_ERROR_INT_FORMAT_0;
            }
            BalloonTip(invalid, textBox, tip);
        }

        /// <summary>
        /// Disposes the shared tip and clears the field, so the next BalloonTip starts from a fresh
        /// ToolTip. Calling it when no tip exists does nothing.
        /// </summary>
        public static void ReleaseBalloonTip()
        {
            if (m_tooltip != null)
            {
                m_tooltip.Dispose();
                m_tooltip = null;
            }
        }

        /// <summary>
        /// 显示气泡提示信息
        /// </summary>
        /// <param name="show"></param>
        /// <param name="textbox"></param>
        /// <param name="msg"></param>
        public static void BalloonTip(bool show, TextBox textbox, string msg)
        {
            // With show false nothing happens, and a tip already on screen is left until it times
            // out or is released.
            if (show)
            {
                ReleaseBalloonTip();

                m_tooltip = new ToolTip();
                m_tooltip.ShowAlways = false;
                m_tooltip.IsBalloon = true;
                m_tooltip.ToolTipIcon = ToolTipIcon.Info;
                m_tooltip.ToolTipTitle = "信息";
                m_tooltip.InitialDelay = 0;
                m_tooltip.ReshowDelay = 0;

                // SetToolTip also attaches msg as the control's hover text for as long as this
                // ToolTip lives.
                m_tooltip.SetToolTip(textbox, msg);
                // The balloon is anchored at half the width and 80% of the height for 2000 ms. For
                // a 120×20 box that is point (60, 16).
                m_tooltip.Show(msg, textbox, textbox.Width / 2, (int)(textbox.Height * 0.8), 2000);
            }
        }

        /// <summary>
        /// 链接字符串
        /// </summary>
        /// <param name="strs"></param>
        /// <returns></returns>
        public static string ImplodeString(List<string> strs)
        {
            // Each item is followed by ", " and the final two characters are cut off. For example,
            // ["a","b"] builds "a, b, " and returns "a, b". An empty list returns "" because the
            // length check skips the Remove.
            string str = string.Empty;
            foreach (string s in strs)
            {
                str += string.Format("{0}, ", s);
            }

            if (str.Length >= 2)
            {
                str = str.Remove(str.Length - 2);
            }
            return str;
        }

        #endregion

        #region 工具类

        /// <summary>
        /// Declared in the tools region but used by every logging call in the class, including the
        /// serialization helpers above.
        /// </summary>
        private static log4net.ILog log = log4net.LogManager.GetLogger("SellerAssistant.HttpHelper");

        /// <summary>
        /// 字符串转Byte
        /// </summary>
        /// <param name="b"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static bool IsByte(string b, ref byte output)
        {
            try
            {
                // Surrounding spaces are trimmed first, so " 12 " gives 12. Out-of-range text such
                // as "300", non-numeric text or null lands in the catch, which logs and returns
                // false while leaving output unchanged.
                output = byte.Parse(b.Trim());
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : " + ex.Message, MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }

        public static bool IsInteger(string integer, ref int output)
        {
            try
            {
                // Same contract as IsByte for the int range. Parsing uses the current culture's
                // rules.
                output = int.Parse(integer.Trim());
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : " + ex.Message, MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }

        public static bool IsDouble(string number, ref double output)
        {
            try
            {
                // Same contract as IsByte. The decimal separator follows the current culture, so
                // "1.5" and "1,5" are read differently depending on locale.
                output = double.Parse(number.Trim());
                return true;
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : " + ex.Message, MethodInfo.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Makes a deep copy by serializing the whole object graph with BinaryFormatter and reading
        /// it back. Every object in the graph must be serializable, or Serialize throws to the
        /// caller. The result is an object and must be cast.
        /// </summary>
        public static object CloneObject(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // The Clone streaming state lets serialization callbacks in the copied types know
                // the round trip is a copy.
                BinaryFormatter formatter = new BinaryFormatter(null
                        , new StreamingContext(StreamingContextStates.Clone));
                formatter.Serialize(ms, obj);
                // Rewinds to the start. Without this, Deserialize would begin reading at the end
                // of the just-written data.
                ms.Seek(0, SeekOrigin.Begin);
                return formatter.Deserialize(ms);
            }
        }

        public static string ToSQLString(string str)
        {
            // Wraps the text in single quotes and doubles any quote inside. For example, it's
            // becomes 'it''s', and null becomes '' because concatenating null adds nothing.
            return "'" + (str == null ? null : str.Replace("'", "''")) + "'";
        }

        public static string ToSQLString(int integer)
        {
            // Integers go in unquoted, using the current culture's ToString.
            return integer.ToString();
        }

        public static int GetCurrentTime()
        {
            return 2008;
        }

        /// <summary>
        /// 得到stream中的字符串
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static string DumpStream(Stream stream)
        {
            // Reads to the end as UTF-8, the encoding of the server's replies.
            return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }

        /// <summary>
        /// 转换字符串防止和平台数据发生冲突
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string ConvertString(string content)
        {
            //字符串含"," 会引起解析错误
            //简单处理 将","转为值为28 的字符, 还原时反过来处理
            // Commas become the character with value 28 and RevertString turns them back. The
            // round trip is exact only if the content held no value-28 character to begin with.
            char dest = (char)28;

            return content.Replace(',', dest);
        }

        public static string RevertString(string content)
        {
            //字符串含"," 会引起解析错误
            //简单处理 将值为28 的字符转为",", 还原时反过来处理
            char src = (char)28;

            // Inverse of ConvertString. For example, "a,b" converted and then reverted gives "a,b"
            // again.
            return content.Replace(src, ',');
        }

        /// <summary>
        /// 得到页码数量,没有条目时为0页
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static int GetPageCount(int itemCount, int pageSize)
        {
            // Ceiling division with special cases. For example, 0 items gives 0 pages, 10 items of
            // size 10 gives 1, and 25 of size 10 gives 2 remainder 5, so 3.
            int pageCount = 1;
            if (itemCount == 0)
            {
                pageCount = 0;
            }
            else if (itemCount <= pageSize)
            {
                pageCount = 1;
            }
            else if (itemCount % pageSize == 0)
            {
                pageCount = itemCount / pageSize;
            }
            else
            {
                pageCount = (itemCount / pageSize) + 1;
            }
            return pageCount;
        }

        /// <summary>
        /// 得到日志文件路径（格式统一 保证上传以及清理日志能使用）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetFilePathForSynchronizationLog(string type)
        {
            // The file name is type(yyyyMMddHHmmss).csv under PATH_LOG. Two calls with the same
            // type within one second get the same path. The folder is created when missing.
            Directory.CreateDirectory(ApplicationConfig.PATH_LOG);
            return ApplicationConfig.PATH_LOG + @"\" + type + "(" + DateTime.Now.ToString("yyyyMMddHHmmss") + ").csv";
        }

        /// <summary>
        /// 获取网络错误提示
        /// </summary>
        /// <param name="err"></param>
        /// <returns></returns>
        public static string GetNetErrorInfo(string err)
        {
            // Matching ignores case through ToLower, so "LOGIN" and "login" give the same message.
            // Every other code gets the generic failure text.
            switch (err.ToLower())
            {
                case "login":
                    return "连接服务器失败，您之前所有的操作已经被保存，请重新登录继续操作";
                case "nopower":
                    return "您没有权限";
                case "maintain":
                    return "系统维护中，请稍后再试";
                default:
                    return "出现未知错误，导致连接服务器失败";
            }
        }

        public static string GetKey(string keyinfo)
        {
            string keyWord = keyinfo;
            // Drops everything from the last space onward. For example, "red shoe 12" gives "red
            // shoe", "abc " gives "abc", and text with no space comes back unchanged.
            int pos = keyinfo.LastIndexOf(@" ");
            if (pos >= 0)
            {
                keyWord = keyinfo.Substring(0, pos);
            }

            return keyWord;
        }

        public static int GetStringLengthOfDefaultEncoding(string str)
        {
            // Counts bytes in ApplicationConfig.DEFAULT_ENCODING, not characters, so the result
            // depends on that encoding and can exceed str.Length.
            return ApplicationConfig.DEFAULT_ENCODING.GetBytes(str).Length;
        }

        #endregion
    }

    /// <summary>
    /// 用于在下拉列表框或多文本编辑控件中添加可排序内容
    /// </summary>
    public class AddValueForBind : IComparable<AddValueForBind>
    {
        /// <summary>
        /// Exactly one of str_Value and l_Value is set by each constructor; the other keeps its
        /// default of null or 0.
        /// </summary>
        private string m_Display;
        private string str_Value;
        private long l_Value;

        /// <summary>
        /// Built this way, Value reads 0 and sorting is by the string.
        /// </summary>
        public AddValueForBind(string Display, string Value)
        {
            m_Display = Display;
            str_Value = Value;
        }

        /// <summary>
        /// Built this way, ValueStr is null and sorting falls back to the long.
        /// </summary>
        public AddValueForBind(string Display, long Value)
        {
            m_Display = Display;
            l_Value = Value;
        }

        public string Display
        {
            get { return m_Display; }
        }

        public long Value
        {
            get { return l_Value; }
        }

        public string ValueStr
        {
            get { return str_Value; }
        }

        #region IComparable<AddValueForBind> 成员

        public int CompareTo(AddValueForBind other)
        {
            // Sorting is by ValueStr using culture-aware string comparison, or by Value when
            // both were made with the long constructor.
            if (this.ValueStr == null && other.ValueStr == null)
            {
                // Reached only when both items were built with the long constructor, giving
                // numeric order. For example, 2 sorts before 10.
                return this.Value.CompareTo(other.Value);
            }
            // The string path uses culture-aware ordering, where null sorts before any string, so
            // an item built with a long sorts ahead of every item built with a string.
            return string.Compare(this.ValueStr, other.ValueStr);
        }

        #endregion
    }
}
