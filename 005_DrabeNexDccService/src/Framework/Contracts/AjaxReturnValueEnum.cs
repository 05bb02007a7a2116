/*
 * Result codes that an AnyDTO carries as text (CheckSuccess compares them by name).
 */
namespace DrabeNex.DccService.Framework.Contracts
{
    public enum AjaxReturnValueEnum
    {
        Success
    }

    /// <summary>
    /// 操作日志类型
    /// </summary>
    public enum EnumLogActType
    {
        add,
        edit,
        del
    }
}
