/*
 * Loads the shipping cost template list from the server. A GET request is deserialized into
 * SctplListJson, and a null result is logged with Utils.LastSrvErr and returned as null. Otherwise
 * each entry becomes a ShippingCostTemplate.
 */
using System.Web;
using log4net;
using GalveVan.Lib.Http;
using GalveVan.Logic.Classes;
using GalveVan.Logic.Common;
using GalveVan.Logic.User;

namespace GalveVan.Logic.ScTemplate
{
    public class ScTemplateManager
    {
        private static readonly ILog log = LogManager.GetLogger("GalveVan.Logic.ScTemplate");

        public static ShippingCostTemplateList GetShippingCostTemplateListFromServer()
        {
            string url = string.Format("http://assistant.example/assis/0/sctpl");
            var sctplListJson = HttpHelper.Instance.GetRequest<SctplListJson>(url);
            if (sctplListJson == null)
            {
                log.DebugFormat("sctplListJson == null  Err:{0}",  GalveVan.Lib.Util.Utils.LastSrvErr);
                return null;
            }

            return GetShippingCostTemplateList(sctplListJson);
        }

        /// <summary>
        /// Only Scid, Name and Status are filled. The other template properties stay null.
        /// </summary>
        private static ShippingCostTemplateList GetShippingCostTemplateList(SctplListJson sctplListJson)
        {
            ShippingCostTemplateList sctemplateList = new ShippingCostTemplateList();
            ShippingCostTemplate template;
            foreach (SctplJson item in sctplListJson.sctpls)
            {
                template = new ShippingCostTemplate();
                // Wrapping in ID turns any scid that is not 24 characters long into "0".
                template.Scid = new ID(item.scid);
                // Name and status are HTML-decoded, so "A &amp; B" becomes "A & B".
                template.Name = HttpUtility.HtmlDecode(item.sc_name);
                template.Status = HttpUtility.HtmlDecode(item.sc_status);
                
                sctemplateList.Add(template);
            }
            return sctemplateList;
        }
    }
}
