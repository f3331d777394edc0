/*
 * Replaces the stored inspection results and photo rows of one plan, then sets each area row of
 * that plan in XCFW_PL_ITEM to STATUS 1 or 2. Execute parses the JSON in data and URL-decodes two
 * embedded JSON array strings. It deserializes them into DeptItem and DeptItem_Pic lists and
 * deletes the plan's rows in XCFW_DEPT_ITEM and XCFW_DEPT_ITEM_PIC. It then inserts every list
 * entry and runs two complementary UPDATE statements against the freshly inserted results. Any
 * exception, including a missing key or an empty list, is logged and turned into a
 * SERVER_EXCEPTION result.
 */
using System;
using System.Collections.Generic;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 巡查发现
    /// </summary>
    [MDTRequestDescription(OpType = "40300017")]
    public class InsertTempRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300017";

        /// <summary>
        /// Request payload. Its ToString must give JSON object text carrying the string properties
        /// XCFW_DEPT_ITEM_LIST and XCFW_DEPT_ITEM_PIC_LIST; null data throws inside the try and
        /// yields a failure result.
        /// </summary>
        public object data;
        /// <summary>
        /// One XCFW_DEPT_ITEM row, filled from an element of the decoded XCFW_DEPT_ITEM_LIST array;
        /// its int fields are written into the SQL unquoted.
        /// </summary>
        private class DeptItem
        {
            public int PLANID { get; set; }
            public int DWID { get; set; }
            public int DEPTID { get; set; }
            public string DEPTNAME { get; set; }
            public int DEPTID_ITEM_ID { get; set; }
            public string DEPTID_ITEM_NAME { get; set; }
            /// <summary>
            /// A value of 1 here is what later makes the area's XCFW_PL_ITEM status 1; any other
            /// value counts as not 1.
            /// </summary>
            public int STATUS { get; set; }
        }
        /// <summary>
        /// One XCFW_DEPT_ITEM_PIC row, filled from an element of the decoded
        /// XCFW_DEPT_ITEM_PIC_LIST array; its four text fields are quoted through SqlLiteral.Text.
        /// </summary>
        private class DeptItem_Pic
        {
            public int PLANID { get; set; }
            public int DWID { get; set; }
            public string PIC { get; set; }
            public string BZ { get; set; }
            public string ZRR { get; set; }
            public string ZRBM { get; set; }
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
                JObject mJsonOutParam = JObject.Parse(data.ToString());

                string strSQL = "";
                string strDbs = "";
                strDbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mDBCommon = new MDTCommonFun();
                // A missing key makes the indexer return null, so ToString throws and the request
                // fails; the lists arrive as strings, not as nested JSON arrays.
                string XCFW_DEPT_ITEM_PIC_LIST = mJsonOutParam["XCFW_DEPT_ITEM_PIC_LIST"].ToString();
                string XCFW_DEPT_ITEM_LIST = mJsonOutParam["XCFW_DEPT_ITEM_LIST"].ToString();
                // UrlDecode also turns '+' into a space, so a literal plus in a name must be sent
                // percent-encoded, e.g. "%2B"; "%5B%5D" decodes to "[]", an empty list.
                XCFW_DEPT_ITEM_PIC_LIST = System.Web.HttpUtility.UrlDecode(XCFW_DEPT_ITEM_PIC_LIST);
                XCFW_DEPT_ITEM_LIST = System.Web.HttpUtility.UrlDecode(XCFW_DEPT_ITEM_LIST);
                List<DeptItem_Pic> mfileListPIC = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DeptItem_Pic>>(XCFW_DEPT_ITEM_PIC_LIST);
                List<DeptItem> mfileList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DeptItem>>(XCFW_DEPT_ITEM_LIST);

                // The plan id comes only from the first result entry and is reused for both
                // deletes and both updates; an empty list throws ArgumentOutOfRangeException here,
                // caught below.
                strSQL = " DELETE XCFW_DEPT_ITEM WHERE PLANID="+ mfileList[0].PLANID+"";
                int mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                // Inserts run only when the delete call returned 0; otherwise the old rows are
                // gone and nothing is written back.
                if (mResult == 0)
                {
                    for (int i = 0; i < mfileList.Count; i++)
                    {
                        strSQL = " INSERT INTO XCFW_DEPT_ITEM (PLANID,DWID,DEPTID,DEPTNAME,DEPTID_ITEM_ID,DEPTID_ITEM_NAME,STATUS) ";
                        // Text columns are escaped by doubling quotes, e.g. DEPTNAME "A'B" becomes
                        // 'A''B'.
                        strSQL = strSQL + "VALUES(" + mfileList[i].PLANID + "," + mfileList[i].DWID + "," + mfileList[i].DEPTID + ",'" + SqlLiteral.Text(mfileList[i].DEPTNAME) + "'," + mfileList[i].DEPTID_ITEM_ID + ",'" + SqlLiteral.Text(mfileList[i].DEPTID_ITEM_NAME) + "'," + mfileList[i].STATUS + ")";
                        // Each insert overwrites mResult without being checked.
                        mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                    }
                }
                // The photo delete keys on the result list's plan id, so an empty photo list still
                // clears all photos of the plan.
                strSQL = " DELETE XCFW_DEPT_ITEM_PIC WHERE PLANID=" + mfileList[0].PLANID + "";
                mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                if (mResult == 0)
                {
                    for (int i = 0; i < mfileListPIC.Count; i++)
                    {
                        strSQL = " INSERT INTO XCFW_DEPT_ITEM_PIC (PLANID,DWID,PIC,BZ,ZRR,ZRBM) ";
                        strSQL = strSQL + "VALUES(" + mfileListPIC[i].PLANID + "," + mfileListPIC[i].DWID + ",'" + SqlLiteral.Text(mfileListPIC[i].PIC) + "','" + SqlLiteral.Text(mfileListPIC[i].BZ) + "','" + SqlLiteral.Text(mfileListPIC[i].ZRR) + "','" + SqlLiteral.Text(mfileListPIC[i].ZRBM) + "')";
                        mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                    }
                }
                // An area with any result of STATUS 1 in this plan gets item status 1.
                strSQL = "UPDATE XCFW_PL_ITEM A SET STATUS=1 where JLBH=" + mfileList[0].PLANID + " AND EXISTS(SELECT 1 FROM XCFW_DEPT_ITEM B WHERE A.JLBH=B.PLANID AND A.DWID=B.DWID AND NVL(B.STATUS,0)=1)";
                mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                // Complement of the previous update: areas whose results have no STATUS 1,
                // including areas with no result rows, get 2. E.g. results {0,1} give 1 and {0,0}
                // give 2.
                strSQL = "UPDATE XCFW_PL_ITEM A SET STATUS=2 where JLBH=" + mfileList[0].PLANID + " AND NOT EXISTS(SELECT 1 FROM XCFW_DEPT_ITEM B WHERE A.JLBH=B.PLANID AND A.DWID=B.DWID AND NVL(B.STATUS,0)=1)";
                mResult = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);
                // Only the return of this last update decides the reported outcome.
                if (mResult == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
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
