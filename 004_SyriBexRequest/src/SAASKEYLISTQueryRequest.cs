/*
 * Returns the key/value settings found for the m_AuthId given inside data, as a list of key/value
 * pairs. MDTCommonFun.GetPZ supplies a dictionary, and each entry is copied into one LIST item in
 * enumeration order. A missing or empty m_AuthId is rejected with its own error message. Any other
 * exception becomes a generic error result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Collections.Generic;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.KEYLIST.QUERY")]
    public class SAASKEYLISTQueryRequest : MDTRequest
    {
        #region Request Body DEMO
        //{
        //	"m_AuthId":"MDT201710310000000000004001",
        //	"opType":"SAAS.MDT.KEYLIST.QUERY",
        //	"version":"1.0",
        //	"data":{
        //  }
        //}
        public object data;

        #endregion
        #region ApiName
        private readonly string OP_METHOD = "SAAS.MDT.KEYLIST.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        #endregion

        #region Execute
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string msg = string.Empty;
                List<LIST> list = new List<LIST>();

                JObject j = JObject.Parse(data.ToString());
                // The id is read from inside data, and the check runs before any lookup, so an
                // absent or empty id never reaches GetPZ.
                if (j.Property("m_AuthId") != null && j["m_AuthId"].ToString()!="")
                {
                    MDTCommonFun mDTCommonFun = new MDTCommonFun();
                    Dictionary<string, string> dic = mDTCommonFun.GetPZ(j["m_AuthId"].ToString());
                    // One output item per dictionary entry; an empty dictionary still gives a
                    // success result with an empty list.
                    foreach (var d in dic)
                    {
                        LIST _LIST = new LIST();
                        _LIST.key = d.Key;
                        _LIST.value = d.Value;
                        list.Add(_LIST);
                    }
                    log.Debug($"{OP_METHOD}成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = list };
            }
                else
                {
                    log.Error($"{OP_METHOD}失败---m_AuthId不能为空");
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "m_AuthId不能为空" };
                }
            }
            catch (Exception ex)
            {
                log.Error($"{OP_METHOD}异常---{ex.Message}");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "调用失败" };
            }
        }
        /// <summary>
        /// Output item; both members are object-typed and receive the string key and value
        /// unchanged.
        /// </summary>
        class LIST
        {
            public object key { get; set; }
            public object value { get; set; }
        }
        #endregion
    }
}
