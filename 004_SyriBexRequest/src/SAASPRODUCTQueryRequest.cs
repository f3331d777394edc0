/*
 * Searches products one page at a time by joining SPXX to SPFL on SPFLID. It adds a filter for
 * each non-empty request field among category, brand, name, code, SPGG, SPHH and a price range,
 * then orders by SP_ID. It numbers the rows with Oracle's rownum and keeps only the requested
 * page. Rows become results objects, and any exception is logged and reported as DATABASE_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;

namespace SyriBex.Request
{
    /// <summary>
    /// 商品查询
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCT.QUERY")]
    public class SAASPRODUCTQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCT.QUERY";
        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;
                List<results> list = new List<results>();
                JObject d = JObject.Parse(this.data.ToString());
                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // Both values default to 0 when absent or empty; with these defaults the range
                // computed below is 1 to 0 and matches nothing, so callers must send both values
                // to get any rows. Non-numeric text throws and the call fails.
                int pageSize = 0;   //每页显示的数据条数
                int pageNo = 0;     //当前第几页数据
                if (d.Property("pageSize") != null && d["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(d["pageSize"]);
                }
                if (d.Property("pageNo") != null && d["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(d["pageNo"]);
                }
                
                //如果字段为空则不作为查询条件

                #region 列表查询
                sql = " SELECT * FROM (select rownum YM, Z.* FROM (SELECT A.SP_ID,A.SPCODE,A.BARCODE,A.NAME,A.MIN_LSDJ FROM SPXX A,SPFL B WHERE A.SPFLID=B.SPFLID ";
                
                //商品分类
                if (d.Property("categoryCode") != null && d["categoryCode"].ToString() != "")
                {
                    // categoryCode and brandId accept a comma-separated list of numbers or quoted
                    // strings, checked by SqlValue.InList; e.g. 3,5 becomes IN (3,5).
                    sql += " AND B.SPFL IN (" + SqlValue.InList(d["categoryCode"]) + ") ";
                }
                //商品品牌
                if (d.Property("brandId") != null && d["brandId"].ToString() != "")
                {
                    sql += " AND A.SB IN (" + SqlValue.InList(d["brandId"]) + ") ";
                }
                //商品名称
                if (d.Property("spuName") != null && d["spuName"].ToString() != "")
                {
                    // Name, code, SPGG and SPHH are exact matches, not patterns; quotes inside the
                    // value are doubled by SqlValue.Text.
                    sql += " AND A.NAME = '" + SqlValue.Text(d["spuName"]) + "' ";
                }
                //商品货号
                if (d.Property("spuCode") != null && d["spuCode"].ToString() != "")
                {
                    sql += " AND A.SPCODE = '" + SqlValue.Text(d["spuCode"]) + "' ";
                }
                //SPGG
                if (d.Property("SPGG") != null && d["SPGG"].ToString() != "")
                {
                    sql += " AND A.SPGG = '" + SqlValue.Text(d["SPGG"]) + "' ";
                }
                //SPHH
                if (d.Property("SPHH") != null && d["SPHH"].ToString() != "")
                {
                    sql += " AND A.SPHH = '" + SqlValue.Text(d["SPHH"]) + "' ";
                }
                //商品价格下限
                if (d.Property("FromPrice") != null && d["FromPrice"].ToString() != "")
                {
                    // Both price bounds are inclusive and can be sent alone or together.
                    sql += " AND A.MIN_LSDJ >= " + SqlValue.Number(d["FromPrice"]);
                }
                //商品价格上限
                if (d.Property("ToPrice") != null && d["ToPrice"].ToString() != "")
                {
                    sql += " AND A.MIN_LSDJ <= " + SqlValue.Number(d["ToPrice"]);
                }
                // rownum is assigned over the already sorted inner query, so the outer filter
                // pages over rows in SP_ID order; e.g. pageSize 20 and pageNo 3 select YM 41 to
                // 60.
                sql += " ORDER BY A.SP_ID )Z) WHERE YM BETWEEN " + (pageSize * (pageNo-1)+1) +" AND "+ pageSize*pageNo;
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    // Output names differ from column names: SP_ID becomes spuId, NAME becomes
                    // spuName, SPCODE becomes spuCode, and MIN_LSDJ becomes price.
                    r.spuId = dr["SP_ID"];
                    r.spuName = dr["NAME"];
                    r.spuCode = dr["SPCODE"];
                    r.barcode = dr["BARCODE"];
                    r.price = dr["MIN_LSDJ"];
                    list.Add(r);
                }
                #endregion

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.DATABASE_ERROR,
                    RetMsg = "调用失败"
                };
            }
        }

        #region Private methods
        #region 列表
        private class results
        {
            //SPUID
            public object spuId { get; set; }
            //SPU名称
            public object spuName { get; set; }
            //SPU货号
            public object spuCode { get; set; }
            //商品条形码
            public object barcode { get; set; }
            //商品价格
            public object price { get; set; }
        }
        #endregion

        #endregion
    }
}
