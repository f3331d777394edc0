/*
 * Adds a meeting from a JSON payload: it writes one header row to XCFW_MEETING, then one
 * XCFW_MEETINGITEM row per calendar day of the meeting and, for each of those days, one
 * XCFW_MEETING_PERSON row per listed person. Every row shares one JLBH, taken as one more than the
 * table's current maximum. Each statement is built as Oracle SQL text and run through
 * MDTCommonFun.ExecuteNonQuery. The results of those calls are summed, and the call reports
 * success only if the sum is 0. Any exception is caught and returned as EXCEPTION with its message
 * appended.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Globalization;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.ADD")]
    public class MeetingAddRequest : MDTRequest
    {
        /// <summary>
        /// JSON payload. Execute parses its string form and expects a "meetlist" object (KSRQ,
        /// JSRQ, MEETSJ_BEGIN, MEETSJ_END, CONTENT), a "personlist" array of objects with RYDM, and
        /// the header fields NAME, MEETLX, CONTENT, ADDRESS, DJR and DJRMC at the top level.
        /// </summary>
        public object data;

        private readonly string OP_METHOD = "SAAS.MDT.MEETING.ADD";

        public override string GetApiName()
        {
            return OP_METHOD;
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


                int i = 0;

               
                    
                // Both lists are re-parsed from their string form. A missing key gives a null
                // token, and the resulting NullReferenceException ends in the catch block.
                JObject meetinfo = JObject.Parse(obj_partol["meetlist"].ToString());
                JArray person = JArray.Parse(obj_partol["personlist"].ToString());

                DateTime ksrq = Convert.ToDateTime(meetinfo["KSRQ"]);

                DateTime jsrq = Convert.ToDateTime(meetinfo["JSRQ"]);

                TimeSpan ts= jsrq - ksrq;

                // Only whole days count. For example, a meeting that starts at 09:00 and ends two
                // days later at 08:00 spans 1 day 23 hours, so tc is 1 and the loop below writes
                // items for 2 days.
                int tc= ts.Days;

                SQL = " SELECT MAX(JLBH+1) FROM XCFW_MEETING";

                DataTable dt = MDTCommonFun.Table(dbs, SQL, OP_METHOD);

                // On an empty table MAX returns NULL, which reads back as an empty string, so
                // numbering starts at 1. If the current maximum is 41, this gives 42.
                string jlbh = dt.Rows[0][0].ToString();
                if (jlbh == "") {
                    jlbh = "1";
                }

                
                
                    SQL = "insert into XCFW_MEETING(JLBH,NAME,MEETLX,CONTENT,ADDRESS,KSRQ,JSRQ,DJR,DJRMC,DJSJ)";
                    // Numeric fields go through Convert.ToInt64, so a missing key becomes 0 and a
                    // non-numeric value throws. Text fields go through EscapeSql so they stay
                    // inside their quoted literals.
                    SQL += " values(" + jlbh + ",'" + EscapeSql(obj_partol["NAME"]) + "'," + Convert.ToInt64(obj_partol["MEETLX"]) + ",'" + EscapeSql(obj_partol["CONTENT"]) + "'";
                    SQL += ",'" + EscapeSql(obj_partol["ADDRESS"]) + "',to_date('" + EscapeSql(meetinfo["KSRQ"]) + "','yyyy-mm-dd hh24:mi:ss'),to_date('" + EscapeSql(meetinfo["JSRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                    SQL += "," + Convert.ToInt64(obj_partol["DJR"]) + ",'" + EscapeSql(obj_partol["DJRMC"]) + "',SYSDATE)";

                     i = MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);


                // Each day k reuses KSRQ's time of day. The MEETSJ_BEGIN and MEETSJ_END strings
                // are stored unchanged on every item row.
                for (int k=0; k < tc+1; k++)
                {
                    SQL = "insert into XCFW_MEETINGITEM(JLBH,MEETRQ,MEETSJ_BEGIN,MEETSJ_END,CONTENT,STATUS)";
                    SQL += " values("+ jlbh + ",to_date('" + ksrq.AddDays(k).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "','yyyy-mm-dd hh24:mi:ss'),'" + EscapeSql(meetinfo["MEETSJ_BEGIN"]) + "'";
                    SQL += ",'" + EscapeSql(meetinfo["MEETSJ_END"]) + "','"+ EscapeSql(meetinfo["CONTENT"])+"',0";
                    SQL += ")";

                    i += MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);



                    // Person rows repeat for every day. For example, 3 days with 4 people run 1 +
                    // 3 + 12 = 16 statements in total.
                    foreach (JToken jToken in person)
                    {
                        SQL = "insert into XCFW_MEETING_PERSON(JLBH,RYDM,MEETRQ)";
                        SQL += " values(" + jlbh + ",'"+EscapeSql(jToken["RYDM"])+"',to_date('" + ksrq.AddDays(k).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "','yyyy-mm-dd hh24:mi:ss')";
                        SQL += ")";

                        i += MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);
                    }
                }





                // i is the sum of the results from all inserts. Only a total of 0 is reported as
                // success.
                if (i == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SUCCESS,
                        RetMsg = "调用成功",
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
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败"+ex.Message };
                
            }
        }

        /// <summary>
        /// Doubles each single quote, so it's becomes it''s. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
