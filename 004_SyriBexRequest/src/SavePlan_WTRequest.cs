/*
 * Closes one plan for one MDID in a single Oracle PL/SQL block. It sets ZT to 2 on the plan row,
 * then sets STATUS to 1 if any of the plan's XCFW_PL_ITEM rows still has status 0 or 1, or to 3 if
 * none does. A result of 0 from ExecuteNonQuery is reported as success.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "40300023")]
    public class SavePlan_WTRequest : MDTRequest
    {
        public object data;

        private readonly string OP_METHOD = "40300023";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

       

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlStr = string.Empty;

                

                JObject obj_partol = JObject.Parse(data.ToString());

                string SQL = "";

                string dbs = "";
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();

                // Both ids go through Convert.ToInt64, so a missing key becomes 0 and a
                // non-numeric value throws into the catch block.
                long planId = Convert.ToInt64(obj_partol["PLANID"]);
                long mdid = Convert.ToInt64(obj_partol["MDID"]);

                SQL = " update XCFW_PL set ZT=2 where JLBH =" + planId + " AND MDID=" + mdid + ";";

                // This condition and the NOT EXISTS one below are complementary, so each matching
                // plan row gets exactly one of STATUS 1 or 3. Example: items with statuses 3 and 1
                // give STATUS 1; items all at status 3 give STATUS 3.
                SQL += " UPDATE XCFW_PL A SET STATUS=1 WHERE EXISTS(SELECT 1 FROM XCFW_PL_ITEM I WHERE A.JLBH=I.JLBH AND I.STATUS IN (0,1)) AND JLBH =" + planId + " AND MDID=" + mdid + ";";

                SQL += " UPDATE XCFW_PL A SET STATUS=3 WHERE NOT EXISTS(SELECT 1 FROM XCFW_PL_ITEM I WHERE A.JLBH=I.JLBH AND I.STATUS IN (0,1)) AND JLBH =" + planId + " AND MDID=" + mdid + ";";

                // Wrapping the three semicolon-terminated statements in begin … end lets them be
                // sent as one block in a single call.
                SQL = " begin " + SQL + " end;";



                int i = MDTCommonFun.ExecuteNonQuery(dbs, SQL, OP_METHOD);



                if (i == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult()
                    {
                        RetCode = BravaliaStatusCode.SUCCESS,
                        RetMsg = "调用成功",
                    };
                }
                else
                {
                    log.Debug(OP_METHOD + "执行失败");

                    return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
                }





            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
            }
        }
    }
}
