using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using GalveVan.Config;

namespace GalveVan.Lib.Picture
{
    /// <summary>
    /// The local picture store: picture n is the JPEG file n.jpg under ApplicationConfig.PATH_PIC.
    /// Ids start at 1; -1 means no picture.
    /// </summary>
    public class PictureHelper
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger("SellerAssistant.PictureHelper");

        private static object storeLock = new object();

        /// <summary>
        /// Stores the picture file (any image type, told from its content) and returns its local id,
        /// -1 when it cannot be read as a picture.
        /// </summary>
        public static int ImportLocalPicture(string path)
        {
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    using (Image img = Image.FromStream(fs))
                    {
                        using (Bitmap bmp = new Bitmap(img))
                        {
                            return StoreImage(bmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : {1} {2}", MethodInfo.GetCurrentMethod().Name, path, ex.Message);
                return -1;
            }
        }

        public static string GetPicturePath(int localPicId)
        {
            return Path.Combine(ApplicationConfig.PATH_PIC, localPicId + ".jpg");
        }

        /// <summary>
        /// Saves the bitmap as a JPEG of quality PIC_JPG_QUALITY under the next free id, -1 on failure.
        /// </summary>
        public static int StoreImage(Bitmap bmp)
        {
            try
            {
                lock (storeLock)
                {
                    Directory.CreateDirectory(ApplicationConfig.PATH_PIC);
                    int id = 0;
                    foreach (string file in Directory.GetFiles(ApplicationConfig.PATH_PIC, "*.jpg"))
                    {
                        int n;
                        if (int.TryParse(Path.GetFileNameWithoutExtension(file), out n) && n > id)
                        {
                            id = n;
                        }
                    }
                    id++;

                    ImageCodecInfo jpeg = null;
                    foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                    {
                        if (codec.FormatID == ImageFormat.Jpeg.Guid)
                        {
                            jpeg = codec;
                        }
                    }
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, ApplicationConfig.PIC_JPG_QUALITY);
                    using (FileStream fs = new FileStream(GetPicturePath(id), FileMode.CreateNew))
                    {
                        bmp.Save(fs, jpeg, parameters);
                    }
                    return id;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("{0} : {1}", MethodInfo.GetCurrentMethod().Name, ex.Message);
                return -1;
            }
        }
    }
}
