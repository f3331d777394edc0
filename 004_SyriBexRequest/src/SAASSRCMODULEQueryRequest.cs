/*
 * Finds which template each bill uses by joining FREEBILL_MODULE to FREEBILL on module ID. It can
 * narrow the result by the bill's JLBH and the template's MSGID, and it returns the template ID
 * with the bill's FWDM for each match. Without either filter, every bill that has a template comes
 * back. Exceptions are logged and reported as DATABASE_ERROR.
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
    /// 单据所用模板查询
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.SRCMODULE.QUERY")]
    public class SAASSRCMODULEQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.SRCMODULE.QUERY";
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
                // The join condition already opens the WHERE clause, so each optional filter can
                // be appended with a leading and.
                sql = " SELECT M.ID,F.FWDM FROM FREEBILL_MODULE M,FREEBILL F WHERE M.ID=F.MODULEID ";
                if (d.Property("JLBH") != null && d["JLBH"].ToString() != "")
                {
                    // Both filters go through SqlValue.Number, so a non-numeric value throws
                    // ArgumentException and the call fails.
                    sql += " and F.JLBH = " + SqlValue.Number(d["JLBH"]);
                }
                if (d.Property("MSGID") != null && d["MSGID"].ToString() != "")
                {
                    sql += " and M.MSGID = " + SqlValue.Number(d["MSGID"]);
                }
                DataTable dt = MDTCommonFun.Table(db, sql, OP_METHOD);
                foreach (DataRow dr in dt.Rows)
                {
                    results r = new results();
                    // A template appears once per matching FREEBILL row, so the same ID can repeat
                    // with different FWDM values.
                    r.ID = dr["ID"];
                    r.FWDM = dr["FWDM"];
                    list.Add(r);
                }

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
