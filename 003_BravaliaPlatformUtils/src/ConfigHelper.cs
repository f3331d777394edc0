/*
 * Builds configuration roots that layer JSON files and environment variables, caching one per
 * directory and environment name. Exposes one root, for the current working directory, through
 * string lookups.
 */
namespace Bravalia.Platform.Utils
{
    using System;
    using System.Collections.Concurrent;
    using Microsoft.Extensions.Configuration;

    /// <summary>
	/// 配置静态实例 缓存
	/// </summary>
	public static class AppConfigurations
    {
        private static readonly ConcurrentDictionary<string, IConfigurationRoot> _configurationCache;

        static AppConfigurations()
        {
            _configurationCache = new ConcurrentDictionary<string, IConfigurationRoot>();
        }

        public static IConfigurationRoot Get(string path, string environmentName = null)
        {
            // A null environment gives a key such as "dir#", the same key as an empty name, and
            // both build without an environment file.
            var cacheKey = path + "#" + environmentName;
            // GetOrAdd keeps one root per key for the life of the process. Under a race the
            // builder may run more than once, but only one result is stored.
            return _configurationCache.GetOrAdd(cacheKey, _ => BuildConfiguration(path, environmentName));
        }

        /// <summary>
        /// 静态实例
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static IConfigurationRoot BuildConfiguration(string path, string environmentName = null)
        {
            var builder = new ConfigurationBuilder()
                .SetBasePath(path)
                .AddJsonFile("appsettings.json", optional: true, reloadOnChange: true);
            if (!string.IsNullOrWhiteSpace(environmentName))
            {
                builder = builder.AddJsonFile($"appsettings.{environmentName}.json", optional: true);
            }
            // Sources added later override earlier ones, so environment variables win over
            // appsettings.{env}.json, which wins over appsettings.json.
            builder = builder.AddEnvironmentVariables();
            return builder.Build();
        }
    }

    /// <summary>
    /// 配置文件 操作模块
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// Captured once at type initialization, so a later change of the current directory does
        /// not switch to other files.
        /// </summary>
        private static IConfigurationRoot _appConfiguration= AppConfigurations.Get(Environment.CurrentDirectory);

        /// <summary>
        /// 获取AppSetting
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public static string GetAppSetting(string section, string key)
        {
            return _appConfiguration.GetSection(section)[key];
        }

        /// <summary>
        /// 获取数据库连接串
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string GetConnectionString(string key)
        {
            return _appConfiguration.GetConnectionString(key);
        }
    }
}
