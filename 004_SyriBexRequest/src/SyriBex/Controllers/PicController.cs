/*
 * Accepts a multipart form, rebuilds its fields as JSON text, and uploads each attached file
 * through the platform's picture-upload operation. The form's data field supplies PLANID and DWID
 * for every file. Each file is Base64-encoded, wrapped in a signed JSON envelope and posted to the
 * configured p_url. The first upload whose reply has a nonzero RetCode, or any other exception,
 * ends the request with a failure message.
 */
using BFLogFactory;
using Bravalia.Platform.Utils;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using SyriBex.Request;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyriBex.Controllers
{
    [Route("api/[controller]")]
    public class PicController : Controller
    {
        private LogWriter log = new LogWriter("Pic");
        [HttpGet]
        [HttpPost]
        public BravaliaInterfaceResult Interface()
        {
            try
            {
                string body = string.Empty;
                // j counts the keys seen so far, so the last key closes the object instead of
                // adding a comma.
                int j = 0;
                body += "{";
                // The inner loop only looks up the value of the current key. The data field is
                // inserted unquoted and must already be JSON; every other field is quoted.
                // Example: token=1 then data={"PLANID":"P1","DWID":"D1"} builds
                // {"token":"1","data":{"PLANID":"P1","DWID":"D1"}}.
                foreach (string item in HttpContext.Request.Form.Keys)
                {
                    j++;
                    foreach (var keyValuePair in HttpContext.Request.Form)
                    {

                        if (item == keyValuePair.Key)
                        {
                            if (j == HttpContext.Request.Form.Count)
                            {
                                if (item == "data")
                                {
                                    body = body + "\"" + item + "\":" + (string)keyValuePair.Value;
                                }
                                else
                                {
                                    body = body + "\"" + item + "\":\"" + (string)keyValuePair.Value + "\"";
                                }
                                body += "}";
                            }
                            else
                            {
                                if (item == "data")
                                {
                                    body = body + "\"" + item + "\":" + (string)keyValuePair.Value + ",";
                                }
                                else
                                {
                                    body = body + "\"" + item + "\":\"" + (string)keyValuePair.Value + "\",";
                                }
                            }
                            break;

                        }
                    }
                }
                // With no form fields the text is just {, and a value that contains a quote breaks
                // the JSON; both throw here and return failure.
                JObject params_Json = JObject.Parse(body);
                log.Info("inputStr--" + body);
                // Replaces the form object with its data object; a form without data throws here.
                params_Json = JObject.Parse(params_Json["data"].ToString());

                foreach (IFormFile file in HttpContext.Request.Form.Files)
                {
                    if (file != null)
                    {
                        var pic = file.OpenReadStream();
                        Byte[] FilesBytes = new Byte[file.Length];
                        pic.Read(FilesBytes, 0, (int)file.Length);
                        string base64 = Convert.ToBase64String(FilesBytes);
                        MDTCommonFun mm = new MDTCommonFun();
                        string url = string.Empty;
                        string datas = string.Empty;
                        int time = 30000;
                        // Convert.ToString gives an empty string when PLANID or DWID is missing.
                        JObject dataObj = new JObject
                        {
                            ["imgData"] = base64,
                            ["PLANID"] = Convert.ToString(params_Json["PLANID"]),
                            ["DWID"] = Convert.ToString(params_Json["DWID"])
                        };
                        string AppSecret = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "AppSecret");
                        string p_Url = Bravalia.Platform.Utils.ConfigHelper.GetAppSetting("MDTWebApiConfig", "p_url");
                        JObject datasObj = new JObject
                        {
                            ["token"] = "1",
                            ["format"] = "JSON",
                            ["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            ["data"] = dataObj
                        };
                        // Serialized without whitespace because the signature below is computed
                        // over exactly this text, which is also the body that gets posted.
                        datas = datasObj.ToString(Formatting.None);
                        // Signs AppSecret + datas + AppSecret, the same layout that
                        // MDTController.VerifyInput checks.
                        url = p_Url + "?OP=SAAS.MDT.PIC.UPLOAD&source=MDT_TEST&dest=BFPLAT&verifycode=" + WebRequestUtils.SignMd5(System.Text.Encoding.UTF8, AppSecret + datas + AppSecret);
                        log.Info("datas--" + datas);
                        log.Info("url--" + url);
                        string s = mm.PostRequestData(url, datas, time, true);
                        // Files go one at a time, so a failure here leaves earlier files uploaded
                        // and skips later ones; a reply that is not JSON or has no RetCode also
                        // throws.
                        if ((int)JObject.Parse(s)["RetCode"] != 0)
                            throw new Exception(s);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
                // Only RetMsg is set on both outcomes, so callers tell success from failure by the
                // message.
                return new BravaliaInterfaceResult { RetMsg = "调用失败" };
            }
            return new BravaliaInterfaceResult { RetMsg = "调用成功" };
        }
        public class IMAGE
        {
            public List<imageInfoList> imageList = new List<imageInfoList>();
        }
        public class imageInfoList
        {
            public object file;
            public object productCode;
            public object type;
            public object productType;
            public object inx;
        }
        public class sp
        {
            public object type;

            public object inx;

            public object url;


        }
    }
}
