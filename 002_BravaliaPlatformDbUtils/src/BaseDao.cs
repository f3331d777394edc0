/*
 * Lets an entity class insert, update and delete itself through a passed SqlSugarClient, returning
 * the affected-row count, and query its whole table.
 */
using System.Linq;
using SqlSugar;

namespace Bravalia.Platform.DbUtils
{
    public abstract class BaseDao<T> where T : BaseDao<T>, new()
    {
        public virtual int Insert(SqlSugarClient db)
        {
            return db.Insertable<T>(this as T).ExecuteCommand();
        }

        public virtual int Update(SqlSugarClient db)
        {
            return db.Updateable<T>(this as T).ExecuteCommand();
        }

        public virtual int Delete(SqlSugarClient db)
        {
            return db.Deleteable<T>(this as T).ExecuteCommand();
        }

        /// <summary>
        /// Uses no instance data, so any new instance can serve as the entry point.
        /// </summary>
        public virtual ISugarQueryable<T> Query(SqlSugarClient db)
        {
            return db.Queryable<T>();
        }
    }
}
