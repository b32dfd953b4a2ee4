/*
 * Three styles named Add, Sub and Nothing; Add is value 0, so an unset field reads as Add.
 */
namespace Melroro.Cbtpa.UI.ControlUI
{
    public enum AddorSubStyle
    {
        Add,
        Sub,
        Nothing
    }
}
