using System.Collections;

namespace Melroro.Cbtpa.Common
{
    /// <summary>考点</summary>
    public interface IExamPlace
    {
        string Name { get; }
        /// <summary>The place's rooms, as RoomInfo.</summary>
        IList GetRoomInfoList();
    }
}
