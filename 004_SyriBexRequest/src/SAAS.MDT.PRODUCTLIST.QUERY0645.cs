/*
 * Answers the SAAS.MDT.PRODUCTLIST.QUERY request by turning the JSON in `data` into optional
 * filters, paging the matching product rows out of an Oracle database through SqlSugar, and
 * returning them as a list of `results` records. The filters are all parsed into locals, ID lists
 * and raw SQL fragments before any product query runs, and the query then applies each one through
 * WhereIF only when its JSON property was present and non-empty. A BFCONFIG setting picks one of
 * two joins, and each row of the returned page triggers a further query that builds its image
 * list. Any exception is logged and turned into a failure result with no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using System.Data;
using static SyriBex.Request.Model;
using Bravalia.Platform.Utils;

namespace SyriBex.Request
{
    /// <summary>
    /// The OpType string matches OP_METHOD, which GetApiName returns and which also labels log
    /// lines and database calls, so the two should change together.
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCTLIST.QUERY")]
    public class SAASPRODUCTLISTQueryRequest : MDTRequest
    {
        /// <summary>
        /// Raw request payload. Execute parses `data.ToString()` as a JSON object, so a null value
        /// or text that is not an object ends in the catch block.
        /// </summary>
        public object data;
        /// <summary>
        /// Passed to every database helper call and used as the prefix of each log line.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCTLIST.QUERY";
        /// <summary>
        /// One output record per page row. Every property is typed object, so a value copied from a
        /// DataRow keeps its column type, and DBNull stays DBNull.
        /// </summary>
        private class results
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
        /// <summary>
        /// Runs in fixed stages: read paging and the business code, open the SqlSugar client, parse
        /// each filter, read the BFCONFIG flag, run one paged join, then map rows. The try block
        /// covers every stage, so a failure at any point returns the same failure result.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string returnflag = string.Empty;
            // Accumulates the mapped rows and is returned as Data, empty when the page has no
            // rows.
            List<results> lresults = new List<results>();
            try
            {
                // Holds SPFLID values found from the categoryCode prefixes. Like sbList (brand
                // IDs) and fdList (store FDBH values), an empty list means that filter is skipped,
                // because its WhereIF checks Count > 0.
                List<long> flList = new List<long>();
                List<long> sbList = new List<long>();
                List<long> fdList = new List<long>();
                // These defaults only matter when the matching WhereIF is switched on. Each
                // condition re-checks the JSON property, so a default of 0 or "" never filters by
                // itself.
                int spuSpid = 0;
                decimal FromPrice = 0.0M;
                decimal toPrice = 0.0M;
                decimal saleStockMin = 0.0M;
                decimal saleStockMax = 0.0M;
                int isOnSale = 0;
                int loginRyid = 0;
                string spuName = "";
                string SPHH = "";
                string SPGG = "";
                // JObject.Parse throws on text that is not a JSON object. The catch block turns
                // that into the failure result.
                JObject jd = JObject.Parse(data.ToString());
                // Paging defaults to page 1 with 10 rows. For {"pageNo":"3","pageSize":""}, pageNo
                // becomes 3 and pageSize stays 10, because empty text is skipped. Non-numeric text
                // makes Convert.ToInt32 throw.
                int pageSize = 10;
                int pageNo = 1;
                if (jd.Property("pageSize") != null && jd["pageSize"].ToString() != "")
                    pageSize = Convert.ToInt32(jd["pageSize"]);
                if (jd.Property("pageNo") != null && jd["pageNo"].ToString() != "")
                    pageNo = Convert.ToInt32(jd["pageNo"]);
                string businessCode = "";
                // When the dbtype setting is "0", the business code comes from
                // MDTCommonFun.DesDecrypt applied to the request's DB_ADDR and SHDM values.
                // Otherwise it is the configured "db" setting. In the first mode, a missing
                // DB_ADDR or SHDM gives a null reference and a failure result.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    businessCode = MDTCommonFun.DesDecrypt(jd["DB_ADDR"].ToString(), jd["SHDM"].ToString());
                else businessCode = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                // Every SqlSugar query below uses this client. m_AuthId must be present in the
                // request, or indexing it throws.
                var db = new MDTCommonFun().Sugar(OP_METHOD, jd["m_AuthId"].ToString(), businessCode, SqlSugar.DbType.Oracle, true);
                // depts is reused for the categoryCode split, and dt is reused for the category
                // lookups and then the final page.
                string[] depts = null;
                string deptCodesql = "";
                string SPCODEsql = "";
                DataTable dt = null;
                //处理部门
                if (jd.Property("deptCode") != null && jd["deptCode"].ToString() != "")
                {
                    // Each non-empty comma-separated code becomes a prefix match on the BM alias,
                    // with single quotes doubled so the value stays inside its SQL literal.
                    depts = jd["deptCode"].ToString().Split(',');
                    for (int i = 0; i < depts.Length; i++)
                    {
                        if (depts[i].ToString() != "")
                        {
                            deptCodesql += " BM.BMDM LIKE '" + depts[i].Replace("'", "''") + "%' OR";
                        }
                    }
                    // Cuts the trailing " OR" (3 characters) and wraps the rest in parentheses.
                    // For "01,02", the result is "( BM.BMDM LIKE '01%' OR BM.BMDM LIKE '02%')",
                    // applied as raw SQL.
                    deptCodesql = deptCodesql.Substring(0, deptCodesql.Length - 3);
                    deptCodesql = "(" + deptCodesql + ")";
                }
                // 处理商品分类
                if (jd.Property("categoryCode") != null && jd["categoryCode"].ToString() != "")
                {
                    // Each non-empty category code costs one query against SPFL_SMG, which
                    // collects the SPFLID of every row whose SPFL starts with that code.
                    depts = jd["categoryCode"].ToString().Split(',');
                    for (int i = 0; i < depts.Length; i++)
                    {
                        if (depts[i].ToString() != "")
                        {
                            string FL = depts[i].ToString();
                            dt = db.Queryable<SPFL_SMGModel>().Where(it => it.SPFL.StartsWith(FL)).Select(it => new { SPFLID = it.SPFLID }).ToDataTable();
                            // Overlapping prefixes can add the same SPFLID more than once.
                            // Repeated values in the Contains list do not change which rows match.
                            foreach (DataRow dr in dt.Rows)
                                flList.Add(Convert.ToInt64(dr[0]));
                        }
                    }
                    var brandsIdUnique = flList.Distinct();
                }
                //处理商品品牌
               if (jd.Property("brandId") != null && jd["brandId"].ToString() != "")
                {
                    // Brand IDs are comma-separated and parsed as Int64, with empty pieces
                    // skipped. For "3,,7", sbList becomes [3, 7]. A non-numeric piece throws.
                    List<string> theBrandsID = jd["brandId"].ToString().Split(',').ToList();
                    for (int i = 0; i < theBrandsID.Count; i++)
                    {
                        if (theBrandsID[i].ToString() != "")
                            sbList.Add(Convert.ToInt64(theBrandsID[i]));
                    }
                    var brandsIdUnique = sbList.Distinct();
                }
                //处理商品spuSpid
                if (jd.Property("spuSpid") != null && jd["spuSpid"].ToString() != "")
                {
                    // A single product ID, later compared with SPXX.SP_ID.
                    spuSpid = Convert.ToInt32(jd["spuSpid"]);
                }
                // 处理商品code
                if (jd.Property("spuCode") != null && jd["spuCode"].ToString() != "")
                {
                    // Each non-empty code is prefix-matched against either BARCODE or SPXX.SPCODE,
                    // with quotes doubled as for departments.
                    string[] spuCodes = jd["spuCode"].ToString().Split(',');
                    for (int i = 0; i < spuCodes.Length; i++)
                    {
                        string spuCode = spuCodes[i].ToString();
                        if (spuCodes[i].ToString() != "")
                        {
                            SPCODEsql += " BARCODE LIKE '" + spuCodes[i].Replace("'", "''") + "%' OR SPXX.SPCODE LIKE '" + spuCodes[i].Replace("'", "''") + "%' OR";
                        }
                    }
                    // Trims the trailing " OR", parenthesises, and wraps the result in a
                    // correlated EXISTS on SPBARCODE. For "A1", the result is " exists (select 1
                    // from SPBARCODE where SP_ID=SPXX.SP_ID and ( BARCODE LIKE 'A1%' OR
                    // SPXX.SPCODE LIKE 'A1%'))".
                    SPCODEsql = SPCODEsql.Substring(0, SPCODEsql.Length - 3);
                    SPCODEsql = "(" + SPCODEsql + ")";
                    // This raw fragment names the SPXX alias, as the department fragment names BM.
                    // SqlSugar takes aliases from the lambda parameter names, so renaming those
                    // parameters would break both fragments.
                    SPCODEsql = " exists (select 1 from SPBARCODE where SP_ID=SPXX.SP_ID and " + SPCODEsql + ")";
                }
                //价格范围
                if (jd.Property("FromPrice") != null && jd["FromPrice"].ToString() != "")
                {
                    // The price bounds are inclusive and compared with GTSP.LSDJ. If FromPrice is
                    // greater than toPrice, no rows match.
                    FromPrice = Convert.ToDecimal(jd["FromPrice"]);
                }
                if (jd.Property("toPrice") != null && jd["toPrice"].ToString() != "")
                {
                    toPrice = Convert.ToDecimal(jd["toPrice"]);
                }
                //处理库存范围
                if (jd.Property("saleStockMin") != null && jd["saleStockMin"].ToString() != "")
                {
                    // The stock bounds are inclusive and compared with GTSP.STOCK_NOW.
                    saleStockMin = Convert.ToDecimal(jd["saleStockMin"]);
                }
                if (jd.Property("saleStockMax") != null && jd["saleStockMax"].ToString() != "")
                {
                    saleStockMax = Convert.ToDecimal(jd["saleStockMax"]);
                }

                //tsweb加是否上架
                if (jd.Property("isOnSale") != null && jd["isOnSale"].ToString() != "")
                {
                    // Compared with CHANNEL_B2CSPXSM.SXBJ, which is also returned as isOnSale.
                    isOnSale = Convert.ToInt32(jd["isOnSale"]);
                }
                //tsweb加创建人
                if (jd.Property("loginRyid") != null && jd["loginRyid"].ToString() != "")
                {
                    // Compared with RYXX_HT.PERSON_ID. Only the BFCONFIG-enabled query joins
                    // RYXX_HT, so the other query parses this value but does not apply it.
                    loginRyid = Convert.ToInt32(jd["loginRyid"]);
                }
                //tsweb加菜品名称
                if (jd.Property("spuName") != null && jd["spuName"].ToString() != "")
                {
                    // spuName, SPHH and SPGG become Contains conditions, so they match anywhere
                    // inside SPXX.NAME, SPXX.HH and SPXX.SPGG rather than only as prefixes.
                    spuName = jd["spuName"].ToString();
                }
                //tsweb加货号
                if (jd.Property("SPHH") != null && jd["SPHH"].ToString() != "")
                {
                    SPHH = jd["SPHH"].ToString();
                }
                //tsweb加规格
                if (jd.Property("SPGG") != null && jd["SPGG"].ToString() != "")
                {
                    SPGG = jd["SPGG"].ToString();
                }
                //处理门店StoreID
                if (jd.Property("StoreID") != null && jd["StoreID"].ToString() != "")
                {
                    // Store IDs are parsed the same way as brand IDs and compared with FDDEF.FDBH.
                    List<string> theBrandsID = jd["StoreID"].ToString().Split(',').ToList();
                    for (int i = 0; i < theBrandsID.Count; i++)
                    {
                        if (theBrandsID[i].ToString() != "")
                            fdList.Add(Convert.ToInt64(theBrandsID[i]));
                    }
                    var fdIdUnique = fdList.Distinct();
                }
                //前置门店
                bool isQZMD = false;
                // Read through MDTCommonFun.Table with the business code, separately from the
                // SqlSugar client.
                DataTable dt_config = MDTCommonFun.Table(businessCode, "select yy from BFCONFIG where jlbh=6001", OP_METHOD);
                // isQZMD is true only when the first row's first column equals "1". No row, or any
                // other value, leaves it false.
                if (dt_config.Rows.Count > 0) if (dt_config.Rows[0][0].ToString() == "1") isQZMD = true;

                if (isQZMD)
                {
                    // Eight-table join in which every condition is a plain equality, so a product
                    // appears only when every joined table has a matching row, including RYXX_HT
                    // through HTH. Sorting needs both sortKeyword and sortType. sortType "1" sorts
                    // by GTSP.LSDJ and any other value by GTSP.XSSL, while sortKeyword "1" means
                    // ascending and anything else descending. For sortType=1 and sortKeyword=2,
                    // the order is LSDJ descending and then SP_ID ascending. The trailing SP_ID
                    // order always applies and breaks ties between pages. ToDataTablePage returns
                    // only page pageNo of size pageSize, and its column names are the
                    // anonymous-type names read by the mapping loop.
                    dt = db.Queryable<SPXXModel, GTSPModel, BMModel, SPSBModel, SPFL_SMGModel, FDDEFModel, CHANNEL_B2CSPXSMModel, RYXX_HTModel>(
                        (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) =>
                            SPXX.SP_ID == GTSP.SP_ID &&
                            GTSP.DEPTID == BM.DEPTID &&
                            SPXX.SB == SPSB.SBID &&
                            SPXX.SPFL == SPFL_SMG.SPFL &&
                            BM.FDBH == FDDEF.FDBH &&
                            GTSP.SP_ID == CHANNEL_B2CSPXSM.XSMSP_ID &&
                            FDDEF.FDBH == CHANNEL_B2CSPXSM.FDBH &&
                            RYXX_HT.HTH == SPXX.HTH
                        ).Where(
                        (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM,RYXX_HT) => CHANNEL_B2CSPXSM.CHANNEL == 100002).Where((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.STATUS == 0)
                        //部门
                        .WhereIF(deptCodesql != "", deptCodesql)
                        //SPCODE
                        .WhereIF(SPCODEsql != "", SPCODEsql)
                        //商品分类
                        .WhereIF(flList != null && flList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => flList.Contains(SPFL_SMG.SPFLID))
                        //品牌
                        .WhereIF(sbList != null && sbList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => sbList.Contains(SPSB.SBID))
                        //门店
                        .WhereIF(fdList != null && fdList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => fdList.Contains(FDDEF.FDBH))
                        //商品
                        .WhereIF(jd.Property("spuSpid") != null && jd["spuSpid"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.SP_ID == spuSpid)
                        //价格区间
                        .WhereIF(jd.Property("FromPrice") != null && jd["FromPrice"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.LSDJ >= FromPrice)
                        .WhereIF(jd.Property("toPrice") != null && jd["toPrice"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.LSDJ <= toPrice)
                        //库存范围
                        .WhereIF(jd.Property("saleStockMin") != null && jd["saleStockMin"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.STOCK_NOW >= saleStockMin)
                        .WhereIF(jd.Property("saleStockMax") != null && jd["saleStockMax"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.STOCK_NOW <= saleStockMax)
                        //tsweb加是否上架
                        .WhereIF(jd.Property("isOnSale") != null && jd["isOnSale"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => CHANNEL_B2CSPXSM.SXBJ == isOnSale)
                        //tsweb加创建人
                        .WhereIF(jd.Property("loginRyid") != null && jd["loginRyid"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => RYXX_HT.PERSON_ID == loginRyid)
                        //tsweb加菜品名称
                        .WhereIF(jd.Property("spuName") != null && jd["spuName"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.NAME.Contains(spuName))
                        //tsweb加货号
                        .WhereIF(jd.Property("SPHH") != null && jd["SPHH"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.HH.Contains(SPHH))
                        //tsweb加规格
                        .WhereIF(jd.Property("SPGG") != null && jd["SPGG"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.SPGG.Contains(SPGG))
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() == "1" && jd["sortKeyword"].ToString() == "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.LSDJ, SqlSugar.OrderByType.Asc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() == "1" && jd["sortKeyword"].ToString() != "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.LSDJ, SqlSugar.OrderByType.Desc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() != "1" && jd["sortKeyword"].ToString() == "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.XSSL, SqlSugar.OrderByType.Asc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() != "1" && jd["sortKeyword"].ToString() != "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => GTSP.XSSL, SqlSugar.OrderByType.Desc)
                        .OrderBy((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => SPXX.SP_ID, SqlSugar.OrderByType.Asc)
                        .Select((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM, RYXX_HT) => new
                        {
                            FDMC = FDDEF.FDMC,
                            FDBH = FDDEF.FDBH,
                            DEPT_NAME = BM.DEPT_NAME,
                            deptId = GTSP.DEPTID,
                            spuId = SPXX.SP_ID,
                            spuName = SPXX.NAME,
                            spuCode = SPXX.SPCODE,
                            barcode = SPXX.BARCODE,
                            categoryCode = SPFL_SMG.SPFL,
                            categoryName = SPFL_SMG.NAME,
                            brandId = SPSB.SBID,
                            brandName = SPSB.NAME,
                            unitName = SPXX.UNIT,
                            goodsType = SPXX.SPTYPE,
                            isOnSale = CHANNEL_B2CSPXSM.SXBJ,
                            description = SPXX.BZ,
                            LSDJ = GTSP.LSDJ,
                            deliveryType = SPXX.PSFS,
                            saleStock = GTSP.STOCK_NOW,
                            SPGG = SPXX.SPGG,
                            TotalXSSL = GTSP.XSSL,
                            SPHH = SPXX.HH,
                            URL = SPXX.URL
                        }).ToDataTablePage(pageNo, pageSize);
                }
                else
                {
                    // Same filters, sorting, projection and paging as the other branch, but over
                    // seven tables without RYXX_HT and without the loginRyid condition. A change
                    // to one query's filters or column names must be made in both.
                    dt = db.Queryable<SPXXModel, GTSPModel, BMModel, SPSBModel, SPFL_SMGModel, FDDEFModel, CHANNEL_B2CSPXSMModel>(
                        (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) =>
                            SPXX.SP_ID == GTSP.SP_ID &&
                            GTSP.DEPTID == BM.DEPTID &&
                            SPXX.SB == SPSB.SBID &&
                            SPXX.SPFL == SPFL_SMG.SPFL &&
                            BM.FDBH == FDDEF.FDBH &&
                            GTSP.SP_ID == CHANNEL_B2CSPXSM.XSMSP_ID &&
                            FDDEF.FDBH == CHANNEL_B2CSPXSM.FDBH
                        ).Where(
                        (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => CHANNEL_B2CSPXSM.CHANNEL == 100002).Where((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.STATUS == 0)
                        //部门
                        .WhereIF(deptCodesql != "", deptCodesql)
                        //SPCODE
                        .WhereIF(SPCODEsql != "", SPCODEsql)
                        //商品分类
                        .WhereIF(flList != null && flList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => flList.Contains(SPFL_SMG.SPFLID))
                        //品牌
                        .WhereIF(sbList != null && sbList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => sbList.Contains(SPSB.SBID))
                        //门店
                        .WhereIF(fdList != null && fdList.Count > 0, (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => fdList.Contains(FDDEF.FDBH))
                        //商品
                        .WhereIF(jd.Property("spuSpid") != null && jd["spuSpid"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.SP_ID == spuSpid)
                        //价格区间
                        .WhereIF(jd.Property("FromPrice") != null && jd["FromPrice"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.LSDJ >= FromPrice)
                        .WhereIF(jd.Property("toPrice") != null && jd["toPrice"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.LSDJ <= toPrice)
                        //库存范围
                        .WhereIF(jd.Property("saleStockMin") != null && jd["saleStockMin"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.STOCK_NOW >= saleStockMin)
                        .WhereIF(jd.Property("saleStockMax") != null && jd["saleStockMax"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.STOCK_NOW <= saleStockMax)
                        //tsweb加是否上架
                        .WhereIF(jd.Property("isOnSale") != null && jd["isOnSale"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => CHANNEL_B2CSPXSM.SXBJ == isOnSale)
                        //tsweb加菜品名称
                        .WhereIF(jd.Property("spuName") != null && jd["spuName"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.NAME.Contains(spuName))
                        //tsweb加货号
                        .WhereIF(jd.Property("SPHH") != null && jd["SPHH"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.HH.Contains(SPHH))
                        //tsweb加规格
                        .WhereIF(jd.Property("SPGG") != null && jd["SPGG"].ToString() != "", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.SPGG.Contains(SPGG))
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() == "1" && jd["sortKeyword"].ToString() == "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.LSDJ, SqlSugar.OrderByType.Asc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() == "1" && jd["sortKeyword"].ToString() != "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.LSDJ, SqlSugar.OrderByType.Desc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() != "1" && jd["sortKeyword"].ToString() == "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.XSSL, SqlSugar.OrderByType.Asc)
                        .OrderByIF(jd.Property("sortKeyword") != null && jd.Property("sortType") != null && jd["sortType"].ToString() != "1" && jd["sortKeyword"].ToString() != "1", (SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => GTSP.XSSL, SqlSugar.OrderByType.Desc)
                        .OrderBy((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => SPXX.SP_ID, SqlSugar.OrderByType.Asc)
                        .Select((SPXX, GTSP, BM, SPSB, SPFL_SMG, FDDEF, CHANNEL_B2CSPXSM) => new
                        {
                            FDMC = FDDEF.FDMC,
                            FDBH = FDDEF.FDBH,
                            DEPT_NAME = BM.DEPT_NAME,
                            deptId = GTSP.DEPTID,
                            spuId = SPXX.SP_ID,
                            spuName = SPXX.NAME,
                            spuCode = SPXX.SPCODE,
                            barcode = SPXX.BARCODE,
                            categoryCode = SPFL_SMG.SPFL,
                            categoryName = SPFL_SMG.NAME,
                            brandId = SPSB.SBID,
                            brandName = SPSB.NAME,
                            unitName = SPXX.UNIT,
                            goodsType = SPXX.SPTYPE,
                            isOnSale = CHANNEL_B2CSPXSM.SXBJ,
                            description = SPXX.BZ,
                            LSDJ = GTSP.LSDJ,
                            deliveryType = SPXX.PSFS,
                            saleStock = GTSP.STOCK_NOW,
                            SPGG = SPXX.SPGG,
                            TotalXSSL = GTSP.XSSL,
                            SPHH = SPXX.HH,
                            URL = SPXX.URL
                        }).ToDataTablePage(pageNo, pageSize);
                }
                // Maps only the current page, so lresults holds at most pageSize entries.
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    r.deptId = dr["deptId"];
                    r.StoreID = dr["FDBH"];
                    // Joins store and department names with a hyphen. FDMC "North" and DEPT_NAME
                    // "Bakery" give "North-Bakery", and a DBNull name contributes an empty string.
                    r.StoreName = dr["FDMC"].ToString() + "-" + dr["DEPT_NAME"].ToString();
                    r.spuId = dr["spuId"];
                    r.spuName = dr["spuName"];
                    r.spuCode = dr["spuCode"];
                    r.barcode = dr["barcode"];
                    r.categoryCode = dr["categoryCode"];
                    r.categoryName = dr["categoryName"];
                    r.brandId = dr["brandId"];
                    r.brandName = dr["brandName"];
                    r.unitName = dr["unitName"];
                    r.isOnSale = dr["isOnSale"];
                    r.description = dr["description"];
                    // One extra query per row, matched on ERPSP_ID, so a page of 10 rows makes 10
                    // more round trips.
                    DataTable dt_theimags = MDTCommonFun.Table(businessCode, "SELECT * FROM SPXX_SPTP WHERE ERPSP_ID=" + dr["spuId"],
                        OP_METHOD);
                    if (dt_theimags.Rows.Count > 0)
                    {
                        // Builds the image list as JSON text by hand. Each row adds an object with
                        // INX, URL and SPMS, with only double quotes in SPMS backslash-escaped.
                        string theimgs = "[";
                        foreach (DataRow drit in dt_theimags.Rows)
                            theimgs += "{\"INX\":\"" + drit["INX"] + "\",\"URL\":\"" + drit["URL"] + "\",\"SPMS\":\"" + drit["SPMS"].ToString().Replace("\"", "\\\"") + "\"},";
                        // Removes the trailing comma before closing the array. Two image rows give
                        // "[{...},{...}]".
                        r.imgUrlList = theimgs.Substring(0, theimgs.Length - 1) + "]";
                    } else r.imgUrlList = "[]";
                    // The price comes from the LSDJ column projected from GTSP.
                    r.price = dr["LSDJ"];
                    r.deliveryType = dr["deliveryType"];
                    r.saleStock = dr["saleStock"];
                    r.SPGG = dr["SPGG"];
                    r.SPHH = dr["SPHH"];
                    // Holds GTSP.XSSL, the same column used by the non-LSDJ sort.
                    r.TotalXSSL = dr["TotalXSSL"];
                    r.goodsType = dr["goodsType"];

                    lresults.Add(r);
                }

                log.Debug(OP_METHOD + "成功---");
                // Success is returned even when the page is empty, in which case Data is an empty
                // list.
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = lresults
                };
            }
            catch (Exception e)
            {
                // Every failure, from JSON parsing and number conversion through to database
                // errors, lands here. Only the exception message is logged, and the result carries
                // the Sign status with no Data.
                log.Error(OP_METHOD + "异常---" + e.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Sign,
                    RetMsg = "调用失败",
                };
            }
        }
    }
}
