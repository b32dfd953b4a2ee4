namespace Melroro.Cbtpa.Common
{
    /// <summary>考试场次</summary>
    public interface IRoundInfo
    {
        /// <summary>
        /// The XML implementation returns "" when no round in the file matches.
        /// </summary>
        string RoundName { get; }
    }
}
