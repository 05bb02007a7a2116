/*
 * Lists the user-type codes that may call a module method. The mapping merges the lists from every
 * instance on one method. A null or empty argument list leaves UserTypes empty.
 */
namespace DrabeNex.DccService.Framework.Kernel.CSharpCore;

/// <summary>
/// KernelModule访问校验特性
/// </summary>
public class SELBETROAuthorizeAttribute : Attribute
{
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="userTypes"></param>
    public SELBETROAuthorizeAttribute(params int[] userTypes)
    {
        if (userTypes != null && userTypes.Length > 0)
        {
            UserTypes.AddRange(userTypes);
        }
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="userTypes"></param>
    public SELBETROAuthorizeAttribute(params object[] userTypes)
    {
        if (userTypes != null && userTypes.Length > 0)
        {
            foreach (var userType in userTypes)
            {
                // Each element is unboxed to int, so a boxed value that is neither an int nor an
                // int-based enum throws InvalidCastException.
                UserTypes.Add((int)userType);
            }
        }
    }

    /// <summary>
    /// 拥有访问权限的用户类型集合
    /// </summary>
    public List<int> UserTypes { get; set; } = new();
}
