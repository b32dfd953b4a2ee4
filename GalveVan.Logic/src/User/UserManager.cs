/*
 * Fetches the current user's privileges as JSON over HTTP and copies them into a User. When no
 * response object comes back, it logs the last server error at debug level and returns null.
 */
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;
using log4net;

namespace GalveVan.Logic.User
{
    public class UserManager
    {
        private static readonly ILog log = LogManager.GetLogger("GalveVan.Logic.User.UserManager");

        public static User GetUserFromServer()
        {
            // With an empty argument array, Format returns the text unchanged, because it has no
            // placeholders.
            string url = string.Format("http://shop.example/assis/0/privileges", new object[0]);

            UserJson userJson = HttpHelper.Instance.GetRequest<UserJson>(url);
            if (userJson == null)
            {
                log.DebugFormat("userJson == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }

            return GetUser(userJson);
        }

        /// <summary>
        /// Copies six JSON fields, renamed one to one, and leaves every other User member at its
        /// default.
        /// </summary>
        private static User GetUser(UserJson userJson)
        {
            User user = new User();
            user.Name = userJson.name;
            user.Sid = userJson.sid;
            user.Status = userJson.status;
            user.XbBalance = userJson.xb_balance;
            user.XbStatus = userJson.xb_status;
            user.ShopTypeId = userJson.shop_type_id;
            
            return user;
        }

    }
}
