/*
 * Finds provider types named in configuration ("Type" or "Type,Assembly") among the loaded
 * assemblies, and tests a type against a base class or an interface.
 */
namespace DrabeNex.DccService.Framework
{
    public static class ReflectionUtility
    {
        public static Type? FindType(string typeName, bool ignoreCase)
        {
            var name = typeName.Split(',')[0].Trim();
            return Type.GetType(typeName, false, ignoreCase)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, ignoreCase)).FirstOrDefault(t => t != null);
        }

        public static bool HasBase<T>(this Type type)
        {
            return type.IsSubclassOf(typeof(T));
        }

        public static bool HasInterface<T>(Type type)
        {
            return typeof(T).IsInterface && typeof(T).IsAssignableFrom(type);
        }
    }
}
