/*
 * Checks SAAS.MDT ops ending in .SPL and .CW through ProgramFixture.PostMdt, in the shared
 * "program" collection. The tests check that answers carry the values that were asked for, and
 * that a failure reported by the service reaches RetCode and RetMsg. They also check that repeated
 * calls leave no new established TCP connections to port 5100, where ProgramFixture's StandInUrl
 * listens.
 */
using System.Linq;
using System.Net.NetworkInformation;
using Bravalia.Platform.Utils;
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
            // Data.JLBH must come back as the J1 that was posted.
            Assert.Equal("J1", (string)answer["Data"]["JLBH"]);
        }

        [Fact]
        public void CrmOpReturnsTheVipCardAskedFor()
        {
            string body = "{\"data\":{\"UserId\":\"U\",\"Password\":\"P\",\"condType\":1,\"condValue\":\"C1\",\"cardCodeToCheck\":\"\",\"verifyCode\":\"\",\"ContractItems\":[]}}";
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.GETVIPCARD.CW", body));
            Assert.Equal(0, (int)answer["RetCode"]);
            // condValue C1 names the card asked for, and Data.CardCode must match it.
            Assert.Equal("C1", (string)answer["Data"]["CardCode"]);
        }

        /// <summary>
        /// The local ends of this machine's open connections to the stand-in.
        /// </summary>
        private static string[] StandInConnections()
        {
            // Port 5100 is the port of StandInUrl; only Established connections count, so
            // connections that are already closing are not reported.
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Where(c => c.RemoteEndPoint.Port == 5100 && c.State == TcpState.Established).Select(c => c.LocalEndPoint.ToString()).ToArray();
        }

        [Fact]
        public void SphqgwReportsTheServicesFailure()
        {
            // An ID of the form "fail:message" must give ERROR with that message as RetMsg, and a
            // plain ID such as 7 must then still succeed.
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

        [Fact]
        public void SplOpsCloseTheirServiceConnections()
        {
            string[] calls = {
                "SAAS.MDT.GETSPHQGW.SPL|{\"data\":{\"ID\":\"7\"}}",
                "SAAS.MDT.GETDJSPHQGW.SPL|{\"data\":{\"ID\":\"7\",\"JLBH\":\"J1\"}}",
                "SAAS.MDT.GETSPDATA.SPL|{\"data\":{\"MSGID\":\"M1\",\"JLBH\":\"J1\",\"PERSONID\":\"P1\"}}",
                "SAAS.MDT.GETSPBTNSTATUS.SPL|{\"data\":{\"MSGID\":\"M1\",\"JLBH\":\"J1\",\"PERSONID\":\"P1\"}}",
                "SAAS.MDT.GETISSPLC.SPL|{\"data\":{\"MSGID\":\"M1\"}}" };
            foreach (string call in calls)
            {
                string[] opAndBody = call.Split('|');
                // Before and after three calls of each op, any established connection to port 5100
                // that was not present before counts as left open and fails the test.
                string[] before = StandInConnections();
                for (int i = 0; i < 3; i++)
                    Assert.Equal(0, (int)JObject.Parse(ProgramFixture.PostMdt(opAndBody[0], opAndBody[1]))["RetCode"]);
                Assert.Empty(StandInConnections().Except(before));
            }
        }
    }
}
