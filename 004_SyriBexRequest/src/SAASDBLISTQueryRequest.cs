/*
 * Lists, for one authorization id read from the JSON request body, the merchant databases in the
 * platform's Oracle configuration database and the stores mapped to each. Execute gets settings
 * through MDTCommonFun.GetPZ and opens a SqlSugar client from them. It runs one grouped merchant
 * query and one joined store query, then nests store rows under merchants by merchant code. The
 * nested classes shape the object returned in Data.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex.Request;
using static SyriBex.Request.Model;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
namespace SyriBex.Request
{
    [MDTRequestDescription(
        OpType ="SAAS.MDT.DBLIST.QUERY"
        )]
    public class SAASDBLISTQueryRequest : MDTRequest
    {
        /// <summary>
        /// Serves as the API name, the prefix of every log line and the key passed to
        /// MDTCommonFun.Sugar.
        /// </summary>
        private readonly string OP_METHOD = "SAAS.MDT.DBLIST.QUERY";
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Any exception ends in an Err result with a generic message: a null data field, a setting
        /// key absent from the GetPZ dictionary, or a query failure.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try{
                string m_AuthId = string.Empty;
                LIST list = new LIST();
                List<results> results = new List<results>();
                JObject json = JObject.Parse(this.data.ToString());
                // A missing or empty m_AuthId returns Err before any database work.
                if (json.Property("m_AuthId") != null && json["m_AuthId"].ToString() != "")
                {
                    MDTCommonFun f = new MDTCommonFun();
                    Dictionary<string, string> pz = f.GetPZ(json["m_AuthId"].ToString());
                    SqlSugarClient db = f.Sugar(OP_METHOD, json["m_AuthId"].ToString(), pz["SAAS_MDT_POS_DB"], SqlSugar.DbType.Oracle, true, InitKeyType.SystemTable);
                    list.bfplatUrl = pz["SAAS_MDT_ZT_URL"];
                    list.bfplatAppKey = pz["SAAS_MDT_ZT_KEY"];
                    list.companyCode = pz["SAAS_MDT_POS_COMPANY"];
                    // Grouping on all five selected columns removes duplicate configuration rows,
                    // so each merchant/address/user/password combination yields one result.
                    DataTable dt = db.Queryable<FDDATABASEModel>().GroupBy(it => new { it.B2CSHDM, it.B2CSHMC, it.DB_ADDR, it.USERID, it.PASSWORD }).Select(it => new { it.B2CSHDM, it.B2CSHMC, it.DB_ADDR, it.USERID, it.PASSWORD }).ToDataTable();
                    // Fetched once for all merchants and filtered in memory below, so each
                    // merchant scans every row of dt2.
                    DataTable dt2 = db.Queryable<FDDATABASEModel, B2C_MDDYModel>((FDDATABASE, B2C_MDDY) => FDDATABASE.FDBH == B2C_MDDY.MDID && FDDATABASE.FDBH == B2C_MDDY.FDINX).Select((FDDATABASE, B2C_MDDY) => new { FDDATABASE.B2CSHDM, FDDATABASE.FDBH, B2C_MDDY.MDDM, B2C_MDDY.MDMC, B2C_MDDY.YT }).ToDataTable();
                    foreach (DataRow dr in dt.Rows)
                    {
                        results result = new results();
                        result.SHDM = dr["B2CSHDM"];
                        result.SHMC = dr["B2CSHMC"];
                        // DB_ADDR "h:1521/s", USERID "u" and PASSWORD "p" give "data
                        // source=//h:1521/s;Min Pool Size=1;Max Pool Size=100;Pooling=true;User ID
                        // =u;PassWord=p", passed to DesEncrypt with the merchant code as second
                        // argument.
                        result.sDB_Addr = MDTCommonFun.DesEncrypt("data source=//" + dr["DB_ADDR"].ToString() + ";Min Pool Size=1;Max Pool Size=100;Pooling=true;User ID =" + dr["USERID"].ToString() + ";PassWord=" + dr["PASSWORD"].ToString(), dr["B2CSHDM"].ToString());
                        List<storeList> storeLists = new List<storeList>();
                        foreach (DataRow dr2 in dt2.Rows)
                        {
                            storeList storeList = new storeList();
                            // Only rows whose merchant code equals this merchant's are added; with
                            // three store rows of which two match, storeList holds two entries.
                            if (dr2["B2CSHDM"].ToString() == dr["B2CSHDM"].ToString())
                            {
                                storeList.FDBH = dr2["FDBH"];
                                storeList.FDDM = dr2["MDDM"];
                                storeList.FDMC = dr2["MDMC"];
                                storeList.YT = dr2["YT"];
                                storeLists.Add(storeList);
                            }
                        }
                        result.storeList = storeLists;
                        results.Add(result);
                    }
                    list.list = results;
                    log.Debug(OP_METHOD+ "成功---");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = list };
                }
                else
                {
                    log.Error(OP_METHOD + "失败---m_AuthId不能为空");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Err, RetMsg = "m_AuthId不能为空" };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Err, RetMsg = "调用失败" };
            }
        }

        /// <summary>
        /// Response root: connection settings from GetPZ plus one results entry per grouped
        /// merchant row.
        /// </summary>
        class LIST
        {
            public Object bfplatUrl { get; set; }
            public Object bfplatAppKey { get; set; }
            public Object companyCode { get; set; }
            public List<results> list = new List<results>();
        }
        class results
        {
            public Object SHDM { get; set; }
            public Object SHMC { get; set; }
            public Object sDB_Addr { get; set; }
            public List<storeList> storeList = new List<storeList>();
        }
        class storeList{
            public Object FDBH { get; set; }
            public Object FDDM { get; set; }
            public Object FDMC { get; set; }
            public Object YT { get; set; }
        }


    }
}
