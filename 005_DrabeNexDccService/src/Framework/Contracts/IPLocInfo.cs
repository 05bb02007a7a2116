/*
 * Carries an IP address together with its location fields and X/Y coordinates.
 */
using System;

namespace DrabeNex.DccService.Framework.Contracts
{
    public class IPLocInfo
    {
        public string IP { get; set; }
        public int IPValue { get; set; }
        public string Nation { get; set; }
        public string Prov { get; set; }
        public string City { get; set; }
        public string Area { get; set; }
        public string Address { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Sets only Nation. The other strings stay null, the numbers stay zero and CreateTime
        /// stays at DateTime.MinValue.
        /// </summary>
        public static IPLocInfo Default()
        {
            var result = new IPLocInfo();
            result.Nation = "中国";
            return result;
        }
    }
}
