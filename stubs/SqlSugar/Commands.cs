// A small stand-in for the SqlSugar ORM, written for this project's calls only.
// This file: command execution and transactions (IAdo), and entity INSERT / UPDATE / DELETE.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using Oracle.ManagedDataAccess.Client;

namespace SqlSugar
{
    public interface IInsertable<T>
    {
        int ExecuteCommand();
    }

    public interface IDeleteable<T>
    {
        int ExecuteCommand();
    }

    public interface IUpdateable<T>
    {
        IUpdateable<T> SetColumns(Expression<Func<T, T>> columns);
        IUpdateable<T> Where(Expression<Func<T, bool>> expression);
        int ExecuteCommand();
    }

    /// <summary>
    /// Runs commands for one client. Outside a transaction every command opens and closes its own
    /// connection; inside BeginTran..CommitTran/RollbackTran (or UseTran) all commands of the
    /// client run on the connection and transaction the client holds, opened by the first of
    /// them after its OnLogExecuting.
    /// </summary>
    internal sealed class SugarAdo : IAdo
    {
        private readonly SqlSugarClient m_client;
        private DbConnection m_conn;
        private DbTransaction m_tran;
        private bool m_inTran;

        public SugarAdo(SqlSugarClient client) { m_client = client; }

        public T Run<T>(string sql, List<SugarParameter> parameters, Func<DbCommand, T> work)
        {
            var dialect = m_client.Dialect;
            m_client.Aop.OnLogExecuting?.Invoke(sql, parameters.ToArray());
            bool own = !m_inTran;
            if (!own && m_tran == null) Open();
            var conn = own ? dialect.CreateConnection(m_client.CurrentConnectionConfig.ConnectionString) : m_conn;
            try
            {
                if (own) conn.Open();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = sql;
                cmd.Transaction = m_tran;
                if (cmd is OracleCommand oracle) oracle.BindByName = true;
                foreach (var p in parameters)
                {
                    var dp = cmd.CreateParameter();
                    // ODP.NET names carry no ':' marker; MySqlConnector accepts the '@' form.
                    dp.ParameterName = dialect.IsOracle ? p.ParameterName.TrimStart(':', '@') : "@" + p.ParameterName.TrimStart(':', '@');
                    dp.Value = dialect.ToDbValue(p.Value);
                    cmd.Parameters.Add(dp);
                }
                return work(cmd);
            }
            finally
            {
                if (own) conn.Dispose();
            }
        }

        public int Execute(string sql, List<SugarParameter> parameters) => Run(sql, parameters, cmd => cmd.ExecuteNonQuery());

        public void BeginTran()
        {
            // A second BeginTran throws here, and no connection opens until the first command
            // runs. SqlSugar's own BeginTran opens the connection and starts the transaction at
            // once, and does nothing if a transaction is already open.
            if (m_inTran) throw new InvalidOperationException("SqlSugar stand-in: a transaction is already open on this client.");
            m_inTran = true;
        }

        private void Open()
        {
            var conn = m_client.Dialect.CreateConnection(m_client.CurrentConnectionConfig.ConnectionString);
            try
            {
                conn.Open();
                m_tran = conn.BeginTransaction();
                m_conn = conn;
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }

        public void CommitTran()
        {
            if (!m_inTran) return;
            try { m_tran?.Commit(); }
            finally { Close(); }
        }

        /// <summary>Does nothing when no transaction is open (e.g. its connection failed to open).</summary>
        public void RollbackTran()
        {
            if (!m_inTran) return;
            try { m_tran?.Rollback(); }
            finally { Close(); }
        }

        private void Close()
        {
            m_tran?.Dispose();
            m_conn?.Dispose();
            m_tran = null;
            m_conn = null;
            m_inTran = false;
        }

        public DbResult<bool> UseTran(Action action)
        {
            var result = UseTran(() => { action(); return true; });
            return new DbResult<bool> { IsSuccess = result.IsSuccess, ErrorException = result.ErrorException, Data = result.IsSuccess };
        }

        /// <summary>Begin, run, commit; on any exception roll back and report it in the result.</summary>
        public DbResult<T> UseTran<T>(Func<T> action)
        {
            try
            {
                BeginTran();
                var data = action();
                CommitTran();
                return new DbResult<T> { IsSuccess = true, Data = data };
            }
            catch (Exception ex)
            {
                try { RollbackTran(); } catch { /* the original failure is the one reported */ }
                return new DbResult<T> { IsSuccess = false, ErrorException = ex };
            }
        }
    }

    internal static class EntitySql
    {
        public static List<string> KeyConditions(SqlContext ctx, EntityInfo info, object entity, string action)
        {
            if (info.Keys.Length == 0)
                throw new InvalidOperationException("SqlSugar stand-in: cannot " + action + " an entity of table " + info.TableName
                    + " because its class declares no [SugarColumn(IsPrimaryKey = true)] property.");
            return info.Keys.Select(k => k.Name + " = " + ctx.AddParameter(k.GetValue(entity))).ToList();
        }
    }

    internal sealed class SugarInsertable<T> : IInsertable<T>
    {
        private readonly SqlSugarClient m_db;
        private readonly T m_entity;

        public SugarInsertable(SqlSugarClient db, T entity) { m_db = db; m_entity = entity; }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Get(typeof(T));
            var ctx = new SqlContext(m_db.Dialect);
            var values = info.Columns.Select(c => ctx.AddParameter(c.GetValue(m_entity))).ToList();
            var sql = "INSERT INTO " + info.TableName + " (" + string.Join(", ", info.Columns.Select(c => c.Name))
                      + ") VALUES (" + string.Join(", ", values) + ")";
            return m_db.Runner.Execute(sql, ctx.Parameters);
        }
    }

    internal sealed class SugarDeleteable<T> : IDeleteable<T>
    {
        private readonly SqlSugarClient m_db;
        private readonly T m_entity;

        public SugarDeleteable(SqlSugarClient db, T entity) { m_db = db; m_entity = entity; }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Get(typeof(T));
            var ctx = new SqlContext(m_db.Dialect);
            var where = EntitySql.KeyConditions(ctx, info, m_entity, "delete");
            return m_db.Runner.Execute("DELETE FROM " + info.TableName + " WHERE " + string.Join(" AND ", where), ctx.Parameters);
        }
    }

    /// <summary>
    /// Updateable(entity): SET every non-key column WHERE the key(s) match (or the given Where).
    /// Updateable&lt;T&gt;(): SET only the SetColumns members, WHERE the given Where (required).
    /// </summary>
    internal sealed class SugarUpdateable<T> : IUpdateable<T>
    {
        private readonly SqlSugarClient m_db;
        private readonly T m_entity;
        private readonly bool m_hasEntity;
        private readonly SqlContext m_ctx;
        private readonly List<string> m_sets = new List<string>();
        private readonly List<string> m_where = new List<string>();

        public SugarUpdateable(SqlSugarClient db, T entity)
        {
            m_db = db;
            m_entity = entity;
            m_hasEntity = entity != null;
            m_ctx = new SqlContext(db.Dialect);
        }

        public IUpdateable<T> SetColumns(Expression<Func<T, T>> columns)
        {
            var translator = new ExprTranslator(m_ctx, columns, null);
            foreach (var kv in translator.Projection(columns.Body)) m_sets.Add(kv.Value + " = " + kv.Key);
            return this;
        }

        public IUpdateable<T> Where(Expression<Func<T, bool>> expression)
        {
            m_where.Add(new ExprTranslator(m_ctx, expression, null).Predicate(expression.Body));
            return this;
        }

        public int ExecuteCommand()
        {
            var info = EntityInfo.Get(typeof(T));
            var sets = new List<string>(m_sets);
            var where = new List<string>(m_where);
            if (m_hasEntity && sets.Count == 0)
                sets.AddRange(info.Columns.Where(c => !info.Keys.Contains(c)).Select(c => c.Name + " = " + m_ctx.AddParameter(c.GetValue(m_entity))));
            if (m_hasEntity && where.Count == 0)
                where.AddRange(EntitySql.KeyConditions(m_ctx, info, m_entity, "update"));
            if (sets.Count == 0)
                throw new InvalidOperationException("SqlSugar stand-in: nothing to update in table " + info.TableName + " (no SetColumns).");
            if (where.Count == 0)
                throw new InvalidOperationException("SqlSugar stand-in: refusing to update every row of " + info.TableName + " (no Where).");
            var sql = "UPDATE " + info.TableName + " SET " + string.Join(", ", sets) + " WHERE " + string.Join(" AND ", where);
            return m_db.Runner.Execute(sql, m_ctx.Parameters);
        }
    }
}
