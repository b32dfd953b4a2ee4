/*
 * Fetches the service configuration and turns its version string into a System.Version. It returns
 * null instead of throwing on a failed request, an empty version, a wrong part count or an
 * unparsable value, logging each case.
 */
using System;

using log4net;
using System.Reflection;
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.Version
{
    public class VersionManager
    {
        private static ILog log = LogManager.GetLogger(typeof(VersionManager));

        public static System.Version GetVersionFromServer()
        {
            string url = String.Format(@"http://shop-service.example/assis/0/config");
            VersionJson version = null;
            try
            {
                version = HttpHelper.Instance.GetRequest<VersionJson>(url);
                if (version == null)
                {
                    log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : version == null  Err:{0}", Utils.LastSrvErr);
                    return null;
                }
                if (String.IsNullOrEmpty(version.version))
                {
                    log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : String.IsNullOrEmpty(version.version)");
                    return null;
                }
                if (version.version.Split('.') == null || version.version.Split('.').Length != 4)
                {
                    log.WarnFormat(MethodBase.GetCurrentMethod().Name + " : version.version.Split('.') == null || version.version.Split('.').Length != 4");
                    return null;
                }
                // System.Version can still throw on a part that is not a number, such as
                // "1.2.x.4". The catch below logs that and returns null.
                return new System.Version(version.version);
            }
            catch (Exception e)
            {
                log.ErrorFormat(MethodBase.GetCurrentMethod().Name + " : " + e.Message);
                return null;

            } 
        }
    }
}
