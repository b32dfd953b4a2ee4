/*
 * Shows a DataTable of exam subject rows in a read-only DataGrid with fixed colors, hidden code
 * columns and a delete button column, and reports user actions as events that carry the underlying
 * DataRow. Assigning SubjectListDataSource or loading the control calls InitDataGrid, which builds
 * the table style once and attaches the mouse handlers. HandleMouseDown and HandleMouseUp record
 * the last clicked cell in rowIndex and colIndex and keep that whole row selected. A double-click
 * then raises DoubleClickRow for that row, and a click in button column 8 raises DeleteSubject
 * through Delete; the control never removes rows itself.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// Both events below use this signature; handlers receive the DataTable row, not a grid index.
	/// </summary>
	public delegate void DeleteSubjectRecord(DataRow dr);

	/// <summary>
	/// SubjectList 的摘要说明。
	/// </summary>
	public class SubjectList: System.Windows.Forms.UserControl
	{
		#region 成员变量
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.DataGrid dataGridList;

		private DataTable dt = null;
		private DataGridTableStyle tableStyle = null;
		private DataGridButtonColumn opButtonColumn = null;
		/// <summary>
		/// These hold the last clicked grid row and column, and -1 means none. The double-click
		/// handler needs both of them set.
		/// </summary>
		private int rowIndex = -1;
		private int colIndex = -1;
		#endregion

		#region 事件
		public event DeleteSubjectRecord DeleteSubject;
		public event DeleteSubjectRecord DoubleClickRow;
		#endregion

		private System.ComponentModel.Container components = null;

		public SubjectList()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainPanel = new System.Windows.Forms.Panel();
			this.dataGridList = new System.Windows.Forms.DataGrid();
			this.mainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridList)).BeginInit();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			this.mainPanel.AutoScroll = true;
			this.mainPanel.Controls.Add(this.dataGridList);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(0, 0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(480, 150);
			this.mainPanel.TabIndex = 0;
			//
			// dataGridList
			//
			this.dataGridList.CaptionVisible = false;
			this.dataGridList.DataMember = "";
			this.dataGridList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridList.Location = new System.Drawing.Point(0, 0);
			this.dataGridList.Name = "dataGridList";
			this.dataGridList.ReadOnly = true;
			this.dataGridList.RowHeadersVisible = false;
			this.dataGridList.Size = new System.Drawing.Size(480, 150);
			this.dataGridList.TabIndex = 0;
			this.dataGridList.DoubleClick += new System.EventHandler(this.dataGridList_DoubleClick);
			// 
			// SubjectList
			// 
			this.Controls.Add(this.mainPanel);
			this.Name = "SubjectList";
			this.Size = new System.Drawing.Size(480, 150);
			this.Load += new System.EventHandler(this.SubjectList_Load);
			this.mainPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridList)).EndInit();
			this.ResumeLayout(false);

		}

		#region 公共属性

		public DataTable SubjectListDataSource
		{
			get
			{
				return dt; 
			}
			set
			{
				dt = value; 
				dataGridList.DataSource = dt;
                
				// The style is built only for the first non-null table. A later table is rebound
				// but keeps the first table's style, which matches by TableName.
				InitDataGrid();
			}
		}




		#endregion

		#region 私有方法
		/// <summary>
		/// 初始化列表风格
		/// </summary>
		private void InitDataGrid()
		{
			// A non-null tableStyle marks the work as done, so the handlers below are attached
			// once, whether the setter or Load reaches this point first with data.
			if(tableStyle == null && dt != null)
			{
				tableStyle = new DataGridTableStyle();
				tableStyle.MappingName = dt.TableName;
				// The style is added while the grid is bound, so the grid creates one column style
				// per DataTable column. The name lookups below depend on that and fail if any
				// named column is missing.
				dataGridList.TableStyles.Add(tableStyle);
				dataGridList.DataSource = dt;

				dataGridList.CaptionVisible = false;
				dataGridList.ReadOnly = true;
				dataGridList.BackgroundColor = Color.FromArgb(242,244,255);
				tableStyle.RowHeadersVisible = false;
				tableStyle.AllowSorting = false;
				tableStyle.HeaderBackColor = Color.FromArgb(101,129,204);
				tableStyle.GridLineColor = Color.FromArgb(175,177,200);
				tableStyle.SelectionBackColor = Color.FromArgb(236,239,248);
				tableStyle.HeaderForeColor = Color.White;
				tableStyle.ForeColor = Color.FromArgb(25,57,134);
				tableStyle.SelectionForeColor = Color.Red;

				tableStyle.PreferredRowHeight = 23;
				dataGridList.HeaderFont = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));

				tableStyle.GridColumnStyles["报考专业编码"].Width =  0;
				// Widths are fractions of the grid width, rounded to whole pixels. For a 480-pixel
				// grid they come to 48, 96, 72, 43 and 168, plus 48 for the button column. Code
				// columns get 0, so they stay hidden.
				tableStyle.GridColumnStyles["报考级别"].Width = Convert.ToUInt16(dataGridList.Width*0.1);
				tableStyle.GridColumnStyles["报考级别"].Alignment = HorizontalAlignment.Center;
				tableStyle.GridColumnStyles["报考专业"].Width = Convert.ToUInt16(dataGridList.Width*0.2);
				tableStyle.GridColumnStyles["报考专业"].Alignment = HorizontalAlignment.Center;

				tableStyle.GridColumnStyles["报考科目编码"].Width = 0;
					
				tableStyle.GridColumnStyles["报考科目"].Width = Convert.ToUInt16(dataGridList.Width*0.15);
				tableStyle.GridColumnStyles["报考科目"].Alignment = HorizontalAlignment.Center;
				tableStyle.GridColumnStyles["座位号"].Width = Convert.ToUInt16(dataGridList.Width * 0.09);
				tableStyle.GridColumnStyles["座位号"].Alignment = HorizontalAlignment.Center;
				
				tableStyle.GridColumnStyles["考试场次"].Width = 0;


				tableStyle.GridColumnStyles["考试时间"].Width = Convert.ToUInt16(dataGridList.Width * 0.35);
				tableStyle.GridColumnStyles["考试时间"].Alignment = HorizontalAlignment.Center;
					
				
				//删除
				if(opButtonColumn == null)
				{
					opButtonColumn = new DataGridButtonColumn(8, "", "");
					// This expects 删除 to be the ninth DataTable column, index 8, which is the same
					// index given to the button column and tested in Delete.
					if(tableStyle.GridColumnStyles.Contains("删除"))
						tableStyle.GridColumnStyles.RemoveAt(8);
					opButtonColumn.HeaderText = "删除";

					opButtonColumn.MappingName = dt.Columns["删除"].ColumnName;
					opButtonColumn.Width = Convert.ToUInt16(dataGridList.Width*0.1);
					opButtonColumn.CellButtonClicked += new DataGridCellButtonClickEventHandler(Delete);
					tableStyle.GridColumnStyles.Add(opButtonColumn);
					tableStyle.GridColumnStyles["删除"].Alignment = HorizontalAlignment.Center;

					dataGridList.MouseDown += new MouseEventHandler(opButtonColumn.HandleMouseDown);
					dataGridList.MouseUp += new MouseEventHandler(opButtonColumn.HandleMouseUp);
				}

				// Cleared first, so the style added above is re-added once with the button column.
				dataGridList.TableStyles.Clear();
				dataGridList.TableStyles.Add(tableStyle);

				dataGridList.MouseDown += new MouseEventHandler(HandleMouseDown);
				dataGridList.MouseUp += new MouseEventHandler(HandleMouseUp);
			}
		}

		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				// Exceptions from hit testing or selection are swallowed, and rowIndex and
				// colIndex stay as they were.
				DataGrid.HitTestInfo hittest=dataGridList.HitTest(new Point(e.X,e.Y));
				if(hittest.Row!=-1 && hittest.Column!=-1)
				{
					if(hittest.Column == 0) //第0列不能选择
					{
					}
					else//鼠标左键或者是右键选择
					{

						if(dataGridList.CurrentRowIndex == -1)//没有数据
						{
						}
						else
						{
						
				
							if(rowIndex != -1)
							{
								if(e.Button==MouseButtons.Left)
								{
								}
								else
								{
									// A right click clears the previous row's selection before the
									// new row is selected. A left-button press leaves the old
									// selection for HandleMouseUp to clear.
									if(e.Button==MouseButtons.Right)
									{
										if(dataGridList.IsSelected(rowIndex))
										{
											dataGridList.UnSelect(rowIndex);
										}
									}
	
								}
							}
						
							rowIndex = hittest.Row;
							colIndex = hittest.Column;
							dataGridList.Select(hittest.Row);
						}
					}
				
				}
				else
				{
					// When the hit misses a cell, only one index is cleared. A missing row clears
					// rowIndex; otherwise the missing column clears colIndex. Either way the
					// double-click handler does nothing until a cell is hit again.
					if(hittest.Row == -1)
						rowIndex = -1;
					else if(hittest.Column == -1)
						colIndex = -1;

				}

			}
			catch
			{
			}
			finally
			{
			}
		}

		private void HandleMouseUp(object sender, MouseEventArgs e)
		{
			DataGrid.HitTestInfo   hittest=dataGridList.HitTest(new Point(e.X,e.Y));
			try
			{
				if(hittest.Row!=-1 && hittest.Column!=-1)
				{
					if(rowIndex != -1)
					{
						if(e.Button==MouseButtons.Left)
						{
							// A left-button release unselects the previous row, so only the row
							// just hit stays selected.
							if(dataGridList.IsSelected(rowIndex))
							{
								dataGridList.UnSelect(rowIndex);
							}
						}
					}
					rowIndex = hittest.Row;
					colIndex = hittest.Column;
					dataGridList.Select(hittest.Row);
				}
				else
				{
					if(hittest.Row == -1)
						rowIndex = -1;
					else if(hittest.Column == -1)
						colIndex = -1;

				}
			}
			catch
			{
			}
			finally
			{
			}

		}

		private void Delete(object sender, DataGridCellButtonClickEventArgs e)
		{
			// This fires only for the button column at index 8. The row is looked up in dt.Rows by
			// grid index, which assumes the grid shows rows in table order; the style disables
			// user sorting.
			if(e.RowIndex != -1 && e.ColIndex == 8)//删除列
			{
				if(DeleteSubject != null)
				{
					DeleteSubject(dt.Rows[e.RowIndex]);
				}

			}
		}
		#endregion

		#region 事件和方法
		private void SubjectList_Load(object sender, System.EventArgs e)
		{
			InitDataGrid();
		}
		#endregion

		#region 公共方法
		public void RefreshList()
		{
			dataGridList.Refresh();
		}

		#endregion

		private void dataGridList_DoubleClick(object sender, System.EventArgs e)
		{
			// The handler uses the cell recorded by the mouse handlers, not a new hit test. It
			// skips the button column, so double-clicking a delete cell raises no DoubleClickRow.
			if(rowIndex != -1 && colIndex != -1 && colIndex!=8)
			{
				if(DoubleClickRow != null)
				{
					DoubleClickRow(dt.Rows[rowIndex]);
				}
			}
		}
	}
}
