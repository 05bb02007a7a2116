/*
 * Value helpers of template printing. Convert applies a .NET format string to a value that reads
 * as a number or a date ("N2" on "1234.5" gives "1,234.50", "yyyy年MM月dd日" on "2024-05-01" gives
 * "2024年05月01日") and leaves other text as it is. GetCommonValue gives the values an extend item
 * can name as its Source: Today, Now, UserID, ProjectName, ProjectCode; any other Source is taken
 * as the value itself.
 */
using System.Globalization;
using DrabeNex.DccCore;

namespace DrabeNex.DccOfficialTools.TemplatePrint.FilePrinter
{
    public static class DataConvert
    {
        public static string Convert(string value, string format)
        {
            if (string.IsNullOrEmpty(format)) return value;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number)) return number.ToString(format);
            if (DateTime.TryParse(value, out var time)) return time.ToString(format);
            return value;
        }

        public static string GetCommonValue(string source)
        {
            var selected = TemporaryData.Instance.SelectedMap;
            return source switch
            {
                "Today" => DateTime.Today.ToString("yyyy-MM-dd"),
                "Now" => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                "UserID" => TemporaryData.Instance.UserID ?? "",
                "ProjectName" => selected.ProjectInfo?.Name ?? "",
                "ProjectCode" => selected.ProjectInfo?.Code ?? "",
                _ => source,
            };
        }
    }
}
