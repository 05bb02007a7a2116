/*
 * Contract that processes a file by name and returns a result object.
 */
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Components.FileReplacer
{
    /// <summary>
    /// 文件替换器
    /// </summary>
    public interface IFileReplacer
    {

        AnyDTO Process(string fileName);
    }
}
