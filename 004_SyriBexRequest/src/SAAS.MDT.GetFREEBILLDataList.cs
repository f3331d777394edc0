/*
 * Pages through FREEBILL records whose ZXR is null. Each record is joined to WLDW, the WY_* tables
 * and DZKH_FWFL, and returns JLBH, CODE, WLDWMC, FWMC, MODULEID and FWDM. Optional request fields
 * add filters, and the inner query groups the rows and orders them by JLBH descending. rownum then
 * numbers that ordered set as YM, and the outer WHERE keeps one page of YM values. Rows come back
 * through MDTCommonFun.Table and are copied into results; errors become a failure result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.GetFREEBILLDataList")]
    public class SAASGetFREEBILLDataListQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.GetFREEBILLDataList";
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

                // When pageSize or pageNo is missing or empty, the defaults return the first page
                // of ten rows. A non-numeric value makes Convert.ToInt32 throw into the failure
                // path.
                int pagesize = 10;
                int pageno = 1;
                if (j.Property("pageSize") != null && j["pageSize"].ToString() != "")
                    pagesize = Convert.ToInt32(j["pageSize"]);
                if (j.Property("pageNo") != null && j["pageNo"].ToString() != "")
                    pageno = Convert.ToInt32(j["pageNo"]);

                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;

                string sql = " select * FROM (select rownum YM, A.* FROM (SELECT F.JLBH,W.CODE,W.NAME WLDWMC,X.XSDDMC,D.FWMC,D.FWDM,F.MODULEID ";
                sql += " FROM FREEBILL F,WLDW W,WY_WLDPITEM M,WY_XSDD X,WY_WLDPDEF E ,DZKH_FWFL   D ";
                sql += " WHERE F.WLDW=W.CODE AND M.SHOPID=F.SHOPID AND X.XSDDID=E.XSDDID AND M.WLDPID=E.WLDPID  AND D.FWDM=F.FWDM AND F.ZXR IS NULL";

                if (j.Property("FDBH") != null && j["FDBH"].ToString() != "")
                {
                    // FDBH goes through Convert.ToInt64, so only a number reaches the SQL;
                    // anything else throws into the failure path.
                    sql += " and F.FDBH = " + Convert.ToInt64(j["FDBH"]) + "";
                }
                if (j.Property("DJRQ") != null && j["DJRQ"].ToString() != "")
                {
                    // DJRQ is an inclusive lower bound on F.DJRQ. Oracle parses it with the
                    // YYYY-MM-DD mask, so text in another shape makes the query fail.
                    sql += " and F.DJRQ >= TO_DATE('" + j["DJRQ"].ToString().Replace("'", "''") + "','YYYY-MM-DD')";
                }
                if (j.Property("FWDM") != null && j["FWDM"].ToString() != "")
                {
                    // FWDM is a prefix match and WLDW an exact match. Both have single quotes
                    // doubled so they stay string literals.
                    sql += " and F.FWDM LIKE '" + j["FWDM"].ToString().Replace("'", "''") + "%'";
                }
                if (j.Property("WLDW") != null && j["WLDW"].ToString() != "")
                {
                    sql += " and F.WLDW='" + j["WLDW"].ToString().Replace("'", "''") + "'";
                }                
                // Grouping collapses joined rows that share every selected column into one record.
                // The ORDER BY sits inside the subquery, before rownum is taken in the outer
                // select, so YM follows JLBH descending.
                sql += "  group by F.JLBH,W.CODE,W.NAME,X.XSDDMC,D.FWMC,F.MODULEID,D.FWDM order by F.JLBH desc) A)";
                if (pagesize != 0 && pageno != 0)
                {
                    // Example: pageSize 20 and pageNo 3 give YM BETWEEN 41 AND 60. A zero in
                    // either value skips this clause and returns all rows, while negative values
                    // give a range that matches nothing. The bounds use int arithmetic, so very
                    // large inputs wrap around.
                    sql += " WHERE YM BETWEEN " + (pagesize * (pageno - 1) + 1) + " AND " + (pagesize * pageno) + "";
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    // Values are copied as raw column objects. The grouped, page-limited rows keep
                    // the JLBH-descending order of the query.
                    r.JLBH = row["JLBH"];
                    r.CODE = row["CODE"];
                    r.WLDWMC = row["WLDWMC"];
                    r.FWMC = row["FWMC"];
                    r.MODULEID = row["MODULEID"];
                    r.FWDM = row["FWDM"];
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
            public object JLBH { get; set; }
            public object CODE { get; set; }
            public object WLDWMC { get; set; }
            public object FWMC { get; set; }
            public object MODULEID { get; set; }
            public object FWDM { get; set; }

        }

    }

}
