/*
 * Fetches external contacts in bulk by posting the caller's JSON body unchanged to the enterprise
 * WeChat batch get_by_user API. It follows the same token, request and result steps as the login
 * request. It differs in asking MDTCommonFun for the token with the EXTERNAL argument and in
 * returning the external_contact_list array.
 */
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    /// <summary>
    /// 企业微信-客户批量获取
    /// </summary>
    [MDTRequestDescription(OpType = "QYWX.MDT.EXTERNALCONTACT.BATCH")]
    public class EXTERNALCONTACTBATCHRequest : MDTRequest
    {
        private readonly string OP_METHOD = "QYWX.MDT.EXTERNALCONTACT.BATCH";
        public string token;
        public string format;
        public string timestamp;
        public string version;
        public string m_AuthId;

        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun entity = new MDTCommonFun();
            BravaliaInterfaceResult cyresult = new BravaliaInterfaceResult();
            try
            {
                string accesstoken_ = entity.QYWXaccesstoken("EXTERNAL");
                if (accesstoken_ != "")
                {
                    // The parsed value is overwritten below. Parsing here only makes null or
                    // malformed data throw before any request is sent.
                    JObject data_ = JObject.Parse(data.ToString());
                    string url = "https://qyapi.weixin.qq.com/cgi-bin/externalcontact/batch/get_by_user?access_token=" + accesstoken_;
                    // The original data text is posted as the body, so its fields must already be
                    // in the form the API expects.
                    string result = entity.PostRequestData(url, data.ToString(), 3000, true);
                    data_ = JObject.Parse(result.ToString());
                    // errcode 0 marks success. Any other value returns the raw reply in Data with
                    // an inner-error code, and a missing errcode throws into the catch block.
                    if (data_["errcode"].ToString() == "0")
                    {
                        cyresult.RetCode = 0;
                        cyresult.Data = data_["external_contact_list"];
                    }
                    else
                    {
                        cyresult.RetCode = BravaliaStatusCode.Code_InnerError;
                        cyresult.Data = result;
                    }
                }
                else
                {
                    cyresult.RetCode = BravaliaStatusCode.Code_InnerError;
                    cyresult.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                cyresult.RetCode = BravaliaStatusCode.Code_InnerError;
                cyresult.RetMsg = "内部异常";
            }
            return cyresult;
        }
    }

}
