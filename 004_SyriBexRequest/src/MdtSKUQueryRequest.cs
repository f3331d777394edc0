/*
 * Builds one product summary for a SPU query. Execute forwards data to the platform product-array
 * query and copies header fields from the first spuList entry. From every entry it then derives
 * two lists: distinct spu properties with their distinct values, and one on-sale state per
 * channel. The distinct spuCode/deptCode pairs are rewritten into data as a stock-list request,
 * and its stock values are summed into kcsl. On success Data is a results object; on a failed
 * first query or any exception, Data is the last platform response held in rel.
 */
using System;
using SyriBex;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bravalia.Platform.Utils;
using BFLogFactory;

namespace SyriBex.Request
{
    [MDTRequestDescription(OpType = "BFPLAT.MDT.SKU.QUERY")]
    public class MdtSKUQueryRequest : MDTRequest
    {
        /// <summary>
        /// token and m_AuthId are passed unchanged to both BFPLATService calls.
        /// </summary>
        public string token;
        public string format;
        public string timestamp;
        public string version;
        public string m_AuthId;
        
        /// <summary>
        /// Holds the caller's JSON on entry, but Execute overwrites it with the stock-list request
        /// once the first query returns data, so the caller's input is gone after that point.
        /// </summary>
        public object data;        
        readonly string OP_METHOD = "BFPLAT.MDT.SKU.QUERY";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {            
            bool flag = false;
            string errMsg = string.Empty;
            results result = new results();            
            BravaliaInterfaceResult rel = null;
            try
            {
                MDTCommonFun common = new MDTCommonFun();
                string strResult = string.Empty;
                string spGoodsCode = string.Empty;
                int TimeOut = 30000;
              
                rel = common.BFPLATService(data.ToString(), token, "BFPLAT.B2COUT.SRCH.PRODUCTARRAY.QUERY", TimeOut, m_AuthId, "");
                // An empty JSON array text means nothing was found; that case, like a non-zero
                // SubRetCode, leaves flag false and ends in the failure result.
                if (rel.SubRetCode == 0 && ((object)rel.Data).ToString() != "[]")
                {
                    JObject Data = JObject.Parse(((object)rel.Data).ToString());
                    // Data must be an object with a spuList array; if spuList is missing, the
                    // ToString call throws and the catch turns it into a failure.
                    JArray spuList = JArray.Parse(((object)Data["spuList"]).ToString());
                    // Only the first entry supplies the header fields; later entries contribute
                    // only properties, channels and stock keys.
                    if (spuList.Count > 0)
                    {
                        result.spuName = spuList[0]["spuName"];
                        result.spuCode = spuList[0]["spuCode"];
                        result.sphh = spuList[0]["sphh"];
                        result.categoryCode = spuList[0]["categoryCode"];
                        result.categoryName = spuList[0]["categoryName"];
                        result.brandId = spuList[0]["brandId"];
                        result.brandName = spuList[0]["brandName"];
                        result.spuType = spuList[0]["spuType"];
                        result.barcode = spuList[0]["barcode"];
                        result.weight = spuList[0]["weight"];
                        result.price = spuList[0]["price"];
                    }

                    // The same spuList parsed again; every entry, not just the first, feeds the
                    // loops below.
                    JArray Array = (JArray)JsonConvert.DeserializeObject(((object)Data["spuList"]).ToString());

                    data = "";
                    ArrayList list = new ArrayList();
                    ArrayList retCodeList = new ArrayList();
                    ArrayList prolist = new ArrayList();
                    List<string> prolist1 = new List<string>();
                    JArray prolist2 = new JArray();
                    List<prop> proparList = new List<prop>();
                    List<string> propvalueList = new List<string>();
                    ArrayList skuPropArr;
                    ArrayList skuPropValuesArr;
                    for (int i = 0; i < Array.Count; i++)
                    {
                        // Records a spuCode,deptCode key for each entry, duplicates included; they
                        // are made distinct later, when the stock request is built.
                        list.Add(Array[i]["spuCode"] + "," + Array[i]["deptCode"]);
                        // spuProps is kept only when present and non-empty, and each kept value
                        // must itself parse as a JSON array of items carrying pid, pname and
                        // pvalue.
                        if (Array[i]["spuProps"] != null)
                        {
                            if (((object)Array[i]["spuProps"]).ToString() != "")
                                prolist.Add(Array[i]["spuProps"]);
                        }
                    }
                    foreach (var prop in prolist)
                    {
                        JToken pro = JArray.Parse(prop.ToString());
                        foreach (JToken item in pro)
                        {
                            prolist2.Add(item);
                        }
                    }

                    // Each property item is reduced to a pid/pname JSON string so that Distinct
                    // can compare them as plain strings.
                    foreach (var pro in prolist2)
                    {
                        string prostr = "{\"pid\":\"" + pro["pid"] + "\",\"pname\":\"" + pro["pname"] + "\"}";
                        prolist1.Add(prostr);
                    }

                    // Example: items (p1,Color,Red), (p1,Color,Blue) and (p2,Size,M) give two
                    // distinct pairs, p1/Color and p2/Size. A pid seen with two different pnames
                    // yields two prop objects that share the same values.
                    prolist1 = prolist1.Distinct().ToList();
                    foreach (var pro in prolist1)
                    {
                        prop prostr = new prop();
                        JObject prostr2 = JObject.Parse(pro);
                        prostr.pid = ((object)prostr2["pid"]).ToString();
                        prostr.pname = ((object)prostr2["pname"]).ToString();
                        proparList.Add(prostr);
                    }
                    // For each prop, scans every flattened item with the same pid and keeps the
                    // first item per pvalue; in the example, p1 gets the Red and Blue items in
                    // first-seen order.
                    foreach (prop item in proparList)
                    {
                        item.skuPropValues = new ArrayList();
                        propvalueList = new List<string>();
                        foreach (JToken item2 in prolist2)
                        {                         
                            if (((object)item2["pid"]).ToString() == item.pid)
                            {                                
                                if (!propvalueList.Contains(((object)item2["pvalue"]).ToString()))
                                {
                                    item.skuPropValues.Add(item2);
                                }
                                propvalueList.Add(((object)item2["pvalue"]).ToString());
                            }
                        }
                    }
                    skuPropArr = new ArrayList();
                    foreach (prop item in proparList)
                    {
                        skuPropArr.Add(item);
                    }                    
                    result.skuProps = skuPropArr;

                    skuPropValuesArr = new ArrayList();

                    List<string> prostrs = new List<string>();
                    List<string> channelCodelist = new List<string>();
                    List<string> channelCodelist2 = new List<string>();
                    List<string> channelCodelist3 = new List<string>();
                    // Each entry gives a channelCode/isOnSale string, and channelCodelist collects
                    // the quoted channelCode fragment once per channel for substring matching.
                    for (int i = 0; i < Array.Count; i++)
                    {
                        string prostr = "{\"channelCode\":\"" + Array[i]["channelCode"] + "\",\"isOnSale\":\"" + Array[i]["isOnSale"] + "\"}";
                        string prostr2 = "\"channelCode\":\"" + Array[i]["channelCode"] + "\"";
                        if (!channelCodelist.Contains(prostr2))
                        {
                            channelCodelist.Add(prostr2);
                        }
                        prostrs.Add(prostr);
                    }
                    // Identical channel states collapse here, so each string is one channel with
                    // one isOnSale value.
                    prostrs = prostrs.Distinct().ToList();
                    foreach (var prostr1 in prostrs)
                    {
                        // Keeps one state per channel, with on-sale ("1") winning whatever the
                        // order. Trace for channel A with states 0 then 1: A0 is added; A1 sees A0
                        // and adds A1; both now exist, so A0 goes to channelCodelist3 and is
                        // removed below, leaving A1. With 1 then 0, A1 is added and A0 is skipped
                        // because A1 is already there. The fragment ends with the closing quote,
                        // so code A does not match code AB.
                        foreach (var channelCode in channelCodelist)
                        {
                            //上架的优先
                            if (prostr1.Contains(channelCode) && channelCodelist2.Contains("{" + channelCode + ",\"isOnSale\":\"0\"}"))
                            {
                                channelCodelist2.Remove(prostr1);
                                channelCodelist2.Add("{" + channelCode + ",\"isOnSale\":\"1\"}");
                            }
                            else if (prostr1.Contains(channelCode) && !channelCodelist2.Contains("{" + channelCode + ",\"isOnSale\":\"1\"}"))
                            {
                                channelCodelist2.Add(prostr1);
                            }
                            if (channelCodelist2.Contains("{" + channelCode + ",\"isOnSale\":\"0\"}") && channelCodelist2.Contains("{" + channelCode + ",\"isOnSale\":\"1\"}"))
                            {
                                channelCodelist3.Add("{" + channelCode + ",\"isOnSale\":\"0\"}");
                            }
                        }
                    }
                    // Distinct comes first so that each Remove below, which deletes a single
                    // occurrence, clears the off-sale state completely.
                    channelCodelist2 = channelCodelist2.Distinct().ToList();
                    channelCodelist3 = channelCodelist3.Distinct().ToList();
                    foreach (var prostr1 in channelCodelist3)
                    {
                        channelCodelist2.Remove(prostr1);
                    }
               

                    // Each surviving state becomes a channelCode/isOnSale object in qdList, with
                    // both values as strings.
                    foreach (var prostr in channelCodelist2)
                    {
                        JObject proobj = JObject.Parse(prostr);
                        skuPropValuesArr.Add(proobj);
                    }
                    result.qdList = skuPropValuesArr;

                    // Removes duplicate spuCode,deptCode keys, keeping first-seen order.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (!retCodeList.Contains(list[i]))
                        {
                            retCodeList.Add(list[i]);
                        }
                    }
                    // Example: keys S1,D1 and S1,D2 give
                    // {"spItem":[{"goodscode":"S1","deptcode":"D1"},{"goodscode":"S1","deptcode":"D2"}]}
                    // once the trailing comma is cut off below.
                    for (int i = 0; i < retCodeList.Count; i++)
                    {
                        string[] RetCode = retCodeList[i].ToString().Split(",");
                        data += "{\"goodscode\":\"" + RetCode[0] + "\",\"deptcode\":\"" + RetCode[1] + "\"},";
                    }
                    // With no keys, the stock call is skipped and kcsl stays null.
                    if (retCodeList.Count > 0)
                    {
                        data = "{\"spItem\":[" + data.ToString().Substring(0, data.ToString().Length - 1) + "]}";
                        rel = common.BFPLATService(data.ToString(), token, "BFPLAT.B2CERP.MUTIAPI.STOCK.LIST", TimeOut, m_AuthId, "");
                        // The stock values of all returned rows are summed; a row with no stock
                        // counts as 0, and an empty or failed reply sets kcsl to 0.
                        if (rel.SubRetCode == 0 && ((object)rel.Data).ToString() != "[]")
                        {
                            if (((object)rel.Data).ToString() != "[]")
                            {
                                JArray ja = JArray.Parse(((object)rel.Data).ToString());
                                decimal stock = 0;
                                foreach (JToken jitem in ja)
                                {
                                    stock += Convert.ToDecimal(jitem["stock"]);
                                }
                                result.kcsl = stock;
                            }
                            else
                                result.kcsl = 0;
                        }
                        else
                        {
                            result.kcsl = 0;
                        }
                    }                   
                    // Reached only when the first query returned data; a failed stock call still
                    // counts as success, with kcsl 0.
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                errMsg = ex.Message;
                flag = false;
            }

            // On failure, Data is rel, which may be the first query response, the stock response,
            // or null if the first call threw.
            if (!flag)
            {
                log.Error(OP_METHOD + "失败---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OTHER_EXCEPTION, RetMsg = "扩展测试--调用失败", Data = rel };
            }
            else
            {
                log.Debug(OP_METHOD + "成功---");
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.OK, RetMsg = "扩展测试--调用成功", Data = result };
            }
        }

        /// <summary>
        /// Success payload: the scalar fields hold JTokens copied from the first spuList entry,
        /// kcsl holds the summed stock or 0, skuProps holds the prop list and qdList the
        /// per-channel states.
        /// </summary>
        class results
        {
            public object spuName { get; set; }
            public object skuName { get; set; }
            public object spuCode { get; set; }
            public object barcode { get; set; }            
            public object sphh { get; set; }
            public object categoryCode { get; set; }
            public object categoryName { get; set; }
            public object brandId { get; set; }
            public object brandName { get; set; }
            public object deliveryType { get; set; }
            public object weight { get; set; }
            public object price { get; set; }
            public object curPrice { get; set; }
            public object kcsl { get; set; }
            public object spuType { get; set; }                       
            public ArrayList skuProps { get; set; }
            public ArrayList qdList { get; set; }
            public object imageList { get; set; } 
        }
        /// <summary>
        /// One distinct pid/pname pair with its items, one per distinct pvalue.
        /// </summary>
        class prop
        {
            public string pid { get; set; }
            public string pname { get; set; }
            public ArrayList skuPropValues { get; set; }
        }
    }
}
