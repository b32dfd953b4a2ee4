/*
 * Gathers one item's attribute data under a root id: sale attributes whose values are FieldValue
 * records, standard attributes whose values are plain strings, and a list of image id strings.
 * Every list starts empty and the root id starts as an empty string, so an instance that is never
 * filled still reads as empty rather than null. The properties only pass values through to their
 * fields, with no checking or copying.
 */
using System.Collections.Generic;

namespace GalveVan.Logic.StdAttributes
{
    public class SubAttJsonAdapter
    {
        #region init class members

            public string Rootid
            {
                get
                {
                    return rootid;
                }
                set
                {
                    rootid = value;
                }
            }

			public List<SaleAttNode<FieldValue>> sale_attr
			{
				get
				{
					return _sale_attr;
				}
				set
				{
					_sale_attr = value;
				}
			}

            public List<SubStdAttNode<string>> std_attr
            {
                get
                {
                    return _std_attr;
                }
                set
                {
                    _std_attr = value;
                }
            }

            public List<string> img_ids
            {
                get
                {
                    return _img_ids;
                }
                set
                {
                    _img_ids = value;
                }
            }


            private string rootid = string.Empty;

            private List<SaleAttNode<FieldValue>> _sale_attr = new List<SaleAttNode<FieldValue>>();

            private List<SubStdAttNode<string>> _std_attr = new List<SubStdAttNode<string>>();

            private List<string> _img_ids = new List<string>();
        
        #endregion

        #region construction implement

            public SubAttJsonAdapter()
            {
            }

        #endregion
    }

}
