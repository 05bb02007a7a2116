/*
 * Declares a logging contract with six levels: Info, Error, Debug, Warn, Trace and Fatal. Each
 * level takes a plain message or a typed ILogInfo record, and Error, Debug and Warn also accept an
 * exception with an optional message or record.
 */
using System;

namespace DrabeNex.DccShare.Logs;

public interface ILogHelper
{
    void Info(string message);
    void Info<T>(T log) where T : ILogInfo;

    void Error(string message);
    void Error<T>(T log) where T : ILogInfo;
    void Error(Exception exception, string message = "");
    void Error<T>(Exception exception, T log) where T : ILogInfo;

    void Debug(string message);
    void Debug<T>(T log) where T : ILogInfo;
    void Debug(Exception exception, string message = "");
    void Debug<T>(Exception exception, T log) where T : ILogInfo;

    void Warn(string message);
    void Warn<T>(T log) where T : ILogInfo;
    void Warn(Exception exception, string message = "");
    void Warn<T>(Exception exception, T log) where T : ILogInfo;

    void Trace(string message);
    void Trace<T>(T log) where T : ILogInfo;

    void Fatal(string message);
    void Fatal<T>(T log) where T : ILogInfo;
}
