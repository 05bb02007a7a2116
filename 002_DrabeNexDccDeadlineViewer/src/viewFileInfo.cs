/*
 * Holds the data file's header: a display name, start and end times as seconds in text form, and a
 * map from each image's offset to its byte length.
 */
namespace DrabeNex.DccDeadlineViewer {
    public class ViewFileInfo {
        /// <summary>
        /// 内容名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 时间起始
        /// </summary>
        public string S { get; set; }
        /// <summary>
        /// 时间结束
        /// </summary>
        public string E { get; set; }
        /// <summary>
        /// 图片列表
        /// </summary>
        public Dictionary<int, int> Files { get; set; }

        public ViewFileInfo(string str) {
            Files = new Dictionary<int, int>();
        }
    }
}
