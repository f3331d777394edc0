/*
 * SqlSugar entity for login_user, keyed by the string ID marked as primary key, with a company
 * value per row.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("login_user")]
    public class LOGIN_USER : BaseDao<LOGIN_USER>
	{
		public LOGIN_USER()
        {
		}
		
		/// <summary>
		/// Desc:SK_MD5
		/// Default:
		/// Nullable:False
		/// </summary>
		[SugarColumn(IsPrimaryKey = true)]
		public string ID {get;set;}

		public string COMPANY {get;set;}

	}
}
