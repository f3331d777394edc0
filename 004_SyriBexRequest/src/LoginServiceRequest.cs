/*
 * Looks up a person by the personCode in the request JSON and builds one login record: the
 * person's GWID, PERSON_ID and name, the stores linked to that person, every row of NOTICE_LEVEL,
 * the FZBM rows for the first store and the department tied to the person. The queries run in a
 * fixed nested order, and each one runs only if the previous one returned rows. The first empty
 * result among person, stores, levels and department ends the call with a SystemInnerError result
 * naming what was missing. Any exception, from JSON parsing to a failed conversion, is caught and
 * returned as a generic failure result.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// The OpType carries the same code as OP_METHOD, which GetApiName returns.
    /// </summary>
    [MDTRequestDescription(OpType = "40300002")]
    public class LoginServiceRequest : MDTRequest
    {
        #region 参数
        /// <summary>
        /// 接口返回字段
        /// </summary>
        class results
        {
            /// <summary>
            /// Shape of the single record returned on success; the members are dynamic and hold
            /// what the code below assigns: ints for the IDs, strings for names, and lists for the
            /// three collections.
            /// </summary>
            public dynamic bmDm { get; set; }
            public dynamic bmMc { get; set; }
            /// <summary>
            /// Stays null when the first store's MDID is not positive or has no XCFW_PATROL_FZBM
            /// rows, since only a non-empty result assigns it.
            /// </summary>
            public List<FzrBm> fzrBmList { get; set; }
            public dynamic gwId { get; set; }
            public List<Level> levels { get; set; }
            public List<McData> mcList { get; set; }
            public dynamic personCode { get; set; }
            public dynamic personId { get; set; }
            public dynamic personName { get; set; }
        }
        class Level
        {
            public dynamic levelId { get; set; }
            public dynamic levelName { get; set; }
        }
        class McData
        {
            public dynamic mcId { get; set; }
            public dynamic mcMc { get; set; }
        }
        class FzrBm
        {
            public dynamic bmDm;
            public dynamic bmMc;
        }
        /// <summary>
        /// 接口名称
        /// </summary>
        private readonly string OP_METHOD = "40300002";
        /// <summary>
        /// 数据
        /// </summary>
        public dynamic data;
        #endregion
        /// <summary>
        /// 接口名称
        /// </summary>
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// 主方法
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string returnMsg = string.Empty;
                // Receives exactly one element, added only after every lookup has succeeded, so a
                // successful Data is a one-item list.
                List<results> returnData = new List<results>();
                // Filled step by step as each query succeeds; an early return discards it.
                results select = new results();
                List<Level> logArr = new List<Level>();
                List<McData> mdList = new List<McData>();
                List<FzrBm> fzrBm = new List<FzrBm>();
                // data must hold JSON object text; a null data or non-object text throws here and
                // ends in the generic failure result from the catch.
                JObject optionData = JObject.Parse(data.ToString());
                #region SQL语句
                string sql = string.Empty;
                //dbs
                string dbs = string.Empty;
                // Connection setting read from the MDTWebApiConfig section and passed to every
                // MDTCommonFun.Table call below.
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun fun = new MDTCommonFun();

                #region 获取用户信息 
                sql = "select GWID,PERSON_ID,PERSON_NAME from XCFW_GYRY";
                // Single quotes in personCode are doubled before the value goes into the SQL
                // literal, so an input of O'Neil becomes 'O''Neil'; a missing personCode converts
                // to an empty string.
                sql = sql + " where RYDM='" + Convert.ToString(optionData["personCode"]).Replace("'", "''") + "'";
                // Grouping collapses duplicate rows that share all four columns; a person with
                // several GWIDs still yields several rows.
                sql = sql + " group by GWID,PERSON_ID,RYDM,PERSON_NAME";

                DataTable allTable = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                // Only the first row is used; with no ORDER BY, which row comes first among
                // several is up to the database.
                if (allTable != null && allTable.Rows.Count > 0)
                {
                    // Convert.ToInt32 throws on a DBNull column value, which sends the whole call
                    // to the catch block.
                    select.gwId = Convert.ToInt32(allTable.Rows[0]["GWID"]);
                    select.personId = Convert.ToInt32(allTable.Rows[0]["PERSON_ID"]);
                    select.personName = Convert.ToString(allTable.Rows[0]["PERSON_NAME"]);

                    #region 获取门店列表
                    // Same quoting rule as the person query; one McData is built per row, so a
                    // person linked to three stores yields a three-item mcList.
                    sql = "select A.MDID,B.FDMC from XCFW_GYRY A,FDDEF B where A.MDID = B.FDBH and RYDM='" + Convert.ToString(optionData["personCode"]).Replace("'", "''") + "'";

                    DataTable allTableMD = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                    if (allTableMD != null && allTableMD.Rows.Count > 0)
                    {
                        for (int r = 0; r < allTableMD.Rows.Count; r++)
                        {
                            McData mcArr = new McData();
                            mcArr.mcId = Convert.ToInt32(allTableMD.Rows[r]["MDID"]);
                            mcArr.mcMc = Convert.ToString(allTableMD.Rows[r]["FDMC"]);
                            mdList.Add(mcArr);
                        }
                        select.mcList = mdList;

                        #region  获取紧急程度
                        // Levels are not filtered by person or store; every row of NOTICE_LEVEL is
                        // returned in the order the database gives.
                        sql = "select LEVEL_ID,LEVEL_NAME from NOTICE_LEVEL";
                        DataTable allTableLv = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                        if (allTableLv != null && allTableLv.Rows.Count > 0)
                        {

                            for (int t = 0; t < allTableLv.Rows.Count; t++)
                            {
                                Level levelArr = new Level();
                                levelArr.levelId = Convert.ToInt32(allTableLv.Rows[t]["LEVEL_ID"]);
                                levelArr.levelName = Convert.ToString(allTableLv.Rows[t]["LEVEL_NAME"]);
                                logArr.Add(levelArr);
                            }

                            select.levels = logArr;

                            #region 获取负责人部门
                            // Uses only the first store row; an MDID of 0 or less skips this
                            // lookup and leaves fzrBmList null without failing the call.
                            if (Convert.ToInt32(allTableMD.Rows[0]["MDID"]) > 0)
                            {
                                sql = "select MC,BMDM from XCFW_PATROL_FZBM where MDID=" + allTableMD.Rows[0]["MDID"];
                                DataTable allTablefzBm = MDTCommonFun.Table(dbs, sql, OP_METHOD);

                                if (allTablefzBm != null && allTablefzBm.Rows.Count > 0)
                                {
                                    for (int f = 0; f < allTablefzBm.Rows.Count; f++)
                                    {
                                        FzrBm fzArr = new FzrBm();
                                        //bmDm
                                        fzArr.bmDm = Convert.ToString(allTablefzBm.Rows[f]["BMDM"]);
                                        fzArr.bmMc = Convert.ToString(allTablefzBm.Rows[f]["MC"]);
                                        fzrBm.Add(fzArr);
                                    }

                                    select.fzrBmList = fzrBm;
                                }
                            }

                            #region  获取部门
                            // The department is found through XCFW_PATROL_FZR by the person's
                            // PERSON_ID, not through the store; only its first row sets bmDm and
                            // bmMc.
                            sql = "select A.MC,A.BMDM from XCFW_PATROL_FZBM A,XCFW_PATROL_FZR B where A.ID = B.ID and B.PERSON_ID =" + allTable.Rows[0]["PERSON_ID"];
                            DataTable allTableBm = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                            if (allTableBm != null && allTableBm.Rows.Count > 0)
                            {
                                select.bmDm = Convert.ToString(allTableBm.Rows[0]["BMDM"]);
                                select.bmMc = Convert.ToString(allTableBm.Rows[0]["MC"]);
                            }
                            else
                            {
                                // Like the other failure branches, this logs the reason and
                                // returns before returnData receives the record, so no partial
                                // data is sent back.
                                log.Error(OP_METHOD + "异常---" + "没有定义部门请联系管理人员");
                                BravaliaInterfaceResult results = new BravaliaInterfaceResult()
                                {
                                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                                    RetMsg = "没有定义部门请联系管理人员"
                                };

                                return results;
                            }
                            #endregion
                            #endregion

                        }
                        else
                        {
                            log.Error(OP_METHOD + "异常---" + "没有找到问题级别的数据");
                            BravaliaInterfaceResult results = new BravaliaInterfaceResult()
                            {
                                RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                                RetMsg = "没有找到问题级别的数据"
                            };

                            return results;
                        }

                        #endregion
                    }
                    else
                    {
                        log.Error(OP_METHOD + "异常---" + "没有找到卖场信息");
                        BravaliaInterfaceResult results = new BravaliaInterfaceResult()
                        {
                            RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                            RetMsg = "没有找到卖场信息"
                        };

                        return results;
                    }
                    #endregion

                    // Reached only after person, stores, levels and department were all found.
                    returnData.Add(select);

                }
                else
                {
                    log.Error(OP_METHOD + "异常---" + "该人员不存在" + optionData["personCode"]);
                    BravaliaInterfaceResult results = new BravaliaInterfaceResult()
                    {
                        RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                        RetMsg = "该人员不存在"
                    };

                    return results;
                }
                #endregion
                #endregion




                log.Debug(OP_METHOD + "成功---");
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = returnData
                };

                return result;

            }
            catch (Exception e)
            {
                // Only the exception message is logged; the caller receives a fixed failure
                // message without it.
                log.Error(OP_METHOD + "异常---" + e.Message);
                BravaliaInterfaceResult result = new BravaliaInterfaceResult()
                {
                    RetCode = Bravalia.Platform.Utils.BravaliaStatusCode.SystemInnerError,
                    RetMsg = "调用失败"
                };

                return result;
            }

        }
    }

}
