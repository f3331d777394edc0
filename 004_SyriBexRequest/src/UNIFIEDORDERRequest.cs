/*
 * Places a JSAPI payment order with the payment API and returns the parameters a web page needs to
 * start paying. App id, merchant id and API key come from GetPZ configuration. The caller's data
 * supplies out_trade_no, body, total_fee and openid. The order is signed and sent as XML, the
 * reply's fields are read into a PAY object, and a second signature is computed for the page-side
 * call.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "WX.MDT.UNIFIEDORDER.PAY")]
    public class UNIFIEDORDERRequest : MDTRequest
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "WX.MDT.UNIFIEDORDER.PAY";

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
            // These lookups sit outside the try, so a missing WXID, WXZFID or WXAPIKEY key throws
            // to the caller instead of returning the internal-error result.
            Dictionary<string, string> PZ = mm.GetPZ("");
            string appid = PZ["WXID"];
            string mch_id = PZ["WXZFID"];
            string wxapikey = PZ["WXAPIKEY"];
            log.Error("下单接口:WXZFID=" + mch_id + ",WXID=" + appid + " ");
            BravaliaInterfaceResult res0 = new BravaliaInterfaceResult();
            try
            {
                JObject request = JObject.Parse(data.ToString());
                // Appends the current Unix-seconds text to the caller's order number, so A at
                // second 1000 becomes A1000 and a repeated number changes each second.
                string out_trade_no = request["out_trade_no"] + GenerateTimeStamp();
                string nonce_str = mm.GenerateRandomCode(32);
                string notify_url = "https://www.weixin.qq.com/wxpay/pay.php";
                string pay_Url = "https://api.mch.weixin.qq.com/pay/unifiedorder";
                // Scaled by 100 and rounded: 12.34 gives 1234; Convert.ToInt32 rounds half to
                // even, so 12.345 gives 1234 and 12.355 gives 1236.
                int fee = Convert.ToInt32(Convert.ToDecimal(request["total_fee"]) * 100);
                // Parameters are listed in ascending name order and joined with &, with the API
                // key appended last as key; SignMd5_ZF signs this whole string.
                string swapXml = "appid=" + appid + "&body=" + request["body"] + "&mch_id=" + mch_id + "&nonce_str=" + nonce_str + "&notify_url=" + notify_url + "&openid=" + request["openid"] + "&out_trade_no=" + out_trade_no + "&spbill_create_ip=" + mm.GetIpAddress() + "&total_fee=" + fee + "&trade_type=JSAPI&key=" + wxapikey + "";
                // Logs only the part before &key=, which keeps the API key out of the log.
                log.Error("加密前" + swapXml.Substring(0, swapXml.IndexOf("&key=")));
                swapXml = mm.SignMd5_ZF(Encoding.UTF8, swapXml);
                log.Error("加密后" + swapXml);
                // The XML must carry the same values that were signed; GetIpAddress is called a
                // second time here, so both calls have to return the same address.
                string soap = "<xml><appid>" + appid + "</appid><body>" + request["body"] + "</body><mch_id>" + mch_id + "</mch_id><nonce_str>" + nonce_str + "</nonce_str><notify_url>" + notify_url + "</notify_url><openid>" + request["openid"] + "</openid><out_trade_no>" + out_trade_no + "</out_trade_no><spbill_create_ip>" + mm.GetIpAddress() + "</spbill_create_ip><total_fee>" + fee + "</total_fee><trade_type>JSAPI</trade_type><sign>" + swapXml + "</sign></xml>";
                log.Error("下单xml:" + soap + " ");
                string resultString = mm.RequestUrl(pay_Url, soap);
                log.Error("下单接口返回:resultString=" + resultString + " ");
                PAY pay = new PAY();
                XmlDocument soapXmldoc = new XmlDocument();
                // A null resolver stops the loader from fetching external resources named in the
                // reply.
                soapXmldoc.XmlResolver = null;
                soapXmldoc.LoadXml(resultString);
                string xmlstr = "/xml/return_code";
                // No SelectSingleNode result is null-checked, so a reply missing any of these
                // nodes throws and the catch returns the internal-error result.
                XmlNode xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.return_code = xn.InnerText;
                xmlstr = "/xml/return_msg";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.return_msg = xn.InnerText;
                xmlstr = "/xml/result_code";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.result_code = xn.InnerText;
                xmlstr = "/xml/mch_id";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.mch_id = xn.InnerText;
                xmlstr = "/xml/appid";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.appid = xn.InnerText;
                xmlstr = "/xml/nonce_str";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.nonce_str = xn.InnerText;
                xmlstr = "/xml/sign";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.sign = xn.InnerText;
                xmlstr = "/xml/prepay_id";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                // Stored with the prepay_id= prefix because that full text is the package value
                // signed below.
                pay.prepay_id = "prepay_id=" + xn.InnerText;
                xmlstr = "/xml/trade_type";
                xn = soapXmldoc.SelectSingleNode(xmlstr);
                pay.trade_type = xn.InnerText;
                // A new timestamp, which can differ from the one in out_trade_no if a second
                // boundary has passed.
                pay.timestamp = GenerateTimeStamp();
                pay.sign_type = "MD5";
                // Page-side parameters, again in ascending name order with key last: appId,
                // nonceStr, package, signType, timeStamp.
                string param = "appId=" + pay.appid;
                param = param + "&nonceStr=" + pay.nonce_str;
                param = param + "&package=" + pay.prepay_id;
                param = param + "&signType=MD5";
                param = param + "&timeStamp=" + pay.timestamp;
                param = param + "&key=" + wxapikey;
                log.Error("传给前端加密前：" + param.Substring(0, param.IndexOf("&key=")));
                pay.paySign = mm.SignMd5_ZF(Encoding.UTF8, param);
                // Overwrites the reply's sign with the page signature, so sign and paySign hold
                // the same value.
                pay.sign = mm.SignMd5_ZF(Encoding.UTF8, param);
                log.Error("传给前端加密后：" + pay.sign);
                log.Error("return_code=" + pay.return_code + ",timestamp=" + pay.timestamp + ",nonce_str=" + pay.nonce_str + ",prepay_id=" + pay.prepay_id + ",pay_type=" + pay.sign_type + ",paySign=" + pay.paySign + " ");
                // Only return_code decides the status; result_code is returned in Data but is not
                // checked.
                if (pay.return_code.ToString() == "SUCCESS")
                {
                    res0.RetCode = BravaliaStatusCode.Success;

                    res0.Data = pay;
                }
                else
                {
                    res0.RetCode = BravaliaStatusCode.Error;
                    res0.Data = pay;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                res0.RetCode = BravaliaStatusCode.Error;
                res0.RetMsg = "内部异常";
            }
            return res0;

        }
        /// <summary>
        /// Seconds since the Unix epoch in UTC; Convert.ToInt64 rounds to the nearest whole second,
        /// so 1000.6 becomes 1001.
        /// </summary>
        public static string GenerateTimeStamp()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }
        private class PAY
        {
            public object return_code { get; set; }
            public object return_msg { get; set; }
            public object appid { get; set; }
            public object mch_id { get; set; }
            public object nonce_str { get; set; }
            public object openid { get; set; }
            public object sign { get; set; }
            public object result_code { get; set; }
            public object prepay_id { get; set; }
            public object trade_type { get; set; }
            public object timestamp { get; set; }
            public object paySign { get; set; }
            public object sign_type { get; set; }
        }
    }
}
