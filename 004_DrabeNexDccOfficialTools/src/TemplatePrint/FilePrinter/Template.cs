/*
 * A print template (.tpl): the bill's paper size in inches, margins in hundredths of an inch, the
 * printer and copies, the offsets in millimetres added to every item, the sheet that supplies each
 * page's row and the sheets searched for extend values, then the items drawn on the page. A .tpl
 * file is this object as UTF-8 JSON, written and read through JsonHelper like the tools' other data
 * files; TemplateLoader reads one.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter
{
    public class Template
    {
        /// <summary>Paper name given to the printer with the bill's size.</summary>
        [DisplayName("纸张名称")]
        public string Name { get; set; } = "";
        /// <summary>Empty keeps the printer the job was sent to.</summary>
        [DisplayName("打印机")]
        public string PrinterName { get; set; } = "";
        [DisplayName("份数")]
        public short Copies { get; set; } = 1;
        [DisplayName("页边距(百分之一英寸)")]
        public Margins Margin { get; set; } = new Margins(0, 0, 0, 0);
        /// <summary>Bill width and height in inches.</summary>
        [DisplayName("票据宽度(英寸)")]
        public float BillWidth { get; set; }
        [DisplayName("票据高度(英寸)")]
        public float BillHeight { get; set; }
        /// <summary>Millimetres added to every item's X and Y.</summary>
        [DisplayName("水平偏移(毫米)")]
        public float OffsetX { get; set; }
        [DisplayName("垂直偏移(毫米)")]
        public float OffsetY { get; set; }
        /// <summary>Sheet whose row fills the page; empty means the first sheet.</summary>
        [DisplayName("数据表")]
        public string DataTable { get; set; } = "";
        /// <summary>Comma-separated sheets searched for extend values.</summary>
        [DisplayName("扩展数据表")]
        public string ExtendTableName { get; set; } = "";
        [Browsable(false)]
        public List<PrintItem> PrintItems { get; set; } = new List<PrintItem>();
        [Browsable(false)]
        public List<ExtendDataItem> ExtendDataItems { get; set; } = new List<ExtendDataItem>();
    }

    /// <summary>
    /// One text drawn on the bill: Name is a column of the row (or an extend item), optionally with a
    /// rule (see RuleAnalysis); Font as FontConverter reads it ("宋体, 12pt"), Color as HTML
    /// ("#FF0000", "Red"), Format a .NET format for numbers and dates; X and Y in millimetres.
    /// </summary>
    public class PrintItem
    {
        [DisplayName("名称")]
        public string Name { get; set; } = "";
        [DisplayName("字体")]
        public string Font { get; set; } = "";
        [DisplayName("颜色")]
        public string Color { get; set; } = "";
        [DisplayName("格式")]
        public string Format { get; set; } = "";
        [DisplayName("X(毫米)")]
        public float X { get; set; }
        [DisplayName("Y(毫米)")]
        public float Y { get; set; }
    }

    /// <summary>
    /// A value computed once per data file: from Source (see DataConvert.GetCommonValue) when set,
    /// otherwise from the first extend-sheet cell of the column OptName names.
    /// </summary>
    public class ExtendDataItem
    {
        [DisplayName("名称")]
        public string OptName { get; set; } = "";
        [DisplayName("值")]
        public string OptValue { get; set; } = "";
        [DisplayName("来源")]
        public string Source { get; set; } = "";
    }

    public class TemplateLoader
    {
        private readonly string _path;

        public TemplateLoader(string path)
        {
            _path = path;
        }

        /// <summary>The template, or null when the file is missing, is not a template or has no bill size.</summary>
        public Template? Load()
        {
            try
            {
                if (!File.Exists(_path)) return null;
                var template = JsonHelper.ToObject<Template>(File.ReadAllText(_path, System.Text.Encoding.UTF8));
                if (template == null || template.BillWidth <= 0 || template.BillHeight <= 0) return null;
                template.Margin ??= new Margins(0, 0, 0, 0);
                template.PrintItems ??= new List<PrintItem>();
                template.ExtendDataItems ??= new List<ExtendDataItem>();
                return template;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
