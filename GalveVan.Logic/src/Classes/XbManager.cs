/*
 * Keeps the xb column of the local classes table in step with the server and reads it back for a
 * class. UpdatetXbLabelFromServer sends the locally stored version, turns the reply into an
 * XbLabel map, and hands it to UpdateXbStatus. UpdateXbStatus rewrites every class's xb in one
 * transaction and stores the reply's md5 in the picid '00' row. GetLocalXbVersion reads that row
 * on the next call, so it is the version sent. GetXbOption combines the current user's XbStatus
 * with a class's stored xb as a bit mask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using GalveVan.Lib.DB;
using GalveVan.Lib.Util;
using GalveVan.Lib.Http;
using GalveVan.Logic.User;
using log4net;

namespace GalveVan.Logic.Classes
{
    public class XbManager
    {
        private static readonly ILog log = LogManager.GetLogger("GalveVan.Logic.Classes.XbManager");
        public static void UpdatetXbLabelFromServer(System.ComponentModel.BackgroundWorker reporter)
        {
            // Either the md5 saved by the last successful update or "0" when none is stored yet.
            string localVersion = GetLocalXbVersion();
            string url = string.Format("http://assistant.example/assis/0/xb/?version={0}", localVersion);
            XbLabelJsonAdapter xbJsonAdapter = HttpHelper.Instance.GetRequest<XbLabelJsonAdapter>(url);
            // A null reply is not always a failure: when Utils.LastSrvErr is "update2date" the
            // local data is already current, so it is logged at debug level and nothing is
            // written.
            if (xbJsonAdapter == null)
            {
                if (Utils.LastSrvErr == "update2date")
                {
                    log.DebugFormat("Xb_file up2date!");
                }
                else
                {
                    log.ErrorFormat("xbJsonAdapter == null  Err:{0}", Utils.LastSrvErr);
                }
                return;
            }
            XbLabel srvXbLabel = GetXbLabel(xbJsonAdapter);
            UpdateXbStatus(reporter, srvXbLabel);
        }

        /// <summary>
        /// Returns 0 when the user's XbStatus is 0 or the class has no level-one class ID;
        /// otherwise it ANDs a mask with the class's own xb.
        /// </summary>
        public static int GetXbOption(string icid)
        {
            if (User.User.Instance.XbStatus == 0)
            {
                return 0;
            }
            // The default mask of 1 applies when the class's level-one ID differs from the user's
            // shop type.
            int xbOption = 1;

            if (null == ClassesManager.GetL1ClassID(new GalveVan.Logic.Common.ID(icid)))
            {
                return 0;
            }

            // Example: with XbStatus 3 and a class whose xb is 2, a matching shop type gives 3 & 2
            // = 2. A different shop type keeps the mask at 1 and gives 1 & 2 = 0.
            if (User.User.Instance.ShopTypeId == ClassesManager.GetL1ClassID
                    (new GalveVan.Logic.Common.ID(icid)).Value)
            {
                xbOption = User.User.Instance.XbStatus;
            }

            Classes c = new Classes(icid, 0u);
            c.LoadBasic();
            return (xbOption & c.xb);
        }

        /// <summary>
        /// Builds the icid-to-xb map from entries like "abc_3", which maps "abc" to 3. An entry
        /// such as "a_b_1" splits into three parts and is skipped, as is one whose second part
        /// fails Utils.IsInteger.
        /// </summary>
        private static XbLabel GetXbLabel(XbLabelJsonAdapter xbLabelJson)
        {
            if (xbLabelJson == null)
            {
                return null;
            }
            XbLabel xblabel = new XbLabel();
            xblabel.md5 = xbLabelJson.md5;
            string[] parts;
            foreach (string pair in xbLabelJson.pairs)
            {
                parts = pair.Split('_');
                if (parts.Length == 2)
                {
                    int xb = 0;
                    if (Utils.IsInteger(parts[1], ref xb))
                    {
                        // Indexer assignment, so a repeated icid keeps the value from its last
                        // entry.
                        xblabel.icidXbMap[parts[0]] = xb;
                    }
                }
            }
            return xblabel;
        }

        private static string GetLocalXbVersion()
        {
            string xbVersion = "0";
            // The row whose picid is '00' holds the version in its name column. UpdateXbStatus
            // writes the md5 there.
            System.Data.DataTable queryResult = DatabaseHelper.G_Instance.ExcuteQuery("select name from classes where picid='00'");
            if (queryResult == null || queryResult.Rows == null)
            {
                log.ErrorFormat("get xb version returns null");
            }
            else if (queryResult.Rows.Count != 1)
            {
                log.ErrorFormat("get xb version returns {0} rows", queryResult.Rows.Count);
            }
            else
            {
                string version = queryResult.Rows[0]["name"].ToString();
                // "root" is the name before any update has stored an md5, so it maps to "0".
                if (version != "root")
                {
                    xbVersion = version;
                }
            }
            return xbVersion;
        }

        /// <summary>
        /// Applies the server map to the classes table inside one transaction, reporting the number
        /// of entries to the optional BackgroundWorker first.
        /// </summary>
        private static void UpdateXbStatus(System.ComponentModel.BackgroundWorker reporter, XbLabel srvXbLabel)
        {
            if (srvXbLabel == null)
            {
                log.ErrorFormat("srvXbLabel==null");
                return;
            }
            if (reporter != null)
            {
                // Progress is always reported as 0 percent. The entry count travels as the
                // userState.
                reporter.ReportProgress(0, srvXbLabel.icidXbMap.Count);
            }

            try
            {
                DatabaseHelper.G_Instance.BeginTransaction();
                // Resetting every class first means any class absent from the server map ends with
                // xb 0.
                DatabaseHelper.G_Instance.ExcuteNonQueryTransaction("update classes set xb=0");
                int i = 0;
                string sql = "update classes set xb=@xb where icid=@icid";
                foreach (KeyValuePair<string, int> icidXb in srvXbLabel.icidXbMap)
                {
                    DatabaseHelper.G_Instance.ExcuteNonQueryTransaction(sql, icidXb.Value, icidXb.Key);
                    ++i;
                }
                // Storing the md5 in the same transaction means the version sent next time changes
                // only when the commit succeeds.
                string sqlx = "update classes set name=@md5 where picid='00'";
                DatabaseHelper.G_Instance.ExcuteNonQueryTransaction(sqlx, srvXbLabel.md5);
                DatabaseHelper.G_Instance.CommitTransaction();
            }
            catch (Exception e)
            {
                // Any exception is logged at warn level with the method name and not rethrown, so
                // the caller cannot tell that the update failed.
                log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : {0}", e.Message);
            }
            finally
            {
                // Runs on both the success and the exception path.
                DatabaseHelper.G_Instance.DisposeTransaction();
            }
        }
    }
}
