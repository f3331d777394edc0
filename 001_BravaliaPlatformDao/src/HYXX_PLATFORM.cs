/*
 * SqlSugar entity for the hyxx_platform table, mapping a single long column, HYID, with no key
 * attribute.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("hyxx_platform")]
    public class HYXX_PLATFORM : BaseDao<HYXX_PLATFORM>
	{
		public HYXX_PLATFORM()
        {
		}
		
		/// <summary>
		/// Desc:会员ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public long HYID {get;set;}

	}
}
