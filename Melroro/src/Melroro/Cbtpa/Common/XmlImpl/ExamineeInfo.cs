/*
 * A settable examinee record; the grid control fills one from row cells for checked rows and
 * button clicks. The status starts as ExamineeListToDataTable.NotLogin.
 */
namespace Melroro.Cbtpa.Common.XmlImpl
{
    /// <summary>
    /// 考生信息 as the exam data hold it; a new examinee is 未登录.
    /// </summary>
    public class ExamineeInfo : IExamineeInfo
    {
        /// <summary>
        /// Grid-built instances overwrite this default with GetExamStateByHanZI of the status cell.
        /// </summary>
        private string examStatus = ExamineeListToDataTable.NotLogin;

        public string Name { get; set; }
        public string Sex { get; set; }
        public string ExamineeID { get; set; }
        public string Card { get; set; }
        public string CardID { get; set; }
        public string Photo { get; set; }
        /// <summary>
        /// Stays null here until assigned; the grid handlers never set it.
        /// </summary>
        public PaperInfo PaperInfo { get; set; }
        public string RoomName { get; set; }
        public string RoomID { get; set; }
        public string RoundID { get; set; }
        public string Corporation { get; set; }
        public string SeatID { get; set; }
        public string IPAdress { get; set; }

        public string ExamStatus
        {
            get { return examStatus; }
            set { examStatus = value; }
        }
    }
}
