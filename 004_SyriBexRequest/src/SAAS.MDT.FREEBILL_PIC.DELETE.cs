/*
 * Deletes picture rows from FREEBILL_PIC for one JLBH, issuing one DELETE matched by FILEID for
 * each entry of the request's files array. Each statement goes through
 * MDTCommonFun.ExecuteNonQuery on the configured db connection, and the JLBH text is echoed back
 * as Data on success.
 */
using System;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_PIC.DELETE")]
    public class SAASFREEBILL_PICDELETERequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_PIC.DELETE";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string sqlWhere = string.Empty;
            try
            {
                JObject json = JObject.Parse(data.ToString());
                string strSql = "";
                string _jlbh = "";
                string constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mdtcf = new MDTCommonFun();
                // When present, JLBH must pass MDTSqlValue.Number or the request fails through the
                // catch.
                if (json.Property("JLBH") != null && json["JLBH"].ToString() != "")
                {
                    _jlbh = MDTSqlValue.Number(json["JLBH"]);
                }

                // files must be present and parse as a JSON array whose elements carry FILEID; a
                // missing files key makes ToString on null throw into the catch. An empty array
                // deletes nothing and still returns Success.
                JArray msg_list = JArray.Parse(json["files"].ToString());
                foreach (JToken msg in msg_list)
                {
                    strSql = @"DELETE FREEBILL_PIC WHERE JLBH=" + _jlbh + " AND FILEID='" + MDTSqlValue.Text(msg["FILEID"]) + "'";
                    int result = MDTCommonFun.ExecuteNonQuery(constr, strSql, OP_METHOD);
                    // A non-zero return from the helper stops the loop at that file and reports
                    // Failed; deletes already sent for earlier files are not undone here.
                    if (result != 0)
                    {
                        log.Debug(OP_METHOD + "执行失败");
                        return new BravaliaInterfaceResult
                        {
                            RetCode = BravaliaStatusCode.Failed,
                            RetMsg = "调用失败"
                        };
                    }
                }
                log.Debug(OP_METHOD + "执行成功");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = _jlbh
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
    }


}
