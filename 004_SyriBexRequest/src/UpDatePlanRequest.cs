/*
 * Claims a plan. It first checks that a plan matching planId, gwId and mdId exists, joined with
 * FDDEF, and reads its stored PERSON_ID. It then updates that plan's PERSON_ID and sets ZT to the
 * requested status, but only while ZT is still null or 0. A missing plan, a non-zero update return
 * or an exception all produce the same failure result.
 */
using System;
using System.Data;
using System.Linq;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 代领—领取计划
    /// </summary>
    [MDTRequestDescription(OpType = "40300007")]
    public class UpDatePlanRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300007";

        /// <summary>
        /// Request payload; must be JSON object text with planId, gwId, mdId and status.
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

                // The inner join with FDDEF means a plan whose MDID has no FDDEF row is treated as
                // not found.
                strSQL = @"select A.JLBH AS PLANID,A.PLNAME AS PLANNAME,A.GWID,A.KSSJ,A.JSSJ,A.ZT,A.DWSL,B.FDMC,A.MDID,A.PERSON_ID";
                strSQL = strSQL + " from XCFW_PL A,FDDEF B where A.MDID=B.FDBH";

                strSQL = strSQL + " and JLBH=" + SqlLiteral.Number(mJsonOutParam["planId"]);
                strSQL = strSQL + " and GWID=" + SqlLiteral.Number(mJsonOutParam["gwId"]);
                strSQL = strSQL + " and MDID=" + SqlLiteral.Number(mJsonOutParam["mdId"]);
                DataTable dtDataS = MDTCommonFun.Table(strDbs, strSQL, OP_METHOD);
                // dtDataS is not null-checked; a null table throws and ends in the catch with the
                // same failure result.
                if (dtDataS.Rows.Count == 0)
                {
                    log.Debug(OP_METHOD + "没有查询到代领计划详情");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SERVER_EXCEPTION,
                        RetMsg = "调用失败"
                    };
                }
                // The value written back below is the PERSON_ID already stored on the first
                // matching row, not one taken from the request.
                string personid = dtDataS.Rows[0]["PERSON_ID"].ToString();
                //2 更新代领执法表
                strSQL = " update XCFW_PL set PERSON_ID =" + SqlLiteral.Number(personid) + ", ZT="+ SqlLiteral.Number(mJsonOutParam["status"]) + " where JLBH = " + SqlLiteral.Number(mJsonOutParam["planId"]) + " AND GWID=" + SqlLiteral.Number(mJsonOutParam["gwId"]) + " AND nvl(ZT,0)= 0";
                // Only a return value of 0 counts as success.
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
                // Only the message is logged.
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
