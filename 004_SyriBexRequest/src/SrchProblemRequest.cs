/*
 * Lists submitted plans (ZT=2) with a given STATUS. A plan is kept only if at least one photo row
 * in XCFW_DEPT_ITEM_PIC has a ZRBM equal to the request value. GWID and MDID narrow the list
 * further when they are non-empty. Each matching row becomes a results object, and the list is
 * ordered by plan name. No match gives an empty list with an OK code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 执法稽查
    /// </summary>
    [MDTRequestDescription(OpType = "40300015")]
    public class SrchProblemRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300015";

        public object data;
        /// <summary>
        /// One plan row sent back; object fields carry raw DataRow values.
        /// </summary>
        private class results
        {
            public object JLBH { get; set; }
            public object PLANNAME { get; set; }
            public object GWID { get; set; }
            public object KSSJ { get; set; }
            public object JSSJ { get; set; }
            public object ZT { get; set; }
            public object DWSL { get; set; }
            public object PERSON_ID { get; set; }
            public object FDMC { get; set; }
            public object MDID { get; set; }
            public object JCPCNAME { get; set; }
        }
        #endregion

        #region 生成API名称
        /// <summary>
        /// 生成API名称
        /// </summary>
        /// <returns></returns>
        public override string GetApiName() { return OP_METHOD; }
        #endregion

        #region 实现保存服务（）
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strJCXM = string.Empty;
                List<results> resultss = new List<results>();
                JObject mJsonOutParam = JObject.Parse(data.ToString());

                string strSQL = "";
                string strDbs = "";
                strDbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mDBCommon = new MDTCommonFun();

                strSQL = @"select A.JLBH,A.PLNAME AS PLANNAME,A.GWID,To_Char(A.KSSJ,'YYYY-MM-DD') AS KSSJ,";
                strSQL = strSQL + @"To_Char(A.JSSJ,'YYYY-MM-DD') AS JSSJ,A.ZT,(SELECT COUNT(*) FROM XCFW_PL_ITEM I WHERE I.JLBH=A.JLBH AND A.MDID=I.MDID) AS DWSL,A.PERSON_ID,B.FDMC,A.MDID,C.JCPCNAME";
                // ZT=2 is the value SavePlanRequest writes on submission; the STATUS key must
                // exist or ToString throws and the request fails.
                strSQL = strSQL + " from XCFW_PL A,XCFW_JCPC C,FDDEF B  where A.MDID = B.FDBH AND A.JCPCID=C.JCPCID AND A.STATUS="+ SqlLiteral.Number(mJsonOutParam["STATUS"].ToString()) +" AND A.ZT=2";
                // The subquery names the table with the BFBHDD10 schema prefix, unlike the other
                // queries; ZRBM must match exactly after quote doubling.
                strSQL = strSQL + " AND EXISTS(SELECT 1 FROM BFBHDD10.XCFW_DEPT_ITEM_PIC I WHERE A.JLBH=I.PLANID AND I.ZRBM='" + SqlLiteral.Text(mJsonOutParam["ZRBM"].ToString()) + "') ";
                // Both GWID and MDID keys are required, but an empty value skips that filter; e.g.
                // GWID "" with MDID "12" filters on MDID only.
                if (!String.IsNullOrEmpty(mJsonOutParam["GWID"].ToString()))
                {
                    strSQL = strSQL + " and A.GWID = "+ SqlLiteral.Number(mJsonOutParam["GWID"]);
                }
                if (!String.IsNullOrEmpty(mJsonOutParam["MDID"].ToString()))
                {
                    strSQL = strSQL + " and A.MDID = " + SqlLiteral.Number(mJsonOutParam["MDID"]);
                }
                strSQL = strSQL + " order by A.PLNAME";
                DataTable mFjsresults = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                // With a null or empty table, resultss stays empty and is still returned with an
                // OK code.
                if (mFjsresults != null && mFjsresults.Rows.Count > 0)
                {
                    foreach (DataRow dr in mFjsresults.Rows)
                    {
                        results results = new results();
                        results.JLBH = dr["JLBH"];
                        results.PLANNAME = dr["PLANNAME"];
                        results.GWID = dr["GWID"];
                        results.KSSJ = dr["KSSJ"];
                        results.JSSJ = dr["JSSJ"];
                        results.ZT = dr["ZT"];
                        results.DWSL = dr["DWSL"];
                        results.PERSON_ID = dr["PERSON_ID"];
                        results.FDMC = dr["FDMC"];
                        results.MDID = dr["MDID"];
                        results.JCPCNAME = dr["JCPCNAME"];
                        resultss.Add(results);
                    }
                }
                log.Debug(OP_METHOD + "成功---");

                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = resultss
                };
            }
            catch (Exception ex)
            {
                // Parse errors, missing keys and query errors all end here with no Data.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                    RetMsg = "调用失败"
                };
            }
        }
        #endregion
    }
}
