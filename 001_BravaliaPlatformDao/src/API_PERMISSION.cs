/*
 * SqlSugar entity for api_permission rows: API and source keys with a URL, version and numeric
 * limit.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("api_permission")]
    public class API_PERMISSION : BaseDao<API_PERMISSION>
	{
		public API_PERMISSION()
        {
		}
		
		/// <summary>
		/// Desc:API权限控制ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string APIID {get;set;}

		public string SOURCEKEY {get;set;}

		public string ADDITIONAL {get;set;}

		public string URL {get;set;}

		public string VERSION {get;set;}

		/// <summary>
		/// Value type, so an unset value is 0 rather than null.
		/// </summary>
		public int MAXLIMIT {get;set;}

	}
}
