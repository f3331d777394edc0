namespace Bravalia.Platform.Utils
{
    using System;

    /// <summary>
    /// 服务属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class BravaliaServiceAttribute : Attribute
    {
        /// <summary>
        /// 服务属性
        /// </summary>
        /// <param name="name"></param>
        public BravaliaServiceAttribute(string name)
        {
            // The name is stored exactly as given; no trimming or null check is done.
            Name = name;
        }

        /// <summary>
        /// 服务名称
        /// </summary>
        /// <value></value>
        public string Name { get; private set; }
    }
}
