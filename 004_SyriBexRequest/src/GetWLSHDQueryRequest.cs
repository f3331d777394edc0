/*
 * Answers a query over WLSHD rows joined with JDZCD, JDZCDITEM, WLSHDITEM, SPXX, SHRYXX and MCDEF,
 * filtered by optional phone, record-number and STATUS fields of a JSON payload. Execute parses
 * the payload and builds one Oracle SELECT by string concatenation. It wraps that SELECT in a
 * rownum layer so a single page can be cut out, runs it through MDTCommonFun.Table on the "db"
 * connection setting, and copies each row into a WLSHD object. The list is returned as Data on a
 * SUCCESS result, and any exception along the way becomes an ADD_FAILED result that carries the
 * exception message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using SyriBex.Request;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.GETWLSHD.QUERY")]
    public class GetWLSHDQueryRequest : MDTRequest
    {
        /// <summary>
        /// Matches the attribute's OpType; it is returned by GetApiName, prefixes every log line
        /// and is handed to the database helper with each statement.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.JDSHGL.GETWLSHD.QUERY";

        /// <summary>
        /// Raw request payload whose ToString must yield JSON object text; a null value makes
        /// ToString throw, which the catch turns into a failure result.
        /// </summary>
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
                List<WLSHD> ItemList = new List<WLSHD>();
                // Parsing happens first, so malformed JSON fails before any SQL is built.
                JObject objData = JObject.Parse(data.ToString());

                int pageSize = 0;
                int pageNo = 0;
                // pageSize and pageNo stay 0 when absent or empty, and a 0 in either one switches
                // paging off further down; a non-numeric value throws and ends in the catch.
                if (objData.Property("pageSize") != null && objData["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(objData["pageSize"]);
                }
                if (objData.Property("pageNo") != null && objData["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(objData["pageNo"]);
                }

                string sql = "";
                string strdbs = "";
                // This query reads the "db" setting, while the edit and QRWC requests use "dbs".
                strdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                #region 执行过程
                MDTCommonFun tmpmethod = new MDTCommonFun();

                // The inner query Z is numbered by rownum as YM in a middle layer, because Oracle
                // assigns rownum before an outer WHERE is applied and a range filter on rownum at
                // the same level would return nothing past row 1.
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                sql += "select W.SHLXR GKMC,W.SHLXSJ GKDH,W.SHDZ,SHRQ,decode(W.SZYT,0,'非送装一体','送装一体') SZYT,X.NAME SPMC,S.NAME SJMC,S.LXDH SJDH, ";
                // ISCANQRWC is 1 only when DJLX is 0 and W.STATUS is 2; every other combination
                // yields 0.
                sql += " W.JLBH WLSHDBH,W.XSDDBH,W.SJYZM,decode(DJLX,0,decode(W.STATUS,2,1,0),0) ISCANQRWC,F.MCMC,W.SKTNO,W.SKTJLBH,X.SPCODE,X.SPGG  ";
                // Numeric W.STATUS codes become text labels, with 1 and 3 split further on whether
                // ZCTHR or QXJHR is set (null counts as 0); any unlisted code gets the catch-all
                // label.
                sql += " ,decode(W.STATUS,1,decode(nvl(ZCTHR,0),0,'未发货','取消派车'),2,'已拣货',3,decode(nvl(QXJHR,0),0,'已派车','取消拣货'),";
                sql += " 4,'已返仓',5,'确认完成',6,'作废',7,'待返仓',8,'发起退货',9,'退货完成',10,'发起换货',11,'换货完成','其它') STATUS,to_char(QRRQ,'yyyy-mm-dd') QRRQ ";

                sql += " from JDZCD D,JDZCDITEM I,WLSHD W,WLSHDITEM M,SPXX X,SHRYXX S,MCDEF F ";
                // Only JDZCD rows whose ZXRQ falls within the last 91 days and whose item BJ_WQH
                // is null or 0 are included.
                sql += " where D.JLBH=I.JLBH and I.SHDJLBH=W.JLBH and W.JLBH=M.JLBH and M.SP_ID=X.SP_ID and D.SJBH=S.JLBH and W.MCID=F.MCID and D.ZXRQ>sysdate-91 and nvl(I.BJ_WQH,0)=0";
                if (objData.Property("SJDH") != null && objData["SJDH"].ToString() != "")
                {
                    // Each optional filter is appended only when its key is present and its value
                    // is non-empty, so an empty string behaves like an absent key.
                    sql += " and S.LXDH='" + SqlLiteral.Text(objData["SJDH"]) + "'";
                }
                if (objData.Property("GKDH") != null && objData["GKDH"].ToString() != "")
                {
                    sql += " and W.SHLXSJ='" + SqlLiteral.Text(objData["GKDH"]) + "'";
                }
                if (objData.Property("WLSHDBH") != null && objData["WLSHDBH"].ToString() != "")
                {
                    // Number throws FormatException for a non-numeric WLSHDBH, so a bad value ends
                    // in the catch rather than in the SQL.
                    sql += " and W.JLBH=" + SqlLiteral.Number(objData["WLSHDBH"]);
                }

                // STATUS "0" and "1" split rows on DJLX-dependent thresholds, and "2" adds only
                // ordering; any other value, or no STATUS at all, applies no status filter and no
                // ORDER BY.
                if (objData.Property("STATUS") != null && objData["STATUS"].ToString() == "0")
                {
                    sql += " and ((DJLX=0 and W.STATUS<=3) or (DJLX=1 and W.STATUS<4))";
                }
                if (objData.Property("STATUS") != null && objData["STATUS"].ToString() == "1")
                {
                    // ORDER BY sits inside Z, so rownum in the outer layer numbers rows in
                    // QRRQ-descending order and pages follow that order.
                    sql += " and ((DJLX=0 and W.STATUS>3) or (DJLX=1 and W.STATUS>=4)) order by W.QRRQ desc ";
                }
                if (objData.Property("STATUS") != null && objData["STATUS"].ToString() == "2")
                {
                    sql += " order by W.QRRQ desc";
                }

                sql += " ) Z) ";

                //分页
                if (pageSize != 0 && pageNo != 0)
                {
                    // Example: pageSize 20 and pageNo 3 give YM BETWEEN 41 AND 60.
                    sql += " WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }

                DataTable dtData = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                // A null table or zero rows leaves ItemList empty, and the call still reports
                // success.
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    foreach (DataRow item in dtData.Rows)
                    {
                        WLSHD WLSHDItem = new WLSHD();
                        // Values are copied as the DataRow returns them, so a database NULL
                        // arrives as DBNull.Value.
                        WLSHDItem.GKMC = item["GKMC"];
                        WLSHDItem.GKDH = item["GKDH"];
                        WLSHDItem.SHDZ = item["SHDZ"];
                        WLSHDItem.SHRQ = item["SHRQ"];
                        WLSHDItem.SZYT = item["SZYT"];
                        WLSHDItem.SPMC = item["SPMC"];
                        WLSHDItem.SJMC = item["SJMC"];
                        WLSHDItem.SJDH = item["SJDH"];
                        WLSHDItem.WLSHDBH = item["WLSHDBH"];
                        WLSHDItem.XSDDBH = item["XSDDBH"];
                        WLSHDItem.SJYZM = item["SJYZM"];
                        WLSHDItem.ISCANQRWC = item["ISCANQRWC"];
                        WLSHDItem.MCMC = item["MCMC"];
                        WLSHDItem.SKTNO = item["SKTNO"];
                        WLSHDItem.SKTJLBH = item["SKTJLBH"];
                        WLSHDItem.SPCODE = item["SPCODE"];
                        WLSHDItem.SPGG = item["SPGG"];
                        WLSHDItem.STATUS = item["STATUS"];
                        WLSHDItem.QRRQ = item["QRRQ"];

                        ItemList.Add(WLSHDItem);
                    }
                }
                #endregion
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SUCCESS, RetMsg = "调用成功", Data = ItemList };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                // Every exception, including a JSON, conversion or database error, is reported as
                // ADD_FAILED with its message appended.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" + ex.Message };
            }
        }

        /// <summary>
        /// Result shape for one row; every property is object so column values pass through without
        /// conversion, and duplicate rows from the item-level joins each produce their own entry.
        /// </summary>
        class WLSHD
        {
            public object GKMC { get; set; }
            public object GKDH { get; set; }
            public object SHDZ { get; set; }
            public object SHRQ { get; set; }
            public object SZYT { get; set; }
            public object SPMC { get; set; }
            public object SJMC { get; set; }
            public object SJDH { get; set; }
            public object WLSHDBH { get; set; }
            public object XSDDBH { get; set; }
            public object SJYZM { get; set; }
            public object ISCANQRWC { get; set; }
            public object MCMC { get; set; }
            public object SKTNO { get; set; }
            public object SKTJLBH { get; set; }
            public object SPCODE { get; set; }
            public object SPGG { get; set; }
            public object STATUS { get; set; }
            public object QRRQ { get; set; }
        }
    }
}
