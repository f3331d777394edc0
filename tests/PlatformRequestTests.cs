using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using SyriBex.Request;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class PlatformRequestTests
    {
        // The company C001 as the app's m_AuthId carries it, encrypted with PZConfig:key.
        private static readonly string m_authId = MDTCommonFun.DesEncrypt("C001", ConfigHelper.GetAppSetting("PZConfig", "key"));

        [Fact]
        public void ImageQueryCallsTheCompanysOpThroughThePlatform()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.IMAGE.QUERY", "{\"token\":\"T1\",\"m_AuthId\":\"" + m_authId + "\",\"data\":{\"productCode\":\"P1\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal("P1", (string)answer["Data"]["productCode"]);
        }

        [Fact]
        public void KeyListAnswersTheCompanysSettings()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.KEYLIST.QUERY", "{\"data\":{\"m_AuthId\":\"" + m_authId + "\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Contains(answer["Data"], item => (string)item["key"] == "SAAS_MDT_ZT_IMAGE_UPLOAD" && (string)item["value"] == "BFPLAT.B2CIN.IMAGE.UPLOAD");
            answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.KEYLIST.QUERY", "{\"data\":{\"m_AuthId\":\"\"}}"));
            Assert.Equal((int)BravaliaStatusCode.Error, (int)answer["RetCode"]);
            Assert.Equal("m_AuthId不能为空", (string)answer["RetMsg"]);
        }
    }
}
