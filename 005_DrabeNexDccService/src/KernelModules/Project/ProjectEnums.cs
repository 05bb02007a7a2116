/*
 * Codes the project kernel stores as numbers: message source, type, level and addressing
 * (Message.SourceKernel, Type, Level, ViewType), tree-node kinds, catalog permission modes, project
 * and file states, and the serial-number type of files.
 */
namespace DrabeNex.DccService.KernelModules.Project
{
    /// <summary>
    /// 序号类型
    /// </summary>
    public enum SNType
    {
        FileSN
    }

    /// <summary>
    /// 消息来源内核（MessageKernelTypeCommon 已用 0 文件、1 RFID）
    /// </summary>
    public enum DccKernel
    {
        Project = 2
    }

    /// <summary>
    /// 消息类型：1、2 定位到项目（MessageLocateToProject），其余定位到文件
    /// </summary>
    public enum MessageType
    {
        Tip = 1,
        MySubmit = 3,
        MyCheck,
        MyAudit,
        MyPublish,
        MyHandle,
        Revoke
    }

    /// <summary>
    /// 消息等级（同 MessageLevelTypeCommon）
    /// </summary>
    public enum MessageLevel
    {
        Low,
        Medium,
        High,
        Urgent
    }

    /// <summary>
    /// 消息查看类型（Message.ViewType：0-公开，1-指定人员）
    /// </summary>
    public enum SearchType
    {
        Public,
        Person
    }

    /// <summary>
    /// 树节点类型（CatalogNode 2-项目组，3-年份）
    /// </summary>
    public enum TreeNodeType
    {
        Catalog,
        Project
    }

    /// <summary>
    /// 项目状态：2-进行中（3-决算）
    /// </summary>
    public enum WorkProjectStatus
    {
        Open = 2
    }

    /// <summary>
    /// 文件状态（流程步骤 1-编辑，2-审核，3-批准，10-发布）
    /// </summary>
    public enum ProjectFileStatus
    {
        Publish = 10
    }

    /// <summary>
    /// 目录权限方式：0-继承上级
    /// </summary>
    public enum PermissionMode
    {
        Inherit
    }

    /// <summary>
    /// 目录浏览权限：所有人（继承）
    /// </summary>
    public enum EBView
    {
        Every
    }

    /// <summary>
    /// 目录编辑权限：所有者（继承）
    /// </summary>
    public enum EBEdit
    {
        Owner
    }

    /// <summary>
    /// 目录管理权限：管理员（继承项目经理）
    /// </summary>
    public enum EBManageEdit
    {
        Administrator
    }
}
