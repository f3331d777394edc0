/*
 * Lists every row of bfpub10.CZYGROUP whose CZYBJ is 0 as ID/NAME pairs, read from the configured
 * db, and returns them as the Data of a success result. Execute parses the request JSON, runs a
 * fixed SQL string through MDTCommonFun.Table, copies each row into a results object and returns
 * the list. Any exception is logged and becomes a failure result with no Data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.CZYGROUP.QUERY")]
    public class SAASCZYGROUPQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.CZYGROUP.QUERY";
        public object data;

        public override string GetApiName()
        {
            // 获取接口名称
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                string shdm = string.Empty;
                List<results> lr = new List<results>();
                // The parsed object does not feed the query, but parsing still runs. A null data,
                // or text that is not a JSON object, throws here and ends in the failure result.
                JObject j = JObject.Parse(data.ToString());  //解析JSON语句   

                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db"); ;

                string sql = " SELECT * FROM bfpub10.CZYGROUP where CZYBJ=0";
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow row in dt.Rows)
                {
                    results r = new results();
                    // Column values are copied as raw objects, so a database null arrives as
                    // DBNull.Value rather than null.
                    r.ID = row["ID"];
                    r.NAME = row["NAME"];


                    lr.Add(r);
                }
                log.Debug(OP_METHOD + "成功---" );
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = lr
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.ValAccountNoExtNamePair,
                    RetMsg = "调用失败"
                };
            }
        }

        private class results
        {
            public object ID { get; set; }
            public object NAME { get; set; }
        }

    }
}
