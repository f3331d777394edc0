/*
 * Answers the meeting query: it reads filters and paging from the JSON in data, lists meetings
 * from XCFW_MEETING, then for each meeting loads its dated sessions from XCFW_MEETINGITEM, and for
 * each session its invitees and closing notes. Each level is a separate query through
 * MDTCommonFun.Table on the connection string read from the dbs setting. One page of meetings
 * therefore costs one query, plus one per meeting, plus two per session. Rows are copied into the
 * nested Meeting, MeetingItem, MeetingPerson and MeetingEnd objects and returned as Data, and any
 * exception becomes an OPERATION_FAILED result carrying its message.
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
    [MDTRequestDescription(OpType = "SAAS.MDT.MEETING.QUERY")]
    public class MeetinQueryRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.MEETING.QUERY";
        /// <summary>
        /// Raw request payload; Execute parses its string form as a JSON object, so a payload that
        /// is not an object makes JObject.Parse throw and the request fail.
        /// </summary>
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
                List<Meeting> result = new List<Meeting>();

                JObject jobjdata = JObject.Parse(this.data.ToString());
                int pageSize = 0;
                int pageNo = 0;
                // A missing or empty pageSize or pageNo stays 0, which turns paging off below; a
                // non-numeric value makes Convert.ToInt32 throw.
                if (jobjdata.Property("pageSize") != null && jobjdata["pageSize"].ToString() != "")
                {
                    pageSize = Convert.ToInt32(jobjdata["pageSize"]);
                }
                if (jobjdata.Property("pageNo") != null && jobjdata["pageNo"].ToString() != "")
                {
                    pageNo = Convert.ToInt32(jobjdata["pageNo"]);
                }
                string sql2 = "";
                string dbs = "";
                //取配置库链接
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdtCommonFun = new MDTCommonFun();

                //----会议-----
                sql = "select * FROM (select rownum YM, Z.* FROM (";
                // The query is wrapped twice: the innermost level sorts, the middle level numbers
                // the sorted rows with ROWNUM as YM, and the outer level filters on YM, because at
                // a single level Oracle assigns ROWNUM before ORDER BY is applied.
                sql += "SELECT JLBH,NAME,MEETLX,CONTENT,ADDRESS,TO_CHAR(KSRQ,'YYYY-MM-DD') KSRQ,TO_CHAR(JSRQ,'YYYY-MM-DD') JSRQ,DJR,DJRMC,DJSJ,";
                // MEETLX values other than 0, 1 or 2 get a null MEETLXMC.
                sql += "DECODE(MEETLX,0,'每日晨会',1,'每周例会',2,'临时会议') MEETLXMC";
                sql += " FROM XCFW_MEETING A";
                sql += " WHERE 1=1";
                if ((jobjdata.Property("JLBH") != null) && (jobjdata["JLBH"].ToString() != ""))
                {
                    sql += " AND A.JLBH=" + SqlText.Num(jobjdata["JLBH"]);
                }
                // HYLX picks the visibility rule: 0 keeps meetings registered by RYID, 1 keeps
                // meetings where the person whose PERSON_ID is RYID is among the invitees, and any
                // other value adds no filter. HYLX must be present, since a missing key gives a
                // null token whose ToString throws and the request fails.
                if (jobjdata["HYLX"].ToString() == "0")
                {
                    //组织部账号，会议主持人
                    sql += " AND A.DJR=" + SqlText.Num(jobjdata["RYID"]);
                }
                else if (jobjdata["HYLX"].ToString() == "1")
                {
                    //普通账号，参会人
                    sql += " AND EXISTS(SELECT 1 FROM XCFW_MEETING_PERSON M,RYXX R WHERE M.JLBH=A.JLBH AND M.RYDM=R.RYDM AND R.PERSON_ID=" + SqlText.Num(jobjdata["RYID"]) + ")";
                }
                // Descending JLBH puts the highest record numbers first, and the page numbering
                // follows this order.
                sql += " ORDER BY A.JLBH DESC";
                // Paging needs both values; with either one 0, every matching meeting comes back.
                if (pageSize != 0 && pageNo != 0)
                {
                    // For example, pageSize 10 and pageNo 3 give YM between 21 and 30.
                    sql += ") Z) WHERE YM BETWEEN " + (pageSize * (pageNo - 1) + 1) + " AND " + (pageSize * pageNo);
                }
                else
                {
                    sql += ") Z)";
                }
                // A null or empty table leaves result empty and still returns OK.
                DataTable dt2 = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        // Values are kept as raw objects, so a database null arrives as
                        // DBNull.Value rather than null.
                        Meeting meeting = new Meeting();
                        //会议经理编号
                        meeting.JLBH = dr2["JLBH"];
                        //会议标题
                        meeting.NAME = dr2["NAME"];
                        //会议类型
                        meeting.MEETLX = dr2["MEETLX"];
                        //会议内容
                        meeting.CONTENT = dr2["CONTENT"];
                        //会议地址
                        meeting.ADDRESS = dr2["ADDRESS"];
                        //开始日期
                        meeting.KSRQ = dr2["KSRQ"];
                        //结束日期
                        meeting.JSRQ = dr2["JSRQ"];
                        //登记人
                        meeting.DJR = dr2["DJR"];
                        //登记人姓名
                        meeting.DJRMC = dr2["DJRMC"];
                        //登记时间
                        meeting.DJSJ = dr2["DJSJ"];
                        //会议类型名称
                        meeting.MEETLXMC = dr2["MEETLXMC"];

                        //---会议日期-----
                        sql = " SELECT JLBH,TO_CHAR(MEETRQ,'YYYY-MM-DD') MEETRQ,MEETSJ_BEGIN,MEETSJ_END,CONTENT,";
                        // STATUS 1 is the value the meeting-end request writes; values other than
                        // 0 or 1 give a null STATUSMC.
                        sql += "STATUS,DECODE(STATUS,0,'会议未开始',1,'会议已结束') STATUSMC,";
                        // The sign-in rate is sign-ins over invitees for that day, rounded to four
                        // places and shown as a percent, e.g. 3 of 8 gives 0.375 and "37.5%". With
                        // no invitees it is "0%".
                        sql += "NVL(ROUND((SELECT COUNT(1) FROM XCFW_MEETING_ENDITEM E WHERE E.JLBH=A.JLBH AND E.MEETRQ=A.MEETRQ)/NULLIF((SELECT COUNT(1) FROM XCFW_MEETING_PERSON P WHERE P.JLBH=A.JLBH AND P.MEETRQ=A.MEETRQ),0),4),0)*100||'%' SIGNBL";
                        sql += " FROM XCFW_MEETINGITEM A";

                        sql += " WHERE 1=1";
                        // The record number read back from the meeting row is appended as it is,
                        // tying the sessions to their meeting.
                        sql += " AND A.JLBH=" + meeting.JLBH;
                        // An optional MEETRQ narrows each meeting to its sessions on that date;
                        // without it, every session is returned.
                        if ((jobjdata.Property("MEETRQ") != null) && (jobjdata["MEETRQ"].ToString() != ""))
                        {
                            sql += " AND A.MEETRQ=to_date('" + SqlText.Str(jobjdata["MEETRQ"]) + "','yyyy-mm-dd hh24:mi:ss')";
                        }
                        DataTable dt3 = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                        if (dt3 != null && dt3.Rows.Count > 0)
                        {
                            // The list is created only when sessions exist, so a meeting without
                            // sessions keeps a null MeetingItem.
                            meeting.MeetingItem = new List<MeetingItem>();
                            for (int j = 0; j < dt3.Rows.Count; j++)
                            {
                                MeetingItem itemList = new MeetingItem();
                                //会议经理编号
                                itemList.JLBH = meeting.JLBH;
                                //会议日期
                                itemList.MEETRQ = dt3.Rows[j]["MEETRQ"];
                                //签到开始
                                itemList.MEETSJ_BEGIN = dt3.Rows[j]["MEETSJ_BEGIN"];
                                //签到结束
                                itemList.MEETSJ_END = dt3.Rows[j]["MEETSJ_END"];
                                //会议内容
                                itemList.CONTENT = dt3.Rows[j]["CONTENT"];
                                //签到比例
                                itemList.SIGNBL = dt3.Rows[j]["SIGNBL"];
                                //会议状态
                                itemList.STATUS = dt3.Rows[j]["STATUS"];
                                //会议状态名称
                                itemList.STATUSMC = dt3.Rows[j]["STATUSMC"];

                                //-----参会人------
                                sql = " SELECT A.JLBH,TO_CHAR(MEETRQ,'YYYY-MM-DD') MEETRQ,A.RYDM,R.PERSON_NAME,B.BMDM,B.DEPT_NAME";
                                // Invitees are joined to RYXX for the name and to BM through
                                // DEPTID for the department, so an invitee without matching person
                                // and department rows is left out.
                                sql += " FROM XCFW_MEETING_PERSON A,RYXX R,BM B";
                                sql += " WHERE A.RYDM=R.RYDM AND R.DEPTID=B.DEPTID";
                                //预处理
                                sql += " AND A.JLBH=" + meeting.JLBH;
                                // MEETRQ here is the YYYY-MM-DD text that TO_CHAR produced in the
                                // session query, so invitees and notes are matched to that
                                // session's day.
                                sql += " AND A.MEETRQ=to_date('" + itemList.MEETRQ + "','yyyy-mm-dd hh24:mi:ss')";
                                DataTable dt4 = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                                //会议内容
                                sql = "select A.JLBH,A.MEETRQ,A.CONTENT";
                                // Closing notes are the rows the meeting-end request saves for the
                                // same meeting and day.
                                sql += " from XCFW_MEETING_END A";
                                sql += " where 1=1";
                                //预处理
                                sql += " AND A.JLBH=" + meeting.JLBH;
                                sql += " AND A.MEETRQ=to_date('" + itemList.MEETRQ + "','yyyy-mm-dd hh24:mi:ss')";
                                DataTable dt5 = MDTCommonFun.Table(dbs, sql, OP_METHOD);
                                // Both lists stay null when their query returns no rows.
                                if (dt4 != null && dt4.Rows.Count > 0)
                                {
                                    itemList.MeetingPerson = new List<MeetingPerson>();
                                    for (int k = 0; k < dt4.Rows.Count; k++)
                                    {
                                        MeetingPerson person = new MeetingPerson();
                                        //会议经理编号
                                        person.JLBH = meeting.JLBH;
                                        //人员代码
                                        person.RYDM = dt4.Rows[k]["RYDM"];
                                        //会议日期
                                        person.MEETRQ = dt4.Rows[k]["MEETRQ"];
                                        //人员名称
                                        person.PERSON_NAME = dt4.Rows[k]["PERSON_NAME"];
                                        //部门代码
                                        person.BMDM = dt4.Rows[k]["BMDM"];
                                        //部门名称
                                        person.DEPT_NAME = dt4.Rows[k]["DEPT_NAME"];
                                        itemList.MeetingPerson.Add(person);
                                    }
                                }
                                if (dt5 != null && dt5.Rows.Count > 0)
                                {
                                    itemList.MeetingEnd = new List<MeetingEnd>();
                                    for (int k = 0; k < dt5.Rows.Count; k++)
                                    {
                                        MeetingEnd meetingEnd = new MeetingEnd();
                                        meetingEnd.JLBH = meeting.JLBH;
                                        meetingEnd.CONTENT = dt5.Rows[k]["CONTENT"];
                                        // Unlike the session and invitee dates, this MEETRQ is
                                        // selected without TO_CHAR, so it carries the raw date
                                        // column value rather than YYYY-MM-DD text.
                                        meetingEnd.MEETRQ = dt5.Rows[k]["MEETRQ"];
                                        itemList.MeetingEnd.Add(meetingEnd);
                                    }
                                }
                                meeting.MeetingItem.Add(itemList);
                            }
                        }
                        result.Add(meeting);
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
        /// <summary>
        /// Shape of one meeting in the reply; each property holds the raw column value of the same
        /// name, and MeetingItem is a public field that stays null when the meeting has no
        /// sessions.
        /// </summary>
        private class Meeting
        {
            public object JLBH { get; set; }
            public object NAME { get; set; }
            public object MEETLX { get; set; }
            public object CONTENT { get; set; }
            public object ADDRESS { get; set; }
            public object KSRQ { get; set; }
            public object JSRQ { get; set; }
            public object DJR { get; set; }
            public object DJRMC { get; set; }
            public object DJSJ { get; set; }
            public object MEETLXMC { get; set; }
            public List<MeetingItem> MeetingItem;
        }
        /// <summary>
        /// One session day of a meeting, with its invitees and closing notes as fields that are
        /// filled only when those queries return rows.
        /// </summary>
        private class MeetingItem
        {
            public object JLBH { get; set; }
            public object MEETRQ { get; set; }
            public object MEETSJ_BEGIN { get; set; }
            public object MEETSJ_END { get; set; }
            public object CONTENT { get; set; }
            public object SIGNBL { get; set; }
            public object STATUS { get; set; }
            public object STATUSMC { get; set; }
            public List<MeetingPerson> MeetingPerson;
            public List<MeetingEnd> MeetingEnd;
        }
        /// <summary>
        /// One invitee of a session; JLBH is copied from the parent meeting rather than read from
        /// the invitee row.
        /// </summary>
        private class MeetingPerson
        {
            public object JLBH { get; set; }
            public object RYDM { get; set; }
            public object PERSON_NAME { get; set; }
            public object BMDM { get; set; }
            public object DEPT_NAME { get; set; }
            public object MEETRQ { get; set; }
        }
        private class MeetingEnd
        {
            public object JLBH { get; set; }
            public object MEETRQ { get; set; }
            public object CONTENT { get; set; }
        }
    }
}
