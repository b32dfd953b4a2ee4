namespace Melroro.Cbtpa.Common
{
    public enum DataChangedMode
    {
        AddedMode,
        DeletedMode
    }

    public delegate void RoomDataChangedEventHandle(RoomDataChangedPara e);
    public delegate void SpecialtyChangedEventHandle(object specialtyName, RoomDataChangedPara e);

    /// <summary>
    /// Tells a room counter whether one examinee entered (AddedMode) or left (DeletedMode) its count.
    /// </summary>
    public class RoomDataChangedPara
    {
        private DataChangedMode changedMode;

        public RoomDataChangedPara(DataChangedMode changedMode)
        {
            this.changedMode = changedMode;
        }

        public DataChangedMode ChangedMode
        {
            get { return changedMode; }
        }
    }
}
