/*
 * Exchanges an authorization code for an open id. Execute reads APPID, SECRET and CODE from the
 * JSON in data and puts them into an OAuth2 access_token GET query with
 * grant_type=authorization_code. It passes that URL to GetRequestData, which returns the raw
 * response text. Execute parses that text and returns only the openid value as Data, or a Fail
 * result carrying errmsg and the whole response when openid is absent.
 */
using SyriBex;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System.Web;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel; 
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "MDT.GET.CODEOPENID")]
    public class CODEOPENIDRequest : MDTRequest
    {
        public object data;
        readonly string OP_METHOD = "MDT.GET.CODEOPENID";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {            
            string strResult = "";
            // data must serialize to a JSON object; a missing APPID, SECRET or CODE is
            // concatenated as an empty string rather than failing here.
            JObject tasks = JObject.Parse(data.ToString());
            strResult = GetRequestData("https://api.weixin.qq.com/sns/oauth2/access_token?appid=" 
            +tasks["APPID"] + "&secret=" + tasks["SECRET"] + "&code=" + tasks["CODE"] + "&grant_type=authorization_code");
            tasks = JObject.Parse(strResult);
            // A missing openid is the failure signal; a missing errmsg adds nothing to the
            // message, because a null token concatenates as an empty string.
            if (tasks["openid"] == null)
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Fail, RetMsg = "调用失败" + tasks["errmsg"], Data = strResult };
            strResult = (tasks["openid"]).ToString();
            
            log.Debug(OP_METHOD + "成功---");
            return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = strResult };                    

        }        
        
        /// <summary>
        /// Synchronous GET with no proxy and no keep-alive; the body is read as UTF-8, then the
        /// reader, stream and response are closed and the request is aborted. An HTTP error status
        /// makes GetResponse throw, and Execute does not catch it.
        /// </summary>
        string GetRequestData(string Url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Proxy = null;
            request.KeepAlive = false;
            request.Method = "GET";
            request.ContentType = "application/json";
            HttpWebResponse res = (HttpWebResponse)request.GetResponse();
            Stream components = res.GetResponseStream();
            StreamReader stdou = new StreamReader(components, Encoding.UTF8);
            string jsonString = stdou.ReadToEnd();
            stdou.Close();
            components.Close();
            if (res != null)
            {
                res.Close();
            }
            if (request != null)
            {
                request.Abort();
            }
            return jsonString;
        }
    }
}
