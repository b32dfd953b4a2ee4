namespace GalveVan.Logic.DbMigration
{
    using System;

    internal class DbMigration_U_1000_1300 : DbMigrationBase
    {
        public DbMigration_U_1000_1300() : base(new Version("1.0.0.0"), new Version("1.3.0.0")) {}

        protected override bool DoUpgrade()
        {
            // The script runs before AddColumn, so t_item must exist once it has finished.
            ExcuteSqlDdl(UpgradeDbResource.sql_script_1_3_1_0);
            AddColumn("scid", "CHAR NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
            return true;
        }
    }
}
