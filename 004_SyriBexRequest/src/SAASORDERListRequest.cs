/*
 * Answers an order-list query for one store database, building an Oracle SQL string from optional
 * JSON filters and returning orders with their item lines. The same filters are applied to two
 * result-set branches joined by UNION ALL. An outer dense_rank gives every order one page number.
 * After MDTCommonFun.Table runs the SQL, the flat rows are regrouped in memory by SKTNO and JLBH
 * into one results object per order, each holding its goodsList. SqlText, SqlNumber and SqlList
 * turn JSON values into SQL fragments; a value they cannot parse throws and the request ends in an
 * Err result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Web;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data;

namespace SyriBex.Request
	{
    [MDTRequestDescription(
        OpType = "SAAS.MDT.ORDER.LIST"
        )]
    public   class SAASORDERListRequest: MDTRequest
    {
      
        /// <summary>
        /// Serves as the API name, the log prefix and the label passed to MDTCommonFun.Table.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.ORDER.LIST";
        public object data;

		
        public override string GetApiName()
        {
            return OP_METHOD;
        }



       
        /// <summary>
        /// Any exception, such as a non-numeric pageSize, an unparsable number filter or a failing
        /// query, is caught and returned as Err with a generic message.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try{
                string m_AuthId = string.Empty;

                List<results> results = new List<results>();


                JObject json = JObject.Parse(this.data.ToString());

                // Zero means "not given"; paging is applied only when both values end up non-zero.
                int pageSize = 0;
                int pageNo = 0;

                if (json.Property("pageSize") != null && json["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(json["pageSize"]);
                }

                if (json.Property("pageNo") != null && json["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(json["pageNo"]);
                }

                string ConnectionString = "";
                // With dbtype "0" the target database comes from the request's DB_ADDR and SHDM,
                // the same pair the SAAS.MDT.DBLIST.QUERY request returns as sDB_Addr and SHDM;
                // any other setting uses the one configured connection string.
                if(ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype")=="0")
                     ConnectionString = MDTCommonFun.DesDecrypt(json["DB_ADDR"].ToString(), json["SHDM"].ToString());
                else
                    ConnectionString = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");


                // dense_rank over orderNum, SKTNO and JLBH gives all item rows of one order the
                // same YM, so the paging filter counts orders, not item lines.
                string sql =
                    " select * FROM (select dense_rank() over (order by Z.orderNum, Z.SKTNO, Z.JLBH) YM, Z.* FROM (";
                // First branch reads the XSJL tables. orderType is 0 when L.XSJE is positive and 1
                // when it is zero or negative; orderOriginalNum looks up the LSH of the record
                // named by SKTNO_OLD and JLBH_OLD, and totalCount sums XSSL over the record's
                // lines.
                sql = sql + "(select A.LSH orderNum, (select LSH from POS_DDHL where SKTNO = L.SKTNO_OLD and JLBH = L.JLBH_OLD) orderOriginalNum, B.DELIVERYTYPE deliveryType, L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime, avg(L.XSJE) totalAmount, (select sum(XSSL) from XSJLC where SKTNO = L.SKTNO and JLBH = L.JLBH) totalCount,L.STATUS status,X.SP_ID goodsId,X.SPCODE goodsCode,X.NAME goodsName,C.XSSL count,C.LSDJ price,C.XSJE saleAmount,X.URL imgUrl,L.SKTNO,L.JLBH  from POS_DDHL A,XSJL L, XSJL_DELIVERY B,XSJLC C, SPXX X,B2C_MDDY Y where A.SKTNO = L.SKTNO and A.JLBH = L.JLBH and B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and C.SKTNO = L.SKTNO and C.JLBH = L.JLBH and C.SP_ID = X.SP_ID  and L.SKTNO=Y.SKTNO";


                // Each filter adds an AND to the open WHERE clause, so all of them must come
                // before the group by; the second branch repeats them, and any change here must be
                // made there too.
                if (json.Property("orderNum") != null && json["orderNum"].ToString() != "")
                {
                    sql += " AND A.LSH = " + SqlNumber(json["orderNum"]);
                }

                if (json.Property("status") != null && json["status"].ToString() != "")
                {
                    sql +=" and L.STATUS = "+SqlNumber(json["status"]);
                }

                if (json.Property("tradeType") != null && json["tradeType"].ToString() != "")
                {
                    sql += " and decode(sign(L.XSJE),1,0,1)=" + SqlNumber(json["tradeType"]);
                }

                // The store filter applies only when isStore is 1 and store is non-empty; a
                // non-numeric isStore throws.
                if (json.Property("isStore") != null && json["isStore"].ToString() != "" && json.Property("store") != null && json["store"].ToString() != "")
                {
                    if (Convert.ToInt32(json["isStore"])==1)
                        sql += " and Y.MDID in (" + SqlList(json["store"]) + ")";
                }

                if (json.Property("isDept") != null && json["isDept"].ToString() != "" && json.Property("dept") != null && json["dept"].ToString() != "")
                {
                    if (Convert.ToInt32(json["isDept"]) == 1)
                        sql += " and C.DEPTID in (" + SqlList(json["dept"]) + ")";
                }

                // Times are passed as text and must match the 'yyyy-mm-dd hh24:mi:ss' mask, for
                // example "2020-01-31 23:59:59".
                if (json.Property("startTime") != null && json["startTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ>= TO_DATE('" + SqlText(json["startTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }

                if (json.Property("endTime") != null && json["endTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ<= TO_DATE('" + SqlText(json["endTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }

                

                if (json.Property("mPhone") != null && json["mPhone"].ToString() != "")
                {
                    sql =sql+ " and B.Recvphone ='"+ SqlText(json["mPhone"]) + "'";
                }

                if (json.Property("delivery") != null && json["delivery"].ToString() != "")
                {
                    sql +=" and B.Deliverytype ="+ SqlNumber(json["delivery"]) ;
                }

                if (json.Property("priceFrom") != null && json["priceFrom"].ToString() != "")
                {
                    sql = sql + " and C.XSJE >=" + SqlNumber(json["priceFrom"]) ;
                }

                if (json.Property("priceTo") != null && json["priceTo"].ToString() != "")
                {
                    sql = sql + " and C.XSJE <=" + SqlNumber(json["priceTo"]); 
                }

                if (json.Property("skuCode") != null && json["skuCode"].ToString() != "")
                {
                    sql = sql + " and X.SPCODE='" + SqlText(json["skuCode"])+"'";
                }

                if (json.Property("skuName") != null && json["skuName"].ToString() != "")
                {
                    // The value is wrapped in % on both sides, so any name containing it matches.
                    sql = sql + " and X.NAME like '%" + SqlText(json["skuName"]) + "%'" ;
                }

                if (json.Property("spuNo") != null && json["spuNo"].ToString() != "")
                {
                    sql = sql + " and X.HH like '%" + SqlText(json["spuNo"]) + "%'" ;
                }
                // C.INX in the group by keeps two identical lines of one record as separate rows;
                // the closing parenthesis ends the first branch.
                sql += " group by A.LSH,B.DELIVERYTYPE,L.JYSJ,decode(sign(L.XSJE),1,0,1) ,L.STATUS,L.SKTNO_OLD,L.JLBH_OLD,X.SP_ID,X.SPCODE,X.NAME,C.XSSL,C.LSDJ,C.XSJE,C.INX,X.URL,L.SKTNO,L.JLBH) UNION ALL ";
                // Second branch reads the SKTXSJL tables and must keep the same column list and
                // order for the UNION ALL to line up.
                sql += " (select A.LSH orderNum, (select LSH from POS_DDHL where SKTNO = L.SKTNO_OLD and JLBH = L.JLBH_OLD) orderOriginalNum, B.DELIVERYTYPE deliveryType, L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime, avg(L.XSJE) totalAmount, (select sum(XSSL) from SKTXSJLC where SKTNO = L.SKTNO and JLBH = L.JLBH) totalCount,L.STATUS status,X.SP_ID goodsId,X.SPCODE goodsCode,X.NAME goodsName,C.XSSL count,C.LSDJ price,C.XSJE saleAmount,X.URL imgUrl,L.SKTNO,L.JLBH  from POS_DDHL A,SKTXSJL L, SKTXSJL_DELIVERY B,SKTXSJLC C, SPXX X,B2C_MDDY Y where A.SKTNO = L.SKTNO and A.JLBH = L.JLBH and B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and C.SKTNO = L.SKTNO and C.JLBH = L.JLBH and C.SP_ID = X.SP_ID and L.SKTNO = Y.SKTNO";
                if (json.Property("orderNum") != null && json["orderNum"].ToString() != "")
                {
                    sql += " AND A.LSH = " + SqlNumber(json["orderNum"]);
                }

                if (json.Property("status") != null && json["status"].ToString() != "")
                {
                    sql += " and L.STATUS = " + SqlNumber(json["status"]);
                }

                if (json.Property("tradeType") != null && json["tradeType"].ToString() != "")
                {
                    sql += " and decode(sign(L.XSJE),1,0,1)=" + SqlNumber(json["tradeType"]);
                }

                if (json.Property("isStore") != null && json["isStore"].ToString() != "" && json.Property("store") != null && json["store"].ToString() != "")
                {
                    if (Convert.ToInt32(json["isStore"]) == 1)
                        sql += " and Y.MDID in (" + SqlList(json["store"]) + ")";
                }

                if (json.Property("isDept") != null && json["isDept"].ToString() != "" && json.Property("dept") != null && json["dept"].ToString() != "")
                {
                    if (Convert.ToInt32(json["isDept"]) == 1)
                        sql += " and C.DEPTID in (" + SqlList(json["dept"]) + ")";
                }

                if (json.Property("startTime") != null && json["startTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ>= TO_DATE('" + SqlText(json["startTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }

                if (json.Property("endTime") != null && json["endTime"].ToString() != "")
                {
                    sql = sql + " and L.JYSJ<= TO_DATE('" + SqlText(json["endTime"]) + "','yyyy-mm-dd hh24:mi:ss')";
                }

               

                if (json.Property("mPhone") != null && json["mPhone"].ToString() != "")
                {
                    sql = sql + " and B.Recvphone ='" + SqlText(json["mPhone"]) + "'";
                }

                if (json.Property("delivery") != null && json["delivery"].ToString() != "")
                {
                    sql += " and B.Deliverytype =" + SqlNumber(json["delivery"]);
                }

                if (json.Property("priceFrom") != null && json["priceFrom"].ToString() != "")
                {
                    sql = sql + " and C.XSJE >=" + SqlNumber(json["priceFrom"]);
                }

                if (json.Property("priceTo") != null && json["priceTo"].ToString() != "")
                {
                    sql = sql + " and C.XSJE <=" + SqlNumber(json["priceTo"]);
                }

                if (json.Property("skuCode") != null && json["skuCode"].ToString() != "")
                {
                    sql = sql + " and X.SPCODE='" + SqlText(json["skuCode"]) + "'";
                }

                if (json.Property("skuName") != null && json["skuName"].ToString() != "")
                {
                    sql = sql + " and X.NAME like '%" + SqlText(json["skuName"]) + "%'";
                }

                if (json.Property("spuNo") != null && json["spuNo"].ToString() != "")
                {
                    sql = sql + " and X.HH like '%" + SqlText(json["spuNo"]) + "%'";
                }
                // This closes the union and the derived table Z; the query now ends after Z's
                // alias, so the WHERE below attaches to the outer select.
                sql += " group by A.LSH,B.DELIVERYTYPE,L.JYSJ,decode(sign(L.XSJE),1,0,1) ,L.STATUS,L.SKTNO_OLD,L.JLBH_OLD,X.SP_ID,X.SPCODE,X.NAME,C.XSSL,C.LSDJ,C.XSJE,C.INX,X.URL,L.SKTNO,L.JLBH) ORDER BY orderNum) Z) ";
                if (pageSize != 0 && pageNo != 0)
                {
                    // pageSize 20 and pageNo 3 give YM BETWEEN 41 AND 60, the 41st to 60th orders.
                    sql =sql+ " WHERE YM BETWEEN " + ((pageSize * (pageNo-1))+1) + " AND " + (pageSize * pageNo);
                }

                DataTable dt = MDTCommonFun.Table(ConnectionString, sql, OP_METHOD);

                {
                    // Distinct SKTNO/JLBH pairs in first-appearance order give one results entry
                    // per order.
                    DataTable dt2 = dt.DefaultView.ToTable(true, "SKTNO", "JLBH");
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        results result = new results();

                        Object orderNum = null;
                        Object orderOriginalNum = null;
                        Object deliveryType = null;
                        Object orderTime = null;
                        Object orderType = null;
                        Object paymentTime = null;
                        Object totalAmount = null;
                        Object totalCount = null;
                        Object status = null;

                        List<goodsList> goodsLists = new List<goodsList>();
                        // Every row is scanned for every order; the header values are overwritten
                        // on each match, so the last matching row's values are kept.
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Comparing text forms avoids depending on the column types the
                            // provider returns.
                            if (dr2["SKTNO"].ToString() == dr["SKTNO"].ToString() && dr2["JLBH"].ToString() == dr["JLBH"].ToString())
                            {
                                goodsList goodsList = new goodsList();
                                orderNum = dr["orderNum"];
                                orderOriginalNum = dr["orderOriginalNum"];
                                deliveryType = dr["deliveryType"];
                                orderTime = dr["orderTime"];
                                orderType = dr["orderType"];
                                paymentTime = dr["paymentTime"];
                                totalAmount = dr["totalAmount"];
                                totalCount = dr["totalCount"];
                                status = dr["status"];
                                goodsList.goodsId = dr["goodsId"];
                                goodsList.goodsCode = dr["goodsCode"];
                                goodsList.goodsName = dr["goodsName"];
                                goodsList.imgUrl = dr["imgUrl"];
                                goodsList.saleAmount = dr["saleAmount"];
                                goodsList.price = dr["price"];
                                goodsList.count = dr["count"];

                                goodsLists.Add(goodsList);
                            }
                        }
                    
                        result.orderNum = orderNum;
                        result.orderOriginalNum = orderOriginalNum;
                        result.deliveryType = deliveryType;
                        result.orderTime = orderTime;
                        result.orderType = orderType;
                        result.paymentTime = paymentTime;
                        result.totalAmount = totalAmount;
                        result.totalCount = totalCount;
                        result.status = status;
                        result.goodsList = goodsLists;
                        results.Add(result);
                    }
                }
               
                log.Debug(OP_METHOD+ "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = results };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Err, RetMsg = "调用失败" };
            }

        }

        /// <summary>
        /// Doubles every single quote so the value cannot end the literal; callers add the
        /// surrounding quotes.
        /// </summary>
        private static string SqlText(JToken value)
        {
            return value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Parses with invariant culture and allows a sign, decimal point and exponent; "1e3"
        /// becomes "1000" and "12.50" stays "12.50". Non-numeric text throws FormatException.
        /// </summary>
        private static string SqlNumber(JToken value)
        {
            return decimal.Parse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits on commas: numeric items are emitted bare, the rest are quoted after stripping
        /// outer quotes and doubling inner ones. "101, 'A7',B'x" becomes 101,'A7','B''x', and
        /// "1,,2" becomes 1,'',2.
        /// </summary>
        private static string SqlList(JToken value)
        {
            List<string> items = new List<string>();
            foreach (string item in value.ToString().Split(','))
            {
                string text = item.Trim();
                decimal number;
                if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    items.Add(number.ToString(CultureInfo.InvariantCulture));
                else
                    items.Add("'" + text.Trim('\'').Replace("'", "''") + "'");
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// One order: header columns from its last matching row plus every item line of that
        /// SKTNO/JLBH pair.
        /// </summary>
        class results
        {
            public Object orderNum { get; set; }
            public Object orderOriginalNum { get; set; }
            public Object deliveryType { get; set; }
            public Object orderTime { get; set; }
            public Object orderType { get; set; }
            public Object paymentTime { get; set; }
            public Object totalAmount { get; set; }
            public Object totalCount { get; set; }
            public Object status { get; set; }
            public List<goodsList> goodsList = new List<goodsList>();
        }

        /// <summary>
        /// One item line of an order, copied column by column from a query row.
        /// </summary>
        class goodsList { 
            public Object goodsId { get; set; }
            public Object goodsCode { get; set; }
            public Object goodsName { get; set; }
            public Object imgUrl { get; set; }
            public Object saleAmount { get; set; }
            public Object price { get; set; }
            public Object count { get; set; }
        }
       
    }
}
