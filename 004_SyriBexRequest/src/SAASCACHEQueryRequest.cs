/*
 * Returns the contents of a named cache entry as a list of key and value pairs. Execute reads the
 * entry name from the CACHE field of the JSON in data and casts the cached object to a string
 * dictionary. It then copies each entry into a private LIST object for the result.
 */
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.CACHE.QUERY")]
    public class SAASCACHEQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.CACHE.QUERY";

        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                List<LIST> list = new List<LIST>();
                JObject pobj = JObject.Parse(data.ToString());
                // A cached value of another type throws InvalidCastException, and a null value
                // fails at the foreach. Both end in the catch block with Code_Failed.
                Dictionary<string, string> NOLOGAPIDCache = (Dictionary<string, string>)Cache.GetCacheValue(pobj["CACHE"].ToString());
                foreach (KeyValuePair<string, string> item in NOLOGAPIDCache)
                {
                    LIST model = new LIST();
                    model.key = item.Key;
                    model.value = item.Value;
                    list.Add(model);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Code_Success, RetMsg = "调用成功", Data = list };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Code_Failed, RetMsg = "调用失败" };
            }
        }
        /// <summary>
        /// Holder that makes each pair serialize with key and value properties. Entries are added
        /// in dictionary enumeration order.
        /// </summary>
        private class LIST
        {
            public object key { get; set; }
            public object value { get; set; }
        }
    }
}
