/*
 * Resolves a company's database and platform settings from an encrypted company code and keeps
 * them per code for the life of the process. With no code, settings come from local configuration
 * alone. Otherwise, on the first call for a code, GetConfigString decrypts the code, posts a
 * signed JSON request to a configuration service, decrypts the data field of the reply and hands
 * back its first element. That element is deserialized and stored, and later calls for the same
 * code read the stored object without a remote call.
 */
using Bravalia.Platform.Utils;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyriBex
{
    /// <summary>
    /// JsonConvert fills these public fields by matching JSON property names, case-insensitively by
    /// default.
    /// </summary>
    public class ConfigInfoResponse
    {
        public string sysid;
        public string connStr;
        public int dbType;
        public string userName;
        public string password;
        public string bfplatUrl;
        public string bfplatAppKey;
        public string bfplatAppSecret;
        public string companyCode;
        public string companyName;
        public DateTime modifyTime;
    }
    public class MDTUtils
    {
        /// <summary>
        /// Holds resolved settings keyed by the encrypted company code; the shown code only ever
        /// adds entries, so a stored entry is never refreshed.
        /// </summary>
        static private ConcurrentDictionary<string, ConfigInfoResponse> keyValuePairs = new ConcurrentDictionary<string, ConfigInfoResponse>();
        /// <summary>
        /// Serialises the check-and-add in SetConfigInfoResponse; reads do not take this lock.
        /// </summary>
        static private Object lockObj = new Object();
        /// <summary>
        /// 取的对应公司的数据库连接信息
        /// </summary>
        /// <param name="mAuthId"></param>
        /// <returns></returns>
        public static ConfigInfoResponse GetConfigInfoResponse(string mAuthId)
        {
            // A null or empty code gets a fresh object with only the three platform settings
            // filled in, and it is not stored.
            if (string.IsNullOrEmpty(mAuthId))
            {
                ConfigInfoResponse configInfo = new ConfigInfoResponse();
                configInfo.bfplatUrl = ConfigHelper.GetAppSetting("BfplatConfig", "url");
                configInfo.bfplatAppSecret = ConfigHelper.GetAppSetting("BfplatConfig", "AppSecret");
                configInfo.bfplatAppKey = ConfigHelper.GetAppSetting("BfplatConfig", "AppKey");
                return configInfo;
            }
            if (keyValuePairs == null)
            {
                keyValuePairs = new ConcurrentDictionary<string, ConfigInfoResponse>();
            }
            // The check and the fetch are not one atomic step: concurrent first calls for one code
            // may each call the remote service, and SetConfigInfoResponse keeps whichever result
            // arrives first.
            if (!keyValuePairs.ContainsKey(mAuthId))
            {
                ConfigInfoResponse configInfoResponse = JsonConvert.DeserializeObject<ConfigInfoResponse>(GetConfigString(mAuthId));
                // JSON null deserializes to null, so null is returned and nothing is stored, and
                // the next call for this code tries the remote lookup again.
                if (configInfoResponse == null)
                    return null;
                SetConfigInfoResponse(mAuthId, configInfoResponse);
            }
           // Reads back the stored entry, which after a race is the first one added rather than
           // the one fetched here.
           return keyValuePairs[mAuthId];
        }

        /// <summary>
        /// Fills the per-code store ahead of use; the result is discarded.
        /// </summary>
        public static void InitConfigInfo(string mAuthId) {
            GetConfigInfoResponse(mAuthId);
        }
        private static void SetConfigInfoResponse(string mAuthId, ConfigInfoResponse configInfoResponse)
        {
            lock (lockObj)
            {
                if (keyValuePairs == null)
                {
                    keyValuePairs = new ConcurrentDictionary<string, ConfigInfoResponse>();
                }
                if (!keyValuePairs.ContainsKey(mAuthId))
                {
                    keyValuePairs.TryAdd(mAuthId, configInfoResponse);
                }
                 
            }
        }
        ///
        /// 解密数据
        /// 
        /// 待解密的字符串
        /// 解密密钥,要求为8位,和加密密钥相同
        /// 解密成功返回解密后的字符串，失败返回空串
        private static string DesDecrypt(string strDecryptString, string key)
        {
            string decrypt = "";
            try
            {
                // DES needs an 8-byte key, so the key is cut or padded to 8 characters: "abc"
                // becomes "abc00000". The same bytes are passed as key and IV. A null key throws
                // here and ends in the empty result.
                string keys = key.Length > 8 ? key.Substring(0, 8) : key.PadRight(8, '0');
                string decryptString = strDecryptString;
                // The input is read as hex pairs: "A1FF" gives the bytes 0xA1 and 0xFF. An odd
                // last character is ignored, and a pair that is not hex throws.
                byte[] inputByteArray = new byte[decryptString.Length / 2];
                //字符串转16进制
                for (int x = 0; x < decryptString.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(decryptString.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                //转字符
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Mode = CipherMode.ECB;
                // With zero padding, trailing NUL characters are trimmed after decoding to strip
                // the padding.
                provider.Padding = PaddingMode.Zeros;
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, provider.CreateDecryptor(Encoding.UTF8.GetBytes(keys), Encoding.UTF8.GetBytes(keys)), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                decrypt = Encoding.UTF8.GetString(mStream.ToArray()).TrimEnd('\0');
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, so callers receive an empty string
                // instead of an exception.
                Console.WriteLine(ex);
            }
            return decrypt;
        }
        ///  加密数据
        /// 
        /// 待加密的字符串
        /// 加密密钥,要求为8位
        /// 加密成功返回加密后的字符串，失败返回空串
        private static string DesEncrypt(string strEncryptString, string key)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                string keys = key.Length > 8 ? key.Substring(0, 8) : key.PadRight(8, '0');
                byte[] iV = Encoding.UTF8.GetBytes(keys);
                byte[] rgbKey = iV;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(strEncryptString);
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Mode = CipherMode.ECB;
                provider.Padding = PaddingMode.Zeros;
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, provider.CreateEncryptor(iV, rgbKey), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                //转字符串16进制编码
                foreach (byte b in mStream.ToArray())
                {
                    sb.AppendFormat("{0:X2}", b);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 获取数据库连接信息
        /// </summary>
        /// <param name="companyCode"></param>
        /// <returns></returns>
        private static string GetConfigString(string companyCode)
        {
            string token = string.Empty;
            string url = string.Empty;
            //加密key
            string key = ConfigHelper.GetAppSetting("DBConfig", "AppSecret");
            url = ConfigHelper.GetAppSetting("DBConfig", "url");
            string sysid = ConfigHelper.GetAppSetting("DBConfig", "sysId");
            //解密获取企业id,再拼接
            var enterprise = DesDecrypt(companyCode, ConfigHelper.GetAppSetting("DBConfig", "key"));
            //处理解密后的信息，企业id#pmdc的编码
            var attr = enterprise.Split("#");
            // The body is built by concatenating strings, with the timestamp taken from the local
            // clock.
            token = "{\"format\":\"json\",\"timestamp\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"Version\":\"1\",\"token\":\"12341243\"," +
                 "\"data\":{\"companyCode\":\"" + attr[0] + "\"," +
                    "\"sysId\":\"" + sysid + "\"}}";


            // The verify code is computed over the AppSecret setting, the body and the AppSecret
            // again, so it is tied to this exact body; the string posted must be the token signed
            // here.
            url = url + "?OP=BFPLAT.BFLIB.SAASCONFIG.GETLIST" + "&" +
                                          "source=" + ConfigHelper.GetAppSetting("DBConfig", "Appkey") + "&" +
                                          "dest=" + "BFPLAT" + "&" +
                                          "verifycode=" + WebRequestUtils.SignMd5(Encoding.UTF8, key + token + key);
            string returnStr = WebRequestUtils.PostRequestData(url, token);
            JObject obj = JObject.Parse(returnStr.ToString());
            // The data field of the reply is hex ciphertext under the same AppSecret. After
            // decryption it must be a JSON array. An empty decryption result or an empty array
            // makes the indexing below throw.
            string decryptionStr = DesDecrypt((obj["data"]).ToString(), ConfigHelper.GetAppSetting("DBConfig", "AppSecret"));
            JArray result = (JArray)JsonConvert.DeserializeObject(decryptionStr);
            // Only the first array element is returned, as JSON text that the caller deserializes.
            return result[0].ToString();
        }

    }
}
