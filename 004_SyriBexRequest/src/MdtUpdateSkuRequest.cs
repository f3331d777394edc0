/*
 * Handles the BFPLAT.MDT.SKUDATA.UPDATE operation. It reads a list of SKUs from the request and
 * resolves each price entry's store and department codes. It pushes the wanted on-sale states to a
 * goods service whose operation names come from per-authorization settings, then saves the SKU
 * data through one more platform call. Execute drives the whole flow and calls private helpers,
 * each of which wraps one platform operation and returns the call's result as JSON text for
 * Execute to parse. The skuInfoList field is shared state: Execute fills it, fills in missing
 * codes, may overwrite on-sale flags from the service's reply, and finally serializes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BFLogFactory;
using Bravalia.Platform.Utils;
using System.Xml.Serialization;
namespace SyriBex.Request
{
    /// <summary>
    /// Tags the class with its operation type string; GetApiName returns the same text from
    /// OP_METHOD.
    /// </summary>
    [MDTRequestDescription(OpType = "BFPLAT.MDT.SKUDATA.UPDATE")]
    public class MdtUpdateSkuRequest : MDTRequest
    {
        private LogWriter log = new LogWriter("MDT");
        //参数 json对象
        public string token;//1.0.1用户鉴权token BFPLAT.DS.token.getbytid查询获得
        /// <summary>
        /// Each helper copies this value into its envelope text, while Execute parses every reply
        /// with JObject.Parse whatever its value is.
        /// </summary>
        public string format;//1.0.2返回值类型，目前支持"JSON"和"XML"两种，默认json
        /// <summary>
        /// Each helper writes its own timestamp from DateTime.Now in this same pattern.
        /// </summary>
        public string timestamp;//1.0.3格式为"yyyy-MM-dd HH:mm:ss"，
        public string version;//1.0.4BFPLAT版本，目前为1.0
        /// <summary>
        /// Execute calls ToString on this and parses the text as a JSON object that must carry a
        /// skuInfoList array. On failure the result's Data is replaced by the error text, so this
        /// value is not echoed back.
        /// </summary>
        public object data;//1.0.5 "skuInfoList":[{
        /// <summary>
        /// JSON text that is read into a SkuONSALE only when BJ is true; the shown code reads it
        /// nowhere else.
        /// </summary>
        public string datas;

        //授权编码
        public string m_AuthId;
        //该接口名称
        private readonly string OP_METHOD = "BFPLAT.MDT.SKUDATA.UPDATE";
        /// <summary>
        /// Rebuilt from data on every Execute call and then changed in place: empty skuCode values
        /// are filled from the lookup, and isOnSale may be overwritten from the query reply before
        /// the list is serialized for the final save.
        /// </summary>
        public List<SkuInfoData> skuInfoList;
        /// <summary>
        /// Chooses the final save: true sends the SkuONSALE built from datas to
        /// BFPLAT.B2CIN.SKU.ONSALE.MODIFY, false sends the whole skuInfoList to
        /// BFPLAT.B2COUT.SKULIST.UPDATE.
        /// </summary>
        public bool BJ = false;
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// Runs the steps in a fixed order: parse SKUs, load settings, query departments, stores
        /// and shops once for all channels, resolve codes per price entry, push on-sale states,
        /// maybe query them back, then save. Any exception is caught and gives the
        /// InnerServerError/UnKnown result with the exception message as Data. An empty save reply
        /// gives the same codes with empty text as Data. Only a non-empty save reply yields
        /// OK/Sucessed, with that reply's Data token as the result's Data.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            //构造返回结果对象
            bool isSucess = false; string strMsg = string.Empty; JToken jtokenMsg = null;
            try
            {
                // One helper instance serves every step below: settings lookup, JSON conversion,
                // signing and the platform calls.
                MDTCommonFun fun = new MDTCommonFun();
                // Throws if data is null or its text is not a JSON object; the catch block then
                // turns that into the failure result.
                var recObj = JObject.Parse(data.ToString());
                this.skuInfoList = new List<SkuInfoData>();
                // Replaces the empty list made just above. If the key is missing,
                // recObj["skuInfoList"] is null and ToString throws, which also ends in the
                // failure result.
                this.skuInfoList = fun.DeserializeJsonToObject<List<SkuInfoData>>(recObj["skuInfoList"].ToString());
                string appURL = "";
                string appSecret = "";
                string appSource = "";
                // A non-empty authorization id reads the SAAS_MDT_ZT_* keys and a null or empty
                // one reads the ZT_* keys. Both branches pass m_AuthId to GetPZ, so only the key
                // names differ. A key missing from the returned dictionary throws
                // KeyNotFoundException.
                if (m_AuthId != null && m_AuthId != "")
                {
                    var listzt = fun.GetPZ(m_AuthId);
                    appURL = listzt["SAAS_MDT_ZT_URL"];
                    appSecret = listzt["SAAS_MDT_ZT_SECRET"];
                    appSource = listzt["SAAS_MDT_ZT_KEY"];
                }
                else
                {
                    var listzt = fun.GetPZ(m_AuthId);
                    appURL = listzt["ZT_URL"];
                    appSecret = listzt["ZT_SECRET"];
                    appSource = listzt["ZT_KEY"];
                }
                // An empty or whitespace source falls back to BFPLAT, so the source part of each
                // helper's URL is never blank.
                if (string.IsNullOrWhiteSpace(appSource))
                {
                    appSource = "BFPLAT";
                }
                // Starts from a default SkuONSALE so the query-reply steps below always have an
                // object to write isOnSale into; with BJ the JSON in datas replaces it.
                var onSale=new SkuONSALE();
                if(BJ) onSale= fun.DeserializeJsonToObject<SkuONSALE>(datas);
                List<string> listChannelCode = new List<string>();
                // Gathers the channelCode of every price entry across all SKUs, duplicates
                // included, so one query can cover them all.
                for (int i = 0; i < this.skuInfoList.Count; i++)
                {
                    for (int j = 0; j < this.skuInfoList[i].productExtInfoList.Count; j++)
                    {
                        listChannelCode.Add(this.skuInfoList[i].productExtInfoList[j].channelCode);
                    }
                }
                // Removes repeats so each channel is sent once: codes 1011, 1012, 1011 leave two
                // codes.
                var channelCodeStrList = listChannelCode.Distinct().ToList();
                string channelCodeStr=String.Empty;
                // Joins the codes with commas and no trailing comma: 1011 and 1012 give
                // "1011,1012". An empty list leaves the text empty.
                for (int i = 0; i < channelCodeStrList.Count; i++)
                {
                    if (i == (channelCodeStrList.Count - 1))
                    {
                        channelCodeStr += channelCodeStrList[i];
                    }
                    else
                    {
                        channelCodeStr += channelCodeStrList[i] + ",";
                    }

                }
                // A single query for all channels returns the department, store and shop lists
                // used for every SKU below. The reply is the platform result serialized back to
                // JSON text.
                var resuDown = this.GetDeptStoreShopData(fun, appURL, appSecret, appSource, token, format, channelCodeStr);
                // These log entries only record the outcome; control goes on either way, and the
                // test below decides what runs.
                if (string.IsNullOrEmpty(resuDown))
                {
                    log.Error("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.DEPTSTORESHOP.QUERY" , "错误：" + resuDown);
                }
                else
                {
                    log.Info("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.DEPTSTORESHOP.QUERY" , "正确");
                }
                // With an empty reply, code resolution and the on-sale push are both skipped, but
                // the final save still runs with the SKUs as received.
                if (!string.IsNullOrEmpty(resuDown))
                {

                    // The reply's Data member holds the three lists. A null Data makes ToString
                    // throw and ends in the failure result.
                    var objectresu = JObject.Parse(resuDown);
                    var kmOBJStr = objectresu["Data"].ToString();
                    DSS_BM_MD_SP dEPT_STORE_CHANNEL = fun.DeserializeJsonToObject<DSS_BM_MD_SP>(kmOBJStr);
                    // km_param holds storeCode, deptCode, skuCode and status for the update call.
                    // km_param_offsale holds the same items without status for the follow-up
                    // query. Items are added to both at the same points, so the two lists always
                    // have equal counts.
                    JArray km_param = new JArray();
                    JArray km_param_offsale = new JArray();
                    // 遍历每一个单品
                    for (int i = 0; i < skuInfoList.Count; i++)
                    {
                        // An SKU without a code is first looked up by skuId to get its code. An
                        // SKU that already has one uses it directly in the else branch. Both
                        // branches then resolve codes per price entry in the same way.
                        if (string.IsNullOrEmpty(skuInfoList[i].skuCode))
                        {
                            List<DSS_SPXSM> dss_spxsms = new List<DSS_SPXSM>();
                            //查找单品销售码
                            var SPXSMDataReuslt = GetSpxsmData(fun, appURL, appSecret, appSource, token, format, Convert.ToInt64(skuInfoList[i].skuId), skuInfoList[i].skuCode);
                            if (string.IsNullOrEmpty(SPXSMDataReuslt))
                            {
                                log.Error("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.SPXSMDATA.QUERY" , "错误：" + SPXSMDataReuslt);
                            }
                            else
                            {
                                // The reply's Data member must be JSON array text of rows; null
                                // Data throws at ToString just below.
                                log.Info("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.SPXSMDATA.QUERY" , "正确");
                                var spxsmObject = JObject.Parse(SPXSMDataReuslt);
                                var spxsmOBJStr = spxsmObject["Data"].ToString();
                                dss_spxsms = fun.DeserializeJsonToObject<List<DSS_SPXSM>>(spxsmOBJStr);
                                // Only the first row is used. An empty list gives a null row and
                                // so an empty spcode.
                                var dss_spxsm = dss_spxsms.FirstOrDefault();
                                string spcode = dss_spxsm == null ? "" : dss_spxsm.SPCODE;
                                // An SKU the lookup does not find keeps its empty skuCode and adds
                                // nothing to either on-sale list, but it is still part of the
                                // final save.
                                if (string.IsNullOrEmpty(spcode))
                                {
                                    log.Error("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.SPXSMDATA.QUERY" , "错误：数据库无此单品");
                                }
                                else
                                {
                                    // Writing the found code back into the shared list matters
                                    // later: query-reply items are matched to SKUs by skuCode, and
                                    // the final save sends this code.
                                    skuInfoList[i].skuCode = spcode;
                                    if (skuInfoList[i].productExtInfoList != null && skuInfoList[i].productExtInfoList.Count > 0)
                                    {
                                        for (int j = 0; j < skuInfoList[i].productExtInfoList.Count; j++)
                                        {
                                            //上下架标识
                                            string isOnSale = skuInfoList[i].productExtInfoList[j].isOnSale;
                                            //部门代码查询 deptId
                                            string BMDM = string.Empty;
                                            // deptId is compared as text with DEPTID.ToString():
                                            // deptId "12" matches DEPTID 12 but "012" does not. A
                                            // department whose DEPTID has no value prints as an
                                            // empty string.
                                            if (dEPT_STORE_CHANNEL.deptList != null && dEPT_STORE_CHANNEL.deptList.Count > 0)
                                            {
                                                var r = dEPT_STORE_CHANNEL.deptList.FirstOrDefault(it => it.DEPTID.ToString() == skuInfoList[i].productExtInfoList[j].deptId);
                                                BMDM = r == null ? "" : r.BMDM;
                                            }
                                            //门店
                                            string MDDM = string.Empty;
                                            if (dEPT_STORE_CHANNEL.storeList != null && dEPT_STORE_CHANNEL.storeList.Count > 0)
                                            {
                                                // A store row must match both the entry's storeId
                                                // and its channelCode, so the same store ID under
                                                // another channel gives no match.
                                                var r = dEPT_STORE_CHANNEL.storeList.FirstOrDefault(it => it.MDID.ToString() == skuInfoList[i].productExtInfoList[j].storeId && it.CHANNEL_CODE == skuInfoList[i].productExtInfoList[j].channelCode);
                                                // STORE_CODE wins over MDDM when it is present. A
                                                // row with STORE_CODE MD1507151018 and MDDM 001
                                                // yields MD1507151018; with STORE_CODE empty it
                                                // yields 001.
                                                if (r == null)
                                                {
                                                    MDDM = "";
                                                }
                                                else if (string.IsNullOrEmpty(r.STORE_CODE))
                                                {
                                                    MDDM = r.MDDM;
                                                }
                                                else
                                                {
                                                    MDDM = r.STORE_CODE;
                                                }
                                            }
                                            //门市
                                            string SHOPDM = string.Empty;
                                            if (dEPT_STORE_CHANNEL.shopList != null && dEPT_STORE_CHANNEL.shopList.Count > 0)
                                            {
                                                // shopId is matched as text against
                                                // SHOPID.ToString(); no row found gives an empty
                                                // SHOPDM.
                                                var r = dEPT_STORE_CHANNEL.shopList.FirstOrDefault(it => it.SHOPID.ToString() == skuInfoList[i].productExtInfoList[j].shopId);
                                                SHOPDM = r == null ? "" : r.SHOPDM;
                                            }
                                            // An entry missing either the store code or the
                                            // department code is skipped with only an info log, so
                                            // it never reaches the goods service. Other entries of
                                            // the same SKU are still processed.
                                            if (String.IsNullOrEmpty(MDDM) || string.IsNullOrEmpty(BMDM))
                                            {
                                                log.Info("无数据 不与科码上下架对接");
                                                continue;
                                            }
                                            //拼接参数
                                            //，"status":"0/1"
                                            km_param_offsale.Add(BuildKmItem(MDDM, BMDM, spcode));
                                            var kmItem = BuildKmItem(MDDM, BMDM, spcode);
                                            kmItem["status"] = isOnSale ?? "";
                                            km_param.Add(kmItem);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Same resolution as the lookup branch above, but using the SKU's own
                            // skuCode. A change to the matching rules has to be made in both
                            // branches to keep them alike.
                            if (skuInfoList[i].productExtInfoList != null && skuInfoList[i].productExtInfoList.Count > 0)
                            {
                                //遍历单品下的多个价格
                                for (int j = 0; j < skuInfoList[i].productExtInfoList.Count; j++)
                                {
                                    // The code is taken from the request and never changed on this
                                    // path.
                                    string spcode = skuInfoList[i].skuCode;
                                    //上下架标识
                                    string isOnSale = skuInfoList[i].productExtInfoList[j].isOnSale;
                                    //部门代码查询 deptId
                                    string BMDM = string.Empty;
                                    if (dEPT_STORE_CHANNEL.deptList != null && dEPT_STORE_CHANNEL.deptList.Count > 0)
                                    {
                                        // Same text comparison as above: the request's deptId
                                        // against DEPTID.ToString().
                                        var r = dEPT_STORE_CHANNEL.deptList.FirstOrDefault(it => it.DEPTID.ToString() == skuInfoList[i].productExtInfoList[j].deptId);
                                        BMDM = r == null ? "" : r.BMDM;
                                    }
                                    //门店
                                    string MDDM = string.Empty;
                                    if (dEPT_STORE_CHANNEL.storeList != null && dEPT_STORE_CHANNEL.storeList.Count > 0)
                                    {
                                        // Store match needs both storeId and channelCode;
                                        // STORE_CODE is then preferred over MDDM.
                                        var r = dEPT_STORE_CHANNEL.storeList.FirstOrDefault(it => it.MDID.ToString() == skuInfoList[i].productExtInfoList[j].storeId && it.CHANNEL_CODE == skuInfoList[i].productExtInfoList[j].channelCode);
                                        if (r == null)
                                        {
                                            MDDM = "";
                                        }
                                        else if (string.IsNullOrEmpty(r.STORE_CODE))
                                        {
                                            MDDM = r.MDDM;
                                        }
                                        else
                                        {
                                            MDDM = r.STORE_CODE;
                                        }
                                    }
                                    //门市
                                    string SHOPDM = string.Empty;
                                    if (dEPT_STORE_CHANNEL.shopList != null && dEPT_STORE_CHANNEL.shopList.Count > 0)
                                    {
                                        var r = dEPT_STORE_CHANNEL.shopList.FirstOrDefault(it => it.SHOPID.ToString() == skuInfoList[i].productExtInfoList[j].shopId);
                                        SHOPDM = r == null ? "" : r.SHOPDM;
                                    }
                                    
                                    // Same skip as above: without both codes, no item is built for
                                    // this entry.
                                    if (String.IsNullOrEmpty(MDDM) || string.IsNullOrEmpty(BMDM))
                                    {
                                        log.Info("无数据 不与科码上下架对接");
                                        continue;
                                    }
                                    //拼接参数
                                    //，"status":"0/1"
                                    km_param_offsale.Add(BuildKmItem(MDDM, BMDM, spcode));
                                    var kmItem = BuildKmItem(MDDM, BMDM, spcode);
                                    kmItem["status"] = isOnSale ?? "";
                                    km_param.Add(kmItem);
                                }
                            }
                        }
                    }
                    // The push runs only when at least one entry resolved both codes. Since the
                    // two lists grow together, testing both is the same as testing one.
                    if ((km_param.Count > 0) && km_param_offsale.Count > 0)
                    {
                        //显示更新YESNO 更新 查询 
                        var paramsss = new JObject { ["list"] = km_param }.ToString(Formatting.None);
                        var querystring= new JObject { ["list"] = km_param_offsale }.ToString(Formatting.None);
                        //科码更新上下架状态
                        var xin = new Dictionary<string, string>();
                        // Settings are read again, this time for the two operation names. These
                        // keys are read whatever m_AuthId is, and a missing key throws
                        // KeyNotFoundException, ending in the failure result.
                        xin = fun.GetPZ(m_AuthId);
                        // An empty update operation name turns off the whole push, including any
                        // follow-up query.
                        if (xin["SAAS_MDT_ZT_ONSALE_UPDATE"] != "")
                        {
                            // The operation name comes from settings, so UpdateKmGoodsOnSaleData
                            // sends to whatever operation is configured there.
                            var updateResu = UpdateKmGoodsOnSaleData(fun, appURL, appSecret, appSource, token, format, paramsss, xin["SAAS_MDT_ZT_ONSALE_UPDATE"]);
                            log.Info("UpdateKmGoodsOnSaleData---" + updateResu);
                            //布尔验证  科码要求  更新过后要 查询确认数据
                            if (string.IsNullOrEmpty(updateResu))
                            {
                                //更新上下架为空  查询操作  遍历 contition（取更新对应json对象） 重新赋值
                                log.Info( "科码更新上下架返回值为空 更新失败");
                                // With an empty update reply, the configured query, if any,
                                // reports the current status per item, and that status is copied
                                // back into the SKUs before the save. An empty query operation
                                // name leaves the SKUs as requested.
                                if (xin["SAAS_MDT_ZT_ONSALE_QUERY"] != "")
                                {
                                    var resuKmGoodsOnSale = GetKmGoodsOnSaleData(fun, appURL, appSecret, appSource, token, format, querystring, xin["SAAS_MDT_ZT_ONSALE_QUERY"]);
                                    log.Info("GetKmGoodsOnSaleData---" + resuKmGoodsOnSale);
                                    // The query reply is read through its Data member, as further
                                    // down; a missing or empty Data leaves the requested status.
                                    JToken kmData = JObject.Parse(resuKmGoodsOnSale)["Data"];
                                    // A Data member whose text is not a JSON array makes
                                    // JArray.Parse throw, which fails the whole request.
                                    var kmobjStr = kmData == null || string.IsNullOrEmpty(kmData.ToString()) ? null : JArray.Parse(kmData.ToString());
                                    if (kmobjStr == null)
                                    {
                                        log.Info( "科码查询失败，不做任何操作");
                                        
                                    }
                                    else
                                    {
                                        // Each reply item needs skuCode and status members, and a
                                        // missing one makes ToString throw. Items whose status is
                                        // -1 are only logged and skipped.
                                        for (int i = 0; i < kmobjStr.Count; i++)
                                        {
                                            //需要修改的值
                                            var skuCode = kmobjStr[i]["skuCode"].ToString();
                                            //上架状态0正常；1下架
                                            var jStatus = kmobjStr[i]["status"].ToString();
                                            //执行操作
                                            if (jStatus == "-1")
                                            {
                                                log.Info("-1 参数错误");
                                                continue;
                                            }
                                            // Every SKU with that code gets the status on all of
                                            // its price entries, not only the entry for the store
                                            // that was reported: three entries and status 1 all
                                            // become 1. A non-matching SKU only writes a log line.
                                            for (int j = 0; j < skuInfoList.Count; j++)
                                            {
                                                if (skuInfoList[j].skuCode == skuCode)
                                                {
                                                    if (skuInfoList[j].productExtInfoList != null && skuInfoList[j].productExtInfoList.Count > 0)
                                                    {
                                                        skuInfoList[j].productExtInfoList.ForEach(ext => ext.isOnSale = jStatus);
                                                    }
                                                    // Convert.ToInt32 needs numeric text: "0" and "1"
                                                    // convert, other text throws. Each match overwrites
                                                    // the same onSale, so the last matching reply item
                                                    // wins.
                                                    onSale.isOnSale = Convert.ToInt32(jStatus);
                                                }
                                                else
                                                {
                                                    log.Info("没有找到这个商品");
                                                    continue;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //取更新上下架结果验证
                                var objobjStr = JObject.Parse(updateResu);
                                string UpCode = string.Empty;
                                // A reply without Data, or with empty Data, counts as code -1,
                                // which forces the query below. Otherwise Data is parsed as an
                                // object and its code member read.
                                if (objobjStr["Data"] == null || string.IsNullOrEmpty(objobjStr["Data"].ToString()))
                                {
                                    UpCode = "-1";

                                }
                                else
                                {
                                    // Data must be JSON object text that has a code member; a
                                    // missing code makes ToString throw.
                                    objobjStr = JObject.Parse(objobjStr["Data"].ToString());
                                    UpCode = objobjStr["code"].ToString();

                                }
                                // Only code 200 means the update is taken as done. Any other code,
                                // including the -1 set for a missing Data, goes on to the query.
                                if (UpCode == "200")
                                {
                                    //更新（不做任何操作）
                                    log.Info("不需要执行查询");
                                }
                                else
                                {
                                    // Same query-and-copy steps as in the empty-reply branch; an
                                    // empty query operation name leaves the SKUs as requested.
                                    if (xin["SAAS_MDT_ZT_ONSALE_QUERY"] != "")
                                    {
                                        //查询货物上下加架
                                        var resuKmGoodsOnSale = GetKmGoodsOnSaleData(fun, appURL, appSecret, appSource, token, format, querystring, xin["SAAS_MDT_ZT_ONSALE_QUERY"]);
                                        log.Info("GetKmGoodsOnSaleData---" + resuKmGoodsOnSale);
                                        // The query reply is parsed as a JSON object; its Data
                                        // member is examined below.
                                        var kmobjStr = JObject.Parse(resuKmGoodsOnSale);
                                        JArray jKmObStrData = new JArray();
                                        // Missing or empty Data leaves jKmObStrData null, so no
                                        // status is changed.
                                        if (kmobjStr["Data"] == null || string.IsNullOrEmpty(kmobjStr["Data"].ToString()))
                                        {
                                            jKmObStrData = null;
                                        }
                                        else
                                        {
                                            jKmObStrData = JArray.Parse(kmobjStr["Data"].ToString());
                                        }
                                        if (jKmObStrData == null)
                                        {
                                            log.Info("科码查询失败，不做任何操作");
                                            
                                        }
                                        else
                                        {
                                            // Same rules per reply item as above: a status of -1
                                            // is skipped, and a match sets every price entry of
                                            // the SKU and onSale.
                                            for (int i = 0; i < jKmObStrData.Count; i++)
                                            {
                                                //需要修改的值
                                                var skuCode = jKmObStrData[i]["skuCode"].ToString();
                                                //上架状态0正常；1下架
                                                var jStatus = jKmObStrData[i]["status"].ToString();
                                                //执行操作
                                                if (jStatus == "-1")
                                                {
                                                    log.Info("-1 参数错误");
                                                    continue;
                                                }
                                                for (int j = 0; j < skuInfoList.Count; j++)
                                                {
                                                    if (skuInfoList[j].skuCode == skuCode)
                                                    {
                                                        if (skuInfoList[j].productExtInfoList != null && skuInfoList[j].productExtInfoList.Count > 0)
                                                        {
                                                            skuInfoList[j].productExtInfoList.ForEach(ext => ext.isOnSale = jStatus);
                                                        }
                                                        // Numeric status text only; the last match
                                                        // overwrites onSale.
                                                        onSale.isOnSale = Convert.ToInt32(jStatus); ;
                                                    }
                                                    else
                                                    {
                                                        log.Info("没有找到这个商品");
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                }

                // Serialized after all the changes above, so filled skuCode values and any
                // statuses from the query reply are included.
                string skuJson = fun.ObjectToJSON<List<SkuInfoData>>(skuInfoList);
                //调用接口同步数据--Start
                string SModifyResu = string.Empty;
                // BJ picks the payload. It is either the SkuONSALE object as the whole data
                // member, or the SKU list that SaveGoodsOnSaleData wraps as {"skuInfoList":[...]}.
                if(BJ) SModifyResu= SaveGoodsOnSale(fun, appURL, appSecret, appSource, token, format, fun.ObjectToJSON< SkuONSALE >(onSale));
                else SModifyResu = SaveGoodsOnSaleData(fun, appURL, appSecret, appSource, token, format, skuJson);
                // An empty save reply is the only failure signal checked here; its empty text
                // becomes the message.
                if (string.IsNullOrEmpty(SModifyResu))
                {
                    log.Error("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.SKULIST.UPDATE", "错误：" + SModifyResu);
                    isSucess = false;
                    strMsg = SModifyResu;
                    jtokenMsg = SModifyResu;
                }
                else
                {
                    log.Info("接口：" + "BFPLAT.MDT.SKUDATA.UPDATE", "步骤：" + "BFPLAT.B2COUT.SKULIST.UPDATE", "正确");
                    isSucess = true;
                    strMsg = string.Empty;
                    // The reply must be JSON object text. Its Data member, null if absent, becomes
                    // the result's Data.
                    var objectresu = JObject.Parse(SModifyResu);
                    jtokenMsg = objectresu["Data"];
                }
                //调用接口同步数据--End
            }
            catch (Exception err)
            {
                // Parsing, lookup, conversion and call errors from every step above land here;
                // jtokenMsg is not used on this path.
                strMsg = err.Message;
                isSucess = false;
            }
            //构造返回结果对象
            BravaliaException ex;
            MDTException mdtException;
            BravaliaInterfaceResult result;
            // Only two outcomes exist: InnerServerError with UnKnown, or OK with Sucessed.
            if (!isSucess)
            {
                ex = new BravaliaException(BravaliaStatusCode.InnerServerError);//系统异常
                mdtException = new MDTException(MDTStatusCode.UnKnown);
                result = new BravaliaInterfaceResult
                {
                    RetCode = ex.ErrorCode,
                    RetMsg = ex.Message,
                    SubRetCode = mdtException.SubErrorCode,
                    SubRetMsg = mdtException.Message,
                    Data = this.data
                };
                // Replaces the request data set in the initializer, so a failure result carries
                // the exception message or empty text.
                result.Data = strMsg;
            }
            else
            {
                ex = new BravaliaException(BravaliaStatusCode.OK);
                mdtException = new MDTException(MDTStatusCode.Sucessed);
                result = new BravaliaInterfaceResult
                {
                    RetCode = ex.ErrorCode,
                    RetMsg = ex.Message,
                    SubRetCode = mdtException.SubErrorCode,
                    SubRetMsg = mdtException.Message,
                    Data = jtokenMsg
                };
            }
            return result;
        }

        /// <summary>
        /// Builds one item for the on-sale lists, turning nulls into empty strings so every item
        /// has all three keys. It is called twice per entry so that the update copy can take a
        /// status without changing the query copy.
        /// </summary>
        private static JObject BuildKmItem(string storeCode, string deptCode, string skuCode)
        {
            return new JObject { ["storeCode"] = storeCode ?? "", ["deptCode"] = deptCode ?? "", ["skuCode"] = skuCode ?? "" };
        }

        #region 获取部门门店渠道
        /// <summary>
        /// 获取部门门店渠道
        /// </summary>
        private string GetDeptStoreShopData(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, string channelCode)
        {
            BravaliaInterfaceResult result = null;
            // The query payload is one comma-joined channelCode string, for example
            // {"channelCode":"1011,1012"}; an empty channel list sends an empty string.
            string data = new JObject { ["channelCode"] = channelCode ?? "" }.ToString(Formatting.None);
            // The envelope puts the payload together with format, token and a local-time timestamp
            // in yyyy-MM-dd HH:mm:ss.
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + data + "}";
            // The signing input is the secret, then the envelope, then the secret again: with
            // secret K and envelope E, SignMd5 hashes the UTF-8 text KEK.
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            // The URL text carries source, a fixed dest of BFPLAT, the operation name and the
            // verifycode.
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=BFPLAT.B2COUT.DEPTSTORESHOP.QUERY&verifycode=" + verifycodejson;

            //调用接口
            result = fun.BFPLATService(data, token, "BFPLAT.B2COUT.DEPTSTORESHOP.QUERY", 30000, m_AuthId, "");
            // The result object is serialized back to JSON text; Execute parses it and reads its
            // Data member.
            return fun.ObjectToJSON(result);
        }
        #endregion

        #region BFPLAT.B2COUT.SPXSMDATA.QUERY
        /// <summary>
        /// BFPLAT.B2COUT.SPXSMDATA.QUERY
        /// </summary>
        private string GetSpxsmData(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, long skuId, string skuCode)
        {
            BravaliaInterfaceResult result = null;
            // skuId goes as a JSON number and skuCode as text, with null turned into an empty
            // string.
            string data = new JObject { ["skuId"] = skuId, ["skuCode"] = skuCode ?? "" }.ToString(Formatting.None);
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + data + "}";
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=BFPLAT.B2COUT.SPXSMDATA.QUERY&verifycode=" + verifycodejson;

            //调用接口
            result = fun.BFPLATService(data, token, "BFPLAT.B2COUT.SPXSMDATA.QUERY", 30000, m_AuthId, "");
            return fun.ObjectToJSON(result);
        }
        #endregion
        #region 科码更新上下架
        /// <summary>
        /// Sends the {"list":[...]} text, with a status per item, to the operation named by OP,
        /// which Execute takes from SAAS_MDT_ZT_ONSALE_UPDATE. The param text is passed as the
        /// payload unchanged. Execute reads the Data member of the returned text and treats only
        /// code 200 as done.
        /// </summary>
        private string UpdateKmGoodsOnSaleData(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, string param, string OP)
        {
            BravaliaInterfaceResult result = null;
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + param + "}";
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=" + OP + "&verifycode=" + verifycodejson;
            // Payload, token and the configured operation name go to BFPLATService with the same
            // remaining arguments as the other helpers.
            result = fun.BFPLATService(param, token, OP, 30000, m_AuthId,"");
            return fun.ObjectToJSON(result);
        }
        #endregion
        #region 科码查询上下 架
        /// <summary>
        /// Same call shape as UpdateKmGoodsOnSaleData, used with the status-free list and the
        /// operation from SAAS_MDT_ZT_ONSALE_QUERY. Execute expects the reply's Data to be an array
        /// of items, each with skuCode and status.
        /// </summary>
        private string GetKmGoodsOnSaleData(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, string param, string OP)
        {
            BravaliaInterfaceResult result = null;
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + param + "}";
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=" + OP + "&verifycode=" + verifycodejson;
            result = fun.BFPLATService(param, token, OP, 30000, m_AuthId, "");
            return fun.ObjectToJSON(result);
        }
        #endregion
        #region 更新智途goods 上下架状态
        /// <summary>
        /// Sends the serialized SKU list to BFPLAT.B2COUT.SKULIST.UPDATE. The parameter named
        /// skuInfoList is JSON text and hides the field of the same name inside this method.
        /// </summary>
        private string SaveGoodsOnSaleData(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, string skuInfoList)
        {
            BravaliaInterfaceResult result = null;
            // The text must already be a JSON array: [A,B] becomes {"skuInfoList":[A,B]}.
            string data = "{\"skuInfoList\":" + skuInfoList + "}";
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + data + "}";
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=BFPLAT.B2COUT.SKULIST.UPDATE&verifycode=" + verifycodejson;

            //调用接口
            result = fun.BFPLATService(data, token, "BFPLAT.B2COUT.SKULIST.UPDATE", 30000, m_AuthId, "");
            return fun.ObjectToJSON(result);
           
        }
        #endregion

        #region 更新智途goods 上下架状态
        /// <summary>
        /// Used when BJ is true. The serialized SkuONSALE is sent to BFPLAT.B2CIN.SKU.ONSALE.MODIFY
        /// as the whole payload, with no wrapping, despite the parameter's name.
        /// </summary>
        private string SaveGoodsOnSale(MDTCommonFun fun, string appURL, string appSecret, string appSource, string token, string format, string skuInfoList)
        {
            BravaliaInterfaceResult result = null;
            string data = skuInfoList;
            string dataJson = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + data + "}";
            string verifyjson = appSecret + dataJson + appSecret;
            string verifycodejson = fun.SignMd5(Encoding.UTF8, verifyjson);
            string url = appURL + "?source=" + appSource + "&dest=BFPLAT&op=BFPLAT.B2CIN.SKU.ONSALE.MODIFY&verifycode=" + verifycodejson;

            //调用接口
            result = fun.BFPLATService(data, token, "BFPLAT.B2CIN.SKU.ONSALE.MODIFY", 30000, m_AuthId, "");
            return fun.ObjectToJSON(result);
           
        }
        #endregion
    }
    /// <summary>
    /// One SKU as read from the request's skuInfoList and written back for the final save. Execute
    /// fills skuCode when it is empty and may overwrite isOnSale on every productExtInfoList entry;
    /// the other members are only carried through serialization.
    /// </summary>
    public class SkuInfoData
    {
        /// <summary>
        /// spu ID
        /// </summary>
        public string spuId;
        /// <summary>
        /// 单品ID
        /// </summary>
        public string skuId;
        /// <summary>
        /// 单品名称
        /// </summary>
        public string skuName;
        /// <summary>
        /// 单品条码
        /// </summary>
        public string skuCode;
        /// <summary>
        /// 单品商品条码
        /// </summary>
        public string barCode;
        /// <summary>
        /// 国际货号
        /// </summary>
        public string foreignCode;
        /// <summary>
        /// 单品重量
        /// </summary>
        public string weight;
        /// <summary>
        /// 单品描述
        /// </summary>
        public string description;
        /// <summary>
        /// imagesId
        /// </summary>
        public string imagesId;
        /// <summary>
        /// 单品图片列表
        /// </summary>
        public List<SkuImageInfo> skuImageInfoList;
        /// <summary>
        /// 单品价格信息列表
        /// </summary>
        public List<ProductExtInfo> productExtInfoList;

        /// <summary>
        /// 单品属性信息
        /// </summary>
        public List<ProductProperty> skuProps;
        /// <summary>
        /// 商品展示分类集合
        /// </summary>
        public List<string> displayCategoryList;
        /// <summary>
        /// 配送方式
        /// </summary>
        public List<long> deliveryModeList;
    }
    /// <summary>
    /// One image of an SKU; Execute only passes it through serialization and reads none of its
    /// members.
    /// </summary>
    public class SkuImageInfo
    {
        /// <summary>
        /// 图片二进制流
        /// </summary>
        public string imageBase64Str;
        /// <summary>
        /// 排序号
        /// </summary>
        public string inx;
        /// <summary>
        /// 图片文件名
        /// </summary>
        public string filename;
    }
    /// <summary>
    /// One price entry of an SKU, and the unit of code resolution: storeId with channelCode picks a
    /// store row, deptId picks a department row and shopId a shop row, each compared as text.
    /// isOnSale is also text; the query reply's status string is copied into it as it stands.
    /// </summary>
    public class ProductExtInfo
    {
        /// <summary>
        /// 单品价格
        /// </summary>
        public string price;
        /// <summary>
        /// 单品当前价格
        /// </summary>
        public string curPrice;
        /// <summary>
        /// 0：上架；1：下架
        /// </summary>
        public string isOnSale;
        /// <summary>
        /// 门店id
        /// </summary>
        public string storeId;
        /// <summary>
        /// 部门ID
        /// </summary>
        public string deptId;
        /// <summary>
        /// 门市ID
        /// </summary>
        public string shopId;
        /// <summary>
        /// 渠道编码
        /// </summary>
        public string channelCode;
        /// <summary>
        /// 单品配额
        /// </summary>
        public string amount;
    }
    /// <summary>
    /// Name, value and ID of one SKU property, carried through the skuProps list unchanged by
    /// Execute.
    /// </summary>
    public class ProductProperty
    {
        /// <summary>
        /// 属性名
        /// </summary>
        public string pName;
        /// <summary>
        /// 属性值
        /// </summary>
        public string pValue;
        /// <summary>
        /// 属性ID
        /// </summary>
        public string pId;
    }
    /// <summary>
    /// 部门、门店、渠道  集合
    /// </summary>
    public class DSS_BM_MD_SP
    {
        /// <summary>
        /// 部门
        /// </summary>
        public List<DSS_BM> deptList { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public List<DSS_MD> storeList { get; set; }
        /// <summary>
        /// 门市
        /// </summary>
        public List<DSS_SP> shopList { get; set; }
    }
    /// <summary>
    /// 部门表
    /// </summary>
    public class DSS_BM
    {

        /// <summary>
        /// 部门ID
        /// </summary>
        public long? DEPTID { get; set; }

        /// <summary>
        /// 部门代码
        /// </summary>
        public string BMDM { get; set; }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string DEPT_NAME { get; set; }

        /// <summary>
        /// 部门全称
        /// </summary>
        public string BMQC { get; set; }

        /// <summary>
        /// 部门级别 0公司 1 分公司 2部门 3班组 4组 5中心 6营销处 7区
        /// </summary>
        public string BMJB { get; set; }

        /// <summary>
        /// 关联方式S供应商 M兼 N无 B组合
        /// </summary>
        public string GLFS { get; set; }

        /// <summary>
        /// 单据拆零 1允许 0不允许
        /// </summary>
        public int? GLFS_DJBJ { get; set; }

        /// <summary>
        /// 销售点ID
        /// </summary>
        public long? XSDDID { get; set; }

        /// <summary>
        /// 经营面积
        /// </summary>
        public float? JYMJ { get; set; }

        /// <summary>
        /// 人员数量
        /// </summary>
        public string RYSL { get; set; }

        /// <summary>
        /// 1正常 0废止
        /// </summary>
        public int STATUS { get; set; }

        /// <summary>
        /// 末级部门标志 0中间 1末级
        /// </summary>
        public int MJBZ { get; set; }

        /// <summary>
        /// 是否采购中心 0否 1是
        /// </summary>
        public int BJ_CGZX { get; set; }

        /// <summary>
        /// 是否核算部门 0否 1是
        /// </summary>
        public int BJ_HSBM { get; set; }

        /// <summary>
        /// 是否虚售分店 0否 1是
        /// </summary>
        public int BJ_XSFD { get; set; }

        /// <summary>
        /// 所属公司
        /// </summary>
        public long? BMID_SJ { get; set; }

        /// <summary>
        /// 核算部门
        /// </summary>
        public long? BMID_HSBM { get; set; }

        /// <summary>
        /// 交易部门
        /// </summary>
        public long? BMID_JY { get; set; }

        /// <summary>
        /// 分店
        /// </summary>
        public long? BMID_FD { get; set; }

        /// <summary>
        /// 是否批发线分店 0否 1是
        /// </summary>
        public int? BJ_PFXS { get; set; }

        /// <summary>
        /// 部门类型1加盟商 2配送中心 3门店/门市
        /// </summary>
        public int? DEPT_TYPE { get; set; }

        /// <summary>
        /// 税控编号
        /// </summary>
        public string SKTNO { get; set; }

        /// <summary>
        /// 区域编码
        /// </summary>
        public string OPER_KCDD { get; set; }

        /// <summary>
        /// ERP部门编码
        /// </summary>
        public string ERPBMDM { get; set; }

        /// <summary>
        /// 修改时间戳
        /// </summary>
        public long? TM { get; set; }

        /// <summary>
        /// CRM部门代码
        /// </summary>
        public string CRMBMDM { get; set; }

        /// <summary>
        /// 融合MDT 分店ID
        /// </summary>
        public long? FDBH { get; set; }

        /// <summary>
        /// 经纬度
        /// </summary>
        public string LOCATION { get; set; }

        /// <summary>
        /// 计算机门店配置 shdm
        /// </summary>
        public string SHDM { get; set; }


    }
    /// <summary>
    /// 门店信息表
    /// </summary>
    public class DSS_MD
    {

        /// <summary>
        /// 门店ID
        /// </summary>
        public long MDID { get; set; }

        /// <summary>
        /// 门店代码
        /// </summary>
        public string MDDM { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string MDMC { get; set; }

        /// <summary>
        /// 商户代码
        /// </summary>
        public string SHDM { get; set; }

        /// <summary>
        /// crm 商户代码
        /// </summary>
        public string CRMSHDM { get; set; }

        /// <summary>
        /// CRM门店ID
        /// </summary>
        public string CRMMDID { get; set; }

        /// <summary>
        /// ERP 门店ID
        /// </summary>
        public string ERPMDID { get; set; }

        /// <summary>
        /// 税控编码
        /// </summary>
        public string SKTNO { get; set; }

        /// <summary>
        /// 税控营业开始时间
        /// </summary>
        public long? SKY { get; set; }

        /// <summary>
        /// 税控营业结束时间
        /// </summary>
        public long? YYY { get; set; }

        /// <summary>
        /// 门店地址
        /// </summary>
        public string ADDRESS { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string PHONE { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public double? LNG { get; set; }

        /// <summary>
        /// 纬度
        /// </summary>
        public double? LAT { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string EMAIL { get; set; }

        /// <summary>
        /// 营业时间1
        /// </summary>
        public string YYSJ1 { get; set; }

        /// <summary>
        /// 营业时间2
        /// </summary>
        public string YYSJ2 { get; set; }

        /// <summary>
        /// CRM商户代码（主账户）
        /// </summary>
        public string ZZCRMSHDM { get; set; }

        /// <summary>
        /// CRM门店ID（主账户）
        /// </summary>
        public string ZZCRMMDID { get; set; }

        /// <summary>
        /// (主账户)税控编码
        /// </summary>
        public string ZZSKTNO { get; set; }

        /// <summary>
        /// (主账户)税控营业开始时间
        /// </summary>
        public long? ZZSKY { get; set; }

        /// <summary>
        /// (主账户)税控营业结束时间
        /// </summary>
        public long? ZZYYY { get; set; }

        /// <summary>
        /// ERP门店对接信息
        /// </summary>
        public string ERPAPIINFO { get; set; }

        /// <summary>
        /// 是否自营
        /// </summary>
        public short? XSBJ { get; set; }

        /// <summary>
        /// 渠道组ID
        /// </summary>
        public int? CHANNEL_GROUPID { get; set; }

        /// <summary>
        /// 渠道编码，如1011
        /// </summary>
        public string CHANNEL_CODE { get; set; }

        /// <summary>
        /// 门店ID，如141
        /// </summary>
        public string STORE_ID { get; set; }

        /// <summary>
        /// 门店编码，如MD1507151018
        /// </summary>
        public string STORE_CODE { get; set; }


    }
    /// <summary>
    /// Shop row from the reply's shopList. Execute matches SHOPID.ToString() against a price
    /// entry's shopId and takes SHOPDM from the row that matches.
    /// </summary>
    public class DSS_SP
    {

        /// <summary>
        /// 门市ID
        /// </summary>
        public long SHOPID { get; set; }

        /// <summary>
        /// 门市代码
        /// </summary>
        public string SHOPDM { get; set; }

        /// <summary>
        /// 门市名称
        /// </summary>
        public string SHOPNAME { get; set; }

        /// <summary>
        /// 状态 0正常,1废止
        /// </summary>
        public long STATUS { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public long TM { get; set; }

        /// <summary>
        /// 计算方式 0 负库存，1零库押，2自主
        /// </summary>
        public long HSFS { get; set; }

        /// <summary>
        /// 融合MDT 分店ID
        /// </summary>
        public long FDBH { get; set; }

    }
}
