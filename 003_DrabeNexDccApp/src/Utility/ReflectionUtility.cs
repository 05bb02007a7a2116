using System.Reflection;

namespace DrabeNex.DccApp.Utility
{
    /// <summary>Finds tool types by name among the loaded assemblies.</summary>
    public static class ReflectionUtility
    {
        /// <summary>
        /// The type named by typeName: "Namespace.Type" or "Namespace.Type, Assembly". Type.GetType
        /// first, then every loaded assembly (by full name, or by simple name when that is unique).
        /// Null when not found and throwOnError is false.
        /// </summary>
        public static Type FindType(string typeName, bool throwOnError, bool ignoreCase)
        {
            if (string.IsNullOrWhiteSpace(typeName))
            {
                if (throwOnError) throw new ArgumentException("类型名称为空", nameof(typeName));
                return null;
            }
            var type = Type.GetType(typeName, false, ignoreCase);
            if (type != null) return type;

            var parts = typeName.Split(new[] { ',' }, 2);
            var name = parts[0].Trim();
            var assemblyName = parts.Length > 1 ? parts[1].Trim() : null;
            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assemblyName != null && !string.Equals(assembly.GetName().Name, assemblyName.Split(',')[0].Trim(), comparison)) continue;
                type = assembly.GetType(name, false, ignoreCase);
                if (type != null) return type;
            }
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(SafeTypes)
                .Where(t => string.Equals(t.Name, name, comparison) || string.Equals(t.FullName, name, comparison))
                .ToList();
            if (candidates.Count == 1) return candidates[0];
            if (throwOnError) throw new TypeLoadException($"找不到类型:{typeName}");
            return null;
        }

        /// <summary>True when type is T or derives from (or implements) T.</summary>
        public static bool HasBase<T>(Type type) => type != null && typeof(T).IsAssignableFrom(type);

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); }
        }
    }
}
