/*
 * Lists repair orders (WXD) from repair dispatches, with customer, product, body code, fault text
 * and two extra fees. Execute builds an Oracle UNION ALL. The first SELECT reaches product data
 * through the delivery note WLSHD of the repair request WXYYD. The second covers requests whose
 * SHDBH has no WLSHD row and takes product fields from WXYYD itself. Each branch carries its own
 * copy of the request filters; the union is sorted by DJBH descending and run once, and for each
 * row a query on WXDFY fills fees 62 and 63. The WLSHD list is returned in Data.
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
    /// 获取维修单
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.GETWXD.QUERY")]
    public class GetWxdQueryRequest : MDTRequest
    {
        /// <summary>
        /// Raw request parsed as JSON. APPID is read with no presence check, so a request without
        /// it ends in the catch block.
        /// </summary>
        public Object data;

        readonly string OP_METHOD = "SAAS.MDT.JDSHGL.GETWXD.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Doubles apostrophes for quoted SQL literals; null, as given for a missing key, becomes
        /// an empty string.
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
                if (jo.Property("pageSize") != null && jo["pageSize"].ToString() != "")//每页行数
                { pagesize = Convert.ToInt32(jo["pageSize"]); }
                if (jo.Property("pageNo") != null && jo["pageNo"].ToString() != "")//第几页
                { pageno = Convert.ToInt32(jo["pageNo"]); }
                string sqlstr = "";

                string constrs = "";
                // Reads the db key of MDTWebApiConfig, the same key the installation query uses.
                constrs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mdt = new MDTCommonFun();


                // Both SELECTs list the same 22 columns in the same order, since UNION ALL pairs
                // columns by position. The second puts Y.NAME, Y.HH and an empty MCMC where the
                // first reads SPXX and MCDEF.
                sqlstr = "select D.JLBH DJBH,Y.LXR GKMC,Y.LXDH GKDH,Y.LXDZ SHDZ,D.DJSJ SHRQ,X.NAME SPMC,Y.SHDBH WLSHDBH,to_char(D.FYSHRQ,'yyyy-mm-dd') FYSHRQ,";
                // IsCANQRWC is 1 for STATUS 1 or 2 and 0 otherwise; the upper-cased alias matches
                // the ISCANQRWC lookup below.
                sqlstr += " D.XLH2 JSM_N,D.XLH1 JSM_W,decode(D.STATUS,1,1,2,1,0) IsCANQRWC,X.SPGG,Y.SBMC,F.MCMC,D.STATUS_PJ,Y.GZSM GZYY,Y.BZ YYBZ,D.BXBJ WBQK,R.NAME SJMC,R.LXDH SJDH,";
                sqlstr += " P.ZXRQ,D.PGDBH  from JDPGD P,JDPGDITEM I,WXD D,WLSHD W,WLSHDITEM WI,SPXX X,MCDEF F,SPSB S,AZQY A,SHRYXX R ,WXYYD Y ";
                // PGLX 1 keeps repair dispatches. WXD links to its repair request through WXYYDBH,
                // and the request links to its delivery note through SHDBH.
                sqlstr += " where P.JLBH=I.JLBH and I.DJBH=D.JLBH and Y.SHDBH=W.JLBH and W.JLBH=WI.JLBH and WI.SP_ID=X.SP_ID and P.PGLX=1 and";
                sqlstr += " F.MCID=W.MCID and X.SB=S.SBID and W.AZQY=A.ID and P.PGRY=R.JLBH and D.WXYYDBH=Y.JLBH and I.STATUS=1";

                // Filters apply only when the key is present and non-empty; in this branch GKDH
                // matches the delivery note's customer phone.
                if (jo.Property("SJDH") != null && jo["SJDH"].ToString() != "")
                {
                    sqlstr += " and R.LXDH='" + SqlText(jo["SJDH"]) + "'";
                }
                if (jo.Property("GKDH") != null && jo["GKDH"].ToString() != "")
                {
                    sqlstr += " and W.SHLXSJ='" + SqlText(jo["GKDH"]) + "'";
                }
                if (jo.Property("DJBH") != null && jo["DJBH"].ToString() != "")
                {
                    sqlstr += " and D.JLBH='" + SqlText(jo["DJBH"]) + "'";
                }
                // STATUS "0" keeps orders at status 2 or below. "1" keeps status 3 and, without a
                // customer phone, only dispatches whose ZXRQ is within 60 days. "2" without a
                // phone keeps recent dispatches or orders still at 2 or below.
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
                // APPID "1" adds STATUS=4 to whichever STATUS filter is present.
                if (jo["APPID"].ToString() == "1")//安装端获取全部已完成
                {
                    sqlstr += " and D.STATUS=4";
                }
                // The second branch requires that no WLSHD row has the request's SHDBH, while the
                // first needs one through its join, so no repair request appears in both.
                sqlstr += " union all ";
                //无零售的
                sqlstr += "select D.JLBH DJBH,Y.LXR GKMC,Y.LXDH GKDH,Y.LXDZ SHDZ,D.DJSJ SHRQ,Y.NAME SPMC,Y.SHDBH WLSHDBH,to_char(D.FYSHRQ,'yyyy-mm-dd') FYSHRQ,";
                sqlstr += " D.XLH2 JSM_N,D.XLH1 JSM_W ,decode(D.STATUS,1,1,2,1,0) IsCANQRWC,Y.HH SPGG,Y.SBMC,'' MCMC,D.STATUS_PJ,Y.GZSM GZYY,Y.BZ YYBZ,D.BXBJ WBQK,";
                sqlstr += " R.NAME SJMC,R.LXDH SJDH,P.ZXRQ,D.PGDBH  from JDPGD P,JDPGDITEM I,WXD D,SHRYXX R ,WXYYD Y ";
                sqlstr += " where P.JLBH=I.JLBH and I.DJBH=D.JLBH";
                sqlstr += " and P.PGRY=R.JLBH and D.WXYYDBH=Y.JLBH and P.PGLX=1 and I.STATUS=1";
                sqlstr += " and not exists (select 1 from WLSHD where  JLBH=Y.SHDBH)";

                if (jo.Property("SJDH") != null && jo["SJDH"].ToString() != "")
                {
                    sqlstr += " and R.LXDH='" + SqlText(jo["SJDH"]) + "'";
                }
                // Without a delivery note, the customer phone is matched against the repair
                // request's own LXDH.
                if (jo.Property("GKDH") != null && jo["GKDH"].ToString() != "")
                {
                    sqlstr += " and Y.LXDH='" + SqlText(jo["GKDH"]) + "'";
                }
                if (jo.Property("DJBH") != null && jo["DJBH"].ToString() != "")
                {
                    sqlstr += " and D.JLBH='" + SqlText(jo["DJBH"]) + "'";
                }
                if (jo.Property("STATUS") != null && jo["STATUS"].ToString() == "0")//获取待安装
                {
                    sqlstr += " and D.STATUS<=2";
                }
                // In this branch STATUS "1" has no 60-day window and STATUS "2" adds no condition,
                // so its rows are not limited by ZXRQ.
                if (jo.Property("STATUS") != null && jo["STATUS"].ToString() == "1")//获取取消或完成
                {
                    sqlstr += " and D.STATUS=3";
                }
                // Here APPID "1" applies only when a STATUS key is present.
                if (jo.Property("STATUS") != null && jo["APPID"].ToString() == "1")//安装端获取全部已完成
                {
                    sqlstr += " and D.STATUS=4";
                }
                // This ORDER BY sorts the whole union, so rows from both branches interleave by
                // DJBH descending.
                sqlstr += " order by DJBH desc ";
                DataTable dt = MDTCommonFun.Table(constrs, sqlstr, OP_METHOD);
                // A null or empty result still returns success with an empty list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        WLSHD wLSHD = new WLSHD();
                        wLSHD.DJBH = row["DJBH"];
                        wLSHD.GKMC = row["GKMC"];
                        wLSHD.GKDH = row["GKDH"];
                        wLSHD.SHDZ = row["SHDZ"];
                        wLSHD.SHRQ = row["SHRQ"];
                        wLSHD.SPMC = row["SPMC"];
                        wLSHD.WLSHDBH = row["WLSHDBH"];
                        wLSHD.FYSHRQ = row["FYSHRQ"];
                        wLSHD.ISCANQRWC = row["ISCANQRWC"];
                        wLSHD.SPGG = row["SPGG"];
                        wLSHD.SBMC = row["SBMC"];
                        wLSHD.MCMC = row["MCMC"];
                        wLSHD.STATUS_PJ = row["STATUS_PJ"];
                        wLSHD.JSM_N = row["JSM_N"];
                        wLSHD.JSM_W = row["JSM_W"];
                        wLSHD.GZYY = row["GZYY"];
                        wLSHD.YYBZ = row["YYBZ"];
                        wLSHD.WBQK = row["WBQK"];
                        wLSHD.SJMC = row["SJMC"];
                        wLSHD.SJDH = row["SJDH"];
                        wLSHD.ZXRQ = row["ZXRQ"];
                        wLSHD.PGDBH = row["PGDBH"];


                        // Only fees 62 and 63 are read from WXDFY, using the actual amount BCSJ.
                        // An order with neither fee leaves GFJE, GFJE_BZ, FLJE and FLJE_BZ null.
                        sqlstr = "select A.SFXM ID,A.BCSJ JE,A.BZ from WXDFY A where A.SFXM in (62,63) and JLBH=" + wLSHD.DJBH;
                        DataTable dt1 = MDTCommonFun.Table(constrs, sqlstr, OP_METHOD);
                        for (int a = 0; a < dt1.Rows.Count; a++)
                        {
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
        /// Result row for one repair order. It is a private type separate from the one in
        /// GetAzdQueryRequest, with repair fields such as GZYY, YYBZ, WBQK and ZXRQ and no item
        /// list.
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
            public Object GZYY { get; set; }
            public Object SJMC { get; set; }
            public Object SJDH { get; set; }
            public Object WBQK { get; set; }
            public Object YYBZ { get; set; }
            public Object ZXRQ { get; set; }
            public Object FLJE { get; set; }
            public Object FLJE_BZ { get; set; }
            public Object GFJE { get; set; }
            public Object GFJE_BZ { get; set; }
            public Object PGDBH { get; set; }
        }


    }

}
