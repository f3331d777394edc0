/*
 * Lists every row of SPJQDEF from the configured database through MDTCommonFun.Table, returning
 * JQID, JQMC and MRTID for each with no filtering or paging. The request payload must still parse
 * as JSON. Any exception is logged and reported as DATABASE_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SPJQ.QUERY")]
    public class SAASSPJQQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SPJQ.QUERY";
        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;
                List<results> list = new List<results>();
                // The payload is parsed but none of its fields is used; a payload that is not a
                // JSON object makes the call fail.
                JObject d = JObject.Parse(this.data.ToString());
                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
              
                sql = " SELECT * FROM SPJQDEF ";
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    // Values keep the types the data table holds, and an empty table yields an
                    // empty list with status OK.
                    r.JQID = dr["JQID"];
                    r.JQMC = dr["JQMC"];
                    r.MRTID = dr["MRTID"];
                    list.Add(r);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.DATABASE_ERROR,
                    RetMsg = "调用失败"
                };
            }
        }

        #region Private methods
        #region 列表
        /// <summary>
        /// Each instance becomes one element of the Data list, with property names matching the
        /// column names.
        /// </summary>
        private class results
        {
            public object JQID { get; set; }
            public object JQMC { get; set; }
            public object MRTID { get; set; }
         
        }
        #endregion

        #endregion
    }
}
