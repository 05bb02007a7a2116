/*
 * Defines serializable value-and-name pairs: a generic base holding a value, display name, index
 * and tag string, with fixed-type subclasses and a variant that also carries a data object. Name,
 * Index, TagString and Value serialize as XML attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;


namespace DrabeNex.DccCore.Objects;
[Serializable]
public class DoubleValue:ValueName<double>
{
    
}
/// <summary>
/// 带整数值的值对象
/// </summary>
[Serializable]
public class IntValueName : ValueName<int>
{

}

/// <summary>
/// 带有入选字符串与值对象
/// </summary>
[Serializable]
public class ObjectValueName : ValueName<object>
{

}

/// <summary>
/// 带有字符串名称与值对象
/// </summary>
[Serializable]
public class ValueName : ValueName<string>
{
}

/// <summary>
/// 带有入选字符串与值对象
/// </summary>
/// <typeparam name="TValue"></typeparam>
[Serializable]
public class ValueName<TValue> : IValueName<TValue>
{

    private string name = "";
    /// <summary>
    /// 名字
    /// </summary>
    [XmlAttribute, Display(Description = "名称")]
    public string Name
    {
        get
        {
            // A blank name is filled from OnGetName on read, and is computed again on every read
            // while it stays blank.
            if (string.IsNullOrWhiteSpace(name)) name = OnGetName();
            return name;
        }
        set => name = value;
    }
    [XmlAttribute, Display(AutoGenerateField = false)]
    public string TagString { get; set; }
    /// <summary>
    /// 序号
    /// </summary>
    [XmlAttribute, Display(Description = "序号")]
    public int Index { get; set; }
    /// <summary>
    /// 值
    /// </summary>
    [XmlAttribute, Display(Description = "值")]
    public TValue Value { get; set; }
    public override int GetHashCode()
    {
        // Hashes by Value when it is set, else by Name, which may call OnGetName.
        return Value != null ? Value.GetHashCode() : Name.GetHashCode();
    }
    public virtual string GetValue()
    {
        return $"{Value}";
    }

    public override string ToString()
    {
        return Name;
    }


    /// <summary>
    /// 获取值名
    /// </summary>
    protected virtual string? OnGetName()
    {
        // By default the name is the value's text, so an item with Value 5 and no name reads as
        // "5".
        return Value?.ToString();
    }

}

public class ValueName<TValue, TData> : ValueName<TValue>, IValueName<TValue, TData>
{
    public TData Data { get; set; }
}
