/*
 * Wraps the shop server's item endpoints as static calls. Item lists, descriptions and categories
 * are fetched by GET, and the JSON replies are mapped onto local Item and ItemDescription objects.
 * Adds, edits, deletes, category changes and on/off switches are posted as form data. Publishing
 * runs through CommitItemToServer, which checks the user's CANNOT_PUB flag, the category id and
 * the attributes, then posts only if SyncUploadPictures reports 4, saving the local item just
 * before the post. Picture uploads come back as a query-like string that is rewritten into JSON
 * before it is read, and failures show up as null or as a reply whose err holds a short code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Drawing;

using log4net;
using GalveVan.Config;
using GalveVan.Lib.Http;
using GalveVan.Lib.Picture;
using GalveVan.Lib.Util;
using GalveVan.Logic.Common;
using GalveVan.Logic.StdAttributes;
using GalveVan.Logic.Attributes;

namespace GalveVan.Logic.Items
{
	public class ItemManager
	{
        /// <summary>
        /// Shared logger, used here only to record which GET reply came back null, together with
        /// Utils.LastSrvErr.
        /// </summary>
        private static ILog log = LogManager.GetLogger("GalveVan.Logic.Items.ItemManager");

        /// <summary>
        /// Fetches basic data for up to 50 items in one GET, joining the root ids with commas; for
        /// example {"7","9"} becomes rootid=7,9. A null or empty array and an unreadable reply both
        /// give null, while more than 50 ids throw before any request is made. The result follows
        /// the order of the reply's list, not the order of the input.
        /// </summary>
        public static Item[] GetItemBasicFromServer(string[] rootid)
        {
            if (rootid == null || rootid.Length == 0)
            {
                return null;
            }
            
            if (rootid.Length > 50)
            {
                throw new Exception("Exceed LIMIT_DOWNLOAD_ITEM_BASIC");
            }

            StringBuilder parames = new StringBuilder();
            for (int i = 0; i < rootid.Length; i++)
            {
                parames.Append(rootid[i]);
                if (i != rootid.Length-1)
				{
                    parames.Append(",");
				}
			}

            string url = string.Format("http://shop.example/assis/0/item?rootid={0}&type=basic", parames.ToString());
            // A null reply is treated as failure, and the logged reason is taken from
            // Utils.LastSrvErr.
            ItemListJson itemListJson = HttpHelper.Instance.GetRequest<ItemListJson>(url);
            if (itemListJson == null)
            {
                log.DebugFormat("itemListJson == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }

            return GetItemArray(itemListJson);
        }
        
        /// <summary>
        /// Fetches one item's description by root id and copies the root id, description id and
        /// text into an ItemDescription. A null or empty id or an unreadable reply gives null.
        /// </summary>
        public static ItemDescription GetItemDescFromServer(string rootid)
        {
            if (rootid == null || rootid.Length == 0)
            {
                return null;
            }
		
            string url = string.Format("http://shop.example/assis/0/item?rootid={0}&type=desc", rootid);
            ItemDescJson itemDescJson = HttpHelper.Instance.GetRequest<ItemDescJson>(url);
            if (itemDescJson == null)
            {
                log.DebugFormat("itemDescJson == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }

            return GetDescription(itemDescJson);
        }
        
        /// <summary>
        /// Returns the category reply for one item as it arrives, without mapping it onto local
        /// types. A null or empty id or a failed request gives null.
        /// </summary>
        public static ItemCatsJson GetCategories(string rootid)
        {
            if (rootid == null || rootid.Length == 0)
            {
                return null;
            }

            string url = string.Format("http://shop.example/assis/0/item?type=scat&rootid={0}", rootid);
            ItemCatsJson itemCatsJson = HttpHelper.Instance.GetRequest<ItemCatsJson>(url);
            if (itemCatsJson == null)
            {
                log.DebugFormat("itemCatsJson == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }

            return itemCatsJson;
        }
        
        /// <summary>
        /// Maps each entry of the reply list onto an Item through GetItem, keeping the list's
        /// order; an empty list gives an empty array.
        /// </summary>
        private static Items.Item[] GetItemArray(ItemListJson itemListJson)
        {
            Items.Item[] items = new Items.Item[itemListJson.list.Count];
            for (int i = 0; i < itemListJson.list.Count; i++)
            {
                items[i] = GetItem(itemListJson.list[i]);
            }

            return items;
        }
        
        /// <summary>
        /// Builds a local Item from one JSON entry. Ids and strings are wrapped in ID and VarChar,
        /// numeric flags are cast to byte, and the four image ids fill a fixed four-slot array. The
        /// server status and the online flag are folded into a single local ItemStatus.
        /// </summary>
        private static Items.Item GetItem(ItemJson itemJson)
        {
            Item item = new Item();

			item.iid = new ID(itemJson.iid);
			item.Pid = new ID(itemJson.item_pid);
			item.sid = new ID(itemJson.sid);
			// The name and the custom attributes are HTML-decoded here so the local copy holds
			// decoded text; GetPostString URL-encodes them when they are posted back.
			item.item_name = new VarChar(HttpUtility.HtmlDecode(itemJson.item_name));
			item.icid = new ID(itemJson.icid);
			item.item_province = new VarChar(itemJson.item_province);
			item.item_city = new VarChar(itemJson.item_city);
			item.item_price = itemJson.item_price;
			item.item_count = itemJson.item_count;
			item.item_buy_count = itemJson.item_buy_count;
			item.item_period = itemJson.item_period;
			item.vt_item_shipping_cost = new VarChar(itemJson.vt_item_shipping_cost);
			item.item_has_invoice = (byte)itemJson.item_has_invoice;
			item.item_has_warranty = (byte)itemJson.item_has_warranty;
			item.item_quality = itemJson.item_quality;
			item.item_desc_id = new VarChar(itemJson._desc_id);

            // Always four slots, because GetPostString reads them back by index 0 to 3 as
            // item_img0_id to item_img3_id.
            item.item_img_id = new ID[4];
            item.item_img_id[0] = new ID(itemJson.item_img0_id);
            item.item_img_id[1] = new ID(itemJson.item_img1_id);
            item.item_img_id[2] = new ID(itemJson.item_img2_id);
            item.item_img_id[3] = new ID(itemJson.item_img3_id);

			item.vt_item_attr = new VarChar(itemJson.vt_item_attr);
			item.vt_item_custom_attr = new VarChar(HttpUtility.HtmlDecode(itemJson.vt_item_custom_attr));
			item.item_rootid = new ID(itemJson.item_rootid);
			item.item_create_time = itemJson.item_creat_time;
			item.item_modify_time = itemJson.item_modify_time;
			item.item_start_time = itemJson.item_start_time;
            item.item_end_time = 0; //for compatible
			item.item_illegal_reason = itemJson.item_illegal_reason;
			item.item_is_online = (byte)itemJson.item_is_online;
			item.item_vir_type = itemJson.item_vir_type;
			item.item_has_shopcat = (byte)itemJson.item_has_shopcat;

            // An illegal server status wins over the online flag, so such an item is Illegal
            // whatever item_is_online says. Otherwise the online flag alone picks Selling or
            // Stock, which means an Excess item that is online ends up both Selling and marked as
            // recommended.
            if (itemJson.item_status == (int)ItemServerStatus.Illegal)
            {
                item.item_status = ItemStatus.Illegal;
            }
            else
            {
                //待售商品
                if (itemJson.item_status == (int)ItemServerStatus.Excess)
                {
                    // GetPostString sends this flag back as _is_recommend.
                    item.loc_is_recommand = 1;
                }

                if (itemJson.item_is_online == (int)ItemServerOnlineState.On)
                {
                    item.item_status = ItemStatus.Selling;
                }
                else
                {
                    item.item_status = ItemStatus.Stock;
                }
            }
			
			item.scid = new ID(itemJson.scid);
			item.xb = itemJson.item_xb;

            return item;
        }
        
        /// <summary>
        /// Copies the three description fields across without any decoding.
        /// </summary>
        private static ItemDescription GetDescription(ItemDescJson itemDescJson)
        {
			ItemDescription des = new ItemDescription();
			des.Rootid = itemDescJson.item_rootid;
			des.DescID = itemDescJson._desc_id;
			des.Description = itemDescJson.vr_item_desc;
			return des;
		}

        /// <summary>
        /// Serializes a local Item into the form body for add and modify posts, as key=value pairs
        /// joined with &amp;. Only the name, custom attributes, description and shipping cost are
        /// URL-encoded; every other value goes in as its ToString text, except scid, which uses its
        /// Value.
        /// </summary>
        private static string GetPostString(Item item)
		{
			StringBuilder builder = new StringBuilder();
			
			builder.Append("item_pid=" + item.Pid.ToString() + "&");
			builder.Append("icid=" + item.icid.ToString() + "&");
			builder.Append("item_name=" + HttpUtility.UrlEncode(item.item_name.ToString()) + "&");
			builder.Append("item_quality=" + item.item_quality.ToString() + "&");
			builder.Append("vt_item_attr=" + item.vt_item_attr.ToString() + "&");
			builder.Append("vt_item_custom_attr=" + HttpUtility.UrlEncode(item.vt_item_custom_attr.ToString()) + "&");
			builder.Append("_is_autosend=" + item.loc_is_autosend.ToString() + "&");
			builder.Append("vr_item_desc=" + HttpUtility.UrlEncode(item.item_desc.ToString()) + "&");
			builder.Append("item_img0_id=" + item.item_img_id[0].ToString() + "&");
            builder.Append("item_img1_id=" + item.item_img_id[1].ToString() + "&");
            builder.Append("item_img2_id=" + item.item_img_id[2].ToString() + "&");
            builder.Append("item_img3_id=" + item.item_img_id[3].ToString() + "&");
			builder.Append("item_count=" + item.item_count.ToString() + "&");
			builder.Append("item_price=" + item.item_price.ToString() + "&");
			builder.Append("vt_item_shipping_cost=" + HttpUtility.UrlEncode(item.vt_item_shipping_cost.ToString()) + "&");
			builder.Append("scid=" + item.scid.Value + "&");
			// The shop category id and parent id are always sent empty; category membership is
			// changed through the separate itemcat posts further down.
			builder.Append("shop_cat_id=&");
			builder.Append("shop_cat_pid=&");
			builder.Append("item_province=" + item.item_province.ToString() + "&");
			builder.Append("item_city=" + item.item_city.ToString() + "&");
			builder.Append("item_has_invoice=" + item.item_has_invoice.ToString() + "&");
			builder.Append("item_has_warranty=" + item.item_has_warranty.ToString() + "&");
			builder.Append("item_period=" + item.item_period.ToString() + "&");
			// The online flag is derived from status, not read from item_is_online: an item in
			// Stock or Illegal status is posted with item_is_online=0.
			builder.Append("item_is_online=" + (item.item_status == Items.ItemStatus.Selling ? "1" : "0") + "&");
            builder.Append("_is_recommend=" + item.loc_is_recommand.ToString() + "&");
			builder.Append("item_buy_count=" + item.item_buy_count.ToString() + "&");
			builder.Append("item_rootid=" + item.item_rootid.ToString() + "&");
			builder.Append("item_xb=" + item.xb.ToString() + "&");
			// The last pair is written without a trailing &.
			builder.Append("iid=" + item.iid.ToString());

			return builder.ToString();
		}
        
        /// <summary>
        /// Posts a new item. The query sets the online state: ?on=1 when IsOnlineSell holds, ?on=0
        /// when only IsOnlineStock holds, and no query when neither does. There is no server copy
        /// yet, so srvItem is passed as null.
        /// </summary>
        public static SrvCommitResp InsertItemToServer(Item item)
		{
            string urlTemp = "http://shop.example/_u/assis/item/add";
            if (item.IsOnlineSell)
            {
                urlTemp += "?on=1";
            }
            else if (item.IsOnlineStock)
            {
                urlTemp += "?on=0";
            }

            return CommitItemToServer(item, null, urlTemp);
		}
		
		/// <summary>
		/// Posts an edit of an existing item. srvItem is the server's current copy and is passed on
		/// to SyncUploadPictures inside CommitItemToServer.
		/// </summary>
		public static SrvCommitResp ModifyItemToServer(Item locItem, Item srvItem)
		{
            return CommitItemToServer(locItem, srvItem, "http://shop.example/_u/assis/item/mod");
		}

		/// <summary>
		/// Checks an item's attribute string against its category's rules, and fails at once when
		/// the category id is invalid. For a category flagged for standard attributes, the locally
		/// stored tree is tried first, then a tree from the server. A server tree whose root has no
		/// children sends the check to AttributeManager instead. A usable server tree is saved
		/// locally and the category is marked with 2 before checking. Every standard check also
		/// needs a valid product id; without one the result is false.
		/// </summary>
		private static bool CheckAttributeInfo(ID icid, ID pid, string itemAttr)
		{
            if (!ID.IsValidID(icid))
            {
                return false;
            }

            //标准化属性 起效且该节点支持标准化属性
            if (StdAttributeManager.IsStandardiztion(icid.Value))
            {
                //优先选用本地存储的标准化属性
                StdAttTree std = StdAttributeManager.LoadLocalStdAttr(icid.Value);
                if (std == null)
                {
                    std = StdAttributeManager.GetStdAttFromServer(icid.Value);
                    if (std == null)
                    {
                        return false;
                    }
                    else
                    {
                        // Nothing is saved or flagged on this path, unlike the branch below.
                        if (std.CatRoot.Child.Count == 0)
                        {
                            //此类目不支持标准化
                            return AttributeManager.CheckAttributeInfo(icid.Value, itemAttr);
                        }
                        else
                        {
                            // Saving the tree lets later checks of this category load it locally
                            // instead of downloading it again.
                            StdAttributeManager.SaveLocalStdAttr(std);
                            StdAttributeManager.UpdataClassStd(icid.Value, 2);//支持标准化
                            if (!ID.IsValidID(pid))
                            {
                                return false;
                            }
                            else
                            {
                                return StdAttributeManager.CheckAttributeInfo(icid.Value, pid.Value, itemAttr, null);
                            }
                        }
                    }
                }
                else
                {
                    if (!ID.IsValidID(pid))
                    {
                        return false;
                    }
                    else
                    {
                        return StdAttributeManager.CheckAttributeInfo(icid.Value, pid.Value, itemAttr, null);
                    }
                }
            }
            else
            {
                return AttributeManager.CheckAttributeInfo(icid.Value, itemAttr);
            }
		}

		/// <summary>
		/// Shared path for add and modify. The guards run in order and stop at the first failure: a
		/// CANNOT_PUB status gives err "cannot_pub", an invalid category id gives "icid", and a
		/// failed attribute check gives "attr". Pictures are synced next. Only a return of 4 leads
		/// to saving and posting the item; any other value gives "upload_pic_fail" with that value
		/// in err_desc, so a return of 3 yields err_desc "3" and nothing is posted.
		/// </summary>
		private static SrvCommitResp CommitItemToServer(Item locItem, Item srvItem, string RequestURL)
		{
            SrvCommitResp resp = null;

            // USER_STATUS is tested as a bit set; the CANNOT_PUB bit stops publishing before any
            // network call is made.
            if ((ApplicationConfig.USER_STATUS & User.UserStatus.CANNOT_PUB) != 0)
			{
                resp = new SrvCommitResp();
                resp.err = "cannot_pub";
                return resp;
			}

            if (!ID.IsValidID(locItem.icid)) 
			{
                resp = new SrvCommitResp();
                resp.err = "icid";
                return resp;
			}

            if (!CheckAttributeInfo(locItem.icid, locItem.Pid, locItem.vt_item_attr.Value))
            {
                resp = new SrvCommitResp();
                resp.err = "attr";
                return resp;
            }

            //先提交上传过的图片,成功4个再提交发布，否则不提交发布
			int ret = locItem.SyncUploadPictures(srvItem);
            if (4 == ret)
            {
                //乐观锁
                string loc_lasttime = locItem.Loc_lasttime;
                // The previous Loc_lasttime is held in loc_lasttime before Save changes it, so it
                // can be written back if the post fails.
                locItem.Save(); //update loc_lasttime

                string data = GetPostString(locItem);

                string sret = HttpHelper.Instance.PostRequest(RequestURL, data);
                
                // Below, a null reply and any err other than "ok" both count as failure.
                resp = Utils.DeserializeCommitSrvResp(sret);

                if (resp == null || resp.err != "ok")
                {
                    locItem.SaveLastTime(locItem.loc_id, loc_lasttime); //插入失败或未提交时，回填Loc_lasttime，确保上传图片后依然发布失败，再次保存时会提示数据已经修改
                }
            }
            else
            {
                resp = new SrvCommitResp();
                resp.err = "upload_pic_fail";
                resp.err_desc = ret.ToString();
            }
            return resp;
		}
        
        /// <summary>
        /// Uploads the file for each picture id one at a time and keeps the returned server ids in
        /// the same positions. A slot of -1 and any failed upload, including a reply whose count is
        /// not 1, get a default ID, so the result always has the input's length.
        /// </summary>
        private static ID[] SubmitBitmapList(int[] imgids)
        {
            ID[] ids = new ID[imgids.Length];

            for (int i = 0; i < imgids.Length; i++)
            {
                if (imgids[i] != -1)
                {
                    string path = PictureHelper.GetPicturePath(imgids[i]);
                    SrvCommitPicturesResp resp = UploadPictures(path);
                    if (resp != null && resp.count == 1 && Utils.IsHttpRetOK(resp.err))
                        ids[i] = new ID(resp.iid[0]);
                    else
                        ids[i] = new ID();
                }
                else
                {
                    ids[i] = new ID();
                }
            }
            return ids;
        }

        /// <summary>
        /// Wraps one root id in a list and hands it to the list overload.
        /// </summary>
        public static SrvCommitResp DeleteItemToServer(string rootid)
        {
            List<string> rootids = new List<string>();
            rootids.Add(rootid);
            return DeleteItemToServer(rootids);
        }
        
        /// <summary>
        /// Deletes several items in one post whose body is item_rootid followed by the comma-joined
        /// ids; for example ["7","9"] gives item_rootid=7,9. An empty list sends nothing and
        /// returns null.
        /// </summary>
        public static SrvCommitResp DeleteItemToServer(List<string> rootids)
        {
            if (rootids.Count > 0)
            {
                string data = "item_rootid=";
                for (int i = 0; i < rootids.Count; i++)
                {
                    data += rootids[i];
                    if (i != rootids.Count - 1)
                    {
                        data += ",";
                    }
                }

                string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/item/del", data);
                return Utils.DeserializeCommitSrvResp(sret);
            }
            return null;
        }

        /// <summary>
        /// Works like the string overload but reads each item's item_rootid value; an empty list
        /// returns null without a request.
        /// </summary>
        public static SrvCommitResp DeleteItemToServer(List<Item> items)
        {
            if (items.Count > 0)
            {
                string data = "item_rootid=";
                for (int i = 0; i < items.Count; i++)
                {
                    data += items[i].item_rootid.Value;
                    if (i != items.Count - 1)
                    {
                        data += ",";
                    }
                }

                string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/item/del", data);
                return Utils.DeserializeCommitSrvResp(sret);
            }
            return null;
        }
        
        /// <summary>
        /// Adds one item to one shop category. The server's "fake" error is renamed to
        /// "item_or_category_not_exist" before returning, and an unreadable reply gives null.
        /// </summary>
        public static SrvCommitResp AddItemCategory(string rootid, string catid)
		{
            string post_data = string.Format("{0}={1}&{2}={3}", "category_id", catid, "item_rootid", rootid);
			string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/itemcat/add", post_data);
			SrvCommitResp resp = Utils.DeserializeCommitSrvResp(sret);
			if (resp == null)
			{
				return null;
			}
			if (resp.err == "fake")
			{
				resp.err = "item_or_category_not_exist";
			}
			return resp;
		}

        /// <summary>
        /// Removes an item from a category, handling the reply the same way as AddItemCategory.
        /// </summary>
        public static SrvCommitResp DelItemCategory(string rootid, string catid)
		{
            string post_data = string.Format("{0}={1}&{2}={3}", "category_id", catid, "item_rootid", rootid);
			string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/itemcat/del", post_data);
			SrvCommitResp resp = Utils.DeserializeCommitSrvResp(sret);
			if (resp == null)
			{
				return null;
			}
			if (resp.err == "fake")
			{
                resp.err = "item_or_category_not_exist";
			}
			return resp;
		}

        /// <summary>
        /// Wraps one root id in a list and hands it to the list overload.
        /// </summary>
        public static SrvCommitResp MovItemCategory(string rootid, string catid)
        {
            List<string> list = new List<string>();
            list.Add(rootid);
            return MovItemCategory(list, catid);
        }

        /// <summary>
        /// Moves several items into one category in a single post. The body starts with category_id
        /// and an empty item_rootid, and the comma-joined ids are appended, giving for example
        /// category_id=3&amp;item_rootid=7,9. An empty list returns null without a request, and
        /// unlike add and del, a "fake" error is not renamed here.
        /// </summary>
        public static SrvCommitResp MovItemCategory(List<string> rootids, string catid)
        {
            if (rootids.Count > 0)
            {
                string data = string.Format("{0}={1}&{2}=", "category_id", catid, "item_rootid");


                for (int i = 0; i < rootids.Count; i++)
                {
                    data += rootids[i];
                    if (i != rootids.Count - 1)
                    {
                        data += ",";
                    }

                }
                string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/itemcat/move", data);
                return Utils.DeserializeCommitSrvResp(sret);
            }
            return null;

        }

        /// <summary>
        /// Wraps one root id in a list and hands it to the list overload.
        /// </summary>
        public static SrvBatchOnResp BatchItemOn(string rootid)
        {
            List<string> rootids = new List<string>();
            rootids.Add(rootid);
            return BatchItemOn(rootids);
        }

        /// <summary>
        /// Collects root ids from the items. A null list returns null, and an empty one is passed
        /// through to the list overload.
        /// </summary>
        public static SrvBatchOnResp BatchItemOn(List<Item> items)
        {
            if (items == null)
            {
                return null;
            }
            List<string> rootids = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                rootids.Add(items[i].item_rootid.Value);
            }
            return BatchItemOn(rootids);
        }

        /// <summary>
        /// The forbidden check runs before the empty-list check, so a forbidden user gets
        /// "cannot_pub" even for an empty list, as the reason of an "arg" reply like the server's.
        /// </summary>
        public static SrvBatchOnResp BatchItemOn(List<string> rootids)
        {
            if ((ApplicationConfig.USER_STATUS & User.UserStatus.CANNOT_PUB) != 0)
            {
                SrvBatchOnResp r = new SrvBatchOnResp();
                r.err = "arg";
                r.param = new SrvBatchOnParam();
                r.param.reason = "cannot_pub";
                return r;
            }

            if (rootids.Count > 0)
            {
                string data = "item_rootid=";
                for (int i = 0; i < rootids.Count; i++)
                {
                    data += rootids[i];
                    if (i != rootids.Count - 1)
                    {
                        data += ",";
                    }
                }
                // The body is item_rootid followed by the comma-joined ids. The reply is read by
                // DeserializeRawResp into a SrvBatchOnResp, not by the commit-reply parser the
                // other posts use.
                string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/item/on", data);
                return Utils.DeserializeRawResp(sret);
            }
            return null;
        }

        /// <summary>
        /// Wraps one root id in a list and hands it to the list overload.
        /// </summary>
        public static SrvCommitResp BatchItemOff(string rootid)
        {
            List<string> rootids = new List<string>();
            rootids.Add(rootid);
            return BatchItemOff(rootids);
        }

        /// <summary>
        /// Collects root ids from the items. A null list returns null, and an empty one is passed
        /// through to the list overload.
        /// </summary>
        public static SrvCommitResp BatchItemOff(List<Item> items)
        {
            if (items == null)
            {
                return null;
            }
            List<string> rootids = new List<string>();
            for (int i = 0; i < items.Count; i++)
            {
                rootids.Add(items[i].item_rootid.Value);
            }
            return BatchItemOff(rootids);
        }

        /// <summary>
        /// Takes items offline. A CANNOT_PUB user gets a plain err of "cannot_pub", not the "arg"
        /// reply with a reason that BatchItemOn gives, and this check runs before the empty-list
        /// test. Otherwise an empty list returns null.
        /// </summary>
        public static SrvCommitResp BatchItemOff(List<string> rootids)
        {
            if ((ApplicationConfig.USER_STATUS & User.UserStatus.CANNOT_PUB) != 0)
            {
                SrvCommitResp r = new SrvCommitResp();
                r.err = "cannot_pub";
                return r;
            }
            
            if (rootids.Count > 0)
            {
                string data = "item_rootid=";
                for (int i = 0; i < rootids.Count; i++)
                {
                    data += rootids[i];
                    if (i != rootids.Count - 1)
                    {
                        data += ",";
                    }
                }
                string sret = HttpHelper.Instance.PostRequest("http://shop.example/_u/assis/item/off", data);
                return Utils.DeserializeCommitSrvResp(sret);
            }
            return null;
        }
        
        /// <summary>
        /// Uploads one picture file by its path and converts the reply; a null or empty path
        /// returns null without a request.
        /// </summary>
        public static SrvCommitPicturesResp UploadPictures(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }

            string sret = HttpHelper.Instance.PostPictureRequest("http://imgup.shop.example/_u/assis/uppic", path);
            return ConvertPostResult2SrvCommitPictureResp(sret);
        }

        /// <summary>
        /// Uploads several bitmaps in one request; an empty list returns null.
        /// </summary>
        public static SrvCommitPicturesResp UploadPictures(List<Bitmap> bitmaps)
        {
            if (bitmaps.Count > 0)
            {
                string sret = HttpHelper.Instance.PostPictureRequest("http://imgup.shop.example/_u/assis/uppic", bitmaps);
                return ConvertPostResult2SrvCommitPictureResp(sret);
            }
            return null;

        }

        /// <summary>
        /// Turns the picture server's reply into a SrvCommitPicturesResp. When splitting on '?'
        /// leaves exactly two non-empty parts, the second part is rewritten from key=value form
        /// into JSON; any other reply is parsed as JSON as it stands. Only an err of "ok" yields
        /// ids.
        /// </summary>
        private static SrvCommitPicturesResp ConvertPostResult2SrvCommitPictureResp(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            
            /* { err = ok, iids = [xxxx,xxxx,xxxx]}  OR  { err = ok, iids = [xxxx]}  OR { err = not_login }
             *                                           \/                                  \/
             *                   { "err":"ok","iids":"xxxx,xxxx,xxxx,xxxx"}   OR   {"err":"not_login"}
             */
            string[] strs = str.Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
            if (2 == strs.Length)
            {
                // Example: "err=ok&iids=5,6" becomes {"err":"ok","iid":"5,6"}, the ids read as
                // SrvCommitResp's iid.
                string newstr = strs[1].Replace("iids=", "iid=").Replace("&", "\",\"");
                // The & replacement runs before the = replacement, and the outer brace and quotes
                // are added last, so every value becomes a JSON string.
                newstr = newstr.Replace("=", "\":\"");
                newstr = "{\"" + newstr + "\"}";
                SrvCommitResp resp = Utils.DeserializeCommitSrvResp(newstr);
                if ("ok" == resp.err)
                {
                    // A reply of ok without iids holds no picture id, as one of no ids.
                    string iids = resp.iid ?? "";
                    string[] iidstrs = iids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    SrvCommitPicturesResp rspc = new SrvCommitPicturesResp();
                    rspc.err = resp.err;
                    // count keeps the full number of ids even when more than four arrive, while
                    // the loop below copies at most four. A caller checking count == 1, as
                    // SubmitBitmapList does, therefore sees the true number.
                    rspc.count = iidstrs.Length;
                    for (int i = 0; i < Math.Min(4, iidstrs.Length); i++)
                    {
                        rspc.iid[i] = iidstrs[i];
                    }

                    return rspc;
                }
                else
                {
                    SrvCommitPicturesResp rspc = new SrvCommitPicturesResp();
                    rspc.err = resp.err;
                    rspc.count = 0; 

                    return rspc;
                }
            }
            else
            {
                // Without the '?' form, the whole reply is read as JSON and only its err is kept,
                // with count 0.
                SrvCommitResp resp = Utils.DeserializeCommitSrvResp(str);

                SrvCommitPicturesResp rspc = new SrvCommitPicturesResp();
                rspc.err = resp.err;
                rspc.count = 0; 

                return rspc;
            }
        }
        
        /// <summary>
        /// Downloads one item picture by id. The address is built from the picture host, the id and
        /// a .jpg suffix, the bitmap is handed back through bmp, and the returned text is parsed as
        /// a commit reply.
        /// </summary>
        public static SrvCommitResp DownloadPicture(string pid, ref Bitmap bmp)
		{
			string uri = "http://img.shop.example/image/pic/item";
			// Strips any trailing slash or backslash from the base so that exactly one / separates
			// it from the id.
			uri = uri.TrimEnd(new char[]{'/','\\'});
			uri += "/" + pid + ".jpg";

            string sret = HttpHelper.Instance.GetDownloadPictureRequest(uri, ref bmp);
			return Utils.DeserializeCommitSrvResp(sret);
		}

    }
}
