
namespace DrabeNex.DccService.Framework.Authorization.Token
{
    /// <summary>
    /// 加密模式
    /// </summary>
    public enum EncryptionMode
    {
        /// <summary>
        /// RSA非对称密钥配对
        /// </summary>
        RSA = 1
    }
}
