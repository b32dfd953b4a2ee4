namespace Melroro.Cbtpa.Common
{
    /// <summary>
    /// 考生信息。ExamStatus holds a state code (see ExamineeListToDataTable), not its display text.
    /// </summary>
    public interface IExamineeInfo
    {
        string Name { get; set; }
        string Sex { get; set; }
        /// <summary>准考证号</summary>
        string ExamineeID { get; set; }
        /// <summary>证件类型</summary>
        string Card { get; }
        /// <summary>证件编号</summary>
        string CardID { get; }
        /// <summary>照片文件名, found through CommonPath.GetExamineePhotoPath</summary>
        string Photo { get; }
        /// <summary>报考的试卷, null when not yet assigned</summary>
        PaperInfo PaperInfo { get; }
        string RoomName { get; }
        string RoomID { get; set; }
        string RoundID { get; set; }
        /// <summary>工作单位</summary>
        string Corporation { get; }
        string SeatID { get; set; }
        /// <summary>考试机IP地址</summary>
        string IPAdress { get; set; }
        string ExamStatus { get; set; }
    }

    /// <summary>
    /// 考生报考的试卷: 专业, 级别, 科目.
    /// </summary>
    public class PaperInfo
    {
        public string SpecialityName { get; set; }
        public string Level { get; set; }
        public string SubjectName { get; set; }
    }
}
