/*
 * Returns a jsapi ticket from the qyapi web service. It reads the corp id and secret from
 * MDTCommonFun.GetPZ, gets an access token from a static per-id cache (refetching it when missing
 * or near expiry), then requests the ticket with that token. Execute has no try/catch, so
 * configuration, network and JSON errors propagate to the caller. A response without a ticket is
 * returned as Fail with the raw body.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace SyriBex.Request
{
   
    [MDTRequestDescription(OpType = "40300019")]
    public class getWXTOKENRequest : MDTRequest
    {
        public object data;

        private readonly string OP_METHOD = "40300019";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Static, so tokens outlive a single request and are shared by every instance in the
        /// process, keyed by corp id.
        /// </summary>
        private static ConcurrentDictionary<string, AccessToken> tokenCache = new ConcurrentDictionary<string, AccessToken>();


        private class results
        {
            public object JLBH { get; set; }
            public object DWID { get; set; }
            public object DEPTID { get; set; }
            public object DEPTNAME { get; set; }
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            results results = new results();          
            string accessToken = "";

            MDTCommonFun mDTCommonFun = new MDTCommonFun();

          

            // The returned dictionary must contain QYWXID and QYWXSECRET; otherwise the indexer
            // throws KeyNotFoundException.
            Dictionary<string, string> pzRtn = mDTCommonFun.GetPZ("");

            string appId = pzRtn["QYWXID"];
            string appSecret = pzRtn["QYWXSECRET"];

            AccessToken accesstoken = null;

            if (tokenCache.ContainsKey(appId))
            {
                accesstoken = tokenCache[appId];
            }

            if (accesstoken == null)
            {
                accesstoken = JsonConvert.DeserializeObject<AccessToken>(GetToken(appId, appSecret));
                accesstoken.CreateTime = DateTime.Now;
                tokenCache[appId] = accesstoken;
            }
            else
            {
                // A token is refetched once fewer than 10 seconds of its lifetime remain. For
                // example, with Expires_In of 7200, a token created at time T is replaced on the
                // first call at or after T + 7190 s.
                DateTime d = (accesstoken.CreateTime).AddSeconds(accesstoken.Expires_In);
                TimeSpan sp = d.Subtract(DateTime.Now);
                if (sp.TotalSeconds < 10)
                {
                    int pan = DateTime.Compare((accesstoken.CreateTime).AddSeconds(accesstoken.Expires_In), DateTime.Now);
                    accesstoken = JsonConvert.DeserializeObject<AccessToken>(GetToken(appId, appSecret));
                    accesstoken.CreateTime = DateTime.Now;
                    tokenCache[appId] = accesstoken;
                }
            }
     
            accessToken = accesstoken.Access_token;

            JObject c = new JObject();

            // The ticket is fetched on every call; only the access token is cached.
            string Response = GetRequestData("https://qyapi.weixin.qq.com/cgi-bin/get_jsapi_ticket?access_token=" + accessToken);
            c = JObject.Parse(Response);
            // A missing "ticket" key means the service returned an error body, which is passed
            // back as Data for the caller to inspect.
            if (c["ticket"] == null)
            {
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Fail, RetMsg = "调用失败", Data = Response };
            }

            Response = c["ticket"].ToString();


            log.Debug(OP_METHOD + "成功---");

            return new BravaliaInterfaceResult()
            {
                RetCode = BravaliaStatusCode.SUCCESS,
                RetMsg = "调用成功",
                Data = Response,
            };
        }




        /// <summary>
        /// 获取token
        /// </summary>
        /// <returns></returns>
        private string GetToken(string appId, string appSecret)
        {
            //返回token数据 
            string data = "";
            // The body is parsed and then re-serialized, so a non-JSON reply throws here instead
            // of reaching the AccessToken deserializer.
            data = GetRequestData("https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid=" + appId + "&corpsecret=" + appSecret);
            JObject obj = JObject.Parse(data);
            return obj.ToString();
        }



        /// <summary>
        /// Sends a plain GET with no proxy and no keep-alive and reads the whole body as UTF-8.
        /// GetResponse throws WebException on an error status, so only successful bodies are
        /// returned.
        /// </summary>
        private string GetRequestData(string Url)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(Url);
            httpWebRequest.Proxy = null;
            httpWebRequest.KeepAlive = false;
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/json";

            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            System.IO.Stream stream = httpWebResponse.GetResponseStream();
            System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, Encoding.UTF8);

            string responseString = streamReader.ReadToEnd();

            streamReader.Close();
            stream.Close();

            if (httpWebResponse != null)
            {
                httpWebResponse.Close();
            }
            if (httpWebRequest != null)
            {
                // Aborting after the body has been read and the response closed releases the
                // request's connection.
                httpWebRequest.Abort();
            }
            return responseString;
        }


    }
}
