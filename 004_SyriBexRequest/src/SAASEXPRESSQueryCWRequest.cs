/*
 * Looks up the kddh value stored in xsjl_kd for one SKTNO and JLBH pair, given as machineId and
 * orderId, and returns it as a single object rather than a list. The request JSON is parsed, a
 * connection chosen, one query run and the value copied out; any error becomes ServerException.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.EXPRESS.BILL.QUERY.CW")]
    public class SAASEXPRESSQueryCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.EXPRESS.BILL.QUERY.CW";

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
                results lsRes = new results();
                JObject res = JObject.Parse(data.ToString());
                string TDB = "";
                // When dbtype is not "0" this reads the "db" setting, not "dbs" as the brand and
                // category lookups do.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0") TDB = MDTCommonFun.DesDecrypt(res["DB_ADDR"].ToString(), res["SHDM"].ToString());
                else TDB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;
                MDTCommonFun FUN = new MDTCommonFun();
                // Both values pass through SqlText.Literal, so a quote inside them is doubled
                // rather than ending the string.
                string sql = @" Select kddh from xsjl_kd where SKTNO ='" + SqlText.Literal(res["machineId"]) +"' and JLBH = '"+ SqlText.Literal(res["orderId"]) + "'";
                DataTable dt = MDTCommonFun.Table(TDB, sql, OP_METHOD);
                // Each row overwrites expressBill, so with several rows the last one read wins;
                // with none it stays null and the call still reports success.
                foreach (DataRow row in dt.Rows)
                {
                    lsRes.expressBill = row["kddh"];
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
        /// Single result object holding the kddh value.
        /// </summary>
        class results
        {
            public Object expressBill { get; set; }
        }
    }
}
