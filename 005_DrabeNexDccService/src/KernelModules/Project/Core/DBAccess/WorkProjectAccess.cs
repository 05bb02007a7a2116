/*
 * Reads and numbers work projects through the base access class. Every query builds a
 * specification that starts by excluding deleted projects, except the lookup by code, then ANDs on
 * a clause for each filter argument that was given. Null or empty filter arguments add no clause.
 * Lists are sorted by Sort ascending, then by AddTime descending, so newer projects come first
 * among equal sort values. Codes come from a context-held counter that is shared by every caller
 * of GenerateCode.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    /// <summary>
    /// All queries go through the inherited _context, GetAll, GetPage, Single and Count.
    /// </summary>
    public class WorkProjectAccess : BaseAccess<WorkProject>
    {
        public WorkProjectAccess(DrabeNex.DccService.Framework.Connector.DBLite.Adapters.IDBContextAdapter dbContext)
          : base(dbContext)
        {
        }

        /// <summary>
        /// Builds a project code from the current year and month followed by a counter value.
        /// </summary>
        public string GenerateCode()
        {
            // The "WorkProjectCode" counter is a single sequence across all months, so the numeric
            // part does not restart when the month changes.
            int num = this._context.GetNextIncrement("WorkProjectCode", 1, 1);
            // Values up to 9999 are zero-padded to four digits, so 7 becomes "0007". Larger values
            // keep all their digits, so 12345 stays "12345" and the code grows one character
            // longer.
            string str1 = num > 9999 ? num.ToString() : num.ToString().PadLeft(4, '0');
            // Uses local server time. With num 7 in March 2024, the result is "24030007".
            return $"{DateTime.Now:yyMM}{str1}";
        }

        /// <summary>
        /// Year &lt;= year makes this list cumulative: passing 2024 also returns projects from
        /// every earlier year.
        /// </summary>
        public List<WorkProject> ListWorkProjectsByYear(int year, int[] status = null)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && p.Year <= year));
            // A null or empty status array adds no clause, so projects of every status are
            // returned.
            if (status != null && ((IEnumerable<int>)status).Any<int>())
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => ((IEnumerable<int>)status).Contains<int>(p.Status))));
            // Sort ascending comes first, and AddTime descending only breaks ties between equal
            // Sort values.
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        public List<WorkProject> ListWorkProjects(
          string name,
          int[] status = null,
          string groupId = null,
          int? year = null)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            // This is a substring match on Name, not an exact match; SingleByName does the exact
            // match.
            if (!string.IsNullOrEmpty(name))
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Name.Contains(name))));
            if (status != null && ((IEnumerable<int>)status).Any<int>())
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => ((IEnumerable<int>)status).Contains<int>(p.Status))));
            // Compares the stored group value to groupId exactly.
            if (!string.IsNullOrEmpty(groupId))
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.WorkProjectGroup == groupId)));
            // Unlike ListWorkProjectsByYear, this clause requires an exact year.
            if (year.HasValue)
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Year == year.Value)));
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        public List<WorkProject> GetTopByWorkProjectGroup(string workProjectGroup, int top = 1)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && p.WorkProjectGroup == workProjectGroup));
            // Take runs on the list that GetAll has already returned, so every matching project is
            // loaded before it is cut down to top items. A top of 0 gives an empty list.
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "").Take<WorkProject>(top).ToList<WorkProject>();
        }

        public List<WorkProject> GetTopByWorkProjectType(string workProjectTypeId, int top = 1)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && p.WorkProjectType == workProjectTypeId));
            // Same shape as GetTopByWorkProjectGroup, but filtered by the WorkProjectType value.
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "").Take<WorkProject>(top).ToList<WorkProject>();
        }

        public List<WorkProject> GetAllByFileCategoryId(string[] fileCategoryIds)
        {
            // Keeps a project only if its FileCategoryId appears in the array, so an empty array
            // matches no projects.
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && ((IEnumerable<string>)fileCategoryIds).Contains<string>(p.FileCategoryId)));
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        public WorkProject SingleByID(string id)
        {
            // Adding the deleted check means a soft-deleted id is not found here.
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && p.ID == id));
            return this.Single(spec);
        }

        public WorkProject SingleByCode(string code)
        {
            // There is no IsDeleted clause, so this lookup can also return a deleted project that
            // holds the code.
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Code == code));
            return this.Single(spec);
        }

        public WorkProject SingleByName(string name)
        {
            // An exact name match among non-deleted projects only.
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false && p.Name == name));
            return this.Single(spec);
        }

        /// <summary>
        /// Both filters are optional: null ids with a null status returns every non-deleted
        /// project.
        /// </summary>
        public List<WorkProject> GetAllEntities(string[] ids, int? status = null)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            // An empty ids array is treated like null and does not narrow the result to nothing.
            if (ids != null && ((IEnumerable<string>)ids).Any<string>())
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => ((IEnumerable<string>)ids).Contains<string>(p.ID))));
            if (status.HasValue)
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Status == status)));
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        /// <summary>
        /// A paged variant of ListWorkProjects that supports a name keyword and a single status.
        /// </summary>
        public List<WorkProject> GetPage(PageInfo pi, string kw, int? status = null)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            // The keyword is matched as a substring of Name.
            if (!string.IsNullOrEmpty(kw))
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Name.Contains(kw))));
            if (status.HasValue)
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Status == status.Value)));
            // The pi argument is passed through to the base GetPage, which handles the paging
            // using the same two-key ordering as the list methods.
            return this.GetPage(pi, spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        /// <summary>
        /// Counts every non-deleted project, whatever its status.
        /// </summary>
        public int CountAll()
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            return this.Count(spec);
        }

        /// <summary>
        /// Like GetPage, but without a keyword filter.
        /// </summary>
        public List<WorkProject> GetPageEntities(PageInfo pi, int? status)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            if (status.HasValue)
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Status == status)));
            return this.GetPage(pi, spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }

        /// <summary>
        /// Same as GetAllEntities(ids, status) with no id filter.
        /// </summary>
        public List<WorkProject> GetAllEntities(int? status)
        {
            ISpecification<WorkProject> spec = Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.IsDeleted == false));
            if (status.HasValue)
                spec = spec.And(Specification<WorkProject>.Create((System.Linq.Expressions.Expression<Func<WorkProject, bool>>)(p => p.Status == status)));
            return this.GetAll(spec, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.Sort), SortOrder.Ascending, (System.Linq.Expressions.Expression<Func<WorkProject, object>>)(o => o.AddTime), SortOrder.Descending, "");
        }
    }
}
