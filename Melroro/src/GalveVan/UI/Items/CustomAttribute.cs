/*
 * A mutable name/value pair of strings, visible only inside its assembly.
 */
namespace GalveVan.UI.Items
{
    class CustomAttribute
    {
        private string attrName;
        private string attrValue;

        /// <summary>
        /// Both strings are stored as passed, null included; the properties can change them later.
        /// </summary>
        public CustomAttribute(string name, string avalue)
        {
            attrName = name;
            attrValue = avalue;
        }

        public string AttrName
        {
            get { return attrName; }
            set { attrName = value; }
        }

        public string AttrValue
        {
            get { return attrValue; }
            set { attrValue = value; }
        }
    }
}
