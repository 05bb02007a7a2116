/*
 * Defines a spreadsheet helper contract that does not depend on any particular library. It tracks
 * a current workbook and sheet, reads and writes cell values, formulas and styles, edits rows,
 * columns and merges, builds tables from a DataTable with a title, header and footer, and loads,
 * saves or saves under a new name. Several cell operations come in pairs, addressed either by an
 * address string or by row and column indices. The generic form adds the library's own workbook,
 * sheet, row and cell types so callers can reach native objects.
 */
using DrabeNex.DccShare.Objects;
using System;
using System.Collections.Generic;
using System.Data;

namespace DrabeNex.DccShare.Offices;

public interface IExcelHelper
{
    int ColumnCount { get; }
    int ColumnLastIndex { get; }
    int ColumnStartIndex { get; }
    string CurrentSheetName { get; set; }
    bool AllowOverwrite { get; set; }
    string FileName { get; }
    int FootCount { get; set; }
    string FullName { get; set; }
    /// <summary>
    /// GetHeader returns the same TBHeader type and takes an optional start and end row that both
    /// default to zero.
    /// </summary>
    TBHeader Header { get; set; }
    bool IsTemplate { get; set; }
    string Password { get; set; }
    int RowCount { get; }

    int RowLastIndex { get; }

    int RowStartIndex { get; }

    int SheetCount { get; }

    void AddFoot(string text, CellStyle style = null);
    void AddFoot(List<string> texts, CellStyle style = null);
    void AddOrderColumn(string caption, int headRowCount = 0, CellStyle headStyle = null, CellStyle valueStyle = null);
    int AddRow(int rowCount = 1);
    void AddTitle(string title, CellStyle style = null);
    void AppendDataTable(DataTable dataTable, string sheetName = "");
    /// <summary>
    /// Takes a delegate instead of a ready table, so the implementation decides when the table is
    /// produced.
    /// </summary>
    void AppendDataTable(Func<DataTable> getDataTable, string sheetName = "");
    void CopyRowStyle(int templateRowIndex, int rowStartIndex, int rowEndIndex, int colStartIndex, int colEndIndex);
    void CreateSheet(string sheetName);
    void CreateSheet(DataTable dataTable, string sheetName = "");
    void DeleteColumn(int columnIndex, int columnCount = 1);
    void DeleteColumn(string columnName, int columnCount = 1);
    void DeleteExceptionColumn();
    void DeleteExceptionRow();
    void DeleteRow(int rowIndex, int rowCount = 1);
    bool ExistsSheet(string name);
    object GetCellValue(string address);
    object GetCellValue(int rowIndex, int columnIndex);
    TValue GetCellValue<TValue>(string address);
    TValue GetCellValue<TValue>(int rowIndex, int columnIndex);
    TBHeader GetHeader(int startRowIndex = 0, int endRowIndex = 0);
    /// <summary>
    /// The delegate receives a row index and a list of cells and returns one item of the result
    /// type; the start row defaults to zero.
    /// </summary>
    List<T> GetList<T>(Func<int, List<TBCell>, T> rowAction, int startRowIndex = 0);
    void Initialize();
    int InsertColumn(int columnIndex, int count = 1);
    int InsertRow(int rowIndex, int rowCount = 1);
    void Load();
    void LoadTemplate(string template);
    void MergeCell(int fromRow, int fromCol, int toRow, int toCol, bool isMerge = true);
    /// <summary>
    /// Address-string counterpart of MergeCell, with the same isMerge flag defaulting to true.
    /// </summary>
    void MergerCell(string address, bool isMerge = true);
    void OpenSheet(string sheetName);
    void OpenSheet(int sheetIndex);
    void ReadCells(Action<TBCell> getCell);
    void ReplaceText(Func<string, string> getValue);
    void Save();
    void SaveAs(string fullName);
    void SetCellFormula(string formula, string address);
    void SetCellFormula(string formula, int rowIndex, int columnIndex);
    void SetCellValue<TValue>(TValue value, string address);
    void SetCellValue<TValue>(TValue value, int rowIndex, int columnIndex);
    void SetColumnWidth(int columnIndex, int width);
    void SetColumnWidth(string columnName, int width);
    /// <summary>
    /// Overload taking a delegate that maps a column index to a width, instead of one fixed column.
    /// </summary>
    void SetColumnWidth(Func<int, int> columnWidth);
    void SetStyle(CellStyle style, string address);
    void SetStyle(CellStyle style, int rowIndex, int columnIndex);
    void UnMergeAll(int rowIndex = 0);
}

/// <summary>
/// In this native-typed layer, CurrentWorkBook and CurrentSheet expose library objects, and
/// formulas and values can be written to a native cell directly.
/// </summary>
public interface IExcelHelper<TWorkBook, TSheet, TRow, TCell> : IExcelHelper
{
    TSheet CurrentSheet { get; set; }
    TWorkBook CurrentWorkBook { get; set; }

    TCell GetCell(string address);
    TCell GetCell(int rowIndex, int columnIndex);
    TRow GetRow(int rowIndex);
    TSheet GetSheet(int sheetIndex);
    TSheet GetSheet(string sheetName);
    void SetCellFormula(string formula, TCell cell);
    void SetCellValue<TValue>(TValue value, TCell cell);
}
