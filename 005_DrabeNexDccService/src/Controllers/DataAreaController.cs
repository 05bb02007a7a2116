/*
 * Serves admin-only pages and AJAX endpoints for a region hierarchy and for the business data
 * areas linked to it. Every action gets DataAreaService from ServiceFinder, reads or changes data,
 * and returns either a view model or a JSON AjaxResult. Region reads take the full list from
 * GetAllAreas and filter it in memory by ParentID, where a missing ParentID marks a top-level
 * entry. Write actions remove the "Hawker_Areas" cache key after calling the service. Region
 * writes always remove it, while data-area writes remove it only when the returned result reports
 * success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DrabeNex.DccService.Extends;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Models;
using DrabeNex.DccService.Models.DataArea;

namespace DrabeNex.DccService.Controllers
{
    /// <summary>
    /// The policy applies to every action in the controller, so both the pages and the JSON
    /// endpoints need the admin role.
    /// </summary>
    [Authorize(Policy = "RequireAdminRole")]
    public class DataAreaController : BaseController
    {
        #region 地区
        /// <summary>
        /// 地区
        /// </summary>
        /// <returns></returns>
        public ActionResult AreaIndex(int? pageIndex, int? pageSize)
        {
            var model = new AreaIndexModel();
            RenderOutputBaseModel(model);
            model.Results = ServiceFinder.GetService<DataAreaService>().GetAllAreas();
            model.DataAreas = ServiceFinder.GetService<DataAreaService>().ListDataArea();
            if (model.Results.Count > 0)
            {
                // Only entries whose ParentID is null count as roots here. An entry with an
                // empty-string ParentID is not matched, although the JSON endpoints below treat
                // empty and null the same.
                var provinceList = model.Results.Where(o => o.ParentID == null);
                foreach (var prov in provinceList)
                {
                    // Nodes are added depth-first: each province goes in before its cities, and
                    // each city before its districts. Entries below the third level are never
                    // added. For example, province 1 with city 11 and district 111 gives the node
                    // order 1, 11, 111.
                    var cityList = model.Results.Where(o => o.ParentID == prov.AreaCode);
                    // Both id and DataId carry AreaCode, and pId carries the parent's code, so the
                    // tree links nodes by code rather than by ID.
                    model.AreaNodes.Add(new Models.DataArea.TreeNode() { id = prov.AreaCode, pId = prov.ParentID, name = prov.AreaName, DataId = prov.AreaCode });
                    foreach (var city in cityList)
                    {
                        model.AreaNodes.Add(new Models.DataArea.TreeNode() { id = city.AreaCode, pId = city.ParentID, name = city.AreaName, DataId = city.AreaCode });
                        // Districts are added in one batch per city, with no further recursion.
                        model.AreaNodes.AddRange(model.Results.Where(o => o.ParentID == city.AreaCode).Select(o => new Models.DataArea.TreeNode() { id = o.AreaCode, pId = o.ParentID, name = o.AreaName, DataId = o.AreaCode }));
                    }
                }
            }
            return View(model);
        }

        /// <summary>
        /// 地区
        /// </summary>
        /// <returns></returns>
        public ActionResult ActualAreaList(string kw, int? pageIndex, int? pageSize)
        {
            var model = new ActualAreaListModel(kw, pageIndex, pageSize);
            var results = ServiceFinder.GetService<DataAreaService>().PageAreas(model.Pager, model.Keyword);
            foreach (var entity in results)
            {
                var vm = new VM<ActualArea>(entity);
                // Top-level rows skip the lookup and get no ParentName. If no area has the parent
                // code, the ?. operator leaves ParentName null.
                if (!string.IsNullOrEmpty(entity.ParentID))
                {
                    vm.ViewBag.ParentName = ServiceFinder.GetService<DataAreaService>().SingleAreasByAreaCode(entity.ParentID)?.AreaName;
                }
                model.Results.Add(vm);
            }
            RenderOutputBaseModel(model);
            return View(model);
        }

        [HttpPost]
        public JsonResult _GetAreaInfo(string parent_id = "")
        {
            var allAreas = ServiceFinder.GetService<DataAreaService>().GetAllAreas();
            if (allAreas != null)
            {
                // An empty parent_id returns the top-level entries, where ParentID is null or
                // empty. Any other value returns only the direct children whose ParentID equals it
                // exactly.
                if (string.IsNullOrEmpty(parent_id))
                {
                    var provinces = allAreas.Where(p => string.IsNullOrEmpty(p.ParentID)).Select(p => new
                    {
                        ParentID = p.ParentID,
                        AreaName = p.AreaName,
                        AreaCode = p.AreaCode
                    }).ToList();
                    return Json(AjaxResult.Success(provinces, "数据获取成功"));
                }
                else
                {
                    var cities = allAreas.Where(p => p.ParentID == parent_id).Select(p => new
                    {
                        ParentID = p.ParentID,
                        AreaName = p.AreaName,
                        AreaCode = p.AreaCode
                    }).ToList();
                    return Json(AjaxResult.Success(cities, "数据获取成功"));
                }
            }
            else
            {
                // A null list from the service is the only case that gives an error. An empty list
                // still counts as success.
                return Json(AjaxResult.Error("数据获取异常", 500));
            }
        }

        [HttpPost]
        public JsonResult _GetAreaInfoByPath(string prov, string parent_id = "")
        {
            var allAreas = ServiceFinder.GetService<DataAreaService>().GetAllAreas();
            if (allAreas != null)
            {
                if (string.IsNullOrEmpty(parent_id))
                {
                    var provinces = allAreas.Where(p => string.IsNullOrEmpty(p.ParentID)).Select(p => new
                    {
                        ParentID = p.ParentID,
                        AreaName = p.AreaName,
                        AreaCode = p.AreaCode
                    }).ToList();
                    // A non-empty prov narrows the top-level list to the entries whose AreaCode
                    // equals prov. prov is ignored when parent_id is given.
                    if (!string.IsNullOrEmpty(prov))
                    {
                        provinces = provinces.Where(w => w.AreaCode == prov).ToList();
                    }
                    return Json(AjaxResult.Success(provinces, "数据获取成功"));
                }
                else
                {
                    var cities = allAreas.Where(p => p.ParentID == parent_id).Select(p => new
                    {
                        ParentID = p.ParentID,
                        AreaName = p.AreaName,
                        AreaCode = p.AreaCode
                    }).ToList();
                    return Json(AjaxResult.Success(cities, "数据获取成功"));
                }
            }
            else
            {
                return Json(AjaxResult.Error("数据获取异常", 500));
            }
        }

        [HttpPost]
        public JsonResult _GetAreaInfoByCode(string code)
        {
            // A code that matches nothing still returns a success result, with whatever
            // SingleAreasByAreaCode gave back.
            var single = ServiceFinder.GetService<DataAreaService>().SingleAreasByAreaCode(code);
            return Json(AjaxResult.Success(single, "数据获取成功"));
        }

        [HttpPost]
        public JsonResult _AreaInfo(ActualArea model)
        {
            // Both name and code are required for add and update, and nothing else in the posted
            // model is checked here.
            if (string.IsNullOrEmpty(model.AreaName) || string.IsNullOrEmpty(model.AreaCode))
            {
                return Json(AjaxResult.Error("缺少地区名称或者编码", 500));
            }
            // A non-empty ID selects update and otherwise add. In both branches the cache key is
            // removed whatever the result says.
            if (!string.IsNullOrEmpty(model.ID))
            {
                var dto = ServiceFinder.GetService<DataAreaService>().UpdateAreas(model);
                Cached.KeyDelete("Hawker_Areas");
                return Json(AjaxResult.ByDto(dto));
            }
            else
            {
                var dto = ServiceFinder.GetService<DataAreaService>().AddAreas(model);
                Cached.KeyDelete("Hawker_Areas");
                return Json(AjaxResult.ByDto(dto));
            }
        }

        [HttpPost]
        public JsonResult _AreaDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少角色标识", 500));
            }
            var dto = ServiceFinder.GetService<DataAreaService>().DeleteAreas(id);
            Cached.KeyDelete("Hawker_Areas");
            return Json(AjaxResult.ByDto(dto));
        }

        [HttpPost]
        public JsonResult _AreaStatus(string id,int status)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少角色标识", 500));
            }
            // The operator record takes the current user's id and display name with a third
            // argument of false. If there is no CurOnline, both values are null. status is passed
            // through without a range check.
            var dto = ServiceFinder.GetService<DataAreaService>().ChangeAreaStatus(id, status, new EntityBase(CurOnline?.UserId, CurOnline?.DisplayName, false));
            Cached.KeyDelete("Hawker_Areas");
            return Json(AjaxResult.ByDto(dto));
        }

        [HttpPost]
        public JsonResult _DataArea(LogicalDataArea dataArea)
        {
            if (string.IsNullOrEmpty(dataArea.Code) || string.IsNullOrEmpty(dataArea.Name))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            AnyDTO<LogicalDataArea> dto;
            if (!string.IsNullOrEmpty(dataArea.ID))
            {
                dto = ServiceFinder.GetService<DataAreaService>().UpdateDataArea(dataArea);
            }
            else
            {
                dto = ServiceFinder.GetService<DataAreaService>().AddDataArea(dataArea);
            }
            // The cache key is removed only when the result checks as "Success", so a failed save
            // leaves the cached entry in place.
            if (dto.CheckSuccess("Success"))
            {
                Cached.KeyDelete("Hawker_Areas");
            }
            return Json(AjaxResult.ByDto(dto));
        }

        [HttpPost]
        public JsonResult _SetDataAreaLinkArea(string id, string codes)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(codes))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            // codes is a comma-separated list. String.Split keeps empty entries, so "a,,b" becomes
            // three elements, one of them "".
            var areaIds = codes.Split(',');
            // Unlike the status change above, this uses the two-argument EntityBase constructor.
            var operatoInfo = new EntityBase(CurOnline?.UserId, CurOnline?.DisplayName);
            var dto = ServiceFinder.GetService<DataAreaService>().SetDataAreaLinkAreas(id, areaIds, operatoInfo);
            if (dto.CheckSuccess("Success"))
            {
                Cached.KeyDelete("Hawker_Areas");
            }
            return Json(AjaxResult.ByDto(dto));
        }

        [HttpPost]
        public JsonResult _GetDataAreaInfo(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少参数", 500));
            }
            var data = ServiceFinder.GetService<DataAreaService>().SingleDataArea(id);
            // A null result is reported as a missing or deleted data area.
            if (data == null)
            {
                return Json(AjaxResult.Error("业务范围不存在，或已被删除", 500));
            }
            return Json(AjaxResult.Success(data));
        }

        [HttpPost]
        public JsonResult _GetDataAreaList(string actualAreaCode)
        {
            // actualAreaCode goes to the service without any null or empty check.
            var list = ServiceFinder.GetService<DataAreaService>().GetDataAreaListOfActualAreaCode(actualAreaCode);
            return Json(AjaxResult.Success(list));
        }

        [HttpPost]
        public JsonResult _PageDataAreaList(string kw, int? pageIndex, int? pageSize)
        {
            // These starting values are always overwritten by the normalised pageIndex and
            // pageSize below.
            var pageInfo = new PageInfo()
            {
                PageIndex = 1,
                PageSize = 12
            };
            // A missing or negative index becomes 1. Zero passes this check and is sent on
            // unchanged.
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            // Sizes outside 2 to 50 fall back to 20. For example, 100 and 1 each become 20, while
            // 50 stays 50.
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pageInfo.PageIndex = pageIndex.Value;
            pageInfo.PageSize = pageSize.Value;
            var data = ServiceFinder.GetService<DataAreaService>().PageDataArea(pageInfo, kw);
            return Json(AjaxResult.Success(data));
        }

        [HttpPost]
        public JsonResult _FilterPageDataAreaList(string areaIds,string kw, int? pageIndex, int? pageSize)
        {
            var pageInfo = new PageInfo()
            {
                PageIndex = 1,
                PageSize = 12
            };
            // Same normalisation as _PageDataAreaList: a missing or negative index becomes 1, and
            // any size outside 2 to 50 becomes 20.
            if (pageIndex == null || pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize == null || pageSize < 2 || pageSize > 50)
            {
                pageSize = 20;
            }
            pageInfo.PageIndex = pageIndex.Value;
            pageInfo.PageSize = pageSize.Value;
            // Anonymous-object members are evaluated in the order they are declared. This means
            // Total and PageCount are read only after PageDataArea has received pageInfo, and
            // placing pager first would read them before the call. A null areaIds sends a null
            // filter.
            var data = new
            {
                resultList = ServiceFinder.GetService<DataAreaService>().PageDataArea(pageInfo, kw, areaIds?.Split(',')),
                pager = new
                {
                    Total = pageInfo.Total, PageCount = pageInfo.PageCount
                }
            };
            return Json(AjaxResult.Success(data));
        }

        [HttpPost]
        public JsonResult _DataAreaDel(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return Json(AjaxResult.Error("缺少数据区域标识", 500));
            }
            var dto = ServiceFinder.GetService<DataAreaService>().DeleteDataArea(id);
            // This delete checks the result against "200" rather than "Success", and only then
            // removes the cache key.
            if (dto.CheckSuccess("200"))
            {
                Cached.KeyDelete("Hawker_Areas");
            }
            return Json(AjaxResult.ByDto(dto));
        }
        #endregion
    }
}
