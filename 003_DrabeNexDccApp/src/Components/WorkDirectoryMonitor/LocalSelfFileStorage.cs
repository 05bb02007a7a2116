/*
 * Moves project files between a local working folder and the server repository for the server host
 * named in the main configuration. AddLocalFile copies a local file into a fresh folder under the
 * mapped path. It then stores a new server record and an IsNew flag as the copy's metadata,
 * without contacting the server. Push reads that metadata back, uploads the file in chunks, and
 * either registers it or saves it over the existing record. Pull downloads the server copy over
 * the local file and rebinds its metadata. All three find the local file by passing the record's
 * SavePath and the constructor's mapping to RenderLocalPath.
 */
using AntdUI;

using DrabeNex.DccApp.Core.WorkDirectoryMonitor;
using DrabeNex.DccApp.Modules;
using DrabeNex.DccCore;
using DrabeNex.DccOfficialTools;
using DrabeNex.DccShare;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;


using static DrabeNex.DccApp.Core.WorkDirectoryMonitor.NewFileForm;

namespace DrabeNex.DccApp.Components.WorkDirectoryMonitor
{
    /// <summary>
    /// 本地工作文件操作类,宿主机操作部分直接H+M操作，虚拟机操作走客户端IM
    /// </summary>
    public class LocalSelfFileStorage : BaseModule
    {
        /// <summary>
        /// 当前主机的文件仓库映射关系
        /// </summary>
        WorkDirectoryMapping hostMapping;
        /// <summary>
        /// The mapping is chosen once, here, for the host equal to RFServerUri whose Directory is
        /// empty. If none matches, hostMapping stays null and every operation below returns the
        /// select-server error.
        /// </summary>
        public LocalSelfFileStorage(UIRequestHandler requestHandler) : base(requestHandler)
        {
            this.hostMapping = WorkFileMappingMonitorManager.Instance.GetMappingByHost(SELBETROEnviroment.MainConfig.RFServerUri);
        }

        #region 对本地文件的操作服务

        /// <summary>
        /// Nothing is uploaded here; the returned record becomes a server entry only when Push
        /// later sees the IsNew flag written below. The login check comes before the mapping check,
        /// as in Push and Pull, so a logged-out user always sees the login error first.
        /// </summary>
        public async Task<AjaxResult<WorkProjectFileServerInfo>> AddLocalFile(string file)
        {
            if (SELBETROEnviroment.AccessToken == null)
            {
                return await Task.FromResult(AjaxResult<WorkProjectFileServerInfo>.Error("请先登录", 500));
            }
            if (this.hostMapping == null)
            {
                return await Task.FromResult(AjaxResult<WorkProjectFileServerInfo>.Error("请先选择服务器", 500));
            }
            #region 1.确定pds路径
            string localFileName = Path.GetFileName(file);
            // The folder name is New, then the date as yyyyMMdd, then the current tick count. Two
            // adds of the same file therefore land in different folders.
            string rndDir = $"New{DateTime.Now.ToString("yyyyMMdd")}{DateTime.Now.Ticks}";  //增加随机数,防止服务端入到文件悖论逻辑
            // When no catalog is selected or it has no Template_File, the new folder sits directly
            // under the mapping root.
            string virPdsPath = Path.Combine(TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.Template_File ?? "", rndDir);
            // The copy is always named 0.01 plus the source extension, so report.docx becomes
            // <folder>/0.01.docx. The original name survives only as the record's Title.
            string physicalPdsPath = Path.GetFullPath(Path.Combine(this.RenderLocalPath(this.hostMapping, virPdsPath), "0.01" + Path.GetExtension(localFileName)));
            string? pdsPhysicalDirPath = Path.GetDirectoryName(physicalPdsPath);
            if (!string.IsNullOrEmpty(pdsPhysicalDirPath) && !Directory.Exists(pdsPhysicalDirPath))
            {
                Directory.CreateDirectory(pdsPhysicalDirPath);
            }
            // File.Copy without overwrite throws if the target exists; the tick-based folder makes
            // a clash unlikely. The source file is left in place.
            File.Copy(file, physicalPdsPath);
            #endregion

            #region 2.创建新的文件仓库记录

            // The FileInfo is taken from the copy, so Length and MimeType describe the file that
            // will later be uploaded.
            FileInfo fileInfo = new FileInfo(physicalPdsPath);

            // SavePath holds the virtual path, not the physical one, so Push and Pull can turn it
            // back into a local path through RenderLocalPath. ID is a fresh GUID. ProjectID and
            // CatID come from the selected catalog and fall back to empty strings.
            WorkProjectFileServerInfo newFile = new WorkProjectFileServerInfo()
            {
                ID = Guid.NewGuid().ToString(),
                Ext = Path.GetExtension(physicalPdsPath),
                ProjectID = TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ProjectID ?? "",
                AddTime = DateTime.Now,
                Title = Path.GetFileNameWithoutExtension(file),
                Length = fileInfo.Length,
                MimeType = Utility.MimeTypeHelper.GetMimeType(Path.GetExtension(fileInfo.Name)),
                PulishStatus = 1,
                Status = 1,
                CatID = TemporaryData.Instance.SelectedMap.ProjectFileCatalog?.ID ?? "",
                AuditStatus = 1,
                SavePath = Path.Combine(virPdsPath, "0.01" + Path.GetExtension(localFileName))
            };
            // The whole record is bound to the copy as metadata. Push reads it back for CatID and
            // the other server fields, and Pull refuses to download while IsNew is 1.
            WorkFileMetadataManager.SetCustomProperty(fileInfo, newFile);
            WorkFileMetadataManager.SetCustomProperty(fileInfo, "IsNew", "1");
            #endregion
            return await Task.FromResult(AjaxResult<WorkProjectFileServerInfo>.Success(newFile));
        }


        /// <summary>
        /// 推送本地文件变更到文件仓库
        /// </summary>
        /// <param name="projectFile"></param>
        /// <param name="form"></param>
        /// <param name="progressBar"></param>
        /// <returns></returns>
        public async Task<AjaxResult> Push(WorkProjectFileServerInfo projectFile, Form form, Progress progressBar)
        {
            // The local file's metadata, not projectFile, supplies CatID, LastSignTime, CheckMD5
            // and MimeType. projectFile supplies ID, Title and SavePath. A file with no CatID
            // metadata is refused before anything is uploaded.
            if (SELBETROEnviroment.AccessToken == null)
            {
                return await Task.FromResult(AjaxResult.Error("请先登录", 500));
            }
            if (this.hostMapping == null)
            {
                return await Task.FromResult(AjaxResult.Error("请先选择服务器", 500));
            }
            projectFile.GetProjectCode();
            string filePath = this.RenderLocalPath(this.hostMapping, projectFile.SavePath);
            var fileInfo = new System.IO.FileInfo(filePath);
            string? category = WorkFileMetadataManager.GetCustomProperty(fileInfo, "CatID");
            if (string.IsNullOrEmpty(category))
            {
                return await Task.FromResult(AjaxResult.Error("找不到文件[" + filePath + "]的元数据，上行被终止", 500));
            }
            WorkProjectFileServerInfo serverFileInfo = WorkFileMetadataManager.GetCustomProperty(fileInfo);  //拿到绑定的服务器文件信息
            // Files added by AddLocalFile carry IsNew=1 and take the register branch. Every other
            // file must show a non-Normal local state to be pushed.
            if (WorkFileMetadataManager.GetCustomProperty(fileInfo, "IsNew") == "1")
            {
                var fileSecurity = fileInfo.GetAccessControl();
                NewFileForm newFileForm = new NewFileForm();
                // Cancelling the dialog returns the cancel error without uploading. On OK, the
                // dialog supplies the AuthType and Remark for the new entry.
                if (newFileForm.ShowDialog() == DialogResult.OK)
                {
                    var fileDto = newFileForm.GetNewFileDto();
                    //1.文件本身发送到服务器
                    string url = SELBETROEnviroment.MainConfig.RFServerUri + "/Upload/UploadChunk";
                    var fileMd5 = Utility.FileUtility.GenerateFileMD5(filePath);
                    // The upload is keyed by projectFile.ID and carries the MD5 under the ID
                    // followed by md5, e.g. abc123md5. The callback turns bytes sent into a whole
                    // percentage. For example, 1,234 of 5,000 gives 0.2468 after rounding to four
                    // places; times 100 that is 24.68, cast to 24. Invalidate and Update repaint
                    // the bar at once.
                    var dwonBack = await UploadFile(SELBETROEnviroment.AccessToken, filePath, url, CancellationToken.None, (value, total) =>
                    {
                        if (progressBar != null)
                        {
                            progressBar.Value = (int)(Math.Round(value / (total * 1.00), 4) * 100);
                            progressBar.Invalidate();
                            progressBar.Update();
                        }
                    }, new Dictionary<string, string> { { "id", projectFile.ID }, { projectFile.ID + "md5", fileMd5 } });
                    if (!dwonBack.IsError)
                    {
                        var ext = dwonBack.Data.ext;
                        var path = dwonBack.Data.savePath;

                        //2.构建类数据，重置数据，部分属性将不一致,服务器保存的文件信息被使用

                        //3.更新文件信息
                        {
                            // Unlike the update branch, no ID is set, and the submission goes to
                            // WorkProjectFileUpload with the category and the chosen AuthType. Ext
                            // and SavePath come from the upload response; Length comes from the
                            // local copy.
                            WorkFileSubmitInfo fileSubmitinfo = new WorkFileSubmitInfo()
                            {
                                CatID = serverFileInfo.CatID,
                                Title = projectFile.Title,
                                Ext = ext,
                                LastSignTime = serverFileInfo.LastSignTime,
                                CheckMD5 = serverFileInfo.CheckMD5,
                                MimeType = serverFileInfo.MimeType,
                                AuthType = fileDto.AuthType,
                                Length = fileInfo.Length,
                                SavePath = dwonBack.Data.savePath,
                                Description = fileDto.Remark,
                            };
                            var updateBack = WorkProjectFileUpload(category, fileDto.AuthType, new List<WorkFileSubmitInfo>() { fileSubmitinfo }, SELBETROEnviroment.AccessToken);
                            if (updateBack.IsError)
                            {
                                return await Task.FromResult(AjaxResult.Error("推送失败:" + updateBack.Message, 500));
                            }
                            // After registration, the code deletes the folder holding the local
                            // copy and then pulls projectFile. Any exception is caught and
                            // ignored: if the delete throws, the pull is skipped. Success is still
                            // reported.
                            try
                            {
                                if (fileInfo.Directory != null)
                                {
                                    System.IO.Directory.Delete(fileInfo.Directory.FullName, true);
                                }
                                await this.Pull(projectFile, form, progressBar);
                            }
                            catch
                            {
                            }
                            return await Task.FromResult(AjaxResult.Success("推送成功:" + dwonBack.Message));
                        }
                    }
                    return await Task.FromResult(AjaxResult.Error("推送失败:" + dwonBack.Message, 500));
                }
                return await Task.FromResult(AjaxResult.Error("取消推送", 500));
            }
            else
            {
                //2.文件是否存在变更，需要推送，如果不存在变更则退出
                if (WorkFileMetadataManager.GetFileLocalState(fileInfo) == LocalState.None)
                {
                    // An unchanged file yields an error result, not a success, so callers see a
                    // no-op push as a failure.
                    return await Task.FromResult(AjaxResult.Error("文件【" + serverFileInfo.Title + "】未发生变更，无需提交", 500));
                }

                //1.文件本身发送到服务器
                string url = SELBETROEnviroment.MainConfig.RFServerUri + "/Upload/UploadChunk";
                var fileMd5 = Utility.FileUtility.GenerateFileMD5(filePath);
                var dwonBack = await UploadFile(SELBETROEnviroment.AccessToken, filePath, url, CancellationToken.None, (value, total) =>
                {
                    if (progressBar != null)
                    {
                        progressBar.Value = (int)(Math.Round(value / (total * 1.00), 4) * 100);
                        progressBar.Invalidate();
                        progressBar.Update();
                    }
                }, new Dictionary<string, string> { { "id", projectFile.ID }, { projectFile.ID + "md5", fileMd5 } });
                // Here ID is set to projectFile.ID and the record goes to WorkProjectFileSave, so
                // the existing server entry is updated. LastSignTime and CheckMD5 are taken from
                // the metadata as it stood before this push. The local metadata is not rewritten
                // afterwards.
                if (!dwonBack.IsError)
                {
                    var ext = dwonBack.Data.ext;
                    var path = dwonBack.Data.savePath;
                    //2.构建类数据，重置数据，部分属性将不一致                
                    WorkFileSubmitInfo fileSubmitinfo = new WorkFileSubmitInfo()
                    {
                        CatID = serverFileInfo.CatID,
                        ID = projectFile.ID,
                        Title = projectFile.Title,
                        Ext = ext,
                        LastSignTime = serverFileInfo.LastSignTime,
                        CheckMD5 = serverFileInfo.CheckMD5,
                        MimeType = serverFileInfo.MimeType,
                        Length = fileInfo.Length,
                        SavePath = dwonBack.Data.savePath,
                    };

                    //3.更新文件信息
                    var updateBack = WorkProjectFileSave(fileSubmitinfo, SELBETROEnviroment.AccessToken);
                    if (updateBack.IsError)
                    {
                        return await Task.FromResult(AjaxResult.Error("推送失败:" + updateBack.Message, 500));
                    }
                    return await Task.FromResult(AjaxResult.Success("推送成功"));
                }
                return await Task.FromResult(AjaxResult.Error("推送失败:" + dwonBack.Message, 500));
            }
        }

        /// <summary>
        /// New files are refused. A changed local file is overwritten only after the user confirms,
        /// with an optional export of the current copy first.
        /// </summary>
        public async Task<AjaxResult> Pull(WorkProjectFileServerInfo projectFile, Form form, Progress progressBar)
        {
            if (SELBETROEnviroment.AccessToken == null)
            {
                return await Task.FromResult(AjaxResult.Error("请先登录", 500));
            }
            if (this.hostMapping == null)
            {
                return await Task.FromResult(AjaxResult.Error("请先选择服务器", 500));
            }
            if (progressBar != null)
            {
                progressBar.Value = 0f;
            }
            // The download always goes to the fixed FileCheckDownload action with id and
            // down=true, and filePath is passed as its target.
            string url = SELBETROEnviroment.MainConfig.RFServerUri + "/OS/QueryDownload?knl=ProjectAdmin&ma=Admin.WorkProjectFile/FileCheckDownload";
            string filePath = this.RenderLocalPath(this.hostMapping, projectFile.SavePath);
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            WorkProjectFileServerInfo workFileSaveInfo = WorkFileMetadataManager.GetCustomProperty(fileInfo);
            if (WorkFileMetadataManager.GetCustomProperty(fileInfo, "IsNew") == "1")
            {
                return await Task.FromResult(AjaxResult.Error("文件【" + workFileSaveInfo.Title + "】是新增文件，无需下载", 500));
            }
            if (WorkFileMetadataManager.GetFileLocalState(fileInfo) != LocalState.None)
            {
                // Cancelling here returns the give-up error and leaves the local file untouched.
                if (MessageBox.Show("文件【" + workFileSaveInfo.Title + "】发生变更，如果需要拉取，则需要放弃当前变更,确定吗?", "温馨提醒", MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    // The export dialog filters on the stored extension, e.g. .docx, and suggests
                    // the title followed by the marked suffix.
                    SaveFileDialog sf = new SaveFileDialog
                    {
                        Filter = "(*" + workFileSaveInfo.Ext + ")|*" + workFileSaveInfo.Ext,
                        Title = "从本地文件仓库中导出",
                        FileName = workFileSaveInfo.Title + "<修改>",
                    };
                    //如果选择了导出路径
                    if (sf.ShowDialog() == DialogResult.OK)
                    {
                        //获取完整文件路径保存到本地文件
                        string savePath = sf.FileName;
                        var dir = Path.GetDirectoryName(savePath);
                        if (!string.IsNullOrEmpty(dir))
                        {
                            if (!Directory.Exists(dir))
                            {
                                Directory.CreateDirectory(dir);
                            }
                            // A copy failure stops the pull. The download below runs once the
                            // export worked or the dialog was cancelled, so declining the
                            // export still discards the local edits.
                            try
                            {
                                File.Copy(filePath, savePath, true);
                            }
                            catch (Exception ex)
                            {
                                return await Task.FromResult(AjaxResult.Error("导出文件失败:" + ex.Message, 500));
                            }
                        }
                    }
                    var dwonBack = await DownloadFile(SELBETROEnviroment.AccessToken, url, filePath, new { id = projectFile.ID, down = true }, (value, total) =>
                    {
                        if (progressBar != null)
                        {
                            progressBar.Value = (int)(Math.Round(value / (total * 1.00), 4) * 100);
                            progressBar.Update();
                        }
                    });
                    if (!dwonBack.IsError)
                    {
                        // Metadata is written only if the file exists after the download. IsNew is
                        // reset to 0 and projectFile becomes the bound record that later state
                        // checks and pushes read.
                        if (File.Exists(filePath))
                        {
                            WorkFileMetadataManager.SetCustomProperty(fileInfo, "IsNew", "0");
                            WorkFileMetadataManager.SetCustomProperty(fileInfo, projectFile);
                        }
                        return await Task.FromResult(AjaxResult.Success("拉取成功"));
                    }
                    else
                    {
                        return await Task.FromResult(AjaxResult.Error("下载文件失败:" + dwonBack.Message, 500));
                    }
                }
                else
                {
                    return await Task.FromResult(AjaxResult.Error("放弃拉取", 500));
                }
            }
            var tmp = await DownloadFile(SELBETROEnviroment.AccessToken, url, filePath, new { id = projectFile.ID, down = true }, (value, total) =>
            {
                if (progressBar != null)
                {
                    progressBar.Value = (int)(Math.Round(value / (total * 1.00), 4) * 100);
                    progressBar.Update();
                }
            });
            if (!tmp.IsError)
            {
                if (File.Exists(filePath))
                {
                    WorkFileMetadataManager.SetCustomProperty(fileInfo, "IsNew", "0");
                    WorkFileMetadataManager.SetCustomProperty(fileInfo, projectFile);
                }
                return await Task.FromResult(AjaxResult.Success("拉取成功"));
            }
            else
            {
                return await Task.FromResult(AjaxResult.Error("下载文件失败:" + tmp.Message, 500));
            }
        }
        #endregion
    }
}
