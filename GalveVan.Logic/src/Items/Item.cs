/*
 * Keeps one item as a row of the local t_item table and moves it between that table, its category
 * links, an undo/redo log and a remote shop service. The public fields hold the row's columns. The
 * DataRow constructor reads a row into them, and GetInsertSQL, GetUpdateSQL and
 * GetUpdateSQLForDownLoad turn them back into SQL text. Category membership lives in
 * r_item_localcat, where links are soft-deleted through its deleted flag and whole items through
 * t_item.loc_delete; ADD/DEL rows in u_action_history record category changes still to be pushed
 * to the server. Upload pushes new, edited, listed, delisted and deleted items plus pending
 * category changes, and the download methods page through server root-id lists in steps of 10 and
 * rewrite the matching local rows, while undoable local edits store '|'-separated SQL in u_action
 * for UnDoAction and ReDoAction to replay.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using GalveVan.Lib.Util;
using GalveVan.Logic.Common;
using GalveVan.Lib.Picture;
using GalveVan.Lib.DB;
using System.Collections;
using GalveVan.Logic.Category;
using GalveVan.Logic.Model;
using GalveVan.Logic.ItemList;
using GalveVan.Logic.Classes;
using System.ComponentModel;
using GalveVan.Lib.CSV;
using System.Web;
using System.IO;
using GalveVan.Lib.Http;
using GalveVan.Config;

namespace GalveVan.Logic.Items
{
    /// <summary>
    /// Instances are serializable as a whole; the two event backing fields are marked
    /// NonSerialized, so handlers attached to one instance are not carried in its serialized state.
    /// </summary>
    [Serializable]
    public class Item
    {
        /// <summary>
        /// One logger shared by all items; the error paths below write through it with ErrorFormat,
        /// usually prefixed with the calling method's name taken from reflection.
        /// </summary>
        [NonSerialized]
        static log4net.ILog log = log4net.LogManager.GetLogger("GalveVan.Logic.Items.Item");
        //web data
        public GalveVan.Logic.Common.VarChar item_name;
        /// <summary>
        /// Server-side item id. After a successful server insert or modify, Upload writes the
        /// returned id into both the iid and the item_rootid column.
        /// </summary>
        public ID iid = new ID();
        public ID sid = new ID();
        /// <summary>
        /// Class id consulted by IsVirtual and the ICID property. Assigning the field directly, as
        /// the DataRow constructor does, skips the virtual-item rules that the ICID setter applies.
        /// </summary>
        public ID icid = new ID();//所属ID
        public VarChar item_province;
        public VarChar item_city;
        public int item_type;
        /// <summary>
        /// Price in hundredths of the display unit: DisplayPrice divides by 100, and the SQL
        /// builders write null instead of a zero price (GetInsertSQL also for a negative one).
        /// </summary>
        public int item_price;
        public int item_count;
        /// <summary>
        /// -1 means not set: GetInsertSQL and GetUpdateSQL both write SQL null for it, and the
        /// DataRow constructor leaves the -1 in place when the column is DBNull.
        /// </summary>
        public int item_buy_count = -1;
        public int item_sold_count;
        public int item_sold_times;
        /// <summary>
        /// Listing period. GetInsertSQL writes null for 0 or less and replaces any value other than
        /// 7, 14, 28 or 45 with 7; GetUpdateSQL writes it as is, with only 0 becoming null.
        /// </summary>
        public int item_period;
        /// <summary>
        /// Buyer-paid shipping text of the form "common,express,ems,-1,-1,-1" with each fee in
        /// hundredths, as written by SetShippingCost; SpliteShippingCost parses it back, and an
        /// empty text makes GetShippingMode report SellerPay.
        /// </summary>
        public VarChar vt_item_shipping_cost;
        /// <summary>
        /// Forced to 0 by SetXb for virtual items, and reset to 0 by the ICID property whenever
        /// item_quality is not 0.
        /// </summary>
        public int xb;
        /// <summary>
        /// Shipping template id, starting as "0". A valid id makes GetShippingMode look it up in
        /// the loaded template list; SetShippingCost replaces it with an empty ID for the
        /// seller-paid and buyer-paid modes.
        /// </summary>
        public ID scid = new ID("0");
        public string item_has_invoice_str;

        public int item_create_time;
        public int item_modify_time;
        public int item_start_time;
        public int item_end_time;
        public int item_illegal_reason;
        public byte item_is_online;
        public byte item_is_snapshot;
        public int item_vir_type;
        public byte item_has_shopcat = 0; //是否属于店铺中的部分内容, 0:不是 1:是
        //客户端信息
        public int loc_status; //0:不是 1:是
        public VarChar className;
        public byte loc_is_autosend;//是否自动发货
        public byte loc_is_recommand;
        /// <summary>
        /// Local primary key of the t_item row. Save and SaveForReDo assign it from the
        /// auto-increment id returned by their insert, and every per-item query, update and
        /// category link goes through it.
        /// </summary>
        public int loc_id;  //本地ID 
        public string paidby;
        public string item_period_string;
        public string quality;
        /// <summary>
        /// Starts as "0"; read it through Pid, which puts "0" back if the field has been set to
        /// null, so ToSQLString can be called on it in the SQL builders.
        /// </summary>
        public ID pid = new ID("0");
        /// <summary>
        /// Mirrors the loc_edit column, which the update methods set to 1 for items with a root id;
        /// Upload takes rows with loc_edit=1 and a root id other than '0' as edits, and
        /// InitItemInfoFromServerToLocal clears the flag.
        /// </summary>
        public int loc_edit;
        /// <summary>
        /// Mirrors loc_delete: Delete sets it to 1 (recycle bin), WithdrawFromRecycle resets it,
        /// and Upload sends rows with loc_delete=1 and a root id to the server as deletions.
        /// </summary>
        public int loc_delete;
        public int loc_edit_cat;
        /// <summary>
        /// Upload passes rows with loc_on above 0 to BatchItemOn and rows with loc_on below 0 to
        /// BatchItemOff; InitItemInfoFromServerToLocal resets the column to 0 once the server has
        /// accepted the change.
        /// </summary>
        public int loc_on;
        /// <summary>
        /// Item kind as read by IsLocal (0), IsOnline (1) and IsTemplate (3); Save and SaveForReDo
        /// set it from the CateLogType they are given.
        /// </summary>
        public int loc_type;
        public string catline;

        /// <summary>
        /// Null-safe accessor: a null pid is replaced with an ID of "0" on read, so callers never
        /// receive null.
        /// </summary>
        public ID Pid
        {
            get
            {
                if (this.pid == null)
                {
                    this.pid = new ID("0");
                }
                return this.pid;
            }
            set { this.pid = value; }
        }

        #region GetAttributes
        /// <summary>
        /// Queries loc_last_time for this loc_id from t_item on every get and caches it in
        /// loc_lasttime; with no matching row the result is an empty string, not the previously
        /// cached value.
        /// </summary>
        public string Loc_lasttime
        {
            get
            {
                loc_lasttime = GetLastTime();
                return loc_lasttime;
            }
        }

        private string GetLastTime()
        {
            string _lasttime = string.Empty;
            DatabaseHelper _Helper = DatabaseHelper.U_Instance;
            string _cmdstr = "select loc_last_time from t_item where loc_id=@locid";
            DataTable _dt = _Helper.ExcuteQuery(_cmdstr, this.loc_id);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                _lasttime = _dt.Rows[0]["loc_last_time"].ToString();
                return _lasttime;
            }
            else
            {
                return _lasttime;
            }
        }
        /// <summary>
        /// item更新事件
        /// </summary>
        [NonSerialized]
        ItemUpdateHandler itemImagesUpdate;
        /// <summary>
        /// Both accessors lock on the instance so that concurrent subscribe and unsubscribe calls
        /// do not lose handlers; ForceUpdateImageIds raises the event after reloading the image
        /// arrays.
        /// </summary>
        public event ItemUpdateHandler itemImagesUpdateHandler
        {
            add
            {
                lock (this)
                {
                    this.itemImagesUpdate += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.itemImagesUpdate -= value;
                }
            }
        }

        /// <summary>
        /// 绑定的类目
        /// </summary>
        List<Category.Category> item_catIds = new List<Category.Category>();
        /// <summary>
        /// The list is handed out and replaced by reference, so callers that modify it change the
        /// item's own list.
        /// </summary>
        public List<Category.Category> Item_Cats
        {
            get { return item_catIds; }
            set { item_catIds = value; }
        }
        /// <summary>
        /// Joins the Desc of every bound category with commas and drops the last comma; e.g.
        /// descriptions "Shoes" and "Bags" give "Shoes,Bags", and an empty list gives an empty
        /// string.
        /// </summary>
        public string CatLine
        {
            get
            {
                string _res = string.Empty;
                foreach (Category.Category _cat in this.Item_Cats)
                {
                    _res += _cat.Desc+",";
                }
                if (_res.Length>0)
                {
                    _res = _res.Substring(0, _res.Length - 1);
                }
                return _res;
            }
        }
        /// <summary>
        /// Like Loc_lasttime, queries loc_edit for this loc_id on every get, stores it in loc_edit
        /// and returns 0 when no row matches.
        /// </summary>
        public int Loc_edit
        {
            get
            {
                loc_edit = GetLoc_edit();
                return loc_edit;
            }
        }
        private int GetLoc_edit()
        {
            int _edit = 0;
            DatabaseHelper _Helper = DatabaseHelper.U_Instance;
            string _cmdstr = "select loc_edit from t_item where loc_id=@locid";
            DataTable _dt = _Helper.ExcuteQuery(_cmdstr, this.loc_id);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                _edit = Convert.ToInt32( _dt.Rows[0]["loc_edit"]);
                return _edit;
            }
            else
            {
                return _edit;
            }
        }
        
        #endregion 
        public VarChar item_desc = new VarChar();
        public VarChar item_desc_id = new VarChar();
        /// <summary>
        /// 0xff is the not-set value for both flags and the SQL builders write it as null; the
        /// DataRow constructor turns DBNull or false into 0 and true into 1, so a loaded item never
        /// holds 0xff.
        /// </summary>
        public byte item_has_invoice = 0xff;
        public byte item_has_warranty = 0xff;
        /// <summary>
        /// -1 means quality not set and is written to SQL as null; the DataRow constructor keeps -1
        /// when the column is DBNull.
        /// </summary>
        public int item_quality = -1;
        public string item_has_warranty_str;
        public string loc_is_recommand_str;
        /// <summary>
        /// Four parallel image slots: item_img_id holds the server image id and item_img_locid the
        /// local picture id, with -1 marking an empty local slot. GetCurrentAvaliabePictureIndex
        /// counts pictures up to the first -1, so the append and remove methods fill and shift
        /// slots to keep local ids at the front.
        /// </summary>
        public ID[] item_img_id = new ID[4];
        public int[] item_img_locid = new int[4];
       
        public VarChar vt_item_attr = new VarChar();
        public VarChar vt_item_custom_attr = new VarChar();
        /// <summary>
        /// Root id on the server; "0" marks an item not yet created there, which is how
        /// GetNewCreateItems finds the items Upload has to insert.
        /// </summary>
        public ID item_rootid = new ID("0");
        public ID item_curid = new ID();

      
        /// <summary>
        /// Defaults to Local; Save and SaveForReDo overwrite it together with loc_type.
        /// </summary>
        public ItemStatus item_status = ItemStatus.Local;
        public CateLogType catelogtype = CateLogType.Nothing;

        public string loc_xb = string.Empty;

        /// <summary>
        /// Set to the current time as text when the object is created; the DataRow constructor
        /// replaces it with the stored value and GetInsertSQL writes it into loc_last_time.
        /// </summary>
        string loc_lasttime = DateTime.Now.ToString();

        /// <summary>
        /// Fills every image slot with an empty ID and local id -1, so a new item starts without
        /// pictures and GetPictureCount returns 0.
        /// </summary>
        public Item()
        {
            for (int i = 0; i < this.item_img_locid.Length; i++)
            {
                this.item_img_locid[i] = -1;
                this.item_img_id[i] = new ID();
            }
        }

        #region ItemStatus methods
        /// <summary>
        /// 此商品是否为线上商品
        /// <value>是线上商品则为真，否则为否</value>
        /// </summary>
        public bool IsOnline
        {
            // loc_type 1 marks an online item; IsOnlineSell and IsOnlineStock combine it with
            // item_status.
            get { return this.loc_type == 1; }
        }
        /// <summary>
        /// 此商品是否为线上在售商品
        /// </summary>
        public bool IsOnlineSell
        {
            get { return IsOnline && this.item_status == ItemStatus.Selling; }
        }
        /// <summary>
        /// 此商品是否为线上仓库中商品
        /// </summary>
        public bool IsOnlineStock
        {
            get { return IsOnline && this.item_status == ItemStatus.Stock; }
        }
        /// <summary>
        /// 此商品是否为本地商品
        /// </summary>
        public bool IsLocal
        {
            get { return this.loc_type == 0; }
        }
        /// <summary>
        /// 此商品是否为模板商品
        /// </summary>
        public bool IsTemplate
        {
            get { return this.loc_type == 3; }
        }
        /// <summary>
        /// 是否为虚拟商品
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                // An item counts as virtual only when icid is non-null, valid, and ClassesManager
                // reports a non-zero virtual type for its value.
                if(
                    this.icid!=null 
                    && ID.IsValidID(icid)
                    && ClassesManager.GetVirtualType(icid.Value) != 0
                    )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        public ID ICID
        {
            get
            {
                // Reading this property can change the item: for a virtual class it resets
                // shipping to seller-paid and quality and warranty to 0, and for any quality other
                // than 0 it sets xb to 0. E.g. a non-virtual item with item_quality 1 and xb 5
                // comes back with xb 0.
                if (ClassesManager.GetVirtualType(this.icid.Value) != 0)
                {
                    this.SetShippingCost(ShippingMode.SellerPay);
                    this.SetQuality(0);
                    this.SetWarranty(0);
                }
                if (this.item_quality != 0)
                {
                    this.SetXb(0);
                }
                return this.icid;
            }
            set
            {
                // The id is stored before the Set* calls run, so IsVirtual inside them already
                // sees the new class; a virtual class then clears shipping, quality and warranty,
                // and any non-zero quality clears xb.
                if (ID.IsValidID(value))
                {
                    this.icid = value;

                    if (ClassesManager.GetVirtualType(value.Value) != 0)
                    {
                        this.SetShippingCost(ShippingMode.SellerPay);
                        this.SetQuality(0);
                        this.SetWarranty(0);
                    }
                    if (this.item_quality != 0)
                    {
                        this.SetXb(0);
                    }
                }
                else {
                    // An invalid id is only logged; icid keeps its previous value.
                    log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : value == null || value.IsValid==false");
                }
            }
        }

        /// <summary>
        /// Virtual items end with xb 0 whatever value is passed; other items take the value
        /// unchanged.
        /// </summary>
        public void SetXb(int xb)
        {
            if (this.IsVirtual)
            {
                this.xb = 0;
            }
            else
            { 
                this.xb = xb;
            }
        }
        /// <summary>
        /// 设置商品质量
        /// 注意:当商品为虚拟商品时，无论quality为何值，一定为0
        /// </summary>
        public void SetQuality(int quality)
        {
            if (this.IsVirtual)
            {
                this.item_quality = 0;
            }
            else
            { 
                this.item_quality = quality;
            }
            this.quality = (quality == 0) ? "全新" : "二手";
        }
        /// <summary>
        /// Derived from item_quality alone: 0 gives the first label, and any other value, including
        /// the unset -1, the second.
        /// </summary>
        public string Quality
        {
            get
            {
                string _res;
                if (this.item_quality == 0)
                {
                    _res = "全新";
                }
                else
                {
                    _res = "二手";
                }
                return _res;
            }
        }

        /// <summary>
        /// 设置保修状态
        /// 注意:当商品为虚拟商品时，无论warranty为何值，一定为0
        /// </summary>
        /// <param name="warranty"></param>
        public void SetWarranty(byte warranty)
        {
            if (this.IsVirtual)
            {
                this.item_has_warranty = 0;
            }
            else
            {
                this.item_has_warranty = warranty;
            }
            if (warranty == 0)
            {
                this.item_has_warranty_str = "没有";
            }
            else
            {
                this.item_has_warranty_str = "有";
            }
        }

        /// <summary>
        /// Decides the mode in order: a valid scid that matches a template in Model.SCTEmplateList
        /// gives ScTemplate; otherwise the shipping text is parsed and any fee that is neither 0
        /// nor -1 gives BuyerPay; everything else, including text that does not parse, gives
        /// SellerPay.
        /// </summary>
        public ShippingMode GetShippingMode()
        {
            if (this.scid != null && ID.IsValidID(this.scid))
            {
                for (int i= 0; i < Model.Model.SCTEmplateList.Count; i++)
                {
                    if(this.scid.Value == Model.Model.SCTEmplateList[i].Scid.Value)
                    {
                        return ShippingMode.ScTemplate;
                    }
                }
                // A valid scid with no matching template is treated as a removed template: the
                // in-memory scid becomes "0" and the scid column of this loc_id is cleared, so
                // calling this method can write to t_item.
                this.scid.Value = "0";//模板被删除，修改状态为卖家承担运费
                this.DeleteSTemplateID(this.loc_id);
                return ShippingMode.SellerPay;
            }
            // E.g. "1250,0,0,-1,-1,-1" gives BuyerPay because of the 1250, while "0,0,0,-1,-1,-1"
            // and "" give SellerPay.
            int[] f = this.SpliteShippingCost() ;
            if (f != null)
            {
                for (int i = 0; i < f.Length; i++)
                {
                    if (f[i] != 0 && -1 != f[i])
                    {
                        return ShippingMode.BuyerPay;
                    }
                }
            }
            return ShippingMode.SellerPay;
        }
        /// <summary>
        /// Returns null unless the shipping text parses into six integers; otherwise the first
        /// three stored values, the common, express and ems fees written by SetShippingCost, are
        /// divided by 100, e.g. 1250 becomes 12.5.
        /// </summary>
        public double[] GetShipingCost()
        {
            int[] f = this.SpliteShippingCost();
            if (f == null || f.Length != 6)
            {
                return null;
            }
            double[] _res = new double[6];
            for (int i = 0; i < 3; i++)
            {
                //将对应整型费用转化为浮点型小数
                _res[i] = f[i] / 100.0;
            }
            return _res;
        }

        /// <summary>
        /// 设置运费模式, 此函数仅对ShippingMode.SellerPay起效
        /// </summary>
        public void SetShippingCost(ShippingMode mode)
        {
            // Clearing both the shipping text and scid makes GetShippingMode report SellerPay. Any
            // other mode throws, because those modes need the template id or fee overloads.
            if (mode == ShippingMode.SellerPay)
            {
                this.vt_item_shipping_cost = new VarChar();
                this.scid = new ID();
            }
            else
            {
                string _err = "参数错误，非卖家付费，需同时提交运费参数，请使用其他重载形式";
                log.ErrorFormat(_err);
                throw new Exception(_err);
            }
        }

        /// <summary>
        /// 设置运费模式, 此函数仅对ShippingMode.SCTemplate起效
        /// </summary>
        public void SetShippingCost(ShippingMode mode, ID tplId)
        {
            if (mode == ShippingMode.ScTemplate)
            {
                // For a virtual item the call returns without changing anything or throwing;
                // otherwise an invalid template id throws, and a valid one replaces scid and
                // clears the fee text so that the template decides shipping.
                if (!IsVirtual)
                {
                    if (tplId != null && ID.IsValidID(tplId))
                    {
                        this.scid = tplId;
                        this.vt_item_shipping_cost = new VarChar();
                    }
                    else
                    {
                        string _err = "运费模板ID不合法";
                        log.ErrorFormat(_err);
                        throw new Exception(_err);
                    }
                }
            }
            else
            {
                string _err = "参数错误，非运费模板方式不能调用该重载函数，请使用其他重载形式";
                log.ErrorFormat(_err);
                throw new Exception(_err);
            }
        }
        /// <summary>
        /// 设置运费模式，此函数仅对ShippingMode.BuyerPay 起效
        /// </summary>
        public void SetShippingCost(ShippingMode mode, double common, double express, double ems)
        {
            if (mode == ShippingMode.BuyerPay)
            {
                // Virtual items are left unchanged here too. Fees are turned into hundredths with
                // Convert.ToInt32, which rounds to the nearest integer, halves going to the even
                // one.
                if (!IsVirtual)
                {
                    this.scid = new ID();

                    //将浮点费用转化为对应整型费用，缓存数据库中费用此类方式保存
                    int _common = Convert.ToInt32(common * 100);
                    int _express = Convert.ToInt32(express * 100);
                    int _ems = Convert.ToInt32(ems * 100);

                    // All three fees at zero store an empty text, which SpliteShippingCost
                    // rejects, so GetShippingMode then reports SellerPay even though BuyerPay was
                    // passed.
                    if (_common == 0 && _express == 0 && _ems == 0)
                    {
                        this.vt_item_shipping_cost = new VarChar("");
                    }
                    else
                    {
                        // E.g. common 12.5, express 20 and ems 0 give "1250,2000,0,-1,-1,-1"; the
                        // trailing -1 entries keep the six-field layout that SpliteShippingCost
                        // requires.
                        this.vt_item_shipping_cost = new VarChar(String.Format("{0},{1},{2},-1,-1,-1", _common, _express, _ems));
                    }
                }
            }
            else
            {
                string _err = "参数错误，非普通买家承担运费模式不能调用该重载函数，请使用其他重载形式";
                log.ErrorFormat(_err);
                throw new Exception(_err);
            }
        }

        /// <summary>
        /// 浮点相关的应用更改为double,网络交互时候改为整型数值
        /// 该处double仅为界面显示
        /// </summary>
        public string DisplayPrice
        {
            // item_price is stored in hundredths, so e.g. 1999 is shown as "19.99" and 5 as
            // "0.05".
            get { return (this.item_price / 100.0).ToString("0.00"); }
        }

        /// <summary>
        /// 从机器交互相关的运费信息分离出缓存数据库相关的信息
        /// </summary>
        private int[] SpliteShippingCost()
        {
            // Returns null when the item has no shipping VarChar at all. Otherwise the trimmed
            // text is split on commas and must give exactly six fields that all pass
            // Utils.IsInteger: "100,200,300,-1,-1,-1" gives {100,200,300,-1,-1,-1}, while
            // "100,200" gives null.
            if (this.vt_item_shipping_cost == null)
            {
                return null;
            }

            string[] _str;

            int[] _res;

            string _shippingCost = this.vt_item_shipping_cost.Value.Trim();//去掉两端的多余空格

            _str = _shippingCost.Split(',');

            if (_str.Length != 6)
            {
                return null;
            }
            else
            {
                _res = new int[6];

                for (int i = 0; i < 6; i++)
                {
                    if (!Utils.IsInteger(_str[i], ref _res[i]))
                    {
                        return null;
                    }
                }
                return _res;
            }
        }

        /// <summary>
        /// Sets the public field named fieldName from text by reflection, converting by the field's
        /// declared type: string as is, int and byte through the Utils parsers, ID and VarChar
        /// through their constructors, and ID[], int[] and string[] by splitting on '|'. A null
        /// value is ignored, only ExchangeType.STRING_TO_OBJECT does anything, and fields of other
        /// types are left alone.
        /// </summary>
        public void SetProperty(ExchangeType exchangeType, string fieldName, string value)
       {
            if (value == null)
            {
                return;
            }
            if (exchangeType == ExchangeType.STRING_TO_OBJECT)
            {
                Type _type = this.GetType();
                // GetField finds only public fields with exactly this name, so properties such as
                // Pid are not reachable; for any other name it returns null and the FieldType
                // access below throws.
                System.Reflection.FieldInfo _field = _type.GetField(fieldName);
                if (_field.FieldType == typeof(String))
                {
                    _field.SetValue(this, value);
                }
                else if (_field.FieldType == typeof(int))
                {
                    int _temp = -1;
                    Utils.IsInteger(value, ref _temp);
                    _field.SetValue(this, _temp);
                }
                else if (_field.FieldType == typeof(byte))
                {
                    byte _temp = 0;
                    Utils.IsByte(value, ref _temp);
                    _field.SetValue(this, _temp);
                }
                else if (_field.FieldType == typeof(ID))
                {
                    ID _id = new ID(value);
                    _field.SetValue(this, _id);
                }
                else if (_field.FieldType == typeof(VarChar))
                {
                    VarChar _str = new VarChar(value);
                    _field.SetValue(this, _str);
                }
                else if (_field.FieldType == typeof(ID[]))
                {
                    // E.g. "a|b|c" becomes three IDs, so the new array's length follows the text
                    // rather than the four image slots.
                    string[] _ids = value.Split('|');
                    ID[] _listId = new ID[_ids.Length];
                    for (int i = 0; i < _ids.Length; i++)
                    {
                        _listId[i] = new ID(_ids[i]);
                    }
                    _field.SetValue(this, _listId);
                }
                else if (_field.FieldType == typeof(int[]))
                {
                    // Each part is parsed with Utils.IsInteger into a new array sized by the
                    // number of parts, e.g. "12|-1|-1|-1" gives {12,-1,-1,-1}.
                    string[] _imgIDs = value.Split('|');
                    int[] _imgLocIds = new int[_imgIDs.Length];
                    for (int i = 0; i < _imgIDs.Length; i++)
                    {
                        Utils.IsInteger(_imgIDs[i], ref _imgLocIds[i]);
                    }
                    _field.SetValue(this, _imgLocIds);
                }
                else if (_field.FieldType == typeof(string[]))
                {
                    string[] _strs = value.Split('|');
                    if (_strs == null)
                    {
                        return;
                    }
                    _field.SetValue(this, _strs);

                }

            }
       }
        /// <summary>
        ///复制工作用Serializable/Deserialize方式进行
        /// </summary>
        /// <returns></returns>
        public Item CopyItem()
        {
            // The clone is converted with an as-cast, so the result is null if the cloned object
            // is not an Item.
            return Utils.CloneObject(this) as Item;
        }

        /// <summary>
        /// 用PictureHelper中的内部函数增加图片
        /// </summary>
        public int AppendPicture(string path)
        {
            // Refuses with -1 when all ApplicationConfig.PIC_MAX_COUNT slots are taken; this is
            // checked before the import so the free-slot index below stays in range. An import
            // result of 0 or less is returned unchanged as a failure; otherwise the new local id
            // goes into the first free slot and is returned.
            int _count = this.GetPictureCount();
            if (_count >= ApplicationConfig.PIC_MAX_COUNT)
            {
                return -1;
            }
            int _localId = PictureHelper.ImportLocalPicture(path);
            if (_localId <= 0)
            {
                return _localId;
            }
            // A free slot can still carry a server image id from an earlier picture; it is reset
            // so that SyncUploadPicture treats the slot as new and uploads the file.
            int _index = this.GetCurrentAvaliabePictureIndex();
            ID _imgId = this.item_img_id[_index];
            if (ID.IsValidID(_imgId))
            {
                this.item_img_id[_index] = new ID();
            }
            this.item_img_locid[_index] = _localId;
            return _localId;
        }
        /// <summary>
        /// 为 Item 添加图片
        /// </summary>
        /// <param name="locid">要添加图片的ID</param>
        public int AppendPicture(int locid)
        {
            // Same slot handling as the path overload, but for an existing local picture id; -1,
            // the empty-slot marker, is rejected with -1.
            int _count = this.GetPictureCount();
            if (_count >= ApplicationConfig.PIC_MAX_COUNT)
            {
                return -1;
            }
            if (locid == -1)
            {
                return -1;
            }
            int _index = this.GetCurrentAvaliabePictureIndex();
            ID _imgId = this.item_img_id[_index];
            if (ID.IsValidID(_imgId))
            {
                this.item_img_id[_index] = new ID();
            }
            this.item_img_locid[_index] = locid;
            return locid;
        }

        public void RemoveAllPicture()
        {
            // Goes from the highest index down; a RemovePictureAt call on an index at or past the
            // picture count returns at once, so the loop removes the last filled slot each time
            // until the first one is cleared.
            for (int i = ApplicationConfig.PIC_MAX_COUNT - 1; i >= 0; i--)
            {
                this.RemovePictureAt(i);
            }
        }

        /// <summary>
        /// 用PictureHelper中的内部函数移除图片
        /// </summary>
        public void RemovePictureAt(int index)
        {
            #region 参数判断
            if (index < 0 || index >= ApplicationConfig.PIC_MAX_COUNT)
            {
                return;
            }
            #endregion

            log.DebugFormat("BEFORE img_id {0} {1} {2} {3}", item_img_id[0], item_img_id[1], item_img_id[2], item_img_id[3]);
            log.DebugFormat("BEFORE loc_id {0} {1} {2} {3}", item_img_locid[0], item_img_locid[1], item_img_locid[2], item_img_locid[3]);

            // _imageCount is the number of filled local slots before the first -1; an index at or
            // beyond it is already empty and nothing is shifted.
            int _imageCount = this.GetCurrentAvaliabePictureIndex();

            if (index >= _imageCount)
            {
                return;
            }

            // Server ids shift left only within the filled range, while local ids shift across
            // every slot and the last slot is set to -1. E.g. local ids {5,8,9,-1} with index 1
            // become {5,9,-1,-1}, and the server id at index 1 takes the one from index 2.
            for (int i = index; i < _imageCount - 1; i++)
            {
                this.item_img_id[i] = item_img_id[i + 1];
            }

            for (int i = index; i < ApplicationConfig.PIC_MAX_COUNT - 1; i++)
            {
                this.item_img_locid[i] = item_img_locid[i + 1];
            }

            this.item_img_locid[ApplicationConfig.PIC_MAX_COUNT - 1] = -1;

            log.DebugFormat("AFTER img_id {0} {1} {2} {3}", item_img_id[0], item_img_id[1], item_img_id[2], item_img_id[3]);
            log.DebugFormat("AFTER loc_id {0} {1} {2} {3}", item_img_locid[0], item_img_locid[1], item_img_locid[2], item_img_locid[3]);
        }

        /// <summary>
        /// 判断Item中图片的有效张数
        /// </summary>
        /// <returns>返回图片的张数</returns>
        public int GetPictureCount()
        {
            // Counts the leading slots whose local id is not -1, so a gap in the middle ends the
            // count.
            return GetCurrentAvaliabePictureIndex();
        }

        public void ForceUpdateImageIds()
        {
            // Reloads this item's row by loc_id and adopts its two image arrays by reference;
            // nothing happens unless exactly one row is found.
            Item _item = GetItemByID();

            if (_item == null)
            {
                return;
            }

            this.item_img_id = _item.item_img_id;
            this.item_img_locid = _item.item_img_locid;
            // Subscribers of itemImagesUpdateHandler are told with Action.updateImages, with the
            // item passed as both arguments.
            if (this.itemImagesUpdate != null)
            {
                this.itemImagesUpdate(this, this, Action.updateImages);
            }
        }

        protected int GetCurrentAvaliabePictureIndex()
        {
            // Returns the index of the first slot whose local id is -1, which equals the number of
            // leading pictures, or PIC_MAX_COUNT when none is free; e.g. {4,7,-1,-1} gives 2.
            int _index = 0;
            for (_index = 0; _index < ApplicationConfig.PIC_MAX_COUNT; _index++)
            {
                if (this.item_img_locid[_index] == -1)//图片的本地ID作为判断依据
                {
                    break;
                }
            }
            return _index;
        }

        public int SyncUploadPictures(Item srvItem)
        {
            // A null srvItem is replaced with a fresh Item whose slots hold empty IDs, so every
            // local picture is compared against an empty server id.
            if (srvItem == null)
            {
                srvItem = new Item();
            }

            // Returns the index of the first slot that failed, PIC_MAX_COUNT when every slot
            // succeeded, or -1 when srvItem's id array length differs from PIC_MAX_COUNT; slots
            // after a failure are not processed.
            int _res = -1;

            if (srvItem.item_img_id.Length == ApplicationConfig.PIC_MAX_COUNT)
            {
                log.DebugFormat("SyncUploadPictures srvItem {0} {1} {2} {3}",
                                srvItem.item_img_id[0],
                                srvItem.item_img_id[1],
                                srvItem.item_img_id[2],
                                srvItem.item_img_id[3]
                                );

                for (_res = 0; _res < ApplicationConfig.PIC_MAX_COUNT; _res++)
                {

                    if (!this.SyncUploadPicture(_res, srvItem.item_img_id[_res]))
                    {
                        log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : SyncUploadPicture[" + _res.ToString() + "] Error!");
                        break;
                    }
                }
            }
            else
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : srvItem.item_img_id.Length != ApplicationConfig.PIC_MAX_COUNT");
            }
            return _res;
        }
        /// <summary>
        /// index 取值为 [0 , ApplicationConfig.PIC_MAX_COUNT )
        /// </summary>
        protected bool SyncUploadPicture(int index, ID srvImageID)
        {
            #region 参数判断
            // Looks at the slot's server id (valid or not) and its local picture id (-1 or a
            // number), the pairs named in the debug messages. A slot without a local picture loses
            // its server id; a local picture with no server id, or with one different from
            // srvImageID, is uploaded and the returned id stored. Returns false for a bad index, a
            // null srvImageID, a missing file or a failed upload, and a failed upload also clears
            // the slot's server id.
            if (index < 0 || index >= ApplicationConfig.PIC_MAX_COUNT)
            {
                return false;
            }
            if (srvImageID == null)
            {
                return false;
            }
            #endregion
            bool _res = true;

            ID _localImageID = this.item_img_id[index];
            int _localPicID = this.item_img_locid[index];
            string _path = PictureHelper.GetPicturePath(_localPicID);
            if (ID.IsValidID(_localImageID))
            {
                if (_localPicID == -1)
                {
                    log.DebugFormat("Image {0}:(Y, -1)", index);
                    this.item_img_id[index] = new ID();
                }
                else
                {
                    if (srvImageID.Value != _localImageID.Value)
                    {
                        if (!System.IO.File.Exists(_path))
                        {
                            log.DebugFormat("Image {0}:(0,X) UploadPictures {1}, is not exist", index, _path);
                            return false;
                        }
                        else
                        {
                            log.DebugFormat("Image {0}:(Y, X) UploadPictures {1}", index, _path);
                            // The upload counts as successful only for a non-null response holding
                            // exactly one id and an OK error code; that id then becomes the slot's
                            // server id.
                            SrvCommitPicturesResp _resp = ItemManager.UploadPictures(_path);
                            if (_resp != null
                                && _resp.count == 1
                                && Utils.IsHttpRetOK(_resp.err))
                            {
                                this.item_img_id[index] = new ID(_resp.iid[0]);
                            }
                            else
                            {
                                this.item_img_id[index] = new ID();
                                _res = false;
                            }
                        }
                    }
                    else
                    {
                        //ID相等，不用处理
                    }
                }
            }
            else
            {
                if(_localPicID == -1)
                {
                    log.DebugFormat("Image {0}:(0, -1)", index);
                    this.item_img_id[index] = new ID();
                }
                else
                {
                    if (!System.IO.File.Exists(_path))
                    {
                        log.DebugFormat("Image {0}:(0,X) UploadPictures {1}, is not exist", index, _path);
                        return false;
                    }
                    else
                    {
                        log.DebugFormat("Image {0}:(0,X) UploadPictures {1}", index, _path);
                        SrvCommitPicturesResp _resp = ItemManager.UploadPictures(_path);
                        if (_resp != null
                            && _resp.count == 1
                            && Utils.IsHttpRetOK(_resp.err))
                        {
                            this.item_img_id[index] = new ID(_resp.iid[0]);
                        }
                        else
                        {
                            this.item_img_id[index] = new ID();
                            _res = false;
                        }
                    }
                }
            }
            return _res;    
        }

        public void SyncDownloadPictures(Item srvItem)
        {
            // Applies SyncDownloadPicture to each slot in order; a null srvItem, or an id array
            // whose length is not PIC_MAX_COUNT, is logged and leaves the item unchanged.
            if (srvItem == null)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : SyncDownloadPictures : srvItem == null");
                return;
            }
            if (srvItem.item_img_id.Length == ApplicationConfig.PIC_MAX_COUNT)
            {
                for (int i = 0; i < ApplicationConfig.PIC_MAX_COUNT; i++)
                {
                    this.SyncDownloadPicture(i, srvItem.item_img_id[i]);
                }
            }
            else
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : srvItem.item_img_id.Length != ApplicationConfig.PIC_MAX_COUNT");
            }
        }
        
        /// <summary>
        /// index 取值为 [0 , ApplicationConfig.PIC_MAX_COUNT )
        /// </summary>
        protected void SyncDownloadPicture(int index, ID srvImageID)
        {
            #region 参数判断
            // Reconciles one slot with the server's image id, changing only the in-memory arrays;
            // the callers in this class persist them afterwards. A valid server id that differs
            // from the slot's id, or that fills a slot without a local picture, is downloaded into
            // a new local picture; an invalid server id leaves the slot empty, and a slot with a
            // picture but no server id only has its local id reset to -1.
            if (index < 0 || index >= ApplicationConfig.PIC_MAX_COUNT)
            {
                return;
            }
            if (srvImageID == null)
            {
                return;
            }
            #endregion
            ID _localImageID = this.item_img_id[index];
            int _localPicID = this.item_img_locid[index];

            if (ID.IsValidID(_localImageID))
            {
                if (_localPicID == -1)
                {
                    if (ID.IsValidID(srvImageID))
                    {
                        log.DebugFormat("Image {0}:(Y, -1) GetImageFromServerToLocal {1}", index, srvImageID);
                        // Only the local picture id is filled in here; the slot keeps the server
                        // id it already had.
                        this.item_img_locid[index] = GetImageFromServerToLocal(srvImageID);
                    }
                    else
                    {
                        log.DebugFormat("Image {0}:(Y, -1) No Srv Image", index);
                        this.item_img_id[index] = new ID();
                    }
                }
                else
                {
                    if (ID.IsValidID(srvImageID))
                    {
                        if (srvImageID.Value == _localImageID.Value)
                        {
                            //ID相等，不用处理
                        }
                        else
                        {
                            log.DebugFormat("Image {0}:(Y, X) GetImageFromServerToLocal {1}", index, srvImageID);
                            this.item_img_locid[index] = GetImageFromServerToLocal(srvImageID);
                            this.item_img_id[index] = srvImageID;
                        }
                    }
                    else
                    {
                        log.DebugFormat("Image {0}:(Y, X) No Srv Image", index);
                        this.item_img_locid[index] = -1;
                        this.item_img_id[index] = new ID();
                    }

                }
            }
            else
            {
                if (_localPicID == -1)
                {
                    if (ID.IsValidID(srvImageID))
                    {
                        log.DebugFormat("Image {0}:(0, -1) GetImageFromServerToLocal {1}", index, srvImageID);
                        this.item_img_locid[index] = GetImageFromServerToLocal(srvImageID);
                        this.item_img_id[index] = srvImageID;
                    }
                    else
                    {
                        //不处理
                    }
                }
                else
                {
                    if (ID.IsValidID(srvImageID))
                    {
                        log.DebugFormat("Image {0}:(0, X) GetImageFromServerToLocal {1}", index, srvImageID);
                        this.item_img_locid[index] = GetImageFromServerToLocal(srvImageID);
                        this.item_img_id[index] = srvImageID;
                    }
                    else
                    {
                        log.DebugFormat("Image {0}:(0, X) Reset locid", index);
                        this.item_img_locid[index] = -1;
                    }

                }
            }   
        }
        #region UploadUI
        /// <summary>
        /// Backing field of UploadFinish; Upload and the download methods raise it directly and
        /// then set it to null.
        /// </summary>
        [NonSerialized]
        NetTransferNotify uploadFinished;
        /// <summary>
        /// Raised with the path of the log file just written and an error text that is empty except
        /// for an HttpFatalException message; because the field is cleared after raising,
        /// subscribers are notified once and must subscribe again for the next run.
        /// </summary>
        public event NetTransferNotify UploadFinish
        {
            add
            {
                lock (this)
                {
                    this.uploadFinished += value;
                }
            }
            remove
            {
                lock (this)
                {
                   uploadFinished -= value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Builds an item from a t_item row, which must contain every column read below;
        /// SearchItems lists them explicitly. The default constructor runs first so the image
        /// arrays exist before they are filled. Nullable numeric columns keep their field defaults
        /// when DBNull.
        /// </summary>
        public Item(DataRow dr)
            : this()
        {

            this.loc_id = int.Parse(dr["loc_id"].ToString());
            // Other text columns are taken with ToString, so a DBNull becomes an empty string
            // inside the VarChar or ID.
            this.iid = dr["iid"] == null ? new ID() : new ID(dr["iid"].ToString());
            this.item_name = new VarChar(dr["item_name"].ToString());
            this.icid = new ID(dr["icid"].ToString());
            // A DBNull quality leaves the -1 from the field initializer, which the SQL builders
            // write back as null.
            if (dr["item_quality"] != System.DBNull.Value)
            {
                this.item_quality = int.Parse(dr["item_quality"].ToString());
            }
            this.item_province = new GalveVan.Logic.Common.VarChar(dr["item_province"].ToString());
            this.item_city = new GalveVan.Logic.Common.VarChar(dr["item_city"].ToString());
            if (dr["item_price"] != System.DBNull.Value)
            {
                this.item_price = int.Parse(dr["item_price"].ToString());
            }
            // The flag columns are cast to bool when not DBNull, so they must hold booleans; the
            // field ends as 1 for true and 0 for false or DBNull.
            if (dr["item_has_invoice"] != System.DBNull.Value && (bool)dr["item_has_invoice"])
            {
                this.item_has_invoice = 1;
            }
            else
            {
                this.item_has_invoice = 0;
            }
            if (dr["item_has_warranty"] != System.DBNull.Value && (bool)dr["item_has_warranty"])
            {
                this.item_has_warranty = 1;
            }
            else
            {
                this.item_has_warranty = 0;
            }
            if (dr["loc_is_recommand"] != System.DBNull.Value && (bool)dr["loc_is_recommand"])
            {
                this.loc_is_recommand = 1;
            }
            else
            {
                this.loc_is_recommand = 0;
            }
            if (dr["item_count"] != System.DBNull.Value)
            {
                this.item_count = int.Parse(dr["item_count"].ToString());
            }
            if (dr["item_buy_count"] != System.DBNull.Value)
            {
                this.item_buy_count = int.Parse(dr["item_buy_count"].ToString());
            }
            this.vt_item_attr = new VarChar(dr["vt_item_attr"].ToString());
            this.item_desc = new VarChar(dr["item_desc"].ToString());
            this.vt_item_shipping_cost = new VarChar(dr["vt_item_shipping_cost"].ToString());
            if (dr["item_period"] != System.DBNull.Value)
            {
                this.item_period = int.Parse(dr["item_period"].ToString());
            }
            this.vt_item_custom_attr = new VarChar(dr["vt_item_custom_attr"].ToString());
            if (dr["item_rootid"] != System.DBNull.Value)
            {
                this.item_rootid = new ID(dr["item_rootid"].ToString());
            }
            else
            {
                this.item_rootid = new ID();
            }

            if (dr["item_vir_type"] != System.DBNull.Value)
            {
                this.item_vir_type = int.Parse(dr["item_vir_type"].ToString());
            }
            else
            {
                this.item_vir_type = 0;
            }

            if (dr["loc_on"] != System.DBNull.Value)
            {
                this.loc_on = int.Parse(dr["loc_on"].ToString());
            }
            // The status column holds the enum's integer value. It and the image, scid, xb and
            // loc_type columns are parsed without DBNull checks, so they must hold numbers;
            // int.Parse throws on the empty string a DBNull turns into.
            this.item_status = (ItemStatus)int.Parse(dr["item_status"].ToString());
            this.item_img_locid[0] = int.Parse(dr["loc_img0_id"].ToString());
            this.item_img_locid[1] = int.Parse(dr["loc_img1_id"].ToString());
            this.item_img_locid[2] = int.Parse(dr["loc_img2_id"].ToString());
            this.item_img_locid[3] = int.Parse(dr["loc_img3_id"].ToString());
            this.item_img_id[0] = new ID(dr["item_img0_id"].ToString());
            this.item_img_id[1] = new ID(dr["item_img1_id"].ToString());
            this.item_img_id[2] = new ID(dr["item_img2_id"].ToString());
            this.item_img_id[3] = new ID(dr["item_img3_id"].ToString());
            this.scid = new ID(dr["scid"].ToString());
            this.xb = int.Parse(dr["xb"].ToString());
            this.Pid = new ID(dr["pid"].ToString());
            this.loc_type = int.Parse(dr["loc_type"].ToString());
            // The stored last-edit text replaces the creation-time default set by the field
            // initializer.
            this.loc_lasttime = dr["loc_last_time"].ToString();

        }

        /// <summary>
        /// 生成数据库Insert语句支持
        /// </summary>
        public string GetInsertSQL()
        {
            // Builds a complete insert for t_item from the fields in the fixed column order of the
            // header; text and ID values go through ToSQLString, and the not-set values (price,
            // count or period 0 or less, buy count -1, flags 0xff, quality -1) become null. loc_id
            // is not listed, and Save reads the generated id back.
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into t_item (item_name,iid,icid,item_province,item_city,item_type,item_price,item_count,item_buy_count,item_period,vt_item_shipping_cost,item_has_invoice,item_has_warranty,item_quality,item_desc_id,item_desc,vt_item_attr,vt_item_custom_attr,item_start_time,item_is_online,loc_is_autosend,loc_is_recommand,loc_img0_id,loc_img1_id,loc_img2_id,loc_img3_id,item_img0_id,item_img1_id,item_img2_id,item_img3_id,item_status,loc_type,item_rootid, scid, xb,pid,loc_last_time) values (");
            sql.Append(this.item_name.ToSQLString() + ",");
            sql.Append(iid.ToSQLString() + ",");
            sql.Append(icid.ToSQLString() + ",");
            sql.Append(item_province.ToSQLString() + ",");
            sql.Append(item_city.ToSQLString() + ",");
            sql.Append(item_type.ToString() + ",");

            if (this.item_price <= 0)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_price.ToString() + ",");
            }
            if (this.item_count <= 0)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_count.ToString() + ",");
            }
            if (this.item_buy_count == -1)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_buy_count.ToString() + ",");
            }
            if (this.item_period <= 0)
            {
                sql.Append("null,");
            }
            else
            {
                // The period must be one of the listed values: the list is wrapped in commas and
                // searched for ",period,", so 14 matches ",14," while 4 or 10 do not and are
                // written as 7.
                String _str = "7,14,28,45";
                if (("," + _str + ",").IndexOf("," + item_period.ToString() + ",") == -1)
                {
                    sql.Append("7" + ",");
                }
                else
                {
                    sql.Append(item_period.ToString() + ",");
                }
            }
            sql.Append(vt_item_shipping_cost.ToSQLString() + ",");
            // 0xff means the flag was never set and becomes null; 0 and 1 are written as numbers.
            if (this.item_has_invoice == 0xff)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_has_invoice.ToString() + ",");
            }
            if (this.item_has_warranty == 0xff)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_has_warranty.ToString() + ",");
            }

            if (this.item_quality == -1)
            {
                sql.Append("null,");
            }
            else
            {
                sql.Append(item_quality.ToString() + ",");
            }

            sql.Append(item_desc_id.ToSQLString() + ",");

            sql.Append(item_desc.ToSQLString() + ",");

            sql.Append(vt_item_attr.ToSQLString() + ",");
            sql.Append(vt_item_custom_attr.ToSQLString() + ",");
            sql.Append(this.item_start_time.ToString() + ",");
            sql.Append(this.item_is_online.ToString() + ",");
            sql.Append(this.loc_is_autosend.ToString() + ",");
            sql.Append(this.loc_is_recommand.ToString() + ",");

            sql.Append(this.item_img_locid[0].ToString() + ",");
            sql.Append(this.item_img_locid[1].ToString() + ",");
            sql.Append(this.item_img_locid[2].ToString() + ",");
            sql.Append(this.item_img_locid[3].ToString() + ",");

            // Writes the four server image ids; a slot beyond the array's length, possible after
            // SetProperty replaced the array, is written as an empty string.
            for (int i = 1; i <= 4; i++)
            {
                if (item_img_id.Length < i)
                {
                    sql.Append("'',");
                }
                else
                {
                    sql.Append(item_img_id[i - 1].ToSQLString() + ",");
                }
            }

            sql.Append(((int)this.item_status).ToString() + ",");
            sql.Append(this.loc_type.ToString() + ",");
            sql.Append(this.item_rootid.ToSQLString() + ",");
            sql.Append(this.scid.ToSQLString() + ",");
            sql.Append(this.xb.ToString() + ",");
            sql.Append(this.Pid.ToSQLString() + ",");
            sql.Append("'"+this.loc_lasttime.ToString()+"'");


            sql.Append(");");
            return sql.ToString();
        }

        /// <summary>
        /// 删除本地Item相关的运费模板ID
        /// </summary>
        private void DeleteSTemplateID(int locid)
        {
            // Clears only the scid column of the given row; GetShippingMode calls it when the
            // item's template is no longer in the loaded list.
            DatabaseHelper _helper = DatabaseHelper.U_Instance;
            string _cmdstr = "update t_item set scid='' where loc_id=@locid";
            _helper.ExcuteNonQuery(_cmdstr, locid);
        }
        /// <summary>
        /// 生成数据库AddLocalCat语句支持
        /// </summary>
        private string GetAddLocalCatSQL(long loc_id, int localcat_id)
        {
            // Builds an insert linking item loc_id to local category localcat_id, e.g. (12, 3)
            // gives "insert into r_item_localcat(item_loc_id,lcid) values (12,3);".
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into r_item_localcat(item_loc_id,lcid) values (");
            sql.Append(loc_id + ",");
            sql.Append(localcat_id + ");");
            return sql.ToString();
        }
        /// <summary>
        /// 生成数据库DelLocalCat语句支持
        /// </summary>
        private string GetRemoveLocalCatSQL(long loc_id, int localcat_id)
        {
            // Builds the matching delete for one item/category pair, e.g. (12, 3) deletes the row
            // with item_loc_id = 12 and lcid = 3.
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from r_item_localcat where ");
            sql.Append("item_loc_id = " + loc_id + " and ");
            sql.Append("lcid = " + localcat_id + ";");
            return sql.ToString();
        }

        /// <summary>
        /// 生成数据库Update语句支持
        /// </summary>
        private string GetUpdateSQL()
        {
            // Update for all editable columns of this loc_id. Unlike GetInsertSQL, price, count
            // and period become null only when exactly 0; the time columns and item_rootid are
            // written only when set, so an unset value keeps what the row holds; loc_last_time is
            // set to the current time.
            StringBuilder sql = new StringBuilder();
            sql.Append("update t_item set ");
            sql.Append("item_name=" + item_name.ToSQLString() + ",");
            sql.Append("iid=" + iid.ToSQLString() + ",");
            // icid is read through ICID, whose getter may reset shipping, quality, warranty and
            // xb; because it is read before those columns are appended, the same statement writes
            // the adjusted values.
            sql.Append("icid=" + ICID.ToSQLString() + ",");
            sql.Append("item_province=" + item_province.ToSQLString() + ",");
            sql.Append("item_city=" + item_city.ToSQLString() + ",");
            sql.Append("item_type=" + item_type.ToString() + ",");
            sql.Append("item_sold_count=" + item_sold_count.ToString() + ",");
            sql.Append("item_sold_times=" + item_sold_times.ToString() + ",");
            sql.Append("vt_item_shipping_cost=" + vt_item_shipping_cost.ToSQLString() + ",");
            sql.Append("item_desc_id=" + item_desc_id.ToSQLString() + ",");
            sql.Append("item_desc=" + item_desc.ToSQLString() + ",");
            if (this.item_price == 0)
            {
                sql.Append("item_price=null,");
            }
            else
            {
                sql.Append("item_price=" + item_price.ToString() + ",");
            }
            if (this.item_count == 0)
            {
                sql.Append("item_count=null,");
            }
            else
            {
                sql.Append("item_count=" + item_count.ToString() + ",");
            }
            if (this.item_buy_count == -1)
            {
                sql.Append("item_buy_count=null,");
            }
            else
            {
                sql.Append("item_buy_count=" + item_buy_count.ToString() + ",");
            }
            if (this.item_period == 0)
            {
                sql.Append("item_period=null,");
            }
            else
            {
                sql.Append("item_period=" + item_period.ToString() + ",");
            }
            if (this.item_has_warranty == 0xff)
            {
                sql.Append("item_has_warranty=null,");
            }
            else
            {
                sql.Append("item_has_warranty=" + item_has_warranty.ToString() + ",");
            }
            if (this.item_has_invoice == 0xff)
            {
                sql.Append("item_has_invoice=null,");
            }
            else
            {
                sql.Append("item_has_invoice=" + item_has_invoice.ToString() + ",");
            }
            if (this.item_quality == -1)
            {
                sql.Append("item_quality=null,");
            }
            else
            {
                sql.Append("item_quality=" + item_quality.ToString() + ",");
            }

            // Each server image id is written only when the array reaches that slot, otherwise an
            // empty string, as in GetInsertSQL.
            if (this.item_img_id.Length >= 1)
                sql.Append("item_img0_id=" + item_img_id[0].ToSQLString() + ",");
            else
                sql.Append("item_img0_id=" + "''" + ",");

            if (this.item_img_id.Length >= 2)
                sql.Append("item_img1_id=" + item_img_id[1].ToSQLString() + ",");
            else
                sql.Append("item_img1_id=" + "''" + ",");

            if (this.item_img_id.Length >= 3)
                sql.Append("item_img2_id=" + item_img_id[2].ToSQLString() + ",");
            else
                sql.Append("item_img2_id=" + "''" + ",");

            if (this.item_img_id.Length >= 4)
                sql.Append("item_img3_id=" + item_img_id[3].ToSQLString() + ",");
            else
                sql.Append("item_img3_id=" + "''" + ",");

            sql.Append("vt_item_attr=" + vt_item_attr.ToSQLString() + ",");
            sql.Append("vt_item_custom_attr=" + vt_item_custom_attr.ToSQLString() + ",");
            if (this.item_rootid.Value != null && this.item_rootid.Value != "0")
            {
                sql.Append("item_rootid=" + item_rootid.ToSQLString() + ",");
            }
            if (this.item_create_time != 0)
            {
                sql.Append("item_creat_time=" + item_create_time.ToString() + ",");
            }
            if (this.item_modify_time != 0)
            {
                sql.Append("item_modify_time=" + item_modify_time.ToString() + ",");
            }
            if (this.item_start_time != 0)
            {
                sql.Append("item_start_time=" + item_start_time.ToString() + ",");
            }
            if (this.item_end_time != 0)
            {
                sql.Append("item_end_time=" + item_end_time.ToString() + ",");
            }
            sql.Append("item_illegal_reason=" + this.item_illegal_reason.ToString() + ",");
            sql.Append("item_is_online=" + item_is_online.ToString() + ",");
            sql.Append("item_vir_type=" + item_vir_type.ToString() + ",");
            sql.Append("item_status=" + ((int)this.item_status).ToString() + ",");
            sql.Append("loc_is_autosend=" + loc_is_autosend.ToString() + ",");
            sql.Append("loc_is_recommand=" + loc_is_recommand.ToString() + ",");
            sql.Append("loc_img0_id=" + item_img_locid[0].ToString() + ",");
            sql.Append("loc_img1_id=" + item_img_locid[1].ToString() + ",");
            sql.Append("loc_img2_id=" + item_img_locid[2].ToString() + ",");
            sql.Append("loc_img3_id=" + item_img_locid[3].ToString() + ",");
            sql.Append("loc_type=" + this.loc_type.ToString() + ",");
            sql.Append("scid=" + this.scid.ToSQLString() + ",");
            sql.Append("xb=" + this.xb.ToString() + ",");
            sql.Append("loc_last_time='" + DateTime.Now.ToString() + "',");
            sql.Append("pid=" + Pid.ToSQLString());
            sql.Append(" where loc_id=" + loc_id + ";");
            return sql.ToString();
        }


        private string GetUpdateSQLForDownLoad()
        {
            // Update used after a download: writes the fields as they came from the server,
            // without GetUpdateSQL's null handling for price, count, period and the flags, through
            // the icid field rather than ICID, and with server and local image ids in pairs. Time
            // columns and item_rootid are again written only when set.
            StringBuilder sql = new StringBuilder();
            sql.Append("update t_item set ");
            sql.Append("item_name=" + item_name.ToSQLString() + ",");
            sql.Append("iid=" + iid.ToSQLString() + ",");
            sql.Append("icid=" + icid.ToSQLString() + ",");
            sql.Append("item_province=" + item_province.ToSQLString() + ",");
            sql.Append("item_city=" + item_city.ToSQLString() + ",");
            sql.Append("item_type=" + item_type.ToString() + ",");
            sql.Append("item_price=" + item_price.ToString() + ",");
            sql.Append("item_count=" + item_count.ToString() + ",");
            sql.Append("item_buy_count=" + item_buy_count.ToString() + ",");
            sql.Append("item_sold_count=" + item_sold_count.ToString() + ",");
            sql.Append("item_sold_times=" + item_sold_times.ToString() + ",");
            sql.Append("item_period=" + item_period.ToString() + ",");
            sql.Append("vt_item_shipping_cost=" + vt_item_shipping_cost.ToSQLString() + ",");
            sql.Append("item_has_invoice=" + item_has_invoice.ToString() + ",");
            sql.Append("item_has_warranty=" + item_has_warranty.ToString() + ",");
            sql.Append("item_quality=" + item_quality.ToString() + ",");
            sql.Append("item_desc_id=" + item_desc_id.ToSQLString() + ",");

            // The loop runs over item_img_locid's length and writes item_imgN_id and loc_imgN_id
            // for slot N, e.g. N=0 gives "item_img0_id=…,loc_img0_id=5,".
            for (int i = 0; i < this.item_img_locid.Length; i++)
            {
                sql.AppendFormat("item_img{0}_id={1},", i, item_img_id[i].ToSQLString());
                sql.AppendFormat("loc_img{0}_id={1},", i, item_img_locid[i]);
            }

            sql.Append("vt_item_attr=" + vt_item_attr.ToSQLString() + ",");
            sql.Append("vt_item_custom_attr=" + vt_item_custom_attr.ToSQLString() + ",");
            if (this.item_rootid.Value != null && this.item_rootid.Value != "0")
            {
                sql.Append("item_rootid=" + item_rootid.ToSQLString() + ",");
            }
            if (this.item_create_time != 0)
            {
                sql.Append("item_creat_time=" + item_create_time.ToString() + ",");
            }
            if (this.item_modify_time != 0)
            {
                sql.Append("item_modify_time=" + item_modify_time.ToString() + ",");
            }
            if (this.item_start_time != 0)
            {
                sql.Append("item_start_time=" + item_start_time.ToString() + ",");
            }
            if (this.item_end_time != 0)
            {
                sql.Append("item_end_time=" + item_end_time.ToString() + ",");
            }
            sql.Append("item_illegal_reason=" + this.item_illegal_reason.ToString() + ",");
            sql.Append("item_is_online=" + item_is_online.ToString() + ",");
            sql.Append("item_vir_type=" + item_vir_type.ToString() + ",");
            sql.Append("item_status=" + ((int)this.item_status).ToString() + ",");
            sql.Append("loc_is_autosend=" + loc_is_autosend.ToString() + ",");
            sql.Append("loc_is_recommand=" + loc_is_recommand.ToString() + ",");

            sql.Append("loc_type=" + this.loc_type.ToString() + ",");
            sql.Append("scid=" + this.scid.ToSQLString() + ",");
            sql.Append("xb=" + this.xb.ToString() + ",");
            sql.Append("loc_last_time='" + DateTime.Now.ToString() + "',");
            sql.Append("pid=" + Pid.ToSQLString());
            sql.Append(" where loc_id=" + loc_id + ";");
            return sql.ToString();
        }


        /// <summary>
        /// 根据本地ID获得Item
        /// </summary>
        /// <param name="locId">本地ID</param>
        public static Item GetItemById(int locId)
        {
            // Loads the first t_item row with this loc_id through the DataRow constructor, or
            // returns null when there is none.
            DatabaseHelper _helper = DatabaseHelper.U_Instance;
            string _cmdstr = "select * from t_item where loc_id=@loc_id";
            DataTable _dt = _helper.ExcuteQuery(_cmdstr, locId);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return new Item(_dt.Rows[0]);
            }
            return null;
        }
        /// <summary>
        /// 根据字段名和内容更新表
        /// </summary>
        public int Update(string colName, object val)
        {
            StringBuilder _cmdstr = new StringBuilder();
            // Sets one column of this item's row to val as quoted text with single quotes doubled,
            // e.g. ("loc_edit", "1") writes loc_edit='1'. The column name goes into the statement
            // unchanged, and ExcuteNonQuery's result is returned.
            _cmdstr.AppendFormat("update t_item set {0}='{1}' where loc_id={2};",colName,val.ToString().Replace("'", "''"),this.loc_id);
            return DatabaseHelper.U_Instance.ExcuteNonQuery(_cmdstr.ToString());
        }

        public string LoadClassName()
        {
            // Returns the full class path of icid, or an empty string for class "0". Paths are
            // built once per icid from the classes table and then served from
            // Model.Model.ClassHashTable.
            if (this.icid.Value == "0")
            {
                return "";
            }
            //修改为内存缓存
            if (!Model.Model.ClassHashTable.ContainsKey(this.icid.ToString()))
            {
                StringBuilder _sql = new StringBuilder();
                _sql.AppendFormat("select picid, name from classes where icid= '{0}'", this.icid.Value);
                DataTable _dt = DatabaseHelper.G_Instance.ExcuteQuery(_sql.ToString());

                StringBuilder _sb = new StringBuilder();
                string _classname = "";
                string _cid = "";
                // Walks up through picid, prepending each name: for leaf C under B under root A, C
                // gives "C > ", then B gives "B > C > " and A "A > B > C > ". The loop stops after
                // a row whose picid is "0", or when no row is found.
                while (_dt.Rows.Count > 0 && _cid != "0")
                {
                    _classname = _dt.Rows[0]["name"].ToString();
                    _cid = _dt.Rows[0]["picid"].ToString();
                    _sb.Insert(0, _classname + " > ");
                    _sql.Remove(0, _sql.Length);
                    _sql.AppendFormat("select picid, name from classes where icid= '{0}'", _cid);
                    _dt = DatabaseHelper.G_Instance.ExcuteQuery(_sql.ToString());
                }
                // TrimEnd strips trailing spaces and '>' characters, turning "A > B > C > " into
                // "A > B > C".
                _classname = _sb.ToString().TrimEnd(" > ".ToCharArray());
                Model.Model.ClassHashTable.Add(this.icid.ToString(), _classname);
            }
            return Model.Model.ClassHashTable[this.icid.ToString()];

        }

        public string[] SaveForReDo(List<GalveVan.Logic.Category.Category> catList, CateLogType type)
        {
            // Variant of Save that runs its writes through the transaction methods of
            // DatabaseHelper and returns {undo, redo} for the action log. Redo is the insert SQL
            // followed by '|'-joined link inserts; undo holds only deletes of the u_action_history
            // rows written here.
            string _redo = "", _undo = "";
            // The category type sets loc_type and item_status: Local gives 0/Local, Sell
            // 1/Selling, Stock 1/Stock with the recommendation flag cleared, Template 3/Template.
            if (type == CateLogType.Local)
            {
                this.loc_type = 0;
                this.item_status = ItemStatus.Local;
            }
            else if (type == CateLogType.Sell)
            {
                this.loc_type = 1;
                this.item_status = ItemStatus.Selling;
            }
            else if (type == CateLogType.Stock)
            {
                this.loc_type = 1;
                this.item_status = ItemStatus.Stock;
                this.loc_is_recommand = 0;
            }
            else if (type == CateLogType.Template)
            {
                this.loc_type = 3;
                this.item_status = ItemStatus.Template;
            }
            string _sql = this.GetInsertSQL();
            _redo += _sql;
            string _itemAddLocalCatSQL;
            // The id returned by the insert becomes loc_id before the history row and links are
            // written, since both reference it.
            long _locid = DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoIDTransaction(_sql);
            //u_history保存
            this.loc_id = (int)_locid;
            // Records the item name in u_history with type 2, the list SelectHistoryItems reads
            // back.
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("insert into u_history (type, txt, val) values (@type,@txt,@val)", 2, this.item_name.Value,this.loc_id);
            if (catList != null)
            {
                // catList is changed in place. A Local item without a Type 1 category gets lcid -2
                // added, and if the list then has one entry, lcid 0 as well: an empty list becomes
                // {-2, 0}, and a single Type 1 category gets 0 added.
                if (type == CateLogType.Local)
                {
                    bool _containLocalCat = false;
                    foreach (GalveVan.Logic.Category.Category _catId in catList)
                    {
                        if (_catId.Type == 1)
                        {
                            _containLocalCat = true;
                            break;
                        }
                    }
                    if (!_containLocalCat)
                    {
                        GalveVan.Logic.Category.Category _cat=new GalveVan.Logic.Category.Category();
                        _cat.Lcid= -2;
                        catList.Add(_cat);
                    }
                    if (catList.Count == 1)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid= 0;
                        catList.Add(_cat);
                    }
                }
                // Templates follow the same rule with Type 2 and lcid -3.
                if (type == CateLogType.Template)
                {
                    bool _containLocalCat = false;
                    foreach (GalveVan.Logic.Category.Category _catId in catList)
                    {
                        if (_catId.Type == 2)
                        {
                            _containLocalCat = true;
                            break;
                        }
                    }
                    if (!_containLocalCat)
                    {
                        GalveVan.Logic.Category.Category _cat=new GalveVan.Logic.Category.Category();
                        _cat.Lcid= -3;
                        catList.Add(_cat);
                    }

                    if (catList.Count == 1)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid = 0;

                        catList.Add(_cat);
                    }
                }
                else if (type == CateLogType.Sell || type == CateLogType.Stock)
                {
                    //分类列表为空时，放入0分类
                    if (catList.Count == 0)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid = 0;

                        catList.Add(_cat);
                    }
                }


                for (int i = 0; i < catList.Count; i++)
                {
                    _itemAddLocalCatSQL = this.GetAddLocalCatSQL(_locid, catList[i].Lcid);
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemAddLocalCatSQL);
                    // The redo link insert picks the newest loc_id instead of a fixed one, so
                    // replaying it attaches the link to the row that the replayed item insert has
                    // just created.
                    _redo += "|" + string.Format("insert into r_item_localcat(item_loc_id ,lcid) select loc_id,{0} from t_item order by loc_id desc limit 1", catList[i].Lcid);

                    if (type == CateLogType.Sell || type == CateLogType.Stock)
                    {
                        if (catList[i].Lcid != 0)
                        {
                            // Only Sell and Stock links to non-zero categories get an ADD history
                            // row; its id goes into the undo text, and the redo text re-adds a
                            // matching row for the newest item.
                            int _addid = Item.SaveActionHistoryForAddTransaction((int)_locid, catList[i].Lcid);
                            _redo += "|" + string.Format("insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) select 'ADD',{0},0,loc_id from t_item order by loc_id desc limit 1"
                                       , catList[i].Lcid);
                            _undo += "|" + string.Format("delete from u_action_history where id={0}", _addid);
                        }
                    }
                }

            }
            return new string[] { _undo, _redo };
        }

        public void Save(List<GalveVan.Logic.Category.Category> catList, CateLogType type)
        {

            // Same type mapping as SaveForReDo, except that a Template also gets item_rootid "0".
            // The insert runs outside any transaction, and its auto id becomes loc_id before
            // history and links are written.
            if (type == CateLogType.Local)
            {
                this.loc_type = 0;
                this.item_status = ItemStatus.Local;
            }
            else if (type == CateLogType.Sell)
            {
                this.loc_type = 1;
                this.item_status = ItemStatus.Selling;
            }
            else if (type == CateLogType.Stock)
            {
                this.loc_type = 1;
                this.item_status = ItemStatus.Stock;
                this.loc_is_recommand = 0;
            }
            else if (type == CateLogType.Template)
            {
                this.item_rootid = new ID("0");
                this.loc_type = 3;
                this.item_status = ItemStatus.Template;
            }
            string _sql = this.GetInsertSQL();
            string _itemAddLocalCatSQL;
            long _locid = DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_sql);
            //u_history保存
            this.loc_id = (int)_locid;
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_history (type, txt, val) values (@type,@txt,@val)", 2, this.item_name.Value, this.loc_id);
            if (catList != null)
            {
                // Same in-place completion of catList as SaveForReDo for Local and for Sell/Stock;
                // templates get no extra categories here.
                if (type == CateLogType.Local)
                {
                    bool _containLocalCat = false;
                    foreach (GalveVan.Logic.Category.Category _catId in catList)
                    {
                        if (_catId.Type == 1)
                        {
                            _containLocalCat = true;
                            break;
                        }
                    }
                    if (!_containLocalCat)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid = -2;
                        catList.Add(_cat);
                    }

                    if (catList.Count == 1)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid = 0;

                        catList.Add(_cat);
                    }
                }
                else if (type == CateLogType.Sell || type == CateLogType.Stock)
                {
                    //分类列表为空时，放入0分类
                    if (catList.Count == 0)
                    {
                        GalveVan.Logic.Category.Category _cat = new GalveVan.Logic.Category.Category();
                        _cat.Lcid = 0;

                        catList.Add(_cat);
                    }
                }


                for (int i = 0; i < catList.Count; i++)
                {
                    try
                    {
                        // Each link and its ADD history row share one transaction; a failure is
                        // printed to the console, the transaction is disposed in finally, and the
                        // loop continues with the next category.
                        DatabaseHelper.U_Instance.BeginTransaction();
                        _itemAddLocalCatSQL = this.GetAddLocalCatSQL(_locid, catList[i].Lcid);
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemAddLocalCatSQL);

                        if (type == CateLogType.Sell || type == CateLogType.Stock)
                        {
                            if (catList[i].Lcid != 0)
                            {
                                Item.SaveActionHistoryForAddTransaction((int)_locid, catList[i].Lcid);
                            }
                        }
                        DatabaseHelper.U_Instance.CommitTransaction();
                    }
                    catch (Exception _e)
                    {
                        Console.WriteLine(_e.StackTrace);
                    }
                    finally
                    {
                        DatabaseHelper.U_Instance.DisposeTransaction();
                    }
                }
            }
            // Clears u_action afterwards, so the undo/redo log no longer holds entries recorded
            // before this save.
            Item.DeleteActionTable();
        }

        /// <summary>		
        /// 存储商品基本信息字段值
        /// </summary>
        public void Update()
        {
            // Writes the full update, then sets loc_edit=1 when item_rootid has a non-empty value.
            // "0" counts as non-empty here, but GetModifyItems excludes root id '0', so only items
            // already on the server are uploaded as edits.
            this.Save();
            if (!string.IsNullOrEmpty(this.item_rootid.Value))
            {
                this.Update("loc_edit", "1");
            }
        }
         /// <summary>		
        /// 存储商品基本信息字段值
        /// </summary>
        public void Save()
        {
            // Writes GetUpdateSQL outside any transaction, without touching loc_edit.
            DatabaseHelper.U_Instance.ExcuteNonQuery(this.GetUpdateSQL());
        }
        /// <summary>		
        /// 存储商品最后编辑信息
        /// </summary>
        public void SaveLastTime(int loc_id ,string lasttime)
        {
            // Sets loc_last_time of the given loc_id, which need not be this item's own.
            DatabaseHelper _helper = DatabaseHelper.U_Instance;
            string _cmdstr = "update t_item set loc_last_time=@loc_lasttime where loc_id=@locid";
            _helper.ExcuteNonQuery(_cmdstr, lasttime, loc_id);
        }
        /// <summary>		
        ///执行事务用 存储商品基本信息字段值
        /// </summary>
        public void UpdateTransaction()
        {
            // Transactional form of Update(): both statements go through
            // ExcuteNonQueryTransaction, the call the other methods here make between
            // BeginTransaction and CommitTransaction.
            string _sql = this.GetUpdateSQL();
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_sql);
            if (!string.IsNullOrEmpty(this.item_rootid.Value))
            {
                StringBuilder _cmdstr = new StringBuilder();
                _cmdstr.AppendFormat("update t_item set loc_edit=1 where loc_id={0};", this.loc_id);
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_cmdstr.ToString());
            }
        }

        public void UpdateForDownload()
        {
            // Writes GetUpdateSQLForDownLoad; UpdateItemBasicInfoFromServerToLocal calls it after
            // merging server data into an existing row.
            string _sql = this.GetUpdateSQLForDownLoad();
            DatabaseHelper.U_Instance.ExcuteNonQuery(_sql);
        }

        /// <summary>		
        /// 存储商品基本信息字段值,存储类目绑定关系保证事务同步
        /// </summary>
        public void Update(List<GalveVan.Logic.Category.Category> catList, CateLogType type, bool itemUpdated)
        {
            try
            {
                // Saves the fields (only when itemUpdated), replaces the category links and clears
                // u_action in one transaction; a failure is printed and rethrown, and the
                // transaction is disposed either way.
                DatabaseHelper.U_Instance.BeginTransaction();
                string _itemUpdateSQL="";
                    if ( itemUpdated )
                    {
                        _itemUpdateSQL = this.GetUpdateSQL();
                        DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemUpdateSQL);
                        // Items with a non-empty root id also get loc_edit=1 and the current time
                        // as loc_last_time.
                        if (!string.IsNullOrEmpty(this.item_rootid.Value))
                        {
                            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(string.Format("update t_item set {0}='{1}',{2}='{3}' where loc_id={4};", "loc_edit", "1","loc_last_time", DateTime.Now.ToString(), this.loc_id));
                        }
                    }
                    this.UpdateCatsTransaction(catList, type);
                    Item.DeleteActionTableTransaction();

                DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception _e)
            {
                Console.WriteLine(_e.StackTrace);
                throw;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
        }

        public void UpdateCatsTransaction(List<GalveVan.Logic.Category.Category> catList, CateLogType type)
        {
            // Replaces this item's links with catList. Existing links to Type 1/2 categories and
            // to -2/-3 are kept; every other link is removed and each catList entry is linked
            // again. Keeping a category therefore writes a DEL and an ADD for it, which
            // FilterActionHistory later cancels against each other.
            string _itemAddLocalCatSQL = "";

            if (type == CateLogType.Sell || type == CateLogType.Stock)
            {
                // For Sell and Stock, each current link above 0 outside Type 1/2 categories first
                // gets a DEL history row.
                DataTable _undoDt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select lcid from r_item_localcat where item_loc_id=@item_loc_id and (lcid not in (select lcid from t_localcat where type=1 or type=2)) and lcid>0", this.loc_id);

                if (_undoDt != null && _undoDt.Rows.Count > 0)
                {
                    for (int i = 0; i < _undoDt.Rows.Count; i++)
                    {
                        Item.SaveActionHistoryForDelTransaction(this.loc_id, Convert.ToInt32(_undoDt.Rows[i]["lcid"]));
                    }
                }
            }
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where item_loc_id=@item_loc_id and lcid not in (select lcid from t_localcat where type=1 or type=2) and lcid<>-2 and lcid<>-3", this.loc_id);

            // Sell and Stock links to non-zero categories also get an ADD history row.
            if (catList != null && catList.Count > 0)
            {
                for (int i = 0; i < catList.Count; i++)
                {
                    _itemAddLocalCatSQL = this.GetAddLocalCatSQL(this.loc_id, catList[i].Lcid);
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemAddLocalCatSQL);

                    if (type == CateLogType.Sell || type == CateLogType.Stock)
                    {
                        if (catList[i].Lcid != 0)
                        {
                            Item.SaveActionHistoryForAddTransaction(this.loc_id, catList[i].Lcid);
                        }
                    }
                }
            }
            else
            {
                // An empty or null list links Local, Sell and Stock items to category 0; other
                // types end with no removable link.
                if (type == CateLogType.Local)
                {
                    _itemAddLocalCatSQL = this.GetAddLocalCatSQL(this.loc_id, 0);
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemAddLocalCatSQL);
                }
                else if (type == CateLogType.Sell || type == CateLogType.Stock)
                {
                    _itemAddLocalCatSQL = this.GetAddLocalCatSQL(this.loc_id, 0);
                    DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(_itemAddLocalCatSQL);
                }
            }
        }


        /// <summary>
        /// 删除某个分类下的商品
        /// </summary>
        public void DeleteItemsByCategoryId(int catID)
        {
            // Removes links to catID and their history rows for items with a root id and
            // item_status 1, then recurses into every child found through plcid, so the whole
            // subtree is cleared.
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where lcid=@lcid and item_loc_id in (select loc_id from t_item where t_item.item_rootid<>'0' and item_status=1)", catID);
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_status=1 and item_rootid<>'0') and cat_id1=@catId", catID);

            DataTable _subCats = DatabaseHelper.U_Instance.ExcuteQuery("select lcid from t_localcat where plcid=@plcid",catID);
            if (_subCats != null && _subCats.Rows.Count > 0)
            {
                for (int i = 0; i < _subCats.Rows.Count; i++)
                {
                    this.DeleteItemsByCategoryId(Convert.ToInt32(_subCats.Rows[i]["lcid"]));
                }
            }
        }

        /// <summary>
        /// 删除商品和某个分类的联系
        /// </summary>
        /// <param name="catID"></param>
        /// <param name="itemID"></param>
        /// <param name="type"></param>
        public static void DeleteCategoryForItem(int catID, int itemID, CateLogType type)
        {
            // Soft-deletes one item/category link and, for Sell and Stock, records an undoable
            // action. If catID is not 0 and the item has no live link left, a Sell or Stock item
            // is moved to category 0 (action code 11); otherwise only the soft delete and its DEL
            // history are logged (action code 10). Errors are printed and not rethrown; the
            // transaction is disposed in finally.
            bool _movedToZeroCat = false;
            try
            {
                string _redo = "";
                string _undo = "";
                // SQL templates filled with string.Format below: [0] removes the category-0 link,
                // [1] reinserts a link with its deleted flag, [2] revives one link, [3] deletes a
                // history row.
                string[] _strarray = "delete from r_item_localcat where item_loc_id={0} and lcid=0|insert into r_item_localcat(item_loc_id,lcid,deleted) values({0},{1},{2})|update r_item_localcat set deleted=0 where item_loc_id={0} and lcid={1}|delete from u_action_history where id={0}".Split('|');
                DatabaseHelper.U_Instance.BeginTransaction();

                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set deleted=1 where lcid=@lcid and item_loc_id=@item_loc_id", catID, itemID);
                
                if (catID != 0)//取消本地和线上分类之间绑定
                {
                    // The snapshot is taken after the soft delete, so the target link appears with
                    // deleted=1; the undo text reinserts every row as it was and then template [2]
                    // revives the target.
                    DataTable _dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select item_loc_id,lcid,deleted from r_item_localcat where item_loc_id=@item_loc_id", itemID);

                    if (_dt != null && _dt.Select(" deleted=0").Length == 0)
                    {
                        if (type == CateLogType.Sell || type == CateLogType.Stock)//商品没有其他分类时转移到0号分类
                        {
                            // All rows of the item are removed and a single link to lcid 0 takes
                            // their place.
                            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from r_item_localcat where item_loc_id=@item_loc_id", itemID);
                            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("insert into r_item_localcat(item_loc_id,lcid) values(@item_loc_id,@lcid)", itemID, 0);
                            _movedToZeroCat = true;
                            for (int i = 0; i < _dt.Rows.Count; i++)
                            {
                                _undo += "|" + string.Format(_strarray[1], Convert.ToInt32(_dt.Rows[i]["item_loc_id"]), Convert.ToInt32(_dt.Rows[i]["lcid"]), Convert.ToInt32(_dt.Rows[i]["deleted"]));
                            }
                            _undo += "|" + string.Format(_strarray[2], itemID, catID);
                        }                
                    }
                }

                if (type == CateLogType.Sell || type == CateLogType.Stock)
                {
                    int _historyID = Item.SaveActionHistoryForDelTransaction(itemID, catID);
                    
                    if (_movedToZeroCat)
                    {
                        // Undo order for a move: reinsert the old links, revive the target, drop
                        // the category-0 link, then delete the DEL history row; Trim removes the
                        // leading '|' before the last part is appended.
                        _undo += "|" + string.Format(_strarray[0], itemID);
                        // Redo repeats the move with fixed ids: remove all links, link to 0, add
                        // the DEL history row.
                        string[] _redoArray = "delete from r_item_localcat where item_loc_id={0}|insert into r_item_localcat(item_loc_id,lcid) values({0},{1})|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})".Split('|');
                        _redo = string.Format(_redoArray[0], itemID)
                                        + "|" + string.Format(_redoArray[1], itemID, 0)
                                        + "|" + string.Format(_redoArray[2], catID, itemID);
                        _undo = _undo.Trim('|') + "|" + string.Format(_strarray[3], _historyID);
                        Item.InsertActionTableTransaction(_redo, _undo, 11);
                    }
                    else
                    {
                        // Without a move, redo soft-deletes the link again and re-adds the DEL
                        // history row, and undo revives the link and deletes the recorded history
                        // row by its id.
                        string[] _redoArray = "update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})".Split('|');
                        string[] _undoArray = "update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}|delete from u_action_history where id={0}".Split('|');
                        _redo = string.Format(_redoArray[0], catID, itemID) + "|" + string.Format(_redoArray[1], catID, itemID);
                        _undo = string.Format(_undoArray[0], catID, itemID) + "|" + string.Format(_undoArray[1], _historyID);

                        Item.InsertActionTableTransaction(_redo, _undo, 10);
                    }
                }
                DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception _e)
            {
                Console.WriteLine(_e.StackTrace);
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
        }
        /// <summary>
        /// 出售仓库内非0分类商品移动到回收站
        /// </summary>
        public static void MoveItemFromSellOrStockToRecycle(int catID, int itemID, CateLogType type)
        {
            try
            {
                // Like the non-moving branch of DeleteCategoryForItem, for any type: soft-delete
                // the link, add a DEL history row and log both with action code 17, in one
                // transaction. Errors are printed and not rethrown.
                DatabaseHelper.U_Instance.BeginTransaction();

                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set deleted=1 where lcid=@lcid and item_loc_id=@item_loc_id", catID, itemID);

                int _id = Item.SaveActionHistoryForDelTransaction(itemID, catID);

                string _redo = "";
                string _undo = "";
                string[] _strarray = "update r_item_localcat set deleted=1 where lcid={0} and item_loc_id={1}|insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values('DEL',{0},0,{1})|update r_item_localcat set deleted=0 where lcid={0} and item_loc_id={1}|delete from u_action_history where id={0}".Split('|');

                
                _redo = string.Format(_strarray[0], catID, itemID) + "|" + string.Format(_strarray[1], catID, itemID);
                _undo = string.Format(_strarray[2], catID, itemID) + "|" + string.Format(_strarray[3], _id);
                Item.InsertActionTableTransaction(_redo, _undo, 17);
                DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception _e)
            {
                Console.WriteLine(_e.StackTrace);
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
        }
        /// <summary>
        /// 删除搜索结果集中，商品与分类直接的联系
        /// </summary>
        public static void DeleteCategoryForItems(int catID, List<Item> list, CateLogType type)
        {
            // Clears u_action first, so the actions logged by the per-item calls below are the
            // only ones UnDoAction will revert.
            Item.DeleteActionTable();
            if (list != null)
            {
                foreach (Item _x in list)
                {
                    Item.DeleteCategoryForItem(catID, _x.loc_id, type);
                }
            }
        }
        /// <summary>
        /// 删除搜索结果集中，商品与分类直接的联系
        /// </summary>
        public static void DeleteCategoryForItems(int catID, List<Item> list, CateLogType type, BackgroundWorker reporter)
        {
            Item.DeleteActionTable();
            if (list != null)
            {
                int i = 0;
                // Reports the list size first as the progress total (user-state argument), then 1,
                // 2, … per item; a cancellation request stops before the next item, keeping the
                // items already processed.
                reporter.ReportProgress(0, list.Count);
                foreach (Item _x in list)
                {
                    if (reporter.CancellationPending)
                    {
                        return;
                    }
                    Item.DeleteCategoryForItem(catID, _x.loc_id, type);
                    reporter.ReportProgress(++i);
                }
            }
        }
        /// <summary>
        /// 把商品移动到回收站
        /// </summary> 
        public void Delete()
        {
            try
            {
                // Moves this item to the recycle bin in one transaction: it logs action code 18,
                // then sets loc_delete=1 and soft-deletes all its links. Failures are printed and
                // rethrown.
                DatabaseHelper.U_Instance.BeginTransaction();

                string _undo = "";
                string _redo = "";

                // Undo clears loc_delete and revives, one statement each, exactly the links that
                // are live at this point.
                string[] _strarray = "update t_item set loc_delete=0 where loc_id={0}|update r_item_localcat set deleted=0 where item_loc_id ={0} and lcid={1}".Split('|');

                _undo = string.Format(_strarray[0],this.loc_id);

                // The live links are read before anything changes, so links that were already
                // soft-deleted stay deleted on undo.
                DataTable _dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("select * from r_item_localcat where deleted=0 and item_loc_id =@item_loc_id",this.loc_id);
               
                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < _dt.Rows.Count; i++)
                        {
                            _undo += "|" + string.Format(_strarray[1], this.loc_id, _dt.Rows[i]["lcid"].ToString());
                        }
                    }

                _strarray = "update t_item set loc_delete=1 where loc_id={0}|update r_item_localcat set deleted=1 where item_loc_id ={0}".Split('|');

                _redo = string.Format(_strarray[0], this.loc_id);
                _redo += "|" + string.Format(_strarray[1], this.loc_id);

                Item.InsertActionTableTransaction(_redo , _undo, 18);

                // The changes themselves run after the log row, inside the same transaction.
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update t_item set loc_delete=1 where loc_id=@loc_id", this.loc_id);
                DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("update r_item_localcat set deleted=1 where item_loc_id =@item_loc_id", this.loc_id);
                DatabaseHelper.U_Instance.CommitTransaction();
            }
            catch (Exception _e)
            {
                Console.WriteLine(_e.StackTrace);
                throw;
            }
            finally
            {
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
        }
        /// <summary>
        /// 永久删除所选商品
        /// </summary>
        public void DeleteItemOnly()
        {
            // Deletes only the t_item row; DeletePhysics also removes the links and history.
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item where loc_id = " + this.loc_id);
        }
        /// <summary>
        /// 删除商品与分类之间的关系
        /// </summary>
        public void RemoveAllCategories()
        {
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = " + this.loc_id);
        }

        /// <summary>
        /// 删除商品在此分类下操作轨迹
        /// </summary>
        public void DeleteActionHistory()
        {
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id = " + this.loc_id);
        }
        /// <summary>
        /// 物理删除商品
        /// </summary>
        public void DeletePhysics()
        {
            // Permanent removal in three separate statements without a transaction: the row, its
            // category links, then its action history.
            this.DeleteItemOnly();
            this.RemoveAllCategories();
            this.DeleteActionHistory();
        }
        /// <summary>
        /// 搜索结果集中物理删除商品
        /// </summary>
        public static void DeletePhysics(List<Item> list)
        {
            foreach (Item _item in list)
            {
                _item.DeletePhysics();
            }
        }
        /// <summary>
        /// 搜索结果集中物理删除商品
        /// </summary>
        public static List<int> DeletePhysics(List<Item> list, BackgroundWorker reporter)
        {
            // Returns the loc_ids deleted so far; on cancellation the remaining items are left
            // untouched.
            List<int> _list = new List<int>();
            int progress = 0;
            reporter.ReportProgress(0, list.Count);
            foreach (Item _item in list)
            {
                if (reporter.CancellationPending)
                {
                    return _list;
                }
                _item.DeletePhysics();
                _list.Add(_item.loc_id);
                reporter.ReportProgress(++progress);
            }
            return _list;
        }
        /// <summary>
        /// 根据根字符串进行搜索
        /// </summary>
        /// <param name="search">搜索条件包括名称、类目、图片个数、发票、价格、宝贝品质、发荐、状态、保修</param>
        /// <returns></returns>
        public List<Item> SearchItems(StructItemSearch search)
        {
            // Builds one select over items not in the recycle bin, appending a condition for each
            // filled field of search. The column list covers every column the DataRow constructor
            // reads.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select loc_id,iid,item_name,icid,item_province,item_city,item_price, item_count,item_buy_count,item_period, ");
            sql.Append(" vt_item_shipping_cost,item_has_invoice,item_has_warranty,item_quality, item_desc, vt_item_attr," );
            sql.Append(" vt_item_custom_attr,item_rootid, item_status,loc_is_recommand,loc_img0_id,loc_img1_id,loc_img2_id,loc_img3_id," );
            sql.Append(" item_img0_id,item_img1_id,item_img2_id,item_img3_id,loc_type,loc_on, scid,xb,pid,item_vir_type,loc_last_time," );
            // img0–img3 are 1 when the slot's local picture id is not -1; the picture-count filter
            // adds them up.
            sql.Append(" case when loc_img0_id <>-1 then 1 else 0 end img0," );
            sql.Append(" case when loc_img1_id <>-1 then 1 else 0 end img1," );
            sql.Append(" case when loc_img2_id <>-1 then 1 else 0 end img2," );
            sql.Append(" case when loc_img3_id <>-1 then 1 else 0 end img3 " );
            sql.Append(" from t_item ");
            sql.Append(" where t_item.loc_delete=0 ");

            if (!string.IsNullOrEmpty(search.key))
            {
                // The key matches anywhere in the name, with single quotes doubled, e.g. "it's"
                // becomes like '%it''s%'.
                sql.AppendFormat(" and t_item.item_name like '%{0}%'", search.key.Replace("'", "''"));
            }

            // type and categoryId are parallel arrays; each pair becomes one parenthesised clause
            // and the clauses are joined with or. E.g. type {Sell, Local} with categoryId {"3,4",
            // ""} gives (( 1=1 and loc_id in (… lcid in (3,4) and deleted=0) and loc_type=1 and
            // item_status=1) or ( 1=1 and loc_type=0 )). Arrays of different lengths skip this
            // filter entirely.
            if (search.type != null && search.categoryId != null && search.categoryId.Length > 0 && search.categoryId.Length == search.type.Length)
            {
                StringBuilder _type = new StringBuilder();
                for (int i = 0; i < search.type.Length; i++)
                {
                    if (_type.Length > 0)
                    {
                        _type.Append(" or ");
                    }
                    _type.Append(" ( 1=1 ");
                    if (!string.IsNullOrEmpty(search.categoryId[i]))
                    {
                        string id = search.categoryId[i];
                        if (!string.IsNullOrEmpty(id))
                        {
                            // ToIdList re-parses each id as an integer, so only numbers reach the
                            // in(...) list.
                            _type.AppendFormat(" and loc_id in (select item_loc_id from  r_item_localcat where r_item_localcat.lcid in ({0}) and deleted=0)", ToIdList(id));
                        }
                    }
                    // Each category type maps to the same loc_type and item_status values used by
                    // SelectItemsByCatID and GetItemsCountByCatID; other types add no condition.
                    if (search.type != null)
                    {
                        if (search.type[i] == CateLogType.Sell)
                        {
                            _type.Append(" and loc_type=1 and item_status=1");
                        }
                        else if (search.type[i] == CateLogType.Stock)
                        {
                            _type.Append(" and loc_type=1 and item_status=3");
                        }
                        else if (search.type[i] == CateLogType.SellAndStock)
                        {
                            _type.Append(" and loc_type=1");
                        }
                        else if (search.type[i] == CateLogType.Local)
                        {
                            _type.Append(" and loc_type=0");
                        }
                        else if (search.type[i] == CateLogType.Illegal)
                        {
                            _type.Append(" and item_status=-2");
                        }
                        else if (search.type[i] == CateLogType.Template)
                        {
                            _type.Append(" and loc_type=3");
                        }
                    }
                    _type.AppendFormat(" )");
                }
                sql.Append(" and ( ");
                sql.Append(_type.ToString());
                sql.Append(" ) ");
            }
            if (!string.IsNullOrEmpty(search.classesId))
            {
                sql.AppendFormat(" and t_item.icid = '{0}'", search.classesId.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(search.imgCountFrom) && !string.IsNullOrEmpty(search.imgCountTo))
            {
                int _imgFrom = Convert.ToInt32(search.imgCountFrom);
                int _imgTo = Convert.ToInt32(search.imgCountTo);
                // Both bounds must be given; reversed bounds are swapped, so from 3 to 1 selects
                // items with 1 to 3 pictures.
                if (_imgFrom <= _imgTo)
                {
                    sql.AppendFormat(" and (img0+img1+img2+img3>={0} and img0+img1+img2+img3<={1})", _imgFrom, _imgTo);
                }
                else
                {
                    sql.AppendFormat(" and (img0+img1+img2+img3>={0} and img0+img1+img2+img3<={1})", _imgTo, _imgFrom);
                }
            }
            if (!string.IsNullOrEmpty(search.invoice))
            {
                // These filters parse their text with Convert, which throws FormatException on
                // non-numeric input.
                sql.AppendFormat(" and t_item.item_has_invoice = {0}", Convert.ToInt32(search.invoice));
            }
            if (!string.IsNullOrEmpty(search.maxPrice) && Convert.ToDouble(search.maxPrice) > 0)
            {
                // Formatted with the invariant culture so the statement gets a '.' decimal
                // separator whatever the machine's culture.
                sql.AppendFormat(" and t_item.item_price <= {0}", Convert.ToDouble(search.maxPrice).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (!string.IsNullOrEmpty(search.minPrice) && Convert.ToDouble(search.minPrice) > 0)
            {
                sql.AppendFormat(" and t_item.item_price >= {0}", Convert.ToDouble(search.minPrice).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (!string.IsNullOrEmpty(search.quality))
            {
                sql.AppendFormat(" and t_item.item_quality = {0}", Convert.ToInt32(search.quality));
            }
            if (!string.IsNullOrEmpty(search.recommand))
            {
                sql.AppendFormat(" and t_item.loc_is_recommand = {0}", Convert.ToInt32(search.recommand));
            }
            if (!string.IsNullOrEmpty(search.status))
            {
                sql.AppendFormat(" and t_item.item_status = {0}", Convert.ToInt32(search.status));
            }
            if (!string.IsNullOrEmpty(search.warranty))
            {
                sql.AppendFormat(" and t_item.item_has_warranty = {0}", Convert.ToInt32(search.warranty));
            }

            // Every returned row becomes a full Item through the DataRow constructor; no match
            // gives an empty list.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql.ToString());
            List<Item> _itemList = new List<Item> { };
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
        }
        /// <summary>
        /// 根据分类ID进行搜索
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <returns></returns>
        public List<Item> SelectItemsByCatID(int catID, CateLogType type)
        {
            // Illegal and Recycle return their own lists whatever catID is, and SellAndStock
            // returns an empty list. Every other type selects items outside the recycle bin with a
            // live link to catID, narrowed for Sell and Stock to loc_type 1 with item_status 1 or
            // 3.
            if (type == CateLogType.Illegal)
            {
                return Item.GetIllegalItems();
            } else if (type == CateLogType.Recycle)
            {
                return Item.GetRecycleItems();
            }
            else if (type == CateLogType.SellAndStock)
            {
                return new List<Item> { };
            }
            else
            {

            StringBuilder sql = new StringBuilder();
            sql.Append(" select * from t_item");
            sql.Append(" where t_item.loc_delete=0 and loc_id in (");
            sql.Append(" select item_loc_id from r_item_localcat where r_item_localcat.deleted=0 and  r_item_localcat.lcid=" + catID + ")");
            if (type == CateLogType.Sell)
            {

                sql.Append(" and t_item.item_status=1 and loc_type=1 ");

            }
            else if (type == CateLogType.Stock)
            {

                sql.Append(" and t_item.item_status=3 and loc_type=1 ");
            }

            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql.ToString());

            List<Item> _itemList = new List<Item> { };
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
            }
        }

       

        // The columns ExportCsvByCatID's own select writes, in the order of its header.
        private const string CsvColumns = "item_name,icid,item_province,item_city,item_price,item_count,item_buy_count, item_period,vt_item_shipping_cost," +
            "case item_has_invoice when 0 then 0 else 1 end as item_has_invoice,case item_has_warranty when 0 then 0 else 1 end as item_has_warranty, item_quality,item_desc,item_img0_id||'|'||item_img1_id||'|'||item_img2_id||'|'||item_img3_id," +
            "vt_item_attr,vt_item_custom_attr, case loc_is_recommand when 0 then 0 else 1 end as loc_is_recommand,loc_img0_id||'|'||loc_img1_id||'|'||loc_img2_id||'|'||loc_img3_id, scid,xb,pid";

        /// <summary>
        /// Writes CSV rows through CsvStreamWriter, which advances the shared progress counter.
        /// Illegal, Recycle and SellAndStock delegate to their export overloads; other types use
        /// the same selection as SelectItemsByCatID. Nothing is written when no row matches.
        /// </summary>
        public void ExportCsvByCatID(int catID,CateLogType type, BackgroundWorker reporter,StreamWriter sw,ref int progress)
        {
            if (type == CateLogType.Illegal)
            {
                Item.GetIllegalItems(sw,reporter,ref progress);
                return;
            }
            else if (type == CateLogType.Recycle)
            {
                Item.GetRecycleItems(sw, reporter, ref progress);
                return;
            }
            else if (type == CateLogType.SellAndStock)
            {
                Item.GetSellAndStockItems(sw, reporter, ref progress);
                return;
            }

            StringBuilder sql = new StringBuilder();
            // Same column list as CsvColumns: flags become 0 or 1, and the four server image ids
            // and the four local picture ids are each joined into one '|'-separated field, the
            // separator SetProperty splits ID[] and int[] values on.
            sql.Append("select item_name,icid,item_province,item_city,item_price,item_count,item_buy_count, item_period,vt_item_shipping_cost,");
            sql.Append("case item_has_invoice when 0 then 0 else 1 end as item_has_invoice,case item_has_warranty when 0 then 0 else 1 end as item_has_warranty, item_quality,item_desc,item_img0_id||'|'||item_img1_id||'|'||item_img2_id||'|'||item_img3_id," +
"vt_item_attr,vt_item_custom_attr, case loc_is_recommand when 0 then 0 else 1 end as loc_is_recommand,loc_img0_id||'|'||loc_img1_id||'|'||loc_img2_id||'|'||loc_img3_id, scid,xb,pid");
            sql.Append("  from t_item where t_item.loc_delete=0 and loc_id in (");
            sql.Append(" select item_loc_id from r_item_localcat where r_item_localcat.deleted=0 and  r_item_localcat.lcid=" + catID + ")");
            if (type == CateLogType.Sell)
            {

                sql.Append(" and t_item.item_status =1 and loc_type=1 ");

            }
            else if (type == CateLogType.Stock)
            {

                sql.Append(" and t_item.item_status =3 and loc_type=1 ");
            }
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql.ToString());

            if (_dt != null && _dt.Rows.Count > 0)
            {
               CsvStreamWriter cs = new CsvStreamWriter();
               cs.AddData(_dt, 1);
               cs.Save(reporter,sw,ref progress);
            }
        }

        /// <summary>
        /// 根据分类ID得到商品的数目
        /// </summary>
        /// <param name="catID">分类id</param>
        /// <returns>数目</returns>
        public static int GetItemsCountByCatID(int catID,CateLogType type)
        {
            // Counts with the same filters as the matching list methods; returns 0 when the query
            // yields no row.
            string sql = "";
            if (type == CateLogType.Illegal)
            {
                sql = "Select  count(loc_id) from t_item as T where T.item_status=-2 and loc_delete=0";
            }
            else if (type == CateLogType.Recycle)
            {
                // For Recycle an item counts when it has any soft-deleted link or loc_delete=1.
                sql = "Select count(loc_id) from t_item as T where T.loc_id in (select item_loc_id from r_item_localcat as R where R.deleted=1) or T.loc_delete = 1";
            } 
            else if (type == CateLogType.SellAndStock)
            {
                sql = "Select  count(loc_id) from t_item as T where T.loc_type=1 and loc_delete=0";
            } 
            else
            {
                StringBuilder _sb = new StringBuilder();
                _sb.Append(" select count(loc_id) from t_item where t_item.loc_delete=0 and loc_id in (");
                _sb.Append(" select item_loc_id from r_item_localcat where r_item_localcat.deleted=0 and  r_item_localcat.lcid=" + catID + ")");
                if (type == CateLogType.Sell)
                {

                    _sb.Append(" and t_item.item_status =1 and loc_type=1 ");

                }
                else if (type == CateLogType.Stock)
                {

                    _sb.Append(" and t_item.item_status =3 and loc_type=1 ");
                }
                sql = _sb.ToString();
            }
                DataTable dt = DatabaseHelper.U_Instance.ExcuteQuery(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return Convert.ToInt32(dt.Rows[0][0].ToString());
                }
                return 0;
        }
        /// <summary>
        /// 线上出售中和仓库中的商品
        /// </summary>
        /// <returns></returns>
        public static List<Item> GetSellAndStockItems()
        {
            // Online items (loc_type 1) outside the recycle bin, whatever their status.
            string sql = "Select  T.* from t_item as T where T.loc_type=1 and loc_delete=0";
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql);
            List<Item> _itemList = new List<Item> { };
            if (_dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
        }
        /// <summary>
        /// 线上出售中和仓库中的商品
        /// </summary>
        /// <returns></returns>
        public static void GetSellAndStockItems(StreamWriter sw, BackgroundWorker reporter, ref int progress)
        {
            // Same selection as the list overload, written as CSV with CsvColumns.
            string sql = "Select " + CsvColumns + " from t_item as T where T.loc_type=1 and loc_delete=0";
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                CsvStreamWriter cs = new CsvStreamWriter();
                cs.AddData(_dt, 1);
                cs.Save(reporter, sw, ref progress);
            }
        }
        /// <summary>
        /// 根据分类id查出商品
        /// </summary>
        /// <param name="catID">分类ID</param>
        /// <param name="list">商品的列表</param>
        public void SelectAllItemsByCatID(int catID, CateLogType type, ArrayList list)
        {
            // Appends the items of catID, then recurses into each child found through plcid, so
            // list ends up holding the whole subtree depth first; an item linked to several
            // categories in it appears once per link.
            list.AddRange(this.SelectItemsByCatID(catID, type));
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select lcid from t_localcat where plcid=@plcid", catID);
         
                if (_dt != null && _dt.Rows.Count > 0)
                {
                    for (int i = 0; i < _dt.Rows.Count; i++)
                    {
                        this.SelectAllItemsByCatID(Convert.ToInt32(_dt.Rows[i][0]), type, list);
                    }
                }

        }
        

        /// <summary>
        /// 根据ID查出商品
        /// </summary>
        /// <returns>商品</returns>
        public Item GetItemByID()
        {
            // Reloads this item by loc_id; returns null, with a logged error, unless exactly one
            // row matches.
            string sql = "select * from t_item where loc_id=@loc_id";

            DataTable itemRow = DatabaseHelper.U_Instance.ExcuteQuery(sql, this.loc_id);

            if (itemRow == null)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : itemRow==null");
                return null;
            }
            else if (itemRow.Rows.Count != 1)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : itemRow.Rows.Count!=1");
                return null;
            }
            else
            {
                return new Item(itemRow.Rows[0]);
            }
        }
        /// <summary>
        /// 根据最后添加插入的商品
        /// </summary>
        /// <returns>商品</returns>
        public static Item GetLastItem()
        {
            // Row with the highest loc_id whose item_status is -1 or more, so rows at -2 or -9 are
            // skipped; null when none.
            string sql = " select * from t_item where item_status>=-1 order by loc_id desc limit 1 ";
            DataTable itemRow = DatabaseHelper.U_Instance.ExcuteQuery(sql);
            if (itemRow != null && itemRow.Rows.Count > 0)
            {
                return new Item(itemRow.Rows[0]);
            }
            return null;
        }
        /// <summary>
        /// 把搜索结果集的商品移动到回收站
        /// </summary>
        public static void DeleteSearchResult(List<Item> list)
        {
            // Clears u_action, then recycles each item with Delete; every call logs its own
            // action, so one undo run restores the whole batch. An exception from Delete
            // propagates and ends the loop.
            DeleteActionTable();
            if (list != null)
            {
                foreach (Item obj in list)
                {
                    obj.Delete();
                }
            }
        }
        /// <summary>
        /// 把搜索结果集的商品移动到回收站
        /// </summary>
        public static List<int> DeleteSearchResult(List<Item> list, BackgroundWorker reporter)
        {
            // Progress and cancellation as in the other reporter overloads; returns the loc_ids
            // moved so far.
            List<int> _list = new List<int>();
            DeleteActionTable();
            if (list != null)
            {
                int progress = 0;
                reporter.ReportProgress(0, list.Count);
                foreach (Item _item in list)
                {
                    if (reporter.CancellationPending)
                    {
                        return _list;
                    }
                    _item.Delete();
                    _list.Add(_item.loc_id);
                    reporter.ReportProgress(++progress);
                }
            }
            return _list;
        }



        /// <summary>
        /// 得到指定商品对应分类的数目
        /// </summary>
        /// <param name="itemID">指定商品ID</param>
        /// <returns>指定商品对应分类的数目</returns>
        public static int GetCategoryCountForItem(int itemID)
        {
            // Returns 0 when the item has a live link to category 0; otherwise the number of its
            // live links with lcid above 0, so -2 and -3 are not counted.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select count(lcid) from r_item_localcat where item_loc_id =@item_loc_id and deleted=0 and lcid=0", itemID);
       

            if (_dt != null && _dt.Rows.Count > 0)
            {
                if (_dt.Rows[0][0].ToString() != "0")
                {
                    return 0;
                }

                DataTable _dt2 = DatabaseHelper.U_Instance.ExcuteQuery("Select count(lcid) from r_item_localcat where item_loc_id =@item_loc_id and lcid>0 and deleted=0", itemID);
           
                if (_dt2 != null && _dt2.Rows.Count > 0)
                {
                    return Convert.ToInt32(_dt2.Rows[0][0]);
                }

            }
            return 0;
        }
        /// <summary>
        /// 根据商品ID得到分类
        /// </summary>
        /// <param name="loc_id">商品ID</param>
        /// <returns>商品对应分类列表</returns>
        public static List<GalveVan.Logic.Category.Category> GetCategorysForItem(int loc_id)
        {
            List<GalveVan.Logic.Category.Category> _catList = new List<GalveVan.Logic.Category.Category>();
            // Live links of the item with their category data from a left join, leaving out Type 1
            // categories and lcid -2; a link to a missing category yields empty description and di
            // and no Type. Upload sends the di values to the server.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select r_item_localcat.lcid,t_localcat.plcid,t_localcat.description,t_localcat.type,t_localcat.di from r_item_localcat left join t_localcat on r_item_localcat.lcid=t_localcat.lcid where item_loc_id =@item_loc_id and deleted=0 and r_item_localcat.lcid not in (select lcid from t_localcat where type=1) and r_item_localcat.lcid<>-2",loc_id);
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                GalveVan.Logic.Category.Category _newCat = new GalveVan.Logic.Category.Category();
                _newCat.Desc = _dt.Rows[i]["description"].ToString();
                _newCat.Lcid = Convert.ToInt32(_dt.Rows[i]["lcid"]);
                _newCat.Di = _dt.Rows[i]["di"].ToString();
                if (_dt.Rows[i]["type"] != System.DBNull.Value)
                {
                    _newCat.Type = Convert.ToInt32(_dt.Rows[i]["type"]);
                }
                _catList.Add(_newCat);
            }
            return _catList;
        }
        /// <summary>
        /// 根据商品ID得到模板分类
        /// </summary>
        public static List<GalveVan.Logic.Category.Category> GetCategorysForTemplate(int itemID)
        {
            List<GalveVan.Logic.Category.Category> _catList = new List<GalveVan.Logic.Category.Category>();
            // Template counterpart: leaves out Type 2 categories and lcid -3, and reads no di.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select r_item_localcat.lcid,t_localcat.plcid,t_localcat.description,t_localcat.type from r_item_localcat left join t_localcat on r_item_localcat.lcid=t_localcat.lcid where item_loc_id =@item_loc_id and deleted=0 and r_item_localcat.lcid not in (select lcid from t_localcat where type=2) and r_item_localcat.lcid<>-3",itemID);
            for (int i = 0; i < _dt.Rows.Count; i++)
            {
                GalveVan.Logic.Category.Category _newCat = new GalveVan.Logic.Category.Category();
                _newCat.Desc = _dt.Rows[i]["description"].ToString();
                _newCat.Lcid = Convert.ToInt32(_dt.Rows[i]["lcid"]);
                if (_dt.Rows[i]["type"] != System.DBNull.Value)
                {
                    _newCat.Type = Convert.ToInt32(_dt.Rows[i]["type"]);
                }
                _catList.Add(_newCat);
            }
            return _catList;
        }



        /// <summary>
        /// 根据商品ID得到分类和分类描述信息用于事务
        /// </summary>
        public static List<GalveVan.Logic.Category.Category> GetCategorysForItemTransaction(int itemID)
        {
            List<GalveVan.Logic.Category.Category> _catList = new List<GalveVan.Logic.Category.Category>();
            // Same query as GetCategorysForItem without di, run through the transaction query
            // method.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQueryTransaction("Select r_item_localcat.lcid,t_localcat.plcid,t_localcat.description,t_localcat.type from r_item_localcat left join t_localcat on r_item_localcat.lcid=t_localcat.lcid where item_loc_id =@item_loc_id and deleted=0 and r_item_localcat.lcid not in (select lcid from t_localcat where type=1) and r_item_localcat.lcid<>-2",itemID);
    
                    for (int i = 0; i < _dt.Rows.Count; i++)
                    {
                        GalveVan.Logic.Category.Category _newCat = new GalveVan.Logic.Category.Category();
                        _newCat.Desc = _dt.Rows[i]["description"].ToString();
                        _newCat.Lcid = Convert.ToInt32(_dt.Rows[i]["lcid"]);
                        if (_dt.Rows[i]["type"] != System.DBNull.Value)
                        {
                            _newCat.Type = Convert.ToInt32(_dt.Rows[i]["type"]);
                        }
                        _catList.Add(_newCat);
                    }
                
            
            return _catList;
        }

        /// <summary>
        /// Sets result to false when the item has a live link to catID or to any category below it,
        /// found through plcid; in move mode a link to currentCatID itself does not count.
        /// </summary>
        private static void ItemAddToCategory(int catID, int currentCatID, int itemID, bool isMove, ref bool result)
        {
            
            DataTable _dt;

            if(!isMove)
            {
               _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select item_loc_id from r_item_localcat where lcid=@lcid and item_loc_id=@item_loc_id and deleted=0", catID, itemID);
            }
            else
            {
                _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select item_loc_id from r_item_localcat where lcid=@lcid and item_loc_id=@item_loc_id and deleted=0 and lcid<>@currentCatID", catID, itemID, currentCatID);
            }
            // A match ends this branch; children are not searched.
            if (_dt != null && _dt.Rows.Count > 0)
            {
                result = false;
                return;
            }

            DataTable _dt2 = DatabaseHelper.U_Instance.ExcuteQuery("Select lcid from t_localcat where plcid=@plcid", catID);

                for (int i = 0; i < _dt2.Rows.Count; i++)
                {
                    // Once result is false, the remaining children are skipped.
                    if (!result)
                    {
                        return;
                    }

                    ItemAddToCategory(Convert.ToInt32(_dt2.Rows[i][0].ToString()), currentCatID, itemID, isMove, ref result);
                }
       
        }
        /// <summary>
        /// 检查商品是否能够加到分类
        /// </summary>
        /// <param name="FromCatID">当前选中项所属分类ID</param>
        /// <param name="toCatID">要添加或转移商品到的分类ID</param>
        /// <param name="itemID">商品ID</param>
        /// <param name="checkCount">是否检查商品所属分类计数</param>
        /// <returns>1:SHOP_CAT_DONOT_SUPPORT_ADD;2:SHOP_CAT_CONTAINS_ITEM;0:YES</returns>
        public static int CheckItemAddToCategory(int FromCatID, int ToCatID, int itemID, bool checkCount)
        {
            // Checks under the parent of ToCatID whether the item may join: 1 when checkCount is
            // set and the item already has 5 or more positive live links; 2 when it already has a
            // live link anywhere in the parent's subtree, meaning the target, its siblings or
            // their descendants; otherwise 0. Without checkCount the subtree check ignores the
            // link to FromCatID.
            if (checkCount)
            {
                // GetCategoryCountForItem reports 0 for an item in category 0, so such an item
                // passes the limit.
                if (Item.GetCategoryCountForItem(itemID) < 5)
                {
                    int _catid = CategoryManager.GetParentID(ToCatID);
                    bool _result=true;
                    Item.ItemAddToCategory(_catid, FromCatID, itemID, false, ref _result);
                    if (!_result)
                    {
                        return 2;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                int _catid = CategoryManager.GetParentID(ToCatID);
                bool _result = true;
                Item.ItemAddToCategory(_catid, FromCatID, itemID, true, ref _result);
                if (!_result)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }

        #region 回收站相关的函数

        /// <summary>
        /// 得到回收站中的商品
        /// </summary>
        /// <returns></returns>
        public static List<Item> GetRecycleItems()
        {
            // An item is in the recycle bin when loc_delete=1 or any of its links is soft-deleted,
            // so an item removed from one category also appears here while still linked elsewhere.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select  T.* from t_item as T where T.loc_id in (select item_loc_id from r_item_localcat as R where R.deleted=1) or T.loc_delete = 1");

            List<Item> _itemList = new List<Item> { };
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
        }
        /// <summary>
        /// 导出回收站中的商品
        /// </summary>
        public static void GetRecycleItems(StreamWriter sw, BackgroundWorker reporter, ref int progress)
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select " + CsvColumns + " from t_item as T where T.loc_id in (select item_loc_id from r_item_localcat as R where R.deleted=1) or T.loc_delete = 1");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                CsvStreamWriter cs = new CsvStreamWriter();
                cs.AddData(_dt, 1);
                cs.Save(reporter, sw,ref progress);
            }
        }

        /// <summary>
        /// 从回收站中取出商品
        /// </summary>
        /// <param name="item">要取出的商品</param>
        public static void WithdrawFromRecycle(Item item)
        {
            // Restores one recycled item; exceptions are logged and not rethrown.
            try
            {
                DataTable _dt;

                // Local, Template and Illegal items get loc_delete=0 and all their links revived
                // at once.
                if (item.item_status == ItemStatus.Local || item.item_status == ItemStatus.Template || item.item_status==ItemStatus.Illegal)
                {
                    DatabaseHelper.U_Instance.ExcuteNonQuery("Update t_item set loc_delete = 0 where loc_id=@loc_id", item.loc_id);
                    DatabaseHelper.U_Instance.ExcuteNonQuery("Update r_item_localcat set deleted=0 where item_loc_id = @item_loc_id ", item.loc_id);
                }
                else
                {
                    // Other items are restored link by link from their soft-deleted links.
                    _dt = DatabaseHelper.U_Instance.ExcuteQuery("select item_loc_id,lcid from r_item_localcat where item_loc_id = @item_loc_id and deleted=1", item.loc_id);

                    if (_dt != null && _dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < _dt.Rows.Count; i++)
                        {
                            // A link to category 0 is revived together with the item.
                            if (Convert.ToInt32(_dt.Rows[i]["lcid"]) == 0)
                            {
                                DatabaseHelper.U_Instance.ExcuteNonQuery("Update t_item set loc_delete = 0 where loc_id=@loc_id", item.loc_id);
                                DatabaseHelper.U_Instance.ExcuteNonQuery("Update r_item_localcat set deleted=0 where item_loc_id = @item_loc_id and lcid=0", item.loc_id);
                            }
                            else
                            {
                                // The link's own category is passed as both source and target with
                                // the count limit on; the soft-deleted link is not live, so it
                                // does not block itself. Allowed links are revived with an ADD
                                // history row.
                                int _result = Item.CheckItemAddToCategory(Convert.ToInt32(_dt.Rows[i]["lcid"]), Convert.ToInt32(_dt.Rows[i]["lcid"]), item.loc_id, true);
                                if (_result == 0)
                                {
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("Update t_item set loc_delete = 0 where loc_id=@loc_id", item.loc_id);
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("Update r_item_localcat set deleted=0 where item_loc_id = @item_loc_id and lcid=@lcid", item.loc_id, _dt.Rows[i]["lcid"].ToString());
                                    SaveActionHistoryForAdd(item.loc_id, Convert.ToInt32(_dt.Rows[i]["lcid"]));
                                }
                                else
                                {
                                    // A link that fails the check is deleted for good instead of
                                    // being revived.
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from  r_item_localcat where item_loc_id = @item_loc_id and lcid=@lcid", item.loc_id, _dt.Rows[i]["lcid"].ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception _e)
            {
                log.Error(_e.Message);
            }
        }
        /// <summary>
        /// 从回收站中取出商品
        /// </summary>
        /// <param name="list">要取出的商品集合</param>
        public static void WithdrawFromRecycle(List<Item> list)
        {
            // Restores the items one at a time, each with its own statements and no shared
            // transaction.
            foreach (Item item in list)
            {
                Item.WithdrawFromRecycle(item);
            }
        }
        /// <summary>
        /// 从回收站中取出商品
        /// </summary>
        /// <param name="list">要取出的商品集合</param>
        public static void WithdrawFromRecycle(List<Item> list, BackgroundWorker reporter)
        {
            // Progress total first, then one step per item; cancellation stops before the next
            // item.
            int progress = 0;
            reporter.ReportProgress(0, list.Count);
            foreach (Item _item in list)
            {
                if (reporter.CancellationPending)
                {
                    return;
                }
                Item.WithdrawFromRecycle(_item);
                reporter.ReportProgress(++progress);
            }
        }
        /// <summary>
        /// 查询loc_status为1的商品
        /// </summary>
        public List<Item> WithdrawFromRecycle()
        {
            // Reads every t_item row with loc_status=1 into items; nothing is restored here.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select t_item.* from t_item where loc_status = 1");

            List<Item> _itemList = new List<Item> { };
            if (_dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
        }

        #endregion

        #region 上传时获取的函数

        /// <summary>
        /// Items created offline as online items: root id '0', loc_type 1, item_status above 0,
        /// outside the recycle bin. GetNewCreateItems returns their loc_ids with the same filter.
        /// </summary>
        public static int GetNewCreateItemsCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(loc_id) from t_item where item_rootid='0' and loc_type=1 and item_status>0 and loc_delete=0");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        public DataTable GetNewCreateItems()
        {
            return DatabaseHelper.U_Instance.ExcuteQuery("select loc_id from t_item where item_rootid='0' and loc_type=1 and item_status>0 and loc_delete=0");
        }

        /// <summary>
        /// Items already on the server (root id not '0') with loc_edit=1, outside the recycle bin;
        /// GetModifyItems lists them.
        /// </summary>
        public static int GetModifyItemsCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(loc_id) from t_item where item_rootid<>'0' and loc_edit=1 and loc_delete=0");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        public DataTable GetModifyItems()
        {
            return DatabaseHelper.U_Instance.ExcuteQuery("select loc_id from t_item where item_rootid<>'0' and loc_edit=1 and loc_delete=0");
        }

        /// <summary>
        /// Server items marked loc_delete=1; Upload deletes them on the server.
        /// </summary>
        public static int GetDeletedItemsCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(loc_id) from t_item where item_rootid<>'0' and loc_delete=1");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        public DataTable GetDeletedItems()
        {
            return DatabaseHelper.U_Instance.ExcuteQuery("select loc_id from t_item where item_rootid<>'0' and loc_delete=1");
        }

        /// <summary>
        /// Server items with loc_on above 0 feed Upload's listing step.
        /// </summary>
        public static int GetOnLineItemsCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(loc_id) from t_item where item_rootid<>'0' and loc_on>0");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        public DataTable GetOnLineItems()
        {
            return DatabaseHelper.U_Instance.ExcuteQuery("select loc_id from t_item where item_rootid<>'0' and loc_on>0");
        }

        /// <summary>
        /// Server items with loc_on below 0 feed Upload's delisting step.
        /// </summary>
        public static int GetOffLineItemsCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(loc_id) from t_item where item_rootid<>'0' and loc_on<0");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        public DataTable GetOffLineItems()
        {
            return DatabaseHelper.U_Instance.ExcuteQuery("select loc_id from t_item where item_rootid<>'0' and loc_on<0");
        }

        /// <summary>
        /// 根据商品分类操作轨迹得到需要同步分类修改的商品数目
        /// </summary>
        /// <returns></returns>
        public static int GetCatModifyCount()
        {

            //清除无效记录
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where (cat_id1 not in (select lcid from t_localcat)) or (item_loc_id not in (select loc_id from t_item))");
            

            //得到数目
            string sql = "select distinct item_loc_id from ( select sum(case action_type when 'DEL' then -1 when 'ADD' then '1' end) as action,item_loc_id  from u_action_history where item_loc_id not in (select loc_id from t_item where loc_delete=1) group by item_loc_id,cat_id1 having action<>0)";
            // Before counting, history rows whose category or item no longer exists are deleted.
            // The query counts distinct items for which some category's ADD rows (+1) and DEL rows
            // (-1) do not cancel, skipping recycled items; e.g. an ADD and a DEL for the same
            // category sum to 0 and are not counted.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery(sql);
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return _dt.Rows.Count;
            }
            return 0;
        }
        /// <summary>
        /// Collects one summary line per non-empty kind of pending change for display.
        /// </summary>
        public ArrayList GetUploadInfo(ref int number)
        {
            ArrayList _informationList = new ArrayList();

            int _totalNumber = 0;

            int _itemNewNumber = Item.GetNewCreateItemsCount();
            if (_itemNewNumber > 0)
            {
                _totalNumber += _itemNewNumber;
                _informationList.Add(string.Format("离线新建的线上商品{0}项", _itemNewNumber));
            }
            int _itemModifyNumber = Item.GetModifyItemsCount();
            if (_itemModifyNumber > 0)
            {
                _totalNumber += _itemModifyNumber;
                _informationList.Add(string.Format("离线编辑的线上商品{0}项", _itemModifyNumber));
            }
            int _itemDeleteNumber = Item.GetDeletedItemsCount();
            if (_itemDeleteNumber > 0)
            {
                _totalNumber += _itemDeleteNumber;
                _informationList.Add(string.Format("离线删除的线上商品{0}项", _itemDeleteNumber));
            }
            int _itemOnLineNumber = Item.GetOnLineItemsCount();
            if (_itemOnLineNumber > 0)
            {
                _totalNumber += _itemOnLineNumber;
                _informationList.Add(string.Format("离线上架的商品{0}项", _itemOnLineNumber));
            }
            int _itemOffLineNumber = Item.GetOffLineItemsCount();
            if (_itemOffLineNumber > 0)
            {
                _totalNumber += _itemOffLineNumber;
                _informationList.Add(string.Format("离线下架的线上商品{0}项", _itemOffLineNumber));
            }

            int _itemCatModifyNumber = Item.GetCatModifyCount();
            if (_itemCatModifyNumber > 0)
            {
                _totalNumber += _itemCatModifyNumber;
                _informationList.Add(string.Format("离线修改的线上商品所属分类{0}项", _itemCatModifyNumber));
            }

            // number is the total plus 1; the extra step matches the final progress report Upload
            // makes after its last item. E.g. 3 new and 2 edited items give two lines and number
            // 6.
            number = _totalNumber + 1;
            return _informationList;
        }
        /// 批量删除
        private void UploadDelete(List<Item> templist, StreamWriter writer, BackgroundWorker worker, ref int number)
        {
            #region  批量删除
            // Tries one batch call for up to 10 items; on success each item's local row, links and
            // history are removed and the result logged.
            SrvCommitResp _resp = ItemManager.DeleteItemToServer(templist);
            if (Utils.IsHttpRetOK(_resp.err))
            {
                foreach (Item _item in templist)
                {
                    // Rows are found by item_rootid, so every local row sharing that root id is
                    // removed.
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where item_rootid=@rootId)", _item.item_rootid.Value);
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item where item_rootid=@rootId", _item.item_rootid.Value);
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id=@locId", _item.loc_id);
                    ItemLog.WriteSyncResultInfo(writer, ActionType.DELETE, _item, Utils.GetHttpRetInfo(_resp.err));
                }
            }
            else
            {
                // If the batch fails, each item is retried alone.
                foreach (Item _item in templist)
                {
                    _resp = ItemManager.DeleteItemToServer(_item.item_rootid.Value);
                    if (Utils.IsHttpRetOK(_resp.err))
                    {
                        DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where item_rootid=@rootId)", _item.item_rootid.Value);
                        DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item where item_rootid=@rootId", _item.item_rootid.Value);
                        DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id=@locId", _item.loc_id);
                        ItemLog.WriteSyncResultInfo(writer, ActionType.DELETE, _item, Utils.GetHttpRetInfo(_resp.err));
                    }
                    else
                    {
                        // An error text equal to "fake", in any case, removes the local data just
                        // like a success.
                        if (_resp.err.ToLower() == "fake")
                        {
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where item_rootid=@rootId)", _item.item_rootid.Value);
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item where item_rootid=@rootId", _item.item_rootid.Value);
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id=@locId", _item.loc_id);
                        }
                        ItemLog.WriteSyncResultInfo(writer, ActionType.DELETE, _item, Utils.GetHttpRetInfo(_resp.err));
                    }
                }
            }
            // Progress advances once per item after the whole batch is handled.
            foreach (Item _item in templist)
            {
                number++;
                worker.ReportProgress(number, "删除商品...");
            }
            #endregion
        }
        /// 批量上架
        private void UploadUpLine(List<Item> templist, StreamWriter writer, BackgroundWorker worker, ref int number, List<int> InsertFailedItems)
        {
            #region  批量上架
            // Batch listing; on success each item's sync flags are reset.
            SrvBatchOnResp _resp = ItemManager.BatchItemOn(templist);
                if (Utils.IsHttpRetOK(_resp.err))
                {
                    foreach (Item _item in templist)
                    {
                        this.InitItemInfoFromServerToLocal(_item.item_rootid.Value);
                        ItemLog.WriteSyncResultInfo(writer, ActionType.ON, _item, Utils.GetHttpRetInfo(_resp.err));
                    }
                }
                else
                {
                    foreach (Item _item in templist)
                    {
                        Item[] __item=ItemManager.GetItemBasicFromServer(new string[] { _item.item_rootid.Value });
                        // On a failed batch each item is checked on the server: a missing item is
                        // inserted again through UploadForInsertItemToServer, an existing one is
                        // listed alone.
                        if (__item == null || __item.Length == 0)
                        {
                            this.UploadForInsertItemToServer(_item, ActionType.ON, InsertFailedItems, writer);
                        }
                        else
                        {
                            _resp = ItemManager.BatchItemOn(_item.item_rootid.Value);
                            if (Utils.IsHttpRetOK(_resp.err))
                            {
                                this.InitItemInfoFromServerToLocal(_item.item_rootid.Value);
                                ItemLog.WriteSyncResultInfo(writer, ActionType.ON, _item, Utils.GetHttpRetInfo(_resp.err));
                            }
                            else
                            {
                                // A refusal with reason "already_online" still resets the local
                                // flags, so the item is not sent again.
                                if (_resp.param.reason == "already_online")
                                {
                                    this.InitItemInfoFromServerToLocal(_item.item_rootid.Value);
                                }
                                ItemLog.WriteSyncResultInfo(writer, ActionType.ON, _item, Utils.GetBatchOnErrRetInfo(_resp));
                            }
                        }
                    }
                }
                foreach (Item _item in templist)
                {
                    number++;
                    worker.ReportProgress(number, "上架商品...");
                }
            #endregion
        }
        /// 批量下架
        private void UploadOffLine(List<Item> templist, StreamWriter writer, BackgroundWorker worker, ref int number, List<int> InsertFailedItems)
        {
            #region  批量下架
            // Batch delisting with the same fallback as UploadUpLine, without the "already_online"
            // case.
            SrvCommitResp _resp = ItemManager.BatchItemOff(templist);
                        if (Utils.IsHttpRetOK(_resp.err))
                        {
                            foreach (Item _item in templist)
                            {
                                this.InitItemInfoFromServerToLocal(_item.item_rootid.Value);
                                ItemLog.WriteSyncResultInfo(writer, ActionType.OFF, _item, Utils.GetHttpRetInfo(_resp.err));
                            }
                        }
                        else
                        {
                            foreach (Item _item in templist)
                            {
                                Item[] __item = ItemManager.GetItemBasicFromServer(new string[] { _item.item_rootid.Value });
                            if (__item == null || __item.Length == 0)
                            {
                                this.UploadForInsertItemToServer(_item, ActionType.OFF, InsertFailedItems , writer);
                            }
                            else
                            {
                                _resp = ItemManager.BatchItemOff(_item.item_rootid.Value);
                                if (Utils.IsHttpRetOK(_resp.err))
                                {
                                    this.InitItemInfoFromServerToLocal(_item.item_rootid.Value);
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.OFF, _item, Utils.GetHttpRetInfo(_resp.err));
                                }
                                else
                                {
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.OFF, _item, Utils.GetHttpRetInfo(_resp.err));
                                }
                            }
                            }
                        }
                        foreach (Item _item in templist)
                        {
                            number++;
                            worker.ReportProgress(number, "下架商品...");
                        }
            #endregion 
        }
        /// <summary>
        /// Pushes local changes in a fixed order: new items one by one, edited items one by one,
        /// listings and delistings in batches of 10, pending category changes, then deletions in
        /// batches of 10. Each result goes into a log file. Cancellation throws an exception that
        /// the general catch handles like any other failure; every exit path closes the writer and
        /// raises UploadFinish with the log path.
        /// </summary>
        public void Upload(BackgroundWorker worker)
        {
            // Clears u_action, so no earlier undo entry can be replayed against the uploaded data.
            Item.DeleteActionTable();
            int nNumber = 0;
            string _uploadLogFileName = Utils.GetFilePathForSynchronizationLog("UpLoad");

            // Encoding.Default chooses the log's text encoding; false overwrites any earlier log
            // at that path.
            StreamWriter writer = new StreamWriter(_uploadLogFileName, false, Encoding.Default);
            // loc_ids whose server insert failed; FilterActionHistory skips them, since they have
            // no server root id to attach categories to.
            List<int> InsertFailedItems = new List<int> { };

            try
            {
                #region 新建商品
                // Each step reads its loc_ids first and then loads each item with GetItemById.
                DataTable _itemSet = this.GetNewCreateItems();

                if (_itemSet != null && _itemSet.Rows.Count > 0)
                {
                    for (int i = 0; i < _itemSet.Rows.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        Item _itemNew = Item.GetItemById(Convert.ToInt32(_itemSet.Rows[i][0]));
                        SrvCommitResp _resp = ItemManager.InsertItemToServer(_itemNew);
                        if (Utils.IsHttpRetOK(_resp.err))
                        {
                            // The root id and iid columns both take the server's id, and the
                            // in-memory root id is updated too before the sync flags are cleared.
                            _itemNew.Update("item_rootid", _resp.iid);
                            _itemNew.Update("iid", _resp.iid);
                            _itemNew.item_rootid.Value = _resp.iid;
                            this.InitItemInfoFromServerToLocal(_resp.iid);
                            ItemLog.WriteSyncResultInfo(writer, ActionType.INSERT, _itemNew, Utils.GetHttpRetInfo(_resp.err));
                        }
                        else
                        {
                            // A failed insert is remembered so that category changes for this item
                            // are not sent.
                            InsertFailedItems.Add(_itemNew.loc_id);
                            ItemLog.WriteSyncResultInfo(writer, ActionType.INSERT, _itemNew, Utils.GetHttpRetInfo(_resp.err));
                        }
                        nNumber++; worker.ReportProgress(nNumber, "新建商品【" + _itemNew.item_name + "】");
                    }
                }
                #endregion

                #region 更新商品
                _itemSet = this.GetModifyItems();
                if (_itemSet != null && _itemSet.Rows.Count > 0)
                {
                    for (int i = 0; i < _itemSet.Rows.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        Item _itemModify = Item.GetItemById(Convert.ToInt32(_itemSet.Rows[i][0]));
                        
                        Item[] __item=ItemManager.GetItemBasicFromServer(new string[] { _itemModify.item_rootid.Value });
                        // No server copy: an Illegal item is deleted locally and skipped, anything
                        // else is created again from the local data.
                        if (__item == null || __item.Length == 0)
                        {
                            if (_itemModify.item_status == ItemStatus.Illegal)
                            {
                                _itemModify.DeletePhysics();
                                continue;
                            }
                            this.UploadForInsertItemToServer(_itemModify, ActionType.INSERT, InsertFailedItems, writer);
                        }
                        else
                        {
                                // The local and server copies both go to ModifyItemToServer; on
                                // success the returned id is stored and the flags cleared, and an
                                // Illegal item is then removed locally.
                                SrvCommitResp _resp = ItemManager.ModifyItemToServer(_itemModify, __item[0]);
                                if (Utils.IsHttpRetOK(_resp.err))
                                {
                                    _itemModify.Update("item_rootid", _resp.iid);
                                    _itemModify.Update("iid", _resp.iid);
                                    this.InitItemInfoFromServerToLocal(_resp.iid);
                                    if (_itemModify.item_status == ItemStatus.Illegal)
                                    {
                                        _itemModify.DeletePhysics();
                                    }
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.MODIFY, _itemModify, Utils.GetHttpRetInfo(_resp.err));
                                }
                                else
                                {
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.MODIFY, _itemModify, Utils.GetHttpRetInfo(_resp.err));
                                }
                        }
                        nNumber++; worker.ReportProgress(nNumber, "修改商品【" + _itemModify.item_name + "】");
                    }
                }
                #endregion

                #region 上架商品
                _itemSet = this.GetOnLineItems();
                if (_itemSet != null && _itemSet.Rows.Count > 0)
                {
                    List<Item> _templist = new List<Item> { };
                    for (int i = 0; i < _itemSet.Rows.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        Item _item = Item.GetItemById(Convert.ToInt32(_itemSet.Rows[i][0]));

                        _templist.Add(_item);
                        // Items are collected into batches of 10; each full batch is sent at once
                        // and the remainder after the loop.
                        if (_templist.Count == 10)
                        {
                            this.UploadUpLine(_templist, writer, worker, ref nNumber, InsertFailedItems);
                            _templist.Clear();
                        }

                    }
                    if (_templist.Count > 0)
                    {
                        this.UploadUpLine(_templist, writer, worker, ref nNumber, InsertFailedItems);
                        _templist.Clear();
                    }
                }
                #endregion

                #region 下架商品
                _itemSet = this.GetOffLineItems();
                if (_itemSet != null && _itemSet.Rows.Count > 0)
                {
                    List<Item> _templist = new List<Item> { };
                    for (int i = 0; i < _itemSet.Rows.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        Item _item = Item.GetItemById(Convert.ToInt32(_itemSet.Rows[i][0]));

                        _templist.Add(_item);
                        if (_templist.Count == 10)
                        {
                            this.UploadOffLine(_templist, writer, worker, ref nNumber, InsertFailedItems);
                            _templist.Clear();
                        }

                    
                    }
                    if (_templist.Count > 0)
                    {
                        this.UploadOffLine(_templist, writer, worker, ref nNumber, InsertFailedItems);
                        _templist.Clear();
                    }
                }
                #endregion

                // Category changes run after listing and delisting and before deletions, using the
                // insert failures gathered so far.
                this.FilterActionHistory(worker,ref nNumber,writer,InsertFailedItems);

                #region 删除商品
                // Deletions come last, in batches of 10 like listing.
                _itemSet = this.GetDeletedItems();
                if (_itemSet != null && _itemSet.Rows.Count > 0)
                {
                    List<Item> _templist = new List<Item> { };
                    for (int i = 0; i < _itemSet.Rows.Count; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        Item _item = Item.GetItemById(Convert.ToInt32(_itemSet.Rows[i][0]));

                        _templist.Add(_item);
                        if (_templist.Count == 10)
                        {
                            this.UploadDelete(_templist, writer, worker, ref nNumber);
                            _templist.Clear();
                        }
                    }
                    if (_templist.Count > 0)
                    {
                        this.UploadDelete(_templist, writer, worker, ref nNumber);
                        _templist.Clear();
                    }
                }
                #endregion
                // Closing and nulling the writer here keeps the finally block from closing it a
                // second time.
                writer.Close();
                writer = null;
                nNumber++;
                worker.ReportProgress(nNumber, "完成");
                // Raised with an empty message on success, then cleared.
                if (uploadFinished != null)
                {
                    uploadFinished(_uploadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
            catch (HttpFatalException _e)
            {
                // An HttpFatalException passes its message to UploadFinish; the writer is closed
                // and progress advanced by one, as on success.
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
                nNumber++;
                worker.ReportProgress(nNumber, "");
                if (uploadFinished != null)
                {
                    log.DebugFormat("UploadFinish(path, string.Empty);");
                    uploadFinished(_uploadLogFileName, _e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                // Any other exception, including the one thrown on cancellation, is logged and
                // reported with an empty message.
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
                nNumber++;
                worker.ReportProgress(nNumber, "");
                if (uploadFinished != null)
                {
                    uploadFinished(_uploadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Re-creates an item on the server; the in-memory root id is set to "0" before the insert
        /// call.
        /// </summary>
        private void UploadForInsertItemToServer(Item item, ActionType type, List<int> InsertFailedItems, StreamWriter writer)
        {
            item.item_rootid.Value = "0";
            SrvCommitResp _resp = ItemManager.InsertItemToServer(item);

            if (Utils.IsHttpRetOK(_resp.err))
            {
                item.Update("item_rootid", _resp.iid);
                item.Update("iid", _resp.iid);
                item.item_rootid.Value = _resp.iid;
                this.InitItemInfoFromServerToLocal(_resp.iid);
                ItemLog.WriteSyncResultInfo(writer, type, item, Utils.GetHttpRetInfo(_resp.err));

                // After a successful insert every current category from GetCategorysForItem is
                // added on the server, and the item's history rows are then dropped because its
                // full category set has just been sent.
                List<GalveVan.Logic.Category.Category> _catList = Item.GetCategorysForItem(item.loc_id);
                if (_catList != null && _catList.Count > 0)
                {
                    this.UploadCatModify(_catList, item, writer);
                }
                item.DeleteActionHistory();
            }
            else
            {
                // A failure records the loc_id so that FilterActionHistory skips this item.
                InsertFailedItems.Add(item.loc_id);
                ItemLog.WriteSyncResultInfo(writer, type, item, Utils.GetHttpRetInfo(_resp.err));
            }
        }

        private void UploadCatModify(List<GalveVan.Logic.Category.Category> catList, Item item, StreamWriter writer)
        {
            // Adds the item to each category's di on the server and logs every result; failures
            // are logged without retry.
            foreach (GalveVan.Logic.Category.Category _cat in catList)
            {
                SrvCommitResp _resp = ItemManager.AddItemCategory(item.item_rootid.Value, _cat.Di);
                if (Utils.IsHttpRetOK(_resp.err))
                {
                    ItemLog.WriteSyncResultInfo(writer, ActionType.ADD_CATEGORY, item.item_name.Value, _cat.Desc, item.item_rootid.Value, Utils.GetHttpRetInfo(_resp.err));
                }
                else
                {
                    ItemLog.WriteSyncResultInfo(writer, ActionType.ADD_CATEGORY, item.item_name.Value, _cat.Desc, item.item_rootid.Value, Utils.GetHttpRetInfo(_resp.err));
                }
            }
        }
        /// <summary>
        /// 按操作轨迹向服务器同步商品的分类删除和添加
        /// </summary>
        /// <param name="itemInfo"></param>
        /// <param name="catList"></param>
        private void UploadCatModify(string itemInfo, ArrayList catList, ref int progress, StreamWriter writer, BackgroundWorker worker)
        {
            // itemInfo is "rootid|name|loc_id" and each catList entry
            // "TYPE|historyId|di|lcid|description", as built by FilterActionHistory. Nothing
            // happens for an empty root id; progress advances once per item.
            string _itemRootId = itemInfo.Split('|')[0];
            string _itemName = itemInfo.Split('|')[1];
            string _itemLocId = itemInfo.Split('|')[2];

            if (!string.IsNullOrEmpty(_itemRootId))
            {
                for (int i = 0; i < catList.Count; i++)
                {
                    if (worker.CancellationPending)
                    {
                        throw new Exception("用户终止");
                    }

                    // DEL removes the category on the server; on success, or on the errors
                    // "item_or_category_not_exist" and "limit", the history row and the local link
                    // are deleted.
                    string[] __strArray = catList[i].ToString().Split('|');
                    if (__strArray[0] == "DEL")
                    {
                        SrvCommitResp _resp = ItemManager.DelItemCategory(_itemRootId, __strArray[2]);
                        if (Utils.IsHttpRetOK(_resp.err))
                        {
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where id=@id",__strArray[1]);
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id=@item_loc_id and lcid=@lcid", _itemLocId,__strArray[3]);
                            ItemLog.WriteSyncResultInfo(writer, ActionType.REMOVE_CATEGORY, _itemName, __strArray[4], _itemRootId, Utils.GetHttpRetInfo(_resp.err));
                        }
                        else
                        {
                            // These two errors are settled locally as well, so the change is not
                            // sent again on the next upload.
                            if (_resp.err.ToLower() == "item_or_category_not_exist" || _resp.err.ToLower() == "limit")
                            {
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where id=@id",__strArray[1]);
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id=@item_loc_id and lcid=@lcid", _itemLocId, __strArray[3]);
                            }
                            ItemLog.WriteSyncResultInfo(writer, ActionType.REMOVE_CATEGORY, _itemName, __strArray[4], _itemRootId, Utils.GetHttpRetInfo(_resp.err));
                        }
                    }
                    else if (__strArray[0] == "ADD")
                    {
                        // ADD works the same way but deletes only the history row, since the link
                        // stays live.
                        SrvCommitResp _resp = ItemManager.AddItemCategory(_itemRootId, __strArray[2]);
                        if (Utils.IsHttpRetOK(_resp.err))
                        {
                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where id=@id",__strArray[1]);
                            ItemLog.WriteSyncResultInfo(writer, ActionType.ADD_CATEGORY, _itemName, __strArray[4], _itemRootId, Utils.GetHttpRetInfo(_resp.err));
                        }
                        else
                        {
                            if (_resp.err.ToLower() == "item_or_category_not_exist" || _resp.err.ToLower() == "limit")
                            {
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where id=@id", __strArray[1]);                            
                            }
                            ItemLog.WriteSyncResultInfo(writer, ActionType.ADD_CATEGORY, _itemName, __strArray[4], _itemRootId, Utils.GetHttpRetInfo(_resp.err));
                        }
                    }
                }
                progress++;
                worker.ReportProgress(progress, ("为【" + _itemName + "】修改分类"));
            }
        }
        #endregion

        #region 下载非法商品

        /// <summary>
        /// 下载非法商品
        /// </summary>
        public void DownLoadIllegalItems(BackgroundWorker worker, StreamWriter writer, ref int number)
        {
            // Downloads the server's illegal list into an open writer, 10 root ids per page, then
            // deletes rows still at item_status -9. UpdateShopForAllItemsAndCats parks old illegal
            // rows at -9 before calling this, so rows not refreshed from the server are removed.
            RootidListResult _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ILLEGAL, 0, 10);
            if (_ridList != null)
            {
                List<Item> allItems = new List<Item> { };
                // Page i asks for root ids from offset i*10; the first page was already fetched to
                // learn the total count tn.
                int pagecount=Utils.GetPageCount(_ridList.tn, 10);
                for (int i = 0; i < pagecount; ++i)
                {
                    if (i > 0)
                    {
                         _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ILLEGAL, i*10, 10);
                 

                    }
                    if (_ridList != null)
                    {
                         Item[] _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);

                         if (_items != null)
                         {
                             for (int j = 0; j < _items.Length; j++)
                             {
                                 if (worker.CancellationPending)
                                 {
                                     throw new Exception("用户终止");
                                 }

                                 if (this.UpdateItemFromServerToLocal(_items[j], worker, ref number))
                                 {
                                     ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _items[j], "成功");
                                 }
                             }
                             allItems.AddRange(_items);

                             this.GetDownloadResultInfo(_ridList, _items, writer);
                         }
                    }
                }
                // Rows at -9 that no downloaded item overwrote are deleted here.
                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item  where t_item.item_rootid<>'0' and item_status=-9");
            }
        }
        /// <summary>
        /// Stand-alone illegal-item download with its own log file and progress. Failures run
        /// DeleteItemHasNothingCat, which also removes parked rows.
        /// </summary>
        public void DownLoadIllegalItems(BackgroundWorker worker, ref int number)
        {
            Item.DeleteActionTable();
            string _downloadLogFileName = Utils.GetFilePathForSynchronizationLog("DownLoad");

            StreamWriter writer = new StreamWriter(_downloadLogFileName, false, Encoding.Default);

            // finallyNum keeps the progress total, the server count plus 1 for the final report,
            // so the error paths can fill the bar.
            int finallyNum = 1;
            try
            {
                worker.ReportProgress(0, 1);
                RootidListResult _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ILLEGAL, 0, 10);
                
                if (_ridList != null)
                {
                    worker.ReportProgress(0, _ridList.tn +1);
                    finallyNum = _ridList.tn +1;
                    List<Item> allItems = new List<Item> { };
                    // Local illegal server items lose their history and links and are parked at
                    // item_status -9; each downloaded item is then written back with the server's
                    // status, and rows still at -9 are deleted afterwards.
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_rootid<>'0' and item_status=-2)");
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id in (select loc_id from t_item where t_item.item_rootid<>'0' and item_status=-2)");
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set item_status=-9 where t_item.item_rootid<>'0' and item_status=-2");
                    int pagecount = Utils.GetPageCount(_ridList.tn, 10);
                    for (int i = 0; i < pagecount; ++i)
                    {
                        if (i > 0)
                        {
                            _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ILLEGAL, i * 10, 10);
                        }
                        if (_ridList != null)
                        {
                            Item[] _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);

                            if (_items != null)
                            {
                                for (int j = 0; j < _items.Length; j++)
                                {
                                    if (worker.CancellationPending)
                                    {
                                        throw new Exception("用户终止");
                                    }

                                    // The item's old links and history are removed by root id
                                    // before the download writes new ones.
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id in (select loc_id from t_item where t_item.item_rootid=@item_rootid)", _items[j].item_rootid.Value);
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where t_item.item_rootid=@item_rootid)", _items[j].item_rootid.Value);
                                    if (this.UpdateItemFromServerToLocal(_items[j], worker, ref number))
                                    {
                                        ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _items[j], "成功");
                                    }
                                }
                                allItems.AddRange(_items);

                                this.GetDownloadResultInfo(_ridList, _items, writer);
                            }
                        }
                    }
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item  where t_item.item_rootid<>'0' and item_status=-9");
                    writer.Close();
                    worker.ReportProgress(finallyNum, "");
                    if (uploadFinished != null)
                    {
                        uploadFinished(_downloadLogFileName, string.Empty);
                        uploadFinished = null;
                    }
                }
                else
                {
                    // A null list means the server call failed; its last error text becomes the
                    // exception message.
                    throw new Exception(Utils.LastSrvErr);
                }
            }
            catch (HttpFatalException e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                // On failure, server items left without any link and parked -9 rows are deleted.
                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
        }


        #endregion

        #region 下载所有商品

        /// <summary>
        /// Number of server-known items (iid not '0') still flagged loc_edit=1; 0 when the count
        /// cannot be read.
        /// </summary>
        public int CheckServerItemEdited()
        {
            int _num = 0;
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(*) from t_item where iid<>'0'  and loc_edit=1");
            if (_dt != null && _dt.Rows.Count != 0)
            {
                if (int.TryParse(_dt.Rows[0][0].ToString(), out _num))
                {

                    return _num;
                }
            }
            return _num;
        }

        /// <summary>
        /// Number of history rows belonging to items with a root id; 0 when the count cannot be
        /// read.
        /// </summary>
        public int CheckActionHistory()
        {
            int _num = 0;
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(*) from u_action_history where item_loc_id in (select loc_id from t_item where item_rootid<>'0')");
            if (_dt != null && _dt.Rows.Count != 0)
            {
                if (int.TryParse(_dt.Rows[0][0].ToString(), out _num))
                {

                    return _num;
                }
            }
            return _num;
        }

        /// <summary>
        /// Full download with its own log file and progress.
        /// </summary>
        public void UpdateShopForAllItemsAndCats(BackgroundWorker worker, ref int number)
        {
            string _downloadLogFileName = Utils.GetFilePathForSynchronizationLog("DownLoad");

            StreamWriter writer = new StreamWriter(_downloadLogFileName, false, Encoding.Default);

            int finallyNum = 1;
            try
            {
                worker.ReportProgress(0, 1);

                Item.DeleteActionTable();

                RootidListResult _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ALL, 0, 10);
                // The first pages of both the ALL and the ILLEGAL list are fetched up front so the
                // progress total can count both lists plus 1.
                RootidListResult _ridListTemp = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ILLEGAL, 0, 10);

                if (_ridList != null)
                {
                    worker.ReportProgress(0, _ridList.tn + _ridListTemp.tn + 1);
                    finallyNum = _ridList.tn + _ridListTemp.tn + 1;

                    number = finallyNum;
                    #region Category
                    // Customised categories are refreshed before any item links are written.
                    CategoryManager.UpdateCustomizedCategory();
                    #endregion

                    List<Item> allItems = new List<Item> { };
                    // All history and links of server items are dropped and local illegal rows are
                    // parked at -9; each downloaded item then gets its server categories anew.
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_rootid<>'0')");
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id in (select loc_id from t_item where t_item.item_rootid<>'0')");
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set item_status=-9 where t_item.item_rootid<>'0' and item_status=-2");
                    int pagecount = Utils.GetPageCount(_ridList.tn, 10);
                    for (int i = 0; i < pagecount; ++i)
                    {
                        if (i > 0)
                        {
                            _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ALL, i * 10, 10);


                        }
                        if (_ridList != null)
                        {
                            Item[] _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);

                            if (_items != null)
                            {
                                for (int j = 0; j < _items.Length; j++)
                                {
                                    if (worker.CancellationPending)
                                    {
                                        throw new Exception("用户终止");
                                    }

                                    if (this.UpdateItemFromServerToLocal(_items[j], worker, ref number))
                                    {
                                        ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _items[j], "成功");
                                    }
                                    allItems.Add(_items[j]);
                                }
                            }
                            this.GetDownloadResultInfo(_ridList, _items, writer);
                        }
                    }

                    // Builds the keep-list for the delete below: "'0'" followed by each downloaded
                    // root id's ToSQLString form; the leading '0' keeps the in(...) list valid
                    // even when nothing was downloaded.
                    String _notid = "'0'";
                    if (allItems != null && allItems.Count > 0)
                    {
                        for (int i = 0; i < allItems.Count; ++i)
                        {

                            if (!string.IsNullOrEmpty(_notid))
                            {
                                _notid += ",";

                            }
                            _notid += allItems[i].item_rootid.ToSQLString();

                        }
                    }
                    // Deletes server items that were not downloaded, leaving parked -9 rows for
                    // DownLoadIllegalItems to handle.
                    DatabaseHelper.U_Instance.ExcuteNonQuery(string.Format("delete from t_item where item_rootid not in ({0}) and loc_id in (select loc_id from t_item where t_item.item_rootid<>'0' and item_status<>-9)", _notid));
                    // The illegal list is downloaded into the same log and removes the parked rows
                    // it did not refresh.
                    this.DownLoadIllegalItems(worker, writer, ref number);

                    writer.Close();
                    worker.ReportProgress(finallyNum, "");
                    if (uploadFinished != null)
                    {
                        uploadFinished(_downloadLogFileName, string.Empty);
                        uploadFinished = null;
                    }
                }
                else
                {
                    throw new Exception(Utils.LastSrvErr);
                }
            }
            catch (HttpFatalException e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    log.DebugFormat("UploadFinish(path, string.Empty);");
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
        }
        #endregion

        #region 下载销售中的商品

        /// <summary>
        /// Downloads only the ONLINE list, with its own log file and progress; unlike the full
        /// download, no rows are parked.
        /// </summary>
        public void UpdateShopForSellItemsAndCats(BackgroundWorker worker, ref int number)
        {
            string _downloadLogFileName = Utils.GetFilePathForSynchronizationLog("DownLoad");

            StreamWriter writer = new StreamWriter(_downloadLogFileName, false, Encoding.Default);

            int finallyNum = 1;
            try
            {
                worker.ReportProgress(0, 1);

                Item.DeleteActionTable();

                RootidListResult _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ONLINE, 0, 10);

                if (_ridList != null)
                {
                    worker.ReportProgress(0, _ridList.tn + 1);
                    finallyNum = _ridList.tn + 1;
                    #region Category
                    CategoryManager.UpdateCustomizedCategory();
                    #endregion

                    List<Item> allItems = new List<Item> { };
                    // History and links of local status-1 server items are cleared first; each
                    // downloaded item then gets its server categories.
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_status=1 and item_rootid<>'0') ");
                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id in (select loc_id from t_item where item_status=1 and item_rootid<>'0') ");
                    int pagecount = Utils.GetPageCount(_ridList.tn, 10);
                    for (int i = 0; i < pagecount; ++i)
                    {
                        if (i > 0)
                        {
                            _ridList = ItemListManager.GetRootidListFromServer(GalveVan.Logic.ItemList.ListType.ONLINE, i * 10, 10);
                        }
                        if (_ridList != null)
                        {
                            Item[] _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);

                            if (_items != null)
                            {
                                for (int j = 0; j < _items.Length; j++)
                                {
                                    if (worker.CancellationPending)
                                    {
                                        throw new Exception("用户终止");
                                    }

                                    // Per-item clean-up of links and history by root id, right
                                    // before the download writes new links.
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where t_item.item_rootid=@item_rootid)",_items[j].item_rootid.Value);
                                    DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where t_item.item_rootid=@item_rootid)",  _items[j].item_rootid.Value);
                                    if (this.UpdateItemFromServerToLocal(_items[j], worker, ref number))
                                    {
                                        ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _items[j], "成功");
                                    }
                                    allItems.Add(_items[j]);
                                }

                                this.GetDownloadResultInfo(_ridList, _items, writer);
                            }
                        }
                    }
                   

                    // Same keep-list as in the full download.
                    String _notid = "'0'";
                    if (allItems != null && allItems.Count > 0)
                    {
                        for (int i = 0; i < allItems.Count; ++i)
                        {

                            if (!string.IsNullOrEmpty(_notid))
                            {
                                _notid += ",";

                            }
                            _notid += allItems[i].item_rootid.ToSQLString();

                        }
                    }

                    // Status-1 server items missing from the download are deleted.
                    DatabaseHelper.U_Instance.ExcuteNonQuery(string.Format("delete from t_item where item_rootid<>'0' and item_status=1 and item_rootid not in ({0})", _notid));
                    writer.Close();


                    worker.ReportProgress(finallyNum, "");
                    if (uploadFinished != null)
                    {
                        uploadFinished(_downloadLogFileName, string.Empty);
                        uploadFinished = null;
                    }
                }
                else
                {
                    throw new Exception(Utils.LastSrvErr);
                }
            }
            catch (HttpFatalException e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);
                if (writer != null)
                {
                    writer.Close();
                }

                this.DeleteItemHasNothingCat();

                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);
                if (writer != null)
                {
                    writer.Close();
                }

                this.DeleteItemHasNothingCat();

                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    log.DebugFormat("UploadFinish");
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
        }
        #endregion

        #region 下载某个分类下的商品

        /// <summary>
        /// Downloads the items of several local categories into one log; catpidList must be
        /// parallel to catIdlist, index for index. DeleteItemHasNothingCat runs on success and on
        /// failure.
        /// </summary>
        public void UpdateItemsForCatsFromServerToLocal(List<int> catIdlist, List<int> catpidList, BackgroundWorker worker, ref int total)
        {
            int number = 0;
            int progress = 0;
            string _downloadLogFileName = Utils.GetFilePathForSynchronizationLog("DownLoad");

            StreamWriter writer = new StreamWriter(_downloadLogFileName, false, Encoding.Default);
            worker.ReportProgress(0, 1);
            try
            {
                Item.DeleteActionTable();
               
                // First pass: fetches only the first page of each category's list to add up the
                // server counts, which become total and the progress range.
                foreach (int _catid in catIdlist)
                {
                    string[] _onInfo = CategoryManager.GetOnlineIDAndParentIDForCat(_catid);
                    RootidListResult _ridList = ItemListManager.GetRootidListFromServer(_onInfo[0], _onInfo[1], 0, 10);
                    if (_ridList != null)
                    {
                        number += _ridList.tn;
                    }
                }
                total = number;
                worker.ReportProgress(0, number + 1);
                
                // Second pass: the writer overload does the real work for each category.
                for (int i = 0; i < catIdlist.Count;++i)
                 {
                    this.UpdateItemsForCatFromServerToLocal(catIdlist[i],catpidList[i], worker, writer, ref progress);
                }
                writer.Close();

                this.DeleteItemHasNothingCat();

                worker.ReportProgress(number+1, "");
                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }

            }
            catch (HttpFatalException e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(number + 1, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                worker.ReportProgress(number + 1, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
        }
        /// <summary>
        /// Single-category download with its own log file; finallyNum is the category's server
        /// count plus 1.
        /// </summary>
        public void UpdateItemsForCatFromServerToLocal(int catid,int catpid, BackgroundWorker worker, ref int number)
        {
            string _downloadLogFileName = Utils.GetFilePathForSynchronizationLog("DownLoad");

            StreamWriter writer = new StreamWriter(_downloadLogFileName, false, Encoding.Default);

            int finallyNum = 1;
            try
            {
                Item.DeleteActionTable();
                worker.ReportProgress(0, 1);
                string[] _onInfo = CategoryManager.GetOnlineIDAndParentIDForCat(catid);
                RootidListResult _ridList = ItemListManager.GetRootidListFromServer(_onInfo[0], _onInfo[1], 0, 10);
                worker.ReportProgress(0, _ridList.tn + 1);
                finallyNum = _ridList.tn + 1;
                this.UpdateItemsForCatFromServerToLocal( catid, catpid,  worker, writer, ref number);
               
                this.DeleteItemHasNothingCat();

                writer.Close();

                worker.ReportProgress(finallyNum, "");
                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
            catch (HttpFatalException e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                number++;
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, e.Message);
                    uploadFinished = null;
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat(System.Reflection.MethodBase.GetCurrentMethod().Name + " : " + e.Message);

                this.DeleteItemHasNothingCat();

                if (writer != null)
                {
                    writer.Close();
                }
                number++;
                worker.ReportProgress(finallyNum, "");

                if (uploadFinished != null)
                {
                    uploadFinished(_downloadLogFileName, string.Empty);
                    uploadFinished = null;
                }
            }
        }

        /// <summary>
        /// Downloads one category into an open log.
        /// </summary>
        public void UpdateItemsForCatFromServerToLocal(int catid, int catpid, BackgroundWorker worker, StreamWriter writer, ref int number)
        {
            string[] _strArray=new string[2];
            // For a top-level category (catpid 0) the children are downloaded first, then items
            // listed under the parent itself that none of the children returned are linked to the
            // parent. Any other category is downloaded directly.
            if (catpid == 0)
            {
                GalveVan.Logic.Category.Category _cat=new GalveVan.Logic.Category.Category();
                _cat.Lcid = catid;
                _cat.Type = 0;
                CategoryManager.LoadCategoryChildren(_cat);
                ArrayList _al = new ArrayList();
                if (_cat.Children != null)
                {
                    // Before the children run, links and history for this category and everything
                    // below it are removed for status-1 server items.
                    this.DeleteItemsByCategoryId(catid);
                    foreach (GalveVan.Logic.Category.Category _childrenCat in _cat.Children)
                    {
                        if (worker.CancellationPending)
                        {
                            throw new Exception("用户终止");
                        }
                        // Each child is downloaded with its own server id and parent id, and the
                        // returned items are kept for the comparison below.
                        _strArray = CategoryManager.GetOnlineIDAndParentIDForCat(_childrenCat.Lcid);
                        Item[] _res = this.UpdateItemsInCatFromServerToLocal(_childrenCat.Lcid, _strArray[0], _strArray[1], writer, worker, ref number);
                        if (_res != null && _res.Length > 0)
                        {
                            _al.AddRange(_res);
                        }
                    }
                }
                _strArray = CategoryManager.GetOnlineIDAndParentIDForCat(catid);
                {
                    // The parent's own list is only fetched here, not written.
                    Item[] _tempres = this.GetItemsInCatFromServerToLocal(catid, _strArray[0], _strArray[1], writer, worker, ref number);
                    if (_tempres != null)
                    {
                        for (int i = 0; i < _tempres.Length; i++)
                        {
                            if (worker.CancellationPending)
                            {
                                throw new Exception("用户终止");
                            }
                            int j=0;
                            // Linear search for the same root id among the items the children
                            // returned; j equals the count only when none matched.
                            for (; j < _al.Count; j++)
                            {
                                if (((Item)_al[j]).item_rootid.Value==(_tempres[i]).item_rootid.Value)
                                {
                                    break;
                                }
                            }
                            if (j == _al.Count)
                            {
                                // Items found only under the parent lose any link to the parent or
                                // to 0 and their history for the parent, then are written and
                                // linked to the parent.
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where t_item.item_rootid=@item_rootid ) and (lcid=@lcid or lcid=0)", _tempres[i].item_rootid.Value, catid);
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id = (select loc_id from t_item where t_item.item_rootid=@item_rootid ) and cat_id1=@catId", _tempres[i].item_rootid.Value, catid);
                                if (this.UpdateItemFromServerToLocal(_tempres[i], catid, worker, ref number))
                                {
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _tempres[i], "成功");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                _strArray = CategoryManager.GetOnlineIDAndParentIDForCat(catid);
                this.UpdateItemsInCatFromServerToLocal(catid, _strArray[0], _strArray[1], writer, worker, ref number);
            }

            
        }

        /// <summary>
        /// Fetches every page of a server category's list and returns the items without writing
        /// them; it still clears lcid's history and status-1 links first and logs root ids that
        /// returned no item.
        /// </summary>
        public Item[] GetItemsInCatFromServerToLocal(int lcid, string catid, string catpid, StreamWriter writer, BackgroundWorker worker, ref int number)
        {
            List<Item> _res = new List<Item> { };
            RootidListResult _ridList = ItemListManager.GetRootidListFromServer(catid, catpid, 0, 10);
            if (_ridList != null)
            {
                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_status=1 and item_rootid<>'0') and cat_id1=@catId", lcid);
                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where lcid=@lcid and item_loc_id in (select loc_id from t_item where t_item.item_rootid<>'0' and item_status=1)", lcid);
                Item[] _items = null;
                int pagecount = Utils.GetPageCount(_ridList.tn, 10);
                for (int i = 0; i < pagecount; ++i)
                {
                    if (i > 0)
                    {
                        _ridList = ItemListManager.GetRootidListFromServer(catid, catpid, i * 10, 10);


                    }
                    if (_ridList != null)
                    {
                         _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);
                        if (_items != null)
                        {
                            _res.AddRange(_items);
                        }
                        this.GetDownloadResultInfo(_ridList, _items, writer);
                    }
                }
            }
            return _res.ToArray();
        }

        /// <summary>
        /// Clears lcid's history and status-1 links, then downloads every page, writing each item
        /// with a link to lcid, and returns all items received.
        /// </summary>
        public Item[] UpdateItemsInCatFromServerToLocal(int lcid, string catid, string catpid, StreamWriter writer, BackgroundWorker worker, ref int number)
        {
            List<Item> _res = new List<Item> { };
            RootidListResult _ridList = ItemListManager.GetRootidListFromServer(catid, catpid, 0, 10);
            if (_ridList != null)
            {
                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id in (select loc_id from t_item where item_status=1 and item_rootid<>'0') and cat_id1=@catId", lcid);
                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where lcid=@lcid and item_loc_id in (select loc_id from t_item where t_item.item_rootid<>'0' and item_status=1)", lcid);
                Item[] _items=null;
                int pagecount = Utils.GetPageCount(_ridList.tn, 10);
                for (int i = 0; i < pagecount; ++i)
                {
                    if (i > 0)
                    {
                        _ridList = ItemListManager.GetRootidListFromServer(catid, catpid, i * 10, 10);


                    }
                    if (_ridList != null)
                    {
                         _items = ItemManager.GetItemBasicFromServer(_ridList.rootid);

                        if (_items != null)
                        {
                            for (int j = 0; j < _items.Length; j++)
                            {
                                if (worker.CancellationPending)
                                {
                                    throw new Exception("用户终止");
                                }

                                // Removes the item's link to lcid or to 0 and its history for
                                // lcid, so the new link replaces them.
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where item_loc_id = (select loc_id from t_item where t_item.item_rootid=@item_rootid ) and (lcid=@lcid or lcid=0)", _items[j].item_rootid.Value, lcid);
                                DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id = (select loc_id from t_item where t_item.item_rootid=@item_rootid ) and cat_id1=@catId", _items[j].item_rootid.Value, lcid);
                                if (this.UpdateItemFromServerToLocal(_items[j], lcid, worker, ref number))
                                {
                                    ItemLog.WriteSyncResultInfo(writer, ActionType.DOWNLOAD, _items[j], "成功");
                                }
                            }
                            this.GetDownloadResultInfo(_ridList, _items, writer);
                        }
                        if (_items != null)
                        {
                            _res.AddRange(_items);
                        }
                    }
                }
            }
            return _res.ToArray();
        }

        #endregion

        #region 下载商品详细信息

        /// <summary>
        /// 更新某个商品的成功与否
        /// </summary>
        /// <param name="item">商品</param>
        /// <param name="catID">分类ID</param>
        /// <returns>是否成功</returns>
        public bool UpdateItemFromServerToLocal(Item item, int catID, BackgroundWorker worker, ref int number)
        {
            // Writes the item's basic data and links it to catID only; progress advances by one
            // either way.
            if (!this.UpdateItemBasicInfoFromServerToLocal(item))
            {
                number++;
                worker.ReportProgress(number, item.item_name);
                return false;
            }
            string _itemLocalCatSQL = item.GetAddLocalCatSQL(item.loc_id, catID);
            DatabaseHelper.U_Instance.ExcuteNonQuery(_itemLocalCatSQL);
            number++;
            worker.ReportProgress(number, item.item_name);
            return true;
        }
        /// <summary>
        /// 更新商品并按服务器上的分类建立关联
        /// </summary>
        /// <param name="item">商品</param>
        /// <returns>是否成功</returns>
        public bool UpdateItemFromServerToLocal(Item item, BackgroundWorker worker, ref int number)
        {
            if (!this.UpdateItemBasicInfoFromServerToLocal(item))
            {
                number++;
                worker.ReportProgress(number, item.item_name);
                return false;
            }

            // Server categories are mapped to local ones by di, each getting a link.
            ItemCatsJson _cats = ItemManager.GetCategories(item.item_rootid.Value);

            if (_cats != null && _cats.cats!=null && _cats.cats.Length > 0)
            {
                foreach (CatsInfo cat in _cats.cats)
                {
                    int _localcatID = CategoryManager.GetLcidByDi(cat.shop_cat_id);
                    string _itemAddLocalCatSQL = item.GetAddLocalCatSQL(item.loc_id, _localcatID);
                    DatabaseHelper.U_Instance.ExcuteNonQuery(_itemAddLocalCatSQL);
                }
            }
            else
            {
                // An item without server categories is linked to category 0.
                string _itemAddLocalCatSQL = item.GetAddLocalCatSQL(item.loc_id, 0);
                DatabaseHelper.U_Instance.ExcuteNonQuery(_itemAddLocalCatSQL);
            }

            number++;
            worker.ReportProgress(number, item.item_name);
            return true;
        }

        /// <summary>
        /// 更新商品的基本信息
        /// </summary>
        /// <param name="srvItem">服务器上的商品</param>
        /// <returns>是否成功</returns>
        public bool UpdateItemBasicInfoFromServerToLocal(Item srvItem)
        {
            // Merges one server item into t_item by root id. Both branches reset the edit, delete
            // and on flags afterwards.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select * from t_item where item_rootid=@item_rootid", srvItem.item_rootid.Value);
            string _itemSQL = string.Empty;
            if (_dt != null && _dt.Rows.Count > 0)
            {
                // An existing row keeps its loc_id and its local pictures: they are reconciled on
                // the local copy, and the resulting arrays are copied onto srvItem before all
                // columns are rewritten.
                Item _item = this.GetItemByRootID(srvItem.item_rootid.Value);
                srvItem.loc_id = _item.loc_id;

                // SrvIllegal from the server is stored as the local Illegal status.
                if (srvItem.item_status == ItemStatus.SrvIllegal)
                {
                    srvItem.item_status = ItemStatus.Illegal;
                }

                _item.SyncDownloadPictures(srvItem);
                srvItem.item_img_id = _item.item_img_id;
                srvItem.item_img_locid = _item.item_img_locid;

                // UpdateForDownload overwrites item_desc_id, but _dt still holds the row read
                // before it, so the check below compares with the previously stored id and fetches
                // the description only when it changed.
                srvItem.UpdateForDownload();

                //描述已变化
                if (srvItem.item_desc_id.Value != _dt.Rows[0]["item_desc_id"].ToString())
                {
                    ItemDescription _desc = ItemManager.GetItemDescFromServer(srvItem.item_rootid.Value);
                    if (_desc != null)
                    {
                        DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set item_desc=@item_desc where loc_id=@loc_id", _desc.Description, srvItem.loc_id);
                    }
                }
            }
            else
            {
                if (srvItem.item_status == ItemStatus.SrvIllegal)
                {
                    srvItem.item_status = ItemStatus.Illegal;
                }
                // srvItem is its own reference here: for slots with a server id and local id -1,
                // the image is downloaded into a new local picture before the insert writes the
                // arrays.
                srvItem.SyncDownloadPictures(srvItem);
                _itemSQL = srvItem.GetInsertSQL();
                // The auto id of the insert becomes loc_id before the description update that
                // needs it.
                long _locid = DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_itemSQL);
                srvItem.loc_id = (int)_locid;
                //描述数据
                ItemDescription _desc = ItemManager.GetItemDescFromServer(srvItem.item_rootid.Value);
                SaveItemDescription(srvItem, _desc);
            }
            this.InitItemInfoFromServerToLocal(srvItem);
            return true;
        }

        private static void SaveItemDescription(Item item, ItemDescription desc)
        {
            // A null description leaves item_desc as inserted.
            if (desc == null) { return; }
            DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set item_desc=@item_desc where loc_id=@loc_id", desc.Description,item.loc_id);
        }

        public void GetDownloadResultInfo(RootidListResult rootidListResult, Item[] items, StreamWriter writer)
        {
            // Logs a failure for each root id of the page with no matching item in items, or for
            // all of them when items is null; when items is at least as long as the id list
            // nothing is checked.
            if (rootidListResult == null)
            {
                return;
            }
            if (items == null)
            {
                for (int i = 0; i < rootidListResult.rootid.Length; ++i)
                {
                    ItemLog.WriteDownloadFail(writer, ActionType.DOWNLOAD, rootidListResult.rootid[i], "失败");
                }
            }
            else
            {
                if (rootidListResult.rootid.Length > items.Length)
                {
                    for (int i = 0; i < rootidListResult.rootid.Length; ++i)
                    {
                        int j = 0;
                        for (; j < items.Length; j++)
                        {
                            if (rootidListResult.rootid[i] == items[j].item_rootid.Value)
                            {
                                break;
                            }
                        }
                        if (j == items.Length)
                        {
                            ItemLog.WriteDownloadFail(writer, ActionType.DOWNLOAD, rootidListResult.rootid[i], "失败");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 去掉编辑标志
        /// </summary>
        /// <param name="item">商品</param>
        public void InitItemInfoFromServerToLocal(Item item)
        {
            this.InitItemInfoFromServerToLocal(item.item_rootid.Value);
        }

        public void InitItemInfoFromServerToLocal(string item_rootid)
        {
            // Marks every row with this root id as in sync: clears loc_edit, loc_delete and loc_on
            // and sets loc_type 1.
            DatabaseHelper.U_Instance.ExcuteNonQuery("update t_item set loc_edit=0,loc_delete=0,loc_on=0,loc_type=1 where item_rootid=@item_rootid", item_rootid);
        }

        /// <summary>
        /// 根据根ID查出商品
        /// </summary>
        /// <param name="rootId">根ID</param>
        /// <returns>商品</returns>
        public Item GetItemByRootID(string rootId)
        {
            // First row with this root id, or null.
            string sql = "select * from t_item where item_rootid=@item_rootid";

            DataTable itemRow = DatabaseHelper.U_Instance.ExcuteQuery(sql, rootId);

            if (itemRow != null && itemRow.Rows.Count > 0)
            {
                return new Item(itemRow.Rows[0]);
            }
            return null;
        }
        #endregion

        #region 得到修改日志 保存修改日志--复原

        /// <summary>
        /// 保存添加类目操作轨迹
        /// </summary>
        /// <param name="item_loc_id">商品本地ID</param>
        /// <param name="catId">新类目</param>
        public static void SaveActionHistoryForAdd(int item_loc_id, int catId)
        {
            // ADD rows use cat_id1 for the category and cat_id2 0; FilterActionHistory and
            // GetCatModifyCount sum them per item and category.
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values(@action_type,@cat_id1,@cat_id2,@item_loc_id)", "ADD", catId, 0, item_loc_id);
        }
        /// <summary>
        /// 保存添加类目操作轨迹
        /// </summary>
        /// <param name="item_loc_id">商品本地ID</param>
        /// <param name="catId">新类目</param>
        public static int SaveActionHistoryForAddTransaction(int item_loc_id, int catId)
        {
           // Same insert through the transaction method, returning the new row's id for use in
           // undo text.
           long _id= DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoIDTransaction("insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values(@action_type,@cat_id1,@cat_id2,@item_loc_id)", "ADD", catId, 0, item_loc_id);
           return (int)_id;
        }
        /// <summary>
        /// 根据id更新操作轨迹表
        /// </summary>
        public static int UpdateActionHistory(string colName, object val,int id)
        {
            StringBuilder _cmdstr = new StringBuilder();
            // The value is quoted with single quotes doubled; the column name goes in unchanged.
            _cmdstr.AppendFormat("update u_action_history set {0}='{1}' where id={2}", colName, val.ToString().Replace("'", "''"), id);
            return DatabaseHelper.U_Instance.ExcuteNonQuery(_cmdstr.ToString());
        }
        /// <summary>
        /// 保存删除操作轨迹
        /// </summary>
        /// <param name="item_loc_id">商品本地ID</param>
        public static void SaveActionHistoryForDel(int item_loc_id, int catId)
        {
            // DEL counterpart of SaveActionHistoryForAdd.
            DatabaseHelper.U_Instance.ExcuteNonQuery("insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values(@action_type,@cat_id1,@cat_id2,@item_loc_id)", "DEL", catId, 0, item_loc_id);
        }
        /// <summary>
        /// 保存删除操作轨迹
        /// </summary>
        /// <param name="item_loc_id">商品本地ID</param>
        public static int SaveActionHistoryForDelTransaction(int item_loc_id, int catId)
        {
            long _id= DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoIDTransaction("insert into u_action_history(action_type,cat_id1,cat_id2,item_loc_id) values(@action_type,@cat_id1,@cat_id2,@item_loc_id)", "DEL", catId, 0, item_loc_id);
            return (int)_id;
        }

        /// <summary>
        /// 保存分类操作过滤 删除和添加统一起来
        /// </summary>
        public void FilterActionHistory(BackgroundWorker reporter, ref int progress,StreamWriter writer,List<int> except_loc_ids)
        {
            //清除无效记录
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where (cat_id1 not in (select lcid from t_localcat)) or (item_loc_id not in (select loc_id from t_item))");
            // A sum per item and category (ADD +1, DEL -1) that is non-zero marks a change still
            // to send. Before this, history rows whose category or item no longer exists are
            // deleted. Items with no such change lose their soft-deleted links and all history.
            // For the rest, opposite ADD/DEL pairs for the same server category are cancelled
            // locally and what remains goes to UploadCatModify.
            string _validActions = " select sum(case action_type when 'DEL' then -1 when 'ADD' then '1' end) as action,item_loc_id  from u_action_history where item_loc_id not in (select loc_id from t_item where loc_delete=1) group by item_loc_id,cat_id1 having action<>0";
            // Soft-deleted links are dropped for items whose history sums to zero everywhere,
            // before that history itself is deleted below.
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where deleted=1 and item_loc_id in (select item_loc_id from u_action_history where item_loc_id not in (select item_loc_id from (" + _validActions + ")))");
            //删除分类操作无效表
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action_history where item_loc_id not in (select item_loc_id from (" + _validActions + "))");
            //本地商品和数据库中商品的关联性
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select loc_id,item_name,item_rootid from t_item where loc_id in (select item_loc_id from (" + _validActions + "))");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; ++i)
                {
                    int _locid = int.Parse(_dt.Rows[i]["loc_id"].ToString());                  
                    // Items whose server insert failed in this upload only advance progress.
                    if (except_loc_ids.IndexOf(_locid) == -1)
                    {
                        string _sql = " select u_action_history.id,u_action_history.action_type,u_action_history.item_loc_id,t_localcat.description,t_localcat.di as cat1,t_localcat.lcid from u_action_history inner join t_localcat on u_action_history.cat_id1=t_localcat.lcid  where item_loc_id=@item_loc_id";
                        DataTable _dtTemp = DatabaseHelper.U_Instance.ExcuteQuery(_sql, _locid);
                        ArrayList _logList = new ArrayList { };
                        if (_dtTemp != null && _dtTemp.Rows.Count > 0)
                        {
                            for (int j = 0; j < _dtTemp.Rows.Count; ++j)
                            {
                                // Entry layout "TYPE|id|di|lcid|description", the format
                                // UploadCatModify splits.
                                string _tmpSet = _dtTemp.Rows[j]["action_type"].ToString() +
                                    "|" + _dtTemp.Rows[j]["id"].ToString() +
                                    "|" + _dtTemp.Rows[j]["cat1"].ToString() +
                                    "|" + _dtTemp.Rows[j]["lcid"].ToString() +
                                    "|" + _dtTemp.Rows[j]["description"].ToString();
                                _logList.Add(_tmpSet);
                            }
                            // Pairs are matched on field 2, the server di.
                            for (int k = 0; k < _logList.Count; ++k)
                            {
                                for (int j = k + 1; j < _logList.Count; ++j)
                                {
                                    if (_logList[j].ToString().Split('|')[2] == _logList[k].ToString().Split('|')[2])
                                    {
                                        if ((_logList[k].ToString().Split('|')[0] == "ADD" && _logList[j].ToString().Split('|')[0] == "DEL")
                                            || (_logList[k].ToString().Split('|')[0] == "DEL" && _logList[j].ToString().Split('|')[0] == "ADD"))
                                        {
                                            // For an ADD/DEL pair both history rows and the
                                            // soft-deleted link are deleted; j is removed before k
                                            // so index k stays valid, and k is stepped back so the
                                            // entry now at k is examined again. E.g. {ADD d1, DEL
                                            // d1, ADD d2} leaves {ADD d2}.
                                            DatabaseHelper.U_Instance.ExcuteNonQuery(string.Format("delete from u_action_history where id in ({0})", _logList[j].ToString().Split('|')[1] + "," + _logList[k].ToString().Split('|')[1]));
                                            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from r_item_localcat where lcid=@lcid and item_loc_id=@item_loc_id and deleted=1", _logList[j].ToString().Split('|')[3], _locid);
                                            _logList.RemoveAt(j);
                                            _logList.RemoveAt(k);
                                            k--;
                                            break;
                                        }
                                    }
                                }
                            }

                        }

                        if (_logList.Count > 0)
                        {
                            this.UploadCatModify(_dt.Rows[i]["item_rootid"].ToString() + "|" + _dt.Rows[i]["item_name"].ToString() + "|" + _dt.Rows[i]["loc_id"].ToString(), _logList, ref progress, writer, reporter);
                        }
                    }
                    else
                    {
                        // Keeps the progress count equal to GetCatModifyCount's total for skipped
                        // items.
                        progress++;
                        reporter.ReportProgress(progress, ("为【" + _dt.Rows[i]["item_name"].ToString() + "】修改分类"));
                    }
                }
            }

           
        }

        #endregion

        #region 图片相关
        public int GetImageFromServerToLocal(ID imgId)
        {
            return this.GetImageFromServerToLocal(imgId.Value);
        }

        public int GetImageFromServerToLocal(string imgId)
        {
            // A 1024x1024 placeholder bitmap is passed by ref and DownloadPicture may replace it;
            // the second reference keeps the placeholder reachable so both are disposed after
            // storing, and Image.Dispose tolerates a second call when no replacement happened.
            System.Drawing.Bitmap _srvImg = new System.Drawing.Bitmap(1024, 1024);
            System.Drawing.Bitmap _blankImg = _srvImg;
            ItemManager.DownloadPicture(imgId, ref _srvImg);
            int _locImgID = PictureHelper.StoreImage(_srvImg);
            _srvImg.Dispose();
            _blankImg.Dispose();
            // A store result of 0 or less becomes -1, the empty-slot value of item_img_locid.
            if (_locImgID <= 0)
            {
                _locImgID = -1;
            }
            return _locImgID;
        }
        #endregion

        #region 记录 工具类专用

        /// <summary>
        /// 复制商品
        /// </summary>
        /// <returns></returns>
        public string CreateNameForCopy()
        {
            // Appends the copy suffix to item_name's string form.
            return this.item_name + "(副本)";
        }

        #endregion

        #region 操作轨迹

        /// <summary>
        /// 插入一条操作
        /// </summary>
        public static int InsertActionTable(string redo, string undo, int action)
        {
            // Adds an undoable action row: redo and undo are '|'-separated SQL, type 1 marks it as
            // done (UnDoAction reads type 1, ReDoAction type 0), and action is the numeric action
            // code. Returns the new id.
            long _id= DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID("insert into u_action(redo,undo,type,action) values(@redo,@undo,1,@action)",
                                            redo,
                                            undo,
                                            action);
            return (int)_id;
        }
        public static int InsertActionTableTransaction(string redo, string undo, int action)
        {
            // Transaction form, returning the new id as well.
            long _id= DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoIDTransaction("insert into u_action(redo,undo,type,action) values(@redo,@undo,1,@action)",
                                            redo,
                                            undo,
                                            action);
            return (int)_id;
        }
        /// <summary>
        /// 根据id更新操作表
        /// </summary>
        public static void UpdateActionTable(string colName, object val, int id)
        {
            // Only redo, undo and type can be updated; any other column name does nothing.
            switch (colName)
            {
                case "redo":
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set redo=@val where id=@id", val.ToString(), id);
                    break;
                case "undo":
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set undo=@val where id=@id", val.ToString(), id);
                    break;
                case "type":
                    DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set type=@val where id=@id", val.ToString(), id);
                    break;
            }
        }

        /// <summary>
        /// 删除操作表
        /// </summary>
        public static void DeleteActionTable()
        {
            // Empties the undo/redo log; most bulk operations call this before they start.
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from u_action");
        }

        /// <summary>
        /// 删除操作表
        /// </summary>
        public static void DeleteActionTableTransaction()
        {
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("delete from u_action");
        }

        //得到操作总数
        public static int GetRedoOrUndoCount()
        {
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select count(*) from u_action");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                return Convert.ToInt32(_dt.Rows[0][0]);
            }
            return 0;
        }

        /// <summary>
        /// 撤销已执行的操作
        /// </summary>
        public static bool UnDoAction()
        {
            // Reverts every done action (type 1) in table order, running each undo statement on
            // its own, and marks each row type 0; returns false when nothing was done.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select id, undo,action from u_action where type=1");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    string _undoSql = _dt.Rows[i]["undo"].ToString();
                    string _redoSql = "";
                    if (!string.IsNullOrEmpty(_undoSql))
                    {
                        string[] _actions = _undoSql.Split('|');
                        for (int j = 0; j < _actions.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(_actions[j]))
                            {
                                DatabaseHelper.U_Instance.ExcuteNonQuery(_actions[j]);
                                // The undo column is rewritten without statements that delete
                                // u_action_history or t_item rows, and for the two copy action
                                // types without r_item_localcat deletes: ReDoAction inserts those
                                // rows again with new ids and appends fresh deletes for them.
                                if (_actions[j].IndexOf("delete from u_action_history") <= -1 && _actions[j].IndexOf("delete from t_item") <= -1
                                    && !(_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_SELLSTOCK).ToString() && _actions[j].IndexOf("delete from r_item_localcat") > -1)
                                    && !(_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_LOCAL).ToString() && _actions[j].IndexOf("delete from r_item_localcat") > -1))
                                {
                                    if (!string.IsNullOrEmpty(_redoSql))
                                    {
                                        _redoSql += "|";
                                    }
                                    _redoSql += _actions[j];
                                }
                            }
                        }
                        DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set undo=@sql where id=@id", _redoSql, int.Parse(_dt.Rows[i]["id"].ToString()));
                    }
                    Item.UpdateActionTable("type", 0, int.Parse(_dt.Rows[i]["id"].ToString()));
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 撤销已执行的操作
        /// </summary>
        public static bool UnDoAction(System.ComponentModel.BackgroundWorker reporter)
        {
            // UnDoAction with progress and cancellation; a cancel returns false, leaving earlier
            // rows reverted and later ones untouched.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select id, undo,action from u_action where type=1");
            int progress = 0;
            if (_dt != null && _dt.Rows.Count > 0)
            {
                reporter.ReportProgress(0, _dt.Rows.Count);
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    if (reporter.CancellationPending)
                    {
                        return false;
                    }

                    string _undoSql = _dt.Rows[i]["undo"].ToString();
                    string _redoSql = "";
                    if (!string.IsNullOrEmpty(_undoSql))
                    {
                        string[] _actions = _undoSql.Split('|');
                        for (int j = 0; j < _actions.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(_actions[j]))
                            {
                                DatabaseHelper.U_Instance.ExcuteNonQuery(_actions[j]);
                                if (_actions[j].IndexOf("delete from u_action_history") <= -1 && _actions[j].IndexOf("delete from t_item") <= -1
                                    && !(_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_SELLSTOCK).ToString() && _actions[j].IndexOf("delete from r_item_localcat") > -1)
                                    && !(_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_LOCAL).ToString() && _actions[j].IndexOf("delete from r_item_localcat") > -1))
                                {
                                    if (!string.IsNullOrEmpty(_redoSql))
                                    {
                                        _redoSql += "|";
                                    }
                                    _redoSql += _actions[j];
                                }
                            }
                        }
                        DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set undo=@sql where id=@id", _redoSql, int.Parse(_dt.Rows[i]["id"].ToString()));
                    }
                    Item.UpdateActionTable("type", 0, int.Parse(_dt.Rows[i]["id"].ToString()));                   
                    reporter.ReportProgress(++progress);
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// 向前一个操作
        /// </summary>
        public static bool ReDoAction()
        {
            // Replays every undone action (type 0) and marks each row type 1; returns false when
            // nothing was undone.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select id,redo,undo,action from u_action where type=0");
            if ( _dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    string _redoSql = _dt.Rows[i]["redo"].ToString();
                    if (!string.IsNullOrEmpty(_redoSql))
                    {
                        string _undoSql = "";
                        string[] _actions = _redoSql.Split('|');
                        for (int j = 0; j < _actions.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(_actions[j]))
                            {
                                // Inserts into u_action_history and t_item run with
                                // ExcuteNonQueryWithAutoID so their new ids can be captured, and
                                // deletes for those ids are appended to the undo text.
                                if (_actions[j].IndexOf("insert into u_action_history") > -1)
                                {
                                   
                                    long _id=DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_actions[j]);
                                    _undoSql += "|delete from u_action_history where id="+_id.ToString();
                                }
                                else if (_actions[j].IndexOf("insert into t_item ") > -1)
                                {
                                   
                                    long _locid=DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_actions[j]);
                                    // For the two copy action types the new item's links are
                                    // deleted on undo as well.
                                    if (_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_SELLSTOCK).ToString()||_dt.Rows[i]["action"].ToString() ==((int)TransactionLogType.COPY_LOCAL_2_LOCAL).ToString())
                                    {
                                        _undoSql += "|delete from r_item_localcat where item_loc_id=" + _locid.ToString();
                                    }
                                    _undoSql += "|delete from t_item where loc_id=" + _locid.ToString();
                                }
                                else
                                {
                                        // Every other statement runs as it is.
                                        DatabaseHelper.U_Instance.ExcuteNonQuery(_actions[j]);
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_undoSql))
                        {
                            // E.g. a stored undo "update …deleted=0…" plus a replayed history
                            // insert with id 57 gives "update …deleted=0…|delete from
                            // u_action_history where id=57".
                            _undoSql=(_dt.Rows[i]["undo"].ToString()+_undoSql).Trim('|');
                            DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set undo=@sql where id=@id", _undoSql, int.Parse(_dt.Rows[i]["id"].ToString()));
                        }
                    }
                    Item.UpdateActionTable("type", 1, int.Parse(_dt.Rows[i]["id"].ToString()));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 向前一个操作
        /// </summary>
        public static bool ReDoAction(System.ComponentModel.BackgroundWorker reporter)
        {
            // ReDoAction with progress and cancellation; a cancel returns false after the rows
            // already replayed.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select id,redo,undo,action from u_action where type=0");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                int progress = 0;
                reporter.ReportProgress(0, _dt.Rows.Count);
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    if (reporter.CancellationPending)
                    {
                        return false;
                    }

                    string _redoSql = _dt.Rows[i]["redo"].ToString();
                    if (!string.IsNullOrEmpty(_redoSql))
                    {
                        string _undoSql = "";
                        string[] _actions = _redoSql.Split('|');
                        for (int j = 0; j < _actions.Length; j++)
                        {
                            if (!string.IsNullOrEmpty(_actions[j]))
                            {
                                if (_actions[j].IndexOf("insert into u_action_history") > -1)
                                {

                                    long _id = DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_actions[j]);
                                    _undoSql += "|delete from u_action_history where id=" + _id.ToString();
                                }
                                else if (_actions[j].IndexOf("insert into t_item ") > -1)
                                {

                                    long _locid = DatabaseHelper.U_Instance.ExcuteNonQueryWithAutoID(_actions[j]);
                                    if (_dt.Rows[i]["action"].ToString() == ((int)TransactionLogType.COPY_LOCAL_2_SELLSTOCK).ToString()||_dt.Rows[i]["action"].ToString()==((int)TransactionLogType.COPY_LOCAL_2_LOCAL).ToString())
                                    {
                                        _undoSql += "|delete from r_item_localcat where item_loc_id=" + _locid.ToString();
                                    }
                                    _undoSql += "|delete from t_item where loc_id=" + _locid.ToString();
                                }
                                else
                                {
                                    DatabaseHelper.U_Instance.ExcuteNonQuery(_actions[j]);
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(_undoSql))
                        {
                            _undoSql = (_dt.Rows[i]["undo"].ToString() + _undoSql).Trim('|');
                            DatabaseHelper.U_Instance.ExcuteNonQuery("update u_action set undo=@sql where id=@id", _undoSql, int.Parse(_dt.Rows[i]["id"].ToString()));
                        }
                    }
                    Item.UpdateActionTable("type", 1, int.Parse(_dt.Rows[i]["id"].ToString()));
                    reporter.ReportProgress(++progress);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 得到当前是向前还是向后操作
        /// </summary>
        /// <returns></returns>
        public static int GetRedoOrUnDo()
        {
            // Looks at the first row only: 0 when it is undone, 1 when it is done, -1 for an empty
            // table or any other value. The undo and redo methods switch all matching rows at
            // once.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select id,redo,type from u_action");
            if (_dt != null && _dt.Rows.Count > 0)
            {
                if (_dt.Rows[0]["type"].ToString() == "0")
                {
                    return 0;
                }
                else if (_dt.Rows[0]["type"].ToString() == "1")
                {
                    return 1;
                }
                return -1;
            }
            return -1;

        }
        #endregion

        #region 历史名称相关

        /// <summary>
        /// 查询最近10个商品名称，除去给定名称
        /// </summary>
        public static ArrayList SelectHistoryItems(string name)
        {
            // Latest 10 distinct names from u_history type 2 (written by Save and SaveForReDo),
            // excluding name and empty text, each wrapped with the same text as display and value
            // in AddValueForBind.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("select distinct txt from u_history where type=2 and txt<>@txt order by id desc limit 10", name);
            ArrayList _list = new ArrayList { };
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    if (!string.IsNullOrEmpty(_dt.Rows[i]["txt"].ToString()))
                    {
                       _list.Add(new AddValueForBind(_dt.Rows[i]["txt"].ToString(), _dt.Rows[i]["txt"].ToString()));
                    }
                }
            }
            return _list;
        }
        #endregion

        #region 非法商品相关的函数
        /// <summary>
        /// 得到非法商品表里的商品
        /// </summary>
        public static List<Item> GetIllegalItems()
        {
            // Items with item_status -2 outside the recycle bin; SearchItems uses the same -2 for
            // CateLogType.Illegal.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select  T.* from t_item as T where T.item_status=-2 and loc_delete=0");
         
            List<Item> _itemList = new List<Item> { };
            if (_dt != null && _dt.Rows.Count > 0)
            {
                for (int i = 0; i < _dt.Rows.Count; i++)
                {
                    Item _item = new Item(_dt.Rows[i]);
                    _itemList.Add(_item);
                }
            }
            return _itemList;
        }
        /// <summary>
        /// 导出非法商品表里的商品
        /// </summary>
        public static void GetIllegalItems(StreamWriter sw, BackgroundWorker reporter, ref int progress)
        {
            // Same selection written as CSV with CsvColumns.
            DataTable _dt = DatabaseHelper.U_Instance.ExcuteQuery("Select " + CsvColumns + " from t_item as T where T.item_status=-2 and loc_delete=0");
  
            if (_dt != null && _dt.Rows.Count > 0)
            {
                CsvStreamWriter cs = new CsvStreamWriter();
                cs.AddData(_dt, 1);
                cs.Save(reporter, sw, ref progress);
            }
        }

        #endregion

        private static string ToIdList(string ids)
        {
            // Normalises a comma-separated id list by parsing each part as an integer, e.g. " 3,
            // 05,7" gives "3,5,7"; a non-numeric part throws FormatException.
            string[] _parts = ids.Split(',');
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i] = Convert.ToInt32(_parts[i].Trim()).ToString();
            }
            return string.Join(",", _parts);
        }

        private void DeleteItemHasNothingCat()
        {
            // Deletes server items (except status -2) with no link row at all, and every row
            // parked at item_status -9; the download methods call this after category downloads
            // and on download failures.
            DatabaseHelper.U_Instance.ExcuteNonQuery("delete from t_item where (item_rootid<>'0' and item_status<>-2 and loc_id not in (select item_loc_id from r_item_localcat)) or item_status=-9");
        }
   }
}
