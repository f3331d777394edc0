using System;

namespace Bravalia.Platform.Utils
{
    /// <summary>
    /// 日志格式
    /// </summary>
    public class BravaliaLogFormat
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        /// <value></value>
        public string apiName{get;set;}

        /// <summary>
        /// 执行时间
        /// </summary>
        /// <value></value>
        public double executeTime{get;set;}

        /// <summary>
        /// 验证码
        /// </summary>
        /// <value></value>
        public string verifycode {get;set;}

        /// <summary>
        /// 签名
        /// </summary>
        /// <value></value>
        public string signature{get;set;}

        /// <summary>
        /// 客户端IP
        /// </summary>
        /// <value></value>
        public string clientIP{get;set;}

        /// <summary>
        /// 内容
        /// </summary>
        /// <value></value>
        public object content{get;set;}

        /// <summary>
        /// 请求或反馈 0为请求 1为反馈
        /// </summary>
        /// <value></value>
        public int isRequest{get;set;}

        /// <summary>
        /// Computed on every read, so it gives the time of serialisation rather than the time the
        /// entry was created.
        /// </summary>
        public string logTime
        {
            get
            {
                // Uses local time with second precision and no time zone offset.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// appkey
        /// </summary>
        /// <value></value>
        public string appKey{get;set;}

        /// <summary>
        /// No convention for the values of this flag is stated here.
        /// </summary>
        public int IsError{get;set;}
    }
}
