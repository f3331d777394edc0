/*
 * Forwards the request body to the target URL and wraps the JSON reply in a success result that
 * carries the incoming signature.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace Bravalia.Platform.Utils
{
    /// <summary>
    /// 常规数据接口
    /// </summary>
    public class GeneralInerface : BravaliaService
    {
        /// <summary>
        /// 主体执行过程函数
        /// </summary>
        /// <returns></returns>
        protected override object ProcessProxy()
        {
            HttpStatusCode code = ServiceUtils.Utils.PostRequest(RedirectUrl, Body, out string data);
            BravaliaInterfaceResult result = new BravaliaInterfaceResult
            {
                Signature = Signature,
                RetCode = BravaliaStatusCode.Sucessed
            };
            // Any status other than 200 becomes ApiException. A 200 reply that is not a JSON
            // object makes JObject.Parse throw.
            if (code != HttpStatusCode.OK) throw new BravaliaException(BravaliaStatusCode.ApiException);
            result.Data = JObject.Parse(data);
            return result;
        }


    }
}
