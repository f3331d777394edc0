namespace SyriBex.Models
{
    /// <summary>
    /// 图片管理对象类
    /// </summary>
    public class ImageManagementModel
    {

        /// <summary>
        /// BODY名称
        /// </summary>
        public string BODY { get; set; }
        /// <summary>
        /// 门店号
        /// </summary>
        public string STOCK { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public string CTYPE { get; set; }
        /// <summary>
        /// display
        /// </summary>
        public string COL1 { get; set; }
        /// <summary>
        /// PUSHTIME
        /// </summary>
        public string COL3 { get; set; }
        /// <summary>
        /// MD5
        /// </summary>
        public string COL4 { get; set; }
        /// <summary>
        /// PATH
        /// </summary>
        public string COL5 { get; set; }
        /// <summary>
        /// CONTENT
        /// </summary>
        public string COL6 { get; set; }
        /// <summary>
        /// COL7
        /// </summary>
        public string COL7 { get; set; }
        /// <summary>
        /// 链接前缀
        /// </summary>
        public string Prefix { get; set; }
        /// <summary>
        /// Start of the validity period, held as a string. Nothing here parses or checks its
        /// format, so code comparing it with EndTime must parse both first.
        /// </summary>
        public string BeginTime { get; set; }
        /// <summary>
        /// End of the validity period. Nothing here ensures it falls after BeginTime.
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// Kept apart from Prefix. This class never joins either one with COL5.
        /// </summary>
        public string PathPrefix { get; set; }
    }
}
