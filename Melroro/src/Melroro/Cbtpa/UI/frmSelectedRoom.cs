/*
 * Shows a dialog that sends one network message to each examinee in a list and reports each
 * address's result in a text box. The caller sets SendList, SendNetMessage, ClientEvent and
 * IsSendToExamConsole before showing the form. Its Load handler then starts Send on a background
 * thread. All control changes from that thread go through UpdateUI. OK stays disabled until every
 * send has returned, and clicking it closes the dialog with an OK result.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Melroro.Cbtpa.Common;
using Melroro.Cbtpa.CE;
using Melroro.Cbtpa.CE.Core;
namespace Melroro.Cbtpa.UI
{
    /// <summary>
    /// frmSelectedRoom 的摘要说明。
    /// </summary>
    public class frmSelectedRoom : System.Windows.Forms.Form
    {
        private System.Windows.Forms.RichTextBox rtextMessageTip;
        private System.Windows.Forms.Button btnOk;
        /// <summary>
        /// Sent unchanged to every examinee. Like sendList and clientEvent, it must be set before
        /// the form loads, because Send reads it from another thread.
        /// </summary>
        private NetMessage sendNetMessage;
        /// <summary>
        /// Send enumerates this directly and casts each item to IExamineeInfo.
        /// </summary>
        private ArrayList sendList;
        private Label lblMes;
        private ICommunicationEvent clientEvent;
        private System.ComponentModel.Container components = null;

        // 要不要发送到监考终端
        private bool isSendToExamConsole = false;

        /// <summary>
        /// 是不是发送到监考终端
        /// </summary>
        public bool IsSendToExamConsole
        {
            get{return this.isSendToExamConsole;}
            set{this.isSendToExamConsole = value;}
        }

        /// <summary>
        /// 发送的消息对象
        /// </summary>
        public NetMessage SendNetMessage
        {
            get{return this.sendNetMessage;}
            set{this.sendNetMessage=value;}
        }

        /// <summary>
        /// Read-only, so the caller can set the heading text. Nothing in this form writes to the
        /// label.
        /// </summary>
        public Label LblMes
        {
            get { return this.lblMes; }
        }

        /// <summary>
        /// 接收对象列表
        /// </summary>
        public ArrayList SendList
        {
            get{return this.sendList;}
            set{this.sendList= value;}
        }

        /// <summary>
        /// 客户端接口
        /// </summary>
        public ICommunicationEvent ClientEvent
        {
            get{return this.clientEvent;}
            set{this.clientEvent=value;}
        }

        /// <summary>
        /// Starts Send on a separate thread so Load returns and the dialog shows while the commands
        /// go out. It is a background thread, so it does not keep the program running once closed.
        /// </summary>
        private void ThreadSend()
        {
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Send));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs a change to the controls on the form's own thread, as Send runs on another one,
        /// and drops it once the dialog is disposed. The box is asked rather than the form: under
        /// Mono the form's own handle is still being made while its Load starts Send.
        /// </summary>
        private void UpdateUI(MethodInvoker update)
        {
            if (rtextMessageTip.IsDisposed)
                return;
            if (rtextMessageTip.InvokeRequired)
                rtextMessageTip.Invoke(update);
            else
                update();
        }

        /// <summary>
        /// 发送指令
        /// </summary>
        public void Send()
        {
            // Disabling OK here means the dialog cannot return OK while sends are still in
            // progress.
            UpdateUI(delegate
            {
                this.Cursor=System.Windows.Forms.Cursors.WaitCursor;
                this.btnOk.Enabled=false;
                this.rtextMessageTip.Text ="正在发送指令...";
            });
            //发送
            foreach(IExamineeInfo examinee in sendList)
            {
                // The flag is read again for each examinee, but every send in one run uses the
                // same transport unless the flag is changed mid-loop.
                if (!IsSendToExamConsole)
                {
                    // Any state other than Successful is reported as a failure.
                    if (LinkExamMachine.Send(examinee.IPAdress,this.sendNetMessage,this.clientEvent) == LinkNetWorkState.Successful)
                    {
                        // Each line is prepended, so the most recent examinee appears at the top.
                        // Invoke waits for the update to run, so the captured examinee is still
                        // the current one.
                        UpdateUI(delegate { rtextMessageTip.Text = examinee.IPAdress + " " + examinee.SeatID + " 成功\n" + rtextMessageTip.Text; });
                    }
                    else
                    {
                        UpdateUI(delegate { rtextMessageTip.Text = examinee.IPAdress + " " + examinee.SeatID + " 失败\n" + rtextMessageTip.Text; });
                    }
                }
                else
                {
                    if (LinkExamTool.Send(examinee.IPAdress, this.sendNetMessage, this.clientEvent) == LinkNetWorkState.Successful)
                    {
                        UpdateUI(delegate { rtextMessageTip.Text = examinee.IPAdress + " " + examinee.SeatID + " 成功\n" + rtextMessageTip.Text; });
                    }
                    else
                    {
                        UpdateUI(delegate { rtextMessageTip.Text = examinee.IPAdress + " " + examinee.SeatID + " 失败\n" + rtextMessageTip.Text; });
                    }
                }
            }

            // Runs after the last send, so "发送完毕" ends up above all the result lines. It also
            // restores the cursor and re-enables OK.
            UpdateUI(delegate
            {
                rtextMessageTip.Text ="发送完毕\n"+rtextMessageTip.Text;
                this.Cursor=Cursors.Default;
                this.btnOk.Enabled =true;
            });

        }

        /// <summary>
        /// The frmName argument replaces the caption that InitializeComponent sets.
        /// </summary>
        public frmSelectedRoom(string frmName)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            this.Text = frmName;
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer's component container is released here. The base class disposes
            // the controls.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

# region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.rtextMessageTip = new System.Windows.Forms.RichTextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.lblMes = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rtextMessageTip
            // 
            this.rtextMessageTip.Location = new System.Drawing.Point(16, 72);
            this.rtextMessageTip.Name = "rtextMessageTip";
            this.rtextMessageTip.Size = new System.Drawing.Size(432, 248);
            this.rtextMessageTip.TabIndex = 2;
            this.rtextMessageTip.Text = "";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(192, 352);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 24);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblMes
            // 
            this.lblMes.BackColor = System.Drawing.Color.BlanchedAlmond;
            this.lblMes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMes.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.lblMes.Location = new System.Drawing.Point(16, 16);
            this.lblMes.Name = "lblMes";
            this.lblMes.Size = new System.Drawing.Size(432, 40);
            this.lblMes.TabIndex = 3;
            this.lblMes.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmSelectedRoom
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(464, 398);
            this.Controls.Add(this.lblMes);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.rtextMessageTip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSelectedRoom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmSelectedRoom";
            this.Load += new System.EventHandler(this.frmSelectedRoom_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // When the form is shown with ShowDialog, setting DialogResult closes it and returns
            // OK to the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void frmSelectedRoom_Load(object sender, EventArgs e)
        {
            // Each load of a new instance sends the message once. Nothing here prevents a second
            // run on the same form.
            ThreadSend();
        }
    }
}
