/*
 * Reads one order and its goods lines from the database and returns them as a results object.
 * Execute picks the connection string and runs one query for orderNum, machineId and iDeptid. It
 * unions the header row from XSJL and XSJLT with the one from SKTXSJL and SKTXSJLT, tagging each
 * row with BJ_XSJL 1 or 0 for its source. For each header row it copies fields into the single
 * _results object and queries goods from XSJLC or SKTXSJLC according to that tag. Those goods rows
 * are appended to one goodsList. Every request or row value enters SQL through SqlValue.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.ORDER.QUERY.YA")]
    public class SAASORDERQueryYARequest : MDTRequest
    {
        public Object data;

        /// <summary>
        /// Returned order shape; fields are object so DataRow values, including DBNull for null
        /// columns, pass through as read, and goodsList starts empty and is only appended to.
        /// </summary>
        class results
        {
            public Object orderNum { get; set; }
            public Object machineId { get; set; }
            public Object tcktInx { get; set; }
            public Object orderOriginalNum { get; set; }
            public Object deliveryType { get; set; }
            public Object orderTime { get; set; }
            public Object paymentTime { get; set; }
            public Object storeId { get; set; }
            public Object storeCode { get; set; }
            public Object deptId { get; set; }
            public Object deptCode { get; set; }
            public Object totalAmount { get; set; }
            public Object totalCount { get; set; }
            public Object remark { get; set; }
            public Object status { get; set; }
            public Object payStatus { get; set; }
            public Object printCount { get; set; }

            public List<goodsList> goodsList = new List<goodsList>();
        }

        /// <summary>
        /// One goods line, filled from a single row of the goods query.
        /// </summary>
        class goodsList
        {
            public Object goodsId { get; set; }
            public Object goodsCode { get; set; }
            public Object goodsType { get; set; }
            public Object originalPrice { get; set; }
            public Object goodsName { get; set; }
            public Object storeId { get; set; }
            public Object storeCode { get; set; }
            public Object inx { get; set; }
            public Object deptId { get; set; }
            public Object deptCode { get; set; }
            public Object count { get; set; }
            public Object price { get; set; }
            public Object amount { get; set; }
            public Object discount { get; set; }
            public Object imgUrl { get; set; }

        }

        private readonly string OP_METHOD = "SAAS.MDT.ORDER.QUERY.YA";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Builds a quoted SQL string literal, doubling each single quote and mapping null to an
        /// empty literal; for example O'Neil becomes 'O''Neil'.
        /// </summary>
        private static string SqlValue(object value)
        {
            return "'" + (value == null ? "" : value.ToString()).Replace("'", "''") + "'";
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;
                results _results = new results();
                JObject jo = JObject.Parse(this.data.ToString());
                string conn = "";
                // When dbtype is "0" the connection string is derived per request by
                // MDTCommonFun.DesDecrypt from DB_ADDR and SHDM; otherwise the db setting is used.
                if(ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    conn = MDTCommonFun.DesDecrypt(jo["DB_ADDR"].ToString(),jo["SHDM"].ToString());
                else
                    conn = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                // In this branch totalCount sums XSSL over the order's lines and status is the
                // highest B2C_STATUS among lines of the same department. orderType is 0 for a
                // positive XSJE and 1 for zero or negative, e.g. 25.00 gives sign 1 and so 0,
                // while -25.00 gives 1.
                sql = @" select L.JLBH  orderNum,L.JLBH_OLD orderOriginalNum,  L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime,  Y.MDID storeId, Y.MDDM storeCode, L.XSJE totalAmount, (select sum(XSSL) from XSJLC C where C.SKTNO = L.SKTNO and C.JLBH = L.JLBH) totalCount,  L.BZ remark,(SELECT MAX(B2C_STATUS) FROM XSJLC C WHERE L.SKTNO = C.SKTNO AND L.JLBH = C.JLBH AND B.DEPTID=C.DEPTID)  status,1 payStatus,L.SKTNO machineId,L.JLBH, 1 BJ_XSJL,B.TCKT_INX tcktInx from  XSJL L, XSJLT B, B2C_MDDY Y  where B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and L.SKTNO = Y.SKTNO ";
                sql += " AND L.JLBH = " + SqlValue(jo["orderNum"]) + " AND L.SKTNO=" + SqlValue(jo["machineId"]) + " AND B.DEPTID =" + SqlValue(jo["iDeptid"]);
                sql += " union all ";
                // Same columns from the SKTXSJL tables with BJ_XSJL 0; union all keeps both rows
                // when the order exists in both sets.
                sql += " select L.JLBH orderNum,L.JLBH_OLD orderOriginalNum,  L.JYSJ orderTime, decode(sign(L.XSJE), 1, 0, 1) orderType, L.JYSJ paymentTime, Y.MDID storeId,  Y.MDDM storeCode, L.XSJE totalAmount, (select sum(XSSL) from SKTXSJLC C where C.SKTNO = L.SKTNO and C.JLBH = L.JLBH) totalCount,  L.BZ remark,(SELECT MAX(B2C_STATUS) FROM SKTXSJLC C WHERE L.SKTNO = C.SKTNO AND L.JLBH = C.JLBH AND B.DEPTID=C.DEPTID) status,1 payStatus,L.SKTNO machineId,L.JLBH, 0 BJ_XSJL,B.TCKT_INX tcktInx from SKTXSJL L, SKTXSJLT B, B2C_MDDY Y  where B.SKTNO = L.SKTNO and B.JLBH = L.JLBH and L.SKTNO = Y.SKTNO ";
                sql += " AND L.JLBH = " + SqlValue(jo["orderNum"]) + " AND L.SKTNO=" + SqlValue(jo["machineId"]) + " AND B.DEPTID =" + SqlValue(jo["iDeptid"]);

                
                var xsjl = MDTCommonFun.Table(conn, sql, OP_METHOD);

                DataTable dtGoods = new DataTable();

                // Each header row overwrites the scalar fields, so with several rows the last one
                // wins while their goods lines accumulate; with no rows the result has null fields
                // and an empty goodsList.
                foreach (DataRow item in xsjl.Rows)
                {
                    _results.orderNum = item["orderNum"];
                    _results.machineId = item["machineId"];
                    _results.orderOriginalNum = item["orderOriginalNum"];
                    _results.orderTime = item["orderTime"];
                    _results.paymentTime = item["paymentTime"];
                    _results.storeId = item["storeId"];
                    _results.storeCode = item["storeCode"];
                    _results.totalAmount = item["totalAmount"];
                    _results.totalCount = item["totalCount"];
                    _results.remark = item["remark"];
                    _results.status = item["status"];
                    _results.payStatus = item["payStatus"];
                    // printCount is set to 0 and never read from the database.
                    _results.printCount = 0;
                    _results.tcktInx = item["tcktInx"];

                    // BJ_XSJL picks the goods table that matches the header's source. price is
                    // XSJE divided by XSSL rounded to 2 places, or 0 when XSSL is 0, e.g. 10 over
                    // 3 gives 3.33. amount is XSJE minus YHJE.
                    if (Convert.ToInt32(item["BJ_XSJL"]) == 1)
                        sql = @" select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName,  C.INX inx, B.DEPTID deptId, B.BMDM deptCode, C.XSSL count, decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price,  C.XSJE - C.YHJE amount,C.ZKJE discount,   '  '  imgUrl  from XSJLC C, BM B, SPXX X  where C.DEPTID = B.DEPTID and C.SP_ID = X.SP_ID AND B.FDBH=X.FDBH AND B.DEPTID =" + SqlValue(jo["iDeptid"]) + " and C.SKTNO = " + SqlValue(item["machineId"]) + " and C.JLBH = " + SqlValue(item["orderNum"]);
                    else
                        sql = @" select rownum,X.SP_ID goodsId,X.SPCODE goodsCode,X.SPTYPE goodsType,C.LSDJ originalPrice,X.NAME goodsName,  C.INX inx, B.DEPTID deptId, B.BMDM deptCode, C.XSSL count, decode(C.XSSL, 0, 0, round(C.XSJE / C.XSSL, 2)) price,  C.XSJE - C.YHJE amount,C.ZKJE discount,   '  '  imgUrl  from SKTXSJLC C, BM B, SPXX X  where C.DEPTID = B.DEPTID and C.SP_ID = X.SP_ID AND B.FDBH=X.FDBH AND B.DEPTID =" + SqlValue(jo["iDeptid"]) + " and C.SKTNO = " + SqlValue(item["machineId"]) + " and C.JLBH = " + SqlValue(item["orderNum"]);
                    dtGoods = MDTCommonFun.Table(conn, sql, OP_METHOD);

                    foreach (DataRow itemChild in dtGoods.Rows)
                    {
                        goodsList goods = new goodsList();
                        goods.goodsId = itemChild["goodsId"];
                        goods.goodsCode = itemChild["goodsCode"];
                        goods.goodsType = itemChild["goodsType"];
                        goods.originalPrice = itemChild["originalPrice"];
                        goods.goodsName = itemChild["goodsName"];
                        // inx takes rownum, the 1-based row position in this goods result, not the
                        // stored INX column.
                        goods.inx = itemChild["rownum"];
                        goods.deptId = itemChild["deptId"];
                        goods.deptCode = itemChild["deptCode"];
                        goods.price = itemChild["price"];
                        goods.amount = itemChild["amount"];
                        goods.discount = itemChild["discount"];
                        goods.imgUrl = itemChild["imgUrl"];
                        goods.count = itemChild["count"];
                        _results.goodsList.Add(goods);
                    }
                }
                

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = _results
                };
            }
            catch (Exception ex)
            {
                // Any exception, including a bad connection or missing key, returns Failed with a
                // fixed message; the detail is only in the log.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"
                };
            }

        }
    }
}
