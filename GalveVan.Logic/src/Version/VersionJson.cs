/*
 * Holds the configuration reply from the server: a version string, which VersionManager parses,
 * and a Ui_enable value kept as a string. Both start null until set.
 */
using System;

namespace GalveVan.Logic.Version
{
    public class VersionJson
    {
        private string m_version;

        public string version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
            }
        }

        private string m_ui_enable;

        public string Ui_enable
        {
            get
            {
                return m_ui_enable;
            }
            set
            {
                m_ui_enable = value;
            }
        }
    }
}
