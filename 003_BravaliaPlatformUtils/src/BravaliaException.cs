/*
 * Exception that carries a platform status code. Its message text is looked up in a fixed
 * code-to-text table when the exception is built.
 */
namespace Bravalia.Platform.Utils
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 异常异常机制
    /// </summary>
    public class BravaliaException:Exception
    {
         /// <summary>
        /// 错误代码说明
        /// </summary>
        /// <typeparam name="BravaliaStatusCode"></typeparam>
        /// <typeparam name="string"></typeparam>
        /// <returns></returns>
        static readonly Dictionary<BravaliaStatusCode, string> MSG_TABLE = new Dictionary<BravaliaStatusCode, string>() { 
            { BravaliaStatusCode.Sucessed, "执行成功" },
            { BravaliaStatusCode.NullApplication, "当前服务未定义" },
            { BravaliaStatusCode.NullAction, "服务不包含当前操作" },
            { BravaliaStatusCode.NoAuthorization, "没有当前操作权限" },
            { BravaliaStatusCode.UnCorrectInput, "输入数据异常" },
            { BravaliaStatusCode.NullDefServiceType, "当前服务对应内部操作不存在" },
            { BravaliaStatusCode.InnerException, "服务内部执行失败" },
            { BravaliaStatusCode.TimeOut, "服务执行超时" },
            { BravaliaStatusCode.ApiException, "目标应用内部执行失败" },
            { BravaliaStatusCode.VerifyFailed, "传入参数签名验证失败" },
            { BravaliaStatusCode.NoCatrgory,"没有此种分类"},
            { BravaliaStatusCode.ValidateFailed,"数据校验失败"},
            { BravaliaStatusCode.IpFailed,"当前IP地址不允许访问当前接口"},
            { BravaliaStatusCode.MaxLimited,"当前接口以达承载设定上限"},
             { BravaliaStatusCode.CrmErrorZT,"CRM出现错误，中台已处理完成"} ,
             { BravaliaStatusCode.MultipleCard,"非一张会员卡"}
        };

        /// <summary>
        /// ErrorCode is always kept. The message comes from MSG_TABLE, and a code with no entry
        /// leaves Message null, because TryGetValue writes the default value to its out argument
        /// even on a miss.
        /// </summary>
        public BravaliaException(BravaliaStatusCode code)
        {
            ErrorCode = code;
            MSG_TABLE.TryGetValue(code, out m_message);
        }

        /// <summary>
        /// The string.Empty initializer runs before the constructor body, so it only lasts until
        /// TryGetValue assigns this field.
        /// </summary>
        readonly string m_message = string.Empty;

        public BravaliaStatusCode ErrorCode { get; }

        /// <summary>
        /// Message is overridden so callers see the table text instead of the base Exception
        /// message.
        /// </summary>
        public override string Message => m_message;
    }
}
