using System;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// 单元格按钮点击事件的参数类，保存被点击按钮所在的行和列
	/// </summary>
	public class DataGridCellButtonClickEventArgs:System.EventArgs
	{
		private int _row;
		private int _col;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="row">按钮所在的行</param>
		/// <param name="col">按钮所在的列</param>
		public DataGridCellButtonClickEventArgs(int row,int col)
		{
			// Stored unchecked. DataGridButtonColumn passes a hit-test row of 0 or more.
			_row=row;
			_col=col;
		}
		/// <summary>
		/// 获取按钮所在的行
		/// </summary>
		public int RowIndex
		{
			get{return _row;}
		}
		/// <summary>
		/// 获取按钮所在的列
		/// </summary>
		public int ColIndex
		{
			get{return _col;}
		}
	}
}
