/*
 * Saves a meeting day's closing notes and marks that day as ended. An anonymous PL/SQL block first
 * updates the XCFW_MEETING_END row for JLBH and MEETRQ, and inserts one only when the update
 * touched nothing, so repeating the call replaces the text instead of adding a row. A second
 * statement then sets STATUS to 1 on the matching XCFW_MEETINGITEM rows, which the meeting query
 * reports as ended. The two run as separate ExecuteNonQuery calls on the dbs connection.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.END")]
    public class MeetingEndRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MEETING.END";
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;

                //描述：插入&更改会议结束数据
                //传出参数：正确（0）/错误（1）
                JObject jobjdata = JObject.Parse(data.ToString());
                //传人数据保存
                string commandText = "";
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                Int32 result = 0;
                commandText = "begin";
                // CONTENT and MEETRQ go through Str and JLBH through Num, so a non-numeric JLBH
                // throws before anything runs.
                commandText += " update XCFW_MEETING_END set CONTENT='" + SqlText.Str(jobjdata["CONTENT"]) + "'";
                commandText += " where JLBH=" + SqlText.Num(jobjdata["JLBH"]);
                commandText += " and MEETRQ=to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss');";
                //插入语句
                commandText += " if SQL%NOTFOUND then";
                commandText += " insert into XCFW_MEETING_END(JLBH,MEETRQ,CONTENT)";
                commandText += " values(" + SqlText.Num(jobjdata["JLBH"]) + ",to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss'),'" + SqlText.Str(jobjdata["CONTENT"]) + "'";
                commandText += "); end if; end;";
                result = MDTCommonFun.ExecuteNonQuery(dbs, commandText, OP_METHOD);

                //会议检索改变
                commandText = "update XCFW_MEETINGITEM set STATUS=1 where JLBH=" + SqlText.Num(jobjdata["JLBH"]);
                commandText += " and MEETRQ=to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                result = MDTCommonFun.ExecuteNonQuery(dbs, commandText, OP_METHOD);
                // Only the status update's return value decides the reply: 0 is success and any
                // other value is failure.
                if (result == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };

                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.OPERATION_FAILED,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception ex)
            {
                // JSON parse errors and Num's rejection of a non-numeric JLBH end here, reported
                // with their message.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OPERATION_FAILED,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
    }
}
