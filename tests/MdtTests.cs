/*
 * Tests of program start and of the MDT endpoint for ops with a request class: Initialize must
 * load the MDT app's secret, company and connection string from the BFPLAT tables and set up
 * C001's context, and a wrong verifycode is refused with WebApiVerifycodeInvalid.
 */
using Bravalia.Platform.DbUtils;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class MdtTests
    {
        [Fact]
        public void StartReadsTheBfplatTables()
        {
            DbContext.Initialize();
            BravaliaAppInfo app = ServiceUtils.Utils.AppInfoList["MDT"];
            Assert.Equal("MDT_SECRET", app.APPSECRET);
            Assert.Equal("C001", app.CompanyCode);
            Assert.Equal(ProgramFixture.Bfplat, app.ConnectionString);
            Assert.NotNull(DbContext.GetDbContext("C001"));
        }

        [Fact]
        public void MdtHandsASignedOpToItsRequestClass()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.AREALIST.QUERY", "{\"data\":{}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            // The expected RetMsg is the request class's own success text.
            Assert.Equal("扩展测试--调用成功", (string)answer["RetMsg"]);
        }

        [Fact]
        public void MdtRefusesAWrongVerifycode()
        {
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.MDT.AREALIST.QUERY", "{\"data\":{}}", "WRONG"));
            Assert.Equal((int)BravaliaStatusCode.WebApiVerifycodeInvalid, (int)answer["RetCode"]);
            // A forwarded op (sysid 999, no request class) gets the same refusal.
            answer = JObject.Parse(ProgramFixture.PostMdt("BFPLAT.BFLIB.FILE.UPLOAD", "{\"sysid\":\"999\",\"data\":{}}", "WRONG"));
            Assert.Equal((int)BravaliaStatusCode.WebApiVerifycodeInvalid, (int)answer["RetCode"]);
        }
    }
}
