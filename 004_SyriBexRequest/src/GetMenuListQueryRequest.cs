/*
 * Answers the menu request for a logged-in user by chaining platform calls and building one
 * Response object from their answers. The request's data JSON goes unchanged to the login check,
 * which supplies the person fields, the store list and the department list. When m_AuthId is not
 * empty, each department is mapped through a per-auth-id dictionary kept in Cache. The sysType
 * value from data then selects the menu list, each menu is kept or dropped by its privilege check,
 * and a non-empty pos narrows the list by prefix.
 */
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
    [MDTRequestDescription(OpType = "BFPLAT.MDT.GETMENULIST.SHOW")]
    public class GetMenuListQueryRequest : MDTRequest
    {
        /// <summary>
        /// Execute reads token, m_AuthId and data. data must render through ToString as a JSON
        /// object with a pos property; otherwise parsing or the pos filter throws, and the request
        /// ends with an exception result.
        /// </summary>
        public String token = null;
        public String format = null;
        public String timestamp = null;
        public String version = null;
        public String m_AuthId = null;
        public Object data = null;
        private readonly string OP_METHOD = "BFPLAT.MDT.GETMENULIST.SHOW";

        /// <summary>
        /// Shape of the success Data: deptInfoList holds either the mapped department list or the
        /// raw login value, and deptInfoList1 holds the raw department array exactly as the login
        /// check returned it.
        /// </summary>
        class Response
        {
            public string RYDM { get; set; }
            public string Person_ID { get; set; }
            public string Person_name { get; set; }
            public Object menuList { get; set; }
            public Object deptInfoList { get; set; }
            public Object storeInfoList{ get; set; }
            public Object deptInfoList1 { get; set; }
        }
        /// <summary>
        /// One mapped department. Only deptId, deptCode and deptName are filled, from the three
        /// comma-separated parts of the dictionary value.
        /// </summary>
        class deptInfoList
        {
            public Object deptId { get; set; }
            public Object deptCode { get; set; }
            public Object deptName { get; set; }
            public Object isLeafNode { get; set; }
            public Object childNodeList { get; set; }
        }
        class deptInfoList1
        {
            public Object deptId { get; set; }
            public Object deptCode { get; set; }
            public Object deptName { get; set; }
            public Object isLeafNode { get; set; }
            public Object childNodeList { get; set; }
        }
        class storeInfoList
        {
            public Object storeNo { get; set; }
            public Object storeName { get; set; }
            public Object fdlxdm { get; set; }
            public Object srvid_hs { get; set; }
            public Object wlzxbh { get; set; }
        }
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Three platform calls run in order: login check, menu list, then one privilege check per
        /// menu that carries a msgId. On failure the last failing platform result is returned as
        /// is; an exception returns an error result with its message.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            bool isExecSucc = false;
            string errMsg = string.Empty;
            MDTCommonFun mctCommonFun = new MDTCommonFun();
            BravaliaInterfaceResult result0 = null;
            BravaliaInterfaceResult result1 = null;
            BravaliaInterfaceResult result2 = null;
            BravaliaInterfaceResult result3 = null;
            // Filled step by step, and returned as Data only when the login and menu calls both
            // succeed.
            Response responJson = new Response();
            JArray menuLists = new JArray();
            try
            {

                int serviceTimeOut = 30000;
                // Parsed only to read sysType and pos. Data that is not a JSON object throws here,
                // before any platform call.
                JObject obj = JObject.Parse(data.ToString());
                string OP_METH = "BFPLAT.BFLIB.USERINFO.CHECKLOGIN";
                result0 = mctCommonFun.BFPLATService(data.ToString(), token, OP_METH, serviceTimeOut, m_AuthId, "");
                // Any other SubRetCode returns the login result itself, so the caller sees the
                // platform's own code and message.
                if (result0.SubRetCode == 0)
                {
                    isExecSucc = true;
                    JObject answerObj = JObject.Parse(result0.Data.ToString());
                    // Each of these properties must exist in the login answer. A missing one gives
                    // a null token, whose ToString throws and fails the whole request.
                    responJson.Person_ID = answerObj["Person_ID"].ToString();
                    responJson.RYDM = answerObj["RYDM"].ToString();
                    responJson.Person_name = answerObj["Person_name"].ToString();
                    // A null m_AuthId also takes this branch, because only the empty string is
                    // excluded.
                    if (m_AuthId != "")
                    {
                        // storedept is reused. This first parse only requires storeInfoList to be
                        // an array, and the variable is then replaced by the department array.
                        JArray storedept = JArray.Parse(answerObj["storeInfoList"].ToString());
                        BravaliaInterfaceResult storeresult1 = null;
                        responJson.storeInfoList = answerObj["storeInfoList"];
                        storedept = JArray.Parse(answerObj["deptInfoList"].ToString());
                        List<deptInfoList> deptInfoLista = new List<deptInfoList>();
                        if (storedept.Count > 0)
                        {
                            // Later requests with the same auth id read the dictionary stored
                            // under m_AuthId + "*deptInfoList" instead of calling GetDEPT. A
                            // deptId missing from it makes the indexer throw KeyNotFoundException,
                            // and the request ends with an exception result.
                            if (Cache.GetCacheValue(m_AuthId + "*deptInfoList") != null)
                            {
                                for (int i = 0; i < storedept.Count; i++)
                                {
                                    deptInfoList deptInfoList1 = new deptInfoList();
                                    Dictionary<string, string> DeptList = (Dictionary<string, string>)Cache.GetCacheValue(m_AuthId + "*deptInfoList");
                                    // Example: the value "E01,C01,Sales" for deptId 12 yields
                                    // deptId E01, deptCode C01 and deptName Sales.
                                    deptInfoList1.deptId = DeptList[storedept[i]["deptId"].ToString()].Split(",")[0];
                                    deptInfoList1.deptCode = DeptList[storedept[i]["deptId"].ToString()].Split(",")[1];
                                    deptInfoList1.deptName = DeptList[storedept[i]["deptId"].ToString()].Split(",")[2];
                                    deptInfoLista.Add(deptInfoList1);
                                }
                                responJson.deptInfoList = deptInfoLista;
                                responJson.deptInfoList1 = storedept;
                            }
                            else
                            {
                                // The result's Data must be an object whose list array holds
                                // deptId, erpDeptId, erpDeptCode and name for each department.
                                storeresult1 = mctCommonFun.GetDEPT(m_AuthId, token,"");
                                JObject storelist = JObject.Parse(storeresult1.Data.ToString());
                                JArray stlist = JArray.Parse(storelist["list"].ToString());
                                Dictionary<string, string> jDept = new Dictionary<string, string>();
                                foreach (var item in stlist)
                                {
                                    // A repeated deptId overwrites the earlier entry, so the last
                                    // one in the list wins.
                                    jDept[item["deptId"].ToString()] = item["erpDeptId"].ToString() + "," + item["erpDeptCode"].ToString() + "," + item["name"].ToString();
                                }
                                // Stored before the mapping loop below, so the dictionary is
                                // cached even if that loop later throws.
                                Cache.SetCacheValue(m_AuthId + "*deptInfoList", jDept);
                                for (int i = 0; i < storedept.Count; i++)
                                {
                                    deptInfoList deptInfoList1 = new deptInfoList();
                                    deptInfoList1.deptId = jDept[storedept[i]["deptId"].ToString()].Split(",")[0];
                                    deptInfoList1.deptCode = jDept[storedept[i]["deptId"].ToString()].Split(",")[1];
                                    deptInfoList1.deptName = jDept[storedept[i]["deptId"].ToString()].Split(",")[2];
                                    deptInfoLista.Add(deptInfoList1);
                                }
                                responJson.deptInfoList = deptInfoLista;
                                responJson.deptInfoList1 = storedept;
                            }
                        }
                        else
                        {
                            // With no departments, the raw login value is passed through and
                            // deptInfoList1 stays null.
                            responJson.deptInfoList = answerObj["deptInfoList"];
                        }
                    }
                    else
                    {
                        responJson.deptInfoList = answerObj["deptInfoList"];
                        responJson.storeInfoList = answerObj["storeInfoList"];
                        JArray storedept = new JArray();
                        // A missing deptInfoList makes ToString throw. An empty-string value
                        // leaves deptInfoList1 as an empty array.
                        if (responJson.deptInfoList.ToString().Length > 0)
                        {
                            storedept = JArray.Parse(answerObj["deptInfoList"].ToString());
                        }

                        responJson.deptInfoList1 = storedept;
                    }
                    OP_METH = "BFPLAT.BFLIB.NAV.MENULIST.GET";
                    string param = "";
                    // The sysType token is inserted as text, so a missing sysType sends an empty
                    // string value.
                    param = "{\"sysType\": \"" + obj["sysType"] + "\"}"; ;
                    result1 = mctCommonFun.BFPLATService(param.ToString(), token, OP_METH, serviceTimeOut, m_AuthId, "");
                    if (result1.SubRetCode == 0)
                    {
                        isExecSucc = true;
                        JArray answerJAry = JArray.Parse(result1.Data.ToString());
                        foreach (var item in answerJAry)
                        {
                            OP_METH = "BFPLAT.BFLIB.PRIVILEGE.MENU.CHECK";

                            // Menus without a msgId are kept without a check. A missing msgId
                            // property throws.
                            if (item["msgId"].ToString() != "")
                            {
                                param = "{\"msgId\": \"" + item["msgId"] + "\"}"; ;
                                result2 = mctCommonFun.BFPLATService(param.ToString(), token, OP_METH, serviceTimeOut, m_AuthId, "");
                                if (result2.SubRetCode == 0)
                                {
                                    JObject answerObj2 = JObject.Parse(result2.Data.ToString());
                                    // A missing isAuthorise converts to false, so that menu is
                                    // dropped.
                                    if (Convert.ToBoolean(answerObj2["isAuthorise"]))
                                    {
                                        menuLists.Add(item);
                                    }
                                }
                                else
                                {
                                    // The menu is dropped and result3 is set, but isExecSucc stays
                                    // true, so the request still returns success without this
                                    // menu.
                                    result3 = result2;
                                }
                            }
                            else
                            {
                                menuLists.Add(item);
                            }

                        }
                        // Prefix filter: a request pos of "01" keeps an item with pos "0103" and
                        // drops one with "0201". An item pos shorter than two characters makes
                        // Substring throw, and a request pos longer than two characters matches
                        // nothing.
                        if (obj["pos"].ToString() != "")
                        {
                            JArray menuLists2 = new JArray();
                            foreach (var item in menuLists)
                            {
                                if (item["pos"].ToString().Substring(0, 2) == obj["pos"].ToString())
                                {
                                    menuLists2.Add(item);
                                }
                            }
                            menuLists = menuLists2;
                        }

                        responJson.menuList = menuLists;
                    }
                    else
                    {
                        // Clears the flag set after the login check, so the menu-list result is
                        // returned as is.
                        isExecSucc = false;
                        result3 = result1;
                    }
                }
                else
                {
                    result3 = result0;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                errMsg = ex.Message;
                isExecSucc = false;
                // Replaces any earlier result3, so an exception takes precedence over a recorded
                // platform failure.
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
                // Data is the Response object itself, not a JSON string.
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "扩展测试--调用成功",Data = responJson };
            }
        }
    }
}
