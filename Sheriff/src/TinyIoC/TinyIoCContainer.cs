#pragma warning disable 1591

// ====================================================================================================================
// TinyIoC.cs
//
// An easy to use, hassle free, Inversion of Control Container for small projects
// and beginners who don't know how, or want to use something like StructureMap.
// ====================================================================================================================

#region Preprocessor Directives

#define TINYIOC_BUILTIN_CONTAINER

// NETFX_CORE used for Windows Store Apps
#if NETFX_CORE

// WINDOWS_PHONE throws up some strange warnings around "LinqBridge not used" so for the moment disable it
// WINDOWS_PHONE also supports System.Core which renders the LinqBridge code unused
#define TINYIOC_WP_OR_NETFX_CORE

// Disable "LinqBridge not used" warning
#pragma warning disable 1522

#endif

#endregion
namespace TinyIoC
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
#if !NETFX_CORE && !iOS && !ANDROID
#endif

    #region TinyIoCContructor Attribute

    /// <summary>
    /// Marks a constructor to be used by the container in preference to any others
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, Inherited = false, AllowMultiple = false)]
    public sealed class TinyIoCConstructorAttribute : Attribute
    {
    }

    #endregion

    #region Reflection Cache

    public static class TinyIoCReflectionCache
    {
        #region Getting Constructor objects

        private static readonly SafeDictionary<Type, ConstructorInfo[]> _UsableConstructors = new SafeDictionary<Type, ConstructorInfo[]>();

        public static IEnumerable<ConstructorInfo> GetUsableConstructors(Type type)
        {
            ConstructorInfo[] constructors;

            if (!_UsableConstructors.TryGetValue(type, out constructors))
            {
                var constructorList = type.GetConstructors(
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.NonPublic).ToList();

                constructorList = constructorList
                    .Where(x => !x.IsPrivate)
                    .Where(x => !x.IsFamily).ToList();

                var taggedConstructors = constructorList
                    .Where(x => x.GetCustomAttributes(typeof(TinyIoCConstructorAttribute), false).Any()).ToList();

                if (taggedConstructors.Any())
                    constructorList = taggedConstructors;

                constructors = constructorList.OrderByDescending(ctor => ctor.GetParameters().Length).ToArray();

                _UsableConstructors[type] = constructors;
            }

            return constructors;
        }
        #endregion

        #region Generic type cache

        private static readonly SafeDictionary<string, Type> _GenericTypes = new SafeDictionary<string, Type>();

        internal static Type GetGenericImplementationType(Type typeToConstruct, Type requestedType)
        {
            var key = typeToConstruct.FullName + ":" + requestedType.FullName;

            Type generatedType;
            if (!_GenericTypes.TryGetValue(key, out generatedType))
            {
                Type[] genericArguments = null;
                if (requestedType == null || !ReverseTypeExtender.IsGenericType(requestedType) || !(genericArguments = requestedType.GetGenericArguments()).Any())
                    throw new TinyIoCResolutionException(typeToConstruct);

                generatedType = typeToConstruct.MakeGenericType(genericArguments);
                _GenericTypes[key] = generatedType;
            }

            return generatedType;
        }

        #endregion
    }

    #endregion
}
