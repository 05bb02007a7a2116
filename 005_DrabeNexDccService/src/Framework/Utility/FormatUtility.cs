/*
 * Times as whole seconds since 1970-01-01 UTC (Unix time): DateTimeToInt writes them, DateTimeFromInt
 * reads them back as local time.
 */
namespace DrabeNex.DccService.Framework.Utility
{
    public static class FormatUtility
    {
        public static int DateTimeToInt(DateTime time)
        {
            return (int)new DateTimeOffset(time).ToUnixTimeSeconds();
        }

        public static DateTime DateTimeFromInt(string seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(long.Parse(seconds)).LocalDateTime;
        }
    }
}
