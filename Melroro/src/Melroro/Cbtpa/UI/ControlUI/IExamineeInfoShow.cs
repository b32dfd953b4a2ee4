using System.Windows.Forms;

namespace Melroro.Cbtpa.UI.ControlUI
{
    /// <summary>
    /// 考试主界面准考证显示接口
    /// </summary>
    public interface IExamineeInfoShow
    {
        /// <summary>
        /// 考生姓名
        /// </summary>
        Label NameLabel { get; }

        /// <summary>
        /// 考生性别
        /// </summary>
        Label SexLabel { get; }

        /// <summary>
        /// 准考证号
        /// </summary>
        Label LblExamCard { get; }

        /// <summary>
        /// 证件类型
        /// </summary>
        Label CardTypeLabel { get; }

        /// <summary>
        /// 证件编码
        /// </summary>
        Label CardNumLabel { get; }

        /// <summary>
        /// 专业科目
        /// </summary>
        Label SpecialityLabel { get; }

        /// <summary>
        /// 级别
        /// </summary>
        Label SpecialityLevelLabel { get; }

        /// <summary>
        /// 工作单位
        /// </summary>
        Label WorkUnitLabel { get; }

        /// <summary>
        /// 形象照片
        /// </summary>
        PictureBox PhotoPictureBox { get; }

        /// <summary>
        /// 已作答点数
        /// </summary>
        Label LblAnsweredNum { get; }

        /// <summary>
        /// 剩余点数
        /// </summary>
        Label LblLastNum { get; }

        /// <summary>
        /// 作答百分比
        /// </summary>
        Label LblAnswerRate { get; }

        /// <summary>
        /// 违规扣分
        /// </summary>
        Label LblViolate { get; }

        /// <summary>
        /// 异常扣分
        /// </summary>
        Label LblUnusual { get; }

        /// <summary>
        /// 总体得分
        /// </summary>
        Label LblExamination { get; }

        /// <summary>
        /// 考场
        /// </summary>
        Label LblExaminationRoom { get; }

        /// <summary>
        /// 底部信息容器
        /// </summary>
        Panel BottomPanel { get; }

        /// <summary>
        /// 回合1/2
        /// </summary>
        Label LblRound { get; }

        /// <summary>
        /// 科目1/2
        /// </summary>
        Label LblSubject { get; }

        /// <summary>
        /// 准考证信息显示实现
        /// </summary>
        ExamineeInfoShowImpl examineeInfoShowImpl { get; set; }
    }
}
