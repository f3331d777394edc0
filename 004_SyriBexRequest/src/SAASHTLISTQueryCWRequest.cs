/*
 * Looks up every contract linked to one person code from the request JSON and returns each one as
 * a contract, supplier and store record. Execute parses `data` and chooses a connection string. It
 * then runs one three-table join through MDTCommonFun.Table and maps each DataRow into a `results`
 * item. Any exception is logged and turned into an OtherError result that carries no data; this
 * includes a missing `person` key, whose null token throws on ToString.
 */
using Bravalia.Platform.Utils;
using SyriBex;
using BFLogFactory;
using System.Collections.Generic;
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.HTLIST.QUERY.CW")]
    public class SAASHTLISTQueryCWRequest : MDTRequest
    {
        /// <summary>
        /// Response row shape. Each property takes the raw DataRow cell, so DBNull values pass
        /// through as they are.
        /// </summary>
        private class results
        {
            public dynamic contractId { get; set; }
            public dynamic supplierCode { get; set; }
            public dynamic supplierName { get; set; }
            public dynamic storeId { get; set; }
            public dynamic SHDM { get; set; }
        }
        readonly string OP_METHOD = "SAAS.MDT.HTLIST.QUERY.CW";
        public dynamic data;
        public override string GetApiName() { return OP_METHOD; }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string returnmsg = string.Empty;
                List<results> Resul= new List<results>();
                JObject OB_First = JObject.Parse(data.ToString());

                string constr = "";
                // With dbtype "0" the connection string is obtained by passing the request's
                // DB_ADDR and SHDM to DesDecrypt. Any other setting uses the fixed `db` entry from
                // MDTWebApiConfig.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                {
                    constr = MDTCommonFun.DesDecrypt(OB_First["DB_ADDR"].ToString(), OB_First["SHDM"].ToString());
                }
                else
                {
                    constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                }
                MDTCommonFun MDTCF = new MDTCommonFun();
                // The person value sits inside a quoted SQL literal, so its single quotes are
                // doubled first: AB'C becomes AB''C.
                string strSQL = " SELECT A.HTH,C.CODE,C.NAME,C.FDBH,C.SHDM FROM RYXX_HT A,RYXX B,HT C WHERE A.HTH=C.HTH AND A.PERSON_ID = B.PERSON_ID AND B.RYDM='"+ OB_First["person"].ToString().Replace("'", "''") +"'";
                DataTable dt = MDTCommonFun.Table(constr, strSQL, OP_METHOD);
                // No matching rows gives an empty list, and the call still returns Success.
                foreach (DataRow dr in dt.Rows)
                {
                    results Results = new results { };
                    Results.contractId = dr["HTH"];
                    Results.supplierCode = dr["CODE"];
                    Results.supplierName = dr["NAME"];
                    Results.storeId = dr["FDBH"];
                    Results.SHDM = dr["SHDM"];
                    Resul.Add(Results);
                }

                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = Resul };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OtherError, RetMsg = "调用失败" };
            }
        }
    }
}
