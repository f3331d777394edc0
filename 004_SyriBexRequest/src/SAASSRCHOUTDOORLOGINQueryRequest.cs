/*
 * Checks an outdoor login. Execute picks a connection string the same way as the save request,
 * then selects OUTDOOR_LOGIN rows whose Phone and sPsw both equal the given values. It returns one
 * results item per row as Data. No match still returns OK with an empty list, so the caller tells
 * a valid login by the list's count.
 */
using System;
using SyriBex;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "MDT.BFVIS.SRCH.OUTDOOR.LOGIN")]
    public class SAASSRCHOUTDOORLOGINQueryRequest : MDTRequest
    {
        public object data;
        readonly string OP_METHOD = "MDT.BFVIS.SRCH.OUTDOOR.LOGIN";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strResult = string.Empty;
                List<results> results = new List<results>();                            
                JObject task = JObject.Parse(data.ToString());

                string txtConnString = "";
                // dbtype 0 means the connection string is decrypted from the request's DB_ADDR
                // with SHDM; any other value uses the configured db setting.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    txtConnString = MDTCommonFun.DesDecrypt((task["DB_ADDR"]).ToString(), (task["SHDM"]).ToString());
                else
                    txtConnString = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                string strSql = @" SELECT Phone,sPsw FROM OUTDOOR_LOGIN WHERE 1=1 ";
                // A missing sPhone or sPsw becomes an empty string; single quotes are doubled to
                // keep each value inside its literal.
                strSql += " and Phone = '" + Convert.ToString(task["sPhone"]).Replace("'", "''") + "'";
                strSql += " and sPsw = '" + Convert.ToString(task["sPsw"]).Replace("'", "''") + "'";
                var windowData = MDTCommonFun.Table(txtConnString, strSql, OP_METHOD);
                // Only Phone is copied; sPsw in each item stays null, so the password is not
                // echoed back.
                foreach (System.Data.DataRow e in windowData.Rows)
                {
                    results result = new results();
                    result.sPhone = e["Phone"];
                    results.Add(result);
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功", Data = results };                
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ERROR, RetMsg = "调用失败" };
            }
        }

        class results
        {
            public object sPhone { get; set; }
            public object sPsw { get; set; }
        }
    }
}
