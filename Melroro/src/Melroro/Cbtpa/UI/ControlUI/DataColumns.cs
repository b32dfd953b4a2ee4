/*
 * Ten lower-case names valued 0 to 9 in declared order, so casting one to int gives its position.
 */
namespace Melroro.Cbtpa.UI.ControlUI
{
    public enum DataColumns
    {
        selected,
        state,
        netState,
        examId,
        examName,
        sex,
        examSpecility,
        examLevel,
        seatId,
        ipAddress
    }
}
