// Example: the Melroro.Cbtpa screens and controls with the sample exam data (CbtpaData beside the program).
//   mono CbtpaExample.exe [0-3|send|show]
// A number picks the tab shown first; "send" opens frmSelectedRoom, sending "开始考试" to the checked
// examinees at ExamMachineAddress (App.config; stubs/ExamMachine answers there); "show" opens
// ExamineeInfoShowForm for the first examinee. The buttons under the grid open the same two screens.
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Melroro.Cbtpa.CE.Core;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.UI;
using Melroro.Cbtpa.UI.ControlUI;

namespace CbtpaExample
{
    class Program : Form
    {
        private ExamineeListToDataTable examinees = new ExamineeListToDataTable();
        private Melroro.Cbtpa.UI.ControlUI.ExamineeInfo grid = new Melroro.Cbtpa.UI.ControlUI.ExamineeInfo();
        private IExamineeInfo first;

        [STAThread]
        static void Main(string[] args)
        {
            // With no argument, tab 0 is shown first.
            Application.Run(new Program(args.Length > 0 ? args[0] : "0"));
        }

        Program(string start)
        {
            Text = "Melroro.Cbtpa 示例";
            ClientSize = new Size(960, 680);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);

            // 试室监考: the room counters listen to the list before the examinees arrive.
            ExamRoomInfoH room = new ExamRoomInfoH();
            room.Dock = DockStyle.Top;
            room.Title.Text = "第一试室 第一场";
            ExamRoomNums nums = new ExamRoomNums();
            // Both counts equal names.Length; SetExamState below moves three of the four.
            nums.AllNum = 4;
            nums.NotLogin = 4;
            room.ExamRoomImpl.SetExamRoomNums(nums);
            room.ExamRoomImpl.SetExamineeListToTable(examinees);
            string ip = ConfigurationManager.AppSettings["ExamMachineAddress"];
            string[] names = { "张三", "李四", "王小五", "欧阳明月" };
            string[] specialities = { "计算机应用", "计算机应用", "会计", "会计" };
            for (int i = 0; i < names.Length; i++)
            {
                Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo examinee = new Melroro.Cbtpa.Common.XmlImpl.ExamineeInfo();
                // This gives IDs 4501001001 to 4501001004. The SetExamState calls below name them
                // literally, so changing the prefix or the numbering breaks those calls.
                examinee.ExamineeID = "450100100" + (i + 1);
                examinee.Name = names[i];
                examinee.Sex = i % 2 == 0 ? "男" : "女";
                examinee.Card = "身份证";
                // This keeps 18 characters only while there are fewer than ten examinees.
                examinee.CardID = "45010019900101001" + i;
                examinee.Photo = "sample.png";
                examinee.PaperInfo = new PaperInfo();
                examinee.PaperInfo.SpecialityName = specialities[i];
                examinee.PaperInfo.Level = "初级";
                examinee.PaperInfo.SubjectName = "基础知识";
                examinee.RoomID = "101";
                examinee.RoomName = "第一试室";
                examinee.RoundID = "1";
                examinee.Corporation = "南宁市第一中学";
                examinee.SeatID = "0" + (i + 1);
                // Every examinee gets the same address; it is null if App.config lacks the key.
                examinee.IPAdress = ip;
                examinees.AddExaminee(examinee);
                // The first examinee added feeds the 考生信息 panels and ShowClick.
                if (first == null)
                    first = examinee;
            }
            examinees.SetExamState("4501001001", ExamineeListToDataTable.Examing);
            examinees.SetExamState("4501001002", ExamineeListToDataTable.HandIn);
            examinees.SetExamState("4501001003", ExamineeListToDataTable.Login);
            grid.RoomID = "101";
            grid.RoundID = "1";
            grid.Dock = DockStyle.Fill;
            grid.DataSource = examinees.Table;
            // Checked after binding: Mono's grid resets the first row's check box when it binds.
            for (int i = 0; i < 3; i++)
                examinees.Table.Rows[i]["选择"] = true;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 32;
            AddButton(buttons, "发送指令", new EventHandler(SendClick));
            AddButton(buttons, "考生信息", new EventHandler(ShowClick));
            // The grid must stay first, because AddPage docks the first control to Fill.
            AddPage(tabs, "试室监考", new Control[] { grid, room, buttons });

            // 考生信息: the three examinee panels.
            ExamineeInfoShow show = new ExamineeInfoShow();
            show.examineeInfoShowImpl.SetExamineeInfo(first);
            show.examineeInfoShowImpl.SetAnseredNum("30");
            show.examineeInfoShowImpl.SetLastNum("20");
            show.examineeInfoShowImpl.SetAnswerRate("60%");
            show.examineeInfoShowImpl.SetViolate("无");
            show.examineeInfoShowImpl.SetUnusual("无");
            ExamineeInfoShowOnClient onClient = new ExamineeInfoShowOnClient();
            onClient.eifs.SetExamineeInfo(first);
            AnsweringExamineeInfo answering = new AnsweringExamineeInfo();
            answering.SetDisplay(first);
            AddPage(tabs, "考生信息", new Control[] { Flow(new Control[] { show, onClient, answering }) });

            // 试室: the room tree, the room list and a checked tree of subjects.
            RoomListUI roomList = new RoomListUI(true);
            roomList.Size = new Size(260, 300);
            RoomDropListUC roomDrop = new RoomDropListUC();
            TreeViewEx subjectTree = new TreeViewEx();
            subjectTree.Size = new Size(260, 300);
            subjectTree.CheckBoxes = true;
            subjectTree.IfSelectedChange = true;
            subjectTree.RootName = "考试专业";
            // A trailing comma yields an empty last field. A value containing a comma would add a
            // field, and Rows.Add throws when given more values than there are columns.
            subjectTree.DataSource = Table("id,parentId,name,selected", new string[] {
                "1,0,计算机应用,", "11,1,基础知识,true", "12,1,操作,", "2,0,会计,", "21,2,会计基础," });
            subjectTree.CreateCheckTree();
            subjectTree.ExpandAll();
            AddPage(tabs, "试室", new Control[] { Flow(new Control[] { roomList, roomDrop, subjectTree }) });

            // 科目与违纪: two lists with delete buttons, a column showing state codes as coloured text,
            // and the clock counting down 90 minutes.
            SubjectList subjects = new SubjectList();
            subjects.Size = new Size(620, 110);
            subjects.SubjectListDataSource = Table("报考专业编码,报考级别,报考专业,报考科目编码,报考科目,座位号,考试场次,考试时间,删除",
                new string[] { "01,初级,计算机应用,011,基础知识,01,1,09:00-10:30,", "02,初级,会计,021,会计基础,03,2,14:00-15:30," });
            ViolateInfoList violates = new ViolateInfoList();
            violates.Size = new Size(620, 90);
            violates.ViolateListDataSource = Table("编号,违纪类型,是否收卷,违纪时间,违纪内容,删除",
                new string[] { "1,夹带,否,09:35,携带资料,"});
            DataGrid states = new DataGrid();
            states.Size = new Size(300, 110);
            states.DataSource = Table("准考证号,当前状态", new string[] { "4501001001,2", "4501001002,3", "4501001004,0" });
            DataGridTableStyle style = new DataGridTableStyle();
            // Must equal the name Table gives its DataTable; otherwise the grid ignores this style
            // and shows its default columns.
            style.MappingName = "Sample";
            ArrayList codes = new ArrayList();
            // The codes match the 当前状态 values in the rows above. ImageName carries a colour name
            // here.
            codes.Add(Code("0", "未登录", "black"));
            codes.Add(Code("2", "考试中", "blue"));
            codes.Add(Code("3", "已交卷", "red"));
            DataGridTextBoxColumnEx stateColumn = new DataGridTextBoxColumnEx(codes, true, null);
            stateColumn.MappingName = "当前状态";
            stateColumn.HeaderText = "当前状态";
            DataGridTextBoxColumn idColumn = new DataGridTextBoxColumn();
            idColumn.MappingName = "准考证号";
            idColumn.HeaderText = "准考证号";
            // The columns appear in the order they are added.
            style.GridColumnStyles.Add(idColumn);
            style.GridColumnStyles.Add(stateColumn);
            states.TableStyles.Add(style);
            SevenSegmentClock clock = new SevenSegmentClock();
            clock.Size = new Size(300, 64);
            clock.ClockStyle = AddorSubStyle.Sub;
            clock.ToatlMinutes = 90;
            clock.ToatlSecond = 0;
            clock.Start();
            AddPage(tabs, "科目与违纪", new Control[] { Flow(new Control[] { subjects, violates, states, clock }) });

            // Hooked to Shown so the dialog opens over the visible main window and has it as
            // owner.
            if (start == "send")
                Shown += new EventHandler(SendClick);
            else if (start == "show")
                Shown += new EventHandler(ShowClick);
            else
                tabs.SelectedIndex = int.Parse(start);
        }

        private void SendClick(object sender, EventArgs e)
        {
            frmSelectedRoom form = new frmSelectedRoom("发送指令");
            form.SendList = new ArrayList(grid.GetSelectedExamineeList());
            form.SendNetMessage = new NetMessage("开始考试");
            form.LblMes.Text = "向选中考生的考试机发送: 开始考试";
            form.ShowDialog(this);
        }

        private void ShowClick(object sender, EventArgs e)
        {
            new ExamineeInfoShowForm(first).ShowDialog(this);
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Width = 90;
            button.Click += click;
            parent.Controls.Add(button);
        }

        // The first control fills the page; the others dock as they are set.
        private static void AddPage(TabControl tabs, string text, Control[] controls)
        {
            TabPage page = new TabPage(text);
            // Docking is laid out from the last control added back to the first. The Fill control
            // at index 0 therefore gets only the space left by the Top and Bottom controls.
            controls[0].Dock = DockStyle.Fill;
            page.Controls.AddRange(controls);
            tabs.TabPages.Add(page);
        }

        private static FlowLayoutPanel Flow(Control[] controls)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoScroll = true;
            panel.Controls.AddRange(controls);
            return panel;
        }

        // A table named Sample from comma-separated columns and rows.
        private static DataTable Table(string columns, string[] rows)
        {
            // The name must stay Sample, which DataGridTableStyle.MappingName matches.
            DataTable table = new DataTable("Sample");
            foreach (string column in columns.Split(','))
                table.Columns.Add(column);
            foreach (string row in rows)
                table.Rows.Add(row.Split(','));
            return table;
        }

        private static DisplayData Code(string id, string name, string colour)
        {
            DisplayData data = new DisplayData();
            data.CodeId = id;
            data.CodeName = name;
            data.ImageName = colour;
            return data;
        }
    }
}
