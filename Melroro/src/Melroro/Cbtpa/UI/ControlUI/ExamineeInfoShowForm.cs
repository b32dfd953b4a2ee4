/*
 * Shows one examinee's details in a fixed dialog centred on the screen. The constructor builds the
 * controls and then stores the examinee. The data is only passed to the embedded client control
 * when the form loads. The close button ends the dialog.
 */
#region

using System.Windows.Forms;
using Melroro.Cbtpa.Common;

#endregion

namespace Melroro.Cbtpa.UI.ControlUI
{

#region : 类ExamineeInfoShowForm :

public class ExamineeInfoShowForm:Form
{
    private Panel                          panel1;
    private ExamineeInfoShowOnClient       examineeInfoShowOnClient1;
    private Button                         button1;
    private IExamineeInfo                  currentExaminee=null;

    public ExamineeInfoShowForm(IExamineeInfo examine)
	{
        InitializeComponent();
        // This line only keeps the reference, because the child control shows nothing until the
        // Load handler hands it this value.
        currentExaminee=examine;
	}

    #region 释放资源
    /// <summary>
    /// 释放资源
    /// </summary>
    protected override void Dispose(bool disposing)
	{
        if(disposing==true)
		{
            if(components!=null)
                components.Dispose();
		}
        base.Dispose(disposing);
	}

	private System.ComponentModel.Container components=null;
    #endregion

    #region Windows 窗体设计器生成的代码

    /// <summary>
    /// 不要用代码编辑器修改这个函数的内容
    /// </summary>
    private void InitializeComponent()
	{
        panel1=new Panel();
        button1=new Button();
        examineeInfoShowOnClient1=new ExamineeInfoShowOnClient();
  
        panel1.SuspendLayout();
        SuspendLayout();

        panel1.Controls.Add(button1);
        panel1.Controls.Add(examineeInfoShowOnClient1);
        panel1.Dock=DockStyle.Fill;

        panel1.Location=new System.Drawing.Point(0,0);
        panel1.Name="panel1";
        panel1.Size=new System.Drawing.Size(434,423);
        panel1.TabIndex=0;

        button1.Location=new System.Drawing.Point(320,384);
        button1.Name="button1";
        button1.Size=new System.Drawing.Size(75,26);
        button1.TabIndex=2;
        button1.Text="关闭(&X)";
        button1.Click+=new System.EventHandler(this.button1_Click);

        examineeInfoShowOnClient1.Dock=DockStyle.Fill;

        examineeInfoShowOnClient1.Location=new System.Drawing.Point(0,0);
        examineeInfoShowOnClient1.Name="examineeInfoShowOnClient1";
        examineeInfoShowOnClient1.Size=new System.Drawing.Size(434,423);
        examineeInfoShowOnClient1.TabIndex=1;
  
        AutoScaleBaseSize=new System.Drawing.Size(6,14);
        ClientSize=new System.Drawing.Size(434,423);

        Controls.Add(panel1);
        FormBorderStyle=FormBorderStyle.FixedDialog;
        MaximizeBox=false;
        MinimizeBox=false;
        Name="ExamineeInfoShowForm";
        StartPosition=System.Windows.Forms.FormStartPosition.CenterScreen;
        Text="考生信息";
        Load+=new System.EventHandler(this.ExamineeInfoShowForm_Load);
  
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }
    #endregion
  
    #region 关闭
    /// <summary>
    /// 关闭
    /// </summary>
    private void button1_Click(object sender, System.EventArgs e)
	{
        Close();
	}
    #endregion

    #region 设置信息
    /// <summary>
    /// 设置信息
    /// </summary>
    private void ExamineeInfoShowForm_Load(object sender, System.EventArgs e)
	{
        // This runs on Load, after the constructor has finished, so both the child control and the
        // stored examinee already exist.
        examineeInfoShowOnClient1.examineeInfoShowImpl.SetExamineeInfo(currentExaminee);
	}
    #endregion

}
#endregion
}
