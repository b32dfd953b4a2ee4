/*
 * Holds fixed Chinese user-facing texts: success notices for commodity and category changes, a
 * generic failure notice, and prompts confirming whether to abort a running operation.
 */
namespace GalveVan.UI
{
    /// <summary>
    /// Being const, these values are copied into code in other assemblies that uses them, so
    /// changing a text needs those assemblies rebuilt.
    /// </summary>
    public class Const
    {
        public const string AddCommoditySuccessMessage = "新增商品成功！";
        public const string DeleteCommoditySuccessMessage = "删除商品成功！";
        public const string UpdateCommoditySuccessMessage = "更新商品成功！";
        public const string AddClassSuccessMessage = "新增类别成功！";
        public const string DeleteClassSuccessMessage = "删除类别成功！";
        public const string SaveClassSuccessMessage = "更新类别成功！";
        public const string OperationErrorMessage = "操作失败！";
        public const string ABORTOPERATION = "操作正在进行, 你确定要终止操作吗?";

        /// <summary>
        /// Unlike the generic prompt above, each sync prompt warns that the named sync is critical
        /// and should not be forcibly stopped.
        /// </summary>
        public const string ABORTCLASSSYNCOPERATION = "同步类目正在进行, 该操作为关键性操作，不建议强行终止，你确定要终止操作吗?";

        public const string ABORTATTRSYNCOPERATION = "同步属性正在进行, 该操作为关键性操作，不建议强行终止，你确定要终止操作吗?";

        public const string ABORTXBSYNCOPERATION = "同步消保正在进行, 该操作为关键性操作，不建议强行终止，你确定要终止操作吗?";

        public const string ABORTKEYATTSYNCOPEARTION = "同步标准属性正在进行，该操作为关键性操作，不建议强行终止，你确定要终止操作吗？";

        public const string ABORTSUBATTSYNCOPERATION = "同步子属性正在进行，该操作为关键性操作，不建议强行终止，你确定要终止操作吗？";
    }
}
