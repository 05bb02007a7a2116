/*
 * Edits one workbook file in place through MiniExcel, taking a timestamped copy before each
 * change. Each edit method backs up the file, reads the named sheet with its first row as headers
 * into a DataTable or a list of T, and changes the data in memory. It then writes the workbook
 * back over the file, with this sheet changed and every other sheet's values as read. Any
 * exception restores the newest backup and is rethrown as ApplicationException
 * with the original as InnerException. Instances hold only the path, so every call rereads the
 * file from disk, and Dispose trims the backups to the three newest.
 */
using MiniExcelLibs.OpenXml;
using MiniExcelLibs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace DrabeNex.DccOfficialTools.DeliveryList
{
    public class ExcelModifier : IDisposable
    {
        #region Private Fields

        private string _filePath;
        private bool _disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// The path is stored before the existence check, so a null path throws
        /// ArgumentNullException and a missing file throws FileNotFoundException.
        /// </summary>
        public ExcelModifier(string filePath)
        {
            _filePath = filePath ?? throw new ArgumentNullException(nameof(filePath));

            if (!File.Exists(filePath))
                throw new FileNotFoundException($"文件不存在: {filePath}");
        }

        #endregion

        #region Public Modification Methods

        /// <summary>
        /// 修改单个单元格的值
        /// </summary>
        /// <param name="sheetName">工作表名称</param>
        /// <param name="cellAddress">单元格地址，如 "A1", "B5"</param>
        /// <param name="newValue">新值</param>
        public bool ModifyCell(string sheetName, string cellAddress, object newValue)
        {
            try
            {
                // 备份原始文件
                BackupFile();

                // 方法1：使用DataTable读取->修改->保存
                var config = new OpenXmlConfiguration
                {
                    FillMergedCells = true
                };

                // The sheet is read fully into the DataTable before the stream is truncated, so
                // one ReadWrite handle serves both the read and the rewrite. File.Open without a
                // share mode keeps the file locked for the whole edit.
                using (var fileStream = File.Open(_filePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    // 读取数据
                    var dataTable = fileStream.QueryAsDataTable(false, sheetName, ExcelType.UNKNOWN, "A1", config);

                    // 解析单元格地址
                    var (row, col) = ParseCellAddress(cellAddress);

                    // Both parsed indexes must fall inside the table, or nothing is written and
                    // false is returned; the backup already made is kept either way.
                    if (row < dataTable.Rows.Count && col < dataTable.Columns.Count)
                    {
                        // 修改值（注意DataTable索引从0开始）
                        dataTable.Rows[row][col] = newValue;

                        var sheets = WithOtherSheets(fileStream, sheetName, dataTable, false);
                        // 清空文件并重写
                        fileStream.SetLength(0);
                        fileStream.SaveAs(sheets, printHeader: false, sheetName: sheetName);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Also reached for an invalid cell address, since parsing runs inside the try.
                RestoreBackup();
                throw new ApplicationException($"修改单元格失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 按条件修改行数据
        /// </summary>
        public int ModifyByCondition<T>(string sheetName, Func<T, bool> condition, Action<T> modifyAction)
            where T : class, new()
        {
            try
            {
                BackupFile();

                // 读取数据到强类型列表
                var data = MiniExcel.Query<T>(_filePath, 
                    sheetName, ExcelType.UNKNOWN, "A1", null, true)
                    .ToList();

                int modifiedCount = 0;

                // condition and modifyAction run on every row in order; an exception from either
                // lands in the catch and rolls the file back.
                foreach (var item in data)
                {
                    if (condition(item))
                    {
                        modifyAction(item);
                        modifiedCount++;
                    }
                }

                // Writes back only when at least one row matched, so a call that changes nothing
                // leaves the file untouched apart from the new backup.
                if (modifiedCount > 0)
                {
                    // 写回文件
                    MiniExcel.SaveAs(_filePath, WithOtherSheets(_filePath, sheetName, data, true), true, sheetName, overwriteFile: true);
                }

                return modifiedCount;
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"条件修改失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 修改整行数据
        /// </summary>
        public bool ModifyRow(string sheetName, int rowIndex,
            Dictionary<string, object> newValues)
        {
            try
            {
                BackupFile();

                using (var fileStream = File.Open(_filePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    var dataTable = fileStream.QueryAsDataTable(true, sheetName, ExcelType.UNKNOWN, "A1", null);

                    // Index is zero-based over the data rows. A larger index returns false with
                    // nothing written; a negative one throws inside the try and is rolled back.
                    if (rowIndex < dataTable.Rows.Count)
                    {
                        var row = dataTable.Rows[rowIndex];

                        foreach (var kvp in newValues)
                        {
                            // Keys that are not column names are skipped silently, so true is
                            // returned even when no key matched.
                            if (dataTable.Columns.Contains(kvp.Key))
                            {
                                row[kvp.Key] = kvp.Value;
                            }
                        }

                        var sheets = WithOtherSheets(fileStream, sheetName, dataTable, true);
                        // 重写文件
                        fileStream.SetLength(0);
                        fileStream.SaveAs(sheets, sheetName: sheetName);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"修改行失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 批量替换文本
        /// </summary>
        public int ReplaceAll(string sheetName, string searchValue,
            string replaceValue, bool matchWholeCell = false)
        {
            try
            {
                BackupFile();

                // FillMergedCells makes every cell of a merged range read as the range's value, so
                // that value is written into each of those cells on save.
                var config = new OpenXmlConfiguration
                {
                    FillMergedCells = true
                };

                using (var fileStream = File.Open(_filePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    var dataTable = fileStream.QueryAsDataTable(true, sheetName, ExcelType.UNKNOWN, "A1", config);

                    // Counts changed cells, not occurrences: replacing "a" with "b" turns the cell
                    // "a-a" into "b-b" and adds 1.
                    int replaceCount = 0;

                    foreach (DataRow row in dataTable.Rows)
                    {
                        for (int col = 0; col < dataTable.Columns.Count; col++)
                        {
                            string cellValue = row[col]?.ToString();

                            // Null and empty cells are skipped. Matching is ordinal and
                            // case-sensitive. An empty searchValue makes Replace throw, which
                            // rolls back and rethrows.
                            if (!string.IsNullOrEmpty(cellValue))
                            {
                                if (matchWholeCell)
                                {
                                    if (cellValue == searchValue)
                                    {
                                        row[col] = replaceValue;
                                        replaceCount++;
                                    }
                                }
                                else if (cellValue.Contains(searchValue))
                                {
                                    row[col] = cellValue.Replace(searchValue, replaceValue);
                                    replaceCount++;
                                }
                            }
                        }
                    }

                    if (replaceCount > 0)
                    {
                        var sheets = WithOtherSheets(fileStream, sheetName, dataTable, true);
                        fileStream.SetLength(0);
                        fileStream.SaveAs(sheets, sheetName: sheetName);
                    }

                    return replaceCount;
                }
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"替换失败: {ex.Message}", ex);
            }
        }

        #endregion

        #region Advanced Modification

        /// <summary>
        /// 添加新行
        /// </summary>
        public void AddRow<T>(string sheetName, T newItem) where T : class, new()
        {
            // The whole sheet is read into memory first, then the file is replaced with the old
            // rows plus newItem as the last row.
            try
            {
                BackupFile();

                // 读取现有数据
                var data = MiniExcel.Query<T>(_filePath, sheetName, ExcelType.UNKNOWN, "A1", null, true)
                    .ToList();

                // 添加新项
                data.Add(newItem);

                // 保存
                MiniExcel.SaveAs(_filePath, WithOtherSheets(_filePath, sheetName, data, true), true, sheetName, overwriteFile: true);
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"添加行失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        public bool DeleteRow(string sheetName, int rowIndex)
        {
            try
            {
                BackupFile();

                using (var fileStream = File.Open(_filePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    var dataTable = fileStream.QueryAsDataTable(true, sheetName, ExcelType.UNKNOWN, "A1", null);

                    // Later rows shift up by one. An index past the end returns false; a negative
                    // one throws and rolls back.
                    if (rowIndex < dataTable.Rows.Count)
                    {
                        dataTable.Rows.RemoveAt(rowIndex);

                        var sheets = WithOtherSheets(fileStream, sheetName, dataTable, true);
                        // 重写文件
                        fileStream.SetLength(0);
                        fileStream.SaveAs(sheets, sheetName: sheetName);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"删除行失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 批量更新（事务性）
        /// </summary>
        public void BulkUpdate<T>(string sheetName, List<T> updatedData) where T : class
        {
            try
            {
                BackupFile();

                // Replaces the sheet's contents with exactly updatedData, with a header row
                // written from T's members; nothing from the old sheet is merged in.
                MiniExcel.SaveAs(_filePath, WithOtherSheets(_filePath, sheetName, updatedData, true), true, sheetName, overwriteFile: true);
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"批量更新失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 更新特定列的所有值
        /// </summary>
        public int UpdateColumn(string sheetName, string columnName,
            Func<object, object> updateFunc)
        {
            try
            {
                BackupFile();

                using (var fileStream = File.Open(_filePath, FileMode.Open, FileAccess.ReadWrite))
                {
                    var dataTable = fileStream.QueryAsDataTable(true, sheetName, ExcelType.UNKNOWN, "A1", null);

                    // Thrown inside the try, so a missing column also triggers a restore and
                    // reaches the caller wrapped in ApplicationException.
                    if (!dataTable.Columns.Contains(columnName))
                        throw new ArgumentException($"列 '{columnName}' 不存在");

                    int updateCount = 0;
                    int colIndex = dataTable.Columns[columnName].Ordinal;

                    foreach (DataRow row in dataTable.Rows)
                    {
                        object originalValue = row[colIndex];
                        // updateFunc sees every cell of the column. A value is written and counted
                        // only when object.Equals says it differs, so returning a boxed 5 for a
                        // stored boxed 5 counts nothing.
                        object newValue = updateFunc(originalValue);

                        if (!Equals(originalValue, newValue))
                        {
                            row[colIndex] = newValue;
                            updateCount++;
                        }
                    }

                    if (updateCount > 0)
                    {
                        var sheets = WithOtherSheets(fileStream, sheetName, dataTable, true);
                        fileStream.SetLength(0);
                        fileStream.SaveAs(sheets, sheetName: sheetName);
                    }

                    return updateCount;
                }
            }
            catch (Exception ex)
            {
                RestoreBackup();
                throw new ApplicationException($"更新列失败: {ex.Message}", ex);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// 备份文件
        /// </summary>
        private void BackupFile()
        {
            // The timestamp has one-second precision, so two backups within the same second share
            // a name and the later overwrites the earlier. The fixed-width yyyyMMddHHmmss form
            // sorts by time when sorted as text, which RestoreBackup and Dispose rely on.
            var backupPath = $"{_filePath}.backup_{DateTime.Now:yyyyMMddHHmmss}";
            File.Copy(_filePath, backupPath, true);
        }

        /// <summary>
        /// 恢复备份
        /// </summary>
        private void RestoreBackup()
        {
            // Looks only in the file's own folder for names of the form file name plus ".backup_"
            // and a suffix; if none is found the file is left as it is.
            var backupFiles = Directory.GetFiles(Path.GetDirectoryName(_filePath),
                Path.GetFileName(_filePath) + ".backup_*");

            if (backupFiles.Any())
            {
                // Every suffix has the same fixed-width digit layout, so the first name in
                // descending text order is the newest backup.
                var latestBackup = backupFiles.OrderByDescending(f => f).First();
                File.Copy(latestBackup, _filePath, true);
            }
        }

        /// <summary>
        /// The sheets to write back: sheet under sheetName and every other sheet of the workbook in
        /// its order, read with the same header setting, so saving one sheet keeps the others.
        /// </summary>
        private static Dictionary<string, object> WithOtherSheets(Stream stream, string sheetName, object sheet, bool useHeaderRow)
        {
            var sheets = new Dictionary<string, object>();
            foreach (var name in stream.GetSheetNames())
            {
                sheets[name] = name == sheetName ? sheet : stream.QueryAsDataTable(useHeaderRow, name, ExcelType.UNKNOWN, "A1", null);
            }
            sheets[sheetName] = sheet;
            return sheets;
        }

        private static Dictionary<string, object> WithOtherSheets(string path, string sheetName, object sheet, bool useHeaderRow)
        {
            using (var stream = File.OpenRead(path))
            {
                return WithOtherSheets(stream, sheetName, sheet, useHeaderRow);
            }
        }

        /// <summary>
        /// 解析单元格地址
        /// </summary>
        private (int row, int col) ParseCellAddress(string address)
        {
            // 解析如 "A1", "B5" 这样的地址
            var match = Regex.Match(address, @"^([A-Z]+)(\d+)$");
            // Only uppercase letters followed by digits match, so "a1", "$A$1" or "A1:B2" throw
            // ArgumentException; a digit run too long for int makes int.Parse throw
            // OverflowException.
            if (!match.Success)
                throw new ArgumentException($"无效的单元格地址: {address}");

            string colStr = match.Groups[1].Value;
            int row = int.Parse(match.Groups[2].Value);

            // 将列名转换为数字（0-based）
            int col = 0;
            foreach (char c in colStr)
            {
                // Letters are read as base 26 with A=1: "AB" gives 1*26+2=28, so "AB12" returns
                // (11, 27) after the shift to zero-based, and "A0" yields row -1.
                col = col * 26 + (c - 'A' + 1);
            }

            return (row - 1, col - 1); // 转换为0-based索引
        }

        #endregion

        #region Cleanup

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // _disposed makes the cleanup run once, whether it is reached from Dispose or from the
            // finalizer.
            if (!_disposed)
            {
                // 清理资源
                if (File.Exists(_filePath))
                {
                    // 清理备份文件（可根据策略决定是否保留）
                    var backups = Directory.GetFiles(Path.GetDirectoryName(_filePath),
                        Path.GetFileName(_filePath) + ".backup_*")
                        .OrderByDescending(f => f)
                        .Skip(3); // 保留最近3个备份

                    // Only backups beyond the three newest by name are deleted, so with five
                    // backups the two oldest go. The trim is skipped when the workbook itself no
                    // longer exists.
                    foreach (var backup in backups)
                    {
                        try
                        {
                            File.Delete(backup);
                        }
                        catch
                        {
                            /* 忽略删除失败 */
                        }
                    }
                }

                _disposed = true;
            }
        }

        ~ExcelModifier()
        {
            // The finalizer runs the same backup trimming, so an instance that is never disposed
            // still prunes backups when it is collected.
            Dispose(false);
        }

        #endregion
    }
}
