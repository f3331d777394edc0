/*
 * Maps the LOGIN_COMPANY table, whose DBTYPE and CONNECTION columns DbContext.Initialize turns
 * into connection settings keyed by COMPANY.
 */
using SqlSugar;

namespace Bravalia.Platform.DbUtils
{
    [SugarTable("LOGIN_COMPANY")]
    public class LOGIN_COMPANY: BaseDao<LOGIN_COMPANY>
    {
        public LOGIN_COMPANY()
        {
         
        }
        [SugarColumn(IsPrimaryKey =true)]
        public string COMPANY { get; set; }

        public string SHMC { get; set; }

        public string NAME { get; set; }

        public string TYPE { get; set; }


        public int DBTYPE { get; set; }

        public string CONNECTION { get; set; }
    }
}
