/*
 * Queries administrative area records by building specifications and handing them to the base
 * access methods. Optional criteria start from an always-true filter and are joined with And only
 * when supplied, so a missing criterion widens the result instead of matching nothing.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using System.Collections.Generic;
namespace DrabeNex.DccService.Framework.Core.DBAccess
{
	public sealed class ActualAreaAccess : BaseAccess<ActualArea>
	{
		public ActualAreaAccess(IDBContextAdapter dbContext)
			: base(dbContext)
		{
		}


		public ActualArea SingleAreaCode(string code)
		{
			ISpecification<ActualArea> filterByCode = Specification<ActualArea>.Create((ActualArea p) => p.AreaCode == code);
			return Single(filterByCode);
		}

		public List<ActualArea> PageEntities(PageInfo pi, string keyword, short? status)
		{
			ISpecification<ActualArea> filter = Specification<ActualArea>.Create((ActualArea p) => true);
			if (!string.IsNullOrEmpty(keyword))
			{
				// The keyword matches as a substring of either the name or the code. For example,
				// "01" finds an area whose code contains 01 even if its name does not.
				ISpecification<ActualArea> filterByKeyword = Specification<ActualArea>.Create((ActualArea p) => p.AreaName.Contains(keyword) || p.AreaCode.Contains(keyword));
				filter = filter.And(filterByKeyword);
			}
			if (status.HasValue)
			{
				ISpecification<ActualArea> filterByStatus = Specification<ActualArea>.Create((ActualArea p) => p.Status == status);
				filter = filter.And(filterByStatus);
			}
			return GetPage(pi, filter);
		}

		public List<ActualArea> GetAreasByParendId(string pid)
		{
			ISpecification<ActualArea> filterByPid = Specification<ActualArea>.Create((ActualArea p) => p.ParentID == pid);
			return GetAll(filterByPid);
		}
		public List<ActualArea> GetAllRootAreas()
		{
			// Roots are areas whose ParentID is empty or null, so both ways of storing "no parent"
			// count.
			ISpecification<ActualArea> filterByNodeParent = Specification<ActualArea>.Create((ActualArea p) => p.ParentID == "" || p.ParentID == null);
			return GetAll(filterByNodeParent);
		}


		public ActualArea SingleByName(string name, string pid = "")
		{
			ISpecification<ActualArea> filter = Specification<ActualArea>.Create((ActualArea p) => p.AreaName == name);
			// An empty or null pid drops the parent condition, so the name is matched across all
			// levels.
			if (!string.IsNullOrEmpty(pid))
			{
				ISpecification<ActualArea> filterByPid = Specification<ActualArea>.Create((ActualArea p) => p.ParentID == pid);
				filter = filter.And(filterByPid);
			}
			return Single(filter);
		}

		public ActualArea SingleAreaByLikeName(string name, string pid = "")
		{
			// This is a substring match on the name, so several areas can qualify while Single
			// returns only one of them.
			ISpecification<ActualArea> filter = Specification<ActualArea>.Create((ActualArea p) => p.AreaName.Contains(name));
			if (!string.IsNullOrEmpty(pid))
			{
				ISpecification<ActualArea> filterByPid = Specification<ActualArea>.Create((ActualArea p) => p.ParentID == pid);
				filter = filter.And(filterByPid);
			}
			return Single(filter);
		}
	}
}
