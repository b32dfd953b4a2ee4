using System.Collections;
using System.Xml;

namespace Melroro.Cbtpa.Common.XmlImpl
{
    /// <summary>
    /// 考试场次, from RoundInf.xml: &lt;Round RoomID="" RoundID="" RoundName="" Examed="1|0"/&gt;.
    /// </summary>
    public class RoundInfo : IRoundInfo
    {
        private string roundID = "";
        private string roundName = "";
        /// <summary>
        /// Never read from the file; it stays "" until set.
        /// </summary>
        private string roomName = "";

        /// <summary>Reads the round of the room; RoundName stays "" when the file has none.</summary>
        public RoundInfo(string roomId, string roundId)
        {
            // The file is reread on each construction. If several elements match, the last one
            // wins. If none match, RoundID also stays "".
            foreach (XmlElement el in LoadRounds())
            {
                if (el.GetAttribute("RoomID") == roomId && el.GetAttribute("RoundID") == roundId)
                {
                    this.roundID = roundId;
                    this.roundName = el.GetAttribute("RoundName");
                }
            }
        }

        private RoundInfo(XmlElement el)
        {
            this.roundID = el.GetAttribute("RoundID");
            this.roundName = el.GetAttribute("RoundName");
        }

        public string RoundID
        {
            get { return roundID; }
        }

        public string RoundName
        {
            get { return roundName; }
        }

        public string RoomName
        {
            get { return roomName; }
            set { roomName = value; }
        }

        /// <summary>The room's rounds; examedOnly keeps those marked Examed="1".</summary>
        internal static IList GetRoundsByRoomID(string roomId, bool examedOnly)
        {
            IList list = new ArrayList();
            foreach (XmlElement el in LoadRounds())
            {
                // With examedOnly false, every round of the room is kept, whatever its Examed
                // value.
                if (el.GetAttribute("RoomID") == roomId && (!examedOnly || el.GetAttribute("Examed") == "1"))
                    list.Add(new RoundInfo(el));
            }
            return list;
        }

        private static XmlNodeList LoadRounds()
        {
            XmlDocument doc = new XmlDocument();
            // Throws when the file is missing or not well-formed. Nothing is cached, so every call
            // reads the file again.
            doc.Load(CommonPath.GetRoundInfPath());
            // Only Round elements directly under the root element are read.
            return doc.DocumentElement.SelectNodes("Round");
        }
    }
}
