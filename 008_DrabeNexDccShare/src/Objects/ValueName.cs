/*
 * Name-value pairs with closed variants for common value types. Name falls back to the text of
 * Value when blank and is what ToString shows. GetHashCode uses Value's hash, or Name's when Value
 * is null.
 */
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DrabeNex.DccShare.Objects;

[Serializable]
public class DoubleValue : ValueName<double>
{
}

[Serializable]
public class IntValueName : ValueName<int>
{
}

[Serializable]
public class ObjectValueName : ValueName<object>
{
}

[Serializable]
public class ValueName : ValueName<string>
{
}

[Serializable]
public class ValueName<TValue> : IValueName<TValue>
{
    string name = "";

    [XmlAttribute]
    [Display(Description = "名称")]
    public string Name
    {
        get
        {
            // A non-blank fallback is stored in the field, so later changes to Value no longer
            // change Name. A blank one is recomputed on every read.
            if (string.IsNullOrWhiteSpace(name))
            {
                name = OnGetName();
            }

            return name;
        }
        set => name = value;
    }

    [XmlAttribute]
    [Display(Description = "序号")]
    public int Index { get; set; }

    [Display(AutoGenerateField = false)]
    [XmlAttribute]
    public string TagString { get; set; } = string.Empty;

    /// <summary>
    ///  值
    /// </summary>
    [XmlAttribute]
    [Display(Description = "值")]
    public TValue? Value { get; set; }

    public override int GetHashCode()
    {
        return Value?.GetHashCode() ?? Name.GetHashCode();
    }

    public virtual string GetValue()
    {
        return $"{Value}";
    }

    public override string ToString()
    {
        return Name;
    }

    protected virtual string OnGetName()
    {
        return $"{Value}";
    }
}

/// <summary>
/// Adds a nullable typed Data payload beside Value.
/// </summary>
public class ValueName<TValue, TData> : ValueName<TValue>, IValueName<TValue, TData>
{
    public TData? Data { get; set; }
}
