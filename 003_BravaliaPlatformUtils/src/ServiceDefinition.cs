namespace Bravalia.Platform.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Bravalia.Platform.Dao;

    /// <summary>
    /// 返回总类
    /// </summary>
    public class BravaliaInterfaceResult
    {
        /// <summary>
        /// The timestamp is fixed at construction in local time, to the second.
        /// </summary>
        public BravaliaInterfaceResult()
        {
            TimeSamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 返回代码
        /// </summary>
        /// <value></value>
        public BravaliaStatusCode RetCode{get;set;}

        /// <summary>
        /// 返回信息
        /// </summary>
        /// <value></value>
        public string RetMsg{get;set;}

        /// <summary>
        /// 子返回代码
        /// </summary>
        /// <value></value>
        public int SubRetCode{get;set;}

        /// <summary>
        /// 子返回信息
        /// </summary>
        /// <value></value>
        public string SubRetMsg{get;set;}

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <value></value>
        public string TimeSamp{get; private set;}

        /// <summary>
        /// 返回签名
        /// </summary>
        /// <value></value>
        public string Signature { get; set; }

        /// <summary>
        /// 返回具体数据
        /// </summary>
        /// <value></value>
        public dynamic Data{get;set;}
    }

    /// <summary>
    /// 应用级对象信息
    /// </summary>
    public class BravaliaAppInfo : APPLIST
    {
        /// <summary>
        /// 接口清单
        /// </summary>
        /// <value></value>
        public Dictionary<string, BravaliaApiInfo> ApiList { get; set; }

        /// <summary>
        /// 允许的访问IP地址列表
        /// </summary>
         /// <value></value>
        public List<string> IpList { get; set; }

        /// <summary>
        /// 公司代码
        /// </summary>
        public string CompanyCode { get; set; }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        /// <value></value>
        public string ConnectionString { get; set; }

    }

    /// <summary>
    /// 接口级对象信息
    /// </summary>
    public class BravaliaApiInfo : APILIST
    {
        /// <summary>
        /// This address belongs to the API entry; the forwarding address actually used comes from
        /// the permission's URL.
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// 接口处理规则
        /// </summary>
        /// <value></value>
        public string ApiRule { get; set; }

        /// <summary>
        /// 信号量
        /// </summary>
        /// <value></value>
        public Semaphore SemaLocker{get;set;}

        /// <summary>
        /// 接口支持的处理类型
        /// </summary>
        /// <value></value>
        public Type ServiceType { get; set; }

        /// <summary>
        /// 调用方信息清单
        /// </summary>
        /// <value></value>
        public Dictionary<string, BravaliaApiPerMission> Authorizations { get; set; }
    }

    /// <summary>
    /// 应用方与策略关系级 业务通道信息表
    /// </summary>
    public class BravaliaAppChannel : APP_CHANNEL { }

    /// <summary>
    /// 针对应用方的版本映射
    /// </summary>
    public class BravaliaApiPerMission : API_PERMISSION
    {
        /// <summary>
        /// 信号量
        /// </summary>
        /// <value></value>
        public Semaphore SemaLocker { get; set; }
    }
}
