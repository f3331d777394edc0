using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class SoapTests
    {
        [Fact]
        public void SplOpReturnsTheBackObjectOfTheService()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETSPDATA.SPL", "{\"data\":{\"MSGID\":\"M1\",\"JLBH\":\"J1\",\"PERSONID\":\"P1\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal("J1", (string)answer["Data"]["JLBH"]);
        }

        [Fact]
        public void CrmOpReturnsTheVipCardAskedFor()
        {
            string body = "{\"data\":{\"UserId\":\"U\",\"Password\":\"P\",\"condType\":1,\"condValue\":\"C1\",\"cardCodeToCheck\":\"\",\"verifyCode\":\"\",\"ContractItems\":[]}}";
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETVIPCARD.CW", body));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal("C1", (string)answer["Data"]["CardCode"]);
        }
    }
}
