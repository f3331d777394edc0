using System;
using System.IO;
using System.Linq;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using SyriBex.Request;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Request classes that end in an error, or go on, where they gave no result or stopped.
    /// </summary>
    [Collection("program")]
    public class FindsCTests
    {
        private static readonly string DbLog = Path.Combine(Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location), "logs", "DB.log");

        // A company's m_AuthId, encrypted with PZConfig:key as the apps carry it.
        private static string AuthId(string company)
        {
            return MDTCommonFun.DesEncrypt(company, ConfigHelper.GetAppSetting("PZConfig", "key"));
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
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
            Assert.False(string.IsNullOrEmpty((string)answer["RetMsg"]));
        }

        [Fact]
        public void KsmSaveAnswersAnErrorWithoutHsmId()
        {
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
            JObject answer = Post("BFPLAT.MDT.SPLITDLMSP.SAVE", "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C_WRONG_SECRET") + "\",\"data\":{\"spuId\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.RemoteServerError, (int)answer["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.VerifyFailed, (int)answer["SubRetCode"]);
        }

        [Fact]
        public void SplitDlmspAnswersAnErrorForACompanyWithoutSettings()
        {
            JObject answer = Post("BFPLAT.MDT.SPLITDLMSP.SAVE", "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C_NO_SETTINGS") + "\",\"data\":{\"spuId\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void SplitSkuspAnswersAnErrorWithoutSpuList()
        {
            JObject answer = Post("BFPLAT.MDT.SPLITSKUSP.SAVE", "{\"token\":\"T1\",\"data\":{\"pageNo\":1,\"pageSize\":10,\"typeCode\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Fact]
        public void TodoListAnswersAnErrorWhenTheTasksAreNoList()
        {
            JObject answer = Post("BFPLAT.MDT.TODOLIST.GET", "{\"token\":\"T1\",\"m_AuthId\":\"" + AuthId("C001") + "\",\"data\":{\"id\":\"1\"}}");
            Assert.Equal((int)BravaliaStatusCode.OTHER_EXCEPTION, (int)answer["RetCode"]);
        }

        [Theory]
        [InlineData("SAAS.MDT.JDSHGL.GETWXD.QUERY", "1")]
        [InlineData("SAAS.MDT.JDSHGL.GETWXD.QUERY", "2")]
        [InlineData("SAAS.MDT.JDSHGL.GETAZD.QUERY", "1")]
        [InlineData("SAAS.MDT.JDSHGL.GETAZD.QUERY", "2")]
        public void InstallQueriesWithoutGkdhKeepTheDateFilter(string op, string status)
        {
            string sjdh = DateTime.Now.Ticks.ToString();
            JObject answer = Post(op, "{\"data\":{\"STATUS\":\"" + status + "\",\"APPID\":\"0\",\"SJDH\":\"" + sjdh + "\"}}");
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Empty((JArray)answer["Data"]);
            string line = File.ReadAllLines(DbLog).Single(l => l.Contains("R.LXDH='" + sjdh + "'"));
            Assert.Contains("P.ZXRQ>=(sysdate-60)", line);
        }

        [Fact]
        public void FileUploadAnswersAnErrorWhenItsAttachmentRowsCannotBeSaved()
        {
            // The file service answers the posted data, which carries no fileInfoList.
            JObject answer = Post("BFPLAT.TEST.DATA", "{\"token\":\"T1\",\"sysid\":\"993\",\"jlbh\":\"5\",\"personid\":\"7\",\"data\":{\"id\":7}}");
            Assert.Equal((int)BravaliaStatusCode.ComponentError, (int)answer["RetCode"]);
        }

        [Fact]
        public void ProductUpdateSendsIsOnSaleAsJson()
        {
            string spuId = (DateTime.Now.Ticks % 1000000000).ToString();
            JObject answer = Post("SAAS.MDT.PRODUCT.UPDATE", "{\"token\":\"T1\",\"data\":{\"m_AuthId\":\"" + AuthId("C001") + "\",\"spuId\":\"" + spuId + "\",\"deptId\":\"2\",\"StoreID\":\"S1\",\"typeCode\":\"T1\",\"isOnSale\":true}}");
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Contains(ProgramFixture.Output, line => line.StartsWith("POST /data?") && line.Contains("{\"erpSpuList\":[{\"erpSpuId\":\"" + spuId + "\",\"dept\":\"2\",\"isDept\":\"0\",\"store\":\"S1\",\"isStore\":\"0\"}],\"isOnSale\":true,\"typeCode\":\"T1\"}"));
        }
    }
}
