/*
 * Saves an outdoor login. Execute picks a connection string, then runs one anonymous PL/SQL block
 * that updates the password for the given phone and inserts a new row when no row matched. A count
 * of 0 returned by MDTCommonFun.ExecuteNonQuery is reported as OK, and any other count as ERROR.
 */
using System;
using SyriBex;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "MDT.BFVIS.OUTDOOR.LOGIN")]
    public class SAASOUTDOORLOGINSAVERequest : MDTRequest
    {
        public object data;
        readonly string OP_METHOD = "MDT.BFVIS.OUTDOOR.LOGIN";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string strResult = string.Empty;
            try
            {                
                JObject task = JObject.Parse(data.ToString());
                string strSql = "";

                string txtConnString = "";
                // With dbtype 0 the connection string comes from the request, DB_ADDR decrypted
                // with SHDM as the key; otherwise the configured db setting is used.
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    txtConnString = MDTCommonFun.DesDecrypt((task["DB_ADDR"]).ToString(), (task["SHDM"]).ToString());
                else
                    txtConnString = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");

                MDTCommonFun common = new MDTCommonFun();               

                // A missing field becomes an empty string; single quotes are doubled so that the
                // values sit inside the SQL string literals.
                string phone = Convert.ToString(task["sPhone"]).Replace("'", "''");
                string psw = Convert.ToString(task["sPsw"]).Replace("'", "''");
                // SQL%NOTFOUND is true when the UPDATE changed no rows, so a new phone gets an
                // INSERT and a known phone only a password change.
                strSql = " begin " +
               " UPDATE OUTDOOR_LOGIN SET sPsw='" + psw + "' WHERE Phone='" + phone + "';" +
               "if SQL%NOTFOUND then " +
               "INSERT INTO OUTDOOR_LOGIN (Phone,sPsw) VALUES " +
               "('" + phone + "','" + psw + "');end if;end;";

                int count = MDTCommonFun.ExecuteNonQuery(txtConnString, strSql, OP_METHOD);
                if (count == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "调用成功" };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ERROR, RetMsg = "调用失败" };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ERROR, RetMsg = "调用失败" };
            }            
        }       
    }
}
