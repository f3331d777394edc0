/*
 * Replaces one HTSPKC record and its HTSPKCTING detail rows from a JSON payload on the "dbs"
 * connection setting. Execute first parses the payload and its typelist array. It then updates the
 * HTSPKC header for JLBH, deletes every HTSPKCTING row for that JLBH, and inserts one row per
 * typelist entry. Each statement runs through MDTCommonFun.ExecuteNonQuery, and the code treats a
 * returned count above 0 as failure and returns at once. Success is reported only if the last
 * returned count is 0.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using SyriBex.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.PPSPKC.EDIT")]
    public class PpspkcEditRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PPSPKC.EDIT";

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

                // typelist is parsed before any write, so a missing key (null ToString) or a
                // non-array value throws into the catch before the header is touched.
                JArray objTypeList = JArray.Parse(objData["typelist"].ToString());
                // All Number and Text conversions run while the string is built, so a non-numeric
                // GXR, HTH, DEPTID or JLBH aborts before the update executes.
                sql = "update HTSPKC set GXR=" + SqlLiteral.Number(objData["GXR"]);
                sql += ",HTH=" + SqlLiteral.Number(objData["HTH"]) + ",DEPTID=" + SqlLiteral.Number(objData["DEPTID"]);
                // KSRQ and JSRQ must be text in the form yyyy-mm-dd hh24:mi:ss for Oracle's
                // to_date.
                sql += ",KSRQ=to_date('" + SqlLiteral.Text(objData["KSRQ"]) + "','yyyy-mm-dd hh24:mi:ss'),JSRQ=to_date('" + SqlLiteral.Text(objData["JSRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                sql += ",GXRMC='" + SqlLiteral.Text(objData["GXRMC"]) + "',GXSJ=SYSDATE";
                sql += " where JLBH=" + SqlLiteral.Number(objData["JLBH"]);
                ret = MDTCommonFun.ExecuteNonQuery(strdbs, sql, OP_METHOD);
                // The returned value is tested with the same rule after every statement: above 0
                // stops with ADD_FAILED, and 0 lets the next step run.
                if (ret > 0)
                {
                    log.Debug(OP_METHOD + "update HTSPKC 执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "update HTSPKC 调用失败" };
                }


                // Detail rows are deleted and then rebuilt, so the new set comes entirely from
                // typelist rather than being merged with old rows.
                sql = "delete HTSPKCTING where JLBH=" + SqlLiteral.Number(objData["JLBH"]);
                ret = MDTCommonFun.ExecuteNonQuery(strdbs, sql, OP_METHOD);
                if (ret > 0)
                {
                    log.Debug(OP_METHOD + "delete HTSPKCTING 执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "delete HTSPKCTING 调用失败" };
                }

                foreach (var item in objTypeList)
                {
                    sql = "insert into HTSPKCTING(JLBH,TYPE,TYPENAME,SKUNUM,SOCKNUM)";
                    // Every inserted row reuses the payload's JLBH; TYPE, SKUNUM and SOCKNUM must
                    // be numeric, or Number throws mid-loop after earlier inserts have run.
                    sql += " values(" + SqlLiteral.Number(objData["JLBH"]) + "," + SqlLiteral.Number(item["TYPE"]) + ",'" + SqlLiteral.Text(item["TYPENAME"]) + "'";
                    sql += "," + SqlLiteral.Number(item["SKUNUM"]) + "," + SqlLiteral.Number(item["SOCKNUM"]) + "";
                    sql += ")";
                    ret = MDTCommonFun.ExecuteNonQuery(strdbs, sql, OP_METHOD);
                    if (ret > 0)
                    {
                        log.Debug(OP_METHOD + "insert into HTSPKCTING 执行失败");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "insert into HTSPKCTING 调用失败" };
                    }
                }
                // With an empty typelist, ret still holds the delete's result here, which already
                // passed the above-0 check.
                if (ret == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SUCCESS, RetMsg = "调用成功" };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" };
                };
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
