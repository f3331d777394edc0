/*
 * Updates a product's price and channel state through three platform calls. Execute first queries
 * with the caller's data, then queries again using the hsmId value as spuId. Only when both
 * succeed does it send an update built from the first query's spuId, spuCode and spuName, the
 * request's price and the first channelList entry. A failed query's result is returned as is, and
 * otherwise the update's result; an exception gives OTHER_EXCEPTION with its message.
 */
using System;
using SyriBex;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BFLogFactory;
using Bravalia.Platform.Utils;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.KSMEDIST.SAVE")]
    public class SaveKsmQueryRequest : MDTRequest
    {
        public string token;
        public string format;
        public string timestamp;
        public string version;
        /// <summary>
        /// token and m_AuthId are forwarded unchanged to every BFPLATService call.
        /// </summary>
        public string m_AuthId;
        
        public object data;
        readonly string OP_METHOD = "BFPLAT.MDT.KSMEDIST.SAVE";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string errMsg = string.Empty;
            MDTCommonFun common = new MDTCommonFun();
            BravaliaInterfaceResult SalerServiceresult = null;
            BravaliaInterfaceResult QueryServiceresult = null;
            BravaliaInterfaceResult QueryServiceresult1 = null;
            try
            {                         
                int TimeOut = 30000;
                
                JObject QueryData = JObject.Parse(data.ToString());
                string methodname = "BFPLAT.B2COUT.PRODUCTLIST.QUERY";
                QueryServiceresult = common.BFPLATService(data.ToString(), token, methodname, TimeOut, m_AuthId, "");
                if (QueryServiceresult.SubRetCode == 0)
                {
                    // hsmId is found case-insensitively and inserted without quotes, so
                    // {"hsmId":42} gives {"spuId":42}; a missing hsmId throws and lands in the
                    // catch.
                    string data2 = "{\"spuId\":" + (QueryData.Property("hsmId", StringComparison.InvariantCultureIgnoreCase)).Value.ToString() + "}";
                    methodname = "BFPLAT.B2COUT.PRODUCTLIST.QUERY";
                    QueryServiceresult1 = common.BFPLATService(data2, token, methodname, TimeOut, m_AuthId, "");
                    // Only the SubRetCode of the second query decides whether the update is sent.
                    if (QueryServiceresult1.SubRetCode == 0)
                    {
                        // The first query's Data must be a JSON object containing skuList (in any
                        // letter case) and spuId, spuCode and spuName; a missing skuList throws.
                        JObject columObj = JObject.Parse(((object)QueryServiceresult.Data).ToString());
                        JObject Data = JObject.Parse(((object)QueryServiceresult.Data).ToString());                                            
                        string attrO = (Data.Property("skuList", StringComparison.InvariantCultureIgnoreCase)).Value.ToString();
                        JArray JsonObKs = (JArray)JsonConvert.DeserializeObject(attrO.ToString());
                        // channelList must be a non-empty array; only element 0 supplies isOnSale
                        // and channelCode, and an empty list throws into the catch.
                        JArray JsonObQD = (JArray)JsonConvert.DeserializeObject(((object)QueryData["channelList"]).ToString());

                        methodname = "BFPLAT.B2CIN.PRODUCT.UPDATE";
                        string data1 = "{\"spuId\":\"" + columObj["spuId"] + "\",\"spuCode\":\"" + columObj["spuCode"] + "\",\"spuName\":\"" + columObj["spuName"] + "\",\"price\":\"" + QueryData["price"] + "\",\"isOnSale\":\"" + JsonObQD[0]["isOnSale"] + "\",\"channelCode\":\"" + JsonObQD[0]["channelCode"] + "\"}";
                        SalerServiceresult = common.BFPLATService(data1, token, methodname, TimeOut, m_AuthId, "");
                    }
                    else
                    {
                        SalerServiceresult = QueryServiceresult1;
                    }
                }
                else
                {
                    SalerServiceresult = QueryServiceresult;
                }
               
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" );
                errMsg = e.Message;
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = errMsg };
            }
            // Reached on every path that did not throw, including when a failed query result is
            // passed through.
            log.Debug(OP_METHOD + "成功---");
            return SalerServiceresult;
        }
    }
}
