using System;
using System.Drawing;
using System.Resources;
using System.Globalization;

namespace RennoFen.UI.Properties
{
    /// <summary>
    /// Strongly typed access to Resource.resources: the title-bar images of UForm's buttons
    /// (blank placeholders here).
    /// </summary>
    internal class Resource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("RennoFen.UI.Properties.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap cross
        {
            get { return (Bitmap)ResourceManager.GetObject("cross", resourceCulture); }
        }

        internal static Bitmap maximize
        {
            get { return (Bitmap)ResourceManager.GetObject("maximize", resourceCulture); }
        }

        internal static Bitmap minimize
        {
            get { return (Bitmap)ResourceManager.GetObject("minimize", resourceCulture); }
        }
    }
}
