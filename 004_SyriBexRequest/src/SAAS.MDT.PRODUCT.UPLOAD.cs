/*
 * Stores a base64 image sent in the request as a PNG under path/SHDM/n/, where n is the first
 * numbered folder whose total size is within the configured size limit. The chosen folder number
 * goes back to the caller in SubRetCode. Execute reads the JSON fields and the base path, then
 * hands off to SaveImage, which validates the name parts, finds the folder using FileSize,
 * replaces any file of the same name and writes the decoded bytes. JSON parsing and field access
 * in Execute run outside any try block, so malformed input throws out of Execute instead of
 * returning a result.
 */
using System;
using System.Web;
using System.IO;
using Newtonsoft.Json.Linq;
using Bravalia.Platform.Utils;
using SqlSugar;

namespace SyriBex.Request
{
    /// <summary>
    /// 商品图片上传
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PRODUCT.UPLOAD")]
    public class SAASPRODUCTUploadRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PRODUCT.UPLOAD";
        public object data;

        public override String GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, BFLogFactory.LogWriter log)
        {
            var Data = string.Empty;
            bool result = false;

            //将调用数据转换为json格式，方便后边方法进一步解析
            JObject jsondata = JObject.Parse(data.ToString());

            // The base path is concatenated directly with SHDM, so it needs a trailing separator.
            string path = ConfigHelper.GetAppSetting("MDTWebApiConfig", "path");
            //保存图片
            int i;
            // imgData, spuId, SHDM and INX are all required, because a missing one makes ToString
            // throw here.
            result = SaveImage(jsondata["imgData"].ToString(), jsondata["spuId"].ToString(), jsondata["SHDM"].ToString(), jsondata["INX"].ToString(), path, out i);
            if (!result)
            {
                log.Error(OP_METHOD + "失败");
                return new BravaliaInterfaceResult() { RetCode = BravaliaStatusCode.ServerError, RetMsg = "调用失败" };
            }
            else
            {
                log.Debug(OP_METHOD + "成功");
                // RetCode is not set on this path, and the folder number is returned through
                // SubRetCode instead.
                return new BravaliaInterfaceResult() { SubRetCode = i, RetMsg = "调用成功" };
            }
        }



        /// <summary>
        /// Returns false after logging any failure, and the folder number written to i stays 0 if
        /// validation fails.
        /// </summary>
        private bool SaveImage(string image, string proname, string SHDM, string INX, string paths, out int i)
        {
            BFLogFactory.LogWriter log = new BFLogFactory.LogWriter("Picture");
            i = 0;
            try
            {
                // Each value must be a single path segment, and SHDM may not be "." or "..", so
                // the file lands in a subfolder of paths/SHDM.
                if (!IsFileNamePart(SHDM) || SHDM == "." || SHDM == ".." || !IsFileNamePart(proname) || !IsFileNamePart(INX))
                {
                    throw new ArgumentException("invalid file name");
                }

                string filepath = "";

                long iLimit = Convert.ToInt64(ConfigHelper.GetAppSetting("MDTWebApiConfig", "size"));
                // Starting one byte above the limit forces at least one pass through the loop.
                long dilSize = iLimit + 1;
                //验证文件夹大小
                while (dilSize > iLimit)
                {
                    dilSize = 0;
                    // For example, with a limit of 100 where folder 1 holds 150 bytes and folder 2
                    // holds 40, the loop ends with i = 2. Any folder it visits is created if
                    // missing, and a new empty folder measures 0.
                    i++;
                    filepath = paths + SHDM + "/" + i + "/";
                    if (!Directory.Exists(filepath))
                    {
                        if (filepath != null) Directory.CreateDirectory(filepath);
                    }
                    dilSize = FileSize(filepath);
                }
                // The name is spuId-INX.png, for example A1-2.png, and only the chosen folder is
                // checked for an existing copy.
                string filepath2 = filepath + proname + "-" + INX + ".png";

                string dir = Path.GetDirectoryName(filepath2);
                //如果不存在就创建file文件夹
                if (!Directory.Exists(dir))
                {
                    if (dir != null) Directory.CreateDirectory(dir);
                }
                //保存前先删除原来的图片
                if (System.IO.File.Exists(filepath2))
                {
                    System.IO.File.Delete(filepath2);
                }
                //不符合格式化要求的在此替换
                image = image.Replace(" ", "+");

                //进行4的补余处理：解决Invalid length for a Base-64 char array or string
                int mod4 = image.Length % 4;
                // For example, a length of 10 gives mod4 = 2 and appends "==". A remainder of 1
                // appends "===", which FromBase64String rejects, so the method returns false.
                if (mod4 > 0)
                {
                    image += new string('=', 4 - mod4);
                }

                byte[] arr = Convert.FromBase64String(image);//将base64字符串转换为数组
                System.IO.File.WriteAllBytes(filepath2, arr);
                return true;
            }
            catch (Exception ex)
            {
                // The log line includes the whole base64 payload.
                log.Error(OP_METHOD + "异常---" + ex.Message + "image:" + image + "proname:" + proname + "SHDM:" + SHDM + "paths:" + paths);
                return false;
            }

        }

        /// <summary>
        /// A null value fails. Both slash characters are checked explicitly because
        /// GetInvalidFileNameChars does not list the backslash on every platform.
        /// </summary>
        private static bool IsFileNamePart(string value)
        {
            return value != null
                && value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && value.IndexOf('\\') < 0
                && value.IndexOf('/') < 0;
        }

        /// <summary>
        /// 计算目录大小
        /// </summary>
        /// <param name="filePath">目录</param>
        /// <returns></returns>
        private static long FileSize(string filePath)
        {
            long size = 0;

            // A file returns its own length, and a directory sums all of its entries recursively.
            // A path that does not exist throws from GetFileSystemEntries.
            if (!File.Exists(filePath))
            {
                string[] fileSystemEntries = Directory.GetFileSystemEntries(filePath);
                foreach (string fileName in fileSystemEntries)
                {
                    size += FileSize(fileName);
                }
            }
            else
            {
                FileInfo info = new FileInfo(filePath);
                return info.Length;
            }
            return size;
        }
    }
}
