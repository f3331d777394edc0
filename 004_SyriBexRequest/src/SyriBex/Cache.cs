/*
 * Keeps arbitrary objects in one process-wide in-memory cache that every caller shares through
 * static methods. Reads return null for a null or missing key. The three setters ignore null
 * values and differ only in expiry: configured hours, none, or hours given by the caller, each
 * counted from the local clock at the moment of the call.
 */
using System;
using Bravalia.Platform.Utils;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
namespace SyriBex
{
    public class Cache
    {

        private static MemoryCache cache = new MemoryCache(new MemoryCacheOptions());
        public static object GetCacheValue(string key)
        {

            object value = null;
            if (key != null && cache.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                return null;
            }
        }
        public static void SetCacheValue(string key, object value)
        {

            if (value != null)
                cache.Set(key, value, new DateTimeOffset(DateTime.Now.AddHours(Convert.ToDouble(ConfigHelper.GetAppSetting("MDTWebApiConfig", "time"))))); 
        }
        public static void SetCacheValues(string key, object value)
        {

            if (value != null)
                cache.Set(key, value);
        }
        public static void SetCacheValuess(string key, object value,double time)
        {

            if (value != null)
                cache.Set(key, value, new DateTimeOffset(DateTime.Now.AddHours(time)));
        }
    }
}
