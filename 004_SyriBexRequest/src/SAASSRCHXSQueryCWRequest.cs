/*
 * Returns sales totals grouped by one of five keys chosen by srchtype: date, SPCODE with name,
 * HTH, SPFL with name, or SBID with name, for the contracts in ContractId. Earlier days come from
 * SPJXCR and SPJXCR_XM with today excluded. When the startRQ to EndRQ range contains today,
 * today's rows from XSJL and XSJLC are read as well, added into the earlier group with the same
 * Content, and unmatched today groups are appended. The merged rows are copied into a table
 * holding only Content and the three totals and then into result objects. Paging runs in SQL
 * without today's data and in memory with it.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SRCHXS.QUERY.CW")]
    public class SAASSRCHXSQueryCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SRCHXS.QUERY.CW";

        public Object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {

            try
            {
                string ReStr = string.Empty;
                List<results> lsRes = new List<results>();
                JObject res = JObject.Parse(data.ToString());
                string TDB = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0") TDB = MDTCommonFun.DesDecrypt(res["DB_ADDR"].ToString(), res["SHDM"].ToString());
                else TDB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun FUN = new MDTCommonFun();
                string sql = " ";
                DataTable dt1 = new DataTable();
                // Paging defaults to page 1 of size 10 when pageSize or pageNo is missing or
                // empty; a non-numeric value throws in Convert.ToInt32 and ends in the catch.
                int PageSize = 10;
                int PageNo = 1;
                if (res.Property("pageSize") != null && res["pageSize"].ToString() != "") PageSize = Convert.ToInt32(res["pageSize"]);
                if (res.Property("pageNo") != null && res["pageNo"].ToString() != "") PageNo = Convert.ToInt32(res["pageNo"]);
                Boolean KS = false;

                // startRQ and EndRQ must both be present and parseable by Convert.ToDateTime, or
                // the catch answers ServerException. KS is true only when today lies within the
                // range, ends included; a range that ends yesterday leaves it false and skips
                // today's query.
                if (Convert.ToDateTime(res["startRQ"].ToString()) <= DateTime.Now.Date && Convert.ToDateTime(res["EndRQ"].ToString()) >= DateTime.Now.Date) KS = true;
                #region   今日销售
                if (KS)
                {
                    // ROWNUM is taken over the grouped inner query, so column 0 is YM as in the
                    // query of the earlier records.
                    sql = " select * FROM (select rownum YM, Z.* FROM (";
                    // The select key here and the Group by key below come from the same srchtype
                    // switch and must stay identical, or the database rejects the grouping; any
                    // value other than "1" to "5" falls back to the date key.
                    switch (res["srchtype"].ToString())
                    {
                        case @"1":
                            sql += " select  A.JZRQ Content ";
                            break;
                        case "2":
                            sql += @" SELECT '('||X.SPCODE||')'||X.NAME Content ";
                            break;
                        case "3":
                            sql += " select  M.HTH Content ";
                            break;
                        case "4":
                            sql += @" select  '('||F.SPFL ||')'||F.NAME Content ";
                            break;
                        case "5":
                            sql += @" select  '('||SB.SBID ||')'||SB.NAME Content ";
                            break;
                        default:
                            sql += " select  A.JZRQ Content ";
                            break;
                    }

                    // Today's totals sum XSJLC quantities and amounts, limited to the current day
                    // by A.JZRQ below; NVL turns a null sum into 0.
                    sql += @", NVL(SUM(B.XSSL),0) saleqty , NVL(sum(B.XSJE),0) saleamount , NVL(sum(B.YHJE),0) couponamount from XSJL A , XSJLC B, SKT  S  , SPXX_MC M, SPXX X ,SPFL F, SPSB SB,BM BM  where A.SKTNO = B.SKTNO and A.JLBH = B.JLBH and A.SKTNO = S.SKTNO and S.POSSRVID = M.MCID and B.SP_ID = M.SP_ID AND M.SP_ID = X.SP_ID And X.SPFL = F.SPFL AND X.SB = SB.SBID AND BM.DEPTID=B.DEPTID ";

                    // The key is ContractId with a capital C; the JObject indexer matches names
                    // exactly, so a request that only has contractId gets null here and ToString
                    // throws.
                    sql = sql + " AND M.HTH IN (" + SqlText.List(res["ContractId"].ToString()) + ") AND A.JZRQ=TRUNC(SYSDATE) ";
                    //门店编码判断
                    string s_dept = "";
                    // Each non-empty code becomes a prefix match, and the trailing " OR" is cut:
                    // "01,02" gives AND ( BM.BMDM LIKE '01%' OR BM.BMDM LIKE '02%'). If every part
                    // is empty, as with ",", Substring gets a negative length and throws into the
                    // catch.
                    if (res.Property("deptCode") != null && res["deptCode"].ToString() != "")
                    {
                        string[] s_deptarr = res["deptCode"].ToString().Split(',');
                        for (int i_deptcode = 0; i_deptcode < s_deptarr.Length; i_deptcode++)
                        {
                            if (s_deptarr[i_deptcode].ToString() != "")
                            {
                                s_dept = s_dept + " BM.BMDM LIKE '" + SqlText.Literal(s_deptarr[i_deptcode]) + "%' OR";
                            }
                        }
                        s_dept = s_dept.Substring(0, s_dept.Length - 3);
                        s_dept = " AND (" + s_dept + ")";
                    }
                    sql += s_dept;
                    // Today's query takes no startRQ or EndRQ filter, since JZRQ is already fixed
                    // to the current day.
                    if (res.Property("categoryCode") != null && res["categoryCode"].ToString() != "")
                    {
                        sql += " and F.SPFL IN (" + SqlText.List(res["categoryCode"]) + ")";
                    }
                    if (res.Property("spuCode") != null && res["spuCode"].ToString() != "")
                    {
                        sql += " and X.SPCODE = '" + SqlText.Literal(res["spuCode"]) + "'";
                    }
                    if (res.Property("brandId") != null && res["brandId"].ToString() != "")
                    {
                        sql += " and SB.SBID IN (" + SqlText.List(res["brandId"]) + ")";
                    }
                    // Keep each case in step with the select switch above.
                    switch (res["srchtype"].ToString())
                    {
                        case @"1":
                            sql += " Group by  A.JZRQ  ";
                            break;
                        case "2":
                            sql += @" Group BY  '('||X.SPCODE||')'||X.NAME  ";
                            break;
                        case "3":
                            sql += " Group BY  M.HTH ";
                            break;
                        case "4":
                            sql += @" Group by '('||F.SPFL ||')'||F.NAME ";
                            break;
                        case "5":
                            sql += @" Group by '('||SB.SBID ||')'||SB.NAME ";
                            break;
                        default:
                            sql += " Group by  A.JZRQ ";
                            break;
                    }
                    sql += ")Z)  ";
                    dt1 = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                }
                #endregion

                #region   POS销售
                // The earlier-days query has the same shape so its rows line up with today's: YM
                // in column 0, Content in column 1, then saleqty, saleamount and couponamount.
                sql = " select * FROM (select rownum YM, Z.* FROM (";
                switch (res["srchtype"].ToString())
                {
                    case @"1":
                        sql += " select  A.RQ Content ";
                        break;
                    case "2":
                        sql += @" SELECT '('||X.SPCODE||')'||X.NAME Content ";
                        break;
                    case "3":
                        sql += " select  M.HTH Content ";
                        break;
                    case "4":
                        sql += @" select  '('||F.SPFL ||')'||F.NAME Content ";
                        break;
                    case "5":
                        sql += @" select  '('||SB.SBID ||')'||SB.NAME Content ";
                        break;
                    default:
                        sql += " select  A.RQ Content ";
                        break;
                }
                // decode gives 1 for the listed YWLX codes and 0 for any other, so a line counts
                // only toward totals whose codes include it: a line with YWLX 32 and JE 5 adds 5
                // to saleamount and to couponamount and nothing to saleqty.
                sql += @",sum(decode(B.YWLX,10,1,36,1,0)*B.SL) saleqty,sum(decode(B.YWLX,30,1,36,1,32,1,29,1,0)*B.JE) saleamount,sum(decode(B.YWLX,32,1,29,1,0)*B.JE) couponamount from SPJXCR A,SPJXCR_XM B, SPXX_MC M, SPXX X ,SPFL F, SPSB SB,BM BM  where  A.ID = B.ID AND A.FDBH = M.MCID and A.SP_ID = M.SP_ID AND M.SP_ID = X.SP_ID And X.SPFL = F.SPFL AND X.SB = SB.SBID AND BM.DEPTID=A.DEPTID ";
                // A.RQ<>TRUNC(SYSDATE) leaves the current day out here, so today's figures come
                // only from the query above.
                sql = sql + " AND M.HTH IN (" + SqlText.List(res["ContractId"].ToString()) + ") AND A.RQ<>TRUNC(SYSDATE) ";
                //门店编码判断
                string s_deptK = "";
                if (res.Property("deptCode") != null && res["deptCode"].ToString() != "")
                {
                    string[] s_deptarr = res["deptCode"].ToString().Split(',');
                    for (int i_deptcode = 0; i_deptcode < s_deptarr.Length; i_deptcode++)
                    {
                        if (s_deptarr[i_deptcode].ToString() != "")
                        {
                            s_deptK = s_deptK + " BM.BMDM LIKE '" + SqlText.Literal(s_deptarr[i_deptcode]) + "%' OR";
                        }
                    }
                    s_deptK = s_deptK.Substring(0, s_deptK.Length - 3);
                    s_deptK = " AND (" + s_deptK + ")";
                }
                sql += s_deptK;
                // Here startRQ and EndRQ must match YYYY-MM-DD for TO_DATE.
                if (res.Property("startRQ") != null && res["startRQ"].ToString() != "")
                {
                    sql += " and A.RQ >= TO_DATE('" + SqlText.Literal(res["startRQ"]) + "','YYYY-MM-DD')";
                }
                if (res.Property("EndRQ") != null && res["EndRQ"].ToString() != "")
                {
                    sql += " and A.RQ <= TO_DATE('" + SqlText.Literal(res["EndRQ"]) + "','YYYY-MM-DD')";
                }
                if (res.Property("spuCode") != null && res["spuCode"].ToString() != "")
                {
                    sql += " and X.SPCODE = '" + SqlText.Literal(res["spuCode"]) + "'";
                }
                if (res.Property("categoryCode") != null && res["categoryCode"].ToString() != "")
                {
                    sql += " and F.SPFL IN (" + SqlText.List(res["categoryCode"]) + ")";
                }
                if (res.Property("brandId") != null && res["brandId"].ToString() != "")
                {
                    sql += " and SB.SBID IN (" + SqlText.List(res["brandId"]) + ")";
                }
                // Must match the select switch of this query.
                switch (res["srchtype"].ToString())
                {
                    case @"1":
                        sql += " Group by  A.RQ  ";
                        break;
                    case "2":
                        sql += @" Group BY  '('||X.SPCODE||')'||X.NAME  ";
                        break;
                    case "3":
                        sql += " Group BY  M.HTH ";
                        break;
                    case "4":
                        sql += @" Group by '('||F.SPFL ||')'||F.NAME ";
                        break;
                    case "5":
                        sql += @" Group by '('||SB.SBID ||')'||SB.NAME ";
                        break;
                    default:
                        sql += " Group by  A.RQ ";
                        break;
                }
                // The ordering sits inside the ROWNUM query, so pages follow the group order.
                sql += @" order by Content";
                sql += ")Z)  ";
                // A pageSize or pageNo of 0 turns paging off and returns every group. Page 3 with
                // size 10 keeps YM 21 to 30. When today's groups are merged in, the merged groups
                // are paged instead.
                if (!KS && PageSize != 0 && PageNo != 0)
                {
                    sql = sql + @" WHERE YM BETWEEN " + (PageSize * (PageNo - 1) + 1) + " AND " + PageSize * PageNo;
                }
                DataTable dt2 = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                // The DUAL query returns one row of nulls; only its layout survives the Clone
                // below, giving dt the columns Content, saleqty, saleamount and couponamount with
                // no rows and no YM.
                sql = "SELECT NULL Content,NULL saleqty,NULL saleamount,NULL couponamount FROM DUAL";
                DataTable dt = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                dt = dt.Clone();
                foreach (DataRow r in dt2.Rows)
                {
                    // Groups are matched on Content in column 1. A matched today row has its three
                    // totals added into the earlier row, so saleqty 12 and 3 give 15, and it is
                    // removed so it is not appended again below.
                    if (KS)
                    {
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            if (r[1].ToString() == dt1.Rows[i][1].ToString())
                            {
                                r[2] = Convert.ToDecimal(r[2]) + Convert.ToDecimal(dt1.Rows[i][2]);
                                r[3] = Convert.ToDecimal(r[3]) + Convert.ToDecimal(dt1.Rows[i][3]);
                                r[4] = Convert.ToDecimal(r[4]) + Convert.ToDecimal(dt1.Rows[i][4]);
                                dt1.Rows.Remove(dt1.Rows[i]);
                            }
                        }
                    }
                    dt.ImportRow(r);
                }
                #endregion

                #region 剩余今日销售数据
                // Today-only groups follow the earlier groups in the order today's query returned
                // them; when KS is false dt1 has no rows and nothing is added.
                foreach (DataRow r in dt1.Rows)
                {
                    dt.ImportRow(r);
                }
                #region 循环
                // Each row becomes one result object; a null database value arrives as DBNull.
                foreach (DataRow row in dt.Rows)
                {
                    results results = new results();
                    results.Content = row["Content"];
                    results.saleqty = row["saleqty"];
                    results.saleamount = row["saleamount"];
                    results.couponamount = row["couponamount"];
                    lsRes.Add(results);
                }
                #endregion
                #endregion

                log.Debug(OP_METHOD + "成功---");
                // With today merged in, paging happens here: page 2 of size 5 skips 5 results and
                // takes results 6 to 10. Without today, the SQL has already paged and the list is
                // returned whole.
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = KS && PageSize != 0 && PageNo != 0 ? lsRes.Skip(PageSize * (PageNo - 1)).Take(PageSize).ToList() : lsRes
                };
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.ServerException,
                    RetMsg = "调用失败"
                };
            }

        }
        /// <summary>
        /// One result item: Content is the group label and the other three are its totals, each
        /// holding the value as read.
        /// </summary>
        class results
        {
            public Object Content { get; set; }
            public Object saleqty { get; set; }
            public Object saleamount { get; set; }
            public Object couponamount { get; set; }
        }
    }
}
