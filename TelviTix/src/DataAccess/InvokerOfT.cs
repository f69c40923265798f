/*
 * Builds delegates from compiled expression trees that create T and read or write T's fields and
 * properties through object-typed values, caching each one so it is compiled once per key. The
 * parameterless-constructor delegate is built by the static initializer, so the first use of
 * Invoker<T> for a T without such a constructor throws TypeInitializationException. One-argument
 * constructors, getters and setters are compiled on first request and kept in concurrent
 * dictionaries keyed by argument type or member; under contention GetOrAdd may compile twice, but
 * only one result is stored.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace DataAccess {
	public static class Invoker<T> {
		private static readonly Type type = typeof(T);

		#region New

		/// <summary>
		/// Public and non-public parameterless instance constructors both qualify.
		/// </summary>
		private static Func<T> CreateConstructor()
		{
			ConstructorInfo emptyConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (emptyConstructor == null) throw new NotSupportedException($"El tipo {type} no tiene un constructor sin parámetros.");

			NewExpression newExp = Expression.New(emptyConstructor);
			return Expression.Lambda<Func<T>>(newExp).Compile();
		}

		/// <summary>
		/// Returns null instead of throwing when no constructor accepts argType; GetNew1 caches
		/// that null, so Create yields default(T) on every later call for the same type.
		/// </summary>
		private static Func<object, T> CreateConstructor(Type argType)
		{
			ParameterExpression paramExp = Expression.Parameter(typeof(object));
			// The compiled delegate casts or unboxes its object argument to argType, so an
			// argument of an incompatible runtime type throws InvalidCastException when invoked.
			UnaryExpression convertExp = Expression.Convert(paramExp, argType);
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { argType }, null);

			if (constructor == null) return null;

			NewExpression newExp = Expression.New(constructor, convertExp);
			return Expression.Lambda<Func<object, T>>(newExp, paramExp).Compile();
		}

		private static readonly Func<T> _new = CreateConstructor();
		private static readonly ConcurrentDictionary<Type, Func<object, T>> _newCache1 = new ConcurrentDictionary<Type, Func<object, T>>();
		public static Func<T> New => _new;

		public static Func<object, T> GetNew1(Type argType) => _newCache1.GetOrAdd(argType, CreateConstructor);

		public static T Create(Type argType, object arg)
		{
			Func<object, T> createConstructor = GetNew1(argType);
			return createConstructor == null ? default : createConstructor(arg);
		}

		/// <summary>
		/// The constructor is chosen by arg's runtime type, so arg must not be null; passing a
		/// string, for example, uses T's constructor taking a string.
		/// </summary>
		public static T Create(object arg) => Create(arg.GetType(), arg);
		#endregion

		#region GetSet, GetGet

		/// <summary>
		/// Compiles target.field = (FieldType)value; for a value-type field the cast unboxes, so
		/// passing null throws when the delegate runs.
		/// </summary>
		private static Action<T, object> CreateSet(FieldInfo fieldInfo)
		{
			ParameterExpression targetExp = Expression.Parameter(type);
			ParameterExpression valueExp = Expression.Parameter(typeof(object));
			UnaryExpression convertExp = Expression.Convert(valueExp, fieldInfo.FieldType);
			BinaryExpression setExp = Expression.Assign(Expression.Field(targetExp, fieldInfo), convertExp);
			return Expression.Lambda<Action<T, object>>(setExp, targetExp, valueExp).Compile();
		}

		/// <summary>
		/// Value-type field contents are boxed into object.
		/// </summary>
		private static Func<T, object> CreateGet(FieldInfo fieldInfo)
		{
			ParameterExpression targetExp = Expression.Parameter(type);
			MemberExpression fieldExp = Expression.Field(targetExp, fieldInfo);
			UnaryExpression convertExp = Expression.Convert(fieldExp, typeof(object));
			return Expression.Lambda<Func<T, object>>(convertExp, targetExp).Compile();
		}

		/// <summary>
		/// Works like the field setter but through the property's set accessor; a property without
		/// a setter makes Expression.Assign throw ArgumentException while the delegate is being
		/// built.
		/// </summary>
		private static Action<T, object> CreateSet(PropertyInfo propertyInfo)
		{
			ParameterExpression targetExp = Expression.Parameter(type);
			ParameterExpression valueExp = Expression.Parameter(typeof(object));
			UnaryExpression convertExp = Expression.Convert(valueExp, propertyInfo.PropertyType);
			BinaryExpression setExp = Expression.Assign(Expression.Property(targetExp, propertyInfo), convertExp);
			return Expression.Lambda<Action<T, object>>(setExp, targetExp, valueExp).Compile();
		}

		private static Func<T, object> CreateGet(PropertyInfo propertyInfo)
		{
			ParameterExpression targetExp = Expression.Parameter(type);
			MemberExpression fieldExp = Expression.Property(targetExp, propertyInfo);
			UnaryExpression convertExp = Expression.Convert(fieldExp, typeof(object));
			return Expression.Lambda<Func<T, object>>(convertExp, targetExp).Compile();
		}

		/// <summary>
		/// There is one cache per member kind and direction, each keyed by the reflection object
		/// the caller passes in.
		/// </summary>
		private static readonly ConcurrentDictionary<FieldInfo, Action<T, object>> _fieldSetters = new ConcurrentDictionary<FieldInfo, Action<T, object>>();
		private static readonly ConcurrentDictionary<FieldInfo, Func<T, object>> _fieldGetters = new ConcurrentDictionary<FieldInfo, Func<T, object>>();
		private static readonly ConcurrentDictionary<PropertyInfo, Action<T, object>> _propertySetters = new ConcurrentDictionary<PropertyInfo, Action<T, object>>();
		private static readonly ConcurrentDictionary<PropertyInfo, Func<T, object>> _propertyGetters = new ConcurrentDictionary<PropertyInfo, Func<T, object>>();

		public static Action<T, object> GetSet(FieldInfo fieldInfo) => _fieldSetters.GetOrAdd(fieldInfo, CreateSet);
		public static Func<T, object> GetGet(FieldInfo fieldInfo) => _fieldGetters.GetOrAdd(fieldInfo, CreateGet);

		public static Action<T, object> GetSet(PropertyInfo propertyInfo) => _propertySetters.GetOrAdd(propertyInfo, CreateSet);
		public static Func<T, object> GetGet(PropertyInfo propertyInfo) => _propertyGetters.GetOrAdd(propertyInfo, CreateGet);
		#endregion
	}
}
