using System;
using System.Collections.Generic;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Bravalia.Platform.Utils;
namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.TODOLIST.GET")]
    public class MdtGetTodoListQueryRequest : MDTRequest
    {
        public String token = null;
        public String format = null;
        public String timestamp = null;
        public String version = null;
        
        public String m_AuthId = null;
        public Object data = null;
        private readonly string OP_METHOD = "BFPLAT.MDT.TODOLIST.GET";

        /// <summary>
        /// Every property receives the ToString text of the same-named field in a task row, so each
        /// field must exist in the row or the copy throws.
        /// </summary>
        class todoList
        {
            public Object NUM { get; set; }
            public Object MSGID { get; set; }
            public Object CAPTION { get; set; }
            public Object FDMC { get; set; }
            public Object URL { get; set; }
            public Object FDBH { get; set; }
            public Object WEBURL { get; set; }
            public Object JLBH { get; set; }
        }

        public override string GetApiName()
        {
            return OP_METHOD;
        }
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            bool isExecSucc = false;
            string errMsg = string.Empty;
            MDTCommonFun mctCommonFun = new MDTCommonFun();
            BravaliaInterfaceResult result1 = null;
            BravaliaInterfaceResult result2 = null;
            BravaliaInterfaceResult result3 = null;
            JArray responJson = new JArray();
            try
            {

                int serviceTimeOut = 30000;
                // Parsed but not read again. It only makes non-JSON data fail here, before the
                // task query.
                JObject obj = JObject.Parse(data.ToString());
                string OP_METH = "BFPLAT.BFLIB.TASK.QUERY";
                result1 = mctCommonFun.BFLIBService(data.ToString(), token, OP_METH, serviceTimeOut, m_AuthId, "");
                // Any other SubRetCode returns the task result as is.
                if (result1.SubRetCode == 0)
                {
                    isExecSucc = true;
                    // An empty m_AuthId turns a successful task query into a failure that returns
                    // the task result. A null m_AuthId still takes this branch.
                    if (m_AuthId != "")
                    {
                        JArray answerObj = JArray.Parse(result1.Data.ToString());
                        // With no rows, result1.Data is left as the platform returned it and
                        // becomes the success Data.
                        if (answerObj.Count > 0)
                        {
                            List<todoList> lista= new List<todoList>();
                            for (int i = 0; i < answerObj.Count; i++)
                            {
                                DateTime dt = DateTime.Now;
                                // Midnight at the start of tomorrow, computed again for every row.
                                DateTime dt1 = dt.Date.AddDays(1);
                                 todoList list = new todoList();
                                
                                list.NUM = answerObj[i]["NUM"].ToString();
                                list.MSGID = answerObj[i]["MSGID"].ToString();
                                list.CAPTION = answerObj[i]["CAPTION"].ToString();
                                list.FDMC = answerObj[i]["FDMC"].ToString();
                                list.URL = answerObj[i]["URL"].ToString();
                                list.FDBH = answerObj[i]["FDBH"].ToString();
                                list.WEBURL = answerObj[i]["WEBURL"].ToString();
                                list.JLBH = answerObj[i]["JLBH"].ToString();
                                // The three MSGID branches differ only in the CRM method called
                                // and the date field read from its answer.
                                if (answerObj[i]["MSGID"].ToString() == "40208011")
                                {
                                    string param = "{\"billNo\": \"" + answerObj[i]["JLBH"].ToString() + "\"}";
                                    // Only result2.Data is read. If it does not parse as an object
                                    // or lacks the date field, the exception ends the whole
                                    // request in the catch.
                                    result2 = mctCommonFun.CRMService(param, "BFPLAT.CRM.VIP.GETORDERINFO");
                                    JObject orders = JObject.Parse(result2.Data.ToString());
                                    DateTime receptionDate = Convert.ToDateTime(orders["receptionDate"].ToString());
                                    int compResult = System.DateTime.Compare(dt1, receptionDate);
                                    // Compare is positive when the date is earlier than dt1. For
                                    // day D with dt1 at D+1 00:00, a date of D 18:00 keeps the
                                    // task, and one of D+1 09:00 drops it.
                                    if(compResult > 0)
                                    {
                                        lista.Add(list);
                                    }
                                }
                                else if (answerObj[i]["MSGID"].ToString() == "40208023")
                                {
                                    string param = "{\"billNo\": \"" + answerObj[i]["JLBH"].ToString() + "\"}";
                                    result2 = mctCommonFun.CRMService(param, "BFPLAT.CRM.VIP.GETRECIEVEORDER");
                                    JObject orders = JObject.Parse(result2.Data.ToString());
                                    DateTime orderDate = Convert.ToDateTime(orders["orderDate"].ToString());
                                    int compResult = System.DateTime.Compare(dt1, orderDate);
                                    if (compResult > 0)
                                    {
                                        lista.Add(list);
                                    }
                                }
                                else if (answerObj[i]["MSGID"].ToString() == "40208028")
                                {
                                    string param = "{\"billNo\": \"" + answerObj[i]["JLBH"].ToString() + "\"}";
                                    result2 = mctCommonFun.CRMService(param, "BFPLAT.CRM.VIP.GETSTOREORDERINFO");
                                    JObject orders = JObject.Parse(result2.Data.ToString());
                                    DateTime appiontArrDate = Convert.ToDateTime(orders["appiontArrDate"].ToString());
                                    int compResult = System.DateTime.Compare(dt1, appiontArrDate);
                                    if (compResult > 0)
                                    {
                                        lista.Add(list);
                                    }
                                }
                                else
                                {
                                    // Tasks with any other MSGID are kept without a lookup.
                                    lista.Add(list);
                                }
                            }
                            // Overwrites the platform data in place; the success result takes its
                            // Data from here.
                            result1.Data = lista;

                        }
                        
                    }
                    else
                    {
                        isExecSucc = false;
                        result3 = result1;
                    }
                }
                else
                {
                    result3 = result1;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                errMsg = ex.Message;
                isExecSucc = false;
                // Any exception, including one from a CRM lookup, discards the rows built so far.
                result3 = new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = errMsg };
            }
            if (!isExecSucc)
            {
                log.Error(OP_METHOD + "失败---");
                return result3;
            }
            else
            {
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "扩展测试--调用成功",Data = result1.Data };
            }
        }
    }
}
