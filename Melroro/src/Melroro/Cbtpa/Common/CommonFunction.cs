namespace Melroro.Cbtpa.Common
{
    public class CommonFunction
    {
        /// <summary>
        /// 判断该考试轮次是否是测试轮次; the rule stands in ExamineeInfo.GetIfTestRound.
        /// </summary>
        public static bool GetIfTestRound()
        {
            return Melroro.Cbtpa.UI.ControlUI.ExamineeInfo.GetIfTestRound();
        }
    }
}
