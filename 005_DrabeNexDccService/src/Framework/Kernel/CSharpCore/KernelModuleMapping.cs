/*
 * Builds a case-insensitive table from keys of the form "NamespaceTail.Class/Method" to executors.
 * It covers public instance methods of BaseKernelModule subclasses that return AjaxResult,
 * AjaxResult<T> or Task<AjaxResult>. Init must run before GetMapping. Each executor creates a new
 * module instance, configures it with the kernel, and binds arguments from the KernelContext. It
 * then assigns the context and invokes the method synchronously, waiting on async ones. Each entry
 * also records the allowed user types from its SELBETROAuthorize attributes.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Kernel.CSharpCore;

/// <summary>
/// 核心模块MA->Method映射
/// </summary>
public class KernelModuleMapping
{
    /// <summary>
    /// 映射字典容器
    /// </summary>
    private Dictionary<string, MappingItem> _mapping = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// 扫描KernelModule下的Public方法并把他们MA映射到字典
    /// </summary>
    /// <param name="asm"></param>
    /// <param name="ikernel"></param>
    public void Init(Assembly asm, Ikernel ikernel)
    {
        // Assemblies without a simple name are skipped entirely.
        if (string.IsNullOrEmpty(asm.GetName().Name))
        {
            return;
        }

        foreach (var type in asm.GetTypes())
        {
            if (!type.HasBase<BaseKernelModule>())
            {
                continue;
            }

            // Types whose FullName is null are not mapped.
            if (string.IsNullOrEmpty(type.FullName))
            {
                continue;
            }

            foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                // The open generic AjaxResult<> never equals a closed return type, so it is
                // matched by name and namespace. Since && binds tighter than ||, this reads as
                // (generic match) || AjaxResult || Task<AjaxResult>. Task<AjaxResult<T>> is not
                // matched.
                if (method.ReturnType.Name == typeof(AjaxResult<>).Name &&
                    method.ReturnType.Namespace == typeof(AjaxResult<>).Namespace ||
                    method.ReturnType == typeof(AjaxResult) ||
                    method.ReturnType == typeof(Task<AjaxResult>))
                {
                    // Example: OrderModule in namespace X.Orders, method Get, gives the key
                    // "Orders.Order/Get".
                    var ma = $"{GetNamespaceAndClassName(type)}/{method.Name}";
                    var customAttributes = method.GetCustomAttributes<SELBETROAuthorizeAttribute>();

                    // The types from several attributes are concatenated, and duplicates are kept.
                    // The list stays empty when there is no attribute or when the attributes list
                    // no types.
                    List<int> userTypes = new();
                    if (customAttributes != null && customAttributes.Count() > 0)
                    {
                        foreach (var item in customAttributes)
                        {
                            if (item.UserTypes.Count > 0)
                            {
                                userTypes.AddRange(item.UserTypes);
                            }
                        }
                    }

                    var mappingItem = new MappingItem
                    {
                        MA = ma,
                        UserTypes = userTypes
                    };                    

                    if (method.ReturnType == typeof(Task<AjaxResult>))
                    {
                        mappingItem.IsAysnc = true;
                    }

                    // The executor captures type, method, ma and ikernel, and builds a new module
                    // instance on every call.
                    mappingItem.Excute = context =>
                    {
                        // A null instance gives a 500 error. A type without a public parameterless
                        // constructor throws from CreateInstance instead.
                        if (Activator.CreateInstance(type) is not BaseKernelModule instance)
                        {
                            return AjaxResult.Error("模块为空，或者未能初始化", 500);
                        }

                        // Configurate runs before Context is assigned further down, so any topic
                        // it creates is stamped from the default context.
                        instance.Configurate(ikernel);
                        ParameterInfo[] parameters = method.GetParameters();
                        var paramVals = new List<object>();
                        foreach (ParameterInfo param in parameters)
                        {
                            JsonNode? val = null;
                            if (!string.IsNullOrEmpty(param.Name))
                            {
                                // Value types and strings are read from the context by parameter
                                // name. Any other class is deserialized from the whole request
                                // body.
                                if (param.ParameterType.IsClass == false || param.ParameterType.Name.ToLower() == "string")
                                {
                                    context.TryGetValue(param.Name, out val);
                                    // A missing value, or one whose text is empty, yields the
                                    // type's default, for example 0 for int and null for int?.
                                    if (val != null && !string.IsNullOrEmpty(val.ToString()))
                                    {
                                        if (param.ParameterType == typeof(int))
                                        {
                                            paramVals.Add(context.TryGetValue<int>(val));
                                        }
                                        else if (param.ParameterType == typeof(int?))
                                        {
                                            paramVals.Add(context.TryGetValue<int?>(val));
                                        }
                                        else if (param.ParameterType == typeof(float))
                                        {
                                            paramVals.Add(context.TryGetValue<float>(val));
                                        }
                                        else if (param.ParameterType == typeof(float?))
                                        {
                                            paramVals.Add(context.TryGetValue<float?>(val));
                                        }
                                        else if (param.ParameterType == typeof(double))
                                        {
                                            paramVals.Add(context.TryGetValue<double>(val));
                                        }
                                        else if (param.ParameterType == typeof(double?))
                                        {
                                            paramVals.Add(context.TryGetValue<double?>(val));
                                        }
                                        else if (param.ParameterType == typeof(string))
                                        {
                                            // A JSON string is taken as is; numbers and booleans
                                            // are passed as their text.
                                            paramVals.Add(val is JsonValue jsonValue && jsonValue.TryGetValue<string>(out var strVal) ? strVal : val.ToString());
                                        }
                                        else if (param.ParameterType == typeof(bool))
                                        {
                                            paramVals.Add(context.TryGetValue<bool>(val));
                                        }
                                        else if (param.ParameterType == typeof(bool?))
                                        {
                                            paramVals.Add(context.TryGetValue<bool?>(val));
                                        }
                                        else if (param.ParameterType == typeof(DateTime))
                                        {
                                            paramVals.Add(context.TryGetValue<DateTime>(val));
                                        }
                                        else if (param.ParameterType == typeof(DateTime?))
                                        {
                                            paramVals.Add(context.TryGetValue<DateTime?>(val));
                                        }
                                        else
                                        {
                                            // Other value types, such as long, decimal, Guid or
                                            // enums, are deserialized from the node to the
                                            // parameter type.
                                            paramVals.Add(JsonSerializer.Deserialize(val, param.ParameterType, JsonHelper.DefaultOptions));
                                        }
                                    }
                                    else
                                    {
                                        paramVals.Add(DefaultForType(param.ParameterType));
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(context.Body))
                                    {
                                        // Every class parameter is deserialized from the same full
                                        // body, so two such parameters get separate copies of that
                                        // body.
                                        var objVal = JsonSerializer.Deserialize(context.Body, param.ParameterType, JsonHelper.DefaultOptions);
                                        paramVals.Add(objVal);
                                    }
                                    else
                                    {
                                        paramVals.Add(DefaultForType(param.ParameterType));
                                    }
                                }
                            }
                            else
                            {
                                // A parameter without a name gets the default for its type.
                                paramVals.Add(DefaultForType(param.ParameterType));
                            }
                        }

                        instance.Context = context;

                        if (method.ReturnType == typeof(Task<AjaxResult>))
                        {
                            // The returned task is blocked on with GetResult, so exceptions from
                            // the async method surface unwrapped. A null task or result becomes a
                            // 500 error that names the MA.
                            var tk = method.Invoke(instance, paramVals.ToArray()) as Task<AjaxResult>;
                            return tk?.GetAwaiter().GetResult() ?? AjaxResult.Error($"执行MA【{ma}】失败！", 500);
                        }
                        else
                        {
                            // Exceptions thrown by a synchronous method arrive wrapped in
                            // TargetInvocationException from Invoke.
                            return method.Invoke(instance, paramVals.ToArray()) as AjaxResult ?? AjaxResult.Error($"执行MA【{ma}】失败！", 500);
                        }
                    };

                    // Add throws ArgumentException on a duplicate key. Overloaded methods share a
                    // key, and so do classes whose names differ only by case or whose namespaces
                    // end in the same segment. Calling Init twice for the same assembly also
                    // throws.
                    _mapping.Add(ma, mappingItem);
                }
            }
        }
    }

    /// <summary>
    /// 获取NamespaceAndClassName
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public string GetNamespaceAndClassName(Type type)
    {
        if (type == default)
        {
            throw new ArgumentNullException(nameof(type));
        }

        // Only the last namespace segment is used. Without a namespace, the key starts with the
        // bare class name.
        var nss = type.Namespace?.Split('.') ?? Array.Empty<string>();
        var ns = nss.Length > 0 ? nss[^1] : string.Empty;
        if (!string.IsNullOrEmpty(ns))
        {
            // Replace removes every "Module" in the class name, not only a suffix.
            return $"{ns}.{type.Name.Replace("Module", "")}";
        }

        return type.Name.Replace("Module", "");
    }

    /// <summary>
    /// 构造默认值
    /// </summary>
    /// <param name="targetType"></param>
    /// <returns></returns>
    public object? DefaultForType(Type targetType)
    {
        // Value types get a zeroed instance. For a Nullable<T> type, CreateInstance returns null.
        return targetType.IsValueType ? Activator.CreateInstance(targetType) : null;
    }

    /// <summary>
    /// 获取MappingItem
    /// </summary>
    /// <param name="ma"></param>
    /// <returns></returns>
    public MappingItem? GetMapping(string ma)
    {
        // An unknown MA gives null. The lookup ignores case.
        _mapping.TryGetValue(ma, out var mappingItem);
        return mappingItem;
    }
}

/// <summary>
/// MappingItem
/// </summary>
public class MappingItem
{
    /// <summary>
    /// 执行方法
    /// </summary>
    public Func<KernelContext, AjaxResult> Excute { get; set; } = null!;

    /// <summary>
    /// 是否为异步方法
    /// </summary>
    public bool IsAysnc { get; set; }

    /// <summary>
    /// MA
    /// </summary>
    public string MA { get; set; } = string.Empty;

    /// <summary>
    /// 访问权限集合
    /// </summary>
    public List<int> UserTypes { get; set; } = new();
}
