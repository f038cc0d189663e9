// Stand-in for MvvmCross 3 CrossCore (Cirrious.CrossCore.Mvx): the IoC container that the app resolves its
// services and view models from, and tracing. Own code, written from the core's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.CrossCore
{
    public static class Mvx
    {
        private static readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();

        public static void ClearAll()
        {
            lock (_resolvers) _resolvers.Clear();
        }

        public static void RegisterSingleton<TInterface>(TInterface instance)
        {
            Register(typeof(TInterface), () => instance);
        }

        /// <summary>
        /// One instance, built on first resolve, serves every interface given.
        /// </summary>
        public static void RegisterLazySingleton(Type implementationType, params Type[] interfaceTypes)
        {
            var instance = new Lazy<object>(() => IocConstruct(implementationType));
            foreach (var interfaceType in interfaceTypes) Register(interfaceType, () => instance.Value);
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public static object Resolve(Type type)
        {
            Func<object> resolver;
            lock (_resolvers)
            {
                if (!_resolvers.TryGetValue(type, out resolver))
                    throw new InvalidOperationException("Nothing is registered for " + type.FullName);
            }
            return resolver();
        }

        /// <summary>
        /// Builds the type through its public constructor with the most parameters, each resolved from IoC.
        /// </summary>
        public static object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }

        public static void Trace(string message)
        {
            Console.Error.WriteLine("mvx: " + message);
        }

        private static void Register(Type type, Func<object> resolver)
        {
            lock (_resolvers) _resolvers[type] = resolver;
        }
    }
}
