/*
 * Contract for a database migration step. Upgrade reports its outcome as a bool.
 */
namespace GalveVan.Logic.DbMigration
{
    public interface IDbMigration
    {
        bool Upgrade();
    }
}
