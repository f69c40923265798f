/*
 * Turns the rows returned by a query into objects of T. The constructor picks a strategy once. If
 * T has a constructor taking a Dictionary<string, object>, public or not, each row is passed to it
 * directly. Otherwise a parameterless constructor creates the object and DataTools.FillObject
 * copies the row into it. Builder exposes the chosen method as a delegate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DataAccess;
using TelviTix;

public class ObjectBuilder<T> where T : class
{
    private readonly ConstructorInfo dicCtor, defCtor;

    protected static ConstructorInfo GetDicCtor() => typeof(T).GetConstructor(
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            new Type[] { typeof(Dictionary<string, object>) }, null);
    protected static ConstructorInfo GetDefCtor() => typeof(T).GetConstructor(
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            Array.Empty<Type>(), null);

    public delegate IEnumerable<T> BuilderProc(QueryInfo queryInfo, ISqlDataSource sqlDataSource);
    public BuilderProc Builder { get; protected set; }
    public ObjectBuilder()
    {
        dicCtor = GetDicCtor();
        // The dictionary constructor wins when both exist, and defCtor is only looked up when it
        // is missing.
        if (null != dicCtor)
            Builder = DicCtorBuilder;
        else
        {
            defCtor = GetDefCtor();
            Builder = DefCtorBuilder;
        }
    }
    protected virtual IEnumerable<T> DicCtorBuilder(QueryInfo queryInfo, ISqlDataSource sqlDataSource) =>
        sqlDataSource.ReadTable(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues)
        .Convert(data => (T)dicCtor.Invoke(new object[] { data }));
    protected virtual IEnumerable<T> DefCtorBuilder(QueryInfo queryInfo, ISqlDataSource sqlDataSource) =>
        sqlDataSource.ReadTable(queryInfo.Query, queryInfo.ParamNames, queryInfo.ParamValues)
        .Convert(data => DataTools.FillObject(data, (T)defCtor.Invoke(Array.Empty<object>())));
}
