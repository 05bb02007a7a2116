/*
 * Carries the parameters of the tree selector dialog: the input name, the confirm and cancel
 * callback names, and the request values given at construction, which GetRequestValue reads.
 */
using System.Collections.Specialized;

namespace DrabeNex.DccService.Models
{
    /// <summary>
    /// 选择器参数
    /// </summary>
    public class SelectModel
    {
        /// <summary>
        /// 选择器输入文本框Name
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 选择器选择确定后的回调函数
        /// </summary>
        public string OKCallback { get; set; } = string.Empty;

        /// <summary>
        /// 选择器选择取消后的回调函数
        /// </summary>
        public string CancelCallback { get; set; } = string.Empty;

        /// <summary>
        /// ZTree选择器参数
        /// </summary>
        /// <param name="values"></param>
        public SelectModel(NameValueCollection values)
        {
            // Keeps the collection it was given; later reads go through GetRequestValue.
            _values = values;
        }

        private readonly NameValueCollection _values;

        /// <summary>
        /// A missing key returns an empty string instead of null, so callers can use the result
        /// directly in markup.
        /// </summary>
        public string GetRequestValue(string key) {
            return _values[key] ?? "";
        }
    }
}
