/*
 * Holds one node of a category tree: icid, version, name, leaf flag, virtual type, xb and child
 * nodes. Load first fills this node from the classes table by icid, then replaces children with
 * its direct subcategories found by picid. SelectHistoryClasses builds a newest-first list of up
 * to ten category choices from u_history and puts the given item's category at the front.
 * Instances order by icid through CompareTo.
 */
using System;
using System.Collections;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using GalveVan.Lib.DB;
using GalveVan.Lib.Http;
using GalveVan.Logic.Model;
using System.Data;
using System.Text;
using log4net;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.Classes
{
    public class Classes: IComparable<Classes>
    {
        private string m_icid;
        private uint m_version;
        private string m_name;
        private int m_leaf;
        private int m_vir_type;
        private int m_xb;
        /// <summary>
        /// The children setter turns null into an empty array. The six-argument constructor stores
        /// its array without that check.
        /// </summary>
        private Classes[] m_children = new Classes[0];

        public string icid
        {
            set { m_icid = value; }
            get { return m_icid; }
        }

        public uint version
        {
            set { m_version = value; }
            get { return m_version; }
        }

        public string name
        {
            set { m_name = value; }
            get { return m_name; }
        }

        public int leaf
        {
            set { m_leaf = value; }
            get { return m_leaf; }
        }
        
        public int vir_type
        {
            set { m_vir_type = value; }
            get { return m_vir_type; }
        }

        /// <summary>
        /// JsonExSerializer leaves this property out of JSON output.
        /// </summary>
        [JsonExSerializer.JsonExIgnore]
        public int xb
        {
            set { m_xb = value; }
            get { return m_xb; }
        }

        public Classes[] children
        {
            set 
            {
                if (value == null)
                {
                    m_children = new Classes[0];
                }
                else
                {
                   m_children = value;
                }
            }
            get { return m_children; }
        }

        /// <summary>
        /// A leaf shows its bare name. A non-leaf name is padded to 20 characters and followed by
        /// "&gt;", so "Books" gets 15 spaces and then "&gt;". Names of 20 or more characters get no
        /// padding.
        /// </summary>
        [JsonExSerializer.JsonExIgnore]
        public string DisplayRow
        {
            get
            {
                if (m_name == null)
                {
                    return null;
                }
                if (m_leaf == 1)
                {
                    return m_name;
                }
                return m_name + new string(' ', Math.Max(0, 20 - m_name.Length)) + ">";
            }
        }

        public Classes()
        {
        }

        public Classes(string icid, uint version)
        {
            this.m_icid = icid;
            this.m_version = version;
        }

        public Classes(string icid, uint version, string name)
        {
            this.m_icid = icid;
            this.m_version = version;
            this.m_name = name;
        }

        public Classes(string icid, uint version, string name, int isLeaf)
        {
            this.m_icid = icid;
            this.m_version = version;
            this.m_name = name;
            this.m_leaf = isLeaf;
        }
        
        public Classes(string icid, uint version, string name, int isLeaf, int vir)
        {
            this.m_icid = icid;
            this.m_version = version;
            this.m_name = name;
            this.m_leaf = isLeaf;
            this.m_vir_type = vir;
        }

        public Classes(string icid, uint version, string name, int isLeaf, int vir, Classes[] children)
        {
            this.m_icid = icid;
            this.m_version = version;
            this.m_name = name;
            this.m_leaf = isLeaf;
            this.m_vir_type = vir;
            this.m_children = children;
        }

        /// <summary>
        /// If LoadBasic finds no row, the node's fields keep their earlier values, but the children
        /// are still reloaded.
        /// </summary>
        public void Load()
        {
            this.LoadBasic();
            this.LoadSubCategoryNameIcidLeaf();
        }

        public void LoadBasic()
        {
            StringBuilder classesSql = new StringBuilder();
            classesSql.Append("select * from classes where icid = @icid");
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery(classesSql.ToString(), m_icid);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return;
            }

            // name and isLeaf
            DataRow dataRow = dataTable.Rows[0];
            this.m_name = dataRow["name"].ToString();
            // Only the text "False" gives 0. Any other value, including an empty one, marks the
            // node as a leaf.
            if (dataRow["leaf"].ToString() == bool.FalseString)
            {
                this.m_leaf = 0;
            }
            else
            {
                this.m_leaf = 1;
            }
            
            // These parses throw FormatException on empty or non-numeric columns. Nothing here
            // catches it, so the exception reaches the caller of Load or LoadBasic.
            this.m_version = uint.Parse(dataRow["version"].ToString());
            this.m_vir_type = int.Parse(dataRow["virtual"].ToString());
            this.m_xb = int.Parse(dataRow["xb"].ToString());
        }

        /// <summary>
        /// Only load name, icid and leaf of the sub category.
        /// </summary>
        public void LoadSubCategoryNameIcidLeaf()
        {
            StringBuilder classesSql = new StringBuilder();
            classesSql.Append("select name, icid, leaf from classes where picid = @picid");
            // The node's own icid is the value for @picid. The result replaces any existing
            // children array.
            DataTable dataTable = DatabaseHelper.G_Instance.ExcuteQuery(classesSql.ToString(), icid);

            children = new Classes[dataTable.Rows.Count];
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // A child gets version 0 and leaf 0. Unlike LoadBasic, only the exact text "True"
                // makes it a leaf.
                children[i] = new Classes(dataTable.Rows[i]["icid"].ToString(), 0,
                                               dataTable.Rows[i]["name"].ToString(), 0);
                if (dataTable.Rows[i]["leaf"].ToString() == bool.TrueString)
                {
                    children[i].leaf = 1;
                }
            }
        }

        /// <summary>
        /// Reads up to 10 distinct txt/val pairs of type 1, newest id first, and skips rows with an
        /// empty val. If item is null, or its icid is empty or "0", that list is returned
        /// unchanged.
        /// </summary>
        public ArrayList SelectHistoryClasses(Item item)
        {
            DataTable dataTable = DatabaseHelper.U_Instance.ExcuteQuery("select distinct txt,val from u_history where type=1 order by id desc limit 10");
            ArrayList _list = new ArrayList();
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    if (string.IsNullOrEmpty(dataTable.Rows[i]["val"].ToString()))
                        continue;
                    _list.Add(new GalveVan.Lib.Util.AddValueForBind(dataTable.Rows[i]["txt"].ToString(), dataTable.Rows[i]["val"].ToString()));
                }
            }
            if (item != null && !string.IsNullOrEmpty(item.icid.Value) && item.icid.Value != "0")
            {
                GalveVan.Lib.Util.AddValueForBind itemInfo = new GalveVan.Lib.Util.AddValueForBind(item.LoadClassName(), item.icid.Value);

                int index = 0;
                for (index = 0; index < _list.Count; index++)
                {
                    if (((GalveVan.Lib.Util.AddValueForBind)_list[index]).ValueStr == itemInfo.ValueStr)//去除重复的类目项
                    {
                        _list.RemoveAt(index);
                        // Stepping back after RemoveAt makes the loop test the entry that shifted
                        // into this slot, so every duplicate is removed.
                        index--;
                    }
                }
                // Trims the last entry when the list is still full, keeping the count at 10 after
                // the insert.
                if (index == _list.Count && _list.Count == 10)//保证列表只有10个值
                {
                    _list.RemoveAt(_list.Count-1);
                }
                // The loop ends with index equal to Count, so only the size decides the trim. For
                // example, 10 entries with one duplicate drop to 9 and become 10 after this
                // insert. With no duplicate, the last entry is dropped first.
                _list.Insert(0, itemInfo);
            }
            return _list;
        }

        #region IComparable<Classes> Members

        /// <summary>
        /// Uses culture-sensitive, case-sensitive string.Compare, and a null icid sorts first. A
        /// null other throws NullReferenceException.
        /// </summary>
        public int CompareTo(Classes other)
        {
            return string.Compare(this.icid,other.icid);
        }

        #endregion
    }
}
