/*
 * Answers a department-list query. It builds a SqlSugar three-table join from the request's
 * comma-separated store ids and department code prefixes, then folds the flat rows into a tree at
 * most three levels deep. Execute parses data as JSON and picks the database address from config
 * or from the request. It runs the query into a DataTable and nests rows into content, childrens
 * and children objects by relative level and code prefix. Any exception is logged and returned as
 * an error result with no data.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using static SyriBex.Request.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.DEPTLIST.QUERY")]
    public class SAASDEPTLISTQueryRequest : MDTRequest
    {
        #region Request Body DEMO
        //{
        //	"id":"MDT201710310000000000004001",
        //	"optype":"SAAS.MDT.DEPTLIST.QUERY",
        //	"version":"1.0",
        //	"data":{
        //          "storeId":"1",
        //          "deptCode":"11110101"
        //      }
        //}
        public object data;

        #endregion
        #region ApiName
        /// <summary>
        /// Returned as the API name, passed to MDTCommonFun.Sugar, and used as the prefix of every
        /// log line written by Execute.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.DEPTLIST.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        #endregion

        #region Execute
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string msg = string.Empty;
                results results = new results();
                List<content> list = new List<content>();

                // data must serialize to a JSON object; anything else throws here and ends in the
                // error result from the catch block.
                JObject j = JObject.Parse(data.ToString());
                //数据库
                string m_dbAddr = "";
                // With dbtype "0" the address is decrypted from the request's DB_ADDR using SHDM;
                // any other value uses the configured "db" setting and ignores both fields.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    m_dbAddr = MDTCommonFun.DesDecrypt(j["DB_ADDR"].ToString(), j["SHDM"].ToString());
                else
                    m_dbAddr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();
                var a = mDTCommonFun.Sugar(OP_METHOD, j["m_AuthId"].ToString(), m_dbAddr, SqlSugar.DbType.Oracle);
                List<decimal> idList = new List<decimal>();
                DataTable dataTable = null;
                string deptcode = "";
                List<SugarParameter> deptParams = new List<SugarParameter>();
                // Empty entries are skipped, so "1,,3" gives [1, 3]; a non-numeric entry throws
                // FormatException and fails the whole request.
                if (j.Property("storeId") != null && j["storeId"].ToString() != "")
                {
                    List<string> ids = j["storeId"].ToString().Split(",").ToList();
                    for (int i = 0; i < ids.Count; i++)
                    {
                        if (ids[i].ToString() != "")
                            idList.Add(Convert.ToDecimal(ids[i]));
                    }
                    var idListNoDuplicates = idList.Distinct();
                }
                if (j.Property("deptCode") != null && j["deptCode"].ToString() != "")
                {
                    string[] depts = j["deptCode"].ToString().Split(",");
                    for (int i = 0; i < depts.Length; i++)
                    {
                        if (depts[i].ToString() != "")
                        {
                            // Each non-empty code gets its own bind parameter numbered by the
                            // current count, so "11,12" yields :deptCode0 and :deptCode1, each
                            // matched as a prefix through LIKE with a trailing '%'.
                            string paramName = ":deptCode" + deptParams.Count;
                            deptcode += " BM2.BMDM LIKE " + paramName + " || '%' OR";
                            deptParams.Add(new SugarParameter(paramName, depts[i]));
                        }
                    }
                    // Dropping three characters removes the trailing " OR"; the parentheses keep
                    // the OR chain grouped when it is combined with the store filter.
                    deptcode = deptcode.Substring(0, deptcode.Length - 3);
                    deptcode = "(" + deptcode + ")";
                }
                // Each B2C_MDDY row finds its department BM1 by MDDM. BM2 takes every department
                // whose code starts with BM1's code and whose BMJB lies 0 to 2 levels below. The
                // selected BMJB is that relative depth: with BM1 at level 2, rows at levels 2, 3
                // and 4 come back as 0, 1 and 2.
                dataTable = a.Queryable<B2C_MDDYModel, BMModel, BMModel>((B2C_MDDY, BM1, BM2) => B2C_MDDY.MDDM == BM1.BMDM && BM2.BMDM.StartsWith(BM1.BMDM) && BM2.BMJB >= BM1.BMJB && BM2.BMJB <= BM1.BMJB + 2)
                    .WhereIF(idList != null && idList.Count > 0, (B2C_MDDY, BM1, BM2) => idList.Contains(BM1.FDBH))
                    .WhereIF(deptcode != "", deptcode, deptParams)
                    .OrderBy((B2C_MDDY, BM1, BM2) => BM2.FDBH)
                    .OrderBy((B2C_MDDY, BM1, BM2) => BM2.BMDM)
                    .Select((B2C_MDDY, BM1, BM2) => new { BMDM= BM2.BMDM, DEPT_NAME= BM2.DEPT_NAME, BMJB= BM2.BMJB - BM1.BMJB }).ToDataTable();
                #region 查询BMJB列的最小值
                if (dataTable.Rows.Count > 0)
                {
                    // Roots are the shallowest relative level left after filtering, normally 0
                    // because BM1 also matches itself as BM2. If the code filter keeps only
                    // level-1 rows, the minimum is 1, those rows become roots and every grandchild
                    // list stays empty.
                    decimal results3 = (decimal)dataTable.Compute("Min(BMJB)", null);

                    foreach (DataRow results2 in dataTable.Rows)
                    {
                        if ((decimal)Convert.ToInt32(results2["BMJB"]) == results3)
                        {
                            content contents1 = new content();
                            contents1.label = results2["DEPT_NAME"];
                            contents1.value = results2["BMDM"];
                            List<childrens> list1 = new List<childrens>();
                            foreach (DataRow results1 in dataTable.Rows)
                            {
                                // A child sits one level deeper and starts with the root's code,
                                // tested by cutting it to the root code's length: root "1111"
                                // accepts "111101" but not "111201".
                                if ((decimal)Convert.ToInt32(results1["BMJB"]) == results3 + 1 && results1["BMDM"].ToString().Substring(0, results2["BMDM"].ToString().Length) == results2["BMDM"].ToString())
                                {
                                    childrens node1 = new childrens();
                                    node1.label = results1["DEPT_NAME"];
                                    node1.value = results1["BMDM"];
                                    List<children> cldrenlist2 = new List<children>();
                                    foreach (DataRow results0 in dataTable.Rows)
                                    {
                                        // Same rule one level further, with the child's code as
                                        // the prefix.
                                        if ((decimal)Convert.ToInt32(results0["BMJB"]) == results3 + 2 && results0["BMDM"].ToString().Substring(0, results1["BMDM"].ToString().Length) == results1["BMDM"].ToString())
                                        {
                                            children cldren1 = new children();
                                            cldren1.label = results0["DEPT_NAME"];
                                            cldren1.value = results0["BMDM"];
                                            cldrenlist2.Add(cldren1);
                                        }                                       
                                    }
                                    node1.children = cldrenlist2;
                                    list1.Add(node1);
                                }                                
                            }
                            contents1.children = list1;
                            list.Add(contents1);
                        }
                    }
                }
                #endregion
                results.content = list;
                log.Debug($"{OP_METHOD}成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = results };
            }
            catch (Exception ex)
            {
                log.Error($"{OP_METHOD}异常---{ex.Message}");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "调用失败" };
            }
        }
        class results
        {
            public List<content> content = new List<content>();
        }
        class content
        {
            public object value { get; set; }
            public object label { get; set; }
            public List<childrens> children = new List<childrens>();
        }
        class childrens
        {
            public object value { get; set; }
            public object label { get; set; }
            public List<children> children = new List<children>();
        }
        /// <summary>
        /// The leaf tier has no children member, matching the two-level depth cap in the query.
        /// </summary>
        class children
        {
            public object value { get; set; }
            public object label { get; set; }
        }
        #endregion
    }
}
