using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
#if DNX
using ReportingServices.DataInterface;
#endif

namespace TelviTix
{
    /// <summary>
    /// A <see cref="Type"/> wrapper for lists and dictionaries
    /// </summary>
    public class ListTypeInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Type _containerType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Type _type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Boolean _isList;
        protected bool? _isDataContract;
        public ListTypeInfo(Type _containerType, Type _type, Boolean _isList)
        {
            this._containerType = _containerType;
            this._type = _type;
            this._isList = _isList;
        }

        /// <summary>
        /// returns the type instance of the not null parameter <paramref name="interface"/>
        /// or <see langword="null"/> in the other case.
        /// </summary>
        public static Type HasInterface(Type type, Type @interface)
        {
            return type.GetInterfaces().FirstOrDefault(t => @interface.IsGenericTypeDefinition ? t.IsGenericType && t.GetGenericTypeDefinition() == @interface : t == @interface);
        }

        public static ListTypeInfo GetElementType(Type type)
        {
            if (type.IsValueType) return null;
            if (type.IsArray)
                return new ListTypeInfo(type, type.GetElementType(), true);

            var enumInterface = HasInterface(type, typeof(IEnumerable<>));
            if (enumInterface != null)
                return enumInterface.IsGenericType && enumInterface.GetGenericArguments()[0]?.IsGenericType == true && typeof(KeyValuePair<,>) == enumInterface.GetGenericArguments()[0].GetGenericTypeDefinition() ?
                                            new ListTypeInfo(type, enumInterface.GetGenericArguments()[0].GetGenericArguments()[1], false) : new ListTypeInfo(type, enumInterface.GetGenericArguments()[0], true);


            return null;
        }

        /// <summary>
        /// Type of container (<see cref="List{T}"/>, <see cref="Dictionary{T,Z}"/>, <see cref="HashSet{T}"/>)
        /// </summary>
        public Type ContainerType
        {
            get { return _containerType; }
        }


        /// <summary>
        /// Value type (<see cref="int"/> in <see cref="List{Int32}"/> and <see cref="string"/> in <see cref="Dictionary{Int32, String}.Values"/>)
        /// </summary>
        public Type Type
        {
            get { return _type; }
        }
        /// <summary>
        /// <see langword="true"/> if this is a <see cref="List{T}"/> or <see cref="HashSet{T}"/> <see cref="Type"/>.<br/>
        /// <see langword="false"/> se for em outro caso.
        /// </summary>
        public bool IsList
        {
            get { return _isList; }
        }
        /// <summary>
        /// Indicates if the container is a <see cref="Dictionary{T, Z}"/>.
        /// Returns an oposed boolean of <see cref="IsList"/> statement.
        /// </summary>
        public bool IsDictionary
        {
            get { return !_isList; }
        }
        public bool IsDataContract
        {
            get { return (_isDataContract ?? (_isDataContract = Type.GetCustomAttribute<DataContractAttribute>() != null)) == true; }
        }
    }
}
