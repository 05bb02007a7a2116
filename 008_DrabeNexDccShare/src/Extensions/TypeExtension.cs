using System.Reflection;

namespace DrabeNex.DccShare.Extensions;

/// <summary>
/// Property lists of a type, as the Excel helpers map them to columns.
/// </summary>
public static class TypeExtension
{
    /// <summary>
    /// Public instance properties; declaredOnly leaves out inherited ones, and includeReadOnly
    /// keeps properties that have no public setter.
    /// </summary>
    public static List<PropertyInfo> GetProperties(this Type type, bool declaredOnly, bool includeReadOnly)
    {
        var flags = BindingFlags.Public | BindingFlags.Instance | (declaredOnly ? BindingFlags.DeclaredOnly : 0);
        return type.GetProperties(flags)
            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && (includeReadOnly || p.CanWrite))
            .ToList();
    }

    /// <summary>
    /// The properties an entity reads and writes: public, instance, readable and writable.
    /// </summary>
    public static List<PropertyInfo> GetEntityProperties(this Type type)
    {
        return type.GetProperties(false, false);
    }
}
