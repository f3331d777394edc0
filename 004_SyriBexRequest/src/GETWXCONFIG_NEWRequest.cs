/*
 * Serves a request for the values a web page needs to sign a JavaScript API configuration. It
 * reads the corp ID and secret from the configuration dictionary, then reuses or fetches an access
 * token from a static per-corp cache. It attaches a jsapi ticket to that cached token, then builds
 * a random nonce and a millisecond timestamp and signs them together with the ticket and the
 * caller's curUrl. GetToken and the ticket fetch both go through GetRequestData, and getParamSrc
 * and Sha1 turn the four values into the signature.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;
using Newtonsoft.Json;
using System.Net;
using System.Security.Cryptography;
using System.IO;
using System.Linq;

namespace SyriBex.Request {
    [MDTRequestDescription(OpType = "SAAS.MDT.GETWXCONFIG_NEW")]
    public class GETWXCONFIG_NEWRequest : MDTRequest {
        private readonly string OP_METHOD = "SAAS.MDT.GETWXCONFIG_NEW";

        /// <summary>
        /// Request payload; Execute parses its ToString as a JSON object and reads only curUrl from
        /// it.
        /// </summary>
        public object data;

        //类级别的缓存
        private static ConcurrentDictionary<string, AccessToken> tokenCache = new ConcurrentDictionary<string, AccessToken>();

        public override string GetApiName() {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log) {
            string accessToken = "";
            MDTCommonFun comm = new MDTCommonFun();  
            // GetPZ is called with an empty argument; the dictionary indexers below throw
            // KeyNotFoundException if QYWXID or QYWXSECRET is absent, and nothing in this method
            // catches it.
            Dictionary<string, string> xx = comm.GetPZ("");
            string QYWXID = xx["QYWXID"];
            string QYWXSECRET = xx["QYWXSECRET"];
            results r = new results();                 
            JObject d = JObject.Parse(this.data.ToString());

            //根据租户定义的静态缓存变量管理access_token
            AccessToken currAccessToken = null;

            //先看一下有没有缓存数据
            if (tokenCache.ContainsKey(QYWXID))
            {
                // tokenCache is static and keyed by corp ID, so every request in the process
                // shares one entry per corp; the entry holds the token, its creation time and,
                // once fetched, the jsapi ticket.
                currAccessToken = tokenCache[QYWXID];
            }

            //没有的话就接口进行获取
            if (currAccessToken == null)
            {
                // CreateTime is stamped locally rather than taken from the response, so expiry is
                // measured from the moment this server received the token.
                currAccessToken = JsonConvert.DeserializeObject<AccessToken>(GetToken(QYWXID, QYWXSECRET));
                currAccessToken.CreateTime = DateTime.Now;

                tokenCache[QYWXID] = currAccessToken;
            }
            else
            {
                //检查有无超时;截至时间减去当前时间得到剩余时间数
                DateTime ss = currAccessToken.CreateTime.AddSeconds(Convert.ToInt32(currAccessToken.Expires_In));
                // Remaining life is CreateTime plus Expires_In seconds minus now; e.g. Expires_In
                // 7200 and a token stamped 7191 seconds ago leaves 9 seconds, which is under the
                // 10-second margin below and triggers a refetch.
                TimeSpan ts = ss.Subtract(DateTime.Now);
               
                double TimeCount = ts.TotalSeconds;
                // The replacement is a newly deserialized object stored over the old entry, so a
                // ticket set on the old entry is not carried over to it.
                if (TimeCount < 10)
                {
                    currAccessToken = JsonConvert.DeserializeObject<AccessToken>(GetToken(QYWXID, QYWXSECRET));
                    currAccessToken.CreateTime = DateTime.Now;

                    tokenCache[QYWXID] = currAccessToken;
                }
            }

            accessToken = currAccessToken.Access_token;

            //步骤二.获取jsapi_ticket(不用每次都获取ticket)
            string ticketReturn = "";
            // The ticket is cached on the token entry, so it is requested only when the current
            // entry has none; after a token refresh the new entry is checked the same way.
            if(tokenCache[QYWXID].ticket == null)
            {
                JObject ticketJO = new JObject();
                ticketReturn = GetRequestData("https://qyapi.weixin.qq.com/cgi-bin/get_jsapi_ticket?access_token=" + accessToken);
                ticketJO = JObject.Parse(ticketReturn);
                // A response without a ticket field, such as an error object with errcode and
                // errmsg, ends the call with Fail and the raw response text as Data; the cached
                // token stays in place.
                if (ticketJO["ticket"] == null)
                {
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Fail, RetMsg = "调用失败", Data = ticketReturn };
                }
                ticketReturn = ticketJO["ticket"].ToString();
                if (tokenCache.ContainsKey(QYWXID))
                {
                    tokenCache[QYWXID].ticket = ticketReturn;
                }
            }
            

            r.appId = QYWXID;
            r.Access_token = tokenCache[QYWXID].Access_token;
            r.ticket = tokenCache[QYWXID].ticket;
            // The same timestamp string goes into both the response and the signed parameters, so
            // the page can reproduce the signature from what it receives.
            r.timestamp = ConvertDateTimeToLong(DateTime.Now).ToString();
            // 16 characters drawn from digits, lower-case and upper-case letters (62 symbols),
            // with no special or custom characters.
            r.nonceStr = GetRandomString(16, true, true, true, false, "");
            Dictionary<string, string> paramsMap = new Dictionary<string, string>();
            paramsMap.Add("noncestr", r.nonceStr);
            paramsMap.Add("jsapi_ticket", r.ticket);
            paramsMap.Add("timestamp", r.timestamp);
            // curUrl is required: if it is absent, d["curUrl"] is null and ToString throws, which
            // this method does not catch.
            paramsMap.Add("url", d["curUrl"].ToString());
            // Sorted key order yields jsapi_ticket=T&noncestr=N&timestamp=S&url=U, and the
            // lowercase SHA-1 hex of that string becomes the signature.
            string paramSrc = getParamSrc(paramsMap);
            string signature = Sha1(paramSrc);
            r.signature = signature;

            log.Debug(OP_METHOD + "成功---");
            return new BravaliaInterfaceResult()
            {
                RetCode = BravaliaStatusCode.OK,
                RetMsg = "调用成功",
                Data = r
            };
        }

        /// <summary>
        /// 时间转时间戳的方法
        /// </summary>
        public static long ConvertDateTimeToLong(System.DateTime time)
        {
            // Ticks are 100-nanosecond units, so dividing the difference by 10000 yields
            // milliseconds; e.g. a difference of 25,000 ticks returns 2, because integer division
            // drops the remainder.
            System.DateTime startTime = TimeZoneInfo.ConvertTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0), TimeZoneInfo.Local);
            long t = (time.Ticks - startTime.Ticks) / 10000;   //除10000调整为13位
            return t;
        }

        #region Private methods

        /// <summary>
        /// Orders entries by key ascending, appends key=value&amp; for each with values left
        /// exactly as given, then cuts the final ampersand; an empty map would make Substring
        /// receive length -1 and throw.
        /// </summary>
        private string getParamSrc(Dictionary<string, string> paramsMap)
        {
            var vDic = (from objDic in paramsMap orderby objDic.Key ascending select objDic);
            StringBuilder str = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in vDic)
            {
                string pkey = kv.Key;
                string pval = kv.Value;
                str.Append(pkey + "=" + pval + "&");
            }
            string urlencoded = str.ToString().Substring(0, str.ToString().Length - 1);
            return urlencoded;
        }
        #region 获取精细化权限操作凭证
        /// <summary>
        /// Response payload: the page receives the corp ID, the token, the ticket, and the exact
        /// timestamp, nonce and signature that were signed.
        /// </summary>
        private class results
        {
            public string appId { get; set; }
            public string Access_token { get; set; }
            public string ticket { get; set; }
            public string timestamp { get; set; }
            public string nonceStr { get; set; }
            public string signature { get; set; }
        }
        #endregion
        /// <summary>
        /// 获取access_token操作
        /// </summary>
        /// <param name="appId">企业微信的corpid</param>
        /// <param name="appSecret">企业微信应用的密钥secret</param>
        /// <returns></returns>
        private string GetToken(string appId, string appSecret)
        {
            string access_Token = "";
            // corpid and corpsecret go into the query string as they are; the body is parsed and
            // re-serialized, so malformed JSON throws here and the caller gets a reformatted copy
            // of the same object.
            access_Token = GetRequestData("https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid=" + appId + "&corpsecret=" + appSecret);
            
            //调用该方法后，会反回下列数据
            //正常情况下，微信会返回下述JSON数据包给公众号：
            //{"access_token":"ACCESS_TOKEN","expires_in":7200}
            //error: {"errcode":40029,"errmsg":"invalid code"}
            JObject obj = JObject.Parse(access_Token);
            string str = obj.ToString();

            return str;
        }

        /// <summary>
        /// Issues a plain GET with no proxy and no keep-alive and returns the body decoded as
        /// UTF-8; GetResponse throws WebException for error status codes, and nothing here catches
        /// it.
        /// </summary>
        private string GetRequestData(string Url)
        {
            HttpWebRequest getUrl = (HttpWebRequest)WebRequest.Create(Url);
            getUrl.Proxy = null;
            getUrl.KeepAlive = false;
            getUrl.Method = "GET";
            getUrl.ContentType = "application/json";
            HttpWebResponse Message = (HttpWebResponse)getUrl.GetResponse();
            System.IO.Stream stream = Message.GetResponseStream();
            StreamReader reader = new System.IO.StreamReader(stream, Encoding.UTF8);
            string content = reader.ReadToEnd();
            reader.Close();
            stream.Close();
            if (Message != null) Message.Close();
            if (getUrl != null) getUrl.Abort();
            return content;
        }

        /// <param name="length">随机字符串长度</param>
        /// <param name="useNum">是否包含数字1234567890</param>
        /// <param name="useLow">是否包含小写字母</param>
        /// <param name="useUpp">是否包含大写字母</param>
        /// <param name="useSpe">是否包含特殊字符</param>
        /// <param name="custom">要包含的自定义字符,直接输入要包含的字符列表</param>
        /// <returns>指定长度的随机字符串</returns>
        private string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            // Seeds Random from four cryptographically random bytes, so calls made in the same
            // instant still get different sequences; each of the length positions then picks one
            // character uniformly from the assembled alphabet.
            byte[] b = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(b);
            Random r = new Random(BitConverter.ToInt32(b, 0));
            string s = null, str = custom;
            if (useNum == true) { str += "0123456789"; }
            if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
            if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
            if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
            // A length of 0 returns null because s starts as null; if every flag is false and
            // custom is empty, Substring is called on an empty string and throws.
            for (int i = 0; i < length; i++)
            {
                s += str.Substring(r.Next(0, str.Length), 1);
            }
            return s;
        }
        /// <param name="str">需要计算的字符串</param>
        /// <returns></returns>
        private string Sha1(string str)
        {
            // Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving a
            // 40-character string.
            byte[] cleanBytes = Encoding.UTF8.GetBytes(str);
            byte[] hashedBytes = SHA1.Create().ComputeHash(cleanBytes);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hashedBytes) {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        #endregion
    }
}
