/*
 * Common base of the Excel helpers: the target file (FullName) and the property-to-column
 * mappings that decide which entity properties become columns. The type parameters name the
 * workbook, sheet, row and cell types of the engine underneath. Save writes nothing here: an
 * engine that writes the file during export, such as MiniExcel, has nothing left to save.
 */
using DrabeNex.DccShare.Objects;

namespace DrabeNex.DccCore.Offices;

/// <summary>
/// Excel帮助类基类
/// </summary>
public abstract class AbstractExcelHelper<TWorkBook, TSheet, TRow, TCell>
{
    /// <summary>
    /// 文件全路径
    /// </summary>
    public string FullName { get; set; }

    /// <summary>
    /// 属性与Excel列名的映射
    /// </summary>
    public List<MatchName> Mappings { get; set; }

    /// <summary>
    /// 只导出有映射的属性
    /// </summary>
    public bool IsOnlyMapping { get; set; }

    /// <summary>
    /// 保存文件
    /// </summary>
    public virtual void Save()
    {
    }
}
