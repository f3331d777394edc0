/*
 * Returns the status of one order, found by number in either the XSJL or the SKTXSJL family
 * through POS_DDHL. A single UNION query is run on the resolved database address. The first row's
 * status is returned next to the orderNum token as received. An unknown order number leaves the
 * table empty, and the resulting exception is reported as an error result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Data;
using System.Linq;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDERSTATUS.QUERY")]
    public class SAASORDERSTATUSQueryRequest : MDTRequest
    {
        #region Request Body DEMO

        //{
        //    "id": "OSHRQD20200102000002",
        //    "optype": "SAAS.MDT.ORDERSTATUS.QUERY",
        //    "version": "1.0",
        //    "data": {
        //      "orderNum": "DD20200522033953638"
        //    }
        //  }
        public object data;

        #endregion
        #region ApiName
        private readonly string OP_METHOD = "SAAS.MDT.ORDERSTATUS.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        #endregion

        #region Execute
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string msg = string.Empty;
                results results = new results();

                JObject j = JObject.Parse(data.ToString());
                //数据库
                string m_dbAddr = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    m_dbAddr = MDTCommonFun.DesDecrypt(j["DB_ADDR"].ToString(), j["SHDM"].ToString());
                else
                    m_dbAddr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // A missing orderNum becomes "", which Oracle treats as NULL, so nothing matches;
                // doubling apostrophes keeps the value inside the quoted literal.
                string orderNum = Convert.ToString(j["orderNum"]).Replace("'", "''");
                // UNION removes duplicates, so one status held in both families yields one row.
                // Two different statuses yield two rows, and with no ORDER BY their order is not
                // fixed.
                string strSql = $@" select L.STATUS from XSJL L,POS_DDHL A where L.SKTNO=A.SKTNO and L.JLBH=A.JLBH and A.LSH = '{orderNum}' union select L.STATUS from SKTXSJL L, POS_DDHL A where L.SKTNO = A.SKTNO and L.JLBH = A.JLBH and A.LSH = '{orderNum}'";
                DataTable dt = MDTCommonFun.Table(m_dbAddr, strSql, OP_METHOD);
                // The original JSON token is echoed, not the escaped string used in the SQL.
                results.orderNum = j["orderNum"];
                // With no matching rows, Rows[0] throws, and the catch turns it into the error
                // result; "status" finds the STATUS column because DataTable column lookup ignores
                // case.
                results.status = dt.Rows[0]["status"];
                log.Debug($"{OP_METHOD}成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = results };
            }
            catch (Exception ex)
            {
                log.Error($"{OP_METHOD}异常---{ex.Message}");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "调用失败" };
            }
        }
        /// <summary>
        /// Response body holding only the order number and its status.
        /// </summary>
        class results
        {
            public object orderNum { get; set; }
            public object status { get; set; }
        }
        #endregion
    }
}
