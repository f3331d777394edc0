/*
 * Lists installation orders (AZD) from installation dispatches, with customer, product, body code
 * and fee data, optionally paged. Execute builds one joined Oracle query, adds the filters present
 * in the JSON request, numbers the rows with ROWNUM for paging and runs it once. Then, for each
 * order, it queries AZDFY with AZFYBZ to fill fees 62 (GFJE) and 63 (FLJE) and the item list. The
 * item fields XMID, XMMC, BJ_XZ, SL and SFBZ use the names Azd_QrwcRequest reads from its
 * mfxmList. The list of WLSHD objects is returned in Data.
 */
using System;
using System.Collections.Generic;
using Bravalia.Platform.Utils;
using BFLogFactory;
using System.Data;
using SyriBex;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 获取安装单
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.GETAZD.QUERY")]
    public class GetAzdQueryRequest : MDTRequest
    {
        /// <summary>
        /// Raw request parsed as JSON. APPID is read with no presence check, so a request without
        /// it ends in the catch block.
        /// </summary>
        public Object data;

        readonly string OP_METHOD = "SAAS.MDT.JDSHGL.GETAZD.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Doubles apostrophes so filter values stay inside their quoted literals; null, as given
        /// for a missing key, becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strSql = string.Empty;
                JObject jo;
                List<WLSHD> list = new List<WLSHD>();
                jo = JObject.Parse(data.ToString());
                int pagesize = 0;
                int pageno = 0;
                // Both values stay 0 when absent or empty, and a zero in either turns paging off.
                // A non-numeric value makes Convert.ToInt32 throw into the catch.
                if (jo.Property("pageSize") != null && jo["pageSize"].ToString() != "")//每页行数
                { pagesize = Convert.ToInt32(jo["pageSize"]); }
                if (jo.Property("pageNo") != null && jo["pageNo"].ToString() != "")//第几页
                { pageno = Convert.ToInt32(jo["pageNo"]); }
                string sqlstr = "";

                string constrs = "";
                constrs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mdt = new MDTCommonFun();

                // The outer SELECT numbers the finished rows as YM, so the paging range appended
                // after the closing parentheses can filter on it.
                sqlstr = "select * FROM (select rownum YM, Z.* FROM (";
                sqlstr += "select D.JLBH DJBH,W.SHLXR GKMC,W.SHLXSJ GKDH,W.SHDZ ,D.DJSJ SHRQ,X.NAME SPMC,W.JLBH WLSHDBH,";
                // IsCANQRWC is 1 for STATUS 1 or 2 and 0 otherwise. Oracle returns the unquoted
                // alias upper-cased, which matches the ISCANQRWC lookup below.
                sqlstr += "W.XSDDBH,to_char(D.FYSHRQ,'yyyy-mm-dd') FYSHRQ ,decode(D.STATUS,1,1,2,1,0) IsCANQRWC,X.SPGG,S.NAME SBMC,F.MCMC,D.STATUS_PJ,A.MC AZQY,";
                sqlstr += " D.XLH2 JSM_N,D.XLH1 JSM_W,D.BJ_MFAZ,R.NAME SJMC,R.LXDH SJDH,F.SPFL,W.BZ,D.STATUS,(select to_char(SHRQ2,'yyyy-mm-dd') from FLMFCXD where JLBH=W.FLCXDH) SHRQ2,D.PGDBH ";
                sqlstr += " from JDPGD P,JDPGDITEM I,AZD D,WLSHD W,WLSHDITEM WI,SPXX X,MCDEF F,SPSB S,AZQY A,SHRYXX R,SPFL F ";
                sqlstr += "  where P.JLBH=I.JLBH and I.DJBH=D.JLBH and D.SHDBH=W.JLBH and W.JLBH=WI.JLBH and WI.SP_ID=X.SP_ID AND X.SPFLID=F.SPFLID and";
                // The fixed conditions keep installation dispatches (PGLX 0), dispatch items with
                // STATUS 1 and AZD rows with BJ_XNSH 0.
                sqlstr += " F.MCID=W.MCID and X.SB=S.SBID and W.AZQY=A.ID and P.PGRY=R.JLBH and D.BJ_XNSH=0 and P.PGLX=0 and I.STATUS=1";

                // Optional filters apply only when the key is present and non-empty. SJDH matches
                // the installer's phone in SHRYXX, and GKDH the delivery note's customer phone.
                if (jo.Property("SJDH") != null && jo["SJDH"].ToString() != "")
                {
                    sqlstr += " and R.LXDH='" + SqlText(jo["SJDH"]) + "'";
                }
                if (jo.Property("GKDH") != null && jo["GKDH"].ToString() != "")
                {
                    sqlstr += " and W.SHLXSJ='" + SqlText(jo["GKDH"]) + "'";
                }
                if (jo.Property("WLSHDBH") != null && jo["WLSHDBH"].ToString() != "")
                {
                    sqlstr += " and D.JLBH='" + SqlText(jo["WLSHDBH"]) + "'";
                }
                // STATUS "0" keeps orders at status 2 or below. "1" keeps status 3 and, when no
                // customer phone is given, only dispatches with ZXRQ in the last 60 days. "2" sets
                // no status, but without a phone it keeps recent dispatches or orders still at 2
                // or below.
                if (jo.Property("STATUS") != null && jo["STATUS"].ToString() == "0")//获取待安装
                {
                    sqlstr += " and D.STATUS<=2";
                }
                if (jo.Property("STATUS") != null && jo["STATUS"].ToString() == "1")//获取取消或完成
                {
                    sqlstr += " and D.STATUS=3";
                    if (string.IsNullOrEmpty(jo["GKDH"]?.ToString()))
                    {
                        sqlstr += " and P.ZXRQ>=(sysdate-60)";
                    }
                }
                if (jo.Property("STATUS") != null && jo["STATUS"].ToString() == "2")//获取全部
                {
                    if (string.IsNullOrEmpty(jo["GKDH"]?.ToString()))
                    {
                        sqlstr += " and (P.ZXRQ>=(sysdate-60) or D.STATUS<=2)";
                    }
                }
                // APPID "1" adds STATUS=4, ANDed with whichever STATUS filter was added above.
                if (jo["APPID"].ToString() == "1")//安装端获取全部已完成
                {
                    sqlstr += " and D.STATUS=4";
                }
                sqlstr += " ) Z) ";
                if (pagesize != 0 && pageno != 0)
                {
                    // Page n of size s covers YM from s*(n-1)+1 to s*n, so size 20, page 3 gives
                    // rows 41 to 60. The inner query has no ORDER BY, so page contents follow the
                    // order Oracle returns.
                    sqlstr += " WHERE YM BETWEEN " + (pagesize * (pageno - 1) + 1) + " AND " + pagesize * pageno;
                }
                DataTable dt = MDTCommonFun.Table(constrs, sqlstr, OP_METHOD);
                // A null or empty result still returns success with an empty list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        WLSHD wLSHD = new WLSHD();
                        // Values are copied as read, so DBNull stays DBNull in the result.
                        wLSHD.DJBH = row["DJBH"];
                        wLSHD.GKMC = row["GKMC"];
                        wLSHD.GKDH = row["GKDH"];
                        wLSHD.SHDZ = row["SHDZ"];
                        wLSHD.SHRQ = row["SHRQ"];
                        wLSHD.SPMC = row["SPMC"];
                        wLSHD.WLSHDBH = row["WLSHDBH"];
                        wLSHD.XSDDBH = row["XSDDBH"];
                        wLSHD.FYSHRQ = row["FYSHRQ"];
                        wLSHD.ISCANQRWC = row["ISCANQRWC"];
                        wLSHD.SPGG = row["SPGG"];
                        wLSHD.SBMC = row["SBMC"];
                        wLSHD.MCMC = row["MCMC"];
                        wLSHD.STATUS_PJ = row["STATUS_PJ"];
                        wLSHD.AZQY = row["AZQY"];
                        wLSHD.JSM_N = row["JSM_N"];
                        wLSHD.JSM_W = row["JSM_W"];
                        wLSHD.BJ_MFAZ = row["BJ_MFAZ"];
                        wLSHD.SJMC = row["SJMC"];
                        wLSHD.SJDH = row["SJDH"];
                        wLSHD.SPFL = row["SPFL"];
                        wLSHD.BZ = row["BZ"];
                        wLSHD.PGDBH = row["PGDBH"];
                        wLSHD.STATUS = row["STATUS"];

                        //获取物流送货单里面用于免费安装项目
                        string xmfl = row["SPFL"].ToString();
                        // The first two characters of SPFL select type-5 AZFYBZ items of that
                        // category, plus fees 62 and 63. Only those with an AZDFY row on this
                        // order come back, sorted by ID. An SPFL shorter than two characters makes
                        // Substring throw.
                        sqlstr = "select A.JLBH DJBH,Z.ID,Z.MC,A.BCSJ JE,A.BZ,1 BJ_XZ,A.SL SL,Z.SFBZ from AZDFY A,AZFYBZ Z  where A.SFXM=Z.ID and ((Z.LX=5 and Z.SPFL='" + xmfl.Substring(0, 2) + "') or Z.ID in (62,63)) and JLBH=" + wLSHD.DJBH + " order by Z.ID";
                        DataTable dt1 = MDTCommonFun.Table(constrs, sqlstr, OP_METHOD);
                        for (int a = 0; a < dt1.Rows.Count; a++)
                        {
                            // Fee rows 62 and 63 fill the amount (BCSJ) and note fields.
                            // Azd_QrwcRequest stores these two fees with BCSJ set to the entered
                            // amount, so that amount is what reads back here.
                            if (dt1.Rows[a]["ID"].ToString() == "62")
                            {
                                wLSHD.GFJE = dt1.Rows[a]["JE"].ToString();
                                wLSHD.GFJE_BZ = dt1.Rows[a]["BZ"].ToString();
                            }
                            else if (dt1.Rows[a]["ID"].ToString() == "63")
                            {
                                wLSHD.FLJE = dt1.Rows[a]["JE"].ToString();
                                wLSHD.FLJE_BZ = dt1.Rows[a]["BZ"].ToString();
                            }
                            else
                            {
                                mfxm mfxm = new mfxm();
                                mfxm.XMID = dt1.Rows[a]["ID"].ToString();
                                mfxm.XMMC = dt1.Rows[a]["MC"].ToString();
                                // BJ_XZ comes from the literal 1 in the query, so every listed
                                // item shows as selected.
                                mfxm.BJ_XZ = dt1.Rows[a]["BJ_XZ"].ToString();
                                // With order STATUS 1 the quantity is sent empty; otherwise the
                                // stored AZDFY quantity is sent.
                                if (wLSHD.STATUS.ToString() == "1")//已完成是
                                    mfxm.SL = "";
                                else
                                    mfxm.SL = dt1.Rows[a]["SL"].ToString();
                              
                                mfxm.SFBZ = dt1.Rows[a]["SFBZ"].ToString();
                                wLSHD.mfxmList.Add(mfxm);
                            }
                        }
                        list.Add(wLSHD);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = list };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "调用失败" + ex.Message };
            }
        }

        /// <summary>
        /// One result row. Its object properties pass database values through as read, and the item
        /// list is created with the object, so rows can be added without a null check.
        /// </summary>
        private class WLSHD
        {
            public Object DJBH { get; set; }
            public Object GKMC { get; set; }
            public Object GKDH { get; set; }
            public Object SHDZ { get; set; }
            public Object SHRQ { get; set; }
            public Object SZYT { get; set; }
            public Object SPMC { get; set; }
            public Object WLSHDBH { get; set; }
            public Object XSDDBH { get; set; }
            public Object FYSHRQ { get; set; }
            public Object ISCANQRWC { get; set; }
            public Object SPGG { get; set; }
            public Object SBMC { get; set; }
            public Object MCMC { get; set; }
            public Object STATUS_PJ { get; set; }
            public Object AZQY { get; set; }
            public Object JSM_N { get; set; }
            public Object JSM_W { get; set; }
            public Object BJ_MFAZ { get; set; }
            public Object SJMC { get; set; }
            public Object SJDH { get; set; }
            public Object SPFLID { get; set; }
            public Object SPFL { get; set; }
            public Object BZ { get; set; }
            public Object STATUS { get; set; }
            public Object FLJE { get; set; }
            public Object FLJE_BZ { get; set; }
            public Object GFJE { get; set; }
            public Object GFJE_BZ { get; set; }
            public Object PGDBH { get; set; }
            public List<mfxm> mfxmList = new List<mfxm>();
        }
        /// <summary>
        /// One fee item of an order, as sent to the caller.
        /// </summary>
        public class mfxm
        {
            public Object XMID { get; set; }
            public Object XMMC { get; set; }
            public Object BJ_XZ { get; set; }
            public Object SL { get; set; }
            public Object SFBZ { get; set; }
        }

    }

}
