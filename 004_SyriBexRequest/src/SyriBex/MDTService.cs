/*
 * Receives a JSON request body and either runs it in-process or forwards it to an outside HTTP
 * endpoint, then wraps the answer in a BravaliaInterfaceResult. SetApiName must run before
 * ProcessProxy. ProcessProxy copies token, sysid, jlbh, personid, companyCode, requestId and
 * m_AuthId from the body into instance fields that the forwarding methods read later. It first
 * asks GetReuqestType whether a type whose full name contains SyriBex.Request carries an
 * MDTRequestDescription with a matching OpType, caching hits in a static Hashtable; a hit is
 * deserialized and run through Execute. Otherwise sysid picks one ProcessBFPLATFun_* method, which
 * builds a signed JSON or form body from GetPZ or app settings, posts it, and maps RetCode/RetMsg
 * or Code/Msg onto the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using Bravalia.Platform.Utils;
using System.Net;
using SyriBex.Request;
using System.Diagnostics;
namespace SyriBex
{
    /// <summary>
    /// Holds one request's values in instance fields, which ProcessProxy overwrites on each call
    /// and the forwarding methods then read, so an instance carries one request at a time.
    /// requestMethods and lockObject are the static members here, shared by all instances.
    /// </summary>
    public class MDTService : BravaliaService, IMDTService
    {
        /// <summary>
        /// Logger named MDT. Execute also hands it to each in-process request, so extension
        /// requests write to the same log as the forwarders.
        /// </summary>
        private BFLogFactory.LogWriter log = new BFLogFactory.LogWriter("MDT");
        /// <summary>
        /// 当前处理的扩展方法
        /// </summary>
        private string _apiName = string.Empty;
        /// <summary>
        /// Every forwarder that calls GetPZ passes this value. When it is empty or null,
        /// ProcessBFPLATFun switches to the BfplatConfig app settings and ProcessBFPLATFun_BFZT
        /// switches to the ZT_* entries.
        /// </summary>
        private string _mAuthId = string.Empty;
        /// <summary>
        /// Taken from the request body. The default, BFZT, SHPTPT and WJFW paths may overwrite this
        /// field with its DesEncrypt form. HideToken masks whatever value the field holds at the
        /// moment of logging.
        /// </summary>
        private string token = string.Empty;
        private string sysid = string.Empty;
        /// <summary>
        /// The jlbh and personid fields are read only where sysid 993 hands them to
        /// ProcessBFPLATFun_WJFW. There they decide whether attachment rows are written.
        /// </summary>
        private string jlbh = string.Empty;
        private string personid = string.Empty;
        /// <summary>
        /// This field goes into the posted form only in ProcessBFPLATFun_POS.
        /// ProcessBFPLATFun_SAASPOS uses the company value from its own settings instead.
        /// </summary>
        private string companyCode = string.Empty;
        /// <summary>
        /// Appended, unencoded, as the requestid query value, and only by ProcessBFPLATFun_CRM.
        /// </summary>
        private string requestId = string.Empty;
        /// <summary>
        /// Must be called before ProcessProxy. _apiName is the OpType that GetReuqestType looks up,
        /// and the op value or path segment that the forwarders send. If SetApiName is never
        /// called, it stays the empty string.
        /// </summary>
        public void SetApiName(string apiName)
        {
            _apiName = apiName;
        }
        #region 重写过程处理
        /// <summary>
        /// Body must be a JSON object, or JObject.Parse throws before any field is read. The
        /// missing-data check sits outside the try, so its BravaliaException reaches the caller
        /// rather than being turned into a result.
        /// </summary>
        protected override object ProcessProxy()
        {
            BravaliaInterfaceResult result = new BravaliaInterfaceResult();
            //扩展组件转发
            JObject obj = JObject.Parse(Body);
            //参数
            JToken data = obj["data"];
            // Each optional member becomes "" when absent. ToString of a JSON string gives the
            // bare text, and a JSON number such as 101 gives "101", so sysid matches the case
            // labels below in either form.
            token = obj.ContainsKey("token") == true ? obj["token"].ToString() : "";
            sysid = obj.ContainsKey("sysid") == true ? obj["sysid"].ToString() : "";
            jlbh = obj.ContainsKey("jlbh") == true ? obj["jlbh"].ToString() : "";
            personid = obj.ContainsKey("personid") == true ? obj["personid"].ToString() : "";
            companyCode = obj.ContainsKey("companyCode") == true ? obj["companyCode"].ToString() : "";
            requestId = obj.ContainsKey("requestId") == true ? obj["requestId"].ToString() : "";

            // A data member holding JSON null is a JToken, not C# null, so it passes this check.
            // It then makes the parse below fail, because its ToString is the empty string.
            if (data == null)
                throw new BravaliaException(BravaliaStatusCode.NotedtataParameter);
            // The data member must itself be a JSON object; an array, a string or null makes this
            // parse throw. Because this line is outside the try, that exception leaves
            // ProcessProxy without being converted.
            JObject obj2 = JObject.Parse(data.ToString());
            //扩展调用接口不转发
            _mAuthId = obj.ContainsKey("m_AuthId") == true ? obj["m_AuthId"].ToString() : "";
            BravaliaInterfaceResult resultz = null;
            try
            {
                // Hashtable rejects a null key, so a null name becomes the text "null" before
                // GetReuqestType uses it as one.
                if (_apiName == null) _apiName = "null";
                // A non-null type means the name belongs to an in-process request. Null falls
                // through to forwarding chosen by sysid.
                Type requestType = GetReuqestType(_apiName);
                if (requestType != null)
                {
                    log.Info(_mAuthId + "扩展" + _apiName + data.ToString());
                    //如果是扩展方法就直接内部调用处理返回
                    object objresult = JsonConvert.DeserializeObject(obj.ToString(), requestType);
                    // The dynamic cast defers overload choice to run time, so the object's actual
                    // type decides which Execute runs, such as Execute(IMDTRequest) below. A
                    // failed binding throws a RuntimeBinderException, which the BravaliaException
                    // catch does not take.
                    resultz = this.Execute((dynamic)objresult);
                }
                else
                {
                    //获取BFPLAT地址，并将接口请求转发到BFPLAT地址
                    switch (sysid)
                    {
                        // The forwarders receive only the data member's text. Token, jlbh and the
                        // other top-level members reach them through the instance fields set
                        // above.
                        case "101":
                            log.Info(_mAuthId + "转发-101-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_BG_NEW(data.ToString());
                            break;
                        case "102":
                            log.Info(_mAuthId + "转发-102-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_BG(data.ToString());
                            break;
                        case "103":
                            log.Info(_mAuthId + "转发-103-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_CS(data.ToString());
                            break;
                        case "104":
                            log.Info(_mAuthId + "转发-104-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ERPPOS(data.ToString());
                            break;
                        case "105":
                            log.Info(_mAuthId + "转发-105-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ERPZSJ(data.ToString());
                            break;
                        case "108":
                            log.Info(_mAuthId + "转发-108-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_CX(data.ToString());
                            break;
                        case "301":
                            log.Info(_mAuthId + "转发-301-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_SAASPOS(data.ToString());
                            break;
                        case "302":
                            log.Info(_mAuthId + "转发-302-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_POS(data.ToString());
                            break;
                        case "401":
                            log.Info(_mAuthId + "转发-401-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ZS(data.ToString());
                            break;
                        case "510":
                            log.Info(_mAuthId + "转发-510-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_CRM(data.ToString());
                            break;
                        case "701":
                            log.Info(_mAuthId + "转发-701-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ZSSY(data.ToString());
                            break;
                        case "991":
                            log.Info(_mAuthId + "转发-991-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_SHPTPT(data.ToString());
                            break;
                        case "992":
                            log.Info(_mAuthId + "转发-992-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_JD(data.ToString());
                            break;
                        case "993":
                            log.Info(_mAuthId + "转发-993-" + _apiName + data.ToString());
                            // This target alone also receives jlbh and personid, which
                            // ProcessBFPLATFun_WJFW needs for writing attachment rows.
                            resultz = ProcessBFPLATFun_WJFW(data.ToString(), jlbh, personid);
                            break;
                        case "994":
                            log.Info(_mAuthId + "转发-994-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ZDYBD(data.ToString());
                            break;
                        case "995":
                            log.Info(_mAuthId + "转发-995-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_ERP(data.ToString());
                            break;
                        case "996":
                            log.Info(_mAuthId + "转发-996-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_SHPTS(data.ToString());
                            break;
                        case "997":
                            log.Info(_mAuthId + "转发-997-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_PRINT(data.ToString());
                            break;
                        case "998":
                            log.Info(_mAuthId + "转发-998-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_SHPT(data.ToString());
                            break;
                        case "999":
                            log.Info(_mAuthId + "转发-999-" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun_BFZT(data.ToString());
                            break;
                        // Any sysid that is not listed, including the empty string from a body
                        // without sysid, takes the general ProcessBFPLATFun path.
                        default:
                            log.Info(_mAuthId + "转发" + _apiName + data.ToString());
                            resultz = ProcessBFPLATFun(data.ToString());
                            break;
                    }
                }
            }
            catch (BravaliaException exception)
            {
                // Only BravaliaException is converted here, keeping its ErrorCode and Message.
                // Other exception types leave ProcessProxy unchanged, while the forwarders catch
                // their own exceptions and return ComponentError results.
                resultz = new BravaliaInterfaceResult
                {
                    RetCode = exception.ErrorCode,
                    RetMsg = exception.Message
                };
            }
            return resultz;
        }
        #endregion

        /// <summary>
        /// 根据接口名获取请求类型
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        private Type GetReuqestType(string apiName)
        {
            // Resolves an api name to a type. On a cache miss it scans the executing assembly. In
            // every case it answers from the static requestMethods table, which maps a name to a
            // type's full name.
            Type[] exportMethods;
            //第一次请求的时候加载
            if (!requestMethods.ContainsKey(apiName))
            {
                // GetTypes throws ReflectionTypeLoadException if some type fails to load. Nothing
                // here catches it, so it passes out through ProcessProxy.
                exportMethods = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();

                if (exportMethods != null && exportMethods.Length > 0)
                {
                    // This keeps any type whose full name contains SyriBex.Request anywhere, which
                    // also admits nested types and deeper namespaces that include that text.
                    exportMethods = exportMethods.Where(o => o.FullName.Contains("SyriBex.Request")).ToArray();
                }
                if (exportMethods != null && exportMethods.Length > 0)
                {
                    exportMethods = exportMethods.Where(o =>
                    {
                        // Inherited attributes count because the second argument is true. A type
                        // qualifies when any of its MDTRequestDescription attributes has OpType
                        // equal to the _apiName field, which is the value ProcessProxy passes in
                        // as apiName.
                        MDTRequestDescription[] methods = o.GetCustomAttributes(typeof(MDTRequestDescription), true) as MDTRequestDescription[];
                        return methods.Where(oo => oo.OpType == this._apiName).Count() > 0;
                    }).ToArray();
                }

                // A name with no matching type is never written to the table. Each later call with
                // that name repeats the whole assembly scan and again returns null.
                if (exportMethods != null && exportMethods.Length > 0)
                {
                    //写进hashTable  
                    lock (lockObject)
                    {
                        // When several types carry the same OpType, the first one in GetTypes
                        // order is stored and the ContainsKey test skips the rest.
                        foreach (Type t in exportMethods)
                        {
                            if (!requestMethods.ContainsKey(_apiName))
                            {
                                requestMethods.Add(_apiName, t.FullName);
                            }
                        }
                    }
                }
            }

            Type type;
            // An empty table means no name has ever matched, so no lookup can succeed yet.
            if (requestMethods.Count == 0)
            {
                type = null;
            }
            else if (requestMethods[apiName] != null)
            {
                string fullName = requestMethods[apiName].ToString();
                // Type.GetType with a name that is not assembly-qualified searches the calling
                // assembly and the core library. The stored names all come from this assembly, so
                // they resolve.
                type = Type.GetType(fullName);
            }
            else
            {
                type = null;
            }
            return type;
        }
        /// <summary>
        /// Runs an in-process request. The context carries the token and _mAuthId fields, so those
        /// must already hold this request's values, as ProcessProxy ensures before it calls here.
        /// The shared logger goes along with the context.
        /// </summary>
        public BravaliaInterfaceResult Execute(IMDTRequest request)
        {
            BravaliaService service = this;
            MDTServiceContext context = new MDTServiceContext(token, _mAuthId, service, null);
            BravaliaInterfaceResult result = request.Execute(context,log);
            return result;
        }
        /// <summary>
        /// General forwarder for unlisted sysid values. It wraps data in a signed JSON envelope,
        /// posts it with WebRequestUtils, and maps RetCode, RetMsg and data from the reply. Every
        /// exception inside becomes a ComponentError result that carries the exception object as
        /// Data.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun(String input)
        {
            try
            {
                MDTCommonFun c = new MDTCommonFun();
                Dictionary<string, string> pz = c.GetPZ(_mAuthId);//获取配置
                string url = "";
                string AppSecret = "";
                string AppKey = "";
                // An empty or null _mAuthId takes the endpoint, secret and key from the
                // BfplatConfig app settings. Otherwise they come trimmed from the SAAS_MDT_ZT_*
                // entries, where a missing entry throws KeyNotFoundException and ends in the
                // ComponentError result.
                if (_mAuthId == "" || _mAuthId == null)
                {
                    url = ConfigHelper.GetAppSetting("BfplatConfig", "url");
                    AppSecret = ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret");
                    AppKey = ConfigHelper.GetAppSetting("BfplatConfig", "AppKey");
                }
                else
                {
                    url = pz["SAAS_MDT_ZT_URL"].Trim();
                    AppSecret = pz["SAAS_MDT_ZT_SECRET"].Trim();
                    AppKey = pz["SAAS_MDT_ZT_KEY"].Trim();
                }
                string responseFromServer = string.Empty;
                // Local time in the yyyy-MM-dd HH:mm:ss pattern. The same variable goes into the
                // envelope and into the signed text, so the two always agree.
                string tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // When the isSsoCorsFlag cookie is "true", the token field itself is overwritten
                // with DesEncrypt(token, the secrityCode cookie). The encrypted value is then the
                // one that is sent, signed and masked in the log.
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = MDTCommonFun.DesEncrypt(token, Cookies.GetCookies("secrityCode"));
                //防止接口传参错误
                String json = @"{" + "\"token\":" + JsonConvert.ToString(token) + "," + "\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                 //判断是否有附件，正则匹配files-标签的数组，去掉后再签名，否则签名失败
                 string qm = AppSecret + json + AppSecret;
                 // The signed text is the secret, then the exact envelope, then the secret again.
                 // The envelope inserts data verbatim after removing CR and LF, so data must
                 // already be JSON text, while JsonConvert.ToString quotes and escapes the token.
                 string finalVerifycode = "";
                 // Contains tests the raw text, so the word files anywhere, even inside a value,
                 // enters this branch. The regex then changes nothing if no files array follows
                 // it.
                 if (json.Contains("files")) {
                     // Replaces "files": [ ... ] with "files":"" in the signed text only; the
                     // posted envelope keeps the array, so "files":[{"id":1}] is signed as
                     // "files":"". Because .+ is greedy and the newlines are gone, the match ends
                     // at the last ] in the whole text.
                     Regex reg = new Regex("\"files\"\\s*:\\s*\\[.+(?=\\])\\]", RegexOptions.IgnoreCase);
                     qm = reg.Replace(qm, "\"files\":\"\"");
                     finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                 } else {
                     finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);;
                 }
                 // Query values are appended without URL encoding. dest is fixed to BFPLAT, op
                 // carries _apiName, and verifycode is the MD5 signature built above.
                 string url1 = url + "?source=" + AppKey + "&dest=BFPLAT&op=" + _apiName + "&verifycode=" + finalVerifycode;
                // The envelope is logged through HideToken. The URL holds no token and is logged
                // as it is.
                log.Info("中台---" + _apiName + "---" + HideToken(json));
                log.Info("中台---" + _apiName + "---" + url1);
                // This WebRequestUtils.PostRequestData call takes no timeout argument, unlike the
                // MDTCommonFun.PostRequestData calls in the other forwarders.
                responseFromServer = WebRequestUtils.PostRequestData(url1, json);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // Any RetCode other than "0" counts as failure. int.Parse copies it into
                // SubRetCode, so a non-numeric code throws and becomes ComponentError instead.
                // This branch also requires a Data property in the reply.
                if (RetCode != "0")
                {
                    log.Error("中台失败---" + _apiName + "---" + RetMsg);
                    var data1 = obj.Property("Data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = data1 };
                }
                // The test scans the whole reply text, so the word data inside any value also
                // enters this branch, and the lookup then requires an actual data property.
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    // An empty data value is reported as null. JSON null also reaches this branch,
                    // because its ToString is "".
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                // A JSON object or array in data comes back as a JToken and a number as its value.
                // A plain string value such as abc cannot be parsed, so the text itself is
                // returned.
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                // Success keeps the server's RetMsg. Most of the form-based forwarders report
                // "success" instead.
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = RetMsg, Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("中台异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 999 with the same envelope, files-aware signing and reply handling as
        /// ProcessBFPLATFun. The difference is that an empty _mAuthId reads the ZT_* entries from
        /// the GetPZ dictionary rather than app settings.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_BFZT(String input)
        {
            try
            {
                MDTCommonFun c = new MDTCommonFun();
                Dictionary<string, string> pz = c.GetPZ(_mAuthId);//获取配置
                string url = "";
                string AppSecret = "";
                string AppKey = "";
                if (_mAuthId == "" || _mAuthId == null)
                {
                    url = pz["ZT_URL"].Trim();
                    AppSecret = pz["ZT_SECRET"].Trim();
                    AppKey = pz["ZT_KEY"].Trim();
                }
                else
                {
                    url = pz["SAAS_MDT_ZT_URL"].Trim();
                    AppSecret = pz["SAAS_MDT_ZT_SECRET"].Trim();
                    AppKey = pz["SAAS_MDT_ZT_KEY"].Trim();
                }
                string responseFromServer = string.Empty;
                string tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // As in ProcessBFPLATFun, the isSsoCorsFlag cookie replaces the token field with
                // its encrypted form before the envelope is built. The signature and the log then
                // both see that form.
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = MDTCommonFun.DesEncrypt(token, Cookies.GetCookies("secrityCode"));
                //防止接口传参错误
                String json = @"{" + "\"token\":" + JsonConvert.ToString(token) + "," + "\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                //判断是否有附件，正则匹配files-标签的数组，去掉后再签名，否则签名失败
                string qm = AppSecret + json + AppSecret;
                string finalVerifycode = "";
                // Only the signed copy has its files array blanked; the posted envelope is
                // unchanged.
                if (json.Contains("files"))
                {
                    Regex reg = new Regex("\"files\"\\s*:\\s*\\[.+(?=\\])\\]", RegexOptions.IgnoreCase);
                    qm = reg.Replace(qm, "\"files\":\"\"");
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                }
                else
                {
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm); ;
                }
                string url1 = url + "?source=" + AppKey + "&dest=BFPLAT&op=" + _apiName + "&verifycode=" + finalVerifycode;
                log.Info("中台---" + _apiName + "---" + HideToken(json));
                log.Info("中台---" + _apiName + "---" + url1);
                responseFromServer = WebRequestUtils.PostRequestData(url1, json);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // A failure result carries the text of the reply's Data property. The CRM, JD and
                // form-based forwarders return the whole reply text instead.
                if (RetCode != "0")
                {
                    log.Error("中台失败---" + _apiName + "---" + RetMsg);
                    var data1 = obj.Property("Data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = data1 };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = RetMsg, Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("中台异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 510 against the CRMQZJ_* endpoint. The envelope carries version instead of
        /// token, so no token is sent or signed. dest repeats the AppKey, and requestid is added to
        /// the query.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_CRM(String input)
        {
            try
            {
                MDTCommonFun c = new MDTCommonFun();
                Dictionary<string, string> pz = c.GetPZ(_mAuthId);//获取配置
                // These settings are used exactly as returned, without the Trim applied in the ZT
                // branches.
                string url = pz["CRMQZJ_URL"];
                string AppSecret = pz["CRMQZJ_SECRET"];
                string AppKey = pz["CRMQZJ_KEY"];
                string responseFromServer = string.Empty;
                string tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The whole envelope, wrapped in the secret on both sides, is what gets signed,
                // and this same string is the posted body. The log therefore prints it directly,
                // with no token to mask.
                string json = "{\"version\":\"1.0\",\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                string qm = AppSecret + json + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                string url1 = url + "?source=" + AppKey + "&dest=" + AppKey + "&op=" + _apiName + "&verifycode=" + finalVerifycode + "&requestid=" + requestId;
                log.Info("CRM---" + _apiName + "---" + json);
                log.Info("CRM---" + _apiName + "---" + url1);
                // The pos_posttime value from MDTWebApiConfig is passed as the timeout. A
                // non-numeric value makes Convert.ToInt32 throw, and the call ends as
                // ComponentError.
                int timeout = Convert.ToInt32(ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime"));
                responseFromServer = c.PostRequestData(url1, json, timeout, true);

                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // A failure returns the whole reply text as Data, along with RetMsg and a numeric
                // SubRetCode.
                if (RetCode != "0")
                {
                    log.Error("CRM失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = RetMsg, Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("CRM异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 102. The incoming data must be a JSON object with an input member, whose
        /// text becomes the payload. A missing input member makes ToString throw, and the result is
        /// ComponentError.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_BG(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                input = sys["input"].ToString();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFBG_URL"];
                string AppSecret = pz["BFBG_SECRET"];
                string AppKey = pz["BFBG_KEY"];
                // Cuts the configured URL just before openapi, so abc/openapi/v1 becomes abc/. A
                // URL that starts with openapi has index 0 and is kept whole.
                if (url.IndexOf("openapi") > 0)
                {
                    url = url.Substring(0, url.IndexOf("openapi"));
                }
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The signed text is each parameter name followed by its value, with names in
                // alphabetical order (data, format, syskey, timestamp, token, version) and the
                // payload URL-decoded. It is then wrapped in the secret on both sides.
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                // The endpoint is the trimmed URL with _apiName appended as a path, not as an op
                // query value.
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("BG---" + _apiName + "---" + HideToken(json));
                log.Info("BG---" + _apiName + "---" + url1);
                // The extracted input text is the posted body, with 300000 in the timeout
                // position.
                responseFromServer = cf.PostRequestData(url1, input, 300000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = "0";
                var RetMsg = "";
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("BG失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                data = responseFromServer;
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("BG异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 101 with the BFBG_* settings and the same signature as ProcessBFPLATFun_BG.
        /// Here the whole data text is the payload, the URL is used untrimmed, the form string
        /// itself is posted, and RetCode is read from the reply.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_BG_NEW(String input) {
            try {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFBG_URL"];
                string AppSecret = pz["BFBG_SECRET"];
                string AppKey = pz["BFBG_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                // The posted form repeats the signed values and adds sign. data carries the
                // payload as received, while the signature was taken over its URL-decoded form.
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("BG---" + _apiName + "---" + HideToken(json));
                log.Info("BG---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 300000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // A failure returns the whole reply as Data. Success always reports "success"
                // instead of the server's RetMsg.
                if (RetCode != "0") {
                    log.Error("BG失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase)) {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "") {
                        data = null;
                    }
                } else {
                    data = null;
                }
                object data2 = null;
                try {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                } catch {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            } catch (Exception e) {
                log.Error("BG异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 992. A JSON envelope with token, format, timestamp and version is signed
        /// and posted to BFJD_URL, with dest equal to the AppKey.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_JD(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();

                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFJD_URL"];
                string AppSecret = pz["BFJD_SECRET"];
                string AppKey = pz["BFJD_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //去除字符串中所有的空格
                string strinput = Regex.Replace(input, @"\s", "");
                string json = "{\"token\":" + JsonConvert.ToString(token) + "," + "\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\","
                                + "\"version\":\"1.0\",\"data\":" + strinput + "}";
                string qm = AppSecret + json + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + "?source=" + AppKey + "&dest=" + AppKey + "&op=" + _apiName + "&verifycode=" + finalVerifycode;
                log.Info("JD---" + _apiName + "---" + HideToken(json));
                log.Info("JD---" + _apiName + "---" + url1);
                // The timeout comes from the same pos_posttime setting as CRM, ZS and the POS
                // forwarders. A non-numeric setting ends as ComponentError.
                int timeout = Convert.ToInt32(ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime"));
                responseFromServer = cf.PostRequestData(url1, json, timeout, true);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("JD失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = RetMsg, Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("JD异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 701 with the BFZSSY_* settings and the same signed form, posting and reply
        /// rules as ProcessBFPLATFun_BG_NEW.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ZSSY(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                // The payload has to parse as a JSON object; otherwise the catch returns
                // ComponentError before any request is made.
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFZSSY_URL"];
                string AppSecret = pz["BFZSSY_SECRET"];
                string AppKey = pz["BFZSSY_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("ZSSY---" + _apiName + "---" + HideToken(json));
                log.Info("ZSSY---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 300000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ZSSY失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ZSSY异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 105 with the BFZSJ_* settings and the signed form shared with
        /// ProcessBFPLATFun_BG_NEW, using 300000 in the timeout position.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ERPZSJ(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFZSJ_URL"];
                string AppSecret = pz["BFZSJ_SECRET"];
                string AppKey = pz["BFZSJ_KEY"];
                // The payload must be a JSON object or the catch takes over. The sys variable is
                // reused further down for the parsed reply.
                JObject sys = JObject.Parse(input);
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName; //ZSJManage.asmx/SyncCust
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("ERPZSJ---" + _apiName + "---" + HideToken(json));
                log.Info("ERPZSJ---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 300000, false);
                //解析结果集
                sys = JObject.Parse(responseFromServer);
                var RetCode = sys.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = sys.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ERPZSJ失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = sys.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ERPZSJ异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 104 with the BFPOS_* settings and the same signed form as
        /// ProcessBFPLATFun_BG_NEW. The payload must parse as a JSON object first.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ERPPOS(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFPOS_URL"];
                string AppSecret = pz["BFPOS_SECRET"];
                string AppKey = pz["BFPOS_KEY"];

                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName; //POSManage.asmx/SyncMat
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("ERPPOS---" + _apiName + "---" + HideToken(json));
                log.Info("ERPPOS---" + _apiName + "---" + url1);
                // Passes 30000 in the timeout position, a tenth of the value the BG, ZSSY and CX
                // forwarders pass.
                responseFromServer = cf.PostRequestData(url1, json, 30000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ERPPOS失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ERPPOS异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 103 with the same BFBG_* settings as the BG forwarders. The payload is the
        /// data member nested inside the incoming data, and 3000 is passed in the timeout position.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_CS(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFBG_URL"];
                string AppSecret = pz["BFBG_SECRET"];
                string AppKey = pz["BFBG_KEY"];
                JObject sys = JObject.Parse(input);
                // A missing data member makes ToString throw. A JSON string member gives its bare
                // text, and an object gives indented JSON with line breaks, which is then signed
                // and posted as it is.
                input = sys["data"].ToString();
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("BG---" + _apiName + "---" + HideToken(json));
                log.Info("BG---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 3000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("BG失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("BG异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 301. A form with companyCode, sys_key and Params_json is signed and posted
        /// to SAAS_MDT_POS_URL plus _apiName. The reply uses Code, Msg and Data rather than
        /// RetCode, RetMsg and data.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_SAASPOS(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["SAAS_MDT_POS_URL"];
                string AppSecret = pz["SAAS_MDT_POS_SECRET"];
                string AppKey = pz["SAAS_MDT_POS_KEY"];
                string CompanyCode = pz["SAAS_MDT_POS_COMPANY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The signed text lists names with their values in this order: companyCode,
                // format, Params_json, sys_key, timestamp, token, version. The payload is used as
                // received, without URL decoding.
                string qmzf = "companyCode" + CompanyCode + "formatjsonParams_json" + input + "sys_key" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "companyCode=" + CompanyCode + "&sys_key=" + AppKey + "&timestamp=" + tm + "&format=json&version=1.0&token=" + token
                    + "&Params_json=" + input + "&sign=" + finalVerifycode;
                log.Info("POS---" + _apiName + "---" + HideToken(json));
                log.Info("POS---" + _apiName + "---" + url1);
                int timeout = Convert.ToInt32(ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime"));
                responseFromServer = cf.PostRequestData(url1, json, timeout, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("Code", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("Msg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // Codes other than "0" and "E9999" fail with a message built as
                // code=<Code>msg<Msg>, so Code E1 with Msg x gives code=E1msgx. SubRetCode is left
                // unset.
                if (RetCode != "0" && RetCode != "E9999")
                {
                    log.Error("POS失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = "code=" + RetCode + "msg" + RetMsg, SubRetMsg = "code=" + RetCode + "msg" + RetMsg, Data = responseFromServer };
                }
                // E9999 is reported as OK with the whole reply as Data, even though it is written
                // with log.Error.
                if (RetCode == "E9999")
                {
                    log.Error("POS成功---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = responseFromServer };
                }
                // Here both the test and the lookup use Data. Case is ignored, so a lower-case
                // data member also matches.
                if (responseFromServer.Contains("Data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("Data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("POS异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 302 with the ERPPOS_* settings and the same form and reply rules as
        /// ProcessBFPLATFun_SAASPOS. The company code comes from the request body instead of
        /// configuration.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_POS(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["ERPPOS_URL"];
                string AppSecret = pz["ERPPOS_SECRET"];
                string AppKey = pz["ERPPOS_KEY"];

                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The signed names are format, Params_json, sys_key, timestamp, token and version.
                // companyCode is not in this text, though it is added to the posted form below.
                string qmzf = "formatjsonParams_json" + input + "sys_key" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);

                String url1 = url + _apiName;
                string json1 = "companyCode=" + companyCode + "&sys_key=" + AppKey + "&timestamp=" + tm +
                    "&format=json&version=1.0&token=" + token + "&Params_json=" + input + "&sign=" + finalVerifycode;
                log.Info("POS---" + _apiName + "---" + HideToken(json1));
                log.Info("POS---" + _apiName + "---" + url1);
                int timeout = Convert.ToInt32(ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime"));
                responseFromServer = cf.PostRequestData(url1, json1, timeout, false);

                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("Code", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("Msg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0" && RetCode != "E9999")
                {
                    log.Error("POS失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = "code=" + RetCode + "msg" + RetMsg, SubRetMsg = "code=" + RetCode + "msg" + RetMsg, Data = responseFromServer };
                }
                if (RetCode == "E9999")
                {
                    log.Error("POS成功---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = responseFromServer };
                }
                if (responseFromServer.Contains("Data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("Data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch(Exception e){
                log.Error("POS异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 991 with the JSON envelope, files-aware signing and reply rules of
        /// ProcessBFPLATFun. It uses untrimmed SHPT_* settings and has no app-settings fallback.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_SHPTPT(String input)
        {
            try
            {
                MDTCommonFun c = new MDTCommonFun();
                Dictionary<string, string> pz = c.GetPZ(_mAuthId);//获取配置
                string url = pz["SHPT_URL"];
                string AppSecret = pz["SHPT_SECRET"];
                string AppKey = pz["SHPT_KEY"];
                string responseFromServer = string.Empty;
                string tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = MDTCommonFun.DesEncrypt(token, Cookies.GetCookies("secrityCode"));
                //防止接口传参错误
                String json = @"{" + "\"token\":" + JsonConvert.ToString(token) + "," + "\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                //判断是否有附件，正则匹配files-标签的数组，去掉后再签名，否则签名失败
                string qm = AppSecret + json + AppSecret;
                string finalVerifycode = "";
                if (json.Contains("files"))
                {
                    Regex reg = new Regex("\"files\"\\s*:\\s*\\[.+(?=\\])\\]", RegexOptions.IgnoreCase);
                    qm = reg.Replace(qm, "\"files\":\"\"");
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                }
                else
                {
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm); ;
                }
                string url1 = url + "?source=" + AppKey + "&dest=BFPLAT&op=" + _apiName + "&verifycode=" + finalVerifycode;
                log.Info("商户平台---" + _apiName + "---" + HideToken(json));
                log.Info("商户平台---" + _apiName + "---" + url1);
                responseFromServer = WebRequestUtils.PostRequestData(url1, json);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("商户平台失败---" + _apiName + "---" + RetMsg);
                    var data1 = obj.Property("Data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = data1 };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = RetMsg, Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("商户平台异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 993. It posts a JSON envelope to ZT_URL and, when jlbh and personid are
        /// integer strings, records each returned fileInfoList entry as a row in FREEBILL_PIC.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_WJFW(String input, string jlbh, string personid)
        {
            try
            {
                MDTCommonFun c = new MDTCommonFun();
                Dictionary<string, string> pz = c.GetPZ(_mAuthId);//获取配置
                string url = pz["ZT_URL"];
                string AppSecret = pz["ZT_SECRET"];
                string AppKey = pz["ZT_KEY"];
                string responseFromServer = string.Empty;
                string tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (Cookies.GetCookies("isSsoCorsFlag") == "true")
                    token = MDTCommonFun.DesEncrypt(token, Cookies.GetCookies("secrityCode"));
                //防止接口传参错误
                //“sysid”:“999”这个是文件服务的平台号
                String json = @"{" + "\"token\":" + JsonConvert.ToString(token) + "," + "\"format\":\"json\"," + "\"timestamp\":\"" + tm  + "\",\"sysid\":999,\"data\":" + input.Replace("\n", "").Replace("\r","").Trim() + "}";
                //判断是否有附件，正则匹配files-标签的数组，去掉后再签名，否则签名失败
                string qm = AppSecret + json + AppSecret;
                // The envelope adds "sysid":999 as a number and trims the payload after CR and LF
                // are removed. The files branch below signs with the files array blanked, as in
                // ProcessBFPLATFun.
                string finalVerifycode = "";
                if (json.Contains("files"))
                {
                    Regex reg = new Regex("\"files\"\\s*:\\s*\\[.+(?=\\])\\]", RegexOptions.IgnoreCase);
                    qm = reg.Replace(qm, "\"files\":\"\"");
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                }
                else
                {
                    finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm); ;
                }
                string url1 = url + "?source=" + AppKey + "&dest=BFPLAT&op=" + _apiName + "&verifycode=" + finalVerifycode;
                log.Info("中台---" + _apiName + "---" + HideToken(json));
                log.Info("中台---" + _apiName + "---" + url1);
                responseFromServer = WebRequestUtils.PostRequestData(url1, json);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                // A failure returns the whole reply text as Data, whereas ProcessBFPLATFun returns
                // only the reply's Data property.
                if (RetCode != "0")
                {
                    log.Error("上传失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    // Deserialization runs first so that data2 is set before the attachment step.
                    // The catch filter below relies on this order to tell a non-JSON reply apart
                    // from an attachment failure.
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                    //更新附件表
                    if (jlbh != "" && Regex.IsMatch(jlbh ?? "", @"^-?\d+$") && Regex.IsMatch(personid ?? "", @"^-?\d+$")) {
                        // Rows are written only when jlbh is non-empty and both jlbh and personid
                        // match ^-?\d+$, such as 42 or -7 but not 4a. data must then be a JSON
                        // object with a fileInfoList array; a null data makes the parse throw into
                        // the outer catch.
                        var fileinfo = JArray.Parse(JObject.Parse(data)["fileInfoList"].ToString());
                        foreach(var file in fileinfo){
                            var sql = "";
                            var db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                            int maxinx = 0;
                            // NVL turns the null maximum of an empty set into 1, so a jlbh with no
                            // rows starts at INX 1 and one whose highest INX is 3 gets 4. The
                            // query runs again for each file, so each insert sees the row added
                            // before it.
                            sql = " SELECT NVL(MAX(INX+1),1) FROM FREEBILL_PIC WHERE JLBH="+jlbh;
                            var result = MDTCommonFun.Table(db, sql, "SAAS.MDT.FREEBILL_PIC.SAVE");
                            // A result with no rows leaves maxinx at 0.
                            if(result.Rows.Count>0){
                                maxinx = Convert.ToInt32(result.Rows[0][0]);
                            }else{
                                maxinx = 0;
                            }
                            // Single quotes in fileId are doubled before it goes inside the SQL
                            // string literal, and a missing fileId becomes an empty string.
                            string fileId = (file["fileId"]?.ToString() ?? "").Replace("'", "''");
                            sql = "INSERT INTO FREEBILL_PIC (JLBH,INX,FILEID,SCLX,PERSON_ID) VALUES (" + jlbh + "," + maxinx + ",'" + fileId + "',0," +personid+")";
                            maxinx++;
                            int xcount = MDTCommonFun.ExecuteNonQuery(db, sql, "SAAS.MDT.FREEBILL_PIC.SAVE");
                            // A nonzero return from ExecuteNonQuery counts as failure and returns
                            // OtherError at once, so the remaining files are not processed.
                            if (xcount != 0)
                            {
                                log.Debug("SAAS.MDT.FREEBILL_PIC.SAVE执行失败");
                                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = "调用失败" };
                            }
                        }
                    }
                }
                catch when (data != null && data2 == null)
                {
                    // Only an answer that is no JSON ends here, and is passed on as text; a failure
                    // to save the attachment rows goes to the outer catch.
                    data2 = data;
                }
                // Success reports "success" with the parsed data, whether or not any attachment
                // rows were written.
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("上传异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 401. A token-free JSON envelope is signed and posted to BFZS_URL with dest
        /// BFPLAT, and the pos_posttime setting is used as the timeout.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ZS(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFZS_URL"];
                string AppSecret = pz["BFZS_SECRET"];
                string AppKey = pz["BFZS_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string json = "{\"version\":\"1.0\",\"format\":\"json\"," + "\"timestamp\":\"" + tm + "\",\"data\":" + input.Replace("\n", "").Replace("\r", "") + "}";
                string qm = AppSecret + json + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                string url1 = url + "?source=" + AppKey + "&dest=BFPLAT&op=" + _apiName + "&verifycode=" + finalVerifycode;
                log.Info("ZS---" + _apiName + "---" + json);
                log.Info("ZS---" + _apiName + "---" + url1);
                int timeout = Convert.ToInt32(ConfigHelper.GetAppSetting("MDTWebApiConfig", "pos_posttime"));
                responseFromServer = cf.PostRequestData(url1, json, timeout, true);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ZS失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                // For BFZSGL.ZSJYFL.QUERY, TEST reshapes the parsed data into a tree. An exception
                // there, such as a missing zsjyflInfo, ends in the catch below.
                if (_apiName == "BFZSGL.ZSJYFL.QUERY") return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = TEST(data2) };
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ZS异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Tree node built by TESTS. It holds the row's fields, plus code and name copied from
        /// JYFLID and JYFLMC, and the child nodes one level deeper.
        /// </summary>
        public class Node
        {
            public object JYFLID;
            public object JYFL;
            public object JYFLMC;
            public object JYFLJC;
            public object JYFL_DISPLAY;
            public object COLOR;
            public object code;
            public object name;

            public List<Node> children = new List<Node>();
        }

        /// <summary>
        /// Flat row taken from zsjyflInfo. TEST overwrites COUNT with the length of the row's JYFL
        /// text, and that length fixes the row's level in the tree.
        /// </summary>
        public class children
        {
            public object JYFLID;
            public object JYFL;
            public object JYFLMC;
            public object JYFLJC;
            public object JYFL_DISPLAY;
            public object COLOR;
            public object code;
            public object name;

            public int COUNT ;
        }

        /// <summary>
        /// 表格树处理方法
        /// </summary>
        /// <param name="backObj"></param>
        /// <returns></returns>
        private List<Node> TEST(object backObj)
        {
            // Turns the flat zsjyflInfo list into a tree whose levels are the distinct JYFL
            // lengths. Each code hangs under the code of the next shorter length that is its
            // prefix.
            var result = new List<Node>();

            SyriBex.Request.MDTCommonFun df = new SyriBex.Request.MDTCommonFun();
            // backObj is turned back into text and must be a JSON object with a zsjyflInfo member.
            // A null backObj makes ToString throw.
            var arr = df.DeserializeJsonToObject<List<children>>(JObject.Parse(backObj.ToString())["zsjyflInfo"].ToString());

         
            var input = new List<int>();
            foreach (var item in arr)
            {
                // For JYFL codes 1, 2, 101, 102 and 201 the lengths are 1, 1, 3, 3 and 3, so
                // Distinct and Sort make the level list [1, 3].
                item.COUNT = item.JYFL.ToString().Length;
                input.Add(item.COUNT);
            }
            input=input.Distinct().ToList();
            input.Sort();
           
            if (input.Count > 0)
            {
                // Sorts by length descending, then by numeric JYFL descending, which puts the
                // shortest and smallest codes at the end where TESTS starts. The example becomes
                // 201, 102, 101, 2, 1. Convert.ToInt32 needs numeric codes within int range.
                arr.Sort((a, b) =>
                {
                    var c = b.COUNT - a.COUNT;
                    //第二排序条件
                    if (c == 0)
                    {
                        return Convert.ToInt32(b.JYFL) - Convert.ToInt32(a.JYFL);
                    }
                    return c;

                });
                // result and arr are shared by every recursion level, and arr shrinks as rows are
                // placed. A row whose prefix matches no parent stays in arr and is left out of the
                // tree.
                TESTS("", 1, input, ref result, ref arr);
            }
            return result;
        }

        /// <summary>
        /// Fills children with the level-S rows whose leading COUNT[S-2] characters equal SS; at
        /// level 1 there is no prefix test. Each placed row is removed from list, and its own
        /// children are gathered by recursion before it is added.
        /// </summary>
        private void TESTS(string SS, int S, List<int> COUNT, ref List<Node> children, ref List<children> list)
        {
            // Walks from the end of the list and stops as soon as the list is empty. With the
            // example, level 1 places 1 and then 2, and the recursion puts 101 and 102 under 1 and
            // 201 under 2.
            for (int i = list.Count - 1; i >= 0 && list.Count > 0; i--)
            {
                // Recursive calls remove rows from the same list, so i can point past the end
                // afterwards and is pulled back to the last index. In the example the list shrinks
                // to 201, 2 after 1 takes its children, and i moves from 3 to 1, which reaches 2.
                if (i > list.Count - 1)
                    i = list.Count - 1;
                if (S > 1)
                {
                    // The length test comes first and the levels ascend, so a row checked here is
                    // longer than COUNT[S-2] and Substring stays within it.
                    if (list[i].COUNT == COUNT[S - 1] && list[i].JYFL.ToString().Substring(0, COUNT[S - 2]) == SS)
                    {
                        var node = new Node();
                        node.JYFLID = list[i].JYFLID;
                        node.JYFL = list[i].JYFL;
                        node.JYFLMC = list[i].JYFLMC;
                        node.JYFLJC = list[i].JYFLJC;
                        node.JYFL_DISPLAY = list[i].JYFL_DISPLAY;
                        node.COLOR = list[i].COLOR;

                        node.code = list[i].JYFLID;
                        node.name = list[i].JYFLMC;

                        // The row is removed before recursion, so the deeper levels scan a list
                        // without it, and the index clamp above handles the shorter list
                        // afterwards.
                        list.Remove(list[i]);

                        // Recursion stops at the deepest level, where S equals the number of
                        // distinct lengths.
                        if (COUNT.Count > S)
                        {
                            TESTS((node.JYFL).ToString(), S + 1, COUNT, ref node.children, ref list);
                        }
                        children.Add(node);
                    }
                }
                else
                {
                    // At level 1 the length test alone decides, so in the example both 1 and 2
                    // become roots.
                    if (list[i].COUNT == COUNT[S - 1])
                    {
                        var node = new Node();
                        node.JYFLID = list[i].JYFLID;
                        node.JYFL = list[i].JYFL;
                        node.JYFLMC = list[i].JYFLMC;
                        node.JYFLJC = list[i].JYFLJC;
                        node.JYFL_DISPLAY = list[i].JYFL_DISPLAY;
                        node.COLOR = list[i].COLOR;

                        node.code = list[i].JYFLID;
                        node.name = list[i].JYFLMC;
                        
                        list.Remove(list[i]);

                        if (COUNT.Count > S)
                        {
                            TESTS((node.JYFL).ToString(), S + 1, COUNT, ref node.children, ref list);
                        }
                        children.Add(node);
                    }
                    
                }

            }
        }
        /// <summary>
        /// Serves sysid 998. It posts the payload in the form field inputData wrapped in [ ], so
        /// {"a":1} is sent as inputData=[{"a":1}], to shurl plus /ProcessData. The reply is not
        /// read, so any call that returns reports OK without Data.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_SHPT(String input)
        {
           try
            {
                MDTCommonFun cf = new MDTCommonFun();
                String url = ConfigHelper.GetAppSetting("MDTWebApiConfig", "shurl") + "/ProcessData";
                log.Info("SHRT---" + _apiName + "---" + url);
                log.Info("SHRT---" + _apiName + "---" + input);
                string post = cf.PostRequestData(url, "inputData=["+input+"]", 30000, false);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success" };
            }
            catch (Exception e)
            {
                log.Error("SHRT异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 997. It posts the payload unchanged to PRINTurl with 3000 in the timeout
        /// position and, like ProcessBFPLATFun_SHPT, returns OK unless the post throws.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_PRINT(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                String url = ConfigHelper.GetAppSetting("MDTWebApiConfig", "PRINTurl");
                log.Info("PRINT---" + _apiName + "---" + url);
                log.Info("PRINT---" + _apiName + "---" + input);
                string post = cf.PostRequestData(url, input, 3000, false);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success" };
            }
            catch (Exception e)
            {
                log.Error("PRINT异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 996 with the same endpoint and inputData form as ProcessBFPLATFun_SHPT. It
        /// also carries an ASP.NET_SessionId cookie between this service's cookies and the remote
        /// side, and returns the reply text as Data.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_SHPTS(String input)
        {
            //商户平台提交
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                String url = ConfigHelper.GetAppSetting("MDTWebApiConfig", "shurl") + "/ProcessData";
                log.Info("SHRT---" + _apiName + "---" + url);
                log.Info("SHRT---" + _apiName + "---" + input);
                CookieContainer cookies = new CookieContainer();

                // An existing session cookie is sent to the remote URL. new Uri requires shurl to
                // form an absolute URL; otherwise its UriFormatException ends in the catch.
                if (Cookies.GetCookies("ASP.NET_SessionId") != null)
                    cookies.Add(new Uri(url), new Cookie("ASP.NET_SessionId", (string)Cookies.GetCookies("ASP.NET_SessionId")));
                // cookies is passed by ref, so the container read below is whatever SendDataByPost
                // leaves in it.
                string post = cf.SendDataByPost(url, "inputData=[" + input + "]", ref cookies);
                List<Cookie> collection = GetAllCookies(cookies);
                // A session id returned by the remote side replaces the stored one. With no such
                // cookie, the stored value stays as it was.
                foreach (Cookie c in collection)
                {
                    if (c.Name == "ASP.NET_SessionId")
                        Cookies.SetCookies("ASP.NET_SessionId", c.Value);
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = post };

            }
            catch (Exception e)
            {
                log.Error("SHRT异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 995 with the BFKC_* settings and the same signed form and reply rules as
        /// ProcessBFPLATFun_BG_NEW, passing 30000 in the timeout position.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ERP(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFKC_URL"];
                string AppSecret = pz["BFKC_SECRET"];
                string AppKey = pz["BFKC_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("ERP---" + _apiName + "---" + HideToken(json));
                log.Info("ERP---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 30000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ERP失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ERP异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        /// <summary>
        /// Serves sysid 108 with the BFCX_* settings and the same signed form and reply rules as
        /// ProcessBFPLATFun_BG_NEW, passing 300000 in the timeout position.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_CX(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["BFCX_URL"];
                string AppSecret = pz["BFCX_SECRET"];
                string AppKey = pz["BFCX_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("CX---" + _apiName + "---" + HideToken(json));
                log.Info("CX---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 300000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("CX失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("CX异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        #region ZDYBD
        /// <summary>
        /// Serves sysid 994 with the ZDYBD_* settings and the same signed form and reply rules as
        /// ProcessBFPLATFun_BG_NEW, passing 30000 in the timeout position. The payload must parse
        /// as a JSON object first.
        /// </summary>
        private BravaliaInterfaceResult ProcessBFPLATFun_ZDYBD(String input)
        {
            try
            {
                MDTCommonFun cf = new MDTCommonFun();
                JObject sys = JObject.Parse(input);
                Dictionary<string, string> pz = cf.GetPZ(_mAuthId);//获取配置
                string url = pz["ZDYBD_URL"];
                string AppSecret = pz["ZDYBD_SECRET"];
                string AppKey = pz["ZDYBD_KEY"];
                string responseFromServer = string.Empty;
                String tm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                string qmzf = "data" + System.Web.HttpUtility.UrlDecode(input, System.Text.Encoding.UTF8) + "formatjsonsyskey" + AppKey + "timestamp" + tm + "token" + token + "version1.0"; //组合签名参数  data+参数名称+[format][syskey][timestamp][token][version]
                string qm = AppSecret + qmzf + AppSecret;
                string finalVerifycode = WebRequestUtils.SignMd5(Encoding.UTF8, qm);
                String url1 = url + _apiName;
                string json = "syskey=" + AppKey + "&timestamp=" + tm + "&format=json&token=" + token + "&version=1.0&data=" + input + "&sign=" + finalVerifycode;
                log.Info("ZCYBD---" + _apiName + "---" + HideToken(json));
                log.Info("ZCYBD---" + _apiName + "---" + url1);
                responseFromServer = cf.PostRequestData(url1, json, 30000, false);
                //解析结果集
                var obj = JObject.Parse(responseFromServer);
                var RetCode = obj.Property("RetCode", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var RetMsg = obj.Property("RetMsg", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                var data = "";
                if (RetCode != "0")
                {
                    log.Error("ZCYBD失败---" + _apiName + "---" + RetMsg);
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OtherError, RetMsg = RetMsg, SubRetCode = int.Parse(RetCode), SubRetMsg = RetMsg, Data = responseFromServer };
                }
                if (responseFromServer.Contains("data", StringComparison.InvariantCultureIgnoreCase))
                {
                    data = obj.Property("data", StringComparison.InvariantCultureIgnoreCase).Value.ToString();
                    if (data == "")
                    {
                        data = null;
                    }
                }
                else
                {
                    data = null;
                }
                object data2 = null;
                try
                {
                    data2 = data == null ? data : JsonConvert.DeserializeObject(data.ToString());
                }
                catch
                {
                    data2 = data;
                }
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.OK, RetMsg = "success", Data = data2 };
            }
            catch (Exception e)
            {
                log.Error("ERP异常---" + _apiName + "---" + e.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ComponentError, RetMsg = e.Message, Data = e };
            }
        }
        #endregion
        #region 其他方法
        /// <summary>
        /// Lists every cookie in the container by reading its private m_domainTable and each
        /// entry's private m_list through reflection. If the runtime's CookieContainer lacks those
        /// fields, InvokeMember throws MissingFieldException, which ends in
        /// ProcessBFPLATFun_SHPTS's catch.
        /// </summary>
        private static List<Cookie> GetAllCookies(System.Net.CookieContainer cc)
        {
            List<Cookie> livec = new List<Cookie>();
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                   System.Reflection.BindingFlags.NonPublic |
                   System.Reflection.BindingFlags.GetField |
                   System.Reflection.BindingFlags.Instance,
                   null,
                   cc,
                   new object[] { });


            foreach (object pathList in table.Values)
            {
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.GetField |
                    System.Reflection.BindingFlags.Instance,
                    null,
                    pathList,
                    new object[] { });
                // Each SortedList value is a CookieCollection. All of them are flattened into one
                // list, with no filtering by domain, path or expiry.
                foreach (CookieCollection colCookies in lstCookieCol.Values)
                    foreach (Cookie c in colCookies) livec.Add(c);
            }
            return livec;
        }
        /// <summary>
        /// 日志中隐藏令牌
        /// </summary>
        private string HideToken(string text)
        {
            // The empty check is needed because string.Replace throws ArgumentException on an
            // empty search value. Masking uses the token field's current value, which after
            // DesEncrypt is the encrypted form actually placed in the envelope.
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(text))
                return text;
            return text.Replace(token, "***");
        }
        #endregion
        #region 定义内部方法
        /// <summary>
        /// Static, so the map from api name to type full name lives for the whole process and is
        /// shared by every instance. It is read outside the lock and written inside it.
        /// </summary>
        private static Hashtable requestMethods = new Hashtable();
        /// <summary>
        /// Static lock object that serialises the writes to requestMethods in GetReuqestType.
        /// </summary>
        private static object lockObject = new object();
        #endregion
    }
}
