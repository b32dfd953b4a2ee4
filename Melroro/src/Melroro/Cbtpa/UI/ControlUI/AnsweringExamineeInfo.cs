/*
 * A one-row user control that shows the current examinee's name, sex, admission number, specialty
 * and seat as left-docked labels, and opens a detail dialog from its button. It implements
 * IExamineeInfoShow by handing out its own labels, and null for the fields this strip does not
 * show. The constructor builds an ExamineeInfoShowImpl and binds it to the control. Assigning
 * CurrentExamineeInfo stores the examinee and fills the labels. The details button first raises
 * ExamineePhotoHanlder, then shows ExamineeInfoShowForm modally, then returns focus to the first
 * child of the panel given through FocusedControl.
 */
using System;
using System.Drawing;
using System.Windows.Forms; 
using System.Security;

using Melroro.Cbtpa.Common;


namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// 显示考生信息用户控件
	/// </summary>
	public class AnsweringExamineeInfo : System.Windows.Forms.UserControl,IExamineeInfoShow
	{		
		private System.Windows.Forms.Label lblName;	
		private System.Windows.Forms.Button btnParticular;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// label1 to label4 carry no text and act as spacers between the captions. Their width is
		/// 8% of this.Width, read in InitializeComponent before the Size assignment at its end, so
		/// it does not follow the final 816-pixel width.
		/// </summary>
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblSex;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblExamineid;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblSpecialty;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblSeatId;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Gets the full name as its tip when SetDisplay shortens the name label; otherwise the tip
        /// is cleared.
        /// </summary>
        private ToolTip InfoTip;
        /// <summary>
        /// Raised with the current examinee just before the detail form is built, so a subscriber
        /// can attach a photo the form can then use.
        /// </summary>
        public event GetExamineePhoto ExamineePhotoHanlder;
        /// <summary>
        /// Bound to this control in the constructor. The examineeInfoShowImpl property can replace
        /// it, and the replacement is not passed to SetControl here.
        /// </summary>
        public ExamineeInfoShowImpl eifs = null;
        //考生信息
		private IExamineeInfo exam = null;
		//用于详细显示的时候返回当前的得焦点的控件
		private Panel focusControl = null;
		/// <summary>
		/// InitializeComponent must run before SetControl, so the labels the interface properties
		/// return already exist when the helper receives this control.
		/// </summary>
		public AnsweringExamineeInfo()
        {
			InitializeComponent();
			eifs = new ExamineeInfoShowImpl();
			eifs.SetControl(this);
		}


        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns InfoTip, so disposing it also releases the tooltip.
            if (disposing && (components != null))
            {
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

			
		#region 组件设计器生成的代码
				/// <summary> 
				/// 设计器支持所需的方法 - 不要使用代码编辑器修改
				/// 此方法的内容。
				/// </summary>
				private void InitializeComponent()
				{
			this.components = new System.ComponentModel.Container();
			this.lblName = new System.Windows.Forms.Label();
			this.btnParticular = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblSex = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblExamineid = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblSpecialty = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblSeatId = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.InfoTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblName.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.lblName.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblName.Location = new System.Drawing.Point(0, 0);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(51, 20);
			this.lblName.TabIndex = 8;
			this.lblName.Text = " 姓名:";
			this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnParticular
			// 
			this.btnParticular.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnParticular.Font = new System.Drawing.Font("宋体", 11F);
			this.btnParticular.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnParticular.Location = new System.Drawing.Point(705, 0);
			this.btnParticular.Name = "btnParticular";
			this.btnParticular.Size = new System.Drawing.Size(96, 22);
			this.btnParticular.TabIndex = 14;
			this.btnParticular.Text = "详细信息(&5)";
			this.btnParticular.Click += new System.EventHandler(this.btnParticular_Click);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.label1.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label1.Location = new System.Drawing.Point(51, 0);
			this.label1.Name = "label1";
			this.label1.TabIndex = 15;
			this.label1.Size = new System.Drawing.Size(Convert.ToUInt16(this.Width * 0.08),14);
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSex
			// 
			this.lblSex.AutoSize = true;
			this.lblSex.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblSex.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.lblSex.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblSex.Location = new System.Drawing.Point(151, 0);
			this.lblSex.Name = "lblSex";
			this.lblSex.Size = new System.Drawing.Size(43, 20);
			this.lblSex.TabIndex = 18;
			this.lblSex.Text = "性别:";
			this.lblSex.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Left;
			this.label3.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.label3.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label3.Location = new System.Drawing.Point(194, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(Convert.ToUInt16(this.Width * 0.08),14);
			this.label3.TabIndex = 26;
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblExamineid
			// 
			this.lblExamineid.AutoSize = true;
			this.lblExamineid.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblExamineid.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.lblExamineid.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblExamineid.Location = new System.Drawing.Point(294, 0);
			this.lblExamineid.Name = "lblExamineid";
			this.lblExamineid.Size = new System.Drawing.Size(74, 20);
			this.lblExamineid.TabIndex = 27;
			this.lblExamineid.Text = "准考证号:";
			this.lblExamineid.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Left;
			this.label2.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.label2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.label2.Location = new System.Drawing.Point(368, 0);
			this.label2.Name = "label2";
			this.label2.TabIndex = 31;
			this.label2.Size = new System.Drawing.Size(Convert.ToUInt16(this.Width * 0.08),14);
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSpecialty
			// 
			this.lblSpecialty.AutoSize = true;
			this.lblSpecialty.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblSpecialty.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.lblSpecialty.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblSpecialty.Location = new System.Drawing.Point(468, 0);
			this.lblSpecialty.Name = "lblSpecialty";
			this.lblSpecialty.Size = new System.Drawing.Size(74, 20);
			this.lblSpecialty.TabIndex = 32;
			this.lblSpecialty.Text = "报考专业:";
			this.lblSpecialty.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Dock = System.Windows.Forms.DockStyle.Left; 
			this.label4.Location = new System.Drawing.Point(542, 0);
			this.label4.Name = "label4";
			this.label4.TabIndex = 33;
			this.label4.Size = new System.Drawing.Size(Convert.ToUInt16(this.Width * 0.08),14);
			// 
			// lblSeatId
			// 
			this.lblSeatId.AutoSize = true;
			this.lblSeatId.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblSeatId.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
			this.lblSeatId.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblSeatId.Location = new System.Drawing.Point(642, 0);
			this.lblSeatId.Name = "lblSeatId";
			this.lblSeatId.Size = new System.Drawing.Size(43, 20);
			this.lblSeatId.TabIndex = 34;
			this.lblSeatId.Text = "座号:";
			this.lblSeatId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Desktop;
			this.pictureBox1.Location = new System.Drawing.Point(0, -1);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(8, 4);
			this.pictureBox1.TabIndex = 13;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Visible = false;
			// 
			// AnsweringExamineeInfo
			// 
			this.BackColor = System.Drawing.SystemColors.Desktop;
			this.Controls.Add(this.lblSeatId);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.lblSpecialty);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblExamineid);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblSex);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnParticular);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblName);
			this.Name = "AnsweringExamineeInfo";
			this.Size = new System.Drawing.Size(816,24);
			this.Load += new System.EventHandler(this.AnsweringExamineeInfo_Load);
			this.ResumeLayout(false);

				}
				#endregion
		#region 公共方法
        private void InitValue()
        {
            
        }

        /// <summary>
        /// 显示详细信息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnParticular_Click(object sender, EventArgs e)
        {
            // The button does nothing until an examinee has been set through CurrentExamineeInfo.
            if (exam != null)
            {
                if (ExamineePhotoHanlder != null)
                {
                    ExamineePhotoHanlder(exam);
                }
                ExamineeInfoShowForm form = new ExamineeInfoShowForm(exam);
                // ShowDialog blocks until the form closes. A form shown modally is not disposed
                // when it closes, hence the explicit Dispose that follows.
                form.ShowDialog(this);
                form.Dispose();
                //显示信息后，把焦点返回到原有的控件上 
                if (focusControl != null && !focusControl.IsDisposed)
                {
                    // Only the panel's first child gets focus. An empty panel gets none. A
                    // disposed or unset panel is dropped by clearing the field in the else branch.
                    if (focusControl.Controls.Count > 0)
                    {
                        Control control = focusControl.Controls[0];
                        if (!control.IsDisposed)
                            control.Focus();
                    }
                }
                else
                    focusControl = null;
            }
        }       
		#endregion

	
		#region 属性
		/// <summary>
		/// 设置当前得焦点的控件，在显示详细信息的时候用到
		/// </summary>
		public Panel FocusedControl
		{
            // Write-only: the control never exposes the panel it was given.
            set { focusControl = value; }
		}
        #endregion

        private void AnsweringExamineeInfo_Load(object sender, EventArgs e)
        {

        }
		#region IExamineeInfoShow 成员

		public System.Windows.Forms.Label NameLabel
		{
			get
			{
				return lblName;
			}
		}

		public System.Windows.Forms.Label SexLabel
		{
			get
			{
				return lblSex;
			}
		}

		public System.Windows.Forms.Label LblExamCard
		{
			get
			{
				return lblExamineid;
			}
		}

		/// <summary>
		/// This strip shows no card type, and each member in this region that returns null marks a
		/// field it does not display, so callers must allow for null.
		/// </summary>
		public System.Windows.Forms.Label CardTypeLabel
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label CardNumLabel
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label SpecialityLabel
		{
			get
			{
				return lblSpecialty;
			}
		}

		public System.Windows.Forms.Label SpecialityLevelLabel
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label WorkUnitLabel
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the picture box, which is kept hidden (Visible false, 8x4) inside this strip.
		/// </summary>
		public System.Windows.Forms.PictureBox PhotoPictureBox
		{
			get
			{
				return pictureBox1;
			}
		}

		public System.Windows.Forms.Label LblAnsweredNum
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblLastNum
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblAnswerRate
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblViolate
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblUnusual
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblExamination
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblExaminationRoom
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblRound
		{
			get
			{
				return null;
			}
		}

		public System.Windows.Forms.Label LblSubject
		{
			get
			{
				return null;
			}
		}


		public System.Windows.Forms.Panel BottomPanel
		{
			get
			{
				return null;
			}
		}
		//接口需要实现的方法
		public ExamineeInfoShowImpl examineeInfoShowImpl
		{
			get{return eifs;}
			set{eifs=value;}
		}
		//保存考生信息
		public IExamineeInfo CurrentExamineeInfo
		{
			get{return exam;}
			set
			{
				// A null value is ignored, so the previous examinee and label texts stay as they
				// were.
				if(value!=null)
				{
					exam=value;
					SetDisplay(value);					
				}
			}
		}

		#endregion

		#region IExamineeInfoShow 成员


		/// <summary>
		/// exam and exam.Name must not be null. Calling this directly updates the labels but not
		/// the stored examinee that the details button shows.
		/// </summary>
		public void SetDisplay(IExamineeInfo exam)
		{
            // A name over 4 characters shows its first 4 plus "..", and the full name goes into
            // the tooltip. A 6-character name shows 4 characters and "..". A shorter name clears
            // the tooltip.
            if (exam.Name.Length > 4)
            {
                this.lblName.Text = "   姓名:" + exam.Name.Substring(0, 4) + "..";
                this.InfoTip.SetToolTip(this.lblName, "姓名:" + exam.Name);
            }
            else
            {
                this.lblName.Text = "   姓名:" + exam.Name;
                this.InfoTip.SetToolTip(this.lblName, null);
            }
			// For example, an examinee with ID 123 and seat 7 produces label texts made of each
			// caption followed by "123" and "7".
			this.lblExamineid.Text="准考证号:"+exam.ExamineeID;
			this.lblSex.Text="性别:"+exam.Sex;
			// Without PaperInfo, the specialty label is left empty.
			if(exam.PaperInfo!=null)
			{
				this.lblSpecialty.Text="报考专业:"+exam.PaperInfo.SpecialityName;
			}
			else
				this.lblSpecialty.Text="报考专业:";
			this.lblSeatId.Text="座位号:"+exam.SeatID;			
		}

        #endregion
    }
}
