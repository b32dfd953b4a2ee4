/*
 * Exposes sixteen read-only Label properties in two regions of eight, a numeric group and a text
 * group, where each text label shares its stem with a numeric one plus a Txt suffix.
 */
using System.Windows.Forms;
using Melroro.Cbtpa.Common;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// With getters only, callers can change what the labels show but cannot swap in other Label
    /// controls.
    /// </summary>
    public interface IExamRoomInfo
    {
        #region 数字控件
        Label LblSpecial
        {
            get;
        }

        Label LblExit
        {
            get;
        }

        Label LblException
        {
            get;
        }

        Label LblNotSign
        {
            get;
        }
        Label LblOver
        {
            get;
        }

        Label LblEaxming
        {
            get;
        }

        Label LblIsHere
        {
            get;
        }

        Label LblAll
        {
            get;
        }
        #endregion

        #region 文本控件
        /// <summary>
        /// Pairs by stem with the numeric group, e.g. LblExitTxt with LblExit, though the order
        /// differs.
        /// </summary>
        Label LblSpecialTxt
        {  
            get; 
        }

        Label LblEaxmingTxt
        {
            get;
        }

        Label LblExitTxt
        {  
            get;
        }

        Label LblNotSignTxt
        {
            get;
        }

        Label LblExceptionTxt
        {
            get;
        }

        Label LblOverTxt
        {
            get;
        }

        Label LblIsHereTxt
        {
            get;
        }

        Label LblAllTxt
        {
            get;
        }
        #endregion
    }
}
