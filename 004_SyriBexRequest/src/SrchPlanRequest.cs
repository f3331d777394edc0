/*
 * Lists plans from XCFW_PL for one GWID and store, joined with the store name from FDDEF and a
 * JCPCNAME from XCFW_JCPC, and returns each row as a results record sorted by plan name. The
 * status value chooses an extra filter. Status 0 keeps only plans whose date range covers today,
 * and any other status keeps only one person's plans. Any exception, including one from a missing
 * status key, becomes a generic failure result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// Same code as OP_METHOD.
    /// </summary>
    [MDTRequestDescription(OpType = "40300001")]
    public class SrchPlanRequest : MDTRequest
    {
        #region 参数
        /// <summary>
        /// 接口返回字段
        /// </summary>
        class results
        {
            /// <summary>
            /// Members receive the raw column values, so a NULL column comes through as DBNull
            /// rather than null.
            /// </summary>
            public dynamic JLBH {get;set;}
            public dynamic PLANNAME { get; set; }
            public dynamic GWID { get; set; }
            public dynamic KSSJ { get; set; }
            public dynamic JSSJ { get; set; }
            public dynamic ZT { get; set; }
            public dynamic DWSL { get; set; }
            public dynamic PERSON_ID { get; set; }
            public dynamic FDMC { get; set; }
            public dynamic MDID { get; set; }
            public dynamic JCPCNAME { get; set; }
        }
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "40300001";
        /// <summary>
        /// 数据
        /// </summary>
         public dynamic data;
        #endregion
        /// <summary>
        /// 接口名称
        /// </summary>
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// 主方法
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string returnMsg = string.Empty;
                List<results> returnData = new List<results>();
                    JObject optionData = JObject.Parse(data.ToString());
                    #region SQL语句
                    string dbs = string.Empty;
                    string sql = string.Empty;
                    dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                    MDTCommonFun fun = new MDTCommonFun();

                    sql = "select A.JLBH,A.PLNAME AS PLANNAME,A.GWID,To_Char(A.KSSJ,'YYYY-MM-DD') AS KSSJ,";
                    // KSSJ and JSSJ are formatted in SQL as YYYY-MM-DD text, and DWSL counts the
                    // XCFW_PL_ITEM rows that share this plan's JLBH and MDID.
                    sql = sql + "To_Char(A.JSSJ,'YYYY-MM-DD') AS JSSJ,A.ZT,(SELECT COUNT(*) FROM XCFW_PL_ITEM I WHERE I.JLBH=A.JLBH AND A.MDID=I.MDID) AS DWSL,A.PERSON_ID,B.FDMC,A.MDID,C.JCPCNAME";
                    sql = sql + " from XCFW_PL A,XCFW_JCPC C,FDDEF B where A.MDID = B.FDBH AND A.JCPCID=C.JCPCID";
                    // Missing gwId or mdId keys convert to 0; non-numeric values throw and fail
                    // the call.
                    sql = sql + " and A.GWID=" + Convert.ToInt64(optionData["gwId"]);
                    sql = sql + " and A.MDID=" + Convert.ToInt64(optionData["mdId"]);
                    // nvl treats a NULL ZT as 0, so plans with no status match a request for
                    // status 0.
                    sql = sql + " and nvl(A.ZT,'0')=" + Convert.ToInt64(optionData["status"]);

                    // This test compares the raw text while the SQL filter uses the Int64 value,
                    // so a status of "00" filters on ZT 0 yet still takes the person branch. A
                    // missing status makes ToString throw and fails the call.
                    if (optionData["status"].ToString() != "0")
                    {
                        sql = sql + " and PERSON_ID = " + Convert.ToInt64(optionData["person_id"]);
                    }
                    else {
                        // trunc(sysdate) drops the time of day, so a plan ending today still
                        // matches.
                        sql = sql + " and KSSJ<=trunc(sysdate) and JSSJ>= trunc(sysdate) ";
                    }
                    sql = sql + " order by A.PLNAME";
                    DataTable allTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                    // Zero rows gives a successful empty list.
                    foreach (DataRow row in allTable.Rows)
                    {
                        results reselt = new results();
                        reselt.JLBH = row["JLBH"];
                        reselt.PLANNAME = row["PLANNAME"];
                        reselt.GWID = row["GWID"];
                        reselt.KSSJ = row["KSSJ"];
                        reselt.JSSJ = row["JSSJ"];
                        reselt.ZT = row["ZT"];
                        reselt.DWSL = row["DWSL"];
                        reselt.PERSON_ID = row["PERSON_ID"];
                        reselt.FDMC = row["FDMC"];
                        reselt.MDID = row["MDID"];
                        reselt.JCPCNAME = row["JCPCNAME"];
                        returnData.Add(reselt);
                    }
                    #endregion


                log.Debug(OP_METHOD + "成功---");
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = returnData
                };

                return result;

            }
            catch (Exception e)
            {
                // Only the message is logged; the caller receives a fixed failure message.
                log.Error(OP_METHOD + "异常---" + e.Message);
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                    RetMsg = "调用失败"
                };

                return result;
            }

        }
    }

}
