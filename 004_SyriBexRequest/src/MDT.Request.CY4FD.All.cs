/*
 * Handles four work-order requests. Each is an MDTRequest subclass tagged with an OpType whose
 * Execute parses the JSON in its data field, builds Oracle SQL text, runs it through MDTCommonFun
 * against a connection name read from the MDTWebApiConfig section, and maps the outcome to a
 * BravaliaInterfaceResult. Numeric inputs pass through a per-class Number check before being
 * spliced into SQL, and text inputs pass through MdtSqlText.Escape. The repair-confirmation
 * request first checks the WXD status and the caller's phone in SHRYXX, then rewrites the WXDFY
 * fee rows in one PL/SQL block, and finally stores the rounded total on WXD. Any exception inside
 * Execute is logged and returned as TRANSACTION_FAIL with its message appended.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
namespace SyriBex.Request
{
    #region 维修单维修成功确认接口
    /// <summary>
    /// Confirms a repair order as finished: it validates the order and the repairer, replaces its
    /// two fee lines and writes the order total.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.WXD_QRWC")]

    public class Wxd_QrwcRequest : MDTRequest
    {
        /// <summary>
        /// Raw request payload; Execute calls ToString on it and parses the result as a JSON
        /// object, so it must hold object-shaped JSON text or a JObject.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.WXD_QRWC";//详细设计里面的opType

        /// <summary>
        /// Guards a value that is concatenated into SQL unquoted: the trimmed text must parse as a
        /// decimal with only an optional leading sign and a decimal point, using the invariant
        /// culture. The trimmed text is returned, not the parsed number, so " -12.5 " yields
        /// "-12.5". Null, empty, "1,000" and "1e3" all throw FormatException, which Execute's catch
        /// turns into a failed result.
        /// </summary>
        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            // Thousands separators, exponents and currency symbols are not among the allowed
            // styles, so such inputs are rejected here.
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        public override string GetApiName()
        {
            return OP_METHOD;

        }
        /// <summary>
        /// Runs four steps in order, stopping at the first failure: status check, repairer lookup,
        /// fee rewrite, then total update. The fee rewrite is committed before the total update
        /// runs, so a failure in the last step leaves the new fee rows in place while DJJE keeps
        /// its old value.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdbs = "";//调用区域中间库
                // The "dbs" setting is used here, while the listing and dispatch requests below
                // read "db".
                SQLdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mf = new MDTCommonFun();
                int result = 0;
                string WXRY = string.Empty;
                // Any WXD row for this DJBH with STATUS above 2 blocks the request; the update
                // further down sets STATUS to 3, so a second confirmation of the same order is
                // refused here.
                sql = "select JLBH from WXD where JLBH=" + Number(JObjectdata["DJBH"]) + " and STATUS>2";
                DataTable dt = MDTCommonFun.Table(SQLdbs, sql, OP_METHOD);
                if(dt.Rows.Count>0)
                {
                    log.Debug(OP_METHOD + "状态不对不能操作");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "状态不对不能操作"
                    };
                    return bravaliaResultFalse;
                }
                // The repairer is found by matching SJDH against SHRYXX.LXDH; the NAME from the
                // first matching row is written as both the entry and the review name.
                sql = "select NAME from SHRYXX where LXDH='" + MdtSqlText.Escape(JObjectdata["SJDH"]) + "'";
                dt = MDTCommonFun.Table(SQLdbs, sql, OP_METHOD);
                if (dt.Rows.Count > 0)
                {
                    WXRY = dt.Rows[0]["NAME"].ToString();
                }
                else
                {
                    log.Debug(OP_METHOD + "维修人员电话在本系统不存在");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "维修人员电话在本系统不存在"
                    };
                    return bravaliaResultFalse;
                }
                // Running total of the two fees; it is summed in C# and written back to WXD in a
                // separate statement after the block succeeds.
                double DJJE = 0;
                //明细写入本系统
                sql = "begin update WXD set  XLH2='" + MdtSqlText.Escape(JObjectdata["JSM_N"]) + "',XLH1='" + MdtSqlText.Escape(JObjectdata["JSM_W"]) + "',BXBJ=" + Number(JObjectdata["WBQK"])
                        + ",SJFYLRR=-1,SJFYLRRMC='"+MdtSqlText.Escape(WXRY)+"',SJFYLRRQ=trunc(sysdate),FYSHR=-1,FYSHRMC='" + MdtSqlText.Escape(WXRY) + "',FYSHRQ=sysdate,STATUS=3 where JLBH=" + Number(JObjectdata["DJBH"]) + ";";
                // Existing fee lines for this JLBH are removed first, so the two inserts below
                // replace rather than add to them, and a repeated run does not leave duplicate INX
                // values.
                sql += "delete from WXDFY where JLBH=" + Number(JObjectdata["DJBH"]) + ";";


                // An empty GFJE is rewritten to "0" so that Number accepts it. If the key is
                // absent altogether, the indexer returns null and the ToString call throws, which
                // ends in the catch block.
                if (string.IsNullOrEmpty(JObjectdata["GFJE"].ToString()))
                {
                    JObjectdata["GFJE"] = "0";
                }
                sql += " insert into WXDFY (JLBH,INX,SFXM,BCYJ,BCSJ,BZ)";
                // Fee line INX 1 uses SFXM 62 and stores GFJE as both BCYJ and BCSJ; its remark
                // comes from GFJE_BZ.
                sql += " values (" + Number(JObjectdata["DJBH"]) + ",1,62," + Number(JObjectdata["GFJE"]) + "," + Number(JObjectdata["GFJE"]) + ",'" + MdtSqlText.Escape(JObjectdata["GFJE_BZ"])+"');";
                // Example: GFJE "120.5" and an empty FLJE (rewritten to "0") give DJJE 120.5,
                // later written as round(120.5,2).
                DJJE = DJJE + Double.Parse(JObjectdata["GFJE"].ToString());
                if (string.IsNullOrEmpty(JObjectdata["FLJE"].ToString()))
                {
                    JObjectdata["FLJE"] = "0";
                }
                sql += " insert into WXDFY (JLBH,INX,SFXM,BCYJ,BCSJ,BZ)";
                // Fee line INX 2 mirrors the first, using SFXM 63, the FLJE amount and the FLJE_BZ
                // remark.
                sql += " values (" + Number(JObjectdata["DJBH"]) + ",2,63," + Number(JObjectdata["FLJE"]) + "," + Number(JObjectdata["FLJE"]) + ",'" + MdtSqlText.Escape(JObjectdata["FLJE_BZ"]) + "');";
                DJJE = DJJE + Double.Parse(JObjectdata["FLJE"].ToString());

                // Closing the anonymous block sends the update, delete and both inserts to the
                // database as a single statement.
                sql += " end;";
                result = MDTCommonFun.ExecuteNonQuery(SQLdbs, sql, OP_METHOD);
                // Only a zero result from the block is taken as success; any positive value stops
                // the request before the total is written.
                if (result > 0)
                {
                    log.Debug(OP_METHOD + "insert WXDFY 执行失败");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "insert WXDFY 执行失败"
                    };
                    return bravaliaResultFalse;
                }
                //计算单据金额
                sql = "update WXD set DJJE=round(" + DJJE + ",2),DJYSJE=round(" + DJJE + ",2) where JLBH=" + Number(JObjectdata["DJBH"]) ;
                result = MDTCommonFun.ExecuteNonQuery(SQLdbs, sql, OP_METHOD);
                // As with the block above, a zero result is the success case for this update.
                if (result == 0)
                {
                    //返回接口调用结果
                    log.Debug(OP_METHOD + "执行成功");
                    BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };
                    return bravaliaResult;
                    
                }
                else
                {
                    log.Debug(OP_METHOD +  "update WXD 执行失败");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "update WXD 执行失败"
                    };
                    return bravaliaResultFalse;
                }
            }
            catch (Exception ex)
            {
                // Every exception in the method, including a FormatException from Number or a JSON
                // parse error, ends here and is reported with its message appended to RetMsg.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion
    #region 维修单安排完成信息接口（此接口为维修单维修完成状态，安装单安装完成状态20191115已修改）
    /// <summary>
    /// Sets STATUS_PJ on an installation order (AZD) or a repair order (WXD), chosen by DJLX.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.AZWXD_PJ")]

    public class Azwxd_PjRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.AZWXD_PJ";//详细设计里面的opType

        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdbs = "";//调用区域中间库
                SQLdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mf = new MDTCommonFun();
                int result = 0;

                // DJLX "1" targets AZD and "2" targets WXD; for any other value sql remains the
                // empty string when it reaches ExecuteNonQuery.
                if (JObjectdata["DJLX"].ToString() == "1")
                {
                    sql = "update AZD set STATUS_PJ=" + Number(JObjectdata["STATUS_PJ"]) + " where JLBH=" + Number(JObjectdata["DJBH"]);
                }
                else if (JObjectdata["DJLX"].ToString() == "2")
                {
                    sql = "update WXD set STATUS_PJ=" + Number(JObjectdata["STATUS_PJ"]) +  " where JLBH=" + Number(JObjectdata["DJBH"]);
                }

                result = MDTCommonFun.ExecuteNonQuery(SQLdbs, sql, OP_METHOD);
                // A zero result is reported as success; any other value returns TRANSACTION_FAIL.
                if (result == 0)
                {
                    //返回接口调用结果
                    log.Debug(OP_METHOD + "执行成功");
                    BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };
                    return bravaliaResult;

                }
                else
                {
                    log.Debug(OP_METHOD + "update AZD 执行失败");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "update AZD 执行失败"
                    };
                    return bravaliaResultFalse;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion

    #region 查询可安装或维修人员列表
    /// <summary>
    /// 查询可安装或维修人员列表
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.GETAZWXRY.QUERY")]
    public class GetAzwxryQueryRequest : MDTRequest
    {
        /// <summary>
        /// JSON payload with SJDH (the caller's phone) and DJLX.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.GETAZWXRY.QUERY";//详细设计里面的opType
        #region 共用类
        /// <summary>
        /// Row holder whose properties take the DataRow cell objects unchanged, so a database null
        /// stays DBNull in the response.
        /// </summary>
        class RYXX
        {
            public object RYID
            {
                get;
                set;
            }
            public object SJDH
            {
                get;
                set;
            }
            public object RYMC
            {
                get;
                set;
            }
        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                List<RYXX> Information = new List<RYXX>();

                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                // Lists active staff (STATUS=0) who have a phone number, excluding the caller's
                // own phone.
                sql = "select JLBH RYID,NAME RYMC,LXDH SJDH from SHRYXX where STATUS=0 and LXDH is not null and LXDH<>'"+ MdtSqlText.Escape(JObjectdata["SJDH"]) + "'";
                // Restricts the list to the caller's ID_CAPTAIN group; if the caller's phone is
                // not in SHRYXX, the subquery yields NULL, the equality matches no row and the
                // list comes back empty.
                sql += " and ID_CAPTAIN = (select MAX(ID_CAPTAIN) from SHRYXX where LXDH='" + MdtSqlText.Escape(JObjectdata["SJDH"]) + "')";
                // DJLX "1" requires the BJ_AZ flag; any other value, including a missing-but-empty
                // string, requires BJ_WX.
                if (JObjectdata["DJLX"].ToString() == "1")
                {
                    sql += " and BJ_AZ=1";
                }
                else
                {
                    sql += " and BJ_WX=1";
                }
                DataTable dt = MDTCommonFun.Table(SQLdb, sql, OP_METHOD);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        RYXX RYXX = new RYXX();
                        RYXX.RYID = dr["RYID"];
                        RYXX.SJDH = dr["SJDH"];
                        RYXX.RYMC = dr["RYMC"];
                        Information.Add(RYXX);
                    }
                }
                
                
                // An empty list is still returned with RetCode OK, so callers must treat "no rows"
                // as a valid result.
                log.Debug(OP_METHOD + "成功---");
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",//成功
                    Data = Information
                };
                return bravaliaResult;
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaFalse = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaFalse;
            }

        }
    }
    #endregion
    #region   安装维修派工指定安装或维修人员接口
    /// <summary>
    /// 安装维修派工指定安装或维修人员接口
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.AZWXD_ZD")]
    public class Azwxd_ZdRequest : MDTRequest
    {
        /// <summary>
        /// JSON payload carrying DJBH, RYID and PGDBH, each required to be numeric.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.AZWXD_ZD";//详细设计里面的opType

        /// <summary>
        /// Same numeric guard as in the other request classes: the trimmed text must parse as a
        /// signed decimal, otherwise FormatException is thrown and caught by Execute.
        /// </summary>
        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                int result = 0;
                // All assignment work is delegated to the stored procedure AZWXD_ZD, called in an
                // anonymous block with the three validated numbers in the order DJBH, RYID, PGDBH.
                sql = "begin AZWXD_ZD( " + Number(JObjectdata["DJBH"]) + "," + Number(JObjectdata["RYID"]) +","+ Number(JObjectdata["PGDBH"]) +"); end;";
                result = MDTCommonFun.ExecuteNonQuery(SQLdb, sql, OP_METHOD);
                // Success is judged only by a zero result from ExecuteNonQuery, as in the other
                // write requests in this file.
                if (result == 0)
                {
                    //返回接口调用结果
                    log.Debug(OP_METHOD + "执行成功");
                    BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };
                    return bravaliaResult;

                }
                else
                {
                    log.Debug(OP_METHOD +"过程 AZWXD_ZD 执行失败");
                    //返回接口调用结果
                    BravaliaInterfaceResult bravaliaResultFalse = new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                        RetMsg = "过程 AZWXD_ZD 执行失败"
                    };
                    return bravaliaResultFalse;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion

    /// <summary>
    /// SQL 字符串字面量转义
    /// </summary>
    internal static class MdtSqlText
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null becomes an empty string. Percent and underscore are left as
        /// they are, so inside a LIKE pattern they still act as wildcards.
        /// </summary>
        public static string Escape(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
