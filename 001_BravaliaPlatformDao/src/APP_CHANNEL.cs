/*
 * SqlSugar entity for app_channel rows: a channel code plus that channel's app id, app key and a
 * key pair.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("app_channel")]
    public class APP_CHANNEL : BaseDao<APP_CHANNEL>
	{
		public APP_CHANNEL()
        {
		}
		
		/// <summary>
		/// Desc:checkToken之后产生的ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string ID {get;set;}

		/// <summary>
		/// Desc:渠道编码
		/// Default:
		/// Nullable:False
		/// </summary>
		public long CHANNEL_CODE {get;set;}

		public string CHANNEL_APPID {get;set;}

		public string CHANNEL_APPKEY {get;set;}

		/// <summary>
		/// Both keys are held as strings; this class applies no encoding or conversion.
		/// </summary>
		public string CHANNEL_PRIVATEKEY {get;set;}

		public string CHANNEL_PUBLICKEY {get;set;}

		public string SPBJ {get;set;}

	}
}
