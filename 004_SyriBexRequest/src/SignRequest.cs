/*
 * Saves either a signature or a URL onto one area row of a plan in XCFW_PL_ITEM, chosen by the
 * "type" field. Type "1" writes SIGN and any other type writes URL. Both forms filter on planId as
 * JLBH and areaId as DWID. The request reports success when ExecuteNonQuery returns 0, and
 * exceptions become failure results.
 */
using System;
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 巡查发现——提交签名
    /// </summary>
    [MDTRequestDescription(OpType = "40300016")]
    public class SignRequest : MDTRequest
    {
        #region 自定义参数配置
        private readonly string OP_METHOD = "40300016";

        /// <summary>
        /// Request payload; must be JSON object text with type, planId, areaId and either SIGN or
        /// url.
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
                // The comparison is on text, so a JSON number 1 also matches because its ToString
                // is "1"; a missing type key throws and fails the request.
                string awqm = mJsonOutParam["type"].ToString();
                if (awqm == "1")
                {
                    // A missing SIGN key gives null, which SqlLiteral.Text turns into an empty
                    // string, so SIGN is set to ''.
                    strSQL = "update XCFW_PL_ITEM set SIGN ='" + SqlLiteral.Text(mJsonOutParam["SIGN"]) + "'";
                    strSQL = strSQL + " where JLBH =" + SqlLiteral.Number(mJsonOutParam["planId"]) + " and DWID=" + SqlLiteral.Number(mJsonOutParam["areaId"]);
                }
                else
                {
                    // Any type other than "1", such as "2" or "", lands here; a missing url key
                    // likewise stores ''.
                    strSQL = "update XCFW_PL_ITEM set URL ='" + SqlLiteral.Text(mJsonOutParam["url"]) + "'";
                    strSQL = strSQL + " where JLBH =" + SqlLiteral.Number(mJsonOutParam["planId"]) + " and DWID=" + SqlLiteral.Number(mJsonOutParam["areaId"]);
                }
                // The same call is made for either branch; only its return value is checked.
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
