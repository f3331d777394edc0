/*
 * Lists shops tied to HT rows with HTLX 0, returning SHOPID, SHOPDM, SHOPMC and a combined XSDDMC
 * for each. The list can be limited to one FDBH and one W.CODE. The SQL joins HT through HT_FD and
 * WLDW to the shop tables and two copies of WY_XSDD, and runs on the configured db via
 * MDTCommonFun.Table. Each row becomes a results object, and errors become a failure result
 * without Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SHOP.QUERY")]
    public class SAASSHOPQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SHOP.QUERY";
        public object data;

        public override string GetApiName()
        {
            // 获取接口名称
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                string shdm = string.Empty;
                List<results> lr = new List<results>();
                JObject j = JObject.Parse(data.ToString());  //解析JSON语句   

                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;

                // XSDDMC puts X1's name before X's. X1 is the WY_XSDD row whose XSDDDM equals
                // X.XSDDDM without its last two characters, so "0102" pairs with "01". Rows whose
                // X has no such X1 row drop out of the inner join.
                string sql = " SELECT D.FDBH,F.SHOPID,F.SHOPDM,F.SHOPMC,W.CODE,X1.XSDDMC||X.XSDDMC as XSDDMC ";
                sql += " FROM HT H,WLDW W,WY_SHOPITEM I,WY_SHOPDEF F,BFBHDD10.HT_FD D,WY_WLDPDEF E,WY_WLDPITEM Y,WY_XSDD X,WY_XSDD X1";
                sql += " WHERE H.GHDWDM=W.CODE AND H.HTH=I.HTH AND I.SHOPID=F.SHOPID AND F.FDBH=D.FDBH AND H.HTH=D.HTH AND H.HTLX=0 ";
                sql += " AND E.WLDPID=Y.WLDPID AND Y.SHOPID=I.SHOPID AND X.XSDDID=E.XSDDID AND SUBSTR(X.XSDDDM,1,LENGTH(X.XSDDDM)-2)=X1.XSDDDM";
                // Both FDBH and CODE go through Convert.ToInt64, so only numbers reach the SQL,
                // and non-numeric input throws into the failure path. W.CODE is compared with an
                // unquoted number rather than a string literal.
                if (j.Property("FDBH") != null && j["FDBH"].ToString() != "")
                {
                    sql += " and D.FDBH=" + Convert.ToInt64(j["FDBH"]) + "" ;
                }
                if (j.Property("CODE") != null && j["CODE"].ToString() != "")
                {
                    sql += " and W.CODE=" + Convert.ToInt64(j["CODE"]) + "";
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    // FDBH and CODE are selected, but only these four columns are copied into the
                    // response.
                    r.SHOPID = row["SHOPID"];
                    r.SHOPDM = row["SHOPDM"];
                    r.SHOPMC = row["SHOPMC"];
                    r.XSDDMC = row["XSDDMC"];


                    lr.Add(r);
                }
                log.Debug(OP_METHOD + "成功---" );
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = lr
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.ValAccountNoExtNamePair,
                    RetMsg = "调用失败"
                };
            }
        }

        private class results
        {
            public object SHOPID { get; set; }
            public object SHOPDM { get; set; }
            public object SHOPMC { get; set; }
            public object XSDDMC { get; set; }
        }

    }
}
