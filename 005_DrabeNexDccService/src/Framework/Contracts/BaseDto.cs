namespace DrabeNex.DccService.Framework.Contracts
{
    /// <summary>
    ///     通用请求实体
    /// </summary>
    public class BaseDto
    {
        /// <summary>
        ///     主键
        /// </summary>
        public string ID { get; set; } = string.Empty;
    }
}
