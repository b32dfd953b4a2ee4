/**
 *  一键生成模板
 * 
 */

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GalveVan.Logic.Category;
using GalveVan.Logic.Items;
using GalveVan.Logic.Model;
using GalveVan.UI.Comm;

namespace GalveVan.UI.Forms
{
	/// <summary>
	/// Dialog that builds a listing template. The item source comes from lorbefenTree1 and the list, or
	/// the template starts blank. lorbefenTree2 picks the storage category. Editing happens in the
	/// CreateItem dialog, and the result is saved as CateLogType.Template.
	/// </summary>
	public class CreateTemplate : Form
	{
		private System.ComponentModel.IContainer components;
		private LorbefenTree lorbefenTree1;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Button button1;
		private LorbefenTree lorbefenTree2;
        /// <summary>
        /// The form holds one data source for its whole lifetime. It is built with the
        /// parameterless constructor, and CreateTemplate_Load gives it its list and view. Each
        /// category choice in lorbefenTree1 replaces its item list through Objects1.
        /// </summary>
        private VirtualDataSource Datasource = new VirtualDataSource();
		private GroupBox groupBox3;
		private RadioButton rb_new_temp;
		private RadioButton rb_existing_temp;
		private FastObjectListView lorbefenItemList1;
		private OLVColumn olvColumnName;
		private OLVColumn olvColumnClass;
		private OLVColumn olvColumnPrice;
		private OLVColumn olvColumnYunFei;
		private OLVColumn olvColumnNewOld;
		private OLVColumn olvColumnUsefulLife;
		private OLVColumn olvColumnTime;
		/// <summary>
		/// Holds the tag from the latest CategoryChosen event of lorbefenTree1. This includes null,
		/// which clears it.
		/// </summary>
		private NodeTag _cachedCategory = null;
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer starts with rb_existing_temp checked, so groupBox1 is shown. groupBox2 sits
		/// at y=321 and button1 at y=520, the same positions rb_existing_temp_CheckedChanged
		/// restores. lorbefenItemList1 runs in VirtualMode, so its rows come from the data source,
		/// not from Items.Add.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new GroupBox();
			this.lorbefenItemList1 = new FastObjectListView();
			this.olvColumnName = new OLVColumn();
			this.olvColumnClass = new OLVColumn();
			this.olvColumnPrice = new OLVColumn();
			this.olvColumnYunFei = new OLVColumn();
			this.olvColumnNewOld = new OLVColumn();
			this.olvColumnUsefulLife = new OLVColumn();
			this.olvColumnTime = new OLVColumn();
			this.lorbefenTree1 = new LorbefenTree();
			this.groupBox2 = new GroupBox();
			this.lorbefenTree2 = new LorbefenTree();
			this.button1 = new Button();
			this.groupBox3 = new GroupBox();
			this.rb_new_temp = new RadioButton();
			this.rb_existing_temp = new RadioButton();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lorbefenItemList1)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lorbefenItemList1);
			this.groupBox1.Controls.Add(this.lorbefenTree1);
			this.groupBox1.Location = new Point(7, 50);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(950, 265);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "选择模板";
			// 
			// lorbefenItemList1
			// 
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnName);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnClass);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnPrice);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnYunFei);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnNewOld);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnUsefulLife);
			this.lorbefenItemList1.AllColumns.Add(this.olvColumnTime);
			this.lorbefenItemList1.AlternateRowBackColor = Color.FromArgb(224, 224, 224);
			this.lorbefenItemList1.BackgroundData = null;
			this.lorbefenItemList1.Columns.AddRange(new ColumnHeader[] {
				this.olvColumnName,
				this.olvColumnClass,
				this.olvColumnPrice,
				this.olvColumnYunFei,
				this.olvColumnNewOld,
				this.olvColumnUsefulLife,
				this.olvColumnTime});
			this.lorbefenItemList1.Cursor = Cursors.Default;
			this.lorbefenItemList1.Dock = DockStyle.Fill;
			this.lorbefenItemList1.FullRowSelect = true;
			this.lorbefenItemList1.GridLines = true;
			this.lorbefenItemList1.Location = new Point(223, 17);
			this.lorbefenItemList1.MenuLabelSortAscending = "";
			this.lorbefenItemList1.MenuLabelSortDescending = "";
			this.lorbefenItemList1.MenuLabelUnsort = "";
			this.lorbefenItemList1.Name = "lorbefenItemList1";
			this.lorbefenItemList1.OverlayImage.Offset = new Size(10, 20);
			this.lorbefenItemList1.RowHeight = 14;
			this.lorbefenItemList1.SelectedColumnTint = Color.FromArgb(15, 192, 192, 255);
			this.lorbefenItemList1.ShowCommandMenuOnRightClick = true;
			this.lorbefenItemList1.ShowGroups = false;
			this.lorbefenItemList1.ShowImagesOnSubItems = true;
			this.lorbefenItemList1.Size = new Size(724, 245);
			this.lorbefenItemList1.TabIndex = 2;
			this.lorbefenItemList1.TintSortColumn = true;
			this.lorbefenItemList1.UseAlternatingBackColors = true;
			this.lorbefenItemList1.UseCompatibleStateImageBehavior = false;
			this.lorbefenItemList1.UseCustomSelectionColors = true;
			this.lorbefenItemList1.UseHotItem = true;
			this.lorbefenItemList1.View = View.Details;
			this.lorbefenItemList1.VirtualMode = true;
			// 
			// olvColumnName
			// 
			this.olvColumnName.FillsFreeSpace = true;
			this.olvColumnName.HeaderFont = null;
			this.olvColumnName.MinimumWidth = 200;
			this.olvColumnName.Text = "标题";
			this.olvColumnName.Width = 220;
			// 
			// olvColumnClass
			// 
			this.olvColumnClass.HeaderFont = null;
			this.olvColumnClass.Text = "类目";
			this.olvColumnClass.Width = 220;
			// 
			// olvColumnPrice
			// 
			this.olvColumnPrice.HeaderFont = null;
			this.olvColumnPrice.Text = "价格";
			// 
			// olvColumnYunFei
			// 
			this.olvColumnYunFei.HeaderFont = null;
			this.olvColumnYunFei.Text = "运费";
			this.olvColumnYunFei.Width = 100;
			// 
			// olvColumnNewOld
			// 
			this.olvColumnNewOld.HeaderFont = null;
			this.olvColumnNewOld.Text = "新旧";
			// 
			// olvColumnUsefulLife
			// 
			this.olvColumnUsefulLife.HeaderFont = null;
			this.olvColumnUsefulLife.Text = "有效期";
			// 
			// olvColumnTime
			// 
			this.olvColumnTime.HeaderFont = null;
			this.olvColumnTime.Text = "操作日志";
			this.olvColumnTime.Width = 180;
			// 
			// lorbefenTree1
			// 
			this.lorbefenTree1.AllowDrop = true;
			this.lorbefenTree1.Dock = DockStyle.Left;
			this.lorbefenTree1.ForCategoryUsage = false;
			this.lorbefenTree1.Forlocalitemcopy = false;
			this.lorbefenTree1.ForNormalUsage = true;
			this.lorbefenTree1.ForOnLineMoveUsage = false;
			this.lorbefenTree1.ForTemplateUsage = false;
			this.lorbefenTree1.FullRowSelect = true;
			this.lorbefenTree1.HideSelection = false;
			this.lorbefenTree1.ItemHeight = 18;
			this.lorbefenTree1.Location = new Point(3, 17);
			this.lorbefenTree1.Name = "lorbefenTree1";
			this.lorbefenTree1.RightClickPermit = false;
			this.lorbefenTree1.ShowDraft = true;
			this.lorbefenTree1.ShowIllegal = false;
			this.lorbefenTree1.ShowLocalCategory = true;
			this.lorbefenTree1.ShowOffLine = true;
			this.lorbefenTree1.ShowShopCategory = true;
			this.lorbefenTree1.ShowTempletes = true;
			this.lorbefenTree1.ShowTrash = false;
			this.lorbefenTree1.Size = new Size(220, 245);
			this.lorbefenTree1.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.lorbefenTree2);
			this.groupBox2.Location = new Point(7, 321);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new Size(949, 181);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "存储位置";
			// 
			// lorbefenTree2
			// 
			this.lorbefenTree2.AllowDrop = true;
			this.lorbefenTree2.Dock = DockStyle.Fill;
			this.lorbefenTree2.ForCategoryUsage = false;
			this.lorbefenTree2.Forlocalitemcopy = false;
			this.lorbefenTree2.ForNormalUsage = false;
			this.lorbefenTree2.ForOnLineMoveUsage = false;
			this.lorbefenTree2.ForTemplateUsage = true;
			this.lorbefenTree2.HideSelection = false;
			this.lorbefenTree2.ItemHeight = 18;
			this.lorbefenTree2.Location = new Point(3, 17);
			this.lorbefenTree2.Name = "lorbefenTree2";
			this.lorbefenTree2.RightClickPermit = false;
			this.lorbefenTree2.ShowDraft = false;
			this.lorbefenTree2.ShowIllegal = false;
			this.lorbefenTree2.ShowLocalCategory = false;
			this.lorbefenTree2.ShowOffLine = false;
			this.lorbefenTree2.ShowShopCategory = true;
			this.lorbefenTree2.ShowTempletes = true;
			this.lorbefenTree2.ShowTrash = false;
			this.lorbefenTree2.Size = new Size(943, 161);
			this.lorbefenTree2.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Location = new Point(10, 520);
			this.button1.Name = "button1";
			this.button1.Size = new Size(82, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "开始编辑 ->";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.rb_new_temp);
			this.groupBox3.Controls.Add(this.rb_existing_temp);
			this.groupBox3.Location = new Point(7, 10);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new Size(946, 34);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			// 
			// rb_new_temp
			// 
			this.rb_new_temp.AutoSize = true;
			this.rb_new_temp.Location = new Point(107, 12);
			this.rb_new_temp.Name = "rb_new_temp";
			this.rb_new_temp.Size = new Size(71, 16);
			this.rb_new_temp.TabIndex = 5;
			this.rb_new_temp.TabStop = true;
			this.rb_new_temp.Text = "新建模板";
			this.rb_new_temp.UseVisualStyleBackColor = true;
			this.rb_new_temp.CheckedChanged += new EventHandler(this.rb_new_temp_CheckedChanged);
			// 
			// rb_existing_temp
			// 
			this.rb_existing_temp.AutoSize = true;
			this.rb_existing_temp.Checked = true;
			this.rb_existing_temp.Location = new Point(14, 12);
			this.rb_existing_temp.Name = "rb_existing_temp";
			this.rb_existing_temp.Size = new Size(95, 16);
			this.rb_existing_temp.TabIndex = 4;
			this.rb_existing_temp.TabStop = true;
			this.rb_existing_temp.Text = "使用已有模板";
			this.rb_existing_temp.UseVisualStyleBackColor = true;
			this.rb_existing_temp.CheckedChanged += new EventHandler(this.rb_existing_temp_CheckedChanged);
			// 
			// CreateTemplate
			// 
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(963, 568);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateTemplate";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "生成模板";
			this.Load += new EventHandler(this.CreateTemplate_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lorbefenItemList1)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
		}

		#region 内嵌类
		/// <summary>
		/// Serves rows from an in-memory List&lt;Item&gt;. Sort reorders that same list in place,
		/// so later GetNthObject calls return rows in sorted order.
		/// </summary>
		private class VirtualDataSource : AbstractVirtualListDataSource
		{
			private VirtualObjectListView listview;
			private List<Item> Objects;

			public VirtualDataSource(VirtualObjectListView listView, List<Item> objectList)
				: base(listView)
			{
				Objects = objectList;
			}

			public VirtualDataSource(VirtualObjectListView listView)
				: base(listView)
			{
			}

			public VirtualDataSource()
			{
			}

			/// <summary>
			/// Uses List.IndexOf, so it matches by Item's equality and returns -1 when the model is
			/// not in the current list.
			/// </summary>
			public override int GetObjectIndex(object model)
			{
				return Objects.IndexOf((Item)model);
			}

			/// <summary>
			/// Sets both the private listview and the inherited listView. The base class then has
			/// the view even after the parameterless constructor, which passes no view to base.
			/// </summary>
			public VirtualObjectListView Listview
			{
				set
				{
					listview = value;
					listView = value;
				}
			}

			/// <summary>
			/// The index wraps around the list length: with 5 items, n=7 returns the item at index
			/// 2.
			/// </summary>
			public override object GetNthObject(int n)
			{
				return Objects[n % Objects.Count];
			}

			public override int GetObjectCount()
			{
				return Objects.Count;
			}

			/// <summary>
			/// Only reorders Objects. The CustomSorter set in CreateTemplate_Load calls BuildList
			/// afterwards so the virtual rows are redrawn.
			/// </summary>
			public override void Sort(OLVColumn column, SortOrder order)
			{				
				Objects.Sort(new MasterListSorter(column, order));
			}

			public override int SearchText(string value, int first, int last, OLVColumn column)
			{
				return DefaultSearchText(value, first, last, column, this);
			}

			/// <summary>
			/// Assigning a new list swaps all rows at once. The caller must then call BuildList, as
			/// lorbefenTree1_CategoryChosen does.
			/// </summary>
			public List<Item> Objects1
			{
				get { return Objects; }
				set { Objects = value; }
			}
		}

		internal class MasterListSorter : Comparer<Item>
		{
			private OLVColumn column;
			private SortOrder sortOrder;

			public MasterListSorter(OLVColumn col, SortOrder order)
			{
				column = col;
				sortOrder = order;
			}

			/// <summary>
			/// Compares the column's displayed values, except for the price column. A null sorts
			/// before any non-null value: x null and y set gives -1 in ascending order. Every order
			/// other than Ascending negates the result, so nulls move to the end.
			/// </summary>
			public override int Compare(Item x, Item y)
			{
				IComparable xValue = column.GetValue(x) as IComparable;
				IComparable yValue = column.GetValue(y) as IComparable;
				// The price column shows text ("100.00" before "20.00"); prices compare as numbers.
				if (column.Text == "价格")
				{
					// The raw stored price is used, so 10000 sorts above 2000 even though their
					// shown text is "100.00" and "20.00".
					xValue = x.item_price;
					yValue = y.item_price;
				}
				int result = 0;
				if (xValue == null || yValue == null)
				{
					if (xValue == null && yValue == null)
					{
						result = 0;
					}
					else if (xValue != null)
					{
						result = 1;
					}
					else
					{
						result = -1;
					}
				}
				else
				{
					result = xValue.CompareTo(yValue);
				}
				// SortOrder.None also falls through to the negated result.
				if (sortOrder == SortOrder.Ascending)
				{
					return result;
				}
				return -result;
			}
		}
		#endregion
		public CreateTemplate()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void CreateTemplate_Load(object sender, EventArgs e)
		{
			lorbefenTree1.Init();
			// Collapses each child of the first root node so each tree opens showing only its top
			// level.
			if (lorbefenTree1.Nodes[0] != null)
			{
				foreach (TreeNode tn in lorbefenTree1.Nodes[0].Nodes)
				{
					tn.Collapse();
				}
			}

			lorbefenTree2.Init();
			if (lorbefenTree2.Nodes[0] != null)
			{
				foreach (TreeNode tn in lorbefenTree2.Nodes[0].Nodes)
				{
					tn.Collapse();
				}
			}

			// Hooked up only after Init, so items load only when the user picks a category, not
			// while the tree is being built.
			this.lorbefenTree1.CategoryChosen += new CategoryChosenHandler(lorbefenTree1_CategoryChosen);

			// Starts with an empty list so the grid shows no rows until a category is chosen.
			Datasource.Objects1=new List<Item>();
			Datasource.Listview = this.lorbefenItemList1;
			lorbefenItemList1.DataSource = Datasource;

			// Sorting goes through the data source, because a virtual list cannot reorder rows it
			// does not hold. BuildList then redraws the rows.
			lorbefenItemList1.CustomSorter = delegate(OLVColumn column, SortOrder sortOrder)
			{
                lorbefenItemList1.DataSource.Sort(column, sortOrder);
				lorbefenItemList1.BuildList();
			};

            this.olvColumnName.AspectGetter = delegate(object x)
            {
                return ((Item)x).item_name.Value;
            };
            this.olvColumnClass.AspectGetter = delegate(object x)
            {
                return ((Item)x).LoadClassName();
            };
            this.olvColumnPrice.AspectGetter = delegate(object x)
            {
                // item_price is stored in hundredths. For example, 1999 shows as "19.99".
                return (((Item)x).item_price / 100.00).ToString("0.00");
            };
            this.olvColumnYunFei.AspectGetter = delegate(object x)
                {
                    return GetShipCost((Item)x);
                };
            this.olvColumnNewOld.AspectGetter = delegate(object x)
            {
                return ((Item)x).Quality;
            };
            this.olvColumnUsefulLife.AspectGetter = delegate(object x)
            {
                return ((Item)x).item_period;
            };
            this.olvColumnTime.AspectGetter = delegate(object x)
            {
                return ((Item)x).Loc_lasttime;
            };

			// Each row's tooltip repeats the row's own text, so a long title can be read in full
			// when the column is narrow.
			lorbefenItemList1.RowFormatter = delegate(OLVListItem olvItem)
			{
				olvItem.ToolTipText = olvItem.Text;
			};

		}

		/// <summary>
		/// Recycle and Illegal categories load through static getters. Every other kind is queried
		/// by LCID and DetailType through a throwaway Item. When the tag is null, the grid keeps
		/// its current rows.
		/// </summary>
		private void lorbefenTree1_CategoryChosen(NodeTag tag, bool refreshItemDetail)
		{
			_cachedCategory = tag;
			Item TempItem = new Item();

			if (tag != null)
			{
				List<Item> TempList;

				if (tag.DetailType == CateLogType.Recycle)
				{
					TempList = Item.GetRecycleItems();
				}
				else if (tag.DetailType == CateLogType.Illegal)
				{
					TempList = Item.GetIllegalItems();
				}
				else
				{
					TempList = TempItem.SelectItemsByCatID(tag.LCID, tag.DetailType);
				}
                Datasource.Objects1 = TempList;
                lorbefenItemList1.BuildList();
			}


		}

        /// <summary>
        /// Builds the freight text shown in the 运费 column. A mode other than the three handled
        /// cases, or a null item, gives an empty string.
        /// </summary>
        private string GetShipCost(Item item)
        {
            StringBuilder _sb = new StringBuilder();
            if (item == null)
            {
                return _sb.ToString();
            }
            switch (item.GetShippingMode())
            {
                case ShippingMode.BuyerPay:
                    // The buyer's costs: at least three, in the order 平邮, 快递, EMS.
                    double[] costs = item.GetShipingCost();
                    if (costs != null)
                    {
                        // With costs {10, 15, 20} the text becomes "平邮:10.00 快递:15.00 EMS:20.00 ",
                        // including the trailing space.
                        _sb.Append("平邮:" + costs[0].ToString("0.00") + " ");
                        _sb.Append("快递:" + costs[1].ToString("0.00") + " ");
                        _sb.Append("EMS:" + costs[2].ToString("0.00") + " ");
                    }
                    break;
                case ShippingMode.ScTemplate:
                    // Searches the template list in order and takes the name of the first entry
                    // whose Scid matches. If none matches, the text stays empty.
                    for (int i = 0; i < Model.SCTEmplateList.Count; i++)
                    {
                        if (item.scid.Value == Model.SCTEmplateList[i].Scid.Value)
                        {
                            _sb.Append(Model.SCTEmplateList[i].Name);
                            // This break leaves only the for loop. The break after it ends the
                            // case.
                            break;
                        }
                    }
                    break;
                case ShippingMode.SellerPay:
                    _sb.Append("卖家付费");
                    break;
            }
            return _sb.ToString();
        }


		private void RefreshListWithSearchNewList(List<Item> ItemList)
		{
			lorbefenItemList1.BuildList();
		}


		/// <summary>
		/// A storage node in lorbefenTree2 is required before anything else. After either branch,
		/// including the "nothing selected" message, both trees get ChangeDescForNodes(null) and
		/// lorbefenTree1 loses its selection.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (lorbefenTree2.SelectedNode == null)
			{
				MessageBox.Show("请选择生成模板的分类。", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// 新建模板 starts from a blank template.
			if (rb_new_temp.Checked)
			{
				CreateItem();
			}
			else
			{
				if (lorbefenItemList1.SelectedIndices.Count > 0)
				{
					CreateItemFromTemplate();
				}
				else
				{
					MessageBox.Show("请选择要导入的商品或模板，您也可以选择新建全新模板。", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			lorbefenTree1.ChangeDescForNodes(null);
			lorbefenTree2.ChangeDescForNodes(null);
			lorbefenTree1.SelectedNode = null;
		}


		/// <summary>
		/// Opens the CreateItem dialog in template mode with the shelf controls hidden. On OK, it
		/// adds a Category built from the storage node's LCID, Di and Type to the item and saves it
		/// as a template. Dispose runs whether or not the user pressed OK.
		/// </summary>
		private void CreateItem()
		{
			CreateItem createItemForm = new CreateItem();
			createItemForm.IsTemplate = true;
			createItemForm.ShowShelfDecisionControls = false;
			if (createItemForm.ShowDialog() == DialogResult.OK)
			{
				Item item = createItemForm.Item;

				#region 设置商品将要上传到的分类
				if (lorbefenTree2.SelectedNode != null)
				{
					NodeTag tag = lorbefenTree2.GetSelectedNodeTag();
					Category cat = new Category();
					cat.Lcid = tag.LCID;
					cat.Di = tag.Di;
					cat.Type = tag.Type;
					item.Item_Cats.Add(cat);
				}
				#endregion

				item.Save(item.Item_Cats, CateLogType.Template);
                
				createItemForm.Close();
			}
			createItemForm.Dispose();
		}

		/// <summary>
		/// 从已有模板创建新模板
		/// </summary>
		private void CreateItemFromTemplate()
		{
			CreateItem createItemForm = new CreateItem();
			createItemForm.IsTemplate = true;
			createItemForm.IsCreateItemFromTemplate = true;
			// SelectedObject as Item gives the first selected row as the starting content. The
			// saved item is read back from the dialog after OK.
			createItemForm.Item = lorbefenItemList1.SelectedObject as Item;
			createItemForm.ShowShelfDecisionControls = false;
			if (createItemForm.ShowDialog() == DialogResult.OK)
			{
				Item item = createItemForm.Item;

				#region 设置商品将要上传到的分类
				if (lorbefenTree2.SelectedNode != null)
				{
					NodeTag tag = lorbefenTree2.GetSelectedNodeTag();
					Category cat = new Category();
					cat.Lcid = tag.LCID;
					cat.Di = tag.Di;
					cat.Type = tag.Type;
					item.Item_Cats.Add(cat);
				}
				#endregion

				item.Save(item.Item_Cats, CateLogType.Template);
				createItemForm.Close();
			}
			createItemForm.Dispose();
		}

		/// <summary>
		/// Colours the selection by hand. Every row is first reset to black on white, then only the
		/// first selected index gets the highlight colours.
		/// </summary>
		private void lorbefenItemList1_SelectedIndexChanged(object sender, EventArgs e)
		{
			InitLorbefenItemListColor();
			if (lorbefenItemList1.SelectedIndices.Count > 0)
			{
				int selectIndex = lorbefenItemList1.SelectedIndices[0];

				lorbefenItemList1.Items[selectIndex].BackColor = SystemColors.Highlight;
				lorbefenItemList1.Items[selectIndex].ForeColor = Color.White;
			}
		}


		/// <summary>
		/// Walks every row in Items. On a virtual list, each access asks the data source for that
		/// row.
		/// </summary>
		private void InitLorbefenItemListColor()
		{
			for (int i = 0; i < lorbefenItemList1.Items.Count; i++)
			{
				lorbefenItemList1.Items[i].BackColor = Color.White;
				lorbefenItemList1.Items[i].ForeColor = Color.Black;
			}
		}

		private void button2_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Switching radio buttons raises CheckedChanged on both, but only the newly checked one
		/// acts. The 271-pixel shift is groupBox2's move from y=50 to y=321, which is the same as
		/// button1's move from 249 to 520. Toggling back and forth therefore returns the form to
		/// its starting height.
		/// </summary>
		private void rb_existing_temp_CheckedChanged(object sender, EventArgs e)
		{
			if (rb_existing_temp.Checked)
			{
				groupBox1.Visible = true;
				groupBox2.Location = new Point(7, 321);
				button1.Location = new Point(10, 520);
				this.Size = new Size(this.Size.Width, this.Size.Height + 271);
			}
		}

		/// <summary>
		/// Hides the template list and moves the storage tree and button up by 271 pixels. The
		/// window shrinks by the same amount, reversing rb_existing_temp_CheckedChanged.
		/// </summary>
		private void rb_new_temp_CheckedChanged(object sender, EventArgs e)
		{
			if (rb_new_temp.Checked)
			{
				groupBox1.Visible = false;
				groupBox2.Location = new Point(7, 50);
				button1.Location = new Point(10, 249);
				this.Size = new Size(this.Size.Width, this.Size.Height - 271);
			}
		}
	}

}
