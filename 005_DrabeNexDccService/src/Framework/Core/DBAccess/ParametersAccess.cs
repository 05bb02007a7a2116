/*
 * Reads system parameter rows through BaseAccess: one lookup by exact Tag, and a keyword-filtered
 * page sorted newest first.
 */
using System.Collections.Generic;

using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class ParametersAccess : BaseAccess<Sys_Parameters>
    {
        public ParametersAccess(IDBContextAdapter dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// 根据标签获取参数
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public Sys_Parameters SingleByTag(string tag)
        {
            var specification = Specification<Sys_Parameters>.Create(m => m.Tag == tag);
            // Uses the Single overload that takes a sort key and order, here ascending by Tag.
            return this.Single(specification, o => o.Tag, SortOrder.Ascending);
        }

        /// <summary>
        /// 按关键词查询系统参数
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        public List<Sys_Parameters> PageSysParameters(PageInfo pi, string kw)
        {
            var specification = Specification<Sys_Parameters>.Create(p => true);
            // A null or empty keyword leaves the match-all predicate, so the page covers every
            // parameter.
            if (!string.IsNullOrEmpty(kw))
            {
                // The keyword is a substring match on either Text or Tag, so "mail" finds a row
                // whose Tag is "mail_host" even if its Text lacks the word.
                specification = specification.And(Specification<Sys_Parameters>.Create(p => p.Text.Contains(kw) || p.Tag.Contains(kw)));
            }
            // pi carries the paging request, and rows are ordered by AddTime descending so the
            // newest parameters come first.
            return base.GetPage(pi, specification, o => o.AddTime, SortOrder.Descending);
        }
    }
}
