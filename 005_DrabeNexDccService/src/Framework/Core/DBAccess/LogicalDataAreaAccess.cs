/*
 * Reads logical data areas: single lookups by code, existence checks, lists filtered by sets of
 * codes or IDs, and keyword-searched pages. Each method composes a Specification<LogicalDataArea>
 * and passes it to the inherited Single, GetAll, GetPage or GetContext. Lists come back in
 * ascending AddTime order and pages in descending AddTime order. The lookup by ID leaves the order
 * to the base GetAll.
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
    public class LogicalDataAreaAccess : BaseAccess<LogicalDataArea>
    {
        public LogicalDataAreaAccess(IDBContextAdapter context) : base(context) { }

        /// <summary>
        /// 获取第一个数据区
        /// </summary>
        /// <returns></returns>
        public LogicalDataArea SingleFirstDataArea()
        {
            // The always-true spec matches every data area, so which record comes back is decided
            // only by the base Single.
            var spec = Specification<LogicalDataArea>.Create(m => true);
            return Single(spec);
        }

        /// <summary>
        /// 根据编码获取数据区
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public LogicalDataArea SingleByCode(string code)
        {
            var spec = Specification<LogicalDataArea>.Create(m => m.Code == code);
            return Single(spec);
        }

        /// <summary>
        /// 是否存在某数据区
        /// </summary>
        /// <param name="code">数据区编码</param>
        /// <returns></returns>
        public bool HasDataAreaOfCode(string code)
        {
            var spec = Specification<LogicalDataArea>.Create(m => m.Code == code);
            // GetContext yields a queryable sequence; Count() counts all records with this code,
            // and any non-zero total means the code exists.
            return GetContext(spec).Count() > 0;
        }

        /// <summary>
        /// 获取可处理的数据区
        /// </summary>
        /// <param name="areaCodes">要排除的数据区</param>
        /// <returns></returns>
        public List<LogicalDataArea> GetDataAreaListOfEnabled(string[] areaCodes)
        {
            // Inverted filter: areaCodes lists codes to leave out, so an empty array excludes
            // nothing and returns every data area, oldest first.
            var spec = Specification<LogicalDataArea>.Create(m => !areaCodes.Contains(m.Code));
            return GetAll(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// 获取实际数据区列表
        /// </summary>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        public List<LogicalDataArea> GetDataAreaListOfActualAreaCode(string areaCode)
        {
            // Unlike GetDataAreaListByAreaCodes, this tests the record's AreaCodes member rather
            // than its Code, returning every logical area whose AreaCodes contains the given
            // areaCode.
            var spec = Specification<LogicalDataArea>.Create(m => m.AreaCodes.Contains(areaCode));
            return GetAll(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// 获取实际数据区列表
        /// </summary>
        /// <param name="areaCodes"></param>
        /// <returns></returns>
        public List<LogicalDataArea> GetDataAreaListByAreaCodes(string[] areaCodes)
        {
            var spec = Specification<LogicalDataArea>.Create(m => areaCodes.Contains(m.Code));
            return GetAll(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// 获取实际数据区列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<LogicalDataArea> GetDataAreaListByIds(string[] ids)
        {
            var spec = Specification<LogicalDataArea>.Create(m => ids.Contains(m.ID));
            // No sort is requested here, unlike the other list methods.
            return GetAll(spec);
        }

        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="kw"></param>
        /// <returns></returns>
        public List<LogicalDataArea> PageEntities(PageInfo pi, string kw)
        {
            var spec = Specification<LogicalDataArea>.Create(p => true);
            // IsNullOrEmpty lets a whitespace-only kw through, so it still filters on Name or Code
            // containing that text.
            if (!string.IsNullOrEmpty(kw))
            {
                spec = spec.And(Specification<LogicalDataArea>.Create(p => (p.Name.Contains(kw) || p.Code.Contains(kw))));
            }

            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="pi"></param>
        /// <param name="kw"></param>
        /// <param name="areaIds"></param>
        /// <returns></returns>
        public List<LogicalDataArea> PageEntities(PageInfo pi, string kw, string[] areaIds)
        {
            var spec = Specification<LogicalDataArea>.Create(p => true);
            if (!string.IsNullOrEmpty(kw))
            {
                spec = spec.And(Specification<LogicalDataArea>.Create(p => (p.Name.Contains(kw) || p.Code.Contains(kw))));
            }

            // The exclusion is added only when areaIds has entries; null or empty skips it, so the
            // page then covers all areas matching kw.
            if (areaIds != null && areaIds.Count() > 0)
            {
                //不能查出自身的数据区
                spec = spec.And(Specification<LogicalDataArea>.Create(p => !areaIds.Contains(p.ID)));
            }

            return GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }
    }
}
