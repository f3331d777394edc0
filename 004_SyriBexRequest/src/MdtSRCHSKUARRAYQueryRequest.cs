/*
 * Searches SKUs through the platform and attaches image URLs to each SKU found. The request data
 * goes to the SKU-array search, and the skuList array is taken from its answer. For each SKU, an
 * image query is built from its skuCode and sent to the method configured under
 * SAAS_MDT_ZT_IMAGE_QUERY. The first image entry's urls array becomes that SKU's imgUrlList, or an
 * empty string when the image query fails or returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Bravalia.Platform.Utils;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.SRCH.SKUARRAY.QUERY")]
    public class MdtSRCHSKUARRAYQueryRequest : MDTRequest
    {
        public String token = null;
        public String format = null;
        public String timestamp = null;
        public String version = null;
        public String m_AuthId = null;
        /// <summary>
        /// Execute overwrites this field with each image query, so after it runs the field holds
        /// the last query built, not the caller's data.
        /// </summary>
        public Object data = null;
        private readonly string OP_METHOD = "BFPLAT.MDT.SRCH.SKUARRAY.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            bool isExecSucc = false;
            string errMsg = string.Empty;
            JArray answerJAry = null;
            BravaliaInterfaceResult result = null;
            try
            {
                
                MDTCommonFun mctCommonFun = new MDTCommonFun();
                string methodUrl = string.Empty;
                string sendData = string.Empty;
                int serviceTimeOut = 30000;
                result = mctCommonFun.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY", serviceTimeOut, m_AuthId, "");
                // A non-zero SubRetCode or an empty array leaves isExecSucc false, so an empty
                // search is reported as a failure carrying this search result.
                if (result.SubRetCode == 0 && result.Data.ToString() != "[]")
                {                    
                    JObject answerObj = JObject.Parse(result.Data.ToString());
                    answerJAry = (JArray)JsonConvert.DeserializeObject( answerObj["skuList"].ToString());
                    for (int i = 0; i < answerJAry.Count; i++)
                    {
                        // Built before the configuration check, with type 7, size 10 and
                        // productType 0 for a SKU. It is sent only when the configured method is
                        // not empty.
                        data = "{\"imageList\":[{\"productCode\":\"" + answerJAry[i]["skuCode"] + "\",\"type\":\"7\",\"size\":\"10\",\"productType\":\"0\"}]}";
                        // Read again for each SKU. When the configured method is empty, that SKU
                        // gets no imgUrlList property at all.
                        Dictionary<string, string> DeptList = mctCommonFun.GetPZ(m_AuthId);
                        if (DeptList["SAAS_MDT_ZT_IMAGE_QUERY"] != "")
                        {
                            result = mctCommonFun.BFPLATService(data.ToString(), token, DeptList["SAAS_MDT_ZT_IMAGE_QUERY"], serviceTimeOut, m_AuthId, "");
                            if (result.SubRetCode == 0 && result.Data.ToString() != "[]" && result.Data.ToString()!="[]")
                            {
                                JArray answerJAry2 = (JArray)JsonConvert.DeserializeObject(result.Data.ToString());
                                // Only the first entry is read, since the query sent one product
                                // code.
                                answerObj = JObject.Parse(answerJAry2[0].ToString());
                                answerJAry2 = (JArray)JsonConvert.DeserializeObject( answerObj["urls"].ToString());
                                answerJAry[i]["imgUrlList"] = answerJAry2;
                            }
                            else
                            {
                                answerJAry[i]["imgUrlList"] = "";
                            }
                        }
                    }
                    isExecSucc = true;
                }                
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                errMsg = ex.Message;
                isExecSucc = false;
            }
            if (!isExecSucc)
            {
                log.Error(OP_METHOD + "失败---");
                // result is reused for the image calls, so an exception during them returns the
                // last image result here, not the search result.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = "扩展测试--调用失败", Data = result };
            }
            else
            {
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "扩展测试--调用成功", Data = answerJAry };
            }
        }
    }
}
