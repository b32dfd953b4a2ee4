/*
 * Keeps the signed-in user's session data in one process-wide instance, loaded lazily from the
 * server, and prepares the local databases at login. Instance fetches the user through UserManager
 * on first use and throws if that fails. Login then copies name, sid and status into
 * ApplicationConfig, creates missing database files from DDL, and runs migrations. UserStatus
 * holds the status codes; SELLER_AUTOSEND, SELLER_FREEZE and CANNOT_PUB are the single bits 2, 4
 * and 8.
 */
using System;

using log4net;
using GalveVan.Lib.Util;
using GalveVan.Lib.DB;
using GalveVan.Config;
using GalveVan.Logic.DbMigration;
using System.IO;
using System.Reflection;


namespace GalveVan.Logic.User
{
    public class UserStatus
    {
        public const int INIT_FATAL = -1;
        public const int NOT_SELLER = 0;                 //!< 非店主卖家
        public const int SELLER = 1;                         //!< 店主卖家 

        public const int SELLER_AUTOSEND = 2;         //!< 委托送货卖家
        public const int SELLER_FREEZE = 1 << 2;    //!< 卖家冻结
        public const int CANNOT_PUB = 1 << 3;         //!< 卖家的平台责任超限，不能发布商品到平台
    }
    public class User
    {
        /// <summary>
        /// Stays null until a fetch succeeds, so after a failed fetch the next access to Instance
        /// tries the server again.
        /// </summary>
        private static User user = null;
        private static ILog log = LogManager.GetLogger("GalveVan.Logic.User");

        //登一状态
        //!< UI中能看见的状态
        private string name;
        //<!会话id
        private string sid;
        //!< 用户状态
        private int status;

        private int xbBalance;

        private int xbStatus;

        //店铺类型
        private string shopTypeId;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Sid
        {
            get { return sid; }
            set { sid = value; }
        }

        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        public int XbBalance
        {
            get
            {
                return xbBalance;
            }
            set
            {
                xbBalance = value;
            }
        }

        public int XbStatus
        {
            get
            {
                return xbStatus;
            }
            set
            {
                xbStatus = value;
            }
        }

        public string ShopTypeId
        {
            get
            {
                return shopTypeId;
            }
            set
            {
                shopTypeId = value;
            }
        }

        public static User Instance
        {
            get
            {
                // In a property getter, GetCurrentMethod().Name is "get_Instance", which is the
                // name that appears in the log line.
                if (user == null)
                {
                    user = UserManager.GetUserFromServer();
                    if (user == null)
                    {
                        log.ErrorFormat(MethodBase.GetCurrentMethod().Name +" : UserManager.GetUserFromServer() Fail!");
                        throw new Exception("从服务器取得用户信息失败，请稍候重试！");
                    }
                }
                return user;
            }

        }

        /// <summary>
        /// The first run creates the user database (and the global one while its file is missing),
        /// then migrations run on every login. Any failure sets and returns INIT_FATAL. Otherwise
        /// the server status is returned unchanged.
        /// </summary>
        public int Login()
        {
            // Copies this instance's fields, so Name, Sid and Status must be set before Login is
            // called.
            ApplicationConfig.SetUserInfo(name, sid, status);

            // The global database is created alongside, the first time it is missing.
            if (!File.Exists(ApplicationConfig.PATH_DB_GLOBAL) && CreateGlobalDB() == -1)
            {
                log.FatalFormat("CreateGlobalDB() Failed!");
                status = UserStatus.INIT_FATAL;
                return status;
            }
            // A missing user database file marks the first run, and only then is the user DDL
            // executed.
            if (IsFirstTime())
            {
                // Only -1 from ExcuteNonQuery counts as failure; any other return counts as
                // success, here and in CreateGlobalDB.
                if (CreateUserDB() == -1)
                {
                    log.FatalFormat("CreateUserDB() Failed!");
                    status = UserStatus.INIT_FATAL;
                    return status;
                }
            }
            // Runs after the creation steps, so a database created just now goes through the
            // upgrade as well.
            bool upgradeResult = DbMigrationManagerHelper.U_Instance.Upgrade();
            if (!upgradeResult)
            {
                log.FatalFormat("DbMigrationManagerHelper.U_Instance.Upgrade(); Failed!");
                status = UserStatus.INIT_FATAL;
            }

            return status;
        }

        private bool IsFirstTime()
        {
            return !File.Exists(GalveVan.Config.ApplicationConfig.PATH_DB_USER);
        }

        private int CreateUserDB()
        {
            log.DebugFormat("CreateUserDB...");
            return DatabaseHelper.U_Instance.ExcuteNonQuery(db_ddl.user_ddl);               
        }

        private int CreateGlobalDB()
        {
            log.DebugFormat("CreateGlobalDB...");
            return DatabaseHelper.G_Instance.ExcuteNonQuery(db_ddl.global_ddl);
        }

        public void Logoff()
        {

        }


        /// <summary>
        /// Gives, for example, "User Name:a   Sid:b  Status:1".
        /// </summary>
        public override string ToString()
        {
            return String.Format("User Name:{0}   Sid:{1}  Status:{2}", Name, Sid, Status);
        }
    }
}
