/*
 * Groups the settings a service call needs: a company's ConfigInfoResponse, a platform service
 * object and its channel list. Read-only properties return whatever the private fields hold. The
 * token is kept only in a private field, with no property for it.
 */
using Bravalia.Platform.Utils;
using System.Collections.Generic;


namespace SyriBex
{
    public class MDTServiceContext
    {

        /// <summary>
        /// Same type that MDTUtils.GetConfigInfoResponse resolves from the mAuthId company code
        /// described in the constructor docs.
        /// </summary>
        private ConfigInfoResponse _configInfoResponse;
        private string _token;
        private readonly BravaliaService _bravaliaService;
        private List<BravaliaAppChannel> _bravaliaAppChannelList;
        /// <summary>
        /// 获取配置信息接口,每次必须调用，可以多次调用
        /// </summary>
        public ConfigInfoResponse ConfigInfoResponse
        {
            get
            {
                return _configInfoResponse;
            }
        }
        /// <summary>
        /// 获取对接prod服务的接口
        /// </summary>
        public BravaliaService bravaliaService
        {
            get
            {
                return _bravaliaService;
            }
        }
        /// <summary>
        /// 获取平台服务通道配置信息
        /// </summary>
        public List<BravaliaAppChannel> bravaliaAppChannelList
        {
            get
            {
                return _bravaliaAppChannelList;
            }
        }
        /// <summary>
        /// MDTServiceContext构造方法
        /// </summary>
        /// <param name="token">在数据传递token里获取</param>
        /// <param name="mAuthId">company里配置的CompanyCode，用该值获取配置的数据库连接信息</param>
        /// <param name="bravaliaService">传平台的对接类</param>
        /// <param name="bravaliaAppChannelList">获取平台服务通道配置信息</param>
        public MDTServiceContext(string token, string mAuthId, BravaliaService bravaliaService, List<BravaliaAppChannel> bravaliaAppChannelList)
        {
        }
    }
}
