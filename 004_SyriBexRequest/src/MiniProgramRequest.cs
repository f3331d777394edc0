/*
 * Request handlers, each bound to an OpType by its attribute, that pass a caller's code, user id
 * or message body to WeChat, WeChat Work or DingTalk HTTP APIs and return the reply in a
 * BravaliaInterfaceResult. Each Execute gets credentials from GetPZ("") or an access token from an
 * MDTCommonFun helper, parses data as JSON, builds the URL, calls GetRequestData or
 * PostRequestData, parses the reply and sets Success or Fail from its errcode. The classes share
 * no state; each call makes its own MDTCommonFun. Exceptions inside the try are logged with
 * OP_METHOD and become Fail with a fixed message and no Data.
 */
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace SyriBex.Request
{
    /// <summary>
    /// 请求小程序获取微信绑定关系接口
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.WECHATINFO.GET")]
    public class WECHATINFOGETRequest : MDTRequest
    {
        /// <summary>
        /// Expected to hold JSON object text with a code key; ToString is called on it inside the
        /// try, so a null data ends as Fail with the internal-error message.
        /// </summary>
        public object data;
        /// <summary>
        /// Returned by GetApiName and prefixed to logged exception messages; it matches the OpType
        /// in the attribute.
        /// </summary>
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.WECHATINFO.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Exchanges a mini program login code for session data using the WXID and WXSECRET
        /// settings; the raw reply text is returned in Data on both success and failure.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            // GetPZ runs before the try, so a missing WXID or WXSECRET key throws
            // KeyNotFoundException out of Execute instead of producing a Fail result.
            Dictionary<string, string> resultpairs = fun.GetPZ("");
            string WXID = resultpairs["WXID"];
            string WXSECRET = resultpairs["WXSECRET"];

            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                JObject json = JObject.Parse(data.ToString());
                // A missing code key makes json["code"] null, which string concatenation turns
                // into an empty js_code rather than an error.
                string WXURL = "https://api.weixin.qq.com/sns/jscode2session?appid=" + WXID + "&secret=" + WXSECRET + "&js_code=" + json["code"] + "&grant_type=authorization_code";
                var dataResult = fun.GetRequestData(WXURL, 3000);
                // The raw reply and WXID are logged before parsing, so a reply that is not JSON is
                // still recorded before JObject.Parse throws.
                log.Error("获取微信:" + dataResult + " WXIX=" + WXID + " ");
                json = JObject.Parse(dataResult.ToString());
                log.Error("获取微信解析:" + json + " ");
                // Failure here means only that the reply has an errcode key; a reply carrying
                // errcode with any value, even 0, gives Fail, and one without it gives Success.
                if (json.ContainsKey("errcode"))
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.Data = dataResult;
                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Success;
                    result.Data = dataResult;
                }

            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 微信公众号 通过code获取openid
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.WECHATOFFICIALACCOUNTS.GETOPENID")]
    public class WECHATOFFICIALACCOUNTSGETOPENIDRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.WECHATOFFICIALACCOUNTS.GETOPENID";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Same flow as WECHATINFOGETRequest but with the FWHID and FWHSECRET settings and the
        /// OAuth access-token endpoint; the settings are again read outside the try, so a missing
        /// key escapes Execute.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            Dictionary<string, string> resultpairs = fun.GetPZ("");
            string WXID = resultpairs["FWHID"];
            string WXSECRET = resultpairs["FWHSECRET"];

            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                JObject json = JObject.Parse(data.ToString());
                string WXURL = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + WXID + "&secret=" + WXSECRET + "&code=" + json["code"] + "&grant_type=authorization_code";
                var dataResult = fun.GetRequestData(WXURL, 3000);
                json = JObject.Parse(dataResult.ToString());
                // As above, the mere presence of errcode marks failure, unlike the handlers below
                // that compare errcode with "0".
                if (json.ContainsKey("errcode"))
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.Data = dataResult;
                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Success;
                    result.Data = dataResult;
                }

            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 微信模板消息发送
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.WECHATMESSAGE.SEND")]
    public class WECHATMESSAGESENDRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.WECHATMESSAGE.SEND";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Posts a template message with a token from FWHaccesstoken; an empty token returns Fail
        /// with the access-token message and makes no post.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.FWHaccesstoken();
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    // Appending "" turns the param token into its JSON text, or into an empty
                    // string when param is absent, and that text is posted as the body.
                    string param = json["param"] + "";
                    string WXURL = "https://api.weixin.qq.com/cgi-bin/message/template/send?access_token=" + access_token;
                    var dataResult = fun.PostRequestData(WXURL, param, 30000, true);
                    json = JObject.Parse(dataResult.ToString());
                    // This test, shared by the handlers below, needs errcode present and equal to
                    // "0"; a reply without errcode makes the indexer return null, ToString throws,
                    // and the catch reports the internal-error message instead of the reply.
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        result.Data = dataResult;
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 获取企业微信
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.WECOMINFO.GET")]
    public class WECOMINFOGETRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.WECOMINFO.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Exchanges a code for a WeChat Work mini program session, authenticating with the token
        /// from QYWXaccesstoken("") instead of an app id and secret; the raw reply text is returned
        /// either way.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    string qywxurl = "https://qyapi.weixin.qq.com/cgi-bin/miniprogram/jscode2session?access_token=" + access_token + "&js_code=" + json["code"] + "&grant_type=authorization_code";
                    string dataResult = fun.GetRequestData(qywxurl, 3000);
                    json = JObject.Parse(dataResult.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        result.Data = dataResult;
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    ///  发送企业微信消息
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.WECOMMESSAGE.SEND")]
    public class WECOMMESSAGESENDRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.WECOMMESSAGE.SEND";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Sends a WeChat Work message; param handling and the success test match
        /// WECHATMESSAGESENDRequest, but the token comes from QYWXaccesstoken("").
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    string param = json["param"] + "";
                    string qywxurl = "https://qyapi.weixin.qq.com/cgi-bin/message/send?access_token=" + access_token;
                    var dataResult = fun.PostRequestData(qywxurl, param, 30000, true);
                    json = JObject.Parse(dataResult.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        result.Data = dataResult;
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 获取钉钉 
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.MDT.DINGTALKINFO.GET")]
    public class DINGTALKINFOGETRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.MDT.DINGTALKINFO.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Resolves a DingTalk user from code with a token from DINGTALKaccesstoken(""); the raw
        /// reply text is returned whatever errcode says.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.DINGTALKaccesstoken("");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    // As with the other handlers, a missing code key becomes an empty code value
                    // in the URL.
                    string dingdingurl = "https://oapi.dingtalk.com/user/getuserinfo?access_token=" + access_token + "&code=" + json["code"];
                    string dataResult = fun.GetRequestData(dingdingurl, 3000);
                    json = JObject.Parse(dataResult.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        result.Data = dataResult;
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 获取accesstoken
    /// </summary>
    [MDTRequestDescription(OpType = "MINIPROGRAM.WECOMACCESSTOKEN.GET")]
    public class WECOMACCESSTOKENRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "MINIPROGRAM.WECOMACCESSTOKEN.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Returns only the token from QYWXaccesstoken(""), wrapped as an object with one
        /// accesstoken member; data is not read.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("");
                if (access_token != "")
                {
                    result.RetCode = BravaliaStatusCode.Success;
                    result.Data = new { accesstoken = access_token };
                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }

            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
    /// <summary>
    /// 获取企业微信 企业客户权限 
    /// </summary>
    [MDTRequestDescription(OpType = "QYWX.MDT.EXTERNALCONTACT.LIST")]
    public class EXTERNALCONTACTLISTRequest : MDTRequest
    {
        public string token;

        public string format;

        public string timestamp;

        public string version;


        public string m_AuthId;

        public object data;
        private readonly string OP_METHOD = "QYWX.MDT.EXTERNALCONTACT.LIST";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Lists the external contacts of the userid in data; the token comes from
        /// QYWXaccesstoken("EXTERNAL"), a different argument from the "" used by the other WeChat
        /// Work handlers.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("EXTERNAL");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    string qywxurl = "https://qyapi.weixin.qq.com/cgi-bin/externalcontact/list?access_token=" + access_token + "&userid=" + json["userid"];
                    string dataResult = fun.GetRequestData(qywxurl, 3000);
                    json = JObject.Parse(dataResult.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        // On success only the external_userid token is returned, as a JToken, not
                        // the whole reply; on failure the raw reply text is returned.
                        result.Data = json["external_userid"];
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }

    /// <summary>
    /// 获取企业微信 企业客户权限 
    /// </summary>
    [MDTRequestDescription(OpType = "QYWX.MDT.EXTERNALCONTACT.GET")]
    public class EXTERNALCONTACTGETRequest : MDTRequest
    {
        public string token;

        public string format;

        public string timestamp;

        public string version;


        public string m_AuthId;

        public object data;
        private readonly string OP_METHOD = "QYWX.MDT.EXTERNALCONTACT.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Fetches one external contact and reduces the reply to five contact fields plus four
        /// fields per follower; cursor is taken from data and is empty in the URL when absent.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("EXTERNAL");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    string qywxurl = "https://qyapi.weixin.qq.com/cgi-bin/externalcontact/get?access_token=" + access_token + "&external_userid=" + json["external_userid"] + "&cursor=" + json["cursor"];
                    string dataResult1 = fun.GetRequestData(qywxurl, 3000);
                    external_contact exca = new external_contact();
                    json = JObject.Parse(dataResult1.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        // The copied values stay JTokens held as Object, so absent keys become
                        // null and present ones keep their JSON type when the result is
                        // serialized.
                        JObject jsonex = JObject.Parse(json["external_contact"].ToString());
                        exca.external_userid = jsonex["external_userid"];
                        exca.name = jsonex["name"];
                        exca.avatar = jsonex["avatar"];
                        exca.corp_name = jsonex["corp_name"];
                        exca.corp_full_name = jsonex["corp_full_name"];
                        // Example: a follow_user array of two entries yields two follow_user
                        // objects in the same order; a reply with errcode "0" but no follow_user
                        // makes ToString throw, so the whole call reports the internal-error
                        // message.
                        JArray fui = JArray.Parse(json["follow_user"].ToString());
                        for (int i = 0; i < fui.Count; i++)
                        {
                            follow_user fu = new follow_user();
                            fu.description = fui[i]["description"];
                            fu.remark = fui[i]["remark"];
                            fu.remark_corp_name = fui[i]["remark_corp_name"];
                            fu.remark_mobiles = fui[i]["remark_mobiles"];
                            exca.follow_user.Add(fu);
                        }
                        result.RetCode = BravaliaStatusCode.Success;
                        result.Data = exca;
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult1;
                    }

                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
        /// <summary>
        /// Private shapes for the trimmed reply; follow_user starts as an empty list so the loop
        /// above can add to it directly.
        /// </summary>
        class external_contact
        {
            public Object external_userid { get; set; }
            public Object name { get; set; }
            public Object avatar { get; set; }
            public Object corp_name { get; set; }
            public Object corp_full_name { get; set; }
            public List<follow_user> follow_user = new List<follow_user>();

        }
        class follow_user
        {
            public Object remark { get; set; }
            public Object description { get; set; }
            public Object remark_corp_name { get; set; }
            public Object remark_mobiles { get; set; }


        }
    }

    /// <summary>
    /// 获取企业微信UserId
    /// </summary>
    [MDTRequestDescription(OpType = "QYWX.MDT.USERINFO.GET")]
    public class USERINFOGETRequest : MDTRequest
    {
        public string token;

        public string format;

        public string timestamp;

        public string version;


        public string m_AuthId;

        public object data;
        private readonly string OP_METHOD = "QYWX.MDT.USERINFO.GET";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Resolves a WeChat Work UserId from the code in data with the token from
        /// QYWXaccesstoken("").
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            MDTCommonFun fun = new MDTCommonFun();
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            try
            {
                string access_token = fun.QYWXaccesstoken("");
                if (access_token != "")
                {
                    JObject json = JObject.Parse(data.ToString());
                    string qywxurl = "https://qyapi.weixin.qq.com/cgi-bin/user/getuserinfo?access_token=" + access_token + "&code=" + json["code"];
                    string dataResult = fun.GetRequestData(qywxurl, 3000);
                    json = JObject.Parse(dataResult.ToString());
                    if (json["errcode"].ToString() == "0")
                    {
                        result.RetCode = BravaliaStatusCode.Success;
                        // Only UserId is returned; the JObject lookup needs this exact key, so a
                        // reply without it still yields Success with null Data.
                        result.Data = json["UserId"];
                    }
                    else
                    {
                        result.RetCode = BravaliaStatusCode.Fail;
                        result.Data = dataResult;
                    }
                }
                else
                {
                    result.RetCode = BravaliaStatusCode.Fail;
                    result.RetMsg = "获取accesstoken失败";
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD + "异常---" + e.Message);
                result.RetCode = BravaliaStatusCode.Fail;
                result.RetMsg = "内部异常";
            }
            return result;
        }
    }
}
