/*
 * Shows examinees from a caller-supplied DataTable in a WinForms DataGrid. It adds a check column
 * driven by an all-select box and, optionally, two button columns, and turns user actions into
 * events. Setting DataSource binds the table and builds the grid's table style once; later calls
 * and control resizes only recompute column widths as fractions of the control width. Mouse down,
 * mouse up and double click share the static rowIndex, the row of the last cell hit. A click event
 * is raised only when rowIndex was already set as the press arrives. Button clicks and the
 * selected-rows query copy cells, read through the grid at DataColumns positions, plus RoomID and
 * RoundID into IExamineeInfo objects.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.CE;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// ExamineeInfo 的摘要说明。
	/// </summary>
	public class ExamineeInfo : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Table last assigned through DataSource. While it is null, the all-select box does
		/// nothing and the selection query returns null.
		/// </summary>
		DataTable DGDataSource;
		/// <summary>
		/// Stays null until InitGridTableStyle first runs with a table bound. It then works as a
		/// flag: every later call only resizes columns.
		/// </summary>
		DataGridTableStyle tableStyle = null; 
		/// <summary>
		/// Button column for 违纪处理, created with index 10, which ProcessViolate checks. It exists
		/// only when ifShowImageButton was true at the first build.
		/// </summary>
		DataGridButtonColumn opButtonColumn = null;
		DataGridButtonColumn expButtonColumn = null;
		/// <summary>
		/// Row of the last cell hit by a press or release, or -1 after a release outside the cells.
		/// Being static, it is shared by every instance of this control.
		/// </summary>
		static int rowIndex=-1;
		private System.Windows.Forms.DataGrid examineeInfoDataGrid;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox chBoxAllSelect;
		/// <summary>
		/// Read only when the table style is first built; changing it later has no effect on the
		/// columns.
		/// </summary>
		private bool ifShowImageButton =true;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Copied into every IExamineeInfo built from a row. It stays empty unless the caller sets
		/// RoundID or RoomID.
		/// </summary>
		private string roundid = "";
		private string roomid = "";
		public ExamineeInfo()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。

			InitializeComponent();

		}

		/// <summary>
		/// Passing false leaves out the two button columns and their mouse hooks.
		/// </summary>
		public ExamineeInfo(bool ifShowImageButton)
		{
			this.ifShowImageButton = ifShowImageButton;
			InitializeComponent();
		}

		public string RoundID
		{
			get{return roundid; }
			set{roundid = value; }
		}
		public string RoomID
		{
			get{return roomid; }
			set{roomid = value; }
		}
		#region 事件
		/// <summary>
		/// Raised on a left or right press in a non-check cell, with the row's examinee id, seat,
		/// IP and state.
		/// </summary>
		public event DataGridClick dataGridClick;
		public event DataGridDoubleClick dataGridDoubleClick;
		/// <summary>
		/// Each receives an IExamineeInfo for the row whose button was clicked.
		/// </summary>
		public event OperationProcess ViolateProcess;
		public event OperationProcess ExceptionProcess;
		#endregion

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		///修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.examineeInfoDataGrid = new System.Windows.Forms.DataGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.chBoxAllSelect = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.examineeInfoDataGrid)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// examineeInfoDataGrid
			// 
			this.examineeInfoDataGrid.BackgroundColor = System.Drawing.Color.Lavender;
			this.examineeInfoDataGrid.DataMember = "";
			this.examineeInfoDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.examineeInfoDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.examineeInfoDataGrid.Location = new System.Drawing.Point(0, 0);
			this.examineeInfoDataGrid.Name = "examineeInfoDataGrid";
			this.examineeInfoDataGrid.ParentRowsVisible = false;
			this.examineeInfoDataGrid.RowHeadersVisible = false;
			this.examineeInfoDataGrid.Size = new System.Drawing.Size(480, 336);
			this.examineeInfoDataGrid.TabIndex = 0;
			this.examineeInfoDataGrid.SizeChanged += new System.EventHandler(this.examineeInfoDataGrid_SizeChanged);
			this.examineeInfoDataGrid.DoubleClick += new System.EventHandler(this.examineeInfoDataGrid_DoubleClick);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.examineeInfoDataGrid});
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(480, 336);
			this.panel1.TabIndex = 1;
			// 
			// chBoxAllSelect
			// 
			this.chBoxAllSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.chBoxAllSelect.Location = new System.Drawing.Point(11, 339);
			this.chBoxAllSelect.Name = "chBoxAllSelect";
			this.chBoxAllSelect.Size = new System.Drawing.Size(53, 20);
			this.chBoxAllSelect.TabIndex = 2;
			this.chBoxAllSelect.Text = "全选";
			this.chBoxAllSelect.Click += new System.EventHandler(this.chBoxAllSelect_Click);
			// 
			// ExamineeInfo
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.chBoxAllSelect);
			this.Name = "ExamineeInfo";
			this.Size = new System.Drawing.Size(480, 360);
			this.SizeChanged += new System.EventHandler(this.ExamineeInfo_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.examineeInfoDataGrid)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting binds the table and calls InitGridTableStyle. Assigning another table after the
		/// first keeps the style built for the first one, whose MappingName is the first table's
		/// name.
		/// </summary>
		public DataTable DataSource
		{
			get
			{
				return DGDataSource;
			}
			set
			{
				DGDataSource= value;
				
				examineeInfoDataGrid.DataSource = DGDataSource;

				InitGridTableStyle();
			}
		}

	
		#region 初始化考生信息表格
		/// <summary>
		/// Builds the style on the first call that has a table, and only recomputes column widths
		/// on every later call. The named lookups below expect the style to already hold a column
		/// style for each of these table columns, filled in when it was added to the bound grid.
		/// </summary>
		private void InitGridTableStyle()
		{
			//初始化表格列宽

			if(tableStyle == null && DGDataSource != null)
			{
				tableStyle = new DataGridTableStyle();
				tableStyle.MappingName = DGDataSource.TableName;
				
				examineeInfoDataGrid.TableStyles.Add(tableStyle);
				examineeInfoDataGrid.DataSource = DGDataSource;
				examineeInfoDataGrid.CaptionVisible = false;

				examineeInfoDataGrid.ReadOnly = true;
				examineeInfoDataGrid.BackgroundColor=Color.FromArgb(242,244,255);
				tableStyle.AlternatingBackColor = Color.WhiteSmoke;			
				tableStyle.RowHeadersVisible = false;
				tableStyle.HeaderBackColor=Color.FromArgb(101,129,204);
				tableStyle.GridLineColor = Color.FromArgb(175,177,200);
				tableStyle.SelectionBackColor = Color.FromArgb(236,239,248);
				tableStyle.HeaderForeColor = Color.White;
				tableStyle.ForeColor = Color.FromArgb(25,57,134);
				tableStyle.SelectionForeColor = Color.Red;
				tableStyle.PreferredRowHeight = 23;
				examineeInfoDataGrid.RowHeaderWidth = 23;	
				examineeInfoDataGrid.HeaderFont = new Font("Microsoft Sans Serif",9F,FontStyle.Bold,GraphicsUnit.Point,((byte)(0)));
				// Each width is a fraction of the control width, rounded by Convert.ToUInt16. At
				// the default 480 pixels, 选择 gets 19 (from 19.2) and 准考证号 gets 72. The ten
				// fractions add up to 0.84, leaving 0.16 for the two 0.08 button columns.
				tableStyle.GridColumnStyles["选择"].Width = Convert.ToUInt16(this.Width*0.04); 
				tableStyle.GridColumnStyles["选择"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["当前状态"].Width = Convert.ToUInt16(this.Width*0.09); 
				tableStyle.GridColumnStyles["当前状态"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["网络"].Width = Convert.ToUInt16(this.Width*0.05); 
				tableStyle.GridColumnStyles["网络"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["准考证号"].Width = Convert.ToUInt16(this.Width*0.15); 
				tableStyle.GridColumnStyles["准考证号"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["姓名"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["姓名"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["性别"].Width = Convert.ToUInt16(this.Width*0.04); 
				tableStyle.GridColumnStyles["性别"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试专业"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["考试专业"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试专业"].NullText = "";//如果为null则填成空白字符串，否则表格列无法宽度，不知为何？
				tableStyle.GridColumnStyles["考试级别"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["考试级别"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试级别"].NullText = "";//如果为null则填成空白字符串，否则表格列无法宽度，不知为何？
				tableStyle.GridColumnStyles["座号"].Width = Convert.ToUInt16(this.Width*0.05); 
				tableStyle.GridColumnStyles["座号"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试机IP地址"].Width = Convert.ToUInt16(this.Width*0.12); 
				tableStyle.GridColumnStyles["考试机IP地址"].Alignment = HorizontalAlignment.Center; 

				if(ifShowImageButton)
				{
					// If the table lacks the 违纪处理 column it is added. If the table already has it,
					// the column styles at positions 10 and 11 are dropped first: the first
					// RemoveAt(10) shifts the next style into position 10, so the second call
					// removes it.
					if(DGDataSource.Columns.Contains("违纪处理")==false)
						DGDataSource.Columns.Add("违纪处理");
					else
					{
						tableStyle.GridColumnStyles.RemoveAt(10);
						tableStyle.GridColumnStyles.RemoveAt(10);
					}
					// The 10 matches the ColIndex that ProcessViolate accepts; the column maps
					// onto the 违纪处理 table column ensured above.
					opButtonColumn = new DataGridButtonColumn(10);
					opButtonColumn.HeaderText = "违纪处理";
					opButtonColumn.MappingName = DGDataSource.Columns["违纪处理"].ColumnName;
					opButtonColumn.Width = Convert.ToUInt16(this.Width*0.08);				
					opButtonColumn.CellButtonClicked +=new DataGridCellButtonClickEventHandler(ProcessViolate);
					tableStyle.GridColumnStyles.Add(opButtonColumn); 
					
					tableStyle.GridColumnStyles["违纪处理"].Alignment = HorizontalAlignment.Center; 

					if(DGDataSource.Columns.Contains("时间调整")==false)
						DGDataSource.Columns.Add("时间调整");

					// The 11 matches the ColIndex that ProcessException accepts.
					expButtonColumn = new DataGridButtonColumn(11);
					expButtonColumn.HeaderText = "时间调整";
					expButtonColumn.MappingName = DGDataSource.Columns["时间调整"].ColumnName;
					expButtonColumn.Width =Convert.ToUInt16(this.Width*0.08);				 
					expButtonColumn.CellButtonClicked +=new DataGridCellButtonClickEventHandler(ProcessException);
					tableStyle.GridColumnStyles.Add(expButtonColumn); 
					
					tableStyle.GridColumnStyles["时间调整"].Alignment = HorizontalAlignment.Center; 
				
					this.examineeInfoDataGrid.TableStyles.Clear();
					examineeInfoDataGrid.TableStyles.Add(tableStyle);

					// The button columns get the grid's raw mouse events. They are subscribed
					// before this control's own handlers, so they run first on each press and
					// release. This wiring happens only in the one-time build.
					examineeInfoDataGrid.MouseDown+=new MouseEventHandler(opButtonColumn.HandleMouseDown);
					examineeInfoDataGrid.MouseUp+=new MouseEventHandler(opButtonColumn.HandleMouseUp);

					examineeInfoDataGrid.MouseDown+=new MouseEventHandler(expButtonColumn.HandleMouseDown);
					examineeInfoDataGrid.MouseUp+=new MouseEventHandler(expButtonColumn.HandleMouseUp);
				}
				// Subscribed here once, whether or not button columns exist.
				examineeInfoDataGrid.MouseDown+=new MouseEventHandler(examineeInfoDataGrid_MouseDown);
				examineeInfoDataGrid.MouseUp+=new MouseEventHandler(examineeInfoDataGrid_MouseUp);
			}
			else if(tableStyle!=null)
			{
				// Later calls recompute the same fractions from the current width. The button
				// widths are reset only when those columns were created.
				tableStyle.GridColumnStyles["选择"].Width = Convert.ToUInt16(this.Width*0.04); 
				tableStyle.GridColumnStyles["选择"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["当前状态"].Width = Convert.ToUInt16(this.Width*0.09); 
				tableStyle.GridColumnStyles["当前状态"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["网络"].Width = Convert.ToUInt16(this.Width*0.05); 
				tableStyle.GridColumnStyles["网络"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["准考证号"].Width = Convert.ToUInt16(this.Width*0.15); 
				tableStyle.GridColumnStyles["准考证号"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["姓名"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["姓名"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["性别"].Width = Convert.ToUInt16(this.Width*0.04); 
				tableStyle.GridColumnStyles["性别"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试专业"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["考试专业"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试专业"].NullText = "";//如果为null则填成空白字符串，否则表格列无法宽度，不知为何？
				tableStyle.GridColumnStyles["考试级别"].Width = Convert.ToUInt16(this.Width*0.1); 
				tableStyle.GridColumnStyles["考试级别"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试级别"].NullText = "";//如果为null则填成空白字符串，否则表格列无法宽度，不知为何？
				tableStyle.GridColumnStyles["座号"].Width = Convert.ToUInt16(this.Width*0.05); 
				tableStyle.GridColumnStyles["座号"].Alignment = HorizontalAlignment.Center; 
				tableStyle.GridColumnStyles["考试机IP地址"].Width = Convert.ToUInt16(this.Width*0.12); 
				tableStyle.GridColumnStyles["考试机IP地址"].Alignment = HorizontalAlignment.Center; 

				if(ifShowImageButton)
				{
					opButtonColumn.Width = Convert.ToUInt16(this.Width*0.08);				
					expButtonColumn.Width =Convert.ToUInt16(this.Width*0.08);				 
				}
			}

		}
		private void ExamineeInfo_SizeChanged(object sender, System.EventArgs e)
		{		
			// The grid is resized to the whole control. The grid's Fill dock inside panel1 governs
			// its layout, so the column widths, fractions of the control width, are set again.
			examineeInfoDataGrid.Size = this.Size;
			InitGridTableStyle();
		}
		/// <summary>
		/// Writes the box's checked state into the selection cell of every row through the grid,
		/// one row per table row.
		/// </summary>
		private void chBoxAllSelect_Click(object sender, System.EventArgs e)
		{
			CheckBox cb =(CheckBox)sender;
			if(cb.Checked)
			{
				cb.Checked= true;
				if(DGDataSource != null)
				{
					for(int i = 0 ; i < DGDataSource.Rows.Count;i++)
						examineeInfoDataGrid[i,(int)DataColumns.selected] = true;
				}
			}
			else
			{
				cb.Checked = false;
				if(DGDataSource != null)
				{
					for(int i = 0 ; i < DGDataSource.Rows.Count;i++)
						examineeInfoDataGrid[i,(int)DataColumns.selected] = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// A header press decides sorting. A cell press either toggles the selection cell or raises
		/// dataGridClick and records the row. Any exception from the cell reads or conversions is
		/// caught and the press is ignored.
		/// </summary>
		private void examineeInfoDataGrid_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo hti = examineeInfoDataGrid.HitTest(new Point(e.X,e.Y));
			if(hti.Type ==DataGrid.HitTestType.ColumnHeader)
			{
				// The header text, not the column position, decides: sorting is off for a press on
				// 选择, so that header does not reorder rows, and on for any other header.
				if(examineeInfoDataGrid.TableStyles[0].GridColumnStyles[hti.Column].HeaderText == "选择")
					examineeInfoDataGrid.TableStyles[0].AllowSorting = false;
				else
					examineeInfoDataGrid.TableStyles[0].AllowSorting = true;
			}
			if(hti.Row!=-1 && hti.Column!=-1 )
			{
				try
				{				
					// A press in the selection column flips its value and neither raises an event
					// nor touches rowIndex. The cell text must parse as True or False; otherwise
					// the exception is caught and nothing changes.
					if(hti.Column ==(int)DataColumns.selected)
					{
						if(Convert.ToBoolean(examineeInfoDataGrid[hti.Row,(int)DataColumns.selected].ToString()) ==true)
							examineeInfoDataGrid[hti.Row,(int)DataColumns.selected] = false;
						else
							examineeInfoDataGrid[hti.Row,(int)DataColumns.selected] = true;
					}
					else
					{
						if(examineeInfoDataGrid.CurrentRowIndex != -1)
						{
							// When rowIndex is still -1, as on the first press or after a release
							// outside the cells, the press only records and selects the row; no
							// click event is raised.
							if(rowIndex!=-1)
							{
								if(e.Button == MouseButtons.Left)
								{
									string examid = examineeInfoDataGrid[hti.Row,(int)DataColumns.examId].ToString();
									string seatid = examineeInfoDataGrid[hti.Row,(int)DataColumns.seatId].ToString();
									string ipAddress = examineeInfoDataGrid[hti.Row,(int)DataColumns.ipAddress].ToString();
									// The state cell holds display text, which GetExamStateByHanZI
									// converts back into the state value that is passed on.
									string examstate = ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[hti.Row,(int)DataColumns.state].ToString());
									
									DataGridClickEventArg e1 = new DataGridClickEventArg(examid,seatid,ipAddress,examstate);
									if(this.dataGridClick!=null)
										dataGridClick(examineeInfoDataGrid,e1);
								}
								else if(e.Button == MouseButtons.Right)
								{
									// A right press first unselects the previously recorded row if
									// it is selected, then raises the same event as a left press.
									if(examineeInfoDataGrid.IsSelected(rowIndex))
										examineeInfoDataGrid.UnSelect(rowIndex);
									
									string examid = examineeInfoDataGrid[hti.Row,(int)DataColumns.examId].ToString();
									string seatid = examineeInfoDataGrid[hti.Row,(int)DataColumns.seatId].ToString();
									string ipAddress = examineeInfoDataGrid[hti.Row,(int)DataColumns.ipAddress].ToString();
									string examstate = ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[hti.Row,(int)DataColumns.state].ToString());
									
									DataGridClickEventArg e1 = new DataGridClickEventArg(examid,seatid,ipAddress,examstate);
									if(this.dataGridClick!=null)
										dataGridClick(examineeInfoDataGrid,e1);
								}
							}
							// Runs for any button, including ones other than left or right, so
							// those still move the recorded and highlighted row.
							rowIndex = hti.Row;
							examineeInfoDataGrid.Select(hti.Row);
						}
					}
				}
				catch
				{
				}
				
			}
		}

		/// <summary>
		/// A release over a cell records and selects that row, unselecting it first when a row was
		/// already recorded. A release outside the cells resets rowIndex to -1, so the next press
		/// raises no click event.
		/// </summary>
		private void examineeInfoDataGrid_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				DataGrid.HitTestInfo hti = examineeInfoDataGrid.HitTest(new Point(e.X,e.Y));
				if(hti.Row!=-1 && hti.Column!=-1 )
				{
					if(rowIndex!=-1)
					{
						if(examineeInfoDataGrid.IsSelected(hti.Row))
							examineeInfoDataGrid.UnSelect(hti.Row);
					}
					rowIndex = hti.Row;
					examineeInfoDataGrid.Select(hti.Row);

				}
				else
					rowIndex = -1;			
			}
			catch
			{
			}
		}
		private void examineeInfoDataGrid_SizeChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Uses rowIndex, set by the preceding press and release, instead of a hit test. The event
		/// fires only when both the grid's current row and rowIndex are set.
		/// </summary>
		private void examineeInfoDataGrid_DoubleClick(object sender, System.EventArgs e)
		{
			if(examineeInfoDataGrid.CurrentRowIndex != -1 && rowIndex!=-1)
			{
				string examid = examineeInfoDataGrid[rowIndex,(int)DataColumns.examId].ToString();
				string seatid = examineeInfoDataGrid[rowIndex,(int)DataColumns.seatId].ToString();
				string ipAddress = examineeInfoDataGrid[rowIndex,(int)DataColumns.ipAddress].ToString();
				string examstate = ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[rowIndex,(int)DataColumns.state].ToString());
									
				DataGridClickEventArg e1 = new DataGridClickEventArg(examid,seatid,ipAddress ,examstate);
				if(this.dataGridDoubleClick!=null)
					dataGridDoubleClick(examineeInfoDataGrid,e1);
			}
		}
		
		/// <summary>
		/// Handles the 违纪处理 button column; the ColIndex check limits it to column 10. It copies the
		/// clicked row into a new IExamineeInfo, adds RoomID and RoundID, and does nothing when no
		/// handler is attached.
		/// </summary>
		private void ProcessViolate(object sender, DataGridCellButtonClickEventArgs e)
		{
			if(e.RowIndex!=-1 && e.ColIndex!=-1 && e.ColIndex == 10)
			{
				if(this.ViolateProcess!=null)
				{
					IExamineeInfo info =new Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo();
					info.ExamStatus = 
						ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[e.RowIndex,(int)DataColumns.state].ToString());
					info.ExamineeID = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.examId].ToString();
					info.Name = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.examName].ToString();
					info.Sex =  examineeInfoDataGrid[e.RowIndex,(int)DataColumns.sex].ToString();
					info.SeatID = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.seatId].ToString();
					info.IPAdress = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.ipAddress].ToString();
					info.RoomID = this.RoomID;
					info.RoundID = this.RoundID;
					
					ViolateProcess(info);
				}
			}
		}

		/// <summary>
		/// Does the same row copy as ProcessViolate for the 时间调整 column at index 11, raising
		/// ExceptionProcess.
		/// </summary>
		private void ProcessException(object sender, DataGridCellButtonClickEventArgs e)
		{
			if(e.RowIndex!=-1 && e.ColIndex!=-1 && e.ColIndex == 11)
			{
				if(this.ExceptionProcess!=null)
				{
					IExamineeInfo info =new Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo();
					info.ExamStatus = 
						ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[e.RowIndex,(int)DataColumns.state].ToString());
					info.ExamineeID = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.examId].ToString();
					info.Name = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.examName].ToString();
					info.Sex =  examineeInfoDataGrid[e.RowIndex,(int)DataColumns.sex].ToString();
					info.SeatID = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.seatId].ToString();
					info.IPAdress = examineeInfoDataGrid[e.RowIndex,(int)DataColumns.ipAddress].ToString();
					info.RoomID = this.RoomID;
					info.RoundID = this.RoundID;
					ExceptionProcess(info);
				}
			}
		}

		/// <summary>
		/// Returns null when no table is bound; otherwise a list, possibly empty, of rows whose
		/// selection cell is true. Cells are read through the grid's indexer, so rows come in the
		/// grid's displayed order. Each selection cell must parse as a boolean, since nothing here
		/// catches a failure.
		/// </summary>
		private IList SelectedExamineeList()
		{
			IList list = new ArrayList();
			
			if(DGDataSource == null)
				return null;

			int rowCount = DGDataSource.Rows.Count;

			for(int i = 0; i < rowCount; i ++)
			{
				if(Convert.ToBoolean(examineeInfoDataGrid[i,(int)DataColumns.selected].ToString()) == true)
				{
					IExamineeInfo info = new Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo();
					info.ExamStatus = 
						ExamineeListToDataTable.GetExamStateByHanZI(examineeInfoDataGrid[i,(int)DataColumns.state].ToString());
					info.ExamineeID = examineeInfoDataGrid[i,(int)DataColumns.examId].ToString();
					info.Name = examineeInfoDataGrid[i,(int)DataColumns.examName].ToString();
					info.Sex =  examineeInfoDataGrid[i,(int)DataColumns.sex].ToString();
					info.SeatID = examineeInfoDataGrid[i,(int)DataColumns.seatId].ToString();
					info.IPAdress = examineeInfoDataGrid[i,(int)DataColumns.ipAddress].ToString();
					info.RoomID = this.RoomID;
					info.RoundID = this.RoundID;
					list.Add(info);
				}
			}
			return list;
		}
		/// <summary>
		/// 判断该考试轮次是否是测试轮次，如果是，则返回true。
		/// </summary>
		public static bool GetIfTestRound()
		{
			string is_test = Melroro.Cbtpa.CE.Config.IfTestExamRound;

			// Only the exact string "1" counts; "0", null or any other text gives false.
			if(is_test == "1")
			{
				return true;				
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 刷新考生表格
		/// </summary>
		public void RefreshDataGrid()
		{
			this.examineeInfoDataGrid.Refresh();
		}

		/// <summary>
		/// 获取当前选中的考生列表
		/// </summary>
		public IList GetSelectedExamineeList()
		{
			// Passes on null when no table is bound.
			return SelectedExamineeList();
		}

		/// <summary>
		/// 获取当前选中的考生记录数目
		/// </summary>
		public int GetSelectedExamineeCount()
		{
			// Maps the null returned when no table is bound to 0.
			IList list = SelectedExamineeList();
			return list == null ? 0 : list.Count;
		}
	}

	/// <summary>
	/// DataGrid点击事件的类
	/// </summary>
	public class DataGridClickEventArg: System.EventArgs
	{
		private string examineeid = string.Empty;
		private string seatid = string.Empty;
		private string ipAddress = string.Empty;
		private string examstate = string.Empty;

		/// <summary>
		/// Holds four values read from the clicked row. They are fixed at construction and exposed
		/// read-only.
		/// </summary>
		public DataGridClickEventArg(string examid,string seatID,string ipaddress, string examstate)
		{
			this.examineeid = examid;
			this.seatid = seatID;
			this.ipAddress = ipaddress;
			this.examstate = examstate;
		}
		public string ExamineeID
		{
			get
			{
				return examineeid;
			}
		}

		public string SeatID
		{
			get
			{
				return seatid;
			}
		}

		public string IPAddress
		{
			get
			{
				return ipAddress;
			}
		}
		public string ExamState
		{
			get
			{
				return examstate;
			}
		}
		
	}
}
