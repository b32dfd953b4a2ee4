/*
 * Two display kinds, Text and Image; Text is value 0, the default.
 */
namespace Melroro.Cbtpa.UI.ControlUI
{
    public enum TextBoxColumnExDisplayType
    {
        Text,
        Image
    }
}
