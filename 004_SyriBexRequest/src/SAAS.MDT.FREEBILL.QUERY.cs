/*
 * Serves the FREEBILL query operation by parsing the JSON request body and building an Oracle
 * SELECT that joins FREEBILL rows to the WLDW, WY_WLDPITEM, WY_WLDPDEF and WY_XSDD tables, with
 * optional JLBH and MODULEID filters appended. The SQL runs through MDTCommonFun.Table on the
 * connection string from the MDTWebApiConfig db setting, and every returned row is copied into a
 * results object. Any exception is logged and turned into a Failed result instead of propagating,
 * including a numeric filter rejected by MDTSqlValue.Number.
 */
using System;
using System.Collections.Generic;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL.QUERY")]
    public class SAASFREEBILLQueryRequest : MDTRequest
    {
        /// <summary>
        /// Raw request payload; Execute calls ToString on it and parses the text as a JSON object,
        /// so it must hold a JSON object string or a token whose text is one.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL.QUERY";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlWhere = string.Empty;
                List<results> results = new List<results>();
                JObject json = JObject.Parse(data.ToString());
                string constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // DJRQ is also selected as DJRQ1, formatted by to_char as YYYY/MM/DD, and that
                // text is what the mapping below puts into result.DJRQ; WLDWMC and XSDDMC come
                // from the joined WLDW and WY_XSDD rows.
                string strSql = @" SELECT L.*,to_char(L.DJRQ,'YYYY/MM/DD' ) DJRQ1,W.NAME WLDWMC,X.XSDDMC,M.SHOPID FROM FREEBILL L,WLDW W,WY_WLDPITEM M,WY_XSDD X,WY_WLDPDEF E WHERE L.WLDW=W.CODE AND M.SHOPID=L.SHOPID AND X.XSDDID=E.XSDDID AND M.WLDPID=E.WLDPID";
                // A filter is added only when the key exists and its text is non-empty, so
                // {"JLBH":""} returns all joined rows; MDTSqlValue.Number throws on non-numeric
                // text such as "12a", which ends in the catch.
                if (json.Property("JLBH") != null && json["JLBH"].ToString() != "")
                {
                    strSql += @" and JLBH = " + MDTSqlValue.Number(json["JLBH"]);
                }
                if (json.Property("MODULEID") != null && json["MODULEID"].ToString() != "")
                {
                    strSql += @" and MODULEID = " + MDTSqlValue.Number(json["MODULEID"]);
                }
                DataTable dt = MDTCommonFun.Table(constr, strSql, OP_METHOD);
                // Each cell is copied as-is into a dynamic property, so SQL NULLs arrive as
                // DBNull.Value rather than null; an empty result set yields an empty list with
                // Success.
                foreach (DataRow dr in dt.Rows)
                {
                     results result = new results();
                     result.JLBH = dr["JLBH"];
                     result.MODULEID = dr["MODULEID"];
                     result.WLDW = dr["WLDW"];
                     result.WLDWMC = dr["WLDWMC"];
                     result.FDBH = dr["FDBH"];
                     result.DEPTID = dr["DEPTID"];
                     result.BJSON = dr["BJSON"];
                     result.DJR = dr["DJR"];
                     result.DJRMC = dr["DJRMC"];
                     result.DJRQ = dr["DJRQ1"];
                     result.ZXR = dr["ZXR"];
                     result.ZXRMC = dr["ZXRMC"];
                     result.ZXRQ = dr["ZXRQ"];
                     result.FWDM = dr["FWDM"];
                     result.XSDDMC = dr["XSDDMC"];
                     result.SHOPID = dr["SHOPID"];
                     results.Add(result);
                }

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = results
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"
                };
            }
        }

        /// <summary>
        /// Holds one mapped row; its property names match the selected column names except DJRQ,
        /// which takes the formatted DJRQ1 text.
        /// </summary>
        private class results
        {
            public dynamic JLBH { get; set; }
            public dynamic MODULEID { get; set; }
            public dynamic WLDW { get; set; }
            public dynamic WLDWMC { get; set; }
            public dynamic FDBH { get; set; }
            public dynamic DEPTID { get; set; }
            public dynamic BJSON { get; set; }
            public dynamic DJR { get; set; }
            public dynamic DJRMC { get; set; }
            public dynamic DJRQ { get; set; }
            public dynamic ZXR { get; set; }
            public dynamic ZXRMC { get; set; }
            public dynamic ZXRQ { get; set; }
            public dynamic FWDM { get; set; }
            public dynamic XSDDMC { get; set; }
            public dynamic SHOPID { get; set; }
        }
    }


}
