/*
 * Completes one WLSHD record on behalf of a driver identified by phone, using the "dbs" connection
 * setting. Execute looks up NAME in SHRYXX where LXDH equals the payload's SJDH. If a row is
 * found, it calls the WLSHD_QRWC procedure in an anonymous PL/SQL block with WLSHDBH, -1 and that
 * name. A missing driver, a nonzero returned count, or any exception each yields ADD_FAILED.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using SyriBex.Request;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.WLSHD_QRWC")]
    public class Wlshd_QrwcRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.WLSHD_QRWC";

        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strLog = string.Empty;

                JObject objData = JObject.Parse(data.ToString());

               
                string sql = "";
                string strdbs = "";
                strdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun tmpmethod = new MDTCommonFun();
                #region 执行过程
                int ret = 0;
                // An absent SJDH key gives a null token to Text, and the lookup depends on an
                // exact match of LXDH.
                sql = "select NAME from SHRYXX where LXDH='" + SqlLiteral.Text(objData["SJDH"]) + "'";
                DataTable dtTable = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                // There is no null check on the table, so a null result throws here and is
                // reported through the catch.
                if (dtTable.Rows.Count > 0)
                {
                    // Only the first matching row is used when several SHRYXX rows share the
                    // phone, and the name passes through Text again before being embedded in the
                    // PL/SQL call.
                    sql = "begin WLSHD_QRWC(" + SqlLiteral.Number(objData["WLSHDBH"]) + ",-1,'" + SqlLiteral.Text(dtTable.Rows[0]["NAME"].ToString()) + "'); end; ";
                    ret = MDTCommonFun.ExecuteNonQuery(strdbs, sql, OP_METHOD);
                    // Only a returned count of exactly 0 is treated as success; any other value is
                    // reported as a failure of the procedure.
                    if (ret == 0)
                    {
                        log.Debug(OP_METHOD + "执行成功");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SUCCESS, RetMsg = "调用成功" };
                    }
                    else
                    {
                        log.Debug(OP_METHOD + "过程 WLSHD_QRWC 执行失败");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "过程 WLSHD_QRWC 执行失败" };
                    };
                }
                else
                {
                    // This early return writes no log line, unlike the other outcomes.
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "司机电话在本系统不存在" };
                }
                #endregion
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" + ex.Message };
            }
        }
    }
}
