/*
 * Confirms that an installation order is finished, using the JSON request in data. Execute first
 * runs its checks: the inner and outer body codes must differ, and each fee item's quantity must
 * be non-negative and within its AZFYBZ limit. The order's STATUS must not be above 2, the
 * installer phone must map to a SHRYXX name, and neither body code may already exist on AZD. It
 * then sends one PL/SQL block that stamps the order and rewrites its fee rows, then one block per
 * charged item, and finally an update of the order totals. Any failed check or exception returns
 * ExceptionError with a message.
 */
using System;
using System.Globalization;
using Bravalia.Platform.Utils;
using BFLogFactory;
using System.Data;
using SyriBex;
using Newtonsoft.Json.Linq;

namespace SyriBex.Request
{
    /// <summary>
    /// 安装单确认完成
    /// </summary>
    [MDTRequestDescription(OpType = "SAAS.MDT.JDSHGL.AZD_QRWC")]
    public class Azd_QrwcRequest : MDTRequest
    {
        /// <summary>
        /// Raw request; Execute parses its ToString text as a JSON object.
        /// </summary>
        public Object data;

        readonly string OP_METHOD = "SAAS.MDT.JDSHGL.AZD_QRWC";

        public override string GetApiName()
        {
            return OP_METHOD;
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling apostrophes, so a'b becomes
        /// a''b. Null, which JObject's indexer returns for a missing key, becomes an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        public override BravaliaInterfaceResult Execute(MDTServiceContext mdtServiceContext, LogWriter log)
        {
            try
            {
                string strSql = string.Empty;
                JObject jo;
                jo = JObject.Parse(data.ToString());
                string sql = "";

                string constrs = "";
                // Reads the dbs key, while both query requests read db.
                constrs = ConfigHelper.GetAppSetting("MDTWebApiConfig", "dbs");
                MDTCommonFun mdt = new MDTCommonFun();
              
                //判断内外码不能相同
                if (jo["JSM_N"].Equals(jo["JSM_W"]))
                {
                    log.Debug(OP_METHOD + "内外码重复");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "内外码重复" };
                }
                
                //获取安装项目，
                JArray mfxmList = JArray.Parse(jo["mfxmList"].ToString() == null ? "" : jo["mfxmList"].ToString());
                for (int i = 0; i < mfxmList.Count; i++)
                {
                    // An empty quantity is written back as "0" so the charging loop below can
                    // parse it too; such items pass every check and are never charged.
                    if (string.IsNullOrEmpty(mfxmList[i]["SL"].ToString()))
                    {
                        mfxmList[i]["SL"] = "0";
                    }
                    double sl = double.Parse(mfxmList[i]["SL"].ToString());
                    if (sl < 0)//数量不能小于0
                    {
                        log.Debug(OP_METHOD + mfxmList[i]["XMMC"] + "数量不允许是小数");
                        return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = mfxmList[i]["XMMC"] + "数量不允许是小数" };
                    }
                    else
                    {
                        // nvl turns a missing limit into 99999999. An XMID with no AZFYBZ row
                        // leaves Rows[0] out of range, which throws into the catch.
                        sql = "select nvl(SL,99999999) SL from AZFYBZ where ID='" + SqlText(mfxmList[i]["XMID"]) + "'";
                        DataTable dt = MDTCommonFun.Table(constrs, sql, OP_METHOD);
                        // A limit applies only when it is above zero: limit 2 rejects quantity 3
                        // and accepts 2, while limit 0 accepts any quantity.
                        if (double.Parse(dt.Rows[0]["SL"].ToString()) < sl && double.Parse(dt.Rows[0]["SL"].ToString()) > 0)//数量不能超过限制数量
                        {
                            log.Debug(OP_METHOD + mfxmList[i]["XMMC"] + "数量超过限制数量" + dt.Rows[0]["SL"].ToString());
                            return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = mfxmList[i]["XMMC"] + "数量超过限制数量" + dt.Rows[0]["SL"].ToString() };
                        }
                    }
                }

                string SJMC = string.Empty;//获取登录人员名称

                //检查单据状态
                sql = "select JLBH from AZD where JLBH='" + SqlText(jo["DJBH"]) + "' and STATUS>2";
                // A row here means STATUS is already above 2 (this method itself sets 3), so the
                // order is refused.
                DataTable dt1 = MDTCommonFun.Table(constrs, sql, OP_METHOD);
                if (dt1.Rows.Count > 0)//状态不对不能操作
                {
                    log.Debug(OP_METHOD + "状态不对不能操作");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "状态不对不能操作" };
                }
                //检查安装电话在系统人员是否存在【如果不存在，予以告知。】
                sql = "select NAME from SHRYXX where LXDH='" + SqlText(jo["SJDH"]) + "'";
                dt1 = MDTCommonFun.Table(constrs, sql, OP_METHOD);
                if (dt1.Rows.Count > 0)
                { SJMC = dt1.Rows[0]["NAME"].ToString(); }
                else
                {
                    log.Debug(OP_METHOD + "安装人员电话在本系统不存在");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "安装人员电话在本系统不存在" };
                }

                // Each body code must be new across AZD. It is checked against the same column the
                // update writes it to: the inner code against XLH2, the outer code against XLH1.
                sql = "select 1 from AZD where XLH2='" + SqlText(jo["JSM_N"]) + "' or XLH1='" + SqlText(jo["JSM_W"]) + "'";
                dt1 = MDTCommonFun.Table(constrs, sql, OP_METHOD);
                if (dt1.Rows.Count > 0)//机身码已存在
                {
                    log.Debug(OP_METHOD + "机身码已存在");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "机身码已存在" };
                }


                // djbz sums all charges (both extra fees plus each item's price times quantity),
                // while djys sums only the two extra fees. They end up as DJYSJE and DJJE.
                double djbz = 0;
                double djys = 0;

                //开始更新
                sql = "begin update AZD set XLH2='" + SqlText(jo["JSM_N"]) + "',XLH1='" + SqlText(jo["JSM_W"]) + "',SJFYLRR=-1,SJFYLRRMC='" + SqlText(SJMC) + "',SJFYLRRQ=sysdate";
                sql += ",FYSHR=-1,FYSHRMC='" + SqlText(SJMC) + "',FYSHRQ=sysdate,STATUS=3 where JLBH='" + SqlText(jo["DJBH"]) + "';";
                sql += "delete from AZDFY where JLBH='" + SqlText(jo["DJBH"]) + "' and SFXM not in (76,77);";

                //购分单(62)
                if (jo.Property("GFJE") == null || jo["GFJE"].ToString() == "")
                {
                    jo["GFJE"] = "0";
                }
                double gfje = double.Parse(jo["GFJE"].ToString());
                // Invariant formatting keeps a dot as the decimal separator, so 12.5 stays 12.5 in
                // the SQL. The same value goes into both BCYJ and BCSJ.
                string gfjeText = gfje.ToString(CultureInfo.InvariantCulture);
                sql += " insert into AZDFY (JLBH,INX,SFXM,BCYJ,BCSJ,BZ,SL)";
                sql += " values ('" + SqlText(jo["DJBH"]) + "',11,62," + gfjeText + "," + gfjeText + ",'" + SqlText(jo["GFJE_BZ"]) + "',0);";
                djbz += gfje;
                djys += gfje;
                //翻零费(63)
                if (jo.Property("FLJE") == null || jo["FLJE"].ToString() == "")
                {
                    jo["FLJE"] = "0";
                }
                double flje = double.Parse(jo["FLJE"].ToString());
                string fljeText = flje.ToString(CultureInfo.InvariantCulture);
                sql += " insert into AZDFY (JLBH,INX,SFXM,BCYJ,BCSJ,BZ,SL)";
                sql += " values ('" + SqlText(jo["DJBH"]) + "',12,63," + fljeText + "," + fljeText + ",'" + SqlText(jo["FLJE_BZ"]) + "',0);";
                djbz += flje;
                djys += flje;
                sql += " end;";
                int flag = MDTCommonFun.ExecuteNonQuery(constrs, sql, OP_METHOD);
                // A positive helper result counts as failure here and in the item loop; the final
                // update succeeds only on exactly zero.
                if (flag > 0)
                {
                    log.Debug(OP_METHOD + "insert AZDFY 执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "insert AZDFY 执行失败" };
                }

                //循环更新所有收费项目,插入安装收费表中，
                int INX = 13;
                // Item rows continue after INX 11 and 12, and INX rises only for written items. If
                // the second of three items is skipped, the other two get 13 and 14.
                for (int i = 0; i < mfxmList.Count; i++)
                {
                    double sl = double.Parse(mfxmList[i]["SL"].ToString());
                    if (mfxmList[i]["BJ_XZ"].ToString() == "1" && sl > 0)
                    {
                        // Updates this item's fee row, and inserts it when sql%notfound reports no
                        // match. BCYJ is SFBZ times SL, e.g. 50 × 2 = 100, while BCSJ is 0.
                        sql = "begin update AZDFY set BCYJ= " + double.Parse(mfxmList[i]["SFBZ"].ToString()) * sl;
                        sql += " ,BCSJ=0,SL= " + sl.ToString(CultureInfo.InvariantCulture) + " where JLBH='" + SqlText(jo["DJBH"]) + "' and SFXM='" + SqlText(mfxmList[i]["XMID"]) + "';";
                        sql += "if sql%notfound then ";
                        sql += "insert into AZDFY (JLBH,INX,SFXM,BCYJ,BCSJ,SL) ";
                        sql += " values ('" + SqlText(jo["DJBH"]) + "'," + INX + ",'" + SqlText(mfxmList[i]["XMID"]) + "'," + double.Parse(mfxmList[i]["SFBZ"].ToString()) * sl + ",0," + sl.ToString(CultureInfo.InvariantCulture) + ");";
                        sql += "end if; end; ";

                        flag = MDTCommonFun.ExecuteNonQuery(constrs, sql, OP_METHOD);
                        if (flag > 0)
                        {
                            log.Debug(OP_METHOD + "update AZDFY 执行失败");
                            return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "update AZDFY 执行失败" };
                        }
                        // Items add only to djbz. With GFJE 10, FLJE 5 and that 100 item, DJJE
                        // becomes 15 and DJYSJE 115, rounded to two places by the database.
                        djbz += double.Parse(mfxmList[i]["SFBZ"].ToString()) * sl;
                        INX = INX + 1;
                    }
                }

                //更新安装单收费
                sql = "update AZD set DJJE=round(" + djys + ",2),DJYSJE=round(" + djbz + ",2) where JLBH='" + SqlText(jo["DJBH"]) + "'";
                flag = MDTCommonFun.ExecuteNonQuery(constrs, sql, OP_METHOD);
                if (flag == 0)
                {
                    log.Debug(OP_METHOD + "执行成功");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.Success, RetMsg = "调用成功" };
                }
                else
                {
                    log.Debug(OP_METHOD + "update AZD 执行失败");
                    return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "update AZD 执行失败" };
                }
            }
            catch (Exception ex)
            {
                log.Error(OP_METHOD + "异常---" + ex.Message);
                return new BravaliaInterfaceResult { RetCode = BravaliaStatusCode.ExceptionError, RetMsg = "调用失败" + ex.Message };
            }
        }
    }

}
