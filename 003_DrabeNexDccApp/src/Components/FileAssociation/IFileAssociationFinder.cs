/*
 * Contract for locating the program that opens a kind of file: a name, a display-only extension
 * list separated by bars, and a path that may be empty.
 */
namespace DrabeNex.DccApp.Components.FileAssociation
{
    public interface IFileAssociationFinder
    {
        /// <summary>
        /// 关联文件的名称。文件夹名称，全程根据文件夹名称使用的功能
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 仅显示，不做实际功能使用。不影响功能
        /// </summary>
        public string Ext { get; set; }

        /// <summary>
        /// 返回执行对应文件的程序。也有可能出现返回空的情况。
        /// </summary>
        public string GetExecutePath();
    }
}
