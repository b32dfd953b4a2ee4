/*
 * A plain data holder for an item description: a root id, a description id and the description
 * text, plus a UTF-8 byte view of that text and a one-line summary for display or logging.
 */
using System;
using System.Text;

namespace GalveVan.Logic.Items
{
    public class ItemDescription
    {
        private String rootid;

        public String Rootid
        {
            get { return rootid; }
            set { rootid = value; }
        }
        private String descID;

        public String DescID
        {
            get { return descID; }
            set { descID = value; }
        }
        private String description;

        public String Description
        {
            get { return description; }
            set { description = value; }
        }


        public byte[] DescriptionBytes
        {
            get
            {
                // Encodes on every read and does not cache, so the length reflects the current
                // text; "é" is one character but two bytes.
                return Encoding.UTF8.GetBytes(description);
            }
        }

        public override string ToString()
        {
            return string.Format("Rootid:{0} DescID:{1}  Description:{2} DescriptionBytesLength:{3}",
                Rootid,
                DescID,
                Description,DescriptionBytes.Length);
        }
    }
}
