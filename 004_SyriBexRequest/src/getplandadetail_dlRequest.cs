/*
 * Fetches plan rows from XCFW_PL by JLBH, GWID and MDID, joined with FDDEF for the store name, and
 * returns them as a list of results records. Dates are passed through without SQL formatting, and
 * DWSL is read from its own column rather than counted. No match is a success with an empty list;
 * any exception gives a generic failure result.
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
    [MDTRequestDescription(OpType = "40300005")]
    public class getplandadetail_dlRequest : MDTRequest
    {
        #region 参数
        /// <summary>
        /// 接口返回字段
        /// </summary>
        class results
        {
            /// <summary>
            /// Each member holds the raw column value; KSSJ and JSSJ are passed through as the
            /// provider returns them, and a NULL column arrives as DBNull.
            /// </summary>
            public dynamic PLANID { get; set; }
            public dynamic PLANNAME { get; set; }
            public dynamic GWID { get; set; }
            public dynamic KSSJ { get; set; }
            public dynamic JSSJ { get; set; }
            public dynamic ZT { get; set; }
            public dynamic DWSL { get; set; }
            public dynamic FDMC { get; set; }
            public dynamic MDID { get; set; }
            public dynamic PERSON_ID { get; set; }
        }
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "40300005";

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
                // data must hold JSON object text, or parsing throws and the call fails.
                JObject optionData = JObject.Parse(data.ToString());
                #region SQL语句
                string dbs = string.Empty;
                string sql = string.Empty;
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun fun = new MDTCommonFun();

                // JLBH is aliased to PLANID, so the record exposes it under that name.
                sql = "select A.JLBH AS PLANID,A.PLNAME AS PLANNAME,A.GWID,A.KSSJ,A.JSSJ,A.ZT,A.DWSL,B.FDMC,A.MDID,A.PERSON_ID";
                sql = sql + " from XCFW_PL A,FDDEF B where A.MDID=B.FDBH";
                // Keys are read as planId, GWID and MDID. JObject lookup is case-sensitive, so a
                // request using gwId or mdId finds no key, and the value converts to 0 and filters
                // on 0 instead of failing.
                sql = sql + " and JLBH=" + Convert.ToInt64(optionData["planId"]);
                sql = sql + " and GWID=" + Convert.ToInt64(optionData["GWID"]);
                sql = sql + " and MDID=" + Convert.ToInt64(optionData["MDID"]);
                DataTable allTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                // Every returned row is copied into its own record.
                foreach (DataRow row in allTable.Rows)
                {
                    results reselt = new results();
                    reselt.PLANID = row["PLANID"];
                    reselt.PLANNAME = row["PLANNAME"];
                    reselt.GWID = row["GWID"];
                    reselt.KSSJ = row["KSSJ"];
                    reselt.JSSJ = row["JSSJ"];
                    reselt.ZT = row["ZT"];
                    reselt.DWSL = row["DWSL"];
                    reselt.FDMC = row["FDMC"];
                    reselt.MDID = row["MDID"];
                    reselt.PERSON_ID = row["PERSON_ID"];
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
                // Only the message is logged; the caller gets the fixed failure message.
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
