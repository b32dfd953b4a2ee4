/*
 * Runs one schema step against an SQLite database through a DatabaseHelper that must be assigned
 * before any call. Upgrade reads the stored version with GetVersion and compares it with
 * appliedVersion and targetVersion. Only on an exact match with appliedVersion does it run the
 * subclass's DoUpgrade, then rewrites db_version to targetVersion. Helpers list tables and columns
 * by name, so subclass steps such as AddColumn can be re-run without error.
 */
using System;
using GalveVan.Lib.DB;
using System.Data;
using log4net;

namespace GalveVan.Logic.DbMigration
{
    using Version = System.Version;

    /// <summary>
    /// One schema step that takes a database from appliedVersion to targetVersion. Sorting orders
    /// the steps by appliedVersion so they can be run in sequence.
    /// </summary>
    abstract class DbMigrationBase : IDbMigration, IComparable<DbMigrationBase>
    {
        protected static ILog log = LogManager.GetLogger("GalveVan.Logic.DbMigration"); 
     
        protected readonly Version appliedVersion;
        protected readonly Version targetVersion;
        public Version AppliedVersion { get { return appliedVersion; } }

        /// <summary>
        /// Every query goes through this helper, so a step whose DbHelper was never set throws on
        /// its first database call.
        /// </summary>
        private DatabaseHelper dbHelper;

        public DatabaseHelper DbHelper
        {
            get { return dbHelper; }
            set { dbHelper = value; }
        }

        protected DbMigrationBase(Version appliedVersion, Version targetVersion)
        { 
            this.appliedVersion = appliedVersion;
            this.targetVersion = targetVersion;
        }

        protected DataTable GetAllTables()
        {
            string allTablesSql = "SELECT name FROM sqlite_master WHERE type='table';";
            return dbHelper.ExcuteQueryTransaction(allTablesSql);
        }

        protected DataTable GetAllColumns(string tableName)
        {
            // The table name is placed into the statement text as given.
            string allColumnsSql = string.Format("PRAGMA table_info({0});", tableName);
            return dbHelper.ExcuteQueryTransaction(allColumnsSql);
        }

        private bool IsExistElement(string target, DataTable allElements)
        {
            if (allElements == null)
                return false;
            for (int i = 0; i < allElements.Rows.Count; i++)
            {
                // Both sides are trimmed, and the match is case-sensitive.
                if (allElements.Rows[i]["name"].ToString().Trim() == target.Trim())
                    return true;
            }

            return false;
        }

        protected bool IsExistTable(string tableName, DataTable allTables)
        {
            return IsExistElement(tableName, allTables);
        }

        protected bool IsExistColumn(string colName, DataTable allColumns)
        {
            return IsExistElement(colName, allColumns);
        }

        protected void ExcuteSqlDdl(string ddl)
        {
            log.DebugFormat("Excuting sql ddl {0}", ddl);
            dbHelper.ExcuteNonQueryTransaction(ddl);
        }

        protected void AddColumn(string colName, string def, string tableName)
        {
            log.DebugFormat("AddColumn {0} with def {1} to table {2}", colName, def, tableName);
            DataTable table = GetAllTables();
            DataTable cols = GetAllColumns(tableName);
            
            // Keeps the step re-runnable: an existing column is left as it is instead of making
            // ALTER TABLE fail.
            if (IsExistColumn(colName, cols))
            {
                log.DebugFormat("colName already exist");
                return;
            }

            // def is everything after the column name. For example, AddColumn("price", "REAL",
            // "items") runs ALTER TABLE items ADD COLUMN price REAL.
            string sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}",
                tableName, colName, def);
            dbHelper.ExcuteNonQueryTransaction(sql);
        }

        /// <summary>
        /// Get Version from db, return null on error.
        /// </summary>
        /// <returns></returns>
        protected Version GetVersion()
        {
            // A database without db_version is treated as 1.0.0.0. The method returns null when
            // the table is empty, has more than one row, or holds an unparsable value.
            DataTable table = GetAllTables();
            // If the sqlite_master query returns null, IsExistElement reports false, so that case
            // also reads as version 1.0.0.0.
            if (!IsExistTable("db_version", table))
            {
                log.DebugFormat("db_version doesn't exists!");
                return new Version("1.0.0.0");
            }

            DataTable data = dbHelper.ExcuteQueryTransaction("select * from db_version");
            Version ret = null;
            if (data != null)
            {
                if (data.Rows.Count == 1)
                {
                    try
                    {
                        // A value with fewer than two numeric parts, or with text in it, makes the
                        // constructor throw; the catch leaves ret null.
                        ret = new Version(data.Rows[0]["version"].ToString());
                    }
                    catch (Exception e)
                    {
                        log.ErrorFormat( e.Message);
                    }
                }
                else
                {
                    log.ErrorFormat("dt.Rows.Count = {0}", data.Rows.Count);
                }
            }
            else
            {
                log.ErrorFormat("select * from db_version returns null");
            }

            return ret;
        }

        protected void SetTargateVersion()
        {
            // Deleting before inserting keeps db_version at exactly one row, which GetVersion
            // requires.
            DbHelper.ExcuteNonQueryTransaction("DELETE FROM db_version;");
            // The delete and insert are two separate helper calls.
            DbHelper.ExcuteNonQueryTransaction("INSERT INTO db_version values (@ver)", targetVersion.ToString());
        }

        /// <returns>Upgrade succeeded</returns>
        public bool Upgrade()
        {
            log.DebugFormat("UpgradeDatabse by {0}", this.GetType().Name);
            bool ret = false;
            Version curVersion = GetVersion();
            if (curVersion == targetVersion)
            {
                log.DebugFormat("Clinet database is up to date");
                ret = true;
            }
            else if (curVersion > appliedVersion)
            {
                log.DebugFormat("Clinet database is newer than this update package, skip upgrade");
                ret = true;
            }
            else if (curVersion == appliedVersion)
            {
                log.DebugFormat("Upgrading");
                // When DoUpgrade fails the stored version stays at appliedVersion, so a later
                // Upgrade call tries this step again.
                ret = DoUpgrade();
                if (ret)
                {
                    SetTargateVersion();
                }
             }
            else
            {
                log.ErrorFormat("The package that is needed is not available!");
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Subclasses perform only the schema changes and report success; Upgrade writes the new
        /// version afterwards.
        /// </summary>
        abstract protected bool DoUpgrade();

        #region IComparable<DbMigrationBase> Members

        /// <summary>
        /// Two steps with the same appliedVersion compare as equal, so their relative order after
        /// sorting is not fixed by this method.
        /// </summary>
        int IComparable<DbMigrationBase>.CompareTo(DbMigrationBase other)
        {
            // Ordering looks only at appliedVersion.
            return AppliedVersion.CompareTo(other.AppliedVersion);
        }

        #endregion
    }
}
