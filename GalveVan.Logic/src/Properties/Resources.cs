namespace GalveVan.Logic.Properties
{
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// The files of src/Resources, embedded in the assembly as GalveVan.Logic.Resources.&lt;file&gt;.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The Taobao-to-Lorbefen dictionary (UN.txt, CRLF lines) that TaobaoCSVImportor reads.
        /// </summary>
        internal static byte[] UN
        {
            get { return GetBytes("UN.txt"); }
        }

        internal static byte[] GetBytes(string fileName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("GalveVan.Logic.Resources." + fileName))
            {
                MemoryStream data = new MemoryStream();
                stream.CopyTo(data);
                return data.ToArray();
            }
        }
    }
}
