/*
 * Holds a node's path, its icid and whether it is a leaf, all set through the constructor.
 */
using System;

namespace GalveVan.Logic.Model
{
    class TreeNode
    {
        public String path;
        public String icid;
        public bool leaf;
  
       
        public TreeNode(String path, String icid, bool leaf)
        {
            this.path = path;
            this.icid = icid;
            this.leaf = leaf;
        }

    }
}
