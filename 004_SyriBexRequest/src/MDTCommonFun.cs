/*
 * Helpers that service classes use to call remote platform endpoints: MD5 request signing, HTTP
 * GET and POST wrappers, DES hex encryption and decryption, Oracle and SqlSugar database access,
 * JSON and XML conversion, and fetching access tokens from public messaging APIs. Most calls start
 * at GetPZ, which returns a dictionary of endpoint URLs, app keys and secrets. It builds that
 * dictionary from local app settings, from a remote service list, or from a per-company remote
 * configuration list, and caches the remote results in Cache. BFPLATService, BFLIBService and
 * CRMService then wrap the caller's JSON in an envelope, sign it as MD5(secret + envelope +
 * secret), post it through PostRequestData and map RetCode, RetMsg and data into a
 * BravaliaInterfaceResult. GetDB and the per-company branch of GetPZ both DES-decrypt the incoming
 * company code and use only the part before the first '#'.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace SyriBex.Request
{
    /// <summary>
    /// 公共方法类
    /// <para>所有已开发的API均可继承此类，提供规范、签名、MD5、ISV应用开发快捷方法</para>
    /// </summary>
    public class MDTCommonFun 
    {
        /// <summary>
        /// 中台日志
        /// </summary>
        private LogWriter log = new LogWriter("MDT");

        #region 验证 必须的方法

        /// <summary>
        /// 参数排序数据字典
        /// </summary>
        private SortedDictionary<string, object> m_values = new SortedDictionary<string, object>();

        /// <summary>
        /// 根据提交的json数据进行md5加签
        /// <para>传入json字符串和secret进行数据合法性验证</para>
        /// </summary>
        /// <param name="PostString">官方提交字符串</param>
        /// <param name="Secret">秘钥</param>
        /// <returns>签名后的字符串</returns>
        public string CreateSign(string PostString, string Secret)
        {
            // The secret is placed both before and after the posted text, so the signature changes
            // if either the body or the secret changes; for example, secret "s" and body "{}" hash
            // the string "s{}s".
            string sign = string.Empty;
            // SignMd5 returns 32 uppercase hex characters, two for each of the 16 MD5 bytes, so
            // the result is always 32 characters long whatever the input length.
            sign = SignMd5(Encoding.UTF8, Secret + PostString + Secret);
            // An empty PostString still gives a signature, because the hashed text is then the
            // secret written twice.
            return sign;
        }

        /// <summary>
        /// 根据传入的字符数据进行MD5签名
        /// </summary>
        /// <param name="encode">编码格式</param>
        /// <param name="str">传入字符数据</param>
        /// <returns>签名后的字符串</returns>
        public string SignMd5(Encoding encode, string str)
        {

            // The string is hashed exactly as given; callers must build the same text as the
            // receiving side, including whitespace, or the signatures will not match.
            string result = str;
            string md5string = "";
            MD5 md5 = MD5.Create();
            // The encoding chosen by the caller decides the bytes that are hashed, so the same
            // text gives different hashes under UTF-8 and a legacy encoding whenever it contains
            // non-ASCII characters.
            byte[] fromData = md5.ComputeHash(encode.GetBytes(result));
            for (int i = 0; i < fromData.Length; i++)
            {
                // The "X2" format writes each byte as two uppercase hex digits with a leading
                // zero, for example byte 0x0A becomes "0A" rather than "A", which keeps the result
                // fixed at 32 characters.
                md5string += fromData[i].ToString("X2");
            }
            return md5string;
        }
       /// <summary>
       /// Produces the same 32-character uppercase hex MD5 as SignMd5 with UTF-8, but it builds the
       /// string with a StringBuilder using lowercase digits and converts to uppercase at the end.
       /// </summary>
       public string SignMd5_ZF(Encoding encode, string str)
        {
            string result = str;
            MD5 md5 = MD5.Create();
            // The hashed bytes here always come from the UTF-8 form of str, whatever encoding is
            // passed in.
            byte[] fromData = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
            StringBuilder Result_sb = new StringBuilder();

            foreach (byte b in fromData)
            {
                Result_sb.Append(b.ToString("x2"));
            }
            // ToUpper turns the lowercase "x2" digits into the uppercase form, so "0a" becomes
            // "0A" and the output can be compared directly with SignMd5.
            return Result_sb.ToString().ToUpper();
        }
        /// <summary>
        /// Posts form-encoded text and keeps cookies across calls through the ref parameter; cookie
        /// must not be null, because its Count is read before anything else.
        /// </summary>
        public string SendDataByPost(string Url, string postDataStr, ref CookieContainer cookie)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            // On the first call the passed container holds no cookies, so a new container is
            // attached and handed back through the ref parameter; the caller then passes that
            // container back in, and later calls send and collect cookies with it.
            if (cookie.Count == 0)
            {
                request.CookieContainer = new CookieContainer();
                cookie = request.CookieContainer;
            }
            else
            {
                // Reusing the caller's container sends the cookies stored by earlier responses,
                // such as a session cookie, with this request.
                request.CookieContainer = cookie;
            }
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";

            UTF8Encoding encoding = new UTF8Encoding();
            // The body is encoded as UTF-8, so postDataStr must already be URL-encoded form text;
            // this method does not encode field values.
            byte[] postdatabytes = encoding.GetBytes(postDataStr);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(postdatabytes, 0, postdatabytes.Length);
            }
            // HttpWebRequest.GetResponse throws a WebException for error status codes and network
            // failures, and nothing here catches it, so it reaches the caller.
            HttpWebResponse myResponse = (HttpWebResponse)request.GetResponse();
            Stream receiveStream = myResponse.GetResponseStream();
            // The response is always read as UTF-8, whatever charset the server declares.
            StreamReader readStream = new StreamReader(receiveStream, Encoding.GetEncoding("utf-8"));
            string retString = readStream.ReadToEnd();

            // Closing the reader and then the stream releases the connection; the whole body has
            // already been read into retString by this point.
            readStream.Close();
            receiveStream.Close();

            return retString;
        }

        /// <summary>
        /// 通过GET方法请求URL
        /// </summary>
        /// <param name="Url">请求地址</param>
        /// <returns>返回字符数据</returns>
        public string GetRequestData(string Url,int TimeOut)
        {
            // TimeOut is in milliseconds, as HttpWebRequest.Timeout expects, so 3000 means three
            // seconds for the connection and response headers.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            // Setting Proxy to null bypasses any system proxy, so the request goes straight to the
            // host in Url.
            request.Proxy = null;
            // KeepAlive false asks for the connection to be closed after this single request
            // instead of being pooled for reuse.
            request.KeepAlive = false;
            request.Method = "GET";
            request.ContentType = "application/json";
            request.Timeout = TimeOut;
            // A non-success status code raises a WebException here, before any of the reading
            // below runs, so the caller receives the exception and not an error body.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream stream = response.GetResponseStream();
            // The body is decoded as UTF-8, which is what the token helpers further down expect
            // when they parse it as JSON.
            StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8);
            string strResult = sr.ReadToEnd();
            sr.Close();
            stream.Close();
            if (response != null)
            {
                response.Close();
            }
            if (request != null)
            {
                // Abort after the body is read and the response is closed releases anything still
                // held by the request object.
                request.Abort();
            }
            return strResult;
        }
        #region 仅发送url地址

        /// <summary>
        /// 指定地址使用POST方式获取全部字符串
        /// </summary>
        /// <param name="url">请求后台地址</param>
        /// <returns></returns>
        public string RequestUrl(string url, string data)
        {
            // Posts the data as text/xml and returns the trimmed response body; WebRequest.Create
            // picks the request type from the URL scheme.
            WebRequest request = WebRequest.Create(url);
            request.ContentType = "text/xml";
            request.Method = "POST";
            var reqByte = Encoding.UTF8.GetBytes(data);
            // ContentLength is set from the UTF-8 byte count, not the character count, so a body
            // containing non-ASCII characters is still sent in full.
            request.ContentLength = reqByte.Length;
            using (Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(reqByte, 0, reqByte.Length);
            }
            using (WebResponse wr = request.GetResponse())
            {
                // The null check guards the reading step; failure statuses arrive as WebExceptions
                // thrown by GetResponse rather than as a null.
                if (wr == null)
                    return null;

                // With no encoding given, StreamReader uses UTF-8 unless a byte order mark in the
                // body says otherwise.
                using (StreamReader sr = new StreamReader(wr.GetResponseStream()))
                {
                    // Trim removes leading and trailing whitespace and line breaks, so a body of
                    // "\n<ok/>\n" is returned as "<ok/>".
                    return sr.ReadToEnd().Trim();
                }
            }
        }
        #endregion

        #endregion


        #region 其他方法

        /// <summary>
        /// POST请求数据 有POST地址、POST数据和请求超时时间
        /// </summary>
        /// <param name="PostUrl">POST请求地址</param>
        /// <param name="PostData">POST数据</param>
        /// <param name="TimeOut">请求超时时间</param>
        /// <returns>返回字符数据</returns>
        public string PostRequestData(string PostUrl, string PostData, int TimeOut,bool BJ=true)
        {
            // The shared POST helper behind every service call and configuration request in this
            // class; it writes PostData as UTF-8 and returns the response body as a string.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(PostUrl);
            request.Method = "POST";
            UTF8Encoding encoding = new UTF8Encoding();
            // The body is encoded before the content type is chosen; BJ only changes the declared
            // type, not the bytes that are sent.
            byte[] postdatabytes = encoding.GetBytes(PostData);
            // BJ true (the default) marks the body as JSON; false marks it as form-urlencoded
            // text, which the caller must then have encoded already.
            if (BJ)
                request.ContentType = "application/json; charset=utf-8";
            else
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            // TimeOut is in milliseconds; the service wrappers here pass 30000, while CRMService
            // reads its value from configuration.
            request.Timeout = TimeOut;
            #region 发送Post

            // The request stream is disposed before GetResponse is called, which completes the
            // body; the response cannot be requested while the stream is still open.
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(postdatabytes, 0, postdatabytes.Length);
            }

            #endregion

            // An error status raises a WebException here; BFPLATService and BFLIBService only
            // catch BravaliaException, so this exception passes through them to their callers.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            #region 获取返回值

            string retString = string.Empty;
            Encoding type = Encoding.GetEncoding("UTF-8");
            // The response is decoded as UTF-8 and read completely before the method returns, and
            // the using block disposes the reader.
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), type))
            {
                retString = sr.ReadToEnd();
            }
            #endregion
            return retString;
        }
        #region 调用应用配置相关

        /// <summary>
        /// 读取appSettings节点下的键值
        /// </summary>
        /// <param name="Key">键</param>
        /// <returns>键值</returns>
        public string GetAppSettingData(string ParentNode,string Key)
        {
            // Reads a value by section (ParentNode) and key through ConfigHelper and returns it as
            // given.
            string AppSetting = null;
            AppSetting = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting(ParentNode,Key);
            return AppSetting;
        }
        #endregion

        /// <summary>
        /// 中台所有调用均走此统一调用方法
        /// </summary>
        /// <param name="input"></param>
        /// <param name="token"></param>
        /// <param name="op"></param>
        /// <param name="time"></param>
        /// <param name="m_AuthId"></param>
        /// <param name="TPMD5">主要是对跑值计算这种特殊异DF算</param>
        /// <returns></returns>
        public BravaliaInterfaceResult BFPLATService(string input, string token, string op, int time, string m_AuthId = "", string TPMD5 = "")
        {
            // Resolves credentials through GetPZ, wraps input in a signed envelope, posts it, and
            // turns RetCode, RetMsg and data into a BravaliaInterfaceResult; only a
            // BravaliaException is turned into a result, and any other exception reaches the
            // caller.
            BravaliaInterfaceResult CIR = null;
            string MdtAuthId = "";
            try
            {
                // input must be a JSON object, because the auth id is looked up as one of its
                // properties; JSON arrays or plain text make Parse throw before any request is
                // sent.
                JObject job = JObject.Parse(input);
                MdtAuthId = job.ContainsKey("m_AuthId") ? job["m_AuthId"].ToString() : "";
                // A non-empty m_AuthId parameter overrides the value found in the input; for
                // example, an input carrying "A" called with m_AuthId "B" resolves credentials for
                // B.
                if (m_AuthId != "")
                    MdtAuthId = m_AuthId;
                // With an empty auth id, GetPZ returns settings-based or service-list credentials;
                // with an auth id, it returns that company's configuration. GetPZ can return null
                // for an id that does not decrypt, and the indexers below then throw.
                Dictionary<string, string> dic = GetPZ(MdtAuthId);
                string BFPLAT_URL = "";
                string BFPLAT_SECRET = "";
                string BFPLAT_KEY = "";
                // An empty auth id picks the ZT_ entries and any other id picks the SAAS_MDT_ZT_
                // entries; a missing entry makes the indexer throw KeyNotFoundException, which is
                // not caught here.
                if (MdtAuthId == "" || MdtAuthId == null)
                {
                    BFPLAT_URL = dic["ZT_URL"].Trim();
                    BFPLAT_SECRET = dic["ZT_SECRET"].Trim();
                    BFPLAT_KEY = dic["ZT_KEY"].Trim();
                }
                else
                {
                    BFPLAT_URL = dic["SAAS_MDT_ZT_URL"].Trim();
                    BFPLAT_SECRET = dic["SAAS_MDT_ZT_SECRET"].Trim();
                    BFPLAT_KEY = dic["SAAS_MDT_ZT_KEY"].Trim();
                }
                string format = string.Empty;
                // The timestamp uses local time in the yyyy-MM-dd HH:mm:ss form, and the same
                // value goes into both the posted body and the signed text.
                string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // When the request cookie isSsoCorsFlag equals "true", the token is DES-encrypted
                // with the secrityCode cookie, so the hex ciphertext is sent in place of the plain
                // token.
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = DesEncrypt(token, Cookies.GetCookies("secrityCode"));

                // The envelope is built by string concatenation: token and timestamp sit inside
                // quotes as they are, and input is inserted as raw JSON with CR and LF removed, so
                // input must be valid JSON on its own.
                string data = "{\"token\":\"" + token + "\",\"format\":\"json\",\"timestamp\":\"" + timestamp + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                string VerifyCode = "";
                // When TPMD5 is given, the signature covers an envelope whose data part is TPMD5
                // while the posted body still carries input; token, timestamp and secret are the
                // same, so only the data part differs between the signed and the sent text.
                if (TPMD5 != "")
                    VerifyCode = WebRequestUtils.SignMd5(Encoding.UTF8, BFPLAT_SECRET + "{\"token\":\"" + token + "\",\"format\":\"json\",\"timestamp\":\"" + timestamp + "\",\"data\":" + TPMD5.Replace("\n", "").Replace("\r", "") + "}" + BFPLAT_SECRET);
                else
                    VerifyCode = WebRequestUtils.SignMd5(Encoding.UTF8, BFPLAT_SECRET + data + BFPLAT_SECRET);
                // Routing and signature travel in the query string: source is the app key, dest is
                // fixed to BFPLAT, op names the remote operation, and verifycode is the MD5
                // signature.
                string url = BFPLAT_URL + "?source=" + BFPLAT_KEY + "&dest=BFPLAT&op=" + op + "&verifycode=" + VerifyCode;
                log.Info("中台" + op + "---" + MdtAuthId + "---" + "url：" + url);
                log.Info("中台" + op + "---" + MdtAuthId + "---" + "传入参数：" + input);
                // The body is always posted as JSON, using the caller's timeout in milliseconds.
                string retString = PostRequestData(url, data, time,true);
                #region
                // The reply must be a JSON object; RetCode and RetMsg are matched without regard
                // to case, and if either is missing, .Value is read from null and throws.
                JObject jo = JObject.Parse(retString);
                string RetCode = (jo.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string retmsg = (jo.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string ddd = "";
                // Any RetCode other than the string "0" counts as failure; SubRetCode comes from
                // int.Parse, so a non-numeric code throws, and Data carries the raw reply text.
                if (RetCode != "0")
                {
                    log.Error("中台" + op + "---" + MdtAuthId + "---" + RetCode + retmsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.RemoteServerError, RetMsg = "ProcessBFPLATFun【MDTService】出错" + retmsg, SubRetCode = int.Parse(RetCode), SubRetMsg = retmsg, Data = retString };
                }
                else
                {
                    // This test looks at the whole reply text case-insensitively, so the word
                    // "data" appearing anywhere, even inside RetMsg, leads on to the property
                    // lookup.
                    if (retString.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                    {

                        ddd = (jo.Property("data", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                        // A JSON null or an empty string in data both give "" from ToString and
                        // are turned into null, so the result then carries no payload.
                        if (ddd == "")
                        {
                            ddd = null;
                        }
                    }
                    else
                    {
                        ddd = null;
                    }

                }
                #endregion
                // Non-null data is parsed again with JsonConvert, so Data holds a JObject, JArray
                // or primitive value instead of a string.
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Sucess, RetMsg = "success", Data = ddd == null ? ddd : JsonConvert.DeserializeObject(ddd) };
            }
            catch (BravaliaException ex)
            {
                // Only a BravaliaException is logged and turned into a result with its ErrorCode
                // and Message.
                log.Error("中台" + op + "---" + MdtAuthId + "---" + ex.Message);
                CIR = new BravaliaInterfaceResult() { RetCode = ex.ErrorCode, RetMsg = ex.Message };
            }

            // CIR is set only in the catch block, so this line returns that error result.
            return CIR;
        }

        /// <summary>
        /// Follows the same envelope, signing and reply handling as BFPLATService, but the URL,
        /// secret and key always come from the BfplatConfig settings; the resolved auth id only
        /// feeds GetPZ and the log lines.
        /// </summary>
        public BravaliaInterfaceResult BFLIBService(string input, string token, string op, int time, string m_AuthId = "", string TPMD5 = "")
        {
            BravaliaInterfaceResult CIR = null;
            string MdtAuthId = "";
            try
            {
                JObject job = JObject.Parse(input);
                MdtAuthId = job.ContainsKey("m_AuthId") ? job["m_AuthId"].ToString() : "";
                if (m_AuthId != "")
                    MdtAuthId = m_AuthId;
                Dictionary<string, string> dic = GetPZ(MdtAuthId);
                // Reading BfplatConfig directly means every auth id posts to the same endpoint
                // with the same key, unlike BFPLATService, which chooses between ZT_ and
                // SAAS_MDT_ZT_ entries.
                string BFPLAT_URL = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "url");
                string BFPLAT_SECRET = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret");
                string BFPLAT_KEY = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppKey");
                string format = string.Empty;
                string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // Same cookie-driven token encryption as in BFPLATService, so both wrappers send
                // the same token form for a given request.
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = DesEncrypt(token, Cookies.GetCookies("secrityCode"));

                string data = "{\"token\":\"" + token + "\",\"format\":\"json\",\"timestamp\":\"" + timestamp + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                string VerifyCode = "";
                // As in BFPLATService, TPMD5 replaces only the data part of the signed text, never
                // of the body that is sent.
                if (TPMD5 != "")
                    VerifyCode = WebRequestUtils.SignMd5(Encoding.UTF8, BFPLAT_SECRET + "{\"token\":\"" + token + "\",\"format\":\"json\",\"timestamp\":\"" + timestamp + "\",\"data\":" + TPMD5.Replace("\n", "").Replace("\r", "") + "}" + BFPLAT_SECRET);
                else
                    VerifyCode = WebRequestUtils.SignMd5(Encoding.UTF8, BFPLAT_SECRET + data + BFPLAT_SECRET);
                string url = BFPLAT_URL + "?source=" + BFPLAT_KEY + "&dest=BFPLAT&op=" + op + "&verifycode=" + VerifyCode;
                log.Info("中台" + op + "---" + MdtAuthId + "---" + "url：" + url);
                log.Info("中台" + op + "---" + MdtAuthId + "---" + "传入参数：" + input);
                string retString = PostRequestData(url, data, time, true);
                #region
                JObject jo = JObject.Parse(retString);
                string RetCode = (jo.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string retmsg = (jo.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string ddd = "";
                // Failure handling matches BFPLATService: a non-"0" RetCode gives
                // RemoteServerError, with the raw reply kept in Data.
                if (RetCode != "0")
                {
                    log.Error("中台" + op + "---" + MdtAuthId + "---" + RetCode + retmsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.RemoteServerError, RetMsg = "ProcessBFPLATFun【MDTService】出错" + retmsg, SubRetCode = int.Parse(RetCode), SubRetMsg = retmsg, Data = retString };
                }
                else
                {
                    if (retString.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                    {

                        ddd = (jo.Property("data", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                        if (ddd == "")
                        {
                            ddd = null;
                        }
                    }
                    else
                    {
                        ddd = null;
                    }

                }
                #endregion
               // A data value that is not valid JSON text, such as a bare word, makes
               // DeserializeObject throw here, and that exception is not caught by this method.
               return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Sucess, RetMsg = "success", Data = ddd == null ? ddd : JsonConvert.DeserializeObject(ddd) };
            }
            catch (BravaliaException ex)
            {
                log.Error("中台" + op + "---" + MdtAuthId + "---" + ex.Message);
                CIR = new BravaliaInterfaceResult() { RetCode = ex.ErrorCode, RetMsg = ex.Message };
            }

            return CIR;
        }

        /// <summary>
        /// 调用CRM 
        /// </summary>
        /// <param name="input"></param>
        /// <param name="op"></param>
        /// <returns></returns>
        public BravaliaInterfaceResult CRMService(string input,  string op)
        {
            // Every exception is caught in this method and returned as an ExceptionOccurred result
            // carrying the exception itself in Data, so callers always get a result object and
            // never an exception.
            try
            {
                // A separate instance is used for configuration lookup and posting, so its log
                // writer and fields are distinct from this one.
                MDTCommonFun myMDT = new MDTCommonFun();
                JObject job = JObject.Parse(input);
                string MdtAuthId = "";
                string indexid = "";
                // Unlike the platform wrappers, no explicit auth id parameter exists here; only
                // the m_AuthId property of input decides which company's CRMQZJ_ entries are read.
                MdtAuthId = job.ContainsKey("m_AuthId") ? job["m_AuthId"].ToString() : "";
                DateTime now1 = DateTime.Now;
                string QZJ_REQUEST_TIME = (now1.ToString("yyyyMMddHHmmss"));
                Random rd = new Random();
                int i;
                int maxValue = 999;
                int minValue = 100;
                // Random.Next excludes its upper bound, so the suffix lies between 100 and 998 and
                // always has three digits.
                i = rd.Next(minValue, maxValue);
                // requestid is the 14-digit yyyyMMddHHmmss time followed by that three-digit
                // number, giving 17 digits; two calls in the same second can still produce the
                // same id.
                indexid = QZJ_REQUEST_TIME + i.ToString();
                Dictionary<string, string> dic = myMDT.GetPZ(MdtAuthId);
                // These keys come from the CRMurl, CRMappKey and CRMsecret settings or the CRMQZJ
                // entry of the remote configuration, whichever GetPZ used; a missing key throws
                // and is reported as ExceptionOccurred.
                string BFPLAT_URL = dic["CRMQZJ_URL"];
                string BFPLAT_SECRET = dic["CRMQZJ_SECRET"];
                string BFPLAT_KEY = dic["CRMQZJ_KEY"];
                string format = string.Empty;
                string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The CRM envelope carries version 1.0 instead of a token, and input is inserted
                // as raw JSON with CR and LF removed.
                string data = "{\"version\":\"1.0\",\"format\":\"json\",\"timestamp\":\"" + timestamp + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";

                string PreStr = BFPLAT_SECRET + data + BFPLAT_SECRET;
                string VerifyCode = WebRequestUtils.SignMd5(Encoding.UTF8, PreStr);
                // dest repeats the app key instead of naming the platform, and requestid is
                // appended after the signature.
                string url = BFPLAT_URL + "?source=" + BFPLAT_KEY + "&dest=" + BFPLAT_KEY + "&op=" + op + "&verifycode=" + VerifyCode + "&requestid=" + indexid;
                log.Info("CRM---" + op + "---" + data);
                log.Info("CRM---" + op + "---" + url);
                string QZJ_POS_POSTTIME = ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime");
                // Convert.ToInt32 returns 0 for a null setting and throws for a non-numeric one;
                // the value is used as the request timeout in milliseconds.
                int ti = Convert.ToInt32(QZJ_POS_POSTTIME);
                string retString = myMDT.PostRequestData(url, data, ti, true);
                #region
                JObject jo = JObject.Parse(retString);
                string RetCode = (jo.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string retmsg = (jo.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                string ddd = "";
                if (RetCode != "0")
                {
                    log.Error("CRM失败---" + op + "---" + retmsg);
                    // On failure RetMsg is the server's message itself, with no prefix added,
                    // unlike the platform wrappers.
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.RemoteServerError, RetMsg = retmsg, SubRetCode = int.Parse(RetCode), SubRetMsg = retmsg, Data = retString };
                }
                if (retString.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    ddd = (jo.Property("data", StringComparison.InvariantCultureIgnoreCase).Value).ToString();
                    if (ddd == "")
                    {
                        ddd = null;
                    }
                }
                else
                {
                    ddd = null;
                }

                #endregion
                // Deserialization is attempted, and if it fails, the plain string is kept, so a
                // data value such as a bare text message still comes back in Data.
                Object obj = null;
                try
                {
                    obj = (ddd == null) ? ddd : JsonConvert.DeserializeObject(ddd);
                }
                catch
                {
                    obj = ddd;
                }
                // The success result also passes through the server's RetMsg instead of the fixed
                // text "success".
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Sucess, RetMsg = retmsg, Data = obj  };
            }
            catch (Exception ex)
            {
                log.Error("CRM异常---" + op + "---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ExceptionOccurred, RetMsg = ex.Message, Data = ex };
            }
        }
        /// <summary>
        /// Turns an encrypted company code into an Oracle-style connection string by asking the DB
        /// configuration service, and also returns the raw configuration record through data; any
        /// failure gives "" and a null data.
        /// </summary>
        public string GetDB(string companyCode, out JObject data)
        {
            try
            {
                log.Info("GetDB ---" + companyCode);

                string urldb = string.Empty;
                string datadb = string.Empty;
                int TimeOut = 30000;
                string App_Secret_db = ConfigHelper.GetAppSetting("DBConfig", "AppSecret");
                urldb = ConfigHelper.GetAppSetting("DBConfig", "url");
                // The company code is DES-decrypted with the DBConfig key and split on '#', and
                // only the first part is sent; a code that fails to decrypt gives "", so key[0] is
                // empty.
                string[] key = MDTCommonFun.DesDecrypt(companyCode, ConfigHelper.GetAppSetting("DBConfig", "key")).Split("#");
                // Appending "" makes the test treat a null the same as an empty string; an empty
                // first part falls through to the exception below.
                if (key[0] + "" != "")
                {
                    // The request asks for the SAAS configuration of the decrypted company for the
                    // sysId from DBConfig, with an empty token.
                    datadb = "{\"format\":\"json\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"Version\":\"1\",\"token\":\"\",\"data\":{\"companyCode\":\"" + key[0] + "\",\"sysId\":\"" + ConfigHelper.GetAppSetting("DBConfig", "sysId") + "\"}}";
                    // The operation name goes in an OP query parameter, and the signature is MD5
                    // over the body wrapped in the DBConfig AppSecret.
                    urldb = urldb + "?OP=BFPLAT.BFLIB.SAASCONFIG.GETLIST&source=" + ConfigHelper.GetAppSetting("DBConfig", "Appkey") + "&dest=BFPLAT&verifycode=" + WebRequestUtils.SignMd5(Encoding.UTF8, App_Secret_db + datadb + App_Secret_db);
                    log.Info("GetDB datas---" + datadb);
                    log.Info("GetDB url---" + urldb);
                    string retString = PostRequestData(urldb, datadb, TimeOut, true);
                    JObject jo = JObject.Parse(retString.ToString());

                    // The data field of the reply is itself DES-encrypted hex, decrypted with the
                    // same AppSecret that signed the request.
                    string dd111= DesDecrypt(jo["data"].ToString(),
                        ConfigHelper.GetAppSetting("DBConfig", "AppSecret"));
                    // The decrypted text must be a JSON array; only its first element is used, and
                    // an empty array makes dd[0] throw, which the catch turns into "".
                    JArray dd = (JArray)JsonConvert.DeserializeObject(dd111);
                    JObject datainfo2 = JObject.Parse(dd[0].ToString());
                    data = datainfo2;
                    // The result appends user and password to connStr; for example connStr "data
                    // source=//h/s" with user u and password p gives "data source=//h/s;User ID
                    // =u;PassWord=p".
                    return (datainfo2["connStr"]).ToString()+
                        ";User ID =" + (datainfo2["userName"]).ToString() + 
                        ";PassWord=" + (datainfo2["password"]).ToString();
                }

                // Reached only when the decrypted code is empty; the exception is caught just
                // below, so callers see "" and a null data rather than this message.
                throw (new Exception("非法m_AuthId" + companyCode));
            }
            catch (Exception ex)
            {
                this.log.Error(ex.Message);
                data = null;
                return "";
            }
        }

        /// <summary>
        /// Decrypts an uppercase or lowercase hex string with single DES in ECB mode under an
        /// 8-character key; any failure is written to the console and gives "".
        /// </summary>
        public static string DesDecrypt(string strDecryptString, string key)
        {
            string decryptString = "";
            try
            {
                // The key is cut or padded to eight characters: "abc" becomes "abc00000", and
                // "abcdefghij" becomes "abcdefgh".
                string keys = key.Length > 8 ? key.Substring(0, 8) : key.PadRight(8,'0');
                // DES needs exactly 8 key bytes, so a key with non-ASCII characters, which UTF-8
                // encodes in more than 8 bytes, makes CreateDecryptor throw and the result is "".
                byte[] rgbKey = Encoding.UTF8.GetBytes(keys);
                // ECB mode does not use an IV, so passing the key bytes here has no effect on the
                // output.
                byte[] rgbIV = rgbKey;
                // Each pair of hex digits becomes one byte: "0A1B" gives {0x0A, 0x1B}; with an odd
                // length the last digit is dropped, and a non-hex pair makes Convert throw, which
                // ends in "".
                byte[] inputByteArray = new byte[strDecryptString.Length / 2];
                for (int x = 0; x < strDecryptString.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(strDecryptString.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                cryptoProvider.Mode = CipherMode.ECB;
                // Zero padding means the input must be a whole number of 8-byte blocks, which is
                // 16 hex characters each; a shorter or uneven length makes the final flush throw.
                cryptoProvider.Padding = PaddingMode.Zeros;
                MemoryStream ms = new MemoryStream();

                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);

                cst.Write(inputByteArray, 0, inputByteArray.Length);
                cst.FlushFinalBlock();

                // TrimEnd removes the zero bytes added as padding, which also removes any zero
                // bytes at the end of the original text.
                decryptString = Encoding.UTF8.GetString(ms.ToArray()).TrimEnd('\0');
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return decryptString;
        }
        /// <summary>
        /// Encrypts text into an uppercase hex string with the same key rule and DES ECB settings
        /// as DesDecrypt, so the two round-trip for text without trailing zero characters.
        /// </summary>
        public static string DesEncrypt(string strEncryptString, string key)
        {
            StringBuilder ret = new StringBuilder();
            try
            {
                // Same key rule as DesDecrypt, so the same key string must be given to both sides.
                string keys = key.Length > 8 ? key.Substring(0, 8) : key.PadRight(8, '0');
                byte[] rgbKey = Encoding.UTF8.GetBytes(keys);
                byte[] rgbIV = rgbKey;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(strEncryptString);
                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
                cryptoProvider.Mode = CipherMode.ECB;
                // Zero padding fills the last block with zero bytes: the 5-byte "hello" becomes 8
                // bytes and 16 hex characters, while an 8-byte input gets no extra block.
                cryptoProvider.Padding = PaddingMode.Zeros;
                MemoryStream ms = new MemoryStream();
                CryptoStream cst = new CryptoStream(ms, cryptoProvider.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);

                cst.Write(inputByteArray, 0, inputByteArray.Length);
                cst.FlushFinalBlock();
                // Hex is written only after the final block is flushed, so an exception before
                // this point leaves the builder empty and "" is returned.
                foreach (byte b in ms.ToArray())
                {
                    // Each byte becomes two uppercase hex digits, matching the input that
                    // DesDecrypt's Convert.ToInt32 base-16 parsing accepts.
                    ret.AppendFormat("{0:X2}", b);
                }
               
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return ret.ToString();
        }
        /// <summary>
        /// 查询数据，并返回Table
        /// </summary>
        /// <param name="DB"></param>
        /// <param name="SQL"></param>
        /// <param name="OP"></param>
        /// <returns></returns>


        public static DataTable Table(string DB, string SQL, string OP)
        {
            // Runs a query on the Oracle database named by the connection string DB and returns
            // the rows; a failure is only logged, so an error and an empty result both come back
            // as a DataTable, possibly empty.
            var log = new LogWriter("DB");
            DataTable ds = new DataTable();
            try
            {
                // The connection and command are disposed when the block ends, including when Fill
                // throws.
                using (OracleConnection conn = new OracleConnection(DB))
                {
                    using (OracleCommand command = conn.CreateCommand())
                    {
                        conn.Open();
                        // BindByName makes Oracle match parameters by name instead of position;
                        // this method adds no parameters, so SQL must be complete text.
                        command.BindByName = true;
                        command.CommandText = SQL;
                        // The statement is logged at debug level with the OP label before it runs,
                        // so a failing statement also appears in the debug log.
                        log.Debug(OP + "---" + SQL);
                        OracleDataAdapter da = new OracleDataAdapter();
                        da.SelectCommand = command;
                        // Fill opens no connection of its own here because conn is already open,
                        // and it adds the columns and rows to ds.
                        da.Fill(ds);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(OP + "---" + SQL + "---" + ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs a statement that returns no rows and reports a status: 0 when it succeeds and 1
        /// when any exception is caught, rather than the count of affected rows.
        /// </summary>
        public static int ExecuteNonQuery(string DB, string SQL, string OP)
        {
            var log = new LogWriter("DB");
            try
            {
                using (OracleConnection conn = new OracleConnection(DB))
                {
                    using (OracleCommand command = conn.CreateCommand())
                    {
                        conn.Open();
                        command.BindByName = true;
                        command.CommandText = SQL;
                        log.Debug(OP + "---" + SQL);
                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(OP + "---" + SQL + "---" + ex.Message);
                // Returning 1 from the catch block is the only signal of failure; the exception's
                // message is written to the "DB" log.
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Queries a store through BFPLATService with the operation BFPLAT.B2COUT.STORELIST.QUERY
        /// and a 30-second timeout, using the given auth id and token.
        /// </summary>
        public BravaliaInterfaceResult GetSTORE(string m_AuthId, string TOKEN, string STORE)
        {
            BravaliaInterfaceResult CIR = null;
            try
            {
                log.Info("GetSTORE ---" + m_AuthId + "---" + STORE);
                // STORE is placed inside the quotes as it is, so a value containing a quote would
                // produce invalid JSON.
                string data = "{\"storeid\":\"" + STORE + "\"}";
                CIR = BFPLATService(data, TOKEN, "BFPLAT.B2COUT.STORELIST.QUERY", 30000, m_AuthId);
                return CIR;
            }
            catch (Exception ex)
            {
                // Exceptions that BFPLATService does not handle, such as WebException, end here;
                // CIR is still null then, so the method returns null.
                log.Error(ex.Message);
                return CIR;
            }
        }
        /// <summary>
        /// Same flow as GetSTORE but with the deptid field and the BFPLAT.B2COUT.DEPARTMENT.QUERY
        /// operation; it also returns null when an exception escapes BFPLATService.
        /// </summary>
        public BravaliaInterfaceResult GetDEPT(string m_AuthId, string TOKEN, string STORE)
        {
            BravaliaInterfaceResult CIR = null;
            try
            {
                log.Info("GetDEPT ---" + m_AuthId + "---" + STORE);
                string data = "{\"deptid\":\"" + STORE + "\"}";
                CIR = BFPLATService(data, TOKEN, "BFPLAT.B2COUT.DEPARTMENT.QUERY", 30000, m_AuthId);
                return CIR;
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                return CIR;
            }
        }
        /// <summary>
        /// Creates a new SqlSugarClient on each call from the given connection string, by default
        /// for Oracle, with connections closed after each operation and table metadata read from
        /// system tables.
        /// </summary>
        public SqlSugarClient Sugar(string OP, string _mAuthId, string ConnectionString, SqlSugar.DbType DbType = SqlSugar.DbType.Oracle, bool IsAutoCloseConnection = true, InitKeyType initKeyType = InitKeyType.SystemTable)
        {
            var log = new LogWriter( "DB" );
            var db = new SqlSugarClient(new ConnectionConfig()
            {
                ConnectionString = ConnectionString,
                DbType = DbType,
                IsAutoCloseConnection = IsAutoCloseConnection,
                InitKeyType = initKeyType,
            });
            // Before each SQL statement runs, the hook logs the OP label, the auth id, the SQL and
            // its parameters serialized as a name-to-value map.
            db.Aop.OnLogExecuting = (sql, pars) =>
            {
                log.Info(OP + "---" + _mAuthId + "---" + sql + "\r\n" + db.Utilities.SerializeObject(pars.ToDictionary(it => it.ParameterName, it => it.Value)));//输出sql和参数
            };
            return db;
        }
        #region 获取配置
        /// <summary>
        /// 获取中台配置
        /// </summary>
        /// <param name="companyCode"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetPZ(string companyCode)
        {
            // Both values are read before the try block, so a failing settings lookup is not
            // caught here; pzsysid is also part of every per-company cache key.
            string pzsysid = ConfigHelper.GetAppSetting("PZConfig", "sysId");
            string ISPZ = ConfigHelper.GetAppSetting("MDTWebApiConfig", "ISPZ");
            try
            {
                // There are three paths. An empty code with ISPZ "0" uses local settings, an empty
                // code with any other ISPZ uses the remote service list, and a non-empty code uses
                // the per-company configuration list.
                log.Info("GetPZ ---" + companyCode);
                if ((companyCode == null) || (companyCode == ""))
                {
                    if (ISPZ == "0")
                    {
                        // This branch builds a new dictionary from app settings on every call and
                        // does not cache it.
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        // For an empty code the SAAS_MDT_ZT_ entries come from the BfplatConfig
                        // url, AppSecret and AppKey settings, while the ZT_ entries below use the
                        // separate BFPLAT settings.
                        dic["SAAS_MDT_ZT_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "url");
                        dic["SAAS_MDT_ZT_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret"); ;
                        dic["SAAS_MDT_ZT_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppKey"); ;
                        dic["SAAS_MDT_POS_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSurl");
                        dic["SAAS_MDT_POS_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSsecret"); ;
                        dic["SAAS_MDT_POS_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSappKey"); ;
                        dic["SAAS_MDT_POS_COMPANY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "companyCode");
                        dic["BFPOS_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFPOSurl");
                        dic["BFPOS_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFPOSappKey"); ;
                        dic["BFPOS_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFPOSsecret"); ;
                        dic["BFSPL_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "spl");
                        dic["BFSPL_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "SPLappKey");
                        dic["BFSPL_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "SPLsecret");
                        dic["BFZSJ_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPZSJurl");
                        dic["BFZSJ_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPZSJappKey"); ;
                        dic["BFZSJ_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPZSJsecret"); ;
                        dic["CRMQZJ_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CRMurl");
                        dic["CRMQZJ_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CRMappKey");
                        dic["CRMQZJ_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CRMsecret");
                        dic["BFKC_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPurl");
                        dic["BFKC_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPappKey");
                        dic["BFKC_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ERPsecret");
                        dic["BFBG_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BGurl");
                        dic["BFBG_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BGappKey");
                        dic["BFBG_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BGsecret");
                        dic["BFZSSY_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZSSYurl");
                        dic["BFZSSY_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZSSYappKey");
                        dic["BFZSSY_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZSSYsecret");
                        dic["BFZS_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "zsurl");
                        dic["BFZS_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "zsappKey");
                        dic["BFZS_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "zssecret");
                        // ERPPOS_ entries come from the same POS settings as the SAAS_MDT_POS_
                        // entries above, so both key sets hold identical values in this branch.
                        dic["ERPPOS_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSurl");
                        dic["ERPPOS_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSsecret");
                        dic["ERPPOS_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "POSappKey");
                        dic["ZT_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "BFPLATurl");
                        dic["ZT_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "BFPLATsecret");
                        dic["ZT_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "BFPLATappKey");
                        dic["ZDYBD_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZDYBDurl");
                        dic["ZDYBD_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZDYBDsecret");
                        dic["ZDYBD_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "ZDYBDappKey");
                        dic["QYWXID"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "QYWXID");
                        dic["QYWXSECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "QYWXSECRET");
                        dic["QYWXSECRETEXTERNAL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "QYWXSECRETEXTERNAL");
                        dic["WXID"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "WXID");
                        dic["WXSECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "WXSECRET");
                        dic["WXZFID"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "WXZFID");
                        dic["WXAPIKEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "WXAPIKEY");
                        dic["FWHID"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "FWHID");
                        dic["FWHSECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "FWHSECRET");
                        dic["DINGTALKID"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "DINGTALKID");
                        dic["DINGTALKSECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "DINGTALKSECRET");
                        dic["BFJD_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFJDurl");
                        dic["BFJD_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFJDappKey");
                        dic["BFJD_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "BFJDsecret");
                        dic["BFCX_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CXurl");
                        dic["BFCX_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CXappKey");
                        dic["BFCX_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "CXsecret");
                        dic["SHPT_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "SHPTurl");
                        dic["SHPT_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "SHPTappKey");
                        dic["SHPT_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "SHPTsecret");
                        // Each known key is present in the returned dictionary; a setting that
                        // does not exist is stored as whatever ConfigHelper returns for it.
                        return dic;

                    }
                    else
                    {
                        // When a service list is already cached under this key, it is returned
                        // without any request.
                        if (Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST") != null)
                        {
                            if (Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST") != null)
                                return (Dictionary<string, string>)Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST");
                            return (Dictionary<string, string>)Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST");
                        }
                        string urldb = string.Empty;
                        string datadb = string.Empty;
                        int TimeOut = 30000;
                        urldb = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "url");
                        String App_Secret_db = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret");
                        var KEY = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "PZ_sysId");
                        // PZ_sysId is a comma-separated list; each item becomes one entry in
                        // reqArgs.
                        string[] keys = KEY.Split(",");
                        datadb = "{\"format\":\"json\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"Version\":\"1\",\"token\":\"\",\"data\":{\"reqArgs\":[";
                        foreach (var item in keys)
                            datadb = datadb + "{\"sysId\":\"" + item + "\"},";
                        // Substring drops the last comma; because Split always yields at least one
                        // item, at least one entry exists to trim.
                        datadb = datadb.Substring(0, datadb.Length - 1);
                        datadb = datadb + "]}}";
                        // This request goes to dest=bfv10 with the BfplatConfig key, signed as MD5
                        // over the body wrapped in the BfplatConfig AppSecret.
                        urldb = urldb + "?OP=BFPLAT.BFLIB.SERVICE.GETLIST&source=" + Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppKey") + "&dest=bfv10&verifycode=" + WebRequestUtils.SignMd5(Encoding.UTF8, App_Secret_db + datadb + App_Secret_db);
                        log.Info("GetISPZ datas---" + datadb);
                        log.Info("GetISPZ url---" + urldb);
                        string retString = PostRequestData(urldb, datadb, TimeOut, true);

                        JObject jo = JObject.Parse(retString.ToString());
                        // The reply's Data property must hold an array of entries, each with an
                        // appName; when Data is missing, the exception is caught below and the
                        // cached fallback is returned.
                        JArray ja = JArray.Parse(jo["Data"].ToString());
                        Dictionary<string, string> dic2 = new Dictionary<string, string>();
                        foreach (JToken jt in ja)
                        {
                            // Each recognized appName fills three prefixed keys from appUrl,
                            // appKey and appSecret; names not listed are ignored, and a later
                            // entry with the same name overwrites an earlier one.
                            switch (jt["appName"].ToString())
                            {
                                case "BFPOS":
                                    dic2["BFPOS_URL"] = jt["appUrl"].ToString();
                                    dic2["BFPOS_KEY"] = jt["appKey"].ToString();
                                    dic2["BFPOS_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "SAASPOS":
                                    dic2["SAAS_MDT_POS_URL"] = jt["appUrl"].ToString();
                                    dic2["SAAS_MDT_POS_KEY"] = jt["appKey"].ToString();
                                    dic2["SAAS_MDT_POS_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFSPL":
                                    dic2["BFSPL_URL"] = jt["appUrl"].ToString();
                                    dic2["BFSPL_KEY"] = jt["appKey"].ToString();
                                    dic2["BFSPL_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFZSJ":
                                    dic2["BFZSJ_URL"] = jt["appUrl"].ToString();
                                    dic2["BFZSJ_KEY"] = jt["appKey"].ToString();
                                    dic2["BFZSJ_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFPZ":
                                    // The BFPZ entry supplies the ZT_ credentials that
                                    // BFPLATService uses when no auth id is given.
                                    dic2["ZT_URL"] = jt["appUrl"].ToString();
                                    dic2["ZT_KEY"] = jt["appKey"].ToString();
                                    dic2["ZT_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "DBCONFIG":
                                    dic2["DBCONFIG_URL"] = jt["appUrl"].ToString();
                                    dic2["DBCONFIG_KEY"] = jt["appKey"].ToString();
                                    dic2["DBCONFIG_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "CRMQZJ":
                                    dic2["CRMQZJ_URL"] = jt["appUrl"].ToString();
                                    dic2["CRMQZJ_KEY"] = jt["appKey"].ToString();
                                    dic2["CRMQZJ_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFKC":
                                    dic2["BFKC_URL"] = jt["appUrl"].ToString();
                                    dic2["BFKC_KEY"] = jt["appKey"].ToString();
                                    dic2["BFKC_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFBG":
                                    dic2["BFBG_URL"] = jt["appUrl"].ToString();
                                    dic2["BFBG_KEY"] = jt["appKey"].ToString();
                                    dic2["BFBG_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFVIS":
                                    // The BFVIS entry is stored under the BFZSSY_ keys, which the
                                    // settings branch fills from the ZSSY settings.
                                    dic2["BFZSSY_URL"] = jt["appUrl"].ToString();
                                    dic2["BFZSSY_KEY"] = jt["appKey"].ToString();
                                    dic2["BFZSSY_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFZS":
                                    dic2["BFZS_URL"] = jt["appUrl"].ToString();
                                    dic2["BFZS_KEY"] = jt["appKey"].ToString();
                                    dic2["BFZS_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "ERPPOS":
                                    dic2["ERPPOS_URL"] = jt["appUrl"].ToString();
                                    dic2["ERPPOS_KEY"] = jt["appKey"].ToString();
                                    dic2["ERPPOS_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "ZDYBD":
                                    dic2["ZDYBD_URL"] = jt["appUrl"].ToString();
                                    dic2["ZDYBD_KEY"] = jt["appKey"].ToString();
                                    dic2["ZDYBD_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "QYWX":
                                    // Messaging entries carry their IDs and secrets in a JSON
                                    // string in the additional field instead of in appKey and
                                    // appSecret; each named property must be present or ToString
                                    // on null throws.
                                    JObject j1 = JObject.Parse(jt["additional"].ToString());
                                    dic2["QYWXID"] = j1["QYWXID"].ToString();
                                    dic2["QYWXSECRET"] = j1["QYWXSECRET"].ToString();
                                    dic2["QYWXSECRETEXTERNAL"] = j1["QYWXSECRETEXTERNAL"].ToString();
                                    break;
                                case "WX":
                                    JObject j2 = JObject.Parse(jt["additional"].ToString());
                                    dic2["WXID"] = j2["WXID"].ToString();
                                    dic2["WXSECRET"] = j2["WXSECRET"].ToString();
                                    break;
                                case "WXZF":
                                    JObject j3 = JObject.Parse(jt["additional"].ToString());
                                    dic2["WXZFID"] = j3["WXZFID"].ToString();
                                    dic2["WXAPIKEY"] = j3["WXAPIKEY"].ToString();
                                    break;
                                case "WXFWH":
                                    JObject j4 = JObject.Parse(jt["additional"].ToString());
                                    dic2["FWHID"] = j4["FWHID"].ToString();
                                    dic2["FWHSECRET"] = j4["FWHSECRET"].ToString();
                                    break;
                                case "DINGDING":
                                    JObject j5 = JObject.Parse(jt["additional"].ToString());
                                    dic2["DINGTALKID"] = j5["DINGTALKID"].ToString();
                                    dic2["DINGTALKSECRET"] = j5["DINGTALKSECRET"].ToString();
                                    break;
                                case "BFJD":
                                    dic2["BFJD_URL"] = jt["appUrl"].ToString();
                                    dic2["BFJD_KEY"] = jt["appKey"].ToString();
                                    dic2["BFJD_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "BFCX":
                                    dic2["BFCX_URL"] = jt["appUrl"].ToString();
                                    dic2["BFCX_KEY"] = jt["appKey"].ToString();
                                    dic2["BFCX_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "SHPT":
                                    dic2["SHPT_URL"] = jt["appUrl"].ToString();
                                    dic2["SHPT_KEY"] = jt["appKey"].ToString();
                                    dic2["SHPT_SECRET"] = jt["appSecret"].ToString();
                                    break;
                                case "SAAS_MDT_ZT_IMAGE_ONSALE":
                                    // The image and on-sale endpoints come from the additional
                                    // JSON of this entry, five keys in total.
                                    JObject j6 = JObject.Parse(jt["additional"].ToString());
                                    dic2["SAAS_MDT_ZT_IMAGE_QUERY"] = j6["SAAS_MDT_ZT_IMAGE_QUERY"].ToString();
                                    dic2["SAAS_MDT_ZT_IMAGE_UPLOAD"] = j6["SAAS_MDT_ZT_IMAGE_UPLOAD"].ToString();
                                    dic2["SAAS_MDT_ZT_IMAGE_DELETE"] = j6["SAAS_MDT_ZT_IMAGE_DELETE"].ToString();
                                    dic2["SAAS_MDT_ZT_ONSALE_QUERY"] = j6["SAAS_MDT_ZT_ONSALE_QUERY"].ToString();
                                    dic2["SAAS_MDT_ZT_ONSALE_UPDATE"] = j6["SAAS_MDT_ZT_ONSALE_UPDATE"].ToString();
                                    break;
                            }
                        }
                        // The built dictionary is stored with SetCacheValue, and the same key is
                        // then passed to SetCacheValues as well, either with the value read back
                        // or with dic2.
                        Cache.SetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST", dic2);
                        if (Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST") != null)
                        {
                            Dictionary<string, string> DJme = (Dictionary<string, string>)Cache.GetCacheValue("BFPLAT.BFLIB.SERVICE.GETLIST");
                            Cache.SetCacheValues("BFPLAT.BFLIB.SERVICE.GETLIST", DJme);
                        }
                        else
                            Cache.SetCacheValues("BFPLAT.BFLIB.SERVICE.GETLIST", dic2);
                        // The fresh dictionary holds only the keys for appNames present in the
                        // reply; for example, without a BFPZ entry there are no ZT_ keys, and
                        // BFPLATService then throws on lookup.
                        return dic2;
                    }
                }
                else
                {
                    // Cache keys join the encrypted company code and the PZConfig sysId with '*':
                    // code "C" and sysId "S" give "C*S", plus a second entry "C*S*".
                    if (Cache.GetCacheValue(companyCode + "*" + pzsysid) != null)
                    {
                        // When the "C*S*" entry exists it is returned in place of "C*S", so
                        // callers receive the merged dictionary described further down.
                        if (Cache.GetCacheValue(companyCode + "*" + pzsysid + "*") != null)
                            return (Dictionary<string, string>)Cache.GetCacheValue(companyCode + "*" + pzsysid + "*");
                        return (Dictionary<string, string>)Cache.GetCacheValue(companyCode + "*" + pzsysid);
                    }
                    string url = string.Empty;
                    string datas = string.Empty;
                    int TimeOut = 30000;
                    String App_Secret = ConfigHelper.GetAppSetting("PZConfig", "AppSecret");
                    url = ConfigHelper.GetAppSetting("PZConfig", "url");
                    // The code is decrypted with the PZConfig key, and only the part before the
                    // first '#' is used as the company code sent in the request.
                    string[] key = DesDecrypt(companyCode,  ConfigHelper.GetAppSetting("PZConfig", "key")).Split("#");
                    if (key[0] + "" != "")
                    {
                        string companyCode1 = key[0];
                        var KEY = ConfigHelper.GetAppSetting("PZConfig", "sysId");
                        string[] keys = KEY.Split(",");
                        datas = "{\"format\":\"json\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"Version\":\"1\",\"token\":\"\",\"data\":[";
                        // One request object is added for each sysId, all with the same company
                        // code; "S1,S2" gives two objects in the data array.
                        foreach (var item in keys)
                            datas = datas + "{\"companyCode\":\"" + companyCode1 + "\",\"sysId\":\"" + item + "\"},";
                        datas = datas.Substring(0, datas.Length - 1);
                        datas = datas + "]}";

                        // This request uses the operation BFPLAT.CACHE.GETCONFIGCACHELIST,
                        // dest=BFPLAT and the PZConfig key and secret for the signature.
                        url = url + "?OP=BFPLAT.CACHE.GETCONFIGCACHELIST&source=" + ConfigHelper.GetAppSetting("PZConfig", "Appkey") + "&dest=BFPLAT&verifycode=" + WebRequestUtils.SignMd5(Encoding.UTF8, App_Secret + datas + App_Secret);
                        log.Info("GetPZ datas---" + datas);
                        log.Info("GetPZ url---" + url);
                        string retString = PostRequestData(url, datas, TimeOut, true);

                        JObject jo = JObject.Parse(retString.ToString());
                        JArray ja = JArray.Parse(jo["Data"].ToString());
                        Dictionary<string, string> dic2 = new Dictionary<string, string>();
                        foreach (JToken jt in ja)
                        {
                            // Reply entries are key/value pairs; SAAS_POS_ keys are stored under
                            // SAAS_MDT_POS_ names, and keys not listed here are left out of dic2.
                            switch (jt["key"].ToString())
                            {
                                case "SAAS_POS_SYS_KEY":
                                    dic2["SAAS_MDT_POS_KEY"] = jt["value"].ToString();
                                    break;
                                case "SAAS_POS_SECRETKEY":
                                    dic2["SAAS_MDT_POS_SECRET"] = jt["value"].ToString();
                                    break;
                                case "SAAS_POS_BASEURL":
                                    dic2["SAAS_MDT_POS_URL"] = jt["value"].ToString();
                                    break;
                                case "SAAS_MDT_ZT_KEY":
                                    dic2["SAAS_MDT_ZT_KEY"] = jt["value"].ToString();
                                    break;
                                case "SAAS_MDT_ZT_SECRET":
                                    dic2["SAAS_MDT_ZT_SECRET"] = jt["value"].ToString();
                                    break;
                                case "SAAS_MDT_ZT_URL":
                                    dic2["SAAS_MDT_ZT_URL"] = jt["value"].ToString();
                                    break;
                                case "SAAS_MDT_ZT_IMAGE_ONSALE":
                                    // The value is JSON text holding IMAGE and ONSALE objects,
                                    // whose query, upload, delete and update URLs become five
                                    // separate keys.
                                    JObject jtmd = JObject.Parse(jt["value"].ToString());
                                    JObject jd = JObject.Parse(jtmd["IMAGE"].ToString());
                                    JObject jd1 = JObject.Parse(jtmd["ONSALE"].ToString());
                                    dic2["SAAS_MDT_ZT_IMAGE_QUERY"] = jd["query"].ToString();
                                    dic2["SAAS_MDT_ZT_IMAGE_UPLOAD"] = jd["upload"].ToString();
                                    dic2["SAAS_MDT_ZT_IMAGE_DELETE"] = jd["delete"].ToString();
                                    dic2["SAAS_MDT_ZT_ONSALE_QUERY"] = jd1["query"].ToString();
                                    dic2["SAAS_MDT_ZT_ONSALE_UPDATE"] = jd1["update"].ToString();
                                    break;
                                case "SAAS_POS_FDLIST":
                                    // The value is a JSON array, and only its first element is
                                    // used to build the POS database connection string.
                                    JArray ja2 = JArray.Parse(jt["value"].ToString());
                                    JObject j2 = JObject.Parse(ja2[0].ToString());
                                    // dbAddr follows "data source=//", and the string enables
                                    // pooling with 1 to 100 connections; for example dbAddr
                                    // "h:1521/s" gives "data source=//h:1521/s;Min Pool
                                    // Size=1;...".
                                    dic2["SAAS_MDT_POS_DB"] = "data source=//" + j2["dbAddr"] + ";Min Pool Size=1;Max Pool Size=100;Pooling=true;User ID=" + j2["userID"] + ";PassWord=" + j2["password"] + "";
                                    break;
                                case "SAAS_MDT_PICTUER_KM":
                                    dic2["SAAS_MDT_PICTUER_KM"] = jt["value"].ToString();
                                    break;
                            }
                            // These three assignments sit inside the loop, so they are repeated
                            // for each entry; when the reply array is empty, the ZT_ keys are not
                            // added.
                            dic2["ZT_URL"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "url");
                            dic2["ZT_SECRET"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret");
                            dic2["ZT_KEY"] = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("BfplatConfig", "AppKey");

                        }
                        // The decrypted company code is stored so that callers can send the plain
                        // code to POS services.
                        dic2["SAAS_MDT_POS_COMPANY"] = companyCode1;
                        // "C*S" receives the mapped dictionary, while the "C*S*" entry is updated
                        // separately below.
                        Cache.SetCacheValue(companyCode + "*" + pzsysid, dic2);
                        if (Cache.GetCacheValue(companyCode + "*" + pzsysid + "*") != null)
                        {
                            Dictionary<string, string> DJme = (Dictionary<string, string>)Cache.GetCacheValue(companyCode + "*" + pzsysid + "*");
                            // When "C*S*" already exists, every raw key/value from the reply is
                            // written into it under its original name, such as SAAS_POS_SYS_KEY,
                            // with no renaming.
                            foreach (JToken jt in ja)
                                DJme[jt["key"].ToString()] = jt["value"].ToString();
                            Cache.SetCacheValues(companyCode + "*" + pzsysid + "*", DJme);
                        }
                        else
                            Cache.SetCacheValues(companyCode + "*" + pzsysid + "*", dic2);
                        // This call returns the freshly mapped dictionary, but later cache hits
                        // return the "C*S*" entry, which can hold both the raw and the renamed
                        // keys.
                        return dic2;
                    }
                    else
                    {
                        // A code that decrypts to an empty first part is logged and gives null,
                        // which makes the service wrappers throw when they index it.
                        log.Error("非法m_AuthId" + companyCode);
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                this.log.Error(ex.Message);
                // On any exception the "*"-suffixed cache entry is returned, or null if there is
                // none; for an empty code with sysId "S" that key is "*S*".
                return (Dictionary<string, string>)Cache.GetCacheValue(companyCode + "*" + pzsysid + "*");
            }

        }
        #endregion
        /// <summary>
        /// Builds a string of length random decimal digits; a length of 0 or less gives "", and the
        /// first digit may be 0.
        /// </summary>
        public string GenerateRandomCode(int length)
        {
            StringBuilder ret = new StringBuilder();
            for (int i = 0; i < length; i++)
            {
                // Each digit uses a new Random seeded from a new Guid's hash, so digits generated
                // within the same clock tick do not come out identical.
                var n = new Random(Guid.NewGuid().GetHashCode());
                // Next(0, 10) returns 0 to 9, so each character is a single digit, and length 6
                // gives six characters.
                ret.Append(n.Next(0, 10));
            }
            return ret.ToString();
        }
        /// <summary>
        /// 将json反序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public T DeserializeJsonToObject<T>(string json) where T : class
        {
            JsonSerializer serializer = new JsonSerializer();
            // With nulls ignored, JSON null values leave the target's default property values
            // unchanged instead of setting them to null.
            serializer.NullValueHandling = NullValueHandling.Ignore;
            StringReader sr = new StringReader(json);
            object o = serializer.Deserialize(new JsonTextReader(sr), typeof(T));
            // The as cast gives null when the result is not a T, and it also gives null for empty
            // input, because Deserialize then returns null.
            T t = o as T;
            return t;
        }
        /// <summary>
        /// 实体类转换成Json格式
        /// 使用 Newtonsoft.Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ObjectToJSON<T>(T obj)
        {
            // Uses Json.NET's default settings, so null properties are written out and no
            // indentation is added.
            return JsonConvert.SerializeObject(obj);
        }
        /// <summary>
        /// Returns a cached messaging-API access token for the given LX value, or requests a new
        /// one; the ID and secret come from GetPZ(""), and a failed request gives "".
        /// </summary>
        public string QYWXaccesstoken(string LX)
        {
            MDTCommonFun myMDT = new MDTCommonFun();
            // GetPZ("") is read before the cache check, so missing QYWXID or QYWXSECRET entries
            // throw even when a token is already cached.
            Dictionary<string, string> dic = myMDT.GetPZ("");
            string CORPID = dic["QYWXID"];
            string CORPSECRET = dic["QYWXSECRET"];
            // The cache key includes LX, so each distinct LX value keeps its own token.
            if (Cache.GetCacheValue("QYWXaccesstoken" + LX) != null)
            {
                
                return Cache.GetCacheValue("QYWXaccesstoken" + LX).ToString();
            }
            // LX is appended directly after the secret in the query string as well as to the cache
            // key.
            string url = "https://qyapi.weixin.qq.com/cgi-bin/gettoken?corpid=" + CORPID + "&corpsecret=" + CORPSECRET + LX;
            // The token request has a 3000 ms timeout.
            string strResult = GetRequestData(url, 3000);
            JObject jo = JObject.Parse(strResult.ToString());
            // Only an errcode of "0" counts as success; the token is stored with SetCacheValuess
            // and the value 2, then read back for the return value.
            if ((jo["errcode"]).ToString() == "0")
                Cache.SetCacheValuess("QYWXaccesstoken" + LX, (jo["access_token"]).ToString(), 2);
            else
            {
                // On failure the whole reply is logged with the corp ID, and "" is returned
                // without caching anything.
                log.Error("QYWXaccesstoken失败___" + CORPID + "___" + strResult);
                return "";
            }
            // The return value is read back from the cache just written, not taken from the reply.
            return Cache.GetCacheValue("QYWXaccesstoken" + LX).ToString();
        }
        /// <summary>
        /// Requests a new token on every call, with no cache lookup first; success is judged by
        /// whether access_token is present, because this endpoint reports success without an
        /// errcode of 0.
        /// </summary>
        public string FWHaccesstoken()
        {
            MDTCommonFun myMDT = new MDTCommonFun();
            Dictionary<string, string> dic = myMDT.GetPZ("");
            string FWHID = dic["FWHID"];
            string FWHSECRET = dic["FWHSECRET"];
            // The app ID and secret from GetPZ("") form a client_credential request; missing FWHID
            // or FWHSECRET entries throw before any request is sent.
            string url = "https://api.weixin.qq.com/cgi-bin/token?grant_type=client_credential&appid=" + FWHID + "&secret=" + FWHSECRET;
            string strResult = GetRequestData(url, 3000);
            JObject jo = JObject.Parse(strResult.ToString());
            // Property returns null when the reply has no access_token, which sends control to the
            // error branch.
            if ((jo.Property("access_token")) != null)
                Cache.SetCacheValuess("FWHaccesstoken", (jo["access_token"]).ToString(), 2);
            else
            {
                log.Error("FWHaccesstoken失败___" + FWHID + "___" + strResult);
                return "";
            }
            // Each call overwrites the single FWHaccesstoken cache entry and then returns it.
            return Cache.GetCacheValue("FWHaccesstoken").ToString();
        }
        /// <summary>
        /// Works like QYWXaccesstoken but with the DINGTALKID and DINGTALKSECRET entries, its own
        /// cache key prefix and the DingTalk token endpoint; LX is appended both to the app secret
        /// and to the key.
        /// </summary>
        public string DINGTALKaccesstoken(string LX)
        {
            MDTCommonFun myMDT = new MDTCommonFun();
            Dictionary<string, string> dic = myMDT.GetPZ("");
            string DINGTALKID = dic["DINGTALKID"];
            string DINGTALKSECRET = dic["DINGTALKSECRET"];
            if (Cache.GetCacheValue("DINGTALKaccesstoken" + LX) != null)
            {
                return Cache.GetCacheValue("DINGTALKaccesstoken" + LX).ToString();
            }
            // The app key and secret go in the query string, with LX added directly after the
            // secret.
            string url = "https://oapi.dingtalk.com/gettoken?appkey=" + DINGTALKID + "&appsecret=" + DINGTALKSECRET + LX;
            string strResult = GetRequestData(url, 3000);
            JObject jo = JObject.Parse(strResult.ToString());
            // As with the other endpoint, only an errcode of "0" leads to caching and returning
            // the token.
            if ((jo["errcode"]).ToString() == "0")
                Cache.SetCacheValuess("DINGTALKaccesstoken" + LX, (jo["access_token"]).ToString(), 2);
            else
            {
                log.Error("DINGTALKaccesstoken失败___" + DINGTALKID + "___" + strResult);
                return "";
            }
            return Cache.GetCacheValue("DINGTALKaccesstoken" + LX).ToString();
        }
        /// <summary>
        /// Returns the last IPv4 address that DNS reports for the local host name, or "" when none
        /// is found.
        /// </summary>
        public string GetIpAddress()
        {
            string strHostName = string.Empty;
            IPAddress[] addressList = Dns.GetHostEntry(Dns.GetHostName()).AddressList;

            foreach (var item in addressList)
            {
                // The "InterNetwork" text is the name of AddressFamily.InterNetwork, which is
                // IPv4, so IPv6 addresses are skipped.
                if (item.AddressFamily.ToString() == "InterNetwork")
                {
                    // Each match overwrites the previous one, so with several IPv4 addresses the
                    // last one listed wins.
                    strHostName = item.ToString();
                }
            }
            return strHostName;
        }
        /// <summary>    
        /// 序列化    
        /// </summary>    
        /// <typeparam name="T"></typeparam>    
        /// <param name="obj"></param>    
        /// <returns></returns>    
        public string ToXml<T>(T obj)
        {
            try
            {
                // XmlSerializer needs T to have a public parameterless constructor and serializes
                // only public members; otherwise the constructor throws and the catch below
                // handles it.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                // Writing to a StringWriter makes the XML declaration name utf-16 as its encoding,
                // since the text is held as a .NET string.
                StringWriter textWriter = new StringWriter(CultureInfo.InvariantCulture);
                xmlSerializer.Serialize(textWriter, obj);
                string result = textWriter.ToString();
                textWriter.Close();
                textWriter.Dispose();
                return result;
            }
            catch (Exception ex)
            {
                // A failure returns the exception message in place of XML, so callers cannot tell
                // the two apart by type alone.
                return ex.Message;
            }
        }

        /// <summary>    
        /// 反序列化    
        /// </summary>    
        /// <typeparam name="T"></typeparam>    
        /// <param name="xml"></param>    
        /// <returns></returns>    
        public T GetT<T>(string xml)
        {
            try
            {
                // The XML root element must match what XmlSerializer expects for T, otherwise
                // Deserialize throws InvalidOperationException.
                XmlSerializer xmlSer = new XmlSerializer(typeof(T));
                StringReader sr = new StringReader(xml);
                T node = (T)xmlSer.Deserialize(sr);
                sr.Close();
                sr.Dispose();
                return node;
            }
            catch (Exception ex)
            {
                // Any deserialization error is passed on to the caller as an exception, unlike
                // ToXml, which returns a message.
                throw ex;
            }

        }
        #endregion

    }
}
