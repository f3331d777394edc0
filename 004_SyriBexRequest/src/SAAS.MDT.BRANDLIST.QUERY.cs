/*
 * Answers a brand lookup by parsing the JSON text held in data, opening an Oracle client through
 * MDTCommonFun.Sugar, and returning the brands' id and name with a count. The dbtype setting
 * decides where the connection string comes from: with "0" it is the request's DB_ADDR passed
 * through DesDecrypt together with SHDM, and otherwise it is read from app settings. Rows can be
 * filtered by a comma-separated id list and a name substring, and each filter is optional. Any
 * exception, such as a missing required key or a non-numeric id, ends in the catch block and gives
 * a ServerError result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using System.Data;
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// 品牌查询
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.BRANDLIST.QUERY")]
    public class SAASBRANDLISTQueryRequest : MDTRequest
    {

        private readonly string OP_METHOD = "SAAS.MDT.BRANDLIST.QUERY";
        /// <summary>
        /// Shape of the Data payload, with one list entry per returned row and totalCount set to
        /// the number of those rows.
        /// </summary>
        private class results
        {
            public int totalCount { get; set; }
            public List<list> list = new List<list>();

        }
        private class list
        {
            public dynamic id { get; set; }
            public dynamic name { get; set; }
            public dynamic logo { get; set; }
        }
        /// <summary>
        /// Raw request body whose ToString must yield a JSON object; a null value throws inside the
        /// try and becomes a ServerError.
        /// </summary>
        public object data;
        public override String GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            try
            {
                var Data = string.Empty;
                results result = new results();
                List<list> result2 = new List<list>();
                //将调用数据转换为json格式，方便后边方法进一步解析
                JObject jsondata = JObject.Parse(data.ToString());
                string db_addr = "";
                // In the "0" branch the request must carry both DB_ADDR and SHDM, because a
                // missing key gives a null token and the ToString call throws.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db_addr = MDTCommonFun.DesDecrypt(jsondata["DB_ADDR"].ToString(), jsondata["SHDM"].ToString());
                else
                    db_addr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                List<IConditionalModel> conModels = new List<IConditionalModel>();
                MDTCommonFun mDTCommonFun = new MDTCommonFun();
                // m_AuthId is required in every branch for the same reason.
                SqlSugarClient Db = mDTCommonFun.Sugar(OP_METHOD, jsondata["m_AuthId"].ToString(), db_addr, SqlSugar.DbType.Oracle, true);
                List<long> idList = new List<long>();
                string name = "";
                // An input such as "12,34" gives idList [12, 34], while "12," or "12,a" makes
                // Convert.ToInt64 throw on the bad segment.
                if (jsondata.Property("id") != null && jsondata["id"].ToString() != "")
                {//ID（数组）
                    List<string> ids = jsondata["id"].ToString().Split(",").ToList();
                    for (int i = 0; i < ids.Count; i++)
                    {
                        idList.Add(Convert.ToInt64(ids[i]));
                    }
                    idList.Distinct();
                }
                if (jsondata.Property("name") != null && jsondata["name"].ToString() != "")
                {//名称
                    name = jsondata["name"].ToString();
                }
                // WhereIF applies a filter only when its condition is true, so a request with
                // neither filter returns every brand ordered by PYM. The name filter matches a
                // substring, not the whole name.
                var spfldt = Db.Queryable<Model.SPSBModel>().WhereIF(idList != null && idList.Count > 0, it => idList.Contains(it.SBID)).WhereIF(jsondata.Property("name") != null && jsondata["name"].ToString() != "", it => it.NAME.Contains(name)).OrderBy(it => it.PYM).Select(it => new { SBID = it.SBID, NAME = it.NAME }).ToDataTable();
                foreach (DataRow row in spfldt.Rows)
                {
                    var results = new list();
                    results.id = row["SBID"];
                    results.name = row["NAME"];
                    result2.Add(results);
                }
                result.list = result2;
                // The count is the number of rows fetched here, because no paging is applied.
                result.totalCount = spfldt.Rows.Count;
                log.Debug(OP_METHOD + "成功---");


                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功", Data = result };
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller receives no detail.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ServerError, RetMsg = "调用失败" };
            }
        }



    }
}
