/*
 * Pages login records newest first, narrowed by an optional time window, user name and user id.
 * Each criterion that is supplied is joined with And to a specification that matches everything.
 * The base class's GetPage then runs the query, sorts by AddTime and applies the paging in
 * PageInfo.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    /// <summary>
    /// User login log 数据访问
    /// </summary>
    public class SysUserLoginLogAccess : BaseAccess<Sys_UserLoginLog>
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="dbContext"></param>
        public SysUserLoginLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userName"></param>
        /// <param name="userid"></param>
        public List<Sys_UserLoginLog> PageUserLoginLogs(PageInfo pi, DateTime? startTime, DateTime? endTime, string userName, string userid = "")
        {
            // Starting from an always-true specification lets each optional filter be added with
            // And, so a call with no criteria pages every login record.
            var spec = Specification<Sys_UserLoginLog>.Create(p => true);
            if (startTime != null)
            {
                spec = spec.And(Specification<Sys_UserLoginLog>.Create(p => p.AddTime >= startTime));
            }
            if (endTime != null)
            {
                // The end bound is exclusive and moved one day later, so the whole end day is
                // kept. For example, an endTime at midnight of day D keeps records up to but not
                // including midnight of D+1, and any time part on endTime shifts that bound by the
                // same amount.
                spec = spec.And(Specification<Sys_UserLoginLog>.Create(p => p.AddTime < ((DateTime)endTime).AddDays(1)));

            }
            // Null or empty strings skip the name and id filters. userid defaults to empty, so
            // callers that leave it out filter by name alone.
            if (!string.IsNullOrEmpty(userName))
            {
                spec = spec.And(Specification<Sys_UserLoginLog>.Create(p => p.Username == userName));
            }
            if (!string.IsNullOrEmpty(userid))
            {
                spec = spec.And(Specification<Sys_UserLoginLog>.Create(p => p.UserId == userid));
            }

            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }
    }
}
