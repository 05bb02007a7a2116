/*
 * Message carriers for ILogInfo logging; the generic form adds a typed Info payload beside
 * Message.
 */
namespace DrabeNex.DccShare.Logs;

public class LogInfo : ILogInfo
{
    public string Message { get; set; } = "";

    public static T Create<T>(string message) where T : ILogInfo, new() => new() { Message = message };

    public virtual string GetMessage() => Message;
}

public class LogInfo<T> : LogInfo, ILogInfo<T>
{
    public virtual T? Info { get; set; }
}
