/*
 * Returns the JC 2 rows of DZKH_FWFL with their FWID, FWDM, FWMC, MODULEID and WXTX. The result
 * can be limited to FWDM values beginning with the request's FWDM. The SQL is built as text and
 * run against the configured db through MDTCommonFun.Table, and each row is copied into a results
 * object. Errors are logged and turned into a failure result without Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_DZKH_FWFLXJ.QUERY")]
    public class SAASFWFLMODULEQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_DZKH_FWFLXJ.QUERY";
        public object data;

        public override string GetApiName()
        {
            // 获取接口名称
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                string shdm = string.Empty;
                List<results> lr = new List<results>();
                JObject j = JObject.Parse(data.ToString());  //解析JSON语句   

                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;

                string sql = " SELECT FWID,FWDM,FWMC,MODULEID,WXTX FROM DZKH_FWFL WHERE JC=2 ";
                // A missing or empty FWDM leaves the fixed JC=2 condition as the only filter, so
                // every such row is returned.
                if (j.Property("FWDM") != null && j["FWDM"].ToString() != "")
                {
                    // Doubling single quotes keeps the value inside the SQL string literal. The
                    // trailing % makes it a prefix match: FWDM "01" gives LIKE '01%', which
                    // matches "0101" but not "0201".
                    sql += " and FWDM LIKE '" + j["FWDM"].ToString().Replace("'", "''") + "%'";
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    // Values stay as raw column objects, including DBNull.Value for database
                    // nulls.
                    r.FWID = row["FWID"];
                    r.FWMC = row["FWMC"];
                    r.FWDM = row["FWDM"];
                    r.MODULEID = row["MODULEID"];
                    r.WXTX = row["WXTX"];

                    lr.Add(r);
                }
                log.Debug(OP_METHOD + "成功---" );
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = lr
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.ValAccountNoExtNamePair,
                    RetMsg = "调用失败"
                };
            }
        }

        private class results
        {
            public object FWID { get; set; }
            public object FWMC { get; set; }
            public object FWDM { get; set; }
            public object MODULEID { get; set; }
            public object WXTX { get; set; }
        }

    }
}
