/*
 * Returns the distinct SPFL codes and names that HT_SPFL links to the contracts in the request's
 * contractId, as a list of categoryCode/name objects. The JSON in data is parsed, a connection
 * string is chosen, one query runs through MDTCommonFun.Table, and each row becomes one item.
 * Every failure, such as unparsable data or a missing DB_ADDR or SHDM key under dbtype "0", is
 * caught and answered with ServerException and no Data.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.CATEGORYLIST.QUERY.CW")]
    public class SAASCATEGORYLISTQueryCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.CATEGORYLIST.QUERY.CW";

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

                // dbtype "0" takes the connection from the request by decrypting DB_ADDR with
                // SHDM; any other value uses the "dbs" setting.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0") TDB = MDTCommonFun.DesDecrypt(res["DB_ADDR"].ToString(), res["SHDM"].ToString());
                else TDB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun FUN = new MDTCommonFun();
                // The IN list comes from SqlText.List, so "C1,C2" yields 'C1','C2'. If contractId
                // is missing or empty, List returns an empty string and the list inside IN is
                // empty.
                string sql = @" Select  distinct B.SPFL,B.NAME from HT_SPFL A,SPFL B Where A.SPFL = B.SPFL And A.HTH IN("+ SqlText.List(res["contractId"]) +")";
                DataTable dt = MDTCommonFun.Table(TDB, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results results = new results();
                    results.categoryCode = row["SPFL"];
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
        /// One list item; categoryCode carries SPFL as read.
        /// </summary>
        class results
        {
            public Object categoryCode { get; set; }
            public Object name { get; set; }
        }
    }
}
