/*
 * Manages four kinds of records on one kernel database context: data tags (Meta) and device
 * categories, which both form trees through ParentId, plus flat installation positions and device
 * records. Every public method builds a fresh access object over
 * DBFactory.KernelFactory.Value.Context, runs its operation and returns an entity, a list or an
 * AnyDTO result, so the service keeps no state of its own between calls. Updates load the stored
 * record and copy chosen fields onto it rather than saving the incoming object. Tag and category
 * deletes first ask DeviceInfoAccess whether devices still point at the record and refuse if so.
 * Tag SNs and device codes are drawn from named counters through GetNextIncrement.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Device.DBAccess;
using DrabeNex.DccService.Framework.Device.DBAccess.Entities;

namespace DrabeNex.DccService.Framework.Device.Services
{
    /// <summary>
    /// 设备服务
    /// </summary>
    public class DeviceService : BaseService
    {
        /// <summary>
        /// 设备服务
        /// </summary>
        /// <param name="cached"></param>
        /// <param name="dbFactory"></param>
        public DeviceService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
        {
        }

        #region 数据标记 Meta
        /// <summary>
        /// Rejects a tag whose Code is already stored and returns an error without inserting;
        /// otherwise it stamps a new SN and inserts. The counter is only called on the insert path,
        /// so a rejected duplicate draws no number.
        /// </summary>
        public AnyDTO<Meta> AddMeta(Meta model)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            if (access.SingleMetaByCode(model.Code) == null)
            {
                string key = "MetaSN";
                // The SN comes from the MetaSN counter on the kernel context, with 10000001 and 1
                // passed along, and is stored as the number's text; any SN the caller set is
                // overwritten.
                model.SN = DBFactory.KernelFactory.Value.Context.GetNextIncrement(key, 10000001, 1).ToString();
                access.Insert(model);
                return AnyDTO<Meta>.Success("新增成功", model);
            }
            else
            {
                return AnyDTO<Meta>.Error("已存在的编码");
            }
        }

        /// <summary>
        /// Changes are applied to the stored record, not the incoming one, so only the fields
        /// assigned below move over. Everything else keeps its stored value, and the success result
        /// carries the stored object.
        /// </summary>
        public AnyDTO<Meta> UpdateMeta(Meta model)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(model.ID);
            if (one != null)
            {
                // A stored tag that has no SN yet gets one from the same MetaSN counter AddMeta
                // uses; an existing SN is kept, and model.SN is never read.
                if(string.IsNullOrEmpty(one.SN))
                {
                    string key = "MetaSN";
                    one.SN = DBFactory.KernelFactory.Value.Context.GetNextIncrement(key, 10000001, 1).ToString();
                }
                one.Code = model.Code;
                one.Desc = model.Desc;
                one.Name = model.Name;
                one.Status = model.Status;
                one.Sort_Order = model.Sort_Order;
                one.ParentId = model.ParentId;
                one.Sort_Order = model.Sort_Order;
                // RenderEBUI runs after the field copies, with the stored record and the incoming
                // model, before the single Update write.
                this.RenderEBUI(one, model);
                access.Update(one);
                return AnyDTO<Meta>.Success("更新成功", one);
            }
            else
            {
                return AnyDTO<Meta>.Error("记录不存在，或者已被删除");
            }
        }

        public List<Meta> GetTopMetas(string parentId, int top)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetTopMetas(parentId, top);
        }

        /// <summary>
        /// Refuses when GetListByMetaId returns any device for this id, or with deleteChild true for
        /// any descendant, before anything is deleted.
        /// Otherwise, with deleteChild true the whole subtree goes; with false only this tag goes,
        /// and its direct children are lifted to the root.
        /// </summary>
        public AnyDTO DeleteMeta(string id, bool deleteChild = true)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            var devAccess = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            if(devAccess.GetListByMetaId(id).Count > 0)
            {
                return AnyDTO.Error("活动状态的不允许删除");
            }
            // All tags are read once, so the descendant walk below runs in memory instead of one
            // query per level.
            List<Meta> all = access.GetAll();
            if (deleteChild)
            {
                //同步删除子目录
                List<Meta> childs = new List<Meta>();
                // Example: with A above B and B above C, deleting A collects [B, C]; both are
                // deleted, then A itself.
                GetCurrentChildren(all, id, ref childs);
                foreach (var child in childs)
                {
                    if (devAccess.GetListByMetaId(child.ID).Count > 0)
                    {
                        return AnyDTO.Error("活动状态的不允许删除");
                    }
                }
                foreach (var child in childs)
                {
                    access.Delete(child);
                }
                access.Delete(id);
            }
            else
            {
                // Only direct children are detached: with A above B above C, removing A leaves B
                // with a null ParentId and C still under B.
                IEnumerable<Meta> directlyChild = all.Where(t => t.ParentId == id);// 获取字节点
                foreach (var child in directlyChild)
                {
                    // ParentId is cleared and saved before the parent is deleted, so these
                    // children do not keep pointing at a removed record.
                    child.ParentId = null;
                    access.Update(child);
                }
                access.Delete(id);
            }
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// /后代递归
        /// </summary>
        /// <param name="allCatalog"></param>
        /// <param name="currentCatalogId"></param>
        /// <param name="children"></param>
        private static void GetCurrentChildren(List<Meta> allCatalog, string currentCatalogId, ref List<Meta> children)
        {
            // Depth-first, pre-order walk over the in-memory list. Each child is appended, then
            // its own descendants, before its next sibling. So A with children B and C, where B
            // has child D, yields [B, D, C]. An id with no children adds nothing, and the list
            // passed in is appended to, not cleared.
            var directlyChild = allCatalog.Where(t => t.ParentId == currentCatalogId);// 获取字节点
            if (directlyChild.Any())
            {
                foreach (var child in directlyChild)
                {
                    children.Add(child);
                    GetCurrentChildren(allCatalog, child.ID, ref children);
                }
            }
        }

        public List<Meta> GetMetaListByIds(string[] ids)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetListByIds(ids);
        }

        /// <summary>
        /// Returns the same set of descendants as GetCurrentChildren, but reads them from the
        /// database with one GetMetaListByParentId query per visited tag, in a different order. All
        /// direct children come first, then each child's subtree, so the A, B, C, D tree above
        /// gives [B, C, D]. A leaf returns an empty list.
        /// </summary>
        public List<Meta> GetChildMetaRecursion(string pid)
        {
            var result = new List<Meta>();
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            List<Meta> children = access.GetMetaListByParentId(pid);
            if (children.Count > 0)
            {
                result.AddRange(children);
                foreach (var child in children)
                {
                    result.AddRange(this.GetChildMetaRecursion(child.ID));
                }
            }
            return result;
        }

        /// <summary>
        /// All or nothing: every tag is checked for devices before any is deleted. The first tag
        /// still in use stops the scan and returns an error with nothing removed. An empty table
        /// passes the check and returns success.
        /// </summary>
        public AnyDTO ClearMeta()
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            var devAccess = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            List<Meta> all = access.GetAll();
            bool canClear = true;
            foreach (var dep in all)
            {
                if (devAccess.GetListByMetaId(dep.ID).Count > 0)
                {
                    canClear = false;
                    break;
                }
            }
            if (canClear)
            {
                foreach (var child in all)
                {
                    access.Delete(child);
                }
                return AnyDTO.Success("删除成功");
            }
            else
            {
                return AnyDTO.Error("活动状态的不允许删除");
            }
        }

        public List<Meta> PageMeta(PageInfo pi, string name, string code, string parentId)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageMetaList(pi, name, code, parentId);
        }

        /// <summary>
        /// Pages tags matching kw while leaving out notContainId and its whole subtree. Example:
        /// with X above Y above Z, notContainId X excludes [Y, Z, X]; a null or blank notContainId
        /// excludes nothing.
        /// </summary>
        public List<Meta> PageMeta(PageInfo pi, string kw, string notContainId)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            var notIds = new List<string>();
            if (!string.IsNullOrWhiteSpace(notContainId))
            {
                var all = access.GetAll();
                var childs = new List<Meta>();
                GetCurrentChildren(all, notContainId, ref childs);
                notIds = childs.Select(t => t.ID).ToList();
                // The node itself is added after its descendants, because GetCurrentChildren only
                // collects what lies below it.
                notIds.Add(notContainId);
            }
            return access.PageMetaList(pi, kw, notIds);
        }

        public List<Meta> GetMetaList(PageInfo pi, string kw, int? status, string parentId)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetMetaList(pi, kw, status, parentId);
        }

        /// <summary>
        /// Only Status, plus whatever RenderEBUI sets, is changed; a missing id returns an error
        /// result instead of throwing.
        /// </summary>
        public AnyDTO ChangeMetaStatus(string id, int status, EntityBase model)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(id);
            if (one != null)
            {
                one.Status = status;
                this.RenderEBUI(one, model);
                access.Update(one);
                return AnyDTO.Success("状态更新成功");
            }
            else
            {
                return AnyDTO.Error("记录不存在，或者已被删除");
            }
        }

        public Meta SingleMeta(string id)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        public Meta SingleMetaByCode(string code)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleMetaByCode(code);
        }

        public Meta SingleMetaByName(string name)
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleMetaByName(name);
        }

        public List<Meta> GetRootMetaList()
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetRootMetaList();
        }

        /// <summary>
        /// Passes the same name, code and parentId filters as the paged PageMeta to GetMetaList,
        /// but without a PageInfo.
        /// </summary>
        public List<Meta> GetAllMeta(string name = "", string code = "", string parentId = "")
        {
            var access = new MetaAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetMetaList(name,code,parentId);
        }

        #endregion

        #region 安装位置 InstallationPosition
        public InstallationPosition SingleInstallationPosition(string id)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        /// <summary>
        /// Inserts the object as given: unlike tags and devices, no code lookup and no counter are
        /// involved.
        /// </summary>
        public void AddInstallationPosition(InstallationPosition model)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model);
        }

        /// <summary>
        /// The three named fields are set first, and model.CopyTo(one) runs after them, so anything
        /// CopyTo writes onto the stored record has the last word. A missing id returns false
        /// without writing anything.
        /// </summary>
        public bool UpdateInstallationPosition(InstallationPosition model)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(model.ID);
            if (one != null)
            {
                one.Name = model.Name;
                one.Code=model.Code;
                one.Status = model.Status;
                model.CopyTo(one);
                access.Update(one);
            }
            return one != null;
        }

        /// <summary>
        /// Follows the same pattern as UpdateInstallationPosition, with Status as the only named
        /// field.
        /// </summary>
        public void UpdateInstallationPositionStatus(string id, int status, EntityBase model)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(id);
            if (one != null)
            {
                one.Status = status;
                model.CopyTo(one);
                access.Update(one);
            }
        }

        public void DelInstallationPosition(InstallationPosition model)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(model);
        }

        /// <summary>
        /// Success is returned once Delete returns; no lookup is made first.
        /// </summary>
        public AnyDTO DelInstallationPositionById(string id)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(id);
            return AnyDTO.Success("删除成功");
        }

        public List<InstallationPosition> PageInstallationPositionList(PageInfo pi, string deviceCode = "", int? status = null)
        {
            var access = new InstallationPositionAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageInstallationPositionList(pi, deviceCode, status);
        }
        #endregion

        #region Catalog 设备类型管理
        /// <summary>
        /// Uses the same duplicate-Code guard as AddMeta, but categories get no SN, and the
        /// incoming object is inserted as it is.
        /// </summary>
        public AnyDTO<DeviceCategory> AddDeviceCategory(DeviceCategory model)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            if (access.SingleCatalogByCode(model.Code) == null)
            {
                access.Insert(model);
                return AnyDTO<DeviceCategory>.Success("新增成功", model);
            }
            else
            {
                return AnyDTO<DeviceCategory>.Error("已存在的编码");
            }
        }

        /// <summary>
        /// Copies the listed fields, including Map, Reduce, Emit, ConfigJson, Modules and
        /// Parameters, onto the stored category. ParentId is not among them, so this update never
        /// moves a category in the tree.
        /// </summary>
        public AnyDTO<DeviceCategory> UpdateDeviceCategory(DeviceCategory model)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(model.ID);
            if (one != null)
            {
                one.Code = model.Code;
                one.Name = model.Name;
                one.Status = model.Status;
                one.Sort_Order = model.Sort_Order;
                one.Sort_Order = model.Sort_Order;
                one.Map = model.Map;
                one.Reduce = model.Reduce;
                one.Emit = model.Emit;
                one.Desc = model.Desc;
                one.ConfigJson = model.ConfigJson;
                one.Modules = model.Modules;
                one.Parameters = model.Parameters;
                this.RenderEBUI(one, model);
                access.Update(one);
                return AnyDTO<DeviceCategory>.Success("更新成功", one);
            }
            else
            {
                return AnyDTO<DeviceCategory>.Error("记录不存在，或者已被删除");
            }
        }

        public List<DeviceCategory> GetCategotyListByIds(string[] ids)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetListByIds(ids);
        }

        /// <summary>
        /// With deleteChild true, the category and every descendant are checked for devices first,
        /// and any hit returns an error before a single delete, so the subtree is removed whole or
        /// not at all. With deleteChild false only this id is checked; the record is deleted and
        /// its direct children are lifted to the root.
        /// </summary>
        public AnyDTO DeleteDeviceCategory(string id, bool deleteChild = true)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            var devAccess = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            if (devAccess.HasDeviceOfDeviceCategoryId(id))
            {
                return AnyDTO.Error("活动状态的不允许删除");
            }
            if (deleteChild)
            {
                //同步删除子目录
                var childs = GetChildDeviceCategoryRecursion(id);
                // The descendants are gathered before the checks, so the same list serves both the
                // device checks and the deletes.
                if (devAccess.HasDeviceOfDeviceCategoryId(id))
                {
                    return AnyDTO.Error("活动状态的不允许删除");
                }

                foreach (var child in childs)
                {
                    if(devAccess.HasDeviceOfDeviceCategoryId(child.ID))
                    {
                        return AnyDTO.Error("活动状态的不允许删除");
                    }
                }
                foreach (var child in childs)
                {
                    access.Delete(child);
                }
            }
            else
            {
                foreach (var child in access.GetCategorygListByParentId(id, null))
                {
                    child.ParentId = null;
                    access.Update(child);
                }
            }
            // Runs on both paths; when deleteChild is true it comes after the descendants are
            // gone.
            access.Delete(id);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// Uses the same order as GetChildMetaRecursion: all direct children first, then each
        /// child's subtree. It makes one GetCategorygListByParentId query per visited category.
        /// </summary>
        public List<DeviceCategory> GetChildDeviceCategoryRecursion(string pid)
        {
            var result = new List<DeviceCategory>();
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            List<DeviceCategory> children = access.GetCategorygListByParentId(pid);
            if (children.Count > 0)
            {
                result.AddRange(children);
                foreach (var child in children)
                {
                    result.AddRange(this.GetChildDeviceCategoryRecursion(child.ID));
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the same all-or-nothing rule as ClearMeta, but the check uses
        /// HasDeviceOfDeviceCategoryId instead of fetching device lists.
        /// </summary>
        public AnyDTO ClearDeviceCategory()
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            var devAccess = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            List<DeviceCategory> allCatalog = access.GetAll();
            bool canClear = true;
            foreach (var dep in allCatalog)
            {
                if (devAccess.HasDeviceOfDeviceCategoryId(dep.ID))
                {
                    canClear = false;
                    break;
                }
            }
            if (canClear)
            {
                foreach (var child in allCatalog)
                {
                    access.Delete(child);
                }
                return AnyDTO.Success("删除成功");
            }
            else
            {
                return AnyDTO.Error("活动状态的不允许删除");
            }
        }

        public List<DeviceCategory> PageDeviceCategory(PageInfo pi, string name, string code, string parentId)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageCategroygList(pi, name, code, parentId);
        }

        /// <summary>
        /// Changes only Status, plus whatever RenderEBUI sets; a missing id returns an error
        /// result.
        /// </summary>
        public AnyDTO ChangeDeviceCategoryStatus(string id, int status, EntityBase model)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(id);
            if (one != null)
            {
                one.Status = status;
                this.RenderEBUI(one, model);
                access.Update(one);
                return AnyDTO.Success("状态更新成功");
            }
            else
            {
                return AnyDTO.Error("记录不存在，或者已被删除");
            }
        }

        public DeviceCategory SingleDeviceCategory(string id)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }

        public DeviceCategory SingleDeviceCategoryByCode(string code)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleCatalogByCode(code);
        }

        public DeviceCategory SingleDeviceCategoryByName(string name)
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleCatalogByName(name);
        }

        public List<DeviceCategory> GetRootCategoryList()
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetRootCategoryList();
        }

        public List<DeviceCategory> GetCategoryList()
        {
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetAll();
        }

        /// <summary>
        /// Looks the device up by its SN rather than by ID or Code.
        /// </summary>
        public DeviceInfo SingleDeviceBySN(string sn)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleByDeviceSN(sn);
        }
        #endregion

        #region menu 菜单管理 
        /// <summary>
        /// Builds one menu entry for each category whose Map is neither null nor empty; categories
        /// without a Map get no entry.
        /// </summary>
        public void CreateUIExtendMenu()
        {
            List<Sys_Menu> menus = new List<Sys_Menu>();
            var access = new DeviceCategoryAccess(DBFactory.KernelFactory.Value.Context);
            var cats = access.GetAllDeviceCategory();
            foreach(var c in cats)
            {
                if (string.IsNullOrEmpty(c.Map) == false)
                {
                    // Example: Name "Pump" and Code "P01" give MenuName and ID "PumpP01" and the
                    // URL /Device/Portal/DynamicDataList?tableName=P01, so the category's Code is
                    // the table name the page receives.
                    Sys_Menu model = new Sys_Menu() { MenuName = c.Name+c.Code, MenuUrl = "/Device/Portal/DynamicDataList?tableName=" + c.Code, MenuTitle = c.Name, MenuIcon = "fa fa-database" };
                    model.ID = model.MenuName;
                    menus.Add(model);
                }
            }
        }
        #endregion

        #region 设备管理 DeviceInfo

        public DeviceInfo SingleDevice(string id)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.Single(id);
        }
        public DeviceInfo SingleDeviceByCode(string code)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.SingleByCode(code);
        }
        public List<DeviceInfo> GetListByCodes(string[] codes)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetListByCodes(codes);
        }
        public List<DeviceInfo> GetListByIds(string[] ids)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetListByIds(ids);
        }

        /// <summary>
        /// Code is always overwritten before the insert from the DeviceCode counter, with 100001
        /// and 1 passed along, so any code the caller set is discarded.
        /// </summary>
        public void AddDevice(DeviceInfo model)
        {
            string key = "DeviceCode";
            model.Code = DBFactory.KernelFactory.Value.Context.GetNextIncrement(key, 100001, 1).ToString();
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Insert(model);
        }

        /// <summary>
        /// Copies the listed fields, SN included, onto the stored device, then model.CopyTo(one)
        /// writes last. Token and Status are not among the named fields; UpdateDeviceToken and
        /// UpdateDeviceStatus set those.
        /// </summary>
        public bool UpdateDevice(DeviceInfo model)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(model.ID);
            if (one != null)
            {
                // As with tag SNs, a stored device without a Code is given one from the DeviceCode
                // counter; an existing Code is kept and model.Code is ignored.
                if(string.IsNullOrEmpty(one.Code))
                {
                    string key = "DeviceCode";
                    one.Code = DBFactory.KernelFactory.Value.Context.GetNextIncrement(key, 100001, 1).ToString();
                }
                one.MetaId = model.MetaId;
                one.DeviceCategoryId = model.DeviceCategoryId;
                one.Location = model.Location;
                one.Modules = model.Modules;
                one.Parameters =model.Parameters;
                one.StartParameters = model.StartParameters;
                one.AttachParameters = model.AttachParameters;
                
                one.Protocal = model.Protocal;
                one.CTCProtocal = model.CTCProtocal;
                one.Kernel = model.Kernel;
                one.VirtualMachine = model.VirtualMachine;
                one.DeviceInterface = model.DeviceInterface;

                one.HostType = model.HostType;
                one.SN = model.SN;

                model.CopyTo(one);
                access.Update(one);
            }
            return one != null;
        }
        /// <summary>
        /// Token is the only named field changed before CopyTo runs; a missing id returns without
        /// writing.
        /// </summary>
        public void UpdateDeviceToken(DeviceInfo model)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(model.ID);
            if (one != null)
            {
                one.Token = model.Token;
                model.CopyTo(one);
                access.Update(one);
            }
        }

        /// <summary>
        /// Sets Status and then applies model.CopyTo to the stored device; a missing id returns
        /// without writing.
        /// </summary>
        public void UpdateDeviceStatus(string id, int status, EntityBase model)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            var one = access.Single(id);
            if (one != null)
            {
                one.Status = status;
                model.CopyTo(one);
                access.Update(one);
            }
        }

        public void DelDevice(DeviceInfo model)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(model);
        }

        /// <summary>
        /// Always reports success once Delete returns.
        /// </summary>
        public AnyDTO DelDeviceById(string id)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            access.Delete(id);
            return AnyDTO.Success("删除成功");
        }

        /// <summary>
        /// The last three filters default to empty strings, and all the filters go straight to
        /// DeviceInfoAccess.PageDeviceList.
        /// </summary>
        public List<DeviceInfo> PageDeviceList(PageInfo pi, string categroyId, int? status,string kw, string protocal="", string metaId="", string location="")
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.PageDeviceList(pi, categroyId, status,kw,protocal,metaId,location);
        }

        public List<DeviceInfo> GetDeviceList(List<string> deviceSNList = null, int? status = null)
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetDeviceList(deviceSNList, status);
        }
        /// <summary>
        /// Passes no SN list and status 1 to GetDeviceList.
        /// </summary>
        public List<DeviceInfo> GetActiveDeviceList()
        {
            var access = new DeviceInfoAccess(DBFactory.KernelFactory.Value.Context);
            return access.GetDeviceList(null, 1);
        }
        #endregion
    }
}
