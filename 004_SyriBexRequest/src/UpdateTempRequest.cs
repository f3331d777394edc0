/*
 * Applies status changes from a URL-encoded JSON list of department items. Each XCFW_DEPT_ITEM row
 * is updated with its own statement, and the loop stops at the first nonzero result. A single
 * PL/SQL block then recomputes XCFW_PL_ITEM and XCFW_PL statuses and sets ZRR on the plan's
 * pictures. The plan id for that block is taken from the first list entry.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "40300022")]
    public class UpdateTempRequest : MDTRequest
    {
        public object data;

        private readonly string OP_METHOD = "40300022";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Deserialization target for one entry of XCFW_DEPT_ITEM_LIST. Its four id fields select
        /// the row to update, and STATUS is the value that gets written.
        /// </summary>
        private class DeptItem
        {
            public int PLANID { get; set; }
            public int DWID { get; set; }
            public int DEPTID { get; set; }
            public string DEPTNAME { get; set; }
            public int DEPTID_ITEM_ID { get; set; }
            public string DEPTID_ITEM_NAME { get; set; }
            public int STATUS { get; set; }
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlStr = string.Empty;

               

                JObject obj_partol = JObject.Parse(data.ToString());

                string SQL = "";

                string dbs = "";
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();




                string DEPT_ITEM_LIST = obj_partol["XCFW_DEPT_ITEM_LIST"].ToString();
                // The list arrives URL-encoded, so it is decoded before parsing. For example,
                // %5B%7B becomes [{, and a + becomes a space.
                DEPT_ITEM_LIST = HttpUtility.UrlDecode(DEPT_ITEM_LIST);


                List<DeptItem> deptItemList = JsonConvert.DeserializeObject<List<DeptItem>>(DEPT_ITEM_LIST);

                int i = 0;



                // Each update runs on its own. If one returns nonzero, the method returns failure,
                // and the rows already updated keep their new status.
                for(int k = 0;k< deptItemList.Count; k++)
                {
                    SQL = " UPDATE  XCFW_DEPT_ITEM SET STATUS=" + deptItemList[k].STATUS + " ";
                    SQL += " WHERE PLANID=" + deptItemList[k].PLANID + " AND DWID=" + deptItemList[k].DWID + " AND DEPTID=" + deptItemList[k].DEPTID + " AND DEPTID_ITEM_ID=" + deptItemList[k].DEPTID_ITEM_ID + " ";

                    i = MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);
                    if (i != 0)
                    {
                        log.Debug(OP_METHOD + "执行失败");
                        return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
                    }
                }

                long mdid = Convert.ToInt64(obj_partol["MDID"]);

                // deptItemList[0] requires at least one entry; an empty list throws and is
                // returned as EXCEPTION. Together with the next statement, this sets each matching
                // unit item to 1 when any of its department items has status 1 (NULL counts as 0)
                // and to 3 otherwise.
                SQL = " UPDATE XCFW_PL_ITEM A SET STATUS=1 where JLBH=" + deptItemList[0].PLANID + " AND MDID=" + mdid + " AND EXISTS(SELECT 1 FROM XCFW_DEPT_ITEM B WHERE A.JLBH=B.PLANID AND A.DWID=B.DWID AND NVL(B.STATUS,0)=1);";

                SQL += " UPDATE XCFW_PL_ITEM A SET STATUS=3 where JLBH=" + deptItemList[0].PLANID + " AND MDID=" + mdid + " AND NOT EXISTS(SELECT 1 FROM XCFW_DEPT_ITEM B WHERE A.JLBH=B.PLANID AND A.DWID=B.DWID AND NVL(B.STATUS,0)=1);";


                // Only the all-clear case is written here: the plan gets STATUS 3 when none of its
                // department items has status 1. Otherwise the plan row is left unchanged.
                SQL += " UPDATE XCFW_PL A SET STATUS=3 where JLBH=" + deptItemList[0].PLANID + " AND NOT EXISTS(SELECT 1 FROM XCFW_DEPT_ITEM B WHERE A.JLBH=B.PLANID AND NVL(B.STATUS,0)=1);";
                // PERSON_ID is quote-escaped and written to every picture row of the plan,
                // whatever its DWID.
                SQL += " update XCFW_DEPT_ITEM_PIC set ZRR='" + EscapeSql(obj_partol["PERSON_ID"]) + "' where PLANID=" + deptItemList[0].PLANID + ";";

                SQL = " begin "+ SQL + " end;";



                i = MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);



                if (i == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");


                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SUCCESS,
                        RetMsg = "调用成功"
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");

                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
                }


            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside SQL string literals. A null value becomes an empty
        /// string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

    }
}
