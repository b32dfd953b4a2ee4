/*
 * Plain data holders for item records and their related lists, with no logic beyond get and set.
 * ItemJson carries one item's identifiers, name, location, integer counters and flags, image ids,
 * time values and several string extras. ItemDescJson holds a description along with the same
 * item_rootid and _desc_id values that ItemJson also exposes, so the two can be matched on those
 * values. ItemListJson wraps a list of ItemJson, and ItemCatsJson wraps an array of CatsInfo
 * pairs. Every setter stores its value unchanged, including null.
 */
namespace GalveVan.Logic.Items
{
    using System.Collections.Generic;
    /// <summary>
    /// Holds one description body, vr_item_desc, together with the item_rootid and _desc_id values
    /// that tie it to an ItemJson; all three start as null.
    /// </summary>
    public class ItemDescJson
    {
        private string m_item_rootid;
        private string m_desc_id;
        private string m_item_desc;
        public string item_rootid
        {
            get { return m_item_rootid; }
            set { m_item_rootid = value; }
        }
        /// <summary>
        /// Exposed under the name _desc_id, with a leading underscore that its backing field
        /// m_desc_id lacks; ItemJson exposes the same name.
        /// </summary>
        public string _desc_id
        {
            get { return m_desc_id; }
            set { m_desc_id = value; }
        }
        public string vr_item_desc
        {
            get { return m_item_desc; }
            set { m_item_desc = value; }
        }
    }
    /// <summary>
    /// Flat record of one item. Each field has a public property named as the field without its m_
    /// prefix, except item_creat_time, which is backed by m_item_create_time, and _desc_id, which
    /// is backed by m_desc_id.
    /// </summary>
    public class ItemJson
    {
        private string m_iid;
        private string m_sid;
        private string m_item_name;
        private string m_icid;
        private string m_item_province;
        private string m_item_city;
        /// <summary>
        /// Every int field starts at 0, which is also the C# default, so an unset counter, flag or
        /// time reads as 0 and cannot be told apart from a stored 0.
        /// </summary>
        private int m_item_price = 0;
        private int m_item_count = 0;
        private int m_item_buy_count = 0;
        private int m_item_period = 0;
        private int m_item_has_invoice = 0;
        private int m_item_has_warranty = 0;
        private int m_item_quality = 0;
        private string m_item_img0_id;
        private string m_item_img1_id;
        private string m_item_img2_id;
        private string m_item_img3_id;
        private string m_item_rootid;
        private int m_item_create_time = 0;
        private int m_item_modify_time = 0;
        private int m_item_start_time = 0;
        private int m_item_illegal_reason = 0;
        private int m_item_is_online = 0;
        private int m_item_vir_type = 0;
        private int m_item_has_shopcat = 0;
        private int m_item_status = 0;
        private int m_item_end_time = 0;
        /// <summary>
        /// The vt_ strings, m_desc_id and m_scid start as null, so callers reading them must allow
        /// for null.
        /// </summary>
        private string m_vt_item_shipping_cost;
        private string m_vt_item_attr;
        private string m_vt_item_custom_attr;
        private string m_desc_id;
        private string m_scid;
        private int m_item_xb = 0;
        /// <summary>
        /// item_pid is the only string field here that starts as string.Empty rather than null, so
        /// it reads as empty until it is assigned; its setter still accepts null.
        /// </summary>
        private string m_item_pid = string.Empty;

        public string iid
        {
            get { return m_iid; }
            set { m_iid = value; }
        }

        public string sid
        {
            get { return m_sid; }
            set { m_sid = value; }
        }

        public string item_name
        {
            get { return m_item_name; }
            set { m_item_name = value; }
        }

        public string icid
        {
            get { return m_icid; }
            set { m_icid = value; }
        }

        public string item_province
        {
            get { return m_item_province; }
            set { m_item_province = value; }
        }

        public string item_city
        {
            get { return m_item_city; }
            set { m_item_city = value; }
        }

        public int item_price
        {
            get { return m_item_price; }
            set { m_item_price = value; }
        }

        public int item_count
        {
            get { return m_item_count; }
            set { m_item_count = value; }
        }
        public int item_buy_count
        {
            get { return m_item_buy_count; }
            set { m_item_buy_count = value; }
        }
        public int item_period
        {
            get { return m_item_period; }
            set { m_item_period = value; }
        }
        public int item_has_invoice
        {
            get { return m_item_has_invoice; }
            set { m_item_has_invoice = value; }
        }
        public int item_has_warranty
        {
            get { return m_item_has_warranty; }
            set { m_item_has_warranty = value; }
        }

        public int item_quality
        {
            get { return m_item_quality; }
            set { m_item_quality = value; }
        }
        public string item_img0_id
        {
            get { return m_item_img0_id; }
            set { m_item_img0_id = value; }
        }
        public string item_img1_id
        {
            get { return m_item_img1_id; }
            set { m_item_img1_id = value; }
        }
        public string item_img2_id
        {
            get { return m_item_img2_id; }
            set { m_item_img2_id = value; }
        }

        public string item_img3_id
        {
            get { return m_item_img3_id; }
            set { m_item_img3_id = value; }
        }

        public string item_rootid
        {
            get { return m_item_rootid; }
            set { m_item_rootid = value; }
        }

        /// <summary>
        /// The property is spelled item_creat_time while its field is m_item_create_time, so
        /// anything that maps by property name sees the shorter spelling.
        /// </summary>
        public int item_creat_time
        {
            get { return m_item_create_time; }
            set { m_item_create_time = value; }
        }

        public int item_modify_time
        {
            get { return m_item_modify_time; }
            set { m_item_modify_time = value; }
        }

        public int item_start_time
        {
            get { return m_item_start_time; }
            set { m_item_start_time = value; }
        }

        public int item_illegal_reason
        {
            get { return m_item_illegal_reason; }
            set { m_item_illegal_reason = value; }
        }

        public int item_is_online
        {
            get { return m_item_is_online; }
            set { m_item_is_online = value; }
        }
        public int item_vir_type
        {
            get { return m_item_vir_type; }
            set { m_item_vir_type = value; }
        }
        public int item_has_shopcat
        {
            get { return m_item_has_shopcat; }
            set { m_item_has_shopcat = value; }
        }

        public int item_status
        {
            get { return m_item_status; }
            set { m_item_status = value; }
        }

        public int item_end_time
        {
            get { return m_item_end_time; }
            set { m_item_end_time = value; }
        }
        public string vt_item_shipping_cost
        {
            get { return m_vt_item_shipping_cost; }
            set { m_vt_item_shipping_cost = value; }
        }

        public string vt_item_attr
        {
            get { return m_vt_item_attr; }
            set { m_vt_item_attr = value; }
        }

        public string vt_item_custom_attr
        {
            get { return m_vt_item_custom_attr; }
            set { m_vt_item_custom_attr = value; }
        }

        public string _desc_id
        {
            get { return m_desc_id; }
            set { m_desc_id = value; }
        }

        public string scid
        {
            get { return m_scid; }
            set { m_scid = value; }
        }
        public int item_xb
        {
            get { return m_item_xb; }
            set { m_item_xb = value; }
        }
        public string item_pid
        {
            get { return m_item_pid; }
            set { m_item_pid = value; }
        }
    }

    /// <summary>
    /// Wrapper around a List of ItemJson. m_list has no initializer, so list is null until it is
    /// set, and the setter keeps the caller's List instance rather than copying it.
    /// </summary>
    public class ItemListJson
    {
        private List<ItemJson> m_list;
        public List<ItemJson> list
        {
            get { return m_list; }
            set { m_list = value; }
        }

    }
    /// <summary>
    /// One pair of shop category ids, shop_cat_pid and shop_cat_id, both strings that start as
    /// null.
    /// </summary>
    public class CatsInfo
    {
        private string m_shop_cat_pid;
        private string m_shop_cat_id;
        public string shop_cat_pid
        {
            get { return m_shop_cat_pid; }
            set { m_shop_cat_pid = value; }
        }
        public string shop_cat_id
        {
            get { return m_shop_cat_id; }
            set { m_shop_cat_id = value; }
        }
    }
    public class ItemCatsJson
    {
        /// <summary>
        /// Unlike the attribute root types, cats has no empty-array default and no null guard, so
        /// it is null until assigned and can be set back to null.
        /// </summary>
        private CatsInfo[] m_cats;
        public CatsInfo[] cats
        {
            get { return m_cats; }
            set { m_cats = value; }
        }
    }

}
