using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TelviTix;

namespace DataAccess
{
    /// <summary>
    /// Base object for a data object type that can be serialized with the DataContractSerializer.
    /// </summary>
    /// <typeparam name="T">Type of object.</typeparam>
    [DataContract]
    public abstract class DoBase<T> : DoBase0<T> where T : class
    {
        /// <summary>
        /// Per-type caches shared by every instance of the same T. Plain dictionaries, so
        /// concurrent first access is not synchronized.
        /// </summary>
        private static readonly Dictionary<Type, string> Pks = new Dictionary<Type, string>();
        private static readonly Dictionary<Type, IEnumerable<string>> PropertyNames = new Dictionary<Type, IEnumerable<string>>();
        // Do not use this concrete member, use "idGet" only for fast access instead.
        private static readonly Dictionary<Type, PropertyInfo> IdGetter = new Dictionary<Type, PropertyInfo>();

        private PropertyInfo _idGet_;
        protected PropertyInfo idGet => _idGet_;

        protected internal static string GetPk() => Pks.GetOrAdd(typeof(T), DataTools.GetPk);
        [DataMember]
        protected readonly string pk = GetPk();
        protected internal static IEnumerable<string> GetPropertyNames() =>
            PropertyNames.GetOrAdd(typeof(T), t => t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(property => property.GetCustomAttribute<NonQueryParameterAttribute>() == null)
                .Convert(property => GetPropertyName(property)).ToList());
        /// <summary>
        /// Maps a property to its select expression. With a formula "ISNULL({0},0)" and field F on
        /// property P, the result is "ISNULL(F,0) AS P".
        /// </summary>
        private static string GetPropertyName(PropertyInfo property)
        {
            QueryParameterAttribute attr = property.GetCustomAttribute<QueryParameterAttribute>();
            if (attr != null)
            {
                string name = attr.FieldName;
                string formula = attr.Formula;
                if (formula != null)
                    return (formula.Contains("{0}") ? string.Format(formula, name ?? property.Name) : formula) + " AS " + property.Name;
                else return name != null ? name + " AS " + property.Name : property.Name;
            }
            else return property.Name;
        }
        /// <summary>
        /// Looks up the public property named by pk; returns null when no property with that name
        /// exists.
        /// </summary>
        protected internal static PropertyInfo IdGet() => IdGetter.GetOrAdd(typeof(T), t => t.GetProperty(GetPk()));

        public DoBase(Dictionary<string, object> data) : base(data) { _idGet_ = IdGet(); }

        protected override void OnDeserializedMethod_Internal(StreamingContext context)
        {
            base.OnDeserializedMethod_Internal(context);
            // The getter is not a data member, so it must be restored after deserialization.
            _idGet_ = IdGet();
        }
    }
}
