namespace GalveVan.Logic.Items
{
	/// <summary>
	/// A set of item search filters. Numeric bounds such as price and image count are kept as
	/// strings. Being a struct, it is copied on assignment, so changes to a copy do not reach the
	/// original.
	/// </summary>
	public struct StructItemSearch
	{
        public string key;
        public CateLogType[] type;
        public string[] categoryId;
        public string classesId;
        public string releasemethod; //宝贝新旧
        public string quality; //商品性
        public string invoice; //发票
        public string warranty; //保修
        public string minPrice;
        public string maxPrice;
        public string recommand; //推荐
        public string windowRecommand; //橱窗推荐
        public string status;
        public string imgCountFrom;
        public string imgCountTo;
    }
}
