namespace DrabeNex.DccShare;

/// <summary>
/// 管理员Token
/// </summary>
public class AccessToken
{
    /// <summary>
    /// JWT令牌
    /// </summary>
    public string JWTToken { get; set; } = string.Empty;

    /// <summary>
    /// 客户端ID
    /// </summary>
    public string ClientId { get; set; } = string.Empty;

    /// <summary>
    /// 用户ID
    /// </summary>
    public string UserId { get; set; } = string.Empty;

    /// <summary>
    /// 登录账号
    /// </summary>
    public string Username { get; set; } = string.Empty;

    /// <summary>
    /// 显示名称
    /// </summary>
    public string DisplayName { get; set; } = string.Empty;
    /// <summary>
    /// Parameterless constructor leaves every field as an empty string, so serializers that need a
    /// default constructor can build the record before filling it.
    /// </summary>
    public AccessToken() { }
    /// <summary>
    /// Only the user id and token are set here; ClientId, Username and DisplayName stay empty until
    /// assigned.
    /// </summary>
    public AccessToken(string uid, string token)
    {
        UserId = uid;
        JWTToken = token;
    }
}
