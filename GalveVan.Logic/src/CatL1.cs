/*
 * CatL1 is a top-level category. It adds to the CatL2 fields a has_child flag held as a string and
 * a list of CatL2 children, which starts empty.
 */
using System.Collections.Generic;

public class CatL1:CatL2
{
   
    private string m_has_child;

    public string has_child
    {
        get
        {
            return m_has_child;
        }
        set
        {
            m_has_child = value;
        }
    }
    private List<CatL2> m_category_child_list = new List<CatL2>();

    public List<CatL2> category_child_list
    {
        get
        {
            return m_category_child_list;
        }
        set
        {
            m_category_child_list = value;
        }
    }
   
}
