/*
 * Applies a cloud-side product change to the store database. The JSON in data names a product
 * (spuId) and a department (deptId) and carries optional fields, and Execute applies each field
 * that is present. It first resolves a connection string, either decrypted from the payload or
 * read from configuration, and then runs all writes on an Oracle client inside one transaction. An
 * isOnSale value is sent to a remote platform API, while description, dayStock and saleStock
 * become table updates. Any failure rolls back, is logged, and is returned as a CALL_FAIL result
 * rather than thrown.
 */
using System;
using System.Data;
using System.Linq;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// 调用其他系统API时，方便追踪加此MDTRequestDescription
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCT.UPDATE")]
    public class SAASPRODUCTLISTUpdateRequest : MDTRequest
    {
        /// <summary>
        /// Operation name returned by GetApiName, used as the log prefix, and passed to the client
        /// factory together with the auth id.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCT.UPDATE";

        /// <summary>
        /// Passed as the token argument of the remote on-sale call.
        /// </summary>
        public string token;
        public string format;
        public string timestamp;
        public string version;
        public string m_AuthId;
        /// <summary>
        /// Request payload. Its ToString() must yield a JSON object, because Execute parses it with
        /// JObject.Parse and reads every input from it.
        /// </summary>
        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// 云端商品库存变更
        /// </summary>
        /// <param name="mdtServiceContext"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                JObject jobject = JObject.Parse(data.ToString());
                string dbstr = "";
                // With dbtype "0" the connection string arrives encrypted in the payload and SHDM
                // is used as the key; any other setting uses the configured db string.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                {
                    dbstr = MDTCommonFun.DesDecrypt(jobject["DB_ADDR"].ToString(), jobject["SHDM"].ToString());
                }
                else
                {
                    dbstr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                }
                MDTCommonFun fun = new MDTCommonFun();
                SqlSugarClient client = fun.Sugar(OP_METHOD, jobject["m_AuthId"].ToString(), dbstr, SqlSugar.DbType.Oracle);
                try
                {
                    // Every step from here to CommitTran is one transaction, so an exception in
                    // any step reaches the inner catch, which rolls back the updates already
                    // executed.
                    client.Ado.BeginTran();
                    int SP_ID = Convert.ToInt32(jobject["spuId"]);
                    int DEPTID = Convert.ToInt32(jobject["deptId"]);
                    // Each optional field is applied only when the property exists and its text is
                    // non-empty, so a missing key and "" both leave that value unchanged.
                    if (jobject.Property("isOnSale") != null && jobject["isOnSale"].ToString() != "")
                    {
                        //调S2B调整OFFER是否可售   isOnSale传true才上架 传false或者null都是下架
                        int mTimeOut = 30000;
                        string mApiName = "BFPLAT.B2CIN.MULERPSKU.ONSALE.MODIFY";
                        // The lowercased text is parsed as JSON, so "True" becomes the boolean
                        // true. The SKU list always holds one entry, built from spuId, deptId and
                        // StoreID.
                        BravaliaInterfaceResult ret = fun.BFPLATService(new JObject { ["erpSpuList"] = new JArray(new JObject { ["erpSpuId"] = jobject["spuId"] + "", ["dept"] = jobject["deptId"] + "", ["isDept"] = "0", ["store"] = jobject["StoreID"] + "", ["isStore"] = "0" }), ["isOnSale"] = JToken.Parse(jobject["isOnSale"].ToString().ToLower()), ["typeCode"] = jobject["typeCode"] + "" }.ToString(Formatting.None),
                                            token, mApiName, mTimeOut, jobject["m_AuthId"].ToString(), "");
                         // A non-zero SubRetCode is turned into an exception, so the transaction
                         // rolls back and none of the table updates below are written.
                         if (ret.SubRetCode != 0)
                        {
                            throw new Exception(mApiName+"失败"+ret.SubRetMsg);
                        }
                    }

                    if (jobject.Property("description") != null && jobject["description"].ToString() != "")
                    {
                        string BZ = jobject["description"].ToString();
                        // Description applies to the whole product: it filters SPXX rows by SP_ID
                        // only, while the stock updates below also filter on department.
                        client.Updateable<Model.SPXXModel>()
                        .SetColumns(it => new Model.SPXXModel() { BZ = BZ })
                        .Where(it => it.SP_ID == SP_ID).ExecuteCommand();
                    }

                    if (jobject.Property("dayStock") != null && jobject["dayStock"].ToString() != "")
                    {
                        int STOCK_DAY = Convert.ToInt32(jobject["dayStock"]);
                        client.Updateable<Model.GTSPModel>()
                            .SetColumns(it => new Model.GTSPModel() { STOCK_DAY = STOCK_DAY })
                            .Where(it => it.SP_ID == SP_ID && it.DEPTID == DEPTID).ExecuteCommand();
                    }

                    if (jobject.Property("saleStock") != null && jobject["saleStock"].ToString() != "")
                    {
                        // Reads the first PACKED value for the product; if no SPXX row matches,
                        // Rows[0] throws and the whole request fails.
                        object PACKED = client.Queryable<Model.SPXXModel>().Where(it => it.SP_ID == SP_ID)
                                         .Select(it => new { it.PACKED }).ToDataTable().Rows[0][0];
                        int STOCK_NOW = Convert.ToInt32(jobject["saleStock"]);
                        // PACKED "0" writes the stock straight to the product's own row; values
                        // other than "0" and "1" change nothing.
                        if (PACKED.ToString() == "0")
                        {
                            //单品 直接修改GTSPModel
                            client.Updateable<Model.GTSPModel>()
                                .SetColumns(it => new Model.GTSPModel() { STOCK_NOW = STOCK_NOW })
                                .Where(it => it.SP_ID == SP_ID && it.DEPTID == DEPTID).ExecuteCommand();
                        }
                        else if (PACKED.ToString() == "1")
                        {
                            // The BFCONFIG row with JLBH 4020002 chooses between the two
                            // packed-product algorithms below.
                            object CUR_VAL = client.Queryable<Model.BFCONFIGModel>().Where(it => it.JLBH == 4020002)
                                                .Select(it => new { it.CUR_VAL }).ToDataTable().Rows[0][0];
                            if (CUR_VAL.ToString() == "1")
                            {
                                //如果算法1 需要整箱展示  则不需要计算，客户端直制
                                client.Updateable<Model.GTSPModel>()
                                    .SetColumns(it => new Model.GTSPModel() { STOCK_NOW = STOCK_NOW })
                                    .Where(it => it.SP_ID == SP_ID && it.DEPTID == DEPTID).ExecuteCommand();
                            }
                            else if (CUR_VAL.ToString() == "0")
                            {
                                //如果算法0 庫存折算成總門店後，箱規取最小箱規中的item_quantity。
                                DataTable dt = client.Queryable<Model.SPPACKModel>().Where(it => it.SP_ID == SP_ID)
                                                .Select(it=>new { it.QUANTITY,it.ITEMCODE }).ToDataTable();
                                // Each pack component gets the requested count multiplied by its
                                // QUANTITY, written to the GTSP row whose SP_ID is that ITEMCODE.
                                // For example, saleStock 5 with a row of QUANTITY 12 and ITEMCODE
                                // 1002 sets STOCK_NOW to 60 for item 1002 in this department.
                                foreach(DataRow dr in dt.Rows)
                                {
                                    int QUANTITY = Convert.ToInt32(dr["QUANTITY"]);
                                    int ITEMCODE = Convert.ToInt32(dr["ITEMCODE"]);
                                    client.Updateable<Model.GTSPModel>()
                                    .SetColumns(it => new Model.GTSPModel() { STOCK_NOW = STOCK_NOW*QUANTITY })
                                    .Where(it => it.SP_ID == ITEMCODE && it.DEPTID == DEPTID).ExecuteCommand();
                                }
                            }
                        }
                    }

                    // Commits only after every requested change has succeeded; this is the only
                    // path that returns the success result.
                    client.Ado.CommitTran();
                    log.Debug(OP_METHOD +"执行成功");
                    return new BravaliaInterfaceResult
                    {
                        RetCode = BravaliaStatusCode.CALL_SUCCED,
                        RetMsg = "调用成功"
                    };
                }
                catch (Exception ex)
                {
                    client.Ado.RollbackTran();
                    // Rethrowing with ex.ToString() puts the full inner exception text, including
                    // its stack trace, into the message that the outer catch logs.
                    throw new Exception(ex.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors from parsing, decryption or client setup come here directly, with no
                // rollback, since no transaction has started yet. The caller gets only a generic
                // failure message, and the details appear only in the log.
                log.Error(OP_METHOD+"异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.CALL_FAIL,
                    RetMsg = "调用失败",
                };
            }
        }
    }
}
