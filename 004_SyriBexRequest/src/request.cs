/*
 * Serves three query operations, each a class tagged with its operation code, that parse a JSON
 * request from the data field, choose a database connection, run a query and return a
 * BravaliaInterfaceResult whose Data is a list of small result objects. The contract query joins
 * two tables through a SqlSugar client. The product and order queries build Oracle SQL text from
 * optional request properties, pass list, text and number values through SqlValue helpers, and
 * page rows with a numbered outer select. The order query then folds its line rows into one object
 * per order with nested goods lines. Any exception inside Execute is logged and turned into a FAIL
 * result with no Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using SyriBex.Request;
using static SyriBex.Request.Model;

namespace SyriBex.Request
{
    internal static partial class SqlValue
    {
        /// <summary>
        /// Returns the text form of value unchanged when ListPattern.IsMatch accepts it, and throws
        /// ArgumentException otherwise. Callers put the result directly inside an SQL IN (...)
        /// clause, so a rejected value ends the surrounding Execute in its catch with a FAIL
        /// result. A null value fails earlier, because ToString on null throws
        /// NullReferenceException.
        /// </summary>
        public static string List(object value)
        {
            string text = value.ToString();
            if (!ListPattern.IsMatch(text))
                throw new ArgumentException("invalid list value");
            return text;
        }
    }

    /// <summary>
    /// Returns the HTH values of RYXX_HT rows joined to RYXX on PERSON_ID, optionally narrowed to
    /// one RYDM. Only contractId is filled in each result; supplierCode and supplierName stay null.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.HTLIST.QUERY")]
    public class SAASHTLISTQueryRequest : MDTRequest
    {
        /// <summary>
        /// Equals the OpType in the attribute above. GetApiName returns it, every log line starts
        /// with it, and it is passed on to MDT.Sugar.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.HTLIST.QUERY";
        /// <summary>
        /// Raw request body. Execute calls ToString on it and parses the text as a JSON object, so
        /// a null or non-object value throws and the call returns FAIL.
        /// </summary>
        public object data;

        /// <summary>
        /// Shape of each returned item. The properties are typed object, so DataRow values pass
        /// through unchanged, including DBNull.Value for database nulls.
        /// </summary>
        class results
        {
            public object contractId { get; set; }
            public object supplierCode { get; set; }
            public object supplierName { get; set; }
        }

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string contractId = string.Empty;
                List<results> list = new List<results> { };
                JObject objJSON = JObject.Parse(data.ToString());
                string DB = "";
                // When the dbtype setting is "0", the connection comes from the request:
                // DesDecrypt is applied to DB_ADDR with SHDM. Any other setting uses the single
                // configured db. In the first mode a missing DB_ADDR or SHDM makes the indexer
                // return null, the ToString call throws, and the call returns FAIL.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    DB = MDTCommonFun.DesDecrypt(objJSON["DB_ADDR"].ToString(), objJSON["SHDM"].ToString());
                else
                    DB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun MDT = new MDTCommonFun();     
                // Opens a SqlSugar client of Oracle type on the chosen connection. m_AuthId must
                // be present in the request, or ToString on the missing token throws.
                var db = MDT.Sugar(OP_METHOD, objJSON["m_AuthId"].ToString(), DB,SqlSugar.DbType.Oracle); 
                var personn = string.Empty;
                DataTable dt = null;

                // person is read only when the property exists and its text is non-empty. The
                // WhereIF below repeats the same test, so both conditions must be changed
                // together.
                if (objJSON.Property("person") != null && objJSON["person"].ToString() != "")
                {
                    personn = objJSON["person"].ToString();
                }
                // Inner join on PERSON_ID. WhereIF adds RYXX.RYDM == personn only when its first
                // argument is true, so with no person every joined row's HTH is returned,
                // duplicates included. The lambda captures personn, which is set before
                // ToDataTable runs the query.
                dt = db.Queryable<RYXX_HTModel, RYXXModel>((RYXX_HT, RYXX) => RYXX_HT.PERSON_ID == RYXX.PERSON_ID).WhereIF(objJSON.Property("person") != null && objJSON["person"].ToString() != "", (RYXX_HT, RYXX) => RYXX.RYDM == personn)
                    .Select((RYXX_HT, RYXX) => new
                    {
                        HTH = RYXX_HT.HTH
                    })
                    .ToDataTable();

                // Each row becomes one result holding only contractId. An empty table still gives
                // SUCCESS with an empty list.
                foreach (DataRow dr in dt.Rows)
                {
                    results pb = new results();

                    pb.contractId = dr["HTH"];
                    list.Add(pb);
                }

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.SUCCESS,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. The caller gets a generic FAIL and no
                // Data.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.FAIL,
                    RetMsg = "调用失败"
                };
            }
        }
    }

    /// <summary>
    /// Lists SPXX goods rows joined with their department, category, brand, store and SPXX_MC price
    /// rows. Optional request properties filter and sort the rows, paging is applied when
    /// requested, and each joined row becomes one result.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCTLIST.QUERY.CW")]
    public class SAASPRODUCTLISTCWQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCTLIST.QUERY.CW";
        public object data;

        /// <summary>
        /// One item per query row. Property names are the keys the caller receives, and each
        /// property holds a raw column value.
        /// </summary>
        class results
        {
            public object deptId { get; set; }
            public object StoreID { get; set; }
            public object StoreName { get; set; }
            public object spuId { get; set; }
            public object spuName { get; set; }
            public object spuCode { get; set; }
            public object barcode { get; set; }
            public object categoryCode { get; set; }
            public object categoryName { get; set; }
            public object brandId { get; set; }
            public object brandName { get; set; }
            public object unitName { get; set; }
            public object madeIn { get; set; }
            public object isOnSale { get; set; }
            public object description { get; set; }
            public object mainPicUrl { get; set; }
            public object imgUrlList { get; set; }
            public object imgId { get; set; }
            public object price { get; set; }
            public object deliveryType { get; set; }
            public object saleStock { get; set; }
            public object SPGG { get; set; }
            public object SPHH { get; set; }
            public object TotalXSSL { get; set; }
            public object goodsType { get; set; }
        }

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string deptCode = string.Empty;
            List<results> list = new List<results> { };
            try
            {
                JObject objJSON = JObject.Parse(data.ToString());
                // Paging applies only when pageSize and pageNo are both present, non-empty and
                // nonzero. Convert.ToInt32 throws on non-numeric text, which gives FAIL.
                int pageSize = 0;
                int pageNo = 0;
                if (objJSON.Property("pageSize") != null && objJSON["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(objJSON["pageSize"]);
                }
                if (objJSON.Property("pageNo") != null && objJSON["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(objJSON["pageNo"]);
                }
                // Connection choice works as in the contract query: request-supplied and decrypted
                // when dbtype is "0", configured otherwise.
                string DB = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    DB = MDTCommonFun.DesDecrypt(objJSON["DB_ADDR"].ToString(), objJSON["SHDM"].ToString());
                else
                    DB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // Outer wrapper. rownum is assigned as rows leave the ordered subquery A, so YM
                // follows whichever ORDER BY is appended below. Its open parenthesis is closed
                // when paging is added.
                string sql1 = " select * FROM (select rownum YM, A.* FROM ";
                // Inner query that joins seven tables with equality conditions in the WHERE
                // clause. FDMC is the store name and the department name joined by a hyphen.
                // isOnSale, deliveryType and saleStock are the constants 1, 0 and 100. URL is a
                // constant of spaces, so as the query stands every row takes the image fallback
                // below. The opening parenthesis is closed by the ") A" appended after sorting.
                string sqlo = " (select F.FDMC||'-'||B.DEPT_NAME FDMC,F.FDBH,G.DEPTID deptId, X.SP_ID spuId,X.NAME spuName,X.SPCODE spuCode,X.BARCODE barcode,X.SPFL categoryCode,L.NAME categoryName,S.SBID brandId,S.NAME brandName,X.UNIT unitName,X.SPTYPE goodsType,1  isOnSale,X.BZ description,M.LSDJ,0 deliveryType,100 saleStock,X.SPGG SPGG,"
                                + " G.XSSL TotalXSSL,X.HH SPHH,'  '  AS URL "
                                + " from SPXX X,GTSP G,BM B,SPFL L,SPSB S,FDDEF F,SPXX_MC M "
                                 + " where X.SP_ID=G.SP_ID and G.DEPTID = B.DEPTID and X.SPFL = L.SPFL and X.SB = S.SBID AND B.FDBH=F.FDBH AND B.FDBH=M.MCID AND X.SP_ID=M.SP_ID ";

                string[] strArray = null;
                string strs = "";
                // A comma-separated deptCode becomes OR-ed prefix matches on B.BMDM. Each piece
                // adds "B.BMDM like '<piece>%' or ", and Substring drops the final three
                // characters "or ". So pieces a and b, as returned by SqlValue.Text, give (B.BMDM
                // like 'a%' or B.BMDM like 'b%' ).
                if (objJSON.Property("deptCode") != null && objJSON["deptCode"].ToString() != "")
                {
                    strs = "";
                    strArray = objJSON["deptCode"].ToString().Split(",");
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        strs += "B.BMDM like '" + SqlValue.Text(strArray[j]) + "%' or ";
                    }

                    sqlo += " and (" + strs.Substring(0, strs.Length - 3) + ")";
                }
                // Same OR-of-prefixes pattern as deptCode, applied to the category column X.SPFL.
                if (objJSON.Property("categoryCode") != null && objJSON["categoryCode"].ToString() != "")
                {
                    strs = "";
                    strArray = objJSON["categoryCode"].ToString().Split(",");
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        strs += "X.SPFL like '" + SqlValue.Text(strArray[j]) + "%' or ";
                    }

                    sqlo += " and (" + strs.Substring(0, strs.Length - 3) + ")";
                }
                // brandId, HTH and StoreID are each passed whole to SqlValue.List and placed
                // inside IN (...). Text that the list check rejects throws, and the call returns
                // FAIL.
                if (objJSON.Property("brandId") != null && objJSON["brandId"].ToString() != "")
                {
                    sqlo = sqlo + " and X.SB in (" + SqlValue.List(objJSON["brandId"]) + ")";
                }
                if (objJSON.Property("HTH") != null && objJSON["HTH"].ToString() != "")
                {
                    sqlo = sqlo + " and M.HTH in (" + SqlValue.List(objJSON["HTH"]) + ")";
                }
                // spuSpid, FromPrice and toPrice go through SqlValue.Number and are appended
                // without quotes.
                if (objJSON.Property("spuSpid") != null && objJSON["spuSpid"].ToString() != "")
                {
                    sqlo = sqlo + " and X.SP_ID = " + SqlValue.Number(objJSON["spuSpid"]);
                }
                // spuCode is matched against barcodes, not X.SPCODE. A row passes when any
                // SPBARCODE row with the same SP_ID contains one of the comma-separated pieces
                // anywhere in its text. The OR list is built with the same trailing "or " trim.
                if (objJSON.Property("spuCode") != null && objJSON["spuCode"].ToString() != "")
                {
                    strArray = objJSON["spuCode"].ToString().Split(",");
                    strs = "";
                    for (int j = 0; j < strArray.Length; j++)
                    {
                        strs += "BARCODE like '%" + SqlValue.Text(strArray[j]) + "%' or ";
                    }

                    sqlo += " and exists (select 1 from SPBARCODE where SP_ID=X.SP_ID and (" + strs.Substring(0, strs.Length - 3) + "))";
                }
                // Price bounds are inclusive and apply to M.LSDJ, the column returned as price.
                // Either bound may be given without the other.
                if (objJSON.Property("FromPrice") != null && objJSON["FromPrice"].ToString() != "")
                {
                    sqlo = sqlo + " and M.LSDJ >=" + SqlValue.Number(objJSON["FromPrice"]);
                }
                if (objJSON.Property("toPrice") != null && objJSON["toPrice"].ToString() != "")
                {
                    sqlo = sqlo + " and M.LSDJ <=" + SqlValue.Number(objJSON["toPrice"]);
                }
                // spuName, SPHH and SPGG are substring matches, wrapped in % on both sides.
                if (objJSON.Property("spuName") != null && objJSON["spuName"].ToString() != "")
                {
                    sqlo = sqlo + " and X.NAME LIKE '%" + SqlValue.Text(objJSON["spuName"]) + "%'";
                }
                if (objJSON.Property("SPHH") != null && objJSON["SPHH"].ToString() != "")
                {
                    sqlo = sqlo + " and X.HH LIKE '%" + SqlValue.Text(objJSON["SPHH"]) + "%'";
                }
                if (objJSON.Property("SPGG") != null && objJSON["SPGG"].ToString() != "")
                {
                    sqlo = sqlo + " and X.SPGG LIKE '%" + SqlValue.Text(objJSON["SPGG"]) + "%'";
                }
                if (objJSON.Property("StoreID") != null && objJSON["StoreID"].ToString() != "")
                {
                    sqlo = sqlo + " and F.FDBH IN( " + SqlValue.List(objJSON["StoreID"]) + ")";
                }
                // sortKeyword "1" sorts by M.LSDJ, and any other non-empty value sorts by G.XSSL.
                // sortType "1" appends asc, any other non-empty value appends desc, and an absent
                // sortType leaves the default ascending order. With no sortKeyword, rows are
                // ordered by X.SP_ID, so paging follows that column.
                if (objJSON.Property("sortKeyword") != null && objJSON["sortKeyword"].ToString() != "")
                {
                    if (objJSON["sortKeyword"].ToString() == "1")
                        sqlo += " ORDER BY M.LSDJ ";
                    else
                        sqlo += " ORDER BY G.XSSL ";
                    if (objJSON.Property("sortType") != null && objJSON["sortType"].ToString() != "")
                    {
                        if (objJSON["sortType"].ToString() == "1")
                            sqlo += " asc ";
                        else
                            sqlo += " desc ";
                    }
                }
                else
                    sqlo += " ORDER BY X.SP_ID ";
                sqlo = sqlo + ") A";

                // Keeps rows with YM from pageSize*(pageNo-1)+1 to pageSize*pageNo. For example,
                // pageSize 20 and pageNo 3 keep rows 41 to 60. Without paging the wrapper is
                // simply closed and every row is returned, still numbered.
                if (pageSize != 0 && pageNo != 0)
                {
                    sql1 += sqlo + ") WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }
                else {
                    sql1 += sqlo + ")";
                }


                // The assembled SQL, the connection text and the operation code are handed to
                // MDTCommonFun.Table, and the DataTable it returns is mapped below.
                DataTable dt = MDTCommonFun.Table(DB, sql1, OP_METHOD);

                // Oracle returns unquoted aliases such as deptId in upper case. The mixed-case
                // lookups still resolve, because DataTable column lookup falls back to a
                // case-insensitive match. LSDJ has no alias and keeps its column name.
                foreach (DataRow dr in dt.Rows)
                {
                    results pb = new results();
                    //限制参数返回数据
                    pb.deptId = dr["deptId"];
                    pb.StoreID = dr["FDBH"];
                    pb.StoreName = dr["FDMC"];
                    pb.spuId = dr["spuId"];
                    pb.spuName = dr["spuName"];
                    pb.spuCode = dr["spuCode"];
                    pb.barcode = dr["barcode"];
                    pb.categoryCode = dr["categoryCode"];
                    pb.categoryName = dr["categoryName"];
                    pb.brandId = dr["brandId"];
                    pb.brandName = dr["brandName"];
                    pb.unitName = dr["unitName"];
                    pb.isOnSale = dr["isOnSale"];
                    pb.description = dr["description"];
                    // The fallback image is used when the Url column's text is empty or blank.
                    // The fallback is the configured url setting followed by "0.png".
                    if (dr["Url"].ToString().Trim() != "")
                        pb.imgUrlList = dr["Url"];
                    else
                        pb.imgUrlList = ConfigHelper.GetAppSetting("MDTWebApiConfig", "url") + "0.png";
                    // price comes from M.LSDJ, the same column used by the price filters and by
                    // sortKeyword "1".
                    pb.price = dr["LSDJ"];
                    pb.deliveryType = dr["deliveryType"];
                    pb.saleStock = dr["saleStock"];
                    pb.SPGG = dr["SPGG"];
                    pb.SPHH = dr["SPHH"];
                    pb.TotalXSSL = dr["TotalXSSL"];
                    pb.goodsType = dr["goodsType"];
                    list.Add(pb);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.SUCCESS,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                // Catches failures from JSON parsing, SqlValue checks, paging conversions and the
                // query alike.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.FAIL,
                    RetMsg = "调用失败"
                };
            }
        }
    }

    /// <summary>
    /// Lists orders keyed by the pair SKTNO and JLBH, read from two parallel table families, XSJL
    /// and SKTXSJL. Both families are filtered the same way, paging counts whole orders, and each
    /// order is returned with its goods lines.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDER.LIST.CW")]
    public class SAASORDERCWListRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.ORDER.LIST.CW";
        public object data;

        /// <summary>
        /// One order. Its header fields are copied from the order's line rows, and goodsList holds
        /// one entry per line. Execute replaces the initialised list with the lines it collects.
        /// </summary>
        class results
        {
            public object orderNum { get; set; }
            public object sktno { get; set; }
            public object orderOriginalNum { get; set; }
            public object deliveryType { get; set; }
            public object orderTime { get; set; }
            public object orderType { get; set; }
            public object paymentTime { get; set; }
            public object totalAmount { get; set; }
            public object totalCount { get; set; }
            public object status { get; set; }
            public List<goodsList> goodsList = new List<goodsList> { };
        }

        /// <summary>
        /// One line of an order, taken from an XSJLC or SKTXSJLC row and its SPXX goods row.
        /// </summary>
        class goodsList
        {
            public object goodsId { get; set; }
            public object goodsCode { get; set; }
            public object goodsName { get; set; }
            public object imgUrl { get; set; }
            public object saleAmount { get; set; }
            public object price { get; set; }
            public object count { get; set; }
        }

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string supplierCode = string.Empty;
                List<results> list = new List<results> { };
                JObject objJSON = JObject.Parse(data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                if (objJSON.Property("pageSize") != null && objJSON["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(objJSON["pageSize"]);
                }
                if (objJSON.Property("pageNo") != null && objJSON["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(objJSON["pageNo"]);
                }
                // Connection choice works as in the other two queries.
                string DB = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    DB = MDTCommonFun.DesDecrypt(objJSON["DB_ADDR"].ToString(), objJSON["SHDM"].ToString());
                else
                    DB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // This first branch opens two parentheses: one for the outer numbering select and
                // one for its own subquery. The closing text added after the filters relies on this
                // count.
                string sql = " select * FROM (select dense_rank() over (order by Z.orderNum, Z.SKTNO, Z.JLBH) YM, Z.* FROM (("
                            + "  select L.JLBH orderNum,L.JLBH_OLD orderOriginalNum, B.DELIVERYTYPE deliveryType, L.JYSJ orderTime,  "
                            + "   decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime,  L.XSJE totalAmount, 0 totalCount,  C.B2C_STATUS status,"
                            + "  X.SP_ID goodsId, X.SPCODE goodsCode, X.NAME goodsName, C.XSSL count, C.LSDJ price, C.XSJE saleAmount,' ' imgUrl,L.SKTNO,L.JLBH "
                            + "   from "
                            + "  XSJL L,"
                            + "  XSJL_DELIVERY B,"
                            + "  XSJLC C,"
                             + "  SPXX X,"
                             + " B2C_MDDY Y,"
                             + " XSJLT T"
                             + "  where "
                             + "     B.SKTNO = L.SKTNO and "
                             + "  B.JLBH = L.JLBH and "
                             + "  C.SKTNO = L.SKTNO and "
                             + "   C.JLBH = L.JLBH and "
                             + "    C.SP_ID = X.SP_ID AND "
                             + "    L.SKTNO = T.SKTNO AND "
                             + "    L.JLBH = T.JLBH and "
                             + "    L.SKTNO=Y.SKTNO ";

                // Second branch of the union, with the same column list and join shape over the
                // SKTXSJL tables. UNION ALL pairs columns by position, so a column added to one
                // branch must be added to the other in the same place.
                string sql2 = " (select L.JLBH orderNum,L.JLBH_OLD orderOriginalNum, "
                               + " B.DELIVERYTYPE deliveryType, "
                               + " L.JYSJ orderTime, "
                               + " decode(sign(L.XSJE), 1, 0, 1) orderType, "
                               + " L.JYSJ paymentTime, "
                               + " L.XSJE totalAmount, "
                               + " 0 totalCount, "
                               + " C.B2C_STATUS status, "
                               + " X.SP_ID goodsId, "
                               + " X.SPCODE goodsCode, "
                               + " X.NAME goodsName, "
                               + " C.XSSL count, "
                               + " C.LSDJ price, "
                               + " C.XSJE saleAmount,"
                               + " '   ' imgUrl,L.SKTNO,L.JLBH "
                               + "  from  SKTXSJL L, "
                               + "  SKTXSJL_DELIVERY B,"
                               + "    SKTXSJLC C, "
                               + "    SPXX X,"
                               + "    B2C_MDDY Y,"
                               + "    SKTXSJLT T"
                               + "   where "
                               + "    B.SKTNO = L.SKTNO and "
                               + "   B.JLBH = L.JLBH and "
                               + "  C.SKTNO = L.SKTNO and "
                               + " C.JLBH = L.JLBH and "
                               + "    C.SP_ID = X.SP_ID and "
                               + "   L.SKTNO = Y.SKTNO AND"
                               + "    L.SKTNO = T.SKTNO AND "
                               + "    L.JLBH = T.JLBH ";

                // Each filter below appends the same text to both branches, so both halves of the
                // union are filtered alike. A filter added to only one branch would let the other
                // half return unfiltered rows.
                if (objJSON.Property("orderNum") != null && objJSON["orderNum"].ToString() != "")
                {
                    sql += " and L.JLBH = " + SqlValue.Number(objJSON["orderNum"]);
                    sql2 += " and L.JLBH = " + SqlValue.Number(objJSON["orderNum"]);
                }
                if (objJSON.Property("sktno") != null && objJSON["sktno"].ToString() != "")
                {
                    sql += " and L.SKTNO = '" + SqlValue.Text(objJSON["sktno"]) + "'";
                    sql2 += " and L.SKTNO = '" + SqlValue.Text(objJSON["sktno"]) + "'";
                }
                if (objJSON.Property("status") != null && objJSON["status"].ToString() != "")
                {
                    sql += " and C.B2C_STATUS = " + SqlValue.Number(objJSON["status"]);
                    sql2 += " and C.B2C_STATUS = " + SqlValue.Number(objJSON["status"]);
                }
                // orderType and this filter both use decode(sign(L.XSJE),1,0,1). A positive amount
                // gives 0, and zero or a negative amount gives 1, so tradeType 1 matches an XSJE
                // of -12.5.
                if (objJSON.Property("tradeType") != null && objJSON["tradeType"].ToString() != "")
                {
                    sql += " and decode(sign(L.XSJE),1,0,1)=" + SqlValue.Number(objJSON["tradeType"]);
                    sql2 += " and decode(sign(L.XSJE),1,0,1)=" + SqlValue.Number(objJSON["tradeType"]);
                }
                // The store filter applies only when isStore is present, store is non-empty, and
                // isStore converts to 1. Any other number leaves stores unfiltered, and
                // non-numeric isStore throws into FAIL. Y.MDID comes from B2C_MDDY, which is
                // joined on SKTNO.
                if (objJSON.Property("isStore") != null && objJSON["isStore"].ToString() != "" && objJSON.Property("store") != null && objJSON["store"].ToString() != "")
                {
                    if (Convert.ToInt32(objJSON["isStore"]) == 1)
                    {
                        sql += " and Y.MDID in (" + SqlValue.List(objJSON["store"]) + ")";
                        sql2 += " and Y.MDID in (" + SqlValue.List(objJSON["store"]) + ")";
                    }
                }
                // Same gate for departments, but it tests the line column C.DEPTID. Only the
                // matching lines of an order are returned, not the whole order.
                if (objJSON.Property("isDept") != null && objJSON["isDept"].ToString() != "" && objJSON.Property("dept") != null && objJSON["dept"].ToString() != "")
                {
                    if (Convert.ToInt32(objJSON["isDept"]) == 1)
                    {
                        sql += " and C.DEPTID in (" + SqlValue.List(objJSON["dept"]) + ")";
                        sql2 += " and C.DEPTID in (" + SqlValue.List(objJSON["dept"]) + ")";
                    }
                }
                // Oracle parses the time with the mask yyyy-mm-dd hh24:mi:ss, and text in another
                // layout makes TO_DATE raise an error that ends in FAIL. Both time bounds are
                // inclusive.
                if (objJSON.Property("startTime") != null && objJSON["startTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ>= TO_DATE('" + SqlValue.Text(objJSON["startTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                    sql2 = sql2 + " and L.JYSJ>= TO_DATE('" + SqlValue.Text(objJSON["startTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }
                if (objJSON.Property("endTime") != null && objJSON["endTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ<= TO_DATE('" + SqlValue.Text(objJSON["endTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                    sql2 = sql2 + " and L.JYSJ<= TO_DATE('" + SqlValue.Text(objJSON["endTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }
                if (objJSON.Property("mPhone") != null && objJSON["mPhone"].ToString() != "")
                {
                    sql += " and B.Recvphone ='" + SqlValue.Text(objJSON["mPhone"]) + "'";
                    sql2 += " and B.Recvphone ='" + SqlValue.Text(objJSON["mPhone"]) + "'";
                }
                if (objJSON.Property("delivery") != null && objJSON["delivery"].ToString() != "")
                {
                    sql += " and B.Deliverytype =" + SqlValue.Number(objJSON["delivery"]);
                    sql2 += " and B.Deliverytype =" + SqlValue.Number(objJSON["delivery"]);
                }

                // These bounds test the line amount C.XSJE, not the order amount L.XSJE, so an
                // order can come back with only some of its lines.
                if (objJSON.Property("priceFrom") != null && objJSON["priceFrom"].ToString() != "")
                {
                    sql = sql + " and C.XSJE >=" + SqlValue.Number(objJSON["priceFrom"]);
                    sql2 = sql2 + " and C.XSJE >=" + SqlValue.Number(objJSON["priceFrom"]);
                }
                if (objJSON.Property("priceTo") != null && objJSON["priceTo"].ToString() != "")
                {
                    sql = sql + " and C.XSJE <=" + SqlValue.Number(objJSON["priceTo"]);
                    sql2 = sql2 + " and C.XSJE <=" + SqlValue.Number(objJSON["priceTo"]);
                }
                if (objJSON.Property("skuCode") != null && objJSON["skuCode"].ToString() != "")
                {
                    sql = sql + " and X.SPCODE='" + SqlValue.Text(objJSON["skuCode"]) + "'";
                    sql2 = sql2 + " and X.SPCODE='" + SqlValue.Text(objJSON["skuCode"]) + "'";
                }
                if (objJSON.Property("skuName") != null && objJSON["skuName"].ToString() != "")
                {
                    sql = sql + " and X.NAME like '%" + SqlValue.Text(objJSON["skuName"]) + "%'";
                    sql2 = sql2 + " and X.NAME like '%" + SqlValue.Text(objJSON["skuName"]) + "%'";
                }
                if (objJSON.Property("spuNo") != null && objJSON["spuNo"].ToString() != "")
                {
                    sql = sql + " and X.HH like '%" + SqlValue.Text(objJSON["spuNo"]) + "%'";
                    sql2 = sql2 + " and X.HH like '%" + SqlValue.Text(objJSON["spuNo"]) + "%'";
                }
                // Keeps lines whose goods SPXX_MC links, for the order's store Y.MDID, to one of
                // the listed HTH values. The contract query returns these HTH values as
                // contractId.
                if (objJSON.Property("contractId") != null && objJSON["contractId"].ToString() != "")
                {
                    sql = sql + " and exists (SELECT 1 FROM SPXX_MC M WHERE M.SP_ID=X.SP_ID AND M.MCID=Y.MDID AND M.HTH IN (" + SqlValue.List(objJSON["contractId"]) + "))";
                    sql2 = sql2 + " and exists (SELECT 1 FROM SPXX_MC M WHERE M.SP_ID=X.SP_ID AND M.MCID=Y.MDID AND M.HTH IN (" + SqlValue.List(objJSON["contractId"]) + "))";
                }
                // UNION ALL keeps every line, even two equal lines of one order. The combined
                // result is ordered by orderNum before the rows are numbered.
                sql += ") UNION ALL ";
                // Closes the second branch, then the parenthesis around the sorted union aliased
                // Z, then the dense_rank select, so a WHERE appended next filters on YM.
                // dense_rank gives tied keys the same number and leaves no gaps: keys
                // (5,A,5),(5,A,5),(5,B,5),(6,A,6) get YM 1,1,2,3. A page can therefore hold more
                // rows than pageSize.
                sql += sql2 + ") ORDER BY orderNum) Z) ";
                // YM numbers orders, not line rows, so one order's lines stay on one page. For
                // example, pageSize 10 and pageNo 2 give orders 11 to 20.
                if (pageSize != 0 && pageNo != 0)
                {
                    sql += " WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }

                // The combined table has one row per order line from either branch.
                DataTable dt = MDTCommonFun.Table(DB, sql, OP_METHOD);


                // ToTable with true keeps one row per distinct SKTNO and JLBH pair, and each pair
                // becomes one result. If both branches hold the same pair, their lines merge into
                // one order.
                DataTable SNO = dt.DefaultView.ToTable(true, new string[] { "SKTNO", "JLBH" });
                foreach (DataRow dr in SNO.Rows)
                {
                    results pb = new results();
                    object orderNum = null;
                    object sktno = null;
                    object orderOriginalNum = null;
                    object deliveryType = null;
                    object orderTime = null;
                    object orderType = null;
                    object paymentTime = null;
                    object totalAmount = null;
                    object totalCount = null;
                    object status = null;
                    List<goodsList> ddList = new List<goodsList> { };
                    // For each pair every row of dt is scanned, so the work grows with orders
                    // times lines. Keys are compared as text, so a numeric value and its string
                    // form match.
                    foreach (DataRow drdd in dt.Rows)
                    {
                        if (dr["SKTNO"].ToString() == drdd["SKTNO"].ToString() && dr["JLBH"].ToString() == drdd["JLBH"].ToString())
                        {
                            goodsList ddpb = new goodsList();
                            // Header fields are overwritten by each matching line, so the last
                            // matching line wins. status comes from the line column C.B2C_STATUS,
                            // so it reflects that last line only.
                            orderNum = drdd["orderNum"];
                            sktno = drdd["SKTNO"];
                            orderOriginalNum = drdd["orderOriginalNum"];
                            deliveryType = drdd["deliveryType"];
                            orderTime = drdd["orderTime"];
                            orderType = drdd["orderType"];
                            paymentTime = drdd["paymentTime"];
                            totalAmount = drdd["totalAmount"];
                            // totalCount is the constant 0 selected by both branches.
                            totalCount = drdd["totalCount"];
                            status = drdd["status"];

                            ddpb.goodsId = drdd["goodsId"];
                            ddpb.goodsCode = drdd["goodsCode"];
                            ddpb.goodsName = drdd["goodsName"];
                            ddpb.imgUrl = drdd["imgUrl"];
                            ddpb.saleAmount = drdd["saleAmount"];
                            ddpb.price = drdd["price"];
                            ddpb.count = drdd["count"];
                            ddList.Add(ddpb);
                        }
                    }
                    pb.orderNum = orderNum;
                    pb.sktno = sktno;
                    pb.orderOriginalNum = orderOriginalNum;
                    pb.deliveryType = deliveryType;
                    pb.orderTime = orderTime;
                    pb.orderType = orderType;
                    pb.paymentTime = paymentTime;
                    pb.totalAmount = totalAmount;
                    pb.totalCount = totalCount;
                    pb.status = status;
                    // Replaces the initialised list. An order always has at least one goods entry,
                    // because its pair was taken from dt.
                    pb.goodsList = ddList;
                    list.Add(pb);
                }


                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.SUCCESS,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.FAIL,
                    RetMsg = "调用失败"
                };
            }
        }
    }
}
