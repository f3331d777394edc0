/*
 * Fetches one product page through the BFPLAT service and merges the SKU lists for its products
 * into a single JSON object. Execute parses the caller's data as a JSON object and sends a product
 * query for its spuId and typeCode. For each entry in the returned spuList, it then sends a SKU
 * query carrying that spuCode plus the caller's paging and filter fields. Each successful SKU
 * response is spliced into the product response text, which is parsed into the JObject returned as
 * Data.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex.Request;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System;

namespace SyriBex.Request
{
    #region OpenRequest

    /// 
    /// MdtSRCHMERCHANTARRAYSKUARRAYQueryRequest 
    /// 
	[MDTRequestDescription(OpType = "BFPLAT.MDT.SRCH.PRODUCTARRAY.SKUARRAY.QUERY")]
     public class MdtSRCHMERCHANTARRAYSKUARRAYQueryRequest : MDTRequest
    {

        
		/// <summary>
        ///令牌 开放平台生成的接口调用密钥
		/// </summary>
		public string token;
		/// <summary>
        ///响应数据格式：XML | JSON
		/// </summary>
		public string format;
		/// <summary>
        ///调用时间 yyyy-MM-dd HH:mm:ss
		/// </summary>
		public string timestamp;
		/// <summary>
        ///API协议版本号
		/// </summary>
		public string version;
		/// <summary>
        ///身份ID
		/// </summary>
		public string m_AuthId;		
		/// <summary>
        ///业务数据
		/// </summary>
		public object data;

        private readonly string OP_METHOD = "BFPLAT.MDT.SRCH.PRODUCTARRAY.SKUARRAY.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Missing fields become an empty string instead of causing a null reference when the
        /// outgoing request is built.
        /// </summary>
        private static string TextOf(JToken value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        /// <summary>
        /// Turns numeric strings into numbers so paging values go out as JSON numbers. For example,
        /// "20" becomes 20, while "abc", a value that is already a number, or null is returned
        /// unchanged.
        /// </summary>
        private static JToken NumberOf(JToken value)
        {
            if (value != null && value.Type == JTokenType.String && long.TryParse((string)value, out long number))
            {
                return new JValue(number);
            }
            return value;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {


            bool c = false;
            string err = string.Empty;
            JObject json = null;
            string returnJsonStr = null;
            BravaliaInterfaceResult chgResult = null;

            try
            {
                MDTCommonFun mdtCommonFun = new MDTCommonFun();
                string retcode = string.Empty;
                string retdesc = string.Empty;
                //先从BFPLAT查询列表
                int nTimeOut = 30000;
                JObject jsonIn = JObject.Parse(data.ToString());

                // The product query always asks for page 1 with a page size of 1; the caller's own
                // pageNo and pageSize are used only in the SKU queries.
                string productQuery = new JObject(
                    new JProperty("spuId", TextOf(jsonIn["spuId"])),
                    new JProperty("pageNo", 1),
                    new JProperty("pageSize", 1),
                    new JProperty("typeCode", TextOf(jsonIn["typeCode"]))).ToString(Formatting.None);
                chgResult = mdtCommonFun.BFPLATService(productQuery, token, "BFPLAT.B2COUT.SRCH.PRODUCTARRAY.QUERY", nTimeOut, m_AuthId, "");

                // If this query fails or returns "[]", c stays false and the failure result
                // carries this product response as Data.
                if (chgResult.SubRetCode == 0 && chgResult.Data.ToString() != "[]")
                {
                    JObject jsonObj = JObject.Parse(chgResult.Data.ToString());
                    JArray arr = (JArray)JsonConvert.DeserializeObject(jsonObj["spuList"].ToString());

                    returnJsonStr = chgResult.Data.ToString();
                    //再依次查询skuid
                    for (int i = 0; i < arr.Count; i++)
                    {
                        data = new JObject(
                            new JProperty("spuCode", TextOf(arr[i]["spuCode"])),
                            new JProperty("pageNo", NumberOf(jsonIn["pageNo"])),
                            new JProperty("pageSize", NumberOf(jsonIn["pageSize"])),
                            new JProperty("typeCode", TextOf(jsonIn["typeCode"])),
                            new JProperty("isOnSale", TextOf(jsonIn["isOnSale"])),
                            new JProperty("channelCode", TextOf(jsonIn["channelCode"]))).ToString(Formatting.None);
                        chgResult = mdtCommonFun.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY", nTimeOut, m_AuthId, "");
                        if (chgResult.SubRetCode == 0 && chgResult.Data.ToString() != "[]")
                        {

                            jsonObj = JObject.Parse(chgResult.Data.ToString());
                            // A SKU response without a skuList key throws here, which fails the
                            // whole call through the catch.
                            JArray jsonArr = (JArray)JsonConvert.DeserializeObject(jsonObj["skuList"].ToString());
                            // Joins the two JSON objects as text by dropping the last character of
                            // the accumulated string and the first character of the SKU response.
                            // For example, {"spuList":[…]} and {"skuList":[…],"n":1} become
                            // {"spuList":[…],"skuList":[…],"n":1}. This assumes both texts start
                            // with { and end with }, with no surrounding whitespace.
                            returnJsonStr = returnJsonStr.Substring(0, returnJsonStr.Length - 1);
                            returnJsonStr = returnJsonStr + "," + chgResult.Data.ToString().Substring(1, chgResult.Data.ToString().Length - 1);
                        }
                    }
                    // Any parse error in the spliced text goes to the catch and fails the call.
                    json = JObject.Parse(returnJsonStr);

                    c = true;

                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                err = ex.Message;
                c = false;
            }
            

            // On failure, Data holds the last service result, which may be a SKU response, or null
            // if an exception occurred before the first call returned.
            if (!c)
            {
                log.Error(OP_METHOD + "失败---");
                return new BravaliaInterfaceResult()
                {
                    RetMsg = "扩展测试--调用失败",
                    Data = chgResult
                };
            }

            log.Debug(OP_METHOD + "成功---");
            return new BravaliaInterfaceResult()
            {
                RetCode = BravaliaStatusCode.Success,
                RetMsg = "扩展测试--调用成功",
                Data = json
            };

        }
    }

    #endregion
}
