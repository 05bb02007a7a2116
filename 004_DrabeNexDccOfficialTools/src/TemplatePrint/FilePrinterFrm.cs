/*
 * Lists the selected map's project files in a grid and prints them on an installed printer. Files
 * can go directly to the text, PDF or image printer that matches their extension, or be template
 * printed, with spreadsheet rows overlaid onto a form. For template printing,
 * btnTemplatePrint_Click loads the template, reads each chosen .xlsx or .csv file into
 * _currentRows and calls pd.Print. The PrintDocument event handlers then read _template and
 * _currentRows to set the paper and draw each item. Preview reuses the same PrintDocument, so it
 * needs a template print to have loaded data first, and the create and edit links pass template
 * files to TemplateFrm.
 */
using DrabeNex.DccCore;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccOfficialTools.TemplatePrint.DirectPrint;
using DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter;
using DrabeNex.DccShare;
using System.ComponentModel;
using System.Drawing.Printing;

namespace DrabeNex.DccOfficialTools.TemplatePrint;

public partial class FilePrinterFrm : AntdUI.Window
{
    /// <summary>
    /// Signalled by pd_EndPrint whenever a print or preview job on pd finishes.
    /// </summary>
    readonly AutoResetEvent myResetEvent = new AutoResetEvent(false);
    int _pageSize = 5;
    /// <summary>
    /// Screen DPI of this form, read once in the constructor.
    /// </summary>
    float _fDpiX;
    float _fDpiY;
    /// <summary>
    /// Replaced on every template print click by the file named in txtContentFile, and set to null
    /// when that file fails to load; pd's event handlers read it.
    /// </summary>
    private Template? _template;
    /// <summary>
    /// Rows from the last data file, keyed by the sheet names the template lists, or stored under
    /// "sheet1" when the template names no sheets; each row maps header text to cell value.
    /// </summary>
    private Dictionary<string, List<IDictionary<string, object>>> _currentRows = [];
    private List<ExtendDataItem> _extendData = [];
    /// <summary>
    /// File picked by double-clicking a grid row; direct print uses it when continuous printing is
    /// off.
    /// </summary>
    WorkProjectFileServerInfo? _fileInfo;
    /// <summary>
    /// Row index that pd_PrintPage draws from; it moves on one row a page and goes back to 0 when
    /// a job ends, so each job draws every row of the data table.
    /// </summary>
    int _currentRowId = 0;
    /// <summary>Set once a job has been sent; closing then returns OK to the client.</summary>
    bool _printed;

    public FilePrinterFrm()
    {
        // Gives _template a value from the start; isPrintEnable and btnPrintPreview_Click test it
        // for null.
        _template = new Template();
        InitializeComponent();
        // Editing stays off until a template file is chosen through the double-click dialog.
        btnEditTemplate.Enabled = false;
        dgv.DataSource = bds;
        dgv.ReadOnly = true;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgv.AutoGenerateColumns = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.AllowUserToAddRows = false;
        dgv.RowTemplate.Height = 39;
        dgv.CellDoubleClick += Dgv_CellDoubleClick;
        lstPrinters.SelectedIndexChanged += LstPrinters_SelectedIndexChanged;
        pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
        pd.QueryPageSettings += new QueryPageSettingsEventHandler(pd_QueryPageSettings);
        pd.EndPrint += new PrintEventHandler(pd_EndPrint);

        ppd.Load += ppd_Load;
        txtContentFile.TextChanged += TxtContentFile_TextChanged;
        txtContentFile.MouseDoubleClick += TxtContentFile_MouseDoubleClick;
        using (System.Drawing.Graphics g = CreateGraphics())
        {
            _fDpiX = g.DpiX;
            _fDpiY = g.DpiY;
        }
        btnPrint.Click += btnPrint_Click;
        btnPrintPreview.Click += btnPrintPreview_Click;
        btnTemplatePrint.Click += btnTemplatePrint_Click;
        FormClosing += (sender, e) => { if (_printed) DialogResult = DialogResult.OK; };
    }

    private void TxtContentFile_MouseDoubleClick(object? sender, MouseEventArgs e)
    {
        // The dialog starts in the application's Data\AppData\TemplatePrint folder, which is also
        // where btnCreateTemplate_LinkClicked looks for default.tpl.
        ofd.InitialDirectory = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "TemplatePrint");
        if (ofd.ShowDialog() == DialogResult.OK)
        {
            txtContentFile.Text = ofd.FileName;
            // Only this path enables editing; typing a path into the box does not.
            btnEditTemplate.Enabled = true;
        }
    }

    private void TxtContentFile_TextChanged(object? sender, EventArgs e)
    {
        // Clearing the path turns editing off again; non-empty text never turns it back on here.
        if (string.IsNullOrEmpty(txtContentFile.Text)) btnEditTemplate.Enabled = false;
    }

    private void LstPrinters_SelectedIndexChanged(object? sender, EventArgs e)
    {

    }

    private void ppd_Load(object? sender, EventArgs e)
    {

    }

    private void pd_EndPrint(object? sender, PrintEventArgs e)
    {
        _currentRowId = 0;
        myResetEvent.Set();
    }
    /// <summary>
    /// Runs before each page of a job on pd and applies the template's page setup. Margins and
    /// PaperSize take hundredths of an inch, so BillWidth and BillHeight are scaled by 100: a
    /// BillWidth of 8.5 becomes 850, which is paper 8.5 inches wide.
    /// </summary>
    private void pd_QueryPageSettings(object? sender, QueryPageSettingsEventArgs e)
    {
        Margins margins = new Margins(_template.Margin.Left, _template.Margin.Right, _template.Margin.Top, _template.Margin.Bottom);
        // An empty PrinterName keeps pd's current printer, the entry selected in lstPrinters.
        if (!string.IsNullOrEmpty(_template.PrinterName))
        {
            e.PageSettings.PrinterSettings.PrinterName = _template.PrinterName;
        }

        e.PageSettings.PrinterSettings.Copies = _template.Copies;
        e.PageSettings.Margins = margins;
        PaperSize ps = new PaperSize(_template.Name, (int)(_template.BillWidth * 100), (int)(_template.BillHeight * 100));
        e.PageSettings.PaperSize = ps;
    }
    /// <summary>
    /// Draws one page for the current row. Item X and Y and the template offsets are millimetre
    /// positions: an item at X 20 with OffsetX 2 is drawn 22 mm in.
    /// HasMorePages stays true while the data table has rows left, so a job prints one page a row.
    /// </summary>
    private void pd_PrintPage(object? sender, PrintPageEventArgs e)
    {
        if (_template == null) return;
        var g = e.Graphics;
        if (g == null) return;
        // Items are placed in millimetres but drawn in points (72 / 25.4 a millimetre): Mono's
        // printing reads text coordinates as points whatever the page unit.
        g.PageUnit = GraphicsUnit.Point;
        const float pointsPerMillimetre = 72F / 25.4F;

        if (_currentRows.Count > 0)
        {
            var tableName = _template.DataTable;
            // Falls back to "sheet1", the key btnTemplatePrint_Click uses when the template names
            // no sheets.
            if (string.IsNullOrEmpty(tableName)) tableName = "sheet1";
            // Requires that table key to exist and to hold a row at _currentRowId. This lookup
            // sits outside the per-item try, so a missing table or an empty sheet throws out of
            // the handler.
            var row = _currentRows[tableName][_currentRowId];
            LogHelper.WriteInfoLine("单项作业打印开始...", "");
            var anyError = false;
            // 绘制每一项数据
            foreach (var item in _template.PrintItems)
            {
                // Errors are caught per item, so a bad font, color or format string skips only
                // that item and the rest of the page still draws.
                try
                {
                    // 字体
                    var font = new Font("宋体", 12, FontStyle.Regular, GraphicsUnit.Pixel);
                    // A font string is parsed by FontConverter; without one, the system message
                    // box font is used.
                    if (!string.IsNullOrEmpty(item.Font))
                    {
                        FontConverter fontConverter = new FontConverter();
                        font = (Font)fontConverter.ConvertFromString(item.Font);
                    }
                    else
                    {
                        font = SystemFonts.MessageBoxFont;
                    }
                    // 颜色 
                    Brush brush = new SolidBrush(Color.Black);
                    // The color is parsed by ColorTranslator.FromHtml, so "#FF0000" or a named
                    // color such as "Red" works; an empty value means black.
                    if (!string.IsNullOrEmpty(item.Color))
                    {
                        brush = new SolidBrush(System.Drawing.ColorTranslator.FromHtml(item.Color));
                    }
                    // 取值表达式
                    string value = getDataOption(item.Name, row);
                    // 设置打印   
                    if (!string.IsNullOrEmpty(value))
                    {
                        // Reached only for non-empty values, so unresolved items print nothing;
                        // Format, when set, is applied through DataConvert.Convert before drawing.
                        if (!string.IsNullOrEmpty(item.Format)) value = DataConvert.Convert(value, item.Format);
                        g.DrawString(value, font, brush, (item.X + _template.OffsetX) * pointsPerMillimetre, (item.Y + _template.OffsetY) * pointsPerMillimetre);
                    }
                }
                catch (Exception ex)
                {
                    anyError = true;
                    LogHelper.WriteErrorLine($"在打印项[{item.Name}]时发生错误:{ex.Message}", "");
                }
            }
            // Logs completion once per page and notes whether any item failed.
            LogHelper.WriteErrorLine($"单项作业打印完成{(anyError ? ",但是其中一些发生错误" : "")}.", "");
            e.HasMorePages = ++_currentRowId < _currentRows[tableName].Count;
        }
        g.Flush();
    }
    private void Dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
    {
        // RowIndex is -1 for the header row, which is ignored.
        if (e.RowIndex >= 0)
        {
            dgv.Rows[e.RowIndex].Selected = true;
            var cells = dgv.Rows[e.RowIndex].Cells;
            // Reads the hidden txtId column, which is bound to the file's ID, and resolves it
            // against the same file list the grid shows; no match leaves _fileInfo null.
            var id = cells["txtId"].Value.ToString() ?? "";
            if (string.IsNullOrEmpty(id)) return;
            _fileInfo = TemporaryData.Instance.SelectedMap.Files.FirstOrDefault(w => w.ID == id);
        }
    }
    private void FilePrinterFrm_Load(object sender, EventArgs e)
    {
        // Binding is suspended while the source list is swapped and resumed after it.
        bds.SuspendBinding();
        bds.DataSource = TemporaryData.Instance.SelectedMap.Files;
        bds.ResumeBinding();
        LoadPrinters();
    }

    /// <summary>
    /// Fills lstPrinters with installed printer names; the print handlers pass the selected entry's
    /// text on as the printer name.
    /// </summary>
    private void LoadPrinters()
    {
        try
        {
            lstPrinters.Items.Clear();
            foreach (var printer in PrinterSettings.InstalledPrinters)
            {
                lstPrinters.Items.Add(printer);
            }

            // With no printers installed nothing is selected, so both print buttons stop with a
            // prompt.
            if (lstPrinters.Items.Count > 0)
            {
                ShowDefaultPrinter();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show($"加载打印机时出错: {ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    /// <summary>
    /// Selects the system default printer: a new PrinterSettings starts on the default printer, and
    /// its name is matched against the list text. If no entry matches, the selection stays empty.
    /// </summary>
    private void ShowDefaultPrinter()
    {
        try
        {
            PrinterSettings settings = new PrinterSettings();
            string defaultPrinter = settings.PrinterName;

            for (int i = 0; i < lstPrinters.Items.Count; i++)
            {
                if (lstPrinters.Items[i].ToString() == defaultPrinter)
                {
                    lstPrinters.SelectedIndex = i;
                    break;
                }
            }
        }
        catch { /* 忽略错误 */ }
    }
    /// <summary>
    /// Prints without a template by sending each file to the printer class for its extension.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e)
    {
        if (lstPrinters.SelectedItem == null)
        {
            MessageBox.Show("请选择打印机", "温馨提醒");
            return;
        }

        var printerName = lstPrinters.SelectedItem.ToString() ?? "";
        // Continuous mode prints every grid row in order; otherwise it prints only the file chosen
        // by double-click.
        if (ckbContinue.Checked)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                var cells = row.Cells;
                var id = cells["txtID"].Value.ToString() ?? "";
                if (!string.IsNullOrEmpty(id))
                {
                    var myfile = TemporaryData.Instance.SelectedMap.Files.FirstOrDefault(w => w.ID == id);
                    if (myfile != null && File.Exists(myfile.LocalFileName))
                    {
                        // The extension match is exact and case-sensitive, so ".PDF" or any
                        // unlisted type prints nothing and shows no message.
                        switch (myfile.Ext)
                        {
                            case ".txt":
                                _printed |= TextFilePrinter.PrintTextFileWithOptions(myfile.LocalFileName, printerName);
                                break;
                            case ".pdf":
                                _printed |= PDFFilePrinter.PrintPDFWithPDFium(myfile.LocalFileName, printerName);
                                break;
                            case ".jpg" or ".bmp" or ".png" or ".jpeg":
                                _printed |= ImageFilePrinter.PrintImageFileWithOptions(myfile.LocalFileName, printerName);
                                break;
                        }
                    }
                    else
                    {
                        // Shown once for each row whose file is missing or whose ID is not in the
                        // list, and the loop then continues.
                        MessageBox.Show("文件不存在", "温馨提醒");
                    }
                }
            }
        }
        else
        {
            if (_fileInfo != null && File.Exists(_fileInfo.LocalFileName))
            {
                switch (_fileInfo.Ext)
                {
                    case ".txt":
                        _printed |= TextFilePrinter.PrintTextFileWithOptions(_fileInfo.LocalFileName, printerName);
                        break;
                    case ".pdf":
                        _printed |= PDFFilePrinter.PrintPDFWithPDFium(_fileInfo.LocalFileName, printerName);
                        break;
                    case ".jpg" or ".bmp" or ".png" or ".jpeg":
                        _printed |= ImageFilePrinter.PrintImageFileWithOptions(_fileInfo.LocalFileName, printerName);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Also shown when no row has been double-clicked yet, because _fileInfo is then
                // null.
                MessageBox.Show("文件不存在", "温馨提醒");
            }
        }
    }

    /// <summary>
    /// Template print. The template file is read again on every click, so edits saved in
    /// TemplateFrm apply to the next print. Data files are read and printed only in continuous
    /// mode, with one print job per grid row.
    /// </summary>
    private void btnTemplatePrint_Click(object? sender, EventArgs e)
    {
        if (string.IsNullOrEmpty(txtContentFile.Text))
        {
            MessageBox.Show("请选择模板", "温馨提醒");
            return;
        }
        var templateLoader = new TemplateLoader(txtContentFile.Text);
        _template = templateLoader.Load();
        if (_template == null)
        {
            MessageBox.Show("模板文件不正确", "温馨提醒");
            return;
        }
        if (lstPrinters.SelectedItem == null)
        {
            MessageBox.Show("请选择打印机", "温馨提醒");
            return;
        }
        var printerName = lstPrinters.SelectedItem.ToString() ?? "";
        pd.PrinterSettings.PrinterName = printerName;
        if (ckbContinue.Checked)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                var cells = row.Cells;
                var id = cells["txtID"].Value.ToString() ?? "";
                if (!string.IsNullOrEmpty(id))
                {
                    var myfile = TemporaryData.Instance.SelectedMap.Files.FirstOrDefault(w => w.ID == id);
                    if (myfile != null && File.Exists(myfile.LocalFileName) && (myfile.Ext == ".xlsx" || myfile.Ext == ".csv"))
                    {
                        // Each file starts from empty tables, so pd_PrintPage and the preview
                        // always see the last file read.
                        _currentRows.Clear();
                        _extendData.Clear();
                        var excelType = myfile.Ext == ".csv" ? MiniExcelLibs.ExcelType.CSV : MiniExcelLibs.ExcelType.XLSX;
                        using (var fs = File.OpenRead(myfile.LocalFileName))
                        {
                            var names = new List<string>();
                            if (!string.IsNullOrEmpty(_template.DataTable)) names.Add(_template.DataTable);
                            if (!string.IsNullOrEmpty(_template.ExtendTableName))
                            {
                                // ExtendTableName is split on commas without trimming, so "a, b"
                                // asks for the sheet " b"; getAnyMatchValue splits the same way,
                                // so its keys still match.
                                var segments = _template.ExtendTableName.Split(',');
                                names.AddRange(segments);
                            }
                            if (names.Count > 0)
                            {
                                foreach (var sheetname in names)
                                {
                                    // Each listed sheet is read from the same stream, with its
                                    // first row used as headers. Dictionary.Add throws if a name
                                    // appears twice, for example when DataTable is also listed in
                                    // ExtendTableName.
                                    var sheet = MiniExcelLibs.MiniExcel.Query(fs, true, sheetname, excelType);
                                    _currentRows.Add(sheetname, []);
                                    foreach (var x in sheet)
                                    {
                                        var r = (IDictionary<string, object>)x;
                                        _currentRows[sheetname].Add(r);
                                    }
                                }
                            }
                            else
                            {
                                // With no names, the first sheet is stored under "sheet1", the
                                // fallback key pd_PrintPage looks up.
                                _currentRows.Add("sheet1", []);
                                var sheet = MiniExcelLibs.MiniExcel.Query(fs, true, null, excelType);//查询数据
                                foreach (var x in sheet)
                                {
                                    var r = (IDictionary<string, object>)x;
                                    _currentRows["sheet1"].Add(r);
                                }
                            }

                            // Each extend item takes its value from DataConvert.GetCommonValue
                            // when Source is set. Otherwise it takes the first extend-table cell
                            // found for OptName or for its rule's ValueName, passed through the
                            // rule.
                            foreach (var item in _template.ExtendDataItems)
                            {
                                var exd = new ExtendDataItem() { OptName = item.OptName, OptValue = item.OptValue, Source = item.Source };
                                if (!string.IsNullOrEmpty(item.Source))
                                {
                                    exd.OptValue = DataConvert.GetCommonValue(item.Source);
                                }
                                else
                                {
                                    var rule = new RuleAnalysis(item.OptName);
                                    rule.Do();
                                    var value = getAnyMatchValue(item.OptName, rule.ValueName);
                                    if (!string.IsNullOrWhiteSpace(value))
                                    {
                                        exd.OptValue = rule.GetRuleValue(0, value);
                                    }
                                }
                                _extendData.Add(exd);
                            }

                            // Prints this file's data before the loop moves on and clears the
                            // tables for the next file.
                            pd.Print();
                            _printed = true;
                        }
                    }
                    else
                    {
                        // The first row that is not an existing .xlsx or .csv file ends the batch;
                        // files before it have already printed.
                        MessageBox.Show("需要表格文件或者CSV文件", "温馨提醒");
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resolves a print item's value from one row. The item name is parsed by RuleAnalysis, and the
    /// row is searched first for the whole name, then for the rule's ValueName; the cell text goes
    /// through GetRuleValue. A null cell becomes an empty string, and a missing column returns
    /// the value of the extend item of that name, else empty, which pd_PrintPage skips. For a row
    /// {"Amount": 12} and the item "Amount", "12" is passed to GetRuleValue.
    /// </summary>
    private string getDataOption(string name, IDictionary<string, object> row)
    {
        var rule = new RuleAnalysis(name);
        rule.Do();
        if (row.ContainsKey(name))
        {
            var value = row[name]?.ToString() ?? "";
            return rule.GetRuleValue(0, value);
        }
        else if (row.ContainsKey(rule.ValueName))
        {
            var value = row[rule.ValueName]?.ToString() ?? "";
            return rule.GetRuleValue(0, value);
        }
        var extend = _extendData.FirstOrDefault(w => w.OptName == name || w.OptName == rule.ValueName);
        if (extend != null) return rule.GetRuleValue(0, extend.OptValue ?? "");
        return string.Empty;
    }

    /// <summary>
    /// Searches only the tables named in ExtendTableName, in the order the dictionary enumerates
    /// them. It returns the cell of the first row that holds name or, failing that, ckvalue; if
    /// there is no match or no template, the result is an empty string.
    /// </summary>
    private string getAnyMatchValue(string name, string ckvalue)
    {
        if (_template == null) return "";
        var names = new List<string>();
        if (!string.IsNullOrEmpty(_template.ExtendTableName))
        {
            var segments = _template.ExtendTableName.Split(',');
            names.AddRange(segments);
        }

        foreach (var row in _currentRows)
        {
            if (names.Contains(row.Key))
            {
                foreach (var sheet in row.Value)
                {
                    if (sheet.ContainsKey(name))
                    {
                        return sheet[name]?.ToString() ?? "";
                    }
                    else if (sheet.ContainsKey(ckvalue))
                    {
                        return sheet[ckvalue]?.ToString() ?? "";
                    }
                }
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// True once a template print has loaded at least one table; preview needs that data.
    /// </summary>
    private bool isPrintEnable()
    {
        return _template != null && _currentRows.Count > 0;
    }
    private void btnPrintPreview_Click(object sender, EventArgs e)
    {
        if (_template == null) return;
        if (!isPrintEnable())
        {
            MessageBox.Show("请先设定打印模板和数据文件", "操作提醒");
            return;
        }
        // Preview runs pd's events again with the same page settings, on the data of the last file
        // that was template printed.
        ppd.Document = pd;

        using (System.Drawing.Graphics g = CreateGraphics())
        {
            // Sizes the preview window to the bill in screen pixels and treats BillWidth as
            // inches: 8.5 at 96 DPI gives 816 pixels.
            ppd.Width = (int)(_template.BillWidth * g.DpiX);
            ppd.Height = (int)(_template.BillHeight * g.DpiY);
        }
        // Centres the window on the primary screen's working area.
        ppd.DesktopLocation = new System.Drawing.Point((Screen.PrimaryScreen.WorkingArea.Width - ppd.Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - ppd.Height) / 2);
        ppd.ShowDialog();
    }

    /// <summary>
    /// Copies default.tpl from the template folder to the chosen path, replacing any file already
    /// there, then opens the copy in TemplateFrm. The new path is not put into txtContentFile, so
    /// it must be picked there before it can be used for printing.
    /// </summary>
    private void btnCreateTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        sfd.Filter = "模板文件|*.tpl";
        sfd.InitialDirectory = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "TemplatePrint");
        if (sfd.ShowDialog() == DialogResult.OK)
        {
            var defaultTemplatePath = Path.Combine(AppContext.BaseDirectory, "Data", "AppData", "TemplatePrint", "default.tpl");
            // Without a default template, nothing is written and the editor does not open.
            if (File.Exists(defaultTemplatePath))
            {
                var obj = File.ReadAllText(defaultTemplatePath, System.Text.Encoding.UTF8);
                File.WriteAllText(sfd.FileName, obj, System.Text.Encoding.UTF8);
                var frm = new TemplateFrm(sfd.FileName);
                frm.ShowDialog();
            }
            else
            {
                MessageBox.Show("缺少默认模板", "温馨提醒");
            }
        }
    }
    /// <summary>
    /// Opens the path in txtContentFile in TemplateFrm as a modal dialog; saved changes apply at
    /// the next template print, which reloads the file.
    /// </summary>
    private void btnEditTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        if (string.IsNullOrEmpty(txtContentFile.Text))
        {
            MessageBox.Show("请选择模板", "温馨提醒");
            return;
        }
        var frm = new TemplateFrm(txtContentFile.Text);
        frm.ShowDialog();
    }
}
