/*
 * Searches BFVIS10.WLDW by exact CODE and/or NAME prefix and returns one page of CODE/NAME pairs,
 * renamed sCode and sName. The dbtype setting picks the database. When it is "0", the connection
 * comes from DesDecrypt over the request's DB_ADDR and SHDM; otherwise the configured db is used.
 * Paging wraps the query in a rownum subquery whose YM column the outer WHERE limits. Errors are
 * logged and become a failure result without Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "MDT.BFVIS.SRCH.WLDW")]
    public class SAASWLDWQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "MDT.BFVIS.SRCH.WLDW";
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

                // When pageSize or pageNo is missing or empty, the defaults return page 1 with 10
                // rows. A non-numeric value throws into the failure path.
                int pagesize = 10;
                int pageno = 1;
                if (j.Property("pageSize") != null && j["pageSize"].ToString() != "")
                    pagesize = Convert.ToInt32(j["pageSize"]);
                if (j.Property("pageNo") != null && j["pageNo"].ToString() != "")
                    pageno = Convert.ToInt32(j["pageNo"]);

                string db = "";
                // In the "0" branch, DB_ADDR and SHDM must both be present, or ToString on the
                // missing value throws.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db = MDTCommonFun.DesDecrypt(j["DB_ADDR"].ToString(), j["SHDM"].ToString());
                else
                    db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // WHERE 1=1 lets each optional filter be appended with a leading "and". The inner
                // query has no ORDER BY, so which rows fall on a page follows the order the
                // database returns them.
                string sql = " select * FROM (select rownum YM, A.* FROM (SELECT CODE,NAME FROM BFVIS10.WLDW WHERE 1=1 ";
                if (j.Property("sCode") != null && j["sCode"].ToString() != "")
                {
                    sql += " and CODE = '" + j["sCode"].ToString().Replace("'", "''") + "'";
                }
                if (j.Property("sName") != null && j["sName"].ToString() != "")
                {
                    // sName is a prefix LIKE, so "Ab" matches names starting with "Ab". Quotes are
                    // doubled in both filters so the values stay inside their literals.
                    sql += " and NAME LIKE '" + j["sName"].ToString().Replace("'", "''") + "%'";
                }                
                sql += " ) A)";
                if (pagesize != 0 && pageno != 0)
                {
                    // Example: pageSize 10 and pageNo 2 select YM 11 through 20. A zero in either
                    // value drops the clause and returns every match.
                    sql += " WHERE YM BETWEEN " + (pagesize * (pageno - 1) + 1) + " AND " + (pagesize * pageno) + "";
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    // The response renames the CODE and NAME columns to sCode and sName, the same
                    // keys the request uses as filters.
                    r.sCode = row["CODE"];
                    r.sName = row["NAME"];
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
            public object sCode { get; set; }
            public object sName { get; set; }

        }

    }

}
