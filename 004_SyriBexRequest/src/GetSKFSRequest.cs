/*
 * Returns every row of the SKFS table as ID and VALUE pairs, taken from CODE and NAME and ordered
 * by CODE, for the SAAS.MDT.SKFS operation. No request field is read, but data is still parsed, so
 * a payload that is not a JSON object ends in the Error result. The query runs on the database
 * named by the MDTWebApiConfig db setting. An empty table gives an OK result with an empty list,
 * and any exception is logged and returned as Error with its message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SKFS")]
    public class GetSKFSRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SKFS";

        #region "返回数据集"
        /// <summary>
        /// One result entry: ID holds SKFS.CODE and VALUE holds SKFS.NAME, both as raw cell values.
        /// </summary>
        class SKFS
        {
            public object ID { get; set; }
            public object VALUE { get; set; }
        }
        #endregion
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string reStr = string.Empty;
                List<SKFS> SKFSList = new List<SKFS>();
                JObject obj = JObject.Parse(data.ToString());
                string sql = "";
                string db = "";
                db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun MSFun = new MDTCommonFun();
                sql = "select S.CODE as ID,S.NAME AS VALUE from SKFS S order by S.CODE";
                DataTable DT1 = MDTCommonFun.Table(db, sql, OP_METHOD);
                // A null or empty table skips the loop, so Data is an empty list rather than null.
                if (DT1 != null && DT1.Rows.Count > 0)
                {
                    foreach (DataRow dr in DT1.Rows)
                    {
                        SKFS SK = new SKFS();
                        SK.ID = dr["ID"];
                        SK.VALUE = dr["VALUE"];
                        SKFSList.Add(SK);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = SKFSList
                };

            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Error,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
    }
}
