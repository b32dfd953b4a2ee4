/*
 * Applies a set of migrations in their sorted order inside one transaction. A commit happens only
 * when every step reports success.
 */
using log4net;
using System;
using GalveVan.Lib.DB;

namespace GalveVan.Logic.DbMigration
{
    internal class DbMigrationManager
    {
        private DbMigrationBase[] dbMigrationBases;
        private DatabaseHelper helper;

        private static readonly ILog log = LogManager.GetLogger("GalveVan.Logic.DbMigration");

        /// <summary>
        /// Each migration receives the shared helper before sorting. Array.Sort uses the
        /// migrations' own comparison to set the run order.
        /// </summary>
        public DbMigrationManager(DatabaseHelper helper, DbMigrationBase[] dbMigrationBases)
        {
            this.helper = helper;
            this.dbMigrationBases = dbMigrationBases;

            foreach (DbMigrationBase dbMigrationBase in this.dbMigrationBases)
            {
                dbMigrationBase.DbHelper = this.helper;
            }

            Array.Sort(this.dbMigrationBases);
        }

        /// <summary>
        /// Stops at the first migration that returns false and skips the commit. An exception is
        /// logged and yields false. An empty array leaves status false, so nothing is committed.
        /// The transaction is disposed in every case.
        /// </summary>
        public bool Upgrade()
        {
            bool status = false;
            try
            {
                helper.BeginTransaction();

                for (int i=0; i<dbMigrationBases.Length; ++i)
                {
                    status = dbMigrationBases[i].Upgrade();
                    if (!status)
                    {
                        break;
                    }
                }

                if (status)
                {
                    helper.CommitTransaction();
                }
            }
            catch (Exception e)
            {
                status = false;
                log.ErrorFormat(e.Message);
            }
            finally
            {
                helper.DisposeTransaction();
            }

            return status;
        }


    }
}
