/*
 * Records a sign-in for a meeting day. It looks for an existing XCFW_MEETING_ENDITEM row for the
 * given JLBH and MEETRQ, and returns a failure result if one is found; otherwise it inserts a row
 * with JLBH, MEETRQ and RYDM. The meeting query counts these rows to compute a day's sign-in rate.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using System.Data;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.SIGN")]
    public class MeetingSignRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MEETING.SIGN";
        /// <summary>
        /// Raw payload; the code reads JLBH, MEETRQ and RYDM from it.
        /// </summary>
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

                //描述：插入&更改会议签到数据
                //传出参数：正确（0）/错误（1）
                JObject jobjdata = JObject.Parse(data.ToString());
                //传人数据保存
                string commandText = "";
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                Int32 result = 0;
                //查询是否已签到
                commandText = "select 1 from XCFW_MEETING_ENDITEM";
                // JLBH must be numeric text; otherwise Num throws and the request fails through
                // the catch.
                commandText += " where JLBH=" + SqlText.Num(jobjdata["JLBH"]);
                commandText += " and MEETRQ=to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                DataTable dt2 = MDTCommonFun.Table(dbs, commandText, OP_METHOD);
                // A found row returns OPERATION_FAILED with its own message, so the caller can
                // tell an earlier sign-in apart from an insert failure.
                if (dt2.Rows.Count > 0)
                {
                    //已签到
                    log.Debug(OP_METHOD + "执行失败，签到已完成");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.OPERATION_FAILED,
                        RetMsg = "签到失败，签到已完成"
                    };
                }
                else
                {
                    //直接插入
                    commandText = "insert into XCFW_MEETING_ENDITEM(JLBH,MEETRQ,RYDM)";
                    // RYDM is written as quoted text, while JLBH goes in unquoted as a number.
                    commandText += " values(" + SqlText.Num(jobjdata["JLBH"]) + ",to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss'),'" + SqlText.Str(jobjdata["RYDM"]) + "'";
                    commandText += ")";
                    result = MDTCommonFun.ExecuteNonQuery(dbs, commandText, OP_METHOD);

                    // A return of 0 from ExecuteNonQuery means success here; any other value gives
                    // the generic failure.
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
            }
            catch (Exception ex)
            {
                // Parse errors and non-numeric input land here and are reported with the exception
                // message.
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
