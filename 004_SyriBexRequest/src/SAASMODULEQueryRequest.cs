/*
 * Looks up bill templates by building a SELECT over FREEBILL_MODULE and narrowing it by ID and
 * MSGID only when the request carries a non-empty value for them. It runs the query through
 * MDTCommonFun.Table against the configured db and returns one results object per row. Any
 * exception, including a parse failure or a rejected number, is logged and reported as
 * DATABASE_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;

namespace SyriBex.Request
{
    /// <summary>
    /// 单据模板查询
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.MODULE.QUERY")]
    public class SAASMODULEQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MODULE.QUERY";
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
                List<results> list = new List<results>();
                JObject d = JObject.Parse(this.data.ToString());
                string db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                #region 模板查询
                // WHERE 1=1 lets each optional filter be appended with a leading and, whether or
                // not another filter came before it.
                sql = " SELECT * FROM FREEBILL_MODULE WHERE 1=1 ";
                if (d.Property("ID") != null && d["ID"].ToString() != "")
                {
                    // SqlValue.Number throws ArgumentException on anything but an optionally
                    // signed decimal, and the catch below turns that into a failure result.
                    sql += " and ID = " + SqlValue.Number(d["ID"]);
                }
                if (d.Property("MSGID") != null && d["MSGID"].ToString() != "")
                {
                    sql += " and MSGID = " + SqlValue.Number(d["MSGID"]);
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    // Values are kept as the column objects returned in the table, with no
                    // conversion; an empty table gives an empty list with status OK.
                    r.ID = dr["ID"];
                    r.MC = dr["MC"];
                    r.BXML = dr["BXML"];
                    r.MSGID = dr["MSGID"];
                    r.MSGMC = dr["MSGMC"];
                    list.Add(r);
                }
                #endregion

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = list
                };
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller gets no detail beyond the
                // status and message.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.DATABASE_ERROR,
                    RetMsg = "调用失败"
                };
            }
        }

        #region Private methods
        #region 列表
        private class results
        {
            //模板编号
            public object ID { get; set; }
            //模板名称
            public object MC { get; set; }
            //模板XML文件
            public object BXML { get; set; }
            //业务类型
            public object MSGID { get; set; }
            public object FWDM { get; set; }
            public object MSGMC { get; set; }
         
        }
        #endregion

        #endregion
    }
}
