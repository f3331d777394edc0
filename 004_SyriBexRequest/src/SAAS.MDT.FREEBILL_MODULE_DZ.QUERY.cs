/*
 * Returns FREEBILL_MODULE_DZ settings grouped by MODULEID and KEY_CHANGE, each group carrying its
 * matching item rows. One joined query over FREEBILL_MODULE_DZ and FREEBILL_MODULE_DZITEM fills a
 * DataTable. A first pass collects the MODULEID/KEY_CHANGE pair of every row, and duplicates are
 * removed. A second pass uses DataTable.Select to pull each pair's rows back out of the same table
 * and build the nested ITEMS list. Errors become a failure result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_MODULE_DZ.QUERY")]
    public class SAASFREEBILL_MODULE_DZQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_MODULE_DZ.QUERY";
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
                List<results> plr = new List<results>();
                JObject j = JObject.Parse(data.ToString());  //解析JSON语句   

                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;

                string sql = " SELECT D.MODULEID,D.KEY_CHANGE,D.KEY_VALUE,D.KEY_TYPE,M.KEY_MODULE,D.NAME_CHANGE";
                sql += " FROM FREEBILL_MODULE_DZ D,FREEBILL_MODULE_DZITEM M";
                sql += " WHERE D.MODULEID=M.MODULEID AND D.KEY_CHANGE=M.KEY_CHANGE";
                // Without a MODULEID every module is returned. Convert.ToInt64 throws on
                // non-numeric input, sending it to the failure path, so only a plain number is
                // placed in the SQL.
                if (j.Property("MODULEID") != null && j["MODULEID"].ToString() != "")
                {
                    sql += " and D.MODULEID = "+ Convert.ToInt64(j["MODULEID"]) +"";
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                // plr holds one entry per joined row, so a pair appears as many times as it has
                // item rows.
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    r.MODULEID = row["MODULEID"];
                    r.KEY_CHANGE = row["KEY_CHANGE"];
                    plr.Add(r);
                }
                // Anonymous-type instances compare by their property values, so Distinct collapses
                // entries that share both MODULEID and KEY_CHANGE. Example: rows (5,A), (5,A),
                // (5,B) give two groups: (5,A) with two ITEMS and (5,B) with one.
                var gp = plr.Select(p => new { p.MODULEID, p.KEY_CHANGE }).ToList();//去重
                gp = gp.Distinct().ToList();

                foreach (var v in gp)
                {
                    // DataTable.Select filters on the pair, with the values placed inside quotes in
                    // the filter expression.
                    DataRow[] drrow = dt.Select("MODULEID='" + v.MODULEID + "' AND KEY_CHANGE='" + v.KEY_CHANGE + "'");
                    results r = new results();
                    r.MODULEID = v.MODULEID;
                    r.KEY_CHANGE = v.KEY_CHANGE;
                    r.ITEMS = new List<ITEM>();
                    // Each matching row becomes one ITEM. KEY_VALUE is stored under KEY_VALUES,
                    // and KEY_MODULE comes from the DZITEM side of the join.
                    foreach (DataRow drr in drrow)
                    {
                        ITEM it = new ITEM();
                        it.MODULEID = v.MODULEID;
                        it.KEY_CHANGE = v.KEY_CHANGE;
                        it.KEY_VALUES = drr["KEY_VALUE"];
                        it.KEY_TYPE = drr["KEY_TYPE"];
                        it.KEY_MODULE = drr["KEY_MODULE"];
                        it.NAME_CHANGE = drr["NAME_CHANGE"];
                        r.ITEMS.Add(it);
                    }
                    lr.Add(r);
                }  
                log.Debug(OP_METHOD + "成功---");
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

        /// <summary>
        /// An output group: the MODULEID/KEY_CHANGE pair that identifies it, plus the item rows
        /// that share it.
        /// </summary>
        private class results
        {
            public object MODULEID { get; set; }
            public object KEY_CHANGE { get; set; }
            public List<ITEM> ITEMS { get; set; }
        }
        /// <summary>
        /// One item row. It repeats its group's MODULEID and KEY_CHANGE, so each item can be read
        /// on its own.
        /// </summary>
        private class ITEM
        {
            public object MODULEID { get; set; }
            public object KEY_CHANGE { get; set; }
            public object KEY_VALUES { get; set; }
            public object KEY_TYPE { get; set; }
            public object KEY_MODULE { get; set; }
            public object NAME_CHANGE { get; set; }
            public object ITEMS { get; set; }
        }
    }
}
