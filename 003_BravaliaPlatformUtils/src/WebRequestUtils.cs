/*
 * Calls a remote platform API and returns its data. ProcessBFPLATFun looks up the operation in a
 * dictionary of API definitions and takes the URL from that definition's "BFPLAT" authorization.
 * It wraps the caller's JSON in an envelope with a timestamp, signs it with SignMd5 and sends it
 * through PostRequestData. The caller gets one of three things: the reply's Data text, null, or a
 * serialized BravaliaInterfaceResult error when the lookup fails. The two enums hold channel codes
 * and status codes, and several status names share the value zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using Newtonsoft.Json;
namespace Bravalia.Platform.Utils{
    public sealed class WebRequestUtils{
        /// <summary>
        /// Sends PostData as a UTF-8 JSON body and reads the whole reply as UTF-8 text. The 300000
        /// ms timeout is five minutes. An HTTP error status makes GetResponse throw a WebException,
        /// and nothing here catches it.
        /// </summary>
        public static string PostRequestData(string POSTURL, string PostData){
                    System.Net.HttpWebRequest request=(HttpWebRequest)WebRequest.Create (POSTURL);
            request.Method="POST";
    
            var encodin = new System.Text.UTF8Encoding ();
            var buffer = encodin.GetBytes (PostData);
            request.ContentType = "application/json";
           request.Timeout = 300000;
            // The body must be written and its stream closed before GetResponse is called, because
            // that call is what sends the request.
            using (var writer = request.GetRequestStream ()) {
                 writer.Write (buffer, 0, buffer.Length);
            }
         
           
            var response = (HttpWebResponse)request.GetResponse ();
            string retString = string.Empty;
            Encoding encode =System.Text.Encoding.GetEncoding("UTF-8");
           
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), encode))
            {
                retString = sr.ReadToEnd();
               
            }
            return retString;

        }
        
        /// <summary>
        /// The definition for op must exist, have at least one authorization, and have a "BFPLAT"
        /// entry with a non-empty URL. If not, the method returns a NullDefServiceType error
        /// serialized as JSON rather than throwing.
        /// </summary>
        public static string ProcessBFPLATFun(Dictionary<string,BravaliaApiInfo> bravaliaApiInfos,string op,string jsonData
        ,string secret)
        {
            string source = "BFPLAT";

            string url = string.Empty;
            BravaliaApiInfo api = null;
            // When op is not a key, TryGetValue leaves api null, which the next check handles.
            bravaliaApiInfos.TryGetValue(op, out api);
            if(api==null||api.Authorizations==null||api.Authorizations.Count<=0)
            {
                BravaliaInterfaceResult err = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.NullDefServiceType,
                    RetMsg = "未找到指定的apiname或apiurl为空(" + op + ")",
                    Data = null
                };
                    return JsonConvert.SerializeObject(err);
            }
            BravaliaApiPerMission apiSource = null;
            // Authorizations is looked up by the upper-cased source, so its keys must be stored in
            // upper case.
            api.Authorizations.TryGetValue(source.ToUpper(),out apiSource);
           if (apiSource == null || string.IsNullOrEmpty(apiSource.URL))
            {
                BravaliaInterfaceResult err = new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.NullDefServiceType,
                    RetMsg = "未找到指定的apiname或apiurl为空(" + op + ")",
                    Data = null
                };
                   return JsonConvert.SerializeObject(err);
            }
		    url = apiSource.URL;
            string dataret = string.Empty;
            // The timestamp uses local time to the second. It is part of the signed text.
            var sendDatetime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // jsonData is inserted without quoting, so it must already be valid JSON. For example,
            // jsonData [1] ends the envelope with "data":[1]}.
            string praj = @"{""format"":""json"",""timestamp"":""" + sendDatetime + @""",""data"":"+jsonData+@"}";
            // The secret wraps the envelope on both sides, and the result goes in the query
            // string. The exact envelope text is posted, so the receiver can hash the same bytes.
            string sInfoString = SignMd5(Encoding.UTF8, secret + praj + secret);
            string invokeUrl = url+"/api?source="+source+"&dest="+source+"&op="+op+"&verifycode=" + sInfoString ;
            var transData=PostRequestData(invokeUrl,praj);
			JObject ret = JObject.Parse(transData);
            // The code is compared as text, so a numeric 0 and a string "0" both match Sucessed.
            string retCode = ret["RetCode"].ToString();
            if (retCode == ((int)BravaliaStatusCode.Sucessed).ToString())
            {
                // A non-success code returns null, which callers must handle.
                dataret = ret["Data"].ToString();
            }else{
                dataret = null;
            }
            return dataret;

        }
        /// <summary>
        /// Returns 32 uppercase hex characters, two per byte of the 16-byte hash. "X2" pads each
        /// byte, so 10 becomes "0A".
        /// </summary>
        public static string SignMd5 (Encoding encode,string str)
        {
            string cl = str;
            string pwd = "";
            MD5 md5 = MD5.Create ();//实例化一个md5对像
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] s = md5.ComputeHash (encode.GetBytes (cl));
            for (int i = 0; i < s.Length; i++) {
                pwd = pwd + s[i].ToString ("X2");

            }
            return pwd;
        }
    }
    /// <summary>
    /// Each value is set explicitly, so declaration order does not matter. ELM appears after
    /// CloudPrint but keeps the value 200007.
    /// </summary>
    public enum BravaliaPlatChannel {
        BravaliaBase = 100000,//基础回应
        BravaliaB2C = 100001, //B2C 
        BravaliaPOS = 100002, //POS
        BravaliaCRM = 100003,//CRM
        BravaliaERP = 100004,//ERP
        KouBei = 200001, //口碑
        MeiTuanWaiMai = 200002, //美团外卖
        JingDongDaoJia = 200003, //京东到家
        TaoBao = 200004, //淘点点
        OFS = 200005, //OFS（饿了么外卖使用）
        CanDao = 200006, //餐道
        KeMa =300001, //课吗
        CloudPrint = 500001, //云印
        ELM=200007, //饿了么外卖
        Logistics = 500002, //京东物流
        kuaidi100 = 500003, //快递100
        SFExpress = 500004, //顺丰
        Deppon = 500005,//德邦
        Message=600001, //短息平台
        
    }
   
     /// <summary>
     /// Because several names share zero, converting 0 back to a name may return any one of those
     /// aliases.
     /// </summary>
     public enum BravaliaStatusCode {
        Sucessed = 0,//成功
        NullApplication = 1,//系统错误,未找到对应应用
        NullAction = 2, //系统错误,未找到对应Action
        NullDefServiceType = 3,//系统错误,未找到对应实现接口
        NoAuthorization = 4,//无权限
        UnCorrectInput = 5,//输入数据不正确,参数错误
        InnerException = 6,//系统内部异常
        ApiException = 7,//调用第三方API商店接口异常
        TimeOut = 8,//请求已经超时或请求参数无效
        VerifyFailed = 9,
        NoCatrgory = 10,//内部错误,没有对应分类
        ValidateFailed = 11,//验证参数失败
        IpFailed = 12,
        MaxLimited = 13, //限定数量不合法
        CrmErrorZT = 14, //中台CRM返回错误
        MultipleCard = 10000040, // 多卡
        OK = Sucessed,
        Success = Sucessed,
        SUCCESS = Sucessed,
        Sucess = Sucessed,
        Code_Success = Sucessed,
        CALL_SUCCED = Sucessed,
        /// <summary>
        /// Codes after MultipleCard are numbered explicitly from 15 on, so they do not continue
        /// from 10000040.
        /// </summary>
        Error = 15,
        Fail = 16,
        OtherError = 17,
        ComponentError = 18,
        Failed = 19,
        TRANSACTION_FAIL = 20,
        ADD_FAILED = 21,
        ExceptionError = 22,
        OPERATION_FAILED = 23,
        SERVER_EXCEPTION = 24,
        SystemError = 25,
        EXCEPTION = 26,
        NetBusinessFlow = 27,
        SystemInnerError = 28,
        DATABASE_ERROR = 29,
        ServerException = 30,
        ValAccountNoExtNamePair = 31,
        ERROR = 32,
        Code_InnerError = 33,
        ServerError = 34,
        UnknownException = 35,
        OTHER_EXCEPTION = 36,
        Err = 37,
        FAIL = 38,
        RemoteServerError = 39,
        CALL_FAIL = 40,
        Code_Failed = 41,
        ExceptionOccurred = 42,
        InnerError = 43,
        InnerServerError = 44,
        NotedtataParameter = 45,
        Sign = 46,
        WebApiServerError = 47,
        WebApiVerifycodeInvalid = 48,
        WebApiWaitTaskTimeout = 49
    }
}
