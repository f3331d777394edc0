/*
 * Returns a single set of sales totals, saleqty, saleamount and couponamount, for the contracts in
 * ContractId, with no grouping. Earlier days, excluding the current day, are summed from SPJXCR
 * and SPJXCR_XM under the filters and YWLX rules below. When the startRQ to EndRQ range covers
 * today, today's totals from XSJL and XSJLC are summed as well and added into the earlier total.
 * Both queries aggregate without GROUP BY, so each returns one row numbered 1 by ROWNUM. The list
 * is not paged.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.SRCHXS_SUM.QUERY.CW")]
    public class SAASSRCHXS_SUMQueryCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SRCHXS_SUM.QUERY.CW";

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
                Boolean KS = false;

                // startRQ and EndRQ are both required; a missing or unparsable value throws into
                // the catch. KS is true only when today lies between them, ends included.
                if (Convert.ToDateTime(res["startRQ"].ToString()) <= DateTime.Now.Date && Convert.ToDateTime(res["EndRQ"].ToString()) >= DateTime.Now.Date) KS = true;
                #region   今日销售
                if (KS)
                {
                    // ROWNUM YM is kept so both totals carry 1 in column 0, the key they are
                    // merged on below.
                    sql = " select * FROM (select rownum YM, Z.* FROM (";

                    sql += @" select ";

                    // No Group by follows, so these sums always form one row, and NVL makes each 0
                    // when no record of today matches.
                    sql += @" NVL(SUM(B.XSSL),0) saleqty , NVL(sum(B.XSJE),0) saleamount , NVL(sum(B.YHJE),0) couponamount from XSJL A , XSJLC B, SKT  S  , SPXX_MC M, SPXX X ,SPFL F, SPSB SB,BM BM  where A.SKTNO = B.SKTNO and A.JLBH = B.JLBH and A.SKTNO = S.SKTNO and S.POSSRVID = M.MCID and B.SP_ID = M.SP_ID AND M.SP_ID = X.SP_ID And X.SPFL = F.SPFL AND X.SB = SB.SBID AND BM.DEPTID=B.DEPTID ";

                    // ContractId is read with a capital C; if the key is missing, ToString throws
                    // into the catch.
                    sql = sql + " AND M.HTH IN (" + SqlText.List(res["ContractId"].ToString()) + ") AND A.JZRQ=TRUNC(SYSDATE) ";
                    //门店编码判断
                    string s_dept = "";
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
                        // The trailing " OR" is dropped: codes "01,02" give AND ( BM.BMDM LIKE
                        // '01%' OR BM.BMDM LIKE '02%'). A deptCode with only empty parts leaves
                        // nothing to cut, and Substring throws.
                        s_dept = s_dept.Substring(0, s_dept.Length - 3);
                        s_dept = " AND (" + s_dept + ")";
                    }
                    sql += s_dept;
                    // Today's total takes no date filter; JZRQ is already fixed to the current
                    // day.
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
                    sql += ")Z)  ";
                    dt1 = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                }
                #endregion

                #region   POS销售
                sql = " select * FROM (select rownum YM, Z.* FROM (";
                // decode selects lines by YWLX: saleqty counts SL for codes 10 and 36, saleamount
                // counts JE for 30, 36, 32 and 29, and couponamount counts JE for 32 and 29.
                sql += @" select ";
                // NVL makes these sums 0 when there are no earlier records.
                sql += @"NVL(sum(decode(B.YWLX,10,1,36,1,0)*B.SL),0) saleqty,NVL(sum(decode(B.YWLX,30,1,36,1,32,1,29,1,0)*B.JE),0) saleamount,NVL(sum(decode(B.YWLX,32,1,29,1,0)*B.JE),0) couponamount from SPJXCR A,SPJXCR_XM B, SPXX_MC M, SPXX X ,SPFL F, SPSB SB,BM BM  where  A.ID = B.ID AND A.FDBH = M.MCID and A.SP_ID = M.SP_ID AND M.SP_ID = X.SP_ID And X.SPFL = F.SPFL AND X.SB = SB.SBID AND BM.DEPTID=A.DEPTID ";
                // The current day is excluded here so today's figures come only from the XSJL
                // query.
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
                // startRQ and EndRQ must be YYYY-MM-DD text for TO_DATE.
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
                sql += ")Z)  ";
                DataTable dt2 = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                // Only the layout of this one-row DUAL result is kept by the Clone below: Content
                // and the three totals, with no rows.
                sql = "SELECT NULL Content,NULL saleqty,NULL saleamount,NULL couponamount FROM DUAL";
                DataTable dt = MDTCommonFun.Table(TDB, sql, OP_METHOD);

                dt = dt.Clone();
                foreach (DataRow r in dt2.Rows)
                {
                    if (KS)
                    {
                        for (int i = 0; i < dt1.Rows.Count; i++)
                        {
                            // Each source gives one total row, numbered 1 in column 0, so the
                            // two totals are merged.
                            if (r[0].ToString() == dt1.Rows[i][0].ToString())
                            {
                                // Columns 1 to 3 are the totals after YM. An earlier saleqty of 12
                                // plus today's 3 stores 15 in the earlier row, and the today row
                                // is removed so it is not appended below.
                                r[1] = Convert.ToDecimal(r[1]) + Convert.ToDecimal(dt1.Rows[i][1]);
                                r[2] = Convert.ToDecimal(r[2]) + Convert.ToDecimal(dt1.Rows[i][2]);
                                r[3] = Convert.ToDecimal(r[3]) + Convert.ToDecimal(dt1.Rows[i][3]);
                                dt1.Rows.Remove(dt1.Rows[i]);
                            }
                        }
                    }
                    dt.ImportRow(r);
                }
                #endregion

                #region 剩余今日销售数据
                // A today total left unmatched (no earlier total row was read) is returned on its own.
                foreach (DataRow r in dt1.Rows)
                {
                    dt.ImportRow(r);
                }
                #region 循环
                // Neither query selects Content, so that field holds only the default of dt's
                // Content column.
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
                // When KS is true and the two totals merge, the list holds one item.
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = lsRes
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
        /// One result item carrying the totals as read; Content has no value from the queries.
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
