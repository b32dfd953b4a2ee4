/*
 * Data holder for the user record from the server, mirroring the User fields under snake-case
 * names: name, sid, status, xb_balance, xb_status and shop_type_id. Each is a plain get/set over a
 * private field with no checks. Unset numeric fields read 0 and unset string fields read null.
 */
namespace GalveVan.Logic.User
{
    public class UserJson
    {
         private string m_name;

        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }
        private string m_sid;

        public string sid
        {
            get
            {
                return m_sid;
            }
            set
            {
                m_sid = value;
            }
        }
        private int m_status;

        public int status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        private int m_xb_balance;

        public int xb_balance
        {
            get
            {
                return m_xb_balance;
            }
            set
            {
                m_xb_balance = value;
            }
        }
        private int m_xb_status;

        public int xb_status
        {
            get
            {
                return m_xb_status;
            }
            set
            {
                m_xb_status = value;
            }
        }

        //店铺类型
        private string m_shop_type_id;

        public string shop_type_id
        {
            get
            {
                return m_shop_type_id;
            }
            set
            {
                m_shop_type_id = value;
            }
        }
    }
}
