/*
 * Builds a two-level category tree from SPFL_SMGModel rows with BJ_SY = 1 and level JC 1 or 2,
 * optionally limited to codes that begin with the request's code. The connection is chosen the
 * same way as in the other handlers: a decrypted DB_ADDR when dbtype is "0", otherwise the
 * configured db setting. Each level-1 row becomes a content node, and its children are the level-2
 * rows whose first two code characters equal the parent's whole code. Failures of any step,
 * including parsing, the connection or the query, are caught and returned as ServerError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using System.Data;
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// 商品TAB查询
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.CATEGORYLIST.QUERY")]
    public class SAASCATEGORYLISTQueryRequest : MDTRequest
    {

        private readonly string OP_METHOD = "SAAS.MDT.CATEGORYLIST.QUERY";
        public object data;
        /// <summary>
        /// Wrapper returned as Data, with one content node per level-1 row.
        /// </summary>
        private class results
        {
            public List<content> content = new List<content>();
        }
        /// <summary>
        /// One level-1 category, where value is its SPFL code and children holds its level-2 codes.
        /// </summary>
        private class content
        {
            public dynamic value { get; set; }
            //名称
            public dynamic label { get; set; }
            public List<children> children = new List<children>();
        }
        private class children
        {
            public dynamic value { get; set; }
            //名称
            public dynamic label { get; set; }
        }
        public override String GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            var Data = string.Empty;
            results result = new results();
            List<content> result2 = new List<content>();
            //将调用数据转换为json格式，方便后边方法进一步解析
            try
            {
                JObject jsondata = JObject.Parse(data.ToString());
                string db_addr = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db_addr = MDTCommonFun.DesDecrypt(jsondata["DB_ADDR"].ToString(), jsondata["SHDM"].ToString());
                else
                    db_addr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mDTCommonFun = new MDTCommonFun();
                SqlSugarClient Db = mDTCommonFun.Sugar(OP_METHOD, jsondata["m_AuthId"].ToString(), db_addr, SqlSugar.DbType.Oracle, true);
                string code = "";
                // The code acts as a prefix, so "01" keeps "01" and "0105" but drops "02".
                if (jsondata.Property("code") != null && jsondata["code"].ToString() != "")
                {//类型
                    code = jsondata["code"].ToString();
                }
                // Ordering by SPFL makes parents, and the children under each parent, come out in
                // code order.
                var spfldt = Db.Queryable<Model.SPFL_SMGModel>().Where(it => it.BJ_SY == 1).In(it => it.JC, new int[] { 1, 2 }).WhereIF(jsondata.Property("code") != null && jsondata["code"].ToString() != "", it => it.SPFL.StartsWith(code)).OrderBy(it => it.SPFL).Select(it => new { SPFL = it.SPFL, NAME = it.NAME, JC = it.JC }).ToDataTable();
                foreach (DataRow row in spfldt.Rows)
                {
                    // Level-2 rows are never emitted on their own; they appear only inside a
                    // matching parent, and any other JC value is skipped.
                    if (Convert.ToInt32(row["JC"]) == 1)
                    {
                        var childs = new content();
                        childs.label = row["NAME"];
                        childs.value = row["SPFL"];
                        List<children> results = new List<children>();
                        // Each parent rescans all rows, so the work grows with the square of the
                        // row count.
                        foreach (DataRow row2 in spfldt.Rows)
                        {
                            // For example, parent "01" takes child "0105" because Substring(0, 2)
                            // gives "01". A parent whose code is longer than two characters gets
                            // no children, and a level-2 code shorter than two characters makes
                            // Substring throw. A prefix like "0105" keeps the child but filters
                            // out its parent "01", so the result is empty.
                            if (Convert.ToInt32(row2["JC"]) == 2 && row2["SPFL"].ToString().Substring(0, 2) == row["SPFL"].ToString())
                            {
                                var res = new children();
                                res.label = row2["NAME"];
                                res.value = row2["SPFL"];
                                results.Add(res);
                            }
                        }
                        childs.children = results;
                        result2.Add(childs);
                    }
                }
                result.content = result2;
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = result };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ServerError, RetMsg = "调用失败" };
            }
        }

    }
}
