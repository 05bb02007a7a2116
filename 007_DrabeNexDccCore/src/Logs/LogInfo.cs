/*
 * Plain log entries carrying a message, with a factory that builds any parameterless ILogInfo type
 * and sets its Message, and a generic variant adding a typed payload.
 */
namespace DrabeNex.DccCore.Logs;

public class LogInfo:ILogInfo
{
    public string Message { get; set; } = "";

    public static T Create<T>(string message) where T : ILogInfo, new()
    {
        T info = new T();
        info.Message = message;
        return info;
    }
  public  virtual string GetMessage() { return Message; }
}

public class LogInfo<T> : LogInfo, ILogInfo<T>
{
    public virtual T Info { get; set; }
}
