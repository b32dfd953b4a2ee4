namespace GalveVan.Logic
{
    using System.Text;
    using GalveVan.Logic.Properties;

    /// <summary>
    /// The user database's upgrade script from 1.0.0.0 to 1.3, src/Resources/sql_script_1_3_1_0.sql.
    /// </summary>
    internal class UpgradeDbResource
    {
        internal static string sql_script_1_3_1_0
        {
            get { return Encoding.UTF8.GetString(Resources.GetBytes("sql_script_1_3_1_0.sql")); }
        }
    }
}
