/*
 * Sets the contract for extension requests: each request class names its API and runs against an
 * MDTServiceContext, writing to the given LogWriter and returning a BravaliaInterfaceResult.
 */
using System;
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex
{
    /// <summary>
    /// MDT服务
    /// </summary>
    public interface IMDTService
    {
    }
}

namespace SyriBex.Request
{
    /// <summary>
    /// MDT扩展请求
    /// </summary>
    public interface IMDTRequest
    {
        BravaliaInterfaceResult Execute(MDTServiceContext context, LogWriter log);
    }

    /// <summary>
    /// 扩展请求基类 MDTService按OpType找到子类，由请求体反序列化后执行
    /// </summary>
    public abstract class MDTRequest : IMDTRequest
    {
        public abstract string GetApiName();

        public abstract BravaliaInterfaceResult Execute(MDTServiceContext context, LogWriter log);
    }

    /// <summary>
    /// 扩展请求对应的命令字
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class MDTRequestDescription : Attribute
    {
        /// <summary>
        /// With Inherited = true, a subclass of a tagged class also carries that class's command
        /// word.
        /// </summary>
        public string OpType { get; set; }
    }
}
