/*
 * Handles one HTTP entry point that authenticates a calling application, authorizes the requested
 * operation against a target application and runs the matching service. Interface records the
 * request id, then ProcessRequest reads the body and calls ExecProcess. ExecProcess looks up both
 * applications, calls VerifyInput to check the caller's IP and signature, then checks the
 * operation and permission. It builds the service and returns its result. Every outcome, including
 * failures, is written back as JSON text, and m_signature is carried into both service and error
 * results.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Bravalia.Platform.Utils
{
    /// <summary>
    /// 平台接口 按BFPLAT配置校验调用并交给对应服务
    /// </summary>
    [Route("api")]
    public class PlatformController : Controller
    {
        /// <summary>
        /// Keeps its previous value when the query brings no requestid.
        /// </summary>
        string m_signature;

        private string ReadInput()
        {
            string s = string.Empty;
            using (var reader = new StreamReader(HttpContext.Request.Body, Encoding.UTF8))
            {
                s = reader.ReadToEnd();
            }
            return s;
        }

        private void VerifyInput(BravaliaAppInfo sourceApp, string verifycode, string input)
        {
            IPAddress address = HttpContext.Connection.RemoteIpAddress;
            string ip = address.IsIPv4MappedToIPv6 ? address.MapToIPv4().ToString() : address.ToString();
            if (sourceApp.IpList.Count > 0 && !sourceApp.IpList.Contains(ip))
                throw new BravaliaException(BravaliaStatusCode.IpFailed);
            // files数组置空后签名，图片上传的file数组同样置空，与调用方一致
            string qm = Regex.Replace(sourceApp.APPSECRET + input + sourceApp.APPSECRET, "\"files\"\\s*:\\s*\\[.+(?=\\])\\]", "\"files\":\"\"", RegexOptions.IgnoreCase);
            // Array contents are blanked before hashing, for example "file":["a","b"] becomes
            // "file":"", so the digest covers only the rest of the body wrapped in the secret.
            qm = Regex.Replace(qm, "\"file\"\\s*:\\s*\\[[^\\]]*\\]", "\"file\":\"\"", RegexOptions.IgnoreCase);
            // The comparison is exact and case-sensitive against the computed digest.
            if (verifycode != WebRequestUtils.SignMd5(Encoding.UTF8, qm))
                throw new BravaliaException(BravaliaStatusCode.VerifyFailed);
        }

        private IActionResult ProcessRequest(string source, string dest, string verifycode, string op)
        {
            object respData = null;
            string input = string.Empty;

            try
            {
                try
                {
                    input = ReadInput();
                    respData = ExecProcess(source, dest, input, verifycode, op);
                }
                catch (AggregateException ex)
                {
                    // Result wraps task failures in AggregateException; rethrowing the inner one
                    // lets a BravaliaException reach its own catch and keep its code.
                    throw ex.InnerException;
                }
            }
            catch (BravaliaException ex)
            {
                // Failures are returned as a normal content result carrying RetCode, without
                // setting an HTTP error status.
                BravaliaInterfaceResult errorResult = new BravaliaInterfaceResult
                {
                    RetCode = ex.ErrorCode,
                    RetMsg = ex.Message,
                    Signature = m_signature
                };
                respData = errorResult;
            }
            catch (Exception ex)
            {
                BravaliaInterfaceResult errorResult = new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.InnerException,
                    RetMsg = ex.Message,
                    Signature = m_signature
                };
                respData = errorResult;
            }
            // Dates are written as year-month-day, a space, then hours:minutes:seconds, with no T
            // or time zone.
            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss" };
            return Content(JsonConvert.SerializeObject(respData, timeConverter));
        }

        private object ExecProcess(string source, string dest, string input, string verifycode, string op)
        {
            Task<object> taskResult = Task.Factory.StartNew(() =>
            {
                // Checks run in a fixed order, and the first failure decides the code: source app,
                // signature, dest app, op, permission, service type.
                if (!ServiceUtils.Utils.AppInfoList.TryGetValue(source, out BravaliaAppInfo sourceApp))
                    throw new BravaliaException(BravaliaStatusCode.NullApplication);
                VerifyInput(sourceApp, verifycode, input);
                if (!ServiceUtils.Utils.AppInfoList.TryGetValue(dest, out BravaliaAppInfo destApp))
                    throw new BravaliaException(BravaliaStatusCode.NullApplication);
                if (!destApp.ApiList.TryGetValue(op, out BravaliaApiInfo api))
                    throw new BravaliaException(BravaliaStatusCode.NullAction);
                // Permissions are keyed by the upper-cased source, while the app lookups use
                // source exactly as given.
                if (!api.Authorizations.TryGetValue(source.ToUpper(), out BravaliaApiPerMission permission))
                    throw new BravaliaException(BravaliaStatusCode.NoAuthorization);
                if (api.ServiceType == null)
                    throw new BravaliaException(BravaliaStatusCode.NullDefServiceType);

                // A type that is not a BravaliaService fails the cast here and is reported with
                // the InnerException code.
                BravaliaService service = (BravaliaService)Activator.CreateInstance(api.ServiceType);
                // All four setters run before ExecProcess, so the service has its API, secrets,
                // logger, cache and input in place.
                service.SetApiInfo(api, permission);
                service.SetAppSecret(sourceApp, destApp);
                service.SetServiceInfo(ServiceUtils.Utils.GetILogger(api.ServiceType), verifycode, m_signature, HttpContext.RequestServices.GetService<IMemoryCache>(), null);
                service.SetInput(HttpContext.Request, input);
                return service.ExecProcess();
            });
            // Blocks the request thread until the task finishes.
            return taskResult.Result;
        }

        /// <summary>
        /// 平台接口
        /// </summary>
        /// <param name="source">接入应用</param>
        /// <param name="dest">目标应用</param>
        /// <param name="verifycode">签名校验数据</param>
        /// <param name="op">命令字</param>
        /// <param name="requestid">请求全局唯一标识</param>
        /// <returns></returns>
        [HttpGet]
        [HttpPost]
        public IActionResult Interface([FromQuery] string source, [FromQuery] string dest, [FromQuery] string verifycode, [FromQuery] string op, [FromQuery] string requestid = "")
        {
            m_signature = requestid == "" ? m_signature : requestid;
            return ProcessRequest(source, dest, verifycode, op);
        }
    }
}
