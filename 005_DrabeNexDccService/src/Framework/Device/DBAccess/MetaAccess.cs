/*
 * Reads the metadata tree, where each Meta points to its parent through ParentId and top-level
 * entries have a null or empty ParentId. The list methods share one pattern: start from a
 * match-all specification, add an And clause for each supplied filter, then page or fetch all
 * sorted by Sort_Order. In the parent filters, the string "root" stands for the top level.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Device.DBAccess
{
    public class MetaAccess : BaseAccess<Meta>
    {
        public MetaAccess(IDBContextAdapter dbContext) : base(dbContext)
        {
        }

        public Meta SingleMetaByCode(string code)
        {
            var spec = Specification<Meta>.Create(p => p.Code == code);

            return Single(spec);
        }

        public Meta SingleMetaByName(string name)
        {
            var spec = Specification<Meta>.Create(p => p.Name == name);

            return Single(spec);
        }

        /// <summary>
        /// Name and code match as substrings. A parentId of "root" selects top-level entries, any
        /// other non-empty value selects the direct children of that ID, and an empty parentId
        /// leaves the level unfiltered.
        /// </summary>
        public List<Meta> PageMetaList(PageInfo pi, string name, string code, string parentId)
        {
            var specs = Specification<Meta>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Name.Contains(name)));
            }

            if (!string.IsNullOrEmpty(code))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Code.Contains(code)));
            }

            if (!string.IsNullOrEmpty(parentId))
            {
                if (parentId == "root")
                {
                    specs = specs.And(Specification<Meta>.Create(p => string.IsNullOrEmpty(p.ParentId)));
                }
                else
                {
                    specs = specs.And(Specification<Meta>.Create(p => p.ParentId == parentId));
                }
            }

            return GetPage(pi, specs, o => o.Sort_Order, SortOrder.Ascending);
        }

        /// <summary>
        /// kw is tried against Name, Code and SN together, so a hit in any one of them qualifies;
        /// entries whose ID is in notContainIds are left out.
        /// </summary>
        public List<Meta> PageMetaList(PageInfo pi, string kw, List<string> notContainIds)
        {
            var specs = Specification<Meta>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Name.Contains(kw) || p.Code.Contains(kw) || p.SN.Contains(kw)));
            }
            if (notContainIds != null && notContainIds.Count > 0)
            {
                specs = specs.And(Specification<Meta>.Create(p => !notContainIds.Contains(p.ID)));
            }

            return GetPage(pi, specs, o => o.Sort_Order, SortOrder.Ascending);
        }

        public List<Meta> GetMetaList(PageInfo pi, string kw, int? status, string parentId)
        {
            var spec = Specification<Meta>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                // Here the keyword comparison ignores case using the current culture, unlike the
                // case-sensitive Contains calls elsewhere in this class; SN is not searched.
                spec = spec.And(Specification<Meta>.Create(p => p.Name.Contains(kw, StringComparison.CurrentCultureIgnoreCase) || p.Code.Contains(kw, StringComparison.CurrentCultureIgnoreCase)));
            }

            if (status.HasValue)
            {
                spec = spec.And(Specification<Meta>.Create(p => p.Status == status));
            }

            if (!string.IsNullOrEmpty(parentId))
            {
                if (parentId == "root")
                {
                    spec = spec.And(Specification<Meta>.Create(p => string.IsNullOrEmpty(p.ParentId)));
                }
                else
                {
                    spec = spec.And(Specification<Meta>.Create(p => p.ParentId == parentId));
                }
            }

            // With a null pi, every match comes back in Sort_Order instead of one page.
            if (pi != null)
            {
                return GetPage(pi, spec, o => o.Sort_Order, SortOrder.Ascending);
            }

            return GetAll(spec, o => o.Sort_Order, SortOrder.Ascending);
        }

        /// <summary>
        /// This overload has no "root" handling: parentId is compared literally, so passing "root"
        /// matches only entries whose ParentId is that exact string.
        /// </summary>
        public List<Meta> GetMetaList(string name, string code, string parentId)
        {
            var specs = Specification<Meta>.Create(p => true);
            if (!string.IsNullOrEmpty(name))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Name.Contains(name)));
            }

            if (!string.IsNullOrEmpty(code))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Code.Contains(code)));
            }
            if (!string.IsNullOrEmpty(parentId))
            {
                specs = specs.And(Specification<Meta>.Create(p => p.ParentId == parentId));
            }
            return GetAll(specs, o => o.Sort_Order, SortOrder.Ascending);
        }

        /// <summary>
        /// status defaults to 1, so only entries with Status 1 are returned unless the caller
        /// passes null to include every status. Children come back in descending Sort_Order, the
        /// reverse of the other methods.
        /// </summary>
        public List<Meta> GetMetaListByParentId(string parentId, int? status = 1)
        {
            var specs = Specification<Meta>.Create(p => p.ParentId == parentId);
            if (status.HasValue)
            {
                specs = specs.And(Specification<Meta>.Create(p => p.Status == status.Value));
            }
            return GetAll(specs, o => o.Sort_Order, SortOrder.Descending);
        }

        /// <summary>
        /// Returns the Status 1 children of parentId in ascending Sort_Order through _context
        /// directly. The limit is applied after the full list is fetched, and a top of zero or less
        /// means no limit; for example, top 3 keeps the first three.
        /// </summary>
        public List<Meta> GetTopMetas(string parentId, int top, string scope = "")
        {
            var specs = Specification<Meta>.Create(p => p.Status == 1 && p.ParentId == parentId);
            if (top > 0)
            {
                return _context.GetAll(specs, x => x.Sort_Order, SortOrder.Ascending).Take(top).ToList();
            }
            return _context.GetAll(specs, x => x.Sort_Order, SortOrder.Ascending).ToList();
        }

        /// <summary>
        /// Top-level entries are those with Status 1 and a null or empty ParentId, the same test
        /// the "root" filter uses.
        /// </summary>
        public List<Meta> GetRootMetaList()
        {
            var spec = Specification<Meta>.Create(p => p.Status == 1 && string.IsNullOrEmpty(p.ParentId));
            return base.GetAll(spec, x => x.Sort_Order, SortOrder.Ascending);
        }

        /// <summary>
        /// Loads every entry whose ID is in ids; an ID with no entry simply has nothing in the
        /// result.
        /// </summary>
        public List<Meta> GetListByIds(string[] ids)
        {
            var spec = Specification<Meta>.Create(p => ids.Contains(p.ID));
            return base.GetAll(spec);
        }
    }
}
