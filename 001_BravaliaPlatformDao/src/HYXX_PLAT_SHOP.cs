using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	/// <summary>
	/// Maps to table hyxx_plat_shop.
	/// </summary>
	[SugarTable("hyxx_plat_shop")]
    public class HYXX_PLAT_SHOP : BaseDao<HYXX_PLAT_SHOP>
	{
		/// <summary>
		/// An empty public constructor lets SqlSugar create rows while reading.
		/// </summary>
		public HYXX_PLAT_SHOP()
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
