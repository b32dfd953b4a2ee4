/*
 * Holds the shop's top-level categories as a CatL1 list, which starts empty.
 */
using System.Collections.Generic;

public class ShopCat
{

    List<CatL1> cats = new List<CatL1>();

    public List<CatL1> shopcats
    {
        get
        {
            return cats;
        }
        set
        {
            cats = value;
        }
    }

}
