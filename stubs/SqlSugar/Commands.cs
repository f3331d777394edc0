// A small stand-in for the SqlSugar ORM, written for this project's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;

namespace SqlSugar
{
    public interface IInsertable<T> { int ExecuteCommand(); }
    public interface IDeleteable<T> { int ExecuteCommand(); }
    public interface IUpdateable<T>
    {
        IUpdateable<T> SetColumns(Expression<Func<T, T>> columns);
        IUpdateable<T> Where(Expression<Func<T, bool>> expression);
        int ExecuteCommand();
    }
    internal sealed class SugarInsertable<T> : IInsertable<T> { public SugarInsertable(SqlSugarClient c, T e) { } public int ExecuteCommand() => throw new NotImplementedException(); }
    internal sealed class SugarDeleteable<T> : IDeleteable<T> { public SugarDeleteable(SqlSugarClient c, T e) { } public int ExecuteCommand() => throw new NotImplementedException(); }
    internal sealed class SugarUpdateable<T> : IUpdateable<T>
    {
        public SugarUpdateable(SqlSugarClient c, T e) { }
        public IUpdateable<T> SetColumns(Expression<Func<T, T>> columns) => this;
        public IUpdateable<T> Where(Expression<Func<T, bool>> expression) => this;
        public int ExecuteCommand() => throw new NotImplementedException();
    }
    internal sealed class SugarAdo : IAdo
    {
        public SugarAdo(SqlSugarClient c) { }
        public void BeginTran() => throw new NotImplementedException();
        public void CommitTran() => throw new NotImplementedException();
        public void RollbackTran() => throw new NotImplementedException();
        public DbResult<bool> UseTran(Action action) => throw new NotImplementedException();
        public DbResult<T> UseTran<T>(Func<T> action) => throw new NotImplementedException();
    }
    internal sealed class SqlDialect { public static SqlDialect For(DbType t) => new SqlDialect(); }
    internal sealed class QueryCore
    {
        public QueryCore(SqlSugarClient db, LambdaExpression join, params Type[] types) { }
        public void AddWhere(LambdaExpression e) { }
        public void AddWhereSql(string s, object p) { }
        public void AddIn(LambdaExpression e, IEnumerable v) { }
        public void AddOrderBy(LambdaExpression e, OrderByType t) { }
        public void SetGroupBy(LambdaExpression e) { }
        public QueryCore WithSelect(LambdaExpression e) => this;
        public List<T> ToList<T>() => throw new NotImplementedException();
        public DataTable ToDataTable() => throw new NotImplementedException();
        public DataTable ToDataTablePage(int a, int b) => throw new NotImplementedException();
    }
}
