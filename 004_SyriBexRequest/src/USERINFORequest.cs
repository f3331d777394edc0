/*
 * Exchanges an authorization code from the caller for the user's openid data through the OAuth
 * access_token endpoint. App id and secret come from GetPZ configuration. The exchange runs only
 * after QYWXaccesstoken returns a non-empty token. The raw reply text is returned as Data whether
 * or not it reports an error.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "WX.MDT.USERINFO.GET")]
    public class USERINFORequest : MDTRequest
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "WX.MDT.USERINFO.GET";

        /// <summary>
        /// token
        /// </summary>
        public string token;

        /// <summary>
        /// format
        /// </summary>
        public string format;

        /// <summary>
        /// timestamp
        /// </summary>
        public string timestamp;

        /// <summary>
        /// version
        /// </summary>
        public string version;

        /// <summary>
        /// m_AuthId
        /// </summary>
        public string m_AuthId;

        /// <summary>
        /// 请求数据集合
        /// </summary>
        public object data;

        public override string GetApiName()
        { return OP_METHOD; }

        /// <summary>
        /// 请求执行主体
        /// </summary>
        /// <param name="mdtServiceContext">请求参数</param>
        /// <returns></returns>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {

            MDTCommonFun mm = new MDTCommonFun();
            // These lookups sit outside the try, so a missing WXID or WXSECRET key throws to the
            // caller.
            Dictionary<string, string> PZ = mm.GetPZ("");
            string appid = PZ["WXID"];
            string secret = PZ["WXSECRET"];
            BravaliaInterfaceResult res0 = new BravaliaInterfaceResult();
            try
            {
                string accesstoken = mm.QYWXaccesstoken("");
                if (accesstoken != "")
                {
                    JObject request = JObject.Parse(data.ToString());
                    // The code from data goes into the query string as its JSON text; a missing
                    // code adds nothing.
                    string url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appid + "&secret=" + secret + "&code=" + request["code"] + "&grant_type=authorization_code";
                    string resultopenid = mm.GetRequestData(url, 3000);
                    request = JObject.Parse(resultopenid.ToString());
                    // A reply without errcode, or with errcode 0, counts as success, while errcode
                    // 1, for example, gives Error; a reply that is not JSON has already thrown in
                    // the parse above.
                    if (request["errcode"] == null || request["errcode"].ToString() == "0")
                    {
                        res0.RetCode = BravaliaStatusCode.Success;
                        res0.Data = resultopenid;
                    }
                    else
                    {
                        res0.RetCode = BravaliaStatusCode.Error;
                        res0.Data = resultopenid;
                    }
                }
                else
                {
                    res0.RetCode = BravaliaStatusCode.Error;
                    res0.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception ex)
            {
                // Covers a bad data payload, a failed request and a non-JSON reply; each returns
                // Error with a fixed message.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                res0.RetCode = BravaliaStatusCode.Error;
                res0.RetMsg = "内部异常";
            }
            return res0;

        }
    }
}
