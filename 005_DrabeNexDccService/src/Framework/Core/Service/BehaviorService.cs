/*
 * Keeps behaviour records: a paged history of user logins and the stored text-message records.
 * Every method builds a new access object over the kernel database context from DBFactory and does
 * one lookup or write. It then returns the entity or list directly, or wraps the outcome in the
 * standard result. The update methods share one pattern. They load the stored record by ID, copy
 * only chosen fields plus the update audit fields from the incoming model, then save the stored
 * copy, so a caller never overwrites a record wholesale.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.DBAccess;


namespace DrabeNex.DccService.Framework.Core.Service;

/// <summary>
/// 行为管理服务
/// </summary>
public class BehaviorService : BaseService
{

    /// <summary>
    /// 实例化
    /// </summary>
    /// <param name="cached"></param>
    /// <param name="dbFactory"></param>
    public BehaviorService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
    {
    }

    #region 用户登录日志
    /// <summary>
    /// 获取分页的用户登录日志
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    /// <param name="userName"></param>
    /// <param name="userid"></param>
    /// <returns></returns>
    public List<Sys_UserLoginLog> PageUserLoginLogs(PageInfo pi, DateTime? startTime, DateTime? endTime, string userName, string userid = "")
    {
        // The time range, user name and user ID filters are all applied inside the access class.
        // The default empty userid is passed on unchanged.
        SysUserLoginLogAccess la = new SysUserLoginLogAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.PageUserLoginLogs(pi, startTime, endTime, userName, userid);
    }
    #endregion

    #region 短信记录
    /// <summary>
    /// 新增短信记录
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<SMSLog> AddSMS(SMSLog model)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        sa.Insert(model);
        // The result carries no data even on success, so a caller that needs the inserted record
        // must keep its own reference to model.
        return AnyDTO<SMSLog>.Success("新增成功", null);
    }
    /// <summary>
    /// 更新短信记录
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<SMSLog> UpdateSMS(SMSLog model)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        SMSLog data = sa.Single(model.ID);
        if (data != null)
        {
            // The record's own fields and the update audit fields come from model.
            data.Mobile = model.Mobile;
            data.SMSType = model.SMSType;
            data.Content = model.Content;
            data.Parameters = model.Parameters;
            data.MemberId = model.MemberId;
            data.ErrorTimes = model.ErrorTimes;
            data.Status = model.Status;
            this.RenderEBUI(data, model);
            sa.Update(data);
            return AnyDTO<SMSLog>.Success("更新成功", data);
        }
        // An unknown ID gives an error result rather than an exception, the same as in the other
        // update methods.
        return AnyDTO<SMSLog>.Error("记录不存在，或者已被删除");
    }
    /// <summary>
    /// 删除短信记录
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AnyDTO DeleteSMSModel(string id)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        // The result is always success and does not depend on whether id matched a record.
        sa.Delete(id);
        return AnyDTO.Success("删除成功");
    }
    /// <summary>
    /// 获取单个短信记录
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SMSLog SingleSMS(string id)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        return sa.Single(id);
    }
    /// <summary>
    /// 根据手机号和短信类型获取短信记录
    /// </summary>
    /// <param name="mobile"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public SMSLog SingleSMSByMobile(string mobile, int type)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        return sa.SingleByMobileAndSMSType(mobile, type);
    }
    /// <summary>
    /// 根据手机号和验证码获取短信记录
    /// </summary>
    /// <param name="mobile"></param>
    /// <param name="code"></param>
    /// <returns></returns>
    public SMSLog SingleSMS(string mobile, string code)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        // Shares its name with the single-ID lookup. The two-string signature selects this search
        // by mobile and code.
        return sa.SingleByMobileAndCode(mobile, code);
    }
    /// <summary>
    /// 根据会员ID和手机号获取短信记录
    /// </summary>
    /// <param name="memberId"></param>
    /// <param name="mobile"></param>
    /// <returns></returns>
    public SMSLog SingleSMSByMemberIdAndMobile(string memberId, string mobile)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        return sa.SingleByMemberIdAndMobile(memberId, mobile);
    }
    /// <summary>
    /// 更新短信记录的错误次数
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<SMSLog> UpdateSMSErrorTimes(SMSLog model)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        SMSLog data = sa.Single(model.ID);
        if (data != null)
        {
            // Only the error count and the audit fields are copied, so changing the counter cannot
            // alter the status or any other stored field.
            data.ErrorTimes = model.ErrorTimes;
            this.RenderEBUI(data, model);
            sa.Update(data);
            return AnyDTO<SMSLog>.Success("更新成功", data);
        }
        return AnyDTO<SMSLog>.Error("记录不存在，或者已被删除");
    }
    /// <summary>
    /// 更新短信记录的状态
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<SMSLog> UpdateSMSStatus(SMSLog model)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        SMSLog data = sa.Single(model.ID);
        if (data != null)
        {
            // Follows the same pattern as UpdateSMSErrorTimes, limited to Status and the audit
            // fields.
            data.Status = model.Status;
            this.RenderEBUI(data, model);
            sa.Update(data);
            return AnyDTO<SMSLog>.Success("更新成功", data);
        }
        return AnyDTO<SMSLog>.Error("记录不存在，或者已被删除");
    }
    /// <summary>
    /// 获取分页的短信记录
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="mobile"></param>
    /// <param name="smsType"></param>
    /// <returns></returns>
    public List<SMSLog> PageSMSModel(PageInfo pi, string mobile, int? smsType = null)
    {
        SMSLogAccess sa = new SMSLogAccess(this.DBFactory.KernelFactory.Value.Context);
        // smsType defaults to null and is passed on as given, together with the paging info and
        // mobile.
        return sa.PageSMSLogs(pi, mobile, smsType);
    }
    #endregion
}
