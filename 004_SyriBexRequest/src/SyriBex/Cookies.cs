/*
 * Reads, writes and deletes cookies on the current HTTP request and response through static
 * methods. Configure must be given an IHttpContextAccessor before any other member is used,
 * because Current dereferences the stored accessor. Each call resolves the context of the request
 * running at that moment, so these methods work only while a request is being handled.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace SyriBex
{
    /// <summary>
    /// Cookie帮助类
    /// </summary>
    public class Cookies
    {


        private static IHttpContextAccessor _contextAccessor;

        public static HttpContext Current => _contextAccessor.HttpContext;

        public static void Configure(IHttpContextAccessor contextAccessor)
        {
            _contextAccessor = contextAccessor;
        }
        /// <summary>
        /// 设置Cookie
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetCookies(string key, string value)
        {
            Current.Response.Cookies.Append(key, value);
        }

        /// <summary>
        /// 获取Cookie
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetCookies(string key)
        {
            // The request cookie collection gives null when the request carries no cookie with
            // this key.
            return Current.Request.Cookies[key];
        }
        public static void DeleteCookies(string key)
        {
            Current.Response.Cookies.Delete(key);
        }

    }
}
