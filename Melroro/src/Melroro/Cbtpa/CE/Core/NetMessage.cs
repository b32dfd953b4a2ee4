namespace Melroro.Cbtpa.CE.Core
{
    /// <summary>
    /// 发送给考试机或监考终端的指令; it travels as one line of UTF-8 text.
    /// </summary>
    public class NetMessage
    {
        private string text;

        public NetMessage(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
        }
    }

    /// <summary>
    /// 客户端接口: the sender's event sink, handed along with each message.
    /// </summary>
    public interface ICommunicationEvent
    {
    }

    public enum LinkNetWorkState
    {
        Successful,
        Failed
    }
}
