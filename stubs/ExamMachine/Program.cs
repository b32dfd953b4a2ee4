// Stands in for the exam machine (考试机) and the invigilation terminal (监考终端), the hosts that
// Melroro.Cbtpa.CE.Core.LinkExamMachine / LinkExamTool send commands to. It listens on 127.0.0.1 at
// the port of Melroro.Cbtpa.CE.Config.NetPort (9050, or the first argument), prints each message
// line it receives and acknowledges it with the line "OK".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ExamMachine
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9050;
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Exam machine stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        Console.WriteLine(client.Client.RemoteEndPoint + ": " + line);
                        writer.WriteLine("OK");
                        writer.Flush();
                    }
                }
            }
        }
    }
}
