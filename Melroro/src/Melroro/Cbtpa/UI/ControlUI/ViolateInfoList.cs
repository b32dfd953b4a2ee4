/*
 * Shows a DataTable of violation records in a read-only, unsortable DataGrid with fixed colors,
 * one hidden column and a delete button column at index 5. When that button is clicked,
 * DeleteViolate is raised with the underlying DataRow. Styling happens only in the Load handler,
 * so the table must be assigned through ViolateListDataSource before the control loads; a later
 * assignment only rebinds the grid. HandleMouseDown and HandleMouseUp keep rowIndex on the last
 * clicked row and keep that whole row selected.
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
	public delegate void DeleteViolateRecord(DataRow dr);

	/// <summary>
	/// ViolateInfoList 的摘要说明。
	/// </summary>
	public class ViolateInfoList: System.Windows.Forms.UserControl
	{
		#region 成员变量
		private System.Windows.Forms.DataGrid dataGridList;

		private DataTable dt = null;
		/// <summary>
		/// This is the last clicked grid row, and -1 means none.
		/// </summary>
		private int rowIndex = -1;
		private DataGridTableStyle tableStyle = null;
		#endregion
		
		#region 事件
		public event DeleteViolateRecord DeleteViolate;
		#endregion

		private System.ComponentModel.Container components = null;

		public ViolateInfoList()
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
			this.dataGridList = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dataGridList)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridList
			// 
			this.dataGridList.AllowSorting = false;
			this.dataGridList.DataMember = "";
			this.dataGridList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridList.Location = new System.Drawing.Point(0, 0);
			this.dataGridList.Name = "dataGridList";
			this.dataGridList.ReadOnly = true;
			this.dataGridList.Size = new System.Drawing.Size(304, 224);
			this.dataGridList.TabIndex = 0;
			// 
			// ViolateInfoList
			// 
			this.Controls.Add(this.dataGridList);
			this.Name = "ViolateInfoList";
			this.Size = new System.Drawing.Size(304, 224);
			this.Load += new System.EventHandler(this.ViolateInfoList_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGridList)).EndInit();
			this.ResumeLayout(false);

		}

		#region 公共属性

		public DataTable ViolateListDataSource
		{
			get
			{
				return dt; 
			}
			set
			{
				dt = value; 
				// Unlike Load, this setter does not style the grid.
				dataGridList.DataSource = dt;
			}
		}
		#endregion

		#region 事件和方法
		private void ViolateInfoList_Load(object sender, System.EventArgs e)
		{
			InitDataGrid();
		}
		#endregion

		#region 私有方法
		/// <summary>
		/// 初始化列表风格
		/// </summary>
		private void InitDataGrid()
		{
			// A non-null tableStyle marks the style as built, so the body runs at most once and
			// needs a table present at load time.
			if(tableStyle == null && dt != null)
			{
				tableStyle = new DataGridTableStyle();
				tableStyle.MappingName = dt.TableName;
				// The style is added while the grid is bound, so the grid creates a column style
				// per DataTable column. The name lookups below depend on that and fail if a named
				// column is missing.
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

				// For a 304-pixel grid the fractions round to 21, 30, 61 and 158, plus 30 for the
				// button column. 是否收卷 is hidden with width 0.
				tableStyle.GridColumnStyles["编号"].Width = Convert.ToUInt16(dataGridList.Width * 0.07);
				tableStyle.GridColumnStyles["编号"].Alignment = HorizontalAlignment.Center;;	
				tableStyle.GridColumnStyles["违纪类型"].Width = Convert.ToUInt16(dataGridList.Width * 0.1);
				tableStyle.GridColumnStyles["违纪类型"].Alignment = HorizontalAlignment.Center;
				tableStyle.GridColumnStyles["是否收卷"].Width = 0;

				tableStyle.GridColumnStyles["违纪时间"].Width = Convert.ToUInt16(dataGridList.Width*0.2);
				tableStyle.GridColumnStyles["违纪时间"].Alignment = HorizontalAlignment.Center;
				tableStyle.GridColumnStyles["违纪内容"].Width = Convert.ToUInt16(dataGridList.Width * 0.52);
				tableStyle.GridColumnStyles["违纪内容"].Alignment = HorizontalAlignment.Center;
				

				// This expects 删除 to be the sixth DataTable column, index 5, which matches the
				// button column and the test in Delete.
				if(tableStyle.GridColumnStyles.Contains("删除"))
					tableStyle.GridColumnStyles.RemoveAt(5);
				//删除
				DataGridButtonColumn opButtonColumn = new DataGridButtonColumn(5, "", "");
				opButtonColumn.HeaderText = "删除";

				opButtonColumn.MappingName = dt.Columns["删除"].ColumnName;
				opButtonColumn.Width = Convert.ToUInt16(dataGridList.Width*0.1);
				
				// Removing before adding keeps each handler attached once even if this block ran
				// again. On the newly created button column, the removals find nothing.
				opButtonColumn.CellButtonClicked -= new DataGridCellButtonClickEventHandler(Delete);
				opButtonColumn.CellButtonClicked += new DataGridCellButtonClickEventHandler(Delete);
				dataGridList.MouseDown -= new MouseEventHandler(opButtonColumn.HandleMouseDown);
				dataGridList.MouseUp -= new MouseEventHandler(opButtonColumn.HandleMouseUp);
				dataGridList.MouseDown += new MouseEventHandler(opButtonColumn.HandleMouseDown);
				dataGridList.MouseUp += new MouseEventHandler(opButtonColumn.HandleMouseUp);
				tableStyle.GridColumnStyles.Add(opButtonColumn);
				tableStyle.GridColumnStyles["删除"].Alignment = HorizontalAlignment.Center;
						
				// The style is registered again now that it holds the button column.
				dataGridList.TableStyles.Clear();
				dataGridList.TableStyles.Add(tableStyle);

				dataGridList.MouseDown -= new MouseEventHandler(HandleMouseDown);
				dataGridList.MouseUp -= new MouseEventHandler(HandleMouseUp);
				dataGridList.MouseDown += new MouseEventHandler(HandleMouseDown);
				dataGridList.MouseUp += new MouseEventHandler(HandleMouseUp);
			}
		}
		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				DataGrid.HitTestInfo hittest=dataGridList.HitTest(new Point(e.X,e.Y));
				if(hittest.Row!=-1 && hittest.Column!=-1)
				{
					// Column 0 clicks leave both rowIndex and the selection as they were.
					// Exceptions in this handler are swallowed.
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
							dataGridList.Select(hittest.Row);
						}
					}
				}
				else
				{
					// Any click off the cells, headers included, forgets the last row.
					rowIndex = -1;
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
						// A left-button release unselects the previous row, so only the row just
						// hit stays selected.
						if(e.Button==MouseButtons.Left)
						{
							if(dataGridList.IsSelected(rowIndex))
							{
								dataGridList.UnSelect(rowIndex);
							}
						}
					}
					rowIndex = hittest.Row;
					dataGridList.Select(hittest.Row);
				}
				else
				{
					rowIndex = -1;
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
			// The row is taken from dt.Rows by grid index, which assumes the grid shows rows in
			// table order; the grid disables user sorting.
			if(e.RowIndex != -1 && e.ColIndex == 5)//删除列
			{
				if(DeleteViolate != null)
				{
					DeleteViolate(dt.Rows[e.RowIndex]);
				}
			}
		}

		#endregion
	}
}
