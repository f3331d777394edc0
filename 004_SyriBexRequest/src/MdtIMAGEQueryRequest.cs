/*
 * Queries images by forwarding the request data unchanged to a platform method. The method name
 * comes from the dictionary GetPZ returns for m_AuthId, under SAAS_MDT_ZT_IMAGE_QUERY. Success
 * needs a non-null result with RetCode OK and returns that result's Data; every other outcome
 * returns OTHER_EXCEPTION with the same fixed message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Bravalia.Platform.Utils;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.IMAGE.QUERY")]
    public class MdtIMAGEQueryRequest : MDTRequest
    {
        public String token = null;
        public String format = null;
        public String timestamp = null;
        public String version = null;
        public String m_AuthId = null;
        public Object data = null;
        private readonly string OP_METHOD = "BFPLAT.MDT.IMAGE.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            bool isExecSucc = false;
            string errMsg = string.Empty;
            BravaliaInterfaceResult result = null;
            try
            {
                MDTCommonFun mctCommonFun = new MDTCommonFun();
                string methodUrl = string.Empty;
                int serviceTimeOut = 30000;
                // A missing key throws KeyNotFoundException, which reaches the catch while result
                // is still null.
                Dictionary<string, string> DeptList = mctCommonFun.GetPZ(m_AuthId);
                // An empty configured method skips the call and only logs, and the request fails.
                if (DeptList["SAAS_MDT_ZT_IMAGE_QUERY"] != "") result = mctCommonFun.BFPLATService(data.ToString(), token, DeptList["SAAS_MDT_ZT_IMAGE_QUERY"], serviceTimeOut, m_AuthId, "");
                else log.Error(OP_METHOD + "未执行");

                // A failure the platform reports is passed back as the failure result's Data.
                isExecSucc = result != null && result.RetCode == BravaliaStatusCode.OK;
            }
            catch (Exception ex)
            {
                // The message stays in errMsg and does not reach the returned result.
                errMsg = ex.Message;
                isExecSucc = false;
            }
            if (!isExecSucc)
            {
                log.Error(OP_METHOD + "失败---");
                // Data here is the whole platform result, or null when the call was skipped or
                // threw.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = "扩展测试--调用失败", Data = result };
            }
            else
            {
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "扩展测试--调用成功", Data = result.Data };
            }
        }
    }
}
