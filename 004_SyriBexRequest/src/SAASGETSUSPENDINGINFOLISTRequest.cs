/*
 * Fetches a paged list from the SPLC SOAP service's GetSuspendingInfoList operation and returns
 * the reply's BackObject. Execute reads the base URL from the GetPZ lookup and fills the request
 * body from the JSON payload: MSGID is optional, two paging integers follow, and then three
 * strings. It blocks on the async call, parses the JSON string reply, and picks Success or
 * NetBusinessFlow from SuccFlag. Any exception, such as a missing required key, yields
 * SystemError.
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
        [MDTRequestDescription(OpType = ("SAAS.MDT.GETSUSPENDINGINFOLIST.SPL"))]
        public class SAASGETSUSPENDINGINFOLISTRequest : MDTRequest
        {
            /// <summary>
            /// Payload whose ToString() must be a JSON object; the MSGID key must exist even when
            /// its value is empty.
            /// </summary>
            public object data;
            private readonly string OP_METHOD = "SAAS.MDT.GETSUSPENDINGINFOLIST.SPL";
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
                    var pz = mdtFun.GetPZ("");
                    var URL = pz["BFSPL_URL"];
                    var Secret = pz["BFSPL_SECRET"];
                    var Key = pz["BFSPL_KEY"];
                    // Note that the OP value here starts with an upper-case letter, unlike the
                    // other SPLC operations.
                    EndpointAddress endpoints = new EndpointAddress(URL + "?OP=GetSuspendingInfoList");
                    ChannelFactory<ServiceReference1.SPLCWebServiceSoap> channelFactory = new ChannelFactory<ServiceReference1.SPLCWebServiceSoap>(binding, endpoints);
                    ServiceReference1.SPLCWebServiceSoap channel = channelFactory.CreateChannel();
                    //查询条件
                    ServiceReference1.GetSuspendingInfoListRequestBody requestaa = new ServiceReference1.GetSuspendingInfoListRequestBody();
                    // An empty MSGID is not copied, so the body keeps its default MSGID. A key
                    // that is missing entirely still throws on ToString().
                    if (jsonTemp["MSGID"].ToString() != "")
                    {
                        requestaa.MSGID = jsonTemp["MSGID"].ToString();
                    }
                    // Convert.ToInt32 turns a missing key into 0 and accepts numeric strings. For
                    // example, "2" becomes 2, while "abc" throws a FormatException that ends in
                    // SystemError.
                    requestaa.PAGEINDEX = Convert.ToInt32(jsonTemp["PAGEINDEX"]);
                    requestaa.PAGESIZE = Convert.ToInt32(jsonTemp["PAGESIZE"]);
                    // PERSONID, FDBH and STATUS are required; if any is absent, ToString() on null
                    // throws.
                    requestaa.PERSONID = jsonTemp["PERSONID"].ToString();
                    requestaa.FDBH = jsonTemp["FDBH"].ToString();
                    requestaa.STATUS = jsonTemp["STATUS"].ToString();
                    ServiceReference1.GetSuspendingInfoListRequest aa = new ServiceReference1.GetSuspendingInfoListRequest(requestaa);
                    Task<ServiceReference1.GetSuspendingInfoListResponse> response = channel.GetSuspendingInfoListAsync(aa);
                    // The blocking wait makes the call synchronous; faults arrive as an
                    // AggregateException.
                    response.Wait();
                    jsonTemp = JObject.Parse(response.Result.Body.GetSuspendingInfoListResult);
                    // A SuccFlag of 0, or a missing one (null converts to 0), is treated as
                    // success.
                    if (Convert.ToInt32(jsonTemp["SuccFlag"]) == 0)
                    {
                        log.Debug(OP_METHOD + "成功---");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = jsonTemp["BackObject"] };
                    }
                    else
                    {
                        log.Debug(OP_METHOD + "失败---");
                        // ErrorMsg must exist in a failure reply, or this line throws and
                        // SystemError is returned.
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.NetBusinessFlow, RetMsg = jsonTemp["ErrorMsg"].ToString(), Data = jsonTemp["BackObject"] };
                    }
                }
                catch (Exception ex)
                {
                    log.Error(OP_METHOD + "异常---" + ex.Message);
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.SystemError, RetMsg = "调用失败" };
                }
            }

        }
}
