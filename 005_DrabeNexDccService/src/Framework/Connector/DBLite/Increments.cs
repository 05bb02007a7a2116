namespace DrabeNex.DccService.Framework.Connector.DBLite
{
    /// <summary>
    /// 自定义的自增数
    /// </summary>
    public class Increments : AggregateRoot, ICounterRoot
    {
        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 索引值，除了存储自然整数和增长数还记录时间序列，以保持连贯一致性
        /// </summary>
        public int Index { get; set; }
    }
}
