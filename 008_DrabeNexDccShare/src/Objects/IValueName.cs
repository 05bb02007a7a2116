/*
 * Layered contracts for a named, indexed, tagged item, adding a typed value and then a data
 * payload.
 */
namespace DrabeNex.DccShare.Objects;

public interface IValueName
{
    string Name { get; set; }
    string TagString { get; set; }
    int Index { get; set; }
}

public interface IValueName<TValue> : IValueName
{
    TValue Value { get; set; }
}

public interface IValueName<TValue, TData> : IValueName<TValue>
{
    TData Data { get; set; }
}
