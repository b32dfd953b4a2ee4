using System.Data;

namespace Melroro.Cbtpa.Common
{
    /// <summary>
    /// Keeps a room's examinee list as the DataTable the ExamineeInfo grid shows (选择, 当前状态, 网络,
    /// 准考证号, 姓名, 性别, 考试专业, 考试级别, 座号, 考试机IP地址) and tells the room counters each
    /// change: arrival (any state but 未登录), 考试中, 已交卷, 异常, and the specialities listed.
    /// </summary>
    public class ExamineeListToDataTable
    {
        /// <summary>
        /// The codes must stay the decimal index of their text in stateHanZi, because both lookups
        /// compare against i.ToString().
        /// </summary>
        public const string NotLogin = "0";
        public const string Login = "1";
        public const string Examing = "2";
        public const string HandIn = "3";
        public const string Exception = "4";
        // Display text of each state code, indexed by the code.
        private static readonly string[] stateHanZi = new string[] { "未登录", "已登录", "考试中", "已交卷", "异常" };

        public event RoomDataChangedEventHandle OnArrivedNum;
        public event RoomDataChangedEventHandle OnExamNum;
        public event RoomDataChangedEventHandle OnFinishedNum;
        public event RoomDataChangedEventHandle OnExceptionNum;
        public event SpecialtyChangedEventHandle OnSpecialtyNum;

        private DataTable table = new DataTable("ExamineeList");

        public ExamineeListToDataTable()
        {
            table.Columns.Add("选择", typeof(bool));
            foreach (string name in new string[] { "当前状态", "网络", "准考证号", "姓名", "性别", "考试专业", "考试级别", "座号", "考试机IP地址" })
                table.Columns.Add(name);
            // Rows.Find depends on this key. Adding a second row with the same 准考证号 throws, and a
            // null ID is refused because key columns disallow nulls.
            table.PrimaryKey = new DataColumn[] { table.Columns["准考证号"] };
        }

        public DataTable Table
        {
            get { return table; }
        }

        /// <summary>状态文字转为状态代码; "" for a text that names no state.</summary>
        public static string GetExamStateByHanZI(string stateText)
        {
            for (int i = 0; i < stateHanZi.Length; i++)
                if (stateHanZi[i] == stateText)
                    return i.ToString();
            return "";
        }

        /// <summary>状态代码转为状态文字; "" for an unknown code.</summary>
        public static string GetExamStateHanZI(string state)
        {
            for (int i = 0; i < stateHanZi.Length; i++)
                if (i.ToString() == state)
                    return stateHanZi[i];
            return "";
        }

        public void AddExaminee(IExamineeInfo examinee)
        {
            string speciality = "";
            string level = "";
            if (examinee.PaperInfo != null)
            {
                speciality = examinee.PaperInfo.SpecialityName;
                level = examinee.PaperInfo.Level;
            }
            // The row is added before any event is raised, so when Add throws, no counter moves.
            table.Rows.Add(new object[] { false, GetExamStateHanZI(examinee.ExamStatus), NetText(examinee.ExamStatus),
                examinee.ExamineeID, examinee.Name, examinee.Sex, speciality, level, examinee.SeatID, examinee.IPAdress });
            if (examinee.PaperInfo != null && OnSpecialtyNum != null)
                OnSpecialtyNum(speciality, new RoomDataChangedPara(DataChangedMode.AddedMode));
            // A new examinee counts as moving out of 未登录. Status "2" raises arrival added and 考试中
            // added; status "0" raises nothing.
            StateChanged(NotLogin, examinee.ExamStatus);
        }

        public void RemoveExaminee(string examineeID)
        {
            DataRow row = table.Rows.Find(examineeID);
            if (row == null)
                return;
            // The state is read back from the display text. An unknown code was stored as "" and
            // reads back as "", and it was counted as arrived, so removing it still takes one off
            // the arrival count.
            StateChanged(GetExamStateByHanZI(row["当前状态"].ToString()), NotLogin);
            if (row["考试专业"].ToString() != "" && OnSpecialtyNum != null)
                OnSpecialtyNum(row["考试专业"].ToString(), new RoomDataChangedPara(DataChangedMode.DeletedMode));
            table.Rows.Remove(row);
        }

        public void SetExamState(string examineeID, string state)
        {
            DataRow row = table.Rows.Find(examineeID);
            if (row == null)
                return;
            // Read before the cell is overwritten below.
            string old = GetExamStateByHanZI(row["当前状态"].ToString());
            row["当前状态"] = GetExamStateHanZI(state);
            row["网络"] = NetText(state);
            // Going from "1" to "2" adds one 考试中 only. Going from "2" to "0" removes one 考试中, then
            // one arrival.
            StateChanged(old, state);
        }

        private static string NetText(string state)
        {
            // Every code except "0" shows 在线, including unknown codes.
            return state == NotLogin ? "离线" : "在线";
        }

        // Arrival is counted first and departure last, so 在考/交卷 never pass 实到.
        private void StateChanged(string old, string now)
        {
            // An unchanged state raises nothing, though the cells above were already rewritten.
            if (old == now)
                return;
            if (old == NotLogin)
                Raise(OnArrivedNum, DataChangedMode.AddedMode);
            Raise(StateEvent(old), DataChangedMode.DeletedMode);
            Raise(StateEvent(now), DataChangedMode.AddedMode);
            if (now == NotLogin)
                Raise(OnArrivedNum, DataChangedMode.DeletedMode);
        }

        private RoomDataChangedEventHandle StateEvent(string state)
        {
            if (state == Examing)
                return OnExamNum;
            if (state == HandIn)
                return OnFinishedNum;
            if (state == Exception)
                return OnExceptionNum;
            // 未登录, 已登录 and unknown codes have no counter of their own; only the arrival count
            // covers them.
            return null;
        }

        private static void Raise(RoomDataChangedEventHandle handle, DataChangedMode mode)
        {
            if (handle != null)
                handle(new RoomDataChangedPara(mode));
        }
    }
}
