/*
 * Marks one order as handled by setting YYY to personId on XSJLT and SKTXSJLT and B2C_STATUS to 1
 * on XSJLC and SKTXSJLC. Each update is limited to rows matching machineId, orderNum and iDeptid.
 * All four updates run as one begin…end block in a single MDTCommonFun.ExecuteNonQuery call. The
 * integer it returns decides success. Rows missing from either table pair are simply not updated.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDERSTATUS.UPDATE.YA")]
    public class SAASORDERSTATUSUpdateYARequest : MDTRequest
    {
        public Object data;
        private readonly string OP_METHOD = "SAAS.MDT.ORDERSTATUS.UPDATE.YA";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Quotes a value as a SQL string literal, doubling single quotes and turning null into an
        /// empty literal.
        /// </summary>
        private static string SqlValue(object value)
        {
            return "'" + (value == null ? "" : value.ToString()).Replace("'", "''") + "'";
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string sql = string.Empty;
            try
            {
                JObject jo = JObject.Parse(this.data.ToString());
                string sql1 = "";
                string conn = "";
                // When dbtype is "0" the connection string comes from MDTCommonFun.DesDecrypt over
                // DB_ADDR and SHDM; otherwise from the db setting.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    conn = MDTCommonFun.DesDecrypt(jo["DB_ADDR"].ToString(),jo["SHDM"].ToString());
                else
                    conn = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun strSql = new MDTCommonFun();
                // Each statement ends with a semicolon because the four are later wrapped into one
                // block and sent together.
                sql1 = " UPDATE XSJLT SET YYY = " + SqlValue(jo["personId"]) + " where SKTNO =" + SqlValue(jo["machineId"]) + " and JLBH = " + SqlValue(jo["orderNum"]) +" AND DEPTID="+ SqlValue(jo["iDeptid"]) + ";";
                sql1 += " UPDATE XSJLC SET B2C_STATUS = 1 where SKTNO =" + SqlValue(jo["machineId"]) + " and JLBH = " + SqlValue(jo["orderNum"]) + " AND DEPTID=" + SqlValue(jo["iDeptid"]) + ";";
                sql1 += " UPDATE SKTXSJLT SET YYY = " + SqlValue(jo["personId"]) + " where SKTNO =" + SqlValue(jo["machineId"]) + " and JLBH = " + SqlValue(jo["orderNum"]) + " AND DEPTID=" + SqlValue(jo["iDeptid"]) + ";";
                sql1 += " UPDATE SKTXSJLC SET B2C_STATUS = 1 where SKTNO =" + SqlValue(jo["machineId"]) + " and JLBH = " + SqlValue(jo["orderNum"]) + " AND DEPTID="+ SqlValue(jo["iDeptid"]) + ";";
                // Wrapping the statements in begin and end lets a single call run all four updates
                // as one block.
                sql1 = " begin " + sql1 + " end;";

                int i = MDTCommonFun.ExecuteNonQuery(conn, sql1, OP_METHOD);
                // Success is reported only when ExecuteNonQuery returns exactly 0; any other count
                // is returned as Failed.
                if (i == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.Success,
                        RetMsg = "调用成功"
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.Failed,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception ex)
            {
                // Parse, connection and SQL errors all return Failed with a fixed message, leaving
                // the detail in the log.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"
                };
            }
        }
    }
}
