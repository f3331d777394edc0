/*
 * SqlSugar entity for the apijsonrule table, linking an API identifier to one rule string.
 */
using Bravalia.Platform.DbUtils;
using SqlSugar;

namespace Bravalia.Platform.Dao
{
	[SugarTable("apijsonrule")]
    public class APIJSONRULE : BaseDao<APIJSONRULE>
	{
		public APIJSONRULE()
        {
		}
		
		/// <summary>
		/// Desc:App接口ID
		/// Default:
		/// Nullable:False
		/// </summary>
		public string APIID {get;set;}

		/// <summary>
		/// Kept as free text; this class parses nothing.
		/// </summary>
		public string RULE {get;set;}

	}
}
