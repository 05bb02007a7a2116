namespace DrabeNex.DccShare;

/// <summary>
/// Login result codes shared by the service and the desktop client.
/// </summary>
public enum LoginStatus
{
    NoMatch = 0,
    DigitalSignatureFailed = 1,
    MissInfo = 2,
    SessionCreateFailed = 3,
    /// <summary>
    /// The error codes sit at 96 to 98 and success at 99, apart from the low failure codes 0 to
    /// 3.
    /// </summary>
    ControlError = 96,
    NoSPAuthorized = 97,
    InterfaceError = 98,
    Success = 99
}
