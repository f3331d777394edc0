/*
 * Submits one plan: in a single database call it sets ZT to 2 on the XCFW_PL row matching PLANID
 * and MDID. It then sets that row's STATUS from its XCFW_PL_ITEM rows: 1 if any item has STATUS 0
 * or 1, otherwise 2. The request reports success only when ExecuteNonQuery returns 0, and any
 * exception becomes a failure result.
 */
using System;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 巡查发现——提交计划
    /// </summary>
    [MDTRequestDescription(OpType = "40300011")]
    public class SavePlanRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300011";

        /// <summary>
        /// Request payload; must be JSON object text with PLANID and MDID.
        /// </summary>
        public object data;
        #endregion

        #region 生成API名称
        /// <summary>
        /// 生成API名称
        /// </summary>
        /// <returns></returns>
        public override string GetApiName() { return OP_METHOD; }
        #endregion

        #region 实现保存服务（）
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strJCXM = string.Empty;
                JObject mJsonOutParam = JObject.Parse(data.ToString());

                string strSQL = "";
                string strDbs = "";
                strDbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mDBCommon = new MDTCommonFun();

                // Both JLBH and MDID must match, so a plan id sent with the wrong MDID changes
                // nothing.
                strSQL = @" update XCFW_PL set ZT=2 where JLBH =" + SqlLiteral.Number(mJsonOutParam["PLANID"]) + " AND MDID=" + SqlLiteral.Number(mJsonOutParam["MDID"])+";";
                // The item subquery joins on JLBH only, not on MDID. Example: items with statuses
                // {1,2} give STATUS 1.
                strSQL = strSQL + @" update XCFW_PL A SET STATUS=1 WHERE EXISTS(SELECT 1 FROM XCFW_PL_ITEM I WHERE A.JLBH=I.JLBH AND I.STATUS IN (0,1)) AND JLBH =" + SqlLiteral.Number(mJsonOutParam["PLANID"]) + " AND MDID=" + SqlLiteral.Number(mJsonOutParam["MDID"]) + ";";
                // Exact complement of the previous statement, so each matching plan gets exactly
                // one of the two values. Example: {2,2} gives 2, as does a plan with no items.
                strSQL = strSQL + @" update XCFW_PL A SET STATUS=2 WHERE NOT EXISTS(SELECT 1 FROM XCFW_PL_ITEM I WHERE A.JLBH=I.JLBH AND I.STATUS IN (0,1)) AND JLBH =" + SqlLiteral.Number(mJsonOutParam["PLANID"]) + " AND MDID=" + SqlLiteral.Number(mJsonOutParam["MDID"]) + ";";
                // Wrapping the semicolon-separated statements in begin ... end; lets one
                // ExecuteNonQuery call run all three in order as a PL/SQL block.
                strSQL = " begin " + strSQL + " end;";
                int csff = MDTCommonFun.ExecuteNonQuery(strDbs, strSQL, OP_METHOD);

                //3 返回结果
                if (csff == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.OK,
                        RetMsg = "调用成功"
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                        RetMsg = "调用失败"
                    };
                }
            }
            catch (Exception ex)
            {
                // Parse errors and missing keys end here with the same failure result as a
                // non-zero return.
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                    RetMsg = "调用失败"
                };
            }
        }
        #endregion
    }
}
