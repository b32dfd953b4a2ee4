namespace Melroro.Cbtpa.CE.Core
{
    /// <summary>
    /// 连接监考终端: the same link as LinkExamMachine, to the invigilation terminal at the address.
    /// </summary>
    public class LinkExamTool
    {
        public static LinkNetWorkState Send(string ip, NetMessage msg, ICommunicationEvent ev)
        {
            return LinkExamMachine.SendTo(ip, msg);
        }
    }
}
