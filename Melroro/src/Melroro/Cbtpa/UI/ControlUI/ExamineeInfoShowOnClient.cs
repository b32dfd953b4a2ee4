/*
 * A Windows Forms user control that implements IExamineeInfoShow with eleven labels and a photo
 * box inside one panel. It creates its own ExamineeInfoShowImpl and points it at itself, so
 * callers fill the control through that handler. It returns null for the progress and status
 * labels and for the bottom panel, so the handler's calls for those do nothing here. When the
 * panel is resized, the label column is spaced again to fill the new height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// ExamineeInfoShow 的摘要说明。
	/// </summary>
	public class ExamineeInfoShowOnClient : System.Windows.Forms.UserControl,IExamineeInfoShow
	{
		private Panel panel1;
		private Label lblSpecialtyLevel;
		private Label lblSubjectName;
		private Label lblRound;
		private Label lblExamineid;
		private Label lblSpecialty;
		private Label lblWorkUnit;
		private Label lblRoomName;
		private Label lblSex;
		private Label lblCardNum;
		private Label lblCardType;
		private Label lblName;
		private PictureBox pbPhoto;

		// 考生信息显示处理类
		public ExamineeInfoShowImpl eifs = null;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The control creates its own handler and points it at itself, so a caller only needs
		/// eifs, or examineeInfoShowImpl, to fill it.
		/// </summary>
		public ExamineeInfoShowOnClient()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();

			// 初始化考生信息显示类
			eifs = new ExamineeInfoShowImpl();
			eifs.SetControl(this);
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only designer components are disposed here; child controls are disposed by the base
			// call.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.panel1 = new Panel();
			this.pbPhoto = new PictureBox();
			this.lblSex = new Label();
			this.lblCardNum = new Label();
			this.lblCardType = new Label();
			this.lblName = new Label();
			this.lblSpecialtyLevel = new Label();
			this.lblSubjectName = new Label();
			this.lblRound = new Label();
			this.lblExamineid = new Label();
			this.lblSpecialty = new Label();
			this.lblWorkUnit = new Label();
			this.lblRoomName = new Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
			this.panel1.Controls.Add(this.pbPhoto);
			this.panel1.Controls.Add(this.lblSex);
			this.panel1.Controls.Add(this.lblCardNum);
			this.panel1.Controls.Add(this.lblCardType);
			this.panel1.Controls.Add(this.lblName);
			this.panel1.Controls.Add(this.lblSpecialtyLevel);
			this.panel1.Controls.Add(this.lblSubjectName);
			this.panel1.Controls.Add(this.lblRound);
			this.panel1.Controls.Add(this.lblExamineid);
			this.panel1.Controls.Add(this.lblSpecialty);
			this.panel1.Controls.Add(this.lblWorkUnit);
			this.panel1.Controls.Add(this.lblRoomName);
			this.panel1.Location = new Point(16, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(336, 360);
			this.panel1.TabIndex = 20;
			this.panel1.SizeChanged += new System.EventHandler(this.panel1_SizeChanged);
			// 
			// pbPhoto
			// 
			this.pbPhoto.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
			this.pbPhoto.BorderStyle = BorderStyle.FixedSingle;
			this.pbPhoto.Location = new Point(200, 16);
			this.pbPhoto.Name = "pbPhoto";
			this.pbPhoto.Size = new Size(120, 160);
			this.pbPhoto.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pbPhoto.TabIndex = 36;
			this.pbPhoto.TabStop = false;
			// 
			// lblSex
			// 
			this.lblSex.AutoSize = true;
			this.lblSex.Location = new Point(16, 47);
			this.lblSex.Name = "lblSex";
			this.lblSex.Size = new Size(35, 17);
			this.lblSex.TabIndex = 31;
			this.lblSex.Text = "性别:";
			// 
			// lblCardNum
			// 
			this.lblCardNum.AutoSize = true;
			this.lblCardNum.Location = new Point(16, 109);
			this.lblCardNum.Name = "lblCardNum";
			this.lblCardNum.Size = new Size(60, 17);
			this.lblCardNum.TabIndex = 33;
			this.lblCardNum.Text = "证件编号:";
			// 
			// lblCardType
			// 
			this.lblCardType.AutoSize = true;
			this.lblCardType.Location = new Point(16, 78);
			this.lblCardType.Name = "lblCardType";
			this.lblCardType.Size = new Size(60, 17);
			this.lblCardType.TabIndex = 32;
			this.lblCardType.Text = "证件类型:";
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new Point(16, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new Size(35, 17);
			this.lblName.TabIndex = 30;
			this.lblName.Text = "姓名:";
			// 
			// lblSpecialtyLevel
			// 
			this.lblSpecialtyLevel.AutoSize = true;
			this.lblSpecialtyLevel.Location = new Point(16, 233);
			this.lblSpecialtyLevel.Name = "lblSpecialtyLevel";
			this.lblSpecialtyLevel.Size = new Size(60, 17);
			this.lblSpecialtyLevel.TabIndex = 26;
			this.lblSpecialtyLevel.Text = "报考级别:";
			// 
			// lblSubjectName
			// 
			this.lblSubjectName.AutoSize = true;
			this.lblSubjectName.Location = new Point(16, 202);
			this.lblSubjectName.Name = "lblSubjectName";
			this.lblSubjectName.Size = new Size(60, 17);
			this.lblSubjectName.TabIndex = 28;
			this.lblSubjectName.Text = "报考科目:";
			// 
			// lblRound
			// 
			this.lblRound.AutoSize = true;
			this.lblRound.Location = new Point(16, 295);
			this.lblRound.Name = "lblRound";
			this.lblRound.Size = new Size(60, 17);
			this.lblRound.TabIndex = 29;
			this.lblRound.Text = "场次编号:";
			// 
			// lblExamineid
			// 
			this.lblExamineid.AutoSize = true;
			this.lblExamineid.Location = new Point(16, 140);
			this.lblExamineid.Name = "lblExamineid";
			this.lblExamineid.Size = new Size(60, 17);
			this.lblExamineid.TabIndex = 23;
			this.lblExamineid.Text = "准考证号:";
			// 
			// lblSpecialty
			// 
			this.lblSpecialty.AutoSize = true;
			this.lblSpecialty.Location = new Point(16, 171);
			this.lblSpecialty.Name = "lblSpecialty";
			this.lblSpecialty.Size = new Size(60, 17);
			this.lblSpecialty.TabIndex = 24;
			this.lblSpecialty.Text = "报考专业:";
			// 
			// lblWorkUnit
			// 
			this.lblWorkUnit.AutoSize = true;
			this.lblWorkUnit.Location = new Point(16, 326);
			this.lblWorkUnit.Name = "lblWorkUnit";
			this.lblWorkUnit.Size = new Size(60, 17);
			this.lblWorkUnit.TabIndex = 25;
			this.lblWorkUnit.Text = "工作单位:";
			// 
			// lblRoomName
			// 
			this.lblRoomName.AutoSize = true;
			this.lblRoomName.Location = new Point(16, 264);
			this.lblRoomName.Name = "lblRoomName";
			this.lblRoomName.Size = new Size(60, 17);
			this.lblRoomName.TabIndex = 27;
			this.lblRoomName.Text = "试室编号:";
			// 
			// ExamineeInfoShowOnClient
			// 
			this.Controls.Add(this.panel1);
			this.Name = "ExamineeInfoShowOnClient";
			this.Size = new Size(368, 376);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void InitValue()
		{
		}

		/// <summary>
		/// Lays the eleven labels out as one column at x = 16, from the top of the panel down; each
		/// row sits below the previous label's actual height plus a shared gap.
		/// </summary>
		private void panel1_SizeChanged(object sender, System.EventArgs e)
		{
			int height = panel1.Height;
			int v = 16;
			// The gap spreads the panel height above 220 over the ten spaces between eleven rows.
			// At the designer height of 360 it is (360-220)/10 = 14, so with 17-high labels the
			// second row lands at 16+17+14 = 47, the designer's own position. A panel under 220
			// gives a negative gap, and rows then sit closer than their own height.
			int vHeight = (height - 220)/10;
			this.lblName.Location = new Point(16,16);
            v = v + lblName.Height + vHeight;
			this.lblSex.Location = new Point(16,v);
            v = v + lblSex.Height + vHeight;
			this.lblCardType.Location = new Point(16,v);
            v = v + lblCardType.Height + vHeight;
			this.lblCardNum.Location = new Point(16,v);
            v = v + lblCardNum.Height + vHeight;
			this.lblExamineid.Location = new Point(16,v);
            v = v + lblExamineid.Height + vHeight;
			this.lblSpecialty.Location = new Point(16,v);
            v = v + lblSpecialty.Height + vHeight;
			this.lblSubjectName.Location = new Point(16,v);
            v = v + lblSubjectName.Height + vHeight;
			this.lblSpecialtyLevel.Location = new Point(16,v);
            v = v + lblSpecialtyLevel.Height + vHeight;
			this.lblRoomName.Location = new Point(16,v);
            v = v + lblRoomName.Height + vHeight;
			this.lblRound.Location = new Point(16,v);
            v = v + lblRound.Height + vHeight;
			this.lblWorkUnit.Location = new Point(16,v);
        }

		private void pbPhoto_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
            
		}

		#region 获取考生显示控件
		public Label NameLabel
		{
			get{return lblName;}
		}

		public Label SexLabel
		{
			get{return lblSex;}
		}

		public Label LblExamCard
		{
			get{return lblExamineid;}
		}

		public Label CardTypeLabel
		{
			get{return lblCardType;}
		}

		public Label CardNumLabel
		{
			get{return lblCardNum;}
		}

		public Label SpecialityLabel
		{
			get{return lblSpecialty;}
		}

		public Label SpecialityLevelLabel
		{
			get{return lblSpecialtyLevel;}
		}

		public Label WorkUnitLabel
		{
			get{return lblWorkUnit;}
		}

		public PictureBox PhotoPictureBox
		{
			get{return pbPhoto;}
		}

		/// <summary>
		/// The progress, status and examination labels and the bottom panel are not on this
		/// control, so these return null; ExamineeInfoShowImpl skips null targets, so its setters
		/// for them do nothing here.
		/// </summary>
		public Label LblAnsweredNum
		{
			get{return null;}
		}

		public Label LblLastNum
		{
			get{return null;}
		}

		public Label LblAnswerRate
		{
			get{return null;}
		}

		public Label LblViolate
		{
			get{return null;}
		}

		public Label LblUnusual
		{
			get{return null;}
		}

		public Label LblExamination
		{
			get{return null;}
		}

		public Label LblExaminationRoom
		{
			get{return lblRoomName;}
		}

		public Label LblRound
		{
			get{return lblRound;}
		}

		public Label LblSubject
		{
			get{return lblSubjectName;}
		}

		public Panel BottomPanel
		{
			get{return null;}
		}

		/// <summary>
		/// The setter only stores the new handler and does not call SetControl on it; that call is
		/// still needed before the new handler can write to this control.
		/// </summary>
		public ExamineeInfoShowImpl examineeInfoShowImpl
		{//考生显示综合处理类
			get{return eifs;}
			set{eifs = value;}
		}
		#endregion
	}
}
