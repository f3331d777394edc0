/*
 * Exposes one HTTP entry point that reads the raw body, checks its signature and hands the body to
 * MDTService for the operation named by op. The signature is the uppercase hex MD5 of AppSecret,
 * then the body, then AppSecret again. Verification runs on its own task while the service is
 * prepared, and execution waits for it. Every outcome, including exceptions, is serialized to JSON
 * text with a fixed date format and returned as content.
 */
using Bravalia.Platform.Utils;
using Microsoft.AspNetCore.Mvc;
using SyriBex.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BFLogFactory;

namespace SyriBex.Controllers
{
    [Route("api/[controller]")]
    public class MDTController : Controller
    {
        /// <summary>
        /// Sent back as Signature in error results; Interface sets it from requestid when one is
        /// supplied.
        /// </summary>
        string m_signature;

        private string ReadInput()
        {
            string s = string.Empty;
            using (var reader = new StreamReader(HttpContext.Request.Body, Encoding.UTF8))
            {
                // Reads the whole body once as UTF-8; this same text is both verified and handed
                // to the service.
                s = reader.ReadToEnd();
            }
            return s;
        }

        private string ComputMD5(string data)
        {
            using (MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider())
            {
                byte[] buffer = provider.ComputeHash(Encoding.UTF8.GetBytes(data));
                string s = string.Empty;
                // X2 writes two uppercase hex digits per byte, so the MD5 string is always 32
                // characters.
                foreach (byte i in buffer)
                    s += i.ToString("X2");
                return s;
            }
        }

        private string VerifyInput(string appKey, string verifycode, string input, bool isRequest, string op)
        {
            string secret = ConfigHelper.GetAppSetting("MDTWebApiConfig", "AppSecret");
            // Example: secret K and body {} are hashed as K{}K. Equals is ordinal and
            // case-sensitive, so a lowercase verifycode fails; a null verifycode throws
            // NullReferenceException, which ProcessRequest reports as WebApiServerError.
            if (isRequest && !verifycode.Equals(ComputMD5(secret + input + secret)))
                throw new BravaliaException(BravaliaStatusCode.WebApiVerifycodeInvalid);
            return ComputMD5(secret + input + secret);
        }

        private IActionResult ProcessRequest(string source, string dest, string verifycode, string op, bool isRequest)
        {
            object respData = null;
            string input = string.Empty;
            DateTime execTime = DateTime.Now;


            try
            {
                try
                {
                    input = ReadInput();
                    respData = ExecProcess(source, dest, input, verifycode, op, isRequest);
                }
                catch (AggregateException ex)
                {
                    // Unwraps the task exception so a BravaliaException from verification or
                    // execution keeps its own error code.
                    throw ex.InnerException;
                }
            }
            catch (BravaliaException ex)
            {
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
                    RetCode = BravaliaStatusCode.WebApiServerError,
                    RetMsg = ex.Message,
                    Signature = m_signature
                };
                respData = errorResult;
            }
            var timeConverter = new IsoDateTimeConverter { DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss" };
            string t = JsonConvert.SerializeObject(respData, timeConverter);
            BravaliaInterfaceResult l = JsonConvert.DeserializeObject<BravaliaInterfaceResult>(t);
            
            return Content(t);
        }

       


        private object ExecProcess(string source, string dest, string input, string verifycode, string op, bool isRequest)
        {
           

            string sourceApp = source;
            int timeOut = -1;
            // The outer task lets the caller wait with a limit; inside it, verification starts on
            // a separate task so that it overlaps with service setup.
            Task<object> taskResult = Task.Factory.StartNew(() =>
            {
                Task<string> t = Task.Factory.StartNew(() =>
                {
                    return VerifyInput(sourceApp, verifycode, input, isRequest, op);
                });

                MDTService mdtService = new MDTService();
                // Each request gets a new service whose permission lock is a semaphore with 10000
                // slots.
                mdtService.SetApiInfo(new BravaliaApiInfo(), new BravaliaApiPerMission() { SemaLocker = new Semaphore(10000, 10000) });
                mdtService.SetApiName(op);
                mdtService.SetInput(HttpContext.Request, input);

                try
                {
                    // Execution waits here, so a signature mismatch rethrows its inner exception
                    // and mdtService.ExecProcess never runs.
                    t.Wait();
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerException;
                }
                object retObj = mdtService.ExecProcess();
                return retObj;
            });
            // A timeOut of -1 makes Wait block until the task ends; the completion check throws
            // WebApiWaitTaskTimeout only when a finite limit runs out first.
            taskResult.Wait(timeOut);
            if (!taskResult.IsCompleted)
                throw new BravaliaException(BravaliaStatusCode.WebApiWaitTaskTimeout);
            return taskResult.Result;
        }


        /// <summary>
        /// 接口
        /// </summary>
        /// <param name="source">接入角色</param>
        /// <param name="dest">服务平台</param>
        /// <param name="verifycode">签名校验数据</param>
        /// <param name="op">命令字</param>
        /// <param name="requestid">请求全局唯一标识</param>
        /// <returns></returns>
        [HttpGet]
        [HttpPost]
        public IActionResult Interface([FromQuery] string source, [FromQuery] string dest, [FromQuery] string verifycode, [FromQuery] string op, [FromQuery] string requestid = "")
        {
            // Passing true turns on the verifycode check for every call through this action.
            m_signature = requestid == "" ? m_signature : requestid;
            return ProcessRequest(source, dest, verifycode, op, true);
        }
    }
}
