/*
 * Fills an examinee display's labels and photo from an IExamineeInfo, writing each value after a
 * fixed caption. The display is handed in through SetControl, which must run before any other
 * call. Every label write passes through SetLableTxt, which skips labels the display returns as
 * null, so one class serves displays that lack some fields. SetExamineeInfo reads the round name
 * from the round file unless a test round is active. It loads the photo from disk into a bitmap of
 * its own and sizes the photo box to the photo's aspect ratio. The smaller setters update the
 * answer-progress and status labels one at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.Common.XmlImpl;
using log4net;
using System.IO;
using System.Reflection;

namespace  Melroro.Cbtpa.UI.ControlUI
{
	/// <summary>
	/// ExamineeInfoShow 的摘要说明。
	/// </summary>
	public class ExamineeInfoShowImpl
	{
		/// <summary>
		/// One log4net logger for the class, named after the type that declares this field; photo
		/// and round read failures below are logged through it.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod() . DeclaringType);

		private IExamineeInfo iExamineeInfo = null;
		/// <summary>
		/// The display that receives every write; it stays null until SetControl runs, so
		/// SetControl has to come before SetExamineeInfo or any setter below.
		/// </summary>
		private IExamineeInfoShow iExamineeInfoShow = null;

		public ExamineeInfoShowImpl()
		{

		}

		public void SetControl(IExamineeInfoShow iExamineeInfoShow)
		{
			this.iExamineeInfoShow = iExamineeInfoShow;
		}

		//添加考生信息到考生界面
		public void SetExamineeInfo(IExamineeInfo Examinee)
		{
			// A null examinee is logged and thrown before any label is touched, so the display
			// keeps whatever it showed before.
			if(Examinee == null)
			{
				log.Error("显示考生信息Examinee为空!");
				throw new Exception("显示考生信息Examinee为空!");
			}
			iExamineeInfo = Examinee;

			//姓名
			SetLableTxt(iExamineeInfoShow.NameLabel,"姓    名:" + iExamineeInfo.Name);
			//性别
			SetLableTxt(iExamineeInfoShow.SexLabel,"性    别:" + iExamineeInfo.Sex);
			// 准考证号
			SetLableTxt(iExamineeInfoShow.LblExamCard,"准考证号:" + iExamineeInfo .ExamineeID );
			// 证件类型
			SetLableTxt(iExamineeInfoShow.CardTypeLabel,"证件类型:" + iExamineeInfo.Card);
			// 证件编号
			SetLableTxt(iExamineeInfoShow.CardNumLabel,"证件编号:" + iExamineeInfo.CardID );
			// 图片
			DisplacePicture(iExamineeInfo.Photo);
			



			// Without paper information the three labels get their captions alone, which clears
			// values left over from an earlier examinee.
			if (iExamineeInfo.PaperInfo != null) 
			{
			     // 报考专业
			     SetLableTxt(iExamineeInfoShow.SpecialityLabel,"报考专业:" + iExamineeInfo.PaperInfo.SpecialityName);
			     // 报考级别
			     SetLableTxt(iExamineeInfoShow.SpecialityLevelLabel,"报考级别:" + iExamineeInfo.PaperInfo.Level);
			     // 报考科目
			     SetLableTxt(iExamineeInfoShow.LblSubject, "报考科目:" + iExamineeInfo.PaperInfo.SubjectName);
			}
			else  
			{
				// 报考专业
				SetLableTxt(iExamineeInfoShow.SpecialityLabel,"报考专业:");
			    // 报考级别
		        SetLableTxt(iExamineeInfoShow.SpecialityLevelLabel,"报考级别:");
				// 报考科目
				SetLableTxt(iExamineeInfoShow.LblSubject, "报考科目:");
			}

			//所在试室
			SetLableTxt(iExamineeInfoShow.LblExaminationRoom,"所在试室:" + iExamineeInfo.RoomName +"(" + iExamineeInfo.RoomID +")");

			//测试时不获取轮次
			if (CommonFunction.GetIfTestRound()) 
				SetLableTxt(iExamineeInfoShow.LblRound, "考试场次:测试场" + "(" + iExamineeInfo.RoundID + ")");
			else
			{
				// The round label is left empty if the round file is missing, the round name is
				// empty, or the lookup throws; a failed lookup is logged.
				SetLableTxt(iExamineeInfoShow.LblRound, "考试场次:");
				try
				{
					string fileName = CommonPath.GetRoundInfPath();
					if (System.IO.File.Exists(fileName))
					{
						// The round name is looked up by room ID and round ID together.
						IRoundInfo roundInfo = new RoundInfo(iExamineeInfo.RoomID, iExamineeInfo.RoundID);
						string roundName = roundInfo.RoundName;
						if (roundName != string.Empty)
							SetLableTxt(iExamineeInfoShow.LblRound, "考试场次:" + roundName);
					}
				}
				catch(Exception ex)
				{
					log.Error("读取考试场次失败!",ex);
				}
			}

			// 工作单位
			SetLableTxt(iExamineeInfoShow.WorkUnitLabel,"工作单位:" + iExamineeInfo.Corporation);
		}

		//显示图片
		private void DisplacePicture(string filename)
		{
			// The old image is detached from the box before it is disposed, so the box never holds
			// a disposed image; if the new file is missing or fails to load, the box is left
			// empty.
			string filePath = CommonPath.GetExamineePhotoPath(filename);
			Image oldPhoto = iExamineeInfoShow.PhotoPictureBox.Image;
			iExamineeInfoShow.PhotoPictureBox.Image = null;
			if (oldPhoto != null)
				oldPhoto.Dispose();
			if (File.Exists(filePath))
			{
				FileStream fp = null;
				try
				{
                    fp = new FileStream (filePath,FileMode.Open,FileAccess.Read);
					// Copied into a bitmap of its own: an image read from a stream needs that stream
					// while it is shown, and the stream is closed below.
					Image pic;
					using (Image photo = Image.FromStream(fp))
						pic = new Bitmap(photo);

					// Height follows the photo's aspect ratio at the box's current width, in
					// integer arithmetic: a 300x400 photo in a 120-wide box gives 120*400/300 =
					// 160, and the box is set to 161.
					int photoHeight = iExamineeInfoShow.PhotoPictureBox.Width*pic.Height/pic.Width;
					iExamineeInfoShow.PhotoPictureBox.Height = photoHeight+1;

					iExamineeInfoShow.PhotoPictureBox.Image = pic;
				}
				catch(Exception ex)
				{
					log.Error("打开考生图片失败!",ex);
				}
				finally
				{
                    // Runs on success and on failure, so the photo file is not left open.
                    if (fp != null) fp.Close ();
				}
			}
			else
				log.Error("打开考生图片失败!考生图片文件" + filePath + "不存在");
		}



		//设置是否显示考试状态面板
		public void SetShowExamSate(bool ShowExamState)
		{
			// A display without a status panel returns null here, and the call then does nothing.
			if (iExamineeInfoShow.BottomPanel != null )
				iExamineeInfoShow.BottomPanel.Visible  = ShowExamState;
		}

		//已答问数
		public void SetAnseredNum(string AnsweredNum)
		{
			SetLableTxt(iExamineeInfoShow .LblAnsweredNum ,"已答问数:" + AnsweredNum);
		}
		//剩余问数
		public void SetLastNum(string LastNum)
		{
			SetLableTxt(iExamineeInfoShow .LblLastNum ,"剩余问数:" + LastNum);
		}

		//答题进度
		public void SetAnswerRate(string AnswerRate)
		{
			SetLableTxt(iExamineeInfoShow .LblAnswerRate ,"答题进度:" + AnswerRate);
		}
		//违纪情况
		public void SetViolate(string Violate)
		{
			SetLableTxt(iExamineeInfoShow .LblViolate,"违纪情况:" + Violate);
		}
		//异常情况
		public void SetUnusual(string Unusual)
		{
			SetLableTxt(iExamineeInfoShow .LblUnusual,"异常情况:" + Unusual);
		}

		/* 设置Lable的Text属性,防止ThisLable无定义 */
		private void SetLableTxt(Label thisLable,string txt)
		{
			// Every label write goes through here; a null label, which a display returns for a
			// field it does not have, is skipped rather than raising an error.
			if (thisLable != null) 
				thisLable.Text = txt;
		}
	}
}
