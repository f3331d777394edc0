/*
 * Handles three operations on records in the Oracle tables QTZKD_SQD and QTZKD_SQDITEM: listing
 * them, saving a new one, and changing the status of several. Each request parses its JSON `data`,
 * picks a connection string and builds SQL text by joining strings. Every request value goes
 * through QTZKDSQDSqlText before it is joined in. The list request filters and pages the QTZKD_SQD
 * headers, then runs one item query per header to attach its contract lines. Save and change treat
 * an ExecuteNonQuery result of 0 as success, and every Execute turns any exception into a logged
 * UnknownException result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Xml.Serialization;
using SqlSugar;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

using System.Collections.Concurrent;
using System.Globalization;
using Newtonsoft.Json;

namespace SyriBex.Request
{
    /// <summary>
    /// Shared helpers that turn request values into SQL literal text; a value that fails a check
    /// raises FormatException, which each Execute's catch turns into a failed result.
    /// </summary>
    internal static class QTZKDSQDSqlText
    {
        /// <summary>
        /// Doubles every single quote so the text can sit between single quotes as one literal,
        /// e.g. O'Neil becomes O''Neil. A null value returns null, and joining null into a string
        /// adds nothing, so callers then emit ''.
        /// </summary>
        public static string Escape(object value)
        {
            return value?.ToString()?.Replace("'", "''");
        }

        /// <summary>
        /// Returns the trimmed text itself, not a reformatted number, once it parses as an
        /// invariant-culture decimal with NumberStyles.Float. So " 12.5 " gives "12.5", and "-3"
        /// and "1e3" pass as written. Null, empty, "12,5" or "abc" throw, because Float allows no
        /// thousands separators.
        /// </summary>
        public static string Number(object value)
        {
            string text = value?.ToString()?.Trim();
            decimal number;
            if (string.IsNullOrEmpty(text) || !decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                throw new FormatException("Invalid numeric value: " + text);
            return text;
        }

        /// <summary>
        /// Rebuilds a comma list for an IN clause, item by item. Null or empty input becomes one
        /// empty item, which Number rejects. Splitting on commas happens before quotes are checked,
        /// so a quoted item that contains a comma is cut apart and its pieces fail the numeric
        /// check.
        /// </summary>
        public static string ValueList(object value)
        {
            string[] items = (value?.ToString() ?? string.Empty).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string text = items[i].Trim();
                // An item wrapped in quotes is unwrapped, its doubled quotes are collapsed and
                // then it is escaped again, so input that is already escaped is not doubled twice.
                // For example 'A','B''C',5 comes back as 'A','B''C',5, and an unquoted item must
                // be numeric.
                if (text.Length >= 2 && text[0] == '\'' && text[text.Length - 1] == '\'')
                    items[i] = "'" + Escape(text.Substring(1, text.Length - 2).Replace("''", "'")) + "'";
                else
                    items[i] = Number(text);
            }
            return string.Join(",", items);
        }
    }

    /// <summary>
    /// Lists QTZKD_SQD records that are not in status 2 and whose validity period covers today,
    /// with optional filters, rownum paging and each record's contract lines.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.QTZKDSQD.LIST.CW")]
    public class SAASQTZKDSQDLISTQueryCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.QTZKDSQD.LIST.CW";
        /// <summary>
        /// Holds the request JSON; Execute reads it through ToString and JObject.Parse, so it must
        /// serialize to a JSON object.
        /// </summary>
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// One output record per header row, with field names taken from the request keys. Each
        /// field is an object so the DataRow values pass through unconverted, including DBNull.
        /// </summary>
        private class results
        {
            public object orderNum { get; set; }
            public object status { get; set; }
            public object zklxType { get; set; }

            public object zkType { get; set; }
            public object store { get; set; }
            public object isStore { get; set; }
            public object dept { get; set; }
            public object isDept { get; set; }


            public object dateDj { get; set; }//单据日期
            public object dateSh { get; set; }//审核日期


            public object startTimeYXQ { get; set; }
            public object endTimeYXQ { get; set; }
            public object djrPersonId { get; set; }
            public object djrPersonName { get; set; }
            public object shPersonId { get; set; }
            public object shPersonName { get; set; }
            public object Remarks { get; set; }
            public object deptname { get; set; }
            public object djrPersonCode { get; set; }
            public object ShPersonCode { get; set; }
            public object contractId { get; set; }



            public object supplierCode { get; set; }
            public object supplierName { get; set; }
            /// <summary>
            /// Starts empty and is replaced in Execute by the list built from the item query.
            /// </summary>
            public List<contractIdList> contractIdList
                = new List<contractIdList>();
        }

        /// <summary>
        /// One contract line of a record, filled from QTZKD_SQDITEM joined to HT on HTH.
        /// </summary>
        private class contractIdList
        {
            public object contractId { get; set; }
            public object supplierCode { get; set; }
            public object supplierName{ get; set; }
            public object discount { get; set; }
            public object contents { get; set; }

            public object zktype { get; set; }
        }

        /// <summary>
        /// Builds one SELECT from the request keys that are present and non-empty. It runs that
        /// query, then runs one item query per returned row and maps both into results objects. A
        /// missing or empty key adds no condition. Keys are matched case-sensitively, so
        /// StartTimeDJ and endTimeDJ must be spelled exactly so.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            //单据状态
            //0 已新建
            //1 已作废
            //2 已审核


            try
            {
                string str = string.Empty;
                List<results> similarlist = new List<results>();
                JObject UserMessage = JObject.Parse(data.ToString());
                string oradb = "";
                // With dbtype "0" the connection string comes from MDTCommonFun.DesDecrypt,
                // applied to the request's DB_ADDR and SHDM, and then both keys are required. Any
                // other dbtype uses the configured db setting.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    oradb = MDTCommonFun.DesDecrypt(UserMessage["DB_ADDR"].ToString(), UserMessage["SHDM"].ToString());
                else
                    oradb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");


                int pageSize = 0;
                int currentPage = 0;

                // Both stay 0 unless given, and paging is applied only when both are non-zero. A
                // value that is not an integer makes Convert.ToInt32 throw, which ends in the
                // failure result.
                if (UserMessage.Property("pageSize") != null && UserMessage["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(UserMessage["pageSize"]);
                }
                if (UserMessage.Property("pageNo") != null && UserMessage["pageNo"].ToString() != "")
                {
                    currentPage = Convert.ToInt32(UserMessage["pageNo"]);
                }

                MDTCommonFun commonFun = new MDTCommonFun();
                string qtzkdsqd;
                // The innermost query joins to FDDEF and BM, so a header whose FDBH or DEPTID has
                // no match there is dropped. The middle query numbers the ordered rows with rownum
                // as YM, so paging counts rows after sorting.
                qtzkdsqd = "SELECT * FROM (SELECT rownum YM, P.* FROM (SELECT A.*,C.DEPT_NAME FROM QTZKD_SQD A,FDDEF B,BM C WHERE A.FDBH=B.FDBH AND A.DEPTID=C.DEPTID AND A.STATUS<>2 ";
                if (UserMessage.Property("orderNum") != null && UserMessage["orderNum"].ToString() != "")
                {
                    qtzkdsqd += " and A.JLBH = " + QTZKDSQDSqlText.Number(UserMessage["orderNum"]);
                }

                if (UserMessage.Property("status") != null && UserMessage["status"].ToString() != "")
                {
                    // This filter is combined with STATUS<>2, so asking for status 2 returns no
                    // rows.
                    qtzkdsqd += " and A.status IN (" + QTZKDSQDSqlText.ValueList(UserMessage["status"]) + ")";
                }
                if (UserMessage.Property("zklxType") != null && UserMessage["zklxType"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZKLX = " + QTZKDSQDSqlText.Number(UserMessage["zklxType"]);
                }

                if (UserMessage.Property("zkType") != null && UserMessage["zkType"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZKTYPE = " + QTZKDSQDSqlText.Number(UserMessage["zkType"]);
                }

                // isStore picks the column the store values are matched against: "0" compares them
                // to FDBH and "1" to FDDM. Any other isStore value, or no isStore at all, adds no
                // store filter.
                if (UserMessage.Property("store") != null && UserMessage["store"].ToString() != "")
                {
                    if (UserMessage.Property("isStore") != null && UserMessage["isStore"].ToString() == "0")
                    {
                        qtzkdsqd += " and B.FDBH IN (" + QTZKDSQDSqlText.ValueList(UserMessage["store"]) + ")";
                    }
                    if (UserMessage.Property("isStore") != null && UserMessage["isStore"].ToString() == "1")
                    {
                        qtzkdsqd += " and B.FDDM IN (" + QTZKDSQDSqlText.ValueList(UserMessage["store"]) + ")";
                    }
                }

                // isDept works like isStore: "0" matches the values against DEPTID exactly and "1"
                // matches them as substrings of BMDM.
                if (UserMessage.Property("dept") != null && UserMessage["dept"].ToString() != "")
                {
                    if (UserMessage.Property("isDept") != null && UserMessage["isDept"].ToString() == "0")
                    {
                        qtzkdsqd += " and C.DEPTID IN (" + QTZKDSQDSqlText.ValueList(UserMessage["dept"]) + ")";
                    }
                    if (UserMessage.Property("isDept") != null && UserMessage["isDept"].ToString() == "1")
                    {
                        string strdept = "";
                        // Items are not trimmed, so "01, 02" searches for '% 02%' with a leading
                        // space.
                        string[] depts = UserMessage["dept"].ToString().Split(",");
                        for (int i = 0; i < depts.Length; i++)
                        {
                            strdept = strdept + "C.BMDM LIKE '%" + QTZKDSQDSqlText.Escape(depts[i]) + "%' or ";
                        }

                        // Drops the trailing "or " from the last clause. For "01,02" the condition
                        // becomes (C.BMDM LIKE '%01%' or C.BMDM LIKE '%02%' ).
                        qtzkdsqd += " and ("+strdept.Substring(0,strdept.Length - 3) +")";
                    }
                }

                if (UserMessage.Property("StartTimeDJ") != null && UserMessage["StartTimeDJ"].ToString() != "")
                {
                    // Date bounds are passed to TO_DATE with the format YYYY-MM-DD hh24:mi:ss, so
                    // the request text must match that layout or Oracle rejects the query.
                    qtzkdsqd += " and A.DJSJ >= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["StartTimeDJ"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("endTimeDJ") != null && UserMessage["endTimeDJ"].ToString() != "")
                {
                    qtzkdsqd += " and A.DJSJ <= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["endTimeDJ"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("StartTimeSH") != null && UserMessage["StartTimeSH"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZXRQ >= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["StartTimeSH"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("endTimeSH") != null && UserMessage["endTimeSH"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZXRQ <= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["endTimeSH"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("StartTimeYXQ") != null && UserMessage["StartTimeYXQ"].ToString() != "")
                {
                    qtzkdsqd += " and A.YXQ_S >= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["StartTimeYXQ"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("endTimeYXQ") != null && UserMessage["endTimeYXQ"].ToString() != "")
                {
                    // This upper bound is checked against the end of the validity period, YXQ_E,
                    // while the lower bound above is checked against its start, YXQ_S.
                    qtzkdsqd += " and A.YXQ_E <= TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["endTimeYXQ"]) + "','YYYY-MM-DD hh24:mi:ss')";
                }

                if (UserMessage.Property("djrPersonId") != null && UserMessage["djrPersonId"].ToString() != "")
                {
                    qtzkdsqd += " and A.DJR = " + QTZKDSQDSqlText.Number(UserMessage["djrPersonId"]);
                }
                if (UserMessage.Property("djrPersonName") != null && UserMessage["djrPersonName"].ToString() != "")
                {
                    qtzkdsqd += " and A.DJRMC = '" + QTZKDSQDSqlText.Escape(UserMessage["djrPersonName"]) + "'";
                }
                if (UserMessage.Property("djrPersonCode") != null && UserMessage["djrPersonCode"].ToString() != "")
                {
                    qtzkdsqd += " and A.DJRDM = '" + QTZKDSQDSqlText.Escape(UserMessage["djrPersonCode"]) + "'";
                }
                if (UserMessage.Property("shPersonId") != null && UserMessage["shPersonId"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZXR = " + QTZKDSQDSqlText.Number(UserMessage["shPersonId"]);
                }
                if (UserMessage.Property("ShPersonName") != null && UserMessage["ShPersonName"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZXRMC = '" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonName"]) + "'";
                }
                if (UserMessage.Property("ShPersonCode") != null && UserMessage["ShPersonCode"].ToString() != "")
                {
                    qtzkdsqd += " and A.ZXRDM = '" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonCode"]) + "'";
                }
                // These EXISTS filters keep a header if at least one of its item rows matches, so
                // the header is returned once rather than once per item.
                if (UserMessage.Property("contractId") != null && UserMessage["contractId"].ToString() != "")
                {
                    qtzkdsqd += " and exists (SELECT 1 FROM QTZKD_SQDITEM WHERE JLBH=A.JLBH AND HTH IN (" + QTZKDSQDSqlText.ValueList(UserMessage["contractId"]) + "))";
                }
                if (UserMessage.Property("supplierCode") != null && UserMessage["supplierCode"].ToString() != "")
                {
                    qtzkdsqd += " and exists (SELECT 1 FROM QTZKD_SQDITEM Z,HT X WHERE Z.JLBH=A.JLBH AND X.HTH=Z.HTH AND X.CODE IN (" + QTZKDSQDSqlText.ValueList(UserMessage["supplierCode"]) + "))";
                }
                if (UserMessage.Property("supplierName") != null && UserMessage["supplierName"].ToString() != "")
                {
                    // The supplier name is matched as a substring. A % or _ in the input keeps its
                    // LIKE meaning, because only quotes are escaped.
                    qtzkdsqd += " and exists (SELECT 1 FROM QTZKD_SQDITEM Z,HT X WHERE Z.JLBH=A.JLBH AND X.HTH=Z.HTH AND X.NAME LIKE '%" + QTZKDSQDSqlText.Escape(UserMessage["supplierName"]) + "%')";
                }
                // This condition is always added, so only records valid on today's date are
                // listed, whatever the YXQ filters ask for.
                qtzkdsqd += " and A.YXQ_S<=TRUNC(SYSDATE) and A.YXQ_E>=TRUNC(SYSDATE)";
                qtzkdsqd += " ORDER BY DJSJ DESC) P)";
                if (pageSize != 0 && currentPage != 0)
                {
                    // For example, pageSize 10 and pageNo 3 give YM BETWEEN 21 AND 30. A pageNo
                    // beyond the last page returns an empty list.
                    qtzkdsqd += " WHERE YM BETWEEN " + ((pageSize * (currentPage - 1)) + 1) + " AND " + (pageSize * (currentPage));
                }
                // The same connection string and the query text go to MDTCommonFun.Table, which
                // returns a DataTable that is read row by row.
                DataTable qtzkd = MDTCommonFun.Table(oradb, qtzkdsqd, OP_METHOD);
                foreach (DataRow dr in qtzkd.Rows)
                {
                    results _results = new results();
                    _results.orderNum = dr["JLBH"];
                    _results.status = dr["STATUS"];
                    _results.zklxType = dr["ZKLX"];
                    _results.zkType = dr["ZKTYPE"];
                    _results.store = dr["FDBH"];
                    // The output holds ids (FDBH, DEPTID), so the flags are set to 0, which is the
                    // value the filters use for id matching.
                    _results.isStore = 0;
                    _results.dept = dr["DEPTID"];
                    _results.isDept = 0;
                    _results.deptname = dr["DEPT_NAME"];
                    // The date is formatted as a short date in the server's current culture. A
                    // DBNull here throws, and the whole request then returns the failure result.
                    _results.startTimeYXQ = Convert.ToDateTime(dr["YXQ_S"]).ToShortDateString();
                    _results.endTimeYXQ = Convert.ToDateTime(dr["YXQ_E"]).ToShortDateString();
                    _results.djrPersonId = dr["DJR"];
                    _results.djrPersonName = dr["DJRMC"];
                    _results.shPersonId = dr["ZXR"];
                    _results.shPersonName = dr["ZXRMC"];
                    _results.Remarks = dr["BZ"];
                    _results.djrPersonCode = dr["DJRDM"];
                    _results.ShPersonCode = dr["ZXRDM"];

                    string htid = "";
                    string gysm = "";
                    string gysdm = "";

                    List<contractIdList> contractIdList
                        = new List<contractIdList>();
                    // One extra query runs for each header row, and JLBH is put into the text as
                    // the row value's string. The inner join to HT leaves out item rows whose HTH
                    // has no HT row.
                    qtzkdsqd = " SELECT A.HTH,A.ZKSJ,A.BZ,A.ZKTYPE,B.NAME,B.CODE FROM QTZKD_SQDITEM A,HT B WHERE A.HTH=B.HTH AND A.JLBH=" + dr["JLBH"];
                    DataTable qtzkdsqdItem = MDTCommonFun.Table(oradb, qtzkdsqd, OP_METHOD);
                    foreach (DataRow dritem in qtzkdsqdItem.Rows)
                    {
                        contractIdList _contractIdList = new contractIdList();
                        _contractIdList.contractId = dritem["HTH"];
                        _contractIdList.supplierCode = dritem["CODE"];
                        _contractIdList.supplierName = dritem["NAME"];
                        _contractIdList.discount = dritem["ZKSJ"];
                        _contractIdList.contents = dritem["BZ"];
                        _contractIdList.zktype = dritem["ZKTYPE"];
                        contractIdList.Add(_contractIdList);

                        // These are overwritten on each pass, so the flat contractId and supplier
                        // fields end up with the last item row's values. When a record has no
                        // items they stay empty strings.
                        htid = dritem["HTH"].ToString();
                        gysdm = dritem["CODE"].ToString();
                        gysm = dritem["NAME"].ToString();
                    }
                    _results.contractId = htid;
                    _results.supplierCode = gysdm;
                    _results.supplierName = gysm;
                    _results.contractIdList = contractIdList;
                    similarlist.Add(_results);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = similarlist };
            }
            catch (Exception exc)
            {
                // Only the message is logged. The caller gets a generic failure with no data and
                // cannot tell which step failed.
                log.Error(OP_METHOD + "异常---" + exc.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.UnknownException, RetMsg = "调用失败" };
            }
        }
    }
    //================================================================================
    [MDTRequestDescription(OpType = "SAAS.MDT.QTZKDSQD.SAVE.CW")]
    public class SAASQTZKDSQDSAVECWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.QTZKDSQD.SAVE.CW";
        /// <summary>
        /// Static, so every instance of this request in the process waits on the same lock. This
        /// way the number lookup and the insert that uses it run one save at a time.
        /// </summary>
        private static readonly object lockObj = new object();
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Gives the record the next number, then inserts the header and one item row per
        /// contractList entry in a single PL/SQL block. On success it returns that number in a
        /// one-element list.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string str = string.Empty;

            try
            {
                JObject UserMessage = JObject.Parse(data.ToString());
                string sql = "";
                string oradb = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    oradb = MDTCommonFun.DesDecrypt(UserMessage["DB_ADDR"].ToString(), UserMessage["SHDM"].ToString());
                else
                    oradb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun commonFun = new MDTCommonFun();
                string jlbh;
                int count;
                // One save at a time takes the next number and inserts it.
                lock (lockObj)
                {
                    //====================================获取流水号
                    sql = " SELECT NVL(MAX(JLBH+1),1) FROM QTZKD_SQD";
                    // Reads the next number as the highest existing JLBH plus 1. With existing
                    // numbers up to 41 it yields 42, and an empty table gives NULL, so NVL turns
                    // it into 1.
                    DataTable dtlsh = MDTCommonFun.Table(oradb, sql, OP_METHOD);
                    // jlbh is put in unquoted both in the header insert and in every item insert.
                    // The header gets STATUS 0 and DJSJ set to SYSDATE, and its validity dates are
                    // parsed with YYYY-MM-DD only. store, dept, zklxType, zkType and djrPersonId
                    // must all be numeric or Number throws.
                    jlbh = dtlsh.Rows[0][0].ToString();

                    //====================================保存新的单子
                    sql = " INSERT INTO QTZKD_SQD (JLBH,FDBH,DEPTID,YXQ_S,YXQ_E,ZKLX,ZKTYPE,DJR,DJRMC,DJSJ,STATUS,BZ,DJRDM) VALUES ("
                        + jlbh + "," + QTZKDSQDSqlText.Number(UserMessage["store"]) + "," + QTZKDSQDSqlText.Number(UserMessage["dept"]) + ",TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["StartTimeYXQ"]) + "','YYYY-MM-DD'),TO_DATE('" + QTZKDSQDSqlText.Escape(UserMessage["endTimeYXQ"]) + "','YYYY-MM-DD')," + QTZKDSQDSqlText.Number(UserMessage["zklxType"]) + "," + QTZKDSQDSqlText.Number(UserMessage["zkType"]) + "," + QTZKDSQDSqlText.Number(UserMessage["djrPersonId"]) + ",'" + QTZKDSQDSqlText.Escape(UserMessage["djrPersonName"]) + "',SYSDATE,0,'" + QTZKDSQDSqlText.Escape(UserMessage["remark"]) + "','" + QTZKDSQDSqlText.Escape(UserMessage["djrPersonCode"]) + "');";

                    // A missing contractList makes ToString on null throw, which ends in the
                    // failure result. An empty array saves the header with no items.
                    JArray ContractList = JArray.Parse(UserMessage["contractList"].ToString());
                    foreach (JToken jt in ContractList)
                    {
                        // Each statement ends with a semicolon, so the statements can run one
                        // after another inside the begin/end block that wraps them next.
                        sql = sql + " INSERT INTO QTZKD_SQDITEM (JLBH,HTH,ZKSJ) VALUES (" + jlbh + "," + QTZKDSQDSqlText.Number(jt["contractId"]) + "," + QTZKDSQDSqlText.Number(jt["discount"]) + ");";
                    }
                    // Wrapping the inserts in one anonymous block sends the header and all items
                    // to ExecuteNonQuery in one call.
                    sql = " begin " + sql + " end;";

                    // The number is returned as an int below. Convert.ToInt32 throws on a value
                    // outside the int range, and that also ends in the failure result.
                    count = MDTCommonFun.ExecuteNonQuery(oradb, sql, OP_METHOD);
                }
                // Only a result of exactly 0 counts as success here; any other count is reported
                // as a failure with no number.
                if (count == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    List<int> similarlist = new List<int>();
                    similarlist.Add(Convert.ToInt32(jlbh));
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = similarlist };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.UnknownException, RetMsg = "调用失败" };
                }
            }
            catch (Exception exc)
            {
                log.Error(OP_METHOD + "异常---" + exc.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.UnknownException, RetMsg = "调用失败" };
            }
        }
    }

    //==========================================================================变更单据状态
    [MDTRequestDescription(OpType = "SAAS.MDT.QTZKDSQD.CHANGE.CW")]
    public class SAASQTZKDSQDCHANGECWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.QTZKDSQD.CHANGE.CW";
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Sets STATUS on every record whose number is in orderNumList, using one UPDATE inside a
        /// begin/end block, and recording who acted.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string str = string.Empty;

            try
            {
                //actType  0已审核 1已作废
                JObject UserMessage = JObject.Parse(data.ToString());
                string sql = "";
                string oradb = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    oradb = MDTCommonFun.DesDecrypt(UserMessage["DB_ADDR"].ToString(), UserMessage["SHDM"].ToString());
                else
                    oradb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun commonFun = new MDTCommonFun();
                // actType "0" sets STATUS 2 and writes the acting person into the ZZR columns. The
                // keys shPersonID, ShPersonName and ShPersonCode must be spelled exactly so.
                if (UserMessage.Property("actType") != null && UserMessage["actType"].ToString() == "0")
                {
                    sql = " UPDATE QTZKD_SQD SET STATUS = 2,ZZR=" + QTZKDSQDSqlText.Number(UserMessage["shPersonID"]) + ",ZZRMC='" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonName"]) + "',ZZRDM='" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonCode"]) + "' WHERE JLBH IN (" + QTZKDSQDSqlText.ValueList(UserMessage["orderNumList"]) + ");";
                }

                // actType "1" sets STATUS 1 and writes into the ZXR columns instead, the same
                // columns the list request reads and filters on as shPerson.
                if (UserMessage.Property("actType") != null && UserMessage["actType"].ToString() == "1")
                {
                    sql = " UPDATE QTZKD_SQD SET STATUS = 1,ZXR=" + QTZKDSQDSqlText.Number(UserMessage["shPersonID"]) + ",ZXRMC='" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonName"]) + "',ZXRDM='" + QTZKDSQDSqlText.Escape(UserMessage["ShPersonCode"]) + "' WHERE JLBH IN (" + QTZKDSQDSqlText.ValueList(UserMessage["orderNumList"]) + ");";
                }

                // With any other actType, or none, sql is still empty, so the block sent holds no
                // statement.
                sql = " begin " + sql + " end;";

                int count = MDTCommonFun.ExecuteNonQuery(oradb, sql, OP_METHOD);
                // As in save, only 0 counts as success, and the response carries no data either
                // way.
                if (count == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功" };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.UnknownException, RetMsg = "调用失败" };
                }
            }
            catch (Exception exc)
            {
                log.Error(OP_METHOD + "异常---" + exc.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.UnknownException, RetMsg = "调用失败" };
            }
        }
    }
}
