/*
 * Looks up one order by its number across two parallel table families, XSJL and SKTXSJL, each
 * joined to POS_DDHL, B2C_MDDY and a delivery table. A constant BJ_XSJL column (1 or 0) marks
 * which family a header row came from. That flag picks the family queried for the line items and
 * payments of the same SKTNO and JLBH. All SQL is built as text and run through
 * MDTCommonFun.Table. The rows fill a single results object, which is returned even when nothing
 * matches.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDER.QUERY")]
    public class SAASORDERQueryRequest : MDTRequest
    {
        #region Request Body DEMO
        //{
        //    "id":"OSHRQD20200102000002",
        //    "optype":"SAAS.MDT.ORDER.QUERY",
        //    "version":"1.0",
        //    "data":{
        //    "orderNum":"DD20200522033953638"
        //    }
        //}
        public object data;

        #endregion
        #region ApiName
        private readonly string OP_METHOD = "SAAS.MDT.ORDER.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        #endregion
        #region Execute

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string msg = string.Empty;
                results results = new results();
                JObject j = JObject.Parse(data.ToString());
                //数据库
                string m_dbAddr = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    m_dbAddr = MDTCommonFun.DesDecrypt(j["DB_ADDR"].ToString(), j["SHDM"].ToString());
                else
                    m_dbAddr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                // Convert.ToString turns a missing orderNum into "", and Oracle treats '' as NULL,
                // so the lookup matches nothing and returns success with an empty order. Doubling
                // apostrophes keeps the value inside the quoted literal.
                string orderNum = Convert.ToString(j["orderNum"]).Replace("'", "''");
                // orderType is decode(sign(XSJE), 1, 0, 1): a positive amount such as 25.5 gives
                // 0, while zero or a negative amount gives 1. totalCount sums XSSL over the XSJLC
                // detail rows of the same SKTNO and JLBH. orderOriginalNum comes from the POS_DDHL
                // row at SKTNO_OLD and JLBH_OLD and is null when there is none. Aliases are
                // unquoted, so Oracle returns them upper-cased, and the DataRow lookups below
                // still find them because DataTable column names are matched case-insensitively.
                string strSql=$@" select A.LSH orderNum, (select LSH from POS_DDHL where SKTNO = L.SKTNO_OLD and JLBH = L.JLBH_OLD) orderOriginalNum, B.DELIVERYTYPE deliveryType, L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime, Y.MDID storeId, Y.MDDM storeCode, L.XSJE totalAmount, (select sum(XSSL) from XSJLC C where C.SKTNO = L.SKTNO and C.JLBH = L.JLBH) totalCount, B.HYID userId, B.Username userName, B.Userphone userMphone, B.RECVUSERNAME recvUserName, B.RECVPHONE recvMphone, B.RECVADDRESS recvAddress, B.Districtcode districtCode, B.Remark remark ,L.STATUS status,1 payStatus,L.SKTNO,L.JLBH, 1 BJ_XSJL from POS_DDHL A, XSJL L,XSJL_DELIVERY B, B2C_MDDY Y where A.SKTNO = L.SKTNO and A.JLBH = L.JLBH and B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and L.SKTNO = Y.SKTNO";
                strSql += $@" AND A.LSH = '{orderNum}'";
                // UNION ALL keeps rows from both branches, so an order present in both families
                // yields two header rows.
                strSql += " union all ";

                // Same columns as the first branch, read from the SKTXSJL family and tagged with
                // BJ_XSJL 0.
                strSql += $@" select A.LSH orderNum, (select LSH from POS_DDHL where SKTNO = L.SKTNO_OLD and JLBH = L.JLBH_OLD) orderOriginalNum, B.DELIVERYTYPE deliveryType, L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime, Y.MDID storeId, Y.MDDM storeCode, L.XSJE totalAmount, (select sum(XSSL) from XSJLC C where C.SKTNO = L.SKTNO and C.JLBH = L.JLBH) totalCount, B.HYID userId, B.Username userName, B.Userphone userMphone, B.RECVUSERNAME recvUserName, B.RECVPHONE recvMphone, B.RECVADDRESS recvAddress, B.Districtcode districtCode, B.Remark remark ,L.STATUS status,1 payStatus,L.SKTNO,L.JLBH, 0 BJ_XSJL from POS_DDHL A, SKTXSJL L,SKTXSJL_DELIVERY B, B2C_MDDY Y where A.SKTNO = L.SKTNO and A.JLBH = L.JLBH and B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and L.SKTNO = Y.SKTNO";
                strSql += $@" AND A.LSH = '{orderNum}'";

                // The SKTNO and JLBH columns are selected only so the detail queries below can be
                // keyed to this header row.
                DataTable dt = MDTCommonFun.Table(m_dbAddr, strSql, OP_METHOD);
                DataTable dt1 = new DataTable();
                // Each header row overwrites the same results fields, so with two rows the last
                // one's header wins, while goods and payments from both rows accumulate in the
                // lists.
                foreach (DataRow item in dt.Rows)
                {
                    results.orderNum = item["orderNum"];
                    results.orderOriginalNum = item["orderOriginalNum"];
                    results.deliveryType = item["deliveryType"];
                    results.orderTime = item["orderTime"];
                    results.orderType = item["orderType"];
                    results.paymentTime = item["paymentTime"];
                    results.storeId = item["storeId"];
                    results.storeCode = item["storeCode"];
                    results.totalAmount = item["totalAmount"];
                    results.totalCount = item["totalCount"];
                    results.userId = item["userId"];
                    results.userName = item["userName"];
                    results.userMphone = item["userMphone"];
                    results.recvUserName = item["recvUserName"];
                    results.recvMphone = item["recvMphone"];
                    results.recvAddress = item["recvAddress"];
                    results.districtCode = item["districtCode"];
                    results.remark = item["remark"];
                    results.status = item["status"];
                    results.payStatus = item["payStatus"];
                    // printCount is set to 0 for every order here.
                    results.printCount = 0;
                    #region 循环body
                    // The BJ_XSJL tag sends the detail query to XSJLC for the XSJL family and to
                    // SKTXSJLC otherwise.
                    if (Convert.ToInt32(item["BJ_XSJL"]) == 1)
                         strSql = $@" select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName, C.INX inx, B.DEPTID deptId, B.BMDM deptCode, C.XSSL count, decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price, C.XSJE - C.YHJE amount,C.ZKJE discount, X.URL imgUrl from XSJLC C,BM B, SPXX X where C.DEPTID = B.DEPTID and C.SP_ID = X.SP_ID and C.SKTNO = '{item["SKTNO"]}' and C.JLBH = {item["JLBH"]}";
                    else
                        strSql = $@" select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName, C.INX inx, B.DEPTID deptId, B.BMDM deptCode, C.XSSL count, decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price, C.XSJE - C.YHJE amount,C.ZKJE discount, X.URL imgUrl from SKTXSJLC C,BM B, SPXX X where C.DEPTID = B.DEPTID and C.SP_ID = X.SP_ID and C.SKTNO = '{item["SKTNO"]}' and C.JLBH = {item["JLBH"]}";
                    dt1 = MDTCommonFun.Table(m_dbAddr, strSql, OP_METHOD);
                    foreach (DataRow good in dt1.Rows)
                    {
                        goodsList goodsList = new goodsList();
                        goodsList.goodsId = good["goodsId"];
                        goodsList.goodsCode = good["goodsCode"];
                        goodsList.goodsType = good["goodsType"];
                        goodsList.originalPrice = good["originalPrice"];
                        goodsList.goodsName = good["goodsName"];
                        // inx is taken from Oracle's rownum, the 1-based position of the row in
                        // this result, not from the selected C.INX column.
                        goodsList.inx = good["rownum"];
                        goodsList.deptId = good["deptId"];
                        goodsList.deptCode = good["deptCode"];
                        goodsList.price = good["price"];
                        goodsList.amount = good["amount"];
                        goodsList.discount = good["discount"];
                        goodsList.imgUrl = good["imgUrl"];
                        goodsList.count = good["count"];
                        results.goodsList.Add(goodsList);
                    }

                    // Payments follow the same family switch, using XSJLM or SKTXSJLM joined to
                    // SKFS by payment code. transId is the literal '' (NULL in Oracle), and
                    // shippingFee is the constant 0.
                    if (Convert.ToInt32(item["BJ_XSJL"]) == 1)
                        strSql = $@" select S.CODE payCode,S.NAME payName,M.SKJE payAmount,'' transId,0 shippingFee from XSJLM M,SKFS S where M.SKFS = S.CODE and M.SKTNO = '{item["SKTNO"]}' and M.JLBH = {item["JLBH"]}";
                    else
                        strSql = $@" select S.CODE payCode,S.NAME payName,M.SKJE payAmount,'' transId,0 shippingFee from SKTXSJLM M,SKFS S where M.SKFS = S.CODE and M.SKTNO = '{item["SKTNO"]}' and M.JLBH = {item["JLBH"]}";
                    dt1 = MDTCommonFun.Table(m_dbAddr, strSql, OP_METHOD);
                    foreach (DataRow payList in dt1.Rows)
                    {
                        payList payList1 = new payList();
                        payList1.payCode = payList["payCode"];
                        payList1.payName = payList["payName"];
                        payList1.payAmount = payList["payAmount"];
                        payList1.transId = payList["transId"];
                        payList1.shippingFee = payList["shippingFee"];
                        results.payList.Add(payList1);
                    }
                    #endregion
                }
                log.Debug($"{OP_METHOD}成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = results };
            }
            catch (Exception ex)
            {
                log.Error($"{OP_METHOD}异常---{ex.Message}");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "调用失败" };
            }
        }
        /// <summary>
        /// Response body for one order. Its object-typed members take DataRow values as read, so
        /// database NULLs arrive as DBNull.Value.
        /// </summary>
        class results
        {
            public object orderNum { get; set; }
            public object orderOriginalNum { get; set; }
            public object deliveryType { get; set; }
            public object orderTime { get; set; }
            public object orderType { get; set; }
            public object paymentTime { get; set; }
            public object storeId { get; set; }
            public object storeCode { get; set; }
            public object totalAmount { get; set; }
            public object totalCount { get; set; }
            public object userId { get; set; }
            public object userName { get; set; }
            public object userMphone { get; set; }
            public object recvUserName { get; set; }
            public object recvMphone { get; set; }
            public object recvAddress { get; set; }
            public object districtCode { get; set; }
            public object remark { get; set; }
            public List<goodsList> goodsList = new List<goodsList>();
            public List<payList> payList = new List<payList>();
            public List<shippingList> shippingList = new List<shippingList>();
            public List<invoiceList> invoiceList = new List<invoiceList>();
            public List<promotionList> promotionList = new List<promotionList>();
            public object status { get; set; }
            public object payStatus { get; set; }
            public object printCount { get; set; }
        }
        /// <summary>
        /// One line item; every member is copied straight from the detail query's aliased columns.
        /// </summary>
        class goodsList
        {
            public object goodsId { get; set; }
            public object goodsCode { get; set; }
            public object goodsType { get; set; }
            public object originalPrice { get; set; }
            public object goodsName { get; set; }
            public object inx { get; set; }
            public object deptId { get; set; }
            public object deptCode { get; set; }
            public object count { get; set; }
            public object price { get; set; }
            public object amount { get; set; }
            public object discount { get; set; }
            public object imgUrl { get; set; }
        }
        /// <summary>
        /// One payment line from the payment query.
        /// </summary>
        class payList
        {
            public object payCode { get; set; }
            public object payName { get; set; }
            public object payAmount { get; set; }
            public object transId { get; set; }
            public object shippingFee { get; set; }

        }
        class shippingList
        {
            public object companyCode { get; set; }
            public object shippingCode { get; set; }
            public object shippingFee { get; set; }
            public object weight { get; set; }
            public object volumn { get; set; }
        }
        class invoiceList
        {
            public object invoiceType { get; set; }
            public object taxNumber { get; set; }
            public object address { get; set; }
            public object phoneNumber { get; set; }
            public object bank { get; set; }
            public object bankNumber { get; set; }
            public object name { get; set; }
            public object mobliePhone { get; set; }
        }
        class promotionList
        {
            public object promotionFee { get; set; }
            public object coupon { get; set; }
            public object goodsId { get; set; }
            public object goodsCode { get; set; }
            public object promotionId { get; set; }
            public object promotionName { get; set; }
        }
        #endregion
    }
}
