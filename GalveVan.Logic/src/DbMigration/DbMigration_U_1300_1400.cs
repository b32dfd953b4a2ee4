namespace GalveVan.Logic.DbMigration
{
    using System;

    internal class DbMigration_U_1300_1400 : DbMigrationBase
    {
        public DbMigration_U_1300_1400() : base(new Version("1.3.0.0"), new Version("1.4.0.0")) { }

        protected override bool DoUpgrade()
        {
            // Each definition pairs NOT NULL with DEFAULT 0, so a row with no value for the column
            // takes 0, even in the CHAR(24) columns.
            AddColumn("xb", "INT NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
            AddColumn("pid", "CHAR(24) NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
            AddColumn("loc_last_time", "CHAR(24) NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
            return true;
        }
    }
}
