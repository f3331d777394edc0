/*
 * Returns a WeChat JS-API ticket for the app id and secret read from configuration. The access
 * token and ticket are cached per app id in a static dictionary that every instance shares.
 * Execute reuses the cached token, or calls GetToken for a new one when there is none or fewer
 * than 10 seconds of its lifetime remain. It then calls GetRequestData for a ticket only when the
 * cached entry has none. Network and JSON errors are not caught here and propagate to the caller.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.GETWXCONFIG")]
    public class GETWXCONFIGRequest : MDTRequest
    {
        public Object data;

        class results
        {
            public Object JLBH { get; set; }
            public Object DWID { get; set; }
            public Object DEPTID { get; set; }
            public Object DEPTNAME { get; set; }
        }

        private readonly string OP_METHOD = "SAAS.MDT.GETWXCONFIG";
        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Keyed by app id; each AccessToken carries Access_token, the Expires_In lifetime in
        /// seconds, the local CreateTime stamp and the cached ticket, and lives for the life of the
        /// process.
        /// </summary>
        private static ConcurrentDictionary<string, AccessToken> tokenCache = new ConcurrentDictionary<string, AccessToken>();

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            results _results = new results();
            String accessToken = "";
            MDTCommonFun ct = new MDTCommonFun();
            // GetPZ returns a plain dictionary, so indexing throws KeyNotFoundException when
            // QYWXID or QYWXSECRET is absent.
            Dictionary<string, string> dicPZ = ct.GetPZ("");
            string appId = dicPZ["QYWXID"];
            string appSecret = dicPZ["QYWXSECRET"];
            AccessToken token = null;
            if (tokenCache.ContainsKey(appId))
            {
                token = tokenCache[appId];
            }

            if (token == null)
            {
                // CreateTime is stamped locally after deserializing, so the expiry check below
                // measures age from when this process received the token.
                token = JsonConvert.DeserializeObject<AccessToken>(GetToken(appId, appSecret));
                token.CreateTime = DateTime.Now;
                tokenCache[appId] = token;
            }
            else
            {
                // Example: Expires_In 7200 and CreateTime 10:00:00 give till 12:00:00; at 11:59:55
                // total_seconds is 5, below 10, so a new token replaces the cached one.
                DateTime till = token.CreateTime.AddSeconds(token.Expires_In);
                TimeSpan ts = till.Subtract(DateTime.Now);
                double total_seconds = ts.TotalSeconds;
                if (total_seconds < 10)
                {
                    int dateCompare = DateTime.Compare(token.CreateTime.AddSeconds(token.Expires_In), DateTime.Now);
                    token = JsonConvert.DeserializeObject<AccessToken>(GetToken(appId, appSecret));
                    token.CreateTime = DateTime.Now;
                    tokenCache[appId] = token;
                }
            }
            accessToken = token.Access_token;

            string ticket = "";
            // After the block above, the cache always holds an entry for appId, so this lookup
            // does not throw.
            if (tokenCache[appId].ticket == null)
            {
                Newtonsoft.Json.Linq.JObject pResultObj = new Newtonsoft.Json.Linq.JObject();
                ticket = GetRequestData("https://api.weixin.qq.com/cgi-bin/ticket/getticket?access_token=" + accessToken + "&type=jsapi");
                pResultObj = JObject.Parse(ticket);
                // A reply without a ticket property is returned as a failure with the raw reply as
                // Data, and nothing is stored in the cache.
                if (pResultObj["ticket"] == null)
                {
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Fail, RetMsg = "调用失败", Data = ticket };
                }
                ticket = pResultObj["ticket"].ToString();
                // The ticket is stored on the cached entry, so later calls return it without a
                // request until a token refresh replaces that entry.
                if (tokenCache.ContainsKey(appId))
                {
                    tokenCache[appId].ticket = ticket;
                }
            }

            log.Debug(OP_METHOD + "成功---");
            return new BravaliaInterfaceResult()
            {
                RetCode = BravaliaStatusCode.Success,
                RetMsg = "调用成功",
                Data = tokenCache[appId].ticket
            };

        }

        /// <summary>
        /// Requests a client-credential access token for the app id and secret and returns the raw
        /// JSON body, which Execute deserializes into AccessToken.
        /// </summary>
        private string GetToken(string appId, string appSecret)
        {
            string strResult = "";
            string url = "https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid=" + appId + "&secret=" + appSecret;
            System.Net.WebClient wc = new System.Net.WebClient();
            string getUserstr = wc.DownloadString(url);
            return getUserstr;
        }

        /// <summary>
        /// Sends a GET with no proxy and no keep-alive and returns the body decoded as UTF-8,
        /// closing the reader, stream and response before it returns.
        /// </summary>
        private string GetRequestData(string Url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Proxy = null;
            request.KeepAlive = false;
            request.Method = "GET";
            request.ContentType = "application/json";
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream myResponseStream = response.GetResponseStream();
            StreamReader myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8);
            string retString = myStreamReader.ReadToEnd();
            myStreamReader.Close();
            myResponseStream.Close();
            if (response != null)
            {
                response.Close();//别忘了关闭response
            }
            if (request != null)
            {
                request.Abort();//别忘了关闭request
            }
            return retString;
        }


    }
}
