/*
 * Changes the level of one VIP contract through the CRM SOAP UpdateContractLevel call. The request
 * is built from data and also carries storeCode and the RYDM and RYMC values. Execute builds the
 * header and request and blocks on UpdateContractLevelAsync. It throws the service's msg when
 * UpdateContractLevelResult is false, so every failure goes through the catch. The catch returns
 * Failed with the exception message appended.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.Http;
using System.Web;
using System.Net.Http.Headers;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.CANCELCONTRACT.CW")]
    public class SAASCANCELCONTRACTCWRequest : MDTRequest
    {
        public Object data;

        private readonly string OP_METHOD = "SAAS.MDT.CANCELCONTRACT.CW";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                JObject jo = JObject.Parse(this.data.ToString());
                BasicHttpBinding bind = new BasicHttpBinding();
                // Int32.MaxValue lifts the receive size limit for SOAP replies.
                bind.MaxReceivedMessageSize = 0x7fffffff;
                // The endpoint comes from the crm setting under MDTWebApiConfig; a malformed
                // address throws into the catch.
                EndpointAddress add = new EndpointAddress(ConfigHelper.GetAppSetting("MDTWebApiConfig", "crm"));

                ChannelFactory<ServiceReference.PosWebServiceSoap> cf = new ChannelFactory<ServiceReference.PosWebServiceSoap>(bind, add);
                ServiceReference.PosWebServiceSoap crmClient = cf.CreateChannel();
                ServiceReference.UpdateContractLevelRequest ucLevelRequest = new ServiceReference.UpdateContractLevelRequest();
                ServiceReference.CrmSoapHeader csh = new ServiceReference.CrmSoapHeader();
                csh.UserId = jo["UserId"].ToString();
                csh.Password = jo["Password"].ToString();
                ucLevelRequest.CrmSoapHeader = csh;
                // A missing vipId converts to 0 instead of throwing, while a non-numeric one
                // throws.
                ucLevelRequest.vipId = Convert.ToInt32(jo["vipId"]);
                // JObject lookups are case-sensitive, so the request must use exactly ContractNo
                // and NewLevel; a missing key throws NullReferenceException on ToString.
                ucLevelRequest.contractNo = jo["ContractNo"].ToString();
                ucLevelRequest.newLevel = jo["NewLevel"].ToString();
                ucLevelRequest.storeCode = jo["storeCode"].ToString();
                ucLevelRequest.RYDM = jo["RYDM"].ToString();
                ucLevelRequest.RYMC = jo["RYMC"].ToString();
                var result = crmClient.UpdateContractLevelAsync(ucLevelRequest);
                // Blocks until the reply arrives; a faulted call rethrows as an AggregateException
                // into the catch.
                result.Wait(); //等待

                if (!result.Result.UpdateContractLevelResult)
                    throw new Exception(result.Result.msg);

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功"
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"+ex.Message
                };
            }
        }
    }
}
