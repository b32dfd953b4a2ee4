using System.Collections;
using Melroro.Cbtpa.Common.XmlImpl;

namespace Melroro.Cbtpa.Common
{
    /// <summary>
    /// 试室管理: which rounds each room has held, read from RoundInf.xml once and kept until Refresh.
    /// </summary>
    public class ManageRoom
    {
        private static ManageRoom manageRoom = null;
        private Hashtable examedRounds = new Hashtable();

        public static ManageRoom GetManageRoom()
        {
            if (manageRoom == null)
                manageRoom = new ManageRoom();
            return manageRoom;
        }

        /// <summary>Drops what was read, so the next call reads the file again.</summary>
        public static void Refresh()
        {
            manageRoom = null;
        }

        /// <summary>The room's rounds marked Examed="1", as RoundInfo.</summary>
        public IList GetExamedRoundsByRoomID(string roomId)
        {
            if (!examedRounds.Contains(roomId))
                examedRounds[roomId] = RoundInfo.GetRoundsByRoomID(roomId, true);
            return (IList)examedRounds[roomId];
        }
    }
}
