/*
 * Shows the exam place as a tree: a root node for the place, a child node for each room, and a
 * grandchild node for each round. Each node's Tag holds its IExamPlace, RoomInfo or RoundInfo, and
 * selecting a node passes that Tag to OnClickEvent. With ifAllShow false, only rooms that have
 * examed rounds, and only those rounds, are added.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.Common.XmlImpl;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// RoomListUI 的摘要说明。
    /// </summary>
    public class RoomListUI : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.Container components = null;
        public System.Windows.Forms.TreeView tvRoomTree;
        private System.Windows.Forms.ContextMenu menuForRoomTree;

        /// <summary>
        /// Chosen once through the constructor; false filters the tree down to rounds reported by
        /// ManageRoom as examed.
        /// </summary>
        private bool ifAllShow = false;

        /// <summary>
        /// Receives the selected node's Tag, so a handler must check whether it got the place, a
        /// room or a round.
        /// </summary>
        public RoomHandle OnClickEvent;

        public RoomListUI()
        {
            InitializeComponent();
        }

        public RoomListUI(bool ifAllShow)
        {
            this.ifAllShow = ifAllShow;
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        public void RefreshUI()
        {
            // ManageRoom.Refresh runs before the rebuild so that the examed-round lists read
            // during CreateRoomTree are current.
            ManageRoom.Refresh();
            tvRoomTree.Nodes.Clear();
            CreateRoomTree();

        }
        /// <summary>
        ///  Method(CreateRoomTree)
        /// </summary>
        public void CreateRoomTree()
        {
            // Does not clear existing nodes, so calling it twice adds a second root; RefreshUI
            // clears the nodes first.
            IExamPlace place = new ExamPlace(true);
            TreeNode rootNode = new TreeNode(place.Name);
            rootNode.Tag = place;
            ManageRoom manageRoom = ManageRoom.GetManageRoom();
            foreach (RoomInfo info in place.GetRoomInfoList())
            {
                IList examedRounds = manageRoom.GetExamedRoundsByRoomID(info.RoomID);
                // In filtered mode, a room with no examed rounds is skipped entirely, so it gets
                // no room node.
                if (!ifAllShow && examedRounds.Count <= 0) continue;
                TreeNode roomNode = new TreeNode("试室： " + info.Name);
                roomNode.Tag = info;
                rootNode.Nodes.Add(roomNode);
                foreach (RoundInfo round in info.GetRoundInfoList())
                {
                    // Writes the room name into each RoundInfo, so a handler that receives only
                    // the round can still show its room.
                    round.RoomName = info.Name;
                    TreeNode roundNode = new TreeNode(round.RoundName);
                    roundNode.Tag = round;
                    if (!ifAllShow)
                    {
                        // A round is added only when its RoundID matches an examed round of the
                        // same room.
                        foreach (RoundInfo examedRound in examedRounds)
                            if (round.RoundID == examedRound.RoundID)
                                roomNode.Nodes.Add(roundNode);
                    }
                    else
                        roomNode.Nodes.Add(roundNode);

                }
            }
            tvRoomTree.Nodes.Add(rootNode);
            tvRoomTree.ExpandAll();
        }

        #region Component Designer generated code
        /// <summary>
        ///  Method(InitializeComponent)
        /// </summary>
        private void InitializeComponent()
        {
            this.tvRoomTree = new System.Windows.Forms.TreeView();
            this.menuForRoomTree = new System.Windows.Forms.ContextMenu();
            this.SuspendLayout();
            // 
            // tvRoomTree
            // 
            this.tvRoomTree.ContextMenu = this.menuForRoomTree;
            this.tvRoomTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvRoomTree.ImageIndex = -1;
            this.tvRoomTree.Location = new System.Drawing.Point(0, 0);
            this.tvRoomTree.Name = "tvRoomTree";
            this.tvRoomTree.SelectedImageIndex = -1;
            this.tvRoomTree.Size = new System.Drawing.Size(150, 110);
            this.tvRoomTree.TabIndex = 0;
            this.tvRoomTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRoomTree_AfterSelect);
            this.Controls.Add(tvRoomTree);
            // 
            // RoomListUI
            // 
            this.Name = "RoomListUI";
            this.Size = new System.Drawing.Size(150, 110);
            this.Load += new System.EventHandler(this.RoomListUI_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public ContextMenu MenuForRoomTree
        {
            get { return menuForRoomTree; }
        }

        private void RoomListUI_Load(object sender, EventArgs e)
        {
            try
            {
                // A failure while building leaves an empty tree with no error shown.
                CreateRoomTree();
            }
            catch
            {
            }
        }

        private void tvRoomTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selection does nothing when no handler is attached.
            if (OnClickEvent != null)
                OnClickEvent(e.Node.Tag);
        }

    }
}
