/*
 * Builds the checklist for one area of a plan: the departments linked to the area's type, each
 * with its check items. The first query reaches XCFW_DP from XCFW_PL_ITEM through area and type
 * for the given JLBH, MDID and DWID. For each department row a second query fetches that
 * department's XCFW_DP_ITEM rows, which are turned into AreaData entries with an empty STATUS. The
 * result is a list of PlanItem, empty when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 巡查发现
    /// </summary>
    [MDTRequestDescription(OpType = "40300018")]
    public class XCFWRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300018";

        /// <summary>
        /// Request payload; must be JSON object text with JLBH, MDID and DWID.
        /// </summary>
        public object data;
        private class results
        {
            public object JLBH { get; set; }
            public object DWID { get; set; }
            public object DEPTID { get; set; }
            public object DEPTNAME { get; set; }
        }
        /// <summary>
        /// One department of the area; areaDatas is a public field that stays null when the
        /// department has no items.
        /// </summary>
        private class PlanItem
        {
            public int JLBH { get; set; }
            public int DWID { get; set; }
            public int DEPTID { get; set; }
            public string DEPTNAME { get; set; }
            public List<AreaData> areaDatas;
        }
        /// <summary>
        /// One check item under a department; its fields match DeptItem in InsertTempRequest except
        /// that JLBH stands for PLANID and STATUS is text.
        /// </summary>
        private class AreaData
        {
            public int JLBH { get; set; }
            public int DWID { get; set; }
            public int DEPTID { get; set; }
            public string DEPTNAME { get; set; }
            public int DEPTID_ITEM_ID { get; set; }
            public string DEPTID_ITEM_NAME { get; set; }
            public string STATUS { get; set; }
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
                List<PlanItem> resultss = new List<PlanItem>();
                JObject mJsonOutParam = JObject.Parse(data.ToString());

                string strSQL = "";
                string strDbs = "";
                strDbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mDBCommon = new MDTCommonFun();

                strSQL = @"SELECT A.JLBH,A.DWID,D.DEPTID,D.DEPTNAME";
                strSQL = strSQL + " FROM XCFW_PL_ITEM A,XCFW_XCDW B,XCFW_XCDW_DWTYPE C,XCFW_DP D";
                strSQL = strSQL + " WHERE A.DWID=B.AREAID_ITEM AND B.LX=C.LXID AND C.LXID=D.LXID";
                // The same three filters are repeated in the per-department query below; each join
                // row gives one PlanItem, so duplicate matches give duplicate entries.
                strSQL = strSQL + " AND A.JLBH=" + SqlLiteral.Number(mJsonOutParam["JLBH"]) +" AND A.MDID="+ SqlLiteral.Number(mJsonOutParam["MDID"]) + " AND A.DWID=" + SqlLiteral.Number(mJsonOutParam["DWID"]);
                DataTable mFjsresults = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                if (mFjsresults != null && mFjsresults.Rows.Count > 0)
                {
                    foreach (DataRow dr in mFjsresults.Rows)
                    {
                        PlanItem results1 = new PlanItem();
                        // Convert.ToInt32 throws on DBNull and on values outside the int range,
                        // failing the whole request.
                        results1.JLBH = Convert.ToInt32(dr["JLBH"]);
                        results1.DWID = Convert.ToInt32(dr["DWID"]);
                        results1.DEPTID = Convert.ToInt32(dr["DEPTID"]);
                        // DataRow ToString turns DBNull into an empty name rather than throwing.
                        results1.DEPTNAME = dr["DEPTNAME"].ToString();
                        // One extra query per department: the same joins plus XCFW_DP_ITEM,
                        // restricted to this row's DEPTID, which is an int concatenated directly.
                        strSQL = " SELECT A.JLBH,A.DWID,D.DEPTID,D.DEPTNAME,E.DEPTID_ITEM_ID,E.DEPTID_ITEM_NAME ";
                        strSQL = strSQL + " FROM XCFW_PL_ITEM A,XCFW_XCDW B,XCFW_XCDW_DWTYPE C,XCFW_DP D,XCFW_DP_ITEM E ";
                        strSQL = strSQL + " WHERE A.DWID=B.AREAID_ITEM AND B.LX=C.LXID AND C.LXID=D.LXID AND D.DEPTID=E.DEPTID";
                        strSQL = strSQL + " AND A.JLBH=" + SqlLiteral.Number(mJsonOutParam["JLBH"]) + " AND A.MDID=" + SqlLiteral.Number(mJsonOutParam["MDID"]) + " AND A.DWID=" + SqlLiteral.Number(mJsonOutParam["DWID"]) + " AND D.DEPTID="+results1.DEPTID;
                        DataTable mchildDt = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                        if (mchildDt != null && mchildDt.Rows.Count > 0)
                        {
                            results1.areaDatas = new List<AreaData>();
                            for (int j = 0; j < mchildDt.Rows.Count; j++)
                            {
                                AreaData childDataaa = new AreaData();
                                childDataaa.JLBH = Convert.ToInt32(mchildDt.Rows[j]["JLBH"]);
                                // DWID, DEPTID and DEPTNAME are copied from the parent row; from
                                // the child row only JLBH and the item id and name are read.
                                childDataaa.DWID = results1.DWID;
                                childDataaa.DEPTID = results1.DEPTID;
                                childDataaa.DEPTNAME = results1.DEPTNAME;
                                childDataaa.DEPTID_ITEM_ID = Convert.ToInt32(mchildDt.Rows[j]["DEPTID_ITEM_ID"]);
                                // Convert.ToString returns an empty string for DBNull, so a
                                // missing item name does not throw.
                                childDataaa.DEPTID_ITEM_NAME = Convert.ToString(mchildDt.Rows[j]["DEPTID_ITEM_NAME"]);
                                // No stored result is read here, so every item starts with an
                                // empty STATUS.
                                childDataaa.STATUS = "";
                                results1.areaDatas.Add(childDataaa);
                            }
                        }
                        // Added even when the department has no items, in which case areaDatas is
                        // null.
                        resultss.Add(results1);
                    }
                }
                log.Debug(OP_METHOD + "成功---");

                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = resultss
                };
            }
            catch (Exception ex)
            {
                // A conversion or query failure on any row discards all rows built so far.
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
