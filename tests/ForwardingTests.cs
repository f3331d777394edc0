using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Ops with no request class, forwarded by MDTService to the back end that the body's sysid chooses.
    /// </summary>
    [Collection("program")]
    public class ForwardingTests
    {
        private static readonly string MdtLog = Path.Combine(Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location), "logs", "MDT.log");

        private static JObject Forward(string op, string body)
        {
            return JObject.Parse(ProgramFixture.PostMdt(op, body));
        }

        [Fact]
        public void JsonBranchPostsThroughTheGateway()
        {
            // With sysid 999 the answer must carry RetCode 0 and the posted data's id 7 under
            // Data.
            JObject answer = Forward("BFPLAT.TEST.DATA", "{\"token\":\"T1\",\"sysid\":\"999\",\"data\":{\"id\":7}}");
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal(7, (int)answer["Data"]["id"]);
        }

        [Fact]
        public void FormBranchPostsDataSignedWithItsSecret()
        {
            // A new op name on each run keeps the regex below from matching a line that an earlier
            // run left in MDT.log, since Regex.Match takes the first match.
            string op = "POS.TEST." + Guid.NewGuid().ToString("N");
            Assert.Equal(7, (int)Forward(op, "{\"token\":\"T1\",\"sysid\":\"104\",\"data\":{\"id\":7}}")["Data"]["id"]);
            // The log masks the token as ***, so the signature is rebuilt below with the real
            // token T1; Singleline lets the timestamp and data groups span line breaks.
            Match form = Regex.Match(File.ReadAllText(MdtLog), "ERPPOS---" + op + "---syskey=BFPOS_KEY&timestamp=(.+?)&format=json&token=\\*\\*\\*&version=1.0&data=(.+?)&sign=(\\w+)", RegexOptions.Singleline);
            // The signed text is each field name followed by its value, in alphabetical name order
            // (data, format, syskey, timestamp, token, version), with the secret passed to Sign on
            // its own.
            Assert.Equal(ProgramFixture.Sign("BFPOS_SECRET", "data" + form.Groups[2].Value + "formatjsonsyskeyBFPOS_KEYtimestamp" + form.Groups[1].Value + "tokenT1version1.0"), form.Groups[3].Value);
        }

        [Fact]
        public void PosBranchesPostParamsJson()
        {
            // Both sysid 301 and sysid 302 must give id 7 back under Data; only the 302 body
            // carries a companyCode.
            Assert.Equal(7, (int)Forward("SAASPOS.TEST.OP", "{\"token\":\"T1\",\"sysid\":\"301\",\"data\":{\"id\":7}}")["Data"]["id"]);
            Assert.Equal(7, (int)Forward("POS.TEST.OP", "{\"token\":\"T1\",\"sysid\":\"302\",\"companyCode\":\"C9\",\"data\":{\"id\":7}}")["Data"]["id"]);
        }

        [Fact]
        public void ShopAndPrintBranchesPostTheirData()
        {
            string body = "{\"token\":\"T1\",\"sysid\":\"996\",\"data\":{\"id\":7}}";
            // Cookies are off in the handler, so the Cookie header set by hand below is the one
            // sent and Set-Cookie stays readable in the answer's headers.
            using var client = new HttpClient(new HttpClientHandler { UseCookies = false });
            // This call bypasses PostMdt so it can attach a session cookie; it signs the body with
            // the MDT secret to form the verifycode.
            using var request = new HttpRequestMessage(HttpMethod.Post, ProgramFixture.Url + "/api/MDT?source=MDT&dest=MDT&op=SH.TEST.OP&verifycode=" + ProgramFixture.Sign(ProgramFixture.MdtSecret, body));
            request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            request.Headers.Add("Cookie", "ASP.NET_SessionId=S1");
            using HttpResponseMessage response = client.Send(request);
            // Data comes back as JSON text of an array whose first item holds the posted id.
            Assert.Equal(7, (int)JArray.Parse((string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["Data"])[0]["id"]);
            // The session id sent in must come back in Set-Cookie with path /, the default path
            // ASP.NET Core writes for an appended cookie.
            Assert.Contains("ASP.NET_SessionId=S1; path=/", response.Headers.GetValues("Set-Cookie"));
            // For sysid 998 and 997 only RetCode 0 is checked.
            Assert.Equal(0, (int)Forward("SH.TEST.OP", "{\"token\":\"T1\",\"sysid\":\"998\",\"data\":{\"id\":7}}")["RetCode"]);
            Assert.Equal(0, (int)Forward("PRINT.TEST.OP", "{\"token\":\"T1\",\"sysid\":\"997\",\"data\":{\"id\":7}}")["RetCode"]);
        }

        [Fact]
        public void FileUploadAnswersAnErrorWhenItsAttachmentRowsCannotBeSaved()
        {
            // The file service answers the posted data, which carries no fileInfoList.
            JObject answer = Forward("BFPLAT.TEST.DATA", "{\"token\":\"T1\",\"sysid\":\"993\",\"jlbh\":\"5\",\"personid\":\"7\",\"data\":{\"id\":7}}");
            Assert.Equal((int)BravaliaStatusCode.ComponentError, (int)answer["RetCode"]);
        }
    }
}
