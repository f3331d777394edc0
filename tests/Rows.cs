using Bravalia.Platform.Utils;

namespace BackEnd.Tests
{
    /// <summary>
    /// The BFPLAT rows every test reads: loaded once, before the program starts.
    /// </summary>
    public static class Rows
    {
        public static void Load()
        {
            foreach (string table in new[] { "applist", "apilist", "apijsonrule", "api_permission", "iplist", "login_user", "LOGIN_COMPANY", "app_channel" })
                ProgramFixture.Execute("DELETE FROM " + table);
            App("MDT", "MDT_SECRET", "U1");
            ProgramFixture.Execute("INSERT INTO login_user (ID, COMPANY) VALUES (@id, @company)", ("@id", "U1"), ("@company", "C001"));
            ProgramFixture.Execute("INSERT INTO LOGIN_COMPANY (COMPANY, NAME, DBTYPE, CONNECTION) VALUES (@company, @name, 0, @connection)",
                ("@company", "C001"), ("@name", "test company"), ("@connection", ProgramFixture.Bfplat));
            // Gateway: BFPLAT's op BFPLAT.TEST.ECHO goes to the stand-in for MDT and BFPLAT; MDT's own
            // entry of that op points BFPLAT at the gateway (WebRequestUtils.ProcessBFPLATFun). MDT may
            // call from this machine, SHOP only from 10.0.0.1.
            App("BFPLAT", "BFPLAT_SECRET", "U1");
            App("SHOP", "SHOP_SECRET", "U1");
            ProgramFixture.Execute("INSERT INTO iplist (APPKEY, INX, IP) VALUES (@key, 1, @ip)", ("@key", "MDT"), ("@ip", "127.0.0.1"));
            ProgramFixture.Execute("INSERT INTO iplist (APPKEY, INX, IP) VALUES (@key, 1, @ip)", ("@key", "SHOP"), ("@ip", "10.0.0.1"));
            Api("A1", "BFPLAT.TEST.ECHO", "BFPLAT");
            Api("A2", "BFPLAT.TEST.ECHO", "MDT");
            Permission("A1", "MDT", ProgramFixture.StandInUrl + "/echo");
            Permission("A1", "BFPLAT", ProgramFixture.StandInUrl + "/echo");
            Permission("A2", "BFPLAT", ProgramFixture.Url);
            // MDTService's forwarding to the platform (sysid 999, 993) calls BFPLAT.TEST.DATA, a back end
            // that answers with the data posted.
            Api("A3", "BFPLAT.TEST.DATA", "BFPLAT");
            Permission("A3", "MDT", ProgramFixture.StandInUrl + "/data");
            Channel("M1", BravaliaPlatChannel.MeiTuanWaiMai, "MT_APPID", "MT_KEY");
            Channel("M1", BravaliaPlatChannel.ELM, "ELM_APPID", "ELM_KEY");
            // The platform ops of the request classes (BFPLATService, BFLIBService, /api/Picture; the
            // image and on-sale ops as the stand-in's pz.json names them) go for MDT to the back end
            // that answers with the data posted; so does SAAS.MDT.PIC.UPLOAD, which /api/Pic sends as
            // MDT_TEST, signed with MDT's secret.
            string[] ops = { "BFPLAT.BFLIB.USERINFO.CHECKLOGIN", "BFPLAT.BFLIB.NAV.MENULIST.GET", "BFPLAT.BFLIB.PRIVILEGE.MENU.CHECK", "BFPLAT.BFLIB.TASK.QUERY",
                "BFPLAT.B2COUT.DEPARTMENT.QUERY", "BFPLAT.B2COUT.STORELIST.QUERY", "BFPLAT.B2COUT.SRCH.PRODUCTARRAY.QUERY", "BFPLAT.B2COUT.SRCH.SKUARRAY.QUERY",
                "BFPLAT.B2COUT.SRCH.MERCHANTARRAY.QUERY", "BFPLAT.B2COUT.SPFLSX.QUERY", "BFPLAT.B2COUT.SPXXSX.QUERY", "BFPLAT.B2CERP.MUTIAPI.STOCK.LIST",
                "BFPLAT.B2COUT.DEPTSTORESHOP.QUERY", "BFPLAT.B2COUT.SPXSMDATA.QUERY", "BFPLAT.B2COUT.SKULIST.UPDATE", "BFPLAT.B2CIN.SKU.ONSALE.MODIFY",
                "BFPLAT.B2CIN.MULERPSKU.ONSALE.MODIFY", "BFPLAT.B2COUT.PRODUCTLIST.QUERY", "BFPLAT.B2CIN.PRODUCT.UPDATE", "BFPLAT.B2COUT.SKUINFO.QUERY",
                "BFPLAT.B2CINT.SPXX.SPLIT", "BFPLAT.B2COUT.CATEGORYSPXX.QUERY", "BFPLAT.B2COUT.IMAGE.QUERY", "BFPLAT.B2CIN.IMAGE.UPLOAD",
                "BFPLAT.B2CIN.IMAGE.DELETE", "BFPLAT.B2COUT.ONSALE.QUERY", "BFPLAT.B2CIN.ONSALE.UPDATE" };
            for (int i = 0; i < ops.Length; i++)
            {
                Api("P" + i, ops[i], "BFPLAT");
                Permission("P" + i, "MDT", ProgramFixture.StandInUrl + "/data");
            }
            App("MDT_TEST", "MDT_SECRET", "U1");
            Api("PIC", "SAAS.MDT.PIC.UPLOAD", "BFPLAT");
            Permission("PIC", "MDT_TEST", ProgramFixture.StandInUrl + "/data");
            // MDT_SKU (the platform app of the stand-in's company C002) may search products only.
            App("MDT_SKU", "MDT_SECRET", "U1");
            Permission("P" + System.Array.IndexOf(ops, "BFPLAT.B2COUT.SRCH.PRODUCTARRAY.QUERY"), "MDT_SKU", ProgramFixture.StandInUrl + "/data");
        }

        public static void App(string key, string secret, string user)
        {
            ProgramFixture.Execute("INSERT INTO applist (APPKEY, APPSECRET, DESCRIPT, USERID) VALUES (@key, @secret, @key, @user)",
                ("@key", key), ("@secret", secret), ("@user", user));
        }

        public static void Api(string id, string name, string app)
        {
            ProgramFixture.Execute("INSERT INTO apilist (APIID, APINAME, APPKEY, DESCRIPT) VALUES (@id, @name, @app, @name)",
                ("@id", id), ("@name", name), ("@app", app));
        }

        public static void Permission(string api, string source, string url)
        {
            ProgramFixture.Execute("INSERT INTO api_permission (APIID, SOURCEKEY, URL) VALUES (@api, @source, @url)",
                ("@api", api), ("@source", source), ("@url", url));
        }

        public static void Channel(string id, BravaliaPlatChannel code, string appid, string appkey)
        {
            ProgramFixture.Execute("INSERT INTO app_channel (ID, CHANNEL_CODE, CHANNEL_APPID, CHANNEL_APPKEY) VALUES (@id, @code, @appid, @appkey)",
                ("@id", id), ("@code", (long)code), ("@appid", appid), ("@appkey", appkey));
        }
    }
}
