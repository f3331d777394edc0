/*
 * Stores an uploaded image. Execute pulls base64 imgData, PLANID and DWID from the request and the
 * storage root from configuration. SaveImage checks the folder's total size against a configured
 * limit, writes a PNG named from PLANID, DWID and a random code into the folder's SHPT subfolder,
 * and inserts a row pointing at the configured URL. SaveImage reports any failure as false after
 * logging to a separate "Pic" log, and Execute maps false to DATABASE_ERROR.
 */
using System;
using Bravalia.Platform.Utils;
using SyriBex;
using Newtonsoft.Json.Linq;
using BFLogFactory;
using System.IO;
using System.Data.Common;

namespace SyriBex.Request
{
    /// <summary>
    /// 上传图片
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.PIC.UPLOAD")]
    public class SAASPICUploadRequest : MDTRequest
    {
        private readonly string OP_METHOD = "SAAS.MDT.PIC.UPLOAD";
        public object data;

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            bool flag = false;
            JObject d = JObject.Parse(this.data.ToString());
            string path = ConfigHelper.GetAppSetting("MDTWebApiConfig", "path");
            // A missing imgData, PLANID or DWID makes the indexer return null and ToString throw;
            // this happens before SaveImage's try block, so the exception leaves Execute.
            flag = SaveImage(d["imgData"].ToString(), d["PLANID"].ToString(), d["DWID"].ToString(), path);
            if (!flag)
            {
                log.Error(OP_METHOD + "失败");
                return new BravaliaInterfaceResult()
                {
                    RetCode = BravaliaStatusCode.DATABASE_ERROR,
                    RetMsg = "调用失败"
                };
            }
            log.Debug(OP_METHOD + "成功");
            // The success result sets only RetMsg; RetCode keeps the result type's default value.
            return new BravaliaInterfaceResult()
            {
                RetMsg = "调用成功"
            };
        }

        #region Private methods

        private bool SaveImage(string image, string PLANID, string DWID, string paths)
        {
            LogWriter logUpload = new LogWriter("Pic");
            try
            {
                string sql = "";
                string dbs = "";
                dbs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun comm = new MDTCommonFun();
                //获取文件存储地点的绝对路径、
                string tPath = "";
                // tSize starts one above the limit so the loop body runs once; inside it, the
                // folder is created if needed and measured recursively, and exceeding the limit
                // throws, so the loop never repeats. For example, with a limit of 1000 a folder
                // holding 1200 bytes throws "storage full", while 800 bytes lets the upload
                // continue.
                long size = Convert.ToInt64(ConfigHelper.GetAppSetting("MDTWebApiConfig", "size"));
                long tSize = size + 1;
                while (tSize > size)
                {
                    tSize = 0;
                    tPath = paths ?? "";
                    if (!Directory.Exists(tPath))//如果不存在则创建
                    {
                        if (tPath != null) Directory.CreateDirectory(tPath); //创建该文件夹
                    }
                    tSize = FileSize(tPath);
                    if (tSize > size) throw new Exception("存储空间已满");
                }
                // Path.GetFileName keeps only the text after the last directory separator of the
                // joined name; e.g. PLANID 12 and DWID 7 give a name starting 12-7- followed by
                // the random code and .png.
                string fileName = Path.GetFileName(PLANID + "-" + DWID + "-" + comm.GenerateRandomCode(5)) + ".png";
                //数据库中存储的路径
                string dbPath = ConfigHelper.GetAppSetting("MDTWebApiConfig", "url") + "SHPT/" + fileName;
                //拼接图片存储路径
                string pathFile = tPath + "SHPT\\" + fileName;
                //如果目录结构不存在，则构建
                string dir = Path.GetDirectoryName(pathFile);
                // The stored URL joins the configured url prefix and SHPT/ with forward slashes,
                // while the disk path appends SHPT\ directly to the root, so the configured path
                // must end in a separator.
                if (!Directory.Exists(dir))
                {
                    if (dir != null) Directory.CreateDirectory(dir);
                }
                // An existing file with the same name is replaced rather than rejected.
                if (File.Exists(pathFile))
                {
                    File.Delete(pathFile);//如果存在则先删除
                }
                
                // Spaces are turned back into plus signs and missing padding is restored; e.g. a
                // 10-character string has 10 % 4 = 2, so two '=' are appended.
                image = image.Replace(" ", "+");
                int mod4 = image.Length % 4;
                if (mod4 > 0)
                {
                    image += new string('=', 4 - mod4);
                }
                // FromBase64String throws FormatException on invalid input, which the catch turns
                // into false; the file is written only after decoding succeeds.
                byte[] arr = Convert.FromBase64String(image);
                File.WriteAllBytes(pathFile, arr);

                sql = " INSERT INTO XCFW_DEPT_ITEM_PIC (PLANID,DWID,PIC) VALUES (" + SqlValue.Number(PLANID) + "," + SqlValue.Number(DWID) + ",'" + SqlValue.Text(dbPath) + "')";

                int res = MDTCommonFun.ExecuteNonQuery(dbs, sql, OP_METHOD);
                if (res !=0 )
                {
                    throw new Exception("数据库写入失败");
                }
                return true;
            }
            catch (Exception ex)
            {
                // Every failure in this method, from the size check to the insert, ends here and
                // yields false.
                logUpload.Error(OP_METHOD + "异常---" + ex.Message + "image:" + image + "PLANID:" + PLANID + "DWID:" + DWID + "paths:" + paths);
                return false;
            }
        }

        /// <summary>   
        /// 备注：根据路径获取该文件夹占用内存大小。
        /// 参数：path  文件夹路径。                    
        /// </summary>   
        /// <param name="filePath">文件路径。</param>   
        /// <returns>文件路径下所有文件总大小。</returns>
        private static long FileSize(string filePath)
        {
            // Any path that is not an existing file is treated as a directory, and its entries,
            // files and subfolders alike, are summed recursively; e.g. files of 300 and 500 bytes
            // plus a subfolder holding 200 bytes total 1000. GetFileSystemEntries throws if the
            // directory does not exist.
            long tSize = 0;
            if (!File.Exists(filePath))
            {
                String[] tFilelist = Directory.GetFileSystemEntries(filePath);
                foreach (String nFile in tFilelist)
                    tSize += FileSize(nFile);
            }
            else
            {
                FileInfo nFileInfo = new FileInfo(filePath);
                return nFileInfo.Length;
            }
            return tSize;
        }

        #endregion
    }
}
