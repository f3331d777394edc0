/*
 * Returns the distinct SBID and NAME pairs that HT_SPSB links to the contracts listed in the
 * request's contractId, as a list of id/name objects. Execute parses the JSON in data, chooses a
 * connection string, runs one query through MDTCommonFun.Table and maps each row. Any exception,
 * including a null data or a missing key, becomes a ServerException result with no Data.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
  [MDTRequestDescription(OpType = "SAAS.MDT.BRANDLIST.QUERY.CW")]
  public class SAASBRANDLISTQueryCWRequest : MDTRequest
  {
    private readonly string OP_METHOD = "SAAS.MDT.BRANDLIST.QUERY.CW";

    public Object data;

    public override string GetApiName()
    {
      return OP_METHOD;
    }

    public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
    {

      try
      {
        string ReStr = string.Empty;
        List<results> lsRes = new List<results>();
        JObject res = JObject.Parse(data.ToString());
        string TDB = "";
        // With dbtype "0" the connection comes from DB_ADDR decrypted with SHDM, so the request
        // must carry both keys; otherwise the configured "dbs" value is used.
        if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0") TDB = MDTCommonFun.DesDecrypt(res["DB_ADDR"].ToString(), res["SHDM"].ToString());
        else TDB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

        MDTCommonFun FUN = new MDTCommonFun();
        // contractId may be a comma list; SqlText.List turns "A1, A2" into 'A1','A2'. DISTINCT
        // keeps one row per pair even when several listed contracts share it.
        string sql = @" Select DISTINCT B.SBID,B.NAME from HT_SPSB A,SPSB B Where A.SPSB = B.SBID And A.HTH IN("+ SqlText.List(res["contractId"]) + ")";
        DataTable dt = MDTCommonFun.Table(TDB, sql, OP_METHOD);
        foreach (DataRow row in dt.Rows)
        {
          results results = new results();
          results.id = row["SBID"];
          results.name = row["NAME"];
          lsRes.Add(results);
        }

        log.Debug(OP_METHOD + "成功---");
        return new BravaliaInterfaceResult
        {
          RetCode = BravaliaStatusCode.Success,
          RetMsg = "调用成功",
          Data = lsRes
        };
      }
      catch (Exception e)
      {
        log.Error(OP_METHOD + "异常---" + e.Message);
        return new BravaliaInterfaceResult
        {
          RetCode = BravaliaStatusCode.ServerException,
          RetMsg = "调用失败"
        };
      }
    }
    /// <summary>
    /// One list item; id and name hold the column values as read.
    /// </summary>
    class results
    {
      public Object id { get; set; }
      public Object name { get; set; }
    }
  }
}
