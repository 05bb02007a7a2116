/*
 * Describes one merged block of cells by its first and last column and row indices, plus its text;
 * as a record, two instances with equal fields compare equal.
 */
namespace DrabeNex.DccShare.Objects
{
    /// <summary>
    /// 一个合并的单元格地址范围
    /// </summary>
    public record MergeRange
    {
        public int ColumnStartIndex {
            get;set;
        }
        public int ColumnEndIndex {
            get;set;
        }
        public int RowStartIndex {
            get;set;
        }
        public int RowEndIndex {
            get;set;
        }
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; } = string.Empty;
    }
}
