/*
 * Saves one WY_DPJCJL record for the SAAS.MDT.JCLR.SAVE operation as an update-or-insert. Execute
 * first reads the next free JLBH. It then sends one anonymous PL/SQL block that updates the row
 * whose JLBH matches the request. When no row is updated, the block inserts a new row under that
 * next number, with DJSJ set to sysdate and STATUS and ZLLX set to 0. The ExecuteNonQuery return
 * decides the result: 0 is OK and any other value is an Error. Exceptions are logged and returned
 * as Error.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.JCLR.SAVE")]
    public class JclrSaveRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.JCLR.SAVE";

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
                // MAX over an empty table gives one row holding NULL, which ToString turns into
                // empty text and the check below replaces with 1. With a highest JLBH of 41, the
                // new number is 42.
                sql = " SELECT MAX(JLBH+1) FROM WY_DPJCJL";
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                string Xsjlbh = dt.Rows[0][0].ToString();
                if (Xsjlbh == "")
                {
                    Xsjlbh = "1";
                }
                // SQL%NOTFOUND is true when the UPDATE touched no row. A request JLBH that matches
                // no record therefore falls through to the INSERT, and the new row gets Xsjlbh,
                // not the JLBH that was sent.
                sql = "begin";
                // Each text field passes through SqlText.Quote, which doubles single quotes, and a
                // key missing from the JSON becomes empty text. RQ must be yyyy-mm-dd for to_date.
                sql += " update WY_DPJCJL set FDBH='" + SqlText.Quote(obj["FDBH"]) + "',SHOPID='" + SqlText.Quote(obj["SHOPID"]) + "',JCLX='" + SqlText.Quote(obj["JCLX"]) + "',";
                sql += " CFZL='" + SqlText.Quote(obj["CFZL"]) + "',RYMC='" + SqlText.Quote(obj["RYMC"]) + "',JCNR='" + SqlText.Quote(obj["JCNR"]) + "',JCFS='" + SqlText.Quote(obj["JCFS"]) + "',";
                sql += " HFNR='" + SqlText.Quote(obj["HFNR"]) + "',BZ='" + SqlText.Quote(obj["BZ"]) + "',CFJE='" + SqlText.Quote(obj["CFJE"]) + "',HTH='" + SqlText.Quote(obj["HTH"]) + "',RQ=to_date('" + SqlText.Quote(obj["RQ"]) + "', 'yyyy-mm-dd')";
                sql += " where JLBH=" + SqlText.Number(obj["JLBH"]) + ";";
                sql += " if SQL%NOTFOUND then";
                sql += " insert into WY_DPJCJL(JLBH,FDBH,SHOPID,JCLX,CFZL,RYMC,JCNR,JCFS,HFNR,BZ,CFJE,DJR,DJSJ,DJRMC,STATUS,HTH,ZLLX,RQ)";
                sql += " values(" + Xsjlbh + ", '" + SqlText.Quote(obj["FDBH"]) + "','" + SqlText.Quote(obj["SHOPID"]) + "','" + SqlText.Quote(obj["JCLX"]) + "','" + SqlText.Quote(obj["CFZL"]);
                sql += "','" + SqlText.Quote(obj["RYMC"]) + "', '" + SqlText.Quote(obj["JCNR"]) + "','" + SqlText.Quote(obj["JCFS"]) + "','" + SqlText.Quote(obj["HFNR"]) + "', '" + SqlText.Quote(obj["BZ"]) + "'";
                sql += ",'" + SqlText.Quote(obj["CFJE"]) + "'," + SqlText.Number(obj["DJR"]) + ",sysdate, '" + SqlText.Quote(obj["DJRMC"]) + "', 0,'" + SqlText.Quote(obj["HTH"]) + "',0,to_date('" + SqlText.Quote(obj["RQ"]) + "', 'yyyy-mm-dd')); end if; end;";
                flg = MDTCommonFun.ExecuteNonQuery(db, sql, OP_METHOD);
                // A positive ExecuteNonQuery return is reported as a failed insert. A negative one
                // reaches the generic failure branch below.
                if (flg > 0)
                {
                    log.Debug(OP_METHOD + "insert into WY_DPJCJL 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Error,
                        RetMsg = "insert into WY_DPJCJL 调用失败"
                    };
                }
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
