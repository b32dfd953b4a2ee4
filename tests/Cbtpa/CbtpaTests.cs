/*
 * Tests that drive the exam-room controls and the examinee list model directly: each test builds
 * an object, feeds it data, then reads back labels, counters, tree nodes, grid selections or
 * raised events. A shared factory builds examinee records with fixed room, round, seat and address
 * fields, and a recursive search finds a child control of a given type inside a form. Some tests
 * call non-public handlers by reflection, such as grid mouse presses and the clock's tick handler,
 * so they need no real input or running timer. The send test starts a loopback TCP listener on a
 * free port and points the shared network port setting at it before the form loads.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Melroro.Cbtpa.CE.Core;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.UI;
using Melroro.Cbtpa.UI.ControlUI;
using Xunit;
using XmlExaminee = Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo;

namespace GalveVan.Tests.Cbtpa
{
    // One class: the Windows Forms tests run one after another.
    public class CbtpaTests
    {
        /// <summary>
        /// Builds an examinee in room 101, round 1, with a fixed subject and photo file. The seat
        /// is "0" plus the id, so id "1" gives seat "01", which the send test expects in its result
        /// line.
        /// </summary>
        private static XmlExaminee Examinee(string id, string name, string speciality, string state)
        {
            XmlExaminee examinee = new XmlExaminee();
            examinee.ExamineeID = id;
            examinee.Name = name;
            examinee.Sex = "男";
            examinee.Photo = "sample.png";
            examinee.PaperInfo = new PaperInfo();
            examinee.PaperInfo.SpecialityName = speciality;
            examinee.PaperInfo.SubjectName = "基础知识";
            examinee.RoomID = "101";
            examinee.RoundID = "1";
            examinee.SeatID = "0" + id;
            examinee.IPAdress = "127.0.0.1";
            examinee.ExamStatus = state;
            return examinee;
        }

        /// <summary>
        /// Depth-first search: each child is tried as T before its own children are searched, so
        /// the first match in control order wins. It returns null when no descendant matches.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void SelectedRoomSendsToEachExamineeAndShowsTheResult()
        {
            // Port 0 lets the operating system pick a free port. The chosen port is then copied
            // into the config so the form connects to this listener.
            TcpListener machine = new TcpListener(IPAddress.Loopback, 0);
            machine.Start();
            Melroro.Cbtpa.CE.Config.NetPort = ((IPEndPoint)machine.LocalEndpoint).Port;
            string received = null;
            // Plays the examinee machine. It reads one command line, answers "OK", then waits for
            // another line or for the peer to close before disposing the connection.
            Thread acknowledge = new Thread(delegate()
            {
                using (TcpClient client = machine.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    received = reader.ReadLine();
                    StreamWriter writer = new StreamWriter(client.GetStream());
                    writer.WriteLine("OK");
                    writer.Flush();
                    // Keeps the connection open until the form has finished with it, so the "OK"
                    // reply is not cut off by an early close.
                    reader.ReadLine();
                }
            });
            acknowledge.Start();
            frmSelectedRoom form = new frmSelectedRoom("发送指令");
            form.SendList = new ArrayList(new object[] { Examinee("1", "张三", "会计", ExamineeListToDataTable.Login) });
            form.SendNetMessage = new NetMessage("开始考试");
            RichTextBox tip = Find<RichTextBox>(form);
            // Loading sends on a worker thread; the box must still change on the form's thread.
            Thread formThread = Thread.CurrentThread;
            bool changedElsewhere = false;
            tip.TextChanged += delegate { changedElsewhere |= Thread.CurrentThread != formThread; };

            form.Show();
            // Pumps messages for up to ten seconds, so updates marshalled from the worker thread
            // can run on this thread. The loop ends as soon as the box starts with the finished
            // text.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!tip.Text.StartsWith("发送完毕") && DateTime.Now < end)
                Application.DoEvents();
            // Joining the thread guarantees that `received` has been written before it is
            // asserted.
            acknowledge.Join();
            machine.Stop();
            Assert.Equal("开始考试", received);
            Assert.Equal("发送完毕\n127.0.0.1 01 成功\n正在发送指令...", tip.Text);
            Assert.False(changedElsewhere);

            // The assertion follows with no message pumping, so this direct call is expected to
            // finish and update the box before it returns.
            form.Send();
            Assert.Equal("发送完毕\n127.0.0.1 01 失败\n正在发送指令...", tip.Text);
            form.Close();
        }

        [Fact]
        public void ExamineeInfoShowFormShowsTheExamineeWithRoundAndPhoto()
        {
            ExamineeInfoShowForm form = new ExamineeInfoShowForm(Examinee("1", "张三", "会计", ExamineeListToDataTable.Login));
            // The single DoEvents lets the form's load and layout run before the child labels are
            // read.
            form.Show();
            Application.DoEvents();
            IExamineeInfoShow show = Find<ExamineeInfoShowOnClient>(form);
            Assert.Equal("姓    名:张三", show.NameLabel.Text);
            // Round "1" from the factory is expected to appear as the first round together with
            // its time span.
            Assert.Equal("考试场次:第一场 09:00-10:30", show.LblRound.Text);
            Assert.NotNull(show.PhotoPictureBox.Image);
            form.Close();
        }

        [Fact]
        public void StateTextAndCodeConvertBothWays()
        {
            Assert.Equal("考试中", ExamineeListToDataTable.GetExamStateHanZI(ExamineeListToDataTable.Examing));
            // Round trip over the codes "0" to "4": each code becomes its text and then maps back
            // to itself. Unknown text maps to the empty string.
            foreach (string state in new string[] { "0", "1", "2", "3", "4" })
                Assert.Equal(state, ExamineeListToDataTable.GetExamStateByHanZI(ExamineeListToDataTable.GetExamStateHanZI(state)));
            Assert.Equal("", ExamineeListToDataTable.GetExamStateByHanZI("其他"));
        }

        [Fact]
        public void RoomCountersFollowAddedChangedAndRemovedExaminees()
        {
            ExamRoomInfoH room = new ExamRoomInfoH();
            ExamRoomNums nums = new ExamRoomNums();
            nums.AllNum = 3;
            nums.NotLogin = 3;
            room.ExamRoomImpl.SetExamRoomNums(nums);
            ExamineeListToDataTable list = new ExamineeListToDataTable();
            // The list is linked to the room before any examinee is added, so every addition,
            // state change and removal below updates the room's counters.
            room.ExamRoomImpl.SetExamineeListToTable(list);

            list.AddExaminee(Examinee("1", "张三", "计算机", ExamineeListToDataTable.Examing));
            list.AddExaminee(Examinee("2", "李四", "会计", ExamineeListToDataTable.HandIn));
            list.AddExaminee(Examinee("3", "王五", "会计", ExamineeListToDataTable.NotLogin));
            list.SetExamState("1", ExamineeListToDataTable.HandIn);
            ExamRoomNums now = room.ExamRoomImpl.GetExamRoomNums();
            // After three additions and one change to handed in, the counters are expected as: in
            // room 2, not logged in 1, answering 0, handed in 2, special 2. The in-room label
            // shows the same 2.
            Assert.Equal(new int[] { 2, 1, 0, 2, 2 }, new int[] { now.InRoom, now.NotLogin, now.IsAnsering, now.IshandIn, now.SpecialNum });
            Assert.Equal("2", room.LblIsHere.Text);

            list.RemoveExaminee("2");
            list.RemoveExaminee("3");
            now = room.ExamRoomImpl.GetExamRoomNums();
            // Removing examinees 2 and 3 is expected to leave in room 1, not logged in 2, handed
            // in 1 and special 1, with one row left in the table.
            Assert.Equal(new int[] { 1, 2, 1, 1 }, new int[] { now.InRoom, now.NotLogin, now.IshandIn, now.SpecialNum });
            Assert.Equal(1, list.Table.Rows.Count);
        }

        [Fact]
        public void ExamineeGridReturnsTheCheckedExaminees()
        {
            ExamineeListToDataTable list = new ExamineeListToDataTable();
            list.AddExaminee(Examinee("1", "张三", "会计", ExamineeListToDataTable.Examing));
            list.AddExaminee(Examinee("2", "李四", "会计", ExamineeListToDataTable.HandIn));
            Melroro.Cbtpa.UI.ControlUI.ExamineeInfo grid = new Melroro.Cbtpa.UI.ControlUI.ExamineeInfo();
            grid.RoomID = "101";
            grid.DataSource = list.Table;
            // Only the second row's "选择" cell is set, so the grid should return one examinee, 李四.
            // The expected status "3" is the HandIn code he was added with.
            list.Table.Rows[1]["选择"] = true;

            IList selected = grid.GetSelectedExamineeList();
            IExamineeInfo examinee = (IExamineeInfo)selected[0];
            Assert.Single(selected);
            Assert.Equal(new string[] { "2", "李四", "3", "127.0.0.1", "101" },
                new string[] { examinee.ExamineeID, examinee.Name, examinee.ExamStatus, examinee.IPAdress, examinee.RoomID });
        }

        [Fact]
        public void ExamineePanelsShowTheExaminee()
        {
            ExamineeInfoShow show = new ExamineeInfoShow();
            show.examineeInfoShowImpl.SetExamineeInfo(Examinee("1", "张三", "会计", ExamineeListToDataTable.Examing));
            show.examineeInfoShowImpl.SetAnswerRate("60%");
            Assert.Equal("报考科目:基础知识", show.LblSubject.Text);
            Assert.Equal("答题进度:60%", show.LblAnswerRate.Text);

            AnsweringExamineeInfo answering = new AnsweringExamineeInfo();
            answering.CurrentExamineeInfo = Examinee("2", "欧阳明月光", "会计", ExamineeListToDataTable.Examing);
            // The five-character name is expected to be cut to its first four characters followed
            // by "..".
            Assert.Equal("   姓名:欧阳明月..", answering.NameLabel.Text);
        }

        [Fact]
        public void RoomTreeAndRoomListReadTheExamPlace()
        {
            RoomListUI rooms = new RoomListUI();
            rooms.CreateRoomTree();
            TreeNode place = rooms.tvRoomTree.Nodes[0];
            Assert.Equal("南宁考点", place.Text);
            // Room 103 has held no round, and room 101 only its first.
            Assert.Equal(2, place.Nodes.Count);
            Assert.Equal("试室： 第一试室", place.Nodes[0].Text);
            Assert.Single(place.Nodes[0].Nodes);
            // Refreshing rebuilds the tree rather than appending to it, so there is still one root
            // node.
            rooms.RefreshUI();
            Assert.Single(rooms.tvRoomTree.Nodes);

            Form form = new Form();
            RoomDropListUC drop = new RoomDropListUC();
            form.Controls.Add(drop);
            form.Show();
            // The drop-down is expected to list three rooms, including the one with no round shown
            // in the tree, with room 101 selected first.
            Assert.Equal(3, drop.boxRoomList.Items.Count);
            Assert.Equal("101", drop.boxRoomList.SelectedValue);
            form.Close();
        }

        /// <summary>
        /// OnMouseDown and OnMouseUp are protected on Control, so they are reached by reflection.
        /// Invoking them dispatches to the grid's overrides with a press at the cell's centre, and
        /// no window message is involved.
        /// </summary>
        private static void Click(DataGrid grid, int row, int column)
        {
            Rectangle cell = grid.GetCellBounds(row, column);
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { e });
        }

        /// <summary>
        /// Builds a one-row table from comma-separated lists. A trailing comma in the row leaves
        /// the last field, the delete column, as an empty string, so the field count matches the
        /// column count.
        /// </summary>
        private static DataTable Table(string columns, string row)
        {
            DataTable table = new DataTable("T");
            foreach (string column in columns.Split(','))
                table.Columns.Add(column);
            table.Rows.Add(row.Split(','));
            return table;
        }

        [Fact]
        public void DeleteButtonsOfSubjectAndViolateListsRaiseTheirRow()
        {
            Form form = new Form();
            form.ClientSize = new Size(640, 300);
            SubjectList subjects = new SubjectList();
            subjects.Size = new Size(620, 120);
            subjects.SubjectListDataSource = Table("报考专业编码,报考级别,报考专业,报考科目编码,报考科目,座位号,考试场次,考试时间,删除",
                "01,初级,会计,011,会计基础,01,1,09:00,");
            ViolateInfoList violates = new ViolateInfoList();
            violates.Location = new Point(0, 130);
            violates.Size = new Size(620, 120);
            violates.ViolateListDataSource = Table("编号,违纪类型,是否收卷,违纪时间,违纪内容,删除", "1,夹带,否,09:35,携带资料,");
            form.Controls.Add(subjects);
            form.Controls.Add(violates);
            ArrayList deleted = new ArrayList();
            subjects.DeleteSubject += delegate(DataRow row) { deleted.Add(row["报考科目"]); };
            violates.DeleteViolate += delegate(DataRow row) { deleted.Add(row["违纪类型"]); };
            form.Show();
            Application.DoEvents();

            // Columns 8 and 5 are the zero-based positions of the "删除" column in each table, so
            // each click should raise that list's delete event for row 0.
            Click(Find<DataGrid>(subjects), 0, 8);
            Click(Find<DataGrid>(violates), 0, 5);
            Assert.Equal(new object[] { "会计基础", "夹带" }, deleted.ToArray());
            form.Close();
        }

        [Fact]
        public void ClockCountsDownAndReportsEachWholeMinute()
        {
            SevenSegmentClock clock = new SevenSegmentClock();
            // Sub mode counts down from 1:01. Two ticks give 0:59, and 59 more reach 0:00, so 61
            // ticks cover the whole time.
            clock.ClockStyle = AddorSubStyle.Sub;
            clock.ToatlMinutes = 1;
            clock.ToatlSecond = 1;
            clock.Timer = new System.Windows.Forms.Timer();
            clock.Timer.Enabled = true;
            ArrayList minutes = new ArrayList();
            // A minute and second pair is recorded for every event, so the expected list checks
            // that events fire only on whole minutes: 1:00 on the first tick and 0:00 on the last.
            clock.ExamTimeEvent += delegate(int minute, int second) { minutes.Add(minute + ":" + second); };
            MethodInfo tick = typeof(SevenSegmentClock).GetMethod("TimerOnTick", BindingFlags.NonPublic | BindingFlags.Instance);

            tick.Invoke(clock, new object[] { null, EventArgs.Empty });
            tick.Invoke(clock, new object[] { null, EventArgs.Empty });
            Assert.Equal("0:59", clock.ToatlMinutes + ":" + clock.ToatlSecond);
            for (int i = 0; i < 59; i++)
                tick.Invoke(clock, new object[] { null, EventArgs.Empty });
            Assert.Equal(new object[] { "1:0", "0:0" }, minutes.ToArray());
            // Reaching zero is expected to disable the timer. Stop followed by Start must enable
            // it again.
            Assert.False(clock.Timer.Enabled);
            clock.Stop();
            clock.Start();
            Assert.True(clock.Timer.Enabled);

            // Draws the face into a bitmap and counts pixels on row 15 that match ClockColor
            // exactly. More than ten lit pixels shows that segments were drawn in that colour.
            Bitmap face = clock.DrawClock(new Rectangle(0, 0, 200, 60));
            int lit = 0;
            for (int x = 0; x < face.Width; x++)
                if (face.GetPixel(x, 15).ToArgb() == clock.ClockColor.ToArgb())
                    lit++;
            Assert.True(clock.ClockStringWidth > 100);
            Assert.True(lit > 10);
        }

        [Fact]
        public void ClockCountsUpByWholeMinutesAndStopsWithNoTimeLeft()
        {
            SevenSegmentClock clock = new SevenSegmentClock();
            // With no style set, the clock counts up. Sixty ticks from 0:00 are expected to give
            // 1:00 in InitMinute and InitSecond.
            clock.ToatlMinutes = 2;
            clock.Timer = new System.Windows.Forms.Timer();
            MethodInfo tick = typeof(SevenSegmentClock).GetMethod("TimerOnTick", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 60; i++)
                tick.Invoke(clock, new object[] { null, EventArgs.Empty });
            Assert.Equal("1:0", clock.InitMinute + ":" + clock.InitSecond);

            // With zero total minutes, the first tick after Start is expected to turn the timer
            // off.
            clock.ToatlMinutes = 0;
            clock.Start();
            tick.Invoke(clock, new object[] { null, EventArgs.Empty });
            Assert.False(clock.Timer.Enabled);
        }

        [Fact]
        public void CheckTreeLinksChecksAndReturnsTheCheckedRows()
        {
            DataTable table = new DataTable();
            foreach (string column in new string[] { "id", "parentId", "name", "selected" })
                table.Columns.Add(column);
            table.Rows.Add(new object[] { "1", "0", "计算机应用", "" });
            table.Rows.Add(new object[] { "11", "1", "基础知识", "true" });
            table.Rows.Add(new object[] { "12", "1", "操作", "" });
            // Rows with parent "0" hang under the single root node named by the constructor. So
            // Nodes[0].Nodes[0] is "计算机应用", and its children are "基础知识" (initially selected) and
            // "操作".
            TreeViewEx tree = new TreeViewEx("考试专业");
            tree.CheckBoxes = true;
            tree.IfSelectedChange = true;
            tree.DataSource = table;
            tree.CreateCheckTree();
            Assert.Single(tree.Nodes);
            // Only the row marked "true" starts checked, so one row is returned.
            Assert.Equal(1, tree.GetSelectedValues().Rows.Count);

            // With IfSelectedChange on, checking the second child makes both children checked, and
            // the parent is expected to become checked too. That gives three rows, with the parent
            // first.
            tree.Nodes[0].Nodes[0].Nodes[1].Checked = true;
            DataTable checkedRows = tree.GetSelectedValues();
            Assert.Equal(new object[] { "计算机应用", "基础知识", "操作" },
                new object[] { checkedRows.Rows[0]["name"], checkedRows.Rows[1]["name"], checkedRows.Rows[2]["name"] });

            // Unchecking the parent is expected to uncheck both children, leaving no selected
            // rows.
            tree.Nodes[0].Nodes[0].Checked = false;
            Assert.Equal(0, tree.GetSelectedValues().Rows.Count);
        }
    }
}
