/*
 * Builds a TreeView from a self-referencing DataTable, in which each row's parent column holds its
 * parent's id, and can link checkbox states between parents and children. Callers set DataSource
 * and the column-name properties, then call createTree or CreateCheckTree. Both turn rows whose
 * parent value equals RootParentIdValue into top-level nodes, placed under a named root node when
 * RootName is non-empty, and recurse by filtering a DataView on each node's id. Each data node's
 * Tag holds its DataRowView, which GetSelectedValues copies into a new table for checked nodes.
 * tree_AfterCheck spreads checks up and clears down only while IfSelectedChange is true.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// TreeViewEx 的摘要说明。
	/// </summary>
	public class TreeViewEx : System.Windows.Forms.TreeView
	{
		private TreeNode rootNode;
		private DataTable treeData;
		/// <summary>
		/// This names the column whose non-empty value pre-checks a node when CheckBoxes is on. An
		/// empty name turns pre-checking off.
		/// </summary>
		private string selectedName="";
		private string nodeName="";
		private string idName ="id";
		private string parentIdName = "parentId";
		private string showName="name";
		/// <summary>
		/// The value is compared as text in a row filter. The default gives parentId='0'.
		/// </summary>
		private object rootParentIdValue = "0";
		/// <summary>
		/// This starts false, so check linking stays off until a caller sets it.
		/// </summary>
		private bool ifSelectedChange=false;
		public TreeViewEx()
		{
			// TreeViewEx(string) calls this constructor too, so every tree links checkboxes.
			this.AfterCheck += new TreeViewEventHandler(tree_AfterCheck);
		}

		[Category("自定义属性"),Description("默认选择字段"),DefaultValue(false)]
		public string SelectedName
		{
			get{return this.selectedName;}
			set{this.selectedName=value;}
		}
		[Category("自定义属性"),Description("设定树的根节点名称"),DefaultValue(false)]
		public string RootName
		{
			get{return this.nodeName;}
			set{this.nodeName=value;}
		}

		/// <summary>
		/// Adds the root node here; createTree and CreateCheckTree fill it rather than add another.
		/// </summary>
		public TreeViewEx(string nodeName) : this()
		{
			this.nodeName = nodeName;
			rootNode = new TreeNode(nodeName);
			Nodes.Add(rootNode);
		}

		[Category("自定义属性"),Description("设定该树的数据源"),DefaultValue(false)]
		public DataTable DataSource
		{
			get{ return this.treeData;}
			set{treeData = value;}
		}
		[Category("自定义属性"),Description("要显示的数据DataTable主键的列名称，必须具有关系"),DefaultValue(false)]
		public string IdName
		{
			get{ return this.idName;}
			set{idName = value;}
		}

		[Category("自定义属性"),Description("设定该树子节点中父亲节点的标识字段名称"),DefaultValue(false)]
		public string ParentIdName
		{
			get{ return this.parentIdName;}
			set{this.parentIdName = value;}
		}

		[Category("自定义属性"),Description("设定该树要显示的列名称"),DefaultValue(false)]
		public string ShowName
		{
			get{return this.showName;}
			set{this.showName = value;}
		}

		[Category("自定义属性"),Description("设定该树第一级的父亲节点的值"),DefaultValue(false)]
		public object RootParentIdValue
		{
			get{return this.rootParentIdValue;}
			set{this.rootParentIdValue = value;}
		}

		public void createTree()
		{
			DataView childView = this.treeData.DefaultView;
			// This filter is set on the table's shared DefaultView, and the view stays filtered to
			// top-level rows after the call. Single quotes are doubled, so a'b becomes
			// parentId='a''b'.
			childView.RowFilter = this.parentIdName + "='" + Convert.ToString(rootParentIdValue).Replace("'", "''") + "'";
			// A root node is added only when RootName is set and the current root is not already
			// in the tree. Repeated calls therefore add nodes under the same root without clearing
			// earlier ones.
			if(this.nodeName !="" && !Nodes.Contains(rootNode))
			{
				rootNode = new TreeNode(nodeName);
				Nodes.Add(rootNode);
			}
			for(int i=0;i<childView.Count;i++)
			{
				TreeNode node = new TreeNode();
				node.Text = childView[i][ShowName].ToString();
				node.Tag = childView[i];
				// Checked is set before the node is attached, so AfterCheck finds no parent to
				// tick here. A DBNull value reads as an empty string and leaves the node
				// unchecked.
				if(this.CheckBoxes==true&&this.selectedName!=""&&childView[i][this.selectedName].ToString()!="")
				{					
					node.Checked = true;;
				}
				if(this.nodeName != null && this.nodeName != "")
					rootNode.Nodes.Add(node);
				else
					Nodes.Add(node);
						
				// The ids must form a tree. A row that is its own ancestor would make this
				// recursion run without end.
				CreateSubTree(node, this.treeData, childView[i][this.idName].ToString());
			}
		}

		private void CreateSubTree(TreeNode parentNode, DataTable treeData, string parentIdValue)
		{
			// A new DataView for each level keeps the recursion from changing the filter on the
			// view the caller is iterating.
			DataView childView = new DataView(treeData);
			childView.RowFilter = this.parentIdName + "='" + parentIdValue.Replace("'", "''") + "'";
			for(int i=0;i<childView.Count;i++)
			{
				TreeNode node = new TreeNode();
				node.Text = childView[i][this.showName].ToString();
				node.Tag = childView[i];

				parentNode.Nodes.Add(node);

				// Checking after attaching fires tree_AfterCheck with a parent present. With
				// IfSelectedChange on, the whole chain of ancestors becomes checked.
				if(this.CheckBoxes==true&&this.selectedName!=""&&childView[i][this.selectedName].ToString()!="")
					node.Checked = true;
				CreateSubTree(node,this.treeData,childView[i][this.idName].ToString());
			}
		}
		[Category("自定义属性"),Description("是否执行联动事件"),DefaultValue(true)]
		public bool IfSelectedChange
		{
			get{return this.ifSelectedChange;}
			set{this.ifSelectedChange = value;}
		}
		
		private void tree_AfterCheck(object sender,TreeViewEventArgs e)
		{
			if(this.ifSelectedChange)
			{
				if(e.Node.Parent !=null)
				{
					// Checking a child checks its parent, which fires this handler again and
					// climbs to the top. Unchecking a node unchecks its children, which cascades
					// down the subtree. Checking a parent leaves its children as they are.
					if(e.Node.Checked)
						e.Node.Parent.Checked=true;							
				}
				if(!e.Node.Checked)
				{							
					if(e.Node.Nodes!=null)
					{
						foreach (TreeNode node in e.Node.Nodes)
						{
							node.Checked=false;
						}
					}
				}
			}
		}

		/// <summary>
		/// 按层次顺序得到选择的值的列表
		/// </summary>
		/// <returns>被选中节点所绑定的数据行组成的DataTable</returns>
		public DataTable GetSelectedValues()
		{
			// Copying and then clearing rows yields an empty table with the source schema. Without
			// CheckBoxes the returned table stays empty.
			DataTable list = treeData.Copy();
			list.Rows.Clear();
			if (this.CheckBoxes)
			{
				foreach (TreeNode node in Nodes)
				{
					GetAllSelectedValue(node,list);
				}
			}
			return list;
		}

		/// <summary>
		/// 找到root节点及其下的每一个节点中被选中的节点，将其绑定的数据行放入表中
		/// </summary>
		/// <param name="root">节点对象</param>
		/// <param name="list">用来存储选择值的DataTable</param>
		private void GetAllSelectedValue(TreeNode root,DataTable list)
		{
			// Nodes are visited in preorder, so rows come out parent before child and siblings in
			// tree order. The named root node has no Tag, so the null check skips it.
			if(root.Checked)
			{
				DataRowView drv = (DataRowView)root.Tag;
							
				if(drv!=null)
				{
					DataRow dr = list.NewRow();
					for(int i=0;i<drv.Row.Table.Columns.Count;i++)
					{
						// Values are copied by column position, which relies on list having
						// treeData's column order.
						dr[i] = drv.Row[i];
					}
					list.Rows.Add(dr);
				}						
			}
			foreach(TreeNode node in root.Nodes)
			{
				GetAllSelectedValue(node,list);
			}
		}
		
		/// <summary>
		/// 创建支持问题设置中选择题选项区的树，
		/// 这样做是因为在这个树里面，所有不选择nodeId的问题关联树都不显示，
		/// 然而如果由onCheck事件在不创建子节点的情况下选中的话，下面子树也会选中，
		/// 并且节点不能改变checkbox的状态，而新建节点不好控制
		/// </summary>
		public void CreateCheckTree()
		{
			DataView childView = this.treeData.DefaultView;
			childView.RowFilter = this.parentIdName + "='" + Convert.ToString(rootParentIdValue).Replace("'", "''") + "'";
			if(this.nodeName !="" && !Nodes.Contains(rootNode))
			{
				rootNode = new TreeNode(nodeName);
				Nodes.Add(rootNode);
			}
			for(int i=0;i<childView.Count;i++)
			{
				TreeNode node = new TreeNode();
				node.Text = childView[i][ShowName].ToString();
				node.Tag = childView[i];
				if(this.CheckBoxes==true&&this.selectedName!=""&&childView[i][this.selectedName].ToString()!="")
				{					
					node.Checked = true;;
				}
				if(this.nodeName != null && this.nodeName != "")
					rootNode.Nodes.Add(node);
				else
					Nodes.Add(node);
						
				CreateCheckSubTree(node, this.treeData, childView[i][this.idName].ToString());
			}
		}

		private void CreateCheckSubTree(TreeNode parentNode, DataTable treeData, string parentIdValue)
		{
			DataView childView = new DataView(treeData);
			childView.RowFilter = this.parentIdName + "='" + parentIdValue.Replace("'", "''") + "'";
			for(int i=0;i<childView.Count;i++)
			{
				TreeNode node = new TreeNode();
				node.Text = childView[i][this.showName].ToString();
				node.Tag = childView[i];
				// Only nested rows read the selected column, which must exist and hold the text
				// true. This check runs before the node is attached, so unlike the selectedName
				// check below it does not tick ancestors.
				if(childView[i]["selected"].ToString() == "true")
					node.Checked = true;

				parentNode.Nodes.Add(node);

				if(this.CheckBoxes==true&&this.selectedName!=""&&childView[i][this.selectedName].ToString()!="")
					node.Checked = true;
				CreateCheckSubTree(node,this.treeData,childView[i][this.idName].ToString());
			}
		}
	}
}
