/*
 * Answers a paged query of HTSPKC headers joined to BM, HT and SPSB, and attaches each header's
 * HTSPKCTING rows as a nested list. Execute reads the optional pageSize, pageNo and JLBH, runs the
 * header SELECT on the "dbs" setting and then, for each header row, runs a second SELECT for that
 * JLBH. The header and detail queries therefore share the connection setting and the sql variable,
 * and a page of n headers costs n+1 queries. The filled Htspkc list is returned as Data, and any
 * exception becomes ADD_FAILED.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using SyriBex.Request;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.PPSPKC.QUERY")]
    public class PpspkcQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PPSPKC.QUERY";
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

                List<Htspkc> ItemList = new List<Htspkc>();

                JObject objData = JObject.Parse(data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                // Either paging value left at 0 returns every matching header.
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
                strdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun tmpmethod = new MDTCommonFun();
                #region 执行过程
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                // KSRQ and JSRQ are turned into 'YYYY-MM-DD' strings in SQL, while DJSJ is passed
                // through as the database returns it.
                sql += "SELECT A.JLBH,A.HTH,A.DEPTID,TO_CHAR(A.KSRQ,'YYYY-MM-DD') KSRQ,TO_CHAR(A.JSRQ,'YYYY-MM-DD') JSRQ,A.DJR,A.DJRMC,A.DJSJ,";
                sql += "B.DEPT_NAME,P.SBID,P.NAME SPSBNAME";
                sql += " FROM HTSPKC A,BM B,HT H,SPSB P";
                // SPSB is reached through HT.ZSBID, so a header whose HTH has no HT row or no
                // matching SPSB is left out.
                sql += " WHERE A.DEPTID=B.DEPTID AND A.HTH=H.HTH AND H.ZSBID=P.SBID";
                if (objData.Property("JLBH") != null && objData["JLBH"].ToString() != "")
                {
                    // JLBH narrows the result to one record, and a non-numeric value throws
                    // FormatException into the catch.
                    sql += " AND A.JLBH=" + SqlLiteral.Number(objData["JLBH"]);
                }

                //分页
                sql += ") Z)";
                if (pageSize != 0 && pageNo != 0)
                {
                    // The page window runs from pageSize*(pageNo-1)+1 to pageSize*pageNo, so
                    // pageSize 5 and pageNo 4 select YM 16 to 20.
                    sql += " WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }

                DataTable dtData = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    for (int i = 0; i < dtData.Rows.Count; i++)
                    {
                        Htspkc Item = new Htspkc();
                        Item.JLBH = dtData.Rows[i]["JLBH"];
                        Item.HTH = dtData.Rows[i]["HTH"];
                        Item.DEPTID = dtData.Rows[i]["DEPTID"];
                        Item.KSRQ = dtData.Rows[i]["KSRQ"];
                        Item.JSRQ = dtData.Rows[i]["JSRQ"];
                        Item.DJR = dtData.Rows[i]["DJR"];
                        Item.DJRMC = dtData.Rows[i]["DJRMC"];
                        Item.DJSJ = dtData.Rows[i]["DJSJ"];
                        // The SPSB property takes the SBID column, not a column named SPSB.
                        Item.SPSB = dtData.Rows[i]["SBID"];
                        #region 其他辅助字段
                        Item.DEPT_NAME = dtData.Rows[i]["DEPT_NAME"];
                        Item.SPSBNAME = dtData.Rows[i]["SPSBNAME"];
                        #endregion
                        // sql is overwritten here for each header, which is safe because the
                        // header query has already run and its table is held in dtData.
                        sql = " SELECT JLBH,TYPE,TYPENAME,SKUNUM,SOCKNUM";
                        sql += " FROM HTSPKCTING A";
                        sql += " WHERE 1=1";
                        // The JLBH used here is the value read back from the header row, not the
                        // payload value.
                        sql += " AND A.JLBH=" + Item.JLBH;
                        DataTable dtData1 = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                        if (dtData1 != null && dtData1.Rows.Count > 0)
                        {
                            // The detail list is created only when detail rows exist, so a header
                            // with none keeps HtspkcItem null rather than empty.
                            Item.HtspkcItem = new List<HtspkcItem>();
                            for (int j = 0; j < dtData1.Rows.Count; j++)
                            {
                                HtspkcItem Itemitem = new HtspkcItem();
                                // Each detail row copies its parent's JLBH rather than reading the
                                // JLBH column selected above.
                                Itemitem.JLBH = Item.JLBH;
                                Itemitem.TYPE = dtData1.Rows[j]["TYPE"];
                                Itemitem.TYPENAME = dtData1.Rows[j]["TYPENAME"];
                                Itemitem.SKUNUM = dtData1.Rows[j]["SKUNUM"];
                                Itemitem.SOCKNUM = dtData1.Rows[j]["SOCKNUM"];
                                Item.HtspkcItem.Add(Itemitem);
                            }
                        }
                        ItemList.Add(Item);
                    }
                }
                #endregion
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SUCCESS, RetMsg = "调用成功", Data = ItemList };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                // A failure in any detail query discards every header already built, and the
                // result carries no Data.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" + ex.Message };
            }
        }

        /// <summary>
        /// Header row shape; HtspkcItem is a public field holding the nested detail rows.
        /// </summary>
        class Htspkc
        {
            public object JLBH { get; set; }
            public object HTH { get; set; }
            public object DEPTID { get; set; }
            public object KSRQ { get; set; }
            public object JSRQ { get; set; }
            public object DJR { get; set; }
            public object DJRMC { get; set; }
            public object DJSJ { get; set; }
            public object SPSB { get; set; }
            public List<HtspkcItem> HtspkcItem;
            public object DEPT_NAME { get; set; }
            public object SPSBNAME { get; set; }
        }

        /// <summary>
        /// One HTSPKCTING row under its header, with values passed through as object.
        /// </summary>
        class HtspkcItem
        {
            public object JLBH { get; set; }
            public object TYPE { get; set; }
            public object TYPENAME { get; set; }
            public object SKUNUM { get; set; }
            public object SOCKNUM { get; set; }
        }
    }
}
