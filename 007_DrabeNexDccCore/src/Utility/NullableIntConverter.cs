/*
 * Reads int? leniently from JSON strings or numbers and always writes it back as a number or null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DrabeNex.DccCore.Utility
{
    public class NullableIntConverter : JsonConverter<int?>
    {
        public override int? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // 处理字符串类型
            if (reader.TokenType == JsonTokenType.String)
            {
                var str = reader.GetString();
                if (string.IsNullOrEmpty(str))
                    return null;

                // int.TryParse uses the current culture and accepts only whole numbers, so "12"
                // gives 12 while "1.5" or "abc" give null instead of an error.
                return int.TryParse(str, out var result) ? result : (int?)null;
            }

            // 处理数字类型
            if (reader.TokenType == JsonTokenType.Number)
            {
                // GetInt32 throws for 1.5 or for values beyond int range; unlike strings, these
                // are not turned into null.
                return reader.GetInt32();
            }

            // 其他类型返回 null
            return null;
        }

        public override void Write(Utf8JsonWriter writer, int? value, JsonSerializerOptions options)
        {
            // Always writes a number, so a value read from the string "12" comes back out as the
            // number 12.
            if (value.HasValue)
            {
                writer.WriteNumberValue(value.Value);
            }
            else
            {
                writer.WriteNullValue();
            }
        }
    }
}
