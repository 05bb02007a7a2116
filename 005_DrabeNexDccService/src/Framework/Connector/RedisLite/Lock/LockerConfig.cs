namespace DrabeNex.DccService.Framework.Connector.RedisLite.Lock
{
    /// <summary>
    /// 锁配置参数
    /// </summary>
    public class LockerConfig
    {
        /// <summary>
        /// 锁的名称(建议：'Lock:'为前缀)
        /// </summary>
        public string lockName;
        /// <summary>
        /// 锁过期时间（秒）, 建议15秒
        /// </summary>
        public int? lockExpireTime;
    }
}
