using System.Collections;

namespace GalveVan.Config
{
    /// <summary>
    /// 分类树右键菜单的权限
    /// Keyed by a root's caption without its " [n/m]" count; the key plus "Child" serves the
    /// categories below that root, "NoPrivilege" every other node. Character i of a value drives
    /// menu item i: 搜索, 新建商品, 新建模板, 新建子分类, 删除分类, 清空回收站, 重命名分类, 下载,
    /// 上传, 批量编辑, 全部还原; 'O' shows and enables it, 'X' shows it disabled, 'N' hides it.
    /// </summary>
    public class PrivilegeConfig
    {
        public static Hashtable privilegeTable = new Hashtable();

        static PrivilegeConfig()
        {
            privilegeTable.Add("NoPrivilege", "NNNNNNNNNNN");
            privilegeTable.Add("线上商品", "ONNNNNNOONN");
            privilegeTable.Add("在售商品", "OONONNNOOON");
            privilegeTable.Add("在售商品Child", "OONOONOOOON");
            privilegeTable.Add("库存商品", "OONONNNOOON");
            privilegeTable.Add("库存商品Child", "OONOONOOOON");
            privilegeTable.Add("违规商品", "ONNNNNNOXON");
            privilegeTable.Add("上传失败的商品", "ONNNNNNNOON");
            privilegeTable.Add("搜索结果", "ONNNNNNNNON");
            privilegeTable.Add("本地商品", "OONONNNNOON");
            privilegeTable.Add("本地商品Child", "OONOONONOON");
            privilegeTable.Add("商品模板", "ONOONNNNOON");
            privilegeTable.Add("商品模板Child", "ONOOONONOON");
            privilegeTable.Add("回收站", "ONNNNONNONO");
        }
    }
}
