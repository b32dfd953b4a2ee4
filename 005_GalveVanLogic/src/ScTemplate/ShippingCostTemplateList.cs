using System.Collections.Generic;
using GalveVan.Logic.Common;

namespace GalveVan.Logic.ScTemplate
{
    /// <summary>
    /// A named list type for shipping cost templates; it adds nothing to List.
    /// </summary>
    public class ShippingCostTemplateList : List<ShippingCostTemplate>
    {
        public ShippingCostTemplateList()
        {
        }
    }

    public class ShippingCostTemplate
    {
        private ID scid;
        private string name;
        private string status;

        public ID Scid
        {
            set { scid = value; }
            get { return scid; }
        }

        public string Name
        {
            set { name = value; }
            get { return name; }
        }

        public string Status
        {
            set { status = value; }
            get { return status; }
        }
    }
}
