/*
 * Builds and caches compiled expression-tree delegates that construct a type and read or write its
 * fields and properties without per-call reflection. Get returns one shared Invoker per Type. The
 * parameterless constructor delegate is compiled when the Invoker is created. One-argument
 * constructors, getters and setters are compiled on first request and kept in per-instance
 * concurrent dictionaries. Every delegate takes and returns object, casting to the declaring or
 * member type inside.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Reflection;

namespace DataAccess {
    public class Invoker {
        private static readonly ConcurrentDictionary<Type, Invoker> _invokerCache = new ConcurrentDictionary<Type, Invoker>();
        protected readonly Type _type;
        protected readonly Func<object> _new;
        private readonly ConcurrentDictionary<Type, Func<object, object>> _newCache1 = new ConcurrentDictionary<Type, Func<object, object>>();
        private readonly ConcurrentDictionary<FieldInfo, Action<object, object>> _fieldSetters = new ConcurrentDictionary<FieldInfo, Action<object, object>>();
        private readonly ConcurrentDictionary<FieldInfo, Func<object, object>> _fieldGetters = new ConcurrentDictionary<FieldInfo, Func<object, object>>();
        private readonly ConcurrentDictionary<PropertyInfo, Action<object, object>> _propertySetters = new ConcurrentDictionary<PropertyInfo, Action<object, object>>();
        private readonly ConcurrentDictionary<PropertyInfo, Func<object, object>> _propertyGetters = new ConcurrentDictionary<PropertyInfo, Func<object, object>>();

        /// <summary>
        /// GetOrAdd may run the factory more than once under contention but stores one result. A
        /// factory that throws stores nothing, so a type without a parameterless constructor throws
        /// on every call.
        /// </summary>
        public static Invoker Get(Type type) {
            return _invokerCache.GetOrAdd(type, (_) => new Invoker(type));
        }
        /// <summary>
        /// Throws NotSupportedException when the type has no parameterless instance constructor,
        /// public or not.
        /// </summary>
        private static Func<object> CreateConstructor(Type type) {
            var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Array.Empty<Type>(), null);
            if (null == ctor) throw new NotSupportedException($"El tipo {type} no tiene un constructor sin parámetros.");
            var newExpr = Expression.New(ctor);
            var lambda = Expression.Lambda<Func<object>>(newExpr);
            return lambda.Compile();
        }
        /// <summary>
        /// Matches the argument type exactly and returns null instead of throwing when no such
        /// constructor exists. The compiled delegate casts its object argument to argType, so an
        /// argument of another type throws InvalidCastException.
        /// </summary>
        private static Func<object, object> CreateConstructor(Type type, Type argType) {
            var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { argType }, null);
            if (null == ctor) return null;
            var param0 = Expression.Parameter(typeof(object), "arg");
            var convert = Expression.Convert(param0, argType);
            var newExpr = Expression.New(ctor, convert);
            var lambda = Expression.Lambda<Func<object, object>>(newExpr, param0);
            return lambda.Compile();
        }
        /// <summary>
        /// Compiles (record, value) =&gt; ((DeclaringType)record).field = (FieldType)value. A null
        /// value for a value-type field throws NullReferenceException when unboxed.
        /// </summary>
        private static Action<object, object> CreateSet(FieldInfo fieldInfo) {
            var recordExp = Expression.Parameter(typeof(object));
            var valueExp = Expression.Parameter(typeof(object));
            var valueExpCast = Expression.Convert(valueExp, fieldInfo.FieldType);
            var propExp = Expression.Assign(Expression.Field(Expression.Convert(recordExp, fieldInfo.DeclaringType ?? throw new ArgumentException($"No se encontró el tipo al que pertenece el campo {fieldInfo}.")), fieldInfo), valueExpCast);
            var body = propExp;
            var lambda = Expression.Lambda<Action<object, object>>(body, recordExp, valueExp);
            return lambda.Compile();
        }
        /// <summary>
        /// A value-type field's contents are boxed by the final conversion to object.
        /// </summary>
        private static Func<object, object> CreateGet(FieldInfo fieldInfo) {
            var recordExp = Expression.Parameter(typeof(object));
            var propExp = Expression.Field(Expression.Convert(recordExp, fieldInfo.DeclaringType ?? throw new ArgumentException($"No se encontró el tipo al que pertenece el campo {fieldInfo}.")), fieldInfo);
            var convert = Expression.Convert(propExp, typeof(object));
            var lambda = Expression.Lambda<Func<object, object>>(convert, recordExp);
            return lambda.Compile();
        }
        /// <summary>
        /// Same shape as the field setter, assigning through the property instead of the field.
        /// </summary>
        private static Action<object, object> CreateSet(PropertyInfo propertyInfo) {
            var recordExp = Expression.Parameter(typeof(object));
            var valueExp = Expression.Parameter(typeof(object));
            var valueExpCast = Expression.Convert(valueExp, propertyInfo.PropertyType);
            var propExp = Expression.Assign(Expression.Property(Expression.Convert(recordExp, propertyInfo.DeclaringType ?? throw new ArgumentException($"No se encontró el tipo al que pertenece la propiedad {propertyInfo}.")), propertyInfo), valueExpCast);
            var body = propExp;
            var lambda = Expression.Lambda<Action<object, object>>(body, recordExp, valueExp);
            return lambda.Compile();
        }
        private static Func<object, object> CreateGet(PropertyInfo propertyInfo) {
            var recordExp = Expression.Parameter(typeof(object));
            var propExp = Expression.Property(Expression.Convert(recordExp, propertyInfo.DeclaringType ?? throw new ArgumentException($"No se encontró el tipo al que pertenece la propiedad {propertyInfo}.")), propertyInfo);
            var convert = Expression.Convert(propExp, typeof(object));
            var lambda = Expression.Lambda<Func<object, object>>(convert, recordExp);
            return lambda.Compile();
        }
        /// <summary>
        /// Private, so instances come only from Get. Construction fails at once if the type lacks a
        /// parameterless constructor.
        /// </summary>
        private Invoker(Type type) {
            _type = type;
            _new = CreateConstructor(type);
        }
        public Func<object> New {
            get { return _new; }
        }
        /// <summary>
        /// A null from CreateConstructor is cached too, so a missing constructor is looked up only
        /// once per argument type.
        /// </summary>
        public Func<object, object> GetNew1(Type argType) {
            return _newCache1.GetOrAdd(argType, (a) => CreateConstructor(_type, a));
        }
        /// <summary>
        /// Returns null when the type has no constructor for exactly argType.
        /// </summary>
        public object Create(Type argType, object arg) {
            var ctor = GetNew1(argType);
            return ctor?.Invoke(arg);
        }
        /// <summary>
        /// Uses the argument's runtime type, so a null arg throws NullReferenceException. An
        /// argument of a derived type only matches a constructor declared for that derived type.
        /// </summary>
        public object Create(object arg) {
            return Create(arg.GetType(), arg);
        }
        /// <summary>
        /// Accessor delegates are cached per member and depend only on the member info, not on this
        /// Invoker's type.
        /// </summary>
        public Action<object, object> GetSet(FieldInfo fieldInfo) {
            return _fieldSetters.GetOrAdd(fieldInfo, CreateSet);
        }
        public Func<object, object> GetGet(FieldInfo fieldInfo) {
            return _fieldGetters.GetOrAdd(fieldInfo, CreateGet);
        }
        public Action<object, object> GetSet(PropertyInfo propertyInfo) {
            return _propertySetters.GetOrAdd(propertyInfo, CreateSet);
        }
        public Func<object, object> GetGet(PropertyInfo propertyInfo) {
            return _propertyGetters.GetOrAdd(propertyInfo, CreateGet);
        }
    }
}
