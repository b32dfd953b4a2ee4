/*
 * Fills a drop-down-only combo box with the rooms of the exam place, showing each room's Name and
 * using its RoomID as the value. If loading the rooms fails, the combo box is disabled and the
 * control is still created, because the constructor and the binding method both catch the failure.
 */
using System.Drawing;
using System.Windows.Forms;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.Common.XmlImpl;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// RoomDropListUC 的摘要说明。
    /// </summary>
    public class RoomDropListUC : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.Container components = null;
        public System.Windows.Forms.ComboBox boxRoomList;

        public RoomDropListUC()
        {
            InitializeComponent();
            try
            {
                // Binding runs once at construction, so rooms added later appear only in a new
                // instance.
                BindboxRoomListData();
            }
            catch
            {
            }
        }

        private void BindboxRoomListData()
        {
            try
            {
                IExamPlace place = new ExamPlace(true);

                // DisplayMember and ValueMember are set after DataSource; if the room list throws,
                // they stay unset and the catch below disables the box.
                boxRoomList.DataSource = place.GetRoomInfoList();



                boxRoomList.DisplayMember = "Name";
                boxRoomList.ValueMember = "RoomID";



            }
            catch
            {
                boxRoomList.Enabled = false;
            }

        }


        #region Component Designer generated code
        /// <summary>
        ///  Method(InitializeComponent)
        /// </summary>
        private void InitializeComponent()
        {
            this.boxRoomList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // boxRoomList
            // 
            this.boxRoomList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.boxRoomList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.boxRoomList.Location = new System.Drawing.Point(0, 0);
            this.boxRoomList.Name = "boxRoomList";
            this.boxRoomList.Size = new System.Drawing.Size(120, 20);
            this.boxRoomList.TabIndex = 0;
            this.Controls.Add(boxRoomList);
            // 
            // RoomDropListUC
            // 
            this.Name = "RoomDropListUC";
            this.Size = new System.Drawing.Size(120, 24);
            this.ResumeLayout(false);

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
