/*
 * Pages through WY_DPJCJL records joined to WY_SHOPDEF for the SAAS.MDT.SHOW_JCJL operation.
 * Execute reads optional pageSize and pageNo values. It then adds one condition for each non-empty
 * filter: FDBH, JLBH, HTH, JCLX, CFZL and a KSRQ to JSRQ date range. The sorted query is wrapped
 * in a rownum layer so that only the requested page is kept. Each row becomes a JCJLList item that
 * carries both the JCLX and CFZL codes and their label text. Any exception, such as a non-integer
 * page value or a rejected filter, is logged and returned as an Error result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SHOW_JCJL")]
    public class GetShow_jcjlRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SHOW_JCJL";

        #region "返回数据集"
        /// <summary>
        /// One record of the result. JCRQ is RQ formatted as yyyy-mm-dd text, and the other
        /// properties hold raw cell values.
        /// </summary>
        class JCJLList
        {
            public object JLBH { get; set; }
            public object HTH { get; set; }
            public object JCRQ { get; set; }
            public object SHOPMC { get; set; }
            public object JCLX { get; set; }
            public object CFZL { get; set; }
            public object JCLXMC { get; set; }
            public object CFZLMC { get; set; }
            public object FDBH { get; set; }
            public object SHOPID { get; set; }
            public object RYMC { get; set; }
            public object CFJE { get; set; }
            public object JCNR { get; set; }
            public object HFNR { get; set; }
            public object BZ { get; set; }
            public object JCFS { get; set; }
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
                List<JCJLList> JCJLSList = new List<JCJLList>();
                JObject obj = JObject.Parse(data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                // A missing or empty paging value stays 0, which turns paging off below. A value
                // that Convert.ToInt32 cannot read throws into the catch block.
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
                // The innermost query is sorted first and rownum is taken in the layer around it,
                // so YM numbers the rows in JLBH-descending order before the page is cut.
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                // The CASE expressions map codes 0 and 1 to fixed label text. Any other code gives
                // NULL in JCLXMC or CFZLMC.
                sql += " SELECT K.JLBH,K.HTH,TO_CHAR(K.RQ,'yyyy-mm-dd') AS JCRQ,S.SHOPMC,(case K.JCLX when 0 then '奖励' when 1 then '惩罚' end) AS JCLXMC,";
                sql += " (case K.CFZL when 0 then '一般' when 1 then '严重' end) AS CFZLMC,K.FDBH,K.SHOPID,K.JCLX,K.CFZL,K.RYMC,K.CFJE,K.JCNR,K.HFNR,K.BZ,K.JCFS";
                sql += " FROM WY_DPJCJL K,WY_SHOPDEF S WHERE K.SHOPID = S.SHOPID ";
                if (obj.Property("FDBH") != null && obj["FDBH"].ToString() != "")
                {
                    sql += " AND K.FDBH =" + SqlText.Number(obj["FDBH"]);
                }
                if (obj.Property("JLBH") != null && obj["JLBH"].ToString() != "")
                {
                    sql += " AND K.JLBH =" + SqlText.Number(obj["JLBH"]);
                }
                if (obj.Property("HTH") != null && obj["HTH"].ToString() != "")
                {
                    sql += " AND K.HTH =" + SqlText.Number(obj["HTH"]);
                }
                if (obj.Property("JCLX") != null && obj["JCLX"].ToString() != "")
                {
                    // IN lets JCLX, and CFZL below, carry a comma list such as 0,1, which
                    // SqlText.Number accepts.
                    sql += " AND K.JCLX in (" + SqlText.Number(obj["JCLX"]) + ")";
                }
                if (obj.Property("CFZL") != null && obj["CFZL"].ToString() != "")
                {
                    sql += " AND K.CFZL in (" + SqlText.Number(obj["CFZL"]) + ")";
                }
                if (obj.Property("KSRQ") != null && obj["KSRQ"].ToString() != "")
                {
                    // KSRQ and JSRQ are read with the YYYY/MM/DD mask, and any single quote in
                    // them is doubled by SqlText.Quote.
                    sql += " AND K.RQ >= TO_DATE('" + SqlText.Quote(obj["KSRQ"]) + "','YYYY/MM/DD')";
                }
                if (obj.Property("JSRQ") != null && obj["JSRQ"].ToString() != "")
                {
                    // RQ must fall before the midnight that follows JSRQ, so records at any time
                    // on the JSRQ day are included.
                    sql += " AND K.RQ <  TO_DATE('" + SqlText.Quote(obj["JSRQ"]) + "','YYYY/MM/DD') + 1";
                }
                sql += " order by K.JLBH desc";
                // Paging needs both values to be non-zero: pageSize 20 with pageNo 3 keeps YM 41
                // to 60. Otherwise every matching row is returned.
                if (pageSize != 0 && pageNo != 0)
                {
                    sql += ") Z) WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + pageSize * pageNo + "";
                }
                else
                {
                    sql += ") Z)";
                }
                DataTable DT1 = MDTCommonFun.Table(db, sql, OP_METHOD);
                // An empty result leaves JCJLSList empty and still returns OK.
                if (DT1 != null && DT1.Rows.Count > 0)
                {
                    foreach (DataRow dr in DT1.Rows)
                    {
                        JCJLList JCJL = new JCJLList();
                        JCJL.JLBH = dr["JLBH"];
                        JCJL.HTH = dr["HTH"];
                        JCJL.JCRQ = dr["JCRQ"];
                        JCJL.SHOPMC = dr["SHOPMC"];
                        JCJL.JCLX = dr["JCLX"];
                        JCJL.CFZL = dr["CFZL"];
                        JCJL.JCLXMC = dr["JCLXMC"];
                        JCJL.CFZLMC = dr["CFZLMC"];
                        JCJL.FDBH = dr["FDBH"];
                        JCJL.SHOPID = dr["SHOPID"];
                        JCJL.RYMC = dr["RYMC"];
                        JCJL.CFJE = dr["CFJE"];
                        JCJL.JCNR = dr["JCNR"];
                        JCJL.HFNR = dr["HFNR"];
                        JCJL.BZ = dr["BZ"];
                        JCJL.JCFS = dr["JCFS"];
                        JCJLSList.Add(JCJL);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = JCJLSList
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
