using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class FindsBTests
    {
        [Fact]
        public void SphqgwReportsTheServicesFailure()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETSPHQGW.SPL", "{\"data\":{\"ID\":\"fail:no such ID\"}}"));
            Assert.Equal((int)BravaliaStatusCode.ERROR, (int)answer["RetCode"]);
            Assert.Equal("no such ID", (string)answer["RetMsg"]);
            Assert.Equal(0, (int)JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETSPHQGW.SPL", "{\"data\":{\"ID\":\"7\"}}"))["RetCode"]);
        }

        [Fact]
        public void DjsphqgwReportsTheServicesFailure()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETDJSPHQGW.SPL", "{\"data\":{\"ID\":\"7\",\"JLBH\":\"fail:no such JLBH\"}}"));
            Assert.Equal((int)BravaliaStatusCode.ERROR, (int)answer["RetCode"]);
            Assert.Equal("no such JLBH", (string)answer["RetMsg"]);
        }
    }
}
