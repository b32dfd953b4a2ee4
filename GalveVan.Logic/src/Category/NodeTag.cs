using GalveVan.Logic.Items;

namespace GalveVan.Logic.Category
{
    /// <summary>
    /// The Tag of a category tree node: the category's lcid, di and type, and which kind of
    /// tree branch (CateLogType) it sits in.
    /// </summary>
    public class NodeTag
    {
        private int lcid;
        private string di;
        private int type;
        private CateLogType detailType;

        public NodeTag(int lcid, string di, int type, CateLogType detailType)
        {
            this.lcid = lcid;
            this.di = di;
            this.type = type;
            this.detailType = detailType;
        }

        public int LCID
        {
            get { return lcid; }
        }

        public string Di
        {
            get { return di; }
        }

        public int Type
        {
            get { return type; }
        }

        public CateLogType DetailType
        {
            get { return detailType; }
        }
    }
}
