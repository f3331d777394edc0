/*
 * Turns an on-sale/off-sale request for one SPU and a list of SKU ids into a full SKU update that
 * is handed to MdtUpdateSkuRequest. Execute reads the request JSON in data and picks connection
 * settings by whether m_AuthId is set. For each SKU id it calls the SKUARRAY query service and
 * copies the first SKU returned into a SkuInfoData with one ProductExtInfo. spuId, isOnSale and
 * channelCode come from the request root and are repeated on every SKU. Any failure in a lookup or
 * in mapping aborts the whole batch and returns an InnerError result carrying the exception
 * message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace SyriBex.Request
{
    /// <summary>
    /// Plain property bag with no behaviour; most members are nullable, so an unset value stays
    /// null and can be told apart from a real zero.
    /// </summary>
    public class DSS_SPXSM
    {
        public DSS_SPXSM()
        {
        }

        public string SHDM { set; get; }
        public long XSMSP_ID { set; get; }
        public string SPCODE { set; get; }
        public string NAME { set; get; }
        public decimal? SPMZ { set; get; }
        public double? LSDJ { set; get; }
        public double? XJ { set; get; }
        public double? TJ { set; get; }
        public int? TJBJ { set; get; }
        public long? KCSL { set; get; }
        public long? XSSL { set; get; }
        /// <summary>
        /// 1：有SN，有校验;
        /// 2:有SN，无校验;
        /// 3:无SN，无校验;
        /// 4:无SN,有校验
        /// </summary>
        public string SPFL { set; get; }
        public long? KSMSP_ID { set; get; }
        public long? HSMSP_ID { set; get; }
        public long? PSBJ { set; get; }
        public long? SXBJ { set; get; }
        public short? THBJ { set; get; }
        public short? DBSPBJ { set; get; }
        public long? TPJLBH { set; get; }
        public long? TPINX { set; get; }
        public long? MSJLBH { set; get; }
        public long? SBID { set; get; }
        public short? STATUS { set; get; }
        public string SXVAL1 { set; get; }
        public string SXVAL2 { set; get; }
        public long? TM { set; get; }
        public long? KCBJ { set; get; }
        public long? FKBJ { set; get; }
        public long? LISTBJ { set; get; }
        public long? DQGRPID { set; get; }
        public string JMSP_ID { set; get; }
        public DateTime? SXSJ { set; get; }
        /// <summary>
        /// 代理账套SKU关联ID
        /// </summary>
        public long? ERPXSMSP_ID { set; get; }
        public int? SZSPBJ { set; get; }
        public int? MTFL { set; get; }
        public short? SPTYPE { set; get; }

        /// <summary>
        /// Unlike most members above, the next four are non-nullable, so an unset value reads as 0
        /// (or false-like 0 for the flag) and cannot be told apart from a real zero.
        /// </summary>
        public int ISEXPIRATIONDATE { set; get; }
        public long EXPIRATIONDATE { set; get; }
        public double JXSL { set; get; }
        public double XXSL { set; get; }
        public DateTime? GXSJ { set; get; }
    }
}
namespace SyriBex.Request
{
    /// <summary>
    /// 上下架
    /// </summary>
    [MDTRequestDescription(OpType = "BFPLAT.MDT.SKU.ONSALE.MODIFY")]
    public class MdtUpdateSkuONSALERequest : MDTRequest
    {
        private BFLogFactory.LogWriter log = new BFLogFactory.LogWriter("MDT");


        public string token;

        public string format;

        public string timestamp;

        public string version;

        public object data;

        /// <summary>
        /// When non-null and non-empty it selects the SAAS_MDT_ZT_* settings instead of the ZT_*
        /// ones; in both cases it is also passed to the lookup call and to the update request.
        /// </summary>
        public string m_AuthId;
        private readonly string OP_METHOD = "BFPLAT.MDT.SKU.ONSALE.MODIFY";
        public override string GetApiName()
        {
            return OP_METHOD;
        }
        /// <summary>
        /// The log parameter hides the log field, so the Info lines below write to the caller's
        /// logger; on success the result of MdtUpdateSkuRequest.Execute is returned as is.
        /// </summary>
        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            string sResult = string.Empty;
            BravaliaInterfaceResult ReturnData = new BravaliaInterfaceResult();
            try
            {
                MDTCommonFun MdtCommon = new MDTCommonFun();
                // data must be JSON object text with spuId, isOnSale, channelCode and skulist; a
                // missing key makes the indexer return null, the following ToString throws, and
                // the catch builds the error result.
                JObject dataObj = JObject.Parse(data.ToString());

                List<skuList> objskulist = new List<skuList>();
                // Example: skulist [{"skuId":5},{"skuId":7}] yields two skuList items, so two
                // lookups and two SkuInfoData entries follow, in that order.
                objskulist = MdtCommon.DeserializeJsonToObject<List<skuList>>(dataObj["skulist"].ToString());
                log.Info("接口：BFPLAT.MDT.SKU.ONSALE.MODIFY TOKEN:" + token);
                log.Info("接口：BFPLAT.MDT.SKU.ONSALE.MODIFY DATA:" + data.ToString());

                #region 组装SKU信息
                string url = "";
                string secret = "";
                string source = "";
                // Both branches read the dictionary from GetPZ(m_AuthId) but take different keys;
                // a key absent from it throws KeyNotFoundException, which ends in the catch.
                if (m_AuthId != null && m_AuthId != "")
                {
                    //自有SAAS
                    Dictionary<string, string> resultpairs = MdtCommon.GetPZ(m_AuthId);
                    url = resultpairs["SAAS_MDT_ZT_URL"];
                    secret = resultpairs["SAAS_MDT_ZT_SECRET"];
                    source = resultpairs["SAAS_MDT_ZT_KEY"];
                }
                else
                {
                    Dictionary<string, string> resultpairs = MdtCommon.GetPZ(m_AuthId);
                    url = resultpairs["ZT_URL"];
                    secret = resultpairs["ZT_SECRET"];
                    source = resultpairs["ZT_KEY"];
                }
                // A blank source from the settings falls back to "BFPLAT".
                if (string.IsNullOrWhiteSpace(source))
                {
                    source = "BFPLAT";
                }
                List<SkuInfoData> objskuinfolist = new List<SkuInfoData>();
                for (int i = 0; i < objskulist.Count; i++)
                {
                    BravaliaInterfaceResult checkres = null;
                    // The SKU id is written as a JSON string and a page of up to 10 rows is
                    // requested, although only the first row is used below.
                    string checkparam = "{\"skuId\":\"" + objskulist[i].skuId + "\",\"pageNo\":\"1\",\"pageSize\":\"10\"}";
                    string responseStrings = "{\"format\":\"" + format + "\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"token\":\"" + token + "\",\"data\":" + checkparam + "}";
                    // The MD5 sign input is the JSON envelope with the secret added both before
                    // and after it.
                    string requestXml = secret + responseStrings + secret;
                    string verifycode = MdtCommon.SignMd5(System.Text.Encoding.UTF8, requestXml);

                    string requestUrl = url + "?source=" + source + "&dest=BFPLAT" + "&op=BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY" + "&verifycode=" + verifycode;
                    // The lookup goes through BFPLATService with the bare checkparam, the caller's
                    // token and m_AuthId; 30000 is passed straight to that helper.
                    checkres = MdtCommon.BFPLATService(checkparam, token, "BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY", 30000, m_AuthId, "");
                    // The result object is round-tripped through JSON so its Data member can be
                    // read as text; an empty Data is treated as a failed lookup and aborts the
                    // whole batch.
                    JObject checkresdata = JObject.Parse(MdtCommon.ObjectToJSON<BravaliaInterfaceResult>(checkres));
                    if (checkresdata["Data"].ToString() == "")
                        throw new Exception("取商品详细信息失败");
                    checkresdata = JObject.Parse(checkresdata["Data"].ToString());
                    // Only json[0] is read; an empty skuList makes json[0] throw, which also ends
                    // in the catch result.
                    JArray json = JArray.Parse(checkresdata["skuList"].ToString());
                    SkuInfoData objskuinfo = new SkuInfoData();
                    objskuinfo.spuId = dataObj["spuId"].ToString();
                    objskuinfo.skuId = json[0]["skuId"].ToString();
                    objskuinfo.skuName = json[0]["skuName"].ToString();
                    objskuinfo.skuCode = json[0]["skuCode"].ToString();
                    objskuinfo.barCode = "";
                    objskuinfo.imagesId = json[0]["imgId"].ToString();
                    objskuinfo.skuProps = MdtCommon.DeserializeJsonToObject<List<ProductProperty>>(json[0]["skuProps"].ToString());
                    objskuinfo.deliveryModeList = MdtCommon.DeserializeJsonToObject<List<long>>(json[0]["deliveryType"].ToString());

                    List<ProductExtInfo> ObjProductExtInfoList = new List<ProductExtInfo>();
                    ProductExtInfo objProductExtInfo = new ProductExtInfo();
                    // Prices are copied as the strings the lookup returned, while isOnSale and
                    // channelCode come from the request, so every SKU in the batch gets the same
                    // sale state and channel.
                    objProductExtInfo.curPrice = json[0]["curPrice"].ToString();
                    objProductExtInfo.price = json[0]["price"].ToString();
                    objProductExtInfo.isOnSale = dataObj["isOnSale"].ToString();
                    objProductExtInfo.storeId = json[0]["storeId"].ToString();
                    // shopId and deptId are both filled from the lookup's deptId.
                    objProductExtInfo.shopId = json[0]["deptId"].ToString();
                    objProductExtInfo.deptId = json[0]["deptId"].ToString();
                    objProductExtInfo.channelCode = dataObj["channelCode"].ToString();

                    ObjProductExtInfoList.Add(objProductExtInfo);

                    objskuinfo.productExtInfoList = ObjProductExtInfoList;


                    objskuinfolist.Add(objskuinfo);
                }
                string skuinfo = MdtCommon.ObjectToJSON<List<SkuInfoData>>(objskuinfolist);
                #endregion



                // format, timestamp, version, token and m_AuthId are copied unchanged from this
                // request; only data is replaced by the rebuilt SKU list.
                MdtUpdateSkuRequest req = new MdtUpdateSkuRequest();
                // The serialized list is wrapped as {"skuInfoList":[...]} by string concatenation,
                // so skuinfo must already be valid JSON array text.
                req.data = "{\"skuInfoList\":" + skuinfo + "}"; ;
                req.format = format;
                req.timestamp = timestamp;
                req.version = version;
                req.token = token;
                req.BJ = true;
                // The original request text travels in datas next to the rebuilt payload in data,
                // with BJ set true.
                req.datas = data.ToString();
                req.m_AuthId = m_AuthId;

                ReturnData = req.Execute(mdtServiceContext, log);

            }
            catch (Exception e)
            {
                // Every exception maps to InnerError with sub-code UnKnown; the exception message
                // is the only detail and is returned in Data.
                sResult = e.Message;
                BravaliaException objException = new BravaliaException(BravaliaStatusCode.InnerError);
                MDTException objEx = new MDTException(MDTStatusCode.UnKnown);
                return new BravaliaInterfaceResult()
                {
                    RetCode = objException.ErrorCode,
                    RetMsg = objException.Message,
                    SubRetCode = objEx.SubErrorCode,
                    SubRetMsg = objEx.Message,
                    Data = sResult
                };
            }
            return ReturnData;
        }
    }

    /// <summary>
    /// Item of the request's skulist; skuId is an int, so a non-numeric id in the JSON fails
    /// deserialization.
    /// </summary>
    public class skuList
    {
        /// <summary>
        /// skuId
        /// </summary>
        public int skuId { get; set; }

    }
    /// <summary>
    /// Shape of the request that Execute reads: spuId, isOnSale (0 or 1), channelCode and skulist;
    /// Execute reads these keys from the raw JSON rather than through this class.
    /// </summary>
    public class SkuONSALE
    {
        /// <summary>
        /// SPU ID
        /// </summary>
        public string spuId { get; set; }
        /// <summary>
        /// 是否上下架 0－不上架，1－上架 (必填)
        /// </summary>
        public int isOnSale { get; set; }
        /// <summary>
        /// 渠道编码 
        /// </summary>
        public string channelCode { get; set; }

        /// <summary>
        /// skulist is a field, not a property, and starts as an empty list, so it is never null on
        /// a fresh instance.
        /// </summary>
        public List<skuList> skulist = new List<skuList>();
    }

}
