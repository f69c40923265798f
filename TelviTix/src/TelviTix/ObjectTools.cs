using System;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using System.Collections.Concurrent;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Linq.Expressions;

namespace TelviTix
{
    public static partial class ObjectTools
    {
        /// <summary>
        /// T needs a parameterless constructor, which may be non-public. If there is none, the ctor
        /// is null and the Invoke that follows fails.
        /// </summary>
        public static T CopyContractState<T>(this object src)
        {
            var ctor = typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { }, null);

            // The overload that takes a ConstructorInfo is chosen at compile time, so the new
            // instance is filled by the object-based copy.
            var result = CopyContractState(src, ctor);
            return (T)result;
        }

        public static object CopyContractState(this object src, ConstructorInfo ctor)
        {
            var dest = ctor.Invoke(new object[] { });
            return CopyContractState(src, dest);
        }
        public static T CopyContractState<T>(this object src, T dest)
        {
            return (T)CopyContractState(src, (object)dest);
        }

        ///                                         <summary>
        /// Copies the state of the source object into the destination object. If the source type has the [DataContract] attribute, only its [DataMember] fields and properties (public or not) are copied; otherwise all public writable fields and properties are copied.
        ///                                         </summary>
        ///                                         <param name="src">The source object to copy from</param>
        ///                                         <param name="dest">The destination object to copy to</param>
        public static object CopyContractState(this object src, object dest)
        {
            Type sourceType = src.GetType(), destinationType = dest.GetType();
            bool isDataContract = sourceType.GetCustomAttribute<DataContractAttribute>() != null;

            // Readonly fields are skipped. Destination fields are matched by name only, so a name
            // that matches with an incompatible type makes SetValue throw.
            var srcFieldInfoes = sourceType.GetFields(BindingFlags.Public | BindingFlags.Instance | (isDataContract ? BindingFlags.NonPublic : 0)).Where(fieldInfo => !fieldInfo.IsInitOnly && (!isDataContract || fieldInfo.GetCustomAttribute<DataMemberAttribute>() != null)).ToList();
            for (int i = 0; i < srcFieldInfoes.Count; i++)
            {
                // The destination lookup also takes non-public members, so public source state can
                // land in private destination fields.
                var dstFieldInfo = destinationType.GetField(srcFieldInfoes[i].Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                dstFieldInfo?.SetValue(dest, srcFieldInfoes[i].GetValue(src));
            }

            // Properties are filtered by CanWrite on the source type, not the destination. A
            // matching destination property without a setter makes SetValue throw.
            var srcPropertyInfoes = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance | (isDataContract ? BindingFlags.NonPublic : 0)).Where(propertyInfo => propertyInfo.CanWrite && (!isDataContract || propertyInfo.GetCustomAttribute<DataMemberAttribute>() != null)).ToList();
            for (int i = 0; i < srcPropertyInfoes.Count; i++)
            {
                var dstPropertyInfo = destinationType.GetProperty(srcPropertyInfoes[i].Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                dstPropertyInfo?.SetValue(dest, srcPropertyInfoes[i].GetValue(src));
            }
            return dest;
        }

        public static T1 CopyContractState<T1, T2>(this T2 src)
        {
            var dest = DataAccess.Invoker<T1>.New();
            return CopyContractState<T1>(src, dest);
        }

        /// <summary>
        /// Copies properties to objects with matching public read/write properties from source to destination.
        /// Distinct property objects must be of types that are compatible with assignment.
        /// </summary>
        /// <param name="src">The object to copy properties from.</param>
        /// <param name="dest">The destination object to copy properties to.</param>
        /// <returns>The destination object with updated properties.</returns>
        public static object CopyProperties(this object src, object dest)
        {
            // Only properties that can be both read and written on both sides take part. Names are
            // compared case-sensitively.
            PropertyInfo[] sourceProperties = src.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                                          .Where(prop => prop.CanRead && prop.CanWrite).ToArray();
            PropertyInfo[] destinationProperties = dest.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                                          .Where(prop => prop.CanRead && prop.CanWrite).ToArray();

            foreach (var sourceProp in sourceProperties)
            {
                // This is a linear search for each source property, so the cost grows as source
                // count times destination count.
                var destProp = destinationProperties.FirstOrDefault(prop => prop.Name == sourceProp.Name);
                if (destProp != null)
                {
                    var value = sourceProp.GetValue(src);

                    destProp.SetValue(dest, value);
                }
            }

            return dest;
        }

        /// <summary>
        /// Copies properties to objects with matching public read/write properties from source to destination and returns type new instance.
        /// </summary>
        /// <param name="sourceObject">The object to copy properties from.</param>
        /// <returns>The destination object <typeparamref name="T"/> with updated properties.</returns>
        public static T CopyProperties<T>(this object sourceObject) where T : new()
        {
            T dest = new T();
            sourceObject.CopyProperties(dest);
            return dest;
        }
        /// <summary>
        /// Set all public getter setter string properties value to trim.
        /// </summary>
        public static T TrimAllStrings<T>(this T obj) where T : class
        {
            // GetProperties without flags returns only public instance and static properties. It
            // uses the runtime type of obj, not T.
            var stringProperties = obj.GetType().GetProperties()
                                               .Where(p => p.PropertyType == typeof(string) && p.CanRead && p.CanWrite);

            foreach (var stringProperty in stringProperties)
            {
                string currentValue = (string)stringProperty.GetValue(obj);
                // Null strings are left as null rather than turned into empty strings.
                if (currentValue != null)
                    stringProperty.SetValue(obj, currentValue.Trim());
            }

            return obj;
        }



        /// <summary>
        /// Casts the "value" object to is enum underlying type if is an enum or null value if is nullable and the type is a nullable enum.
        /// </summary>
        public static object TryGetEnumUnderlyingType(this object value)
        {
            // A null value comes back as null. A boxed nullable enum arrives as its underlying
            // enum, so it is caught by the IsEnum branch.
            if (value == null) return null;
            Type originalType = value.GetType();
            if (originalType.IsEnum)
                value = Convert.ChangeType(value, originalType.GetEnumUnderlyingType());
            else if (originalType.IsGenericType)
            {
                // Generic types other than Nullable give null here, and the value comes back
                // unchanged.
                originalType = Nullable.GetUnderlyingType(originalType);
                if (originalType?.IsEnum == true)
                    value = Convert.ChangeType(value, originalType.GetEnumUnderlyingType());
            }
            return value;
        }

        public static bool IsNumeric(this object o)
        {
            // Only the built-in primitive numeric types count. Boxed nullables holding a value
            // match as their underlying type, while BigInteger, char and numeric strings do not.
            return
                o is byte ||
                o is sbyte ||
                o is ushort ||
                o is uint ||
                o is ulong ||
                o is short ||
                o is int ||
                o is long ||
                o is float ||
                o is double ||
                o is decimal;
        }
    }
}
