/*
 * Gives a list of ShippingCostTemplate objects its own type name and adds no members.
 */
using System.Collections.Generic;
using GalveVan.Logic.Common;

namespace GalveVan.Logic.ScTemplate
{
    public class ShippingCostTemplateList : List<ShippingCostTemplate>
    {
        public ShippingCostTemplateList()
        {
        }
    }
}
