/*
 * Manages administrative regions and the logical service areas mapped onto them. A logical area
 * keeps a list of actual area codes in AreaCodes, set through SetDataAreaLinkAreas, and several
 * queries find logical areas from those codes. Actual areas form a tree through ParentID, which
 * GetActualArearRations walks upward. Each call builds a fresh access object on the kernel
 * context, and updates load the stored record, copy chosen fields and audit data onto it, then
 * save that record. Write methods return the standard result; read methods return entities or
 * lists directly.
 */
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Connector.RedisLite;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.DBAccess;


namespace DrabeNex.DccService.Framework.Core.Service;

/// <summary>
/// 数据区域服务
/// </summary>
public class DataAreaService : BaseService
{

    #region 实例化
    /// <summary>
    /// 实例化
    /// </summary>
    /// <param name="cached"></param>
    /// <param name="dbFactory"></param>
    public DataAreaService(RedisProviderFactory cached, UnionDBFactory dbFactory) : base(cached, dbFactory)
    {

    }
    #endregion

    #region 逻辑数据区域
    /// <summary>
    /// 新增逻辑数据区域
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<LogicalDataArea> AddDataArea(LogicalDataArea model)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // Code is the uniqueness key here: a logical area is inserted only when no existing one
        // has the same Code.
        if (!la.HasDataAreaOfCode(model.Code))
        {
            la.Insert(model);
            return AnyDTO<LogicalDataArea>.Success("新增成功", model);
        }
        // A duplicate code still returns a success result, but with null data and a different
        // message. Callers must check ResultData or the message, not the success flag, to tell a
        // duplicate from an insert.
        return AnyDTO<LogicalDataArea>.Success("已存在的", null);
    }
    /// <summary>
    /// 为逻辑数据区域设置对应的数据区域编码
    /// </summary>
    /// <param name="id"></param>
    /// <param name="codes"></param>
    /// <returns></returns>
    public AnyDTO<LogicalDataArea> SetDataAreaLinkAreas(string id, string[] codes, EntityBase model)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        LogicalDataArea data = la.Single(id);
        if (data != null)
        {
            // The whole AreaCodes list is replaced, not merged: codes ["A","B"] over a stored
            // ["C"] leaves only A and B. A null codes array makes ToList throw
            // ArgumentNullException before anything is saved.
            data.AreaCodes = codes.ToList();
            // model is only an EntityBase, so it contributes nothing but the update audit fields.
            this.RenderEBUI(data, model);
            la.Update(data);
            return OutSuccess("更新成功", data);
        }
        return OutError<LogicalDataArea>("记录不存在，或者已被删除");
    }

    /// <summary>
    /// 更新逻辑数据区域
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<LogicalDataArea> UpdateDataArea(LogicalDataArea model)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        LogicalDataArea data = la.Single(model.ID);
        if (data != null)
        {
            // Name, Code and IsInherited are always overwritten, even when model holds null or
            // default values for them.
            data.Name = model.Name;
            data.Code = model.Code;
            data.IsInherited = model.IsInherited;
            // Goods is optional on update. A null Goods keeps the stored list, while any non-null
            // list, including an empty one, replaces it.
            if (model.Goods != null)
            {
                data.Goods = model.Goods;
            }
            this.RenderEBUI(data, model);
            la.Update(data);
            return OutSuccess("更新成功", data);
        }
        return OutError<LogicalDataArea>("记录不存在，或者已被删除");
    }
    /// <summary>
    /// 删除逻辑数据区域
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public AnyDTO DeleteDataArea(string ids)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // ids goes to the access class as a single string, and the result is success whatever it
        // matched.
        la.Delete(ids);
        return AnyDTO.Success("删除成功");
    }
    /// <summary>
    /// 获取单个逻辑数据区域
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public LogicalDataArea SingleDataArea(string id)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.Single(id);
    }
    /// <summary>
    /// 获取单个逻辑数据区域
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public LogicalDataArea SingleDataAreaByCode(string code)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.SingleByCode(code);
    }
    /// <summary>
    /// 获取分页的逻辑数据区域
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public List<LogicalDataArea> PageDataArea(PageInfo pi, string name)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.PageEntities(pi, name);
    }

    /// <summary>
    /// Works like the two-argument overload but also hands areaIds to the access class to narrow
    /// the page.
    /// </summary>
    public List<LogicalDataArea> PageDataArea(PageInfo pi, string name, string[] areaIds)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.PageEntities(pi, name, areaIds);
    }

    /// <summary>
    /// 获取逻辑数据区域列表
    /// </summary>
    /// <returns></returns>
    public List<LogicalDataArea> ListDataArea()
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.GetAll();
    }
    /// <summary>
    /// 根据关联的数据区域编码来获取数据区域列表
    /// </summary>
    /// <param name="areaIds"></param>
    /// <returns></returns>
    public List<LogicalDataArea> GetEnabledDataAreaList(string[] areaIds)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.GetDataAreaListOfEnabled(areaIds);
    }
    /// <summary>
    /// 获取逻辑数据区域列表
    /// </summary>
    /// <returns></returns>
    public List<LogicalDataArea> GetDataAreaListOfActualAreaCode(string areaCode)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // Takes one actual area code, whereas GetDataAreaListByAreaAreaCodes takes several.
        return la.GetDataAreaListOfActualAreaCode(areaCode);
    }
    /// <summary>
    /// 根据实际数据区域编码来获取逻辑数据区域列表
    /// </summary>
    /// <param name="areaIds"></param>
    /// <returns></returns>
    public List<LogicalDataArea> GetDataAreaListByAreaAreaCodes(string[] areaIds)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.GetDataAreaListByAreaCodes(areaIds);
    }
    /// <summary>
    /// 根据逻辑数据区域ID来获取逻辑数据区域列表
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public List<LogicalDataArea> GetDataAreaListByIds(string[] ids)
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.GetDataAreaListByIds(ids);
    }
    /// <summary>
    /// 获取启用的上门区域中最顶级的一个
    /// </summary>
    /// <returns></returns>
    public LogicalDataArea SingleFirstDataArea()
    {
        LogicalDataAreaAccess la = new LogicalDataAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return la.SingleFirstDataArea();
    }



    #endregion

    #region 实际行政区域
    /// <summary>
    /// 递归实际行政区域列表
    /// </summary>
    /// <param name="areaId"></param>
    /// <returns></returns>
    public List<ActualArea> GetActualArearRations(string areaId)
    {
        // The list starts with the requested area and ends with its topmost ancestor. For a
        // district whose parent is a city, whose parent is a province, the result is [district,
        // city, province].
        List<ActualArea> areas = new List<ActualArea>();
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // The start value is looked up as an area code, and each recursive call feeds ParentID
        // into the same lookup. The walk therefore continues only while ParentID matches some
        // area's code.
        ActualArea area = a.SingleAreaCode(areaId);
        // An unknown start code returns an empty list. An unmatched parent ends the chain at the
        // last area found.
        if (area != null)
        {
            areas.Add(area);
            // A null or empty ParentID marks a root and stops the recursion.
            if (!string.IsNullOrEmpty(area.ParentID))
            {
                areas.AddRange(this.GetActualArearRations(area.ParentID));
            }
        }
        return areas;
    }
    /// <summary>
    /// 新增实际行政区域
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<ActualArea> AddAreas(ActualArea model)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // AreaCode must be unique: a second area with the same code is refused with an error and
        // nothing is inserted.
        if (a.SingleAreaCode(model.AreaCode) == null)
        {
            a.Insert(model);
            return AnyDTO<ActualArea>.Success("新增成功", model);
        }
        return AnyDTO<ActualArea>.Error("已存在的编码");
    }
    /// <summary>
    /// 更新实际行政区域
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO<ActualArea> UpdateAreas(ActualArea model)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        ActualArea data = a.Single(model.ID);
        if (data != null)
        {
            // The stored record, not model, is what gets saved, so only what is copied onto data
            // reaches the database.
            data.AreaCode = model.AreaCode;
            data.AreaName = model.AreaName;
            data.ParentID = model.ParentID;
            model.CopyTo(data);
            a.Update(data);
            return AnyDTO<ActualArea>.Success("更新成功", data);
        }
        return AnyDTO<ActualArea>.Error("记录不存在，或者已被删除");
    }
    /// <summary>
    /// 切换行政区域状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="status"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    public AnyDTO ChangeAreaStatus(string id, int status, EntityBase model)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        ActualArea data = a.Single(id);
        if (data == null)
        {
            return AnyDTO.Error("记录不存在，或者已被删除");
        }
        // Any int is accepted as the new status; no range is checked before saving.
        data.Status = status;
        model.CopyTo(data);
        a.Update(data);
        return AnyDTO.Success("删除成功");
    }
    /// <summary>
    /// 删除实际行政区域
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public AnyDTO DeleteAreas(string id)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // Always reports success, whether or not id matched a record.
        a.Delete(id);
        return AnyDTO.Success("删除成功");
    }
    /// <summary>
    /// 获取单个实际行政区域
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ActualArea SingleAreas(string id)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return a.Single(id);
    }
    /// <summary>
    /// 获取单个实际行政区域
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public ActualArea SingleAreasByAreaCode(string code)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return a.SingleAreaCode(code);
    }
    /// <summary>
    /// 获取分页的实际行政区域
    /// </summary>
    /// <param name="pi"></param>
    /// <param name="keyword"></param>
    /// <param name="status"></param>
    /// <returns></returns>
    public List<ActualArea> PageAreas(PageInfo pi, string keyword, short? status = null)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // status is a nullable short passed on as given. A null status is handed to the access
        // class unchanged.
        return a.PageEntities(pi, keyword, status);
    }
    /// <summary>
    /// 获取实际行政区域列表
    /// </summary>
    /// <returns></returns>
    public List<ActualArea> GetAllAreas()
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return a.GetAll();
    }
    /// <summary>
    /// 获取全部的顶级行政区域
    /// </summary>
    /// <returns></returns>
    public List<ActualArea> GetAllRootAreas()
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return a.GetAllRootAreas();
    }

    /// <summary>
    /// 根据父行政区域ID获取子列表
    /// </summary>
    /// <param name="parentId"></param>
    /// <returns></returns>
    public List<ActualArea> GetAreasByParentID(string parentId)
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // Lists areas under parentId through the access class. The top level is fetched by the
        // separate GetAllRootAreas call.
        return a.GetAreasByParendId(parentId);
    }
    /// <summary>
    /// 根据名称获取
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pid">父级</param>
    /// <returns></returns>
    public ActualArea SingleAreaByName(string name, string pid = "")
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        // pid defaults to empty and is passed on unchanged. This method differs from
        // SingleAreaByLikeName only in which access method it calls.
        return a.SingleByName(name, pid);
    }
    /// <summary>
    /// 根据名称获取
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pid">父级</param>
    /// <returns></returns>
    public ActualArea SingleAreaByLikeName(string name, string pid = "")
    {
        ActualAreaAccess a = new ActualAreaAccess(this.DBFactory.KernelFactory.Value.Context);
        return a.SingleAreaByLikeName(name, pid);
    }
    #endregion
}
