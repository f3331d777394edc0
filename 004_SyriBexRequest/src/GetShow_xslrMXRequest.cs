/*
 * Lists WY_XSJL records expanded to their WY_XSJLCM lines for the SAAS.MDT.SHOW_XSLRMX operation.
 * Each line is joined with FDMC from FDDEF, SPCODE and NAME from SPXX and NAME from SKFS. It also
 * gets the HTH, the WLDW CODE and NAME, and the shop, all reached through WY_SPXX. Execute applies
 * optional FDBH, DJR and JLBH filters from the request JSON, can cut one page through a rownum
 * wrapper, and maps every row into an XSJLMXList item. Any exception is logged and returned as an
 * Error result with its message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SHOW_XSLRMX")]
    public class GetShow_xslrMXRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SHOW_XSLRMX";

        #region "返回数据集"
        /// <summary>
        /// One detail row. KSRQ and JSRQ arrive as yyyy-mm-dd text, SPMC and SHOPDM as (code)name
        /// text, and the rest as raw cell values.
        /// </summary>
        class XSJLMXList
        {
            public object JLBH { get; set; }
            public object XSJE { get; set; }
            public object STATUS { get; set; }
            public object FDMC { get; set; }
            public object KSRQ { get; set; }
            public object JSRQ { get; set; }
            public object FDBH { get; set; }
            public object BZ { get; set; }
            public object PTBJ { get; set; }
            public object SP_ID { get; set; }
            public object SPCODE { get; set; }
            public object SPMC { get; set; }
            public object SKFS { get; set; }
            public object CODE { get; set; }
            public object SKFSNAME { get; set; }
            public object HTH { get; set; }
            public object ZHNAME { get; set; }
            public object SHOPDM { get; set; }
        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string reStr = string.Empty;
                List<XSJLMXList> XSJLMXLists = new List<XSJLMXList>();
                JObject obj = JObject.Parse(data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                // pageSize and pageNo stay 0 when missing or empty. Non-integer text makes
                // Convert.ToInt32 throw into the catch block.
                if (obj.Property("pageSize") != null && obj["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(obj["pageSize"]);
                }
                if (obj.Property("pageNo") != null && obj["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(obj["pageNo"]);
                }
                string sql = "";
                string db = "";
                db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun MSFun = new MDTCommonFun();
                // rownum is exposed as YM in the wrapper layer so the outer WHERE can select a
                // page by position.
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                sql += " select L.JLBH,L.FDBH,FD.FDMC,TO_CHAR(L.KSRQ,'yyyy-mm-dd') KSRQ,TO_CHAR(L.JSRQ,'yyyy-mm-dd') JSRQ,L.BZ,L.PTBJ,L.STATUS,";
                sql += " M.SP_ID,X.SPCODE,'('||X.SPCODE||')'||X.NAME SPMC,M.SKFS,S.NAME SKFSNAME,M.XSJE,H.HTH,W.CODE,W.NAME ZHNAME,'('||D.SHOPDM||')'||D.SHOPMC SHOPDM";
                // All nine tables are inner-joined. A line with no match in any one of them, such
                // as no WY_SPXX row for its SP_ID, is left out. An SP_ID with several WY_SPXX rows
                // yields one result row for each match.
                sql += " from WY_XSJL L,WY_XSJLCM M,SPXX X,SKFS S,HT H,WLDW W,WY_SPXX P,WY_SHOPDEF D ,FDDEF FD";
                sql += " WHERE L.JLBH=M.JLBH AND M.SP_ID=X.SP_ID AND M.SKFS=S.CODE  AND L.FDBH=FD.FDBH ";
                sql += " AND P.HTH=H.HTH and H.GHDWDM=W.CODE and X.SP_ID=P.SP_ID and P.SHOPID=D.SHOPID ";
                if (obj.Property("FDBH") != null && obj["FDBH"].ToString() != "")
                {
                    // FDBH goes into IN, so a comma list such as 1,2 selects several FDBH values
                    // at once.
                    sql += " AND L.FDBH IN (" + SqlText.Number(obj["FDBH"]) + ")";
                }
                if (obj.Property("DJR") != null && obj["DJR"].ToString() != "")
                {
                    sql += " AND L.DJR =" + SqlText.Number(obj["DJR"]);
                }
                if (obj.Property("JLBH") != null && obj["JLBH"].ToString() != "")
                {
                    sql += " AND L.JLBH =" + SqlText.Number(obj["JLBH"]);
                }
                // With pageSize 10 and pageNo 2 the outer filter keeps YM 11 to 20. If either
                // value is 0, all rows come back.
                if (pageSize != 0 && pageNo != 0)
                {
                    sql += ") Z) WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + pageSize * pageNo + "";
                }
                else
                {
                    sql += ") Z)";
                }
                DataTable DT1 = MDTCommonFun.Table(db, sql, OP_METHOD);
                // The column names read here must match the aliases in the SELECT above. A name
                // that is missing makes the DataRow indexer throw, which ends in the Error result.
                if (DT1 != null && DT1.Rows.Count > 0)
                {
                    foreach (DataRow dr in DT1.Rows)
                    {
                        XSJLMXList XSJLMX = new XSJLMXList();
                        XSJLMX.JLBH = dr["JLBH"];
                        XSJLMX.FDBH = dr["FDBH"];
                        XSJLMX.BZ = dr["BZ"];
                        XSJLMX.FDMC = dr["FDMC"];
                        XSJLMX.KSRQ = dr["KSRQ"];
                        XSJLMX.JSRQ = dr["JSRQ"];
                        XSJLMX.PTBJ = dr["PTBJ"];
                        XSJLMX.STATUS = dr["STATUS"];
                        XSJLMX.SP_ID = dr["SP_ID"];
                        XSJLMX.SPCODE = dr["SPCODE"];
                        XSJLMX.SPMC = dr["SPMC"];
                        XSJLMX.SKFS = dr["SKFS"];
                        XSJLMX.SKFSNAME = dr["SKFSNAME"];
                        XSJLMX.XSJE = dr["XSJE"];
                        XSJLMX.HTH = dr["HTH"];
                        XSJLMX.CODE = dr["CODE"];
                        XSJLMX.ZHNAME = dr["ZHNAME"];
                        XSJLMX.SHOPDM = dr["SHOPDM"];
                        XSJLMXLists.Add(XSJLMX);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = XSJLMXLists
                };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Error,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
    }
}
