/*
 * Holds a page of rows whose shape is not fixed, each a dictionary of string values, together with
 * a column dictionary and an optional menu ID. Paging falls back to index 1 and size 20 when
 * missing or out of range.
 */
namespace DrabeNex.DccService.Models.Device
{
    public class DynamicDataIndexModel : ListBaseModel
    {
        public List<Dictionary<string, string>> Results { get; set; }

        /// <summary>
        /// Both this initializer and the constructor create the dictionary, so it starts empty
        /// either way.
        /// </summary>
        public Dictionary<string, string> Columns { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Nullable and not set by the constructor.
        /// </summary>
        public string? MenuId { get; set; }
        public DynamicDataIndexModel(int? pageIndex, int? pageSize)
        {
            this.Results = new List<Dictionary<string, string>>();
            this.Columns = new Dictionary<string, string>();
            if (!pageIndex.HasValue || pageIndex < 1)
                pageIndex = 1;
            if (!pageSize.HasValue || pageSize < 2 || pageSize > 50)
                pageSize = 20;

            this.Pager.PageIndex = pageIndex.Value;
            this.Pager.PageSize = pageSize.Value;
        }
    }
}
