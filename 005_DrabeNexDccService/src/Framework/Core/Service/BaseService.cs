/*
 * Shared base for the service classes. It holds the cache and database factories handed in at
 * construction, copies audit fields from one entity to another, and wraps messages and data into
 * the standard success or error result. Derived services reach storage through DBFactory and stamp
 * audit data with RenderEBUI or RenderEBII before saving.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;

namespace DrabeNex.DccService.Framework.Core.Service;

public class BaseService
{
    /// <summary>
    /// Set once by the constructor and exposed to derived classes only read-only, through
    /// CacheFactory.
    /// </summary>
    private RedisProviderFactory _cacheFactory;
    /// <summary>
    /// Set once by the constructor. Derived services read it through DBFactory to build their data
    /// access objects.
    /// </summary>
    private UnionDBFactory _dbFactory;

    /// <summary>
    /// 缓存
    /// </summary>
    protected RedisProviderFactory CacheFactory => _cacheFactory;
    /// <summary>
    /// 数据库
    /// </summary>
    protected UnionDBFactory DBFactory => _dbFactory;

    /// <summary>
    /// 实例化类
    /// </summary>
    /// <param name="cached"></param>
    /// <param name="dbFactory"></param>
    public BaseService(RedisProviderFactory cached, UnionDBFactory dbFactory)
    {
        _cacheFactory = cached;
        _dbFactory = dbFactory;
    }

    /// <summary>
    /// 同步公用属性(修改的公用属性)
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="source"></param>
    protected void RenderEBUI(EntityBase entity, EntityBase source)
    {
        // Only the three update audit fields move across and every other field of entity keeps its
        // value. Callers use this to stamp who changed a stored record and when, without
        // overwriting the record itself.
        entity.UpdateId = source.UpdateId;
        entity.UpdateName = source.UpdateName;
        entity.UpdateTime = source.UpdateTime;
    }
    /// <summary>
    /// 同步公用属性(新增部分的公用属性)
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="source"></param>
    protected void RenderEBII(EntityBase entity, EntityBase source)
    {
        // Counterpart of RenderEBUI for the creation audit fields. It leaves the update fields
        // untouched.
        entity.AddId = source.AddId;
        entity.AddName = source.AddName;
        entity.AddTime = source.AddTime;
    }

    /// <summary>
    /// 输出成功处理结果
    /// </summary>
    /// <param name="message">消息</param>
    /// <returns></returns>
    public AnyDTO OutSuccess(string message)
    {
        return AnyDTO.Success(message);
    }

    /// <summary>
    /// 输出错误处理结果
    /// </summary>
    /// <param name="message">消息</param>
    /// <returns></returns>
    public AnyDTO OutError(string message)
    {
        return AnyDTO.Error(message);
    }

    /// <summary>
    /// 输出成功处理结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="message">消息</param>
    /// <param name="model">数据</param>
    /// <returns></returns>
    public AnyDTO<T> OutSuccess<T>(string message, T model) where T : class, new()
    {
        return AnyDTO<T>.Success(message, model);
    }
    /// <summary>
    /// 输出错误处理结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="message">消息</param>
    /// <returns></returns>
    public AnyDTO<T> OutError<T>(string message) where T : class, new()
    {
        return AnyDTO<T>.Error(message);
    }
    /// <summary>
    /// 输出错误处理结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="message">消息</param>
    /// <param name="mode">数据</param>
    /// <returns></returns>
    public AnyDTO<T> OutError<T>(string message, T mode) where T : class, new()
    {
        // Unlike the other error helpers, this one also carries data, so a caller can send back
        // the record that failed together with the message.
        AnyDTO<T> dto = AnyDTO<T>.Error(message);
        dto.ResultData = mode;
        return dto;
    }
}
