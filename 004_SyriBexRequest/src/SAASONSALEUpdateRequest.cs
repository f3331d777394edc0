/*
 * Sets BJ_UPDOWN to the request's isOnSale for each listed spuId/deptId pair in GTSPModel, all
 * inside one transaction. The database address and SqlSugar client are set up first. Then the
 * transaction opens, one update runs per pair, and it commits only after the last one. Any failure
 * inside the loop rolls everything back and becomes an error result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using static SyriBex.Request.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using SqlSugar;
using System;
using System.Data;
using System.Linq;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.SPU.ONSALE.UPDATE")]
    public class SAASONSALEUpdateRequest : MDTRequest
    {
        #region Request Body DEMO

        //{
        //    "id": "OSHRQD20200102000002",
        //    "optype": "SAAS.MDT.SPU.ONSALE.UPDATE",
        //    "version": "1.0",
        //    "data": {
        //      "isOnSale": 1
        //      ,"spulist": [
        //        {
        //          "spuId": 216646,
        //          "deptId": 11
        //        },{
        //                 "spuId": 216647,
        //          "deptId": 11
        //}
        //      ]
        //    }
        //  }
        public object data;

        #endregion
        #region ApiName
        private readonly string OP_METHOD = "SAAS.MDT.SPU.ONSALE.UPDATE";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        #endregion
        #region Execute
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string msg = string.Empty;
            try
            {
                JObject j = JObject.Parse(data.ToString());
                //数据库
                string m_dbAddr = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    m_dbAddr = MDTCommonFun.DesDecrypt(j["DB_ADDR"].ToString(), j["SHDM"].ToString());
                else
                    m_dbAddr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();
                var db = mDTCommonFun.Sugar(OP_METHOD, j["m_AuthId"].ToString(), m_dbAddr, SqlSugar.DbType.Oracle);
                //循环修改
                try
                {
                    // The transaction opens before the loop, so the updates commit together or not
                    // at all; failures before this point, such as a bad address, never reach the
                    // rollback.
                    db.Ado.BeginTran();
                    // No range check is made, so any integer is written into BJ_UPDOWN as given.
                    int isOnSale = Convert.ToInt32(j["isOnSale"]);
                    // A missing spulist makes ToString throw on null, which rolls back and fails;
                    // an empty array commits nothing and still reports success.
                    JArray jArray = JArray.Parse(j["spulist"].ToString());

                    foreach (JToken p in jArray)
                    {
                        int SP_ID = Convert.ToInt32(p["spuId"]);
                        int DEPTID = Convert.ToInt32(p["deptId"]);
                        // Each pair issues its own UPDATE matched on SP_ID and DEPTID. A pair
                        // matching no row changes nothing and raises no error, and a repeated pair
                        // rewrites the same value.
                        db.Updateable<GTSPModel>().SetColumns(
                            it => new GTSPModel()
                            {
                                BJ_UPDOWN = isOnSale
                            }
                        ).Where(it => it.SP_ID == SP_ID && it.DEPTID == DEPTID)
                        .ExecuteCommand();
                    }
                    db.Ado.CommitTran();
                    log.Debug($"{OP_METHOD}执行成功");
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功" };
                }
                catch (Exception ex)
                {
                    // After rollback the exception is rethrown with the full text of the original,
                    // including its stack trace, as the message, so the outer catch logs those
                    // details.
                    db.Ado.RollbackTran();
                    throw new Exception(ex.ToString());
                }
            }
            catch (Exception ex)
            {
                log.Error($"{OP_METHOD}异常---{ex.Message}");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Error, RetMsg = "调用失败" };
            }
        }

        #endregion
    }
}
