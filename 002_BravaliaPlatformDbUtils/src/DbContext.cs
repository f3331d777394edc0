/*
 * Builds a static registry of named database connection settings and hands out SqlSugar clients
 * for them. Entries come first from the DbConnections section of appsettings.json, then from
 * LOGIN_COMPANY rows read through the BFPLAT entry. Initialize must run before GetDbContext,
 * because it creates the shared dictionary. Each DbContext holds only its ConnectionConfig, and
 * GetInstance and both UseTran overloads build a new client on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlSugar;
using Microsoft.Extensions.Configuration;

namespace Bravalia.Platform.DbUtils
{
    public class DbContext
    {
        private const string CFG_NAME = "appsettings.json";

        private const string CFG_DB_FIELD = "DbConnections";
        private const string CFG_DB_DBTYPE_FIELD = "DbType";
        private const string CFG_DB_CONNSTRING_FIELD = "ConnectionString";


        /// <summary>
        /// Keyed by config section name or company code; the first entry for a key wins.
        /// </summary>
        private static Dictionary<string, DbContext> m_dbcontext_list;


        private readonly ConnectionConfig m_cnnectConfig;


        public static void Initialize()
        {
            // Replaces any earlier registry, so calling Initialize again rebuilds it.
            m_dbcontext_list = new Dictionary<string, DbContext>();

            var cfg = new ConfigurationBuilder().AddJsonFile(CFG_NAME).Build();
            var sections = cfg.GetSection(CFG_DB_FIELD).GetChildren();
            foreach (var sec in sections)
            {

                // Sections whose name is already registered, or whose ConnectionString is empty,
                // are skipped.
                if (!m_dbcontext_list.ContainsKey(sec.Key))
                {
                    string electionString = sec[CFG_DB_CONNSTRING_FIELD];
                    if (!string.IsNullOrEmpty(electionString))
                    {
                        int dbtype = sec[CFG_DB_DBTYPE_FIELD].ObjToInt();

                        // A number that is a defined DbType value is used as is; any other, such
                        // as 999, falls back to MySql.
                        var dctxcfg = new ConnectionConfig()
                        {
                            DbType = Enum.IsDefined(typeof(DbType), dbtype) ?
                                (DbType)Enum.Parse(typeof(DbType), dbtype.ToString()) : DbType.MySql,
                            ConnectionString = electionString,
                            InitKeyType = InitKeyType.Attribute,
                            IsAutoCloseConnection = true
                        };


                        m_dbcontext_list.Add(sec.Key, new DbContext(dctxcfg));
                    }
                }
            }

           
            // Needs a BFPLAT section in the config file, or GetDbContext throws here. Company rows
            // are read second, so a config section sharing a COMPANY code keeps its own settings.
            List<LOGIN_COMPANY> items = (new LOGIN_COMPANY ()).Query(DbContext.GetDbContext("BFPLAT").GetInstance()).ToList ();
            foreach (LOGIN_COMPANY line in items)
            {
                if (!m_dbcontext_list.ContainsKey(line.COMPANY))
                {
                    string electionString =  line.CONNECTION;
                    if (!string.IsNullOrEmpty(electionString))
                    {
                        int dbtype = line.DBTYPE;

                        var dctxcfg = new ConnectionConfig()
                        {
                            DbType = Enum.IsDefined(typeof(DbType), dbtype) ?
                                (DbType)Enum.Parse(typeof(DbType), dbtype.ToString()) : DbType.MySql,
                            ConnectionString = electionString,
                            InitKeyType = InitKeyType.Attribute,
                            IsAutoCloseConnection = true
                        };


                        m_dbcontext_list.Add(line.COMPANY, new DbContext(dctxcfg));
                    }
                }
            }
        }


        /// <summary>
        /// An unknown name throws a plain Exception instead of returning null.
        /// </summary>
        public static DbContext GetDbContext(string name)
        {
            if (!m_dbcontext_list.TryGetValue(name, out DbContext ctx))
            {
                throw new Exception("指定数据库链接设置不存在！");
            }

            return ctx;
        }


        private DbContext(ConnectionConfig cfg)
        {
            m_cnnectConfig = cfg;
        }


        public void UseTran(Action<SqlSugarClient> action)
        {
            SqlSugarClient db = GetInstance();
            // The transaction runs on a separate client with the same config, so only work done
            // through the callback's argument joins it.
            var tranClient = new SqlSugarClient(db.CurrentConnectionConfig);

            var result = tranClient.Ado.UseTran(() =>  action(tranClient));
            // Ado.UseTran catches failures inside the callback, and they are rethrown here.
            if (!result.IsSuccess)
            {
                throw result.ErrorException;
            }

        }

        public T UseTran<T>(Func<SqlSugarClient, T> func)
        {
            SqlSugarClient db = GetInstance();
            var tranClient = new SqlSugarClient(db.CurrentConnectionConfig);

            var result = tranClient.Ado.UseTran(() => func( tranClient));
            if (!result.IsSuccess)
            {
                throw result.ErrorException;
            }

            // Reached only when the transaction succeeded.
            return result.Data;
        }



        public SqlSugarClient GetInstance()
        {
            // IsAutoCloseConnection closes the connection after each operation.
            return new SqlSugarClient(m_cnnectConfig);
        }

    }
}
