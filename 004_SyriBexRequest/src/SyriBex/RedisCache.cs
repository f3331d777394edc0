/*
 * Wraps Redis database 0 to add, read, remove and replace string values by key, and each instance
 * opens its own connection in the constructor. Values are stored as the UTF-8 bytes of
 * value.ToString(), and Get decodes them back to a string. Whether a key exists is judged by
 * reading its value, so a key that holds an empty value counts as absent.
 */
using StackExchange.Redis;

namespace SyriBex
{
    public class RedisCache
    {
        private ConnectionMultiplexer redis { get; set; }

        private IDatabase _cache { get; set; }

        public RedisCache()
        {
            //获取连接实例
            redis = ConnectionMultiplexer.Connect("127.0.0.1:6379");

            _cache = redis.GetDatabase(0);
        }
        #region 添加数据
        /// <summary>
        /// 判断键是否存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Exists(string key)
        {
            bool isKey = true;
            var exites = _cache.StringGet(key);
            // A missing key reads back as null. Both null and zero-length bytes give false, which
            // is why Add with an empty string reports failure.
            if ((byte[])exites == null || ((byte[])exites).Length == 0)
            {
                isKey = false;
            }
            return isKey;
        }
        #endregion
        #region 获取数据
        /// <summary>
        /// Returns an empty string rather than null for a null, empty or absent key. A hit costs
        /// two reads, one inside Exists and one here.
        /// </summary>
        public object Get(string key)
        {
            string value = "";
            if (string.IsNullOrEmpty(key) == false)
            {
                if (Exists(key) == true)
                {
                    value = System.Text.Encoding.UTF8.GetString(_cache.StringGet(key));
                }
            }
            return value;
        }
        #endregion
        #region 修改数据
        /// <summary>
        /// 修改键
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Modify(string key, object value)
        {
            bool check = false;
            if (key != "" && key != null)
            {
                // Remove reports success whenever the key is absent after the delete, including a
                // key that never existed, so Modify also creates new keys. A null value throws at
                // ToString.
                if (Remove(key))
                {
                    check = Add(key, value.ToString());
                }
            }
            return check;
        }
        #endregion
        #region 删除数据
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public bool Remove(string key)
        {
            bool check = false;
            if (key != "" && key != null)
            {
                _cache.KeyDelete(key);
                if (Exists(key) != true)
                {
                    check = true;
                }
            }
            return check;
        }
        #endregion
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <returns>是否添加成功</returns>
        public bool Add(string key, object value)
        {
            byte[] bytes = null;
            // A null value throws here. An empty string leaves bytes null, so the stored value
            // reads as absent and Add returns false.
            if (value.ToString() != "")
            {
                bytes = System.Text.Encoding.UTF8.GetBytes(value.ToString());
            }
            _cache.StringSet(key, bytes);
            return Exists(key);
        }
    }
}
