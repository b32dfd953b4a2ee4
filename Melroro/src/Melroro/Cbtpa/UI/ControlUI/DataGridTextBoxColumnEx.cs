/*
 * A text column style that paints each cell itself. It turns a stored code into its display name
 * through a list of DisplayData entries. With ifImage set, it also picks the text colour from the
 * entry's ImageName and draws a file of that name over the text. Text is clipped to the number of
 * characters that fit the cell width.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
namespace Melroro.Cbtpa.UI.ControlUI
{
	#region 本段说明
	//该类的功能一是直接转换DataTable里面的数据显示在DataGrid中，
	//省去了一次SQL的直接转换操作，有时候在还没有逻辑层访问的时候比较有用
	//二是可以为转换后的表格进行自定义颜色，衬托咯显示界面
	#endregion
	public class DataGridTextBoxColumnEx:DataGridTextBoxColumn
	{
		private TextBoxColumnExDisplayType displayType;//显示的类型
		/// <summary>
		/// Every element must be a DisplayData; the foreach in Paint casts each element and throws
		/// on any other type.
		/// </summary>
		private ArrayList dataList;//用于需要进行转换的ArrayList类，其中的内容是用于转换的映射值
		/// <summary>
		/// When set, overrides the grid's foreground brush for every cell in this column.
		/// </summary>
		private System.Drawing.Brush fontforeBrush;//最后转换显示的内容的颜色
		private bool ifImage=false;//是否嵌入图片
		public DataGridTextBoxColumnEx(TextBoxColumnExDisplayType displayType,ArrayList dataList)
		{
			this.displayType=displayType;			
			this.dataList=dataList;
		}
		public DataGridTextBoxColumnEx()
		{
		}
		public DataGridTextBoxColumnEx(ArrayList dataList)
		{			
			this.dataList=dataList;
		}
		public DataGridTextBoxColumnEx(ArrayList dataList,bool ifImage,Brush fontforeBrush)
		{			
			this.dataList=dataList;
			this.ifImage=ifImage;
			this.fontforeBrush=fontforeBrush;
		}
		public DataGridTextBoxColumnEx(Brush fontforeBrush)
		{
			this.fontforeBrush=fontforeBrush;
		}
		/*
		 * 重写函数:Paint
		 * 它是负责将数据绘制在屏幕中，并确保所有更新数据都反映在屏幕上，所以Paint函数在这起到不可代替的作用
		*/
		protected override void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle bounds, System.Windows.Forms.CurrencyManager source, int rowNum, System.Drawing.Brush backBrush, System.Drawing.Brush foreBrush, bool alignToRight)
		{
			object cellValue= this.GetColumnValueAtRow(source,rowNum);
			Console.WriteLine("start painting");
			//获取列在表格显示列中的位置	
			int col=DataGridTableStyle.GridColumnStyles.IndexOf(this);			
			DataGridCellPaintEventArgs e=new DataGridCellPaintEventArgs(rowNum,col,cellValue);
			// e is made here for this cell alone, so its font is freed once the cell is drawn.
			e.DisposeByPainter=true;
			if(e!=null)
			{
				//设置绘图背景颜色
				if(e.BackBrush!=null) 
					backBrush=e.BackBrush;
				//设置绘图前景颜色
				if(e.ForeBrush!=null) 
					foreBrush=e.ForeBrush;
				
			}
			//设置数据显示颜色
			if(fontforeBrush!=null)
				foreBrush=fontforeBrush;
			// The constructor always gives e a font, so this branch draws the cell. base.Paint
			// runs only if the font has been cleared.
			if(e!=null && e.TextFont!=null)
			{
				g.FillRectangle(backBrush,bounds);
				// Width of one "c", rounded up, used as the width per character. If it measures
				// 6.3 pixels this gives 7, and a 100-pixel cell then holds at most 100/7 = 14
				// characters.
				int  FontLex=Convert.ToInt32(Math.Ceiling(g.MeasureString("c",e.TextFont,14,StringFormat.GenericTypographic).Width));					
				String DisText=e.CellValue.ToString();
				string imageFile=String.Empty;				
				if(dataList!=null)
				foreach(DisplayData d in dataList)
				{
					// Exact, case-sensitive match. The first matching entry wins because of the
					// break below.
					if(DisText==d.CodeId)
					{
						DisText=d.CodeName;
						if(ifImage)
						{
							// Any other ImageName leaves the current foreground brush in place.
							switch(d.ImageName)
							{
								case "red":
									foreBrush=Brushes.Red;
									break;
								case "blue":
									foreBrush=Brushes.Blue;
									break;
								case "black":
									foreBrush=Brushes.Black;
									break;
							}
							// ImageName doubles as a file path. The image is drawn only if that
							// file exists, with relative paths resolved against the current
							// directory.
							imageFile=d.ImageName;
						}
						break;
					}
				}
				int maxLength=Math.Min(DisText.Length,bounds.Width/FontLex);					
				e.CellValue=DisText;
				g.DrawString(DisText.Substring(0,maxLength),e.TextFont,foreBrush,bounds.X,bounds.Y+2);
				if(ifImage && System.IO.File.Exists(imageFile))
				{	
					// The image is drawn at its own size at the cell's top-left, over the text,
					// and disposed right after.
					using(Image image=Image.FromFile(imageFile))
						g.DrawImage(image,bounds.X,bounds.Y+2);
						
				}				
			}			
			else
			{
				base.Paint(g,bounds,source,rowNum,backBrush,foreBrush,alignToRight);
			}
			// Frees the font created for this cell; the brushes were never set, so none are
			// disposed.
			if(e!=null && e.DisposeByPainter) 
				e.Dispose();
		}
	}
}
