using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using log4net;

namespace Melroro.Cbtpa.CE.Core
{
    /// <summary>
    /// 连接考试机: sends a message to the exam machine at an address over TCP (port Config.NetPort).
    /// The machine answers each message line with the line "OK".
    /// </summary>
    public class LinkExamMachine
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LinkExamMachine));

        /// <summary>ev is the caller's sink; the acknowledgement is read here, so nothing reaches it.</summary>
        public static LinkNetWorkState Send(string ip, NetMessage msg, ICommunicationEvent ev)
        {
            return SendTo(ip, msg);
        }

        /// <summary>Successful only when the host acknowledged the message.</summary>
        internal static LinkNetWorkState SendTo(string ip, NetMessage msg)
        {
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(ip, Config.NetPort);
                NetworkStream stream = client.GetStream();
                StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                writer.WriteLine(msg.Text);
                writer.Flush();
                string reply = new StreamReader(stream, Encoding.UTF8).ReadLine();
                return reply == "OK" ? LinkNetWorkState.Successful : LinkNetWorkState.Failed;
            }
            catch (Exception ex)
            {
                log.Error("发送指令到" + ip + "失败", ex);
                return LinkNetWorkState.Failed;
            }
            finally
            {
                client.Close();
            }
        }
    }
}
