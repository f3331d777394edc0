/*
 * Creates a header row in HTSPKC holding contract number, department, date range and registrar,
 * plus one HTSPKCTING row per entry of the typelist array, all sharing a new JLBH. The number is
 * the table maximum plus one, read together with the header insert inside a process-wide lock. The
 * item inserts follow outside the lock in array order. The first insert that fails ends the
 * request with a failure message naming its table.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.PPSPKC.ADD")]
    public class PpspkcAddRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PPSPKC.ADD";
        /// <summary>
        /// Static, so one lock is shared by every request object in this process; it does not
        /// coordinate with other processes writing to HTSPKC.
        /// </summary>
        private static object lockObject = new object();
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                String sql = string.Empty;

                //描述：新增上市库存
                //传入参数：合同号,部门编码、开始日期、结束日期、登记人、登记人名称、登记时间、上市库存类型数组（卷烟类型、型号、条数、支数）
                //传出参数：正确（0）/错误（1）
                JObject jobjdata = JObject.Parse(this.data.ToString());
                string commandText = "";

                //传人数据保存
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                Int32 flag = 0;
                //插入上市库存主表
                JArray ppspkctypelistarray = JArray.Parse(jobjdata["typelist"].ToString());
                // The next JLBH is the current maximum plus one. An empty table gives null, which
                // becomes 1 below. The lock keeps a second request from reading the same value
                // before this header is written.
                string xh;
                lock (lockObject)
                {
                    // MAX(JLBH+1) equals MAX(JLBH)+1; for example, a highest JLBH of 41 gives 42.
                    commandText = " SELECT MAX(JLBH+1) FROM HTSPKC";
                    DataTable dtjlbh = MDTCommonFun.Table(dbs, commandText, OP_METHOD);
                    //序号
                    xh = dtjlbh.Rows[0][0].ToString();
                    if (xh == "") { xh = "1"; }
                    //登记
                    commandText = "insert into HTSPKC(JLBH,HTH,DEPTID,KSRQ,JSRQ,DJR,DJRMC,DJSJ)";
                    // xh goes in unquoted, as the number text read back from the database.
                    commandText += " values(" + xh + "," + SqlText.Num(jobjdata["HTH"]) + "," + SqlText.Num(jobjdata["DEPTID"]);
                    commandText += ",to_date('" + SqlText.Str(jobjdata["KSRQ"]) + "','yyyy-mm-dd hh24:mi:ss'),to_date('" + SqlText.Str(jobjdata["JSRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                    // DJSJ is set from the database clock through SYSDATE, not taken from the
                    // request.
                    commandText += "," + SqlText.Num(jobjdata["DJR"]) + ",'" + SqlText.Str(jobjdata["DJRMC"]) + "',SYSDATE)";
                    flag = MDTCommonFun.ExecuteNonQuery(dbs, commandText, OP_METHOD);
                }
                // A nonzero return counts as failure, and the items are then not attempted.
                if (flag > 0)
                {
                    log.Debug(OP_METHOD + "insert into HTSPKC 执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.OPERATION_FAILED,
                        RetMsg = "insert into HTSPKC 调用失败"
                    };
                }
                //插入上市库存条目
                foreach (JToken ppspkctypeitem in ppspkctypelistarray)
                {
                    // Every item reuses xh, which links it to the header just written.
                    commandText = "insert into HTSPKCTING(JLBH,TYPE,TYPENAME,SKUNUM,SOCKNUM)";
                    commandText += " values(" + xh + "," + SqlText.Num(ppspkctypeitem["TYPE"]) + ",'" + SqlText.Str(ppspkctypeitem["TYPENAME"]) + "'";
                    commandText += "," + SqlText.Num(ppspkctypeitem["SKUNUM"]) + "," + SqlText.Num(ppspkctypeitem["SOCKNUM"]);
                    commandText += ")";
                    flag = MDTCommonFun.ExecuteNonQuery(dbs, commandText, OP_METHOD);
                    // The first failing item returns at once, so later items are not tried.
                    if (flag > 0)
                    {
                        log.Debug(OP_METHOD + "insert into HTSPKCTING 执行失败");
                        return new BravaliaInterfaceResult
                        {
                            RetCode = BravaliaStatusCode.OPERATION_FAILED,
                            RetMsg = "insert into HTSPKCTING 调用失败"
                        };
                    }
                }
                // An empty typelist leaves flag at the header insert's 0 and reports success with
                // only the header written.
                if (flag == 0)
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
