using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using GalveVan.Config;
using GalveVan.Lib.Util;

namespace GalveVan.Lib.Http
{
    /// <summary>
    /// Requests to the shop server through HttpWebRequest, so the program's default proxy applies.
    /// Each request first waits SRV_TIME_GET_DELAY_MS (GET) or SRV_TIME_POST_DELAY_MS (POST). A
    /// request that cannot be made or gets no good reply throws HttpFatalException.
    /// </summary>
    public class HttpHelper
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger("SellerAssistant.HttpHelper");

        private static HttpHelper instance = new HttpHelper();

        public static HttpHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// The result of the {"err":..,"result":..} reply, null on failure with Utils.LastSrvErr
        /// holding the reason.
        /// </summary>
        public T GetRequest<T>(string url) where T : class, new()
        {
            return GetRequest<T>(url, ApplicationConfig.SRV_TIME_GET_DELAY_MS);
        }

        public T GetRequestShortDelay<T>(string url) where T : class, new()
        {
            return GetRequest<T>(url, ApplicationConfig.SRV_TIME_GET_SHORT_DELAY_MS);
        }

        private T GetRequest<T>(string url, int delay) where T : class, new()
        {
            Thread.Sleep(delay);
            byte[] data = Send(CreateRequest(url, "GET"), null);
            using (MemoryStream ms = new MemoryStream(data))
            {
                return Utils.DeserializeSrvResp<T>(ms);
            }
        }

        /// <summary>
        /// Posts the form body as it is (callers encode its values) and returns the reply text.
        /// </summary>
        public string PostRequest(string url, string data)
        {
            Thread.Sleep(ApplicationConfig.SRV_TIME_POST_DELAY_MS);
            HttpWebRequest request = CreateRequest(url, "POST");
            request.ContentType = "application/x-www-form-urlencoded";
            return Encoding.UTF8.GetString(Send(request, Encoding.UTF8.GetBytes(data)));
        }

        /// <summary>
        /// Uploads the picture file as multipart form data. Returns where the server redirects to
        /// (its query holds err and iids), or the reply text when it does not redirect.
        /// </summary>
        public string PostPictureRequest(string url, string path)
        {
            List<byte[]> pictures = new List<byte[]>();
            pictures.Add(File.ReadAllBytes(path));
            return PostPictures(url, pictures);
        }

        /// <summary>
        /// Uploads the bitmaps, as JPEG, in one multipart request.
        /// </summary>
        public string PostPictureRequest(string url, List<Bitmap> bitmaps)
        {
            List<byte[]> pictures = new List<byte[]>();
            foreach (Bitmap bmp in bitmaps)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Jpeg);
                    pictures.Add(ms.ToArray());
                }
            }
            return PostPictures(url, pictures);
        }

        private string PostPictures(string url, List<byte[]> pictures)
        {
            Thread.Sleep(ApplicationConfig.SRV_TIME_POST_DELAY_MS);
            string boundary = "----GalveVan" + DateTime.Now.Ticks.ToString("x");
            MemoryStream body = new MemoryStream();
            for (int i = 0; i < pictures.Count; i++)
            {
                byte[] head = Encoding.UTF8.GetBytes(string.Format(
                    "--{0}\r\nContent-Disposition: form-data; name=\"pic\"; filename=\"{1}.jpg\"\r\nContent-Type: image/jpeg\r\n\r\n",
                    boundary, i));
                body.Write(head, 0, head.Length);
                body.Write(pictures[i], 0, pictures[i].Length);
                body.Write(Encoding.UTF8.GetBytes("\r\n"), 0, 2);
            }
            byte[] tail = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            body.Write(tail, 0, tail.Length);

            HttpWebRequest request = CreateRequest(url, "POST");
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.AllowAutoRedirect = false;
            return Encoding.UTF8.GetString(Send(request, body.ToArray()));
        }

        /// <summary>
        /// Puts the downloaded picture in bmp and returns {"err":"ok"}; a reply that is no picture is
        /// returned as it is.
        /// </summary>
        public string GetDownloadPictureRequest(string url, ref Bitmap bmp)
        {
            Thread.Sleep(ApplicationConfig.SRV_TIME_GET_DELAY_MS);
            byte[] data = Send(CreateRequest(url, "GET"), null);
            try
            {
                using (MemoryStream ms = new MemoryStream(data))
                {
                    using (Image img = Image.FromStream(ms))
                    {
                        bmp = new Bitmap(img);
                    }
                }
            }
            catch (ArgumentException)
            {
                return Encoding.UTF8.GetString(data);
            }
            return "{\"err\":\"ok\"}";
        }

        public string UrlEncode(string str)
        {
            return HttpUtility.UrlEncode(str);
        }

        private static HttpWebRequest CreateRequest(string url, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = ApplicationConfig.SRV_REQUEST_TIMEOUT;
            return request;
        }

        /// <summary>
        /// Sends the body (none for GET) and returns the reply; a redirect not followed gives its
        /// Location.
        /// </summary>
        private static byte[] Send(HttpWebRequest request, byte[] body)
        {
            try
            {
                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (Stream rs = request.GetRequestStream())
                    {
                        rs.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    int status = (int)response.StatusCode;
                    if (status >= 300 && status < 400)
                    {
                        return Encoding.UTF8.GetBytes(response.Headers["Location"]);
                    }
                    using (Stream s = response.GetResponseStream())
                    {
                        MemoryStream ms = new MemoryStream();
                        byte[] buffer = new byte[8192];
                        int n;
                        while ((n = s.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            ms.Write(buffer, 0, n);
                        }
                        return ms.ToArray();
                    }
                }
            }
            catch (WebException ex)
            {
                log.ErrorFormat("{0} {1} : {2}", request.Method, request.RequestUri, ex.Message);
                throw new HttpFatalException(ApplicationConfig.CONNECT_FAIL_INFO);
            }
        }
    }
}
