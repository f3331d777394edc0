/*
 * Stores expressBill as KDDH in the XSJL_KD row keyed by machineId and orderId, inserting the row
 * when none exists and updating it otherwise. Execute first counts matching rows with
 * MDTCommonFun.Table, then runs the chosen INSERT or UPDATE through MDTCommonFun.ExecuteNonQuery,
 * and the result code follows that call's return value. Exceptions become ServerException, and no
 * Data is returned in either case.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.EXPRESS.BILL.UPDATE.CW")]
    public class SAASEXPRESSUpdateCWRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.EXPRESS.BILL.UPDATE.CW";

        public Object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string ReStr = string.Empty;
            try
            {
                JObject res = JObject.Parse(data.ToString());
                string sql = "";
                string TDB = "";
                // Like the express query, this uses the "db" setting when dbtype is not "0".
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0") TDB = MDTCommonFun.DesDecrypt(res["DB_ADDR"].ToString(), res["SHDM"].ToString());
                else TDB = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun FUN = new MDTCommonFun();

                sql = @" SELECT COUNT(*) FROM XSJL_KD WHERE SKTNO='" + SqlText.Literal(res["machineId"]) + "' AND JLBH='" + SqlText.Literal(res["orderId"]) + "'";
                // COUNT(*) always yields one row, so Rows[0][0] exists; a count of "0" picks
                // INSERT, and any other count picks UPDATE, which writes every matching row.
                if(MDTCommonFun.Table(TDB, sql, OP_METHOD).Rows[0][0].ToString() == "0")
                    sql = @" INSERT INTO XSJL_KD (SKTNO,JLBH,KDDH) VALUES ('"+ SqlText.Literal(res["machineId"]) +"','"+ SqlText.Literal(res["orderId"]) +"','"+ SqlText.Literal(res["expressBill"]) +"')";
                else
                    sql = @" UPDATE XSJL_KD SET KDDH='" + SqlText.Literal(res["expressBill"]) + "' WHERE SKTNO='" + SqlText.Literal(res["machineId"]) + "' AND JLBH='" + SqlText.Literal(res["orderId"]) + "'";

                // Success is reported only when ExecuteNonQuery returns 0; any other value is
                // logged and answered as ServerException without an exception being raised.
                int flg = MDTCommonFun.ExecuteNonQuery(TDB, sql, OP_METHOD);
                if (flg == 0)
                {
                    log.Debug(OP_METHOD+ "执行成功");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.Success,
                        RetMsg = "调用成功"
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.ServerException,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception e)
            {
                log.Error(OP_METHOD +"异常---" + e.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.ServerException,
                    RetMsg = "调用失败"
                };
            }

        }
    }
}
