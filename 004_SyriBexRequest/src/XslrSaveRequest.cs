/*
 * Stores a new WY_XSJL record with its goods lines for the SAAS.MDT.XSLR.SAVE operation. Execute
 * parses the xslrlist array, then allocates the next JLBH and inserts the header under a lock. For
 * each array item it inserts one WY_XSJLCM line and one WY_XSJL_DATE row, both keyed by that JLBH.
 * Each write is checked in turn, and a positive ExecuteNonQuery return stops with an Error result.
 * Any exception is logged and returned as Error.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;
using System.Data.Common;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.XSLR.SAVE")]
    public class XslrSaveRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.XSLR.SAVE";
        /// <summary>
        /// Static, so one lock is shared by every instance of this request within the process. It
        /// does not reach other processes or JclrSaveRequest.
        /// </summary>
        private static object lockObject = new object();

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
                // The line list is parsed before any write, so a missing or malformed xslrlist
                // fails before the header is inserted.
                JArray spjson = JArray.Parse((obj["xslrlist"]).ToString()); 
                // The new JLBH is the maximum plus 1, or "1" on an empty table. The same number
                // keys the header and all of its lines. The lock keeps a second request from
                // reading the same maximum before this header is written.
                string Xsjlbh;
                lock (lockObject)
                {
                    sql = " SELECT MAX(JLBH+1) FROM WY_XSJL";
                    DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                    Xsjlbh = dt.Rows[0][0].ToString();
                    if (Xsjlbh == "")
                    {
                        Xsjlbh = "1";
                    }
                    sql = "insert into WY_XSJL(JLBH,FDBH,KSRQ,JSRQ,DJR,DJSJ,DJRMC,STATUS,BZ,PTBJ)";
                    // The header dates KSRQ and JSRQ must be yyyy-mm-dd. STATUS starts at 0, and
                    // DJSJ takes the database time.
                    sql += "values('" + Xsjlbh + "', '" + SqlText.Quote(obj["FDBH"]) + "', to_date('" + SqlText.Quote(obj["KSRQ"]) + "', 'yyyy-mm-dd'),";
                    sql += " to_date('" + SqlText.Quote(obj["JSRQ"]) + "', 'yyyy-mm-dd'), " + SqlText.Number(obj["DJR"]) + ", sysdate, '" + SqlText.Quote(obj["DJRMC"]) + "', 0, '" + SqlText.Quote(obj["BZ"]) + "', '" + SqlText.Quote(obj["PTBJ"]) + "')";
                    flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                }
                if (flg > 0)
                {
                    log.Debug(OP_METHOD + "insert into WY_XSJL 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "insert into WY_XSJL 调用失败"
                    };
                }
                // inx numbers the lines from 0 in array order, so three items get INX 0, 1 and 2.
                // It advances only after a line insert passes its check.
                int inx = 0;
                foreach (JToken item in spjson)
                {
                    sql = "insert into WY_XSJLCM(JLBH,SP_ID,SKFS,XSJE,INX)";
                    // SP_ID and XSJE go in unquoted after SqlText.Number, while SKFS goes in as
                    // quoted text.
                    sql += " values(" + Xsjlbh + "," + SqlText.Number((item)["SP_ID"]) + ",'" + SqlText.Quote((item)["SKFS"]) + "'";
                    sql += "," + SqlText.Number((item)["XSJE"]) + "," + (inx) + "";
                    sql += ")";
                    flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                    if (flg > 0)
                    {
                        log.Debug(OP_METHOD + "insert into HTSPKCTING 执行失败");
                        return new BravaliaInterfaceResult
                        {
                            RetCode = BravaliaStatusCode.Error,
                            RetMsg = "insert into HTSPKCTING 调用失败"
                        };
                    }
                    inx++;
                    // Each line also gets a WY_XSJL_DATE row dated with the header's KSRQ and
                    // carrying the same SP_ID, SKFS and XSJE, all written here as quoted text.
                    sql = "insert into WY_XSJL_DATE(JLBH, FDBH, RQ, SP_ID, SKFS, XSJE)";
                    sql += "values('" + Xsjlbh + "', '" + SqlText.Quote(obj["FDBH"]) + "', to_date('" + SqlText.Quote(obj["KSRQ"]) + "', 'yyyy-mm-dd') , '" + SqlText.Quote((item)["SP_ID"]) + "', '" + SqlText.Quote((item)["SKFS"]) + "', '" + SqlText.Quote((item)["XSJE"]) + "')";
                    flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                    if (flg > 0)
                    {
                        log.Debug(OP_METHOD + "insert into WY_XSJL_DATE 执行失败");
                        return new BravaliaInterfaceResult
                        {
                            RetCode = BravaliaStatusCode.Error,
                            RetMsg = "insert into WY_XSJL_DATE 调用失败"
                        };
                    }
                }
                // With an empty xslrlist the loop never runs and flg still holds the header insert
                // result. The record is then saved with no lines and reported OK.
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
