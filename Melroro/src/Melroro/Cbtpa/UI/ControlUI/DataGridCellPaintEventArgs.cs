/*
 * Carries the drawing settings for one grid cell: its position, value, font and optional brushes.
 * It owns the GDI objects it holds. DataGridTextBoxColumnEx.Paint builds one per cell, reads the
 * brushes and font, and disposes it after drawing when DisposeByPainter is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Melroro.Cbtpa.UI.ControlUI
{
	#region 本段说明
	//该类是单元格显示事件的参数类，用于定制单元格的显示方式
	//通过单元格所在的行列参数创建该类,也可以创建独立的单元格进行思考
	//可以通过属性设置单元格的显示字体和前景颜色，背景颜色，因为这几个都是全局区
	//显示颜色，所以可以为了用户习惯设置得浅一些
	#endregion
	public class DataGridCellPaintEventArgs:System.EventArgs,IDisposable
	{
		private DataGridCell _cell;
		private object _cellValue;
		private Font _textFont;
		private Brush _backBrush;
		private Brush _foreBrush;
		/// <summary>
		/// 调用该类的方式是否有自动销毁绘图资源 
		/// </summary>
		private bool _disposeByPainter;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="row">显示单元格的行</param>
		/// <param name="col">显示单元格的列</param>
		/// <param name="cellValue">单元格的数据</param>
		public DataGridCellPaintEventArgs(int row,int col,object cellValue):this(new DataGridCell(row,col),cellValue)
		{
		}
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="cell">显示的单元格</param>
		/// <param name="cellValue">单元格的数据</param>
		public DataGridCellPaintEventArgs(DataGridCell cell,object cellValue)
		{
			_cell = cell;			
			_cellValue = cellValue;
			//设置中文字符集可以增加汉字的支持
			_textFont=new Font("宋体",9,FontStyle.Regular,GraphicsUnit.Point,(byte)134);
			// Null brushes mean the painter keeps the brushes the grid passed it.
			_backBrush=null;
			_foreBrush=null;
			_disposeByPainter=false;
		}
		/// <summary>
		/// 设置和获取单元格的坐标
		/// </summary>
		public DataGridCell Cell
		{
			get{return _cell;}
			set{_cell=value;}
		}
		/// <summary>
		/// 设置和获取单元格的值
		/// </summary>
		public object CellValue
		{
			get{return _cellValue;}
			set{_cellValue=value;}
		}
		/// <summary>
		/// 设置和获取单元格的字体
		/// </summary>
		public Font TextFont
		{
			// Replacing the font does not dispose the previous one. Dispose frees only the font
			// held at that time.
			get{return _textFont;}
			set{_textFont=value;}
		}
		/// <summary>
		/// 设置和获取单元格的当前字体颜色
		/// </summary>
		public Brush ForeBrush
		{
			get{return _foreBrush;}
			set{_foreBrush=value;}
		}
		/// <summary>
		/// 设置和获取单元格的背景颜色
		/// </summary>
		public Brush BackBrush
		{
			// Dispose disposes whichever brushes are stored here, so a brush assigned to this
			// object is released along with it.
			get{return _backBrush;}
			set{_backBrush=value;}
		}
		/// <summary>
		/// 如果设置该变量，会使单元格显示后自动释放占用的资源
		/// </summary>
		public bool DisposeByPainter
		{
			get{return _disposeByPainter;}
			set{_disposeByPainter=value;}
		}
		/// <summary>
		/// 释放类所使用的资源
		/// </summary>
		public void Dispose()
		{
			// Each object gets its own try, so one failed disposal does not stop the rest. Nulling
			// the fields makes a second Dispose do nothing.
			lock(this)
			{
				try
				{
					if(_textFont!=null)
						_textFont.Dispose();
						
				}
				catch{}
				_textFont=null;
				try
				{
					if(_backBrush!=null)
						_backBrush.Dispose();					
				}
				catch{}
				_backBrush=null;
				try
				{
					if(_foreBrush!=null)
						_foreBrush.Dispose();					
				}
				catch{}
				_foreBrush=null;
			}
		}
	}
}
