using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using SyriBex.Request;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class FindsATests
    {
        private static readonly string Upload = Path.Combine(Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location), "upload");

        // A company of the stand-in's pz.json as the app's m_AuthId carries it, encrypted with PZConfig:key.
        private static string AuthId(string company)
        {
            return MDTCommonFun.DesEncrypt(company, ConfigHelper.GetAppSetting("PZConfig", "key"));
        }

        private static string PicBody(string planId, string dwId)
        {
            return "{\"data\":{\"imgData\":\"" + Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) + "\",\"PLANID\":\"" + planId + "\",\"DWID\":\"" + dwId + "\"}}";
        }

        [Fact]
        public void ImageOpsFailWhenTheCompanyHasNoOpForThem()
        {
            foreach (string op in new[] { "BFPLAT.MDT.IMAGE.QUERY", "BFPLAT.MDT.IMAGE.DELETE" })
            {
                JObject answer = JObject.Parse(ProgramFixture.PostMdt(op, "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C002") + "\",\"data\":{\"productCode\":\"P1\"}}"));
                Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
            }
        }

        [Fact]
        public void ImageOpsFailWhenThePlatformFails()
        {
            foreach (string op in new[] { "BFPLAT.MDT.IMAGE.QUERY", "BFPLAT.MDT.IMAGE.DELETE" })
            {
                JObject answer = JObject.Parse(ProgramFixture.PostMdt(op, "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C003") + "\",\"data\":{\"productCode\":\"P1\"}}"));
                Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
                Assert.Equal((int)BravaliaStatusCode.RemoteServerError, (int)answer["Data"]["RetCode"]);
            }
        }

        // The channels BFPLAT.MDT.SKU.QUERY reports for product rows such as "A:0" (channel A, off sale),
        // sorted; C002's platform app may not ask for stock, so the query goes on with a stock of 0.
        private static string[] SkuChannels(params string[] rows)
        {
            string spuList = string.Join(",", rows.Select(r => "{\"spuCode\":\"S1\",\"deptCode\":\"D1\",\"channelCode\":\"" + r.Split(':')[0] + "\",\"isOnSale\":\"" + r.Split(':')[1] + "\"}"));
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.SKU.QUERY", "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C002") + "\",\"data\":{\"spuList\":[" + spuList + "]}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            return answer["Data"]["qdList"].Select(c => (string)c["channelCode"] + ":" + (string)c["isOnSale"]).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void SkuQueryReportsAChannelOnSaleWhenOneOfItsRowsIs()
        {
            Assert.Equal(new[] { "A:1" }, SkuChannels("A:0", "A:1"));
            Assert.Equal(new[] { "B:0", "C:0" }, SkuChannels("B:0", "C:0"));
        }

        [Fact]
        public void SkuQueryReportsAFailureAfterTheProductSearch()
        {
            // C001's stock service (the stand-in) answers with the object it was sent, not a stock list.
            string body = "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C001") + "\",\"data\":{\"spuList\":[{\"spuCode\":\"S1\",\"deptCode\":\"D1\",\"channelCode\":\"A\",\"isOnSale\":\"1\"}]}}";
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.SKU.QUERY", body));
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void PicUploadKeepsTheFileInTheStorageFolder()
        {
            string dwId = DateTime.Now.Ticks.ToString();
            Directory.CreateDirectory(Upload);
            string[] folders = Directory.GetDirectories(Upload, "*", SearchOption.AllDirectories);
            try
            {
                ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7", dwId));
                ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7/8", dwId));
                string[] files = Directory.GetFiles(Upload, "*-" + dwId + "-*.png", SearchOption.AllDirectories);
                Assert.Equal(2, files.Length);
                Assert.Equal(Path.GetDirectoryName(files[0]), Path.GetDirectoryName(files[1]));
            }
            finally
            {
                foreach (string file in Directory.GetFiles(Upload, "*-" + dwId + "-*.png", SearchOption.AllDirectories))
                    File.Delete(file);
                foreach (string folder in Directory.GetDirectories(Upload, "*", SearchOption.AllDirectories).Except(folders).OrderByDescending(f => f.Length))
                    Directory.Delete(folder);
            }
        }

        [Fact]
        public async Task PicUploadFailsWhenTheFolderIsOverItsSize()
        {
            Directory.CreateDirectory(Upload);
            string filler = Path.Combine(Upload, Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(filler, new byte[Convert.ToInt64(ConfigHelper.GetAppSetting("MDTWebApiConfig", "size")) + 1]);
            try
            {
                Task<string> upload = Task.Run(() => ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7", "8")));
                Assert.Same(upload, await Task.WhenAny(upload, Task.Delay(TimeSpan.FromSeconds(30))));
                Assert.Equal((int)BravaliaStatusCode.DATABASE_ERROR, (int)JObject.Parse(await upload)["RetCode"]);
            }
            finally
            {
                File.Delete(filler);
            }
        }
    }
}
