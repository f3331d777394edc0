/*
 * Returns the FWDM/FWMC rows whose level JC is 1 or 2 as a two-level tree. Execute picks a
 * connection string and queries DZKH_FWFLModel through SqlSugar, filtered by an optional code
 * prefix and ordered by FWDM. It then nests each level-2 row under the level-1 row whose code
 * equals the child's first two characters. The tree is wrapped in a results object whose content
 * list holds the top-level nodes.
 */
using System;
using System.Collections.Generic;
using Bravalia.Platform.Utils;
using BFLogFactory;
using System.Data;
using static SyriBex.Request.Model;
using Newtonsoft.Json.Linq;
using SqlSugar;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_DZKH_FWFL.QUERY")]
    public class SAASDZKH_FWFLLISTQueryRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_DZKH_FWFL.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string sqlWhere = string.Empty;
            
            results results = new results();
            List<content> _content = new List<content>();
            try
            {
                JObject json = JObject.Parse(data.ToString());
                string constr = "";
                // When the dbtype setting is "0", the connection string comes from the request:
                // DB_ADDR is passed to MDTCommonFun.DesDecrypt with SHDM as the second argument.
                // Otherwise the configured db string is used. A missing DB_ADDR or SHDM in that
                // mode throws and ends in the catch.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    constr = MDTCommonFun.DesDecrypt(json["DB_ADDR"].ToString(), json["SHDM"].ToString());
                else
                    constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mdtcf = new MDTCommonFun();
                var db = mdtcf.Sugar(OP_METHOD, "", constr, SqlSugar.DbType.Oracle);
                

                string code = "";
                if (json.Property("code") != null && json["code"].ToString() != "")
                {
                    code = json["code"].ToString();
                }

                // Where(it => true) adds no filter. The prefix filter applies only for a non-empty
                // code and also applies to level-1 rows, so code "0103" drops parent "01" and its
                // children never appear; code "01" keeps "01" and all "01xx" rows.
                var query = db.Queryable<DZKH_FWFLModel>()
                    .Where(it => true)
                    .In(it => it.JC, new int[] { 1, 2 })
                    .WhereIF(json.Property("code") != null && json["code"].ToString() != "", it => it.FWDM.StartsWith(code))
                    .OrderBy(it => it.FWDM, OrderByType.Asc);
                // Only FWDM, FWMC and JC are projected into a DataTable for the tree building
                // below.
                DataTable DT = query.Select(it =>new  {   it.FWDM, it.FWMC , it.JC  }).ToDataTable();

                // Level-1 rows become top nodes in FWDM order, and level-2 rows are found by
                // rescanning the whole table for each parent, so the work grows with the square of
                // the row count.
                foreach (DataRow DR in DT.Rows)
                {
                    if (Convert.ToInt32(DR["JC"]) == 1)
                    {
                        content DRs = new content();
                        DRs.label = DR["FWMC"];
                        DRs.value = DR["FWDM"];
                        List<children> children = new List<children>();
                        foreach (DataRow DR1 in DT.Rows)
                        {
                            // A child matches when the first two characters of its FWDM equal the
                            // parent's entire FWDM, e.g. "0103" under "01", so a parent code
                            // longer than two characters matches no child. An FWDM shorter than
                            // two characters makes Substring throw, which ends in the catch.
                            if (Convert.ToInt32(DR1["JC"]) == 2 && DR1["FWDM"].ToString().Substring(0, 2) == DR["FWDM"].ToString())
                            {
                                children children1 = new children();
                                children1.label = DR1["FWMC"];
                                children1.value = DR1["FWDM"];
                                children.Add(children1);
                            }
                        }
                        // Without children the node keeps the empty list set by its field
                        // initializer.
                        if (children.Count > 0)
                        {
                            DRs.children = children;
                        }
                        _content.Add(DRs);
                    }
                }
                results.content = _content;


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
        /// Response wrapper; in both node classes, label carries FWMC and value carries FWDM.
        /// </summary>
        private class results
        {
            public List<content> content = new List<content>();
        }

        private class content
        {
            public dynamic value { get; set; }
            public dynamic label { get; set; }
            public List<children> children = new List<children>();
        }

        private class children
        {
            public dynamic value { get; set; }
            public dynamic label { get; set; }
        }
    }


}
