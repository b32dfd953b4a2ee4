/*
 * Declares four data-grid event handler signatures, each taking a sender plus typed event data;
 * the click and double-click handlers share DataGridClickEventArg.
 */
using System.Windows.Forms;

namespace Melroro.Cbtpa.UI.ControlUI
{
    public delegate void DataGridCellButtonClickEventHandler(object sender,DataGridCellButtonClickEventArgs e);
    public delegate void DataGridCellPaintEventHandler(object sender, DataGridCellPaintEventArgs e);
    public delegate void DataGridClick(object sender, DataGridClickEventArg e);
    public delegate void DataGridDoubleClick(object sender,DataGridClickEventArg e);
}
