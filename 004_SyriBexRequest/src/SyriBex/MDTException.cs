/*
 * Wraps an MDTStatusCode in an exception: the code is kept as an int in SubErrorCode, and Message
 * comes from a fixed table of texts keyed by that code.
 */
using System.Collections.Generic;

namespace SyriBex
{
    internal class MDTException : System.Exception
    {
        internal MDTException(MDTStatusCode code)
        {
            SubErrorCode = (int)code;
            // When the code has no table entry, such as CanDaoError, TryGetValue writes null into
            // m_message, so Message is null rather than the empty string the field starts with.
            MSG_TABLE.TryGetValue(code, out m_message);
        }
        internal int SubErrorCode { get; }
        private readonly string m_message = string.Empty;
        public override string Message
        {
            get { return m_message; }
        }
        private static readonly Dictionary<MDTStatusCode, string> MSG_TABLE = new Dictionary<MDTStatusCode, string>
        {
            {MDTStatusCode.Sucessed,                   "执行成功"},
            {MDTStatusCode.UnCorrectAddress,           "不正确的物理地址"},
            {MDTStatusCode.EmptySkuid,                 "SKU不能为空"},
            {MDTStatusCode.UnKnown,                    "未知错误"},
            {MDTStatusCode.MDTError,                "MDT报错"}
        };
    }
    internal enum MDTStatusCode : int
    {
        /// <summary>
        /// SubErrorCode holds these numbers cast to int, so renumbering a member changes the code
        /// callers receive.
        /// </summary>
        Sucessed = 1,
        /// <summary>
        /// 物理地址不正确
        /// </summary>
        UnCorrectAddress = 2,
        /// <summary>
        /// SKU为空
        /// </summary>
        EmptySkuid = 3,
        /// <summary>
        /// 仓库代码错误
        /// </summary>
        CanDaoError = 4,
        /// <summary>
        /// W08有问题了
        /// </summary>
        MDTError = 5,
        /// <summary>
        /// 未知错误
        /// </summary>
        UnKnown = 6,
    }
}
