/*
 * Lists the picture paths stored in XCFW_DEPT_ITEM_PIC for one PLANID and DWID taken from the
 * payload. Each row becomes a PictureItem with an INX index, and the items are returned inside a
 * results wrapper under ITEMS.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "40300024")]
    public class PictureRequest : MDTRequest
    {
        public object data;

        private readonly string OP_METHOD = "40300024";

        public override string GetApiName()
        {
            return OP_METHOD;
        }


        private class results
        {
            public object ITEMS { get; set; }
        }

        private class PictureItem
        {
            /// <summary>
            /// URL holds the raw PIC column value. INX holds its position in the result set.
            /// </summary>
            public object URL { get; set; }
            public object INX { get; set; }
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlStr = string.Empty;

                results results = new results();
                List<PictureItem> PictureItems = new List<PictureItem>();
                JObject obj_partol = JObject.Parse(data.ToString());

                string SQL = "";

                string dbs = "";
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();


                SQL = "SELECT PIC FROM XCFW_DEPT_ITEM_PIC";
                // Both ids pass through Convert.ToInt64, so only numbers reach the SQL text. A
                // non-numeric value throws and is caught below.
                SQL += " where  PLANID="+ Convert.ToInt64(obj_partol["PLANID"]) + " AND DWID="+ Convert.ToInt64(obj_partol["DWID"]) + "";

                DataTable table = MDTCommonFun.Table(dbs, SQL, OP_METHOD);
                int inx = 0;
                // When there are no rows, ITEMS stays null, but the call still returns SUCCESS
                // with the empty wrapper.
                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in table.Rows)
                    {
                        // INX counts 0, 1, 2… in the order the query returns rows. No ORDER BY is
                        // applied.
                        PictureItem pictureItem = new PictureItem
                        {
                            URL = dataRow["PIC"],
                            INX = inx
                        };

                        inx++;

                        PictureItems.Add(pictureItem);
                    }

                    results.ITEMS = PictureItems;
                }






                log.Debug(OP_METHOD + "成功---");

                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.SUCCESS,
                    RetMsg = "调用成功",
                    Data = results,
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                // Unlike the meeting insert, the failure message here omits the exception text,
                // which is only logged.
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
            }
        }
    }
}
