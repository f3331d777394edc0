/*
 * Builds the department and staff lists used to choose meeting attendees. Given a department code
 * in BMDM, it returns the staff of that exact department, the staff of that department together
 * with every department whose code starts with it, and the departments one level below it. Without
 * BMDM, the two staff lists are not narrowed by department code, and the department list holds
 * two-character departments that have staff. Each listed department also carries its head count
 * and its staff, loaded by one more query per department. All queries go through
 * MDTCommonFun.Table on the dbs connection, and any exception yields OPERATION_FAILED.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.RYXX.QUERY")]
    public class MeetinRyxxQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MEETING.RYXX.QUERY";
        public object data;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string sql = string.Empty;

                //查询返回
                results result = new results();
                // The three top lists are created up front, so they come back empty rather than
                // null when nothing matches.
                result.ryxxList = new List<Ryxx>();
                result.ryxxSubList = new List<Ryxx>();
                result.bmList = new List<Bm>();

                // data must hold a JSON object; BMDM is the only filter read from it.
                JObject jobjdata = JObject.Parse(this.data.ToString());
                string sql2 = "";
                //部门自选人员
                string ryfcsql = "";
                //部门选择项人员
                string ryxzsql = "";
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                //----部门选择自己的人员信息-----
                //部门人员
                ryfcsql = "select M.DEPTID,M.BMDM,M.DEPT_NAME,X.RYDM,X.PERSON_NAME";
                ryfcsql += " from BM M,RYXX X";
                ryfcsql += " where M.DEPTID=X.DEPTID and exists(select 1 from BM B,BM B1 where B.BMDM like M.BMDM||'%' and B.BMDM like trim(B1.BMDM)||'%')";
                if (jobjdata.Property("BMDM") != null && jobjdata["BMDM"].ToString() != "")
                {
                    // Exact match: only people whose own department code equals BMDM.
                    ryfcsql += " and M.BMDM='" + SqlText.Str(jobjdata["BMDM"]) + "'";
                }
                // Sorting by code groups the staff by department.
                ryfcsql += " order by BMDM";
                DataTable dt2c = MDTCommonFun.Table(dbs, ryfcsql, OP_METHOD);
                if (dt2c != null && dt2c.Rows.Count > 0)
                {
                    foreach (DataRow dr2c in dt2c.Rows)
                    {
                        Ryxx bm2c = new Ryxx();
                        bm2c.RYDM = dr2c["RYDM"];
                        bm2c.PERSON_NAME = dr2c["PERSON_NAME"];
                        result.ryxxList.Add(bm2c);
                    }
                }
                //部门的下辖人员
                ryxzsql = "select M.DEPTID,M.BMDM,M.DEPT_NAME,X.RYDM,X.PERSON_NAME";
                ryxzsql += " from BM M,RYXX X";
                ryxzsql += " where M.DEPTID=X.DEPTID and exists(select 1 from BM B,BM B1 where B.BMDM like M.BMDM||'%' and B.BMDM like trim(B1.BMDM)||'%')";
                if (jobjdata.Property("BMDM") != null && jobjdata["BMDM"].ToString() != "")                {
                    // Prefix match: BMDM "01" also picks up staff of "0101" and "010203", so this
                    // list spans every level below the department.
                    ryxzsql += " and M.BMDM like '" + SqlText.Str(jobjdata["BMDM"]) + "%'";

                }
                ryxzsql += " order by BMDM";
                DataTable dt2x = MDTCommonFun.Table(dbs, ryxzsql, OP_METHOD);
                if (dt2x != null && dt2x.Rows.Count > 0)
                {
                    foreach (DataRow dr2x in dt2x.Rows)
                    {
                        Ryxx bm2x = new Ryxx();
                        bm2x.RYDM = dr2x["RYDM"];
                        bm2x.PERSON_NAME = dr2x["PERSON_NAME"];
                        result.ryxxSubList.Add(bm2x);
                    }
                }

                //----部门选择项-----
                sql = "select M.DEPTID,M.BMDM,M.DEPT_NAME,M.MJBZ,";
                // RYSL counts staff in the department and in every department whose code starts
                // with its code, so for "01" it counts "01", "0101" and so on.
                sql += "(select count(1) from RYXX R,BM B where R.DEPTID=B.DEPTID and B.BMDM LIKE M.BMDM||'%') RYSL";
                sql += " from BM M";
                sql += " where exists(select 1 from BM B,BM B1 where B.BMDM like M.BMDM||'%' and B.BMDM like trim(B1.BMDM)||'%')";
                if (jobjdata.Property("BMDM") != null && jobjdata["BMDM"].ToString() != "")
                {
                    // Children are the codes that start with BMDM and are exactly two characters
                    // longer; for example, BMDM "01" gives "0101" and "0102", but not "01" itself
                    // or "010101".
                    sql += " and M.BMDM LIKE '"+ SqlText.Str(jobjdata["BMDM"]) + "%' and length(M.BMDM)="+(jobjdata["BMDM"].ToString().Length+2);
                }
                //没有传入值，未圆点，两位部门
                else
                {
                    //市局级，市局单位
                    sql += " and length(M.BMDM)=2 and exists(select 1 from RYXX R,BM B where R.DEPTID = B.DEPTID and M.BMDM = SUBSTR(B.BMDM,1,2))";
                }
                sql += " order by BMDM";
                // One row per listed department, and each row triggers its own staff query below.
                DataTable dt2 = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        Bm bm = new Bm();
                        //部门编码
                        bm.DEPTID = dr2["DEPTID"];
                        //部门代码
                        bm.BMDM = dr2["BMDM"];
                        //部门名称
                        bm.DEPT_NAME = dr2["DEPT_NAME"];
                        //面积标志
                        bm.MJBZ = dr2["MJBZ"];
                        //部门人员数
                        bm.RYSL = dr2["RYSL"];

                        //部门人员
                        sql2= "select M.DEPTID,M.BMDM,M.DEPT_NAME,X.RYDM,X.PERSON_NAME";
                        sql2+= " from BM M,RYXX X";
                        sql2 += " where M.DEPTID=X.DEPTID and exists(select 1 from BM B,BM B1 where B.BMDM like M.BMDM||'%' and B.BMDM like trim(B1.BMDM)||'%')";
                        // An empty department code skips the prefix filter for that department's
                        // staff query.
                        if (bm.BMDM != null && bm.BMDM.ToString() != "")
                        {
                            // Prefix match, so the list holds the staff of this department and of
                            // every department beneath it.
                            sql2 += " and M.BMDM like '" + bm.BMDM + "%'";
                        }

                        sql2 += " order by BMDM";
                        DataTable dt3 = MDTCommonFun.Table(dbs, sql2, OP_METHOD);
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            // bmRyxxList stays null for a department whose query returns no rows.
                            bm.bmRyxxList = new List<Ryxx>();
                            foreach (DataRow dr3 in dt3.Rows)
                            {
                                Ryxx filter = new Ryxx();
                                filter.RYDM = dr3["RYDM"];
                                filter.PERSON_NAME = dr3["PERSON_NAME"];
                                bm.bmRyxxList.Add(filter);
                            }
                        }
                        result.bmList.Add(bm);
                    }
                }
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OK,
                    RetMsg = "调用成功",
                    Data = result,
                };
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult
                {
                    RetCode = BravaliaStatusCode.OPERATION_FAILED,
                    RetMsg = "调用失败" + ex.Message
                };
            }
        }
        private class results
        {
            //参加会议的人员要求（部门选择选择自己的人员信息）
            public List<Ryxx> ryxxList;
            //参加会议的人员要求（部门选择选择项的下辖人员）
            public List<Ryxx> ryxxSubList;
            //参加会议的人员要求（部门选择选择项）
            public List<Bm> bmList;
        }
        private class Ryxx
        {
            public object RYDM { get; set; }
            public object PERSON_NAME { get; set; }
        }
        /// <summary>
        /// One department entry; MJBZ and RYSL pass through the raw column values, and bmRyxxList
        /// is filled by that department's own query.
        /// </summary>
        private class Bm
        {
            public object DEPTID { get; set; }
            public object BMDM { get; set; }
            public object DEPT_NAME { get; set; }
            public object MJBZ { get; set; }
            public object RYSL { get; set; }
            public List<Ryxx> bmRyxxList;
        }
    }
}
