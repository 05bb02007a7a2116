using DrabeNex.DccCore.Logs;

namespace DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

/// <summary>
/// 所有模型类的基类
/// </summary>
[Serializable]
public class BaseModel
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public BaseModel()
    {}
}
