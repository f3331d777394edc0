/*
 * Calls PostRequestData on the platform helper with an empty URL, an empty body and a timeout of
 * 30000, and keeps the answer only in a local. Every path, whether the call completes or throws,
 * returns a result carrying only the same fixed message, with no code or data.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Bravalia.Platform.Utils;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.AREALIST.QUERY")]
    public class MdtAreaListQueryRequest : MDTRequest
    {
        public String code = null;      
        private readonly string OP_METHOD = "BFPLAT.MDT.AREALIST.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            bool isExecSucc = false;
            string errMsg = string.Empty;
            try
            {
                MDTCommonFun mctCommonFun = new MDTCommonFun();
                string methodUrl = string.Empty;
                string sendData = string.Empty;
                int serviceTimeOut = 30000;
                // An exception from this call is caught, and only its message is kept, in errMsg.
                var result = mctCommonFun.PostRequestData(methodUrl, sendData, serviceTimeOut, true);                
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                isExecSucc = false;
            }
            // Both branches build the same result.
            if (!isExecSucc)
            {                
                return new BravaliaInterfaceResult { RetMsg = "扩展测试--调用成功" };
            }
            else
            {
                return new BravaliaInterfaceResult { RetMsg = "扩展测试--调用成功" };
            }
        }
    }
}
