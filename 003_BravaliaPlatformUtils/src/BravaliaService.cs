/*
 * Base class for platform services. A caller fills one instance through four setters: the API
 * definition and caller permission, the app secrets, the logging and cache handles, and the HTTP
 * input. It then calls ExecProcess, which runs ProcessProxy behind an optional per-permission
 * semaphore. Subclasses implement only ProcessProxy and read the gathered state through protected
 * properties. RedirectUrl is built from OriginUrl, VerifyCode and Signature, so SetApiInfo and
 * SetServiceInfo must both run before a subclass reads it; nothing here enforces that order.
 */
namespace Bravalia.Platform.Utils
{
    using System;
    using Bravalia.Platform.Dao;
    using Microsoft.AspNetCore.Http;
    using System.Threading;
    using Microsoft.Extensions.Logging;
    using CSRedis;
    using Microsoft.Extensions.Caching.Memory;

    /// <summary>
    /// 服务基类 每一个接口继承该类
    /// </summary>
    public abstract class BravaliaService
    {
        /// <summary>
        /// 实际执行接口 子类仅需实现该方法即可完成2方数据交互
        /// </summary>
        /// <returns></returns>
        protected abstract object ProcessProxy();

        /// <summary>
        /// 全系统执行并发控制器 解决访问最大化响应
        /// </summary>
        /// <value></value>
        private Semaphore ApiLocker{get;set;}

        /// <summary>
        /// 请求内容
        /// </summary>
        protected string Body { get; private set; }

        /// <summary>
        /// 原始请求
        /// </summary>
        /// <returns></returns>
        protected HttpRequest Request { get; private set; }

        /// <summary>
        /// 原始地址
        /// </summary>
        /// <returns></returns>
        protected string OriginUrl { get; private set; }

        /// <summary>
        /// 接口编号
        /// </summary>
        protected string ApiId { get; private set; }

        /// <summary>
        /// 接口名称
        /// </summary>
        /// <value></value>
        protected string ApiName{get;private set;}

        /// <summary>
        /// 验证码
        /// </summary>
        protected string VerifyCode { get; private set; }

        /// <summary>
        /// 签名
        /// </summary>
        protected string Signature { get; private set; }

        /// <summary>
        /// 附加信息
        /// </summary>
        protected string Addition { get; private set; }

        /// <summary>
        /// 目标应用密钥
        /// </summary>
        protected string DestSecret { get; private set; }

        /// <summary>
        /// 源应用密钥
        /// </summary>
        protected string SourceSecret { get; private set; }

        /// <summary>
        /// 日志接口
        /// </summary>
        protected ILogger Logger { get; private set; }
        /// <summary>
        /// 内存缓冲接口
        /// </summary>
        protected IMemoryCache MemoryCache { get; private set; }

        /// <summary>
        /// 接口映射规则
        /// </summary>
        protected string ApiRule { get; private set; }

        /// <summary>
        /// REDIS CACHES
        /// </summary>
        public CSRedisClient csredisclient { get; private set; }

        /// <summary>
        /// 返回重定向地址
        /// </summary>
        protected Uri RedirectUrl
        {
            get
            {
                // Recomputed on every read, so it reflects the latest OriginUrl, VerifyCode and
                // Signature.
                return GenerateUrl();
            }
        }

        /// <summary>
        /// 源应用Url
        /// </summary>
        protected string ApiUrl
        {
            get
            {
                return OriginUrl;
            }
        }

        /// <summary>
        /// 接口版本
        /// </summary>
        /// <value></value>
        public string Version{get; private set;}

        /// <summary>
        /// 源应用编码
        /// </summary>
        /// <value></value>
        public string SourceUserId { get; private set; }

        /// <summary>
        /// 公司代码
        /// </summary>
        /// <value></value>
        public string CompanyCode { get; private set; }
        protected string AppKey { get; private set; }

        private Uri GenerateUrl()
        {
            var uribuilder = new UriBuilder(OriginUrl)
            {
                Query = $"verifycode={System.Web.HttpUtility.UrlEncode(VerifyCode)}&sign={System.Web.HttpUtility.UrlEncode(Signature)}"
            };
            return uribuilder.Uri;
        }

        /// <summary>
        /// 设置接口
        /// </summary>
        /// <param name="api"></param>
        public void SetApiInfo(BravaliaApiInfo api, BravaliaApiPerMission permission)
        {

            ApiRule = api.ApiRule;
            ApiId = api.APIID;
            ApiName = api.APINAME;
            AppKey = api.APPKEY;
            // The semaphore and URL come from the caller's permission, not from api. A null
            // permission therefore means no concurrency limit and no OriginUrl, so RedirectUrl
            // cannot be built.
            ApiLocker = permission?.SemaLocker;
            OriginUrl = permission?.URL;
            Version = permission?.VERSION;
            // Addition falls back to an empty string, while OriginUrl and Version stay null when
            // there is no permission.
            Addition = permission == null ? string.Empty : permission.ADDITIONAL;
        }

        /// <summary>
        /// 设置密钥
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public void SetAppSecret(BravaliaAppInfo source, BravaliaAppInfo dest)
        {
            SourceSecret = source.APPSECRET;
            DestSecret = dest.APPSECRET;
            // CompanyCode and SourceUserId each come from the source app and fall back to the
            // destination only when the source value is null. An empty string is kept as is.
            CompanyCode = source.CompanyCode == null ? dest.CompanyCode : source.CompanyCode;
            SourceUserId = source.USERID == null ? dest.USERID : source.USERID;
        }

        public void SetServiceInfo(ILogger logger, string verifycode, string signature, IMemoryCache memorycache,CSRedisClient csredis)
        {
            Logger = logger;
            VerifyCode = verifycode;
            Signature = signature;
            MemoryCache = memorycache;
            csredisclient = csredis;
        }

        public void SetInput(HttpRequest request, string body)
        {
            Request = request;
            Body = body;
        }

        /// <summary>
        /// 执行 外部调用
        /// </summary>
        public object ExecProcess()
        {
            // WaitOne(0) does not block. When every slot of the permission's semaphore is taken,
            // the call fails at once with MaxLimited. This happens before the try, so no slot is
            // released for it.
            if (ApiLocker != null && !ApiLocker.WaitOne(0))
                throw new BravaliaException(BravaliaStatusCode.MaxLimited);
            try
            {
                return this.ProcessProxy();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Returns the slot taken above whether ProcessProxy returns or throws, so a
                // failing service does not keep a slot.
                ApiLocker?.Release();
            }
        }
    }
}
