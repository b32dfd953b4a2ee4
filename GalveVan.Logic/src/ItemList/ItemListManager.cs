/*
 * Fetches pages of root ids from the shop service over HTTP, either by category and parent
 * category or by list type, and deserializes the reply into RootidListResult. Both methods return
 * null for rejected arguments, and also when HttpHelper gives null, in which case they log the
 * last server error. Paging uses an offset and a row count that go straight into the query string.
 */
using System;

using log4net;
using GalveVan.Lib.Http;
using GalveVan.Lib.Util;

namespace GalveVan.Logic.ItemList
{  
    public class ItemListManager
    {
       private static ILog log = LogManager.GetLogger(typeof(ItemListManager));
        
        public static RootidListResult GetRootidListFromServer(string catid, string catpid, int off, int rn)
        {
            if (string.IsNullOrEmpty(catid) || string.IsNullOrEmpty(catpid))
            {
                return null;
            }

            // Unlike the ListType overload, off and rn are not range-checked here before the
            // request.
            string itemCatURL = string.Format(@"http://shop-service.example/assis/0/itemcat?catid={0}&catpid={1}&off={2}&rn={3}", catid, catpid, off, rn);
            RootidListResult rootidListResult = HttpHelper.Instance.GetRequest<RootidListResult>(itemCatURL);
            if (rootidListResult == null)
            {
                log.DebugFormat("rootidListResult == null  Err:{0}", Utils.LastSrvErr);
                return null;
            }
            else
            {
                return rootidListResult;
            }
        }

        public static RootidListResult GetRootidListFromServer(ListType type, int offset, int rn)
        {
            #region 检查参数有效性
            if (offset < 0 || rn <= 0)
            {
                return null;
            }
            // A row count above 50 throws instead of returning null, so callers must page in
            // chunks of at most 50.
            if (rn > 50)
            {
                throw new Exception("Exceed LIMIT_DOWNLOAD_ITEM_BASIC");
            }
            #endregion

            // A ListType other than the three handled leaves strType null, and string.Format
            // writes null as an empty type value.
            string strType = null;
            RootidListResult rootidListResult = null;
            if ( type == ListType.ALL)
            {
                strType = "all";
            }
            else if (type == ListType.ONLINE)
            {
                strType = "on";
            }
            else if (type == ListType.ILLEGAL )
            {
                strType = "ill";
            }
            string itemListURL = string.Format(@"http://shop-service.example/assis/0/itemlist?type={0}&off={1}&rn={2}" , strType,offset, rn);           
            rootidListResult = HttpHelper.Instance.GetRequest<RootidListResult>(itemListURL);

            if (rootidListResult == null)
            {
                log.DebugFormat("rootidListResult == null Err:{0}", Utils.LastSrvErr);
                return null;
            }
            else
            {
                return rootidListResult;
            }
        }
    }
}
