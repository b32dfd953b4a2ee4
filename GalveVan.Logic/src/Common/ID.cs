/*
 * Wraps an identifier string that must be exactly 24 characters long. Any other non-null length is
 * stored as "0", and only a non-null 24-character value counts as valid. ToSQLString gives a
 * quoted form for building SQL text.
 */
using System;
using System.Xml.Serialization;
using log4net;
namespace GalveVan.Logic.Common
{
    [Serializable]
    public class ID
    {
        /// <summary>
        /// Marked NonSerialized so the logger is left out of binary serialization.
        /// </summary>
        [NonSerialized]
        ILog log = LogManager.GetLogger("GalveVan.Logic.Items.ID");

        public ID()
        {
        }


        /// <summary>
        /// A null id stays null, but any other length, "" included, becomes "0".
        /// </summary>
        public ID(string id)
        {
            if (id == null)
            {
                value = null;
                return;
            }
            if (id.Length == 24)
            {
                value = id;
                return;
            }
            value = "0";
        }

        private string value;
        /// <summary>
        /// 24Bit String
        /// </summary>
        [XmlAttribute("ID")]
        public string Value
        {
            get
            {
                return value;
            }
            // Inside the setter, value is the incoming argument and this.value is the field.
            // Unlike the constructor, null is not handled here.
            set
            {
                if (value.Length == 24)
                {
                    this.value = value;
                    return;
                }
                this.value = "0";
            }
        }

        /// <summary>
        /// "0" is not valid, so a rejected id also fails this check.
        /// </summary>
        private Boolean IsValid
        {
            get
            {
                if (value == null || value.Length != 24)
                    return false;
                else
                    return true;
            }
        }

        /// <summary>
        /// Null-safe wrapper over IsValid, since that property is private.
        /// </summary>
        public static Boolean IsValidID(ID id)
        {
            if (id == null)
                return false;
            else
                return id.IsValid;
        }

        public override string ToString()
        {
            return value;
        }
        /// <summary>
        /// value with single quote
        /// </summary>
        /// <returns></returns>
        public string ToSQLString()
        {
            // Each single quote is doubled before the text is wrapped in quotes, so x'y becomes
            // 'x''y'. A null value yields two quote characters.
            return "'" + (value == null ? null : value.Replace("'", "''")) + "'";
        }

    }
}
