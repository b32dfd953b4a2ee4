/*
 * Defines the shape of one attribute field. SubStdAttNode<T> carries the field's descriptive
 * values and a list of its values typed by T, and FieldValue is the value record used when T is
 * FieldValue. Every descriptive member is a string, including the flags, times and levels, so no
 * parsing or validation happens here. SubAttJsonAdapter uses the node with string values for
 * standard attributes and, through SaleAttNode, with FieldValue values for sale attributes.
 */
using System;
using System.Collections.Generic;

namespace GalveVan.Logic.StdAttributes
{
    /// <summary>
    /// One selectable value, made of a name, an idse, a css_name and a price, each a string that
    /// starts empty; the price is kept as text, not as a number.
    /// </summary>
    public class FieldValue
    {
        #region init class members

            public string name { get { return _name; } set { _name = value; } }

            public string idse { get { return _idse; } set { _idse = value; } }

            public string css_name { get { return _css_name; } set { _css_name = value; } }

            public string price { get { return _price; } set { _price = value; } }


            private string _name = String.Empty;

            private string _idse = String.Empty;

            private string _css_name = String.Empty;

            private string _price = String.Empty;

        #endregion

        #region construction implement

            public FieldValue()
            {
            }

        #endregion
    }
    

    /// <summary>
    /// Generic over the value type, so the same field description serves both plain string values
    /// and FieldValue records.
    /// </summary>
    public class SubStdAttNode<T>
    {
        #region init class members

            /// <summary>
            /// Unlike every other member of this class, the value list has no initializer, so it is
            /// null until it is set; code that reads field_value_list on a fresh node must allow
            /// for that.
            /// </summary>
            private List<T> _field_value_list;

            public List<T> field_value_list  { get{return _field_value_list;} set{_field_value_list = value;} }

            public string sp_class_id { get { return _sp_class_id; } set { _sp_class_id = value; } }

            public string field_name { get { return _field_name; } set { _field_name = value; } }

            public string field_level { get { return _field_level; } set { _field_level = value; } }

            public string field_func { get { return _field_func; } set { _field_func = value; } }

            public string data_type { get { return _data_type; } set { _data_type = value; } }

            public string show_type { get { return _show_type; } set { _show_type = value; } }

            public string field_code { get { return _field_code; } set { _field_code = value; } }

            public string search_id { get { return _search_id; } set { _search_id = value; } }

            public string create_time { get { return _create_time; } set { _create_time = value; } }

            public string modify_time { get { return _modify_time; } set { _modify_time = value; } }

            public string status { get { return _status; } set { _status = value; } }

            /// <summary>
            /// The is_* flags and allow_empty are stored as strings, exactly as given, with no
            /// conversion to bool.
            /// </summary>
            public string is_addprice { get { return _is_addprice; } set { _is_addprice = value; } }

            public string is_stock { get { return _is_stock; } set { _is_stock = value; } }

            public string is_desc { get { return _is_desc; } set { _is_desc = value; } }

            public string allow_empty { get { return _allow_empty; } set { _allow_empty = value; } }

            public string is_index { get { return _is_index; } set { _is_index = value; } }

            public string is_spprice { get { return _is_spprice; } set { _is_spprice = value; } }

            public string idf { get { return _idf; } set { _idf = value; } }


            private string _sp_class_id = String.Empty;

            private string _field_name = String.Empty;

            private string _field_level = String.Empty;

            private string _field_func = String.Empty;

            private string _data_type = String.Empty;

            private string _show_type = String.Empty;

            private string _field_code = String.Empty;

            private string _search_id = String.Empty;

            private string _create_time = String.Empty;

            private string _modify_time = String.Empty;

            private string _status = String.Empty;

            private string _is_addprice = String.Empty;

            private string _is_stock = String.Empty;

            private string _is_desc = String.Empty;

            private string _allow_empty = String.Empty;

            private string _is_index = String.Empty;

            private string _is_spprice = String.Empty;

            private string _idf = String.Empty;
        
        #endregion

        #region construction implement

            public SubStdAttNode()
            {
            }

        #endregion
    }

}
