/*
 * Looks up a list of products through the BFPLAT service and adds each product's image URLs to it.
 * Execute first sends the caller's data unchanged to the merchant-array query. For each item in
 * the returned spuList, it then builds an image request from the item's spuCode. It sends that
 * request to the operation named by the SAAS_MDT_ZT_IMAGE_QUERY setting for the caller's m_AuthId.
 * Each item gains an imgUrlList field holding a URL array or an empty string, and the whole array
 * becomes the success result's Data.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex.Request;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;

namespace SyriBex.Request
{
    #region OpenRequest

    /// 
    /// MdtSRCHMERCHANTARRAYQueryRequest 
    /// 
	[MDTRequestDescription(OpType = "BFPLAT.MDT.SRCH.MERCHANTARRAY.QUERY")]
     public class MdtSRCHMERCHANTARRAYQueryRequest : MDTRequest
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

        private readonly string OP_METHOD = "BFPLAT.MDT.SRCH.MERCHANTARRAY.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Success requires the first query to return SubRetCode 0 and data other than "[]". A
        /// non-zero code or an empty list leaves c false, so the method returns Fail with the last
        /// service result as Data. That result is null if an exception occurred before the first
        /// call returned.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {


            bool c = false;
            string err = string.Empty;
            JArray arr = null;
            BravaliaInterfaceResult chgResult = null;

            try
            {
                MDTCommonFun mdtCommonFun = new MDTCommonFun();
                string retcode = string.Empty;
                string retdesc = string.Empty;
                //先从BFPLAT查询列表
                int nTimeOut = 30000;
                chgResult = mdtCommonFun.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.MERCHANTARRAY.QUERY", nTimeOut, m_AuthId, "");


                if (chgResult.SubRetCode == 0 && chgResult.Data.ToString() != "[]")
                {
                    JObject jsonObj = JObject.Parse(chgResult.Data.ToString());
                    // The list response must be an object with a spuList array; a missing key or a
                    // non-array value throws, and the catch turns that into a failure.
                    arr = (JArray)JsonConvert.DeserializeObject(jsonObj["spuList"].ToString());

                    //再依次查询商品图片
                    for (int i = 0; i < arr.Count; i++)
                    {
                        // Overwrites the request's data field, so after the loop it holds the last
                        // image request rather than the caller's input. The type, size and
                        // productType values are sent as fixed strings.
                        data = new JObject(
                            new JProperty("imageList", new JArray(
                                new JObject(
                                    new JProperty("productCode", arr[i]["spuCode"]?.ToString() ?? string.Empty),
                                    new JProperty("type", "7"),
                                    new JProperty("size", "10"),
                                    new JProperty("productType", "1"))))).ToString(Formatting.None);
                        
                        // The settings are read again for every item. If the
                        // SAAS_MDT_ZT_IMAGE_QUERY key is absent, the dictionary indexer throws
                        // KeyNotFoundException and the whole call fails. If the value is empty,
                        // the image lookup is skipped.
                        Dictionary<string, string> dic = mdtCommonFun.GetPZ(m_AuthId);
                        if (dic["SAAS_MDT_ZT_IMAGE_QUERY"] != "")
                        {
                            chgResult = mdtCommonFun.BFPLATService(data.ToString(), token, dic["SAAS_MDT_ZT_IMAGE_QUERY"], nTimeOut, m_AuthId, "");
                            if (chgResult.SubRetCode == 0 && chgResult.Data.ToString() != "[]")
                            {
                                // Only the first element of the image response is used; its urls
                                // array becomes the item's imgUrlList.
                                JArray jsonArr = (JArray)JsonConvert.DeserializeObject(chgResult.Data.ToString());
                                jsonObj = JObject.Parse(jsonArr[0].ToString());
                                jsonArr = (JArray)JsonConvert.DeserializeObject(jsonObj["urls"].ToString());
                                arr[i]["imgUrlList"] = jsonArr;
                            }
                            else
                            {
                                // A failed or empty image lookup does not fail the call; the item
                                // just gets an empty string.
                                arr[i]["imgUrlList"] = "";
                            }
                        }
                        else
                        {
                            arr[i]["imgUrlList"] = "";
                        }
                            
                    }

                    c = true;

                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                err = ex.Message;
                c = false;
            }
            

            if (!c)
            {
                log.Error(OP_METHOD + "失败---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Fail,
                    RetMsg = "扩展测试--调用失败",
                    Data = chgResult
                };
            }

            log.Debug(OP_METHOD + "成功---");
            return new BravaliaInterfaceResult()
            {
                RetCode = BravaliaStatusCode.Success,
                RetMsg = "扩展测试--调用成功",
                Data = arr
            };

        }
    }

    #endregion
}
