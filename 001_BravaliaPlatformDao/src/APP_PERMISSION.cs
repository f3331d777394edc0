using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	/// <summary>
	/// Maps to table app_permission; each row links a SOURCEKEY to a DESTKEY, and both are
	/// required.
	/// </summary>
	[SugarTable("app_permission")]
    public class APP_PERMISSION : BaseDao<APP_PERMISSION>
	{
		/// <summary>
		/// An empty public constructor lets SqlSugar create rows while reading.
		/// </summary>
		public APP_PERMISSION()
        {
		}
		
		/// <summary>
		/// Desc:权限管理ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string SOURCEKEY {get;set;}

		/// <summary>
		/// Desc:权力控制主键
		/// Default:
		/// Nullable:False
		/// </summary>
		public string DESTKEY {get;set;}

	}
}
