/*
 * SqlSugar entity mapping the apilist table: each row names an API, its app key, description and
 * service.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	/// <summary>
	/// No property carries a primary-key attribute.
	/// </summary>
	[SugarTable("apilist")]
    public class APILIST : BaseDao<APILIST>
	{
		public APILIST()
        {
		}
		
		/// <summary>
		/// Desc:App接口ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string APIID {get;set;}

		public string APINAME {get;set;}

		public string APPKEY {get;set;}

		public string DESCRIPT {get;set;}

		public string SERVICE {get;set;}

	}
}
