/*
 * Fetches product details and stock for one SKU through two calls to MDTCommonFun.BFPLATService.
 * The request data is forwarded unchanged to the SKU info API. If that call succeeds, the first
 * returned element supplies the product fields, every element contributes its skuProps and a
 * channel entry, and the first element's skuCode and deptCode drive a second call to the stock
 * list API. The returns flag is set only after the SKU call succeeds, so a failed SKU call passes
 * that service's own result back unchanged. An exception becomes an OTHER_EXCEPTION result
 * carrying its message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Collections;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.XSMEDIST.QUERY")]
    public class SaveXsmQueryRequest : MDTRequest
    {
        /// <summary>
        /// 接口请求必输字段
        /// </summary>
        public string token;
        public string format;
        public string timestamp;
        public string version;
        /// <summary>
        /// Passed together with token to both service calls.
        /// </summary>
        public string m_AuthId;
        /// <summary>
        /// Its ToString text is sent as the body of the SKU info call and is also parsed as a JSON
        /// object first, so non-object text fails before any service is contacted.
        /// </summary>
        public object data;


        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "BFPLAT.MDT.XSMEDIST.QUERY";

        #region 返回
        /// <summary>
        /// 返回参数类
        /// </summary>
        class Response
        {
            /// <summary>
            /// One merged product record; the scalar members hold JTokens taken from the first SKU
            /// element, so a missing property comes out as null.
            /// </summary>
            public dynamic spuId { get; set; }
            public dynamic skuId { get; set; }
            public dynamic skuCode { get; set; }
            public dynamic skuName { get; set; }
            public dynamic barcode { get; set; }
            public dynamic sphh { get; set; }
            public dynamic spuType { get; set; }
            public dynamic categoryCode { get; set; }
            public dynamic categoryName { get; set; }
            public dynamic brandId { get; set; }
            public dynamic brandName { get; set; }
            public dynamic deliveryType { get; set; }
            public dynamic weight { get; set; }
            public dynamic price { get; set; }
            public dynamic curPrice { get; set; }
            /// <summary>
            /// Stock quantity: a string when the stock call returns rows, the integer 0 when that
            /// call fails, and null when it succeeds with an empty list.
            /// </summary>
            public dynamic kcsl { get; set; }
            public ArrayList skuProps { get; set; }
            public ArrayList qdList { get; set; }
            public dynamic imageList { get; set; }
        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            bool returns = false;
            string returnMsg = string.Empty;
            MDTCommonFun fun = new MDTCommonFun();
            Response returnArr = new Response();
            BravaliaInterfaceResult returnBack = null;
            // Holds the SKU info result, while returnBack holds the stock result or whatever is
            // returned on failure.
            BravaliaInterfaceResult returnback = null;
                try
                {

                    #region SQL语句
                        int timeout = 30000;
                        JObject optionData = JObject.Parse(data.ToString());
                        string apiName = "BFPLAT.B2COUT.SKUINFO.QUERY";
                        returnback = fun.BFPLATService(data.ToString(), token, apiName, timeout, m_AuthId);
                        // SubRetCode 0 counts as success; any other value goes to the else branch.
                        if (returnback.SubRetCode == 0)
                        {
                            apiName = "BFPLAT.B2CERP.MUTIAPI.STOCK.LIST";
                            // Data must be JSON array text; an empty array makes the [0] index
                            // throw, which ends in the OTHER_EXCEPTION result.
                            JArray dallArr = JArray.Parse(returnback.Data.ToString());
                            returnArr.spuId = dallArr[0]["spuId"];
                            returnArr.skuId = dallArr[0]["skuId"];
                            returnArr.skuCode = dallArr[0]["skuCode"];
                            returnArr.skuName = dallArr[0]["skuName"];
                            returnArr.barcode = dallArr[0]["barcode"];
                            returnArr.sphh = dallArr[0]["sphh"];
                            returnArr.spuType = dallArr[0]["spuType"];
                            returnArr.categoryCode = dallArr[0]["categoryCode"];
                            returnArr.categoryName = dallArr[0]["categoryName"];
                            returnArr.brandId = dallArr[0]["brandId"];
                            returnArr.brandName = dallArr[0]["brandName"];
                            returnArr.deliveryType = dallArr[0]["deliveryType"];
                            returnArr.weight = dallArr[0]["weight"];
                            returnArr.price = dallArr[0]["price"];
                            returnArr.curPrice = dallArr[0]["curPrice"];
                            returnArr.imageList = dallArr[0]["imgUrlList"];
                            ArrayList logArr = new ArrayList();
                            ArrayList logData = new ArrayList();
                            for (int r = 0; r < dallArr.Count; r++)
                            {
                                logArr.Add(dallArr[r]["skuProps"]);
                                // Each value is concatenated as text, so a string property appears
                                // without its JSON quotes and a missing one as an empty string;
                                // for example, channelCode W1 gives {"channelCode":"W1",...}.
                                // storeId is written out under the name storeCode.
                                string jsonqd = "{\"channelCode\":\"" + dallArr[r]["channelCode"] + "\",\"isOnSale\":\"" + dallArr[r]["isOnSale"]
                                    + "\",\"storeCode\":\"" + dallArr[r]["storeId"] + "\",\"storeName\":\"" + dallArr[r]["storeName"] + "\"}";
                                logData.Add(JObject.Parse(jsonqd));
                            }
                            returnArr.skuProps = logArr;
                            returnArr.qdList = logData;


                            string jsonString;
                            // The stock request names only the first element's SKU and department,
                            // even when the SKU call returned several elements.
                            jsonString = "{\"spItem\":[{\"goodscode\":\"" + dallArr[0]["skuCode"] + "\",\"deptcode\":\"" + dallArr[0]["deptCode"] + "\"}]}"; ;
                            returnBack = fun.BFPLATService(jsonString.ToString(), token, apiName, timeout, m_AuthId);
                            if (returnBack.SubRetCode == 0)
                            {
                                // Success is marked as soon as the stock call answers with
                                // SubRetCode 0, whether or not it returned any rows.
                                returns = true;
                                JArray jObject = JArray.Parse(returnBack.Data.ToString());
                                if (jObject.Count > 0)
                                {
                                    returnArr.kcsl = jObject[0]["stock"].ToString();

                                }
                            }
                            else
                            {
                                // A failed stock call still counts as success; stock is reported
                                // as 0 instead of failing the whole request.
                                returns = true;
                                returnArr.kcsl = 0;
                            }
                        }
                        else
                        {
                            // returns stays false, so the check below returns the SKU service's
                            // own result unchanged.
                            returnBack = returnback;
                        }

                    #endregion
                }
                catch (Exception e)
                {
                    log.Error(OP_METHOD + "异常---" + e.Message);
                    returnMsg = e.Message;
                    returns = false;
                    // The exception message goes back to the caller in RetMsg.
                    returnBack = new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = returnMsg };
                }
                #region 返回值判断


                if (!returns)
                {
                    log.Error(OP_METHOD + "失败---");
                    return returnBack;
                }
                #endregion
                log.Debug(OP_METHOD + "成功---");
                // Data is the single merged Response object, not a list.
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.Success,
                    RetMsg = "扩展测试--调用成功",
                    Data = returnArr
                };

                return result;

        }
    }
}
