/*
 * Finds service classes in Bravalia.Service.*.dll files under the application's base directory and
 * keeps an in-memory dictionary of app settings read from the database. Each app entry holds its
 * APIs, JSON rules, IP addresses, per-source authorizations, company code and connection string. A
 * refresh runs on the thread pool as four parallel tasks, and the mutex makes any refresh that
 * overlaps a running one return at once. AppInfoList starts the first refresh when needed and
 * waits for it to finish. The class also looks up channel settings, sends JSON POST requests and
 * resolves typed loggers from the host set by Initialize.
 */
using Bravalia.Platform.Dao;
using Bravalia.Platform.DbUtils;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Bravalia.Platform.Utils
{
    public sealed class ServiceUtils
    {
        /// <summary>
        /// Static initializers run in textual order, so this context exists before the singleton is
        /// built. The loader below is created afterwards, which is harmless because the constructor
        /// only creates the mutex.
        /// </summary>
        private static readonly DbContext m_dbContext = DbContext.GetDbContext("BFPLAT");
        public static ServiceUtils Utils = new ServiceUtils();
        private static readonly AssemblyLoadContext m_assemblyLoader = new AssemblyLoader(AppDomain.CurrentDomain.BaseDirectory);
        public DbContext CurrentDbContext => m_dbContext;

        private IWebHost m_host;
        private Mutex m_mut_appInfo;
        public IWebHost CurrentHost => m_host;

        /// <summary>
        /// Maps an upper-cased service name to the type loaded through m_assemblyLoader. Each
        /// refresh builds a new dictionary, and SetApiServiceType reads it only after the service
        /// scan has finished.
        /// </summary>
        private Dictionary<string, Type> m_serviceList;

        private void LoadFile(FileInfo file)
        {
            try
            {
                Assembly asmFile = Assembly.LoadFile(file.FullName);
                // The file is loaded once to enumerate its types. The type that gets registered is
                // then resolved again by name through the custom load context.
                Assembly asm = m_assemblyLoader.LoadFromAssemblyName(asmFile.GetName());
                foreach (Type t in asmFile.GetTypes())
                {
                    if (t.IsAbstract || !t.IsVisible)
                        continue;

                    if (!typeof(BravaliaService).IsAssignableFrom(t))
                        continue;

                    BravaliaServiceAttribute attr = t.GetCustomAttribute<BravaliaServiceAttribute>();

                    // A class named OrderService with no attribute gets the key "ORDERSERVICE". An
                    // attribute's Name replaces the class name before upper-casing.
                    string strKey = t.Name;
                    if (attr != null)
                        strKey = attr.Name;
                    strKey = strKey.ToUpper();

                    // With throwOnError set to false, this returns null if the load context does
                    // not have the type, and that null is still registered.
                    Type realt = asm.GetType(t.FullName, false);

                    // The first file scanned wins when keys repeat; later duplicates are ignored.
                    if (!m_serviceList.ContainsKey(strKey))
                        m_serviceList.Add(strKey, realt);
                }
            }
            catch { }
        }

        private void RefrshService()
        { 
            m_serviceList = new Dictionary<string, Type>();
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            if (dir.Exists)
            {
                // The search covers all subdirectories.
                foreach (FileInfo f in dir.GetFiles("Bravalia.Service.*.dll", SearchOption.AllDirectories))
                    LoadFile(f);
            }
        }

        /// <summary>
        /// 刷新当前配置
        /// </summary>
        private void ExecRefreshAppInfo()
        {
            // 互斥对象
            if (!m_mut_appInfo.WaitOne(0))
                return;
            // Getting here means this thread owns the mutex, so the finally block can release it.
            try
            { 
                // The lists start empty and are replaced inside t_tmp_api. The other tasks read
                // them only after waiting on that task.
                List<BravaliaApiInfo> apilist = new List<BravaliaApiInfo>();
                List<IPLIST> iplist = new List<IPLIST>();
                List<LOGIN_USER> login_users = new List<LOGIN_USER>();
                List<LOGIN_COMPANY> companys = new List<LOGIN_COMPANY>();
                List<APIJSONRULE> apijsonrule = new List<APIJSONRULE>();
                Dictionary<string, BravaliaAppInfo> appInfoList = null;

                Task t_service = Task.Factory.StartNew(() => RefrshService());

                //api / service
                Task t_tmp_api = Task.Factory.StartNew(() =>
                { 
                    apilist = new BravaliaApiInfo().Query(CurrentDbContext.GetInstance())
                        .Select(row => new BravaliaApiInfo
                        {
                            APIID = row.APIID,
                            APINAME = row.APINAME,
                            APPKEY = row.APPKEY,
                            DESCRIPT = row.DESCRIPT,
                            SERVICE = row.SERVICE
                        }).ToList();

                    apijsonrule = new APIJSONRULE().Query(CurrentDbContext.GetInstance()).ToList();

                    foreach (var apiinfo in apilist)
                    { 
                        // Each API gets the RULE of the first rule row with the same APIID, or
                        // null when no row matches.
                        apiinfo.ApiRule = apijsonrule.Find(ip => ip.APIID == apiinfo.APIID) != null ?
                            apijsonrule.Find(ip => ip.APIID == apiinfo.APIID).RULE : null;
                    }

                    iplist = new IPLIST().Query(CurrentDbContext.GetInstance()).ToList();
                    login_users = new LOGIN_USER().Query(CurrentDbContext.GetInstance()).ToList();
                    companys = new LOGIN_COMPANY().Query(CurrentDbContext.GetInstance()).ToList();
                });

                //auth
                Task t_tmp_auths = Task.Factory.StartNew(() =>
                { 
                    List<BravaliaApiPerMission> list = new BravaliaApiPerMission().Query(CurrentDbContext.GetInstance())
                    .Select(row => new BravaliaApiPerMission
                    {
                        APIID = row.APIID,
                        SOURCEKEY = row.SOURCEKEY,
                        ADDITIONAL = row.ADDITIONAL,
                        URL = row.URL,
                        VERSION = row.VERSION,
                        MAXLIMIT = row.MAXLIMIT
                    }).ToList();
                    try
                    {
                        // Authorizations are attached to the objects in apilist, so the API task
                        // must finish first. Rethrowing the inner exception makes this task fail
                        // with the original error.
                        t_tmp_api.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        throw ex.InnerException;
                    }

                    foreach (var auth in list)
                    {
                        // A MAXLIMIT of 5 gives a semaphore that starts with 5 free slots and
                        // allows at most 5. A value of zero or below leaves SemaLocker null.
                        auth.SemaLocker = auth.MAXLIMIT > 0
                            ? new Semaphore(auth.MAXLIMIT, auth.MAXLIMIT)
                            : null;
                    }

                    foreach (var api in apilist)
                    {
                        // Keys are upper-cased SOURCEKEY values. If one API has two rows with the
                        // same key, ignoring case, ToDictionary throws and the whole refresh
                        // fails.
                        api.Authorizations = list.Where(auth => auth.APIID == api.APIID).ToDictionary(
                            auth => auth.SOURCEKEY.ToUpper());
                    }
                });

                //app
                Task t_tmp_app = Task.Factory.StartNew(() =>
                { 
                    // The new dictionary replaces the cached one in a single assignment once its
                    // apps and APIs are filled; a duplicate APPKEY makes ToDictionary throw and keeps the old value.
                    appInfoList = new BravaliaAppInfo().Query(CurrentDbContext.GetInstance())
                    .Select(row => new BravaliaAppInfo
                    {
                        APPKEY = row.APPKEY,
                        APPSECRET = row.APPSECRET,
                        DESCRIPT = row.DESCRIPT,
                        USERID = row.USERID,
                    }).ToList().ToDictionary(e => e.APPKEY);

                    try
                    {
                        t_tmp_api.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        throw ex.InnerException;
                    }

                    foreach (var app in appInfoList.Values)
                    {
                        //读取配置下的所有api信息
                        app.ApiList = apilist.FindAll(api => api.APPKEY == app.APPKEY).ToDictionary(api => api.APINAME);
                        //读取IP地址配置信息
                        app.IpList = iplist.FindAll(ip => ip.APPKEY == app.APPKEY && IPAddress.TryParse(ip.IP, out var address)).Select(ip => ip.IP.Trim()).ToList();
                        // The company code comes from the first login user whose ID equals the
                        // app's USERID. The connection string comes from the first company with
                        // that code. Either one stays null when nothing matches.
                        app.CompanyCode = login_users.FindAll(user => user.ID == app.USERID).Select(user => user.COMPANY).FirstOrDefault();
                        app.ConnectionString = companys.FindAll(company => company.COMPANY == app.CompanyCode).Select(company => company.CONNECTION).FirstOrDefault();
                    }
                });

                // Service types can only be resolved once both the API list and the service
                // dictionary are complete. The auth and app tasks may still be running, but they
                // set different properties.
                List<Task> ts = new List<Task>();
                ts.Add(t_tmp_api);
                ts.Add(t_service);
                Task.WaitAll(ts.ToArray());

                foreach (var api in apilist)
                    SetApiServiceType(api);

                ts.Clear();
                ts.Add(t_tmp_api);
                ts.Add(t_tmp_auths);
                ts.Add(t_tmp_app);
                Task.WaitAll(ts.ToArray());
                m_appInfoList = appInfoList;
            }
            catch (AggregateException ex)
            {
                // Task.WaitAll wraps task failures. Rethrowing the first inner exception shows
                // callers the original error.
                throw ex.InnerException;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                m_mut_appInfo.ReleaseMutex();
            }
        }

        private void SetApiServiceType(BravaliaApiInfo api)
        {
            // An API with no SERVICE value falls back to GeneralInerface. A name that is missing
            // from m_serviceList leaves ServiceType null.
            if (string.IsNullOrEmpty(api.SERVICE))
            {
                api.ServiceType = typeof(GeneralInerface);
                return;
            }

            m_serviceList.TryGetValue(api.SERVICE.ToUpper(), out Type t);
            api.ServiceType = t;
        }

        /// <summary>
        /// 获取指定app的key
        /// </summary>
        /// <param name="platMerchantId"></param>
        /// <param name="bravaliaPlatChannel"></param>
        /// <returns></returns>
        public BravaliaAppChannel GetAppChannelInfo(string platMerchantId, BravaliaPlatChannel bravaliaPlatChannel)
        {
            BravaliaAppChannel result = null;
            try
            {
                List<BravaliaAppChannel> appChannels = GetAppChannelInfo(platMerchantId);
                if (appChannels != null && appChannels.Count > 0)
                    result = appChannels.SingleOrDefault(con => con.ID == platMerchantId && con.CHANNEL_CODE == (int)bravaliaPlatChannel);
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            return result;
        }

        public List<BravaliaAppChannel> GetAppChannelInfo(string platMerchantId)
        {
            List<BravaliaAppChannel> result = new List<BravaliaAppChannel>();
            try
            {
                // All channel rows for the merchant ID are copied into new objects. The result is
                // an empty list when there are none.
                result = new BravaliaAppChannel().Query(CurrentDbContext.GetInstance()).Where(con=>con.ID == platMerchantId)
                   .Select(row => new BravaliaAppChannel
                   {
                       CHANNEL_APPID = row.CHANNEL_APPID,
                       CHANNEL_APPKEY = row.CHANNEL_APPKEY,
                       CHANNEL_CODE = row.CHANNEL_CODE,
                       CHANNEL_PRIVATEKEY = row.CHANNEL_PRIVATEKEY,
                       CHANNEL_PUBLICKEY = row.CHANNEL_PUBLICKEY,
                       SPBJ = row.SPBJ,
                       ID = row.ID,
                   }).ToList();
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            return result;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="host"></param>
        public void Initialize(IWebHost host)
        {
            m_host = host;
            // The host must be stored before GetILogger is used, because that method resolves
            // loggers from CurrentHost.
            RefrshAppInfo();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private ServiceUtils() 
        {
            m_mut_appInfo = new Mutex();
        }

        public HttpStatusCode PostRequest(Uri uri, string input, out string result)
        {
            result = string.Empty;
            StringContent content = new StringContent(input, Encoding.UTF8);
            // This replaces the text/plain content type that StringContent sets by default.
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpClient client = new HttpClient();
            // The call blocks until the response arrives. For a non-success status, result stays
            // empty and only the code is returned.
            HttpResponseMessage response = client.PostAsync(uri, content).Result;
            if (response.IsSuccessStatusCode)
                result = response.Content.ReadAsStringAsync().Result;

            return response.StatusCode;
        }

        private Dictionary<string, BravaliaAppInfo> m_appInfoList;
        private Task m_task_appinfo;

        public Dictionary<string, BravaliaAppInfo> AppInfoList
        {
            get
            {
                // Only the first refresh task is stored. Reads made before any cache exists wait
                // on that task, and a fault from it is rethrown on each such read.
                if (m_appInfoList == null)
                {
                    if (m_task_appinfo == null)
                        RefrshAppInfo();

                    try
                    {
                        m_task_appinfo.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        throw ex.InnerException;
                    }
                }
                return m_appInfoList;
            }
        }
                        
        public void RefrshAppInfo()
        {
            // A call made while another refresh holds the mutex returns without doing any work,
            // because the non-blocking WaitOne fails.
            Task t = Task.Factory.StartNew(() => ExecRefreshAppInfo());
            if (m_task_appinfo == null)
                m_task_appinfo = t;
        }

        public ILogger GetILogger(Type t)
        {
            if (null == t)
                return null;

            Type gentype = typeof(ILogger<>);
            // Builds ILogger<T> for the given type. GetRequiredService throws if the host's
            // services cannot supply it.
            Type realtype = gentype.MakeGenericType(new Type[] { t });
            return CurrentHost.Services.GetRequiredService(realtype) as ILogger;
        }

    }
}
