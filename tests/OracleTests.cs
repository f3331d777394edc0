/*
 * Tests of request classes that query the Oracle database named in the settings, where no server
 * answers, so each query fails and the tests check the SQL that the program wrote to logs/DB.log.
 * Each request carries a new id, from a Guid or the tick count, so that Single finds the one log
 * line of this run.
 */
using System;
using System.IO;
using System.Linq;
using Bravalia.Platform.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Request classes that read the Oracle database of MDTWebApiConfig:db, where no server answers.
    /// </summary>
    [Collection("program")]
    public class OracleTests
    {
        private static readonly string DbLog = Path.Combine(Path.GetDirectoryName(typeof(SyriBex.Program).Assembly.Location), "logs", "DB.log");

        [Fact]
        public void SugarRequestClassLogsItsOracleSqlThenFails()
        {
            string authId = Guid.NewGuid().ToString("N");
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.DEPTLIST.QUERY", "{\"data\":{\"m_AuthId\":\"" + authId + "\",\"storeId\":\"1,2\",\"deptCode\":\"11\"}}"));
            Assert.Equal((int)BravaliaStatusCode.Error, (int)answer["RetCode"]);
            Assert.Equal("调用失败", (string)answer["RetMsg"]);
            // The logged SQL uses Oracle's colon parameters: storeId "1,2" becomes an IN list of
            // :p1 and :p2, and the deptCode prefix match joins '%' with ||.
            string sql = File.ReadAllLines(DbLog).Single(l => l.Contains("SAAS.MDT.DEPTLIST.QUERY---" + authId + "---SELECT "));
            Assert.Contains("FROM B2C_MDDY B2C_MDDY, BM BM1, BM BM2 WHERE", sql);
            Assert.Contains("BM1.FDBH IN (:p1, :p2)", sql);
            Assert.Contains("BM2.BMDM LIKE :deptCode0 || '%'", sql);
        }

        [Fact]
        public void RawSqlRequestClassLogsTheOracleFailure()
        {
            long fdbh = DateTime.Now.Ticks;
            JObject answer = JObject.Parse(ProgramFixture.PostMdt("SAAS.MDT.SHOP.QUERY", "{\"data\":{\"FDBH\":\"" + fdbh + "\"}}"));
            // Although the query fails, the answer is RetCode 0 with an empty Data array; the
            // failure shows only as an ERROR line carrying the ORA- message.
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Empty((JArray)answer["Data"]);
            string line = File.ReadAllLines(DbLog).Single(l => l.Contains(" and D.FDBH=" + fdbh + "---"));
            Assert.Contains("ERROR SAAS.MDT.SHOP.QUERY--- SELECT ", line);
            Assert.Contains("---ORA-", line);
        }

        [Theory]
        [InlineData("SAAS.MDT.JDSHGL.GETWXD.QUERY", "1")]
        [InlineData("SAAS.MDT.JDSHGL.GETWXD.QUERY", "2")]
        [InlineData("SAAS.MDT.JDSHGL.GETAZD.QUERY", "1")]
        [InlineData("SAAS.MDT.JDSHGL.GETAZD.QUERY", "2")]
        public void InstallQueriesWithoutGkdhKeepTheDateFilter(string op, string status)
        {
            string sjdh = DateTime.Now.Ticks.ToString();
            JObject answer = JObject.Parse(ProgramFixture.PostMdt(op, "{\"data\":{\"STATUS\":\"" + status + "\",\"APPID\":\"0\",\"SJDH\":\"" + sjdh + "\"}}"));
            Assert.Equal(0, (int)answer["RetCode"]);
            Assert.Empty((JArray)answer["Data"]);
            string line = File.ReadAllLines(DbLog).Single(l => l.Contains("R.LXDH='" + sjdh + "'"));
            // With no GKDH in the request, each of the four op and status pairs must keep the
            // sysdate-60 filter on ZXRQ.
            Assert.Contains("P.ZXRQ>=(sysdate-60)", line);
        }
    }
}
