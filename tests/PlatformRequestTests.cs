/*
 * Drives the running program over HTTP and checks the JSON answers of the MDT ops it serves. Each
 * call goes through ProgramFixture.PostMdt, which signs the body and posts it to /api/MDT with the
 * op name, and the tests check the RetCode, RetMsg and Data fields of the answer. The company a
 * call runs for is chosen by m_AuthId, an encrypted company code made by ProgramFixture.AuthId,
 * and the tests rely on each code (C001, C002, C003 and the others) leading to a different
 * outcome. The class is in the "program" collection, so it uses the shared processes and the table
 * rows loaded by Rows.Load. Some tests also read the upload folder beside the program's assembly
 * or the lines gathered in ProgramFixture.Output.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class PlatformRequestTests
    {
        /// <summary>
        /// Encrypted once with PZConfig:key and reused by the tests that run as company C001.
        /// </summary>
        private static readonly string m_authId = ProgramFixture.AuthId("C001");

        [Fact]
        public void ImageQueryCallsTheCompanysOpThroughThePlatform()
        {
            // Here token and m_AuthId sit at the top level of the body, beside data, and
            // Data.productCode must come back as the P1 that was posted.
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.IMAGE.QUERY", "{\"token\":\"T1\",\"m_AuthId\":\"" + m_authId + "\",\"data\":{\"productCode\":\"P1\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal("P1", (string)answer["Data"]["productCode"]);
        }

        [Fact]
        public void KeyListAnswersTheCompanysSettings()
        {
            // Unlike the image ops, this op reads m_AuthId from inside data.
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.KEYLIST.QUERY", "{\"data\":{\"m_AuthId\":\"" + m_authId + "\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Contains(answer["Data"], item => (string)item["key"] == "SAAS_MDT_ZT_IMAGE_UPLOAD" && (string)item["value"] == "BFPLAT.B2CIN.IMAGE.UPLOAD");
            // An empty m_AuthId must be refused with BravaliaStatusCode.Error and this exact
            // message, so changing the program's wording breaks the assertion.
            answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.KEYLIST.QUERY", "{\"data\":{\"m_AuthId\":\"\"}}"));
            Assert.Equal((int)BravaliaStatusCode.Error, (int)answer["RetCode"]);
            Assert.Equal("m_AuthId不能为空", (string)answer["RetMsg"]);
        }

        /// <summary>
        /// The upload folder in the directory of the program's assembly, which is the directory
        /// ProgramFixture starts the processes in; the upload tests search and clean it.
        /// </summary>
        private static readonly string Upload = Path.Combine(Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location), "upload");

        private static string PicBody(string planId, string dwId)
        {
            // imgData is the Base64 of four fixed bytes, and PLANID and DWID are pasted into the
            // JSON as they are, so they must not contain quotes.
            return "{\"data\":{\"imgData\":\"" + Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) + "\",\"PLANID\":\"" + planId + "\",\"DWID\":\"" + dwId + "\"}}";
        }

        [Fact]
        public void ImageOpsFailWhenTheCompanyHasNoOpForThem()
        {
            // Both ops are sent the same body for company C002, and each must answer
            // OTHER_EXCEPTION.
            foreach (string op in new[] { "BFPLAT.MDT.IMAGE.QUERY", "BFPLAT.MDT.IMAGE.DELETE" })
            {
                JObject answer = JObject.Parse(ProgramFixture.PostMdt(op, "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C002") + "\",\"data\":{\"productCode\":\"P1\"}}"));
                Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
            }
        }

        [Fact]
        public void ImageOpsFailWhenThePlatformFails()
        {
            foreach (string op in new[] { "BFPLAT.MDT.IMAGE.QUERY", "BFPLAT.MDT.IMAGE.DELETE" })
            {
                JObject answer = JObject.Parse(ProgramFixture.PostMdt(op, "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C003") + "\",\"data\":{\"productCode\":\"P1\"}}"));
                Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
                // For C003 the outer RetCode is OTHER_EXCEPTION, while the nested Data.RetCode
                // must carry RemoteServerError, so the failure of the inner platform call is
                // passed on inside Data.
                Assert.Equal((int)BravaliaStatusCode.RemoteServerError, (int)answer["Data"]["RetCode"]);
            }
        }

        // The channels BFPLAT.MDT.SKU.QUERY reports for product rows such as "A:0" (channel A, off sale),
        // sorted; C002's platform app may not ask for stock, so the query goes on with a stock of 0.
        private static string[] SkuChannels(params string[] rows)
        {
            // Each "channel:flag" row becomes one spuList entry with the same spuCode S1 and
            // deptCode D1, so rows differ only in channel and isOnSale; for example "A:0" gives
            // channelCode A and isOnSale 0.
            string spuList = string.Join(",", rows.Select(r => "{\"spuCode\":\"S1\",\"deptCode\":\"D1\",\"channelCode\":\"" + r.Split(':')[0] + "\",\"isOnSale\":\"" + r.Split(':')[1] + "\"}"));
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.SKU.QUERY", "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C002") + "\",\"data\":{\"spuList\":[" + spuList + "]}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            // Sorting makes the result independent of the order in which qdList comes back.
            return answer["Data"]["qdList"].Select(c => (string)c["channelCode"] + ":" + (string)c["isOnSale"]).OrderBy(c => c).ToArray();
        }

        [Fact]
        public void SkuQueryReportsAChannelOnSaleWhenOneOfItsRowsIs()
        {
            // Two rows of channel A, one off sale and one on sale, must merge into a single entry
            // that is on sale; channels that have only off-sale rows each appear once with 0.
            Assert.Equal(new[] { "A:1" }, SkuChannels("A:0", "A:1"));
            Assert.Equal(new[] { "B:0", "C:0" }, SkuChannels("B:0", "C:0"));
        }

        [Fact]
        public void SkuQueryReportsAFailureAfterTheProductSearch()
        {
            // C001's stock service (the stand-in) answers with the object it was sent, not a stock list.
            string body = "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C001") + "\",\"data\":{\"spuList\":[{\"spuCode\":\"S1\",\"deptCode\":\"D1\",\"channelCode\":\"A\",\"isOnSale\":\"1\"}]}}";
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.SKU.QUERY", body));
            // The failure must surface as OTHER_EXCEPTION even though the product search before it
            // succeeded.
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void PicUploadKeepsTheFileInTheStorageFolder()
        {
            // Ticks make the DWID unique to this run, so the pattern *-dwId-*.png matches only
            // this test's files.
            string dwId = DateTime.Now.Ticks.ToString();
            Directory.CreateDirectory(Upload);
            // A snapshot of the folders taken before the upload, so the finally block deletes only
            // the folders that this test created.
            string[] folders = Directory.GetDirectories(Upload, "*", SearchOption.AllDirectories);
            try
            {
                ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7", dwId));
                // The PLANID "7/8" contains a slash, and the next assertion requires both files to
                // end up in the same folder, so the slash must not lead to a subfolder.
                ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7/8", dwId));
                string[] files = Directory.GetFiles(Upload, "*-" + dwId + "-*.png", SearchOption.AllDirectories);
                Assert.Equal(2, files.Length);
                Assert.Equal(Path.GetDirectoryName(files[0]), Path.GetDirectoryName(files[1]));
            }
            finally
            {
                foreach (string file in Directory.GetFiles(Upload, "*-" + dwId + "-*.png", SearchOption.AllDirectories))
                    File.Delete(file);
                // Longest paths are deleted first, so nested folders go before their parents;
                // Directory.Delete without recursion needs an empty folder.
                foreach (string folder in Directory.GetDirectories(Upload, "*", SearchOption.AllDirectories).Except(folders).OrderByDescending(f => f.Length))
                    Directory.Delete(folder);
            }
        }

        [Fact]
        public async Task PicUploadFailsWhenTheFolderIsOverItsSize()
        {
            Directory.CreateDirectory(Upload);
            string filler = Path.Combine(Upload, Guid.NewGuid().ToString("N") + ".bin");
            // The filler is one byte larger than MDTWebApiConfig:size, which puts the folder over
            // its limit; for example, a size of 1000 writes 1001 zero bytes.
            File.WriteAllBytes(filler, new byte[Convert.ToInt64(ConfigHelper.GetAppSetting("MDTWebApiConfig", "size")) + 1]);
            try
            {
                // The post runs on its own task so that a hang can be detected: WhenAny must
                // return the upload before the 30-second delay ends.
                Task<string> upload = Task.Run(() => ProgramFixture.PostMdt("SAAS.MDT.PIC.UPLOAD", PicBody("7", "8")));
                Assert.Same(upload, await Task.WhenAny(upload, Task.Delay(TimeSpan.FromSeconds(30))));
                Assert.Equal((int)BravaliaStatusCode.DATABASE_ERROR, (int)JObject.Parse(await upload)["RetCode"]);
            }
            finally
            {
                // Deleting the filler brings the folder back under its size for the other upload
                // test, which uses the same folder.
                File.Delete(filler);
            }
        }


        private static JObject Post(string op, string body)
        {
            return JObject.Parse(ProgramFixture.PostMdt(op, body));
        }

        [Fact]
        public void MenuListAnswersAnErrorWhenTheMenuListIsNoList()
        {
            // The platform's login check answers the posted user; its menu list answers an object.
            JObject answer = Post("BFPLAT.MDT.GETMENULIST.SHOW", "{\"token\":\"T1\",\"m_AuthId\":\"\",\"data\":{\"sysType\":\"1\",\"pos\":\"\",\"Person_ID\":\"P1\",\"RYDM\":\"R1\",\"Person_name\":\"N1\",\"deptInfoList\":[],\"storeInfoList\":[]}}");
            // Any non-empty RetMsg passes; its text is not checked.
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
            Assert.False(string.IsNullOrEmpty((string)answer["RetMsg"]));
        }

        [Fact]
        public void KsmSaveAnswersAnErrorWithoutHsmId()
        {
            // The body carries neither an HSM id nor m_AuthId.
            JObject answer = Post("BFPLAT.MDT.KSMEDIST.SAVE", "{\"token\":\"T1\",\"data\":{\"price\":\"1\",\"channelList\":[{\"isOnSale\":\"1\",\"channelCode\":\"C1\"}]}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void XsmQueryAnswersAnErrorWhenTheSkuInfoIsNoList()
        {
            JObject answer = Post("BFPLAT.MDT.XSMEDIST.QUERY", "{\"token\":\"T1\",\"data\":{\"skuId\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void SplitDlmspAnswersTheFailedSplit()
        {
            // The platform refuses the company's calls: its secret in the settings is not the app's.
            JObject answer = Post("BFPLAT.MDT.SPLITDLMSP.SAVE", "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C_WRONG_SECRET") + "\",\"data\":{\"spuId\":\"1\"}}");
            // RetCode reports the failed platform call, and SubRetCode gives the reason,
            // VerifyFailed, caused by the wrong secret.
            Assert.Equal((int)BravaliaStatusCode.RemoteServerError, (int)answer["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.VerifyFailed, (int)answer["SubRetCode"]);
        }

        [Fact]
        public void SplitDlmspAnswersAnErrorForACompanyWithoutSettings()
        {
            JObject answer = Post("BFPLAT.MDT.SPLITDLMSP.SAVE", "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C_NO_SETTINGS") + "\",\"data\":{\"spuId\":\"1\"}}");
            // Without company settings the answer is OTHER_EXCEPTION, not the RemoteServerError of
            // a refused platform call.
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void SplitSkuspAnswersAnErrorWithoutSpuList()
        {
            // Paging and typeCode are present, but spuList is not.
            JObject answer = Post("BFPLAT.MDT.SPLITSKUSP.SAVE", "{\"token\":\"T1\",\"data\":{\"pageNo\":1,\"pageSize\":10,\"typeCode\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void TodoListAnswersAnErrorWhenTheTasksAreNoList()
        {
            JObject answer = Post("BFPLAT.MDT.TODOLIST.GET", "{\"token\":\"T1\",\"m_AuthId\":\"" + ProgramFixture.AuthId("C001") + "\",\"data\":{\"id\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void ProductUpdateSendsIsOnSaleAsJson()
        {
            // Taking the ticks modulo 10^9 gives a spuId of at most nine digits that differs
            // between runs, so the line searched for in Output belongs to this call.
            string spuId = (DateTime.Now.Ticks % 1000000000).ToString();
            JObject answer = Post("SAAS.MDT.PRODUCT.UPDATE", "{\"token\":\"T1\",\"data\":{\"m_AuthId\":\"" + ProgramFixture.AuthId("C001") + "\",\"spuId\":\"" + spuId + "\",\"deptId\":\"2\",\"StoreID\":\"S1\",\"typeCode\":\"T1\",\"isOnSale\":true}}");
            Assert.Equal(0, (int)answer["RetCode"]);
            // A printed line starting "POST /data?" must carry this exact JSON: deptId becomes
            // dept, StoreID becomes store, isDept and isStore are "0", and isOnSale stays the JSON
            // boolean true rather than a string.
            Assert.Contains(ProgramFixture.Output, line => line.StartsWith("POST /data?") && line.Contains("{\"erpSpuList\":[{\"erpSpuId\":\"" + spuId + "\",\"dept\":\"2\",\"isDept\":\"0\",\"store\":\"S1\",\"isStore\":\"0\"}],\"isOnSale\":true,\"typeCode\":\"T1\"}"));
        }
    }
}
