/*
 * Holds a signed-in user's session and converts it to plain text and back. Serialize writes
 * thirteen fields, one per line, in a fixed order, and Deserialize reads them back by position.
 * Adding or moving a field therefore means changing both methods together. Lists are written
 * comma-separated, and the Data dictionary is written as an &-joined key=value string. IValid
 * decides expiry from the issue time in Time and the minute count in Timeout.
 */
using Microsoft.AspNetCore.WebUtilities;
using DrabeNex.DccService.Framework.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

namespace DrabeNex.DccService.Framework.Contracts
{
    [Serializable]
    public class Session
    {
        /// <summary>
        /// 应用程序ID
        /// </summary>
        public string AppId { get; set; } = "";
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId { get; set; } = "";
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; } = "";
        public string Username { get; set; } = "";
        public string DisplayName { get; set; } = "";
        /// <summary>
        /// 授权范围
        /// </summary>
        public string Scope { get; set; } = "";
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex { get; set; } = 0;
        public List<int> UserType { get; set; }
        /// <summary>
        /// 当前状态
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Token颁发时间
        /// </summary>
        public int Time { get; set; } = 0;
        /// <summary>
        /// 超时时间 0永久有效 -1立即超时（下次请求时使用）
        /// </summary>
        public int Timeout { get; set; } = 0;
        public List<string> Roles { get; set; }
        public Dictionary<string, string> Data { get; set; }

        /// <summary>
        /// Runs after the property initializers, so Timeout ends as -1 instead of the initializer's
        /// 0, and UserType starts as [0]. Data is created with case-insensitive keys.
        /// </summary>
        public Session()
        {
            Status = 0;
            Timeout = -1;
            UserType = new List<int>();
            UserType.Add(0);
            this.Roles = new List<string>();
            this.Data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns false only when Timeout is non-zero and more minutes than Timeout have passed
        /// since the time that FormatUtility.DateTimeFromInt derives from Time. With 0 the session
        /// never expires, and with the default -1 any positive elapsed time fails. With a Timeout
        /// of 30 and 45 minutes elapsed, it also fails.
        /// </summary>
        public bool IValid()
        {
            var diff = DateTime.Now - FormatUtility.DateTimeFromInt(this.Time.ToString());
            if (this.Timeout != 0 && diff.TotalMinutes > this.Timeout)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 数据序列化
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // AppendLine ends every field, including the last, with Environment.NewLine, and
            // Deserialize depends on this line order.
            var data = new StringBuilder();
            data.AppendLine(this.AppId);
            data.AppendLine(this.ClientId);
            data.AppendLine(this.UserId);
            data.AppendLine(this.Username);
            data.AppendLine(this.DisplayName);
            data.AppendLine(this.Sex.ToString());
            // Example: UserType [0, 2] is written as "0,2".
            data.AppendLine(String.Join(",", (this.UserType)));
            data.AppendLine(this.Status.ToString());
            data.AppendLine(this.Time.ToString());
            data.AppendLine(this.Timeout.ToString());
            data.AppendLine(this.Scope);
            data.AppendLine(String.Join(",", (this.Roles)));
            data.AppendLine(ToQueryString(this.Data));
            return data.ToString();
        }
        /// <summary>
        /// 将字典集合转换成QueryString字符串
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public string ToQueryString(Dictionary<string, string> dictionary)
        {
            if (dictionary == null || dictionary.Count == 0)
            {
                return String.Empty;
            }
            // Keys and values are percent-encoded; for example, {a: 1, b: 2} gives "a=1&b=2". A null or
            // empty dictionary writes an empty line.
            IEnumerable<string> pairs = dictionary.Select(kvp => Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value ?? ""));
            return string.Join("&", pairs);
        }
        public void Deserialize(string data)
        {
            var list = new List<string>();
            using (var reader = new StringReader(data))
            {
                // Peek returns -1 at the end of the text, which ends the loop.
                while (reader.Peek() > 0)
                {
                    string line = reader.ReadLine() ?? "";
                    list.Add(line);
                }
            }
            // Each field is assigned only when its line exists. Text with fewer lines leaves the
            // later properties at their current values.
            if (list.Count >= 1)
            {
                this.AppId = list[0];
            }
            if (list.Count >= 2)
            {
                this.ClientId = list[1];
            }
            if (list.Count >= 3)
            {
                this.UserId = list[2];
            }
            if (list.Count >= 4)
            {
                this.Username = list[3];
            }
            if (list.Count >= 5)
            {
                this.DisplayName = list[4];
            }
            if (list.Count >= 6)
            {
                // Only "1" stays 1; any other text becomes 2.
                this.Sex = list[5] == "1" ? 1 : 2;
            }
            if (list.Count >= 7)
            {
                // Convert.ToInt32 throws FormatException for any entry that is not an integer.
                this.UserType = list[6].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(w => Convert.ToInt32(w)).ToList();
            }
            if (list.Count >= 8)
            {
                this.Status = Convert.ToInt32(list[7]);
            }
            if (list.Count >= 9)
            {
                this.Time = int.Parse(list[8]);
            }
            if (list.Count >= 10)
            {
                this.Timeout = int.Parse(list[9]);
            }
            if (list.Count >= 11)
            {
                this.Scope = list[10];
            }
            if (list.Count >= 12)
            {
                this.Roles = list[11].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            if (list.Count >= 13)
            {
                string sdata = list[12];
                // ParseQuery decodes the pairs and joins repeated keys with a comma, so "a=1&a=2"
                // gives a = "1,2". The new dictionary uses the same case-insensitive comparer
                // as the constructor.
                this.Data = QueryHelpers.ParseQuery(sdata).ToDictionary(
                    kvp => kvp.Key, kvp => kvp.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            }
        }
    }
}
