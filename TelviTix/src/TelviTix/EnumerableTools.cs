using TelviTix;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
#if DNX
using ReportingServices.DataInterface;
#endif

namespace TelviTix
{
    public static class EnumerableTools
    {
        private static readonly Lazy<RandomSecure> RandomSecure = new Lazy<RandomSecure>(() => new RandomSecure());
        private static readonly ConcurrentDictionary<Type, Delegate> CastCache = new ConcurrentDictionary<Type, Delegate>();
        private static readonly ConcurrentDictionary<Type, Delegate> ToListCache = new ConcurrentDictionary<Type, Delegate>();
        private static readonly ConcurrentDictionary<Type, Delegate> CountCache = new ConcurrentDictionary<Type, Delegate>();
        private static readonly ConcurrentDictionary<Type, Delegate> ToArrayCache = new ConcurrentDictionary<Type, Delegate>();

        public static IEnumerable InvokeCast(IEnumerable source, Type type)
        {
            var cast = CastCache.GetOrAdd(type, t =>
            {
                var method = typeof(Enumerable).GetMethod("Cast").MakeGenericMethod(t);
                var parameter = Expression.Parameter(typeof(IEnumerable), "source");
                var call = Expression.Call(method, parameter);
                return Expression.Lambda(call, parameter).Compile();
            });
            return (IEnumerable)cast.DynamicInvoke(new object[] { source });
        }

        public static IEnumerable InvokeToList(IEnumerable source)
        {
            var itemType = source.GetType().GetInterfaces().First(i => i.IsConstructedGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            var toList = ToListCache.GetOrAdd(itemType, t =>
            {
                var method = typeof(Enumerable).GetMethod("ToList").MakeGenericMethod(t);
                var parameter = Expression.Parameter(typeof(IEnumerable), "source");
                var call = Expression.Call(method, Expression.Convert(parameter, typeof(IEnumerable<>).MakeGenericType(t)));
                return Expression.Lambda(call, parameter).Compile();
            });
            return (IEnumerable)toList.DynamicInvoke(new object[] { source });
        }

        public static int InvokeCount(IEnumerable source)
        {
            var itemType = source.GetType().GetInterfaces().First(i => i.IsConstructedGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            var count = CountCache.GetOrAdd(itemType, t =>
            {
                var method = typeof(Enumerable).GetMethods().First(m => m.Name == "Count" && m.GetParameters().Length == 1).MakeGenericMethod(t);
                var parameter = Expression.Parameter(typeof(IEnumerable), "source");
                var call = Expression.Call(method, Expression.Convert(parameter, typeof(IEnumerable<>).MakeGenericType(t)));
                return Expression.Lambda<Func<IEnumerable, int>>(call, parameter).Compile();
            });
            return ((Func<IEnumerable, int>)count)(source);
        }

        public static IEnumerable InvokeToArray(IEnumerable source)
        {
            var itemType = source.GetType().GetInterfaces().First(i => i.IsConstructedGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            var toArray = ToArrayCache.GetOrAdd(itemType, t =>
            {
                var method = typeof(Enumerable).GetMethod("ToArray").MakeGenericMethod(t);
                var parameter = Expression.Parameter(typeof(IEnumerable), "source");
                var call = Expression.Call(method, Expression.Convert(parameter, typeof(IEnumerable<>).MakeGenericType(t)));
                return Expression.Lambda(call, parameter).Compile();
            });
            return (IEnumerable)toArray.DynamicInvoke(new object[] { source });
        }

        public static IEnumerable<T> ShuffleSecure<T>(this IEnumerable<T> source)
        {
            T[] sourceArray = source.ToArray();
            for (int i = 0; i < sourceArray.Length; i++)
            {
                int randomIndex = RandomSecure.Value.Next(i, sourceArray.Length);
                yield return sourceArray[randomIndex];
                sourceArray[randomIndex] = sourceArray[i];
            }
        }

        internal static string ShuffleTextSecure(this string source)
        {
            char[] shuffled = source.ShuffleSecure().ToArray();
            return new string(shuffled);
        }

        public static Dictionary<string, IEnumerable<Dictionary<string, object>>> ToDictionary(this IEnumerable<KeyValuePair<string, IEnumerable<IEnumerable<KeyValuePair<string, object>>>>> source)
            => source.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Select(item => item.ToDictionary(k => k.Key, k => k.Value)));

        public static Dictionary<string, object> ToDictionary(this IEnumerable<KeyValuePair<string, object>> source)
            => source.ToDictionary(item => item.Key, item => item.Value);
    }
}
