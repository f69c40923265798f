// Stand-in for the parts of the TinyIoC container (an outside library that no registry serves) that
// the app uses next to the fragment in Sheriff/src/TinyIoC: registering a type for an
// interface as one shared instance or a new instance per resolve, and resolving it. Compiled into
// Sheriff.
namespace TinyIoC
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class SafeDictionary<TKey, TValue> : ConcurrentDictionary<TKey, TValue>
    {
    }

    public static class ReverseTypeExtender
    {
        public static bool IsGenericType(this Type type) => type.IsGenericType;
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type) : base("Unable to resolve type: " + type.FullName) { }
    }

    public sealed class TinyIoCContainer
    {
        public sealed class RegisterOptions
        {
            internal readonly Type ImplementationType;
            internal bool Singleton = true;
            internal object Instance;

            internal RegisterOptions(Type implementationType) => ImplementationType = implementationType;

            public RegisterOptions AsSingleton() { Singleton = true; return this; }
            public RegisterOptions AsMultiInstance() { Singleton = false; return this; }
        }

        readonly SafeDictionary<Type, RegisterOptions> registrations = new SafeDictionary<Type, RegisterOptions>();

        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        public RegisterOptions Register(Type registerType, Type registerImplementation) => registrations[registerType] = new RegisterOptions(registerImplementation);

        public T Resolve<T>(IDictionary<string, object> parameters = null) => (T)Resolve(typeof(T), parameters);

        /// <summary>
        /// Builds the registered type, or the requested one when it is not registered, with the first
        /// constructor whose parameters are all given by name, registered, or optional. A singleton
        /// is built once.
        /// </summary>
        public object Resolve(Type resolveType, IDictionary<string, object> parameters = null)
        {
            registrations.TryGetValue(resolveType, out var options);
            if (options?.Singleton == true && options.Instance != null)
                return options.Instance;
            var type = options?.ImplementationType ?? resolveType;
            parameters = parameters ?? new Dictionary<string, object>();
            foreach (var constructor in TinyIoCReflectionCache.GetUsableConstructors(type))
            {
                var constructorParameters = constructor.GetParameters();
                if (!constructorParameters.All(p => parameters.ContainsKey(p.Name) || registrations.ContainsKey(p.ParameterType) || p.IsOptional))
                    continue;
                var instance = constructor.Invoke(constructorParameters.Select(p =>
                    parameters.TryGetValue(p.Name, out var value) ? value : registrations.ContainsKey(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue).ToArray());
                if (options?.Singleton == true)
                    options.Instance = instance;
                return instance;
            }
            throw new TinyIoCResolutionException(type);
        }
    }
}
