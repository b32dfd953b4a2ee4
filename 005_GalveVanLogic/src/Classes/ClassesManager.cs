using GalveVan.Lib.DB;
using GalveVan.Lib.File;
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;
using GalveVan.Lib.Http.Jsons;
using GalveVan.Lib.Http.Jsons.ItemComplexSkeleton;
using GalveVan.Lib.Http.Jsons.ItemSearch;
using GalveVan.Lib.Picture;
using GalveVan.Logic.Common;
using log4net;
using JsonExSerializer;
using GalveVan.Logic.Model;
namespace GalveVan.Logic.Classes
{
    /// <summary>
    /// 一级类目json (根目录parent)
    /// </summary>
    public class ClassesJson1
    {
        private string m_icid;

        public string icid
        {
            get { return m_icid; }
            set { m_icid = value; }
        }
        private uint m_version;

        public uint version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        private string m_name;

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        private int m_class_vir_type;

        public int class_vir_type
        {
            get { return m_class_vir_type; }
            set { m_class_vir_type = value; }
        }
    }
    /// <summary>
    /// 二级类目Json （子目录children）
    /// </summary>
    public class ClassesJson2:ClassesJson1
    {
        int m_leaf;
        public int leaf
        {
            get { return m_leaf; }
            set { m_leaf = value; }
        }    
    }

    /// <summary>
    /// 类目Json
    /// </summary>
    public class ClassesJson
    {
        /// <summary>
        /// 父类目
        /// </summary>
        private ClassesJson1 m_parent;

        public ClassesJson1 parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
        /// <summary>
        /// 子类目
        /// </summary>
        private ClassesJson2[] m_children;
        public ClassesJson2[] children
        {
            get { return m_children; }
            set { m_children = value; }
        }
        
    }
    public class ClassesSearchData
    {

        string m_id;

        public string id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        string m_name;

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }
    }

    public class ClassesSearchRecord
    {
        private string m_num;

        public string num
        {
            get { return m_num; }
            set { m_num = value; }
        }
        private string m_isLeaf;

        public string isLeaf
        {
            get { return m_isLeaf; }
            set { m_isLeaf = value; }
        }
        private ClassesSearchData[] m_data;

        public ClassesSearchData[] data
        {
            get { return m_data; }
            set { m_data = value; }
        }
    }
    public class ClassesSearchResult
    {
        private ClassesSearchRecord[] m_list;

        public ClassesSearchRecord[] list
        {
            get { return m_list; }
            set { m_list = value; }
        }
       
    }
}
