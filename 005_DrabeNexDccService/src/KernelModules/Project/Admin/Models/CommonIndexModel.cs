/*
 * Holds the request and response shapes for the project admin module, plus three pieces of logic.
 * CommonIndexModel clamps caller paging values before they reach the inherited Pager.
 * WorkProjectFileCategoryTemplateItemModel maps catalog template entities to flat nodes with
 * ToTreeNode, then BuildTree links them into a forest. BuildTree is meant to run once on the full
 * node list. WorkProjectInfoModel derives member and role id arrays from its ResultUsers list on
 * every read.
 */
using DrabeNex.DccService.Framework.Kernel.CSharpCore.Models;

namespace DrabeNex.DccService.KernelModules.Project.Admin.Models;

/// <summary>
/// A paged result list. Results holds rows of any type and starts empty, so callers can add to it
/// without a null check.
/// </summary>
public class CommonIndexModel : ListBaseModel
{
    public List<Object> Results { get; set; } = new List<Object>();

    /// <summary>
    /// Leaves the inherited Pager values as they are, with no clamping.
    /// </summary>
    public CommonIndexModel()
    {
    }

    /// <summary>
    /// A missing or negative page index becomes 1, while 0 passes through unchanged. A missing
    /// size, or one outside 2 to 100, becomes 20. For example, (null, 500) gives page 1 with size
    /// 20, and (3, 50) is kept as it is.
    /// </summary>
    public CommonIndexModel(int? pageIndex, int? pageSize)
    {
        if (!pageIndex.HasValue || pageIndex < 1)
        {
            pageIndex = 1;
        }

        if (!pageSize.HasValue || pageSize < 2 || pageSize > 100)
        {
            pageSize = 20;
        }

        // Both values are non-null here because each null case was replaced above, so .Value
        // cannot throw.
        Pager.PageIndex = pageIndex.Value;
        Pager.PageSize = pageSize.Value;
    }
}

/// <summary>
/// Adds the caller's AccessToken to a work log submission.
/// </summary>
public class OperationLogSubmitDto : OperationLogDto
{
    public string AccessToken { get; set; }
}

public class OperationLogDto
{
    public string ID { get; set; } = "";
    public string ProjectId { get; set; } = "";
    public string Title { get; set; } = "";
    public string Item { get; set; } = "";
    public int Year { get; set; }
    public int Month { get; set; }
    public string PlanTitle { get; set; } = "";
    public string PlanId { get; set; } = "";
    public string ProjectName { get; set; } = "";
    public DateTime Begin { get; set; }
    public DateTime? End { get; set; }
    public int OperateType { get; set; }
    /// <summary>
    /// OperateFile has no initializer and is set in the constructor, so both file lists start empty
    /// on a new instance.
    /// </summary>
    public List<string> OperateFile { get; set; }
    public List<string> WorkFileIds { get; set; } = new List<string>();
    public double CostHour { get; set; }
    public double PreCostHour { get; set; }
    public string UserId { get; set; } = "";
    public string DisplayName { get; set; } = "";
    public string OperateContent { get; set; } = "";
    public int Status { get; set; }
    public DateTime? SubmitTime { get; set; }
    public DateTime AddTime { get; set; }
    public DateTime? UpdateTime { get; set; }

    public OperationLogDto()
    {
        OperateFile = new List<string>();
    }
}

public class BatchSaveOperationLogSubmitDto
{
    public string id { get; set; } = "";
    public string item { get; set; } = "";
    public int year { get; set; }
    public int month { get; set; }
    public int day { get; set; }
    public double hour { get; set; }
    public int prehour { get; set; }
}

public class OperationPlanDto
{
    public string ID { get; set; } = "";
    public string ProjectId { get; set; } = "";
    public string ProjectName { get; set; }
    public string PlanTitle { get; set; } = "";
    public string PlanContent { get; set; } = "";
    public DateTime Begin { get; set; }
    public DateTime? End { get; set; }
    public double TotalHours { get; set; }
    public double PlanedHours { get; set; }
    public DateTime? PublishTime { get; set; }
    public int Status { get; set; }
    public DateTime AddTime { get; set; }
    public DateTime? UpdateTime { get; set; }
    public List<string> PlanFiles { get; set; }
}

public class OperateHourAllocateSubmitDto
{
    public string Id { get; set; } = "";
    public string Title { get; set; } = "";
    public int OperateType { get; set; }
    public DateTime Begin { get; set; }
    public DateTime End { get; set; }
    public double Hours { get; set; }
    public string Users { get; set; } = "";
}

public class ProjectTeamUserDto
{
    public string UserId { get; set; }
    public string Name { get; set; } = "";
    public string Avatar { get; set; } = "";
}

/// <summary>
/// Every filter arrives as a string, including the dates, and defaults to empty. Nothing here
/// parses them.
/// </summary>
public class TaskQueryParameter
{
    public string productName { get; set; } = "";

    public string projectName { get; set; } = "";

    public string username { get; set; } = "";

    public string beginDate { get; set; } = "";

    public string endDate { get; set;  } = "";
}

public class TaskInfoModel
{
    public string Title { get; set; }
    public string Product { get; set; }
    public string Project { get; set; }
    public string Member { get; set; }
    public DateTime Begin { get; set; }
    public DateTime End { get; set; }
    public int Progress { get; set; }
    public double EstimateHours { get; set; }
    public double WorkHours { get; set; }
    public string Desc { get; set; }
}

public class WorkProjectFileCategoryTemplateItemModel
{
    public string Code { get; set; }
    public string ParentCode { get; set; }
    public string Name { get; set; }
    public int Sort { get; set; }
    public int IsVersion { get; set; }
    public int IsEncryption { get; set; }
    /// <summary>
    /// A new node starts as a leaf. Only BuildTree changes these flags, when it attaches a child.
    /// </summary>
    public bool IsParent { get; set; } = false;
    public bool IsLeaf { get; set; } = true;
    public List<WorkProjectFileCategoryTemplateItemModel> Children { get; set; } = new List<WorkProjectFileCategoryTemplateItemModel>();

    /// <summary>
    /// Copies the entity's ID into Code and ParentID into ParentCode, which are the keys BuildTree
    /// links on. The tree flags and Children keep their defaults.
    /// </summary>
    public static WorkProjectFileCategoryTemplateItemModel ToTreeNode(KernelModules.Project.Core.DBAccess.Entities.WorkProject_FileCatalogTemplateItem item)
    {
        return new WorkProjectFileCategoryTemplateItemModel()
        {
            Code = item.ID,
            Name = item.Name,
            ParentCode = item.ParentID,
            Sort = item.Sort,
            IsEncryption = item.IsEncryption,
            IsVersion = item.IsVersion
        };
    }

    /// <summary>
    /// Links flat nodes in one pass and returns only the roots. A node with a blank ParentCode
    /// becomes a root and gets ParentCode "0". A node whose ParentCode matches another node's Code
    /// is appended to that node's Children in input order, not by Sort. A node whose parent matches
    /// nothing ends up in neither place. Example: A(parent ""), B(parent A), C(parent X) returns
    /// [A] with A.Children = [B], and C is absent. Nodes are changed in place, so a second call
    /// adds each child again.
    /// </summary>
    public static List<WorkProjectFileCategoryTemplateItemModel> BuildTree(List<WorkProjectFileCategoryTemplateItemModel> nodes)
    {
        // ToDictionary throws if two nodes share a Code or a Code is null, so codes must be unique
        // and present.
        var dict = nodes.ToDictionary(n => n.Code);
        var roots = new List<WorkProjectFileCategoryTemplateItemModel>();

        foreach (var node in nodes)
        {
            if (string.IsNullOrWhiteSpace(node.ParentCode))
            {
                node.ParentCode = "0";
                roots.Add(node);
                continue;
            }
            if (dict.TryGetValue(node.ParentCode, out var parentNode))
            {
                parentNode.IsParent = true;
                parentNode.IsLeaf = false;
                parentNode.Children.Add(node);
            }
        }
        return roots;
    }
}

public class WorkProjectFileFlowSimpleDto
{
    public string ID { get; set; }
    public string ProjectID { get; set; }

    public string Name { get; set; } = "";
    public virtual string SerialCode { get; set; }
    public string Extension { get; set; } = "";
    public virtual string Title { get; set; }

    public string AddName { get; set; } = "";
    public string SubmitName { get; set; } = "";
    public string VersionMessage { get; set; }
    public int Status { get; set; }
    public DateTime SubmitTime { get; set; }
}

/// <summary>
/// Every part starts as an empty instance, so readers see no nulls unless a caller assigns one.
/// </summary>
public class WorkProjectInfoModel
{
    public KernelModules.Project.Core.DBAccess.Entities.WorkProject Result { get; set; } = new KernelModules.Project.Core.DBAccess.Entities.WorkProject();
    public KernelModules.Project.Core.DBAccess.Entities.WorkProject_Type ResultType { get; set; } = new KernelModules.Project.Core.DBAccess.Entities.WorkProject_Type();

    public List<KernelModules.Project.Core.DBAccess.Entities.WorkProject_TeamUser> ResultUsers { get; set; } = new List<KernelModules.Project.Core.DBAccess.Entities.WorkProject_TeamUser>();

    public KernelModules.Project.Core.DBAccess.Entities.WorkProject_FileCatalog ResultFileCatalog { get; set; } = new KernelModules.Project.Core.DBAccess.Entities.WorkProject_FileCatalog();

    /// <summary>
    /// This array and the role arrays below are rebuilt from ResultUsers on each read, so list
    /// changes show at once. A user with several role flags appears in each matching array.
    /// </summary>
    public string[] Members
    {
        get
        {
            return ResultUsers.Select(t => t.UserId).ToArray();
        }
    }

    public string[] Manager
    {
        get
        {
            return ResultUsers.Where(t => t.IsManager).Select(t => t.UserId).ToArray();
        }
    }

    public string[] Checkers
    {
        get
        {
            return ResultUsers.Where(t => t.IsChecker).Select(t => t.UserId).ToArray();
        }
    }

    public string[] Auditors
    {
        get
        {
            return ResultUsers.Where(t => t.IsAuditor).Select(t => t.UserId).ToArray();
        }
    }
}
