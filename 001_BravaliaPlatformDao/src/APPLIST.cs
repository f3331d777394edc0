/*
 * SqlSugar entity for applist rows holding an app key, its secret, a description and the owning
 * user identifier.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("applist")]
    public class APPLIST : BaseDao<APPLIST>
	{
		public APPLIST()
        {
		}
		
		/// <summary>
		/// Desc:用户id的Key值
		/// Default:
		/// Nullable:False
		/// </summary>
		public string APPKEY {get;set;}

		public string APPSECRET {get;set;}

		public string DESCRIPT {get;set;}

		public string USERID {get;set;}

	}
}
