/*
 * Tests of the /api gateway and of the platform helpers behind it: signed calls forwarded to their
 * target, each refusal code, channel lookups, and the DbContext table and transaction helpers.
 * PostApi builds the gateway query string with a fixed requestid R1, which a forwarded answer
 * echoes as its Signature. The database tests call DbContext.Initialize first and then work on
 * company C001's database.
 */
using System;
using Bravalia.Platform.Dao;
using Bravalia.Platform.DbUtils;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using SqlSugar;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("program")]
    public class GatewayTests
    {
        private static JObject PostApi(string source, string dest, string op, string body, string verifycode)
        {
            return JObject.Parse(ProgramFixture.Post($"/api?source={source}&dest={dest}&op={op}&verifycode={verifycode}&requestid=R1", body));
        }

        [Fact]
        public void GatewayForwardsASignedCallToItsTarget()
        {
            // The caller signs the body with its "files" array blanked.
            string body = "{\"data\":{\"id\":7,\"files\":[\"a.png\"]}}";
            // The verifycode signs the body with the files value replaced by an empty string,
            // while the posted body keeps the array; the answer's Data.Data must still equal the
            // posted data, array included.
            JObject answer = PostApi("MDT", "BFPLAT", "BFPLAT.TEST.ECHO", body, ProgramFixture.Sign("MDT_SECRET", "{\"data\":{\"id\":7,\"files\":\"\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Equal("R1", (string)answer["Signature"]);
            Assert.Equal(JObject.Parse(body)["data"].ToString(), answer["Data"]["Data"].ToString());
        }

        [Fact]
        public void GatewayRefusesBadCalls()
        {
            string body = "{\"data\":{}}";
            string mdt = ProgramFixture.Sign("MDT_SECRET", body);
            // Each call below breaks one thing: an unknown source, a wrong verifycode, a correctly
            // signed call from SHOP that fails the IP check, an unknown op, and MDT as both source
            // and destination.
            Assert.Equal((int)BravaliaStatusCode.NullApplication, (int)PostApi("NOBODY", "BFPLAT", "BFPLAT.TEST.ECHO", body, mdt)["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.VerifyFailed, (int)PostApi("MDT", "BFPLAT", "BFPLAT.TEST.ECHO", body, "WRONG")["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.IpFailed, (int)PostApi("SHOP", "BFPLAT", "BFPLAT.TEST.ECHO", body, ProgramFixture.Sign("SHOP_SECRET", body))["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.NullAction, (int)PostApi("MDT", "BFPLAT", "NO.SUCH.OP", body, mdt)["RetCode"]);
            Assert.Equal((int)BravaliaStatusCode.NoAuthorization, (int)PostApi("MDT", "MDT", "BFPLAT.TEST.ECHO", body, mdt)["RetCode"]);
        }

        [Fact]
        public void ProcessBFPLATFunCallsAnOpThroughTheGateway()
        {
            // Initialize must run before AppInfoList is read; the op's answer must bring the
            // posted id back under Data.
            DbContext.Initialize();
            string data = WebRequestUtils.ProcessBFPLATFun(ServiceUtils.Utils.AppInfoList["MDT"].ApiList, "BFPLAT.TEST.ECHO", "{\"id\":7}", "BFPLAT_SECRET");
            Assert.Equal(7, (int)JObject.Parse(data)["Data"]["id"]);
        }

        [Fact]
        public void GetAppChannelInfoReadsTheChannelRows()
        {
            DbContext.Initialize();
            // M1 has two channel rows: the ELM row gives its app id, and KouBei, which has no row,
            // gives null.
            Assert.Equal(2, ServiceUtils.Utils.GetAppChannelInfo("M1").Count);
            Assert.Equal("ELM_APPID", ServiceUtils.Utils.GetAppChannelInfo("M1", BravaliaPlatChannel.ELM).CHANNEL_APPID);
            Assert.Null(ServiceUtils.Utils.GetAppChannelInfo("M1", BravaliaPlatChannel.KouBei));
        }

        [Fact]
        public void CompanyContextCommitsUseTran()
        {
            DbContext.Initialize();
            DbContext company = DbContext.GetDbContext("C001");
            // UseTran returns the lambda's result, here one inserted row, and after the commit the
            // row must be visible through a new instance.
            Assert.Equal(1, company.UseTran(db => new LOGIN_COMPANY { COMPANY = "TRAN_OK" }.Insert(db)));
            Assert.Single(new LOGIN_COMPANY().Query(company.GetInstance()).Where(c => c.COMPANY == "TRAN_OK").ToList());
        }

        [Fact]
        public void TableClassesWriteTheirOwnTables()
        {
            DbContext.Initialize();
            SqlSugarClient db = DbContext.GetDbContext("C001").GetInstance();
            // The tick count gives new keys on each run, so Assert.Single holds even if rows from
            // earlier runs remain.
            long hyid = DateTime.Now.Ticks;
            Assert.Equal(1, new HYXX_PLAT_SHOP { HYID = hyid }.Insert(db));
            Assert.Single(new HYXX_PLAT_SHOP().Query(db).Where(s => s.HYID == hyid).ToList());
            Assert.Equal(1, new HYXX_SHOP_CHANNEL { HYID = hyid, COMPANY = "C001", CRMHYID = "7", CHANNEL_CODE = "1" }.Insert(db));
            Assert.Single(new HYXX_SHOP_CHANNEL().Query(db).Where(s => s.HYID == hyid).ToList());
            LOGIN_USER user = new LOGIN_USER { ID = "U" + hyid, COMPANY = "C001" };
            user.Insert(db);
            // After COMPANY changes, the update must touch exactly one row, and deleting that user
            // must then remove exactly one.
            user.COMPANY = "C002";
            Assert.Equal(1, user.Update(db));
            Assert.Equal(1, user.Delete(db));
        }

        [Fact]
        public void SetApiInfoTakesAnApiWithNoPermission()
        {
            // Passes as long as SetApiInfo throws nothing for an empty api info with a null
            // permission.
            new SyriBex.MDTService().SetApiInfo(new BravaliaApiInfo(), null);
        }

        [Fact]
        public void UseTranRollsBackAndRethrows()
        {
            DbContext.Initialize();
            DbContext company = DbContext.GetDbContext("C001");
            // The lambda's exception must come out with its own type, and the insert made before
            // it must be gone afterward.
            Assert.Throws<InvalidOperationException>(() => company.UseTran(db =>
            {
                new LOGIN_COMPANY { COMPANY = "TRAN_UNDONE" }.Insert(db);
                throw new InvalidOperationException("undone");
            }));
            Assert.Empty(new LOGIN_COMPANY().Query(company.GetInstance()).Where(c => c.COMPANY == "TRAN_UNDONE").ToList());
        }
    }
}
