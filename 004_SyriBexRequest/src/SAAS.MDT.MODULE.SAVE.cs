/*
 * Saves a FREEBILL_MODULE row as an update-or-insert keyed by ID, sending the BXML text as an
 * Oracle CLOB parameter rather than inside the SQL string. The ID is taken from the request or
 * computed as MAX(ID+1). The PL/SQL block then runs on a connection opened here with ODP.NET
 * rather than through MDTCommonFun, and the ID is returned as Data.
 */
using System;
using Bravalia.Platform.Utils;
using BFLogFactory;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MODULE.SAVE")]
    public class SAASMODULESAVERequest : MDTRequest
    {
        public object data;
        private readonly string OP_METHOD = "SAAS.MDT.MODULE.SAVE";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string sqlWhere = string.Empty;
            try
            {
                JObject json = JObject.Parse(data.ToString());
                string strSql = "";
                string _id = "";
                string constr = ConfigHelper.GetAppSetting("MDTWebApiConfig", "db");
                MDTCommonFun mdtcf = new MDTCommonFun();
                // A present, non-empty ID is validated by MDTSqlValue.Number; unlike the FREEBILL
                // save, an ID of "0" is kept and used as the key.
                if (json.Property("ID") != null && json["ID"].ToString() != "")
                {
                    _id = MDTSqlValue.Number(json["ID"]);
                }
                else
                {
                    // MAX over an empty table gives NULL, which is read as empty text and replaced
                    // by 1; otherwise the result is the highest ID plus one, so 7 becomes 8.
                    strSql = " SELECT MAX(ID+1) FROM FREEBILL_MODULE ";
                    var dt = MDTCommonFun.Table(constr, strSql, OP_METHOD);
                    _id = dt.Rows[0][0].ToString();
                    if (_id == "")
                    {
                        _id = "1";
                    }
                }

                // The same :BXML placeholder appears in both the UPDATE and the INSERT branch; the
                // INSERT runs only when SQL%NOTFOUND shows that the UPDATE matched no row.
                strSql = @" begin UPDATE FREEBILL_MODULE SET MC='" + MDTSqlValue.Text(json["MC"]) + "',BXML=:BXML,MSGID=" + MDTSqlValue.Number(json["MSGID"]) + ",MSGMC='" + MDTSqlValue.Text(json["MSGMC"]) + "' WHERE ID=" + _id + ";if SQL%NOTFOUND then INSERT INTO FREEBILL_MODULE (ID,MC,BXML,MSGID,MSGMC) VALUES (" + _id + ",'" + MDTSqlValue.Text(json["MC"]) + "',:BXML," + MDTSqlValue.Number(json["MSGID"]) + ",'" + MDTSqlValue.Text(json["MSGMC"]) + "');end if;end;";
                using (OracleConnection conn = new OracleConnection(constr))
                {
                    using (OracleCommand cmd = conn.CreateCommand())
                    {
                        conn.Open();
                        // BindByName makes ODP.NET bind parameters by name instead of by position,
                        // matching BXML to its :BXML placeholders.
                        cmd.BindByName = true;
                        cmd.CommandText = strSql;
                        OracleParameter orap_bxml = new OracleParameter("BXML", OracleDbType.Clob);
                        orap_bxml.Value = json["BXML"];
                        cmd.Parameters.Add(orap_bxml);
                        // The affected-row count is not checked, so success here means only that
                        // no exception was thrown; the using blocks dispose the command and
                        // connection either way.
                        cmd.ExecuteNonQuery();
                    }
                }
                log.Debug(OP_METHOD + "执行成功");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Success,
                    RetMsg = "调用成功",
                    Data = _id
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.Failed,
                    RetMsg = "调用失败"
                };
            }
        }
    }


}
