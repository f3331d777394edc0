/*
 * Sets B2C_STATUS = 1 on the detail lines of one order, chosen by orderNum and sktno from the
 * request JSON. Both XSJLC and SKTXSJLC are updated in a single PL/SQL block sent through one
 * ExecuteNonQuery call. The result is reported from that call's return value, and exceptions are
 * logged and reported as OtherError.
 */
using Bravalia.Platform.Utils;
using SyriBex;
using BFLogFactory;
using System;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDERSTATUS.UPDATE.CW")]
    public class SAASORDERSTATUSUpdateCWRequest : MDTRequest
    {
        readonly string OP_METHOD = "SAAS.MDT.ORDERSTATUS.UPDATE.CW";
        public dynamic data;
        public override string GetApiName() { return OP_METHOD; }

        /// <summary>
        /// Null, including a missing JSON key, becomes an empty string. Single quotes are doubled
        /// so the value stays inside its quoted literal: 12'3 becomes 12''3.
        /// </summary>
        private static string SqlEscape(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            return text.Replace("'", "''");
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string returnmsg = string.Empty;
            try
            {
                JObject OB_First = JObject.Parse(data.ToString());

                string sql = "";
                string constr = "";
                // Same connection string choice as the order queries: DB_ADDR and SHDM via
                // DesDecrypt for dbtype "0", otherwise the fixed `db` setting.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                {
                    constr = MDTCommonFun.DesDecrypt(OB_First["DB_ADDR"].ToString(), OB_First["SHDM"].ToString());
                }
                else
                {
                    constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                }
                // Both detail tables are updated because the order may be in either one; an UPDATE
                // that matches no rows raises no error.
                sql += " update XSJLC set B2C_STATUS=1 WHERE JLBH = '" + SqlEscape(OB_First["orderNum"]) + "' AND SKTNO = '" + SqlEscape(OB_First["sktno"]) + "';";
                sql += " update SKTXSJLC set B2C_STATUS=1 WHERE JLBH = '" + SqlEscape(OB_First["orderNum"]) + "' AND SKTNO = '" + SqlEscape(OB_First["sktno"]) + "';";
               

                // begin ... end; turns the two semicolon-terminated statements into one anonymous
                // block executed in a single round trip.
                sql = " begin " + sql + " end;";
                int i = MDTCommonFun.ExecuteNonQuery(constr, sql, OP_METHOD);
                // A return value of 0 is treated as success and any other value as failure.
                if (i == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功" };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OtherError, RetMsg = "调用失败" };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OtherError, RetMsg = "调用失败" };
            }
        }
    }
}
