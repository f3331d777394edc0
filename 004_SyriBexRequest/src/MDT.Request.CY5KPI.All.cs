/*
 * Serves four read-only lookup requests, each an MDTRequest subclass tagged with an OpType. Each
 * Execute parses the JSON in data, assembles a SELECT from fixed text plus filters taken from the
 * payload, runs it through MDTCommonFun.Table on the "db" connection from MDTWebApiConfig, and
 * copies the resulting rows into small nested holder classes or a single string. Numeric filters
 * go through the class's own Number check and text filters through MdtSqlText.Escape before being
 * concatenated. Queries that find nothing still return RetCode OK with an empty list or empty
 * string, while any exception becomes TRANSACTION_FAIL carrying the exception message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
namespace SyriBex.Request
{
    #region CRM写店代码接口
    /// <summary>
    /// Returns the MDDM code configured for the registers of one FDBH.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.CRMFDDM")]
    public class GetCRMFDDMRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.CRMFDDM";//详细设计里面的opType

        /// <summary>
        /// Same numeric guard as the other request classes: trims, requires a signed decimal in
        /// invariant form, and returns the trimmed text or throws FormatException.
        /// </summary>
        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                string MDDM = string.Empty;

                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                // DISTINCT collapses registers that share an MDDM, so several SKT rows with the
                // same code produce a single result row.
                sql = "select  " +
                                "distinct  B.MDDM" +
                                " from SKT A , SKTCRMCFG B WHERE A.SKTNO = B.sktno";
                sql = sql + " AND A.FDBH=" + Number(JObjectdata["FDBH"]);
                DataTable dt = MDTCommonFun.Table(SQLdb, sql, OP_METHOD);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row's first column is returned; with no ORDER BY, which row
                    // that is when several codes exist is left to the database. With no rows, MDDM
                    // stays the empty string.
                    MDDM = Convert.ToString(dt.Rows[0][0]);
                }
                log.Debug(OP_METHOD + "成功---");
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",//成功
                    Data = MDDM
                };
                return bravaliaResult;
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion

    #region 销售日历接口
    /// <summary>
    /// Returns daily XSJE totals for one DJR within one month, as date strings paired with summed
    /// amounts.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.Calender_xslr")]
    public class GetCalender_xslrRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.Calender_xslr";//详细设计里面的opType

        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }
        #region 临时类
        /// <summary>
        /// Row holder for one day: RQ receives the formatted date string and XSJE the summed
        /// amount, both as the raw cell objects.
        /// </summary>
        class XSJL
        {
            public object RQ
            {
                get;
                set;
            }
            public object XSJE
            {
                get;
                set;
            }

        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                List<XSJL> Information = new List<XSJL>();

                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                sql = "SELECT " +
                                "to_char(B.RQ,'YYYY-MM-DD') RQ," +
                                "SUM(B.XSJE) XSJE" +
                                " FROM WY_XSJL A, WY_XSJL_DATE B WHERE A.JLBH = B.JLBH";
                // YEARMONTH is compared to the date formatted as YYYYMM, so it must be six digits
                // with no separator to match anything; DJR must be numeric.
                sql = sql + " AND A.DJR =" + Number(JObjectdata["DJR"])+ " AND to_char(B.RQ,'YYYYMM') = '" + MdtSqlText.Escape(JObjectdata["YEARMONTH"]) + "'";
               // Rows are grouped per RQ value and sorted by the formatted date, so the list comes
               // back in ascending day order.
               sql = sql + " GROUP BY B.RQ ORDER BY to_char(B.RQ,'YYYY-MM-DD')";

                DataTable dt = MDTCommonFun.Table(SQLdb, sql, OP_METHOD);
                // Days without sales have no rows and are simply absent from the list, not
                // returned as zero.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach(DataRow dr in dt.Rows)
                    {
                        XSJL XSJL = new XSJL();
                        XSJL.RQ = dr["RQ"];
                        XSJL.XSJE = dr["XSJE"];
                        Information.Add(XSJL);
                    }

                }
                
                log.Debug(OP_METHOD + "成功---");
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",//成功
                    Data = Information
                };
                return bravaliaResult;
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion
    #region 销售金额录入查看接口
    /// <summary>
    /// Lists XSJL records with their summed XSJE, filtered by any combination of optional fields
    /// and optionally paged.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.SHOW_XSLR")]
    public class GetShow_xslrRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SHOW_XSLR";//详细设计里面的opType

        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        /// <summary>
        /// Validates a comma-separated list for an IN clause by running each piece through Number
        /// and rejoining with commas; "3, 5" becomes "3,5".
        /// </summary>
        private static string NumberList(object value)
        {
            // An empty input or an empty piece such as "3,,5" yields an empty item, which Number
            // rejects with FormatException.
            string[] items = (value == null ? string.Empty : value.ToString()).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Number(items[i]);
            }
            return string.Join(",", items);
        }
        #region 临时类
        /// <summary>
        /// Row holder for one record; each property takes the DataRow cell as it is.
        /// </summary>
        class XSJLList
        {
            public object JLBH
            {
                get;
                set;
            }

            public object XSJE
            {
                get;
                set;
            }

            public object STATUS
            {
                get;
                set;
            }

            public object FDMC
            {
                get;
                set;
            }


            public object KSRQ
            {
                get;
                set;
            }
            public object JSRQ
            {
                get;
                set;
            }
            public object DJSJ
            {
                get;
                set;
            }

        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                List<XSJLList> Information = new List<XSJLList>();

                JObject JObjectdata = JObject.Parse(data.ToString());
                // Zero in either value disables paging; both are set only when the key is present
                // with non-empty text, and Convert.ToInt32 throws on non-integer text.
                int pageSize = 0; int pageNo = 0;
                // Each optional filter below uses the same test: the property must exist and its
                // text must be non-empty, otherwise the filter is not added.
                if (JObjectdata.Property("pageSize") != null && JObjectdata["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(JObjectdata["pageSize"]);
                }
                if (JObjectdata.Property("pageNo") != null && JObjectdata["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(JObjectdata["pageNo"]);
                }
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                // The inner query is wrapped twice so that rownum (aliased YM) is numbered after
                // the ORDER BY has run; numbering in the same SELECT as the ORDER BY would number
                // rows before sorting.
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                sql = sql +  " select L.JLBH,SUM(M.XSJE) XSJE,L.STATUS,FD.FDMC,TO_CHAR(L.KSRQ,'yyyy-mm-dd') KSRQ,TO_CHAR(L.JSRQ,'yyyy-mm-dd') JSRQ,L.DJSJ" +
                                " from WY_XSJL L,WY_XSJLCM M, SPXX X, FDDEF FD WHERE L.JLBH=M.JLBH AND M.SP_ID=X.SP_ID AND L.FDBH=FD.FDBH";
                if (JObjectdata.Property("FDBH") != null && JObjectdata["FDBH"].ToString() != "")
                {
                    // FDBH may hold several values, for example "3,5", which become IN (3,5).
                    sql = sql + " AND L.FDBH IN (" + NumberList(JObjectdata["FDBH"]) + ")";
                }
                if (JObjectdata.Property("DJR") != null && JObjectdata["DJR"].ToString() != "")
                {
                    sql = sql + " AND L.DJR =" + Number(JObjectdata["DJR"]);
                }
                if (JObjectdata.Property("JLBH") != null && JObjectdata["JLBH"].ToString() != "")
                {
                    sql = sql + " AND L.JLBH =" + Number(JObjectdata["JLBH"]);
                }
                if (JObjectdata.Property("SPCODE") != null && JObjectdata["SPCODE"].ToString() != "")
                {
                    sql = sql + " AND X.SPCODE ='" + MdtSqlText.Escape(JObjectdata["SPCODE"])+"'";
                }
                if (JObjectdata.Property("SPMC") != null && JObjectdata["SPMC"].ToString() != "")
                {
                    // SPMC is matched as a substring on the product name; quotes are doubled but %
                    // and _ in the input still act as wildcards.
                    sql = sql + " AND X.NAME LIKE '%" + MdtSqlText.Escape(JObjectdata["SPMC"]) + "%'";
                }
                if (JObjectdata.Property("KSRQ") != null && JObjectdata["KSRQ"].ToString() != "")
                {
                    sql = sql + " AND L.KSRQ = '" + MdtSqlText.Escape(JObjectdata["KSRQ"]) + "'";
                }
                if (JObjectdata.Property("JSRQ") != null && JObjectdata["JSRQ"].ToString() != "")
                {
                    sql = sql + " AND L.JSRQ = '" + MdtSqlText.Escape(JObjectdata["JSRQ"]) + "'";
                }
                if (JObjectdata.Property("STATUS") != null && JObjectdata["STATUS"].ToString() != "")
                {
                    sql = sql + " AND L.STATUS = " + Number(JObjectdata["STATUS"]);
                }
                if (JObjectdata.Property("JYRQ") != null && JObjectdata["JYRQ"].ToString() != "")
                {
                    // JYRQ selects records whose KSRQ..JSRQ range includes that day, inclusive at
                    // both ends, using the yyyy-mm-dd format.
                    sql = sql +" AND L.KSRQ <=to_date('" + MdtSqlText.Escape(JObjectdata["JYRQ"]) + "','yyyy-mm-dd ') AND L.JSRQ >=to_date('" + MdtSqlText.Escape(JObjectdata["JYRQ"]) + "','yyyy-mm-dd ') ";

                }
                // Grouping by every non-aggregated column gives one row per record, with XSJE
                // summed over its WY_XSJLCM lines that passed the product filters.
                sql = sql + " group by L.JLBH,L.STATUS,FD.FDMC,L.KSRQ,L.JSRQ,L.DJSJ" ;
                sql = sql + " order by L.DJSJ desc";
                if (pageSize != 0 && pageNo != 0)
                {
                    // Example: pageSize 10 and pageNo 3 give YM BETWEEN 21 AND 30, the third block
                    // of ten rows in descending DJSJ order.
                    sql = sql + ") Z) WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }
                else
                {
                    // Without paging the same wrapper is closed, so every matching row is
                    // returned.
                    sql = sql + ") Z)";
                }

                DataTable dt = MDTCommonFun.Table(SQLdb, sql, OP_METHOD);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        XSJLList XSJL = new XSJLList();
                        XSJL.JLBH = dr["JLBH"];
                        XSJL.XSJE = dr["XSJE"];
                        XSJL.STATUS = dr["STATUS"];
                        XSJL.FDMC = dr["FDMC"];
                        XSJL.KSRQ = dr["KSRQ"];
                        XSJL.JSRQ = dr["JSRQ"];
                        XSJL.DJSJ = dr["DJSJ"];
                        Information.Add(XSJL);
                    }
                }


                log.Debug(OP_METHOD + "成功---");
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",//成功
                    Data = Information
                };
                return bravaliaResult;
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion

    #region 查询是否存在该扫描商品接口
    /// <summary>
    /// Looks up products by code or barcode together with their contract, supplier and shop,
    /// optionally limited by supplier and FDBH.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.SPEXIST")]
    public class GetSPEXISTRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SPEXIST";//详细设计里面的opType

        private static string Number(object value)
        {
            string text = value == null ? string.Empty : value.ToString().Trim();
            if (!decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal number))
            {
                throw new FormatException("数值参数格式不正确");
            }
            return text;
        }

        #region 临时类
        /// <summary>
        /// Row holder for one product match; SHOPDM receives the combined "(code)name" text built
        /// in the query, while SHOPMC keeps the plain shop name.
        /// </summary>
        class SPXX
        {
            public object SP_ID
            {
                get;
                set;
            }
            public object SPCODE
            {
                get;
                set;
            }
            public object NAME
            {
                get;
                set;
            }

            public object HTH
            {
                get;
                set;
            }

            public object CODE
            {
                get;
                set;
            }

            public object ZHNAME
            {
                get;
                set;
            }


            public object SHOPDM
            {
                get;
                set;
            }
            public object SHOPMC
            {
                get;
                set;
            }

        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;

        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string slog = string.Empty;
                List<SPXX> Information = new List<SPXX>();

                JObject JObjectdata = JObject.Parse(data.ToString());
                string sql = "";
                string SQLdb = "";
                SQLdb = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mf = new MDTCommonFun();
                // The SHOPDM column is rebuilt as the shop code in parentheses followed by the
                // name, for example code A1 and name North give "(A1)North".
                sql = "select " +
                                "X.SP_ID," +
                                "X.SPCODE," +
                                "X.NAME," +
                                "H.HTH," +
                                "W.CODE," +
                                "W.NAME ZHNAME," +
                                "'('||D.SHOPDM||')'||D.SHOPMC SHOPDM," +
                                "D.SHOPMC ";
                // SPXX.NAME and WLDW.NAME share a column name, which is why the supplier name is
                // aliased to ZHNAME above.
                sql = sql + " from SPXX X,HT H,WLDW W,WY_SPXX P,WY_SHOPDEF D ";
                // Inner joins: a product appears only when it has a WY_SPXX link whose contract,
                // supplier and shop all exist; one product linked to several shops yields one row
                // per shop.
                sql = sql + " where P.HTH=H.HTH and H.GHDWDM=W.CODE and X.SP_ID=P.SP_ID and P.SHOPID=D.SHOPID ";
                if (JObjectdata.Property("GYS") != null && JObjectdata["GYS"].ToString() != "")
                {
                    // GYS must be numeric; the correlated subquery keeps only shops that appear in
                    // WY_SHOPITEM for a contract of that supplier and that are listed for it in
                    // RYXX_WLDW.
                    sql = sql + " AND D.SHOPID IN (SELECT SHOPID FROM RYXX_WLDW R,WY_SHOPITEM I WHERE R.WLDW=" + Number(JObjectdata["GYS"]) + " AND R.WLDW=H.GHDWDM AND H.HTH=I.HTH AND I.SHOPID=D.SHOPID)  ";
                }
                if (JObjectdata.Property("FDBH") != null && JObjectdata["FDBH"].ToString() != "")
                {
                    sql = sql +" and X.FDBH=" + Number(JObjectdata["FDBH"]);
                }
                if (JObjectdata.Property("SPCODE") != null && JObjectdata["SPCODE"].ToString() != "")
                {
                    // The scanned SPCODE text matches either the product code or the barcode, so
                    // one input can find a product by either.
                    sql = sql + " and (X.SPCODE ='" + MdtSqlText.Escape(JObjectdata["SPCODE"]) + "' or X.BARCODE ='" + MdtSqlText.Escape(JObjectdata["SPCODE"]) + "' )";
                }

                DataTable dt = MDTCommonFun.Table(SQLdb, sql, OP_METHOD);
                // With no filter supplied the query returns every joined row; an empty result is
                // still reported as OK with an empty list.
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach(DataRow dr in dt.Rows)
                    {
                        SPXX SPXX = new SPXX();
                        SPXX.SP_ID = dr["SP_ID"];
                        SPXX.SPCODE = dr["SPCODE"];
                        SPXX.NAME = dr["NAME"];
                        SPXX.HTH = dr["HTH"];
                        SPXX.CODE = dr["CODE"];
                        SPXX.ZHNAME = dr["ZHNAME"];
                        SPXX.SHOPDM = dr["SHOPDM"];
                        SPXX.SHOPMC = dr["SHOPMC"];
                        Information.Add(SPXX);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",//成功
                    Data = Information
                };
                return bravaliaResult;
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                //返回接口调用结果
                BravaliaInterfaceResult bravaliaResult = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.TRANSACTION_FAIL,
                    RetMsg = "调用失败" + ex.Message
                };
                return bravaliaResult;
            }
        }
    }
    #endregion
}
