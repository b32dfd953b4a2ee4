/*
 * Wraps one string that XML serialization writes as an attribute named VarChar. The logger is
 * excluded from serialization.
 */
using System;
using System.Xml.Serialization;
using log4net;

namespace GalveVan.Logic.Common
{
    [Serializable]
    public class VarChar
    {
        [NonSerialized]
        private ILog log = LogManager.GetLogger("GalveVan.Logic.Items.VarChar");
        
        private string value = "";

        public VarChar()
        {
        }

        public VarChar(string var)
        {
            this.value = var;
        }

        [XmlAttribute(AttributeName="VarChar")]
        public string Value
        {
            set { this.value = value; }
            get { return this.value; }
        }

        public override string ToString()
        {
            return value;
        }

        public string ToSQLString()
        {
            // Doubles single quotes, removes every "|" and wraps the result in quotes, so O'a|b
            // becomes 'O''ab'. A null Value makes Replace throw.
            return "'" + value.Replace("'", "''").Replace("|", "") + "'";
        }
    }
}
