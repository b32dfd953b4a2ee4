namespace GalveVan.Logic.DbMigration
{
    using System;
    using System.Data;
    using log4net;
    using GalveVan.Lib.DB;
    using GalveVan.Config;
    
    public class DbMigration
    {
        static ILog log = LogManager.GetLogger("GalveVan.Logic.DbMigration");

        /// <summary>
        /// A database with no db_version table counts as 1.0.0.0. Returns null when the table
        /// exists but has zero or several rows, or holds an unparsable version.
        /// </summary>
        static Version GetDbVersion(DatabaseHelper dbHelperInstance)
        {
            // The table list is read through U_Instance, not through dbHelperInstance. If that
            // query returns null, IsExistTable reports the table missing, so the database is
            // treated as 1.0.0.0.
            DataTable existTables = GetAllTables();
            if (!IsExistTable("db_version", existTables))
            {
                log.DebugFormat("db_version doesn't exists!");
                return new Version("1.0.0.0");
            }

            String sql = "select * from db_version";
            DataTable dt = dbHelperInstance.ExcuteQueryTransaction(sql);
            Version result = null;
            if (dt != null)
            {
                if (dt.Rows.Count == 1)
                {
                    try
                    {
                        result = new Version(dt.Rows[0]["version"].ToString());
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat(e.Message);
                    }
                }
                else
                {
                    log.ErrorFormat("dt.Rows.Count = {0}", dt.Rows.Count);
                }
            } else
            {
                log.ErrorFormat("select * from db_version returns null");
            }
            return result;
        }

        static DataTable GetAllTables()
        {
            // Each row carries a "name" column, which is what IsExistTable compares against.
            String sql = "SELECT name FROM sqlite_master WHERE type='table';";
            return DatabaseHelper.U_Instance.ExcuteQueryTransaction(sql);
        }

        static DataTable GetAllColumns(string tableName)
        {
            // Returns one row per column of tableName, with the column's name in the "name" field
            // read by IsExistColumn.
            String sql = String.Format("PRAGMA table_info({0});", tableName);
            return DatabaseHelper.U_Instance.ExcuteQueryTransaction(sql);
        }

        static bool IsExistTable(string tableName, DataTable allTables)
        {
            if (allTables == null)
                return false;

            for (int i=0; i<allTables.Rows.Count; i++)
            {
                // Both sides are trimmed and compared exactly, so "db_version " matches
                // "db_version" but "DB_VERSION" does not.
                if (allTables.Rows[i]["name"].ToString().Trim() == tableName.Trim())
                    return true;
            }

            return false;
        }

        static bool IsExistColumn(string colName, DataTable allColumns)
        {
            if (allColumns == null)
                return false;

            for (int i = 0; i < allColumns.Rows.Count; i++)
            {
                if (allColumns.Rows[i]["name"].ToString().Trim() == colName.Trim())
                    return true;
            }

            return false;
        }

        static void ExcuteSqlDdl(String ddl)
        {
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(ddl);
        }

        /// <summary>
        /// Safe to call again: it does nothing when the column already exists. Compares names after
        /// trimming, case-sensitively.
        /// </summary>
        static void AddColumn(string colName, string def, string tableName)
        {
            DataTable allTables = GetAllTables();
            DataTable allColumns = GetAllColumns(tableName);
            
            if (IsExistColumn(colName, allColumns))
                return;

            // For example, colName "xb", def "INT NOT NULL ON CONFLICT FAIL DEFAULT 0" and table
            // "t_item" give "ALTER TABLE t_item ADD COLUMN xb INT NOT NULL ON CONFLICT FAIL
            // DEFAULT 0".
            string sql = String.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", tableName, colName, def);
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction(sql);
        }

        /// <summary>
        /// Runs the version check and the upgrade in one transaction. Any exception returns false
        /// and the transaction is disposed without a commit.
        /// </summary>
        static public bool UpgradeDatabse()
        {
            log.DebugFormat("UpgradeDatabse...");

            bool bResult = false;
            try
            {
                // The transaction is opened before the version is read, so the read, the DDL and
                // the db_version rewrite share it.
                DatabaseHelper.U_Instance.BeginTransaction();

                Version fromVersion = GetDbVersion(DatabaseHelper.U_Instance);

                bResult = UpgradeDatabse(fromVersion);

                // Reached whenever no exception is thrown, so the commit also runs when the
                // upgrade returned false.
                DatabaseHelper.U_Instance.CommitTransaction();

            }
            catch (Exception ex)
            {
                bResult = false;
                log.ErrorFormat(ex.Message);
            }
            finally
            {
                // Runs on every path, after a commit as well as after an exception.
                DatabaseHelper.U_Instance.DisposeTransaction();
            }
            return bResult;
        }

        static bool UpgradeDatabse(Version fromVersion)
        {
            // An unreadable version stops the upgrade and leaves db_version unchanged.
            if (fromVersion == null)
            {
                return false;
            }
            // A malformed CLIENT_VERSION makes this constructor throw, which the public method
            // turns into false.
            Version toVersion = new Version(ApplicationConfig.CLIENT_VERSION);

            if (fromVersion == toVersion)
            {
                log.DebugFormat("Client database is up to date!");
                return true;
            }
            else
            {
                log.DebugFormat("The version of client's database is {0}", fromVersion.ToString());
            }

            if (fromVersion == new Version("1.0.0.0"))
            {
                ExcuteSqlDdl(UpgradeDbResource.sql_script_1_3_1_0);
                // SQLite accepts a NOT NULL column in ALTER TABLE ADD COLUMN only with a non-null
                // default, and existing rows take that default of 0.
                AddColumn("scid", "CHAR NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
                AddColumn("xb", "INT NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
                AddColumn("pid", "CHAR(24) NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");
                AddColumn("loc_last_time", "CHAR(24) NOT NULL ON CONFLICT FAIL DEFAULT 0", "t_item");

            }

            // db_version must end up with exactly one row; GetDbVersion treats any other row count
            // as unreadable.
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("DELETE FROM db_version;");
            // The version string is bound to @ver and stored as text, and GetDbVersion parses that
            // same text on the next run.
            DatabaseHelper.U_Instance.ExcuteNonQueryTransaction("INSERT INTO db_version values (@ver)", ApplicationConfig.CLIENT_VERSION);

            return true;
        }
    }
}
