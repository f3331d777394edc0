/*
 * Calls the SPLC SOAP service's getSPBtnStatus operation with MSGID, JLBH and PERSONID from the
 * JSON payload and maps the JSON reply to a BravaliaInterfaceResult. The endpoint is the GetPZ URL
 * plus an OP query parameter. Execute waits on the async call, parses the returned string, and
 * uses SuccFlag to choose Success or NetBusinessFlow. Parse errors, missing keys and transport
 * faults all end in the catch as SystemError.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex.Controllers;
using Newtonsoft.Json.Linq;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace SyriBex.Request
{
        [MDTRequestDescription(OpType = ("SAAS.MDT.GETSPBTNSTATUS.SPL"))]
        public class SAASGETSPBTNSTATUSRequest : MDTRequest
        {
            /// <summary>
            /// Payload whose ToString() must yield a JSON object holding the MSGID, JLBH and
            /// PERSONID keys.
            /// </summary>
            public object data;

            private readonly string OP_METHOD = "SAAS.MDT.GETSPBTNSTATUS.SPL";
            public override string GetApiName()
            {
                return OP_METHOD;
            }
            public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
            {

                try
                {

                    JObject jsonTemp = JObject.Parse(data.ToString());
                    BasicHttpBinding binding = new BasicHttpBinding();
                    binding.MaxReceivedMessageSize = 2147483647;
                    MDTCommonFun mdtFun = new MDTCommonFun();
                    var pz=mdtFun.GetPZ("");
                    var URL = pz["BFSPL_URL"];
                    var Secret = pz["BFSPL_SECRET"];
                    var Key = pz["BFSPL_KEY"];
                    EndpointAddress endpoints = new EndpointAddress(URL + "?OP=getSPBtnStatus");
                    using ChannelFactory<ServiceReference1.SPLCWebServiceSoap> channelFactory = new ChannelFactory<ServiceReference1.SPLCWebServiceSoap>(binding, endpoints);
                    // The factory declared with using above is disposed as the try block exits,
                    // after the returned result has been built.
                    ServiceReference1.SPLCWebServiceSoap channel = channelFactory.CreateChannel();
                    //查询条件

                    ServiceReference1.getSPBtnStatusRequestBody requestaa = new ServiceReference1.getSPBtnStatusRequestBody();
                    // All three keys must be present. A missing one makes ToString() throw, and
                    // the request is not sent.
                    requestaa.MSGID = jsonTemp["MSGID"].ToString();
                    requestaa.JLBH = jsonTemp["JLBH"].ToString();
                    requestaa.PERSONID = jsonTemp["PERSONID"].ToString();
                    ServiceReference1.getSPBtnStatusRequest aa = new ServiceReference1.getSPBtnStatusRequest(requestaa);
                    Task<ServiceReference1.getSPBtnStatusResponse> response = channel.getSPBtnStatusAsync(aa);
                    // Blocking here turns the async proxy call into a synchronous one; a fault
                    // rethrows as an AggregateException.
                    response.Wait();

                    jsonTemp = JObject.Parse(response.Result.Body.getSPBtnStatusResult);

                    // Example: a reply with SuccFlag 1 converts to 1 and takes the else branch,
                    // while 0 or an absent SuccFlag (null converts to 0) takes the success branch.
                    if (Convert.ToInt32(jsonTemp["SuccFlag"]) == 0)
                    {
                        log.Debug(OP_METHOD + "成功---");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = jsonTemp["BackObject"] };
                    }
                    else
                    {
                        log.Debug(OP_METHOD + "失败---");
                        // ErrorMsg becomes RetMsg, and BackObject is still returned as Data.
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.NetBusinessFlow, RetMsg = jsonTemp["ErrorMsg"].ToString(), Data = jsonTemp["BackObject"] };
                    }
                }
                catch (Exception ex)
                {
                    // The log keeps only ex.Message. For an AggregateException from Wait that is
                    // the wrapper's message, not the inner one.
                    log.Error(OP_METHOD + "异常---" + ex.Message);
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SystemError, RetMsg = "调用失败" };
                }
            }
        }
}
