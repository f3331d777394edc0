// A small stand-in for the SqlSugar ORM, written for this project's calls only.
// This file: attributes, enums, settings, results, parameters, AOP hooks and the client itself.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SqlSugar
{
    /// <summary>Maps a class to a table; looked up with inherit so subclasses map to the base's table.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SugarTableAttribute : Attribute
    {
        public SugarTableAttribute(string tableName) { TableName = tableName; }
        public string TableName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SugarColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
    }

    /// <summary>The numbers matter: settings and LOGIN_COMPANY.DBTYPE store them (0 = MySql, 3 = Oracle).</summary>
    public enum DbType { MySql = 0, Oracle = 3 }

    public enum InitKeyType { SystemTable = 0, Attribute = 1 }

    public enum OrderByType { Asc = 0, Desc = 1 }

    public class ConnectionConfig
    {
        public string ConnectionString { get; set; }
        public DbType DbType { get; set; }
        public bool IsAutoCloseConnection { get; set; }
        public InitKeyType InitKeyType { get; set; }
    }

    public class DbResult<T>
    {
        public bool IsSuccess { get; set; }
        public Exception ErrorException { get; set; }
        public T Data { get; set; }
    }

    public class SugarParameter
    {
        public SugarParameter(string name, object value) { ParameterName = name; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Only named by callers; never used for conditions.</summary>
    public interface IConditionalModel { }

    public class AopProvider
    {
        /// <summary>Called with the SQL text and its parameters before each command runs.</summary>
        public Action<string, SugarParameter[]> OnLogExecuting { get; set; }
    }

    public interface IContextMethods
    {
        string SerializeObject(object value);
    }

    internal sealed class ContextMethods : IContextMethods
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        /// <summary>
        /// Serializes with System.Text.Json and relaxed escaping, so non-ASCII text stays as is;
        /// SqlSugar's own SerializeObject goes through Newtonsoft.Json, whose output for values
        /// such as dates and enums can differ.
        /// </summary>
        public string SerializeObject(object value) => JsonSerializer.Serialize(value, Options);
    }

    public interface IAdo
    {
        void BeginTran();
        void CommitTran();
        void RollbackTran();
        DbResult<bool> UseTran(Action action);
        DbResult<T> UseTran<T>(Func<T> action);
    }

    public static class SugarExtensions
    {
        /// <summary>Converts to int; null, DBNull or an unparsable value give 0.</summary>
        public static int ObjToInt(this object value)
        {
            if (value == null || value is DBNull) return 0;
            if (value is Enum) return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            if (value is IConvertible && !(value is string))
            {
                try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); } catch { return 0; }
            }
            var s = value.ToString().Trim();
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            // Here a text such as "3.6" rounds to 4 and "2.5" to 2, since Math.Round rounds halves
            // to even, and a double 3.6 already gives 4 through Convert above; SqlSugar's own
            // ObjToInt only tries int.TryParse on the text and gives 0 for each of these.
            if (decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal d)
                && d >= int.MinValue && d <= int.MaxValue) return (int)Math.Round(d);
            return 0;
        }
    }

    public class SqlSugarClient
    {
        private readonly SugarAdo m_ado;

        public SqlSugarClient(ConnectionConfig config)
        {
            CurrentConnectionConfig = config ?? throw new ArgumentNullException(nameof(config));
            m_ado = new SugarAdo(this);
        }

        public ConnectionConfig CurrentConnectionConfig { get; }
        public IAdo Ado => m_ado;
        public AopProvider Aop { get; } = new AopProvider();
        public IContextMethods Utilities { get; } = new ContextMethods();

        internal SugarAdo Runner => m_ado;
        internal SqlDialect Dialect => SqlDialect.For(CurrentConnectionConfig.DbType);

        public ISugarQueryable<T> Queryable<T>()
            => new SugarQueryable<T>(new QueryCore(this, null, typeof(T)));

        public ISugarQueryable<T, T2> Queryable<T, T2>(System.Linq.Expressions.Expression<Func<T, T2, bool>> joinExpression)
            => new SugarQueryable<T, T2>(new QueryCore(this, joinExpression, typeof(T), typeof(T2)));

        public ISugarQueryable<T, T2, T3> Queryable<T, T2, T3>(System.Linq.Expressions.Expression<Func<T, T2, T3, bool>> joinExpression)
            => new SugarQueryable<T, T2, T3>(new QueryCore(this, joinExpression, typeof(T), typeof(T2), typeof(T3)));

        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7> Queryable<T, T2, T3, T4, T5, T6, T7>(System.Linq.Expressions.Expression<Func<T, T2, T3, T4, T5, T6, T7, bool>> joinExpression)
            => new SugarQueryable<T, T2, T3, T4, T5, T6, T7>(new QueryCore(this, joinExpression, typeof(T), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7)));

        public ISugarQueryable<T, T2, T3, T4, T5, T6, T7, T8> Queryable<T, T2, T3, T4, T5, T6, T7, T8>(System.Linq.Expressions.Expression<Func<T, T2, T3, T4, T5, T6, T7, T8, bool>> joinExpression)
            => new SugarQueryable<T, T2, T3, T4, T5, T6, T7, T8>(new QueryCore(this, joinExpression, typeof(T), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7), typeof(T8)));

        public IInsertable<T> Insertable<T>(T entity) where T : class, new() => new SugarInsertable<T>(this, entity);
        public IUpdateable<T> Updateable<T>(T entity) where T : class, new() => new SugarUpdateable<T>(this, entity);
        public IUpdateable<T> Updateable<T>() where T : class, new() => new SugarUpdateable<T>(this, null);
        public IDeleteable<T> Deleteable<T>(T entity) where T : class, new() => new SugarDeleteable<T>(this, entity);
    }
}
