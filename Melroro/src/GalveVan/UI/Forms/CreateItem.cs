/**
 *  商品编辑
 *
 */

using System;
using System.Drawing;
using System.Windows.Forms;
using GalveVan.Lib.Util;
using GalveVan.Logic.Classes;
using GalveVan.Logic.Common;
using GalveVan.Logic.Items;
using GalveVan.Logic.Model;
using GalveVan.Logic.ScTemplate;

namespace GalveVan.UI.Forms
{
	/// <summary>
	/// Editor of an item or a template: title, class, price, count, shipping, quality, period and
	/// location. OK leaves the edited item in Item: a new one, or, with IsCreateItemFromTemplate,
	/// a copy of the Item given, which itself stays as it was. Cancel leaves Item alone.
	/// </summary>
	public class CreateItem : Form
	{
		/// <summary>
		/// The periods an item may have, in days (Item.GetInsertSQL takes these alone).
		/// </summary>
		private static readonly int[] PERIODS = { 7, 14, 28, 45 };

		private Item item;
		private bool isCreateItemFromTemplate;
		/// <summary>
		/// The class chosen in tvClasses; null keeps the item's class.
		/// </summary>
		private string icid;

		private TextBox tbTitle;
		private Label lblClassPath;
		private TreeView tvClasses;
		private TextBox tbPrice;
		private TextBox tbCount;
		private RadioButton rbSellerPay;
		private RadioButton rbBuyerPay;
		private RadioButton rbScTemplate;
		private TextBox tbPost;
		private TextBox tbExpress;
		private TextBox tbEms;
		private ComboBox cbScTemplate;
		private ComboBox cbQuality;
		private ComboBox cbPeriod;
		private ComboBox cbProvince;
		private ComboBox cbCity;
		private GroupBox gbShelf;
		private RadioButton rbOnShelf;
		private RadioButton rbInStock;
		private Button btnOK;
		private Button btnCancel;

		public CreateItem()
		{
			InitializeComponent();
		}

		#region Properties
		public bool IsTemplate
		{
			set { this.Text = value ? "编辑模板" : "编辑商品"; }
		}

		/// <summary>
		/// false hides the choice between 立即上架 and 放入仓库 (Item.catelogtype Sell or Stock).
		/// </summary>
		public bool ShowShelfDecisionControls
		{
			set { gbShelf.Visible = value; }
		}

		public bool IsCreateItemFromTemplate
		{
			set { isCreateItemFromTemplate = value; }
		}

		public Item Item
		{
			get { return item; }
			set { item = value; }
		}
		#endregion

		private void InitializeComponent()
		{
			this.tbTitle = NewTextBox("tbTitle", 80, 12, 460);
			this.lblClassPath = NewLabel("", 80, 42);
			this.lblClassPath.Name = "lblClassPath";
			this.tvClasses = new TreeView();
			this.tvClasses.Name = "tvClasses";
			this.tvClasses.Location = new Point(80, 62);
			this.tvClasses.Size = new Size(460, 130);
			this.tvClasses.PathSeparator = " > ";
			this.tvClasses.HideSelection = false;
			this.tvClasses.BeforeExpand += new TreeViewCancelEventHandler(this.tvClasses_BeforeExpand);
			this.tvClasses.AfterSelect += new TreeViewEventHandler(this.tvClasses_AfterSelect);
			this.tbPrice = NewTextBox("tbPrice", 80, 204, 100);
			this.tbCount = NewTextBox("tbCount", 250, 204, 80);
			this.rbSellerPay = NewRadioButton("rbSellerPay", "卖家承担运费", 80, 234, 110);
			this.rbBuyerPay = NewRadioButton("rbBuyerPay", "买家承担运费", 80, 260, 110);
			this.tbPost = NewTextBox("tbPost", 230, 259, 60);
			this.tbExpress = NewTextBox("tbExpress", 335, 259, 60);
			this.tbEms = NewTextBox("tbEms", 440, 259, 60);
			this.rbScTemplate = NewRadioButton("rbScTemplate", "使用运费模板", 80, 286, 110);
			this.cbScTemplate = NewComboBox("cbScTemplate", 230, 285, 200, ComboBoxStyle.DropDownList);
			this.cbQuality = NewComboBox("cbQuality", 80, 318, 100, ComboBoxStyle.DropDownList);
			this.cbQuality.Items.AddRange(new object[] { "全新", "二手" });
			this.cbQuality.SelectedIndex = 0;
			this.cbPeriod = NewComboBox("cbPeriod", 250, 318, 80, ComboBoxStyle.DropDownList);
			for (int i = 0; i < PERIODS.Length; i++)
			{
				this.cbPeriod.Items.Add(PERIODS[i] + "天");
			}
			this.cbProvince = NewComboBox("cbProvince", 80, 350, 120, ComboBoxStyle.DropDown);
			this.cbProvince.TextChanged += new EventHandler(this.cbProvince_TextChanged);
			this.cbCity = NewComboBox("cbCity", 210, 350, 120, ComboBoxStyle.DropDown);
			this.gbShelf = new GroupBox();
			this.gbShelf.Name = "gbShelf";
			this.gbShelf.Location = new Point(80, 378);
			this.gbShelf.Size = new Size(260, 42);
			this.rbOnShelf = NewRadioButton("rbOnShelf", "立即上架", 10, 15, 90);
			this.rbOnShelf.Checked = true;
			this.rbInStock = NewRadioButton("rbInStock", "放入仓库", 120, 15, 90);
			this.gbShelf.Controls.Add(this.rbOnShelf);
			this.gbShelf.Controls.Add(this.rbInStock);
			this.btnOK = new Button();
			this.btnOK.Name = "btnOK";
			this.btnOK.Text = "确定";
			this.btnOK.Location = new Point(380, 432);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = new Button();
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "取消";
			this.btnCancel.Location = new Point(465, 432);
			this.btnCancel.DialogResult = DialogResult.Cancel;

			this.Controls.AddRange(new Control[] {
				NewLabel("标题", 12, 15), this.tbTitle,
				NewLabel("类目", 12, 42), this.lblClassPath, this.tvClasses,
				NewLabel("价格", 12, 207), this.tbPrice, NewLabel("数量", 200, 207), this.tbCount,
				NewLabel("运费", 12, 237), this.rbSellerPay, this.rbBuyerPay,
				NewLabel("平邮", 195, 262), this.tbPost, NewLabel("快递", 300, 262), this.tbExpress,
				NewLabel("EMS", 405, 262), this.tbEms, this.rbScTemplate, this.cbScTemplate,
				NewLabel("新旧程度", 12, 321), this.cbQuality, NewLabel("有效期", 200, 321), this.cbPeriod,
				NewLabel("所在地", 12, 353), this.cbProvince, this.cbCity,
				this.gbShelf, this.btnOK, this.btnCancel});
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(556, 467);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateItem";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "编辑商品";
			this.Load += new EventHandler(this.CreateItem_Load);
			this.FormClosed += new FormClosedEventHandler(this.CreateItem_FormClosed);
		}

		private static Label NewLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.AutoSize = true;
			label.Location = new Point(x, y);
			label.Text = text;
			return label;
		}

		private static TextBox NewTextBox(string name, int x, int y, int width)
		{
			TextBox textBox = new TextBox();
			textBox.Name = name;
			textBox.Location = new Point(x, y);
			textBox.Width = width;
			return textBox;
		}

		private static RadioButton NewRadioButton(string name, string text, int x, int y, int width)
		{
			RadioButton radioButton = new RadioButton();
			radioButton.Name = name;
			radioButton.Text = text;
			radioButton.Location = new Point(x, y);
			radioButton.Width = width;
			return radioButton;
		}

		private static ComboBox NewComboBox(string name, int x, int y, int width, ComboBoxStyle style)
		{
			ComboBox comboBox = new ComboBox();
			comboBox.Name = name;
			comboBox.Location = new Point(x, y);
			comboBox.Width = width;
			comboBox.DropDownStyle = style;
			return comboBox;
		}

		/// <summary>
		/// Shows the item's values, then sets the checks on the number boxes.
		/// </summary>
		private void CreateItem_Load(object sender, EventArgs e)
		{
			// Only the top-level classes below the root "0" are loaded here; deeper levels are
			// filled in by tvClasses_BeforeExpand when a node is first opened.
			AddClasses(tvClasses.Nodes, "0");
			cbScTemplate.DataSource = Model.SCTEmplateList;
			cbScTemplate.DisplayMember = "Name";
			cbProvince.Items.AddRange(ProvinceHelper.GetInstance().SelectProvinces().ToArray());
			// SellerPay is checked first, so a new item, or a shipping mode the switch below does
			// not handle, shows as seller-paid.
			rbSellerPay.Checked = true;
			if (item != null)
			{
				tbTitle.Text = item.item_name.Value;
				lblClassPath.Text = item.LoadClassName();
				tbPrice.Text = item.DisplayPrice;
				tbCount.Text = item.item_count.ToString();
				switch (item.GetShippingMode())
				{
					case ShippingMode.BuyerPay:
						rbBuyerPay.Checked = true;
						// The three costs are read by position: 0 is 平邮, 1 is 快递, 2 is EMS. Each
						// is shown with two decimals, so 12.5 shows as "12.50".
						double[] costs = item.GetShipingCost();
						tbPost.Text = costs[0].ToString("0.00");
						tbExpress.Text = costs[1].ToString("0.00");
						tbEms.Text = costs[2].ToString("0.00");
						break;
					case ShippingMode.ScTemplate:
						rbScTemplate.Checked = true;
						// The scan does not stop at a match, so if several templates share the
						// item's scid, the last one wins. If none match, the box keeps its current
						// selection.
						for (int i = 0; i < Model.SCTEmplateList.Count; i++)
						{
							if (Model.SCTEmplateList[i].Scid.Value == item.scid.Value)
							{
								cbScTemplate.SelectedIndex = i;
							}
						}
						break;
				}
				cbQuality.SelectedItem = item.Quality;
				// Array.IndexOf gives -1 for a period that is not in PERIODS, which leaves the box
				// empty. For example, 14 days gives index 1.
				cbPeriod.SelectedIndex = Array.IndexOf(PERIODS, item.item_period);
				cbProvince.Text = item.item_province.Value;
				cbCity.Text = item.item_city.Value;
			}

			// The key and text checks are attached only after the item's values are filled in, so
			// they do not run on the loaded texts.
			foreach (TextBox textBox in new TextBox[] { tbPrice, tbCount, tbPost, tbExpress, tbEms })
			{
				textBox.KeyPress += new KeyPressEventHandler(Utils.TextBoxKeyPress);
			}
			tbPrice.TextChanged += delegate(object s, EventArgs args) { Utils.FloatTextBoxTextChanged(s, args, false); };
			tbCount.TextChanged += delegate(object s, EventArgs args) { Utils.IntegerTextBoxTextChanged(s, args, false); };
			EventHandler costChanged = delegate(object s, EventArgs args) { Utils.FloatTextBoxTextChanged(s, args, true); };
			tbPost.TextChanged += costChanged;
			tbExpress.TextChanged += costChanged;
			tbEms.TextChanged += costChanged;
		}

		private void CreateItem_FormClosed(object sender, FormClosedEventArgs e)
		{
			Utils.ReleaseBalloonTip();
		}

		#region 类目
		/// <summary>
		/// Adds the classes below icid; a class with children gets an empty node until it is opened.
		/// </summary>
		private void AddClasses(TreeNodeCollection nodes, string icid)
		{
			// A class with leaf 0 gets one empty, untagged child node as a placeholder, so the
			// tree shows an expand sign without loading the level below.
			Classes parent = new Classes(icid, 0);
			parent.LoadSubCategoryNameIcidLeaf();
			foreach (Classes c in parent.children)
			{
				TreeNode node = nodes.Add(c.name);
				node.Tag = c;
				if (c.leaf == 0)
				{
					node.Nodes.Add(string.Empty);
				}
			}
		}

		private void tvClasses_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// The placeholder is recognised as the single child with no Tag. Real class nodes
			// carry their Classes in Tag, so a branch is loaded only once.
			if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null)
			{
				e.Node.Nodes.Clear();
				AddClasses(e.Node.Nodes, ((Classes)e.Node.Tag).icid);
			}
		}

		/// <summary>
		/// Only a class with no classes below it can be an item's class.
		/// </summary>
		private void tvClasses_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Selecting a class that has classes below it changes nothing, so the earlier choice
			// and its path label stay.
			Classes c = (Classes)e.Node.Tag;
			if (c.leaf == 1)
			{
				icid = c.icid;
				lblClassPath.Text = e.Node.FullPath;
			}
		}
		#endregion

		private void cbProvince_TextChanged(object sender, EventArgs e)
		{
			// The city list is cleared and reloaded on every change, including each keystroke of
			// typed text, so it always matches the current province text.
			cbCity.Items.Clear();
			cbCity.Items.AddRange(ProvinceHelper.GetInstance().SelectCitiesByProvince(cbProvince.Text).ToArray());
		}

		private static double Cost(TextBox textBox)
		{
			// The cost starts at 0, and the result is whatever Utils.IsDouble leaves in it through
			// the ref.
			double cost = 0;
			Utils.IsDouble(textBox.Text, ref cost);
			return cost;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// There are three cases: no item builds a new one, IsCreateItemFromTemplate edits a
			// CopyItem so the template itself stays untouched, and otherwise the given item is
			// edited in place.
			Item result = item == null ? new Item() : (isCreateItemFromTemplate ? item.CopyItem() : item);
			result.item_name = new VarChar(tbTitle.Text);
			// A null icid means no class was picked in the tree, so the result keeps the class it
			// already had.
			if (icid != null)
			{
				result.ICID = new ID(icid);
			}
			// The price is stored in whole cents, rounded rather than truncated. For example,
			// "19.99" times 100 gives 1998.9999…, which rounds to 1999.
			result.item_price = (int)Math.Round(Cost(tbPrice) * 100);
			int count = 0;
			Utils.IsInteger(tbCount.Text, ref count);
			result.item_count = count;
			if (rbBuyerPay.Checked)
			{
				result.SetShippingCost(ShippingMode.BuyerPay, Cost(tbPost), Cost(tbExpress), Cost(tbEms));
			}
			else if (rbScTemplate.Checked && cbScTemplate.SelectedItem != null)
			{
				result.SetShippingCost(ShippingMode.ScTemplate, ((ShippingCostTemplate)cbScTemplate.SelectedItem).Scid);
			}
			else
			{
				result.SetShippingCost(ShippingMode.SellerPay);
			}
			result.SetQuality(cbQuality.SelectedIndex);
			// An unselected period (index -1) is stored as 0.
			result.item_period = cbPeriod.SelectedIndex < 0 ? 0 : PERIODS[cbPeriod.SelectedIndex];
			result.item_province = new VarChar(cbProvince.Text);
			result.item_city = new VarChar(cbCity.Text);
			// When the shelf choice is hidden, catelogtype keeps the value it already had.
			if (gbShelf.Visible)
			{
				result.catelogtype = rbOnShelf.Checked ? CateLogType.Sell : CateLogType.Stock;
			}
			// Item is replaced only here, so Cancel leaves it untouched.
			item = result;
			this.DialogResult = DialogResult.OK;
		}
	}
}
