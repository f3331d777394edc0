/*
 * Removes one picture entry from a product record. It reads SPXX.URL for the given spuCode, which
 * holds a JSON array of {type, inx, url} items, drops the entries whose inx equals the request's
 * inx, and writes the re-serialised array back. Both statements are built as raw SQL text and run
 * through MDTCommonFun.Table and ExecuteNonQuery on a connection string chosen the same way as in
 * the query handlers.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using System.Data;
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// 商品图片删除
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCT.DELETE")]
    public class SAASPRODUCTDeleteRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCT.DELETE";
        /// <summary>
        /// Mirrors one element of the JSON array stored in SPXX.URL.
        /// </summary>
        private class sp
        {
            public dynamic type;
            public dynamic inx;
            public dynamic url;
        }
        public object data;

        public override String GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            var Data = string.Empty;
            //将调用数据转换为json格式，方便后边方法进一步解析
            try
            {
                JObject jsondata = JObject.Parse(data.ToString());
                string sqlstr = "";
                string db_addr = "";
                if (ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbtype") == "0")
                    db_addr = MDTCommonFun.DesDecrypt(jsondata["DB_ADDR"].ToString(), jsondata["SHDM"].ToString());
                else
                    db_addr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mDTCommonFun = new MDTCommonFun();
                // Doubling single quotes keeps the code inside the quoted SQL literal, so O'1
                // becomes O''1.
                string spuCode = jsondata["spuCode"].ToString().Replace("'", "''");
                sqlstr = " SELECT URL FROM SPXX WHERE SPCODE='" + spuCode + "'";
                DataTable dt = MDTCommonFun.Table(db_addr, sqlstr, OP_METHOD);
                // Only the first column of the first row is read, and an unknown spuCode leaves no
                // row, so Rows[0] throws and the catch returns ServerError.
                List<sp> spList = mDTCommonFun.DeserializeJsonToObject<List<sp>>(dt.Rows[0][0].ToString());
                for (int i = 0; i < spList.Count; i++)
                {
                    // The comparison is done on strings, so a numeric 3 in the stored JSON matches
                    // "3" in the request.
                    if (spList[i].inx.ToString() == jsondata["inx"].ToString())
                        spList.Remove(spList[i]);
                }

                // Line breaks are stripped and quotes are doubled before the JSON is embedded in
                // the UPDATE literal.
                sqlstr = " UPDATE SPXX SET URL='" + mDTCommonFun.ObjectToJSON(spList).Replace("\n", "").Replace("\r", "").Replace("'", "''") + "' WHERE SPCODE='" + spuCode + "'";
                var result = MDTCommonFun.ExecuteNonQuery(db_addr, sqlstr, OP_METHOD);
                // Success is reported only when ExecuteNonQuery returns 0, and any other count
                // yields ServerError.
                if (result == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功" };
                }

                else
                {
                    log.Debug(OP_METHOD + "执行失败");
                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ServerError, RetMsg = "调用失败" };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ServerError, RetMsg = "调用失败" };
            
            }



        }


    }
}
