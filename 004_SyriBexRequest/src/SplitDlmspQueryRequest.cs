/*
 * Splits product data through the platform and, when the split succeeds, returns the
 * category-product query for the same spuId instead of the split reply. The caller's JSON goes to
 * the split call unchanged. A nonzero split code returns the split reply as it is, and any
 * exception becomes an OTHER_EXCEPTION result that carries the message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.SPLITDLMSP.SAVE")]
    public class SplitDlmspQueryRequest : MDTRequest
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "BFPLAT.MDT.SPLITDLMSP.SAVE";

        /// <summary>
        /// token
        /// </summary>
        public string token;

        /// <summary>
        /// format
        /// </summary>
        public string format;

        /// <summary>
        /// timestamp
        /// </summary>
        public string timestamp;

        /// <summary>
        /// version
        /// </summary>
        public string version;

        /// <summary>
        /// m_AuthId
        /// </summary>
        public string m_AuthId;

        /// <summary>
        /// 请求数据集合
        /// </summary>
        public object data;

        public override string GetApiName()
        { return OP_METHOD; }

        /// <summary>
        /// 请求执行主体
        /// </summary>
        /// <param name="mdtServiceContext">请求参数</param>
        /// <returns></returns>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string reString = string.Empty;
            MDTCommonFun mm = new MDTCommonFun();
            BravaliaInterfaceResult result = null;
            BravaliaInterfaceResult result2 = null;
            try
            {
                int time = 30000;
                // Parsed only so spuId can be read later; invalid JSON throws here and takes the
                // exception path.
                JObject request = JObject.Parse(data.ToString());
                string OP_METHOD = "BFPLAT.B2CINT.SPXX.SPLIT";
                result = mm.BFPLATService(data.ToString(), token, OP_METHOD, time, m_AuthId, "");
            if (result.SubRetCode == 0)
            {
                OP_METHOD = "BFPLAT.B2COUT.CATEGORYSPXX.QUERY";
                // spuId is joined in as text: 5 gives {"spuId": "5"}, and a missing spuId adds
                // nothing, leaving an empty string value.
                string data_spu = "{\"spuId\": \"" + request["spuId"] + "\"}";
                result2 = mm.BFPLATService(data_spu.ToString(), token, OP_METHOD, time, m_AuthId, "");
            }
            else
            {
                // The caller then receives the split reply with its own RetCode.
                result2 = result;
            }
        }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                reString = ex.Message;
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = reString };
            }
            log.Debug(OP_METHOD + "成功---");
            // The second query's reply is returned untouched, so its RetCode reaches the caller
            // directly, even when it reports a failure.
            return result2;

        }
    }
}
