/*
 * Builds the department tree for one plan and area named by planId and areaId in the request JSON.
 * A first query lists the departments, and for each one a second query lists its items. For each
 * item, two more queries fill detail columns from XCFW_DEPT_ITEM and a URL from XCFW_PHOTO_ITEM,
 * each taking only its first row. The query count is 1 + D × (1 + 2 × I), so two departments with
 * three items each cost 1 + 2 × 7 = 15 queries. No department rows is still a success with an
 * empty list; any exception yields a generic failure result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// Same code as OP_METHOD.
    /// </summary>
    [MDTRequestDescription(OpType = "40300003")]
    public class SrchDeptRequest : MDTRequest
    {
        #region 参数
        /// <summary>
        /// One department with its items; one Dept is produced per row of the first query.
        /// </summary>
        public class Dept
        {
            /// <summary>
            /// Initialized here so a department with no items still carries an empty list rather
            /// than null.
            /// </summary>
            public List<DeptItem> deptItems = new List<DeptItem>();
            public int areaId { get; set; }
            public string areaName { get; set; }
            public int deptId { get; set; }
            public string deptName { get; set; }
            public int planId { get; set; }
        }
        /// <summary>
        /// Int members stay 0 and string members stay null when no query below assigns them, for
        /// example when there is no matching XCFW_DEPT_ITEM or XCFW_PHOTO_ITEM row.
        /// </summary>
        public class DeptItem
        {
            public int areaId { get; set; }
            public string bz { get; set; }
            public int deptId { get; set; }
            public int deptItemId { get; set; }
            public string deptItemName { get; set; }
            public string dwMc { get; set; }
            public string dwQy { get; set; }
            public string fzrBm { get; set; }
            public string jcbz { get; set; }
            public string jlsj { get; set; }
            public int levelId { get; set; }
            public int person_id { get; set; }
            public int planId { get; set; }
            public int planItemId { get; set; }
            public string signUrl { get; set; }
            public int status { get; set; }
            public string url { get; set; }
            public string url2 { get; set; }
            public string url3 { get; set; }
            public string url4 { get; set; }
            public string url5 { get; set; }
            public string url6 { get; set; }
            public string url7 { get; set; }
            public string url8 { get; set; }
            public string url9 { get; set; }
            public string zgBm { get; set; }
            public string zgBz { get; set; }
            public string zgJlsj { get; set; }
            public int zgPersonId { get; set; }
            public int zgqx { get; set; }
            public int zgStatus { get; set; }
            public string zgUrl { get; set; }
            public string zgUrl2 { get; set; }
            public string zgUrl3 { get; set; }
            public string zgUrl4 { get; set; }
            public string zgUrl5 { get; set; }
            public string zgUrl6 { get; set; }
            public string zgUrl7 { get; set; }
            public string zgUrl8 { get; set; }
            public string zgUrl9 { get; set; }
        }


        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "40300003";
        /// <summary>
        /// 数据
        /// </summary>
        public dynamic data;
        #endregion
        /// <summary>
        /// 接口名称
        /// </summary>
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// 主方法
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string returnMsg = string.Empty;
                List<object> returnData = new List<object>();
                // data must hold JSON object text; anything else throws and ends in the failure
                // result.
                JObject optionData = JObject.Parse(data.ToString());
                #region SQL语句
                string dbs = string.Empty;
                string sql = string.Empty;
                // Connection setting passed to every MDTCommonFun.Table call below.
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun fun = new MDTCommonFun();

                #region 获取检查部门
                sql = "select A.JLBH,B.AREAID_ITEM,B.AREANAME, C.DEPTID,C.DEPTNAME";
                sql = sql + " from XCFW_PL_ITEM A,XCFW_XCDW B ,XCFW_DP C";
                sql = sql + "  where A.DWID = B.AREAID_ITEM AND B.LX = C.LXID";
                // planId and areaId go through Convert.ToInt64, so only an integer reaches the SQL
                // text. A missing key converts to 0, and a non-numeric value throws a
                // FormatException that the catch turns into a failure.
                sql = sql + " AND A.JLBH = " + Convert.ToInt64(optionData["planId"]) + " and B.AREAID_ITEM =" + Convert.ToInt64(optionData["areaId"]);

                DataTable table = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                // A null table or no rows skips the loop, and the call still succeeds with an
                // empty list.
                if (table != null && table.Rows.Count > 0)
                {
                    for (int r = 0; r < table.Rows.Count; r++)
                    {
                        Dept deptArr = new Dept();
                        // JLBH and the other IDs are narrowed to int; a value outside the Int32
                        // range throws OverflowException and fails the whole call.
                        deptArr.planId = Convert.ToInt32(table.Rows[r]["JLBH"]);
                        deptArr.areaId = Convert.ToInt32(table.Rows[r]["AREAID_ITEM"]);
                        deptArr.areaName = Convert.ToString(table.Rows[r]["AREANAME"]);
                        deptArr.deptId = Convert.ToInt32(table.Rows[r]["DEPTID"]);
                        deptArr.deptName = Convert.ToString(table.Rows[r]["DEPTNAME"]);

                        #region 获取巡场部门下面的部门
                        // Repeats the department query's joins and filters and adds C.DEPTID, so
                        // each item row belongs to the current department.
                        sql = "SELECT A.JLBH, C.DEPTID,C.DEPTNAME,D.DEPTID_ITEM_ID,D.DEPTID_ITEM_NAME,D.JCBZ ";
                        sql = sql + " from XCFW_PL_ITEM A,XCFW_XCDW B,XCFW_DP C,XCFW_DP_ITEM D ";
                        sql = sql + " WHERE A.DWID = B.AREAID_ITEM AND B.LX = C.LXID AND C.DEPTID = D.DEPTID";
                        sql = sql + " AND A.JLBH = " + Convert.ToInt64(optionData["planId"]) + " AND B.AREAID_ITEM = " + Convert.ToInt64(optionData["areaId"]);

                        sql = sql + " and  C.DEPTID = " + deptArr.deptId;
                        DataTable allTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                        for (int s = 0; s < allTable.Rows.Count; s++)
                        {
                            DeptItem deptItemArr = new DeptItem();
                            deptItemArr.planId = Convert.ToInt32(allTable.Rows[s]["JLBH"]);
                            // areaId comes from the outer department row, which equals the
                            // requested areaId because of the first query's filter.
                            deptItemArr.areaId = Convert.ToInt32(table.Rows[r]["AREAID_ITEM"]);
                            deptItemArr.deptId = Convert.ToInt32(allTable.Rows[s]["DEPTID"]);
                            deptItemArr.deptItemId = Convert.ToInt32(allTable.Rows[s]["DEPTID_ITEM_ID"]);
                            deptItemArr.deptItemName = Convert.ToString(allTable.Rows[s]["DEPTID_ITEM_NAME"]);
                            // Together with planId, areaId and deptId, deptItemId forms the
                            // four-part key used by both detail lookups below.
                            deptItemArr.jcbz = Convert.ToString(allTable.Rows[s]["JCBZ"]);


                            #region 获取巡场详情
                            // Keyed by plan, area, department and item; only the first matching
                            // row is used.
                            sql = "select URL,BZ,FZRBM,LEVEL_ID,STATUS,JLSJ from XCFW_DEPT_ITEM where PLANID =" + deptItemArr.planId;
                            sql = sql + " and AREAID_ITEM =" + deptItemArr.areaId + " and DEPTID = " + deptItemArr.deptId + " and DEPTID_ITEM_ID =" + deptItemArr.deptItemId;

                            DataTable dallTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                            if (dallTable != null && dallTable.Rows.Count > 0)
                            {
                                deptItemArr.url = Convert.ToString(dallTable.Rows[0]["URL"]);
                                deptItemArr.bz = Convert.ToString(dallTable.Rows[0]["BZ"]);
                                deptItemArr.fzrBm = Convert.ToString(dallTable.Rows[0]["FZRBM"]);
                                deptItemArr.levelId = Convert.ToInt32(dallTable.Rows[0]["LEVEL_ID"]);
                                deptItemArr.status = Convert.ToInt32(dallTable.Rows[0]["STATUS"]);
                                // The time of day is dropped and only the yyyy-MM-dd part is kept;
                                // a DBNull JLSJ makes Convert.ToDateTime throw and fails the whole
                                // call.
                                deptItemArr.jlsj = Convert.ToDateTime(dallTable.Rows[0]["JLSJ"]).ToString("yyyy-MM-dd");
                            }

                            //signUrl
                            sql = "select URL from XCFW_PHOTO_ITEM where PLANID =" + deptItemArr.planId;
                            // Uses the same four-part key as the detail lookup; the first photo
                            // row's URL becomes signUrl.
                            sql = sql + "  and AREAID_ITEM =" + deptItemArr.areaId + " and DEPTID = " + deptItemArr.deptId + " and DEPTID_ITEM_ID =" + deptItemArr.deptItemId;

                            DataTable sinTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                            if (sinTable != null && sinTable.Rows.Count > 0)
                            {
                                deptItemArr.signUrl = Convert.ToString(sinTable.Rows[0]["URL"]);
                            }
                            #endregion






                            // Each item is attached to the department it was queried for, in query
                            // order.
                            deptArr.deptItems.Add(deptItemArr);
                        }
                        #endregion

                        // The department is added only after all its items are built.
                        returnData.Add(deptArr);
                    }
                }
                #endregion



                #endregion




                log.Debug(OP_METHOD + "成功---");
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = returnData
                };

                return result;

            }
            catch (Exception e)
            {
                // Only the exception message is logged; the caller receives the fixed failure
                // message.
                log.Error(OP_METHOD + "异常---" + e.Message);
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                    RetMsg = "调用失败"
                };

                return result;
            }

        }
    }

}
