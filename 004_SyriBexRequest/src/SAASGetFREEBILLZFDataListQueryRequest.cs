/*
 * Runs a paged Oracle query over FREEBILL joined with several lookup tables and returns the rows
 * as a list of results objects. Execute reads optional filters and paging from the JSON payload
 * and builds the SQL text by concatenation. It runs the query through MDTCommonFun.Table with the
 * "db" setting of MDTWebApiConfig and copies six columns from each row. Any exception yields
 * SystemError.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex.Controllers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = ("SAAS.MDT.GetFREEBILLZFDataList"))]
    public class SAASGetFREEBILLZFDataListQueryRequest : MDTRequest
    {
        /// <summary>
        /// Payload whose ToString() must be a JSON object. Every key it reads is optional.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.GetFREEBILLZFDataList";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {

                string eventid = String.Empty;
                // Collects one results object per returned row and becomes Data on success.
                List<results> rs = new List<results>();

                JObject jsonTemp = JObject.Parse(data.ToString());
                // The defaults apply when pageSize or pageNo is absent or empty.
                int PAGESIZE = 10, PAGE = 1;
                if (jsonTemp.Property("pageSize") != null && jsonTemp["pageSize"].ToString() != "") PAGESIZE = Convert.ToInt32(jsonTemp["pageSize"]);
                if (jsonTemp.Property("pageNo") != null && jsonTemp["pageNo"].ToString() != "") PAGE = Convert.ToInt32(jsonTemp["pageNo"]);

                string DBSTR = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                //查询条件
                string sql = " select * FROM ";
                // ROWNUM is taken as YM over the already ordered inner query, so the outer filter
                // can select a middle range. Filtering on ROWNUM directly with a lower bound above
                // 1 returns no rows in Oracle.
                sql = sql + "(select rownum YM, A.* FROM (SELECT F.JLBH,W.CODE,W.NAME WLDWMC,X.XSDDMC,D.FWMC,D.FWDM,F.MODULEID ";
                sql += " FROM FREEBILL F,WLDW W,WY_WLDPITEM M,WY_XSDD X,WY_WLDPDEF E ,DZKH_FWFL   D ";
                // F.ZXR=-1 is always applied, whatever filters the payload carries.
                sql += " WHERE F.WLDW=W.CODE AND M.SHOPID=F.SHOPID AND X.XSDDID=E.XSDDID AND M.WLDPID=E.WLDPID  AND D.FWDM=F.FWDM AND F.ZXR=-1";
                if (jsonTemp.Property("FDBH") != null && jsonTemp["FDBH"].ToString() != "")
                {
                    // Single quotes are doubled so that the value stays inside the SQL string
                    // literal.
                    sql += " and F.FDBH = '" + jsonTemp["FDBH"].ToString().Replace("'", "''") + "'";
                }
                if (jsonTemp.Property("DJRQ") != null && jsonTemp["DJRQ"].ToString() != "")
                {
                    // DJRQ must match the YYYY-MM-DD format; other text makes TO_DATE fail and
                    // ends in SystemError.
                    sql += " and F.DJRQ >= TO_DATE('" + jsonTemp["DJRQ"].ToString().Replace("'", "''") + "','YYYY-MM-DD')";
                }
                if (jsonTemp.Property("FWDM") != null && jsonTemp["FWDM"].ToString() != "")
                {
                    // FWDM is a prefix match. For example, "A1" matches codes starting with A1.
                    sql += " and F.FWDM LIKE '" + jsonTemp["FWDM"].ToString().Replace("'", "''") + "%'";
                }

                if (jsonTemp.Property("WLDW") != null && jsonTemp["WLDW"].ToString() != "")
                {
                    sql += " and F.WLDW='" + jsonTemp["WLDW"].ToString().Replace("'", "''") + "'";
                }
                // Grouping collapses duplicate rows from the joins, and the descending JLBH order
                // decides which rows land on each page.
                sql += "  group by F.JLBH,W.CODE,W.NAME,X.XSDDMC,D.FWMC,F.MODULEID,D.FWDM order by F.JLBH desc) A)";

                // A zero pageSize or pageNo skips the filter and returns every row. Example:
                // pageSize 10 and pageNo 3 select YM 21 to 30.
                if (PAGESIZE != 0 && PAGE != 0)
                {
                    sql = sql + " WHERE YM BETWEEN " + (PAGESIZE * (PAGE - 1) + 1) + " AND " + PAGESIZE * PAGE;
                }

                // Passes the connection setting, the SQL text and the op name to the shared table
                // helper.
                DataTable dt = MDTCommonFun.Table(DBSTR, sql, OP_METHOD);

                foreach (DataRow dr in dt.Rows)
                {
                    results res = new results();
                    // Values are copied as raw objects, so a NULL column stays DBNull.Value.
                    // XSDDMC is selected but not copied.
                    res.JLBH = dr["JLBH"];
                    res.CODE = dr["CODE"];
                    res.WLDWMC = dr["WLDWMC"];
                    res.FWMC = dr["FWMC"];
                    res.MODULEID = dr["MODULEID"];
                    res.FWDM = dr["FWDM"];
                    rs.Add(res);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = rs };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SystemError, RetMsg = "调用失败" };
            }
        }
        /// <summary>
        /// Row shape for the response. Each property holds the raw column value as object.
        /// </summary>
        private class results
        {
            public object JLBH { get; set; }
            public object CODE { get; set; }
            public object WLDWMC { get; set; }
            public object FWMC { get; set; }
            public object MODULEID { get; set; }
            public object FWDM { get; set; }
        }
    }

}
