/*
 * Lists, pages and counts messages, or takes the newest N of them, optionally narrowed by
 * SourceKernel and Type and by what a given user may view. All four public methods build the same
 * Specification<Message> by ANDing optional filters onto an always-true base. They differ only in
 * how the spec is run: base GetPage, base GetAll, GetContext with OrderByDescending and Take, or
 * base Count. The filter blocks are repeated in each method, so a change to the visibility rule
 * must be made in all four to keep page, list, top and count results in agreement.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.Framework.Core.DBAccess
{
    public class MessageAccess : BaseAccess<Message>
    {
        public MessageAccess(IDBContextAdapter dbContext) : base(dbContext) { }

        public List<Message> GetPage(PageInfo pi, string userId, int? sourceKernel, int? type)
        {
            var spec = Specification<Message>.Create(p => true);
            if (sourceKernel.HasValue)
            {
                // Added only when a value is given; a null sourceKernel or type leaves that field
                // unfiltered.
                spec = spec.And(Specification<Message>.Create(p => sourceKernel == p.SourceKernel));
            }
            if (type.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => type == p.Type));
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                // Visibility rule: ViewType 0 is shown to everyone, and ViewType 1 only when
                // userId occurs in ViewUsers. ViewType 2 is shown only when ViewUsers is non-blank
                // and does not contain userId, so a ViewType 2 message with blank ViewUsers is
                // hidden. ViewUsers is a string, so Contains is a text search within it. A blank
                // userId skips the rule and returns messages of every ViewType.
                spec = spec.And(Specification<Message>.Create(p =>
                p.ViewType == 0 ||
                (p.ViewType == 1 && !string.IsNullOrWhiteSpace(p.ViewUsers) && p.ViewUsers.Contains(userId)) ||
                (p.ViewType == 2 && !string.IsNullOrWhiteSpace(p.ViewUsers) && !p.ViewUsers.Contains(userId))
                ));
            }
            // The spec argument is not a string, so this call resolves to the inherited GetPage
            // overload rather than to this method.
            return GetPage(pi, spec, t => t.AddTime, SortOrder.Descending);

        }

        public List<Message> GetList(string userId, int? sourceKernel, int? type)
        {
            var spec = Specification<Message>.Create(p => true);
            if (sourceKernel.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => sourceKernel == p.SourceKernel));
            }
            if (type.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => type == p.Type));
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                spec = spec.And(Specification<Message>.Create(p =>
                p.ViewType == 0 ||
                (p.ViewType == 1 && !string.IsNullOrWhiteSpace(p.ViewUsers) && p.ViewUsers.Contains(userId)) ||
                (p.ViewType == 2 && !string.IsNullOrWhiteSpace(p.ViewUsers) && !p.ViewUsers.Contains(userId))
                ));
            }
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);

        }

        public List<Message> GetListTop(string userId, int? sourceKernel, int? type, int topNumber)
        {
            var spec = Specification<Message>.Create(p => true);
            if (sourceKernel.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => sourceKernel == p.SourceKernel));
            }
            if (type.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => type == p.Type));
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                spec = spec.And(Specification<Message>.Create(p =>
                p.ViewType == 0 ||
                (p.ViewType == 1 && !string.IsNullOrWhiteSpace(p.ViewUsers) && p.ViewUsers.Contains(userId)) ||
                (p.ViewType == 2 && !string.IsNullOrWhiteSpace(p.ViewUsers) && !p.ViewUsers.Contains(userId))
                ));
            }
            // Sorts newest AddTime first before Take, so topNumber 5 yields the five most recent
            // matching messages; topNumber 0 yields an empty list.
            return GetContext(spec).OrderByDescending(w => w.AddTime).Take(topNumber).ToList();
        }

        public int Count(string userId, int? sourceKernel, int? type, int topNumber)
        {
            var spec = Specification<Message>.Create(p => true);
            if (sourceKernel.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => sourceKernel == p.SourceKernel));
            }
            if (type.HasValue)
            {
                spec = spec.And(Specification<Message>.Create(p => type == p.Type));
            }
            if (!string.IsNullOrWhiteSpace(userId))
            {
                spec = spec.And(Specification<Message>.Create(p =>
                p.ViewType == 0 ||
                (p.ViewType == 1 && !string.IsNullOrWhiteSpace(p.ViewUsers) && p.ViewUsers.Contains(userId)) ||
                (p.ViewType == 2 && !string.IsNullOrWhiteSpace(p.ViewUsers) && !p.ViewUsers.Contains(userId))
                ));
            }
            // Count(spec) resolves to the inherited overload taking a specification, not to this
            // method.
            return Count(spec);
        }
    }
}
