/*
 * Builds the inspection detail for one plan unit. A join from XCFW_PL_ITEM through the unit,
 * unit-type and department tables yields one PlanItem per department of the unit's type. For each
 * one it runs two more queries: the department's check items from XCFW_DEPT_ITEM go into
 * areaDatas, and the unit's pictures, joined to XCFW_PATROL_FZBM for the department name, go into
 * picDatas. The resulting list is returned as Data, and any exception is caught and returned as
 * EXCEPTION.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "40300020")]
    public class XCFW_WT_ITEMRequest : MDTRequest
    {
        public object data;

        private readonly string OP_METHOD = "40300020";

        public override string GetApiName()
        {
            return OP_METHOD;
        }


        private class results
        {
            public object JLBH { get; set; }
            public object DWID { get; set; }
            public object DEPTID { get; set; }
            public object DEPTNAME { get; set; }
        }

        /// <summary>
        /// areaDatas and picDatas are public fields that stay null when their query returns no
        /// rows, so callers may receive null instead of an empty list.
        /// </summary>
        private class PlanItem
        {
            public int JLBH { get; set; }
            public int DWID { get; set; }
            public int DEPTID { get; set; }
            public string DEPTNAME { get; set; }
           

            public List<AreaData> areaDatas;

            public List<XCFW_DEPT_ITEM_PIC> picDatas;
        }

        private class AreaData
        {
            public int DEPTID { get; set; }
            public int DEPTID_ITEM_ID { get; set; }
            public string DEPTID_ITEM_NAME { get; set; }
            public string DEPTNAME { get; set; }
            public int DWID { get; set; }
            public int JLBH { get; set; }
            public int STATUS { get; set; }
        }

        /// <summary>
        /// One picture row. ZRBMMC is filled from the MC column of the joined XCFW_PATROL_FZBM row,
        /// not from XCFW_DEPT_ITEM_PIC.
        /// </summary>
        private class XCFW_DEPT_ITEM_PIC
        {
            public int PLANID { get; set; }
            public int DWID { get; set; }
            public string PIC { get; set; }
            public string BZ { get; set; }
            public string ZRR { get; set; }
            public string ZRBM { get; set; }
            public string ZRBMMC { get; set; }
        }



        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sqlStr = string.Empty;

                List<PlanItem> PlanItemList = new List<PlanItem>();

              

                JObject obj_partol = JObject.Parse(data.ToString());

                string SQL = "";

                string dbs = "";
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");

                MDTCommonFun mDTCommonFun = new MDTCommonFun();


                // Links are A.DWID to B.AREAID_ITEM, B.LX to C.LXID, and C.LXID to D.LXID, so a
                // unit whose type has 3 departments yields 3 rows. JLBH, MDID and DWID come from
                // the payload through Convert.ToInt64.
                SQL = "SELECT A.JLBH,A.DWID,D.DEPTID,D.DEPTNAME ";
                SQL += " FROM XCFW_PL_ITEM A,XCFW_XCDW B,XCFW_XCDW_DWTYPE C,XCFW_DP D ";
                SQL += " WHERE A.DWID=B.AREAID_ITEM AND B.LX=C.LXID AND C.LXID=D.LXID ";
                SQL += " AND A.JLBH=" + Convert.ToInt64(obj_partol["JLBH"]) + " AND A.MDID=" + Convert.ToInt64(obj_partol["MDID"]) + " AND A.DWID=" + Convert.ToInt64(obj_partol["DWID"]);


                DataTable table = MDTCommonFun.Table(dbs, SQL, OP_METHOD);

                if (table != null && table.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in table.Rows)
                    {
                        PlanItem p = new PlanItem();
                        // Convert.ToInt32 throws on NULL or on values outside the int range, which
                        // ends the whole call with EXCEPTION.
                        p.JLBH = Convert.ToInt32(dataRow["JLBH"]);
                        p.DWID = Convert.ToInt32(dataRow["DWID"]);
                        p.DEPTID = Convert.ToInt32(dataRow["DEPTID"]);
                        p.DEPTNAME = dataRow["DEPTNAME"].ToString();


                        // PLANID is aliased to JLBH so the reader below can use the same column
                        // name as PlanItem.
                        SQL = " SELECT A.PLANID AS JLBH,A.DWID,A.DEPTID,A.DEPTNAME,A.DEPTID_ITEM_ID,A.DEPTID_ITEM_NAME,A.STATUS ";
                        SQL += " FROM XCFW_DEPT_ITEM A ";
                        SQL += " WHERE A.PLANID=" + Convert.ToInt64(obj_partol["JLBH"]) + " AND A.DWID=" + Convert.ToInt64(obj_partol["DWID"]) + " AND A.DEPTID=" + p.DEPTID;

                        DataTable table1 = MDTCommonFun.Table(dbs, SQL,OP_METHOD);
                        if (table1 != null && table1.Rows.Count > 0)
                        {
                            p.areaDatas = new List<AreaData>();
                            for (int k = 0; k < table1.Rows.Count; k++)
                            {
                                AreaData areaData = new AreaData();
                                areaData.JLBH = Convert.ToInt32(table1.Rows[k]["JLBH"]);
                                areaData.DWID = p.DWID;
                                areaData.DEPTID = p.DEPTID;
                                areaData.DEPTNAME = p.DEPTNAME;
                                areaData.DEPTID_ITEM_ID = Convert.ToInt32( table1.Rows[k]["DEPTID_ITEM_ID"]);
                                areaData.DEPTID_ITEM_NAME =Convert.ToString(table1.Rows[k]["DEPTID_ITEM_NAME"]);
                                // A NULL STATUS makes Convert.ToInt32 throw, so one bad item row
                                // fails the whole request.
                                areaData.STATUS = Convert.ToInt32(table1.Rows[k]["STATUS"]);
                                p.areaDatas.Add(areaData);
                            }
                        }


                        // This query filters by plan, unit and MDID, not by department, so every
                        // PlanItem in the loop receives the same picture rows. The inner join
                        // drops pictures whose ZRBM has no matching BMDM.
                        SQL = "SELECT  A.*,B.MC ";
                        SQL += " FROM XCFW_DEPT_ITEM_PIC A,XCFW_PATROL_FZBM B ";
                        SQL += " WHERE  A.ZRBM=B.BMDM AND A.PLANID=" + Convert.ToInt64(obj_partol["JLBH"]) + " AND A.DWID=" + Convert.ToInt64(obj_partol["DWID"]) + " AND B.MDID="+ Convert.ToInt64(obj_partol["MDID"]) +" ";

                        DataTable table2 = MDTCommonFun.Table(dbs, SQL,OP_METHOD);
                        if (table2 != null && table2.Rows.Count > 0)
                        {
                            p.picDatas = new List<XCFW_DEPT_ITEM_PIC>();
                            for (int k = 0; k < table2.Rows.Count; k++)
                            {
                                XCFW_DEPT_ITEM_PIC picData = new XCFW_DEPT_ITEM_PIC();
                                picData.PLANID = p.JLBH;
                                picData.DWID = p.DWID;

                                // A NULL column reads back as DBNull, whose ToString is an empty
                                // string, so text fields become "" rather than null.
                                picData.PIC = table2.Rows[k]["PIC"].ToString();
                                picData.BZ = table2.Rows[k]["BZ"].ToString();
                                picData.ZRR = table2.Rows[k]["ZRR"].ToString();
                                picData.ZRBM = table2.Rows[k]["ZRBM"].ToString();
                                picData.ZRBMMC = table2.Rows[k]["MC"].ToString();


                                p.picDatas.Add(picData);
                            }
                        }


                        PlanItemList.Add(p);
                    }
                }



                log.Debug(OP_METHOD + "成功---");

                // With no matching rows, an empty list is still returned with SUCCESS.
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.SUCCESS,
                    RetMsg = "调用成功",
                    Data = PlanItemList,
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.EXCEPTION, RetMsg = "调用失败" };
            }
        }







    }
}
