/*
 * Keeps a running tally of examinee states for one exam room and shows each count on the labels of
 * an IExamRoomInfo control. A snapshot is loaded through SetExamRoomNums. After that, events from
 * an ExamineeListToDataTable, subscribed in SetExamineeListToTable, move single counts up or down
 * through the properties, and each setter rewrites its matching label. SetExamRoomControl must be
 * called before SetExamRoomNums or any property setter, because they all write to that control's
 * labels.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.UI.ControlUI;
using log4net;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// 显示一个试室内的考生状态信息
    /// </summary>
    public class ExamRoomInfoImpl
    {
        private static readonly ILog log = LogManager.GetLogger
            (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Target control whose labels show the counts; it stays null until SetExamRoomControl is
        /// called.
        /// </summary>
        private IExamRoomInfo iExamRoomInfo = null;

        private ExamineeListToDataTable examineeTotable = null;

        /// <summary>
        /// Maps a specialty name (as a string) to how many examinees currently count toward it;
        /// SpecialNum is set from the number of keys, not from the sum of the values.
        /// </summary>
        private Hashtable specialtyList = new Hashtable();

        /// <summary>
        /// Backing store for every count exposed by the properties below; starts as a fresh
        /// ExamRoomNums until a snapshot is loaded.
        /// </summary>
        private ExamRoomNums examRoomNums = new ExamRoomNums();

        public ExamRoomInfoImpl() { }

        public void SetExamRoomControl(IExamRoomInfo iExamRoomInfo)
        {
            this.iExamRoomInfo = iExamRoomInfo;
        }

        public ExamRoomNums GetExamRoomNums()
        {
            // Hands out examRoomNums.copy() rather than the field, so callers read values without
            // holding the instance these handlers keep changing.
            return examRoomNums.copy();
        }

        public void SetExamineeListToTable(ExamineeListToDataTable examinees)
        {
            // Each call adds all five handlers again; passing the same source twice makes every
            // event be counted twice.
            examineeTotable = examinees;
            if (examineeTotable != null)
            {
                examineeTotable.OnArrivedNum +=
                    new RoomDataChangedEventHandle(examineeTotable_OnArrivedNum);
                examineeTotable.OnExamNum +=
                    new RoomDataChangedEventHandle(examineeTotable_OnExamNum);
                examineeTotable.OnFinishedNum +=
                    new RoomDataChangedEventHandle(examineeTotable_OnFinishedNum);
                examineeTotable.OnExceptionNum +=
                    new RoomDataChangedEventHandle(examineeTotable_OnExceptionNum);
                examineeTotable.OnSpecialtyNum +=
                    new SpecialtyChangedEventHandle(examineeTotable_OnSpecialtyNum);
            }
        }

        /// <summary>
        /// SetExamRoomNums
        /// </summary>
        /// <param name="examRoomNum"></param>
        public void SetExamRoomNums(ExamRoomNums examRoomNum)
        {
            if (examRoomNum != null)
            {
                // Stores copy() of the argument, so later changes to the caller's object do not
                // reach the labels.
                this.examRoomNums = examRoomNum.copy();
                this.iExamRoomInfo.LblAll.Text = "" + this.examRoomNums.AllNum;
                this.iExamRoomInfo.LblEaxming.Text = "" + this.examRoomNums.IsAnsering;
                this.iExamRoomInfo.LblException.Text = "" + this.examRoomNums.IsException;
                this.iExamRoomInfo.LblExit.Text = "" + this.examRoomNums.IsLeaved;
                this.iExamRoomInfo.LblIsHere.Text = "" + this.examRoomNums.InRoom;
                this.iExamRoomInfo.LblNotSign.Text = "" + this.examRoomNums.NotLogin;
                this.iExamRoomInfo.LblOver.Text = "" + this.examRoomNums.IshandIn;
                this.iExamRoomInfo.LblSpecial.Text = "" + this.examRoomNums.SpecialNum;
                // The per-specialty table is emptied while SpecialNum keeps the snapshot value;
                // the next specialty event that changes the key count replaces SpecialNum with the
                // table's count, e.g. the first AddedMode event after a reset sets it to 1.
                specialtyList.Clear();
            }
            else
            {
                // A null snapshot is logged and then thrown, leaving the previous counts and
                // labels as they were.
                log.Error("显示考生信息ExamRoomNums为空!");
                throw new Exception("显示考生信息ExamRoomNums为空!");
            }
        }

        /// <summary>
        /// Every count property writes the field and then refreshes one label, so the event
        /// handlers below go through these setters to keep the display in step.
        /// </summary>
        public int AllNum
        {
            get { return examRoomNums.AllNum; }
            set 
            {
                this.examRoomNums.AllNum = value;
                this.iExamRoomInfo.LblAll.Text = "" + this.examRoomNums.AllNum;
            }
        }

        public int InRoom
        {
            get { return examRoomNums.InRoom; }
            set
            {
                this.examRoomNums.InRoom = value;
                this.iExamRoomInfo.LblIsHere.Text = "" + this.examRoomNums.InRoom;

            }
        }

        public int IsAnsering
        {
            get { return this.examRoomNums.IsAnsering; }
            set
            {
                this.examRoomNums.IsAnsering = value;
                this.iExamRoomInfo.LblEaxming.Text = "" + this.examRoomNums.IsAnsering;
            }
        }

        public int IshandIn
        {
            get { return this.examRoomNums.IshandIn; }
            set
            {
                this.examRoomNums.IshandIn = value;
                this.iExamRoomInfo.LblOver.Text = "" + this.examRoomNums.IshandIn;
            }
        }

        public int NotLogin
        {
            get { return this.examRoomNums.NotLogin; }
            set
            {
                this.examRoomNums.NotLogin = value;
                this.iExamRoomInfo.LblNotSign.Text = "" + this.examRoomNums.NotLogin;
            }
        }

        public int IsException
        {
            get { return this.examRoomNums.IsException; }
            set
            {
                this.examRoomNums.IsException = value;
                this.iExamRoomInfo.LblException.Text = "" + this.examRoomNums.IsException;
            }
        }

        /// <summary>
        /// No handler in this class changes IsLeaved; only outside callers or a snapshot set it.
        /// </summary>
        public int IsLeaved
        {
            get { return this.examRoomNums.IsLeaved; }
            set
            {
                this.examRoomNums.IsLeaved = value;
                this.iExamRoomInfo.LblExit.Text = "" + this.examRoomNums.IsLeaved;
            }

        }

        public int SpecialNum
        {
            get { return this.examRoomNums.SpecialNum; }
            set
            {
                this.examRoomNums.SpecialNum = value;
                this.iExamRoomInfo.LblSpecial.Text = "" + this.examRoomNums.SpecialNum;
            }

        }

        #region 一些事件的响应过程
        /// <summary>
        /// AddedMode raises InRoom but never above AllNum, and DeletedMode lowers it but never
        /// below 0. NotLogin is recomputed after any mode, e.g. AllNum 30, InRoom 12, AddedMode
        /// gives InRoom 13 and NotLogin 17.
        /// </summary>
        private void examineeTotable_OnArrivedNum(RoomDataChangedPara e)
        {
            if (e.ChangedMode == DataChangedMode.AddedMode)
            {
                if (this.InRoom < this.AllNum)
                    this.InRoom++;
            }
            else if (e.ChangedMode == DataChangedMode.DeletedMode)
            {
                if (this.InRoom > 0)
                    this.InRoom--;
            }
            this.NotLogin = this.AllNum - this.InRoom;
        }

        /// <summary>
        /// The answering count is capped by InRoom, so an AddedMode event that arrives while
        /// IsAnsering already equals InRoom is ignored.
        /// </summary>
        private void examineeTotable_OnExamNum(RoomDataChangedPara e)
        {
            if (e.ChangedMode == DataChangedMode.AddedMode)
            {
                if (this.IsAnsering < this.InRoom)
                    this.IsAnsering++;
            }
            else if (e.ChangedMode == DataChangedMode.DeletedMode)
            {
                if (this.IsAnsering > 0)
                    this.IsAnsering--;
            }
        }

        /// <summary>
        /// The hand-in count is likewise capped by InRoom and floored at 0.
        /// </summary>
        private void examineeTotable_OnFinishedNum(RoomDataChangedPara e)
        {
            if (e.ChangedMode == DataChangedMode.AddedMode)
            {
                if (this.IshandIn < this.InRoom)
                    this.IshandIn++;
            }
            else if (e.ChangedMode == DataChangedMode.DeletedMode)
            {
                if (this.IshandIn > 0)
                    this.IshandIn--;

            }
        }

        /// <summary>
        /// The exception count has no upper cap and is floored at 0 on DeletedMode.
        /// </summary>
        private void examineeTotable_OnExceptionNum(RoomDataChangedPara e)
        {
            if (e.ChangedMode == DataChangedMode.AddedMode)
                this.IsException++;
            else if (e.ChangedMode == DataChangedMode.DeletedMode)
                if (this.IsException > 0)
                    this.IsException--;

        }

        /// <summary>
        /// For a name not yet in the table, only AddedMode does anything. For a known name, any
        /// mode other than AddedMode is treated as a removal. Example: "A" added twice gives count
        /// 2 and SpecialNum 1; a removal leaves 1; a second removal drops the key and sets
        /// SpecialNum to 0.
        /// </summary>
        private void examineeTotable_OnSpecialtyNum(object specialtyName, RoomDataChangedPara e)
        {
            if (!this.specialtyList.Contains(specialtyName.ToString()))
            {
                if (e.ChangedMode == DataChangedMode.AddedMode)
                {
                    this.specialtyList.Add(specialtyName.ToString(), 1);
                    this.SpecialNum = this.specialtyList.Count;
                }
            }
            else
            {
                int currentNum = (int)this.specialtyList[specialtyName.ToString()];
                if (e.ChangedMode == DataChangedMode.AddedMode)
                {
                    this.specialtyList[specialtyName.ToString()] = currentNum + 1;
                }
                else
                {
                    if (currentNum <= 1)
                    {
                        this.specialtyList.Remove(specialtyName.ToString());
                        this.SpecialNum = this.specialtyList.Count;
                    }
                    else
                        this.specialtyList[specialtyName.ToString()]
                            = currentNum - 1;

                }
            }
        }
        #endregion
    }
}
