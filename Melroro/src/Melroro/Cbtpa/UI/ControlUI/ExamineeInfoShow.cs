/*
 * A WinForms user control that shows one examinee's details and answering status in a fixed
 * 464×424 frame. The frame has three stacked areas: a top area with the photo and identity labels,
 * a middle area with registration and session labels, and a bottom area with progress and conduct
 * labels. The constructor builds the layout and then attaches an ExamineeInfoShowImpl to this
 * control. The impl and other callers reach the labels and the photo only through read-only
 * properties, so they can change a control's content but cannot swap the control itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace  Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// 考生信息控件视图,显示考生的基本信息及答题情况
	/// </summary>
	public class ExamineeInfoShow : System.Windows.Forms.UserControl,IExamineeInfoShow
	{
		#region 控件布局

		private System.Windows.Forms.Panel panel1;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// The impl linked to this control; it is created in the constructor and can be replaced
        /// through examineeInfoShowImpl.
        /// </summary>
        private ExamineeInfoShowImpl eifs = null;
		#endregion

		#region 控件

		/// <summary>
		/// The three panels are placed at fixed y offsets (top at 8, middle at 196, bottom at 319)
		/// inside panel1, with no docking, so resizing the user control does not move them.
		/// </summary>
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Panel topPanel;
		private System.Windows.Forms.Panel middlePanel;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Panel topPanel2;

		private System.Windows.Forms.Label lblUnusual;
		private System.Windows.Forms.Label lblViolate;
		private System.Windows.Forms.Label lblAnswerRate;
		private System.Windows.Forms.Label lblLastNum;
		private System.Windows.Forms.Label lblansweredNum;
		private System.Windows.Forms.Label lblExaminationRoom;
		private System.Windows.Forms.Label lblExamination;
		private System.Windows.Forms.Label lblSpecialtyLevel;
		private System.Windows.Forms.Label lblSpecialty;
		private System.Windows.Forms.Label lblUnitName;

		private System.Windows.Forms.Label lblexamCard;
		private System.Windows.Forms.Label lblSex;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblCertificateType;
        private System.Windows.Forms.Label lblCertificateCard;
		/// <summary>
		/// The four images loaded from resources are drawn as edge strips around topPanel: top,
		/// left, bottom and right.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.Label lblRound;

		#endregion

		/// <summary>
		/// 考生信息控件构造函数
		/// </summary>
		public ExamineeInfoShow() 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The impl is created after InitializeComponent, so every control field is already
            // assigned when this instance is passed to SetControl; if the order were reversed, the
            // fields would still be null at the point of the call.
            eifs = new ExamineeInfoShowImpl();
            eifs.SetControl(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose (disposing true), while
			// base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region 初始化控件

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
        /// 初始化主体界面
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExamineeInfoShow));
            this.panel1 = new System.Windows.Forms.Panel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.lblUnusual = new System.Windows.Forms.Label();
            this.lblViolate = new System.Windows.Forms.Label();
            this.lblAnswerRate = new System.Windows.Forms.Label();
            this.lblLastNum = new System.Windows.Forms.Label();
            this.lblansweredNum = new System.Windows.Forms.Label();
            this.topPanel = new System.Windows.Forms.Panel();
            this.topPanel2 = new System.Windows.Forms.Panel();
            this.lblexamCard = new System.Windows.Forms.Label();
            this.lblSex = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.lblCertificateType = new System.Windows.Forms.Label();
            this.lblCertificateCard = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.middlePanel = new System.Windows.Forms.Panel();
            this.lblSubject = new System.Windows.Forms.Label();
            this.lblRound = new System.Windows.Forms.Label();
            this.lblExaminationRoom = new System.Windows.Forms.Label();
            this.lblExamination = new System.Windows.Forms.Label();
            this.lblSpecialtyLevel = new System.Windows.Forms.Label();
            this.lblSpecialty = new System.Windows.Forms.Label();
            this.lblUnitName = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.topPanel2.SuspendLayout();
            this.middlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.bottomPanel);
            this.panel1.Controls.Add(this.topPanel);
            this.panel1.Controls.Add(this.middlePanel);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(464, 424);
            this.panel1.TabIndex = 0;
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(223)), ((System.Byte)(223)));
            this.bottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.bottomPanel.Controls.Add(this.lblUnusual);
            this.bottomPanel.Controls.Add(this.lblViolate);
            this.bottomPanel.Controls.Add(this.lblAnswerRate);
            this.bottomPanel.Controls.Add(this.lblLastNum);
            this.bottomPanel.Controls.Add(this.lblansweredNum);
            this.bottomPanel.Location = new System.Drawing.Point(5, 319);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(451, 96);
            this.bottomPanel.TabIndex = 5;
            // 
            // lblUnusual
            // 
            this.lblUnusual.AutoSize = true;
            this.lblUnusual.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUnusual.Location = new System.Drawing.Point(8, 75);
            this.lblUnusual.Name = "lblUnusual";
            this.lblUnusual.Size = new System.Drawing.Size(72, 17);
            this.lblUnusual.TabIndex = 5;
            this.lblUnusual.Text = "异常情况:无";
            this.lblUnusual.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblViolate
            // 
            this.lblViolate.AutoSize = true;
            this.lblViolate.Location = new System.Drawing.Point(8, 44);
            this.lblViolate.Name = "lblViolate";
            this.lblViolate.Size = new System.Drawing.Size(72, 17);
            this.lblViolate.TabIndex = 4;
            this.lblViolate.Text = "违纪情况:无";
            this.lblViolate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAnswerRate
            // 
            this.lblAnswerRate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAnswerRate.AutoSize = true;
            this.lblAnswerRate.Location = new System.Drawing.Point(281, 13);
            this.lblAnswerRate.Name = "lblAnswerRate";
            this.lblAnswerRate.Size = new System.Drawing.Size(79, 17);
            this.lblAnswerRate.TabIndex = 3;
            this.lblAnswerRate.Text = "答题进度:30%";
            this.lblAnswerRate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblLastNum
            // 
            this.lblLastNum.AutoSize = true;
            this.lblLastNum.Location = new System.Drawing.Point(155, 13);
            this.lblLastNum.Name = "lblLastNum";
            this.lblLastNum.Size = new System.Drawing.Size(72, 17);
            this.lblLastNum.TabIndex = 2;
            this.lblLastNum.Text = "剩余问数:70";
            this.lblLastNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblansweredNum
            // 
            this.lblansweredNum.AutoSize = true;
            this.lblansweredNum.Location = new System.Drawing.Point(8, 13);
            this.lblansweredNum.Name = "lblansweredNum";
            this.lblansweredNum.Size = new System.Drawing.Size(72, 17);
            this.lblansweredNum.TabIndex = 1;
            this.lblansweredNum.Text = "已答问数:30";
            this.lblansweredNum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(223)), ((System.Byte)(223)));
            this.topPanel.Controls.Add(this.topPanel2);
            this.topPanel.Controls.Add(this.pictureBox1);
            this.topPanel.Controls.Add(this.pictureBox2);
            this.topPanel.Controls.Add(this.pictureBox3);
            this.topPanel.Controls.Add(this.pictureBox);
            this.topPanel.Controls.Add(this.pictureBox4);
            this.topPanel.Location = new System.Drawing.Point(5, 8);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(451, 184);
            this.topPanel.TabIndex = 3;
            // 
            // topPanel2
            // 
            this.topPanel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
            this.topPanel2.Controls.Add(this.lblexamCard);
            this.topPanel2.Controls.Add(this.lblSex);
            this.topPanel2.Controls.Add(this.lblName);
            this.topPanel2.Controls.Add(this.lblCertificateType);
            this.topPanel2.Controls.Add(this.lblCertificateCard);
            this.topPanel2.Location = new System.Drawing.Point(14, 16);
            this.topPanel2.Name = "topPanel2";
            this.topPanel2.Size = new System.Drawing.Size(282, 152);
            this.topPanel2.TabIndex = 4;
            // 
            // lblexamCard
            // 
            this.lblexamCard.AutoSize = true;
            this.lblexamCard.Location = new System.Drawing.Point(16, 69);
            this.lblexamCard.Name = "lblexamCard";
            this.lblexamCard.Size = new System.Drawing.Size(171, 17);
            this.lblexamCard.TabIndex = 5;
            this.lblexamCard.Text = "准考证号:123456789123456789";
            this.lblexamCard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSex
            // 
            this.lblSex.AutoSize = true;
            this.lblSex.Location = new System.Drawing.Point(16, 41);
            this.lblSex.Name = "lblSex";
            this.lblSex.Size = new System.Drawing.Size(72, 17);
            this.lblSex.TabIndex = 4;
            this.lblSex.Text = "性    别:男";
            this.lblSex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(16, 13);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(85, 17);
            this.lblName.TabIndex = 3;
            this.lblName.Text = "姓    名:南宁";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCertificateType
            // 
            this.lblCertificateType.AutoSize = true;
            this.lblCertificateType.Location = new System.Drawing.Point(16, 97);
            this.lblCertificateType.Name = "lblCertificateType";
            this.lblCertificateType.Size = new System.Drawing.Size(97, 17);
            this.lblCertificateType.TabIndex = 0;
            this.lblCertificateType.Text = "证件类型:身份证";
            this.lblCertificateType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCertificateCard
            // 
            this.lblCertificateCard.AutoSize = true;
            this.lblCertificateCard.Location = new System.Drawing.Point(16, 125);
            this.lblCertificateCard.Name = "lblCertificateCard";
            this.lblCertificateCard.Size = new System.Drawing.Size(171, 17);
            this.lblCertificateCard.TabIndex = 1;
            this.lblCertificateCard.Text = "证件编号:123456789123456789";
            this.lblCertificateCard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(452, 8);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(8, 176);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 6;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(0, 176);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(451, 8);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 7;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox
            // 
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(304, 16);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(128, 152);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox.TabIndex = 5;
            this.pictureBox.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(444, 8);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(9, 167);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox4.TabIndex = 8;
            this.pictureBox4.TabStop = false;
            // 
            // middlePanel
            // 
            this.middlePanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(223)), ((System.Byte)(223)), ((System.Byte)(223)));
            this.middlePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.middlePanel.Controls.Add(this.lblSubject);
            this.middlePanel.Controls.Add(this.lblRound);
            this.middlePanel.Controls.Add(this.lblExaminationRoom);
            this.middlePanel.Controls.Add(this.lblExamination);
            this.middlePanel.Controls.Add(this.lblSpecialtyLevel);
            this.middlePanel.Controls.Add(this.lblSpecialty);
            this.middlePanel.Controls.Add(this.lblUnitName);
            this.middlePanel.Location = new System.Drawing.Point(5, 196);
            this.middlePanel.Name = "middlePanel";
            this.middlePanel.Size = new System.Drawing.Size(451, 116);
            this.middlePanel.TabIndex = 4;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(232, 8);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(35, 17);
            this.lblSubject.TabIndex = 7;
            this.lblSubject.Text = "科目:";
            // 
            // lblRound
            // 
            this.lblRound.AutoSize = true;
            this.lblRound.Location = new System.Drawing.Point(8, 88);
            this.lblRound.Name = "lblRound";
            this.lblRound.Size = new System.Drawing.Size(60, 17);
            this.lblRound.TabIndex = 6;
            this.lblRound.Text = "当前场次:";
            // 
            // lblExaminationRoom
            // 
            this.lblExaminationRoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExaminationRoom.AutoSize = true;
            this.lblExaminationRoom.Location = new System.Drawing.Point(304, 72);
            this.lblExaminationRoom.Name = "lblExaminationRoom";
            this.lblExaminationRoom.Size = new System.Drawing.Size(60, 17);
            this.lblExaminationRoom.TabIndex = 5;
            this.lblExaminationRoom.Text = "所在试室:";
            this.lblExaminationRoom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExaminationRoom.Visible = false;
            // 
            // lblExamination
            // 
            this.lblExamination.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExamination.AutoSize = true;
            this.lblExamination.Location = new System.Drawing.Point(376, 72);
            this.lblExamination.Name = "lblExamination";
            this.lblExamination.Size = new System.Drawing.Size(60, 17);
            this.lblExamination.TabIndex = 4;
            this.lblExamination.Text = "所在考场:";
            this.lblExamination.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblExamination.Visible = false;
            // 
            // lblSpecialtyLevel
            // 
            this.lblSpecialtyLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSpecialtyLevel.AutoSize = true;
            this.lblSpecialtyLevel.Location = new System.Drawing.Point(8, 34);
            this.lblSpecialtyLevel.Name = "lblSpecialtyLevel";
            this.lblSpecialtyLevel.Size = new System.Drawing.Size(60, 17);
            this.lblSpecialtyLevel.TabIndex = 3;
            this.lblSpecialtyLevel.Text = "报考级别:";
            this.lblSpecialtyLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSpecialty
            // 
            this.lblSpecialty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSpecialty.AutoSize = true;
            this.lblSpecialty.Location = new System.Drawing.Point(8, 8);
            this.lblSpecialty.Name = "lblSpecialty";
            this.lblSpecialty.Size = new System.Drawing.Size(60, 17);
            this.lblSpecialty.TabIndex = 2;
            this.lblSpecialty.Text = "报考专业:";
            this.lblSpecialty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUnitName
            // 
            this.lblUnitName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUnitName.AutoSize = true;
            this.lblUnitName.Location = new System.Drawing.Point(8, 60);
            this.lblUnitName.Name = "lblUnitName";
            this.lblUnitName.Size = new System.Drawing.Size(60, 17);
            this.lblUnitName.TabIndex = 0;
            this.lblUnitName.Text = "工作单位:";
            this.lblUnitName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExamineeInfoShow
            // 
            this.Controls.Add(this.panel1);
            this.Name = "ExamineeInfoShow";
            this.Size = new System.Drawing.Size(472, 427);
            this.panel1.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.topPanel2.ResumeLayout(false);
            this.middlePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region 属性

        /// <summary>
        /// 准考证Label
        /// </summary>
        public Label LblExamCard
        {
            // Each accessor below returns the designer-built instance, and its designer text stays
            // until code sets Text.
            get { return lblexamCard; }
        }

        /// <summary>
        /// 姓名Label
        /// </summary>
        public Label NameLabel
        {
            get { return lblName; }
        }

        /// <summary>
        /// 性别Label
        /// </summary>
        public Label SexLabel 
        {
            get { return lblSex; }
        }

        /// <summary>
        /// 证件类型Label
        /// </summary>
        public Label CardTypeLabel 
        {
            get { return lblCertificateType; }
        }

        /// <summary>
        /// 证件编号Label
        /// </summary>
        public Label CardNumLabel 
        {
            get { return lblCertificateCard; }
        }

        /// <summary>
        /// 专业Label
        /// </summary>
        public Label SpecialityLabel 
        {
            get { return lblSpecialty; }
        }

        /// <summary>
        /// 专业级别Label
        /// </summary>
        public Label SpecialityLevelLabel 
        {
            get { return lblSpecialtyLevel; }
        }

        /// <summary>
        /// 工作单位Label
        /// </summary>
        public Label WorkUnitLabel 
        {
            get { return lblUnitName; }
        }

        /// <summary>
        /// 照片PictureBox
        /// </summary>
        public PictureBox PhotoPictureBox 
        {
            // The photo box uses StretchImage, so any assigned image is scaled to 128×152
            // regardless of its aspect ratio.
            get { return pictureBox; }
        }

        /// <summary>
        /// 考场Label
        /// </summary>
        public Label LblExamination 
        {
            // This label starts with Visible set to false and stays hidden until a caller sets
            // Visible to true; the same applies to LblExaminationRoom.
            get { return lblExamination; }
        }

        /// <summary>
        /// 试室Label
        /// </summary>
        public Label LblExaminationRoom 
        {
            get { return lblExaminationRoom; }
        }

        /// <summary>
        /// 已答数目Label
        /// </summary>
        public Label LblAnsweredNum 
        {
            get { return lblansweredNum; }
        }

        /// <summary>
        /// 剩余数目Label
        /// </summary>
        public Label LblLastNum 
        {
            get { return lblLastNum; }
        }

        /// <summary>
        /// 答题进度Label
        /// </summary>
        public Label LblAnswerRate 
        {
            get { return lblAnswerRate; }
        }

        /// <summary>
        /// 违纪情况Label
        /// </summary>
        public Label LblViolate 
        {
            get { return lblViolate; }
        }

        /// <summary>
        /// 异常情况Label
        /// </summary>
        public Label LblUnusual 
        {
            get { return lblUnusual; }
        }

        /// <summary>
        /// 底部Panel
        /// </summary>
        public Panel BottomPanel 
        {
            // Exposes the whole bottom area, which holds the answered, remaining, progress,
            // violation and unusual-situation labels.
            get { return bottomPanel; }
        }

        /// <summary>
        /// 考生信息控件实现
        /// </summary>
        public ExamineeInfoShowImpl examineeInfoShowImpl 
        {
            get { return eifs; }
            // Assigning a new impl does not call SetControl, so this code does not link the new
            // impl to this control.
            set { eifs = value; }
        }

        /// <summary>
        /// 当前场次
        /// </summary>
        public Label LblRound 
        {
            get { return lblRound; }
        }

        /// <summary>
        /// 当前科目
        /// </summary>
        public Label LblSubject 
        {
            get { return lblSubject; }
        }

		#endregion
	}
}
