/*
 * Builds a two-level tree of DZKH_FWFL entries, each node carrying FWMC as label and FWDM as
 * value. The dbtype setting picks the database. When it is "0", the connection comes from
 * MDTCommonFun.DesDecrypt over the request's DB_ADDR and SHDM; otherwise the configured db is
 * used. A SqlSugar query loads rows with JC 1 or 2, optionally narrowed to FWDM values starting
 * with the request's code. The loop then nests each JC 2 row under the JC 1 row whose FWDM equals
 * the child's first two characters. The tree is returned inside results.content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SqlSugar;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using static SyriBex.Request.Model;
using System.Net.Http;
using Newtonsoft.Json.Linq;


namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_DZKH_FWFLSEL.QUERY")]
    public class SAASDZKH_FWFLSELLISTQueryRequest: MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_DZKH_FWFLSEL.QUERY";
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
                string shdm = "";
                results rs = new results();
                List<content> clist = new List<content>();
                JObject c = JObject.Parse(data.ToString());

                string db = "";
                // In the "0" branch, a missing DB_ADDR or SHDM makes the JObject indexer return
                // null. The ToString call then throws, which ends in the failure result.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db = MDTCommonFun.DesDecrypt(c["DB_ADDR"].ToString(), c["SHDM"].ToString());
                else
                    db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun common = new MDTCommonFun();
                var sugarClient = common.Sugar(OP_METHOD, shdm, db, SqlSugar.DbType.Oracle, true, InitKeyType.SystemTable);
                string code = "";
                // A missing or empty code leaves the WhereIF below inactive, so every JC 1 and JC
                // 2 row is loaded.
                if (c.Property("code") != null && c["code"].ToString() != "")
                {
                    code = c["code"].ToString();
                }
                // The prefix filter applies to parents as well as children. For example, code "01"
                // keeps parent "01" and children "0101", "0102". Code "0101" drops parent "01", so
                // its child never reaches the tree. Ascending FWDM order fixes both parent order
                // in clist and child order under each parent.
                var tuple = sugarClient.Queryable<DZKH_FWFLModel>()
                            .Where(it => true)
                            .In(it => it.JC, 1, 2)
                            .WhereIF(c.Property("code") != null && c["code"].ToString() != "", it => it.FWDM.StartsWith(code))
                            .OrderBy(it => it.FWDM, OrderByType.Asc)
                            .Select(it => new { FWDM = it.FWDM, FWMC = it.FWMC, JC = it.JC })
                            .ToDataTable();
                foreach (DataRow drow in tuple.Rows)
                {
                    // Only JC 1 rows start a node. JC 2 rows are reached only through the inner
                    // scan below.
                    if (Convert.ToInt32(drow["JC"]) == 1)
                    {
                        content ct = new content();
                        ct.label = drow["FWMC"];
                        ct.value = drow["FWDM"];
                        List<children> cd = new List<children>();
                        // Every parent's children list begins with this entry, whose label and
                        // value are empty strings, ahead of any matched rows.
                        children cc = new children();
                        cc.label = "";
                        cc.value = "";
                        cd.Add(cc);
                        foreach (DataRow drow1 in tuple.Rows)
                        {
                            // The whole parent FWDM is compared with the child's first two
                            // characters, so a parent whose FWDM is not two characters long gets
                            // no real children. A JC 2 FWDM shorter than two characters makes
                            // Substring throw. Example: parent "01" collects "0101" and "0102" but
                            // not "0201". The scan covers all rows for each parent, so work grows
                            // with parents times rows.
                            if (Convert.ToInt32(drow1["JC"]) == 2 && drow1["FWDM"].ToString().Substring(0, 2) == drow["FWDM"].ToString())
                            {
                                children cc1 = new children();
                                cc1.label = drow1["FWMC"];
                                cc1.value = drow1["FWDM"];
                                cd.Add(cc1);
                            }
                        }
                        if (cd.Count > 0)
                        {
                            ct.children = cd;
                        }
                        clist.Add(ct);
                    }
                }
                rs.content = clist;
                log.Debug(OP_METHOD + "成功---" );
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = rs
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
            /// <summary>
            /// Wrapping the list in this object puts the tree under a content member of Data rather
            /// than returning the bare list.
            /// </summary>
            public List<content> content = new List<content>();
        }

        private class content
        {
            public object value { get; set; }
            public object label { get; set; }
            public List<children> children = new List<children>();
        }

        private class children
        {
            public object value { get; set; }
            public object label { get; set; }
        }

    }
}
