/*
 * Three display modes: date only, time only, or both; DateOnly is value 0.
 */
namespace Melroro.Cbtpa.UI.ControlUI
{
    public enum SevenSegmentClockStyle
    {
        DateOnly,
        TimeOnly,
        DateAndTime
    }
}
