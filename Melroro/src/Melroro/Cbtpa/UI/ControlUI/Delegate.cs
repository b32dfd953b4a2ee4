/*
 * Declares four callback signatures: one taking minutes and seconds, two taking an IExamineeInfo,
 * and one taking any object.
 */
using System.Windows.Forms;
using System.Data;
using Melroro.Cbtpa.Common;
namespace Melroro.Cbtpa.UI.ControlUI
{
    public delegate void TimeEventHanlder(int minute, int second);
    public delegate void GetExamineePhoto(IExamineeInfo exam);
    public delegate void OperationProcess(IExamineeInfo examinee);
    public delegate void RoomHandle(object o);
}
