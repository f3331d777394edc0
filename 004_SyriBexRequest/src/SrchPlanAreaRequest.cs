/*
 * Returns one plan's header together with the list of its area items. The first query reads
 * XCFW_PL joined with XCFW_JCPC and FDDEF for the given mdId and planID, copying each row into a
 * results object. Only when that query returns rows does a second query list the plan's
 * XCFW_PL_ITEM rows joined to area, type and location tables, optionally filtered by status. Those
 * rows are attached as ITEMS. When no header row matches, Data is a results object whose fields
 * are all null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 巡查发现——详情区域
    /// </summary>
    [MDTRequestDescription(OpType = "40300012")]
    public class SrchPlanAreaRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300012";

        public object data;
        /// <summary>
        /// Plan header sent back as Data; fields are object so raw DataRow values, including
        /// DBNull.Value, pass through unchanged.
        /// </summary>
        private class results
        {
            public object JLBH { get; set; }
            public object PLANNAME { get; set; }
            public object GWID { get; set; }
            public object KSSJ { get; set; }
            public object JSSJ { get; set; }
            public object ZT { get; set; }
            public object DWSL { get; set; }
            public object PERSON_ID { get; set; }
            public object FDMC { get; set; }
            public object MDID { get; set; }
            public object JCPCNAME { get; set; }
            /// <summary>
            /// Holds a List&lt;ITEM&gt; when the header query found rows, and stays null otherwise.
            /// </summary>
            public object ITEMS { get; set; }
        }
        /// <summary>
        /// One area row of the plan, with its location, type and area names taken from the joined
        /// tables.
        /// </summary>
        private class ITEM
        {
            public object XSDDMC { get; set; }
            public object LXNAME { get; set; }
            public object AREANAME { get; set; }
            public object STATUS { get; set; }
            public object JLBH { get; set; }
            public object DWID { get; set; }
            public object MDID { get; set; }
        }
        #endregion

        #region 生成API名称
        /// <summary>
        /// 生成API名称
        /// </summary>
        /// <returns></returns>
        public override string GetApiName() { return OP_METHOD; }
        #endregion

        #region 实现保存服务（）
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strJCXM = string.Empty;
                // Created up front so Data is never null, even when nothing matches.
                results results = new results();
                List<ITEM> resultsItem = new List<ITEM>();
                JObject mJsonOutParam = JObject.Parse(data.ToString());

                string strSQL = "";
                string strDbs = "";
                strDbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mDBCommon = new MDTCommonFun();

                strSQL = @"select A.JLBH,A.PLNAME AS PLANNAME,A.GWID,To_Char(A.KSSJ,'YYYY-MM-DD') AS KSSJ,";
                // DWSL is counted in a subquery over XCFW_PL_ITEM rows with the same JLBH and
                // MDID; KSSJ and JSSJ come back as YYYY-MM-DD text.
                strSQL = strSQL + @"To_Char(A.JSSJ,'YYYY-MM-DD') AS JSSJ,A.ZT,(SELECT COUNT(*) FROM XCFW_PL_ITEM I WHERE I.JLBH=A.JLBH AND A.MDID=I.MDID) AS DWSL,A.PERSON_ID,B.FDMC,A.MDID,C.JCPCNAME";
                strSQL = strSQL + " from XCFW_PL A,XCFW_JCPC C,FDDEF B where A.MDID = B.FDBH AND A.JCPCID=C.JCPCID";
                strSQL = strSQL + " and A.MDID=" + SqlLiteral.Number(mJsonOutParam["mdId"]);
                strSQL = strSQL + " AND A.JLBH=" + SqlLiteral.Number(mJsonOutParam["planID"]);
                strSQL = strSQL + " order by A.PLNAME";
                DataTable mFjsresults = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                if (mFjsresults != null && mFjsresults.Rows.Count > 0)
                {
                    // Each row replaces the previous one in results, so with several rows the last
                    // in PLNAME order is the one returned.
                    foreach (DataRow dr in mFjsresults.Rows)
                    {
                        results results1 = new results();
                        results1.JLBH = dr["JLBH"];
                        results1.PLANNAME = dr["PLANNAME"];
                        results1.GWID = dr["GWID"];
                        results1.KSSJ = dr["KSSJ"];
                        results1.JSSJ = dr["JSSJ"];
                        results1.ZT = dr["ZT"];
                        results1.DWSL = dr["DWSL"];
                        results1.PERSON_ID = dr["PERSON_ID"];
                        results1.FDMC = dr["FDMC"];
                        results1.MDID = dr["MDID"];
                        results1.JCPCNAME = dr["JCPCNAME"];
                        results = results1;
                    }
                    strSQL = "SELECT D.XSDDMC,C.LXNAME,B.AREANAME,A.STATUS,A.JLBH,A.DWID,A.MDID";
                    strSQL = strSQL + " FROM XCFW_PL_ITEM A,XCFW_XCDW B,XCFW_XCDW_DWTYPE C,WY_XSDD D";
                    // These are inner joins, so an item whose DWID, LX or LCID has no match in its
                    // table is left out.
                    strSQL = strSQL + " WHERE A.DWID=B.AREAID_ITEM AND B.LX=C.LXID AND B.LCID=D.XSDDID AND A.JLBH=" + SqlLiteral.Number(mJsonOutParam["planID"]) +" AND A.MDID=" + SqlLiteral.Number(mJsonOutParam["mdId"]);
                    // The status key must be present, or the request fails; an empty value means
                    // no status filter, while e.g. "1" keeps only items with STATUS 1.
                    if (mJsonOutParam["status"].ToString()!="")
                    {
                        strSQL = strSQL + " AND A.STATUS=" + SqlLiteral.Number(mJsonOutParam["status"]);
                    }
                    DataTable mFjsresultsItem = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                    // No null check here, unlike the header query; a null table throws and the
                    // request fails.
                    foreach (DataRow dr in mFjsresultsItem.Rows)
                    {
                        ITEM results1 = new ITEM();
                        results1.XSDDMC = dr["XSDDMC"];
                        results1.LXNAME = dr["LXNAME"];
                        results1.AREANAME = dr["AREANAME"];
                        results1.STATUS = dr["STATUS"];
                        results1.JLBH = dr["JLBH"];
                        results1.DWID = dr["DWID"];
                        results1.MDID = dr["MDID"];
                        resultsItem.Add(results1);
                    }
                    // An empty list rather than null when the plan has no matching items.
                    results.ITEMS = resultsItem;
                }
                log.Debug(OP_METHOD + "成功---");

                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = results
                };
            }
            catch (Exception ex)
            {
                // Any failure returns no Data, not even the partly filled header.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                    RetMsg = "调用失败"
                };
            }
        }
        #endregion
    }
}
