using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	/// <summary>
	/// Maps to table iplist; each row pairs an APPKEY with an int INX.
	/// </summary>
	[SugarTable("iplist")]
    public class IPLIST : BaseDao<IPLIST>
	{
		/// <summary>
		/// An empty public constructor lets SqlSugar create rows while reading.
		/// </summary>
		public IPLIST()
        {
		}
		
		/// <summary>
		/// Desc:测试主键
		/// Default:
		/// Nullable:False
		/// </summary>
		public string APPKEY {get;set;}

		/// <summary>
		/// Desc:样本字段
		/// Default:
		/// Nullable:False
		/// </summary>
		public int INX {get;set;}

		public string IP {get;set;}

	}
}
