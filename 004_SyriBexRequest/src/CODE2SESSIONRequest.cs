/*
 * Exchanges a mini-program login code for the caller's user id through the enterprise WeChat
 * jscode2session API. Execute gets an access token from MDTCommonFun and reads the code field from
 * the JSON text in data. It then sends a GET request and maps the reply onto a
 * BravaliaInterfaceResult.
 */
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    /// <summary>
    /// 企业微信-小程序登录
    /// </summary>
    [MDTRequestDescription(OpType = "QYWX.MDT.CODE2SESSION.GET")]
    public class CODE2SESSIONRequest : MDTRequest
    {
        private readonly string OP_METHOD = "QYWX.MDT.CODE2SESSION.GET";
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
                // If the token comes back empty, the failure branch runs and the API is never
                // contacted.
                string accesstoken_ = entity.QYWXaccesstoken("");
                if (accesstoken_ != "")
                {
                    // data must hold JSON object text with a code field; a null or malformed value
                    // throws, and the catch block turns that into an inner error.
                    JObject data_ = JObject.Parse(data.ToString());
                    string url = "https://qyapi.weixin.qq.com/cgi-bin/miniprogram/jscode2session?access_token=" + accesstoken_ + "&js_code=" + data_["code"] + "&grant_type=authorization_code";
                    string result = entity.GetRequestData(url, 3000);
                    data_ = JObject.Parse(result.ToString());
                    // The reply carries errcode 0 on success. If a reply has no errcode, the
                    // indexer returns null, ToString throws, and the catch block handles it.
                    if (data_["errcode"].ToString() == "0")
                    {
                        cyresult.RetCode = 0;
                        cyresult.Data = data_["userid"];
                    }
                    else
                    {
                        cyresult.RetCode = BravaliaStatusCode.Code_InnerError;
                        // On an API error the raw reply text goes back in Data and RetMsg stays
                        // unset, so callers find the error details in Data.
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
