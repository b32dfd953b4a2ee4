namespace Melroro.Cbtpa.CE
{
    /// <summary>
    /// 考场配置.
    /// </summary>
    public class Config
    {
        /// <summary>"1" when the current round is a test round (测试场).</summary>
        public static string IfTestExamRound = "0";

        /// <summary>TCP port the exam machines (考试机) and invigilation terminals (监考终端) listen on.</summary>
        public static int NetPort = 9050;
    }
}
