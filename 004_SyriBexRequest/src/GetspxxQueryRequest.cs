/*
 * Answers a paged search of SPXX rows joined through GTSP to BM departments and XTCZY_BMQX
 * permissions, returning SP_ID, SPCODE and NAME with department fields. Execute reads the optional
 * pageSize and pageNo, then appends one filter per non-empty payload key: PERSON_ID, SPFL, SPSB,
 * BMDM and SPCODE. It wraps the query in the rownum layer used for paging, runs it on the "db"
 * setting and maps each row into an SPXX object. Any exception becomes an ADD_FAILED result
 * carrying the exception message.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.CRMFQGL.GETSPXX.QUERY")]
    public class GetspxxQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.CRMFQGL.GETSPXX.QUERY";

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

                List<SPXX> ItemList = new List<SPXX>();

                JObject objData = JObject.Parse(data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                // Paging values default to 0, and either one being 0 returns all matching rows.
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
                strdbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");


                MDTCommonFun tmpmethod = new MDTCommonFun();

                #region 执行过程
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                sql += "SELECT X.SP_ID,X.SPCODE,X.NAME,B.DEPTID,B.BMDM,B.DEPT_NAME";
                sql += " FROM SPXX X,GTSP G,BM B,XTCZY_BMQX Q";
                // SP_ID>0 keeps rows with a zero or negative SP_ID out of every result.
                sql += " WHERE X.SP_ID=G.SP_ID AND G.DEPTID=B.DEPTID AND B.DEPTID=Q.DEPTID AND X.SP_ID>0";

                if (objData.Property("PERSON_ID") != null && objData["PERSON_ID"].ToString() != "")
                {
                    sql += " AND Q.PERSON_ID=" + SqlLiteral.Number(objData["PERSON_ID"]);
                }
                if (objData.Property("SPFL") != null && objData["SPFL"].ToString() != "")
                {
                    // SPFL is matched by prefix through an EXISTS on the SPFL table, so "01"
                    // matches any SPFL code starting with 01.
                    sql += " AND EXISTS(SELECT 1 FROM SPFL L WHERE L.SPFLID=X.SPFLID AND L.SPFL LIKE '" + SqlLiteral.Text(objData["SPFL"]) + "%')";
                }
                if (objData.Property("SPSB") != null && objData["SPSB"].ToString() != "")
                {
                    // SPSB is compared with X.SB as a number; a non-numeric value throws
                    // FormatException and ends in the catch.
                    sql += " AND X.SB=" + SqlLiteral.Number(objData["SPSB"]);
                }
                if (objData.Property("BMDM") != null && objData["BMDM"].ToString() != "")
                {
                    // BMDM is also a prefix match, so a shorter code takes in every department
                    // whose code starts with it.
                    sql += " AND B.BMDM LIKE '" + SqlLiteral.Text(objData["BMDM"]) + "%'";
                }
                if (objData.Property("SPCODE") != null && objData["SPCODE"].ToString() != "")
                {
                    // One SPCODE value tests two columns: X.SPCODE uses LIKE with no wildcard
                    // added, so it matches only as given, while X.NAME is matched anywhere in the
                    // text.
                    sql += " AND (X.SPCODE LIKE '" + SqlLiteral.Text(objData["SPCODE"]) + "' OR X.NAME LIKE '%" + SqlLiteral.Text(objData["SPCODE"]) + "%')";
                }

                //分页
                sql += ") Z)";
                if (pageSize != 0 && pageNo != 0)
                {
                    // The page window runs from pageSize*(pageNo-1)+1 to pageSize*pageNo, so
                    // pageSize 10 and pageNo 2 select YM 11 to 20.
                    sql += " WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }

                DataTable dtData = MDTCommonFun.Table(strdbs, sql, OP_METHOD);
                // A null table or zero rows leaves ItemList empty, and the call still reports
                // success.
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    foreach (DataRow item in dtData.Rows)
                    {
                        SPXX Item = new SPXX();
                        Item.SP_ID = item["SP_ID"];
                        Item.SPCODE = item["SPCODE"];
                        Item.NAME = item["NAME"];
                        Item.DEPTID = item["DEPTID"];
                        Item.BMDM = item["BMDM"];
                        Item.DEPT_NAME = item["DEPT_NAME"];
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
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ADD_FAILED, RetMsg = "调用失败" + ex.Message };
            }
        }

        /// <summary>
        /// Holder for one result row, with object properties that take the DataRow values
        /// unconverted.
        /// </summary>
        class SPXX
        {
            public object SP_ID { get; set; }
            public object SPCODE { get; set; }
            public object NAME { get; set; }
            public object DEPTID { get; set; }
            public object BMDM { get; set; }
            public object DEPT_NAME { get; set; }

        }
    }
}
