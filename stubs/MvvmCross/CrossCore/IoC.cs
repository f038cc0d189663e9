// Stand-in for MvvmCross 3 CrossCore's registration helpers (Cirrious.CrossCore.IoC), as App.Initialize calls them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cirrious.CrossCore.IoC
{
    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
        {
            return types.Where(type => type.Name.EndsWith(suffix, StringComparison.Ordinal));
        }

        public static IEnumerable<KeyValuePair<Type, Type[]>> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(type => new KeyValuePair<Type, Type[]>(type, type.GetInterfaces()));
        }

        public static void RegisterAsLazySingleton(this IEnumerable<KeyValuePair<Type, Type[]>> pairs)
        {
            foreach (var pair in pairs) Mvx.RegisterLazySingleton(pair.Key, pair.Value);
        }
    }
}
