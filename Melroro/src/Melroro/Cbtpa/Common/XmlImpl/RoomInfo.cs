using System.Collections;

namespace Melroro.Cbtpa.Common.XmlImpl
{
    /// <summary>试室, one &lt;Room RoomID="" Name=""/&gt; of ExamPlace.xml.</summary>
    public class RoomInfo
    {
        private string roomID;
        private string name;

        public RoomInfo(string roomID, string name)
        {
            this.roomID = roomID;
            this.name = name;
        }

        public string RoomID
        {
            get { return roomID; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>All the room's rounds in RoundInf.xml, as RoundInfo.</summary>
        public IList GetRoundInfoList()
        {
            return RoundInfo.GetRoundsByRoomID(roomID, false);
        }
    }
}
