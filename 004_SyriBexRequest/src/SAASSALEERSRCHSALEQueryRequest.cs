/*
 * Returns one department's sales figures for a chosen period. It picks the database either by
 * decrypting DB_ADDR from the request with SHDM or from configuration, and it chooses a date
 * condition from rqtype. It then runs one query that joins three aggregates of SKTXSJL and
 * SKTXSJLC per department. Each result gives the ticket count, sales, discount, average per ticket
 * and two ranks. Any exception is logged and reported as DATABASE_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;

namespace SyriBex.Request
{
    /// <summary>
    /// 销售、核销、客流数据查询接口
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.SALEER.SRCH.SALE")]
    public class SAASSALEERSRCHSALEQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SALEER.SRCH.SALE";
        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;
                List<results> list = new List<results>();
                JObject d = JObject.Parse(this.data.ToString());
                string db = "";
                // A dbtype of "0" takes the connection from the request, so DB_ADDR and SHDM are
                // required in that case; any other value uses the configured db.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db = MDTCommonFun.DesDecrypt(d["DB_ADDR"].ToString(), d["SHDM"].ToString());
                else
                    db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun comm = new MDTCommonFun();
                
                //临时加入，按天和按月统计查询
                string sqlDate = " AND A.JZRQ = TRUNC(SYSDATE)";
                // The default condition is today's JZRQ; rqtype 1 selects yesterday, 2 selects the
                // first of the current month through today, and any other value keeps today.
                if (d.Property("rqtype") != null && d["rqtype"].ToString() != "")
                {
                    if (d["rqtype"].ToString() == "1")
                        sqlDate = " AND A.JZRQ = TRUNC(SYSDATE-1)";

                    //月度查询本月1号至今
                    if (d["rqtype"].ToString() == "2")
                        sqlDate = " AND A.JZRQ <= TRUNC(SYSDATE) AND A.JZRQ >= TRUNC(SYSDATE, 'MM')";
                }

                // Subquery A totals sales, discount and distinct SKTNO||JLBH tickets for the
                // requested deptId. B ranks every department by total sales within its parent
                // BMID_SJ, and C ranks all departments together. rank() gives ties the same number
                // and skips the next one, e.g. totals of 500, 500 and 300 rank 1, 1 and 3.
                sql = @" SELECT A.DEPTID, A.XSJE, A.YHJE, B.IRANK, C.IRANK IRANKS, A.ICOUNT FROM"
                     + @" (SELECT B.DEPTID,M1.BMID_SJ,SUM(B.XSJE) XSJE,SUM(B.YHJE) YHJE,COUNT(distinct A.SKTNO || A.JLBH) ICOUNT FROM SKTXSJL A, SKTXSJLC B, BM M1"
                     + @"  where A.JLBH = B.JLBH AND A.SKTNO = B.SKTNO AND B.DEPTID = M1.DEPTID " + sqlDate + " AND B.DEPTID = " + SqlValue.Number(d["deptId"]) + " GROUP BY B.DEPTID, M1.BMID_SJ) A,"
                     + @" (SELECT B.DEPTID,M1.BMID_SJ,SUM(B.XSJE) XSJE,rank() over(partition by M1.BMID_SJ order by sum(B.xsje) desc) irank FROM SKTXSJL A, SKTXSJLC B, BM M1"
                     + @" where A.JLBH = B.JLBH AND A.SKTNO = B.SKTNO AND B.DEPTID = M1.DEPTID " + sqlDate + " GROUP BY B.DEPTID, M1.BMID_SJ) B,"
                     + @" (SELECT B.DEPTID,M1.BMID_SJ,SUM(B.XSJE) XSJE,rank() over(order by sum(B.xsje) desc) irank FROM SKTXSJL A, SKTXSJLC B, BM M1"
                     + @" where A.JLBH = B.JLBH AND A.SKTNO = B.SKTNO AND B.DEPTID = M1.DEPTID " + sqlDate + " GROUP BY B.DEPTID, M1.BMID_SJ) C"
                     + @" WHERE A.DEPTID = B.DEPTID AND A.DEPTID = C.DEPTID AND A.BMID_SJ = B.BMID_SJ ";
                // A department with no sales in the period has no row in subquery A, so the list
                // comes back empty.
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    r.tickCount = dr["ICOUNT"];
                    r.saleAmount = dr["XSJE"];
                    r.couponAmount = dr["YHJE"];
                    // The average per ticket is XSJE / ICOUNT rounded to 2 places using
                    // Math.Round's default to-even rounding; e.g. 1000 over 3 tickets gives
                    // 333.33.
                    r.perTicketSales = Math.Round(Convert.ToDecimal(dr["XSJE"]) / Convert.ToDecimal(dr["ICOUNT"]), 2);
                    r.rankInDept = dr["IRANK"];
                    r.rankInAll = dr["IRANKS"];
                    list.Add(r);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.DATABASE_ERROR,
                    RetMsg = "调用失败"
                };
            }
        }

        #region Private methods
        #region 筛选统计列表
        private class results
        {
            //单数
            public object tickCount { get; set; }
            //总销售额
            public object saleAmount { get; set; }
            //总优惠金额
            public object couponAmount { get; set; }
            //单笔销售额
            public object perTicketSales { get; set; }
            //个人在部门排序
            public object rankInDept { get; set; }
            //个人总排序
            public object rankInAll { get; set; }
        }
        #endregion

        #endregion
    }
}
