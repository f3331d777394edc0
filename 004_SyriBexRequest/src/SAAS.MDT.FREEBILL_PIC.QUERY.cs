/*
 * Lists picture entries from FREEBILL_PIC, optionally narrowed by JLBH and SCLX from the JSON
 * request, and returns each row's JLBH, INX, FILEID and PERSON_ID. The SQL runs with
 * MDTCommonFun.Table on the configured db connection, and any exception is logged and returned as
 * Failed.
 */
using System;
using System.Collections.Generic;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.FREEBILL_PIC.QUERY")]
    public class SAASFREEBILL_PICQueryRequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.FREEBILL_PIC.QUERY";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlWhere = string.Empty;
                List<results> results = new List<results>();
                JObject json = JObject.Parse(data.ToString());
                string constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                // WHERE 1=1 lets each optional filter be appended with a leading "and" whichever
                // ones are present; with neither key, every row is returned.
                string strSql = @" SELECT * FROM FREEBILL_PIC WHERE 1=1 ";
                if (json.Property("JLBH") != null && json["JLBH"].ToString() != "")
                {
                    strSql += @" and JLBH = " + MDTSqlValue.Number(json["JLBH"]);
                }
                // SCLX is compared as a number, so it must pass MDTSqlValue.Number, which throws
                // for text such as "a1".
                if (json.Property("SCLX") != null && json["SCLX"].ToString() != "")
                {
                    strSql += @" and SCLX = " + MDTSqlValue.Number(json["SCLX"]);
                }
                DataTable dt = MDTCommonFun.Table(constr, strSql, OP_METHOD);
                // No ORDER BY is given, so rows come back in the order the database returns them,
                // and null cells are copied as DBNull.Value.
                foreach (DataRow dr in dt.Rows)
                {
                     results result = new results();
                     result.JLBH = dr["JLBH"];
                     result.INX = dr["INX"];
                     result.FILEID = dr["FILEID"];
                     result.PERSON_ID = dr["PERSON_ID"];
                     results.Add(result);
                }

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = results
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"
                };
            }
        }

        /// <summary>
        /// One mapped row; other FREEBILL_PIC columns fetched by SELECT * are not copied.
        /// </summary>
        private class results
        {
            public dynamic JLBH { get; set; }
            public dynamic INX { get; set; }
            public dynamic FILEID { get; set; }
            public dynamic PERSON_ID { get; set; }
        }
    }


}
