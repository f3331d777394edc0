/*
 * Turns a multipart form post into one or more image-upload calls. The form fields are stitched
 * into a JSON text, and the nested "data" object supplies the auth id, token, index, product code
 * and type. Each uploaded file is base64-encoded and wrapped in an IMAGE payload. A second IMAGE
 * with an empty file is built from the same keys, and both go to BFPLATService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Mvc;

namespace SyriBex.Controllers
{
    [Route("api/[controller]")]
    public class PictureController : Controller
    {
        /// <summary>
        /// One writer per controller instance, tagged "Picture"; input, service results and error
        /// messages all go here.
        /// </summary>
        BFLogFactory.LogWriter log = new BFLogFactory.LogWriter("Picture");
        [HttpPost]
        [HttpGet]
        public Bravalia.Platform.Utils.BravaliaInterfaceResult Interface()
        {
            // Any exception, including a missing key or unparsable JSON, ends in the catch and
            // yields the failure result rather than an HTTP error.
            try
            {
                // The field "data" is inserted raw, as JSON, and every other field as a quoted
                // string; form a=1, data={"x":2} becomes {"a":"1","data":{"x":2}}.
                string inputstr = string.Empty;
                int o = 0;
                inputstr += "{";
                foreach (var key in HttpContext.Request.Form.Keys)
                {

                    o++;
                    // Scans the whole form for the entry matching the current key; the break after
                    // the match stops the scan.
                    foreach (var item in HttpContext.Request.Form)
                    {
                        if (key == item.Key)
                        {
                            // When the counter equals the field count this is the last key, so no
                            // comma is added and the brace closes; with no fields at all the text
                            // stays "{" and parsing fails.
                            if (o == HttpContext.Request.Form.Count)
                            {
                                if (key == "data")
                                {
                                    inputstr += "\"" + key + "\":" + item.Value;
                                }
                                else
                                {
                                    inputstr += "\"" + key + "\":\"" + item.Value + "\"";
                                }
                                inputstr += "}";

                            }
                            else
                            {
                                if (key == "data")
                                {
                                    inputstr += "\"" + key + "\":" + item.Value + ",";
                                }
                                else
                                {
                                    inputstr += "\"" + key + "\":\"" + item.Value + "\",";
                                }
                            }
                            break;
                        }
                    }
                }
                Newtonsoft.Json.Linq.JObject _jsonobj = Newtonsoft.Json.Linq.JObject.Parse(inputstr);
                log.Info("inputStr--" + inputstr);
                // From here on, _jsonobj is the inner data object, so the keys read below must sit
                // inside "data", not at the form's top level.
                _jsonobj = Newtonsoft.Json.Linq.JObject.Parse(_jsonobj["data"].ToString());
                // Each file makes its own service call, and the first failure skips the files
                // after it. A post with no files returns success without calling anything.
                foreach (var file in HttpContext.Request.Form.Files)
                {
                    if (file != null)
                    {
                        Stream stream = file.OpenReadStream();
                        // Buffer is sized to the whole file, and the length is cast to int for
                        // Read.
                        byte[] bytes = new byte[file.Length];
                        stream.Read(bytes, 0, (int)file.Length);
                        string filesStr = Convert.ToBase64String(bytes);
                        SyriBex.Request.MDTCommonFun commonFun = new SyriBex.Request.MDTCommonFun();
                        string _url = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "url");
                        List<sp> bilist = new List<sp>();
                        int timeout = 30000;
                        string _uri = "";
                        // Settings are fetched per auth id, and the upload endpoint comes from
                        // them; an empty value aborts with an exception.
                        System.Collections.Generic.Dictionary<string, string> userInfo = commonFun.GetPZ(_jsonobj["m_AuthId"].ToString());
                        if (userInfo["SAAS_MDT_ZT_IMAGE_UPLOAD"] != "")
                            _uri = userInfo["SAAS_MDT_ZT_IMAGE_UPLOAD"];
                        else
                            throw new Exception("无上传接口");

                        #region--添加图片上传请求参数--

                        IMAGE _bifilelist = new IMAGE();
                        imageInfoList _bfile = new imageInfoList();
                        List<string> lt = new List<string>();
                        lt.Add(filesStr);
                        _bfile.file = lt;
                        _bfile.inx = _jsonobj["INX"];
                        _bfile.productCode = _jsonobj["productCode"];
                        // Product type is fixed to 1 in both payloads.
                        _bfile.productType = 1;
                        _bfile.type = _jsonobj["Type"];
                        _bifilelist.imageList.Add(_bfile);

                        #endregion

                        #region--添加图片获取URL请求参数--
                        // Same identifying keys as the upload payload but with an empty file, sent
                        // as the last argument to BFPLATService.
                        IMAGE _getUrlImage = new IMAGE();
                        imageInfoList _getUrlImageInfo = new imageInfoList();
                        _getUrlImageInfo.file = "";
                        _getUrlImageInfo.inx = _jsonobj["INX"];
                        _getUrlImageInfo.productCode = _jsonobj["productCode"];
                        _getUrlImageInfo.productType = 1;
                        _getUrlImageInfo.type = _jsonobj["Type"];
                        _getUrlImage.imageList.Add(_getUrlImageInfo);
                        #endregion
                        var resultCheck = commonFun.BFPLATService(commonFun.ObjectToJSON<IMAGE>(_bifilelist), _jsonobj["token"].ToString(), _uri, timeout, _jsonobj["m_AuthId"].ToString(), commonFun.ObjectToJSON<IMAGE>(_getUrlImage));
                        log.Info("resultCheck--" + commonFun.ObjectToJSON(resultCheck));
                        // A non-success code becomes an exception, so its RetMsg is logged by the
                        // catch.
                        if (resultCheck.RetCode != Bravalia.Platform.Utils.BravaliaStatusCode.Sucess)
                            throw new Exception(resultCheck.RetMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller gets a generic failure text.
                log.Error(ex.Message);
                return new Bravalia.Platform.Utils.BravaliaInterfaceResult() { RetMsg = "调用失败" };
            }
            return new Bravalia.Platform.Utils.BravaliaInterfaceResult() { RetMsg = "调用成功" };
        }

        public class sp
        {
            public object type;
            public object inx;
            public object url;
        }

        /// <summary>
        /// 图片对象
        /// </summary>
        public class IMAGE
        {
            /// <summary>
            /// Initialized here so callers can Add entries straight after construction.
            /// </summary>
            public List<imageInfoList> imageList = new List<imageInfoList>();
        }

        /// <summary>
        /// 图片对象-信息
        /// </summary>
        public class imageInfoList
        {
            /// <summary>
            /// 图片BASE64字符串
            /// </summary>
            public object file;
            /// <summary>
            /// 图片关联业务主键
            /// </summary>
            public object productCode;
            /// <summary>
            /// 图片位置
            /// </summary>
            public object type;
            /// <summary>
            /// 产品类型
            /// </summary>
            public object productType;
            /// <summary>
            /// 图片显示顺序
            /// </summary>
            public object inx;
        }
    }
}
