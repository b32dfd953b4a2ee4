namespace GalveVan.Logic
{
    using System.Text;
    using GalveVan.Logic.Properties;

    /// <summary>
    /// The DDL of the two databases, from src/Resources/user_ddl.sql and global_ddl.sql.
    /// </summary>
    internal class db_ddl
    {
        internal static string user_ddl
        {
            get { return Encoding.UTF8.GetString(Resources.GetBytes("user_ddl.sql")); }
        }

        internal static string global_ddl
        {
            get { return Encoding.UTF8.GetString(Resources.GetBytes("global_ddl.sql")); }
        }
    }
}
