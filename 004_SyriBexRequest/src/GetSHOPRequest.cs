/*
 * Answers the SAAS.MDT.SHOP operation with the shops linked to HT rows whose HTLX is 0. Execute
 * parses the public data field as a JSON object and adds a WHERE condition for FDBH and for GYS
 * when each is present and non-empty. It runs the query on the database named by the
 * MDTWebApiConfig db setting and copies each row into a SHOP item. Any exception, including a
 * parse failure or a filter value that SqlText.Number rejects, is logged and returned as an Error
 * result that carries the exception message.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.SHOP")]
    public class GetSHOPRequest : MDTRequest
    {
        /// <summary>
        /// Request payload. Its ToString must yield a JSON object; otherwise JObject.Parse throws
        /// and Execute returns the Error result.
        /// </summary>
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.SHOP";

        #region "返回数据集"
        /// <summary>
        /// One entry of the result list. Each property holds the raw cell value of the column with
        /// the same alias.
        /// </summary>
        class SHOP
        {
            public object ID { get; set; }
            public object VALUE { get; set; }
            public object SHOPDM { get; set; }
            public object HTH { get; set; }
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
                List<SHOP> SHOPList = new List<SHOP>();
                JObject obj = JObject.Parse(data.ToString());
                string sql = "";
                string db = "";
                db = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun MSFun = new MDTCommonFun();
                // VALUE joins code and name: SHOPDM A1 with SHOPMC North gives (A1)North. DISTINCT
                // still returns one row for each shop and HTH pair, so a shop tied to two HTH
                // values appears twice.
                sql = "select distinct S.SHOPID ID,'(' || S.SHOPDM || ')' || S.SHOPMC VALUE,S.SHOPDM,H.HTH";
                sql += " from WY_SHOPDEF S, WY_SHOPITEM M,HT H,HT_FD D ";
                sql += "where S.SHOPID = M.SHOPID and M.HTH = H.HTH AND D.HTH=H.HTH AND H.HTLX = 0 ";
                if (obj.Property("FDBH") != null && obj["FDBH"].ToString() != "")
                {
                    sql += " AND D.FDBH =" + SqlText.Number(obj["FDBH"]);
                }
                if (obj.Property("GYS") != null && obj["GYS"].ToString() != "")
                {
                    sql += " and H.GHDWDM =" + SqlText.Number(obj["GYS"]);
                }
                sql += " order by S.SHOPID";
                DataTable DT1 = MDTCommonFun.Table(db, sql, OP_METHOD);
                // A null or empty table skips the loop, and the OK result then carries an empty
                // list.
                if (DT1 != null && DT1.Rows.Count > 0)
                {
                    foreach (DataRow dr in DT1.Rows)
                    {
                        SHOP SH = new SHOP();
                        SH.ID = dr["ID"];
                        SH.VALUE = dr["VALUE"];
                        SH.SHOPDM = dr["SHOPDM"];
                        SH.HTH = dr["HTH"];
                        SHOPList.Add(SH);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = SHOPList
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
