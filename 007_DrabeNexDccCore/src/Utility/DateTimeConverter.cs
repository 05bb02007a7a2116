/*
 * Lets System.Text.Json read DateTime values from /Date(ms)/ strings, ISO-style strings or numeric
 * millisecond timestamps, and writes them back in the ISO 8601 round-trip form.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace DrabeNex.DccCore.Utility
{
    public class DateTimeConverter : JsonConverter<DateTime>
    {
        /// <summary>
        /// The pattern is not anchored, so it matches /Date(ms)/ with an optional ±hhmm suffix
        /// anywhere in the string; the optional minus sign lets times before the Unix epoch parse.
        /// </summary>
        private static readonly Regex Regex = new Regex(@"/Date\((?<timestamp>-?\d+)(?<offset>[+-]\d{4})?\)/",RegexOptions.Compiled);

        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.String)
            {
                // An empty or null string returns default(DateTime), not the error raised for
                // unreadable input at the end.
                var value = reader.GetString();

                // 处理空字符串
                if (string.IsNullOrEmpty(value))
                    return default;

                var match = Regex.Match(value);
                if (match.Success)
                {
                    var timestampMs = long.Parse(match.Groups["timestamp"].Value);
                    var baseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    // /Date(86400000)/, for example, is one day after the Unix epoch in UTC; it is
                    // then converted to the machine's local zone, so the result's Kind is Local.
                    var utcTime = baseTime.AddMilliseconds(timestampMs);

                    var localTime = utcTime.ToLocalTime();

                    // 时区偏移仅做解析，不参与结果
                    if (match.Groups["offset"].Success)
                    {
                        var offsetStr = match.Groups["offset"].Value;
                        var hours = int.Parse(offsetStr.Substring(0, 3));
                        var minutes = int.Parse(offsetStr.Substring(3, 2));
                        var offset = new TimeSpan(hours, minutes, 0);
                    }

                    return localTime;
                }

                // 支持 ISO 格式等其他格式
                if (DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime dt))
                {
                    // RoundtripKind keeps the zone marker: a trailing Z gives a Utc value, an
                    // explicit offset gives a Local value, and no marker gives Unspecified.
                    return dt;
                }
            }

            // 支持数字时间戳（毫秒）
            if (reader.TokenType == JsonTokenType.Number)
            {
                // GetInt64 throws on a fractional number or one outside the range of long, and
                // that exception is not caught here.
                var timestamp = reader.GetInt64();
                var dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return dt.AddMilliseconds(timestamp).ToLocalTime();
            }

            // Any other token, or a string that neither pattern accepts, is rejected.
            throw new JsonException($"Unable to convert token {reader.TokenType} to DateTime.");
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            // The O format preserves Kind: UTC values end in Z, Local ones carry the local offset
            // and Unspecified ones carry none.
            writer.WriteStringValue(value.ToString("O")); // 输出为 ISO 格式
        }
    }
}
