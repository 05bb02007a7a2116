/*
 * Answers queries over WorkProject_File records by building predicate specifications and handing
 * them to the inherited BaseAccess helpers Single, GetAll, GetPage, Count and GetContext. Every
 * method starts from a base predicate, most often one that excludes records whose IsDelete is 2.
 * It then narrows that predicate with And and Or for each optional argument that is supplied, so a
 * null, empty or whitespace argument just drops its filter. List methods then sort, mostly by
 * AddTime or UpdateTime descending, and page only when a PageInfo is given. The counting methods
 * and the transit lookup instead require IsDelete to equal 1, and the class keeps no state of its
 * own beyond the adapter passed to its base.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.DBLite.Adapters;
using DrabeNex.DccService.Framework.Connector.DBLite.Specifications;
using DrabeNex.DccService.KernelModules.Project.Core.DBAccess.Entities;
namespace DrabeNex.DccService.KernelModules.Project.Core.DBAccess
{
    public sealed class WorkProjectFileAccess : BaseAccess<WorkProject_File>
    {
        /// <summary>
        /// The adapter is only forwarded to BaseAccess; no other setup happens here.
        /// </summary>
        public WorkProjectFileAccess(IDBContextAdapter dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// 根据分类Id获取单条对象
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public WorkProject_File SingleWorkProjectFileByCategroyId(string catId, string title = "")
        {
            // The base predicate keeps records in the category whose IsDelete is anything but 2.
            // The title is added only when it holds non-whitespace text, so the default empty
            // title looks up by category alone.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2 && p.CatID == catId);

            if (!string.IsNullOrWhiteSpace(title))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title == title));
            }
            // The AddTime ascending ordering is passed to Single together with the spec.
            return Single(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// 根据序列号获取单条对象
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public WorkProject_File SingleByCode(string code)
        {
            // Matches on SerialCode only. Unlike the other single lookups in this class, no
            // IsDelete condition is applied, so records whose IsDelete is 2 are also candidates.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.SerialCode == code);
            return Single(spec, o => o.AddTime, SortOrder.Ascending);
        }

        /// <summary>
        /// 根据文件名获取单条对象
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public WorkProject_File SingleByTitle(string catId, string title, string ext)
        {
            // All four conditions must hold together: IsDelete is not 2, and category, title and
            // extension each equal their argument exactly. Two records with the same title but
            // different Ext values are therefore told apart.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                .Create(p => (p.IsDelete != 2 && p.CatID == catId && p.Title == title && p.Ext == ext));

            // No ordering is passed here, unlike SingleByCode and
            // SingleWorkProjectFileByCategroyId.
            return Single(spec);
        }

        /// <summary>
        /// 分页获取管理端文件项
        /// </summary>
        /// <param name="pi">分页对象</param>
        /// <param name="sidx">排序</param>
        /// <param name="sord">排序 asc:升序 desc:降序</param>
        /// <param name="kw">关键字查询</param>
        /// <param name="catIds">类别</param>        
        /// <returns></returns>
        public List<WorkProject_File> GetPageEntities(PageInfo pi, string sidx, string sord, string kw, string[] catIds, string memberId)
        {
            // Each supplied argument is And-ed onto this base and narrows the result further. With
            // kw empty, catIds null or empty and memberId empty, the result is every record whose
            // IsDelete is not 2.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);

            //关键字过滤
            if (!string.IsNullOrEmpty(kw))
            {
                // The keyword matches as a substring of Title or of Keywords. The null check on
                // Keywords runs before Contains, so records without keywords are judged by their
                // title alone.
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)
                || (p.Keywords != null && p.Keywords.Contains(kw))));
            }

            if (catIds != null && catIds.Length > 0)
            {
                // The category filter is applied only when the array has at least one element. An
                // empty array would make Contains false for every record, so here empty means no
                // category filter.
                spec = spec.And(Specification<WorkProject_File>.Create(p => catIds.Contains(p.CatID)));
            }

            if (!string.IsNullOrEmpty(memberId))
            {
                // The member condition is an Or of two parts: the member added the file, or the
                // ViewPermissions text contains the member id. The combined Or is then And-ed onto
                // the main spec, so it can only narrow the other filters and never widen them.
                ISpecification<WorkProject_File> specMember = Specification<WorkProject_File>.Create(p => p.AddId == memberId);
                specMember = specMember.Or(Specification<WorkProject_File>.Create(p => p.ViewPermissions.Contains(memberId)));
                spec = spec.And(specMember);
            }

            // Any sord other than exactly "asc" sorts descending, and that includes null, empty
            // and "ASC".
            SortOrder sort = (sord != "asc" ? SortOrder.Descending : SortOrder.Ascending);

            List<WorkProject_File> list;

            // sidx picks the sort field from SerialCode, Version, Status and UpdateTime. In every
            // case a null PageInfo returns all matches unpaged, while a non-null one returns only
            // that page.
            switch (sidx)
            {
                case "SerialCode":
                    list = (pi == null ? GetAll(spec, o => o.SerialCode, sort) : GetPage(pi, spec, o => o.SerialCode, sort));
                    break;
                case "Version":
                    list = (pi == null ? GetAll(spec, o => o.Version, sort) : GetPage(pi, spec, o => o.Version, sort));
                    break;
                case "Status":
                    list = (pi == null ? GetAll(spec, o => o.Status, sort) : GetPage(pi, spec, o => o.Status, sort));
                    break;
                case "UpdateTime":
                    list = (pi == null ? GetAll(spec, o => o.UpdateTime, sort) : GetPage(pi, spec, o => o.UpdateTime, sort));
                    break;
                default:
                    // A null or unrecognised sidx falls back to UpdateTime descending and ignores
                    // sord. For example, sidx "Title" with sord "asc" still returns the most
                    // recently updated records first.
                    list = (pi == null ? GetAll(spec, o => o.UpdateTime, SortOrder.Descending) : GetPage(pi, spec, o => o.UpdateTime, SortOrder.Descending));
                    break;
            }
            return list;
        }

        /// <summary>
        /// 获取所有的文件对象
        /// </summary>
        /// <returns></returns>
        public List<WorkProject_File> GetAllEntities(string catId, List<string> titles)
        {
            // Starts from records whose IsDelete is not 2, then narrows by category and titles
            // when they are given.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);

            //分类过滤
            if (!string.IsNullOrEmpty(catId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.CatID == catId));
            }

            // A null or empty titles list skips the title filter entirely, so it does not match
            // nothing.
            if (titles != null && titles.Count > 0)
            {

                // The Or chain is seeded with an always-false predicate so every title can be
                // Or-ed on in the same way. For titles "a" and "b" the result is false || Title ==
                // "a" || Title == "b", which matches either title exactly.
                ISpecification<WorkProject_File> specs = Specification<WorkProject_File>.Create(p => false);
                foreach (string title in titles)
                {
                    // Each lambda captures its own foreach variable, so every clause compares
                    // against its own title and not against the last one.
                    specs = specs.Or(Specification<WorkProject_File>.Create(p => p.Title == title));
                }
                spec = spec.And(specs);
            }


            SortOrder sort = SortOrder.Descending;
            // Results come back newest-added first and are never paged.
            var list = GetAll(spec, o => o.AddTime, sort);
            return list;
        }

        /// <summary>
        /// 获取所有的文件对象
        /// </summary>
        /// <returns></returns>
        public List<WorkProject_File> GetAllEntities()
        {
            // Returns every record whose IsDelete is not 2, newest-added first, with no paging.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);
            
            return GetAll(spec, t => t.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取所有的文件对象
        /// </summary>
        /// <returns></returns>
        public List<WorkProject_File> GetAllEntities(string[] ids, string kw = null)
        {
            // ids restricts the result to the listed record IDs. An empty array makes Contains
            // false for every record, so the result is then empty.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2 && ids.Contains(p.ID));

            //关键字过滤
            if (!string.IsNullOrWhiteSpace(kw))
            {
                // The keyword matches as a substring of Title only. Unlike GetPageEntities,
                // Keywords is not searched.
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)));
            }
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 判断是否存在该类别下的内容
        /// </summary>
        /// <param name="catId"></param>
        /// <returns></returns>
        public bool HasWorkProjectFileOfCatId(string catId)
        {
            // Returns true when at least one record whose IsDelete is not 2 is in the category.
            // Records whose IsDelete is 2 do not count.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                .Create(p => p.IsDelete != 2 && p.CatID == catId);

            return Count(spec) > 0;
        }

        /// <summary>
        /// 获取所有配置了权限的文件列表
        /// </summary>
        /// <param name="projectIds">项目集合</param>
        /// <returns></returns>
        public List<WorkProject_File> GetAllPermissionByProject(string[] projectIds)
        {
            // Keeps records in any listed project that have non-whitespace text in ViewPermissions
            // or in EditPermissions. Files with neither field set are left out.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                .Create(p => p.IsDelete != 2 && projectIds.Contains(p.ProjectID) &&
                (!string.IsNullOrWhiteSpace(p.ViewPermissions) || !string.IsNullOrWhiteSpace(p.EditPermissions)));

            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        public List<WorkProject_File> GetAllByProject(string[] projectIds)
        {
            // Uses the same project filter as GetAllPermissionByProject but has no permission
            // condition. An empty projectIds array yields an empty list.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                            .Create(p => p.IsDelete != 2 && projectIds.Contains(p.ProjectID));
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        public List<WorkProject_File> GetAllByProject(string projectId, string kw = null, int? timeFilter = null, DateTime? startDate = null, DateTime? endDate = null)
        {
            // Single-project variant in which kw and the time range narrow the result only when
            // they are given.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2 && projectId == p.ProjectID);

            if (!string.IsNullOrWhiteSpace(kw))
            {
                // Unlike the other keyword filters in this class, kw must equal Title exactly;
                // appearing within the title is not enough.
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title == kw));
            }

            // A timeFilter of 1 applies the range to AddTime, any other value applies it to
            // UpdateTime, and a null timeFilter ignores both dates. The range includes its start
            // and excludes its end, and each bound is optional on its own. With startDate at one
            // midnight and endDate at the next, only that day's records match.
            if (timeFilter.HasValue)
            {
                if (timeFilter == 1)
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime < endDate));
                    }
                }
                else
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime < endDate));
                    }
                }
            }
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        public List<WorkProject_File> GetAllByCat(string[] catIds)
        {
            // Keeps records in any listed category, newest-added first. An empty catIds array
            // yields an empty list.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                                        .Create(p => p.IsDelete != 2 && catIds.Contains(p.CatID));
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        public List<WorkProject_File> GetAllByCat(string catId)
        {
            // Exact single-category match that still skips records whose IsDelete is 2.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                                        .Create(p => p.IsDelete != 2 && catId == p.CatID);
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取所有配置了权限的文件列表
        /// </summary>
        /// <param name="catIds">分类集合</param>
        /// <returns></returns>
        public List<WorkProject_File> GetAllPermissionByCat(string userId, string[] catIds)
        {
            // A record passes if its category is listed and one of two things holds. Either no
            // view or edit permissions are set at all, or the view or edit permission text
            // contains userId. Files with no permissions set are therefore returned for every
            // user. The whitespace checks come before Contains, so empty permission fields are
            // never searched.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                                    .Create(p => p.IsDelete != 2 && catIds.Contains(p.CatID) &&
                                      (
                                       (string.IsNullOrWhiteSpace(p.ViewPermissions) && string.IsNullOrWhiteSpace(p.EditPermissions))

                                      || (!string.IsNullOrWhiteSpace(p.ViewPermissions) && p.ViewPermissions.Contains(userId))
                                      || (!string.IsNullOrWhiteSpace(p.EditPermissions) && p.EditPermissions.Contains(userId))
                                      )
                                    );

            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取具有附件权限的文件列表为了能访问附件里面的内容
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="catIds"></param>
        /// <returns></returns>
        public List<WorkProject_File> GetAllAttachPermissionByCat(string userId, string[] catIds)
        {
            // This is GetAllPermissionByCat without the unrestricted branch. Only files whose view
            // or edit permission text contains userId are returned, so files with no permissions
            // set are excluded.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>
                                   .Create(p => p.IsDelete != 2 && catIds.Contains(p.CatID) &&
                                     (
                                     (!string.IsNullOrWhiteSpace(p.ViewPermissions) && p.ViewPermissions.Contains(userId))
                                     || (!string.IsNullOrWhiteSpace(p.EditPermissions) && p.EditPermissions.Contains(userId))
                                     )
                                   );
            return GetAll(spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 分页获取文件项
        /// </summary>
        /// <param name="pi">分页对象</param>
        /// <param name="catId">类别</param>
        /// <param name="kw">查询关键字</param>
        /// <param name="timeFilter">时间筛选条件</param>
        /// <param name="startDate">查询起始时间</param>
        /// <param name="endDate">查询截至时间</param>
        /// <returns></returns>
        public List<WorkProject_File> GetList(PageInfo pi, string projectId, string catId, string kw,
            int? timeFilter, DateTime? startDate, DateTime? endDate)
        {
            // Every filter below is optional and is skipped when its argument is null or
            // whitespace. With none supplied, all records whose IsDelete is not 2 match.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);

            //项目过滤
            if (!string.IsNullOrWhiteSpace(projectId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => projectId == p.ProjectID));
            }

            //分类过滤
            if (!string.IsNullOrWhiteSpace(catId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => catId == p.CatID));
            }

            //关键字过滤
            if (!string.IsNullOrWhiteSpace(kw))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)));
            }

            //时间过滤
            if (timeFilter.HasValue)
            {
                // A timeFilter of 1 ranges over AddTime and any other value over UpdateTime. Each
                // bound includes its start and excludes its end.
                if (timeFilter == 1)
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime < endDate));
                    }
                }
                else
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime < endDate));
                    }
                }
            }

            // A null pi returns all matches and a non-null pi returns only the requested page.
            // Both are ordered by AddTime descending.
            return pi == null ? GetAll(spec, o => o.AddTime, SortOrder.Descending) : GetPage(pi, spec, o => o.AddTime, SortOrder.Descending);
        }

        /// <summary>
        /// 工作组件获取列表
        /// </summary>
        /// <param name="projectIds"></param>
        /// <param name="catId"></param>
        /// <param name="kw"></param>
        /// <param name="timeFilter"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<WorkProject_File> GetList(string[] projectIds, string catId, string kw,
            int? timeFilter, DateTime? startDate, DateTime? endDate, bool? isPublish = null, int? status = null)
        {
            // Multi-project variant that also filters on publish state and status and returns
            // unpaged results ordered by UpdateTime.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);

            //项目过滤
            if (projectIds != null && projectIds.Length > 0)
            {
                // A null or empty projectIds applies no project filter here, unlike
                // GetAllByProject, where an empty array matches nothing.
                spec = spec.And(Specification<WorkProject_File>.Create(p => projectIds.Contains(p.ProjectID)));
            }

            //分类过滤
            if (!string.IsNullOrWhiteSpace(catId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => catId == p.CatID));
            }

            //关键字过滤
            if (!string.IsNullOrWhiteSpace(kw))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)));
            }

            //时间过滤
            if (timeFilter.HasValue)
            {
                if (timeFilter == 1)
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime < endDate));
                    }
                }
                else
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime < endDate));
                    }
                }
            }

            // isPublish and status are compared only when supplied, so null lets either value
            // through. Passing false for isPublish keeps only unpublished records.
            if (isPublish.HasValue)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => isPublish == p.IsPublish));
            }

            if (status.HasValue)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => status == p.Status));
            }

            return GetAll(spec, o => o.UpdateTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取省编辑列表
        /// </summary>
        /// <param name="projectIds"></param>
        /// <param name="catId"></param>
        /// <param name="kw"></param>
        /// <param name="timeFilter"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<WorkProject_File> GetEditList(string[] projectIds, string catId, string kw,
            int? timeFilter, DateTime? startDate, DateTime? endDate)
        {
            // The base keeps unpublished records whose IsDelete is not 2 and whose AuthType and
            // Status form one of two pairs: AuthType 1 with Status 1, or AuthType 2 with Status
            // 10. Any other combination, such as AuthType 2 with Status 1, is excluded, and the
            // optional filters below can only narrow this set.
            var spec = Specification<WorkProject_File>.Create(p => (p.IsDelete != 2 && p.IsPublish == false &&
            ((p.AuthType == 1 && p.Status == 1) ||
              (p.AuthType == 2 && p.Status == 10))));

            //项目过滤
            if (projectIds != null && projectIds.Length > 0)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => projectIds.Contains(p.ProjectID)));
            }

            //分类过滤
            if (!string.IsNullOrWhiteSpace(catId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => catId == p.CatID));
            }

            //关键字过滤
            if (!string.IsNullOrWhiteSpace(kw))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)));
            }

            //时间过滤
            if (timeFilter.HasValue)
            {
                if (timeFilter == 1)
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime < endDate));
                    }
                }
                else
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime < endDate));
                    }
                }
            }

            // Results are ordered by UpdateTime descending and are never paged.
            return GetAll(spec, o => o.UpdateTime, SortOrder.Descending);
        }

        /// <summary>
        /// 获取首页信息
        /// </summary>
        /// <param name="top"></param>
        /// <param name="projectIds"></param>
        /// <param name="catId"></param>
        /// <param name="kw"></param>
        /// <param name="timeFilter"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<WorkProject_File> GetTops(int top, string[] projectIds, string catId, string kw,
            int? timeFilter, DateTime? startDate, DateTime? endDate, bool? isPublish = null, int? status = null)
        {
            // Applies the same filters as the multi-project GetList; only the way the result is
            // limited differs.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete != 2);

            //项目过滤
            if (projectIds != null && projectIds.Length > 0)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => projectIds.Contains(p.ProjectID)));
            }

            //分类过滤
            if (!string.IsNullOrWhiteSpace(catId))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => catId == p.CatID));
            }

            //关键字过滤
            if (!string.IsNullOrWhiteSpace(kw))
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => p.Title.Contains(kw)));
            }

            //时间过滤
            if (timeFilter.HasValue)
            {
                if (timeFilter == 1)
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.AddTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p=> p.AddTime < endDate));
                    }
                }
                else
                {
                    if (startDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p => p.UpdateTime >= startDate));
                    }
                    if (endDate.HasValue)
                    {
                        spec = spec.And(Specification<WorkProject_File>.Create(p =>p.UpdateTime < endDate));
                    }
                }
            }

            if (isPublish.HasValue)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => isPublish == p.IsPublish));
            }

            if (status.HasValue)
            {
                spec = spec.And(Specification<WorkProject_File>.Create(p => status == p.Status));
            }

            // The spec goes to GetContext instead of GetAll, and ordering and Take are applied
            // afterwards, so only the top most recently updated records come back. A top of zero
            // or less gives an empty list, and when fewer records match than top, all of them are
            // returned.
            return GetContext(spec).OrderByDescending(w => w.UpdateTime).Take(top).ToList();
        }

        /// <summary>
        /// 工作组件取总数
        /// </summary>
        /// <returns></returns>
        public int CountAll()
        {
            // Counts only records whose IsDelete equals 1, which is narrower than the not-2
            // condition the list methods use. Records with any other IsDelete value are left out
            // of the total.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete == 1);
            return Count(spec);
        }

        /// <summary>
        /// 工作组件取月份数量
        /// </summary>
        /// <returns></returns>
        public int CountMonth()
        {
            // DateTime.Now is the local time of the server, so the month boundaries follow the
            // server's time zone.
            var now = DateTime.Now;

            var startOfMonth = new DateTime(now.Year, now.Month, 1);

            // AddMonths carries over into the next year, so in month 12 the end bound becomes the
            // first of month 1 of the following year.
            var endOfMonth = startOfMonth.AddMonths(1);

            // The half-open range, from the first of this month up to but not including the first
            // of next month, counts each record added this month exactly once. It is combined with
            // the same IsDelete == 1 condition as CountAll.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete == 1 && p.AddTime >= startOfMonth && p.AddTime < endOfMonth); return Count(spec);
        }

        /// <summary>
        /// 根据项目取总数
        /// </summary>
        /// <param name="projectIds"></param>
        /// <returns></returns>
        public int CountAllByProject(string[] projectIds)
        {
            // Counts records whose IsDelete is 1 in any listed project. An empty array gives 0.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete == 1 && projectIds.Contains(p.ProjectID));
            return Count(spec);
        }

        /// <summary>
        /// 根据项目获取移交对象
        /// </summary>
        /// <param name="projectId"></param>
        /// <returns></returns>
        public WorkProject_File SingleTransitByProject(string projectId)
        {
            // Picks a record in the project whose IsDelete is 1 and whose Status is 2 or 3. No
            // ordering is passed to Single.
            ISpecification<WorkProject_File> spec = Specification<WorkProject_File>.Create(p => p.IsDelete == 1 && p.ProjectID == projectId && (p.Status == 2 || p.Status == 3));
            return Single(spec);
        }
    }
}
