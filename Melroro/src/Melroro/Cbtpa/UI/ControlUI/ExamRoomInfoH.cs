/*
 * A Windows Forms user control that shows exam-room head counts: a bold title strip on top and,
 * below it, two rows of four panels, each pairing a caption label with a count label that starts
 * at "0". The counts cover expected, present, sitting, submitted, absent, disciplinary exit, time
 * adjustment and number of majors. The constructor builds the layout first, then creates an
 * ExamRoomInfoImpl and passes this control to it. Every label is exposed through read-only getters
 * so outside code can change its text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// ExamRoomInfoH 的摘要说明。
	/// </summary>
	public class ExamRoomInfoH : System.Windows.Forms.UserControl, IExamRoomInfo
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Label lblSpecial;
		private System.Windows.Forms.Label lblSpecialTxt;
		private System.Windows.Forms.Panel panel7;
		private System.Windows.Forms.Label lblExit;
		private System.Windows.Forms.Label lblExitTxt;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Label lblExceptionTxt;
		private System.Windows.Forms.Label lblException;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label lblNotSignTxt;
		private System.Windows.Forms.Label lblNotSign;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label lblOverTxt;
		private System.Windows.Forms.Label lblOver;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label lblEaxming;
		private System.Windows.Forms.Label lblEaxmingTxt;
		private System.Windows.Forms.Panel panel9;
		private System.Windows.Forms.Label lblIsHereTxt;
		private System.Windows.Forms.Label lblIsHere;
		private System.Windows.Forms.Panel panel10;
		private System.Windows.Forms.Label lblAllTxt;
		private System.Windows.Forms.Label lblAll;
		private System.Windows.Forms.Panel panel11;
		private System.Windows.Forms.Label lblTitle;
		/// <summary>
		/// 教室的核心处理类实例

		/// </summary>
		private ExamRoomInfoImpl examRoomInfoImpl=null;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ExamRoomInfoH()
		{
			// 该调用是 Windows.Forms 窗体设计器所必需的。
			InitializeComponent();

			// Created only after InitializeComponent, so every label the getters return already
			// exists when the impl receives this control.
			examRoomInfoImpl=new ExamRoomInfoImpl();

			examRoomInfoImpl.SetExamRoomControl(this);
		}

		/// <summary>
		/// The title label autosizes, is docked left and has no text at start, so its width comes
		/// entirely from the text callers set.
		/// </summary>
		public Label Title
		{
			get
			{
				return lblTitle;
			}
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components is never assigned by InitializeComponent, so it stays null and this
				// check is what skips the call.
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel8 = new System.Windows.Forms.Panel();
			this.lblSpecial = new System.Windows.Forms.Label();
			this.lblSpecialTxt = new System.Windows.Forms.Label();
			this.panel7 = new System.Windows.Forms.Panel();
			this.lblExit = new System.Windows.Forms.Label();
			this.lblExitTxt = new System.Windows.Forms.Label();
			this.panel6 = new System.Windows.Forms.Panel();
			this.lblExceptionTxt = new System.Windows.Forms.Label();
			this.lblException = new System.Windows.Forms.Label();
			this.panel5 = new System.Windows.Forms.Panel();
			this.lblNotSignTxt = new System.Windows.Forms.Label();
			this.lblNotSign = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.lblOverTxt = new System.Windows.Forms.Label();
			this.lblOver = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lblEaxming = new System.Windows.Forms.Label();
			this.lblEaxmingTxt = new System.Windows.Forms.Label();
			this.panel9 = new System.Windows.Forms.Panel();
			this.lblIsHereTxt = new System.Windows.Forms.Label();
			this.lblIsHere = new System.Windows.Forms.Label();
			this.panel10 = new System.Windows.Forms.Panel();
			this.lblAllTxt = new System.Windows.Forms.Label();
			this.lblAll = new System.Windows.Forms.Label();
			this.panel11 = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel8.SuspendLayout();
			this.panel7.SuspendLayout();
			this.panel6.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel9.SuspendLayout();
			this.panel10.SuspendLayout();
			this.panel11.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.panel11);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(584, 96);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel8);
			this.panel2.Controls.Add(this.panel7);
			this.panel2.Controls.Add(this.panel6);
			this.panel2.Controls.Add(this.panel5);
			this.panel2.Controls.Add(this.panel4);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Controls.Add(this.panel9);
			this.panel2.Controls.Add(this.panel10);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 24);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(580, 68);
			this.panel2.TabIndex = 3;
			// 
			// panel8
			// 
			this.panel8.BackColor = System.Drawing.SystemColors.Control;
			this.panel8.Controls.Add(this.lblSpecial);
			this.panel8.Controls.Add(this.lblSpecialTxt);
			this.panel8.Location = new System.Drawing.Point(442, 38);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(135, 23);
			this.panel8.TabIndex = 47;
			// 
			// lblSpecial
			// 
			this.lblSpecial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblSpecial.Font = new System.Drawing.Font("宋体", 11F);
			this.lblSpecial.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSpecial.Location = new System.Drawing.Point(87, 2);
			this.lblSpecial.Name = "lblSpecial";
			this.lblSpecial.Size = new System.Drawing.Size(24, 13);
			this.lblSpecial.TabIndex = 31;
			this.lblSpecial.Text = "0";
			// 
			// lblSpecialTxt
			// 
			this.lblSpecialTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblSpecialTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSpecialTxt.Location = new System.Drawing.Point(8, 3);
			this.lblSpecialTxt.Name = "lblSpecialTxt";
			this.lblSpecialTxt.Size = new System.Drawing.Size(72, 15);
			this.lblSpecialTxt.TabIndex = 23;
			this.lblSpecialTxt.Text = "本场专业数";
			// 
			// panel7
			// 
			this.panel7.BackColor = System.Drawing.SystemColors.Control;
			this.panel7.Controls.Add(this.lblExit);
			this.panel7.Controls.Add(this.lblExitTxt);
			this.panel7.Location = new System.Drawing.Point(154, 38);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(135, 23);
			this.panel7.TabIndex = 46;
			// 
			// lblExit
			// 
			this.lblExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblExit.Font = new System.Drawing.Font("宋体", 11F);
			this.lblExit.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExit.Location = new System.Drawing.Point(87, 1);
			this.lblExit.Name = "lblExit";
			this.lblExit.Size = new System.Drawing.Size(24, 14);
			this.lblExit.TabIndex = 30;
			this.lblExit.Text = "0";
			// 
			// lblExitTxt
			// 
			this.lblExitTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblExitTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExitTxt.Location = new System.Drawing.Point(8, 3);
			this.lblExitTxt.Name = "lblExitTxt";
			this.lblExitTxt.Size = new System.Drawing.Size(72, 15);
			this.lblExitTxt.TabIndex = 21;
			this.lblExitTxt.Text = "违纪离场";
			// 
			// panel6
			// 
			this.panel6.BackColor = System.Drawing.SystemColors.Control;
			this.panel6.Controls.Add(this.lblExceptionTxt);
			this.panel6.Controls.Add(this.lblException);
			this.panel6.Location = new System.Drawing.Point(298, 38);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(135, 23);
			this.panel6.TabIndex = 45;
			// 
			// lblExceptionTxt
			// 
			this.lblExceptionTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblExceptionTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExceptionTxt.Location = new System.Drawing.Point(8, 2);
			this.lblExceptionTxt.Name = "lblExceptionTxt";
			this.lblExceptionTxt.Size = new System.Drawing.Size(72, 15);
			this.lblExceptionTxt.TabIndex = 19;
			this.lblExceptionTxt.Text = "时间调整";
			// 
			// lblException
			// 
			this.lblException.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblException.Font = new System.Drawing.Font("宋体", 11F);
			this.lblException.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblException.Location = new System.Drawing.Point(87, 1);
			this.lblException.Name = "lblException";
			this.lblException.Size = new System.Drawing.Size(24, 14);
			this.lblException.TabIndex = 29;
			this.lblException.Text = "0";
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.SystemColors.Control;
			this.panel5.Controls.Add(this.lblNotSignTxt);
			this.panel5.Controls.Add(this.lblNotSign);
			this.panel5.Location = new System.Drawing.Point(7, 38);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(135, 23);
			this.panel5.TabIndex = 44;
			// 
			// lblNotSignTxt
			// 
			this.lblNotSignTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblNotSignTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblNotSignTxt.Location = new System.Drawing.Point(8, 3);
			this.lblNotSignTxt.Name = "lblNotSignTxt";
			this.lblNotSignTxt.Size = new System.Drawing.Size(72, 15);
			this.lblNotSignTxt.TabIndex = 20;
			this.lblNotSignTxt.Text = "缺考人数";
			// 
			// lblNotSign
			// 
			this.lblNotSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNotSign.Font = new System.Drawing.Font("宋体", 11F);
			this.lblNotSign.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblNotSign.Location = new System.Drawing.Point(87, 1);
			this.lblNotSign.Name = "lblNotSign";
			this.lblNotSign.Size = new System.Drawing.Size(24, 15);
			this.lblNotSign.TabIndex = 28;
			this.lblNotSign.Text = "0";
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.SystemColors.Control;
			this.panel4.Controls.Add(this.lblOverTxt);
			this.panel4.Controls.Add(this.lblOver);
			this.panel4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.panel4.Location = new System.Drawing.Point(442, 10);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(135, 23);
			this.panel4.TabIndex = 43;
			// 
			// lblOverTxt
			// 
			this.lblOverTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblOverTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblOverTxt.Location = new System.Drawing.Point(8, 2);
			this.lblOverTxt.Name = "lblOverTxt";
			this.lblOverTxt.Size = new System.Drawing.Size(72, 15);
			this.lblOverTxt.TabIndex = 18;
			this.lblOverTxt.Text = "交卷人数";
			// 
			// lblOver
			// 
			this.lblOver.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblOver.Font = new System.Drawing.Font("宋体", 11F);
			this.lblOver.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblOver.Location = new System.Drawing.Point(87, 1);
			this.lblOver.Name = "lblOver";
			this.lblOver.Size = new System.Drawing.Size(24, 16);
			this.lblOver.TabIndex = 27;
			this.lblOver.Text = "0";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.SystemColors.Control;
			this.panel3.Controls.Add(this.lblEaxming);
			this.panel3.Controls.Add(this.lblEaxmingTxt);
			this.panel3.Location = new System.Drawing.Point(298, 10);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(135, 23);
			this.panel3.TabIndex = 42;
			// 
			// lblEaxming
			// 
			this.lblEaxming.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEaxming.Font = new System.Drawing.Font("宋体", 11F);
			this.lblEaxming.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblEaxming.Location = new System.Drawing.Point(87, 2);
			this.lblEaxming.Name = "lblEaxming";
			this.lblEaxming.Size = new System.Drawing.Size(24, 16);
			this.lblEaxming.TabIndex = 26;
			this.lblEaxming.Text = "0";
			// 
			// lblEaxmingTxt
			// 
			this.lblEaxmingTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblEaxmingTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblEaxmingTxt.Location = new System.Drawing.Point(8, 3);
			this.lblEaxmingTxt.Name = "lblEaxmingTxt";
			this.lblEaxmingTxt.Size = new System.Drawing.Size(104, 15);
			this.lblEaxmingTxt.TabIndex = 22;
			this.lblEaxmingTxt.Text = "在考人数";
			// 
			// panel9
			// 
			this.panel9.BackColor = System.Drawing.SystemColors.Control;
			this.panel9.Controls.Add(this.lblIsHereTxt);
			this.panel9.Controls.Add(this.lblIsHere);
			this.panel9.Location = new System.Drawing.Point(154, 10);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(135, 23);
			this.panel9.TabIndex = 41;
			// 
			// lblIsHereTxt
			// 
			this.lblIsHereTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblIsHereTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblIsHereTxt.Location = new System.Drawing.Point(8, 3);
			this.lblIsHereTxt.Name = "lblIsHereTxt";
			this.lblIsHereTxt.Size = new System.Drawing.Size(72, 15);
			this.lblIsHereTxt.TabIndex = 17;
			this.lblIsHereTxt.Text = "实到人数";
			// 
			// lblIsHere
			// 
			this.lblIsHere.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblIsHere.Font = new System.Drawing.Font("宋体", 11F);
			this.lblIsHere.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblIsHere.Location = new System.Drawing.Point(87, 1);
			this.lblIsHere.Name = "lblIsHere";
			this.lblIsHere.Size = new System.Drawing.Size(24, 18);
			this.lblIsHere.TabIndex = 25;
			this.lblIsHere.Text = "0";
			// 
			// panel10
			// 
			this.panel10.BackColor = System.Drawing.SystemColors.Control;
			this.panel10.Controls.Add(this.lblAllTxt);
			this.panel10.Controls.Add(this.lblAll);
			this.panel10.Location = new System.Drawing.Point(7, 10);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(135, 23);
			this.panel10.TabIndex = 40;
			// 
			// lblAllTxt
			// 
			this.lblAllTxt.Font = new System.Drawing.Font("宋体", 11F);
			this.lblAllTxt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAllTxt.Location = new System.Drawing.Point(8, 3);
			this.lblAllTxt.Name = "lblAllTxt";
			this.lblAllTxt.Size = new System.Drawing.Size(72, 15);
			this.lblAllTxt.TabIndex = 16;
			this.lblAllTxt.Text = "应到人数";
			// 
			// lblAll
			// 
			this.lblAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblAll.Font = new System.Drawing.Font("宋体", 11F);
			this.lblAll.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAll.Location = new System.Drawing.Point(87, 3);
			this.lblAll.Name = "lblAll";
			this.lblAll.Size = new System.Drawing.Size(24, 15);
			this.lblAll.TabIndex = 24;
			this.lblAll.Text = "0";
			// 
			// panel11
			// 
			this.panel11.Controls.Add(this.lblTitle);
			this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel11.Location = new System.Drawing.Point(0, 0);
			this.panel11.Name = "panel11";
			this.panel11.Size = new System.Drawing.Size(580, 24);
			this.panel11.TabIndex = 2;
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Left;
			this.lblTitle.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.lblTitle.ForeColor = System.Drawing.SystemColors.Desktop;
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(0, 17);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExamRoomInfoH
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.panel1);
			this.Name = "ExamRoomInfoH";
			this.Size = new System.Drawing.Size(584, 96);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel8.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.panel6.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel9.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			this.panel11.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ExamRoomNumsChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// 用于教师机端给EXAMROOMINFO进行状态信息显示信息的逻辑

		/// </summary>
		public ExamRoomInfoImpl ExamRoomImpl
		{
			// Returns the same instance as GetExamRoomImpl; it is set once in the constructor and
			// never replaced.
			get
			{
				return examRoomInfoImpl;
			}
		}
		#region IExamRoomInfo 成员
		/// <summary>
		/// 提取ExamRoomInfoImpl实例
		/// </summary>
		public ExamRoomInfoImpl GetExamRoomImpl()
		{
			return examRoomInfoImpl;
		}
		#endregion

		#region IExamRoomInfo 成员

		/// <summary>
		/// Each count label is 24 pixels wide and anchored top-right inside its 135-pixel panel,
		/// beside the caption at x=8, so longer numbers may be clipped.
		/// </summary>
		public Label LblSpecial
		{
			get { return lblSpecial; }
		}

		public Label LblExit
		{
			get { return lblExit; }
		}

		public Label LblException
		{
			get { return lblException; }
		}

		public Label LblNotSign
		{
			get { return lblNotSign; }
		}

		public Label LblOver
		{
			get { return lblOver; }
		}

		public Label LblEaxming
		{
			get { return lblEaxming; }
		}

		public Label LblIsHere
		{
			get { return lblIsHere; }
		}

		public Label LblAll
		{
			get { return lblAll; }
		}

		/// <summary>
		/// The caption getters return the fixed-text labels, which callers can retitle without
		/// touching the counts.
		/// </summary>
		public Label LblSpecialTxt
		{
			get { return lblSpecialTxt; }
		}

		public Label LblEaxmingTxt
		{
			get { return lblEaxmingTxt; }
		}

		public Label LblExitTxt
		{
			get { return lblExitTxt; }
		}

		public Label LblNotSignTxt
		{
			get { return lblNotSignTxt; }
		}

		public Label LblExceptionTxt
		{
			get { return lblExceptionTxt; }
		}

		public Label LblOverTxt
		{
			get { return lblOverTxt; }
		}

		public Label LblIsHereTxt
		{
			get { return lblIsHereTxt; }
		}

		public Label LblAllTxt
		{
			get { return lblAllTxt; }
		}

		#endregion
	}
}
