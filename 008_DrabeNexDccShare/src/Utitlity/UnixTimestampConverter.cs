/*
 * Converts DateTime values to and from JSON as Unix time in whole seconds.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DrabeNex.DccShare.Utitlity
{

    public class UnixTimestampConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                // FromUnixTimeSeconds throws if the number is outside its range. The result is
                // returned as UTC with Kind Utc.
                return DateTimeOffset.FromUnixTimeSeconds(reader.GetInt64()).UtcDateTime;
            }
            else if (reader.TokenType == JsonTokenType.String)
            {
                string? str = reader.GetString();
                // Quoted integers are also read as Unix seconds. For example, "90" gives 90
                // seconds after the epoch, in UTC.
                if (long.TryParse(str, out long unixTimestamp))
                {
                    return DateTimeOffset.FromUnixTimeSeconds(unixTimestamp).UtcDateTime;
                }
                else if (DateTime.TryParse(str, out DateTime result))
                {
                    // Other text goes through DateTime.TryParse with the current culture, and its
                    // Kind depends on whether the text carries an offset.
                    return result;
                }
            }

            // Null, unparsable text and other token kinds all read as the current UTC time rather
            // than failing.
            return DateTime.UtcNow;

        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            // Local and Unspecified values are converted from local time to UTC first. Fractions
            // of a second are dropped, so 90.7 seconds after the epoch writes 90.
            long unixTimestamp = ((DateTimeOffset)value.ToUniversalTime()).ToUnixTimeSeconds();
            writer.WriteNumberValue(unixTimestamp);
        }
    }
}
