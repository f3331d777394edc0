/*
 * Saves a FREEBILL record as an update-or-insert keyed by JLBH, and supplies the MDTSqlValue
 * helpers that the other request classes use to put JSON values into SQL text. Execute picks the
 * key, which is either the caller's JLBH or MAX(JLBH+1) from the table. It then runs a PL/SQL
 * block that updates the row and inserts it when no row matched, with both steps inside a static
 * lock. On success the chosen JLBH is returned as Data.
 */
using System;
using System.Text.RegularExpressions;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL.SAVE")]
    public class SAASFREEBILLSAVERequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL.SAVE";
        /// <summary>
        /// Shared by every instance, so concurrent Execute calls in this process run the key lookup
        /// and the write one at a time and cannot both read the same MAX value.
        /// </summary>
        private static object lockObject = new object();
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
                int result;
                lock (lockObject)
                {
                    // A missing, empty or "0" JLBH means a new record; any other value must pass
                    // MDTSqlValue.Number and is used as the key for the update.
                    if (json.Property("JLBH") != null && json["JLBH"].ToString() != "" && json["JLBH"].ToString() != "0")
                    {
                        _jlbh = MDTSqlValue.Number(json["JLBH"]);
                    }
                    else
                    {
                        // MAX over an empty table yields one row holding NULL, whose text is
                        // empty, so the first record gets 1; with a highest JLBH of 41 the new key
                        // is 42.
                        strSql = " SELECT MAX(JLBH+1) FROM FREEBILL ";
                        DataTable dt = MDTCommonFun.Table(constr, strSql, OP_METHOD);
                        if (dt.Rows.Count > 0)
                        {
                            _jlbh = dt.Rows[0][0].ToString();
                            if (_jlbh == "")
                            {
                                _jlbh = "1";
                            }
                        }
                        else
                        {
                            _jlbh = "1";
                        }
                    }

                    // UPDATE runs first, and SQL%NOTFOUND is true when it touched no row; only
                    // then is the row inserted with the same values, so an existing JLBH is
                    // overwritten and a new one created. DJRQ is always set from the database
                    // SYSDATE, not from the request.
                    strSql = @" begin UPDATE FREEBILL SET MODULEID=" + MDTSqlValue.Number(json["MODULEID"]) + ",FWDM='" + MDTSqlValue.Text(json["FWDM"]) + "',WLDW='" + MDTSqlValue.Text(json["WLDW"]) + "',FDBH=" + MDTSqlValue.Number(json["FDBH"]) + ",SHOPID=" + MDTSqlValue.Number(json["SHOPID"]) + ",BJSON='" + MDTSqlValue.Text(json["BJSON"]) + "',DJR=" + MDTSqlValue.Number(json["DJR"]) + ",DJRMC='" + MDTSqlValue.Text(json["DJRMC"]) + "',DJRQ=SYSDATE WHERE JLBH=" + _jlbh + ";if SQL%NOTFOUND then INSERT INTO FREEBILL (JLBH,MODULEID,WLDW,FWDM,FDBH,SHOPID,BJSON,DJR,DJRMC,DJRQ) VALUES (" + _jlbh + "," + MDTSqlValue.Number(json["MODULEID"]) + ",'" + MDTSqlValue.Text(json["WLDW"]) + "','" + MDTSqlValue.Text(json["FWDM"]) + "'," + MDTSqlValue.Number(json["FDBH"]) + "," + MDTSqlValue.Number(json["SHOPID"]) + ",'" + MDTSqlValue.Text(json["BJSON"]) + "'," + MDTSqlValue.Number(json["DJR"]) + ",'" + MDTSqlValue.Text(json["DJRMC"]) + "',SYSDATE);end if;end;";

                    result = MDTCommonFun.ExecuteNonQuery(constr, strSql, OP_METHOD);
                }

                // Success is decided by the helper returning 0; any other value is reported as
                // Failed without an exception.
                if (result == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Success,
                        RetMsg = "调用成功",
                        Data = _jlbh
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Failed,
                        RetMsg = "调用失败"
                    };
                }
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

    /// <summary>
    /// Converts JSON values into SQL literal text: Text for values the caller wraps in quotes,
    /// Number for unquoted numerics.
    /// </summary>
    internal static class MDTSqlValue
    {
        /// <summary>
        /// Accepts an optional minus sign, digits and an optional fraction: "-3.5" and "12" match,
        /// while "1e3", "+4" and ".5" do not.
        /// </summary>
        private static readonly Regex NumberPattern = new Regex(@"^-?\d+(\.\d+)?$");

        public static string Text(object value)
        {
            // Null becomes empty text, and each single quote is doubled, so O'Neil becomes O''Neil
            // inside the surrounding quotes the caller adds.
            string text = value == null ? "" : value.ToString();
            return text.Replace("'", "''");
        }

        public static string Number(object value)
        {
            string text = value == null ? "" : value.ToString();
            // Blank or whitespace-only text is returned unchanged without a check. A valid value
            // keeps its original spacing because only the trimmed copy is tested, so " 7 " passes
            // and comes back as " 7 ".
            if (text.Trim() != "" && !NumberPattern.IsMatch(text.Trim()))
            {
                throw new ArgumentException("非法数值");
            }
            return text;
        }
    }


}
