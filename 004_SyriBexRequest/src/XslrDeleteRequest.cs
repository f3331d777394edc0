/*
 * Deletes one WY_XSJL record and its dependent rows for the SAAS.MDT.XSLR.DELETE operation, keyed
 * by the JLBH in the request JSON. Execute removes the WY_XSJL_DATE rows first, then the WY_XSJLCM
 * rows, then the WY_XSJL header. It stops with an Error result as soon as ExecuteNonQuery returns
 * a positive value. A JLBH that SqlText.Number rejects throws before any delete runs and ends in
 * the Error result from the catch block.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;
using System.Data.Common;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.XSLR.DELETE")]
    public class XslrDeleteRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.XSLR.DELETE";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string reStr = string.Empty;
                JObject obj = JObject.Parse(data.ToString());
                string sql = "";
                string db = "";
                db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun MSFun = new MDTCommonFun();
                int flg = 0;
                // The rows keyed on the header go first and the header goes last. If a step stops
                // partway, a header is left without lines rather than lines without a header.
                sql = "DELETE WY_XSJL_DATE WHERE JLBH=" + SqlText.Number(obj["JLBH"]) + "";
                flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                if (flg > 0)
                {
                    log.Debug(OP_METHOD + "DELETE WY_XSJL_DATE 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "DELETE WY_XSJL_DATE 调用失败"
                    };
                }
                // This step runs only when the previous DELETE returned 0 or less.
                sql = "DELETE WY_XSJLCM WHERE JLBH=" + SqlText.Number(obj["JLBH"]) + "";
                flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                if (flg > 0)
                {
                    log.Debug(OP_METHOD + "DELETE WY_XSJLCM 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "DELETE WY_XSJLCM 调用失败"
                    };
                }
                sql = "DELETE WY_XSJL WHERE JLBH=" + SqlText.Number(obj["JLBH"]) + "";
                flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                if (flg > 0)
                {
                    log.Debug(OP_METHOD + "DELETE WY_XSJL 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "DELETE WY_XSJL 调用失败"
                    };
                }
                // Only a return of 0 from the header DELETE counts as success. A negative value
                // falls to the generic Error result.
                if (flg == 0)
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
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Error,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
    }
}
