/*
 * Reads one order, chosen by orderNum and sktno from the request JSON, and builds a single nested
 * order object with its goods lines and payments. One UNION ALL query searches two parallel table
 * families, XSJL* and SKTXSJL*. Each returned row carries a BJ_XSJL flag telling which family it
 * came from. For each header row, the flag picks the matching detail and payment tables for two
 * follow-up queries whose rows are appended to the same result object. Exceptions are logged and
 * returned as OtherError without data.
 */
using Bravalia.Platform.Utils;
using SyriBex;
using BFLogFactory;
using System.Collections.Generic;
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDER.QUERY.CW")]
    public class SAASORDERCWQueryRequest : MDTRequest
    {
        /// <summary>
        /// One order header plus its child lists. Scalar properties hold raw DataRow values,
        /// including DBNull.
        /// </summary>
        private class results
        {
            public dynamic orderNum { get; set; }
            public dynamic sktno { get; set; }
            public dynamic orderOriginalNum { get; set; }
            public dynamic deliveryType { get; set; }
            public dynamic orderTime { get; set; }
            public dynamic orderType { get; set; }
            public dynamic paymentTime { get; set; }
            public dynamic storeId { get; set; }
            public dynamic storeCode { get; set; }
            public dynamic totalAmount { get; set; }
            public dynamic totalCount { get; set; }
            public dynamic userId { get; set; }
            public dynamic userName { get; set; }
            public dynamic userMphone { get; set; }
            public dynamic recvUserName { get; set; }
            public dynamic recvMphone { get; set; }
            public dynamic recvAddress { get; set; }
            public dynamic districtCode { get; set; }
            public dynamic districtName { get; set; }
            public dynamic remark { get; set; }
            public dynamic status { get; set; }
            public dynamic payStatus { get; set; }
            public dynamic printCount { get; set; }
            /// <summary>
            /// The lists start out empty so that Add needs no null check, and an order with no
            /// detail rows still carries empty lists.
            /// </summary>
            public List<goodsList> goodsList = new List<goodsList>();
            public List<payList> payList = new List<payList>();
            public List<shippingList> shippingList = new List<shippingList>();
            public List<invoiceList> invoiceList = new List<invoiceList>();
            public List<promotionList> promotionList = new List<promotionList>();
        }

        /// <summary>
        /// One order line, filled from the goods query on XSJLC or SKTXSJLC joined to BM and SPXX.
        /// </summary>
        private class goodsList
        {
            public dynamic goodsId { get; set; }
            public dynamic goodsCode { get; set; }
            public dynamic goodsType { get; set; }
            public dynamic originalPrice { get; set; }
            public dynamic goodsName { get; set; }
            public dynamic inx { get; set; }
            public dynamic deptId { get; set; }
            public dynamic deptCode { get; set; }
            public dynamic count { get; set; }
            public dynamic price { get; set; }
            public dynamic amount { get; set; }
            public dynamic discount { get; set; }
            public dynamic imgUrl { get; set; }
        }
        /// <summary>
        /// One payment, filled from XSJLM or SKTXSJLM joined to SKFS. The query selects transId as
        /// an empty string and shippingFee as 0.
        /// </summary>
        private class payList
        {
            public dynamic payCode { get; set; }
            public dynamic payName { get; set; }
            public dynamic payAmount { get; set; }
            public dynamic transId { get; set; }
            public dynamic shippingFee { get; set; }
        }
        private class shippingList
        {
            public dynamic companyCode { get; set; }
            public dynamic shippingCode { get; set; }
            public dynamic shippingFee { get; set; }
            public dynamic weight { get; set; }
            public dynamic volumn { get; set; }
        }
        private class invoiceList
        {
            public dynamic invoiceType { get; set; }
            public dynamic taxNumber { get; set; }
            public dynamic address { get; set; }
            public dynamic phoneNumber { get; set; }
            public dynamic bank { get; set; }
            public dynamic bankNumber { get; set; }
            public dynamic name { get; set; }
            public dynamic mobliePhone { get; set; }
        }
        private class promotionList
        {
            public dynamic promotionFee { get; set; }
            public dynamic coupon { get; set; }
            public dynamic goodsId { get; set; }
            public dynamic goodsCode { get; set; }
            public dynamic promotionId { get; set; }
            public dynamic promotionName { get; set; }
        }
        readonly string OP_METHOD = "SAAS.MDT.ORDER.QUERY.CW";
        public dynamic data;
        public override string GetApiName() { return OP_METHOD; }

        /// <summary>
        /// Makes a value safe to place inside a quoted SQL literal. Null becomes an empty string;
        /// this covers a missing JSON key, because the JObject indexer returns null for it. Single
        /// quotes are doubled, so 12'3 becomes 12''3.
        /// </summary>
        private static string SqlEscape(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            return text.Replace("'", "''");
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string returnmsg = string.Empty;
                // A single object, not a list: every row the header query returns is folded into
                // this one result.
                results Resul = new results { };
                JObject OB_First = JObject.Parse(data.ToString());

                string constr = "";
                // With dbtype "0" the connection string comes from the request's DB_ADDR and SHDM
                // via DesDecrypt; otherwise the fixed `db` setting is used.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                {
                    constr = MDTCommonFun.DesDecrypt(OB_First["DB_ADDR"].ToString(), OB_First["SHDM"].ToString());
                }
                else
                {
                    constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                }
                // First UNION ALL branch, over XSJL, XSJL_DELIVERY and B2C_MDDY joined on SKTNO
                // and JLBH, with rows tagged BJ_XSJL = 1. orderType is decode(sign(XSJE),1,0,1):
                // an amount of 120 gives 0, while -120 or 0 gives 1. totalCount sums XSSL over the
                // order's XSJLC lines. status is the highest B2C_STATUS among those lines, and
                // payStatus is always 1.
                string strSQL = " select L.JLBH  orderNum," +
                                   "    L.JLBH_OLD       orderOriginalNum," +
                                   "       B.DELIVERYTYPE deliveryType," +
                                   "        L.JYSJ        orderTime,decode(sign(L.XSJE), 1, 0, 1) orderType," +
                        "        L.JYSJ        paymentTime," +
                        "       Y.MDID        storeId," +
                        "      Y.MDDM        storeCode," +
                                   "       L.XSJE        totalAmount," +
                                   "       (select sum(XSSL)" +
                                   "          from XSJLC C" +
                                   "         where C.SKTNO = L.SKTNO" +
                                   "           and C.JLBH = L.JLBH) totalCount," +
                        "        B.HYID        userId," +
                                   "     B.Username       userName," +
                                   "     B.Userphone       userMphone," +
                                   "       B.RECVUSERNAME recvUserName," +
                                   "       B.RECVPHONE    recvMphone," +
                                   "        B.RECVADDRESS recvAddress," +
                                   "       B.Districtcode districtCode," +
                                   "       L.BZ           remark," +
                                   "       (SELECT MAX(B2C_STATUS) FROM XSJLC C WHERE L.SKTNO = C.SKTNO AND L.JLBH = C.JLBH) " +
                        "       status, " +
                                   "       1              payStatus," +
                                   "       L.SKTNO," +
                                   "       L.JLBH," +
                                   "       1 BJ_XSJL,B.DISTRICTNAME " +
                        "  from  XSJL L, XSJL_DELIVERY B, B2C_MDDY Y " +
                        " where B.SKTNO = L.SKTNO " +
                                   "   and B.JLBH = L.JLBH" +
                                "   and L.SKTNO = Y.SKTNO ";
                // Each branch needs its own filter, because a WHERE clause binds only to the
                // SELECT it follows. Both branches use the same escaped orderNum and sktno.
                strSQL += " AND L.JLBH = '" + SqlEscape(OB_First["orderNum"]) + "' AND L.SKTNO='" + SqlEscape(OB_First["sktno"]) + "'";
                strSQL += " union all ";
                // Second branch, with the same column list over SKTXSJL, SKTXSJL_DELIVERY and
                // B2C_MDDY. Its status comes from SKTXSJLC and its rows are tagged BJ_XSJL = 0.
                strSQL += " select L.JLBH orderNum," +
                        "        L.JLBH_OLD       orderOriginalNum," +
                        "       B.DELIVERYTYPE deliveryType," +
                        "       L.JYSJ        orderTime,decode(sign(L.XSJE), 1, 0, 1) orderType," +
                        "       L.JYSJ        paymentTime," +
                        "      Y.MDID        storeId," +
                        "       Y.MDDM        storeCode," +
                        "      L.XSJE        totalAmount," +
                        "        (select sum(XSSL)" +
                        "          from XSJLC C" +
                        "         where C.SKTNO = L.SKTNO" +
                        "           and C.JLBH = L.JLBH) totalCount," +
                        "        B.HYID        userId," +
                        "        B.Username       userName," +
                        "        B.Userphone       userMphone," +
                        "       B.RECVUSERNAME recvUserName," +
                        "       B.RECVPHONE    recvMphone," +
                        "       B.RECVADDRESS recvAddress," +
                        "        B.Districtcode districtCode," +
                        "        L.BZ           remark," +
                        "        (SELECT MAX(B2C_STATUS) FROM SKTXSJLC C WHERE L.SKTNO = C.SKTNO AND L.JLBH = C.JLBH) status," +
                        "        1              payStatus," +
                        "       L.SKTNO," +
                        "       L.JLBH," +
                        "       0 BJ_XSJL,B.DISTRICTNAME " +
                        "  from SKTXSJL L, SKTXSJL_DELIVERY B, B2C_MDDY Y " +
                        " where B.SKTNO = L.SKTNO " +
                        "   and B.JLBH = L.JLBH" +
                        "   and L.SKTNO = Y.SKTNO ";
                strSQL += " AND L.JLBH = '" + SqlEscape(OB_First["orderNum"]) + "' AND L.SKTNO='" + SqlEscape(OB_First["sktno"]) + "'";
                // UNION ALL keeps duplicates, so an order present in both families comes back as
                // two rows.
                DataTable dt = MDTCommonFun.Table(constr, strSQL, OP_METHOD);
                // One DataTable variable is reassigned by each goods and payment query inside the
                // loop.
                DataTable dts = new DataTable();
                // Each row overwrites the same header fields, so with two rows the last one's
                // values win, while goods and payments from every row are appended.
                foreach (DataRow dr in dt.Rows)
                {
                    Resul.orderNum = dr["orderNum"];
                    Resul.sktno = dr["SKTNO"];
                    Resul.orderOriginalNum = dr["orderOriginalNum"];
                    Resul.deliveryType = dr["deliveryType"];
                    Resul.orderTime = dr["orderTime"];
                    Resul.orderType = dr["orderType"];
                    Resul.paymentTime = dr["paymentTime"];
                    Resul.storeId = dr["storeId"];
                    Resul.storeCode = dr["storeCode"];
                    Resul.totalAmount = dr["totalAmount"];
                    Resul.totalCount = dr["totalCount"];
                    Resul.userId = dr["userId"];
                    Resul.userName = dr["userName"];
                    Resul.userMphone = dr["userMphone"];
                    Resul.recvUserName = dr["recvUserName"];
                    Resul.recvMphone = dr["recvMphone"];
                    Resul.recvAddress = dr["recvAddress"];
                    Resul.districtCode = dr["districtCode"];
                    Resul.remark = dr["remark"];
                    Resul.status = dr["status"];
                    Resul.payStatus = dr["payStatus"];
                    // printCount is not selected by the query and is always set to 0.
                    Resul.printCount = 0;
                    Resul.districtName = dr["DISTRICTNAME"];


                    // A flag of 1 reads lines from XSJLC and 0 reads from SKTXSJLC; the rest of
                    // the query is identical. price is XSJE / XSSL rounded to two places, so 10 /
                    // 3 gives 3.33, and a quantity of 0 gives 0 rather than dividing by zero.
                    // amount is XSJE - YHJE, so 50 - 5 gives 45. SKTNO and JLBH come from the
                    // current header row, escaped.
                    if (Convert.ToInt32(dr["BJ_XSJL"]) == 1)
                        strSQL = " select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName," +
                                   "       C.INX inx,"+
                                   "       B.DEPTID deptId," +
                                   "       B.BMDM deptCode," +
                                   "       C.XSSL count," +
                                   "       decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price," +
                                   "       C.XSJE - C.YHJE amount,C.ZKJE discount,  " +
                                   "       '  '  imgUrl" +
                                   "  from XSJLC C, BM B, SPXX X" +
                                   " where C.DEPTID = B.DEPTID" +
                                   "   and C.SP_ID = X.SP_ID" +
                                   "   and C.SKTNO = '" + SqlEscape(dr["SKTNO"]) + "' and C.JLBH = '" + SqlEscape(dr["JLBH"]) + "'";
                    else
                        strSQL = " select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName," +
                                 "       C.INX inx," +
                                 "       B.DEPTID deptId," +
                                 "       B.BMDM deptCode," +
                                 "       C.XSSL count," +
                                 "       decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price," +
                                 "       C.XSJE - C.YHJE amount,C.ZKJE discount,  " +
                                 "       '  '  imgUrl" +
                                 "  from SKTXSJLC C, BM B, SPXX X" +
                                 " where C.DEPTID = B.DEPTID" +
                                 "   and C.SP_ID = X.SP_ID" +
                                 "   and C.SKTNO = '" + SqlEscape(dr["SKTNO"]) + "' and C.JLBH = '" + SqlEscape(dr["JLBH"]) + "'";
                    // The goods lines of the current header row are appended below.
                    dts = MDTCommonFun.Table(constr, strSQL, OP_METHOD);
                    foreach (DataRow drs in dts.Rows)
                    {
                        goodsList goodsList = new goodsList { };
                        goodsList.goodsId = drs["goodsId"];
                        goodsList.goodsCode = drs["goodsCode"];
                        goodsList.goodsType = drs["goodsType"];
                        goodsList.originalPrice = drs["originalPrice"];
                        goodsList.goodsName = drs["goodsName"];
                        // inx is filled from rownum, not from the selected C.INX column, so lines
                        // are numbered 1, 2, 3 in the order they are fetched.
                        goodsList.inx = drs["rownum"];
                        goodsList.deptId = drs["deptId"];
                        goodsList.deptCode = drs["deptCode"];
                        goodsList.price = drs["price"];
                        goodsList.amount = drs["amount"];
                        goodsList.discount = drs["discount"];
                        goodsList.imgUrl = drs["imgUrl"];
                        goodsList.count = drs["count"];
                        Resul.goodsList.Add(goodsList);
                    }
                    // Payment rows come from XSJLM for flag 1 and SKTXSJLM for flag 0. Each is
                    // joined to SKFS to get the payment code's name.
                    if (Convert.ToInt32(dr["BJ_XSJL"]) == 1)
                        strSQL = " select S.CODE payCode,S.NAME payName,M.SKJE payAmount,'' transId,0 shippingFee " +
                                   "  from XSJLM M,SKFS S" +
                                   " where M.SKFS = S.CODE and M.SKTNO = '" + SqlEscape(dr["SKTNO"]) + "' and M.JLBH = '" + SqlEscape(dr["JLBH"]) + "'";
                    else
                        strSQL = " select S.CODE payCode,S.NAME payName,M.SKJE payAmount,'' transId,0 shippingFee " +
                                 "  from SKTXSJLM M,SKFS S" +
                                 " where M.SKFS = S.CODE and M.SKTNO = '" + SqlEscape(dr["SKTNO"]) + "' and M.JLBH = '" + SqlEscape(dr["JLBH"]) + "'";
                    dts = MDTCommonFun.Table(constr, strSQL, OP_METHOD);
                    // Payments of every header row accumulate in the one payList.
                    foreach (DataRow drs in dts.Rows)
                    {
                        payList payList = new payList { };
                        payList.payCode = drs["payCode"];
                        payList.payName = drs["payName"];
                        payList.payAmount = drs["payAmount"];
                        payList.transId = drs["transId"];
                        payList.shippingFee = drs["shippingFee"];
                        Resul.payList.Add(payList);
                    }




                }
                
                // Success is returned even when no row matched: the header fields are then null
                // and both lists are empty.
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = Resul };
            }
            catch (Exception ex)
            {
                // Any failure, whether in parsing, a query or a conversion, ends here and returns
                // no partial data.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OtherError, RetMsg = "调用失败" };
            }
        }
    }
}
