using System;

namespace SyriBex.Request
{
    /// <summary>
    /// 微信apptoken
    /// </summary>
    public class AccessToken
    {
        /// <summary>
        /// apitoken
        /// </summary>
        public string Access_token { get; set; }
        /// <summary>
        /// 调用jsapi的ticket
        /// </summary>
        public string ticket { get; set; }
        /// <summary>
        /// 有效时间
        /// </summary>
        public int Expires_In { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
   
}
