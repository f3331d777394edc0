using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	/// <summary>
	/// Maps to table hyxx_shop_channel; CHANNEL_CODE is a string here.
	/// </summary>
	[SugarTable("hyxx_shop_channel")]
    public class HYXX_SHOP_CHANNEL : BaseDao<HYXX_SHOP_CHANNEL>
	{
		/// <summary>
		/// An empty public constructor lets SqlSugar create rows while reading.
		/// </summary>
		public HYXX_SHOP_CHANNEL()
        {
		}
		
		/// <summary>
		/// Desc:会员ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public long HYID {get;set;}

		/// <summary>
		/// Desc:企业编码
		/// Default:
		/// Nullable:False
		/// </summary>
		public string COMPANY {get;set;}

		/// <summary>
		/// Desc:CRMHYID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string CRMHYID {get;set;}

		/// <summary>
		/// Desc:渠道编码
		/// Default:
		/// Nullable:False
		/// </summary>
		public string CHANNEL_CODE {get;set;}

	}
}
