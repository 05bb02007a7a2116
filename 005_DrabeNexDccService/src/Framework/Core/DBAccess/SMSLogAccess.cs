/*
 * Reads SMS log rows through BaseAccess: three single-row lookups and one paged list. Every lookup
 * sorts by AddTime descending before calling Single, so when several logs match, the newest comes
 * first in that ordering. The page also lists newest first. Optional arguments are added with And
 * only when supplied.
 */
using System;
using System.Collections.Generic;

using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public sealed class SMSLogAccess : BaseAccess<SMSLog>
    {
        public SMSLogAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// 根据用户ID和手机号验证短信验证码日志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public SMSLog SingleByMemberIdAndMobile(string userId, string mobile)
        {
            // The userId argument is compared against MemberId.
            var specification = Specification<SMSLog>.Create(p => p.MemberId == userId && p.Mobile == mobile);
            return this.Single(specification, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 根据手机号和短信验证码验证短信验证日志
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public SMSLog SingleByMobileAndCode(string mobile, string code)
        {
            // The code is compared with the Content column, and only rows with SMSType 1 qualify,
            // so the same code logged under another type is not found.
            var specification = Specification<SMSLog>.Create(p => p.Mobile == mobile && p.Content == code && p.SMSType == 1);
            return this.Single(specification, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 根据手机号码和短信类型查询未使用的日志
        /// </summary>
        /// <param name="mobile"></param>
        /// <param name="smsType"></param>
        /// <returns></returns>
        public SMSLog SingleByMobileAndSMSType(string mobile, int? smsType = null)
        {
            // Only rows with Status 0 are considered, whatever the type.
            var specification = Specification<SMSLog>.Create(p => p.Status == 0 && p.Mobile == mobile);
            // A null smsType leaves the type unrestricted, so the newest Status 0 log for the
            // number is picked across all types.
            if (smsType != null)
            {
                specification = specification.And(Specification<SMSLog>.Create(p => p.SMSType == smsType.Value));
            }
            return this.Single(specification, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 查询列表
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="mobile"></param>
        /// <param name="smsType"></param>
        /// <returns></returns>
        public List<SMSLog> PageSMSLogs(PageInfo pi, string mobile, int? smsType = null)
        {
            var specification = Specification<SMSLog>.Create(p => true);
            if (!string.IsNullOrEmpty(mobile))
            {
                // Mobile is a substring match here, unlike the exact matches in the lookups, so
                // "1380" lists every number containing that run of digits.
                specification = specification.And(Specification<SMSLog>.Create(p => p.Mobile.Contains(mobile)));
            }
            if (smsType != null)
            {
                // smsType.Value is read inside the lambda, and this branch runs only when smsType
                // is non-null.
                specification = specification.And(Specification<SMSLog>.Create(p => p.SMSType == smsType.Value));
            }
            return base.GetPage(pi, specification, o => o.AddTime, SortOrder.Descending);
        }
    }
}
