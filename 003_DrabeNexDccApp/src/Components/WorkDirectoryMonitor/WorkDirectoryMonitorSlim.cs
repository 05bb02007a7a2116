/*
 * Watches one mapping's folder and its subfolders and turns file system events into change entries
 * on that mapping. Start resolves the folder and claims it in a process-wide set, so two watchers
 * never watch the same folder, then enables events. Each created, changed, deleted or renamed
 * event is filtered and debounced per path. It is then passed to AddOrUpdateEndpoint, after which
 * OnMappingChanged tells listeners to save. Stop and Dispose release the claim.
 */
using System.IO;
using DrabeNex.DccCore.Logs;
using DrabeNex.DccCore.Utility;

namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor;

// The MappingChanged delegate is declared once, in MappingChanged.cs.

/// <summary>
/// 工作目录映射修改轻量级监听器
/// </summary>
public class WorkDirectoryMonitorSlim
{
    public event MappingChanged? OnMappingChanged;
    /// <summary>
    /// Shared by every instance; holds the lowercased full paths of folders currently being
    /// watched.
    /// </summary>
    public static readonly HashSet<string> WatcherDirs = new(StringComparer.OrdinalIgnoreCase);
    private const int DEBOUNCE_INTERVAL = 300; // 去抖延迟 ms
    private const int SAVE_DEBOUNCE_DELAY = 500; // 写文件去抖延迟

    private readonly WorkDirectoryMapping _mapping;
    /// <summary>
    /// Events stay off until Start sets the path and enables raising events.
    /// </summary>
    private readonly FileSystemWatcher _watcher = new FileSystemWatcher
    {
        NotifyFilter = NotifyFilters.FileName
                       | NotifyFilters.DirectoryName
                       | NotifyFilters.Attributes
                       | NotifyFilters.Size
                       | NotifyFilters.LastWrite
                       | NotifyFilters.LastAccess
                       | NotifyFilters.CreationTime
                       | NotifyFilters.Security
    };
    /// <summary>
    /// Holds the last accepted event time per normalized path; entries are never removed here.
    /// </summary>
    private readonly Dictionary<string, DateTime> _lastEventTime = new(StringComparer.OrdinalIgnoreCase);
    private bool _isWatching;
    private string _watcherDir = "";

    public WorkDirectoryMapping Mapping => _mapping;

    public WorkDirectoryMonitorSlim(WorkDirectoryMapping mapping)
    {
        _mapping = mapping;
        // Event kinds map onto ChangeEndpoint states: created 1, changed 2, deleted 3.
        _watcher.Changed += (s, e) => HandleEvent(e, 2);
        _watcher.Created += (s, e) => HandleEvent(e, 1);
        _watcher.Deleted += (s, e) => HandleEvent(e, 3);
        _watcher.Renamed += OnRenamed;
        _watcher.Error += OnError;
    }

    #region 监控生命周期

    public void Start()
    {
        // A second Start while already watching does nothing.
        if (_isWatching)
        {
            return;
        }
        string path = _mapping.GetPhysicalPath(true);
        if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
        {
            LogHelper.Warn("监听目录不存在或为空: " + path);
            return;
        }
        // The claim key is the lowercased full path, so C:\Work and c:\work count as one folder.
        _watcherDir = Path.GetFullPath(path).ToLowerInvariant();
        //如果目录已经监控忽略
        if (WatcherDirs.Contains(_watcherDir))
        {
            // When another watcher already holds this folder, this one stays off and _isWatching
            // stays false, so its Stop does nothing.
            return;
        }
        _watcher.Path = path;
        _watcher.IncludeSubdirectories = true;
        // An empty Filter watches every file.
        _watcher.Filter = string.IsNullOrWhiteSpace(_mapping.Filter) ? "*.*" : _mapping.Filter;
        _watcher.EnableRaisingEvents = true;
        WatcherDirs.Add(_watcherDir);
        _isWatching = true;
    }

    public void Stop()
    {
        if (!_isWatching)
        {
            return;
        }

        _watcher.EnableRaisingEvents = false;
        // Releasing the claim lets another watcher take the folder.
        WatcherDirs.Remove(_watcherDir);
        _isWatching = false;
    }

    public void Dispose()
    {
        Stop();
        _watcher?.Dispose(); 
        GC.SuppressFinalize(this);
    }

    #endregion

    #region 路径工具方法

    /// <summary>
    /// 判断是否是 .metadata 文件或其子路径
    /// </summary>
    private static bool IsMetadataOrSubPath(string fullPath)
    {
        if (string.IsNullOrWhiteSpace(fullPath)) return false;
        // Paths are compared after backslashes become slashes, so C:\x\.metadata\a and
        // C:/x/.metadata both match. The match is case-sensitive.
        var normalized = NormalizePath(fullPath);
        // 统一斜杠
        return normalized.Contains("/.metadata/") || normalized.EndsWith("/.metadata");
    }
    /// <summary>
    /// 规范化路径，取完整路径并统一为正斜杠
    /// </summary>
    private static string NormalizePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path)) return path ?? string.Empty;
        return Path.GetFullPath(path).Replace('\\', '/');
    }

    #endregion

    #region 事件处理

    /// <summary>
    /// 通用事件处理
    /// </summary>
    private void HandleEvent(FileSystemEventArgs e, int changeState)
    {
        // 如果是 .metadata 直接丢弃
        if (IsMetadataOrSubPath(e.FullPath))
        {
            return;
        }

        // 仅处理文件，忽略文件夹；删除事件的路径已不存在，直接放行
        if (changeState != 3 && !FileHelper.IsFilePath(e.FullPath))
        {
            return;
        }

        // An event other than a delete for a path within 300 ms of the last accepted one is dropped, and the time is
        // updated only when an event is accepted. For example, with events at 0, 120 and 400 ms,
        // the one at 120 is dropped and the one at 400 passes. A change right after a create is
        // dropped, so the entry stays at 1.
        string absPath = NormalizePath(e.FullPath);
        if (changeState != 3 && _lastEventTime.TryGetValue(absPath, out var lastTime))
        {
            if ((DateTime.Now - lastTime).TotalMilliseconds < DEBOUNCE_INTERVAL)
            {
                return;
            }
        }
        _lastEventTime[absPath] = DateTime.Now;

        try
        {
            // The stored path is the full normalized path with forward slashes, not a path
            // relative to the watched folder.
            _mapping.AddOrUpdateEndpoint(absPath, changeState, DateTime.Now);
            TriggerSave();
        }
        catch (Exception ex)
        {
            LogHelper.Error(ex, $"处理文件事件失败: {e.FullPath}, State={changeState}");
        }
    }

    /// <summary>
    /// 重命名事件处理
    /// </summary>
    private void OnRenamed(object sender, RenamedEventArgs e)
    {
        // Both hold full normalized paths. The old path is recorded as deleted, which removes any
        // entry it had. The new path is recorded as changed (2), never as created.
        string oldRel = NormalizePath(e.OldFullPath);
        string newRel = NormalizePath(e.FullPath);
        // 仅处理文件，忽略文件夹
        if (!FileHelper.IsFilePath(e.FullPath))
        {
            return;
        }
        // 如果新文件在 .metadata 里，只记录旧文件删除
        if (IsMetadataOrSubPath(newRel))
        {
            _mapping.AddOrUpdateEndpoint(oldRel, 3, DateTime.Now);
            TriggerSave();
            return;
        }
        // 去抖
        if (_lastEventTime.TryGetValue(newRel, out var lastTime))
        {
            // If the new path was accepted less than 300 ms ago, only the old path's removal is
            // recorded.
            if ((DateTime.Now - lastTime).TotalMilliseconds < DEBOUNCE_INTERVAL)
            {
                _mapping.AddOrUpdateEndpoint(oldRel, 3, DateTime.Now);
                TriggerSave();
                return;
            }
        }
        _lastEventTime[newRel] = DateTime.Now;
        try
        {
            _mapping.AddOrUpdateEndpoint(oldRel, 3, DateTime.Now);
            _mapping.AddOrUpdateEndpoint(newRel, 2, DateTime.Now);
            TriggerSave();
        }
        catch (Exception ex)
        {
            LogHelper.Error(ex, "处理重命名事件失败: " + e.OldFullPath + " → " + e.FullPath);
        }
    }

    /// <summary>
    /// 统一触发保存事件
    /// </summary>
    private void TriggerSave()
    {
        // A listener's exception is logged here, so it does not escape into the watcher's event
        // thread.
        try
        {
            OnMappingChanged?.Invoke(_mapping);
        }
        catch (Exception ex)
        {
            LogHelper.Error(ex, "触发 MappingChanged 失败");
        }
    }

    private void OnError(object sender, ErrorEventArgs e)
    {
        // Watcher errors, such as an internal buffer overflow, are only logged. Events lost then
        // are not recovered, and watching is not restarted.
        LogHelper.Error(e.GetException(), "FileSystemWatcher 错误");
    }

    #endregion
}
