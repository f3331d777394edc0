/*
 * Returns two lists for one payload: SPFL rows and SPSB rows, each reached from XTCZY_SHOPQX
 * through WY_SHOPITEM and a contract table joined on HTH. Execute runs two SELECTs in sequence on
 * the "db" setting, optionally limiting both by the payload's PERSON_ID. Each result row is copied
 * into a small holder and added to a shared results object, which becomes Data on success. A
 * failure in either query, in JSON parsing or in number conversion goes to the catch, so nothing
 * partial is returned.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using SyriBex.Request;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.CRMFQGL.GETFLSB.QUERY")]
    public class GetflsbQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.CRMFQGL.GETFLSB.QUERY";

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
                results Apilogcl = new results();

                JObject objData = JObject.Parse(data.ToString());


                string sql = "";
                string strdbs = "";
                strdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");


                MDTCommonFun tmpmethod = new MDTCommonFun();

                #region 执行过程

                // Both lists are created before any query runs, so an empty match yields empty
                // lists rather than null.
                Apilogcl.SPFLList = new List<SPFLITEM>();
                Apilogcl.SPSBList = new List<SPSBITEM>();

                sql = "SELECT N.SPFLID,N.SPFL,N.NAME";
                sql += " FROM XTCZY_SHOPQX X,WY_SHOPITEM H,HT_SPFL F,SPFL N";
                sql += " WHERE X.SHOPID=H.SHOPID AND H.HTH=F.HTH AND F.SPFL=N.SPFL";
                // Without a non-empty PERSON_ID, no person filter applies and every joined row is
                // returned; there is no DISTINCT, so an SPFL reached through several shops or
                // contracts appears once per path.
                if (objData.Property("PERSON_ID") != null && objData["PERSON_ID"].ToString() != "")
                {
                    sql += " AND X.PERSON_ID=" + SqlLiteral.Number(objData["PERSON_ID"]);
                }

                DataTable dtData = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    foreach (DataRow dtRow in dtData.Rows)
                    {
                        SPFLITEM SPFLPSItem = new SPFLITEM();
                        SPFLPSItem.SPFLID = dtRow["SPFLID"];
                        SPFLPSItem.SPFL = dtRow["SPFL"];
                        // The list item's SPFLMC is filled from the NAME column.
                        SPFLPSItem.SPFLMC = dtRow["NAME"];

                        Apilogcl.SPFLList.Add(SPFLPSItem);
                    }
                }

                // The same sql variable is reused; the second statement replaces the first
                // entirely and applies the same PERSON_ID rule against HT_SPSB and SPSB.
                sql = "SELECT N.SBID,N.NAME";
                sql += " FROM XTCZY_SHOPQX X,WY_SHOPITEM H,HT_SPSB F,SPSB N";
                sql += " WHERE X.SHOPID=H.SHOPID AND H.HTH=F.HTH AND F.SPSB=N.SBID";
                if (objData.Property("PERSON_ID") != null && objData["PERSON_ID"].ToString() != "")
                {
                    sql += " AND X.PERSON_ID=" + SqlLiteral.Number(objData["PERSON_ID"]);
                }

                DataTable dtData1 = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                if (dtData1 != null && dtData1.Rows.Count > 0)
                {
                    foreach (DataRow dtRow in dtData1.Rows)
                    {
                        SPSBITEM SPSBPSItem = new SPSBITEM();
                        SPSBPSItem.SBID = dtRow["SBID"];
                        SPSBPSItem.SBMC = dtRow["NAME"];

                        Apilogcl.SPSBList.Add(SPSBPSItem);
                    }
                }

                #endregion
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SUCCESS, RetMsg = "调用成功", Data = Apilogcl };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                // The failure result has no Data, even if the first query had already filled
                // SPFLList.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" + ex.Message };
            }
        }

        /// <summary>
        /// Lowercase container serialized as Data; its two public fields carry the lists.
        /// </summary>
        class results
        {
            public List<SPFLITEM> SPFLList;
            public List<SPSBITEM> SPSBList;
        }

        class SPFLITEM
        {
            public object SPFL { get; set; }
            public object SPFLMC { get; set; }
            public object SPFLID { get; set; }
        }
        /// <summary>
        /// SBMC holds the SPSB NAME column.
        /// </summary>
        class SPSBITEM
        {
            public object SBID { get; set; }
            public object SBMC { get; set; }

        }
    }
}
