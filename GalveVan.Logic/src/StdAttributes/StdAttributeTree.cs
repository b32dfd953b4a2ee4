/*
 * Models standard attributes as a tree. StdAttTree owns a root StdAttNode whose Child list holds
 * nested nodes, plus a separate flat list of custom attributes. New nodes start with empty strings
 * and an empty child list rather than nulls. The tree's key dimension is the number of custom
 * attributes.
 */
using System.Collections.Generic;
using GalveVan.Logic.Classes;

namespace GalveVan.Logic.StdAttributes {
    // 标准属性树结点～表示一个标准属性
    public class StdAttNode {
        // 标准类别下属标准属性
        public List<StdAttNode> Child {
            get { return _child; }
            set { _child = value; }
        }

        // 标准属性ID
        public string StdattID {
            get { return _id; }
            set { _id = value; }
        }

        // 标准属性名
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Initialized so a new node never returns null for its ID, name or children unless a
        /// setter assigns null.
        /// </summary>
        private string _id = string.Empty;
        private string _name = string.Empty;
        private List<StdAttNode> _child = new List<StdAttNode>();
    }

    // 标准属性树（标准类别下属的）
    public class StdAttTree {
        // Constructors!
        public StdAttTree(string str) {
            CatRoot = new StdAttNode();
            CatRoot.Name = str;
            CatRoot.StdattID = str;
        }

        /// <summary>
        /// Without an argument, both the root name and ID are "Root".
        /// </summary>
        public StdAttTree() {
            CatRoot = new StdAttNode();
            CatRoot.Name = "Root";
            CatRoot.StdattID = "Root";
        }

        /*Here are my fields and properties!*/
        private StdAttNode _catroot;
        // 标准类别
        public StdAttNode CatRoot {
            get { return _catroot; }
            set { _catroot = value; }
        }

        private List<StdCustom> _stdcustoms = new List<StdCustom>();
        // 自定义属性列表
        public List<StdCustom> StdCustoms {
            get { return _stdcustoms; }
            set { _stdcustoms = value; }
        }

        /*Here are my methods!*/

        public int GetKeyDimension() {
            if (this.StdCustoms == null) {
                return 0;
            } else {
                return this.StdCustoms.Count;
            }
        }

    }

    // 标准属性树结点～表示一个自定义属性
    public class StdCustom {
        // 种子ID
        public string Idse {
            get { return _idse; }
            set { _idse = value; }
        }

        // 属性名
        public string Name {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Both default to empty strings, not null.
        /// </summary>
        private string _idse = string.Empty;
        private string _name = string.Empty;
    }
}
