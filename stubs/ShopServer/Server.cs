// Stand-in for the shop server, which cannot be had. The code calls it under several host names
// (shop.example, shop-service.example, market.example, assistant.example, assistant-api.example,
// imgup.shop.example, img.shop.example); this one HttpListener program answers for all of them.
// Callers reach it through the default-proxy setting, so Request.Url.Host is the named host.
// State lives in memory, seeded from a JSON data file (shop.json beside the program).
// Start: mono ShopServer.exe [PORT] [datafile]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ShopServer
{
    public class Server
    {
        public const int DEFAULT_PORT = 18080;

        // UserStatus bits (GalveVan.Logic.User.UserStatus).
        private const int SELLER_FREEZE = 1 << 2;
        private const int CANNOT_PUB = 1 << 3;
        private const int ITEM_ILLEGAL = 7;

        private static readonly string[] ITEM_TEXT_FIELDS = { "item_pid", "icid", "item_name", "item_province",
            "item_city", "item_img0_id", "item_img1_id", "item_img2_id", "item_img3_id", "vt_item_shipping_cost",
            "vt_item_attr", "vt_item_custom_attr", "scid", "vr_item_desc" };
        private static readonly string[] ITEM_INT_FIELDS = { "item_price", "item_count", "item_buy_count",
            "item_period", "item_has_invoice", "item_has_warranty", "item_quality", "item_xb" };

        private readonly int port;
        private readonly object sync = new object();
        private HttpListener listener;
        private Thread thread;

        private JObject seller;
        private string version;
        private string uiEnable;
        private JArray shopcats;
        private Dictionary<string, string> shopcatParent = new Dictionary<string, string>();
        private JObject classRoot;
        private Dictionary<string, JObject> classes = new Dictionary<string, JObject>();
        private List<string> classOrder = new List<string>();
        private Dictionary<string, string> classParent = new Dictionary<string, string>();
        private JObject sp;
        private JArray sctpls;
        private List<JObject> items = new List<JObject>();
        private Dictionary<string, byte[]> pictures = new Dictionary<string, byte[]>();

        public Server(int port, string dataFile)
        {
            this.port = port;
            if (string.IsNullOrEmpty(dataFile))
            {
                // Beside the program: its folder, not a test runner's shadow copy of the assembly.
                dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shop.json");
            }
            JObject data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
            seller = data["seller"] as JObject;
            version = (string)data["version"];
            uiEnable = (string)data["ui_enable"];
            shopcats = (JArray)data["shopcats"];
            foreach (JObject l1 in shopcats)
            {
                shopcatParent[(string)l1["category_id"]] = "0";
                foreach (JObject l2 in (JArray)l1["children"])
                {
                    shopcatParent[(string)l2["category_id"]] = (string)l1["category_id"];
                }
            }
            classRoot = (JObject)data["classes"];
            IndexClass(classRoot, null);
            sp = (JObject)data["sp"];
            sctpls = (JArray)data["sctpls"];
            foreach (JProperty pic in ((JObject)data["pictures"]).Properties())
            {
                pictures[pic.Name] = Convert.FromBase64String((string)pic.Value);
            }
            foreach (JObject item in (JArray)data["items"])
            {
                items.Add(item);
            }
        }

        private void IndexClass(JObject node, string parent)
        {
            string icid = (string)node["icid"];
            classes[icid] = node;
            classOrder.Add(icid);
            if (parent != null)
            {
                classParent[icid] = parent;
            }
            if (node["children"] == null)
            {
                node["children"] = new JArray();
            }
            foreach (JObject child in (JArray)node["children"])
            {
                IndexClass(child, icid);
            }
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            thread = new Thread(new ThreadStart(Loop));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
            thread.Join(5000);
        }

        private void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    lock (sync)
                    {
                        Handle(ctx);
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(ctx, 500, "text/plain", e.ToString());
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            string route = req.Url.Host + req.Url.AbsolutePath.TrimEnd('/');
            NameValueCollection q = HttpUtility.ParseQueryString(req.Url.Query, Encoding.UTF8);
            bool post = req.HttpMethod == "POST";

            if (!post && route.StartsWith("img.shop.example/image/pic/item/") && route.EndsWith(".jpg"))
            {
                string pid = route.Substring("img.shop.example/image/pic/item/".Length);
                pid = pid.Substring(0, pid.Length - 4);
                if (pictures.ContainsKey(pid))
                {
                    Reply(ctx, 200, "image/jpeg", pictures[pid]);
                }
                else
                {
                    Reply(ctx, Err("not_exist"));
                }
                return;
            }

            // Public data needs no signed-in seller; everything else does.
            switch (post ? "" : route)
            {
                case "shop.example/assis/0/class": Reply(ctx, GetClass(q["icid"])); return;
                case "shop.example/assis/0/cse": Reply(ctx, SearchClasses(q["w"])); return;
                case "shop.example/assis/0/attr": Reply(ctx, GetAttr(q["catid"])); return;
                case "assistant.example/assis/0/xb": Reply(ctx, GetXb(q["version"])); return;
                case "assistant-api.example/assis/0/sp/0": Reply(ctx, GetStdAttr(q["m"], q["pid"])); return;
                case "shop-service.example/assis/0/config":
                    Reply(ctx, Ok(new JObject(new JProperty("version", version), new JProperty("Ui_enable", uiEnable))));
                    return;
            }

            string err = SellerError(post);
            if (err != null)
            {
                Reply(ctx, post && route.StartsWith("shop.example/_u/assis/item/on") ? BatchResp(err, null) : Err(err));
                return;
            }

            if (!post)
            {
                switch (route)
                {
                    case "shop.example/assis/0/privileges": Reply(ctx, Ok(GetSeller())); return;
                    case "market.example/assis/0/shopcat": Reply(ctx, Ok(GetShopCats())); return;
                    case "assistant.example/assis/0/sctpl": Reply(ctx, Ok(GetSctpls())); return;
                    case "shop.example/assis/0/item": Reply(ctx, GetItem(q["type"], q["rootid"])); return;
                    case "shop-service.example/assis/0/itemcat":
                        Reply(ctx, GetItemCat(q["catid"], q["off"], q["rn"]));
                        return;
                    case "shop-service.example/assis/0/itemlist":
                        Reply(ctx, GetItemList(q["type"], q["off"], q["rn"]));
                        return;
                }
                Reply(ctx, 404, "text/plain", "no such page: " + route);
                return;
            }

            byte[] body = ReadBody(req);
            if (route == "imgup.shop.example/_u/assis/uppic")
            {
                UploadPictures(ctx, body);
                return;
            }
            NameValueCollection f = ParseForm(req.ContentEncoding.GetString(body));
            switch (route)
            {
                case "shop.example/_u/assis/item/add": Reply(ctx, CommitItem(null, f, q["on"])); return;
                case "shop.example/_u/assis/item/mod": Reply(ctx, CommitItem(f["item_rootid"], f, null)); return;
                case "shop.example/_u/assis/item/del": Reply(ctx, DeleteItems(f["item_rootid"])); return;
                case "shop.example/_u/assis/item/on": Reply(ctx, ItemsOn(f["item_rootid"])); return;
                case "shop.example/_u/assis/item/off": Reply(ctx, ItemsOff(f["item_rootid"])); return;
                case "shop.example/_u/assis/itemcat/add": Reply(ctx, ItemCat("add", f["category_id"], f["item_rootid"])); return;
                case "shop.example/_u/assis/itemcat/del": Reply(ctx, ItemCat("del", f["category_id"], f["item_rootid"])); return;
                case "shop.example/_u/assis/itemcat/move": Reply(ctx, ItemCat("move", f["category_id"], f["item_rootid"])); return;
            }
            Reply(ctx, 404, "text/plain", "no such page: " + route);
        }

        private string SellerError(bool post)
        {
            if (seller == null)
            {
                return "login";
            }
            int status = (int)seller["status"];
            if (post && (status & SELLER_FREEZE) != 0)
            {
                return "forbid";
            }
            if (post && (status & 3) == 0)
            {
                return "nopower";
            }
            return null;
        }

        #region replies

        private static JObject Ok(JToken result)
        {
            return new JObject(new JProperty("err", "ok"), new JProperty("result", result));
        }

        private static JObject Err(string err)
        {
            return new JObject(new JProperty("err", err));
        }

        private static JObject CommitResp(string err, string iid, string errDesc)
        {
            JObject o = Err(err);
            if (iid != null)
            {
                o["iid"] = iid;
            }
            if (errDesc != null)
            {
                o["err_desc"] = errDesc;
            }
            return o;
        }

        private static JObject BatchResp(string err, string reason)
        {
            JObject o = Err(err);
            o["param"] = new JObject(new JProperty("reason", reason));
            return o;
        }

        private static void Reply(HttpListenerContext ctx, JObject json)
        {
            Reply(ctx, 200, "application/json; charset=utf-8", json.ToString(Formatting.None));
        }

        private static void Reply(HttpListenerContext ctx, int status, string type, string text)
        {
            Reply(ctx, status, type, Encoding.UTF8.GetBytes(text));
        }

        private static void Reply(HttpListenerContext ctx, int status, string type, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.OutputStream.Close();
        }

        private static byte[] ReadBody(HttpListenerRequest req)
        {
            MemoryStream ms = new MemoryStream();
            byte[] buf = new byte[8192];
            int n;
            while ((n = req.InputStream.Read(buf, 0, buf.Length)) > 0)
            {
                ms.Write(buf, 0, n);
            }
            return ms.ToArray();
        }

        // Form bodies: some fields come percent-encoded (UTF-8), others raw.
        private static NameValueCollection ParseForm(string body)
        {
            NameValueCollection f = new NameValueCollection();
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    f[pair.Substring(0, eq)] = HttpUtility.UrlDecode(pair.Substring(eq + 1), Encoding.UTF8);
                }
            }
            return f;
        }

        // Names go out HTML-encoded: only the markup characters, Chinese text stays as it is.
        private static string Html(string s)
        {
            if (s == null)
            {
                return null;
            }
            return s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        private static int Now()
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        #endregion

        #region seller, shop categories, shipping templates, classes

        private JObject GetSeller()
        {
            JObject u = new JObject();
            foreach (string key in new string[] { "name", "sid", "status", "xb_balance", "xb_status", "shop_type_id" })
            {
                u[key] = seller[key];
            }
            return u;
        }

        private JObject GetShopCats()
        {
            JArray list = new JArray();
            foreach (JObject l1 in shopcats)
            {
                JObject c1 = ShopCatNode(l1, "0");
                JArray children = new JArray();
                foreach (JObject l2 in (JArray)l1["children"])
                {
                    children.Add(ShopCatNode(l2, (string)l1["category_id"]));
                }
                c1["has_child"] = children.Count > 0 ? "1" : "0";
                c1["category_child_list"] = children;
                list.Add(c1);
            }
            return new JObject(new JProperty("shopcats", list));
        }

        private static JObject ShopCatNode(JObject cat, string pid)
        {
            JObject c = new JObject();
            c["category_id"] = cat["category_id"];
            c["category_name"] = Html((string)cat["category_name"]);
            c["category_img_id"] = cat["category_img_id"] ?? "0";
            c["category_pid"] = pid;
            return c;
        }

        private JObject GetSctpls()
        {
            JArray list = new JArray();
            foreach (JObject t in sctpls)
            {
                list.Add(new JObject(new JProperty("scid", t["scid"]), new JProperty("sc_name", Html((string)t["sc_name"])),
                    new JProperty("sc_status", Html((string)t["sc_status"]))));
            }
            return new JObject(new JProperty("sctpls", list));
        }

        private static JObject ClassNode(JObject node, bool withLeaf)
        {
            JObject c = new JObject();
            c["icid"] = node["icid"];
            c["version"] = node["version"];
            c["name"] = Html((string)node["name"]);
            c["class_vir_type"] = node["class_vir_type"] ?? 0;
            if (withLeaf)
            {
                c["leaf"] = ((JArray)node["children"]).Count == 0 ? 1 : 0;
            }
            return c;
        }

        private JObject GetClass(string icid)
        {
            if (icid == null || !classes.ContainsKey(icid))
            {
                return Err("arg");
            }
            JObject node = classes[icid];
            JArray children = new JArray();
            foreach (JObject child in (JArray)node["children"])
            {
                children.Add(ClassNode(child, true));
            }
            return Ok(new JObject(new JProperty("parent", ClassNode(node, false)), new JProperty("children", children)));
        }

        // Every class whose name holds the words, with its path from level 1 down to it.
        private JObject SearchClasses(string words)
        {
            if (string.IsNullOrEmpty(words))
            {
                return Err("arg");
            }
            JArray list = new JArray();
            foreach (string icid in classOrder)
            {
                JObject node = classes[icid];
                if (icid == "0" || ((string)node["name"]).IndexOf(words) < 0)
                {
                    continue;
                }
                JArray path = new JArray();
                for (string id = icid; id != "0"; id = classParent[id])
                {
                    path.Insert(0, new JObject(new JProperty("id", id), new JProperty("name", (string)classes[id]["name"])));
                }
                list.Add(new JObject(new JProperty("num", (list.Count + 1).ToString()),
                    new JProperty("isLeaf", ((JArray)node["children"]).Count == 0 ? "1" : "0"), new JProperty("data", path)));
            }
            return Ok(new JObject(new JProperty("list", list)));
        }

        // Consumer-protection masks as "icid_mask" pairs; the md5 of the pairs is their version.
        private JObject GetXb(string localVersion)
        {
            JArray pairs = new JArray();
            StringBuilder all = new StringBuilder();
            foreach (string icid in classOrder)
            {
                int xb = classes[icid]["xb"] == null ? 0 : (int)classes[icid]["xb"];
                if (xb != 0)
                {
                    pairs.Add(icid + "_" + xb);
                    all.Append(icid + "_" + xb + ",");
                }
            }
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(all.ToString()));
            string md5 = BitConverter.ToString(hash).Replace("-", "").ToLower();
            if (md5 == localVersion)
            {
                return Err("update2date");
            }
            return Ok(new JObject(new JProperty("md5", md5), new JProperty("pairs", pairs)));
        }

        // m=key: a class's standard (key) attributes; m=attr: the sale and standard attributes of one key node.
        private JObject GetStdAttr(string m, string pid)
        {
            if (m == "key" && pid != null && classes.ContainsKey(pid))
            {
                JToken std = classes[pid]["std"];
                if (std == null)
                {
                    std = new JObject(new JProperty("custom", new JArray()), new JProperty("cats", new JArray()));
                }
                return Ok(std);
            }
            if (m == "attr" && pid != null && sp[pid] != null)
            {
                return Ok(sp[pid]);
            }
            return Err("arg");
        }

        // A plain class's attributes: its level1 names.
        private JObject GetAttr(string icid)
        {
            if (icid == null || !classes.ContainsKey(icid))
            {
                return Err("arg");
            }
            JObject attr = classes[icid]["attr"] as JObject;
            JToken level1 = attr == null ? new JArray() : attr["level1"];
            return Ok(new JObject(new JProperty("icid", icid), new JProperty("level1", level1)));
        }

        #endregion

        #region items

        private JObject FindItem(string rootid)
        {
            foreach (JObject item in items)
            {
                if ((string)item["item_rootid"] == rootid)
                {
                    return item;
                }
            }
            return null;
        }

        private List<JObject> FindItems(string rootids)
        {
            List<JObject> found = new List<JObject>();
            foreach (string rootid in (rootids ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject item = FindItem(rootid);
                if (item == null)
                {
                    return null;
                }
                found.Add(item);
            }
            return found;
        }

        private JObject ItemBasic(JObject item)
        {
            JObject o = (JObject)item.DeepClone();
            o.Remove("vr_item_desc");
            o.Remove("cats");
            o["item_name"] = Html((string)item["item_name"]);
            o["vt_item_custom_attr"] = Html((string)item["vt_item_custom_attr"]);
            o["item_has_shopcat"] = ((JArray)item["cats"]).Count > 0 ? 1 : 0;
            return o;
        }

        private JObject GetItem(string type, string rootid)
        {
            if (string.IsNullOrEmpty(rootid))
            {
                return Err("arg");
            }
            if (type == "basic")
            {
                JArray list = new JArray();
                foreach (string id in rootid.Split(','))
                {
                    JObject item = FindItem(id);
                    if (item != null)
                    {
                        list.Add(ItemBasic(item));
                    }
                }
                return Ok(new JObject(new JProperty("list", list)));
            }
            JObject one = FindItem(rootid);
            if (one == null)
            {
                return Err("not_exist");
            }
            if (type == "desc")
            {
                return Ok(new JObject(new JProperty("item_rootid", rootid), new JProperty("_desc_id", one["_desc_id"]),
                    new JProperty("vr_item_desc", one["vr_item_desc"])));
            }
            if (type == "scat")
            {
                JArray cats = new JArray();
                foreach (JToken cat in (JArray)one["cats"])
                {
                    cats.Add(new JObject(new JProperty("shop_cat_pid", shopcatParent[(string)cat]), new JProperty("shop_cat_id", cat)));
                }
                return Ok(new JObject(new JProperty("cats", cats)));
            }
            return Err("arg");
        }

        private static JObject Page(List<string> ids, string catid, string off, string rn)
        {
            int o, n;
            if (!int.TryParse(off, out o) || !int.TryParse(rn, out n) || o < 0 || n <= 0 || n > 50)
            {
                return Err("arg");
            }
            JArray page = new JArray();
            for (int i = o; i < ids.Count && i < o + n; i++)
            {
                page.Add(ids[i]);
            }
            return Ok(new JObject(new JProperty("catid", catid), new JProperty("tn", ids.Count), new JProperty("rootid", page)));
        }

        private JObject GetItemCat(string catid, string off, string rn)
        {
            if (catid == null || !shopcatParent.ContainsKey(catid))
            {
                return Err("arg");
            }
            List<string> ids = new List<string>();
            foreach (JObject item in items)
            {
                foreach (JToken cat in (JArray)item["cats"])
                {
                    if ((string)cat == catid)
                    {
                        ids.Add((string)item["item_rootid"]);
                    }
                }
            }
            return Page(ids, catid, off, rn);
        }

        // all: every item not illegal; on: those online; ill: the illegal ones.
        private JObject GetItemList(string type, string off, string rn)
        {
            if (type != "all" && type != "on" && type != "ill")
            {
                return Err("arg");
            }
            List<string> ids = new List<string>();
            foreach (JObject item in items)
            {
                bool illegal = (int)item["item_status"] == ITEM_ILLEGAL;
                if ((type == "ill" && illegal) || (type == "all" && !illegal)
                    || (type == "on" && !illegal && (int)item["item_is_online"] == 1))
                {
                    ids.Add((string)item["item_rootid"]);
                }
            }
            return Page(ids, "0", off, rn);
        }

        // add (rootid null) and mod: the form holds the whole item.
        private JObject CommitItem(string rootid, NameValueCollection f, string on)
        {
            JObject item = null;
            if (rootid != null)
            {
                item = FindItem(rootid);
                if (item == null)
                {
                    return CommitResp("fake", null, "not_exist");
                }
            }
            string name = f["item_name"];
            string icid = f["icid"];
            if (string.IsNullOrEmpty(name) || icid == null || !classes.ContainsKey(icid)
                || ((JArray)classes[icid]["children"]).Count > 0)
            {
                return CommitResp("input", null, string.IsNullOrEmpty(name) ? "item_name" : "icid");
            }
            for (int i = 0; i < 4; i++)
            {
                string pic = f["item_img" + i + "_id"];
                if (!string.IsNullOrEmpty(pic) && pic != "0" && !pictures.ContainsKey(pic))
                {
                    return CommitResp("input", null, "item_img" + i + "_id");
                }
            }
            foreach (JObject other in items)
            {
                if (other != item && (string)other["item_name"] == name)
                {
                    return CommitResp("dup", null, null);
                }
            }
            int[] numbers = new int[ITEM_INT_FIELDS.Length];
            for (int i = 0; i < ITEM_INT_FIELDS.Length; i++)
            {
                if (!int.TryParse(f[ITEM_INT_FIELDS[i]], out numbers[i]))
                {
                    return CommitResp("input", null, ITEM_INT_FIELDS[i]);
                }
            }
            int online = (on ?? f["item_is_online"]) == "1" ? 1 : 0;
            if (online == 1 && ((int)seller["status"] & CANNOT_PUB) != 0)
            {
                return CommitResp("cannot_pub", null, null);
            }

            int now = Now();
            if (item == null)
            {
                rootid = NewId();
                item = new JObject();
                item["iid"] = rootid;
                item["item_rootid"] = rootid;
                item["sid"] = seller["sid"];
                item["item_creat_time"] = now;
                item["item_start_time"] = 0;
                item["item_end_time"] = 0;
                item["item_illegal_reason"] = 0;
                item["item_status"] = 0;
                item["item_is_online"] = 0;
                item["cats"] = new JArray();
                items.Add(item);
            }
            if ((string)item["vr_item_desc"] != f["vr_item_desc"] || item["_desc_id"] == null)
            {
                item["_desc_id"] = NewId();
            }
            foreach (string key in ITEM_TEXT_FIELDS)
            {
                item[key] = f[key] ?? "";
            }
            for (int i = 0; i < ITEM_INT_FIELDS.Length; i++)
            {
                item[ITEM_INT_FIELDS[i]] = numbers[i];
            }
            item["item_vir_type"] = classes[icid]["class_vir_type"] ?? 0;
            item["item_modify_time"] = now;
            SetOnline(item, online, now);
            return CommitResp("ok", rootid, null);
        }

        private static void SetOnline(JObject item, int online, int now)
        {
            if (online == 1 && (int)item["item_is_online"] == 0)
            {
                item["item_start_time"] = now;
                item["item_end_time"] = now + (int)item["item_period"] * 86400;
            }
            item["item_is_online"] = online;
        }

        private JObject DeleteItems(string rootids)
        {
            List<JObject> found = FindItems(rootids);
            if (found == null || found.Count == 0)
            {
                return CommitResp("fake", null, "not_exist");
            }
            foreach (JObject item in found)
            {
                items.Remove(item);
            }
            return CommitResp("ok", null, null);
        }

        // The whole batch goes on shelf, or none of it with the reason of the first item refused.
        private JObject ItemsOn(string rootids)
        {
            List<JObject> found = FindItems(rootids);
            if (found == null)
            {
                return BatchResp("arg", "not_exist");
            }
            if (found.Count == 0)
            {
                return BatchResp("arg", "zero_count");
            }
            if (((int)seller["status"] & CANNOT_PUB) != 0)
            {
                return BatchResp("arg", "cannot_pub");
            }
            foreach (JObject item in found)
            {
                string reason = null;
                if ((int)item["item_status"] == ITEM_ILLEGAL)
                {
                    reason = "illegal";
                }
                else if ((int)item["item_count"] <= 0)
                {
                    reason = "zero_count";
                }
                else if ((int)item["item_is_online"] == 1)
                {
                    reason = "already_online";
                }
                else if (!classes.ContainsKey((string)item["icid"]))
                {
                    reason = "tooold";
                }
                if (reason != null)
                {
                    return BatchResp("arg", reason);
                }
            }
            int now = Now();
            foreach (JObject item in found)
            {
                SetOnline(item, 1, now);
            }
            return BatchResp("ok", null);
        }

        private JObject ItemsOff(string rootids)
        {
            List<JObject> found = FindItems(rootids);
            if (found == null || found.Count == 0)
            {
                return CommitResp("fake", null, "not_exist");
            }
            foreach (JObject item in found)
            {
                SetOnline(item, 0, 0);
            }
            return CommitResp("ok", null, null);
        }

        // add: the items join the shop category; del: they leave it; move: it becomes their only one.
        private JObject ItemCat(string action, string catid, string rootids)
        {
            List<JObject> found = FindItems(rootids);
            if (found == null || found.Count == 0 || catid == null || !shopcatParent.ContainsKey(catid))
            {
                return CommitResp("fake", null, null);
            }
            foreach (JObject item in found)
            {
                JArray cats = (JArray)item["cats"];
                JToken had = null;
                foreach (JToken cat in cats)
                {
                    if ((string)cat == catid)
                    {
                        had = cat;
                    }
                }
                if (action == "move")
                {
                    cats.RemoveAll();
                    cats.Add(catid);
                }
                else if (action == "add" && had == null)
                {
                    cats.Add(catid);
                }
                else if (action == "del" && had != null)
                {
                    cats.Remove(had);
                }
            }
            return CommitResp("ok", null, null);
        }

        #endregion

        #region pictures

        // Each file of the multipart body becomes a picture; the reply redirects to a URL whose
        // query is err=ok&iid=id1,id2 (the form ItemManager.UploadPictures reads).
        private void UploadPictures(HttpListenerContext ctx, byte[] body)
        {
            string type = ctx.Request.ContentType ?? "";
            int b = type.IndexOf("boundary=");
            List<string> ids = new List<string>();
            if (b >= 0)
            {
                Encoding latin1 = Encoding.GetEncoding(28591);
                string boundary = "--" + type.Substring(b + 9).Trim('"');
                foreach (string part in latin1.GetString(body).Split(new string[] { boundary }, StringSplitOptions.None))
                {
                    int head = part.IndexOf("\r\n\r\n");
                    if (head < 0 || part.Substring(0, head).IndexOf("filename=", StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        continue;
                    }
                    string data = part.Substring(head + 4);
                    if (data.EndsWith("\r\n"))
                    {
                        data = data.Substring(0, data.Length - 2);
                    }
                    if (data.Length == 0)
                    {
                        continue;
                    }
                    string id = NewId();
                    pictures[id] = latin1.GetBytes(data);
                    ids.Add(id);
                }
            }
            if (ids.Count == 0)
            {
                Reply(ctx, Err("input"));
                return;
            }
            string url = "http://imgup.shop.example/_u/assis/uppic/ret?err=ok&iid=" + string.Join(",", ids.ToArray());
            ctx.Response.RedirectLocation = url;
            Reply(ctx, 302, "text/plain", url);
        }

        #endregion

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_PORT;
            Server server = new Server(port, args.Length > 1 ? args[1] : null);
            server.Start();
            Console.WriteLine("ShopServer (stand-in for the shop server) on http://*:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
