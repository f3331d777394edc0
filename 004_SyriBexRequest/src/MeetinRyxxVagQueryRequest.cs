/*
 * Searches staff by the start of their name. The PERSON_NAME value from the JSON in data becomes a
 * LIKE prefix on RYXX, and each matching row's PERSON_ID, RYDM and name go into the returned list,
 * ordered by RYDM. A missing or empty name returns every person, and any exception yields
 * OPERATION_FAILED.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.RYXX.VAG.QUERY")]
    public class MeetinRyxxVagQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MEETING.RYXX.VAG.QUERY";
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;

                //查询返回
                List<Ryxx> result = new List<Ryxx>();

                JObject jobjdata = JObject.Parse(this.data.ToString());
                //人员查询
                string ryxzsql = "";
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                //----人员模糊查询-----
                //人员
                ryxzsql = "select X.PERSON_ID,X.RYDM,X.PERSON_NAME";
                ryxzsql += " from RYXX X";
                ryxzsql += " where 1=1";
                // Prefix only: "Wa" matches names starting with "Wa" but not names that merely
                // contain it. Str doubles single quotes but leaves % and _ untouched, so those
                // still act as LIKE wildcards.
                if (jobjdata.Property("PERSON_NAME") != null && jobjdata["PERSON_NAME"].ToString() != "")
                {
                    ryxzsql += " and X.PERSON_NAME like '" + SqlText.Str(jobjdata["PERSON_NAME"]) + "%'";
                    
                }
                ryxzsql += " order by X.RYDM";
                DataTable dt2x = MDTCommonFun.Table(dbs, ryxzsql, OP_METHOD);
                // No match or a null table gives an empty list, and the request still returns OK.
                if (dt2x != null && dt2x.Rows.Count > 0)
                {
                    foreach (DataRow dr2x in dt2x.Rows)
                    {
                        Ryxx bm2x = new Ryxx();
                        bm2x.PERSON_ID = dr2x["PERSON_ID"];
                        bm2x.RYDM = dr2x["RYDM"];
                        bm2x.PERSON_NAME = dr2x["PERSON_NAME"];
                        result.Add(bm2x);
                    }
                }

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = result,
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OPERATION_FAILED,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
        /// <summary>
        /// Reply item; each property holds the raw column value, so a null column arrives as
        /// DBNull.Value.
        /// </summary>
        private class Ryxx
        {
            public object PERSON_ID { get; set; }
            public object RYDM { get; set; }
            public object PERSON_NAME { get; set; }
        }
    }
}
