/*
 * Fetches data for one ID from a SOAP service. Execute reads ID from the JSON in data, calls
 * GetSPHQGW on a channel built from the configured spl address, blocks until the reply arrives and
 * parses its result string as JSON. SuccFlag decides between ERROR with ErrorMsg and OK, and both
 * carry BackObject. Any exception yields ERROR with a fixed message.
 */
using System;
using SyriBex;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using System.ServiceModel;
using SyriBex.Request.ServiceReference1;
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.GETSPHQGW.SPL")]   
    public class SAASGETSPHQGWRequest : MDTRequest
    {
        public object data;
        readonly string OP_METHOD = "SAAS.MDT.GETSPHQGW.SPL";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                JObject task = JObject.Parse(data.ToString());

                //调用商品接口
                BasicHttpBinding Binding = new BasicHttpBinding();
                // int.MaxValue removes the default 65536-byte limit on received messages.
                Binding.MaxReceivedMessageSize = 2147483647;
                // OP=GetSPHQGW is added to the configured base address, so the address stays well
                // formed only if the spl setting has no query string of its own.
                EndpointAddress PointAddre = new EndpointAddress(ConfigHelper.GetAppSetting("MDTWebApiConfig", "spl") + "?OP=GetSPHQGW");
                using ChannelFactory<SPLCWebServiceSoap> ServiceChannelFactory = new ChannelFactory<SPLCWebServiceSoap>(Binding, PointAddre);
                SPLCWebServiceSoap split = ServiceChannelFactory.CreateChannel();
                GetSPHQGWRequestBody getSPHQGWRequestBody = new GetSPHQGWRequestBody();
                // Only ID is sent; a missing key throws and is reported as the generic error.
                getSPHQGWRequestBody.ID = (task["ID"]).ToString();
                GetSPHQGWRequest getSPHQGWRequest = new GetSPHQGWRequest(getSPHQGWRequestBody);
                var result = split.GetSPHQGWAsync(getSPHQGWRequest);
                result.Wait();//阻塞当前线程，直到结果返回。
                task = JObject.Parse(result.Result.Body.GetSPHQGWResult);
                // Convert.ToInt32 of a missing SuccFlag gives 0, so such a reply counts as
                // success; on the failure path ErrorMsg must exist, or ToString throws.
                if (Convert.ToInt32(task["SuccFlag"]) != 0)
                {
                    log.Debug(OP_METHOD + "失败---");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ERROR, RetMsg = task["ErrorMsg"].ToString(), Data = task["BackObject"] };
                }
                
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = task["BackObject"] };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ERROR, RetMsg = "调用失败"};
            }
        }
    }
}
