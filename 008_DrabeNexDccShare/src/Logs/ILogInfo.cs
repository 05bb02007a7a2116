/*
 * Contracts for log records: a settable message with a formatter, and a typed payload.
 */
namespace DrabeNex.DccShare.Logs;

public interface ILogInfo
{
    string Message { get; set; }

    string GetMessage();
}

public interface ILogInfo<T>
{
    T Info { get; set; }
}
