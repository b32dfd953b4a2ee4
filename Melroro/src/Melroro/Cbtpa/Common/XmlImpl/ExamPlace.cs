using System.Collections;
using System.Xml;

namespace Melroro.Cbtpa.Common.XmlImpl
{
    /// <summary>
    /// 考点, from ExamPlace.xml: &lt;ExamPlace Name=""&gt;&lt;Room RoomID="" Name=""/&gt;...&lt;/ExamPlace&gt;.
    /// </summary>
    public class ExamPlace : IExamPlace
    {
        private string name;
        private IList roomList = new ArrayList();

        /// <summary>loadRooms reads the rooms too; without it the room list stays empty.</summary>
        public ExamPlace(bool loadRooms)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(CommonPath.GetExamPlacePath());
            name = doc.DocumentElement.GetAttribute("Name");
            if (loadRooms)
            {
                foreach (XmlElement el in doc.DocumentElement.SelectNodes("Room"))
                    roomList.Add(new RoomInfo(el.GetAttribute("RoomID"), el.GetAttribute("Name")));
            }
        }

        public string Name
        {
            get { return name; }
        }

        public IList GetRoomInfoList()
        {
            return roomList;
        }
    }
}
