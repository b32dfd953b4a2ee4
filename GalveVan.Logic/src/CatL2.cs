/// <summary>
/// Plain data holder for one category: an id, a name, an image id and a parent id, all strings.
/// Each is a get/set property over a private field with no checks, so each value starts null. CatL1
/// derives from it.
/// </summary>
public class CatL2
{
 
    private string m_category_id;

    public string category_id
    {
        get
        {
            return m_category_id;
        }
        set
        {
            m_category_id = value;
        }
    }
    private string m_category_name;

    public string category_name
    {
        get
        {
            return m_category_name;
        }
        set
        {
            m_category_name = value;
        }
    }
    private string m_category_img_id;

    public string category_img_id
    {
        get
        {
            return m_category_img_id;
        }
        set
        {
            m_category_img_id = value;
        }
    }
    private string m_category_pid;

    public string category_pid
    {
        get
        {
            return m_category_pid;
        }
        set
        {
            m_category_pid = value;
        }
    }
}
