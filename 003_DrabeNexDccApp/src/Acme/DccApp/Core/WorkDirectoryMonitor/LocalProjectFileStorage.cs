/*
 * Keeps a per-user local mirror of project files in step with the document server, turning
 * server-relative save paths into local paths through the host mapping chosen at construction.
 * Pull resolves the local path, refuses files tagged as new, asks before replacing locally changed
 * copies (after exporting them), then downloads and stamps metadata. Push reads the metadata
 * stored on the local copy and chooses between the new-file path and the update path; both upload
 * the bytes, register the record, delete the local folder and pull again. AddLocalFile copies an
 * outside file into a fresh folder, tags it as new, and immediately pushes it. Every public entry
 * point first requires an access token and a mapping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AntdUI;
using Microsoft.Win32;
using DrabeNex.DccApp.Components.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccApp.Utility;
using DrabeNex.DccCore;
using DrabeNex.DccShare;

namespace DrabeNex.DccApp.Core.WorkDirectoryMonitor;

/// <summary>
/// 本地项目文件仓库。
/// <para>
/// 负责管理当前登录用户在本地文件系统中的"工作目录"——在磁盘上组织已下载项目文件的本地镜像，
/// 并与服务器端文件库保持同步：拉取最新版本、推送本地修改、新增文件等。
/// </para>
/// <para>
/// 核心概念：
/// <list type="bullet">
///   <item><b>本地镜像</b> — 服务器上的项目文件在此设备上的本地副本，存储于配置的工作目录下。</item>
///   <item><b>本地变更</b> — 通过文件属性元数据记录文件是否发生过本地变更，以决定是否需要推送。</item>
///   <item><b>上下行同步</b> — Pull（拉取）：从服务器下载最新版本覆盖本地副本；Push（推送）：将本地变更上传到服务器。</item>
/// </list>
/// </para>
/// </summary>
public class LocalProjectFileStorage : BaseModule
{
    /// <summary>
    /// 工作目录映射配置（来自 <see cref="SELBETROEnviroment.MainConfig"/> 的 RF 服务器地址）。
    /// 用于将服务器上的映射路径转换为本机文件系统绝对路径。
    /// </summary>
    private readonly WorkDirectoryMapping _hostMapping;

    /// <summary>默认删除目录最大重试次数</summary>
    private const int DefaultDeleteRetries = 3;

    /// <summary>每次重试之间的延迟毫秒数</summary>
    private const int DeleteRetryDelayMs = 100;

    /// <summary>
    /// 文件自定义属性中的 "是否新文件" 标记 Key。
    /// 值为 "1" 表示本地新增文件（尚未推送到服务器）；值为 "0" 或不存在表示服务器已有同步文件。
    /// </summary>
    private const string IsNewMetadataKey = "IsNew";

    /// <summary>新建文件默认初始版本（"0.01"），未指定版本时使用</summary>
    private const string NewFileVersionPrefix = "0.01";

    /// <summary>
    /// 构造函数。获取当前项目的工作目录映射配置。
    /// </summary>
    /// <param name="requestHandler">WebView2 桥接请求处理器，供菜单回调等场景使用。</param>
    public LocalProjectFileStorage(UIRequestHandler requestHandler) : base(requestHandler)
    {
        //获取当前项目的映射信息
        _hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
    }

    /// <summary>
    /// 强制删除目录及其所有内容（含文件属性由只读/系统/隐藏恢复为正常后删除）。
    /// <para>
    /// 删除本地文件可能遇到两类常见异常：
    /// <list type="bullet">
    ///   <item><b><see cref="UnauthorizedAccessException"/></b> — 文件被标记为只读/隐藏/系统属性，常规 Delete 失败。先遍历所有文件重置属性再删除。</item>
    ///   <item><b><see cref="IOException"/></b> — 文件被其他进程锁定（如杀毒软件扫描），通过重试循环等待锁释放。</item>
    /// </list>
    /// </para>
    /// </summary>
    /// <param name="path">要删除的目录完整路径。</param>
    /// <param name="maxRetries">最大重试次数。</param>
    /// <param name="delay">重试延迟（毫秒）。</param>
    /// <returns>true=删除成功，false=重试次数耗尽仍失败。</returns>
    public static bool ForceDeleteDirectory(string path, int maxRetries = DefaultDeleteRetries,
        int delay = DeleteRetryDelayMs)
    {
        // A missing directory counts as already deleted, so callers get true without any attempt
        // being made.
        if (!Directory.Exists(path)) return true;
        // With the defaults there are at most 3 attempts, and the sleep also runs after the last
        // failure, so a directory that stays locked costs about 3 × 100 ms before false is
        // returned.
        for (var i = 0; i < maxRetries; i++)
        {
            // Clearing file attributes first lets the recursive delete remove read-only, hidden or
            // system files that would otherwise make it throw.
            try
            {
                //重置文件属性
                foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    // Only files are reset here; the directory's own attributes are handled in the
                    // fallback below.
                    File.SetAttributes(file, FileAttributes.Normal);
                }

                Directory.Delete(path, true);
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // Fallback for an access error: the top directory's own attributes are cleared and
                // the delete is retried once inside the same attempt. Its failure is ignored, so
                // the loop sleeps and tries again.
                try
                {
                    //重置目录属性
                    var dirInfo = new DirectoryInfo(path);
                    dirInfo.Attributes = FileAttributes.Normal;
                    Directory.Delete(path, true);
                    return true;
                }
                catch
                {
                }
            }
            catch (IOException)
            {
            }

            //等待锁释放
            Thread.Sleep(delay);
        }

        // Reached only when every attempt failed. The caller gets false and no exception.
        return false;
    }

    /// <summary>
    /// 在服务器项目文件归档下创建一个子目录（对应本地文件仓库中的目录结构）。
    /// <para>
    /// 目录在服务器端的归档路径由当前选中的项目节点（<see cref="TemporaryData.SelectedMap"/>）确定。
    /// </para>
    /// </summary>
    /// <param name="dirName">本地目录的完整路径（用于提取名称）。</param>
    /// <param name="catId">父目录的 ID。为空时取当前选中节点的归档 ID。</param>
    /// <returns>服务器返回的归档目录实体；失败返回错误结果。</returns>
    public async Task<AjaxResult<WorkProjectFileCatalog>> AddDirectory(string dirName, string catId = "")
    {
        // Fails early with the same message as the other entry points when there is no token or no
        // host mapping.
        var loginResult = CheckLoginAndMapping();
        if (loginResult.IsError)
            return AjaxResult<WorkProjectFileCatalog>.Error(loginResult.Message!);

        // An explicit catId wins; otherwise the selected map's catalog ID is used, and an empty
        // string if no catalog is selected.
        catId = string.IsNullOrEmpty(catId) ? TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID ?? "" : catId;
        var dirInfo = new DirectoryInfo(dirName);
        // Only the local folder's name is sent to the server, so it must exist locally even though
        // its contents are never read here.
        if (!dirInfo.Exists) return AjaxResult<WorkProjectFileCatalog>.Error("本地目录不存在");
        var cat = new WorkProjectFileCatalogSubmitDto
        {
            Name = dirInfo.Name,
            ProjectID = TemporaryData.Instance.SelectedMap.ProjectInfo.ID,
            ParentID = catId
        };
        // Only a catalog record is created on the server; no files inside the local folder are
        // uploaded.
        return await WorkProjectFileCategorySave<WorkProjectFileCatalog>(cat, SELBETROEnviroment.AccessToken);
    }

    /// <summary>
    /// 将本地磁盘上的文件"自动包装"为知识库文件并提交到服务器。
    /// <para>
    /// 处理流程：
    /// <list type="number">
    ///   <item><description>校验本地文件存在性、登录状态、映射配置；</description></item>
    ///   <item><description>将文件复制到当前项目的工作目录中（以日期和时间戳命名的子目录，文件名为版本号）；</description></item>
    ///   <item><description>通过自定义属性标记文件为"新文件"（服务器尚未分配版本）；</description></item>
    ///   <item><description>推送到服务器后本地副本会被自动清理，再拉取一次以同步服务器端的新版本。</description></item>
    /// </list>
    /// </para>
    /// </summary>
    /// <param name="file">本地文件的完整路径。</param>
    /// <param name="fileDto">版本号/权限等可选元数据。</param>
    /// <param name="catId">目标知识库分类 ID。为空时使用当前项目中用户配置的文件归档路径。</param>
    /// <returns>保存成功的文件实体；失败返回错误结果。</returns>
    public async Task<AjaxResult<WorkProjectFileServerInfo>> AddLocalFile(string file, NewFileDto fileDto,
        string catId = "")
    {
        // Login and mapping are checked before anything touches the disk, because the target path
        // below depends on _hostMapping.
        var loginResult = CheckLoginAndMapping();
        if (loginResult.IsError)
            return AjaxResult<WorkProjectFileServerInfo>.Error(loginResult.Message!);

        // Same precedence as AddDirectory: explicit catId, then the selected catalog's ID, then
        // empty.
        catId = string.IsNullOrEmpty(catId) ? TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID ?? "" : catId;
        // A blank version falls back to "0.01", so a source "report.docx" with no version is
        // stored as "0.01.docx".
        var version = string.IsNullOrWhiteSpace(fileDto?.Version) ? NewFileVersionPrefix : fileDto?.Version;
        if (!File.Exists(file)) return AjaxResult<WorkProjectFileServerInfo>.Error("本地文件不存在");
        var fileName = Path.GetFileName(file);
        // "New" followed by the current date and the tick count gives each added file its own
        // folder, so repeated additions of same-named files never collide.
        var dirName = $"New{DateTime.Now:yyyyMMdd}{DateTime.Now.Ticks}";
        //通过dirName防止重名
        var dir = Path.Combine(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.Template_File ?? "", dirName);

        // The version, not the original name, becomes the local file name. The original name is
        // kept only in Title.
        var filePath = Path.Combine(RenderLocalPath(_hostMapping, dir),
            $"{version}{Path.GetExtension(fileName)}");
        // The per-file folder does not exist yet, and File.Copy needs its parent directory.
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        try
        {
            // The copy must not overwrite; the unique folder makes an existing target unexpected,
            // and File.Copy throws if one exists.
            File.Copy(file, filePath);
            var fileInfo = new FileInfo(filePath);
            // SavePath is stored relative to the mapping root, so Push can resolve this same local
            // file again through GetLocalFileName. The fresh GUID becomes the upload id.
            var wpfli = new WorkProjectFileServerInfo
            {
                ID = Guid.NewGuid().ToString(),
                Ext = Path.GetExtension(filePath),
                ProjectID = TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ProjectID ?? "",
                AddTime = DateTime.Now,
                Title = Path.GetFileNameWithoutExtension(file),
                Length = fileInfo.Length,
                MimeType = DrabeNex.DccApp.Utility.MimeTypeHelper.GetMimeType(Path.GetExtension(fileInfo.Name)),
                PulishStatus = 1,
                Status = 1,
                CatID = catId,
                AuditStatus = 1,
                AuthType = 1,
                SavePath = Path.Combine(dir, $"{version}{Path.GetExtension(fileName)}")
            };
            // Version, then the record, then IsNew=1 are stamped in this order before Push. Push
            // rejects a file whose metadata has no Title and chooses the new-file path only when
            // IsNew reads "1".
            wpfli.SetVersion(fileDto?.Version);
            WorkFileMetadataManager.SetCustomProperty(fileInfo, wpfli);
            WorkFileMetadataManager.SetCustomProperty(fileInfo, IsNewMetadataKey, "1");
            // No form or progress bar is passed, so this push reports no progress.
            var pushResult = await Push(wpfli, null, null, fileDto);
            // Only the copied file is removed when the push fails; its per-file folder is left in
            // place.
            if (pushResult.IsError)
            {
                try
                {
                    // A cleanup failure is ignored so that the push error message is still
                    // returned.
                    File.Delete(filePath);
                }
                catch
                {
                } // 清理残留文件

                return AjaxResult<WorkProjectFileServerInfo>.Error("文件已复制但推送失败：" + pushResult.Message);
            }

            // The returned entity is the locally built record, not the one the server stored.
            return AjaxResult<WorkProjectFileServerInfo>.Success(wpfli);
        }
        catch (Exception ex)
        {
            // 确保异常时清理可能已创建的文件
            try
            {
                // Covers exceptions from the copy or the metadata writes. The file is deleted only
                // if the copy got far enough to create it.
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch
            {
            }

            // Every exception, including ones raised inside Push, is reported under the
            // copy-failure message.
            return AjaxResult<WorkProjectFileServerInfo>.Error("复制文件失败：" + ex.Message);
        }
    }

    /// <summary>
    /// 获取服务器文件在本地工作目录中对应的绝对路径。
    /// </summary>
    /// <param name="projectFile">服务器文件实体。</param>
    /// <returns>本地工作目录中的绝对路径，未登录或映射未配置时返回空字符串。</returns>
    public string GetLocalFileName(WorkProjectFileServerInfo projectFile)
    {
        // Returns "" rather than throwing, so callers must treat an empty result as "no local
        // path".
        if (SELBETROEnviroment.AccessToken is null || _hostMapping is null)
        {
            return "";
        }

        // A SavePath that is absolute or contains ".." yields "" instead of a path outside the
        // mapped work directory.
        if (!IsContainedRelativePath(projectFile.SavePath))
        {
            return "";
        }

        // GetFullPath normalises separators and relative segments, so the result compares reliably
        // with paths from dialogs or FileInfo.
        return Path.GetFullPath(RenderLocalPath(_hostMapping, projectFile.SavePath));
    }

    /// <summary>
    /// 判断映射路径是否为不含上级目录引用、不指向其他盘符或共享的相对路径，
    /// 以保证其只会落在工作目录之内。
    /// </summary>
    private static bool IsContainedRelativePath(string relativePath)
    {
        // An empty path is accepted and resolves to the mapping root itself.
        if (string.IsNullOrEmpty(relativePath)) return true;
        // Fully qualified paths are rejected, e.g. "C:\x" or "\\server\share\x", which would
        // otherwise replace the base during combination.
        if (Path.IsPathFullyQualified(relativePath)) return false;
        // Both separators are split because server paths may use either, e.g. "a/../b" and
        // "a\..\b" both yield a ".." segment and return false.
        foreach (var segment in relativePath.Split('/', '\\'))
        {
            // Trimming also catches segments such as " .. " padded with spaces.
            if (segment.Trim() == "..") return false;
        }

        return true;
    }

    /// <summary>
    /// 从服务器拉取最新版本（下载到本地覆盖）。
    /// <para>
    /// 拉取流程：
    /// <list type="number">
    ///   <item><description>检查当前文件是否处于"新文件"状态（新文件无需拉取）；</description></item>
    ///   <item><description>检查本地是否存在未提交的修改，如有则弹出确认框（可导出旧版后拉取新版）；</description></item>
    ///   <item><description>通过 "FileCheckDownload" 接口下载文件。</description></item>
    /// </list>
    /// </para>
    /// </summary>
    /// <param name="projectFile">要拉取的服务器文件实体。</param>
    /// <param name="form">父窗体引用。</param>
    /// <param name="progressBar">进度条控件，null 时使用安全空回调。</param>
    /// <returns>操作结果。</returns>
    public async Task<AjaxResult> Pull(WorkProjectFileServerInfo projectFile, Form form, Progress progressBar)
    {
        // The login check comes before the progress wrapper is built, so a refused call never
        // touches the progress bar.
        var loginResult = CheckLoginAndMapping();
        if (loginResult.IsError) return loginResult;

        var progressCallback = CreateSafeProgressCallback(progressBar);
        return await PullAsync(projectFile, form, progressCallback);
    }

    /// <summary>
    /// 将本地已修改的文件推送到服务器（上行/新建）。
    /// <para>
    /// 两种推送路径：
    /// <list type="bullet">
    ///   <item><b>新文件（IsNew=1）</b>— 上传文件后调用 <see cref="WorkProjectFileUpload"/> 提交文件记录。</item>
    ///   <item><b>更新文件（IsNew=0）</b>— 本地有变更时上传文件后调用 <see cref="WorkProjectFileSave"/> 推送修改后的内容。</item>
    /// </list>
    /// 推送成功后会自动清理本地副本（强制删除目录），然后拉取一次服务器最新版本确保一致。
    /// </para>
    /// </summary>
    /// <param name="projectFile">要推送的文件实体。</param>
    /// <param name="form">父窗体引用。</param>
    /// <param name="progressBar">进度条。</param>
    /// <param name="fileDto">可选的版本号/备注覆盖信息（用于新文件版本初始化）。</param>
    /// <returns>操作结果。</returns>
    public async Task<AjaxResult> Push(WorkProjectFileServerInfo projectFile, Form form, Progress progressBar,
        NewFileDto fileDto = null)
    {
        // Each refusal below returns before anything is uploaded: no token or mapping, no local
        // copy, no stored Title, or no change.
        var loginResult = CheckLoginAndMapping();
        if (loginResult.IsError) return loginResult;

        // An empty path from GetLocalFileName also fails File.Exists, so path resolution problems
        // are reported as "not downloaded".
        var localFilePath = GetLocalFileName(projectFile);
        if (!File.Exists(localFilePath)) return AjaxResult.Error("文件未下载到本地！");

        var localFileInfo = new FileInfo(localFilePath);
        // The server record stored on the local copy at the last pull, or by AddLocalFile, is what
        // later supplies CatID, MD5, MIME type and sign time.
        var serverFileInfo = WorkFileMetadataManager.GetCustomProperty(localFileInfo);
        if (string.IsNullOrEmpty(serverFileInfo.Title))
            return AjaxResult.Error($"找不到文件[{localFilePath}]的元数据，上行被终止");

        // Any value other than "1", including a missing property, selects the update path.
        var isNewString = WorkFileMetadataManager.GetCustomProperty(localFileInfo, IsNewMetadataKey);
        var progressCallback = CreateSafeProgressCallback(progressBar);

        // New files skip the change check, since they have no server version to compare against.
        if (isNewString == "1")
        {
            // 新文件推送路径
            return await PushNewFileAsync(projectFile, localFileInfo, progressCallback, fileDto);
        }
        else
        {
            // 已有文件更新路径
            if (WorkFileMetadataManager.GetFileLocalState(localFileInfo) == LocalState.None)
                return AjaxResult.Error($"文件【{serverFileInfo.Title}】未发生变更，无需提交");

            return await PushUpdatedFileAsync(projectFile, localFileInfo, progressCallback);
        }
    }

    #region 私有方法

    /// <summary>检查登录状态和映射配置是否就绪。</summary>
    private AjaxResult CheckLoginAndMapping()
    {
        // Token first, then mapping, so a user who is logged out sees the login message even when
        // no server is chosen.
        if (SELBETROEnviroment.AccessToken is null) return AjaxResult.Error("请先登录");
        if (_hostMapping is null) return AjaxResult.Error("请先选择服务器");
        return AjaxResult.Success();
    }

    /// <summary>
    /// 创建安全的进度回调包装。
    /// <para>
    /// 将字节数转换为百分比并通过 Control.Invoke 退到 UI 线程更新进度条。
    /// 如果 progressBar 为 null，则返回一个空回调（静默丢弃进度信息）。
    /// </para>
    /// </summary>
    /// <param name="progressBar">进度条控件实例。</param>
    /// <returns>安全的进度回调 Action(已传输字节数, 总字节数)。</returns>
    private Action<long, long> CreateSafeProgressCallback(Progress progressBar)
    {
        // A discard-all callback lets upload and download code report progress without null
        // checks.
        if (progressBar == null) return (_, _) => { };

        return (value, total) =>
        {
            // Rounding to four decimals before scaling gives whole percentages, e.g. 512 of 2048
            // bytes → 0.25 → 25, and 1 of 3 → 0.3333 → 33.
            var percentage = (int)(Math.Round(value / (total * 1.0), 4) * 100);
            // Transfers report from worker threads, and WinForms controls may only be changed on
            // their own thread. Invoke is synchronous, so the transfer waits until the bar has
            // been updated.
            if (progressBar.InvokeRequired)
                progressBar.Invoke(() =>
                {
                    progressBar.Value = percentage;
                    progressBar.Update();
                });
            else
            {
                progressBar.Value = percentage;
                progressBar.Update();
            }
        };
    }

    /// <summary>
    /// 从服务器下载文件到指定本地路径，并设置非新文件的元数据。
    /// </summary>
    private async Task<AjaxResult> DownloadAndSetMetadataAsync(
        WorkProjectFileServerInfo projectFile,
        string localPath,
        Action<long, long> progressCallback)
    {
        // The file is fetched through the server's query-download endpoint with its record ID, and
        // down=true is passed along.
        var url = $"{SELBETROEnviroment.MainConfig.RFServerUri}/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload";
        var result = await DownloadFile(SELBETROEnviroment.AccessToken,
            url,
            localPath,
            new { id = projectFile.ID, down = true },
            progressCallback);

        if (result.IsError)
            return AjaxResult.Error("下载文件失败:" + result.Message);
        // Metadata is written only when the file is present after the download.
        if (File.Exists(localPath))
        {
            var wfi = new FileInfo(localPath);
            // IsNew=0 marks the copy as a server-backed file, so a later Push takes the update
            // path and Pull is allowed.
            WorkFileMetadataManager.SetCustomProperty(wfi, IsNewMetadataKey, "0");
            // Storing the server record on the file gives GetFileLocalState and Push the data they
            // later read back.
            WorkFileMetadataManager.SetCustomProperty(wfi, projectFile);
        }

        return AjaxResult.Success("拉取成功");
    }

    /// <summary>
    /// 导出本地有变更的文件为独立文件（保留旧版本副本）。
    /// <para>
    /// 当本地文件在上次拉取后经过修改，但用户选择放弃本地修改并拉取新版本时，
    /// 先将本地变更文件导出为独立文件，避免修改丢失。
    /// </para>
    /// </summary>
    /// <param name="localPath">本地变更文件的完整路径。</param>
    /// <param name="projectFile">服务器文件实体（用于获取原始文件名和扩展名）。</param>
    /// <returns>true=导出成功，false=用户取消保存或导出失败。</returns>
    private bool ExportChangedFile(string localPath, WorkProjectFileServerInfo projectFile)
    {
        using var save = new SaveFileDialog();
        // The filter is built from the stored extension, e.g. Ext ".docx" gives "(*.docx)|*.docx".
        save.Filter = "(*" + projectFile.Ext + ")|*" + projectFile.Ext;
        save.Title = "从本地文件仓库中导出";
        save.FileName = projectFile.Title + "_修改";
        // The dialog is shown without an owner window.
        var result = save.ShowDialog();
        // Returning false makes PullAsync abort, so local changes are never replaced without a
        // saved copy.
        if (result != DialogResult.OK) return false; // 用户取消导出，中止拉取

        try
        {
            var directory = Path.GetDirectoryName(save.FileName);
            // Creates the chosen folder if it no longer exists, so the copy does not fail on a
            // missing directory.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            // Overwrite is allowed because the user already picked this target in the dialog.
            File.Copy(localPath, save.FileName, true); // 导出为独立副本，避免被随后下载的新版本覆盖
            return true;
        }
        catch (Exception ex)
        {
            // The error is shown here, and the caller only learns that the export failed.
            MessageBox.Show("导出失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }
    }

    /// <summary>
    /// 从服务器拉取文件到本地的核心方法。
    /// <para>
    /// 拉取流程：
    /// <list type="number">
    ///   <item><description>计算本地文件的完整路径；</description></item>
    ///   <item><description>检查是否为新文件（<see cref="IsNewMetadataKey"/> 标记），如是则拒绝拉取（新文件无可拉取的服务器端内容）；</description></item>
    ///   <item><description>检查本地文件是否有未提交的修改（<see cref="LocalState"/> != NoChange），如是则弹出确认对话框；</description></item>
    ///   <item><description>用户确认放弃后，先通过 <see cref="ExportChangedFile"/> 导出旧版本副本，再下载新版本；</description></item>
    ///   <item><description>调用 <see cref="DownloadAndSetMetadataAsync"/> 执行实际下载。</description></item>
    /// </list>
    /// </para>
    /// </summary>
    private async Task<AjaxResult> PullAsync(WorkProjectFileServerInfo projectFile, Form form,
        Action<long, long> progressCallback)
    {
        // An empty path means no token or mapping, or a SavePath that would leave the work
        // directory.
        var localFilePath = GetLocalFileName(projectFile);
        if (string.IsNullOrEmpty(localFilePath)) return AjaxResult.Error("无法获取本地路径");

        var localFileInfo = new FileInfo(localFilePath);

        // 新文件不能拉取
        var isNew = WorkFileMetadataManager.GetCustomProperty(localFileInfo, IsNewMetadataKey);
        // A copy tagged IsNew=1 exists only locally, so a download would replace unsent content
        // with nothing.
        if (isNew == "1") return AjaxResult.Error($"文件【{projectFile.Title}】是新增文件，无需下载");

        // 检查本地变更
        var fileState = WorkFileMetadataManager.GetFileLocalState(localFileInfo);
        // A missing local file skips the prompt and goes straight to download, so a first download
        // asks nothing.
        if (localFileInfo.Exists && fileState != LocalState.None)
        {
            // 提示用户选择
            if (MessageBox.Show($"文件【{projectFile.Title}】发生变更，如果需要拉取，则需要放弃当前变更，确定吗？", "温馨提醒",
                    MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                return AjaxResult.Error("放弃拉取");

            // 用户确定导出，保存当前本地文件到新位置
            if (!ExportChangedFile(localFilePath, projectFile))
                return AjaxResult.Error("导出文件失败，操作取消");
        }

        // 下载文件
        return await DownloadAndSetMetadataAsync(projectFile, localFilePath, progressCallback);
    }

    /// <summary>
    /// 推送新文件到服务器的完整流程。
    /// <para>
    /// 流程：
    /// <list type="number">
    ///   <item><description>通过 <see cref="UploadFileWithProgressAsync"/> 上传文件（"Upload/UploadChunk"）；</description></item>
    ///   <item><description>服务器返回扩展名和保存路径后，构建 <see cref="WorkFileSubmitInfo"/> 请求对象；</description></item>
    ///   <item><description>调用 <see cref="WorkProjectFileUpload"/> 将文件记录提交到服务器；</description></item>
    ///   <item><description>删除本地临时副本目录；</description></item>
    ///   <item><description>再调用 <see cref="PullAsync"/> 拉取一次，同步本地镜像和元数据。</description></item>
    /// </list>
    /// </para>
    /// </summary>
    private async Task<AjaxResult> PushNewFileAsync(
        WorkProjectFileServerInfo projectFile,
        FileInfo fileInfo,
        Action<long, long> progressCallback,
        NewFileDto fileDto = null)
    {
        // Metadata is read before upload because the folder holding this file is deleted
        // afterwards.
        var serverFileInfo = WorkFileMetadataManager.GetCustomProperty(fileInfo);
        // Values from fileDto override the project file's own, and with a null fileDto both come
        // from projectFile.
        var authType = fileDto?.AuthType ?? projectFile.AuthType;
        var remark = fileDto?.Remark ?? projectFile.Description;
        // The upload is keyed by projectFile.ID, which for files from AddLocalFile is the freshly
        // generated GUID.
        var uploadResult = await UploadFileWithProgressAsync(fileInfo.FullName, projectFile.ID, progressCallback);
        if (uploadResult.IsError)
            return AjaxResult.Error("推送失败:" + uploadResult.Message);

        // Ext and SavePath come from the upload response rather than the local file, so the record
        // points at the server-side copy.
        var ext = uploadResult.Data.ext;
        var path = uploadResult.Data.savePath;

        var wpfli = new WorkFileSubmitInfo
        {
            CatID = serverFileInfo.CatID,
            Title = projectFile.Title,
            Ext = ext,
            LastSignTime = serverFileInfo.LastSignTime,
            CheckMD5 = FileUtility.GenerateFileMD5(fileInfo.FullName),
            MimeType = serverFileInfo.MimeType,
            AuthType = authType,
            Length = fileInfo.Length,
            SavePath = path,
            Description = remark
        };
        wpfli.SetVersion(fileDto?.Version);
        // The record is registered without awaiting, under the catalog and auth type resolved
        // above.
        var saveResult = WorkProjectFileUpload(serverFileInfo.CatID, authType, new List<WorkFileSubmitInfo>
        {
            wpfli
        }, SELBETROEnviroment.AccessToken);
        // If registration fails, the local copy and folder stay, so the user can push again.
        if (saveResult.IsError)
            return AjaxResult.Error("推送失败:" + saveResult.Message);

        // Cleanup and re-pull failures are swallowed, so the result stays "success" once the
        // server holds the file.
        try
        {
            // The whole per-file folder is removed, which for AddLocalFile is the unique "New…"
            // folder created for this file.
            if (fileInfo.Directory != null)
                ForceDeleteDirectory(fileInfo.Directory.FullName); // 新文件上传后本地临时副本无需保留，强制删除
            // Passing a null form keeps this pull free of an owner window; its result is not
            // inspected.
            await PullAsync(projectFile, null, progressCallback); // 上传成功后拉取一次，确保本地与服务器一致
        }
        catch
        {
        }

        return AjaxResult.Success("推送成功");
    }

    /// <summary>
    /// 推送已修改文件（版本更新）到服务器的核心方法。
    /// <para>
    /// 与新文件推送类似，但通过 <see cref="BaseModule.SignProjectFile"/> 签入新版本。
    /// 成功后同样清理本地副本并拉取最新版本，确保本地与服务器一致。
    /// </para>
    /// </summary>
    private async Task<AjaxResult> PushUpdatedFileAsync(
        WorkProjectFileServerInfo projectFile,
        FileInfo fileInfo,
        Action<long, long> progressCallback)
    {
        // As in the new-file path, metadata is read before the directory holding the file is
        // deleted.
        var serverFileInfo = WorkFileMetadataManager.GetCustomProperty(fileInfo);
        var uploadResult = await UploadFileWithProgressAsync(fileInfo.FullName, projectFile.ID, progressCallback);
        if (uploadResult.IsError)
            return AjaxResult.Error("推送失败:" + uploadResult.Message);

        var ext = uploadResult.Data.ext;
        var path = uploadResult.Data.savePath;

        // Setting ID makes the sign-in update the existing record. Auth type, description and version
        // are not sent on this path.
        var wpfli = new WorkFileSubmitInfo
        {
            CatID = serverFileInfo.CatID,
            ID = projectFile.ID,
            Title = projectFile.Title,
            Ext = ext,
            LastSignTime = serverFileInfo.LastSignTime,
            CheckMD5 = FileUtility.GenerateFileMD5(fileInfo.FullName),
            MimeType = serverFileInfo.MimeType,
            Length = fileInfo.Length,
            SavePath = path
        };

        // Called synchronously, like the upload registration in the new-file path.
        var saveResult = SignProjectFile(wpfli, SELBETROEnviroment.AccessToken);
        if (saveResult.IsError)
            return AjaxResult.Error("推送失败:" + saveResult.Message);

        // Same rule as the new-file path: once the sign-in succeeds, cleanup and re-pull errors do
        // not change the result.
        try
        {
            if (fileInfo.Directory != null)
                ForceDeleteDirectory(fileInfo.Directory.FullName); // 推送成功后本地副本无需保留，强制删除释放磁盘空间
            await PullAsync(projectFile, null, progressCallback); // 推送成功后拉取一次，确保本地副本是服务器最新版本
        }
        catch
        {
        }

        return AjaxResult.Success("推送成功");
    }

    /// <summary>
    /// 获取本地文件的安全路径，防止路径遍历攻击（Path Traversal）。
    /// </summary>
    /// <param name="basePath">基础目录路径。</param>
    /// <param name="relativePath">相对路径（由用户输入或服务器返回）。</param>
    /// <returns>安全的完整路径。</returns>
    /// <exception cref="UnauthorizedAccessException">当相对路径试图逃逸出 basePath 时抛出。</exception>
    private string SafeGetFullPath(string basePath, string relativePath)
    {
        var fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));

        // 防止路径遍历攻击
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new UnauthorizedAccessException("路径越权访问");

        return fullPath;
    }

    /// <summary>
    /// 上传文件到服务器（带进度通知），返回服务器侧文件标识。
    /// <para>
    /// 上传目标路径固定为 "Upload/UploadChunk"，携带文件 ID 和 MD5 校验码。
    /// 进度通过 <paramref name="progressCallback"/> 报告给 UI 线程更新进度条。
    /// </para>
    /// </summary>
    /// <param name="filePath">要上传的本地文件完整路径。</param>
    /// <param name="fileId">服务器侧文件记录 ID（用于关联）。</param>
    /// <param name="progressCallback">上传进度回调 (已传输字节, 总字节) → UI。</param>
    /// <returns>上传成功后返回包含扩展名和保存路径的结果对象。</returns>
    private async Task<AjaxResult<RFFileUploadResult>> UploadFileWithProgressAsync(
        string filePath,
        string fileId,
        Action<long, long> progressCallback)
    {
        // Uploads go to the fixed chunk-upload endpoint of the configured server.
        var url = SELBETROEnviroment.MainConfig.RFServerUri + "/Upload/UploadChunk";
        // The MD5 is computed over the whole file before the upload starts, so large files are
        // read twice.
        var md5 = FileUtility.GenerateFileMD5(filePath);
        // The MD5 form key is the id with "md5" appended, e.g. id "abc" sends "abcmd5".
        // CancellationToken.None means an upload started here cannot be cancelled.
        return await UploadFile(SELBETROEnviroment.AccessToken, filePath, url, CancellationToken.None, progressCallback,
            new Dictionary<string, string> { { "id", fileId }, { fileId + "md5", md5 } });
    }

    #endregion
}
