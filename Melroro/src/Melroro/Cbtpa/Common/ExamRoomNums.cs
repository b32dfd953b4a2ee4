namespace Melroro.Cbtpa.Common
{
    /// <summary>
    /// 一个试室的考生人数: 应到, 实到, 在考, 交卷, 缺考, 异常, 违纪离场, 专业数.
    /// </summary>
    public class ExamRoomNums
    {
        public int AllNum;
        public int InRoom;
        public int IsAnsering;
        public int IshandIn;
        public int NotLogin;
        public int IsException;
        public int IsLeaved;
        public int SpecialNum;

        public ExamRoomNums copy()
        {
            return (ExamRoomNums)this.MemberwiseClone();
        }
    }
}
