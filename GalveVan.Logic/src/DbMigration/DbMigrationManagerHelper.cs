namespace GalveVan.Logic.DbMigration
{
    using GalveVan.Lib.DB;
    
    /// <summary>
    /// Holds one shared migration manager for the U database; the private constructor stops anyone
    /// creating an instance.
    /// </summary>
    internal class DbMigrationManagerHelper
    {
        private DbMigrationManagerHelper() {}

        private static DbMigrationManager u_instance;
        private static DatabaseHelper u_helper;
        public static DbMigrationManager U_Instance
        {
            get
            {
                if (u_instance == null || u_helper != DatabaseHelper.U_Instance)
                {
                    // Created lazily with no locking, so two threads arriving at the same moment
                    // could each build one; built again when DatabaseHelper.U_Instance follows
                    // another user. The steps are listed oldest first, 1.0 to 1.3 and then
                    // 1.3 to 1.4.
                    u_helper = DatabaseHelper.U_Instance;
                    u_instance = new DbMigrationManager(u_helper, 
                        new DbMigrationBase[] {
                            new DbMigration_U_1000_1300(),
                            new DbMigration_U_1300_1400()
                        });
                }
                return u_instance;
            }
        }
    }
}
