/*
 * Answers the product-list operation by chaining up to four platform queries and merging the
 * replies into one results object. The caller's JSON is sent unchanged to an SPU array search. The
 * first SPU returned supplies the copied fields, its spuCode drives an SKU page query, and its
 * categoryCode drives a category query whose property ids feed a property-detail query. Every call
 * goes through MDTCommonFun.BFPLATService with the same token, auth id and timeout.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.PRODUCTLIST.QUERY")]
    public class MdtPRODUCTLISTQueryRequest : MDTRequest
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "BFPLAT.MDT.PRODUCTLIST.QUERY";

        /// <summary>
        /// token
        /// </summary>
        public string token;

        /// <summary>
        /// format
        /// </summary>
        public string format;

        /// <summary>
        /// timestamp
        /// </summary>
        public string timestamp;

        /// <summary>
        /// version
        /// </summary>
        public string version;

        /// <summary>
        /// m_AuthId
        /// </summary>
        public string m_AuthId;

        /// <summary>
        /// 请求数据集合
        /// </summary>
        public object data;
        /// <summary>
        /// 接口名称
        /// </summary>
        /// <returns></returns>
        public override string GetApiName()
        { return OP_METHOD; }
        /// <summary>
        /// 请求执行主体
        /// </summary>
        /// <param name="mdtServiceContext">请求参数</param>
        /// <returns></returns>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            // flag is set true on only two paths; an exception or an unmet condition leaves it
            // false.
            bool flag = false;
            string reString = string.Empty;
            results result = new results();
            // res holds the latest platform reply, so a failure returns whichever call answered
            // last, or null when the first call never returned.
            BravaliaInterfaceResult res = null;
            try
            {
                MDTCommonFun mm = new MDTCommonFun();
                string OP_METHOD = string.Empty;
                string data_p = string.Empty;
                int time = 30000;
                // Parsed before the data field is overwritten below, so pageNo, pageSize and
                // typeCode still come from the caller's payload; a payload that is not a JSON
                // object throws here.
                JObject request = JObject.Parse(data.ToString());
                res = mm.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.PRODUCTARRAY.QUERY", time, m_AuthId, "");
                // The emptiness test compares text, so a reply counts as empty only when its Data
                // prints exactly as []; a nonzero code or that text leads to failure.
                if (res.SubRetCode == 0 && res.Data.ToString() != "[]")
                {
                    JObject data_ = JObject.Parse(res.Data.ToString());
                    JArray result_ = JArray.Parse(data_["spuList"].ToString());
                    JObject r = data_;
                    System.Collections.ArrayList sku = new System.Collections.ArrayList();
                    // Only the first SPU is used; an empty spuList makes result_[0] throw, and the
                    // catch turns that into failure.
                    result.spuId = result_[0]["spuId"]; result.spuName = result_[0]["spuName"]; result.spuCode = result_[0]["spuCode"]; result.categoryCode = result_[0]["categoryCode"]; result.categoryName = result_[0]["categoryName"]; result.brandId = result_[0]["brandId"]; result.brandName = result_[0]["brandName"]; result.spuType = result_[0]["spuType"]; result.minSkuPrice = result_[0]["minSkuPrice"]; result.maxSkuPrice = result_[0]["maxSkuPrice"]; result.price = result_[0]["price"]; result.weight = result_[0]["weight"];
                    System.Collections.ArrayList spuprops = new System.Collections.ArrayList();
                    // spuProps is added as one element, so spupropsList holds either the whole
                    // token or nothing when the key is absent.
                    if (result_[0]["spuProps"] != null)
                    {
                        spuprops.Add(result_[0]["spuProps"]);
                    }
                    result.spupropsList = spuprops;
                    // Builds the SKU query payload with pageNo and pageSize unquoted: spuCode A1,
                    // pageNo 1, pageSize 10 and typeCode T give
                    // {"spuCode":"A1","pageNo":1,"pageSize":10,"typeCode":"T"}; a missing request
                    // key throws on null.
                    data = "{\"spuCode\":\"" + result.spuCode + "\",\"pageNo\":" + request["pageNo"].ToString() + ",\"pageSize\":" + request["pageSize"].ToString() + ",\"typeCode\":\"" + request["typeCode"].ToString() + "\"}";
                    res = mm.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY", time, m_AuthId, "");
                    // A failed or empty SKU query leaves skuList null but does not stop the
                    // category and property lookups.
                    if (res.SubRetCode == 0 && res.Data.ToString() != "[]")
                    {
                        JObject hu = JObject.Parse(res.Data.ToString());
                        JArray we = JArray.Parse(hu["skuList"].ToString());
                        foreach (JToken asd in we)
                        {
                            sku.Add(asd);
                        }
                        result.skuList = sku;
                    }
                    data = "{\"categoryCode\":\"" + result.categoryCode + "\"}";
                    res = mm.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SPFLSX.QUERY", time, m_AuthId, "");
                    // A failed or empty category query still ends in success, with no propList; a
                    // failed property-detail query after a successful category query ends in
                    // failure.
                    if (res.SubRetCode == 0 && res.Data.ToString() != "[]")
                    {
                        JArray hu = JArray.Parse(res.Data.ToString());
                        // Only the first category entry's propIdList is used; string.Join writes
                        // each id's text, so ids [12, 15] give {"prop":"12,15"}.
                        hu = JArray.Parse(hu[0]["propIdList"].ToString());
                        data = "{\"prop\":\"" + string.Join(",", hu) + "\"}";
                        res = mm.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SPXXSX.QUERY", time, m_AuthId, "");
                        if (res.SubRetCode == 0 && res.Data.ToString() != "[]")
                        {
                            hu = JArray.Parse(res.Data.ToString());
                            System.Collections.ArrayList proplist = new System.Collections.ArrayList();
                            proplist.Add(hu);
                            result.propList = proplist;
                            flag = true;
                        }
                    }
                    else
                        flag = true;
                }

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                reString = ex.Message;
                flag = false;
            }
            if (!flag)
            {
                log.Error(OP_METHOD + "失败---");
                // Failure leaves RetCode unset and returns the last platform reply as Data instead
                // of the partial results.
                return new BravaliaInterfaceResult { RetMsg = "扩展测试--调用失败", Data = res };
            }
            else
            {
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "扩展测试--调用成功", Data = result };
            }
        }

        /// <summary>
        /// SPU fields hold raw JSON tokens; the lists hold the SKU tokens, one property-detail
        /// array, and at most one spuProps token.
        /// </summary>
        private class results
        {
            public object spuId { get; set; }
            public object spuCode { get; set; }
            public object spuName { get; set; }
            public object categoryCode { get; set; }
            public object categoryName { get; set; }
            public object brandId { get; set; }
            public object brandName { get; set; }
            public object spuType { get; set; }
            public object minSkuPrice { get; set; }
            public object maxSkuPrice { get; set; }
            public object price { get; set; }
            public object weight { get; set; }
            public System.Collections.ArrayList skuList { get; set; }
            public System.Collections.ArrayList propList { get; set; }
            public System.Collections.ArrayList spupropsList { get; set; }
        }
    }
}
