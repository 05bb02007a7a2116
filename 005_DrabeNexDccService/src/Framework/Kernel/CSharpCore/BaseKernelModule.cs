/*
 * Base class for the business modules that are invoked by name. For each call, the mapping creates
 * a fresh instance, calls Configurate with the kernel, and only then assigns the request's
 * Context. When the module is built with a topic, Configurate finds the stored topic with the same
 * scene code through MessageService, or creates it. Every message the module adds later is tagged
 * with that topic's ID. Helpers stamp creator and updater fields from the session, build a pager
 * with fallback values, and rewrite img tags.
 */
using System.Text.Json.Nodes;
using DrabeNex.DccService.Framework.Connector.DBLite;
using DrabeNex.DccService.Framework.Contracts;
using DrabeNex.DccService.Framework.Core.DBAccess.Entities;
using DrabeNex.DccService.Framework.Core.Service;
using DrabeNex.DccService.Framework.Extensions;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccService.Framework.Kernel.CSharpCore;

/// <summary>
/// 内核模块基类
/// </summary>
public class BaseKernelModule : IKernelModule
{
    /// <summary>
    /// 内核对象
    /// </summary>
    private Ikernel? _kernel = null;

    /// <summary>
    /// 模块消息主题
    /// </summary>
    private TopicInfo? _topic;

    /// <summary>
    /// 主题创建锁
    /// </summary>
    private static readonly object _topicLock = new();

    /// <summary>
    /// 构造函数
    /// </summary>
    public BaseKernelModule()
    {
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="topic"></param>
    public BaseKernelModule(TopicInfo topic)
    {
        // With a topic set, Configurate will fill in the topic's ID.
        _topic = topic;
    }

    /// <summary>
    /// 构造函数
    /// </summary>
    public BaseKernelModule(string title, string senceCode)
    {
        // The topic is created with the literal "*" as owner and as its only user id, and with
        // TopicType 1; its icon is the font icon the modules' messages carry.
        _topic = new TopicInfo()
        {
            OwnerId = "*",
            UserIds = new List<string>(1) { "*" },
            Title = title,
            Icon = "fa fa-comment",
            SenceCode = senceCode,
            TopicType = 1
        };
    }

    /// <summary>
    /// 内核上下文，可以通过上下文获取到请求的参数信息
    /// </summary>
    public KernelContext Context { get; set; } = new();

    /// <summary>
    /// Kernel
    /// </summary>
    public Ikernel Kernel => _kernel;

    /// <summary>
    /// 服务查找器（内核的 ServiceFinder）
    /// </summary>
    public IServiceFinder ServiceFinder => _kernel.ServiceFinder;

    /// <summary>
    /// Reads through Context, so it reflects whichever context was assigned most recently.
    /// </summary>
    public Session CurOnline => Context.Session;

    /// <summary>
    /// 内核模块需要被配置初始化
    /// </summary>
    /// <param name="kernel"></param>
    public void Configurate(Ikernel kernel)
    {
        // The kernel must be set before AddTopicMessage is called, because that method
        // dereferences _kernel.
        _kernel = kernel;

        if (_topic != null) //说明启用谁发生房间的功能
        {
            // The lookup is by scene code, so all module types that use the same scene code share
            // one topic. Whichever one is configured first creates it with a new GUID.
            lock (_topicLock)
            {
                var topicInfo = _kernel.ServiceFinder.GetService<MessageService>().SingleTopicInfoByScene(_topic.SenceCode);
                if (topicInfo == null) //如果还没有创建过房间，就先创建一个
                {
                    _topic.ID = Guid.NewGuid().ToString();
                    // When called from the mapping, Context is still its default here, because the
                    // request context is assigned only after Configurate.
                    RenderInputBaseModel(_topic);
                    _kernel.ServiceFinder.GetService<MessageService>().AddTopicInfo(_topic);
                }
                else
                {
                    _topic.ID = topicInfo.ID;
                }
            }
        }
    }

    /// <summary>
    /// 为model model赋值
    /// </summary>
    /// <param name="model"></param>
    /// <param name="updateInsertInfo">更新创建者信息</param>
    /// <returns></returns>
    public virtual EntityBase RenderInputBaseModel(EntityBase? model = null, bool updateInsertInfo = true)
    {
        // A null model becomes a new EntityBase. Otherwise the same instance is modified and
        // returned.
        model ??= new EntityBase();

        // Without a session, the model comes back unchanged.
        if (Context is { Session: not null })
        {
            // Passing false keeps the existing Add* fields and refreshes only the Update* stamp.
            if (updateInsertInfo)
            {
                model.AddId = Context.Session.UserId;
                model.AddName = Context.Session.DisplayName;
                model.AddTime = DateTime.Now;
            }

            model.UpdateId = Context.Session.UserId;
            model.UpdateName = Context.Session.DisplayName;
            model.UpdateTime = DateTime.Now;
        }

        return model;
    }

    /// <summary>
    /// 为HTML内容的img添加style
    /// </summary>
    /// <param name="imgStr"></param>
    /// <param name="imgMode">1-添加style适应手机端页面</param>
    /// <returns></returns>
    protected string ImgStyleReplace(string imgStr, int imgMode = 1)
    {
        if (string.IsNullOrWhiteSpace(imgStr)) return string.Empty;

        // Only mode 1 rewrites the text. The style is inserted after every "<img" occurrence; any
        // other mode returns the input as it is.
        if (imgMode is 1)
        {
            imgStr = imgStr.Replace("<img", "<img style=\"outline-width:0px!important;vertical-align:top!important;width:100%!important\"");
        }

        return imgStr;
    }

    /// <summary>
    /// 为分页model赋值
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="pageSize"></param>
    /// <param name="maxPageSize"></param>
    /// <returns></returns>
    protected PageInfo BuildPager(int? pageIndex, int? pageSize, int maxPageSize = 10)
    {
        // These starting values are overwritten below.
        var pager = new PageInfo
        {
            PageIndex = 1,
            PageSize = maxPageSize,
        };

        // Example: BuildPager(0, 5000) gives index 1 and size 10, and BuildPager(3, 1) gives index
        // 3 and size 10. maxPageSize is only the fallback, not a cap: BuildPager(1, 500) keeps
        // size 500.
        if (pageIndex == null || pageIndex <= 0)
            pageIndex = 1;
        if (pageSize == null || pageSize < 2 || pageSize > 1000)
            pageSize = maxPageSize;

        pager.PageIndex = (int)pageIndex;
        pager.PageSize = (int)pageSize;

        return pager;
    }

    /// <summary>
    /// 添加新的Topic消息
    /// </summary>
    /// <param name="msg"></param>
    protected void AddTopicMessage(TopicMessage msg)
    {
        // Without a topic the TopicId is "". Unlike the other overload, this one does not stamp
        // the message with RenderInputBaseModel.
        msg.TopicId = _topic?.ID ?? "";
        _kernel.ServiceFinder.GetService<MessageService>().AddTopicMessage(msg);
    }

    /// <summary>
    /// 添加新的Topic消息
    /// </summary>
    /// <param name="msg"></param>
    protected void AddTopicMessage(string title, string text, string icon, string userId,
        string url = "", string tpleCode = "", string corn = "")
    {
        // The message is built here and then stamped with the add and update fields from the
        // current session.
        TopicMessage msg = new()
        {
            TopicId = _topic?.ID ?? "",
            Title = title,
            Text = text,
            Icon = icon,
            UserId = userId,
            TemplateCode = tpleCode,
            Corn = corn,
            Url = url,
        };

        RenderInputBaseModel(msg);
        _kernel.ServiceFinder.GetService<MessageService>().AddTopicMessage(msg);
    }
}
