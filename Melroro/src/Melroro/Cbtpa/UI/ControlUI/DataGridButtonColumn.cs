/*
 * A DataGrid column style that draws a bitmap button centered in each cell of one column and
 * raises CellButtonClicked when the mouse is released over it. The images come from an embedded
 * ImageList: indices 0 and 1 for the one-argument constructor, 2 and 3 for the other. The grid's
 * mouse events must be routed by the caller to HandleMouseDown and HandleMouseUp. pressedRow,
 * shared by those handlers and Paint, records which row to draw pressed. Edit is overridden to do
 * nothing, so cells never enter edit mode.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using Melroro.Cbtpa.Common;
namespace Melroro.Cbtpa.UI.ControlUI
{
	#region 本段说明
	//DataGridButtonColumn的功能是直接在DataGrid的单元格里嵌入一个按钮。
	//通过构造函数可以设置按钮的显示效果
	//该类继承与DataGridTextBoxColumn,派生类虽然不使用TextBox提供的功能,但该类的许多功能在派生类中还是需要用到,
	//通过继承我们可以得到许多有益的接口
	#endregion
	public class DataGridButtonColumn:DataGridTextBoxColumn
	{
		/// <summary>
		/// Backing delegate for the custom add/remove accessors below, which combine and remove
		/// handlers on it directly.
		/// </summary>
		private DataGridCellButtonClickEventHandler CellButtonClickedEvent;
		private System.Drawing.Bitmap button;//按钮显示图像
		private System.Drawing.Bitmap buttonPressed;//按钮被按下时显示图像
		/// <summary>
		/// Compared with DataGrid.HitTest's Column, so it must be the column's index among the
		/// grid's displayed columns.
		/// </summary>
		private int columnNum;//放置按钮的列数
		private System.Windows.Forms.ImageList imageListForButton;//2张图片显示在imageListForButton里，一张代表按钮，一张代表按下的按钮 
		private System.ComponentModel.IContainer components;//组件，和collections相似，但比collection提供了更多的服务,有兴趣看MSDN关于组件的解释	
		/// <summary>
		/// -1 means no button is pressed. Paint compares it with each row number to pick the
		/// pressed image.
		/// </summary>
		private int pressedRow;//按钮被按下时，保存该按钮所在的行
		public event DataGridCellButtonClickEventHandler CellButtonClicked
		{
			add   
			{
				CellButtonClickedEvent   =   ( DataGridCellButtonClickEventHandler)   Delegate.Combine(CellButtonClickedEvent, value);   
			}   
			remove   
			{
				CellButtonClickedEvent   =   ( DataGridCellButtonClickEventHandler)   Delegate.Remove(CellButtonClickedEvent, value);   
			}
		}
		
		/// <summary>
		/// 构造函数,设置按钮图像为系统默认，在DataGrid第col列添加按钮
		/// </summary>
		/// <param name="col">按钮插入的列</param>
		public DataGridButtonColumn(int col)
		{
			columnNum=col;
			pressedRow=-1;
			this.NullText="";
			try
			{
				InitializeComponent();
				// A failure while loading the images is shown in a message box and not rethrown,
				// which leaves the bitmaps unset.
				button   =   ( Bitmap)imageListForButton.Images[0];
				buttonPressed=(Bitmap)imageListForButton.Images[1];
			}
			catch(Exception er)
			{
				MessageBox.Show(er.Message);
			}

		}

		/// <summary>
		/// 构造函数，设置DataGrid第col列的按钮为imagesName指明的按钮
		/// </summary>
		/// <param name="col">添加按钮的列</param>
		/// <param name="imageName">按钮所显示图像</param>
		public DataGridButtonColumn(int col,string imageName,string nullImageName)
		{
			columnNum=col;
			pressedRow=-1;
			this.NullText="";
			try
			{
				InitializeComponent();
				// This overload always takes images 2 and 3 from the list.
				button   =   ( Bitmap)imageListForButton.Images[2];
				buttonPressed=(Bitmap)imageListForButton.Images[3];
			}
			catch(Exception er)
			{
				MessageBox.Show(er.Message);
			}

		}

	
		/*  重写元素说明
			Edit的功能是在一个控件上显示表的数值.
		 	重新Edit方法是为了不显示Update和Delete操作的可编辑的控件
		*/  
		protected override void Edit(System.Windows.Forms.CurrencyManager source,int rowNum,System.Drawing.Rectangle bounds,bool readOnly,string instantText,bool cellIsVisible)
		{
			//Edit方法是不允许编辑按钮命令的
		}
		
		/*
		 * 它是负责将数据绘制在屏幕中，并确保所有更新数据都反映在屏幕上，所以Paint函数在这起到不可代替的作用
		*/
		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
		{
			DataGrid dataGrid = this.DataGridTableStyle.DataGrid;
			// 按钮是否按下
			Bitmap bm = (pressedRow == rowNum) ?  buttonPressed : button;
			// 绘制按钮背景
			g.FillRectangle (backBrush, bounds);
			// 按钮显示的位置，为了使得按钮能够显示在单元格的中间
			int offset = (bounds.Width - bm.Width) / 2;
			int offsetH=(bounds.Height - bm.Height) / 2;			
			bounds.X = bounds.X + offset;
			bounds.Y =  bounds.Y + offsetH;
			bounds.Width = bm.Width;
			bounds.Height = bm.Height;
			//画按钮
			DrawButton (g, bm, bounds, rowNum);
		}

		private void DrawButton (Graphics g, Bitmap bm, Rectangle bounds,int row )
		{
			// The target bounds equal the bitmap size, so the image is drawn unscaled.
			g.DrawImage (bm, bounds, 0, 0, bm.Width, bm.Height, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// 当按钮按下时，绘制按下按钮的效果
		/// </summary>
		public void HandleMouseDown(object sender, MouseEventArgs e)
		{
			//Datagrid控件，该控件显示一个可滚动的数据网格,支持对datatable的显示行和列
			DataGrid grid = this.DataGridTableStyle.DataGrid;
			// Row > -1 excludes headers and areas outside the rows.
			DataGrid.HitTestInfo hit = grid.HitTest (new Point (e.X,e.Y));
			bool shouldHandled = hit.Column == columnNum && hit.Row > -1 ;
			Rectangle buttonRect = new Rectangle (0,0,0,0);
			if (shouldHandled)
			{	
				buttonRect = grid.GetCellBounds (hit.Row, hit.Column);

				// Repeats Paint's centering. Every ImageList image is 48x18, so using button's
				// size also fits the pressed image.
				int offset = (buttonRect.Width - button.Width) / 2;
				int offsetH=(buttonRect.Height - button.Height) / 2;			
				buttonRect.X = buttonRect.X + offset;
				buttonRect.Y =  buttonRect.Y + offsetH;
				buttonRect.Width = button.Width;
				buttonRect.Height = button.Height;


				// The comparisons are strict, so a click exactly on the button's border pixel does
				// not count.
				shouldHandled = 
					e.X >buttonRect.Left && e.X <buttonRect.Right && 
					e.Y >buttonRect.Top && e.Y <buttonRect.Bottom;
			}


			if (shouldHandled)
			{
				// Draws straight onto the grid's window without invalidating it. Setting
				// pressedRow afterwards makes later repaints keep the pressed image.
				Graphics g=Graphics.FromHwnd(grid.Handle);
				DrawButton (g, buttonPressed, buttonRect, hit.Row);
				g.Dispose();

				pressedRow = hit.Row;
			}
		}

		/// <summary>
		/// Frees the image list with its container when the grid's styles are disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components!=null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ResourceManager resources = new ResourceManager(typeof(DataGridButtonColumn));
			this.imageListForButton = new System.Windows.Forms.ImageList(this.components);
			// 
			// imageListForButton
			// 
			this.imageListForButton.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListForButton.ImageSize = new System.Drawing.Size(48, 18);
			this.imageListForButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForButton.ImageStream")));
			this.imageListForButton.TransparentColor = System.Drawing.Color.Transparent;
		}
		/// <summary>
		/// 当鼠标左键按键放开时，绘制按钮背景，并调用DataGrid事件处理函数处理
		/// </summary>
		public void HandleMouseUp(object sender, MouseEventArgs e)
		{
			DataGrid grid = this.DataGridTableStyle.DataGrid;
			DataGrid.HitTestInfo hit = grid.HitTest (new Point (e.X,e.Y));
			bool shouldHandled = hit.Column == columnNum && hit.Row > -1 ;
			// Reset on any release, even outside the button, so the next repaint shows the normal
			// image.
			pressedRow = -1;
			Rectangle buttonRect = new Rectangle (0,0,0,0);
			if (shouldHandled)
			{	
				buttonRect = grid.GetCellBounds (hit.Row, hit.Column);

				int offset = (buttonRect.Width - button.Width) / 2;
				int offsetH=(buttonRect.Height - button.Height) / 2;			
				buttonRect.X = buttonRect.X + offset;
				buttonRect.Y =  buttonRect.Y + offsetH;
				buttonRect.Width = button.Width;
				buttonRect.Height = button.Height;


				shouldHandled = 
					e.X >buttonRect.Left && e.X <buttonRect.Right && 
					e.Y >buttonRect.Top && e.Y <buttonRect.Bottom;
			}


			if (shouldHandled)
			{
				Graphics g=Graphics.FromHwnd(grid.Handle);
				DrawButton (g, button, buttonRect, hit.Row);
				g.Dispose();
				// Only the release position is tested; where the press happened is not compared.
				if(CellButtonClickedEvent!=null)
				{	
					CellButtonClickedEvent(this,new DataGridCellButtonClickEventArgs(hit.Row,hit.Column));
				}
			}
		}

	}
}
