/*
 * Holds the data file's header: a display name, start and end times as seconds in text form, and a
 * map from each image's offset to its byte length.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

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

        /// <summary>
        /// 解析资料文件头（JSON）
        /// </summary>
        public ViewFileInfo(string str) {
            var header = JsonNode.Parse(str);
            Name = (string)header["Name"];
            S = (string)header["S"];
            E = (string)header["E"];
            Files = header["Files"]?.Deserialize<Dictionary<int, int>>() ?? new Dictionary<int, int>();
        }
    }
}
